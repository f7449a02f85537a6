using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Eltador.WebServices
{
    /// <summary>
    /// Sends the bytes in chunks and reports the bytes sent after each chunk; its length is known,
    /// so a request carrying it has a Content-Length.
    /// </summary>
    public class ProgressReportingByteArrayContent : HttpContent
    {
        private const int ChunkSize = 16 * 1024;
        private readonly byte[] _bytes;
        private readonly IProgress<ByteCountProgress> _progress;

        public ProgressReportingByteArrayContent(byte[] bytes, IProgress<ByteCountProgress> progress)
        {
            _bytes = bytes;
            _progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            for (var sent = 0; sent < _bytes.Length;)
            {
                var count = Math.Min(ChunkSize, _bytes.Length - sent);
                await stream.WriteAsync(_bytes, sent, count).ConfigureAwait(false);
                sent += count;
                _progress?.Report(new ByteCountProgress(sent, _bytes.Length));
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = _bytes.Length;
            return true;
        }
    }
}
