/*
 * Console entry point: prints a banner and the number of grammar rules and interpreter rewrite
 * rules held by LanguageData.Analyser, then hands control to TopLevelLoop.loop. Any exception ends
 * the run with exit code 1 after its message and every inner message are printed; a normal return
 * gives 0.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;

namespace MQNLParser
{
    public static class Program
    {
        public static Exception iex { get; set; }

        static int Main(string[] args)
        {
            return main(args);
        }

        [EntryPoint]
        public static int main(string[] argv)
        {
            Console.WriteLine("Mercury Tools :: Motive Query Analyzer");
            Console.WriteLine("======================================");
            Console.WriteLine("");

            try
            {
                // The rule counts are read inside the try, so an exception raised while touching
                // LanguageData.Analyser is reported and returns 1 like a loop failure.
                Console.WriteLine("Grammar rules:     {0}", LanguageData.Analyser.Parser.Grammar.Rules.Count);
                Console.WriteLine("Interpreter rules: {0}", LanguageData.Analyser.Interpreter.RewriteRules.Count);

                TopLevelLoop.loop();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: {0}", ex.Message);

                // Walks the inner-exception chain, printing one indented line per level; iex is
                // null once the walk ends.
                iex = ex.InnerException;
                while (iex != null)
                {
                    Console.WriteLine("         @ {0}", iex.Message);
                    iex = iex.InnerException;
                }
                return 1;
            }

            return 0;
        }
    }
}
