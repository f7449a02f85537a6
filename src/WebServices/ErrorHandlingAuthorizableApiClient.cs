using Eltador.Authentication;

namespace Eltador.WebServices
{
    /// <summary>
    /// Base of the service clients: Unauthorized sends no credentials, Authorized the account's.
    /// Both are ApiClients, whose typed calls throw on a non-success status.
    /// </summary>
    public abstract class ErrorHandlingAuthorizableApiClient
    {
        protected ErrorHandlingAuthorizableApiClient(IHttpProviders httpProviders, IWebServiceEndpoint endpoint, string path)
        {
            Unauthorized = new ApiClient(httpProviders.Unauthorized, endpoint, path);
            Authorized = new ApiClient(httpProviders.Authorized, endpoint, path);
        }

        protected ApiClient Unauthorized { get; }
        protected ApiClient Authorized { get; }
    }
}
