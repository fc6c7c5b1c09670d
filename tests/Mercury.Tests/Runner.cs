using System;
using System.Diagnostics;
using System.IO;

namespace Mercury.Tests
{
    /// <summary>
    /// Runs a built program of this solution as a user would, with the given standard input.
    /// </summary>
    internal static class Runner
    {
        public static (int Code, string Out, string Error) Run(string program, string input, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
            foreach (var a in args) info.ArgumentList.Add(a);
            using (var p = Process.Start(info))
            {
                var error = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(input);
                p.StandardInput.Close();
                var output = p.StandardOutput.ReadToEndAsync();
                if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(program + " did not end"); }
                return (p.ExitCode, output.Result.Replace("\r", ""), error.Result.Replace("\r", ""));
            }
        }

        /// <summary>A reader over the text, as the file readers take it.</summary>
        public static StreamReader Reader(string text) => new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)));

        /// <summary>Writes a file into a new temporary folder and gives its path.</summary>
        public static string File(string name, string text)
        {
            var dir = Path.Combine(Path.GetTempPath(), "mercury-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }
    }
}
