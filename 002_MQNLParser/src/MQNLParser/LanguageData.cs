/*
 * Supplies the building blocks of a natural-language query front end. String helpers generate
 * grammar rules for determiner noun phrases and for lists of items joined by "," or Conj. Matching
 * generators produce rewrite rules that turn those list parse shapes into nested action calls.
 * Small function objects build action-call templates from pattern-variable names, wrap and unwrap
 * values, and compile a QueryBuilderElement into a Query. The helpers agree by string
 * concatenation: metaEnum's "Enum"+s head is what enumFlatten matches, and metaEnumE's "E_Enum"+s
 * head is what enumFlattenE matches and dp2 references, so changing one prefix alone breaks the
 * match.
 */
namespace MQNLParser
{
    using Microsoft.FSharp.Core;
    
    
    /// <summary>
    /// Static holder with no mutable state of its own: each helper returns a new F# list on every
    /// call, and each nested function class has no fields.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Module)]
    public static class LanguageData
    {
        
        /// <summary>
        /// Gets a scanner.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Value)]
        public static global::Mercury.Syntax.IScanner Scanner
        {
            get
            {
                // Returns whatever StartupCode.LanguageData.scanner holds; the getter constructs
                // nothing, so every read costs the same and gives the stored object.
                return global::StartupCode.LanguageData.scanner;
            }
        }
        
        /// <summary>
        /// Builds the grammar rules for a right-recursive list of s items under the head "Enum"+s.
        /// For s = "Ring" the alternatives are EnumRing → Ring | Ring Conj EnumRing | Ring ,
        /// EnumRing, so "Ring , Ring Conj Ring" parses as Ring , (Ring Conj (Ring)). The list
        /// always holds at least one item; the empty case comes only from metaEnumE.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule> metaEnum(string s)
        {
            // This head name must match the Symbol that enumFlatten builds from the same s, or the
            // flattening rules never fire on these parse nodes.
            string a = ("Enum" + s);
            // Three alternatives are passed: the single item, item Conj tail, and item "," tail;
            // the tail is always the same head a, which produces the nesting the rewrite rules
            // unwind.
            return DeclOp.op_MinusMinusGreaterGreater(a, global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<string>>.Cons(global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(s, global::Microsoft.FSharp.Collections.FSharpList<string>.Empty), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<string>>.Cons(global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(s, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("Conj", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(a, global::Microsoft.FSharp.Collections.FSharpList<string>.Empty))), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<string>>.Cons(global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(s, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(",", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(a, global::Microsoft.FSharp.Collections.FSharpList<string>.Empty))), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<string>>.Empty))));
        }
        
        /// <summary>
        /// Extends metaEnum(s) with an optional wrapper "E_Enum"+s whose alternatives are "ε" or
        /// the full list, so a position using the wrapper may hold zero or more items.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule> metaEnumE(string s)
        {
            string a = ("Enum" + s);
            // The wrapper head is what dp2 places in its noun phrase and what enumFlattenE
            // matches.
            string b = ("E_" + a);
            // The result is the metaEnum rules followed by the two wrapper rules; it is a plain
            // concatenation, so calling this twice for the same s emits the same rules twice.
            return global::Microsoft.FSharp.Collections.ListModule.Concat(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Cons(metaEnum(s), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Cons(DeclOp.op_MinusMinusGreaterGreater(b, global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<string>>.Cons(global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("ε", global::Microsoft.FSharp.Collections.FSharpList<string>.Empty), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<string>>.Cons(global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(a, global::Microsoft.FSharp.Collections.FSharpList<string>.Empty), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<string>>.Empty))), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Empty)));
        }
        
