/*
 * Read turns grammar text into a Grammar, and InterpreterTests uses it too. Parse tokenizes the
 * input, scans the tokens when a scanner is given, and runs the chart parser on them. Trees sorts
 * the printed trees ordinally, so ambiguous results can be compared whatever order the parser
 * gives them in.
 */
using Mercury.Formats.Basic;
using Mercury.Scanning;
using Mercury.Syntax;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Mercury.Tests
{
    /// <summary>
    /// The tokenizer, the grammar reader, the chart parser and the analyser's fail reasons.
    /// </summary>
    public class ParserTests
    {
        internal static Grammar Read(string text)
        {
            using (var parser = new GrammarParser(Runner.Reader(text)))
                return parser.GetBuilder().GetGrammar();
        }

        private static ParserResult Parse(string grammar, string input, IScanner scanner = null)
        {
            var tokens = new Tokenizer().Tokenize(input);
            // With no scanner, null is passed in place of scanned tokens.
            return new ChartParser(Read(grammar)).Parse(tokens, scanner?.Scan(tokens));
        }

        private static string[] Trees(ParserResult result) => result.Trees.Select(t => t.ToString()).OrderBy(t => t, StringComparer.Ordinal).ToArray();

        [Fact]
        public void Tokenizer_splits_words_from_punctuation()
        {
            // Leading spaces are dropped and case is kept. The underscore and the digit stay
            // inside x_1, while -, the comma, ( and + each form their own token.
            Assert.Equal(new[] { "Forty", "-", "two", ",", "x_1", "(", "+" }, new Tokenizer().Tokenize("  Forty-two, x_1 (+").Select(t => t.Value));
        }

        [Fact]
        public void Every_derivation_of_an_ambiguous_sentence_is_a_tree()
        {
            var result = Parse("E -> E + E | x", "x + x + x");
            Assert.True(result.Accepted);
            Assert.Equal(new[] { "E(E(E(x), +, E(x)), +, E(x))", "E(E(x), +, E(E(x), +, E(x)))" }, Trees(result));
        }

        [Fact]
        public void Empty_productions_match_at_every_position()
        {
            const string grammar = "S -> A b A\nA -> ε\n | a";
            // The input B is accepted as the terminal b and printed in the grammar's spelling, and
            // A takes ε on both sides of it. Empty input still gives a tree.
            Assert.Equal(new[] { "S(A(ε), b, A(ε))" }, Trees(Parse(grammar, "B")));
            Assert.Equal(new[] { "S(A(a), b, A(ε))" }, Trees(Parse(grammar, "a b")));
            Assert.Equal(new[] { "S(A(ε))" }, Trees(Parse("S -> A\nA -> ε", "")));
        }

        [Fact]
        public void A_rejected_sentence_has_a_chart_but_no_trees()
        {
            var result = Parse("E -> E + E | x", "x + + x");
            Assert.False(result.Accepted);
            Assert.Empty(result.Trees);
            // Edges built before the second + stay in the chart.
            Assert.Contains("[0-2] E -> E + • E", result.Chart.Select(e => e.ToString()));
        }

        [Fact]
        public void A_cycle_of_unit_rules_gives_finitely_many_trees()
        {
            // The cycle S -> T -> S is followed only once, so only S(a) and S(T(S(a))) come out.
            Assert.Equal(new[] { "S(T(S(a)))", "S(a)" }, Trees(Parse("S -> T | a\nT -> S", "a")));
        }

        [Fact]
        public void Identity_scanner_lets_a_capitalised_symbol_match_that_spelling_only()
        {
            const string grammar = "S -> Paris | london";
            var scanner = new BasicScanner(BasicScannerMap.Identity);
            // With the identity scanner, the grammar's Paris matches only the input Paris, and the
            // tree shows it as a node over the token paris. The lower-case symbol london matches
            // LONDON.
            Assert.Equal(new[] { "S(Paris(paris))" }, Trees(Parse(grammar, "Paris", scanner)));
            Assert.False(Parse(grammar, "paris", scanner).Accepted);
            Assert.Equal(new[] { "S(london)" }, Trees(Parse(grammar, "LONDON", scanner)));
        }

        [Fact]
        public void Analyser_reports_why_an_input_failed()
        {
            var grammar = Read("S -> s x");
            var analyser = new Analyser<object, object>(new Tokenizer(), new BasicScanner(BasicScannerMap.Identity), new ChartParser(grammar), null);
            // The input S gives a grammar conflict whose message names S -> s. It is found before
            // parsing, so the chart stays empty.
            var conflict = analyser.Analyze("S x");
            Assert.Equal(AnalyserStatus.Reject, conflict.Status);
            Assert.Equal(AnalyserFailReason.GrammarConflict, conflict.FailReason);
            Assert.Contains("S -> s", conflict.Exception.Message);
            Assert.Empty(conflict.ParserResult.Chart);
            var rejected = analyser.Analyze("x s");
            Assert.Equal(AnalyserFailReason.ParserReject, rejected.FailReason);
            Assert.Null(rejected.Exception);
            var accepted = analyser.Analyze("s x");
            Assert.Equal(AnalyserStatus.Accept, accepted.Status);
            // No interpreter was given, so an accepted input has null interpretations.
            Assert.Null(accepted.Interpretations);
        }

        [Theory]
        [InlineData("S a b", "Line 1: a rule must read 'Left -> symbols'")]
        [InlineData("S -> a\n| -> b", "Line 2: one '->' a rule")]
        [InlineData("# none\nS -> a | | b", "Line 2: an empty alternative; write ε for the empty string")]
        [InlineData("ε -> a", "ε cannot be the left side of a rule")]
        [InlineData("# nothing", "The grammar has no rules")]
        public void Grammar_reader_refuses_a_malformed_file(string text, string message)
        {
            // Line numbers count comment lines. The ε and no-rules messages concern the whole
            // grammar and carry no line number.
            var ex = Record.Exception(() => Read(text));
            Assert.Equal(message, ex.Message);
        }
    }
}
