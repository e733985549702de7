// Stand-in for CLZF2 (the LZF compression helper): Compress / Decompress hand on to the BCL's Deflate.
using System.IO;
using System.IO.Compression;

public static class CLZF2 {
	public static byte[] Compress (byte[] inputBytes) {
		MemoryStream m = new MemoryStream ();
		// The output is Deflate, not LZF, so the real CLZF2 cannot read it, nor this stub read LZF
		// data.
		using (DeflateStream d = new DeflateStream (m, CompressionLevel.Fastest)) d.Write (inputBytes, 0, inputBytes.Length);
		return m.ToArray ();
	}

	public static byte[] Decompress (byte[] inputBytes) {
		MemoryStream m = new MemoryStream ();
		using (DeflateStream d = new DeflateStream (new MemoryStream (inputBytes), CompressionMode.Decompress)) d.CopyTo (m);
		return m.ToArray ();
	}
}
