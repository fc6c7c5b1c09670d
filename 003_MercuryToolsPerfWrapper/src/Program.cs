/*
 * Console entry point that benchmarks parsing or interpreting. With /a or /b it hands off to Tests
 * and exits. Otherwise it loads a grammar, rewrite rules and input lines from embedded resources
 * named after rsname into shared static fields. It then wraps them in the module chosen by perfmod
 * and calls Execute count times, printing throttled progress. One Stopwatch timestamps every log
 * line from resource loading to the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using Mercury.Formats.Basic;
using Mercury.Interpreting;
using Mercury.Scanning;
using Mercury.Nucleus.Trees;
using Mercury.Syntax;
using Mercury.Tools.PerfWrapper;
using Mercury.Tools;

namespace Mercury.Tools.PerfWrapper {
    internal class Program {
        /// <summary>
        /// Base name for the three embedded resources; with this value they are
        /// PerfWrapper.Resources.Ambiguous.grm, .rwr and .in.
        /// </summary>
        static string rsname = "Ambiguous";
        /// <summary>
        /// Number of Execute calls in StartPerf, and the denominator of the progress percentage.
        /// </summary>
        static int count = 500000;
        static PerfMode perfmod = PerfMode.Interpreter;
        /// <summary>
        /// These three stay null until Main loads resources, and CreateModule copies them into the
        /// module, so it must run after loading succeeds.
        /// </summary>
        static IParser parser = null;
        static Interpreter<string> interp = null;
        static List<string> inputs = null;

        private static string GetGrammarName (string res) {
            return String.Format ("PerfWrapper.Resources.{0}.grm", res);
        }
        private static string GetActionsName (string res) {
            return String.Format ("PerfWrapper.Resources.{0}.rwr", res);
        }
        private static string GetInputName (string res) {
            return String.Format ("PerfWrapper.Resources.{0}.in", res);
        }

        /// <summary>
        /// Only the interpreter module receives interp. A PerfMode value not handled here throws.
        /// </summary>
        private static IPerfModule CreateModule () {
            switch (perfmod) {
                case PerfMode.ChartParser:
                    return new ChartParserPerfModule () {
                        inputs = inputs,
                        parser = parser
                    };
                case PerfMode.Interpreter:
                    return new InterpreterPerfModule () {
                        inputs = inputs,
                        parser = parser,
                        interp = interp
                    };
                default: throw new ArgumentException ("Invalid mode");
            }
        }

        private static void ShowProgress (int c, int count, Stopwatch watch, TimeSpan start) {
            // c is zero-based, so c + 1 iterations are done, and integer division truncates. For
            // example, c = 99 with count = 500000 gives 10000 / 500000 = 0 %.
            int perc = (c + 1) * 100 / count;
            var elapsed = watch.Elapsed - start;
            long selapsed = (long)elapsed.TotalMilliseconds;
            // Extrapolates linearly from the average time per iteration. With selapsed = 2000 ms
            // at c = 100 and count = 500000, 500000 * 2000 / 100 - 2000 = 9998000 ms, printed as
            // 9998 s. c == 0 is special-cased to avoid division by zero.
            long sremaining = c == 0 ? 0 : ((count * selapsed / c) - selapsed);
            // The trailing \r returns to the line start so the next call overwrites it, and the
            // padding spaces blank leftovers from a longer earlier line.
            Console.Write ("[{0,6}] {1} % (elapsed: {2} s | remaining: {3} s)     \r",
                watch.ElapsedMilliseconds, perc, selapsed / 1000, sremaining / 1000);
        }

        /// <summary>
        /// Initialize runs before started is taken, so its preprocessing is excluded from the
        /// elapsed and remaining figures.
        /// </summary>
        private static void StartPerf (IPerfModule perfmod, Stopwatch watch) {
            Console.WriteLine ("[{0,6}] Initializing module...", watch.ElapsedMilliseconds);
            perfmod.Initialize ();
            Console.WriteLine ("[{0,6}] Module initialized", watch.ElapsedMilliseconds);
            Console.WriteLine ("[{0,6}] Starting iterations", watch.ElapsedMilliseconds);
            var started = watch.Elapsed;
            // Elapsed.Seconds is the seconds component (0 to 59), not total seconds; it is used
            // only to notice that a new second has begun.
            long lastSec = watch.Elapsed.Seconds;
            try {
                for (int i = 0; i < count; ++i) {
                    perfmod.Execute ();
                    // Progress prints on the first and last iteration, and otherwise only when the
                    // seconds component changes. Console writes therefore happen about once a
                    // second rather than every iteration.
                    if ((i != 0) && (i != count - 1) && (lastSec == watch.Elapsed.Seconds))
                        continue;
                    lastSec = watch.Elapsed.Seconds;
                    ShowProgress (i, count, watch, started);
                }
            }
            catch (Exception ex) {
                // Any exception from Execute ends the whole loop. The watch is stopped, so the
                // following timestamps show the moment of failure.
                watch.Stop ();
                Console.Error.WriteLine ("[{0,6}] error: {1}", watch.ElapsedMilliseconds, ex.Message);
            }
            // Moves off the \r-overwritten progress line before the next message.
            Console.WriteLine ();
            Console.WriteLine ("[{0,6}] Iterations done", watch.ElapsedMilliseconds);
        }

        public static void Main (string[] args) {
            Console.WriteLine ("Mercury Tools :: Performance Wrapper");
            Console.WriteLine ("====================================");
            Console.WriteLine ();
            // Only args[0] chooses the path. An unknown option prints an error and falls through
            // to the default resource-based benchmark.
            if (args.Length > 0) {
                switch (args[0]) {
                    // command line arg
                    case "/?":
                    case "/help":
                        Console.WriteLine ("No or at most one of the following arguments is expected:");
                        Console.WriteLine ("[no arg]       to run with MS Profiling Tools");
                        Console.WriteLine ("/a min max l   run tests A");
                        Console.WriteLine ("   min            - minimum No. tokens     (8)");
                        Console.WriteLine ("   max            - maximum No. tokens    (15)");
                        Console.WriteLine ("   l              - enable logging     (false)");
                        Console.WriteLine ("/b             run tests B");
                        Console.WriteLine ("/help /?       show this message");
                        return;
                    case "/a":
                        // /a takes at most three more values; missing ones default to 8, 15 and
                        // false. Values that fail to parse throw out of Main unhandled.
                        if (args.Length > 4) {
                            throw new FormatException ("Invalid arguments, use /?");
                        }
                        {
                            int minNbTokens = (args.Length >= 2 ? Int32.Parse (args[1]) : 8);
                            int maxNbTokens = (args.Length >= 3 ? Int32.Parse (args[2]) : 15);
                            bool doLogging = (args.Length >= 4 ? Boolean.Parse (args[3]) : false);
                            Tests.TestA (minNbTokens, maxNbTokens, doLogging);
                            return;
                        }
                    case "/b":
                        Tests.TestB ();
                        return;
                    default:
                        Console.Error.WriteLine ("Unknown option, use /?");
                        // fall through, ignore
                        break;
                }
            }
            Console.WriteLine ("Mode:          {0}", perfmod);
            Console.WriteLine ("Resource name: {0}", rsname);
            Console.WriteLine ("Iterations:    {0}", count);
            Console.WriteLine ();
            // The watch is created unstarted, so the timestamp printed before Start reads 0.
            var watch = new Stopwatch ();
            Console.WriteLine ("[------] Stopwatch initialized");
            Console.WriteLine ("[{0,6}] Initializing resources", watch.ElapsedMilliseconds);
            var asm = Assembly.GetExecutingAssembly ();
            watch.Start ();
            try {
                Console.WriteLine ("[{0,6}] Loading grammar...", watch.ElapsedMilliseconds);
                // GetManifestResourceStream returns null for an unknown name, and the StreamReader
                // constructor then throws. The catch below reports the error and leaves Main.
                using (var sr = new StreamReader (asm.GetManifestResourceStream (GetGrammarName (rsname)))) {
                    var gr = new GrammarParser (sr);
                    parser = new ChartParser (gr.GetBuilder ().GetGrammar ());
                }
                Console.WriteLine ("[{0,6}] Loading actions...", watch.ElapsedMilliseconds);
                using (var sr = new StreamReader (asm.GetManifestResourceStream (GetActionsName (rsname)))) {
                    // The rewrite rules need the epsilon symbol of the grammar just loaded, so the
                    // grammar must be read first.
                    var rwr = new RewriteRulesParser<string> (sr, parser.Grammar.Epsilon,
                        BasicActions<string>.GetAllActions (),
                        BasicActions<string>.GetAliases ());
                    interp = new Interpreter<string> (rwr.GetRules (), null, true, 4);
                }
                Console.WriteLine ("[{0,6}] Loading inputs...", watch.ElapsedMilliseconds);
                inputs = new List<string> ();
                using (var sr = new StreamReader (asm.GetManifestResourceStream (GetInputName (rsname)))) {
                    while (!sr.EndOfStream) {
                        string input = sr.ReadLine ();
                        // Reads one input per line; stops if ReadLine yields null at end of
                        // stream.
                        if (input == null) break;
                        inputs.Add (input);
                    }
                }
            }
            catch (Exception ex) {
                watch.Stop ();
                Console.Error.WriteLine ("[{0,6}] error: {1}", watch.ElapsedMilliseconds, ex.Message);
                return;
            }
            Console.WriteLine ("[{0,6}] Initialization done", watch.ElapsedMilliseconds);
            Console.WriteLine ();
            // Reached only when all three resources loaded, so the module receives non-null
            // parser, interp and inputs.
            var mod = CreateModule ();
            // The same watch keeps running, so iteration timestamps include the loading time
            // already elapsed.
            StartPerf (mod, watch);
            watch.Stop ();
            Console.WriteLine ("[{0,6}] Watch stop", watch.ElapsedMilliseconds);
        }
    }
}
