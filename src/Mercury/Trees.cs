using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mercury.Nucleus.Trees
{
    /// <summary>
    /// An immutable ordered tree; subtrees may be shared between trees.
    /// </summary>
    [Serializable]
    public class Tree<T>
    {
        private static readonly Tree<T>[] none = new Tree<T>[0];

        public Tree(T value, IEnumerable<Tree<T>> children = null)
        {
            Value = value;
            Children = children == null ? none : children.ToArray();
        }

        public T Value { get; }

        public IReadOnlyList<Tree<T>> Children { get; }

        /// <summary>
        /// Writes the tree as value(child, child, ...); a leaf is its value alone.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        private void Write(StringBuilder sb)
        {
            sb.Append(Value);
            if (Children.Count == 0) return;
            sb.Append('(');
            for (int i = 0; i < Children.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                Children[i].Write(sb);
            }
            sb.Append(')');
        }
    }
}
