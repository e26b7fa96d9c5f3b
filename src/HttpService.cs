using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace AlvoNix
{
    public interface IHttpService
    {
        /// <summary>
        /// Sent as headers with every request.
        /// </summary>
        Dictionary<string, string> DefaultHeader { get; }

        Task<HttpResponseMessage> SendAsync<T>(string url, T content, HttpMethod method);

        Task<HttpResponseMessage> GetAsync<T>(string url);
    }

    /// <summary>
    /// Sends requests to the back end. Urls are relative to the address in the ALVONIX_BASE_URL
    /// environment variable, or to Config.BaseUrl when it is unset. A failed request, an exception
    /// or a status other than success, gives null and sets Configuration.IsErrorResponse; a
    /// successful one clears it.
    /// </summary>
    public class HttpService : IHttpService
    {
        static readonly HttpClient client = new HttpClient();

        public Dictionary<string, string> DefaultHeader { get; } = new Dictionary<string, string>();

        public static string BaseAddress
        {
            get
            {
                var baseUrl = Environment.GetEnvironmentVariable("ALVONIX_BASE_URL");
                return string.IsNullOrEmpty(baseUrl) ? Config.BaseUrl : baseUrl;
            }
        }

        /// <summary>
        /// A content that is not null goes as a JSON body.
        /// </summary>
        public Task<HttpResponseMessage> SendAsync<T>(string url, T content, HttpMethod method)
        {
            var request = new HttpRequestMessage(method, new Uri(new Uri(BaseAddress), url));
            if (content != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
            }
            return SendRequestAsync(request);
        }

        public Task<HttpResponseMessage> GetAsync<T>(string url)
        {
            return SendRequestAsync(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(BaseAddress), url)));
        }

        async Task<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
        {
            try
            {
                foreach (var header in DefaultHeader)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                var response = await client.SendAsync(request);
                Configuration.IsErrorResponse = !response.IsSuccessStatusCode;
                return response.IsSuccessStatusCode ? response : null;
            }
            catch (Exception)
            {
                Configuration.IsErrorResponse = true;
                return null;
            }
        }
    }
}
