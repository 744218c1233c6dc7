using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Tests.Jobs
{
    /// <summary>
    /// Starts the built AccelerateApi stand-in (fresh seed data) on a free loopback port, so that
    /// several starts of the app (Phone.RunOn) can share one service.
    /// </summary>
    public sealed class ApiFixture : IDisposable
    {
        private readonly Process _api;

        /// <summary>The services' base address on the started service.</summary>
        public string Url { get; }

        public ApiFixture()
        {
            var dll = Phone.Built("AccelerateApi");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();

            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add(url);
            var listening = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _api = new Process { StartInfo = start, EnableRaisingEvents = true };
            _api.OutputDataReceived += (s, e) => { if (e.Data?.Contains("Now listening on") == true) listening.TrySetResult(true); };
            _api.ErrorDataReceived += (s, e) => { };
            _api.Exited += (s, e) => listening.TrySetResult(false);
            _api.Start();
            _api.BeginOutputReadLine();
            _api.BeginErrorReadLine();
            if (!listening.Task.Wait(TimeSpan.FromSeconds(60)) || !listening.Task.Result)
            {
                Dispose();
                throw new InvalidOperationException($"{dll} did not start listening on {url}");
            }
            Url = url + "/accelerate/api/api";
        }

        public void Dispose()
        {
            if (!_api.HasExited) _api.Kill(true);
            _api.WaitForExit();
            _api.Dispose();
        }
    }
}
