/*
 * Runs English phrases through LanguageData.Analyser and compares its single interpretation,
 * printed in call notation, with the expected query. One test runs the MQNLParser program on three
 * input lines and reads its console text. Another drives the binder context's symbol stack, whose
 * names m0 and m1 are the lambda variables seen in Filter and ExecuteIf queries.
 */
using MQNLParser;
using System;
using System.Linq;
using WebChemistry.MotiveQuery.Core;
using Xunit;

namespace Mercury.Tests
{
    /// <summary>
    /// English motif descriptions through the analyser that MQNLParser builds.
    /// </summary>
    public class MQNLParserTests
    {
        private static string Query(string phrase)
        {
            var result = LanguageData.Analyser.Analyze(phrase);
            // The failure message carries the phrase, the fail reason and any exception message.
            // Assert.Single then refuses a phrase with more than one interpretation.
            Assert.True(result.Status == AnalyserStatus.Accept, phrase + ": " + result.FailReason + " " + result.Exception?.Message);
            return Assert.Single(result.Interpretations).ToString();
        }

        [Fact]
        public void Start_prints_the_counts_and_the_loop_reads_until_end_of_input()
        {
            // The first and third lines are accepted and the second is rejected. The loop stops at
            // end of input with exit code 0, so the output ends with a bare prompt.
            var (code, output, _) = Runner.Run("MQNLParser", "the atoms\nno such motive\nzn atoms\n");
            Assert.Equal(0, code);
            Assert.StartsWith("Mercury Tools :: Motive Query Analyzer\n======================================\n\nGrammar rules:     ", output);
            Assert.Contains("\nInterpreter rules: ", output);
            Assert.Contains("> \n  1 result (T ", output);
            Assert.Contains("~ Atoms()\n> ! Reject\n! no valid result :(\n> \n  1 result", output);
            Assert.EndsWith("~ Atoms(\"Zn\")\n> ", output);
        }

        /// <summary>
        /// Element names take their symbol spelling (calcium becomes Ca, FE becomes Fe), residue
        /// names become upper case, and authors stay as typed. Named amino acids give one
        /// AminoAcids call each inside Or. Tunnel options may come in any order, and unset ones
        /// stay at 3, 1.25 and 1.25.
        /// </summary>
        [Theory]
        [InlineData("atoms", "Atoms()")]
        [InlineData("calcium and zinc atoms", "Atoms(\"Ca\", \"Zn\")")]
        [InlineData("Ca, zn and FE atoms", "Atoms(\"Ca\", \"Zn\", \"Fe\")")]
        [InlineData("residues", "Residues()")]
        [InlineData("all his and cys residues", "Residues(\"HIS\", \"CYS\")")]
        [InlineData("amino acids", "AminoAcids()")]
        [InlineData("his and cys amino acids", "Or(AminoAcids(\"HIS\"), AminoAcids(\"CYS\"))")]
        [InlineData("atoms with ids one, two and three hundred and five", "AtomIds(1, 2, 305)")]
        [InlineData("atoms with ids from five to nine", "AtomIdRange(5, 9)")]
        [InlineData("atoms with ids from five", "AtomIdRange(5)")]
        [InlineData("ca atoms inside his residues", "Inside(Atoms(\"Ca\"), Residues(\"HIS\"))")]
        [InlineData("ca atoms inside the parent motive", "Inside(Atoms(\"Ca\"), ParentMotive())")]
        [InlineData("tunnels from ca atoms to his residues", "Tunnels(Atoms(\"Ca\"), Residues(\"HIS\"), 3, 1.25, 1.25)")]
        [InlineData("tunnels from ca atoms to his residues with probe radius two point five", "Tunnels(Atoms(\"Ca\"), Residues(\"HIS\"), 2.5, 1.25, 1.25)")]
        [InlineData("tunnels from atoms to residues with bottleneck radius two and interior threshold one", "Tunnels(Atoms(), Residues(), 3, 1, 2)")]
        [InlineData("his residues in structures by Smith and jones", "ExecuteIf(Residues(\"HIS\"), m0 => HasAllAuthors(m0, \"Smith\", \"jones\"))")]
        [InlineData("ca atoms or his residues", "Or(Atoms(\"Ca\"), Residues(\"HIS\"))")]
        public void Phrase_gives_its_query(string phrase, string query)
        {
            Assert.Equal(query, Query(phrase));
        }

        [Theory]
        [InlineData("exactly", "==")]
        [InlineData("", "==")]
        [InlineData("not exactly", "!=")]
        [InlineData("fewer than", "<")]
        [InlineData("at most", "<=")]
        [InlineData("more than", ">")]
        [InlineData("at least", ">=")]
        public void Filter_compares_a_count(string comparison, string op)
        {
            // An empty comparison counts as exactly, so "residues that contain two ca atoms" also
            // gives ==.
            Assert.Equal("Filter(Residues(), m0 => Count(m0, Atoms(\"Ca\")) " + op + " 2)", Query("residues that contain " + comparison + " two ca atoms"));
        }

        [Theory]
        [InlineData("minus seven", "-7")]
        [InlineData("plus a hundred", "100")]
        [InlineData("forty - two", "42")]
        [InlineData("twelve thousand ninety", "12090")]
        [InlineData("three hundred five , nineteen and zero", "305, 19, 0")]
        public void Numerals_give_integers(string words, string ids)
        {
            // The hyphen token joins forty and two into 42. "twelve thousand ninety" is 12000 + 90
            // = 12090. Commas and "and" separate the ids of a list.
            Assert.Equal("AtomIds(" + ids + ")", Query("atoms with ids " + words));
        }

        [Theory]
        [InlineData("negative two point twenty - five", "-2.25")]
        [InlineData("one and three tenths", "1.3")]
        [InlineData("zero and seven hundredths", "0.07")]
        [InlineData("two million, five thousand", "2005000")]
        [InlineData("four", "4")]
        public void Numerals_give_reals(string words, string radius)
        {
            // "point twenty - five" gives the fraction .25, "three tenths" gives 0.3 and "seven
            // hundredths" gives 0.07. In "two million, five thousand" the comma stays inside one
            // number: 2000000 + 5000.
            Assert.Equal("Tunnels(Atoms(), Atoms(), " + radius + ", 1.25, 1.25)", Query("tunnels from atoms to atoms with probe radius " + words));
        }

        [Fact]
        public void A_sentence_outside_the_language_is_rejected()
        {
            // The phrase stops too soon, and the reason given is ParserReject, not a grammar
            // conflict.
            var result = LanguageData.Analyser.Analyze("atoms with");
            Assert.Equal(AnalyserStatus.Reject, result.Status);
            Assert.Equal(AnalyserFailReason.ParserReject, result.FailReason);
        }

        [Fact]
        public void Binder_context_pops_symbols_in_reverse_order()
        {
            // Each push names its symbol m plus the stack depth before the push. Symbol is the top
            // of the stack, or null when it is empty, and popping an empty stack throws.
            var context = new Context.BinderContext<QueryBuilderElement>();
            context.PushSymbol();
            context.PushSymbol();
            Assert.Equal("m1", context.Symbol.Name);
            Assert.Equal("m1", context.PopSymbol().Name);
            Assert.Equal("m0", context.Symbol.Name);
            Assert.Equal("m0", context.PopSymbol().Name);
            Assert.Null(context.Symbol);
            Assert.Throws<InvalidOperationException>(() => context.PopSymbol());
        }
    }
}
