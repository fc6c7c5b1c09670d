using Mercury.Syntax;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mercury.Formats.Basic
{
    /// <summary>
    /// Reads a grammar file: one rule a line, "Left -> a b c | d e", symbols separated by white
    /// space; a line that starts with "|" adds alternatives to the rule above; ε is the empty
    /// string; lines that start with "#" and blank lines are skipped. The first rule's left side
    /// is the root.
    /// </summary>
    public class GrammarParser : IDisposable
    {
        private readonly TextReader reader;

        public GrammarParser(string path) : this(new StreamReader(path)) { }

        public GrammarParser(StreamReader reader)
        {
            this.reader = reader;
        }

        public GrammarBuilder GetBuilder()
        {
            var builder = new GrammarBuilder();
            Symbol left = null;
            string line;
            for (int number = 1; (line = reader.ReadLine()) != null; number++)
            {
                var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                IEnumerable<string> right;
                if (words[0] == "|" && left != null) right = words.Skip(1);
                else if (words.Length >= 2 && words[1] == "->" && words[0] != "|")
                {
                    left = new Symbol(words[0]);
                    right = words.Skip(2);
                }
                else throw new FormatException(String.Format("Line {0}: a rule must read 'Left -> symbols'", number));
                var alternative = new List<Symbol>();
                foreach (var word in right.Append("|"))
                {
                    if (word == "->") throw new FormatException(String.Format("Line {0}: one '->' a rule", number));
                    if (word != "|") { alternative.Add(new Symbol(word)); continue; }
                    if (alternative.Count == 0) throw new FormatException(String.Format("Line {0}: an empty alternative; write {1} for the empty string", number, Symbol.EpsilonName));
                    builder.Rules.Add(new Rule(left, alternative));
                    alternative = new List<Symbol>();
                }
            }
            return builder;
        }

        public void Dispose() => reader.Dispose();
    }

    public class GrammarBuilder
    {
        internal List<Rule> Rules { get; } = new List<Rule>();

        public Grammar GetGrammar() => new Grammar(Rules);
    }
}
