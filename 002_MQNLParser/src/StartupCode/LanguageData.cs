namespace StartupCode
{
    using Mercury;
    using Mercury.Interpreting;
    using Mercury.Scanning;
    using Mercury.Syntax;
    using Microsoft.FSharp.Collections;
    using MQNLParser;
    using A = MQNLParser.Actions;
    using L = MQNLParser.LanguageData;
    using QBE = WebChemistry.MotiveQuery.Core.QueryBuilderElement;
    using Query = WebChemistry.MotiveQuery.Core.Query;

    /// <summary>
    /// Start-up of the LanguageData module: the language is built once, when LanguageData is
    /// first read; an error here surfaces as a TypeInitializationException around its cause.
    /// </summary>
    internal static class LanguageData
    {
        internal static readonly IScanner scanner = new Scanners.LanguageScanner();

        /// <summary>
        /// The grammar; its root is Query, a list of motives joined by "and", "or" or ",".
        /// </summary>
        internal static readonly FSharpList<Rule> rules = ListModule.Concat(list(
            DeclOp.op_MinusMinusMinusGreater("Query", list("EnumMotive")),
            L.metaEnum("Motive"),
            DeclOp.lex("Motive", list("Basic", "Inside", "Filtered", "Tunnels", "Authored")),
            DeclOp.lex("Basic", list("Atom", "Residue", "AminoAcid", "AtomId", "AtomRange")),
            DeclOp.lex("Container", list("Basic", "Parent")),
            DeclOp.lex("Det", list("ε", "the", "all")),
            DeclOp.lex("Conj", list("and", "or")),
            // "atoms", "ca and zn atoms", "calcium, zinc and iron atoms"
            L.dp2("Atom", "@AtomName"),
            DeclOp.lex("NAtom", list("atom", "atoms")),
            // "residues", "his and cys residues"
            L.dp2("Residue", "@ResidueName"),
            DeclOp.lex("NResidue", list("residue", "residues")),
            // "amino acids", "his and cys amino acids"; the list rules come with Residue
            DeclOp.op_MinusMinusMinusGreater("AminoAcid", list("Det", "E_Enum@ResidueName", "NAminoAcid")),
            DeclOp.op_MinusMinusGreaterGreater("NAminoAcid", list(list("amino", "acid"), list("amino", "acids"))),
            // "atoms with ids one, two and three hundred and five": "and" only before the last
            // id, so an id that holds "and" reads one way
            DeclOp.op_MinusMinusMinusGreater("AtomId", list("Det", "NAtom", "WithIds", "EnumIntegral")),
            DeclOp.op_MinusMinusGreaterGreater("EnumIntegral", list(list("Integral"), list("Integral", ",", "EnumIntegral"), list("Integral", "Conj", "Integral"))),
            DeclOp.op_MinusMinusGreaterGreater("WithIds", list(list("with", "ids"), list("with", "id"))),
            // "atoms with ids from five to nine", "atoms with ids from five"
            DeclOp.op_MinusMinusMinusGreater("AtomRange", list("Det", "NAtom", "WithIds", "Range")),
            DeclOp.op_MinusMinusGreaterGreater("Range", list(list("from", "Integral", "to", "Integral"), list("from", "Integral"))),
            // "ca atoms inside his residues", "ca atoms inside the parent motive"
            DeclOp.op_MinusMinusMinusGreater("Inside", list("Basic", "inside", "Container")),
            L.dp("Parent"),
            DeclOp.op_MinusMinusGreaterGreater("NParent", list(list("parent"), list("parent", "motive"))),
            // "residues that contain more than two ca atoms"
            L.fp("Filtered", "Residue", list("Cmp", "Integral", "Basic")),
            DeclOp.lex("PFilter", list("that", "which")),
            DeclOp.lex("VFilter", list("contain", "contains", "have", "has")),
            DeclOp.lex("Cmp", list("EQ", "EEQ", "NEQ", "LT", "LEQ", "GT", "GEQ")),
            DeclOp.lex("EQ", list("exactly")),
            DeclOp.lex("EEQ", list("ε")),
            DeclOp.op_MinusMinusMinusGreater("NEQ", list("not", "exactly")),
            DeclOp.op_MinusMinusGreaterGreater("LT", list(list("fewer", "than"), list("less", "than"))),
            DeclOp.op_MinusMinusMinusGreater("LEQ", list("at", "most")),
            DeclOp.op_MinusMinusMinusGreater("GT", list("more", "than")),
            DeclOp.op_MinusMinusMinusGreater("GEQ", list("at", "least")),
            // "tunnels from ca atoms to his residues with probe radius two point five"
            DeclOp.op_MinusMinusMinusGreater("Tunnels", list("Det", "NTunnel", "from", "Basic", "to", "Basic", "E_EnumTParam")),
            L.metaEnumE("TParam"),
            DeclOp.lex("NTunnel", list("tunnel", "tunnels")),
            DeclOp.op_MinusMinusGreaterGreater("TParam", list(list("ProbeRadius", "Rational"), list("InteriorThreshold", "Rational"), list("BottleneckRadius", "Rational"))),
            DeclOp.op_MinusMinusMinusGreater("ProbeRadius", list("With", "probe", "radius")),
            DeclOp.op_MinusMinusMinusGreater("InteriorThreshold", list("With", "interior", "threshold")),
            DeclOp.op_MinusMinusMinusGreater("BottleneckRadius", list("With", "bottleneck", "radius")),
            DeclOp.lex("With", list("ε", "with")),
            // "his residues in structures by smith and jones"
            DeclOp.op_MinusMinusMinusGreater("Authored", list("Basic", "in", "Structure")),
            L.pp("Structure", "By", "@Word"),
            DeclOp.lex("NStructure", list("structure", "structures")),
            DeclOp.lex("By", list("by")),
            Numerals.NumeralsData<QBE>.Rules()));

        internal static readonly Grammar grammar = new Grammar(rules);

        private static readonly ActionCall<QBE> fail = call(A.fail);

        /// <summary>
        /// The rewrite rules, in the order they are tried.
        /// </summary>
        internal static readonly RewriteRuleCollection<QBE> rwRules = ListModule.Fold(new L.AddRule(), new RewriteRuleCollectionBuilder<QBE>(), ListModule.Concat(list(
            list(rule(pattern("Query", var("x")), call(A.qbeor, ev("x")))),
            L.enumFlatten("Motive", new L.EvaluateElement()),
            ListModule.Map(new EvalRule<QBE>(), list("Motive", "Basic", "Container")),
            list(rule(pattern("Atom", any(), var("l"), any()), call(A.atoms, ev("l")))),
            L.enumFlattenE("@AtomName", new L.NameValue(), fail),
            list(rule(pattern("Residue", any(), var("l"), any()), call(A.resid, ev("l")))),
            L.enumFlattenE("@ResidueName", new L.NameValue(), fail),
            list(
                rule(pattern("AminoAcid", any(), pattern("E_Enum@ResidueName", new Constant(SymbolType.Epsilon, FSharpList<Symbol>.Empty)), any()), call(A.aacid)),
                rule(pattern("AminoAcid", any(), var("l"), any()), call(A.aacid, ev("l"))),
                rule(pattern("AtomId", any(), any(), any(), var("l")), call(A.atomids, ev("l")))),
            L.enumFlatten("Integral", new L.EvaluateVariable()),
            list(
                rule(pattern("AtomRange", any(), any(), any(), var("r")), call(A.aidrng, ev("r"))),
                rule(pattern("Range", word("from"), var("a"), word("to"), var("b")), call(A.range, call(A.fromqbv, ev("a")), call(A.fromqbv, ev("b")))),
                rule(pattern("Range", word("from"), var("a")), call(A.range, call(A.fromqbv, ev("a")))),
                rule(pattern("Inside", var("a"), any(), var("b")), call(A.inside, ev("a"), ev("b"))),
                rule(pattern("Parent", new Wildcard()), call(A.parent)),
                // Filter(Residues(), m => cmp(Count(m, x), k)): the count pushes m, the filter pops it
                rule(pattern("Filtered", any(), any(), any(), any(), var("c"), var("k"), var("x")), call(A.filter, call(A.resid, fail),
                    call(A.compare, call(A.name, call(A.symbol, call(A.stree, ConstantParameter.IntegralParameter(0), new VariableParameter("c")))), call(A.cntlmb, ev("x")), ev("k")))),
                rule(pattern("Tunnels", any(), any(), any(), var("a"), any(), var("b"), var("p")), call(A.tunnels, ev("a"), ev("b"), ev("p"))),
                rule(pattern("Authored", var("m"), any(), var("s")), call(A.executeif, ev("m"), ev("s"))),
                rule(pattern("Structure", any(), any(), any(), var("l")), call(A.allauth, ev("l")))),
            L.enumFlattenE("TParam", new L.StringTuple(), fail),
            L.enumFlatten("@Word", new L.SymbolValue()),
            Numerals.NumeralsData<QBE>.Actions(new L.ToValue(), new L.FromValue())))).GetRules();

        internal static readonly LanguageInfo<QBE> langInfo = new LanguageInfo<QBE>(grammar, scanner, rwRules);

        /// <summary>
        /// Each run starts from a fresh binder context; each query is compiled.
        /// </summary>
        internal static readonly Analyser<QBE, Query> analyser = new Analyser<QBE, Query>(new Tokenizer(), langInfo.Scanner, new ChartParser(langInfo.Grammar),
            new Interpreter<QBE>(langInfo.RewriteRules, new Context.BinderContext<QBE>(), false, 1), new L.CompileQuery().Invoke);

        private static FSharpList<T> list<T>(params T[] items) => ListModule.OfArray(items);

        private static IElement var(string name) => new Variable(name, SymbolType.Variable, FSharpList<Symbol>.Empty);

        private static IElement any() => new Variable();

        private static IElement word(string symbol) => new Constant(new Symbol(symbol));

        private static Structure pattern(string head, params IElement[] children) => new Structure(word(head), list(children));

        private static ActionCall<QBE> call(InterpreterAction<QBE> action, params IFormalParameter[] args) => new ActionCall<QBE>(action, list(args));

        private static ActionCall<QBE> ev(string x) => new L.EvaluateVariable().Invoke(x);

        private static RewriteRule<QBE> rule(Structure lhs, ActionCall<QBE> rhs) => new RewriteRule<QBE>(lhs, rhs);
    }
}
