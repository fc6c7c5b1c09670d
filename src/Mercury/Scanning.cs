using Mercury.Syntax;
using System;
using System.Collections.Generic;

namespace Mercury.Scanning
{
    /// <summary>
    /// One word or punctuation mark of the input, with the text exactly as it was typed.
    /// </summary>
    [Serializable]
    public class Token
    {
        public Token(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }

    public interface ITokenizer
    {
        IList<Token> Tokenize(string input);
    }

    /// <summary>
    /// Splits the input into words and punctuation. A word is a run of letters, digits and
    /// underscores; every other character that is not white space is a token of its own, so
    /// "forty-two," gives "forty", "-", "two" and ",".
    /// </summary>
    public class Tokenizer : ITokenizer
    {
        public IList<Token> Tokenize(string input)
        {
            var tokens = new List<Token>();
            for (int i = 0; i < input.Length;)
            {
                if (Char.IsWhiteSpace(input[i])) { i++; continue; }
                int start = i++;
                if (IsWordChar(input[start]))
                    while (i < input.Length && IsWordChar(input[i])) i++;
                tokens.Add(new Token(input.Substring(start, i - start)));
            }
            return tokens;
        }

        private static bool IsWordChar(char c) => Char.IsLetterOrDigit(c) || c == '_';
    }

    /// <summary>
    /// Names the grammar symbol that a typed token stands for.
    /// </summary>
    public sealed class BasicScannerMap
    {
        private readonly Func<Token, string> map;

        private BasicScannerMap(Func<Token, string> map)
        {
            this.map = map;
        }

        /// <summary>
        /// Each token stands for the symbol of its own text, with its case kept: a typed "Paris"
        /// stands for the symbol Paris, which a grammar can use to accept only that spelling.
        /// </summary>
        public static readonly BasicScannerMap Identity = new BasicScannerMap(t => t.Value);

        internal string Map(Token token) => map(token);
    }

    /// <summary>
    /// Adds a rule "symbol -> terminal" for every token whose mapped symbol differs from the
    /// lower-cased terminal that the parser matches the token against.
    /// </summary>
    public class BasicScanner : IScanner
    {
        private readonly BasicScannerMap map;

        public BasicScanner(BasicScannerMap map)
        {
            this.map = map;
        }

        public IEnumerable<Rule> Scan(IEnumerable<Token> tokens)
        {
            foreach (var token in tokens)
            {
                var terminal = ChartParser.TerminalOf(token);
                var name = map.Map(token);
                if (name != terminal)
                    yield return new Rule(new Symbol(name), new[] { new Symbol(terminal) });
            }
        }
    }
}
