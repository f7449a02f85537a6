namespace Eltador
{
    /// <summary>
    /// How many of a transfer's bytes have been sent so far, and its total.
    /// </summary>
    public class ByteCountProgress
    {
        public ByteCountProgress(long bytesSent, long totalBytes)
        {
            BytesSent = bytesSent;
            TotalBytes = totalBytes;
        }

        public long BytesSent { get; }
        public long TotalBytes { get; }
    }
}
