using Mercury.Syntax;
using System.Collections.Generic;

namespace Mercury.Tools.PerfWrapper {
    /// <summary>
    /// A timed piece of work: Initialize prepares it outside the timing, and each Execute call
    /// is one timed iteration over the inputs.
    /// </summary>
    internal interface IPerfModule {
        IParser parser { get; set; }
        List<string> inputs { get; set; }
        void Initialize ();
        void Execute ();
    }

    /// <summary>
    /// Which module the default run times.
    /// </summary>
    internal enum PerfMode {
        ChartParser,
        Interpreter
    }
}
