using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace ObmeVo.Accelerate.Tests.Service
{
    /// <summary>
    /// Starts the built AccelerateApi stand-in (fresh seed data) on a free loopback port and points
    /// the services at it through ACCELERATE_API_URL; the tests sign in by setting ACCELERATE_USER.
    /// </summary>
    public sealed class ApiFixture : IDisposable
    {
        private readonly Process _api;

        public ApiFixture()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "ObmeVo.Accelerate.sln"))) root = root.Parent;
            // The tests run from tests/ObmeVo.Accelerate.Tests/bin/<configuration>/net10.0.
            var configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
            var dll = Path.Combine(root.FullName, "stubs", "AccelerateApi", "bin", configuration, "net10.0", "AccelerateApi.dll");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();

            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add(url);
            var listening = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var output = new StringBuilder();
            _api = new Process { StartInfo = start, EnableRaisingEvents = true };
            _api.OutputDataReceived += (s, e) => { if (e.Data?.Contains("Now listening on") == true) listening.TrySetResult(true); };
            _api.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            _api.Exited += (s, e) => listening.TrySetResult(false);
            _api.Start();
            _api.BeginOutputReadLine();
            _api.BeginErrorReadLine();
            if (!listening.Task.Wait(TimeSpan.FromSeconds(60)) || !listening.Task.Result)
            {
                Dispose();
                throw new InvalidOperationException($"{dll} did not start listening on {url}: {output}");
            }
            Environment.SetEnvironmentVariable("ACCELERATE_API_URL", url + "/accelerate/api/api");
        }

        public void Dispose()
        {
            if (!_api.HasExited) _api.Kill(true);
            _api.WaitForExit();
            _api.Dispose();
        }
    }

    /// <summary>The environment is process-wide, so the service tests run one at a time.</summary>
    [CollectionDefinition(Name)]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
        public const string Name = "AccelerateApi";
    }
}
