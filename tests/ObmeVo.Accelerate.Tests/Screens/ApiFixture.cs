using System;
using System.Diagnostics;

namespace ObmeVo.Accelerate.Tests.Screens
{
    /// <summary>
    /// Starts the built AccelerateApi stand-in (fresh seed data) as the start does, so that several
    /// starts of the app (Phone.RunOn) can share one service.
    /// </summary>
    public sealed class ApiFixture : IDisposable
    {
        private readonly Process _api;

        /// <summary>The services' base address on the started service.</summary>
        public string Url { get; }

        public ApiFixture()
        {
            _api = AndroidHost.Program.StartService(Phone.Built("AccelerateApi"), out var url);
            Url = url;
        }

        public void Dispose()
        {
            if (!_api.HasExited) _api.Kill(true);
            _api.WaitForExit();
            _api.Dispose();
        }
    }
}
