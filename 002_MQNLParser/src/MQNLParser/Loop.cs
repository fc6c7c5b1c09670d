using System;

namespace MQNLParser
{
    public static partial class TopLevelLoop
    {
        /// <summary>
        /// Reads a line at the prompt, analyses it and prints the result, until end of input.
        /// </summary>
        public static void loop()
        {
            while (true)
            {
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null) break;
                printResult(LanguageData.Analyser.Analyze(line));
            }
        }
    }
}
