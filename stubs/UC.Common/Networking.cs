// Stand-in for the host's framework UC.Common: the HTTP client factory, its logging handler and
// the JSON request helpers, with Newtonsoft doing the JSON.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UC.Common.Networking
{
    public class HttpClientFactory
    {
        public static HttpClientFactory Default { get; } = new HttpClientFactory();

        public HttpClient CreateHttpClient(Func<HttpMessageHandler, HttpMessageHandler> wrap = null)
        {
            HttpMessageHandler handler = new HttpClientHandler();
            return new HttpClient(wrap == null ? handler : wrap(handler));
        }
    }

    /// <summary>Hands each request and each answer, as text, to the two callbacks.</summary>
    public class HttpClientLoggingHandler2 : DelegatingHandler
    {
        private readonly Action<string> _sent;
        private readonly Action<string> _received;

        public HttpClientLoggingHandler2(HttpMessageHandler inner, Action<string> sent, Action<string> received)
            : base(inner)
        {
            _sent = sent;
            _received = received;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            _sent?.Invoke($"{request.Method} {request.RequestUri} {body}");
            var response = await base.SendAsync(request, cancellationToken);
            _received?.Invoke($"{(int)response.StatusCode} {await response.Content.ReadAsStringAsync(cancellationToken)}");
            return response;
        }
    }

    public static class HttpClientExtensions
    {
        public static Task<T> GetForResultAs<T>(this HttpClient client, string url, IDictionary<string, string> headers)
            => SendForResultAs<T>(client, new HttpRequestMessage(HttpMethod.Get, url), headers);

        public static Task<T> PostJsonForResultAs<T>(this HttpClient client, string url, object body, IDictionary<string, string> headers)
            => SendForResultAs<T>(client, new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            }, headers);

        /// <summary>Throws HttpRequestException with the status code for an answer that is not a success.</summary>
        private static async Task<T> SendForResultAs<T>(HttpClient client, HttpRequestMessage request, IDictionary<string, string> headers)
        {
            using (request)
            {
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using (var response = await client.SendAsync(request))
                {
                    var text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {text}", null, response.StatusCode);
                    }
                    return JsonConvert.DeserializeObject<T>(text);
                }
            }
        }
    }
}
