using System.Net.Http;
using System.Net.Http.Headers;

namespace Eltador.Authentication
{
    /// <summary>
    /// Plain providers for an account's bearer token. The token is the caller's; no sign-in happens
    /// here.
    /// </summary>
    public class HttpProviders : IHttpProviders
    {
        public HttpProviders(string accessToken)
        {
            Authorized.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        }

        public HttpClient Unauthorized { get; } = new HttpClient();
        public HttpClient Authorized { get; } = new HttpClient();
    }
}
