using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.SL
{
    /// <summary>
    /// Provides GZip stream for Http Content
    /// </summary>
    internal sealed class HttpGZipContent : HttpContent
    {
        /// <summary>
        /// GZip Stream
        /// </summary>
        private readonly System.IO.Compression.GZipStream m_stream;

        /// <summary>
        /// HttpGZipContent Constructor
        /// </summary>
        /// <param name="deflatedStream">Compressed stream to decompress</param>
        public HttpGZipContent(Stream deflatedStream)
        {
            // Wraps the compressed stream for reading only; the plain bytes come out as this
            // content is serialized.
            this.m_stream = new System.IO.Compression.GZipStream(deflatedStream, System.IO.Compression.CompressionMode.Decompress);
            // Content length is skipped on WPF, where the base stream length is not taken.
            if (Device.RuntimePlatform != "WPF")
            {
                // This is the compressed length, not the unpacked size, so it never matches the
                // bytes a reader receives.
                this.Headers.ContentLength = this.m_stream.BaseStream.Length;
            }
        }
        /// <summary>
        /// Serializes ASync to stream
        /// </summary>
        /// <param name="stream">Target stream</param>
        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // Streams the unpacked bytes straight into the target; the gzip stream reads forward,
            // so it can be copied only once.
            return this.m_stream.CopyToAsync(stream);
        }
        /// <summary>
        /// Computes length of stream
        /// </summary>
        /// <param name="length">Length of the underlying stream</param>
        protected override bool TryComputeLength(out long length)
        {
            // Gives back the length of the compressed base stream, as the constructor does.
            length = this.m_stream.BaseStream.Length;
            return true;
        }
        /// <summary>
        /// Disposes of Stream
        /// </summary>
        /// <param name="disposing">Is disposing</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the gzip stream also disposes the buffered compressed stream it wraps.
            this.m_stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
