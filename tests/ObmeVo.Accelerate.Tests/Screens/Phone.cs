using System;
using System.Diagnostics;
using System.IO;

namespace ObmeVo.Accelerate.Tests.Screens
{
    /// <summary>
    /// Runs the start (stubs/AndroidHost) as a process of its own, on a fresh data folder, with a
    /// script of commands, and gives back what it printed.
    /// </summary>
    internal static class Phone
    {
        /// <summary>What the start printed, cut at its commands: [0] after launch, [n] after the n-th command.</summary>
        public static string[] Steps(string printed) => printed.Split("\n> ");

        /// <summary>The built dll of the project stubs/{project}, in the tests' own configuration.</summary>
        public static string Built(string project) => Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..",
            "stubs", project, "bin", new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", project + ".dll"));

        public static string Run(string account, params string[] commands) => RunOn(null, account, commands);

        /// <summary>As Run, on the service at apiUrl (one the test started) when given, so runs can share it.</summary>
        public static string RunOn(string apiUrl, string account, params string[] commands) => RunIn(null, apiUrl, account, commands);

        /// <summary>As RunOn, in the data folder dataDir when given, so a later start finds what this one left.</summary>
        public static string RunIn(string dataDir, string apiUrl, string account, params string[] commands)
        {
            dataDir ??= Directory.CreateTempSubdirectory("accelerate-").FullName;
            var script = Path.Combine(dataDir, "script.txt");
            File.WriteAllLines(script, commands);
            var start = new ProcessStartInfo("dotnet", $"\"{Built("AndroidHost")}\" --script \"{script}\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
            };
            start.Environment["ACCELERATE_DATA_DIR"] = dataDir;
            if (apiUrl == null)
                start.Environment.Remove("ACCELERATE_API_URL");
            else
                start.Environment["ACCELERATE_API_URL"] = apiUrl;
            if (account == null)
                start.Environment.Remove("ACCELERATE_USER");
            else
                start.Environment["ACCELERATE_USER"] = account + "@obmevo.example";
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            if (!process.WaitForExit(120_000))
            {
                process.Kill(true);
                throw new TimeoutException("The start did not end:\n" + output.Result);
            }
            return output.Result + error.Result;
        }
    }
}
