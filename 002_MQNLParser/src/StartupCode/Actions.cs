/*
 * Builds, once per process on first use of the class, a fixed set of interpreter actions that work
 * on QueryBuilderElement values. Some fields reuse the library's generic BasicActions for that
 * element type. Others wrap closures or custom action objects, giving each a name such as "ToQBV"
 * or "Inside". Every action field is static readonly, so each action is one instance that all code
 * reading these fields shares. The class also holds one writable counter.
 */
using Mercury;
using Mercury.Interpreting;
using System;
using WebChemistry.MotiveQuery.Core;

namespace StartupCode
{    
    /// <summary>
    /// Without an access modifier this namespace-level class is internal, so only code in this
    /// assembly can reach these fields.
    /// </summary>
    static class Actions
    {
        /// <summary>
        /// These nine fields alias the library's BasicActions for QueryBuilderElement instead of
        /// defining new behaviour, so they act exactly as the generic versions do.
        /// </summary>
        internal static readonly InterpreterAction<QueryBuilderElement> Eval = BasicActions<QueryBuilderElement>.Eval;
        internal static readonly InterpreterAction<QueryBuilderElement> Fail = BasicActions<QueryBuilderElement>.Fail;
        internal static readonly InterpreterAction<QueryBuilderElement> Trace = BasicActions<QueryBuilderElement>.Trace;
        internal static readonly InterpreterAction<QueryBuilderElement> Symbol = BasicActions<QueryBuilderElement>.Symbol;
        internal static readonly InterpreterAction<QueryBuilderElement> Name = BasicActions<QueryBuilderElement>.Name;
        internal static readonly InterpreterAction<QueryBuilderElement> String = BasicActions<QueryBuilderElement>.String;
        internal static readonly InterpreterAction<QueryBuilderElement> SubTree = BasicActions<QueryBuilderElement>.SubTree;
        internal static readonly InterpreterAction<QueryBuilderElement> ParseInteger = BasicActions<QueryBuilderElement>.ParseInteger;
        internal static readonly InterpreterAction<QueryBuilderElement> ParseReal = BasicActions<QueryBuilderElement>.ParseReal;
        internal static readonly MQNLParser.Actions.EnumFlattenAction EnumFlatten = new MQNLParser.Actions.EnumFlattenAction();

        /// <summary>
        /// Each closure's Invoke is bound into a Func once here, so the closure object lives as
        /// long as the field. default(ArgumentType) is passed here, where Atoms and Residues pass
        /// ArgumentType.AllowNull.
        /// </summary>
        internal static readonly ConvertAction<QueryBuilderElement, object, QueryBuilderElement> ToQBV = new ConvertAction<QueryBuilderElement, object, QueryBuilderElement>("ToQBV", new Func<object, QueryBuilderElement>(new MQNLParser.Actions.ToValueClosure().Invoke), default(ArgumentType));
        internal static readonly ConvertAction<QueryBuilderElement, QueryBuilderElement, object> FromQBV = new ConvertAction<QueryBuilderElement, QueryBuilderElement, object>("FromQBV", new Func<QueryBuilderElement, object>(new MQNLParser.Actions.FromValueClosure().Invoke), default(ArgumentType));
        /// <summary>
        /// The input type is QueryBuilderValue, not object as in ToQBV, so this conversion takes
        /// only values and turns them into elements.
        /// </summary>
        internal static readonly ConvertAction<QueryBuilderElement, QueryBuilderValue, QueryBuilderElement> QBEOr = new ConvertAction<QueryBuilderElement, QueryBuilderValue, QueryBuilderElement>("QBEOr", new Func<QueryBuilderValue, QueryBuilderElement>(new MQNLParser.Actions.ValueToElementClosure().Invoke), default(ArgumentType));
        /// <summary>
        /// An operation with two object operands and an object result, named "Tuple", backed by
        /// TupleClosure.
        /// </summary>
        internal static readonly OperationAction<QueryBuilderElement, object, object> Tuple = new OperationAction<QueryBuilderElement, object, object>("Tuple", new Func<object, object, object>(new MQNLParser.Actions.TupleClosure().Invoke), default(ArgumentType));

        /// <summary>
        /// Atoms and Residues share the BuilderAction type and ArgumentType.AllowNull. They differ
        /// only in their name and the function object they are given.
        /// </summary>
        internal static readonly MQNLParser.Actions.BuilderAction Atoms = new MQNLParser.Actions.BuilderAction("Atoms", ArgumentType.AllowNull, new MQNLParser.Actions.AtomsFunc());

        internal static readonly MQNLParser.Actions.BuilderAction Residues = new MQNLParser.Actions.BuilderAction("Residues", ArgumentType.AllowNull, new MQNLParser.Actions.ResiduesFunc());

        internal static readonly MQNLParser.Actions.AminoAcidAction AminoAcid = new MQNLParser.Actions.AminoAcidAction();
        internal static readonly MQNLParser.Actions.AtomIdRangeAction AtomIdRange = new MQNLParser.Actions.AtomIdRangeAction();
        internal static readonly MQNLParser.Actions.AtomIdsAction AtomIds = new MQNLParser.Actions.AtomIdsAction();
        internal static readonly MQNLParser.Actions.FilterAction Filter = new MQNLParser.Actions.FilterAction();
        internal static readonly MQNLParser.Actions.ExecuteIfAction ExecuteIf = new MQNLParser.Actions.ExecuteIfAction();

        /// <summary>
        /// Takes two elements and returns one element through InsideClosure.
        /// </summary>
        internal static readonly OperationAction<QueryBuilderElement, QueryBuilderElement, QueryBuilderElement> Inside = new OperationAction<QueryBuilderElement, QueryBuilderElement, QueryBuilderElement>("Inside", new Func<QueryBuilderElement, QueryBuilderElement, QueryBuilderElement>(new MQNLParser.Actions.InsideClosure().Invoke), default(ArgumentType));
        internal static readonly MQNLParser.Actions.CompareAction Compare = new MQNLParser.Actions.CompareAction();
        internal static readonly MQNLParser.Actions.CountLambdaAction CountLambda = new MQNLParser.Actions.CountLambdaAction();
        internal static readonly MQNLParser.Actions.TunnelsAction Tunnels = new MQNLParser.Actions.TunnelsAction();
        internal static readonly MQNLParser.Actions.HasAllAuthorsAction HasAllAuthors = new MQNLParser.Actions.HasAllAuthorsAction();
        /// <summary>
        /// QueryBuilder.ParentMotive() runs once, during static initialization. The element it
        /// returns is handed to the constant action at that point and not built again.
        /// </summary>
        internal static readonly ConstantAction<QueryBuilderElement, QueryBuilderElement> ParentMotive = new ConstantAction<QueryBuilderElement, QueryBuilderElement>("ParentMotive", QueryBuilder.ParentMotive());
        internal static readonly MQNLParser.Actions.RangeAction Range = new MQNLParser.Actions.RangeAction();

        /// <summary>
        /// Unlike the action fields this is neither readonly nor per instance. It starts at 0, and
        /// any change to it is seen by all code in the process.
        /// </summary>
        internal static int identifiersG = 0;
    }
}
