using Mercury.Nucleus.Trees;
using Mercury.Syntax;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Mercury.Interpreting
{
    /// <summary>
    /// Rewrites a node that matches the pattern into the value of the action call.
    /// </summary>
    [Serializable]
    public class RewriteRule<T>
    {
        public RewriteRule(Structure lhs, ActionCall<T> rhs)
        {
            LHS = lhs;
            RHS = rhs;
        }

        public Structure LHS { get; }

        public ActionCall<T> RHS { get; }

        public override string ToString() => LHS + " => " + RHS;
    }

    /// <summary>Rewrite rules in the order they are tried.</summary>
    public class RewriteRuleCollection<T> : IReadOnlyList<RewriteRule<T>>
    {
        private readonly List<RewriteRule<T>> rules;

        internal RewriteRuleCollection(IEnumerable<RewriteRule<T>> rules)
        {
            this.rules = rules.ToList();
        }

        public RewriteRule<T> this[int index] => rules[index];

        public int Count => rules.Count;

        public IEnumerator<RewriteRule<T>> GetEnumerator() => rules.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RewriteRuleCollectionBuilder<T>
    {
        private readonly List<RewriteRule<T>> rules = new List<RewriteRule<T>>();

        public RewriteRuleCollectionBuilder<T> AddRewriteRule(RewriteRule<T> rule)
        {
            rules.Add(rule);
            return this;
        }

        public RewriteRuleCollection<T> GetRules() => new RewriteRuleCollection<T>(rules);
    }

    /// <summary>
    /// The state of one interpretation run. Each run starts from a member-wise copy of the
    /// interpreter's context, so a derived context keeps per-run state in value-type or
    /// immutable fields. When logging, RootEntry is the log of the run.
    /// </summary>
    [Serializable]
    public class InterpreterContext<T>
    {
        [NonSerialized] private Entry<T> current;

        public Entry<T> RootEntry { get; private set; }

        internal InterpreterContext<T> Copy()
        {
            var copy = (InterpreterContext<T>)MemberwiseClone();
            copy.RootEntry = copy.current = null;
            return copy;
        }

        internal Entry<T> Enter(Tree<Symbol> node)
        {
            var entry = new Entry<T>(node, null) { Parent = current };
            if (current == null) RootEntry = entry; else current.Entries.Add(entry);
            current = entry;
            return entry;
        }

        internal void Leave(Entry<T> entry) => current = entry.Parent;

        internal void Log(string message) => current?.Entries.Add(new Entry<T>(null, message) { Parent = current });
    }

    /// <summary>
    /// One step of the log: the interpretation of a node, or a message.
    /// </summary>
    public class Entry<T>
    {
        internal Entry(Tree<Symbol> node, string message)
        {
            Node = node;
            Message = message;
        }

        internal Entry<T> Parent { get; set; }

        public Tree<Symbol> Node { get; }

        public string Message { get; }

        /// <summary>The rule that rewrote the node; null when none matched.</summary>
        public RewriteRule<T> Rule { get; internal set; }

        public T Result { get; internal set; }

        public Exception Error { get; internal set; }

        public List<Entry<T>> Entries { get; } = new List<Entry<T>>();
    }

    public static class EntryWriter<T>
    {
        /// <summary>
        /// Writes the log indented by depth: each node, the rule that rewrote it, the nodes its
        /// action interpreted, and the result.
        /// </summary>
        public static void WriteEntries(Entry<T> entry, TextWriter writer) => Write(entry, writer, "");

        private static void Write(Entry<T> entry, TextWriter writer, string indent)
        {
            if (entry == null) return;
            if (entry.Node == null) { writer.WriteLine("{0}{1}", indent, entry.Message); return; }
            writer.WriteLine("{0}{1}", indent, entry.Node);
            writer.WriteLine("{0}  {1}", indent, entry.Rule == null ? "no rule matches" : "rule " + entry.Rule);
            foreach (var e in entry.Entries) Write(e, writer, indent + "  ");
            if (entry.Error != null) writer.WriteLine("{0}  error: {1}", indent, entry.Error.Message);
            else writer.WriteLine("{0}  = {1}", indent, entry.Result == null ? "null" : (object)entry.Result);
        }
    }

    public class InterpreterResult<T>
    {
        internal InterpreterResult(T result, Exception exception, InterpreterContext<T> context)
        {
            Result = result;
            Exception = exception;
            Context = context;
        }

        /// <summary>A value came out and nothing was thrown.</summary>
        public bool Success => Exception == null && Result != null;

        public T Result { get; }

        public Exception Exception { get; }

        public InterpreterContext<T> Context { get; }
    }

    public interface IInterpreter<T>
    {
        InterpreterResult<T> Interpret(Tree<Symbol> tree);
    }

    /// <summary>
    /// Interprets a derivation tree top down: the first rule, in collection order, whose pattern
    /// matches a node rewrites it; a node that no rule matches gives null.
    /// </summary>
    public class Interpreter<T> : IInterpreter<T>
    {
        private readonly InterpreterContext<T> context;
        private readonly bool logging;
        private readonly int degreeOfParallelism;
        private readonly ConcurrentDictionary<(string, SymbolType), RewriteRule<T>[]> candidates = new ConcurrentDictionary<(string, SymbolType), RewriteRule<T>[]>();

        /// <summary>Logs every run, and interprets the trees of one input one at a time.</summary>
        public Interpreter(RewriteRuleCollection<T> rules) : this(rules, null, true, 1) { }

        /// <param name="context">The context each run starts from a copy of; null for a plain one.</param>
        /// <param name="logging">Whether each run keeps a log in its context.</param>
        /// <param name="degreeOfParallelism">How many trees of one input are interpreted at once.</param>
        public Interpreter(RewriteRuleCollection<T> rules, InterpreterContext<T> context, bool logging, int degreeOfParallelism)
        {
            RewriteRules = rules;
            this.context = context ?? new InterpreterContext<T>();
            this.logging = logging;
            this.degreeOfParallelism = Math.Max(1, degreeOfParallelism);
        }

        public RewriteRuleCollection<T> RewriteRules { get; }

        public InterpreterResult<T> Interpret(Tree<Symbol> tree)
        {
            var run = context.Copy();
            RecursiveEval<T> eval = null;
            eval = t => Eval(t, run, eval);
            try
            {
                return new InterpreterResult<T>(eval(tree), null, run);
            }
            catch (Exception ex)
            {
                return new InterpreterResult<T>(default, ex, run);
            }
        }

        /// <summary>Interprets each tree in its own run, in parallel up to the set degree.</summary>
        public IReadOnlyList<InterpreterResult<T>> Interpret(IReadOnlyList<Tree<Symbol>> trees)
        {
            var results = new InterpreterResult<T>[trees.Count];
            Parallel.For(0, trees.Count, new ParallelOptions { MaxDegreeOfParallelism = degreeOfParallelism }, i => results[i] = Interpret(trees[i]));
            return results;
        }

        private RewriteRule<T>[] Candidates(Symbol s) =>
            candidates.GetOrAdd((s.Name, s.Type), _ => RewriteRules.Where(r => Pattern.Fits(r.LHS.Head, s)).ToArray());

        private T Eval(Tree<Symbol> node, InterpreterContext<T> run, RecursiveEval<T> eval)
        {
            var entry = logging ? run.Enter(node) : null;
            try
            {
                var bindings = new List<KeyValuePair<string, Tree<Symbol>>>();
                foreach (var rule in Candidates(node.Value))
                {
                    if (!Pattern.Match(rule.LHS, node, bindings)) { bindings.Clear(); continue; }
                    if (entry != null) entry.Rule = rule;
                    var value = (T)Call(rule.RHS, bindings, run, eval);
                    if (entry != null) entry.Result = value;
                    return value;
                }
                return default;
            }
            catch (Exception ex) when (entry != null)
            {
                entry.Error = ex;
                throw;
            }
            finally
            {
                if (entry != null) run.Leave(entry);
            }
        }

        private object Call(ActionCall<T> call, List<KeyValuePair<string, Tree<Symbol>>> bindings, InterpreterContext<T> run, RecursiveEval<T> eval)
        {
            var args = new Argument[call.Arguments.Count];
            bool anyNull = false;
            for (int i = 0; i < args.Length; i++)
            {
                var value = Value(call.Arguments[i], bindings, run, eval);
                anyNull |= value == null;
                args[i] = new Argument(value);
            }
            if (anyNull && !call.Action.ArgumentType.HasFlag(ArgumentType.AllowNull)) return null;
            return call.Action.Invoke(args, eval, run);
        }

        private object Value(IFormalParameter p, List<KeyValuePair<string, Tree<Symbol>>> bindings, InterpreterContext<T> run, RecursiveEval<T> eval)
        {
            switch (p)
            {
                case ConstantParameter c:
                    return c.Value;
                case VariableParameter v:
                    for (int i = bindings.Count - 1; i >= 0; i--)
                        if (bindings[i].Key == v.Name) return bindings[i].Value;
                    throw new InvalidOperationException(String.Format("The variable ${0} is not bound by the rule's pattern", v.Name));
                case ActionCall<T> a:
                    return Call(a, bindings, run, eval);
                default:
                    throw new NotSupportedException(String.Format("The argument {0} does not belong to an interpreter of {1}", p, typeof(T).Name));
            }
        }
    }
}
