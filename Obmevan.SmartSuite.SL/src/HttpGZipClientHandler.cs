/*
 * A message handler that asks the server for gzip and unpacks gzip replies itself. Each outgoing
 * request gets an Accept-Encoding: gzip header. When the reply's content says it is gzip-encoded,
 * that content is buffered and replaced by an HttpGZipContent, which decompresses it as it is
 * read.
 */
using ModernHttpClient;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Obmevan.SmartSuite.SL
{
    /// <summary>
    /// provides transfer by gzip
    /// </summary>
    public class HttpGZipClientHandler : NativeMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            request.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
            var response = await base.SendAsync(request, cancellationToken);
            if (response.Content.Headers.ContentEncoding.Contains("gzip"))
            {
                // Buffering first gives the stream read next a Length, which HttpGZipContent takes
                // from its base stream for ContentLength.
                await response.Content.LoadIntoBufferAsync();
                // The new content starts with fresh headers, so the reply's gzip Content-Encoding
                // is not carried over.
                response.Content = new HttpGZipContent(await response.Content.ReadAsStreamAsync());
            }
            return response;
        }

        public override bool SupportsAutomaticDecompression => true;
    }
}
