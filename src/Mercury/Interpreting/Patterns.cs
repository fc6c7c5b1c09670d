using Mercury.Nucleus.Trees;
using Mercury.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mercury.Interpreting
{
    /// <summary>
    /// A part of a rewrite rule's pattern, matched against a node of a derivation tree.
    /// </summary>
    public interface IElement
    {
    }

    /// <summary>
    /// Matches a node whose symbol is one of the listed symbols, or, with no symbols listed, any
    /// node of the given symbol type.
    /// </summary>
    [Serializable]
    public class Constant : IElement
    {
        private readonly SymbolType? type;

        public Constant(Symbol symbol) : this(null, new[] { symbol }) { }

        public Constant(IEnumerable<Symbol> symbols) : this(null, symbols) { }

        public Constant(SymbolType type, IEnumerable<Symbol> symbols) : this((SymbolType?)type, symbols) { }

        private Constant(SymbolType? type, IEnumerable<Symbol> symbols)
        {
            this.type = type;
            Symbols = symbols.ToArray();
        }

        public IReadOnlyList<Symbol> Symbols { get; }

        internal bool Fits(Symbol s) => (type == null || type == s.Type) && (Symbols.Count == 0 || Symbols.Contains(s));

        public override string ToString() => Symbols.Count == 0 ? "%" + type : Pattern.Names(Symbols);
    }

    /// <summary>
    /// Matches exactly one node of its type (Variable: any type) and, if symbols are listed, with
    /// one of them; a named variable binds the node for the rule's action.
    /// </summary>
    [Serializable]
    public class Variable : IElement
    {
        public Variable() : this(null, SymbolType.Variable, new Symbol[0]) { }

        public Variable(string name, SymbolType type, IEnumerable<Symbol> symbols)
        {
            Name = name;
            Type = type;
            Symbols = symbols.ToArray();
        }

        public string Name { get; }

        public SymbolType Type { get; }

        public IReadOnlyList<Symbol> Symbols { get; }

        internal bool Fits(Symbol s) => (Type == SymbolType.Variable || Type == s.Type) && (Symbols.Count == 0 || Symbols.Contains(s));

        public override string ToString() => "$" + (Name ?? "_") + (Symbols.Count == 0 ? "" : ":" + Pattern.Names(Symbols));
    }

    /// <summary>
    /// Among a structure's children, matches a run of one or more nodes; as a head, any node.
    /// </summary>
    [Serializable]
    public class Wildcard : IElement
    {
        public override string ToString() => "*";
    }

    /// <summary>
    /// Matches a node by its head and its children in order.
    /// </summary>
    [Serializable]
    public class Structure : IElement
    {
        public Structure(IElement head, IEnumerable<IElement> children)
        {
            Head = head;
            Children = children.ToArray();
        }

        public IElement Head { get; }

        public IReadOnlyList<IElement> Children { get; }

        public override string ToString() => Head + "(" + String.Join(", ", Children) + ")";
    }

    internal static class Pattern
    {
        private const string Special = "(),|:'$";

        internal static string Names(IEnumerable<Symbol> symbols) =>
            String.Join("|", symbols.Select(s => s.Name == "*" || s.Name == "=>" || s.Name.Any(c => Char.IsWhiteSpace(c) || Special.IndexOf(c) >= 0) ? "'" + s.Name + "'" : s.Name));

        /// <summary>Whether the element can match a node of this symbol.</summary>
        internal static bool Fits(IElement e, Symbol s) =>
            e is Constant c ? c.Fits(s) : e is Variable v ? v.Fits(s) : e is Structure st ? Fits(st.Head, s) : e is Wildcard;

        /// <summary>
        /// Matches the node; the bindings of a failed match are taken back.
        /// </summary>
        internal static bool Match(IElement e, Tree<Symbol> node, List<KeyValuePair<string, Tree<Symbol>>> bindings)
        {
            if (e is Structure s) return Match(s.Head, node, bindings) && MatchChildren(s.Children, 0, node.Children, 0, bindings);
            if (!Fits(e, node.Value)) return false;
            if (e is Variable v && v.Name != null) bindings.Add(new KeyValuePair<string, Tree<Symbol>>(v.Name, node));
            return true;
        }

        private static bool MatchChildren(IReadOnlyList<IElement> ps, int pi, IReadOnlyList<Tree<Symbol>> cs, int ci, List<KeyValuePair<string, Tree<Symbol>>> bindings)
        {
            if (pi == ps.Count) return ci == cs.Count;
            int mark = bindings.Count;
            if (ps[pi] is Wildcard)
            {
                for (int end = ci + 1; end <= cs.Count; end++)
                    if (MatchChildren(ps, pi + 1, cs, end, bindings)) return true;
                return false;
            }
            if (ci < cs.Count && Match(ps[pi], cs[ci], bindings) && MatchChildren(ps, pi + 1, cs, ci + 1, bindings)) return true;
            bindings.RemoveRange(mark, bindings.Count - mark);
            return false;
        }
    }
}
