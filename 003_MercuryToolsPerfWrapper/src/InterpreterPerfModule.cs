/*
 * Times interpretation alone. Initialize tokenizes and parses every input once and flattens all
 * resulting trees into one list, so Execute times only interpreting one randomly chosen tree.
 * inputs, parser and interp must be set before Initialize.
 */
using Mercury.Interpreting;
using Mercury.Nucleus.Trees;
using Mercury.Scanning;
using Mercury.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mercury.Tools.PerfWrapper {
    internal class InterpreterPerfModule : IPerfModule {
        private List<Tree<Symbol>> trees;
        private ITokenizer tkzer;
        private Random rgen;

        #region IPerfModule Members

        public IParser parser { get; set; }

        public IInterpreter<string> interp { get; set; }

        public List<string> inputs { get; set; }

        public void Initialize () {
            rgen = new Random ();
            tkzer = new Tokenizer ();
            // Each input adds every tree in its parse result, so the list can hold more or fewer
            // entries than there are inputs.
            trees = new List<Tree<Symbol>> (
                from x in inputs
                let tks = tkzer.Tokenize (x)
                let ts = parser.Parse (tks).Trees
                from y in ts
                select y);
        }

        public void Execute () {
            var tr = trees[rgen.Next (trees.Count)];
            interp.Interpret (tr);
        }

        #endregion
    }
}
