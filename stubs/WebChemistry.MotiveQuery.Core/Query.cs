// Stand-in for the outside library WebChemistry.MotiveQuery.Core, which cannot be had here. It
// holds only the members that MQNLParser calls: the query builder makes an expression tree,
// ToMetaQuery turns it into a meta query, and Compile checks that every symbol is bound by a
// lambda and gives a Query that prints in call notation, e.g.
// Filter(Residues(), m0 => Count(m0, Atoms("Ca")) > 2). Nothing is run against structures.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WebChemistry.MotiveQuery.Core
{
#pragma warning disable CS0660, CS0661
    /// <summary>
    /// A node of a query expression: a named call on arguments, which are elements or plain
    /// values. A name that is not an identifier is an infix operator.
    /// </summary>
    public class QueryBuilderElement
    {
        private readonly string name;
        private readonly object[] args;

        protected QueryBuilderElement() : this(null) { }

        protected QueryBuilderElement(string name, params object[] args)
        {
            this.name = name;
            this.args = args;
        }

        public static QueryBuilderElement operator ==(QueryBuilderElement x, QueryBuilderElement y) => new QueryBuilderElement("==", x, y);
        public static QueryBuilderElement operator !=(QueryBuilderElement x, QueryBuilderElement y) => new QueryBuilderElement("!=", x, y);
        public static QueryBuilderElement operator <(QueryBuilderElement x, QueryBuilderElement y) => new QueryBuilderElement("<", x, y);
        public static QueryBuilderElement operator <=(QueryBuilderElement x, QueryBuilderElement y) => new QueryBuilderElement("<=", x, y);
        public static QueryBuilderElement operator >(QueryBuilderElement x, QueryBuilderElement y) => new QueryBuilderElement(">", x, y);
        public static QueryBuilderElement operator >=(QueryBuilderElement x, QueryBuilderElement y) => new QueryBuilderElement(">=", x, y);

        internal static QueryBuilderElement Call(string name, params object[] args) => new QueryBuilderElement(name, args);

        public virtual MetaQuery ToMetaQuery() => new MetaQuery(name, args.Select(a => a is QueryBuilderElement e ? e.ToMetaQuery() : MetaQuery.Literal(a)));
    }
#pragma warning restore CS0660, CS0661

    public class QueryBuilderValue : QueryBuilderElement
    {
        public object Value { get; set; }

        public override MetaQuery ToMetaQuery() => MetaQuery.Literal(Value);
    }

    /// <summary>The variable of a lambda.</summary>
    public class QueryBuilderSymbol : QueryBuilderElement
    {
        public string Name { get; set; }

        public override MetaQuery ToMetaQuery() => new MetaQuery(Name, null);
    }

    /// <summary>
    /// A query as a tree of calls, literals and symbols (a node without arguments).
    /// </summary>
    public class MetaQuery
    {
        private readonly string head;
        private readonly MetaQuery[] args;

        internal MetaQuery(string head, IEnumerable<MetaQuery> args)
        {
            this.head = head;
            this.args = args?.ToArray();
        }

        internal static MetaQuery Literal(object value) =>
            new MetaQuery(value is string s ? "\"" + s + "\"" : Convert.ToString(value, CultureInfo.InvariantCulture), new MetaQuery[0]);

        private bool IsOperator => !Char.IsLetter(head[0]);

        /// <summary>
        /// Checks that each symbol is used inside a lambda that binds it.
        /// </summary>
        public Query Compile()
        {
            Check(new HashSet<string>());
            return new Query(ToString());
        }

        private void Check(HashSet<string> bound)
        {
            if (args == null)
            {
                if (!bound.Contains(head)) throw new InvalidOperationException("The symbol " + head + " is not bound by a lambda");
                return;
            }
            bool binds = head == "=>" && bound.Add(args[0].head);
            foreach (var a in head == "=>" ? args.Skip(1) : args) a.Check(bound);
            if (binds) bound.Remove(args[0].head);
        }

        public override string ToString()
        {
            if (args == null || (args.Length == 0 && IsOperator)) return head;
            if (IsOperator && args.Length == 2) return Operand(args[0]) + " " + head + " " + (head == "=>" ? args[1].ToString() : Operand(args[1]));
            return head + "(" + String.Join(", ", args.Select(a => a.ToString())) + ")";
        }

        private static string Operand(MetaQuery q) => q.args != null && q.args.Length == 2 && q.IsOperator ? "(" + q + ")" : q.ToString();
    }

    public class Query
    {
        private readonly string text;

        internal Query(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }

    public static class QueryBuilder
    {
        private static QueryBuilderElement Call(string name, params object[] args) => QueryBuilderElement.Call(name, args);

        public static QueryBuilderElement Atoms(params string[] names) => Call("Atoms", names);
        public static QueryBuilderElement Residues(params string[] names) => Call("Residues", names);
        public static QueryBuilderElement AminoAcids() => Call("AminoAcids");
        public static QueryBuilderElement AminoAcids(string name) => Call("AminoAcids", name);
        public static QueryBuilderElement Or(params QueryBuilderElement[] elements) => Call("Or", elements);
        public static QueryBuilderElement AtomIds(IEnumerable<int> ids) => Call("AtomIds", ids.Cast<object>().ToArray());
        public static QueryBuilderElement AtomIdRange(int from) => Call("AtomIdRange", from);
        public static QueryBuilderElement AtomIdRange(int from, int to) => Call("AtomIdRange", from, to);
        public static QueryBuilderElement Inside(QueryBuilderElement what, QueryBuilderElement where) => Call("Inside", what, where);
        public static QueryBuilderElement ParentMotive() => Call("ParentMotive");
        public static QueryBuilderElement Count(QueryBuilderSymbol motive, QueryBuilderElement what) => Call("Count", motive, what);
        public static QueryBuilderElement HasAllAuthors(QueryBuilderSymbol motive, params string[] authors) => Call("HasAllAuthors", new object[] { motive }.Concat(authors).ToArray());
        public static QueryBuilderElement Tunnels(QueryBuilderElement from, QueryBuilderElement to, double probeRadius, double interiorThreshold, double bottleneckRadius) =>
            Call("Tunnels", from, to, probeRadius, interiorThreshold, bottleneckRadius);
        public static QueryBuilderElement Filter(QueryBuilderElement query, QueryBuilderElement lambda) => Call("Filter", query, lambda);
        public static QueryBuilderElement ExecuteIf(QueryBuilderElement query, QueryBuilderElement lambda) => Call("ExecuteIf", query, lambda);

        public static QueryBuilderValue Value(object value) => new QueryBuilderValue { Value = value };
    }
}
