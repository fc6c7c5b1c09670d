/*
 * Builds an analyser from a grammar file and an optional rewrite-rules (actions) file, then
 * analyses text with it. The analyser combines a tokenizer, an identity scanner, a chart parser
 * and an interpreter that may be absent. Main turns the arguments into ProgramOptions flags and
 * picks one of two modes. In batch mode, all of standard input is analysed once and the requested
 * chart, tree and interpretation sections are printed. In interactive mode, a prompt loop accepts
 * colon commands and analysis lines. Load must succeed before any analysis, and the interactive
 * display commands read the last result kept in the static field.
 */
using Mercury.Collections.Abstract;
using Mercury.Formats.Basic;
using Mercury.Interpreting;
using Mercury.Nucleus.Trees;
using Mercury.Scanning;
using Mercury.Syntax;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Mercury.Tools.MercuryParser
{
    static class Program
    {
        #region Parser

        /// <summary>
        /// Null until Load completes; Load clears it first, so a failed load leaves no analyser and
        /// analysis commands then report it as not initialized.
        /// </summary>
        private static Analyser<object, object> analyzer = null;
        /// <summary>
        /// The latest interactive analysis. Only Interactive assigns it, and a new :load does not
        /// clear it, so display commands can still show a result produced under the previous
        /// grammar.
        /// </summary>
        private static AnalyserResult<object, object> result = null;
        /// <summary>
        /// One scanner built with the identity map is passed to every analyser that Load creates.
        /// </summary>
        private static IScanner stringScanner = new BasicScanner(BasicScannerMap.Identity);

        #endregion

        #region Result display code

        /// <summary>
        /// Prints three versions: the running program's assembly, the assembly that defines Symbol,
        /// and the assembly that defines GrammarParser.
        /// </summary>
        private static void Version(TextWriter ow)
        {
            var av  = Assembly.GetExecutingAssembly().GetName().Version;
            var tmv = Assembly.GetAssembly(typeof(Symbol)).GetName().Version;
            var gmv = Assembly.GetAssembly(typeof(GrammarParser)).GetName().Version;
            ow.WriteLine("Application version:     {0}", av.ToString());
            ow.WriteLine("Mercury version:         {0}", tmv.ToString());
            ow.WriteLine("Mercury.Formats version: {0}", gmv.ToString());
        }

        /// <summary>
        /// With Interactive set, only the interactive command list is printed; otherwise the full
        /// usage text and versions come first.
        /// </summary>
        private static void Help(TextWriter ow, bool Interactive = false)
        {
            if (!Interactive)
            {
                ow.WriteLine("Mercury Tools :: Bottom-Up Chart Parser");
                ow.WriteLine("=======================================");
                Version(ow);
                ow.WriteLine();
                ow.WriteLine("Usage: MercuryParser.exe [options]");
                ow.WriteLine();
                ow.WriteLine("Options:");
                ow.WriteLine("  /h /help /?             show this output");
                ow.WriteLine("     /interactive         run in interactive mode");
                ow.WriteLine();
                ow.WriteLine("Command line options");
                ow.WriteLine("  /g /grammar [file]      grammar file");
                ow.WriteLine("  /a /actions [file]      actions file (optional)");
                ow.WriteLine();
                ow.WriteLine("Command line mode options (at least one is required):");
                ow.WriteLine("  /c /chart               output chart");
                ow.WriteLine("  /t /trees               output derivation trees");
                ow.WriteLine("  /i /interpret           output interpretations");
                ow.WriteLine();
            }
            ow.WriteLine("Interactive mode commands:");
            ow.WriteLine("  :a   :actions           show actions");
            ow.WriteLine("  :c   :chart             show chart");
            ow.WriteLine("       :empty             analyse empty input");
            ow.WriteLine("  :g   :grammar           show parsed grammar");
            ow.WriteLine("  :h   :help              show this section of help");
            ow.WriteLine("  :i   :interpts          show interpretations");
            ow.WriteLine("  :l   :load  g [a]       load grammar file 'g' [and actions file 'a']");
            ow.WriteLine("       :log   i [file]    writes interpreter log of tree i [into file 'file']");
            ow.WriteLine("  :r   :result            show result of the previous parsing");
            ow.WriteLine("  :t   :trees             show derivation trees");
            ow.WriteLine("  :v   :version           application version");
            ow.WriteLine("  :q   :quit              quit program");
        }

        /// <summary>
        /// The grammar is parsed before the actions because the rewrite-rules parser needs the
        /// grammar's Epsilon symbol. Each parser is disposed once its grammar or rules are taken
        /// out.
        /// </summary>
        private static void Load(String grammar, String intrules)
        {
            analyzer = null;
            Grammar parserGrammar = null;
            Interpreter<object> interpreter = null;

            // Any exception from parsing the grammar propagates to the caller with analyzer
            // already null.
            using (var parser = new GrammarParser(grammar))
                parserGrammar = parser.GetBuilder().GetGrammar();

            // With no actions file, interpreter stays null, so the analyser only parses; the rest
            // of the program tests Interpreter for null to choose the prompt and which timings and
            // sections to show.
            if (intrules != null)
                using (var parser = new RewriteRulesParser<Object>(intrules, parserGrammar.Epsilon, BasicActions<Object>.GetAllActions(), BasicActions<Object>.GetAliases()))
                    interpreter = new Interpreter<Object>(parser.GetRules());

            // The grammar is wrapped in a chart parser, and the interpreter argument may be null.
            analyzer = new Analyser<Object, Object>(new Tokenizer(), stringScanner, new ChartParser(parserGrammar), interpreter);
        }

        /// <summary>
        /// Each symbol set is built by Aggregate, starting from a StringBuilder holding one space
        /// and appending each symbol plus a space; nonterminals A and B print as "{ A B }".
        /// </summary>
        private static void ShowGrammar(Grammar grammar)
        {
            System.Console.WriteLine("    Root    {0}", grammar.Root);
            System.Console.WriteLine("    Epsilon {0}", grammar.Epsilon);
            System.Console.Write    ("    Nonterminals {");
            System.Console.Write    (grammar.Nonterminals
                                            .Aggregate(new StringBuilder(" "), (x, c) => x.Append(c).Append(" "))
                                            .ToString());
            System.Console.WriteLine("}");
            System.Console.Write    ("    Terminals    {");
            System.Console.Write    (grammar.Terminals
                                            .Aggregate(new StringBuilder(" "), (x, c) => x.Append(c).Append(" "))
                                            .ToString());
            System.Console.WriteLine("}");
            System.Console.WriteLine("    Rules {");
            foreach (var r in grammar.Rules)
                System.Console.WriteLine("        {0}", r);
            System.Console.WriteLine("    }");
        }

        /// <summary>
        /// Writes one line per edge, indented four spaces, using the edge's own text form.
        /// </summary>
        private static void ShowChart(IReadOnlyList<Edge> chart)
        {
            foreach (var e in chart)
                System.Console.WriteLine("    {0}", e);
        }

        /// <summary>
        /// Reads both static fields, so callers must check that analyzer and result are non-null
        /// first. Times use minutes, seconds and hundredths, so 1.5 seconds prints as "00:01.50".
        /// Counts are right-aligned in eight columns.
        /// </summary>
        private static void ShowResult()
        {
            System.Console.WriteLine("Result:           {0}", result.Status);
            if (result.Status == AnalyserStatus.Accept)
            {
                System.Console.WriteLine("Parser time:      {0}", result.ParserTime.ToString(@"mm\:ss\.ff"));
                // Interpreter time and the interpretation count are shown only when an actions
                // file was loaded.
                if (analyzer.Interpreter != null)
                System.Console.WriteLine("Interpreter time: {0}", result.InterpreterTime.ToString(@"mm\:ss\.ff"));
                System.Console.WriteLine("Total time:       {0}", result.TotalTime.ToString(@"mm\:ss\.ff"));
                System.Console.WriteLine("Edges in chart:   {0,8}", result.ParserResult.Chart.Count);
                System.Console.WriteLine("Derivation trees: {0,8}", result.ParserResult.Trees.Count);
                if (analyzer.Interpreter != null)
                System.Console.WriteLine("Interpretations:  {0,8}", result.Interpretations.Where(x => x != null).Count());
            } else
            {
                System.Console.WriteLine("Reason:           {0}", result.FailReason);
                // An exception message is shown only for an interpreter failure; other reasons
                // print the reason alone.
                if (result.FailReason == AnalyserFailReason.InterpreterFail)
                    System.Console.WriteLine("Message:          {0}", result.Exception.Message);
            }
        }

        /// <summary>
        /// The index column is as wide as the ceiling of log10 of the count: 10 trees gives width 1
        /// (indices 0–9), 100 gives width 2, and 1 gives width 0. With zero trees the loop never
        /// runs, so the format built from the logarithm of zero is never used.
        /// </summary>
        private static void ShowTrees(IReadOnlyList<Tree<Symbol>> trees)
        {
            String format = "{0," + Math.Ceiling(Math.Log10(trees.Count)) + "}";
            for (int i = 0; i < trees.Count; i++)
                System.Console.WriteLine(format + ": {1}", i, trees[i].ToString());
        }

        /// <summary>
        /// Uses the same index width as ShowTrees. Each entry falls into one of three cases: a
        /// success prints its result, a failure with an exception prints "[TypeName: message]"
        /// (arguments 2 then 1), and any other failure prints "[no result]".
        /// </summary>
        private static void ShowInterpretations(IReadOnlyList<InterpreterResult<Object>> results)
        {
            String format = "{0," + Math.Ceiling(Math.Log10(results.Count)) + "}";
            for (int i = 0; i < results.Count; i++)
            {
                var invokation = results[i];
                if (invokation.Success) // interpretation succeeded
                    System.Console.WriteLine(format + ": {1}", i, invokation.Result.ToString());
                else if (results[i].Exception != null) // interpretation fail
                    System.Console.WriteLine(format + ": [{2}: {1}]", i, invokation.Exception.Message, invokation.Exception.GetType().Name);
                else // interpretation failed
                    System.Console.WriteLine(format + ": [no result]", i);
            }
        }

        /// <summary>
        /// Writes the interpreter's entry log for one result, starting at its context's root entry.
        /// Both callers check the index range before calling.
        /// </summary>
        private static void ShowHistory(int index, TextWriter o)
        {
            EntryWriter<Object>.WriteEntries(result.InterpreterResults[index].Context.RootEntry, o);
        }

        #endregion

        #region Main entry point

        /// <summary>
        /// ValidMask is 0x0E, which is ShowChart|ShowTrees|ShowIntrp (2+4+8) without Interactive.
        /// It is used to test whether any output section was requested, and whether exactly one
        /// was.
        /// </summary>
        [Flags]
        enum ProgramOptions : int
        {
            None = 0x00,
            Interactive = 0x01,
            ShowChart = 0x02,
            ShowTrees = 0x04,
            ShowIntrp = 0x08,
            ValidMask = 0x0E
        }

        /// <summary>
        /// Reads standard input until end of stream and puts a space before each line, so the lines
        /// "a b" and "c" become " a b c". The joined text is analysed in a single call.
        /// </summary>
        static private void CommandLine(ProgramOptions options)
        {
            var sb = new StringBuilder();
            while (true)
            {
                var line = System.Console.ReadLine();
                if (line == null) break;
                sb.Append(' ').Append(line);
            }
            // This local variable hides the static result field, so a batch run leaves the field
            // untouched.
            var result = analyzer.Analyze(sb.ToString());
            // An analysis exception ends output here, so none of the requested sections is
            // printed; Main reports it and exits with code 2.
            if (result.Exception != null)
            {
                throw result.Exception;
            }
            if (options.HasFlag(ProgramOptions.ShowChart))
            {
                ShowChart(result.ParserResult.Chart);
                // A blank separator follows the chart only when another section is also requested.
                // For /c /t the masked value is 0x06, not 0x02, so the blank line is printed.
                if ((options & ProgramOptions.ValidMask) != ProgramOptions.ShowChart)
                    System.Console.WriteLine();
            }
            if (options.HasFlag(ProgramOptions.ShowTrees))
            {
                // Trees are listed only for accepted input; otherwise a note goes to standard
                // error, and the separator rule still applies.
                if (result.ParserResult.Accepted)
                    ShowTrees(result.ParserResult.Trees);
                else System.Console.Error.WriteLine("MercuryParser: No trees to show");
                if ((options & ProgramOptions.ValidMask) != ProgramOptions.ShowTrees)
                    System.Console.WriteLine();
            }
            if (options.HasFlag(ProgramOptions.ShowIntrp))
            {
                // The interpretation section needs both a loaded interpreter and a non-null
                // InterpreterResults list. It is printed last, so it has no trailing separator.
                if (analyzer.Interpreter == null) System.Console.Error.WriteLine("MercuryParser: Interpreter is not initialized");
                else if (result.InterpreterResults == null) System.Console.Error.WriteLine("MercuryParser: No interpretations");
                else ShowInterpretations(result.InterpreterResults);
            }
        }

        /// <summary>
        /// Runs until :q or end of input. The prompt reads "Parse&gt; " or "Interpret&gt; " after a
        /// load, depending on whether an interpreter exists, and just "&gt; " before any load.
        /// </summary>
        static private void Interactive()
        {
            System.Console.WriteLine("Mercury Tools :: Bottom-Up Chart Parser");
            System.Console.WriteLine("=======================================");
            System.Console.WriteLine();
            System.Console.WriteLine("Use :h (:help) to invoke help.");
            while (true)
            {
                // Set when the current line should be analysed, either as plain text or through
                // :empty.
                bool empty = false;
                if (analyzer != null)
                    System.Console.Write(analyzer.Interpreter == null ? "Parse" : "Interpret");
                System.Console.Write("> ");
                var input = System.Console.ReadLine();
                // End of input, where ReadLine returns null, ends the session as :q does.
                if (input == null) return;
                // Blank or whitespace-only lines are ignored without analysing and without a
                // separator line.
                if (!String.IsNullOrWhiteSpace(input))
                {
                    // A line is a command when its first non-whitespace character is a colon; any
                    // other line is analysed as it stands, leading spaces included.
                    var first = input.FirstOrDefault(x => !Char.IsWhiteSpace(x));
                    if (first == ':') // control symbol
                    {
                        // Only space characters separate arguments, and empty pieces are dropped.
                        // So "  :load  g.txt" gives [":load", "g.txt"], while a tab stays inside
                        // its token. Command names are matched case-sensitively.
                        var commandLine = input.Split(' ');
                        var command = commandLine.Where(x => !String.IsNullOrWhiteSpace(x)).ToArray();
                        switch (command[0])
                        {
                            // Prints each rewrite rule as its left side followed by an indented
                            // "==>" and its right side.
                            case ":a": case ":actions":
                                if (command.Length == 1)
                                {
                                    if (analyzer == null) System.Console.Error.WriteLine("Analyser is not initialized, use the :load command");
                                    else if (analyzer.Interpreter == null) System.Console.Error.WriteLine("Interpreter is not set, use the :load command");
                                    else foreach (var rule in analyzer.Interpreter.RewriteRules)
                                        { System.Console.WriteLine("    {0}", rule.LHS); System.Console.WriteLine("       ==> {0}", rule.RHS); }
                                } else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            case ":c": case ":chart":
                                if (command.Length == 1)
                                {
                                    if (analyzer == null) System.Console.Error.WriteLine("Analyser is not initialized, use the :load command");
                                    else if (result == null) System.Console.Error.WriteLine("There is no result yet. Try to parse something first");
                                    else ShowChart(result.ParserResult.Chart);
                                } else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            // Sends an empty string through the analysis step below; any words
                            // after :empty are ignored.
                            case ":empty":
                                input = "";
                                empty = true;
                                break;
                            case ":g": case ":grammar":
                                if (command.Length == 1)
                                {
                                    if (analyzer == null) System.Console.Error.WriteLine("Analyser is not initialized, use the :load command");
                                    else ShowGrammar(analyzer.Parser.Grammar);
                                } else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            case ":?": case ":h": case ":help":
                                if (command.Length == 1) Help(System.Console.Out, true); else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            // Unlike :chart and :trees, this command checks only the stored result
                            // and its InterpreterResults, not the analyser.
                            case ":i": case ":interpts":
                                if (command.Length == 1)
                                {
                                    if (result == null || result.InterpreterResults == null)
                                    System.Console.Error.WriteLine("There is no result yet. Try to parse something first");
                                    else ShowInterpretations(result.InterpreterResults);
                                } else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            // Takes a grammar file and an optional actions file. A failed load
                            // prints the exception message and, because Load has already cleared
                            // analyzer, leaves no analyser.
                            case ":l": case ":load":
                                if (command.Length == 2 || command.Length == 3)
                                {
                                    try { Load(command[1], command.Length == 3 ? command[2] : null); System.Console.WriteLine("Files loaded successfully"); }
                                    catch (Exception ex) { System.Console.Error.WriteLine(ex.Message); }
                                } else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            // With two arguments the log is written to the named file, created or
                            // overwritten by StreamWriter; with one argument it goes to the
                            // console. A non-numeric index makes int.Parse throw, which is
                            // reported with the program prefix. With 3 results, the range message
                            // reads "must be 0 to 2".
                            case ":log":
                                if (command.Length == 3)
                                {
                                    if (result == null || result.InterpreterResults == null)
                                        System.Console.Error.WriteLine("There is no result yet. Try to parse something first");
                                    else
                                    {
                                        try
                                        {
                                            int index = int.Parse(command[1]);
                                            if (0 <= index && index < result.InterpreterResults.Count)
                                                using (var file = new StreamWriter(command[2]))
                                                { ShowHistory(index, file); System.Console.WriteLine("Log saved in {0}", command[2]); }
                                            else System.Console.Error.WriteLine("Index out of range (must be 0 to {0})", result.InterpreterResults.Count-1);
                                        } catch (Exception ex) { System.Console.Error.WriteLine("MercuryParser: {0}", ex.Message); }
                                    }
                                } else if (command.Length == 2)
                                {
                                    if (result == null || result.InterpreterResults == null)
                                        System.Console.Error.WriteLine("There is no result yet. Try to parse something first");
                                    else
                                    {
                                        try
                                        {
                                            int index = int.Parse(command[1]);
                                            if (0 <= index && index < result.InterpreterResults.Count)
                                                ShowHistory(index, System.Console.Out);
                                            else System.Console.Error.WriteLine("Index out of range (must be 0 to {0})", result.InterpreterResults.Count-1);
                                        } catch (Exception ex) { System.Console.Error.WriteLine("MercuryParser: {0}", ex.Message); }
                                    }
                                } else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            case ":q": case ":quit":
                                return;
                            case ":r": case ":result":
                                if (command.Length == 1)
                                {
                                    if (analyzer == null) System.Console.Error.WriteLine("Analyser is not initialized, use the :load command");
                                    else if (result == null) System.Console.Error.WriteLine("There is no result yet. Try to parse something first");
                                    else ShowResult();
                                } else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            case ":t": case ":trees":
                                if (command.Length == 1)
                                {
                                    if (analyzer == null) System.Console.Error.WriteLine("Analyser is not initialized, use the :load command");
                                    else if (result == null) System.Console.Error.WriteLine("There is no result yet. Try to parse something first");
                                    else ShowTrees(result.ParserResult.Trees);
                                } else System.Console.Error.WriteLine("Syntax of this command is invalid (type ':help'?)");
                                break;
                            // Extra words after :version are ignored, unlike most other commands.
                            case ":v": case ":version":
                                Version(System.Console.Out);
                                break;
                            default:
                                System.Console.Error.WriteLine("Unknown command (try ':help'?)");
                                break;
                        }
                    } else empty = true;
                    // The stored result is replaced only when Analyze returns. If it throws, the
                    // message is printed and the previous result stays available to the display
                    // commands.
                    if (empty)
                    {
                        if (analyzer == null)
                            System.Console.Error.WriteLine("Analyser is not initialized, use the :load command");
                        else try
                        {
                            result = analyzer.Analyze(input);
                            ShowResult();
                        }
                        catch (Exception e) { System.Console.Error.WriteLine(e.Message); }
                    }
                    // A blank line follows every non-blank input, whether it was a command or an
                    // analysis.
                    System.Console.WriteLine();
                }
            }
        }

        /// <summary>
        /// The exit code is 0 on success, 1 for help or invalid arguments, and 2 when loading or
        /// analysis throws.
        /// </summary>
        static int Main(String[] args)
        {
            String grammarFile = null;
            String actionsFile = null;
            ProgramOptions options = ProgramOptions.None;

            // Running with no arguments at all starts interactive mode.
            if (args.Length == 0)
            {
                options |= ProgramOptions.Interactive;
            } else
            for (int i = 0; i < args.Length; i++)
            {
                // Arguments are lower-cased before matching, so "/G" and "/Chart" are also
                // accepted.
                switch (args[i].ToLower())
                {
                    case "/?": case "/h": case "/help": case "-h": case "--help":
                        Help(System.Console.Out);
                        return 1;
                    case "/interactive": case "--interactive":
                        options |= ProgramOptions.Interactive;
                        break;
                    case "/c": case "/chart": case "-c": case "--chart":
                        options |= ProgramOptions.ShowChart;
                        break;
                    case "/t": case "/trees": case "-t": case "--trees":
                        options |= ProgramOptions.ShowTrees;
                        break;
                    case "/i": case "/interpret": case "/interpretations": case "-i": case "--interpretations":
                        options |= ProgramOptions.ShowIntrp;
                        break;
                    case "/g": case "/grammar": case "-g": case "--grammar":
                        // The next argument is taken as the file name whatever it looks like, so
                        // "/g /c" uses "/c" as the grammar file. A switch given as the last
                        // argument is an error.
                        if (i != args.Length - 1)
                            grammarFile = args[++i];
                        else
                        {
                            System.Console.Error.WriteLine("Invalid syntax of '{0}'", args[i]);
                            return 1;
                        }
                        break;
                    case "/a": case "/actions": case "-a": case "--actions":
                        if (i != args.Length - 1)
                            actionsFile = args[++i];
                        else
                        {
                            System.Console.Error.WriteLine("Invalid syntax of '{0}'", args[i]);
                            return 1;
                        }
                        break;
                    default:
                        System.Console.Error.WriteLine("MercuryParser: unexpected parameter '{0}' (try MercuryParser /?)", args[i]);
                        return 1;
                }
            }
            // Interactive mode runs only when Interactive is the sole flag and no files are named;
            // "/interactive /g x" falls through to the invalid-options branch.
            if (options == ProgramOptions.Interactive && grammarFile == null && actionsFile == null)
            {
                Interactive();
            } else
            if (!options.HasFlag(ProgramOptions.Interactive) && grammarFile != null && (options & ProgramOptions.ValidMask) != 0)
            {
                // Batch mode needs a grammar file and at least one output flag, and must not be
                // interactive; the actions file is optional.
                try
                {
                    Load(grammarFile, actionsFile);
                    CommandLine(options);
                }
                catch (Exception exception)
                {
                    // Catches load errors and analysis exceptions rethrown by CommandLine, and
                    // exits with code 2.
                    System.Console.Error.WriteLine("MercuryParser: {0}", exception.Message);
                    return 2;
                }
            } else
            {
                System.Console.Error.WriteLine("MercuryParser: invalid options (try MercuryParser /?)");
                return 1;
            }
            return 0;
        }

        #endregion
    }
}
