using System.Net;
using System.Net.Http;

namespace Eltador.WebServices
{
    /// <summary>
    /// A non-success reply to a typed call: its status, and its body, which may hold one of the
    /// error contexts of Eltador.Panorama.Dto.Errors as JSON.
    /// </summary>
    public class ApiException : HttpRequestException
    {
        public ApiException(HttpStatusCode statusCode, string content)
            : base($"The service answered {(int) statusCode} ({statusCode}): {content}", null, statusCode)
        {
            Content = content;
        }

        public string Content { get; }
    }
}
