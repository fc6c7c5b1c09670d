/*
 * Times parsing alone. Initialize tokenizes every input once, so each Execute call times only the
 * parse of one pre-tokenized input picked at random. inputs and parser must be set before
 * Initialize.
 */
using Mercury.Scanning;
using Mercury.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mercury.Tools.PerfWrapper {
    internal class ChartParserPerfModule : IPerfModule {
        private Random rgen;
        private ITokenizer tkzer;
        private List<IList<Token>> processed;

        #region IPerfModule Members

        public IParser parser { get; set; }

        public List<string> inputs { get; set; }

        public ChartParserPerfModule () {
            rgen = new Random ();
            tkzer = new Tokenizer ();
        }

        public void Initialize () {
            processed = new List<IList<Token>> (
                from x in inputs
                select tkzer.Tokenize (x));
        }

        public void Execute () {
            // Next(Count) gives an index in [0, Count). With no inputs it returns 0, and indexing
            // the empty list throws.
            var tks = processed[rgen.Next (processed.Count)];
            parser.Parse (tks);
        }

        #endregion
    }
}
