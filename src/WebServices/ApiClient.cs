/*
 * Wraps one HttpClient for one path prefix. Every relative call joins the prefix and the call's
 * path, resolves the result against the endpoint's base address as read at that moment, and sends
 * bodies as JSON written by Newtonsoft.Json. The typed GetAsync and PostAsync pass their response
 * to ReadAsync, which disposes it and turns the body into T. The untyped overloads hand the open
 * response to the caller, who owns and must dispose it. The Uri overloads bypass the base address
 * and go to an absolute URI, such as an upload link the service returned.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Eltador.WebServices
{
    /// <summary>
    /// JSON over HTTP; each path is taken relative to the endpoint's base address at the time of
    /// the call. Typed calls throw an ApiException on a non-success status, DeleteAsync reports
    /// through its flag, and the calls that return the response leave the check to their callers.
    /// </summary>
    public class ApiClient
    {
        private readonly HttpClient _httpClient;
        private readonly IWebServiceEndpoint _endpoint;
        /// <summary>
        /// Prefix put in front of every relative path; the tests pass "" so paths resolve straight
        /// against the base.
        /// </summary>
        private readonly string _path;

        public ApiClient(HttpClient httpClient, IWebServiceEndpoint endpoint, string path)
        {
            _httpClient = httpClient;
            _endpoint = endpoint;
            _path = path;
        }

        public async Task<T> GetAsync<T>(string path, CancellationToken cancellationToken = default)
        {
            var response = await _httpClient.GetAsync(CreateUri(path), cancellationToken).ConfigureAwait(false);
            return await ReadAsync<T>(response).ConfigureAwait(false);
        }

        public async Task<T> PostAsync<T>(object body, string path, CancellationToken cancellationToken = default)
        {
            // Shares the untyped PostAsync so both overloads build the URI and body the same way.
            var response = await PostAsync(body, path, cancellationToken).ConfigureAwait(false);
            return await ReadAsync<T>(response).ConfigureAwait(false);
        }

        public Task<HttpResponseMessage> PostAsync(object body, string path, CancellationToken cancellationToken)
        {
            return _httpClient.PostAsync(CreateUri(path), CreateContent(body), cancellationToken);
        }

        public Task<HttpResponseMessage> PutAsync(object body, string path, CancellationToken cancellationToken)
        {
            // Content is built before the URI here, so a body that fails to serialize throws
            // before any URI work.
            return PutAsync(CreateContent(body), CreateUri(path), cancellationToken);
        }

        public async Task<bool> DeleteAsync(string path)
        {
            // Only the status is needed, so the response is disposed at once; a transport failure
            // still throws instead of returning false.
            using var response = await _httpClient.DeleteAsync(CreateUri(path)).ConfigureAwait(false);
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Takes an absolute URI and has no cancellation token and no status check.
        /// </summary>
        public Task<HttpResponseMessage> GetAsync(Uri uri)
        {
            return _httpClient.GetAsync(uri);
        }

        public Task<HttpResponseMessage> PutAsync(HttpContent content, Uri uri, CancellationToken cancellationToken)
        {
            return _httpClient.PutAsync(uri, content, cancellationToken);
        }

        private Uri CreateUri(string path)
        {
            return new Uri(new Uri(_endpoint.BaseAddress), _path + path);
        }

        private static HttpContent CreateContent(object body)
        {
            return new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            using (response)
            {
                // The body is read before the status check so the ApiException can carry the error
                // text.
                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new ApiException(response.StatusCode, content);
                }

                return JsonConvert.DeserializeObject<T>(content);
            }
        }
    }
}
