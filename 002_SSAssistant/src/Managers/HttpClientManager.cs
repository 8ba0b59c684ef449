/*
 * Shares one HttpClient across the program. It is built once on first use with an 8-second timeout
 * and sends an Origin header on every request.
 */
using System;
using System.Net.Http;

namespace SSAssistant.Managers
{
    public static class HttpClientManager
    {
        public static readonly HttpClient Client;

        static HttpClientManager()
        {
            Client = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(8),
            };
            Client.DefaultRequestHeaders.Add("Origin", "http://localhost");
        }
    }
}
