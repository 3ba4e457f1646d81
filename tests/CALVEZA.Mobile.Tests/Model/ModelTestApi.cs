/*
 * Serves both as the HttpMessageHandler under a Refit client and as the IWebService that models
 * ask for their APIs, so every model call in a test ends in SendAsync here. SendAsync records
 * "METHOD path?query body" in Requests, then passes the request and body to Answer: a null reply
 * becomes a 500, anything else a 200 with JSON content. The nested Log puts every reported
 * exception into the owning instance's Logged list so tests can count failures; its other methods
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using Refit;

namespace CALVEZA.Mobile.Tests.Model
{
    /// <summary>The API answered in-process: each request is recorded and answered by the test's function.</summary>
    public class ModelTestApi : HttpMessageHandler, IWebService
    {
        public ModelTestApi(Func<HttpRequestMessage, string, string> answer)
        {
            Answer = answer;
            // The variable is process-wide, so the most recently constructed instance decides
            // which fresh temp folder name it holds.
            Environment.SetEnvironmentVariable("CALVEZA_DEVICE_DIR", Path.Combine(Path.GetTempPath(), "calveza-test-" + Guid.NewGuid()));
        }

        public Func<HttpRequestMessage, string, string> Answer { get; set; }

        public List<string> Requests { get; } = new List<string>();

        public List<Exception> Logged { get; } = new List<Exception>();

        public T GenerateApi<T>(string path, Func<string> getSessionId)
        {
            // getSessionId is ignored, so no session reaches these requests; the HttpClient routes
            // every call through this handler's SendAsync.
            return RestService.For<T>(new HttpClient(this) { BaseAddress = new Uri(path) });
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The content is read before Answer runs so the function can see the body as a string.
            // With no content the body is null and nothing is appended after the path in the
            // record.
            var body = request.Content == null ? null : await request.Content.ReadAsStringAsync();
            Requests.Add(request.Method + " " + request.RequestUri.PathAndQuery + (body == null ? string.Empty : " " + body));
            var json = Answer(request, body);
            return json == null
                ? new HttpResponseMessage(HttpStatusCode.InternalServerError)
                : new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        }

        public class Log : ILog
        {
            private readonly ModelTestApi api;

            public Log(ModelTestApi api)
            {
                this.api = api;
            }

            public void Identify(Guid userKey, Dictionary<string, string> extraData) { }
            public void AppendPageView(string viewModelType) { }
            public void AppendPageView(string viewModelType, Dictionary<string, string> extraData) { }
            public void AppendException(Exception exception, string caller = null) => api.Logged.Add(exception);
            public void AppendException(Exception exception, Dictionary<string, string> extraData, string caller = null) => api.Logged.Add(exception);
        }
    }
}
