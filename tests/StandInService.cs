using System;
using System.Linq;
using Eltador.Panorama.Stubs;
using Microsoft.AspNetCore.Builder;

namespace Eltador.Panorama.Tests
{
    /// <summary>
    /// Starts the stand-in service on a free loopback port and points the Local addresses at it,
    /// as the example does; the addresses are put back afterwards.
    /// </summary>
    public sealed class StandInService : IDisposable
    {
        private readonly string _local = PanoramaWebServiceOptions.Endpoint.Local;
        private readonly string _legacyLocal = PanoramaWebServiceOptions.LegacyEndpoint.Local;
        private readonly WebApplication _app;

        public StandInService()
        {
            _app = PanoramaService.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default", "Warning" });
            _app.StartAsync().GetAwaiter().GetResult();
            var address = _app.Urls.Single() + "/";
            PanoramaWebServiceOptions.Endpoint.Local = address;
            PanoramaWebServiceOptions.LegacyEndpoint.Local = address;
        }

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            PanoramaWebServiceOptions.Endpoint.Local = _local;
            PanoramaWebServiceOptions.LegacyEndpoint.Local = _legacyLocal;
        }
    }
}
