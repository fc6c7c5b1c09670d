using Mercury.Interpreting;
using Mercury.Scanning;
using Mercury.Syntax;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Mercury
{
    public enum AnalyserStatus
    {
        Accept,
        Reject
    }

    public enum AnalyserFailReason
    {
        None,
        /// <summary>Scanning or parsing threw, e.g. a scanned rule redefines a nonterminal; Exception tells why.</summary>
        GrammarConflict,
        /// <summary>The input is not a sentence of the grammar.</summary>
        ParserReject,
        /// <summary>No tree was interpreted and at least one threw; Exception is the first thrown.</summary>
        InterpreterFail
    }

    public class AnalyserResult<T, TResult>
    {
        internal AnalyserResult() { }

        public AnalyserStatus Status { get; internal set; }

        public AnalyserFailReason FailReason { get; internal set; }

        public Exception Exception { get; internal set; }

        public TimeSpan ParserTime { get; internal set; }

        public TimeSpan InterpreterTime { get; internal set; }

        public TimeSpan TotalTime { get; internal set; }

        public ParserResult ParserResult { get; internal set; }

        /// <summary>One converted result per tree, null where the tree gave none; null without an interpreter.</summary>
        public IReadOnlyList<TResult> Interpretations { get; internal set; }

        /// <summary>One run per tree; null without an interpreter.</summary>
        public IReadOnlyList<InterpreterResult<T>> InterpreterResults { get; internal set; }
    }

    /// <summary>
    /// The parts that make up a language: its grammar, the scanner for its open word classes and
    /// its rewrite rules.
    /// </summary>
    public class LanguageInfo<T>
    {
        public LanguageInfo(Grammar grammar, IScanner scanner, RewriteRuleCollection<T> rewriteRules)
        {
            Grammar = grammar;
            Scanner = scanner;
            RewriteRules = rewriteRules;
        }

        public Grammar Grammar { get; }

        public IScanner Scanner { get; }

        public RewriteRuleCollection<T> RewriteRules { get; }
    }

    /// <summary>
    /// Tokenizes, scans, parses and, when it has an interpreter, interprets every tree of an
    /// input, converting each value into a result.
    /// </summary>
    public class Analyser<T, TResult>
    {
        private readonly ITokenizer tokenizer;
        private readonly IScanner scanner;
        private readonly Func<T, TResult> convert;

        /// <param name="scanner">May be null: the grammar alone then covers the input.</param>
        /// <param name="interpreter">May be null: the analyser then only parses.</param>
        /// <param name="convert">Turns a value into a result; null for a plain cast.</param>
        public Analyser(ITokenizer tokenizer, IScanner scanner, IParser parser, Interpreter<T> interpreter, Func<T, TResult> convert = null)
        {
            this.tokenizer = tokenizer;
            this.scanner = scanner;
            Parser = parser;
            Interpreter = interpreter;
            this.convert = convert ?? (x => (TResult)(object)x);
        }

        public IParser Parser { get; }

        public Interpreter<T> Interpreter { get; }

        /// <summary>
        /// Analyses the input; failures are reported in the result rather than thrown.
        /// </summary>
        public AnalyserResult<T, TResult> Analyze(string input)
        {
            var result = new AnalyserResult<T, TResult> { Status = AnalyserStatus.Reject, ParserResult = ParserResult.Empty };
            var total = Stopwatch.StartNew();
            try
            {
                var tokens = tokenizer.Tokenize(input);
                var scanned = scanner?.Scan(tokens).ToList();
                var watch = Stopwatch.StartNew();
                result.ParserResult = Parser.Parse(tokens, scanned);
                result.ParserTime = watch.Elapsed;
            }
            catch (Exception ex)
            {
                result.FailReason = AnalyserFailReason.GrammarConflict;
                result.Exception = ex;
            }
            if (result.Exception == null && !result.ParserResult.Accepted)
                result.FailReason = AnalyserFailReason.ParserReject;
            else if (result.Exception == null && Interpreter != null)
                Interpret(result);
            if (result.FailReason == AnalyserFailReason.None) result.Status = AnalyserStatus.Accept;
            result.TotalTime = total.Elapsed;
            return result;
        }

        private void Interpret(AnalyserResult<T, TResult> result)
        {
            var watch = Stopwatch.StartNew();
            var runs = Interpreter.Interpret(result.ParserResult.Trees).ToArray();
            var values = new TResult[runs.Length];
            for (int i = 0; i < runs.Length; i++)
                if (runs[i].Success)
                    try { values[i] = convert(runs[i].Result); }
                    catch (Exception ex) { runs[i] = new InterpreterResult<T>(default, ex, runs[i].Context); }
            result.InterpreterTime = watch.Elapsed;
            result.InterpreterResults = runs;
            result.Interpretations = values;
            var error = runs.Any(r => r.Success) ? null : runs.Select(r => r.Exception).FirstOrDefault(e => e != null);
            if (error != null)
            {
                result.FailReason = AnalyserFailReason.InterpreterFail;
                result.Exception = error;
            }
        }
    }
}
