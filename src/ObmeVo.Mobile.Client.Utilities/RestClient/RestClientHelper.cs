/*
 * Sends JSON GET and POST requests over one HttpClient shared by all instances, optionally
 * attaching a Bearer header from AuthenticationHelper. The header is requested with the instance's
 * ClientId, Resource, RedirectUrl and platformParameters, so these should be set before any call
 * that passes the token. Each method builds a request message, awaits a header when asked, sends
 * it, and throws on a non-success status. The typed variants then read the body and deserialize it
 * into T.
 */
using ObmeVo.Mobile.Client.Utilities.Authentication;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ObmeVo.Mobile.Client.Utilities.RestClient
{
    public class RestClientHelper
    {
        #region Var declaration

        private const string JSON_CONTENT_TYPE = "application/json";

        /// <summary>
        /// Static, so every instance reuses one client and its default headers; anything specific
        /// to a call goes on the request message instead.
        /// </summary>
        private static HttpClient _httpClient;

        public string ClientId { get; set; }
        public string Resource { get; set; }
        public string RedirectUrl { get; set; }
        public IPlatformParameters platformParameters { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once for the type, so the JSON Accept header is added to the shared client a single
        /// time and applies to every request it sends.
        /// </summary>
        static RestClientHelper()
        {
            if (_httpClient == null)
            {
                _httpClient = new HttpClient();
                // Setup headers needed for API requests
                _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(JSON_CONTENT_TYPE));
            }

        }

        public async Task<T> Get<T>(string url, bool passAuthToken = true)
        {
            // Stays default(T), for example null for a reference type or 0 for int, when the
            // response body is empty.
            T result = default(T);

            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                if (passAuthToken)
                {
                    // A header is fetched on every call; passing false sends the request with no
                    // Authorization header at all.
                    request.Headers.Authorization = await AuthenticationHelper.AcquireAuthenticationHeaderAsync(ClientId, Resource, RedirectUrl, platformParameters);
                }
                HttpResponseMessage response = await _httpClient.SendAsync(request);
                // Throws HttpRequestException for a non-2xx status, so an error response is never
                // turned into a default result.
                response.EnsureSuccessStatusCode();
                string resultStr = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(resultStr))
                {
                    result = JsonConvert.DeserializeObject<T>(resultStr);
                }
            }

            return result;
        }

        public async Task<T> Post<T>(string url, object data, bool passAuthToken = true)
        {
            T result = default(T);

            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                if (passAuthToken)
                {
                    request.Headers.Authorization = await AuthenticationHelper.AcquireAuthenticationHeaderAsync(ClientId, Resource, RedirectUrl, platformParameters);
                }
                // Json.NET serializes data, so a null argument becomes the JSON text null; a null
                // encoding makes StringContent use UTF-8.
                request.Content = new StringContent(JsonConvert.SerializeObject(data), null, JSON_CONTENT_TYPE);
                HttpResponseMessage response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                string resultStr = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(resultStr))
                {
                    result = JsonConvert.DeserializeObject<T>(resultStr);
                }
            }

            return result;
        }

        /// <summary>
        /// Works like Post&lt;T&gt; but never reads the response body, so the status check is the
        /// only outcome reported to the caller.
        /// </summary>
        public async Task Post(string url, object data, bool passAuthToken = true)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                if (passAuthToken)
                {
                    request.Headers.Authorization = await AuthenticationHelper.AcquireAuthenticationHeaderAsync(ClientId, Resource, RedirectUrl, platformParameters);
                }
                request.Content = new StringContent(JsonConvert.SerializeObject(data), null, JSON_CONTENT_TYPE);
                HttpResponseMessage response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
            }
        }

        #endregion
    }
}
