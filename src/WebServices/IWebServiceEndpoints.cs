using Eltador.Endpoints;

namespace Eltador.WebServices
{
    /// <summary>
    /// Creates endpoints whose base address follows the selected environment.
    /// </summary>
    public interface IWebServiceEndpoints
    {
        IWebServiceEndpoint CreateEndpoint(EndpointDependant<string> addresses);
    }
}
