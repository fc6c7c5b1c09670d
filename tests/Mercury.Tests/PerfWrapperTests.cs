/*
 * Tests run the PerfWrapper program through Runner.Run and check its exit code, standard output
 * and error text. Perf starts it with the given arguments and empty standard input, and Rows cuts
 * the table out of the output for the /a and /b runs.
 */
using System.Linq;
using Xunit;

namespace Mercury.Tests
{
    /// <summary>
    /// PerfWrapper's runs over its Ambiguous resources.
    /// </summary>
    public class PerfWrapperTests
    {
        /// <summary>
        /// Runner strips carriage returns, so expected text uses "\n" alone.
        /// </summary>
        private static (int Code, string Out, string Error) Perf(params string[] args) => Runner.Run("PerfWrapper", "", args);

        /// <summary>
        /// Keeps only the non-empty lines after the first line starting with "Tokens"; without that
        /// header the result is empty.
        /// </summary>
        private static string[] Rows(string output) =>
            output.Split('\n').SkipWhile(l => !l.StartsWith("Tokens")).Skip(1).Where(l => l.Length > 0).ToArray();

        [Fact]
        public void Help_lists_the_options()
        {
            foreach (var option in new[] { "/?", "/help" })
            {
                var (code, output, _) = Perf(option);
                Assert.Equal(0, code);
                Assert.Contains("/a min max l   run tests A", output);
                // The help output has no "Mode:" banner.
                Assert.DoesNotContain("Mode:", output);
            }
        }

        [Fact]
        public void An_unknown_option_falls_back_to_the_default_run()
        {
            var (code, output, error) = Perf("/x");
            Assert.Equal(0, code);
            Assert.Equal("Unknown option, use /?\n", error);
            Assert.Contains("Mode:          Interpreter\nResource name: Ambiguous\nIterations:    500000\n", output);
            Assert.Contains("] Initialization done", output);
            Assert.Contains("100 % (elapsed: ", output);
            Assert.Contains("] Iterations done\n", output);
            Assert.Contains("] Watch stop\n", output);
        }

        [Fact]
        public void Tests_A_time_each_sentence_length()
        {
            // Columns are split on runs of spaces; the first column holds each length from 8 to 10
            // inclusive.
            var rows = Rows(Perf("/a", "8", "10", "true").Out).Select(r => r.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)).ToArray();
            Assert.Equal(new[] { "8", "9", "10" }, rows.Select(r => r[0]));
            Assert.Equal(new[] { "14", "14", "42" }, rows.Select(r => r[1]));
            // With /a alone, eight rows come out.
            Assert.Equal(8, Rows(Perf("/a").Out).Length);
        }

        [Fact]
        public void Tests_B_analyse_every_input_once()
        {
            var rows = Rows(Perf("/b").Out);
            Assert.Equal(7, rows.Length);
            Assert.EndsWith("   x + y * z", rows[3]);
            Assert.StartsWith("     5       2 ", rows[3]);
        }
    }
}
