// Stand-in for UnityEngine (Unity 4 engine API): Texture and Texture2D with real RGBA pixels (PNG/JPEG through StbImageSharp).
using System;
using System.IO;

namespace UnityEngine {

	public class Texture : Object {
		internal int w, h;
		public int width => w;
		public int height => h;
	}

	// Pixels are kept bottom row first, as Unity does (GetPixels(0,0,..) is the lower-left corner).
	public sealed class Texture2D : Texture {
		Color32[] px;
		public Texture2D(int width, int height) { Resize(width, height); }
		public bool Resize(int width, int height) { w = Math.Max(1, width); h = Math.Max(1, height); px = new Color32[w * h]; return true; }

		public bool LoadImage(byte[] data) {
			try {
				var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				Resize(img.Width, img.Height);
				for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) {
					int s = ((h - 1 - y) * w + x) * 4;
					px[y * w + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
				}
				return true;
			} catch (Exception) { return false; }
		}
		public byte[] EncodeToPNG() {
			var data = new byte[w * h * 4];
			for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) {
				var c = px[y * w + x]; int d = ((h - 1 - y) * w + x) * 4;
				data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
			}
			using var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h) throw new ArgumentException("Texture2D.GetPixels: block out of the texture");
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = px[(y + j) * w + x + i];
			return r;
		}
		public void SetPixels(Color[] colors) {
			if (colors.Length < w * h) throw new ArgumentException("Texture2D.SetPixels: array is too small");
			for (int i = 0; i < w * h; i++) px[i] = colors[i];
		}
		/// <summary>
		/// This is empty because pixels live only in the array, while Unity's Apply uploads changed
		/// pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}
}
