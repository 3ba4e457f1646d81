/*
 * Builds each Refit client on a new HttpClient whose base address is the given path and whose
 * handler receives the session-id supplier.
 */
using System;

using CALVEZA.Mobile.Model.WebServices;
using Refit;

namespace CALVEZA.Mobile.Model.Core
{
    public class RefitWebService : IWebService
    {
        public T GenerateApi<T>(string path, Func<string> getSessionId)
        {
            var httpClient = new System.Net.Http.HttpClient(new DefaultHeaderHttpClientHandler(getSessionId)) { BaseAddress = new Uri(path) };

            return RestService.For<T>(httpClient);
        }
    }
}
