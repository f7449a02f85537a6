/*
 * Holds static base addresses for the current and legacy panorama services per environment, plus
 * extension methods that turn them into IWebServiceEndpoint instances through
 * IWebServiceEndpoints.CreateEndpoint. Those endpoints can be passed to the PanoramaClient and
 * LegacyPanoramaClient constructors.
 */
using Eltador.Endpoints;
using Eltador.WebServices;

namespace Eltador.Panorama
{
    public static class PanoramaWebServiceOptions
    {
        public static ApiClientOptions ApiClientOptions { get; } = new ApiClientOptions();
        
        public static EndpointDependant<string> Endpoint { get; } = new EndpointDependant<string>
        {
            Production = "https://api2.panorama-service.example/v3/",
            Sandbox = "https://api2-sbx.panorama-service.example/v3/",
            Local = "https://localhost:44317/"
        };
        
        /// <summary>
        /// The legacy entry uses one address for Production, Sandbox and Local alike, so the
        /// environment choice does not change legacy calls.
        /// </summary>
        public static EndpointDependant<string> LegacyEndpoint { get; } = new EndpointDependant<string>
        {
            Production = "http://api.panorama-service.example/v3/",
            Sandbox = "http://api.panorama-service.example/v3/",
            Local = "http://api.panorama-service.example/v3/",
        };

        public static IWebServiceEndpoint UsePanoramaEndpoint(this IWebServiceEndpoints endpoints)
        {
            return endpoints.CreateEndpoint(Endpoint);
        }

        public static IWebServiceEndpoint UseLegacyPanoramaEndpoint(this IWebServiceEndpoints endpoints)
        {
            return endpoints.CreateEndpoint(LegacyEndpoint);
        }
    }
}
