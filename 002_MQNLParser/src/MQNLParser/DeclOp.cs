/*
 * Provides operators that turn plain strings into grammar and interpreter objects. One builds a
 * one-rule list from a left-hand name and right-hand names. One builds a constant element from
 * names. One builds a terminal variable element from a name and field names. Each operator
 * converts its name list to symbols with its own stateless mapping function object.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using Mercury.Scanning;
using Mercury.Syntax;
using Mercury.Interpreting;
namespace MQNLParser
{
///EDSL operators for MQNL processing.
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class DeclOp
{
[global::System.Runtime.CompilerServices.SpecialName]
[Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
public static FSharpList<Mercury.Syntax.Rule> op_MinusMinusMinusGreater(string x, FSharpList<string> xs)
{
// Yields a list holding exactly one rule, with x as its left symbol and each string of xs, kept in
// order, as one right-hand symbol; for example "A" with ["b"; "c"] gives a single rule with two
// right-hand symbols.
return Microsoft.FSharp.Collections.ListModule.OfArray<Mercury.Syntax.Rule>(new Mercury.Syntax.Rule[] {new Mercury.Syntax.Rule(new Mercury.Syntax.Symbol(x), Microsoft.FSharp.Collections.ListModule.Map<string,Mercury.Syntax.Symbol>(new RuleSymbolMapping(), xs))});
}
[global::System.Runtime.CompilerServices.SpecialName]
public static Mercury.Interpreting.IElement op_BangTwiddleTwiddle(FSharpList<string> names)
{
return new Mercury.Interpreting.Constant(Microsoft.FSharp.Collections.ListModule.Map<string,Mercury.Syntax.Symbol>(new ConstantSymbolMapping(), names));
}
[global::System.Runtime.CompilerServices.SpecialName]
[Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
public static Mercury.Interpreting.IElement op_AmpTwiddleTwiddle(string name, FSharpList<string> names)
{
// The variable's symbol type is always Terminal, whatever the name; only the field names go
// through the mapper.
return new Mercury.Interpreting.Variable(name, Mercury.Syntax.SymbolType.Terminal, Microsoft.FSharp.Collections.ListModule.Map<string,Mercury.Syntax.Symbol>(new FieldSymbolMapping(), names));
}
[global::System.Serializable]
internal partial class RuleSymbolMapping : FSharpFunc<string, Mercury.Syntax.Symbol>
{
internal RuleSymbolMapping() {}
}
[global::System.Serializable]
internal partial class ConstantSymbolMapping : FSharpFunc<string, Mercury.Syntax.Symbol>
{
internal ConstantSymbolMapping() {}
}
[global::System.Serializable]
internal partial class FieldSymbolMapping : FSharpFunc<string, Mercury.Syntax.Symbol>
{
internal FieldSymbolMapping() {}
}
}
}
