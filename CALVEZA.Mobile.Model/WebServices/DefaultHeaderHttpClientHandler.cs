/*
 * HTTP handler built on ModernHttpClient's NativeMessageHandler that adds a Session-id header and
 * an Api-Key header to each request before sending it. The session callback is called on every
 * request, so a newly set id is used from the next request on.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common;
using ModernHttpClient;

namespace CALVEZA.Mobile.Model.WebServices
{
    public class DefaultHeaderHttpClientHandler : NativeMessageHandler
    {
        private readonly Func<string> getSessionId;

        public DefaultHeaderHttpClientHandler(Func<string> getSessionId)
        {
            if (getSessionId == null)
            {
                throw new ArgumentNullException("getSessionId");
            }
            this.getSessionId = getSessionId;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            string sessionid = getSessionId();

            // A blank or whitespace-only session id sends no header, whereas the api key is
            // skipped only when null or empty.
            if (!string.IsNullOrWhiteSpace(sessionid))
            {
                request.Headers.Add("Session-id", sessionid);
            }
            if (!string.IsNullOrEmpty(WhiteLabelConstants.ApiKey))
            {
                request.Headers.Add("Api-Key", WhiteLabelConstants.ApiKey);
            }
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
