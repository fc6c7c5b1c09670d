using Mercury.Nucleus.Trees;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SyntaxSymbol = Mercury.Syntax.Symbol;

namespace Mercury.Interpreting
{
    /// <summary>
    /// An evaluated argument of an action: a subtree, a constant or another action's result.
    /// </summary>
    public readonly struct Argument
    {
        internal Argument(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    /// <summary>
    /// Interprets a subtree with the rewrite rules of the running interpreter.
    /// </summary>
    public delegate T RecursiveEval<T>(Tree<SyntaxSymbol> tree);

    [Flags]
    public enum ArgumentType
    {
        /// <summary>A null argument skips the action, whose result is then null.</summary>
        None = 0,
        /// <summary>A value of another type is converted to the type the action takes.</summary>
        ValueArg = 1,
        /// <summary>The action runs on null arguments too.</summary>
        AllowNull = 2
    }

    /// <summary>
    /// A named action that a rewrite rule's right side calls.
    /// </summary>
    [Serializable]
    public abstract class InterpreterAction<T>
    {
        private readonly string name;

        /// <summary>
        /// The action is named after its class and sees every argument as it comes, null
        /// included.
        /// </summary>
        protected InterpreterAction() : this(null, ArgumentType.AllowNull) { }

        protected InterpreterAction(string name, ArgumentType argumentType)
        {
            this.name = name;
            ArgumentType = argumentType;
        }

        public string Name => name ?? GetType().Name;

        public ArgumentType ArgumentType { get; }

        internal abstract object Invoke(Argument[] args, RecursiveEval<T> eval, InterpreterContext<T> context);

        internal TValue As<TValue>(object value)
        {
            if (ArgumentType.HasFlag(ArgumentType.ValueArg) && value is IConvertible && !(value is TValue))
                return (TValue)Convert.ChangeType(value, typeof(TValue), CultureInfo.InvariantCulture);
            return (TValue)value;
        }

        public override string ToString() => Name;
    }

    [Serializable]
    public abstract class InterpreterAction<T, TResult> : InterpreterAction<T>
    {
        protected InterpreterAction() { }

        protected InterpreterAction(string name, ArgumentType argumentType) : base(name, argumentType) { }

        public abstract TResult Evaluate(Argument[] args, RecursiveEval<T> eval, InterpreterContext<T> context);

        internal override object Invoke(Argument[] args, RecursiveEval<T> eval, InterpreterContext<T> context) => Evaluate(args, eval, context);
    }

    /// <summary>Applies a function to its one argument.</summary>
    [Serializable]
    public class ConvertAction<T, TIn, TOut> : InterpreterAction<T, TOut>
    {
        private readonly Func<TIn, TOut> function;

        public ConvertAction(string name, Func<TIn, TOut> function, ArgumentType argumentType) : base(name, argumentType)
        {
            this.function = function;
        }

        public override TOut Evaluate(Argument[] args, RecursiveEval<T> eval, InterpreterContext<T> context) => function(As<TIn>(args[0].Value));
    }

    /// <summary>Applies a function to its two arguments.</summary>
    [Serializable]
    public class OperationAction<T, TArg, TResult> : InterpreterAction<T, TResult>
    {
        private readonly Func<TArg, TArg, TResult> function;

        public OperationAction(string name, Func<TArg, TArg, TResult> function, ArgumentType argumentType) : base(name, argumentType)
        {
            this.function = function;
        }

        public override TResult Evaluate(Argument[] args, RecursiveEval<T> eval, InterpreterContext<T> context) => function(As<TArg>(args[0].Value), As<TArg>(args[1].Value));
    }

    /// <summary>Gives the same value on every call.</summary>
    [Serializable]
    public class ConstantAction<T, TValue> : InterpreterAction<T, TValue>
    {
        private readonly TValue value;

        public ConstantAction(string name, TValue value) : base(name, ArgumentType.None)
        {
            this.value = value;
        }

        public override TValue Evaluate(Argument[] args, RecursiveEval<T> eval, InterpreterContext<T> context) => value;
    }

    /// <summary>
    /// The actions every interpreter has. Aliases give each a short name for rule files.
    /// </summary>
    public static class BasicActions<T>
    {
        /// <summary>Interprets a subtree; any other value is taken as it is.</summary>
        public static readonly InterpreterAction<T> Eval = new Basic("Eval", ArgumentType.None, (a, eval, c) => a[0].Value is Tree<SyntaxSymbol> t ? eval(t) : a[0].Value);
        /// <summary>Gives no result: null.</summary>
        public static readonly InterpreterAction<T> Fail = new Basic("Fail", ArgumentType.None, (a, eval, c) => null);
        /// <summary>Writes its arguments into the log and gives the first.</summary>
        public static readonly InterpreterAction<T> Trace = new Basic("Trace", ArgumentType.AllowNull, (a, eval, c) => { c.Log("trace: " + System.String.Join(", ", a.Select(x => x.Value ?? "null"))); return a.Length > 0 ? a[0].Value : null; });
        /// <summary>The symbol at the root of a subtree.</summary>
        public static readonly InterpreterAction<T> Symbol = new Basic("Symbol", ArgumentType.None, (a, eval, c) => ((Tree<SyntaxSymbol>)a[0].Value).Value);
        /// <summary>The name of a symbol.</summary>
        public static readonly InterpreterAction<T> Name = new Basic("Name", ArgumentType.None, (a, eval, c) => ((SyntaxSymbol)a[0].Value).Name);
        /// <summary>The text of its arguments, joined.</summary>
        public static readonly InterpreterAction<T> String = new Basic("String", ArgumentType.None, (a, eval, c) => System.String.Concat(a.Select(x => Convert.ToString(x.Value, CultureInfo.InvariantCulture))));
        /// <summary>SubTree(i, t): child i of subtree t, counted from 0.</summary>
        public static readonly InterpreterAction<T> SubTree = new Basic("SubTree", ArgumentType.None, (a, eval, c) => ((Tree<SyntaxSymbol>)a[1].Value).Children[Convert.ToInt32(a[0].Value, CultureInfo.InvariantCulture)]);
        public static readonly InterpreterAction<T> ParseInteger = new Basic("ParseInteger", ArgumentType.None, (a, eval, c) => Int32.Parse(a[0].Value.ToString(), CultureInfo.InvariantCulture));
        public static readonly InterpreterAction<T> ParseReal = new Basic("ParseReal", ArgumentType.None, (a, eval, c) => Double.Parse(a[0].Value.ToString(), CultureInfo.InvariantCulture));
        public static readonly InterpreterAction<T> Identity = new Basic("Identity", ArgumentType.None, (a, eval, c) => a[0].Value);
        /// <summary>The sum: an int when every operand is an int, otherwise a double.</summary>
        public static readonly InterpreterAction<T> Add = new Basic("Add", ArgumentType.None, (a, eval, c) => Arithmetic(a, (x, y) => x + y, (x, y) => x + y));
        /// <summary>The product: an int when every operand is an int, otherwise a double.</summary>
        public static readonly InterpreterAction<T> Mul = new Basic("Mul", ArgumentType.None, (a, eval, c) => Arithmetic(a, (x, y) => x * y, (x, y) => x * y));

        private static readonly InterpreterAction<T>[] all = { Eval, Fail, Trace, Symbol, Name, String, SubTree, ParseInteger, ParseReal, Identity, Add, Mul };

        private static readonly Dictionary<string, string> aliases = new Dictionary<string, string>
        {
            { "ev", "Eval" }, { "fail", "Fail" }, { "trace", "Trace" }, { "symbol", "Symbol" }, { "name", "Name" }, { "str", "String" },
            { "stree", "SubTree" }, { "parsei", "ParseInteger" }, { "parsed", "ParseReal" }, { "id", "Identity" }, { "add", "Add" }, { "mul", "Mul" }
        };

        public static IReadOnlyList<InterpreterAction<T>> GetAllActions() => all;

        /// <summary>Short names, each mapped to the name of an action.</summary>
        public static IReadOnlyDictionary<string, string> GetAliases() => aliases;

        private static object Arithmetic(Argument[] args, Func<int, int, int> integral, Func<double, double, double> real) =>
            args.Select(x => x.Value).Aggregate((x, y) => x is int i && y is int j
                ? integral(i, j)
                : (object)real(Convert.ToDouble(x, CultureInfo.InvariantCulture), Convert.ToDouble(y, CultureInfo.InvariantCulture)));

        [Serializable]
        private sealed class Basic : InterpreterAction<T, object>
        {
            private readonly Func<Argument[], RecursiveEval<T>, InterpreterContext<T>, object> function;

            public Basic(string name, ArgumentType argumentType, Func<Argument[], RecursiveEval<T>, InterpreterContext<T>, object> function) : base(name, argumentType)
            {
                this.function = function;
            }

            public override object Evaluate(Argument[] args, RecursiveEval<T> eval, InterpreterContext<T> context) => function(args, eval, context);
        }
    }

    /// <summary>
    /// A formal argument of an action call in a rewrite rule.
    /// </summary>
    public interface IFormalParameter
    {
    }

    /// <summary>Stands for the subtree that the pattern's variable of this name matched.</summary>
    [Serializable]
    public class VariableParameter : IFormalParameter
    {
        public VariableParameter(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => "$" + Name;
    }

    [Serializable]
    public class ConstantParameter : IFormalParameter
    {
        private ConstantParameter(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public static ConstantParameter BooleanParameter(bool value) => new ConstantParameter(value);

        public static ConstantParameter IntegralParameter(int value) => new ConstantParameter(value);

        public static ConstantParameter RealParameter(double value) => new ConstantParameter(value);

        public override string ToString()
        {
            if (Value is bool b) return b ? "true" : "false";
            var text = Convert.ToString(Value, CultureInfo.InvariantCulture);
            return Value is double && text.All(c => Char.IsDigit(c) || c == '-') ? text + ".0" : text;
        }
    }

    /// <summary>
    /// A call of an action on arguments, which are evaluated first, left to right.
    /// </summary>
    [Serializable]
    public class ActionCall<T> : IFormalParameter
    {
        public ActionCall(InterpreterAction<T> action, IEnumerable<IFormalParameter> arguments)
        {
            Action = action;
            Arguments = arguments.ToArray();
        }

        public InterpreterAction<T> Action { get; }

        public IReadOnlyList<IFormalParameter> Arguments { get; }

        public override string ToString() => Action.Name + "(" + System.String.Join(", ", Arguments) + ")";
    }
}
