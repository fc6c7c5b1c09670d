using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mercury.Scanning;
using Mercury.Syntax;
namespace MQNLParser
{
public static partial class Scanners
{
  /// <summary>
  /// The Atom elements of the atom table that this assembly ships.
  /// </summary>
  internal static global::FSharp.Data.Runtime.BaseTypes.XmlElement[] AtomTable()
{
using (System.IO.StreamReader reader = new System.IO.StreamReader(typeof(Scanners).Assembly.GetManifestResourceStream("MQNLParser.Atoms.xml")))
{
return global::FSharp.Data.Runtime.XmlRuntime.ConvertArray<global::FSharp.Data.Runtime.BaseTypes.XmlElement>(global::FSharp.Data.Runtime.BaseTypes.XmlElement.Create(reader), "Atom", new Func<global::FSharp.Data.Runtime.BaseTypes.XmlElement, global::FSharp.Data.Runtime.BaseTypes.XmlElement>(x => x));
}
}

public partial class ResidueNameScanner
{
  [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
  internal FSharpList<Mercury.Syntax.Rule> mkgrp(string gn, string tv)
{
// The residue name is upper-case already and so apart from the token terminal, e.g. "HIS" gives
// @ResidueName -> HIS and HIS -> his.
return FSharpList<Mercury.Syntax.Rule>.Cons(new Mercury.Syntax.Rule(new Mercury.Syntax.Symbol("@ResidueName"), FSharpList<Mercury.Syntax.Symbol>.Cons(new Mercury.Syntax.Symbol(gn), FSharpList<Mercury.Syntax.Symbol>.Empty)), FSharpList<Mercury.Syntax.Rule>.Cons(new Mercury.Syntax.Rule(new Mercury.Syntax.Symbol(gn), FSharpList<Mercury.Syntax.Symbol>.Cons(new Mercury.Syntax.Symbol(tv), FSharpList<Mercury.Syntax.Symbol>.Empty)), FSharpList<Mercury.Syntax.Rule>.Empty));
}
}

/// <summary>
/// The scanner of the language: atom names, residue names, and every token as a @Word, which the
/// grammar takes where an author name stands.
/// </summary>
[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class LanguageScanner : Mercury.Syntax.IScanner
{
    internal Mercury.Syntax.IScanner atoms = new AtomNameScanner();
    internal Mercury.Syntax.IScanner residues = new ResidueNameScanner();
System.Collections.Generic.IEnumerable<Mercury.Syntax.Rule>  Mercury.Syntax.IScanner.Scan(System.Collections.Generic.IEnumerable<Mercury.Scanning.Token> tokens)
{
foreach (Mercury.Syntax.Rule rule in this.atoms.Scan(tokens))
{
yield return rule;
}
foreach (Mercury.Syntax.Rule rule in this.residues.Scan(tokens))
{
yield return rule;
}
foreach (Mercury.Scanning.Token token in tokens)
{
yield return new Mercury.Syntax.Rule(new Mercury.Syntax.Symbol("@Word"), FSharpList<Mercury.Syntax.Symbol>.Cons(new Mercury.Syntax.Symbol(token.Value.ToLowerInvariant()), FSharpList<Mercury.Syntax.Symbol>.Empty));
}
}
}
}
}
