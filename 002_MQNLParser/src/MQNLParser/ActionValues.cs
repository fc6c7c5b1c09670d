using Mercury.Interpreting;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using WebChemistry.MotiveQuery.Core;

namespace MQNLParser
{
    public static partial class Actions
    {
        // The values of the properties: the actions that c.q.Actions creates once.
        internal static readonly InterpreterAction<QueryBuilderElement> evAction = global::c.q.Actions.Eval;
        internal static readonly InterpreterAction<QueryBuilderElement> failAction = global::c.q.Actions.Fail;
        internal static readonly InterpreterAction<QueryBuilderElement> traceAction = global::c.q.Actions.Trace;
        internal static readonly InterpreterAction<QueryBuilderElement> symbolAction = global::c.q.Actions.Symbol;
        internal static readonly InterpreterAction<QueryBuilderElement> nameAction = global::c.q.Actions.Name;
        internal static readonly InterpreterAction<QueryBuilderElement> strAction = global::c.q.Actions.String;
        internal static readonly InterpreterAction<QueryBuilderElement> streeAction = global::c.q.Actions.SubTree;
        internal static readonly InterpreterAction<QueryBuilderElement> parseiAction = global::c.q.Actions.ParseInteger;
        internal static readonly InterpreterAction<QueryBuilderElement> parsedAction = global::c.q.Actions.ParseReal;
        internal static readonly EnumFlattenAction efaAction = global::c.q.Actions.EnumFlatten;
        internal static readonly ConvertAction<QueryBuilderElement, object, QueryBuilderElement> toqbvAction = global::c.q.Actions.ToQBV;
        internal static readonly ConvertAction<QueryBuilderElement, QueryBuilderElement, object> fromqbvAction = global::c.q.Actions.FromQBV;
        internal static readonly ConvertAction<QueryBuilderElement, QueryBuilderValue, QueryBuilderElement> qbeorAction = global::c.q.Actions.QBEOr;
        internal static readonly OperationAction<QueryBuilderElement, object, object> tupAction = global::c.q.Actions.Tuple;
        internal static readonly BuilderAction atomsAction = global::c.q.Actions.Atoms;
        internal static readonly BuilderAction residAction = global::c.q.Actions.Residues;
        internal static readonly AminoAcidAction aacidAction = global::c.q.Actions.AminoAcid;
        internal static readonly AtomIdRangeAction aidrngAction = global::c.q.Actions.AtomIdRange;
        internal static readonly AtomIdsAction atomidsAction = global::c.q.Actions.AtomIds;
        internal static readonly FilterAction filterAction = global::c.q.Actions.Filter;
        internal static readonly ExecuteIfAction executeifAction = global::c.q.Actions.ExecuteIf;
        internal static readonly OperationAction<QueryBuilderElement, QueryBuilderElement, QueryBuilderElement> insideAction = global::c.q.Actions.Inside;
        internal static readonly CompareAction compareAction = global::c.q.Actions.Compare;
        internal static readonly CountLambdaAction cntlmbAction = global::c.q.Actions.CountLambda;
        internal static readonly TunnelsAction tunnelsAction = global::c.q.Actions.Tunnels;
        internal static readonly HasAllAuthorsAction allauthAction = global::c.q.Actions.HasAllAuthors;
        internal static readonly ConstantAction<QueryBuilderElement, QueryBuilderElement> parentAction = global::c.q.Actions.ParentMotive;
        internal static readonly RangeAction rangeAction = global::c.q.Actions.Range;

        internal static QueryBuilderElement FilterQuery(QueryBuilderElement query, QueryBuilderLambdaBody lambda)
        {
            return QueryBuilder.Filter(query, lambda);
        }

        internal static QueryBuilderElement ExecuteIfQuery(QueryBuilderElement str, QueryBuilderLambdaBody lambda)
        {
            return QueryBuilder.ExecuteIf(str, lambda);
        }

        internal partial class QueryBuilderLambdaBody
        {
            /// <summary>
            /// The lambda "symbol => body".
            /// </summary>
            internal QueryBuilderLambdaBody(QueryBuilderSymbol symbol, QueryBuilderElement body) : base("=>", symbol, body)
            {
                this.symbol = symbol;
                this.body = body;
            }
        }

        internal partial class ParamFolderFunc
        {
            internal ParamFolderFunc(TunnelsAction @this)
            {
                this.@this = @this;
            }
        }

        public static partial class Hlp
        {
            /// <summary>
            /// The "or" of the elements in the list value; a single element stands for itself.
            /// </summary>
            public static QueryBuilderElement ToElement(QueryBuilderValue x)
            {
                var elements = ListModule.ToArray(unpack<QueryBuilderElement>(x));
                return elements.Length == 1 ? elements[0] : QueryBuilder.Or(elements);
            }

            /// <summary>
            /// Reads back a pair that TupleClosure made, with each part cast.
            /// </summary>
            public static Tuple<T1, T2> detup<T1, T2>(object x)
            {
                var pair = (Tuple<object, object>)x;
                return new Tuple<T1, T2>((T1)pair.Item1, (T2)pair.Item2);
            }

            internal partial class CastFunc<T>
            {
                /// <summary>
                /// An item that is a QueryBuilderValue gives its value, as toqbv wrapped it.
                /// </summary>
                public override T Invoke(object x)
                {
                    return (T)(x is QueryBuilderValue v ? v.Value : x);
                }
            }
        }
    }
}
