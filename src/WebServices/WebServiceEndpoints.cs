using Eltador.Endpoints;

namespace Eltador.WebServices
{
    /// <summary>
    /// Holds the selected environment; its endpoints read their address at each call, so they
    /// follow a later change of environment or address.
    /// </summary>
    public class WebServiceEndpoints : IWebServiceEndpoints
    {
        public EndpointEnvironment Environment { get; set; }

        public IWebServiceEndpoint CreateEndpoint(EndpointDependant<string> addresses)
        {
            return new WebServiceEndpoint(this, addresses);
        }

        private class WebServiceEndpoint : IWebServiceEndpoint
        {
            private readonly WebServiceEndpoints _endpoints;
            private readonly EndpointDependant<string> _addresses;

            public WebServiceEndpoint(WebServiceEndpoints endpoints, EndpointDependant<string> addresses)
            {
                _endpoints = endpoints;
                _addresses = addresses;
            }

            public string BaseAddress => _addresses.Get(_endpoints.Environment);
        }
    }
}
