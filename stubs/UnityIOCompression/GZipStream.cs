// Stand-in for Unity.IO.Compression (Unity's port of System.IO.Compression): GZipStream and
// CompressionMode, handed on to the framework's System.IO.Compression.
using System.IO;

namespace Unity.IO.Compression
{
	public enum CompressionMode
	{
		Decompress = 0,
		Compress = 1
	}

	public class GZipStream : System.IO.Compression.GZipStream
	{
		public GZipStream(Stream stream, CompressionMode mode) : base(stream, (System.IO.Compression.CompressionMode)mode)
		{
		}
	}
}
