// Stand-in for ModernHttpClient: NativeMessageHandler, the phone's native HTTP stack; here the plain .NET handler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
