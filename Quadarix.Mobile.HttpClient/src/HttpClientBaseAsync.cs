/*
 * Builds one HttpClient that derived classes share, with redirects off, a 30-second timeout and a
 * base address parsed from host, whose text form is also kept.
 */
using System;
using System.Net.Http.Headers;
using System.Net.Http;

namespace Quadarix.Mobile.HttpClient
{
    public abstract class HttpClientBaseAsync
    {
        protected readonly System.Net.Http.HttpClient _httpClient;
        protected HttpClientBaseAsync(string host)
        {
           
            // With redirects off, 3xx responses come back to the caller as they are.
            System.Net.Http.HttpClientHandler handler = new HttpClientHandler()
            {
                AllowAutoRedirect = false
            };
            _httpClient = new System.Net.Http.HttpClient(handler);
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
            // A null, relative or malformed host makes the Uri constructor throw, so no instance
            // is created.
            _httpClient.BaseAddress = new Uri(host);
            _baseAddress = _httpClient.BaseAddress.ToString();
        }
        protected string _baseAddress { get; set; }
    }
}
