/*
 * Parses a rewrite-rules file, one line at a time, into rules gathered by a
 * RewriteRuleCollectionBuilder. Each line that is neither blank nor a comment is broken into
 * tokens by Split and stored in words, with at as the read position. A recursive-descent reader
 * (Element, Alternatives, SymbolOf, Call, Argument) then consumes those tokens through Next, Peek,
 * Skip and Expect. The field number holds the current line so that Error can prefix its messages
 * with it. GetRules reads the reader to its end, so a second call finds nothing more to read.
 */
using Mercury.Interpreting;
using Mercury.Syntax;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Mercury.Formats.Basic
{
    /// <summary>
    /// Reads a rewrite-rules file: one rule a line, "pattern => call"; lines that start with "#"
    /// and blank lines are skipped. A pattern is Head(child, ...), where each element is a
    /// symbol, alternatives a|b, $x (a variable binding one node), $x:a|b (one of these
    /// symbols), $_ (any one node, unbound), * (a run of one or more nodes) or a nested
    /// Head(...). A symbol with white space or one of ( ) , | : ' $ in it, or that reads * or
    /// =>, is written in single quotes. A call is Action(argument, ...), where each argument is
    /// $x (the node x matched), true, false, an integer, a real number or a call; an action is
    /// named by its name or an alias.
    /// </summary>
    public class RewriteRulesParser<T> : IDisposable
    {
        private readonly TextReader reader;
        private readonly Symbol epsilon;
        private readonly IReadOnlyList<InterpreterAction<T>> actions;
        private readonly IReadOnlyDictionary<string, string> aliases;
        /// <summary>
        /// Tokens of the line being parsed; they are replaced for each line.
        /// </summary>
        private List<string> words;
        /// <summary>
        /// Index of the next unread token in words.
        /// </summary>
        private int at;
        /// <summary>
        /// The line number, counted from 1, that error messages report.
        /// </summary>
        private int number;

        /// <summary>
        /// The StreamReader opened here on path is closed by Dispose.
        /// </summary>
        public RewriteRulesParser(string path, Symbol epsilon, IReadOnlyList<InterpreterAction<T>> actions, IReadOnlyDictionary<string, string> aliases)
            : this(new StreamReader(path), epsilon, actions, aliases) { }

        public RewriteRulesParser(StreamReader reader, Symbol epsilon, IReadOnlyList<InterpreterAction<T>> actions, IReadOnlyDictionary<string, string> aliases)
        {
            this.reader = reader;
            this.epsilon = epsilon;
            this.actions = actions;
            this.aliases = aliases;
        }

        public RewriteRuleCollection<T> GetRules()
        {
            var builder = new RewriteRuleCollectionBuilder<T>();
            string line;
            // Blank and comment lines are counted too, so reported line numbers match the file.
            for (number = 1; (line = reader.ReadLine()) != null; number++)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                words = Split(line);
                at = 0;
                // Element gives a Structure only when a child list in parentheses follows the
                // head, so a left side that is just "$x" or "a" throws here.
                var lhs = Element() as Structure ?? throw Error("the left side must be a symbol followed by its children in parentheses");
                Expect("=>");
                var rhs = Call(Next());
                // Tokens left after the call's closing parenthesis, such as a second call, are
                // rejected rather than ignored.
                if (at < words.Count) throw Error("unexpected '" + words[at] + "'");
                builder.AddRewriteRule(new RewriteRule<T>(lhs, rhs));
            }
            return builder.GetRules();
        }

        public void Dispose() => reader.Dispose();

        private IElement Element()
        {
            var word = Next();
            IElement element;
            if (word == "*") element = new Wildcard();
            else if (word == "$")
            {
                var name = Next();
                var symbols = Skip(":") ? Alternatives(Next()) : new List<Symbol>();
                // "$x:a|b" gives variable x limited to a or b; "$_" alone gives an unbound
                // Variable; "$_:a|b" keeps the symbols with a null name.
                element = name == "_" && symbols.Count == 0 ? new Variable() : new Variable(name == "_" ? null : name, SymbolType.Variable, symbols);
            }
            else element = new Constant(Alternatives(word));
            // Any element may take a child list, including * or a variable, and it then becomes
            // the head of a Structure.
            if (!Peek("(")) return element;
            at++;
            var children = new List<IElement>();
            // "Head()" yields a Structure with no children.
            if (!Peek(")"))
                do children.Add(Element()); while (Skip(","));
            Expect(")");
            return new Structure(element, children);
        }

        private List<Symbol> Alternatives(string word)
        {
            var symbols = new List<Symbol> { SymbolOf(word) };
            while (Skip("|")) symbols.Add(SymbolOf(Next()));
            return symbols;
        }

        private Symbol SymbolOf(string word)
        {
            // Removes the surrounding quotes, which Split guarantees are there.
            if (word.Length > 1 && word[0] == '\'') return new Symbol(word.Substring(1, word.Length - 2));
            if (word.Length == 1 && "(),|:$".Contains(word[0]) || word == "=>") throw Error("a symbol expected, not '" + word + "'");
            // A word equal to epsilon's name maps to the shared epsilon instance, not to a new
            // Symbol.
            return word == epsilon.Name ? epsilon : new Symbol(word);
        }

        private ActionCall<T> Call(string name)
        {
            // An alias is first resolved to a full name, for example "add" to "Add", and the first
            // action with that name is used; a word that is not an alias is matched as it stands.
            var action = actions.FirstOrDefault(a => a.Name == (aliases.TryGetValue(name, out var full) ? full : name))
                ?? throw Error("unknown action '" + name + "'");
            Expect("(");
            var arguments = new List<IFormalParameter>();
            if (!Peek(")"))
                do arguments.Add(Argument()); while (Skip(","));
            Expect(")");
            return new ActionCall<T>(action, arguments);
        }

        private IFormalParameter Argument()
        {
            var word = Next();
            if (word == "$") return new VariableParameter(Next());
            if (word == "true" || word == "false") return ConstantParameter.BooleanParameter(word == "true");
            // Integers are tried before reals: "-3" becomes an int, while "99999999999" overflows
            // Int32 and becomes a double; invariant culture makes "." the decimal separator.
            if (Int32.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var i)) return ConstantParameter.IntegralParameter(i);
            if (Double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return ConstantParameter.RealParameter(d);
            // Any other word is read as a nested call, so a bare "foo" with no "(" fails at
            // Expect.
            return Call(word);
        }

        /// <summary>
        /// Splits a line into the marks ( ) , | : $ and =>, quoted symbols kept with their
        /// quotes, and words.
        /// </summary>
        private List<string> Split(string line)
        {
            var list = new List<string>();
            for (int i = 0; i < line.Length;)
            {
                char c = line[i];
                if (Char.IsWhiteSpace(c)) i++;
                else if ("(),|:$".IndexOf(c) >= 0) { list.Add(c.ToString()); i++; }
                else if (String.CompareOrdinal(line, i, "=>", 0, 2) == 0) { list.Add("=>"); i += 2; }
                else if (c == '\'')
                {
                    // A quoted symbol runs to the next quote, so it cannot itself contain a quote.
                    int end = line.IndexOf('\'', i + 1);
                    if (end < 0) throw Error("a quote is not closed");
                    list.Add(line.Substring(i, end - i + 1));
                    i = end + 1;
                }
                else
                {
                    var sb = new StringBuilder();
                    while (i < line.Length && !Char.IsWhiteSpace(line[i]) && "(),|:$'".IndexOf(line[i]) < 0 && String.CompareOrdinal(line, i, "=>", 0, 2) != 0) sb.Append(line[i++]);
                    list.Add(sb.ToString());
                }
            }
            return list;
        }

        /// <summary>
        /// Running past the last token reports the line instead of throwing an index error.
        /// </summary>
        private string Next() => at < words.Count ? words[at++] : throw Error("the line ends too soon");

        private bool Peek(string word) => at < words.Count && words[at] == word;

        private bool Skip(string word)
        {
            if (!Peek(word)) return false;
            at++;
            return true;
        }

        private void Expect(string word)
        {
            if (!Skip(word)) throw Error("'" + word + "' expected");
        }

        private FormatException Error(string message) => new FormatException(String.Format("Line {0}: {1}", number, message));
    }
}
