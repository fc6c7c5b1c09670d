/*
 * Helpers that shorten grammar and interpreter declarations. op_MinusMinusGreaterGreater runs
 * op_MinusMinusMinusGreater over each alternative, by way of AlternativeRule, and joins the
 * resulting rule lists. lex turns each word into a one-word alternative through SingleWord and
 * then goes the same way. The other operators build a variable limited to one grammar symbol, or a
 * call of an action with one argument. The mapping classes turn names into Symbols.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mercury.Syntax;
using Mercury.Interpreting;
namespace MQNLParser
{
public static partial class DeclOp
{
/// <summary>
/// CompilationArgumentCounts [1, 1] marks the method as taking two curried arguments when called
/// from F#. Alternatives stay in order: x with [[a; b]; [c]] gives the rules of x -&gt; a b, then
/// those of x -&gt; c.
/// </summary>
[global::System.Runtime.CompilerServices.SpecialName]
[Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
public static FSharpList<Mercury.Syntax.Rule> op_MinusMinusGreaterGreater(string x, FSharpList<FSharpList<string>> xss)
{
// One rule for each inner list, in order; the list ["ε"] gives an empty production.
return Microsoft.FSharp.Collections.ListModule.Concat<Mercury.Syntax.Rule>(Microsoft.FSharp.Collections.ListModule.Map<FSharpList<string>, FSharpList<Mercury.Syntax.Rule>>(new AlternativeRule(x), xss));
}
[global::System.Runtime.CompilerServices.SpecialName]
[Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
public static Mercury.Interpreting.IElement op_AmpTwiddle(string name, string symbol)
{
// The variable stands only for nodes of this grammar symbol.
return new Mercury.Interpreting.Variable(name, Mercury.Syntax.SymbolType.NormalSymbol, FSharpList<Mercury.Syntax.Symbol>.Cons(new Mercury.Syntax.Symbol(symbol), FSharpList<Mercury.Syntax.Symbol>.Empty));
}
/// <summary>
/// Builds a call with exactly one formal parameter; calls with more arguments need an ActionCall
/// built from a longer list.
/// </summary>
[global::System.Runtime.CompilerServices.SpecialName]
[Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
public static Mercury.Interpreting.ActionCall<T> op_HatBarLess<T>(Mercury.Interpreting.InterpreterAction<T> action, Mercury.Interpreting.IFormalParameter arg) where T : class
{
return new Mercury.Interpreting.ActionCall<T>(action, FSharpList<Mercury.Interpreting.IFormalParameter>.Cons(arg, FSharpList<Mercury.Interpreting.IFormalParameter>.Empty));
}
[Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
public static FSharpList<Mercury.Syntax.Rule> lex(string x, FSharpList<string> words)
{
// One single-symbol rule x -> w for each word w.
return op_MinusMinusGreaterGreater(x, Microsoft.FSharp.Collections.ListModule.Map<string, FSharpList<string>>(new SingleWord(), words));
}
public static Mercury.Syntax.Symbol sym(string word)
{
return new Mercury.Syntax.Symbol(word);
}
[global::System.Serializable]
internal class AlternativeRule : FSharpFunc<FSharpList<string>, FSharpList<Mercury.Syntax.Rule>>
{
public string x;
/// <summary>
/// Captures the left side x once, so the same function can be mapped over every alternative.
/// </summary>
internal AlternativeRule(string x) { this.x = x; }
public override FSharpList<Mercury.Syntax.Rule> Invoke(FSharpList<string> xs)
{
// Each inner list becomes the rules of x with that alternative, through op_MinusMinusMinusGreater.
return op_MinusMinusMinusGreater(this.x, xs);
}
}
[global::System.Serializable]
internal class SingleWord : FSharpFunc<string, FSharpList<string>>
{
internal SingleWord() {}
public override FSharpList<string> Invoke(string w)
{
// Wraps a word as a one-symbol list, e.g. "atom" becomes ["atom"], so lex can hand its words to
// op_MinusMinusGreaterGreater as alternatives.
return FSharpList<string>.Cons(w, FSharpList<string>.Empty);
}
}
internal partial class RuleSymbolMapping
{
/// <summary>
/// This mapping and the two below do the same thing: each string becomes a Symbol of that name.
/// </summary>
public override Mercury.Syntax.Symbol Invoke(string x) { return new Mercury.Syntax.Symbol(x); }
}
internal partial class ConstantSymbolMapping
{
public override Mercury.Syntax.Symbol Invoke(string x) { return new Mercury.Syntax.Symbol(x); }
}
internal partial class FieldSymbolMapping
{
public override Mercury.Syntax.Symbol Invoke(string x) { return new Mercury.Syntax.Symbol(x); }
}
}
}
