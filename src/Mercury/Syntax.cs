/*
 * Defines grammar symbols, productions and grammars, and a bottom-up chart parser that finds every
 * derivation of the root over a token list. ChartParser indexes rules by the name of their first
 * body symbol and keeps empty rules apart. Parse puts any scanned rules for one call into copies
 * of those indexes, so the parser's own indexes are not changed. A nested Chart seeds one edge per
 * token and one edge per empty rule and position, then drains an agenda that joins complete edges
 * with active edges waiting for them, recording each join as a link. Trees are then read back from
 * those links for complete root edges that span the whole input.
 */
using Mercury.Nucleus.Trees;
using Mercury.Scanning;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mercury.Syntax
{
    public enum SymbolType
    {
        /// <summary>A nonterminal, the inner node of a derivation tree.</summary>
        NormalSymbol,
        /// <summary>A leaf that matched a token.</summary>
        Terminal,
        /// <summary>The empty string ε, the leaf of an empty production.</summary>
        Epsilon,
        /// <summary>As the type of a pattern variable: any symbol.</summary>
        Variable
    }

    /// <summary>
    /// A grammar symbol. Symbols are equal when their names are; a terminal leaf of a derivation
    /// tree also carries the token it matched.
    /// </summary>
    [Serializable]
    public class Symbol
    {
        public const string EpsilonName = "ε";

        /// <summary>
        /// Public construction never gives a Terminal; only the chart gives that type, through the
        /// internal constructor, to the leaves it makes for tokens.
        /// </summary>
        public Symbol(string name)
            : this(name, name == EpsilonName ? SymbolType.Epsilon : SymbolType.NormalSymbol, null)
        {
        }

        internal Symbol(string name, SymbolType type, Token token)
        {
            Name = name;
            Type = type;
            Token = token;
        }

        public string Name { get; }

        public SymbolType Type { get; }

        public Token Token { get; }

        /// <summary>
        /// Only the name counts, so type and token are ignored: a terminal leaf equals the plain
        /// symbol of the same name in a rule body, and the hash agrees with this.
        /// </summary>
        public override bool Equals(object obj) => obj is Symbol s && s.Name == Name;

        public override int GetHashCode() => Name.GetHashCode();

        public override string ToString() => Name;
    }

    /// <summary>
    /// A production. A right side that is empty or holds only ε is an empty production.
    /// </summary>
    [Serializable]
    public class Rule
    {
        /// <summary>
        /// The printed form is also the rule's identity for Equals and GetHashCode, so a rule with
        /// an empty right side and one whose right side is [ε] both print "A -&gt; ε" and are the
        /// same rule.
        /// </summary>
        private readonly string text;

        public Rule(Symbol left, IEnumerable<Symbol> right)
        {
            Left = left;
            Right = right.ToArray();
            // Dropping ε makes "A -> ε" an empty Body, so it is an empty production, and "A -> B ε
            // C" reads as B C.
            Body = Right.Where(s => s.Type != SymbolType.Epsilon).ToArray();
            text = Left + " -> " + (Right.Count == 0 ? Symbol.EpsilonName : String.Join(" ", Right));
        }

        public Symbol Left { get; }

        public IReadOnlyList<Symbol> Right { get; }

        /// <summary>The right side without ε, as the parser reads it.</summary>
        internal Symbol[] Body { get; }

        public override bool Equals(object obj) => obj is Rule r && r.text == text;

        public override int GetHashCode() => text.GetHashCode();

        public override string ToString() => text;
    }

    public interface IScanner
    {
        /// <summary>
        /// Rules that the input's tokens add to the grammar for that input.
        /// </summary>
        IEnumerable<Rule> Scan(IEnumerable<Token> tokens);
    }

    /// <summary>
    /// A context-free grammar. The left side of the first rule is the root; repeated rules are
    /// kept once.
    /// </summary>
    public class Grammar
    {
        public Grammar(IEnumerable<Rule> rules)
        {
            // Rules with equal printed text count as duplicates, and the root is taken from the
            // first rule that is left.
            Rules = rules.Distinct().ToList();
            if (Rules.Count == 0) throw new ArgumentException("The grammar has no rules");
            Root = Rules[0].Left;
            Epsilon = new Symbol(Symbol.EpsilonName);
            // The check compares by name only, so any symbol named ε is refused as a left side,
            // whatever its type.
            if (Rules.Any(r => r.Left.Equals(Epsilon))) throw new ArgumentException(Epsilon + " cannot be the left side of a rule");
            Nonterminals = Rules.Select(r => r.Left).Distinct().ToList();
            var nonterminals = new HashSet<Symbol>(Nonterminals);
            // Terminals are the body symbols that are no rule's left side; ε is never among them
            // because Body drops it. For S -> a B and B -> b the nonterminals are S and B, and the
            // terminals are a and b.
            Terminals = Rules.SelectMany(r => r.Body).Where(s => !nonterminals.Contains(s)).Distinct().ToList();
        }

        public Symbol Root { get; }

        public Symbol Epsilon { get; }

        public IReadOnlyList<Symbol> Nonterminals { get; }

        public IReadOnlyList<Symbol> Terminals { get; }

        public IReadOnlyList<Rule> Rules { get; }
    }

    public interface IParser
    {
        Grammar Grammar { get; }

        /// <summary>
        /// Parses tokens; rules that a scanner derived from them join the grammar for this input.
        /// </summary>
        ParserResult Parse(IList<Token> tokens, IEnumerable<Rule> scanned = null);
    }

    public class ParserResult
    {
        internal static readonly ParserResult Empty = new ParserResult(new Edge[0], new Tree<Symbol>[0], false);

        internal ParserResult(IReadOnlyList<Edge> chart, IReadOnlyList<Tree<Symbol>> trees, bool accepted)
        {
            Chart = chart;
            Trees = trees;
            Accepted = accepted;
        }

        /// <summary>Every edge, in the order the parser made them.</summary>
        public IReadOnlyList<Edge> Chart { get; }

        /// <summary>Every derivation tree of the root over the whole input.</summary>
        public IReadOnlyList<Tree<Symbol>> Trees { get; }

        public bool Accepted { get; }
    }

    /// <summary>
    /// A chart edge: the rule's right side is recognised up to the dot over tokens Start to End.
    /// A token's own edge has no rule.
    /// </summary>
    public class Edge
    {
        /// <summary>
        /// One entry for each way this edge was made: Previous is the same rule's edge with the dot
        /// one step back, or null when Child filled the first body symbol. Child is the complete
        /// edge that was used. More than one entry means an ambiguity, and tree building follows
        /// them all.
        /// </summary>
        internal readonly List<(Edge Previous, Edge Child)> Links = new List<(Edge, Edge)>();

        internal Edge(Rule rule, int dot, int start, int end, Symbol terminal)
        {
            Rule = rule;
            Dot = dot;
            Start = start;
            End = end;
            // A token edge takes its terminal; any other edge takes the rule's left side, the name
            // under which it is registered once complete.
            Symbol = terminal ?? rule.Left;
        }

        public Rule Rule { get; }

        public int Dot { get; }

        public int Start { get; }

        public int End { get; }

        public Symbol Symbol { get; }

        /// <summary>
        /// A token edge counts as complete, and so does an edge of an empty rule, since its Dot of
        /// 0 equals its Body length.
        /// </summary>
        public bool IsComplete => Rule == null || Dot == Rule.Body.Length;

        /// <summary>
        /// Valid only on an edge with a rule that is not complete; otherwise Body is indexed past
        /// its end.
        /// </summary>
        internal Symbol Next => Rule.Body[Dot];

        public override string ToString()
        {
            var span = String.Format("[{0}-{1}] ", Start, End);
            if (Rule == null) return span + Symbol;
            // For S -> a B with the dot at 1 over tokens 0 to 1 this prints "[0-1] S -> a • B".
            return span + Rule.Left + " ->" + String.Concat(Rule.Body.Select((s, i) => (i == Dot ? " •" : "") + " " + s)) + (IsComplete ? " •" : "");
        }
    }

    /// <summary>
    /// A bottom-up chart parser. A token matches the terminal of its lower-cased text; empty
    /// productions give an edge at every position; the result holds every derivation.
    /// </summary>
    public class ChartParser : IParser
    {
        /// <summary>
        /// Keyed by the name of the first body symbol, so a complete edge finds the rules it can
        /// begin by its symbol's name; rules with an empty Body are kept in empty instead.
        /// </summary>
        private readonly Dictionary<string, List<Rule>> byFirst;
        private readonly List<Rule> empty;
        private readonly HashSet<Rule> rules;
        private readonly HashSet<Symbol> nonterminals;

        public ChartParser(Grammar grammar)
        {
            Grammar = grammar;
            rules = new HashSet<Rule>(grammar.Rules);
            nonterminals = new HashSet<Symbol>(grammar.Nonterminals);
            byFirst = new Dictionary<string, List<Rule>>();
            empty = new List<Rule>();
            Index(grammar.Rules, byFirst, empty);
        }

        public Grammar Grammar { get; }

        /// <summary>
        /// A token "Paris" matches the terminal paris; only a scanned rule such as Paris -&gt;
        /// paris lets a grammar see the typed spelling.
        /// </summary>
        internal static string TerminalOf(Token token) => token.Value.ToLowerInvariant();

        private static void Index(IEnumerable<Rule> rules, Dictionary<string, List<Rule>> byFirst, List<Rule> empty)
        {
            foreach (var r in rules)
                if (r.Body.Length == 0) empty.Add(r);
                else
                {
                    if (!byFirst.TryGetValue(r.Body[0].Name, out var list)) byFirst.Add(r.Body[0].Name, list = new List<Rule>());
                    list.Add(r);
                }
        }

        public ParserResult Parse(IList<Token> tokens, IEnumerable<Rule> scanned = null)
        {
            var first = byFirst;
            var eps = empty;
            // Scanned rules repeated within the list or already in the grammar are dropped, and
            // one whose left side the grammar defines throws, so scanned rules can only add new
            // symbols over terminals.
            var extra = scanned == null ? new List<Rule>() : scanned.Distinct().Where(r => !rules.Contains(r)).ToList();
            foreach (var r in extra)
                if (nonterminals.Contains(r.Left))
                    throw new InvalidOperationException(String.Format("The scanned rule '{0}' conflicts with the grammar, which defines {1}", r, r.Left));
            if (extra.Count > 0)
            {
                // The lists are copied before the scanned rules go in, so they don't stay in the
                // parser's indexes for later calls.
                first = byFirst.ToDictionary(p => p.Key, p => new List<Rule>(p.Value));
                eps = new List<Rule>(empty);
                Index(extra, first, eps);
            }
            return new Chart(tokens, first, eps, Grammar.Root).Run();
        }

        private class Chart
        {
            private readonly IList<Token> tokens;
            private readonly Dictionary<string, List<Rule>> byFirst;
            private readonly List<Rule> empty;
            private readonly Symbol root;
            private readonly List<Edge> edges = new List<Edge>();
            /// <summary>
            /// Keyed by rule, dot and span, so an edge made again only gains a link; token edges
            /// have a null rule and differ by their span.
            /// </summary>
            private readonly Dictionary<(Rule, int, int, int), Edge> known = new Dictionary<(Rule, int, int, int), Edge>();
            /// <summary>
            /// Per position, incomplete edges ending there, keyed by the name of the symbol they
            /// wait for; sized n + 1 since positions run 0 to n.
            /// </summary>
            private readonly Dictionary<string, List<Edge>>[] activeByEnd;
            /// <summary>
            /// Per position, complete edges starting there, keyed by their symbol's name.
            /// </summary>
            private readonly Dictionary<string, List<Edge>>[] completeByStart;
            private readonly Queue<Edge> agenda = new Queue<Edge>();
            private readonly Dictionary<Edge, List<Tree<Symbol>>> trees = new Dictionary<Edge, List<Tree<Symbol>>>();
            /// <summary>
            /// Edges whose trees are being built now, for the cycle check in TreesOf.
            /// </summary>
            private readonly HashSet<Edge> path = new HashSet<Edge>();

            public Chart(IList<Token> tokens, Dictionary<string, List<Rule>> byFirst, List<Rule> empty, Symbol root)
            {
                this.tokens = tokens;
                this.byFirst = byFirst;
                this.empty = empty;
                this.root = root;
                activeByEnd = new Dictionary<string, List<Edge>>[tokens.Count + 1];
                completeByStart = new Dictionary<string, List<Edge>>[tokens.Count + 1];
                for (int i = 0; i <= tokens.Count; i++)
                {
                    activeByEnd[i] = new Dictionary<string, List<Edge>>();
                    completeByStart[i] = new Dictionary<string, List<Edge>>();
                }
            }

            public ParserResult Run()
            {
                int n = tokens.Count;
                for (int i = 0; i < n; i++)
                    Add(null, 0, i, i + 1, new Symbol(TerminalOf(tokens[i]), SymbolType.Terminal, tokens[i]), null, null);
                foreach (var r in empty)
                    for (int i = 0; i <= n; i++)
                        Add(r, 0, i, i, null, null, null);
                while (agenda.Count > 0)
                {
                    var e = agenda.Dequeue();
                    // Joins are made from both sides, a complete edge with the active edges
                    // already waiting and an active edge with the complete edges already found, so
                    // each pair is joined whichever of the two is dequeued first.
                    if (e.IsComplete)
                    {
                        Register(completeByStart[e.Start], e.Symbol.Name, e);
                        if (byFirst.TryGetValue(e.Symbol.Name, out var predicted))
                            foreach (var r in predicted) Add(r, 1, e.Start, e.End, null, null, e);
                        if (activeByEnd[e.Start].TryGetValue(e.Symbol.Name, out var waiting))
                            foreach (var a in waiting.ToArray()) Add(a.Rule, a.Dot + 1, a.Start, e.End, null, a, e);
                    }
                    else
                    {
                        Register(activeByEnd[e.End], e.Next.Name, e);
                        if (completeByStart[e.End].TryGetValue(e.Next.Name, out var done))
                            foreach (var c in done.ToArray()) Add(e.Rule, e.Dot + 1, e.Start, c.End, null, e, c);
                    }
                }
                // Token edges are left out, even if a terminal had the root's name.
                var roots = edges.Where(e => e.Rule != null && e.IsComplete && e.Start == 0 && e.End == n && e.Symbol.Equals(root)).ToList();
                return new ParserResult(edges, roots.SelectMany(TreesOf).ToList(), roots.Count > 0);
            }

            private static void Register(Dictionary<string, List<Edge>> at, string name, Edge e)
            {
                if (!at.TryGetValue(name, out var list)) at.Add(name, list = new List<Edge>());
                list.Add(e);
            }

            private void Add(Rule rule, int dot, int start, int end, Symbol terminal, Edge previous, Edge child)
            {
                var key = (rule, dot, start, end);
                if (!known.TryGetValue(key, out var e))
                {
                    known.Add(key, e = new Edge(rule, dot, start, end, terminal));
                    edges.Add(e);
                    agenda.Enqueue(e);
                }
                // The link is kept even when the edge already existed, so a second derivation is
                // recorded without queuing the edge again; seed edges have no child and get no
                // link.
                if (child != null) e.Links.Add((previous, child));
            }

            /// <summary>
            /// Every tree of a complete edge. A derivation that would pass through the same edge
            /// again (a cycle of unit or empty rules) is left out, so the count stays finite.
            /// </summary>
            private List<Tree<Symbol>> TreesOf(Edge e)
            {
                if (e.Rule == null) return new List<Tree<Symbol>> { new Tree<Symbol>(e.Symbol) };
                // Trees are cached per edge, so a shared sub-derivation is built once and its
                // subtrees are shared.
                if (trees.TryGetValue(e, out var done)) return done;
                var list = new List<Tree<Symbol>>();
                // The edge is already being built further up, so this branch gives no trees; this
                // empty list is not cached.
                if (!path.Add(e)) return list;
                if (e.Rule.Body.Length == 0)
                    list.Add(new Tree<Symbol>(e.Symbol, new[] { new Tree<Symbol>(new Symbol(Symbol.EpsilonName)) }));
                else
                    foreach (var children in Sequences(e)) list.Add(new Tree<Symbol>(e.Symbol, children));
                path.Remove(e);
                trees[e] = list;
                return list;
            }

            private IEnumerable<List<Tree<Symbol>>> Sequences(Edge e)
            {
                // Each link adds the child's trees after every sequence built for its previous
                // edge, so each sequence has one tree per body symbol. For S -> A B with two trees
                // of A and one of B this gives two sequences.
                foreach (var (previous, child) in e.Links)
                {
                    var heads = previous == null ? new[] { new List<Tree<Symbol>>() } : Sequences(previous);
                    var childTrees = TreesOf(child);
                    foreach (var head in heads)
                        foreach (var t in childTrees)
                            yield return new List<Tree<Symbol>>(head) { t };
                }
            }
        }
    }
}
