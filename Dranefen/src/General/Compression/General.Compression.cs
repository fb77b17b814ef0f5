/*
 * Compresses or decompresses data with GZip or Deflate, reading from files or streams and writing
 * to files or a new memory stream. Each public overload opens the streams it needs and passes them
 * to one private worker per direction. The worker rewinds both streams, wraps the compressed side
 * in the chosen codec stream and copies through a buffer of BufferLength bytes. The workers close
 * the target themselves, so the target is already closed when they return.
 */
using System.IO;
using System.IO.Compression;

namespace Dranefen.General.Compression
{
    public static class Compressor
    {
        /// <summary>
        /// 1024*1024 bytes, used both as the FileStream buffer size and as the size of each copy
        /// chunk.
        /// </summary>
        public const int BufferLength = 1024*1024; // default buffer size

        public static void Compress(string sourceFilename, string targetFilename, CompressionMethod method)
        {
            FileStream targetStream = new FileStream(targetFilename, FileMode.Create, FileAccess.Write, FileShare.None, BufferLength);
            FileStream sourceStream = new FileStream(sourceFilename, FileMode.Open, FileAccess.Read, FileShare.Read, BufferLength);
            Compress(sourceStream, targetStream, method);
            sourceStream.Close();
            targetStream.Close();
        }

        public static void Compress(Stream sourceStream, string targetFilename, CompressionMethod method)
        {
            FileStream targetStream = new FileStream(targetFilename, FileMode.Create, FileAccess.Write, FileShare.None, BufferLength);
            Compress(sourceStream, targetStream, method);
            targetStream.Close();
        }

        /// <summary>
        /// The returned MemoryStream has already been closed, so its bytes can only be reached
        /// through members a closed MemoryStream still allows, such as ToArray.
        /// </summary>
        public static Stream Compress(Stream sourceStream, CompressionMethod method)
        {
            MemoryStream targetStream = new MemoryStream();
            Compress(sourceStream, targetStream, method);
            targetStream.Close();
            return targetStream;
        }


        private static void Compress(Stream sourceStream, Stream targetStream, CompressionMethod method)
        {
            // Both positions are reset, so the whole source is read from its start whatever its
            // current position. Both streams must therefore support seeking, or setting Position
            // throws.
            targetStream.Position = 0;
            sourceStream.Position = 0;
            Stream compressorWrapper = null;
            // A method other than GZip or Deflate leaves the wrapper null, and then the first
            // Write, or the Close when the source is empty, throws a NullReferenceException.
            switch (method)
            {
                case CompressionMethod.GZip: compressorWrapper = new GZipStream(targetStream, CompressionMode.Compress); break;
                case CompressionMethod.Deflate: compressorWrapper = new DeflateStream(targetStream, CompressionMode.Compress); break;
            }

            byte[] originalBuffer = new byte[BufferLength];
            int nRead = 0;
            while ((nRead = sourceStream.Read(originalBuffer, 0, BufferLength)) > 0)
            {
                compressorWrapper.Write(originalBuffer, 0, nRead);
            }
            // Closing the codec stream writes its final compressed block, without which the output
            // is incomplete. Because it was created without leaveOpen, this also closes the target
            // it wraps.
            compressorWrapper.Close();
            targetStream.Close();
        }

        public static void Decompress(string sourceFilename, string targetFilename, CompressionMethod method)
        {
            FileStream targetStream = new FileStream(targetFilename, FileMode.Create, FileAccess.Write, FileShare.None, BufferLength);
            FileStream sourceStream = new FileStream(sourceFilename, FileMode.Open, FileAccess.Read, FileShare.Read, BufferLength);
            Decompress(sourceStream, targetStream, method);
            sourceStream.Close();
            targetStream.Close();
        }

        public static void Decompress(Stream sourceStream, string targetFilename, CompressionMethod method)
        {
            FileStream targetStream = new FileStream(targetFilename, FileMode.Create, FileAccess.Write, FileShare.None, BufferLength);
            Decompress(sourceStream, targetStream, method);
            targetStream.Close();
        }

        public static Stream Decompress(Stream sourceStream, CompressionMethod method)
        {
            MemoryStream targetStream = new MemoryStream();
            Decompress(sourceStream, targetStream, method);
            targetStream.Close();
            return targetStream;
        }

        /// <summary>
        /// Mirrors the compressing worker, but here the codec wraps the source and decompressed
        /// bytes are read from it until Read returns zero. Closing the wrapper also closes the
        /// source, including a stream the caller passed in.
        /// </summary>
        private static void Decompress(Stream sourceStream, Stream targetStream, CompressionMethod method)
        {
            targetStream.Position = 0;
            sourceStream.Position = 0;
            Stream decompressorWrapper = null;
            switch (method)
            {
                case CompressionMethod.GZip: decompressorWrapper = new GZipStream(sourceStream, CompressionMode.Decompress); break;
                case CompressionMethod.Deflate: decompressorWrapper = new DeflateStream(sourceStream, CompressionMode.Decompress); break;
            }

            byte[] copyBuffer = new byte[BufferLength];
            int nRead = 0;

            while ((nRead = decompressorWrapper.Read(copyBuffer, 0, BufferLength)) > 0)
            {
                targetStream.Write(copyBuffer, 0, nRead);
            }
            decompressorWrapper.Close();
            targetStream.Close();
        }
    }
}
