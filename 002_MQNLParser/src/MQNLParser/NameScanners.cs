/*
 * Finds atom and residue names among scanned tokens and turns each match into a pair of grammar
 * rules. Building an AtomNameScanner reads every atom element of the atom table. It stores the
 * element's Name attribute and each of its String child values as aliases, all lower-cased, each
 * pointing at the lower-cased name. Scan lowers each token the same way and looks it up. For every
 * stored name it emits @AtomName → capitalized name and capitalized name → token.
 * ResidueNameScanner needs no table and reacts only to the tokens his and cys, in any case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using Mercury.Scanning;
using Mercury.Syntax;
using Mercury.Interpreting;
namespace MQNLParser
{
///Custom scanners.
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class Scanners
{
  /// <summary>
  /// Both key and value pass through tl, so Scan must lower tokens before lookup or they would
  /// never match; AddAtom ignores the returned bool.
  /// </summary>
  internal static bool AddAtomName(MQNLParser.Scanners.AtomNameScanner scanner, string k, string v)
{
return scanner.data.Add(scanner.tl(k), scanner.tl(v));
}
  internal static void AddAtom(MQNLParser.Scanners.AtomNameScanner scanner, global::FSharp.Data.Runtime.BaseTypes.XmlElement atom)
{
FSharpOption<string> nameAttribute;
string name;
nameAttribute = global::FSharp.Data.Runtime.XmlRuntime.TryGetAttribute(atom, "Name");
name = global::FSharp.Data.Runtime.TextRuntime.GetNonOptionalValue<string>("Attribute Name", global::FSharp.Data.Runtime.TextRuntime.ConvertString(nameAttribute), nameAttribute);
// Aliases start with the name itself, then each String child value in document order; Name
// "Carbon" with String "C" gives ["Carbon"; "C"], and both map to "carbon".
FSharpList<string> aliases = FSharpList<string>.Cons(name, ArrayModule.ToList<string>(global::FSharp.Data.Runtime.XmlRuntime.ConvertArray<string>(atom, "String", new Func<global::FSharp.Data.Runtime.BaseTypes.XmlElement, string>(ElementValue))));
foreach (string alias in aliases)
{
AddAtomName(scanner, alias, name);
}
}
  internal static string Capitalize(string s)
{
// Upper-cases only the first character and leaves the rest untouched, so "carbon" becomes
// "Carbon"; an empty string fails at s[0].
return char.ToUpperInvariant(s[0]).ToString() + new string(Enumerable.ToArray(Enumerable.Skip(s, 1)));
}
  internal static string ElementValue(global::FSharp.Data.Runtime.BaseTypes.XmlElement arg)
{
FSharpOption<string> value;
value = global::FSharp.Data.Runtime.XmlRuntime.TryGetValue(arg);
return global::FSharp.Data.Runtime.TextRuntime.GetNonOptionalValue<string>("Value", global::FSharp.Data.Runtime.TextRuntime.ConvertString(value), value);
}

[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public class AtomNameScanner : Mercury.Syntax.IScanner
{
    /// <summary>
    /// Maps a lower-cased alias to the lower-cased atom names that claim it; an alias shared by
    /// several atoms yields one rule pair per name in Scan.
    /// </summary>
    internal Mercury.Nucleus.Collections.UniqueListMultiDictionary<string, string> data;
  public AtomNameScanner()
{
// Loads the atom table shipped with this assembly.
this.data = new Mercury.Nucleus.Collections.UniqueListMultiDictionary<string, string>();
foreach (global::FSharp.Data.Runtime.BaseTypes.XmlElement atom in Scanners.AtomTable())
{
Scanners.AddAtom(this, atom);
}
}
  [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
  internal Mercury.Syntax.Rule mkrule(string l, string r)
{
return (new Mercury.Syntax.Rule(new Mercury.Syntax.Symbol(l), FSharpList<Mercury.Syntax.Symbol>.Cons(new Mercury.Syntax.Symbol(r), FSharpList<Mercury.Syntax.Symbol>.Empty)));
}
  [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new[] { 1, 1 })]
  internal FSharpList<Mercury.Syntax.Rule> mkgrp(string gn, string tv)
{
string groupName = Scanners.Capitalize(gn);
// For example, mkgrp("carbon", "c") gives @AtomName → Carbon and Carbon → c.
return FSharpList<Mercury.Syntax.Rule>.Cons(this.mkrule("@AtomName", groupName), FSharpList<Mercury.Syntax.Rule>.Cons(this.mkrule(groupName, tv), FSharpList<Mercury.Syntax.Rule>.Empty));
}
/// <summary>
/// Runs lazily as an iterator, so no token is read until the result is enumerated.
/// </summary>
System.Collections.Generic.IEnumerable<Mercury.Syntax.Rule>  Mercury.Syntax.IScanner.Scan(System.Collections.Generic.IEnumerable<Mercury.Scanning.Token> tokens)
{
foreach (Mercury.Scanning.Token token in tokens)
{
// Lowered as tl lowers the stored keys, so a lookup matches under any culture.
string tokval = this.tl(token.Value);
System.Collections.Generic.IReadOnlyList<string> v = null;
// Tokens missing from the table produce no rules and raise no error.
if (this.data.TryGetValue(tokval, out v))
{
foreach (string str in v)
{
foreach (Mercury.Syntax.Rule rule in this.mkgrp(str, tokval))
{
yield return rule;
}
}
}
}
}
  internal string tl(string s)
{
return s.ToLowerInvariant();
}

}
[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public partial class ResidueNameScanner : Mercury.Syntax.IScanner
{
   System.Collections.Generic.IEnumerable<Mercury.Syntax.Rule>  Mercury.Syntax.IScanner.Scan(System.Collections.Generic.IEnumerable<Mercury.Scanning.Token> tokens)
{
foreach (Mercury.Scanning.Token token in tokens)
{
string tokval = token.Value.ToLowerInvariant();
// The comparison is ordinal on the lowered text, so "HIS" and "His" both match here.
if (string.Equals(tokval, "his"))
{
// mkgrp is in the other part of this class, in Scanners.cs.
foreach (Mercury.Syntax.Rule rule in this.mkgrp("HIS", tokval))
{
yield return rule;
}
}
else if (string.Equals(tokval, "cys"))
{
foreach (Mercury.Syntax.Rule rule in this.mkgrp("CYS", tokval))
{
yield return rule;
}
}
}
}

}
}
}