        /// <summary>
        /// Builds three rewrite rules that unwind a list parsed by metaEnum(s) into calls to
        /// Actions.efa. The argument f maps a pattern-variable name to an action-call template that
        /// turns one item into a value. Trace for s = "Ring" and Ring , Ring Conj Ring: the outer
        /// node matches r1 and gives efa(false, f(x), ev(tail)). The middle node also matches r1.
        /// The innermost single item matches r0 and gives efa(true, f(x)).
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>> enumFlatten(string s, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>> f)
        {
            // Must equal the head produced by metaEnum for the same s.
            string a = ("Enum" + s);
            global::Mercury.Interpreting.Structure elem;
            // Rule r0 matches a node headed by a with exactly one child, the single-item
            // alternative.
            global::Mercury.Interpreting.IElement pattern = new global::Mercury.Interpreting.Constant(new global::Mercury.Syntax.Symbol(a));
            // The one child is bound to the pattern variable "x" as a normal symbol with an empty
            // symbol list.
            global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement> arguments = global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(new global::Mercury.Interpreting.Variable("x", global::Mercury.Syntax.SymbolType.NormalSymbol, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Symbol>.Empty), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Empty);
            elem = new global::Mercury.Interpreting.Structure(pattern, arguments);
            // f is invoked with the variable name "x", not with a value, so it returns a template
            // that refers to whatever the pattern binds to x. The leading true is the same flag
            // used in r2.
            global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement> p = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.efa, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(global::Mercury.Interpreting.ConstantParameter.BooleanParameter(true), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(f.Invoke("x"), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty)));
            global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement> r0 = new global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(elem, p);
            // Rule r1 matches the three-child forms item, separator, nested list.
            pattern = new global::Mercury.Interpreting.Constant(new global::Mercury.Syntax.Symbol(a));
            // The unnamed Variable() is a wildcard for the middle child, so one rule covers both
            // the Conj and the "," separator. The third child is bound to "y" only when it is
            // itself headed by a.
            arguments = global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(new global::Mercury.Interpreting.Variable("x", global::Mercury.Syntax.SymbolType.NormalSymbol, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Symbol>.Empty), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(new global::Mercury.Interpreting.Variable(), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(DeclOp.op_AmpTwiddle("y", a), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Empty)));
            elem = new global::Mercury.Interpreting.Structure(pattern, arguments);
            // The first item goes through f, while the nested list y is passed to Actions.ev
            // instead of f, and the flag is false rather than true.
            p = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.efa, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(global::Mercury.Interpreting.ConstantParameter.BooleanParameter(false), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(f.Invoke("x"), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.ev, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(new global::Mercury.Interpreting.VariableParameter("y"), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty)), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty))));
            global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement> r1 = new global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(elem, p);
            // Rule r2 has the same shape as r1, but its third child must be the plain item symbol
            // s rather than the list head a.
            pattern = new global::Mercury.Interpreting.Constant(new global::Mercury.Syntax.Symbol(a));
            // DeclOp.op_AmpTwiddle here pairs "y" with s instead of a; that is the only difference
            // between this pattern and r1's.
            arguments = global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(new global::Mercury.Interpreting.Variable("x", global::Mercury.Syntax.SymbolType.NormalSymbol, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Symbol>.Empty), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(new global::Mercury.Interpreting.Variable(), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(DeclOp.op_AmpTwiddle("y", s), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Empty)));
            elem = new global::Mercury.Interpreting.Structure(pattern, arguments);
            // Both the head item and the trailing item are passed through f, and the flag is true
            // as in r0.
            p = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.efa, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(global::Mercury.Interpreting.ConstantParameter.BooleanParameter(true), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(f.Invoke("x"), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(f.Invoke("y"), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty))));
            // Returns the rules in the order r0, r1, r2.
            return global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>.Cons(r0, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>.Cons(r1, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>.Cons(new global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(elem, p), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>.Empty)));
        }
        
        /// <summary>
        /// Adds rewrite rules for the optional wrapper "E_Enum"+s on top of enumFlatten(s, f). The
        /// argument e is the action call used as the whole result when the wrapper matched its
        /// empty alternative.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>> enumFlattenE(string s, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>> f, global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement> e)
        {
            string a = ("Enum" + s);
            string b = ("E_" + a);
            global::Mercury.Interpreting.Structure elem;
            global::Mercury.Interpreting.IElement pattern = new global::Mercury.Interpreting.Constant(new global::Mercury.Syntax.Symbol(b));
            // The wrapper's single child is matched against an Epsilon constant with no symbols,
            // which pairs with the "ε" alternative that metaEnumE declares.
            global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement> arguments = global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(new global::Mercury.Interpreting.Constant(global::Mercury.Syntax.SymbolType.Epsilon, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Symbol>.Empty), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Empty);
            elem = new global::Mercury.Interpreting.Structure(pattern, arguments);
            // For an empty list, the rule's result is e itself; nothing from the list rules is
            // involved.
            global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement> r0 = new global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(elem, e);
            pattern = new global::Mercury.Interpreting.Constant(new global::Mercury.Syntax.Symbol(b));
            // For the non-empty alternative, the wrapper's single child, the inner "Enum"+s node,
            // is bound to x.
            arguments = global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Cons(new global::Mercury.Interpreting.Variable("x", global::Mercury.Syntax.SymbolType.NormalSymbol, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Symbol>.Empty), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IElement>.Empty);
            elem = new global::Mercury.Interpreting.Structure(pattern, arguments);
            // The bound list is passed to Actions.ev, so the wrapper itself adds no efa layer.
            global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement> p = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.ev, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(new global::Mercury.Interpreting.VariableParameter("x"), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
            // Prepends the two wrapper rules to the three list rules, so one call to this method
            // covers both heads for s.
            return global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>.Cons(r0, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>.Cons(new global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(elem, p), enumFlatten(s, f)));
        }
        
        /// <summary>
        /// Declares a single rule n → Det N{n}. For n = "Atom" that is Atom → Det NAtom; the noun
        /// symbol name is always "N" followed by n.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule> dp(string n)
        {
            return DeclOp.op_MinusMinusMinusGreater(n, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("Det", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(("N" + n), global::Microsoft.FSharp.Collections.FSharpList<string>.Empty)));
        }
        
        /// <summary>
        /// Declares n → Det E_Enum{adj} N{n}, with an optional adjective list before the noun, and
        /// appends metaEnumE(adj) so that list's rules exist. For n = "Atom", adj = "Adj": Atom →
        /// Det E_EnumAdj NAtom, plus EnumAdj and E_EnumAdj rules.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule> dp2(string n, string adj)
        {
            // Using dp2 twice with the same adj repeats the metaEnumE(adj) rules, because the
            // lists are only concatenated and never de-duplicated.
            return global::Microsoft.FSharp.Collections.ListModule.Concat(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Cons(DeclOp.op_MinusMinusMinusGreater(n, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("Det", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(("E_Enum" + adj), global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(("N" + n), global::Microsoft.FSharp.Collections.FSharpList<string>.Empty)))), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Cons(metaEnumE(adj), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Empty)));
        }
        
        /// <summary>
        /// Declares n → Det N{n} prep Enum{obj}, a noun followed by prep and a required, non-empty
        /// list of obj items, and appends metaEnum(obj). For n = "Atom", prep = "In", obj = "Ring":
        /// Atom → Det NAtom In EnumRing.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule> pp(string n, string prep, string obj)
        {
            // As with dp2, calling this again with the same obj emits the metaEnum(obj) rules
            // again.
            return global::Microsoft.FSharp.Collections.ListModule.Concat(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Cons(DeclOp.op_MinusMinusMinusGreater(n, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("Det", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(("N" + n), global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(prep, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(("Enum" + obj), global::Microsoft.FSharp.Collections.FSharpList<string>.Empty))))), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Cons(metaEnum(obj), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Empty)));
        }
        
        /// <summary>
        /// Declares n → Det N{n} prep Det Enum{adj} obj. Only adj becomes a list and gets metaEnum
        /// rules; obj stays a single bare symbol after that list, and Det appears twice.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule> pp2(string n, string prep, string adj, string obj)
        {
            return global::Microsoft.FSharp.Collections.ListModule.Concat(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Cons(DeclOp.op_MinusMinusMinusGreater(n, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("Det", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(("N" + n), global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(prep, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("Det", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(("Enum" + adj), global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(obj, global::Microsoft.FSharp.Collections.FSharpList<string>.Empty))))))), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Cons(metaEnum(adj), global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule>>.Empty)));
        }
        
        /// <summary>
        /// Declares one rule whose body starts with the fixed prefix Det N{m} PFilter VFilter and
        /// is followed by objs. The noun symbol comes from m, not n, so a head can reuse another
        /// noun. An empty objs leaves just the four-symbol prefix.
        /// </summary>
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule> fp(string n, string m, global::Microsoft.FSharp.Collections.FSharpList<string> objs)
        {
            // op_Append keeps objs in its given order after the prefix.
            return DeclOp.op_MinusMinusMinusGreater(n, global::Microsoft.FSharp.Core.Operators.op_Append(global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("Det", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons(("N" + m), global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("PFilter", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("VFilter", global::Microsoft.FSharp.Collections.FSharpList<string>.Empty)))), objs));
        }
        
        /// <summary>
        /// Internal: the full grammar rule list is visible inside the assembly only, while the
        /// public surface exposes Grammar and the other built objects.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Value)]
        internal static global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Syntax.Rule> Rules
        {
            get
            {
                // Returns the stored list from StartupCode.LanguageData; no rules are generated on
                // access.
                return global::StartupCode.LanguageData.rules;
            }
        }
        
        /// <summary>
        /// Gets a grammar.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Value)]
        public static global::Mercury.Syntax.Grammar Grammar
        {
            get
            {
                // Returns the stored grammar object; reading this property repeatedly does not
                // rebuild it.
                return global::StartupCode.LanguageData.grammar;
            }
        }
        
        /// <summary>
        /// Gets a collection of rewrite rules.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Value)]
        public static global::Mercury.Interpreting.RewriteRuleCollection<WebChemistry.MotiveQuery.Core.QueryBuilderElement> RwRules
        {
            get
            {
                // Returns the stored rewrite rule collection, typed on QueryBuilderElement like
                // every rewrite rule produced above.
                return global::StartupCode.LanguageData.rwRules;
            }
        }
        
        /// <summary>
        /// Gets a language info.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Value)]
        public static global::Mercury.LanguageInfo<WebChemistry.MotiveQuery.Core.QueryBuilderElement> LangInfo
        {
            get
            {
                // Returns the stored language info, whose element type QueryBuilderElement matches
                // RwRules.
                return global::StartupCode.LanguageData.langInfo;
            }
        }
        
        /// <summary>
        /// Gets an analyser.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Value)]
        public static global::Mercury.Analyser<WebChemistry.MotiveQuery.Core.QueryBuilderElement, global::WebChemistry.MotiveQuery.Core.Query> Analyser
        {
            get
            {
                // Returns the stored analyser; its result type Query is the same type CompileQuery
                // produces from a QueryBuilderElement.
                return global::StartupCode.LanguageData.analyser;
            }
        }
        
        /// <summary>
        /// A two-argument function (builder, rule) → builder that returns the builder's result
        /// after adding the rule; that shape fits folding a list of rewrite rules into one
        /// RewriteRuleCollectionBuilder.
        /// </summary>
        [global::System.Serializable()]
        internal class AddRule : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Mercury.Interpreting.RewriteRuleCollectionBuilder<WebChemistry.MotiveQuery.Core.QueryBuilderElement>, global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement>, global::Mercury.Interpreting.RewriteRuleCollectionBuilder<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>
        {
            internal AddRule()
            {
            }
            
            public override global::Mercury.Interpreting.RewriteRuleCollectionBuilder<WebChemistry.MotiveQuery.Core.QueryBuilderElement> Invoke(global::Mercury.Interpreting.RewriteRuleCollectionBuilder<WebChemistry.MotiveQuery.Core.QueryBuilderElement> b, global::Mercury.Interpreting.RewriteRule<WebChemistry.MotiveQuery.Core.QueryBuilderElement> r)
            {
                // Returns what AddRewriteRule returns, so a fold carries that value on as the
                // builder for the next rule.
                return b.AddRewriteRule(r);
            }
        }
        
        /// <summary>
        /// Maps a pattern-variable name x to the nested template toqbv(name(symbol(stree(0, x))));
        /// it is one of the f arguments that enumFlatten and enumFlattenE accept.
        /// </summary>
        [global::System.Serializable()]
        internal class NameValue : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>
        {
            internal NameValue()
            {
            }
            
            public override global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement> Invoke(string x)
            {
                global::Mercury.Interpreting.InterpreterAction<WebChemistry.MotiveQuery.Core.QueryBuilderElement> a = Actions.toqbv;
                // The innermost call passes the integer constant 0 and the variable named x to
                // Actions.stree.
                global::Mercury.Interpreting.IFormalParameter p2 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.stree, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(global::Mercury.Interpreting.ConstantParameter.IntegralParameter(0), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(new global::Mercury.Interpreting.VariableParameter(x), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty)));
                global::Mercury.Interpreting.IFormalParameter p1 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.symbol, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p2, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
                // This extra Actions.name layer is the only difference from SymbolValue.
                global::Mercury.Interpreting.IFormalParameter p0 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.name, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p1, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
                return new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(a, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p0, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
            }
        }
        
        /// <summary>
        /// Turns a string into a grammar Symbol; it builds exactly what ToSymbol builds, so the two
        /// can be used interchangeably.
        /// </summary>
        [global::System.Serializable()]
        internal class MakeSymbol : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Syntax.Symbol>
        {
            internal MakeSymbol()
            {
            }
            
            public override global::Mercury.Syntax.Symbol Invoke(string a)
            {
                return new global::Mercury.Syntax.Symbol(a);
            }
        }
        
        /// <summary>
        /// Identical in behaviour to MakeSymbol: each call creates a new Symbol from the string.
        /// </summary>
        [global::System.Serializable()]
        internal class ToSymbol : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Syntax.Symbol>
        {
            internal ToSymbol()
            {
            }
            
            public override global::Mercury.Syntax.Symbol Invoke(string a)
            {
                return new global::Mercury.Syntax.Symbol(a);
            }
        }
        
        /// <summary>
        /// Maps a variable name to a one-argument Actions.ev call on that variable; EvaluateElement
        /// builds exactly the same call.
        /// </summary>
        [global::System.Serializable()]
        internal class EvaluateVariable : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>
        {
            internal EvaluateVariable()
            {
            }
            
            public override global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement> Invoke(string x)
            {
                global::Mercury.Interpreting.IFormalParameter p0 = new global::Mercury.Interpreting.VariableParameter(x);
                // The result refers to the variable by name, so the same template works for
                // whichever value the rewrite pattern binds.
                return new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.ev, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p0, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
            }
        }
        
        /// <summary>
        /// Builds the same Actions.ev call over VariableParameter(x) as EvaluateVariable.
        /// </summary>
        [global::System.Serializable()]
        internal class EvaluateElement : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>
        {
            internal EvaluateElement()
            {
            }
            
            public override global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement> Invoke(string x)
            {
                global::Mercury.Interpreting.IFormalParameter p0 = new global::Mercury.Interpreting.VariableParameter(x);
                return new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.ev, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p0, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
            }
        }
        
        /// <summary>
        /// Maps a variable name x to toqbv(symbol(stree(0, x))), the same chain as NameValue
        /// without the Actions.name step.
        /// </summary>
        [global::System.Serializable()]
        internal class SymbolValue : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>
        {
            internal SymbolValue()
            {
            }
            
            public override global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement> Invoke(string x)
            {
                global::Mercury.Interpreting.InterpreterAction<WebChemistry.MotiveQuery.Core.QueryBuilderElement> a = Actions.toqbv;
                global::Mercury.Interpreting.IFormalParameter p1 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.stree, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(global::Mercury.Interpreting.ConstantParameter.IntegralParameter(0), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(new global::Mercury.Interpreting.VariableParameter(x), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty)));
                global::Mercury.Interpreting.IFormalParameter p0 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.symbol, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p1, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
                return new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(a, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p0, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
            }
        }
        
        /// <summary>
        /// Maps a variable name x to an Actions.tup call with two parts. The first part is built
        /// from stree(0, x) through symbol and str. The second is built from stree(1, x) through ev
        /// and then fromqbv.
        /// </summary>
        [global::System.Serializable()]
        internal class StringTuple : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>>
        {
            internal StringTuple()
            {
            }
            
            public override global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement> Invoke(string x)
            {
                global::Mercury.Interpreting.InterpreterAction<WebChemistry.MotiveQuery.Core.QueryBuilderElement> a = Actions.tup;
                // Both parts read the same variable x; the first uses the constant 0 and the
                // second uses 1 as the first argument to Actions.stree.
                global::Mercury.Interpreting.IFormalParameter p4 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.stree, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(global::Mercury.Interpreting.ConstantParameter.IntegralParameter(0), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(new global::Mercury.Interpreting.VariableParameter(x), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty)));
                global::Mercury.Interpreting.IFormalParameter p3 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.symbol, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p4, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
                global::Mercury.Interpreting.IFormalParameter p2 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.str, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p3, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
                global::Mercury.Interpreting.InterpreterAction<WebChemistry.MotiveQuery.Core.QueryBuilderElement> b = Actions.fromqbv;
                global::Mercury.Interpreting.IFormalParameter p1 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.stree, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(global::Mercury.Interpreting.ConstantParameter.IntegralParameter(1), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(new global::Mercury.Interpreting.VariableParameter(x), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty)));
                global::Mercury.Interpreting.IFormalParameter p0 = new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(Actions.ev, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p1, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty));
                // The argument order is fixed: the str part first, then the fromqbv part.
                return new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(a, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p2, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(new global::Mercury.Interpreting.ActionCall<WebChemistry.MotiveQuery.Core.QueryBuilderElement>(b, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Cons(p0, global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty)), global::Microsoft.FSharp.Collections.FSharpList<global::Mercury.Interpreting.IFormalParameter>.Empty)));
            }
        }
        
        /// <summary>
        /// Wraps any object, null included, in a new QueryBuilderValue with Value set to that
        /// object, so plain values can travel as QueryBuilderElement.
        /// </summary>
        [global::System.Serializable()]
        internal class ToValue : global::Microsoft.FSharp.Core.FSharpFunc<object, WebChemistry.MotiveQuery.Core.QueryBuilderElement>
        {
            internal ToValue()
            {
            }
            
            public override global::WebChemistry.MotiveQuery.Core.QueryBuilderElement Invoke(object x)
            {
                // A new wrapper is created on every call; no instance is shared between values.
                global::WebChemistry.MotiveQuery.Core.QueryBuilderValue obj = new global::WebChemistry.MotiveQuery.Core.QueryBuilderValue();
                obj.Value = x;
                return obj;
            }
        }
        
        /// <summary>
        /// Reads Value back out of an element that is a QueryBuilderValue, such as one that ToValue
        /// produced.
        /// </summary>
        [global::System.Serializable()]
        internal class FromValue : global::Microsoft.FSharp.Core.FSharpFunc<WebChemistry.MotiveQuery.Core.QueryBuilderElement, object>
        {
            internal FromValue()
            {
            }
            
            public override object Invoke(global::WebChemistry.MotiveQuery.Core.QueryBuilderElement x)
            {
                // The cast throws InvalidCastException for any other QueryBuilderElement subtype,
                // and a null element passes the cast but fails on the Value access.
                return ((global::WebChemistry.MotiveQuery.Core.QueryBuilderValue)x).Value;
            }
        }
        
        /// <summary>
        /// Compiles a finished QueryBuilderElement into a Query: it first converts the element with
        /// ToMetaQuery, then compiles that result.
        /// </summary>
        [global::System.Serializable()]
        [global::System.Runtime.CompilerServices.SpecialName()]
        [global::Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CompileQuery
        {
            internal global::WebChemistry.MotiveQuery.Core.Query Invoke(WebChemistry.MotiveQuery.Core.QueryBuilderElement arg)
            {
                // The two calls must run in this order: Compile is called on the value ToMetaQuery
                // returns, and any exception from either call propagates to the caller.
                return arg.ToMetaQuery().Compile();
            }
        }
    }
}
