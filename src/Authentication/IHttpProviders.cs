using System.Net.Http;

namespace Eltador.Authentication
{
    /// <summary>
    /// The HTTP clients of the service clients: one without credentials, one for account calls.
    /// </summary>
    public interface IHttpProviders
    {
        HttpClient Unauthorized { get; }
        HttpClient Authorized { get; }
    }
}
