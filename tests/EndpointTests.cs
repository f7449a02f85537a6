/*
 * Checks that an endpoint taken from WebServiceEndpoints reports the currently selected
 * environment whenever its BaseAddress is read, while the legacy endpoint keeps one address across
 * Sandbox, Local and Production.
 */
using Eltador.Endpoints;
using Eltador.WebServices;
using Xunit;

// The stand-in's fixture points the Local addresses at itself; tests run one at a time so that
// no other test reads them meanwhile.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Eltador.Panorama.Tests
{
    public class EndpointTests
    {
        [Fact]
        public void EndpointFollowsTheSelectedEnvironmentAndTheLegacyAddressIsOneForAll()
        {
            var endpoints = new WebServiceEndpoints { Environment = EndpointEnvironment.Sandbox };
            // Both endpoints are fetched once, before the environment changes, so the later
            // asserts show that BaseAddress follows Environment after creation instead of staying
            // fixed.
            var endpoint = endpoints.UsePanoramaEndpoint();
            var legacy = endpoints.UseLegacyPanoramaEndpoint();

            Assert.Equal("https://api2-sbx.panorama-service.example/v3/", endpoint.BaseAddress);
            Assert.Equal("http://api.panorama-service.example/v3/", legacy.BaseAddress);

            endpoints.Environment = EndpointEnvironment.Local;
            Assert.Equal("https://localhost:44317/", endpoint.BaseAddress);
            Assert.Equal("http://api.panorama-service.example/v3/", legacy.BaseAddress);

            endpoints.Environment = EndpointEnvironment.Production;
            Assert.Equal("https://api2.panorama-service.example/v3/", endpoint.BaseAddress);
            Assert.Equal("http://api.panorama-service.example/v3/", legacy.BaseAddress);
        }
    }
}
