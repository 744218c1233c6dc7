// Stand-in for the phone: it starts the back-end stand-in (unless ACCELERATE_API_URL is set), sets the
// app's data folder, launches the app's MainLauncher activity through the Android stand-in, then reads
// commands, one a line, from standard input (or --script FILE) and prints the screen after each one
// once the app is idle.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var script = Array.IndexOf(args, "--script") is var i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ACCELERATE_DATA_DIR")))
            {
                Environment.SetEnvironmentVariable("ACCELERATE_DATA_DIR",
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ObmeVo.Accelerate"));
            }
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("ACCELERATE_DATA_DIR"));
            Process service = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ACCELERATE_API_URL")))
            {
                service = StartService(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "AccelerateApi", "bin",
                    new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "AccelerateApi.dll")), out var url);
                Environment.SetEnvironmentVariable("ACCELERATE_API_URL", url);
            }
            try
            {
                return Run(script == null ? Console.In : new StreamReader(script));
            }
            finally
            {
                if (service != null && !service.HasExited)
                    service.Kill(true);
            }
        }

        private static int Run(TextReader input)
        {
            var device = new Android.Host.Device();
            device.Launch(typeof(ObmeVo.Accelerate.Droid.App).Assembly);
            device.WaitIdle();
            Console.WriteLine(device.Screen());
            string line;
            while (device.IsRunning && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                if (line == "quit")
                    break;
                var error = device.Execute(line);
                device.WaitIdle();
                if (error != null)
                    Console.WriteLine("! " + error);
                Console.WriteLine(device.Screen());
            }
            device.Stop();
            return 0;
        }

        /// <summary>
        /// Starts the built stubs/AccelerateApi (dll) on a free loopback port; url is the services' base address there.
        /// </summary>
        public static Process StartService(string dll, out string url)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            });
            var listening = new TaskCompletionSource();
            process.OutputDataReceived += (s, e) => { if (e.Data?.Contains("Now listening on") == true) listening.TrySetResult(); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!listening.Task.Wait(TimeSpan.FromSeconds(60)))
                throw new InvalidOperationException("The back-end stand-in did not start: " + dll);
            url = $"http://127.0.0.1:{port}/accelerate/api/api";
            return process;
        }
    }
}
