using System;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

/// <summary>
/// An example class to demonstrate compression and decompression of BZip2 streams.
/// </summary>
public sealed class BZip2
{
	private BZip2()
	{
	}

	/// <summary>
	/// Decompress a BZip2 stream.
	/// </summary>
	/// <param name="inStream">The stream to decompress.</param>
	/// <param name="outStream">The stream to write to. It must be open for writing.</param>
	public static void Decompress(Stream inStream, Stream outStream)
	{
		if (inStream == null)
			throw new ArgumentNullException("inStream");
		if (outStream == null)
			throw new ArgumentNullException("outStream");
		
		using (outStream)
		{		
			using (BZip2InputStream bzipInput = new BZip2InputStream(inStream))
			{					
				// Till EOF (-1) is returned - use the read byte method of the input stream
				int c;
				while ((c = bzipInput.ReadByte()) != -1)
					outStream.WriteByte((byte)c);
			}
		}
	}
	
	/// <summary>
	/// Compress a stream with BZip2.
	/// </summary>
	/// <param name="inStream">The stream to compress. It must be open for reading.</param>
	/// <param name="outStream">The stream to write to. It must be open for writing.</param>
	/// <param name="blockSize">blockSize in 100kb, 9 for max compression, 1 for fastness, 0 for default</param>
	public static void Compress(Stream inStream, Stream outStream, int blockSize)
	{
		if (inStream == null)
			throw new ArgumentNullException("inStream");
		if (outStream == null)
			throw new ArgumentNullException("outStream");
		
		using (inStream)
		using (BZip2OutputStream bzipOutput = new BZip2OutputStream(outStream, blockSize))
		{		
			// Till EOF (-1) is returned - use the read byte method of the input stream
			for (int inByte = inStream.ReadByte(); inByte != -1; inByte = inStream.ReadByte())
				bzipOutput.WriteByte((byte)inByte);
		}
	}
}
