using System;
using System.Diagnostics;
using System.IO;

namespace ObmeVo.Accelerate.Tests.Jobs
{
    /// <summary>
    /// Runs the start (stubs/AndroidHost) as a process of its own, on a fresh data folder, with a
    /// script of commands, and gives back what it printed.
    /// </summary>
    internal static class Phone
    {
        public static string Run(string account, params string[] commands)
        {
            var dataDir = Directory.CreateTempSubdirectory("accelerate-").FullName;
            var script = Path.Combine(dataDir, "script.txt");
            File.WriteAllLines(script, commands);
            var config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            var host = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "AndroidHost", "bin", config, "net10.0", "AndroidHost.dll"));
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --script \"{script}\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
            };
            start.Environment["ACCELERATE_DATA_DIR"] = dataDir;
            start.Environment.Remove("ACCELERATE_API_URL");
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
