// Stands in for ModernHttpClient (the platform-native HTTP handler of Xamarin apps): here the
// handler is the plain .NET HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    /// <summary>
    /// HTTP handler that sends through the .NET stack.
    /// </summary>
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
