/*
 * Collects written bytes in an in-memory stream and returns them as one array.
 */
using UnityEngine;



using System.IO;

public class ByteArrayTool
{
		private MemoryStream stream;
		private BinaryWriter writer;
		public ByteArrayTool ()
		{
				stream = new MemoryStream ();
				writer = new BinaryWriter (stream);
		}
		public void writeByte (byte value)
		{ 
				writer.Write (value);
		}
		public byte[] GetAllBytes ()
		{
				// Rewinds to the start before reading so the whole buffer is copied, not just the
				// empty tail.
				byte[] bits = new byte[stream.Length];
				stream.Position = 0;
				stream.Read (bits, 0, bits.Length);
				return bits;
		}
}
