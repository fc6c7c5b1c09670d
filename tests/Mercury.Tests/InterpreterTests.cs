/*
 * Rules reads rule text using the basic actions and their aliases. Tree parses an input with a
 * grammar from ParserTests.Read, and Interpret runs those rules on that one tree. Some tests build
 * patterns and action calls from objects, to reach cases that the text form does not spell out.
 * Results are checked through Result, Success, Exception and the log that EntryWriter writes from
 * the root entry.
 */
using Mercury.Formats.Basic;
using Mercury.Interpreting;
using Mercury.Nucleus.Trees;
using Mercury.Scanning;
using Mercury.Syntax;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Mercury.Tests
{
    /// <summary>
    /// The rewrite-rules reader and how the interpreter matches patterns and calls actions.
    /// </summary>
    public class InterpreterTests
    {
        private static RewriteRuleCollection<object> Rules(string text)
        {
            using (var parser = new RewriteRulesParser<object>(Runner.Reader(text), new Symbol("ε"),
                BasicActions<object>.GetAllActions(), BasicActions<object>.GetAliases()))
                return parser.GetRules();
        }

        /// <summary>
        /// Single() throws here, before any rule runs, when the grammar gives no tree or several
        /// trees for the input.
        /// </summary>
        private static Tree<Symbol> Tree(string grammar, string input) =>
            new ChartParser(ParserTests.Read(grammar)).Parse(new Tokenizer().Tokenize(input)).Trees.Single();

        private static InterpreterResult<object> Interpret(string rules, string grammar, string input) =>
            new Interpreter<object>(Rules(rules)).Interpret(Tree(grammar, input));

        [Fact]
        public void The_first_rule_that_matches_rewrites_the_node()
        {
            // Rules are tried in order. For a b the first rule binds $x to a, and str joins a and
            // 1 into a1. For a c its constant b fails, so the second rule binds $y to c, giving
            // c2.
            const string rules = "S($x, b) => str(name(symbol($x)), 1)\nS($x, $y) => str(name(symbol($y)), 2)";
            Assert.Equal("a1", Interpret(rules, "S -> a b | a c", "a b").Result);
            Assert.Equal("c2", Interpret(rules, "S -> a b | a c", "a c").Result);
        }

        [Fact]
        public void A_wildcard_takes_a_run_of_one_or_more_children()
        {
            // For a b c d the wildcard takes b c and $y takes d. For a d nothing lies between a
            // and $y, and the wildcard needs at least one child, so the first rule fails and the
            // second gives d2.
            const string rules = "S(a, *, $y) => name(symbol($y))\nS($_, $y) => str(name(symbol($y)), 2)";
            const string grammar = "S -> a b c d | a d";
            Assert.Equal("d", Interpret(rules, grammar, "a b c d").Result);
            Assert.Equal("d2", Interpret(rules, grammar, "a d").Result);
        }

        [Fact]
        public void Typed_variables_match_only_their_kind_and_symbols()
        {
            // The tree is S(A(a), b). Bound returns the node that x was bound to under the pattern
            // S(first, unnamed variable), or null when the pattern does not match.
            var tree = Tree("S -> A b\nA -> a", "a b");
            Tree<Symbol> Bound(IElement first)
            {
                var rule = new RewriteRule<object>(new Structure(new Constant(new Symbol("S")), new[] { first, new Variable() }),
                    new ActionCall<object>(BasicActions<object>.Identity, new[] { new VariableParameter("x") }));
                return (Tree<Symbol>)new Interpreter<object>(new RewriteRuleCollectionBuilder<object>().AddRewriteRule(rule).GetRules()).Interpret(tree).Result;
            }
            Assert.Same(tree.Children[0], Bound(new Variable("x", SymbolType.NormalSymbol, new Symbol[0])));
            Assert.Same(tree.Children[0], Bound(new Variable("x", SymbolType.Variable, new[] { new Symbol("A") })));
            // A Terminal variable, a symbol list without A and an ε constant all refuse the
            // nonterminal A.
            Assert.Null(Bound(new Variable("x", SymbolType.Terminal, new Symbol[0])));
            Assert.Null(Bound(new Variable("x", SymbolType.Variable, new[] { new Symbol("B") })));
            Assert.Null(Bound(new Constant(SymbolType.Epsilon, new Symbol[0])));
        }

        [Fact]
        public void A_null_argument_skips_an_action_unless_it_allows_nulls()
        {
            // fail() gives null and str is skipped for it, so there is no result. Exception still
            // stays null, because a missing result is not an error.
            var result = Interpret("S($x) => str(fail(), 1)", "S -> a", "a");
            Assert.False(result.Success);
            Assert.Null(result.Exception);
            var log = new StringWriter();
            // trace accepts nulls, so it is called with null and 1 and logs its own null result.
            EntryWriter<object>.WriteEntries(Interpret("S($x) => str(trace(fail(), 1))", "S -> a", "a").Context.RootEntry, log);
            Assert.Contains("\n  trace: null, 1\n  = null\n", log.ToString().Replace("\r", ""));
        }

        [Fact]
        public void Arithmetic_keeps_integers_and_widens_to_reals()
        {
            // Equal against the int 7 passes only if the boxed result is also an int, so integer
            // arguments keep an integer result.
            Assert.Equal(7, Interpret("S($x) => add(1, mul(2, 3))", "S -> a", "a").Result);
            Assert.Equal(7.5, Interpret("S($x) => add(1, mul(2.5, 2.6e0), -0.0)", "S -> a", "a").Result);
            // Half takes a double but is given the integral constant 3 and returns 1.5, so the
            // argument is widened to 3.0 before the call.
            var pack = new ConvertAction<object, double, object>("Half", x => x / 2, ArgumentType.ValueArg);
            var rule = new RewriteRule<object>(new Structure(new Wildcard(), new IElement[0]), new ActionCall<object>(pack, new[] { ConstantParameter.IntegralParameter(3) }));
            Assert.Equal(1.5, new Interpreter<object>(new RewriteRuleCollectionBuilder<object>().AddRewriteRule(rule).GetRules()).Interpret(new Tree<Symbol>(new Symbol("a"))).Result);
        }

        [Fact]
        public void Errors_are_caught_per_tree_and_logged()
        {
            var result = Interpret("S($x) => parsei(name(symbol($x)))", "S -> a", "a");
            Assert.IsType<FormatException>(result.Exception);
            var log = new StringWriter();
            EntryWriter<object>.WriteEntries(result.Context.RootEntry, log);
            // This is the whole log: the tree, then the rule read back with full action names,
            // then the error.
            Assert.Equal("S(a)\n  rule S($x) => ParseInteger(Name(Symbol($x)))\n  error: " + result.Exception.Message + "\n", log.ToString().Replace("\r", ""));
            Assert.Contains("$y is not bound", Interpret("S($x) => ev($y)", "S -> a", "a").Exception.Message);
        }

        [Fact]
        public void Rules_read_back_as_written()
        {
            // The rule holds one of each kind of left-side element. The comment and the blank line
            // give no rule, so Single holds.
            var rule = Rules("# a comment\n\nS|T($x:A|B, *, $_, 'a b', ε, U()) => add($x, 1, 2.5, true, stree(0, $x))").Single();
            Assert.Equal("S|T($x:A|B, *, $_, 'a b', ε, U())", rule.LHS.ToString());
            Assert.Equal("Add($x, 1, 2.5, true, SubTree(0, $x))", rule.RHS.ToString());
        }

        [Theory]
        [InlineData("S($x) => nothing($x)", "Line 1: unknown action 'nothing'")]
        [InlineData("S($x => ev($x)", "Line 1: ')' expected")]
        [InlineData("S => ev($x)", "Line 1: the left side must be a symbol followed by its children in parentheses")]
        [InlineData("S($x) =>", "Line 1: the line ends too soon")]
        [InlineData("\nS('x) => ev($x)", "Line 2: a quote is not closed")]
        [InlineData("S($x) => ev($x) ev", "Line 1: unexpected 'ev'")]
        public void Rules_reader_refuses_a_malformed_file(string text, string message)
        {
            // The leading newline in the quote case moves the reported line to 2.
            Assert.Equal(message, Record.Exception(() => Rules(text)).Message);
        }
    }
}
