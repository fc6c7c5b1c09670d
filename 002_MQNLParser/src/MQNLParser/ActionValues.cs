/*
 * Gives the interpreter actions of the MQNL query language one name each, as static fields that
 * the rewrite rules refer to. It adds two thin wrappers over QueryBuilder, constructors for a
 * lambda node and for a tunnels folder, and helpers in Hlp. Hlp.ToElement turns a list value into
 * one query element by joining with "or". detup reads a pair back into typed parts, and CastFunc
 * unwraps wrapped values before casting.
 */
using Mercury.Interpreting;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using WebChemistry.MotiveQuery.Core;

namespace MQNLParser
{
    public static partial class Actions
    {
        // The values of the properties: the actions that StartupCode.Actions creates once.
        internal static readonly InterpreterAction<QueryBuilderElement> evAction = global::StartupCode.Actions.Eval;
        /// <summary>
        /// The fields of this file get their values in the order they are written, when Actions is
        /// first initialised. Each field then keeps that same action object for the rest of the
        /// run.
        /// </summary>
        internal static readonly InterpreterAction<QueryBuilderElement> failAction = global::StartupCode.Actions.Fail;
        internal static readonly InterpreterAction<QueryBuilderElement> traceAction = global::StartupCode.Actions.Trace;
        internal static readonly InterpreterAction<QueryBuilderElement> symbolAction = global::StartupCode.Actions.Symbol;
        internal static readonly InterpreterAction<QueryBuilderElement> nameAction = global::StartupCode.Actions.Name;
        internal static readonly InterpreterAction<QueryBuilderElement> strAction = global::StartupCode.Actions.String;
        internal static readonly InterpreterAction<QueryBuilderElement> streeAction = global::StartupCode.Actions.SubTree;
        internal static readonly InterpreterAction<QueryBuilderElement> parseiAction = global::StartupCode.Actions.ParseInteger;
        internal static readonly InterpreterAction<QueryBuilderElement> parsedAction = global::StartupCode.Actions.ParseReal;
        internal static readonly EnumFlattenAction efaAction = global::StartupCode.Actions.EnumFlatten;
        internal static readonly ConvertAction<QueryBuilderElement, object, QueryBuilderElement> toqbvAction = global::StartupCode.Actions.ToQBV;
        internal static readonly ConvertAction<QueryBuilderElement, QueryBuilderElement, object> fromqbvAction = global::StartupCode.Actions.FromQBV;
        internal static readonly ConvertAction<QueryBuilderElement, QueryBuilderValue, QueryBuilderElement> qbeorAction = global::StartupCode.Actions.QBEOr;
        internal static readonly OperationAction<QueryBuilderElement, object, object> tupAction = global::StartupCode.Actions.Tuple;
        internal static readonly BuilderAction atomsAction = global::StartupCode.Actions.Atoms;
        internal static readonly BuilderAction residAction = global::StartupCode.Actions.Residues;
        internal static readonly AminoAcidAction aacidAction = global::StartupCode.Actions.AminoAcid;
        internal static readonly AtomIdRangeAction aidrngAction = global::StartupCode.Actions.AtomIdRange;
        internal static readonly AtomIdsAction atomidsAction = global::StartupCode.Actions.AtomIds;
        internal static readonly FilterAction filterAction = global::StartupCode.Actions.Filter;
        internal static readonly ExecuteIfAction executeifAction = global::StartupCode.Actions.ExecuteIf;
        internal static readonly OperationAction<QueryBuilderElement, QueryBuilderElement, QueryBuilderElement> insideAction = global::StartupCode.Actions.Inside;
        internal static readonly CompareAction compareAction = global::StartupCode.Actions.Compare;
        internal static readonly CountLambdaAction cntlmbAction = global::StartupCode.Actions.CountLambda;
        internal static readonly TunnelsAction tunnelsAction = global::StartupCode.Actions.Tunnels;
        internal static readonly HasAllAuthorsAction allauthAction = global::StartupCode.Actions.HasAllAuthors;
        internal static readonly ConstantAction<QueryBuilderElement, QueryBuilderElement> parentAction = global::StartupCode.Actions.ParentMotive;
        internal static readonly RangeAction rangeAction = global::StartupCode.Actions.Range;

        /// <summary>
        /// Passes the query and the lambda on unchanged to QueryBuilder.Filter. ExecuteIfQuery
        /// below does the same with QueryBuilder.ExecuteIf.
        /// </summary>
        internal static QueryBuilderElement FilterQuery(QueryBuilderElement query, QueryBuilderLambdaBody lambda)
        {
            return QueryBuilder.Filter(query, lambda);
        }

        internal static QueryBuilderElement ExecuteIfQuery(QueryBuilderElement query, QueryBuilderLambdaBody lambda)
        {
            return QueryBuilder.ExecuteIf(query, lambda);
        }

        internal partial class QueryBuilderLambdaBody
        {
            /// <summary>
            /// The lambda "symbol => body".
            /// </summary>
            internal QueryBuilderLambdaBody(QueryBuilderSymbol symbol, QueryBuilderElement body) : base("=>", symbol, body)
            {
                // The base constructor gets the operator text "=>" with both parts. The same two
                // parts are also kept here in typed fields of their own.
                this.symbol = symbol;
                this.body = body;
            }
        }

        internal partial class ParamFolderFunc
        {
            internal ParamFolderFunc(TunnelsAction action)
            {
                this.action = action;
            }
        }

        public static partial class Hlp
        {
            /// <summary>
            /// The "or" of the elements in the list value; a single element stands for itself.
            /// </summary>
            public static QueryBuilderElement ToElement(QueryBuilderValue x)
            {
                // Unpacks the list inside the value into an array. A one-element list [a] gives a
                // itself, and [a, b] gives QueryBuilder.Or over both. An empty list has length 0,
                // so it also goes to Or, with no elements.
                var elements = ListModule.ToArray(unpack<QueryBuilderElement>(x));
                return elements.Length == 1 ? elements[0] : QueryBuilder.Or(elements);
            }

            /// <summary>
            /// Reads back a pair that TupleClosure made, with each part cast.
            /// </summary>
            public static Tuple<T1, T2> detup<T1, T2>(object x)
            {
                // The cast throws InvalidCastException unless x is exactly a Tuple<object,
                // object>. For example, a Tuple<string, object> fails here even though its parts
                // would fit.
                var pair = (Tuple<object, object>)x;
                // Each part is cast on its own. A null part passes for a reference type. A boxed
                // value must unbox to exactly that type, so a boxed int read as long throws.
                return new Tuple<T1, T2>((T1)pair.Item1, (T2)pair.Item2);
            }

            internal partial class CastFunc<T>
            {
                /// <summary>
                /// An item that is a QueryBuilderValue gives its value, as toqbv wrapped it.
                /// </summary>
                public override T Invoke(object x)
                {
                    // A QueryBuilderValue is replaced by its Value; anything else is cast as it
                    // is. A null x is not a QueryBuilderValue, so it reaches the cast: for a
                    // reference T it stays null, and for a value type T it throws.
                    return (T)(x is QueryBuilderValue v ? v.Value : x);
                }
            }
        }
    }
}
