/*
 * Runs the MercuryParser program through Runner.Run with standard input and arguments, on a
 * grammar and a rules file written by Runner.File. It checks the output, the error text and the
 * exit code: 1 for help and bad options, 2 when an analysis or a file fails, and 0 otherwise.
 * Session feeds lines to the interactive prompt.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Mercury.Tests
{
    /// <summary>
    /// MercuryParser run as a user runs it, on an arithmetic grammar without precedence.
    /// </summary>
    public class MercuryParserTests
    {
        /// <summary>
        /// The grammar has no precedence, so every grouping of the operators is its own tree: 1 + 2
        /// * 3 has two trees and 1 + 2 * 3 + 1 has five. A line starting with | continues the rule
        /// above it.
        /// </summary>
        private static readonly string Grammar = Runner.File("arith.grm", "# sums and products\nE -> E + E | E * E\n | 1 | 2 | 3\n");

        // "(a * b) + c" gives no result and "a * (b + c)" throws, so every outcome shows.
        private static readonly string Actions = Runner.File("arith.rwr", string.Join("\n",
            "E($a, '*', E($b, +, $c)) => stree(7, $a)",
            "E(E($a, '*', $b), +, $c) => fail()",
            "E($a, +, $b) => add(ev($a), ev($b))",
            "E($a, '*', $b) => Mul(ev($a), ev($b))",
            "E($n) => parsei(name(symbol($n)))"));

        /// <summary>
        /// Gives the exit code, standard output and standard error.
        /// </summary>
        private static (int Code, string Out, string Error) Parser(string input, params string[] args) => Runner.Run("MercuryParser", input, args);

        /// <summary>
        /// The appended :q ends the session; only standard output is returned.
        /// </summary>
        private static string Session(params string[] lines) => Parser(string.Join("\n", lines) + "\n:q\n").Out;

        [Fact]
        public void Help_shows_usage_and_versions_and_bad_options_exit_1()
        {
            foreach (var option in new[] { "/?", "/h", "--help" })
            {
                var (code, output, _) = Parser("", option);
                Assert.Equal(1, code);
                Assert.Contains("Usage: MercuryParser.exe [options]", output);
                Assert.Contains("Mercury version:         1.0.0.0", output);
                Assert.Contains("Mercury.Formats version: 1.0.0.0", output);
            }
            var bad = Parser("", "/bogus");
            Assert.Equal(1, bad.Code);
            Assert.Contains("unexpected parameter '/bogus'", bad.Error);
            // -g is the last argument, so no file follows it.
            var missing = Parser("", "-c", "-g");
            Assert.Equal(1, missing.Code);
            Assert.Contains("Invalid syntax of '-g'", missing.Error);
            Assert.Equal(1, Parser("", "-g", Grammar).Code);
        }

        [Fact]
        public void Chart_lists_every_edge()
        {
            // Spans count the tokens of 1 + 2 from 0 to 3, and the dot marks how much of a rule is
            // matched: [0-2] E -> E + • E has read E and +.
            var (code, output, _) = Parser("1 + 2\n", "-g", Grammar, "-c");
            Assert.Equal(0, code);
            Assert.Contains("    [0-1] 1", output);
            Assert.Contains("    [0-1] E -> 1 •", output);
            Assert.Contains("    [0-2] E -> E + • E", output);
            Assert.Contains("    [0-3] E -> E + E •", output);
        }

        [Fact]
        public void Trees_are_numbered_and_a_rejected_sentence_has_none()
        {
            // The two input lines form the one sentence 1 + 2 * 3. Sorting whole lines puts the
            // line for tree 0 first, so the right-nested tree is checked to be number 0.
            var (code, output, _) = Parser("1 + 2\n* 3\n", "-g", Grammar, "-t");
            Assert.Equal(0, code);
            Assert.Equal(new[] { "0: E(E(1), +, E(E(2), *, E(3)))", "1: E(E(E(1), +, E(2)), *, E(3))" },
                output.Split('\n', StringSplitOptions.RemoveEmptyEntries).OrderBy(x => x));
            // A rejected sentence still exits 0, and its message goes to standard error.
            var rejected = Parser("1 +\n", "-g", Grammar, "-t");
            Assert.Equal(0, rejected.Code);
            Assert.Equal("", rejected.Out);
            Assert.Contains("MercuryParser: No trees to show", rejected.Error);
        }

        [Fact]
        public void Interpretations_show_values_errors_and_missing_results()
        {
            var (code, output, _) = Parser("1 + 2 * 3 + 1", "-g", Grammar, "-a", Actions, "/interpret");
            Assert.Equal(0, code);
            // Substring(3) drops an index prefix such as "0: ". Ordinal order puts the digit 8
            // before the [ that starts the other lines.
            var lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Substring(3)).OrderBy(x => x, StringComparer.Ordinal).ToArray();
            Assert.Equal(5, lines.Length);
            // Only (1 + (2 * 3)) + 1 gives a value: no earlier rule catches its product, so Mul
            // gives 6, and 1 + 6 + 1 = 8. The two trees containing 2 * (3 + 1) reach stree. ((1 +
            // 2) * 3) + 1 and 1 + ((2 * 3) + 1) reach fail().
            Assert.Equal("8", lines[0]);
            Assert.StartsWith("[ArgumentOutOfRangeException: ", lines[1]);
            Assert.StartsWith("[ArgumentOutOfRangeException: ", lines[2]);
            Assert.Equal(new[] { "[no result]", "[no result]" }, lines.Skip(3));

            var bare = Parser("1", "-g", Grammar, "-i");
            Assert.Contains("MercuryParser: Interpreter is not initialized", bare.Error);
            Assert.Equal(2, Parser("1", "-g", Path.Combine(Path.GetTempPath(), "no-such.grm"), "-c").Code);
        }

        [Fact]
        public void An_analysis_that_fails_exits_2()
        {
            // Of the two trees of 2 * 3 + 1, the tree 2 * (3 + 1) throws. With -c and -i together
            // the whole run fails with exit code 2 and writes nothing to standard output.
            var (code, output, error) = Parser("2 * 3 + 1", "-g", Grammar, "-a", Actions, "-c", "-i");
            Assert.Equal(2, code);
            Assert.Equal("", output);
            Assert.Contains("MercuryParser: Index was out of range", error);
        }

        [Fact]
        public void Interactive_is_refused_beside_files()
        {
            var (code, _, error) = Parser("", "/interactive", "-g", Grammar);
            Assert.Equal(1, code);
            Assert.Contains("invalid options", error);
        }

        [Fact]
        public void A_loaded_grammar_analyses_typed_sentences()
        {
            // :r shows the last result again, so Accept appears twice. 1 + 2 * 3 has two trees,
            // each with an interpretation, and "1 +" is rejected.
            var output = Session(":load " + Grammar + " " + Actions, "1 + 2 * 3", ":r", "1 +");
            Assert.Contains("Files loaded successfully", output);
            Assert.Equal(2, output.Split("Result:           Accept").Length - 1);
            Assert.Contains("Derivation trees:        2", output);
            Assert.Contains("Interpretations:         2", output);
            Assert.Contains("Result:           Reject\nReason:           ParserReject", output);
            // :l is the short form, and input that ends without :q still exits 0.
            Assert.Equal(0, Parser(":l " + Grammar + "\n1 + 2\n").Code);
        }

        [Fact]
        public void Grammar_command_shows_the_grammar()
        {
            var output = Session(":l " + Grammar, ":grammar");
            Assert.Contains("    Root    E\n    Epsilon ε\n    Nonterminals { E }\n    Terminals    { + * 1 2 3 }\n    Rules {\n        E -> E + E\n", output);
        }

        [Fact]
        public void Actions_command_shows_each_rule()
        {
            // Each rule prints as its left side, then ==> and the right side with full action
            // names.
            var output = Session(":l " + Grammar + " " + Actions, ":a");
            Assert.Contains("    E($a, +, $b)\n       ==> Add(Eval($a), Eval($b))", output);
            Assert.Contains("    E($a, '*', E($b, +, $c))\n       ==> SubTree(7, $a)", output);
        }

        [Fact]
        public void Chart_trees_and_interpretations_of_the_last_input()
        {
            // The commands act on the last sentence. (1 * 2) + 3 reaches fail() and shows no
            // result, while 1 * (2 + 3) reaches stree and shows the exception.
            var output = Session(":l " + Grammar + " " + Actions, "1 * 2 + 3", ":chart", ":trees", ":interpts");
            Assert.Contains("    [0-5] E -> E + E •", output);
            Assert.Contains(": E(E(E(1), *, E(2)), +, E(3))", output);
            Assert.Contains(": [no result]", output);
            Assert.Contains(": [ArgumentOutOfRangeException: ", output);
        }

        [Fact]
        public void Log_prints_or_saves_how_a_tree_was_rewritten()
        {
            var file = Path.Combine(Path.GetDirectoryName(Grammar), "log.txt");
            // 1 + 2 has one tree, so :log 1 is out of range and writes no file, and x is not an
            // index. The second run repeats these two commands to read their errors.
            var output = Session(":l " + Grammar + " " + Actions, "1 + 2", ":log 0", ":log 0 " + file, ":log 1 " + file + ".2", ":log x");
            // The steps for each child are nested two spaces under the rule that evaluated it.
            Assert.Contains("E(E(1), +, E(2))\n  rule E($a, +, $b) => Add(Eval($a), Eval($b))\n  E(1)\n    rule E($n) => ParseInteger(Name(Symbol($n)))\n    = 1\n", output);
            Assert.Contains("  = 3\n", output);
            Assert.Contains("Log saved in " + file, output);
            Assert.StartsWith("E(E(1), +, E(2))", File.ReadAllText(file));
            Assert.False(File.Exists(file + ".2"));
            var error = Parser(":l " + Grammar + " " + Actions + "\n1 + 2\n:log 1 " + file + ".2\n:log x\n:q\n").Error;
            Assert.Contains("Index out of range (must be 0 to 0)", error);
            Assert.Contains("MercuryParser: ", error);
        }

        [Fact]
        public void Other_commands_answer_as_their_code_says()
        {
            // Four commands find no analyser loaded and two find no result yet. :grammar with an
            // extra word and :l with no file both have invalid syntax. :quit stops the session, so
            // the 1 + 2 after it is never analysed and no derivation trees are printed.
            var (_, output, error) = Parser(string.Join("\n", ":chart", ":trees", ":r", ":i", ":log 0", ":empty", ":l " + Grammar, ":empty",
                ":help", ":version", ":what", ":grammar extra", ":l", ":quit", "1 + 2") + "\n");
            Assert.Equal(4, error.Split("Analyser is not initialized, use the :load command").Length - 1);
            Assert.Equal(2, error.Split("There is no result yet. Try to parse something first").Length - 1);
            Assert.Contains("Unknown command (try ':help'?)", error);
            Assert.Equal(2, error.Split("Syntax of this command is invalid (type ':help'?)").Length - 1);
            Assert.Contains("Parse> Result:           Reject\nReason:           ParserReject", output);
            Assert.Contains("  :l   :load  g [a]       load grammar file 'g' [and actions file 'a']", output);
            Assert.DoesNotContain("Usage:", output);
            Assert.Contains("Application version:", output);
            Assert.DoesNotContain("Derivation trees", output);
        }
    }
}
