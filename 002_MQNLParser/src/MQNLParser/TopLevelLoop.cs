/*
 * Formats one analyser result for the console. An accepted result prints its interpretation count,
 * its total, parser and interpreter times in milliseconds, and one line per interpretation. Any
 * other status prints the status and a failure message.
 */
using System;

namespace MQNLParser
{
    public static partial class TopLevelLoop
    {
        /// <summary>
        /// Hours and days are dropped: 1 min 2 s 345 ms gives 345 + (2 + 60·1)·1000 = 62345, but 1
        /// h 5 s gives only 5000.
        /// </summary>
        internal static int msecs(TimeSpan x)
        {
            var SecondsPerMinute = 60;
            var MillisecondsPerSecond = 1000;
            return x.Milliseconds + (x.Seconds + SecondsPerMinute * x.Minutes) * MillisecondsPerSecond;
        }

        public static void printResult(Mercury.AnalyserResult<WebChemistry.MotiveQuery.Core.QueryBuilderElement, WebChemistry.MotiveQuery.Core.Query> result)
        {
            // A null list counts as zero, so an accepted result prints "0 results" and the loop
            // below does not run.
            var nInterpretations = result.Interpretations == null ? 0 : result.Interpretations.Count;

            if (result.Status == Mercury.AnalyserStatus.Accept)
            {
                Console.WriteLine();

                // The plural "s" is left off only when there is exactly one interpretation.
                Console.WriteLine("  {0} result{1} (T {2} ms) (P {3} ms) (I {4} ms)", nInterpretations, nInterpretations == 1 ? "" : "s", msecs(result.TotalTime), msecs(result.ParserTime), msecs(result.InterpreterTime));

                for (int ir = 0; ir <= nInterpretations - 1; ++ir)
                {
                    var r = result.Interpretations[ir];
                    // Null entries print a placeholder instead of calling ToString on them.
                    if (r != null)
                    {
                        Console.WriteLine("~ {0}", result.Interpretations[ir].ToString());
                    }
                    else
                    {
                        Console.WriteLine("! [no result]");
                    }
                }
            }
            else
            {
                Console.WriteLine("! {0}", result.Status.ToString());

                // Only a grammar conflict prints result.Exception's message; every other fail
                // reason gets the generic line.
                switch (result.FailReason)
                {
                    case Mercury.AnalyserFailReason.GrammarConflict:
                        Console.WriteLine("! {0}", result.Exception.Message);
                        break;
                    default:
                        Console.WriteLine("! no valid result :(");
                        break;
                }
            }
        }
    }
}
