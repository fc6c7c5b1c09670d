using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using Mercury.Formats.Basic;
using Mercury.Interpreting;
using Mercury.Scanning;
using Mercury.Syntax;

namespace Mercury.Tools.PerfWrapper {
    /// <summary>
    /// Timing tables over the Ambiguous resources.
    /// </summary>
    internal static class Tests {
        const int Iterations = 5;

        private static StreamReader Resource (string extension) {
            return new StreamReader (Assembly.GetExecutingAssembly ().GetManifestResourceStream ("PerfWrapper.Resources.Ambiguous." + extension));
        }

        private static Interpreter<string> Load (bool doLogging, int parallelism, out IParser parser) {
            using (var gr = new GrammarParser (Resource ("grm")))
                parser = new ChartParser (gr.GetBuilder ().GetGrammar ());
            using (var rwr = new RewriteRulesParser<string> (Resource ("rwr"), parser.Grammar.Epsilon,
                BasicActions<string>.GetAllActions (), BasicActions<string>.GetAliases ()))
                return new Interpreter<string> (rwr.GetRules (), null, doLogging, parallelism);
        }

        /// <summary>
        /// A sentence of n tokens in the Ambiguous language: "x + y * z ..." for odd n, and the
        /// same after "-" for even n.
        /// </summary>
        internal static string Sentence (int n) {
            var words = new List<string> ();
            if (n % 2 == 0) words.Add ("-");
            for (int i = 0; words.Count < n; i++) {
                if (i > 0) words.Add (i % 2 == 1 ? "+" : "*");
                words.Add ("xyz"[i % 3].ToString ());
            }
            return String.Join (" ", words);
        }

        private static double Time (IPerfModule module) {
            module.Initialize ();
            // One untimed run first, so compiling the code on first use is left out.
            module.Execute ();
            var watch = Stopwatch.StartNew ();
            for (int i = 0; i < Iterations; ++i) module.Execute ();
            return watch.Elapsed.TotalMilliseconds / Iterations;
        }

        /// <summary>
        /// For each length, times parsing a sentence and interpreting one of its trees, the mean
        /// of a few iterations of each module.
        /// </summary>
        public static void TestA (int minNbTokens, int maxNbTokens, bool doLogging) {
            IParser parser;
            var interp = Load (doLogging, 1, out parser);
            Console.WriteLine ("Tests A (logging: {0}, {1} iterations each)", doLogging, Iterations);
            Console.WriteLine ("Tokens   Trees   Parser (ms)   Interpreter (ms)");
            for (int n = minNbTokens; n <= maxNbTokens; ++n) {
                var inputs = new List<string> { Sentence (n) };
                int trees = parser.Parse (new Tokenizer ().Tokenize (inputs[0])).Trees.Count;
                double parse = Time (new ChartParserPerfModule () { inputs = inputs, parser = parser });
                double interpret = Time (new InterpreterPerfModule () { inputs = inputs, parser = parser, interp = interp });
                Console.WriteLine ("{0,6} {1,7} {2,13:F3} {3,18:F3}", n, trees, parse, interpret);
            }
        }

        /// <summary>
        /// Analyses every line of the inputs resource once: parsing, then interpreting all trees.
        /// </summary>
        public static void TestB () {
            IParser parser;
            var interp = Load (false, 4, out parser);
            var analyser = new Analyser<string, string> (new Tokenizer (), null, parser, interp);
            Console.WriteLine ("Tests B");
            Console.WriteLine ("Tokens   Trees   Parser (ms)   Interpreter (ms)   Total (ms)   Input");
            using (var sr = Resource ("in")) {
                string input;
                while ((input = sr.ReadLine ()) != null) {
                    var r = analyser.Analyze (input);
                    Console.WriteLine ("{0,6} {1,7} {2,13:F3} {3,18:F3} {4,12:F3}   {5}", new Tokenizer ().Tokenize (input).Count,
                        r.ParserResult.Trees.Count, r.ParserTime.TotalMilliseconds, r.InterpreterTime.TotalMilliseconds, r.TotalTime.TotalMilliseconds, input);
                }
            }
        }
    }
}
