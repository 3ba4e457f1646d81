using System;

using CALVEZA.Mobile.Model.WebServices;
using Refit;

namespace CALVEZA.Mobile.Model.Core
{
    public class RefitWebService : IWebService
    {
        public T GenerateApi<T>(string path, Func<string> getSessionId)
        {
            var defaultHeaderHttpClientHandler = new DefaultHeaderHttpClientHandler(getSessionId);
            var httpClient = new System.Net.Http.HttpClient(defaultHeaderHttpClientHandler) { BaseAddress = new Uri(path) };

            return RestService.For<T>(httpClient);
        }
    }
}
