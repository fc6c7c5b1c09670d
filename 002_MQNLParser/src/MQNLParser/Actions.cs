/*
 * Turns evaluated query syntax into QueryBuilderElement values. Each static property hands out an
 * interpreter action, and each nested action reads its already-evaluated Argument values and
 * builds a result, mostly through QueryBuilder or the statically imported Context helpers. Lists
 * travel between actions as an FSharpList<object> inside a QueryBuilderValue: EnumFlattenAction
 * builds them and Hlp.unpack reads them back. Ranges travel as a Tuple<int, int> from RangeAction
 * to AtomIdRangeAction. CountLambdaAction and HasAllAuthorsAction push a symbol onto the
 * BinderContext, and FilterAction and ExecuteIfAction pop one into a QueryBuilderLambdaBody, so a
 * push has to come before each pop.
 */
using static MQNLParser.Context;
using Mercury.Interpreting;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Linq;
using WebChemistry.MotiveQuery.Core;
using Tuple = System.Tuple;

namespace MQNLParser
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Actions
    {
        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> ev { get { return evAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> fail { get { return failAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> trace { get { return traceAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> symbol { get { return symbolAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> name { get { return nameAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> str { get { return strAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> stree { get { return streeAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> parsei { get { return parseiAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static InterpreterAction<QueryBuilderElement> parsed { get { return parsedAction; } }

        /// <summary>
        /// Builds the list values that Hlp.unpack later reads in BuilderAction, AminoAcidAction,
        /// AtomIdsAction, TunnelsAction and HasAllAuthorsAction.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static EnumFlattenAction efa { get { return efaAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static ConvertAction<QueryBuilderElement, object, QueryBuilderElement> toqbv { get { return toqbvAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static ConvertAction<QueryBuilderElement, QueryBuilderElement, object> fromqbv { get { return fromqbvAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static ConvertAction<QueryBuilderElement, QueryBuilderValue, QueryBuilderElement> qbeor { get { return qbeorAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static OperationAction<QueryBuilderElement, object, object> tup { get { return tupAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static BuilderAction atoms { get { return atomsAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static BuilderAction resid { get { return residAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static AminoAcidAction aacid { get { return aacidAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static AtomIdRangeAction aidrng { get { return aidrngAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static AtomIdsAction atomids { get { return atomidsAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static FilterAction filter { get { return filterAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static ExecuteIfAction executeif { get { return executeifAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static OperationAction<QueryBuilderElement, QueryBuilderElement, QueryBuilderElement> inside { get { return insideAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static CompareAction compare { get { return compareAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static CountLambdaAction cntlmb { get { return cntlmbAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static TunnelsAction tunnels { get { return tunnelsAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static HasAllAuthorsAction allauth { get { return allauthAction; } }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static ConstantAction<QueryBuilderElement, QueryBuilderElement> parent { get { return parentAction; } }

        /// <summary>
        /// Produces the Tuple&lt;int, int&gt; value that AtomIdRangeAction expects as its argument.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static RangeAction range { get { return rangeAction; } }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class EnumFlattenAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// Grows a list one element at a time. args[0] is a flag, args[1] is the new element,
            /// and args[2], when present, is either a second raw element or a value that already
            /// holds a list. The result is always a QueryBuilderValue whose Value is an
            /// FSharpList&lt;object&gt;.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                bool compound = (bool)args[0].Value;
                // With only the flag and one element, the result is a one-item list. For example,
                // (false, "A") gives ["A"].
                if (args.Length == 2)
                {
                    var list = FSharpList<object>.Cons(args[1].Value, FSharpList<object>.Empty);
                    var x = new QueryBuilderValue();
                    x.Value = list;
                    return x;
                }
                else if (compound)
                {
                    // A compound pair keeps both raw values side by side, so (true, "A", "B")
                    // gives ["A"; "B"]. Here args[2] is never treated as an existing list.
                    var list = FSharpList<object>.Cons(args[1].Value, FSharpList<object>.Cons(args[2].Value, FSharpList<object>.Empty));
                    var x = new QueryBuilderValue();
                    x.Value = list;
                    return x;
                }
                else
                {
                    // Otherwise args[2] must already be a list value, or these casts throw. The
                    // element is prepended and the same QueryBuilderValue object is changed in
                    // place and returned. For example, (false, "A", value holding ["B"; "C"])
                    // leaves that value holding ["A"; "B"; "C"].
                    var x = (QueryBuilderValue)args[2].Value;
                    var list = (FSharpList<object>)x.Value;
                    x.Value = FSharpList<object>.Cons(args[1].Value, list);
                    return x; 
                }
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class BuilderAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// Receives the collected names. AtomsFunc and ResiduesFunc are functions of this
            /// shape.
            /// </summary>
            internal FSharpFunc<string[], QueryBuilderElement> f;
            public BuilderAction(string name, ArgumentType argType, FSharpFunc<string[], QueryBuilderElement> f) : base(name, argType)
            {
                this.f = f;
            }
            /// <summary>
            /// Collects the names in args[0] into an array and hands them to f, so one class serves
            /// any query that is built from a set of names.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                var x = args[0].Value;
                string[] names;

                // A null argument means no names were given. f is then called with an empty array
                // rather than null.
                if (x == null)
                {
                    names = new string[] { };
                }
                else
                {
                    // A non-null argument must be a QueryBuilderValue holding an
                    // FSharpList<object>, as EnumFlattenAction produces. The list order is kept in
                    // the array.
                    var list = Actions.Hlp.unpack<string>(x);
                    names = ListModule.ToArray(list);
                }

                return f.Invoke(names);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class AminoAcidAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// With no argument the query covers all amino acids. Otherwise each listed name
            /// becomes AminoAcids(name), and the results are joined with Or. For example, ["A";
            /// "B"] gives Or(AminoAcids("A"), AminoAcids("B")).
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                if (args.Length == 0) return QueryBuilder.AminoAcids();
                return QueryBuilder.Or(ListModule.ToArray(ListModule.Map(new AminoAcidsFunc(), Actions.Hlp.unpack<string>(args[0].Value))));
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class AtomIdRangeAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// args[0] must be a QueryBuilderValue wrapping a Tuple&lt;int, int&gt;, as RangeAction
            /// returns. Any other value makes the casts throw InvalidCastException.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                Tuple<int, int> rng;
                rng = (Tuple<int, int>)((QueryBuilderValue)args[0].Value).Value;
                // Item2 is -1, the value RangeAction stores when only one bound was written. For
                // example, (5, -1) becomes AtomIdRange(5) and (5, 9) becomes AtomIdRange(5, 9).
                if (rng.Item2 == -1)
                    return QueryBuilder.AtomIdRange(rng.Item1);
                return QueryBuilder.AtomIdRange(rng.Item1, rng.Item2);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class AtomIdsAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// Reads a list of integer ids from args[0] and passes it to QueryBuilder.AtomIds as an
            /// FSharpList&lt;int&gt;, without converting it to an array.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                var ids = Hlp.unpack<int>(args[0].Value);

                return QueryBuilder.AtomIds(ids);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class FilterAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// Builds a filter whose condition is a lambda. The symbol comes from the binder
            /// context and the body from args[1]. The PopSymbol call relies on an earlier
            /// PushSymbol, such as the one in CountLambdaAction or HasAllAuthorsAction. Without
            /// that push there is no symbol to pair with the body.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                var query = (QueryBuilderElement)args[0].Value;
                var ctx = (BinderContext<QueryBuilderElement>)context;
                // The context must be a BinderContext, or this cast throws before anything is
                // popped.
                var symbol = ctx.PopSymbol();
                var body = (QueryBuilderElement)args[1].Value;
                var lambda = new QueryBuilderLambdaBody(symbol, body);
                return FilterQuery(query, lambda);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class ExecuteIfAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// Builds its lambda in the same way as FilterAction, popping the context symbol to
            /// pair with args[1]. The only difference is that it hands the lambda to
            /// ExecuteIfQuery.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                var query = (QueryBuilderElement)args[0].Value;
                var ctx = (BinderContext<QueryBuilderElement>)context;
                var symbol = ctx.PopSymbol();
                var body = (QueryBuilderElement)args[1].Value;

                var lambda = new QueryBuilderLambdaBody(symbol, body);

                return ExecuteIfQuery(query, lambda);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class QueryBuilderLambdaBody : QueryBuilderElement
        {
            internal QueryBuilderElement inner;
            internal QueryBuilderSymbol symbol;
            internal QueryBuilderElement body;
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class CompareAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// Maps an operator name in args[0] to the matching overloaded operator on the two
            /// QueryBuilderElement operands. It returns the element that operator produces rather
            /// than evaluating the comparison here.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                string f = (string)args[0].Value;
                QueryBuilderElement x = (QueryBuilderElement)args[1].Value;
                QueryBuilderElement y = (QueryBuilderElement)args[2].Value;
                // The match uses string.Equals, which is ordinal and case-sensitive, so "eq" is
                // not accepted. EQ and EEQ build the same == element.
                if (string.Equals(f, "EQ"))
                    return x == y;
                if (string.Equals(f, "EEQ"))
                {
                    return x == y;
                }
                if (string.Equals(f, "NEQ"))
                {
                    return x != y;
                }
                if (string.Equals(f, "LT"))
                {
                    return x < y;
                }
                if (string.Equals(f, "LEQ"))
                {
                    return x <= y;
                }
                if (string.Equals(f, "GT"))
                {
                    return x > y;
                }
                if (string.Equals(f, "GEQ"))
                {
                    return x >= y;
                }
                // Any name outside the seven handled ones stops evaluation with this exception,
                // which includes the name.
                throw new Exception("Unknown function '" + f + "'");
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class CountLambdaAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// PushSymbol runs before ctx.Symbol is read, so Count receives the freshly pushed
            /// symbol. That symbol stays on the context until FilterAction or ExecuteIfAction pops
            /// it.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                var x = (QueryBuilderElement)args[0].Value;
                var ctx = (BinderContext<QueryBuilderElement>)context;
                ctx.PushSymbol();
                return QueryBuilder.Count(ctx.Symbol, x);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class TunnelsAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// Starts from three named defaults and applies any user-given (name, value) pairs in
            /// args[2]. It then passes the three values to QueryBuilder.Tunnels by position,
            /// between the two elements in args[0] and args[1].
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                // The list order fixes which argument each value becomes: ProbeRadius first,
                // InteriorThreshold second, BottleneckRadius third.
                var defParams = FSharpList<Tuple<String, Double>>.Cons(new Tuple<String, Double>("ProbeRadius", 3.0), FSharpList<Tuple<String, Double>>.Cons(new Tuple<String, Double>("InteriorThreshold", 1.25), FSharpList<Tuple<String, Double>>.Cons(new Tuple<String, Double>("BottleneckRadius", 1.25), FSharpList<Tuple<String, Double>>.Empty)));

                // A null args[2] means no overrides. Otherwise each unpacked element is turned
                // into a (string, double) pair by DetupleFunc.
                var pars = args[2].Value == null ? ListModule.Empty<Tuple<string, double>>() : ListModule.Map(new DetupleFunc(), Hlp.unpack<object>(args[2].Value));

                // Each override replaces the matching default. A repeated name is applied twice,
                // so the last one wins. For example, the override ("BottleneckRadius", 2.0) yields
                // the values 3.0, 1.25 and 2.0.
                var newParams = ListModule.Fold(new ParamFolderFunc(this), defParams, pars);
                var ss = ListModule.Map(new SecondItemFunc(), newParams);

                // ss[0], ss[1] and ss[2] walk the F# list by index. The default list always has
                // three entries, so all three indexes exist.
                return QueryBuilder.Tunnels((QueryBuilderElement)args[0].Value, (QueryBuilderElement)args[1].Value, ss[0], ss[1], ss[2]);
            }

            [CompilationArgumentCounts(new int[] { 1, 2 })]
            internal FSharpList<Tuple<TKey, TValue>> folder<TKey, TValue>(FSharpList<Tuple<TKey, TValue>> state, TKey x, TValue y)
            {
                if (state.TailOrNull != null)
                {
                    TKey key = state.HeadOrDefault.Item1;
                    // Keys are compared with F# generic equality, so string keys must match
                    // exactly, including case.
                    if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<TKey>(x, key))
                    {
                        return FSharpList<Tuple<TKey, TValue>>.Cons(new Tuple<TKey, TValue>(x, y), state.TailOrNull);
                    }
                }
                if (state.TailOrNull == null)
                {
                    // Reaching the end means no key matched. The rebuilt list then has the same
                    // keys as before, so an unknown name adds no entry and changes no value.
                    return FSharpList<Tuple<TKey, TValue>>.Empty;
                }
                return FSharpList<Tuple<TKey, TValue>>.Cons(new Tuple<TKey, TValue>(state.HeadOrDefault.Item1, state.HeadOrDefault.Item2), this.folder<TKey, TValue>(state.TailOrNull, x, y));
            }
        }


        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class HasAllAuthorsAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// Turns each symbol in args[0] into its token text. It then pushes a fresh binder
            /// symbol and builds the check against that symbol, in the same push-then-read order as
            /// CountLambdaAction.
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                var authors = ListModule.Map(new SymbolTokenFunc(), Hlp.unpack<Mercury.Syntax.Symbol>(args[0].Value));
                var ctx = (BinderContext<QueryBuilderElement>)context;
                ctx.PushSymbol();
                return QueryBuilder.HasAllAuthors(ctx.Symbol, authors.ToArray());
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class RangeAction : InterpreterAction<QueryBuilderElement, QueryBuilderElement>
        {
            /// <summary>
            /// With one argument the upper bound is stored as -1. AtomIdRangeAction reads that as a
            /// range with only a start. For example, 5 gives (5, -1), and 5 and 9 give (5, 9).
            /// </summary>
            public override QueryBuilderElement Evaluate(Argument[] args, RecursiveEval<QueryBuilderElement> eval, InterpreterContext<QueryBuilderElement> context)
            {
                var a = (int)args[0].Value;
                var b = args.Length == 2 ? (int)args[1].Value : -1;
                return QueryBuilder.Value(new Tuple<int, int>(a, b));
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class ToValueClosure
        {
            public ToValueClosure() { }
            /// <summary>
            /// Wraps any object, including null, in a new QueryBuilderValue.
            /// </summary>
            internal QueryBuilderElement Invoke(object arg)
            {
                QueryBuilderValue res = new QueryBuilderValue();
                res.Value = arg;
                return res;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class FromValueClosure
        {
            public FromValueClosure() { }
            /// <summary>
            /// The argument must be a QueryBuilderValue, or the cast throws InvalidCastException.
            /// </summary>
            internal object Invoke(QueryBuilderElement arg)
            {
                return ((QueryBuilderValue)arg).Value;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class ValueToElementClosure
        {
            public ValueToElementClosure() { }
            internal QueryBuilderElement Invoke(QueryBuilderValue arg)
            {
                return Hlp.ToElement(arg);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class TupleClosure
        {
            public TupleClosure() { }
            /// <summary>
            /// Pairs two evaluated values as a Tuple&lt;object, object&gt; and wraps that tuple in
            /// a QueryBuilderValue.
            /// </summary>
            internal object Invoke(object arg1, object arg2)
            {
                var value = new Tuple<object, object>(arg1, arg2);
                var res = new QueryBuilderValue();
                res.Value = value;
                return res;
            }
        }

        [Serializable]
        internal class AminoAcidsFunc : FSharpFunc<string, QueryBuilderElement>
        {
            internal AminoAcidsFunc() { }
            /// <summary>
            /// Used by AminoAcidAction to turn each listed name into its own AminoAcids query
            /// before the results are joined with Or.
            /// </summary>
            public override QueryBuilderElement Invoke(string name)
            {
                return QueryBuilder.AminoAcids(name);
            }
        }

        [Serializable]
        internal class DetupleFunc : FSharpFunc<object, Tuple<string, double>>
        {
            internal DetupleFunc() { }
            /// <summary>
            /// Gives TunnelsAction each override as a (string, double) pair, which the fold needs
            /// in order to compare keys and replace values.
            /// </summary>
            public override Tuple<string, double> Invoke(object x)
            {
                return Hlp.detup<String, Double>(x);
            }
        }

        [Serializable]
        internal class SecondItemFunc : FSharpFunc<Tuple<string, double>, double>
        {
            internal SecondItemFunc() { }
            /// <summary>
            /// Keeps only the number, so TunnelsAction can pass the values by position once the
            /// names have done their job in the fold.
            /// </summary>
            public override double Invoke(Tuple<string, double> tuple)
            {
                return tuple.Item2;
            }
        }

        [Serializable]
        internal partial class ParamFolderFunc : OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, double>>, Tuple<string, double>, FSharpList<Tuple<string, double>>>
        {
            /// <summary>
            /// Invoke calls folder through this field, so it must refer to a TunnelsAction before
            /// the fold runs.
            /// </summary>
            public Actions.TunnelsAction action;
            public override FSharpList<Tuple<string, double>> Invoke(FSharpList<Tuple<string, double>> state, Tuple<string, double> pair)
            {
                // Splits each pair into key and value, in the argument order folder expects, and
                // returns the updated list as the next fold state.
                return this.action.folder<string, double>(state, pair.Item1, pair.Item2);
            }
        }

        [Serializable]
        internal class SymbolTokenFunc : FSharpFunc<Mercury.Syntax.Symbol, string>
        {
            internal SymbolTokenFunc() { }
            public override string Invoke(Mercury.Syntax.Symbol x)
            {
                // Keeps only the token text, so HasAllAuthors receives plain strings rather than
                // syntax symbols.
                return x.Token.Value;
            }
        }

        [Serializable]
        internal class AtomsFunc : FSharpFunc<string[], QueryBuilderElement>
        {
            internal AtomsFunc() { }
            /// <summary>
            /// Has the string[] to element shape that BuilderAction expects for f.
            /// </summary>
            public override QueryBuilderElement Invoke(string[] names)
            {
                return QueryBuilder.Atoms(names);
            }
        }

        [Serializable]
        internal class ResiduesFunc : FSharpFunc<string[], QueryBuilderElement>
        {
            internal ResiduesFunc() { }
            public override QueryBuilderElement Invoke(string[] names)
            {
                return QueryBuilder.Residues(names);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class InsideClosure
        {
            public InsideClosure() { }
            /// <summary>
            /// Passes the two evaluated operands to QueryBuilder.Inside in the order they were
            /// received.
            /// </summary>
            internal QueryBuilderElement Invoke(QueryBuilderElement arg1, QueryBuilderElement arg2)
            {
                return QueryBuilder.Inside(arg1, arg2);
            }
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        public static partial class Hlp
        {
            /// <summary>
            /// Requires x to be a QueryBuilderValue whose Value is an FSharpList&lt;object&gt;, or
            /// the direct casts throw. Each element is then mapped through CastFunc&lt;T&gt;, and
            /// the list order is kept.
            /// </summary>
            public static FSharpList<T> unpack<T>(object x)
            { return ListModule.Map<object, T>(new Hlp.CastFunc<T>(), (FSharpList<object>)((QueryBuilderValue)x).Value); }

            [Serializable]
            internal partial class CastFunc<T> : FSharpFunc<object, T>
            {
                internal CastFunc() { }
            }
        }
    }
}
