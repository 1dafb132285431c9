// Stands in for the Unity engine: UnityEngine.Texture and Texture2D (pixels held in memory).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31,
		PVRTC_RGB4 = 32,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34,
		ATC_RGB4 = 35,
		ATC_RGBA8 = 36,
		ETC2_RGB = 45,
		ETC2_RGBA1 = 46,
		ETC2_RGBA8 = 47
	}

	public partial class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } set { m_Width = value; } }
		public int height { get { return m_Height; } set { m_Height = value; } }
		public float mipMapBias { get; set; }
	}

	public sealed partial class Texture2D : Texture
	{
		Color[] m_Pixels;
		TextureFormat m_Format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
			m_Format = textureFormat;
			// Pixels are kept as full float Colors whatever the format (mipChain is ignored and no
			// mip levels exist), so GetPixel returns exactly what SetPixel stored; Unity stores
			// them in the texture format, such as 8 bits per channel for RGBA32.
			m_Pixels = new Color[Math.Max(0, width * height)];
		}

		public TextureFormat format { get { return m_Format; } }

		internal override Object CloneObject()
		{
			Texture2D copy = (Texture2D)base.CloneObject();
			copy.m_Pixels = (Color[])m_Pixels.Clone();
			return copy;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			// Out-of-range coordinates always clamp here, unlike Unity, which clamps or repeats
			// them according to the texture's wrap mode.
			x = Math.Min(Math.Max(x, 0), m_Width - 1);
			y = Math.Min(Math.Max(y, 0), m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}

		// Bilinear sample at normalized coordinates (texel centres at (i + 0.5) / size; edges clamp).
		public Color GetPixelBilinear(float u, float v)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			Color c00 = GetPixel(x0, y0), c10 = GetPixel(x0 + 1, y0);
			Color c01 = GetPixel(x0, y0 + 1), c11 = GetPixel(x0 + 1, y0 + 1);
			return Color.LerpUnclamped(Color.LerpUnclamped(c00, c10, fx), Color.LerpUnclamped(c01, c11, fx), fy);
		}

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_Pixels.Length)
			{
				Debug.LogError("SetPixels: array size does not match the texture size");
				return;
			}
			m_Pixels = (Color[])colors.Clone();
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[m_Pixels.Length];
			for (int i = 0; i < result.Length; i++) result[i] = m_Pixels[i];
			return result;
		}

		// Uploading to the graphics card: nothing to do here.
		public void Apply() { }

		// Packs the textures into this one (rows of textures, tallest first, at most 2048 wide), which is resized to
		// hold them; answers where each one went, in texture coordinates.
		public Rect[] PackTextures(Texture2D[] textures, int padding)
		{
			const int maxSize = 2048;
			int n = textures.Length;
			int[] order = new int[n];
			for (int i = 0; i < n; i++) order[i] = i;
			Array.Sort(order, (a, b) => textures[b].height.CompareTo(textures[a].height));
			int[] px = new int[n], py = new int[n];
			int x = 0, y = 0, rowHeight = 0, width = 0;
			foreach (int i in order)
			{
				Texture2D t = textures[i];
				if (x > 0 && x + t.width > maxSize) { x = 0; y += rowHeight + padding; rowHeight = 0; }
				px[i] = x; py[i] = y;
				x += t.width + padding;
				rowHeight = Math.Max(rowHeight, t.height);
				width = Math.Max(width, px[i] + t.width);
			}
			// Nothing is scaled down, so the atlas may grow past 2048 on either side, whereas
			// Unity shrinks the textures to fit its maximum atlas size.
			int height = y + rowHeight;
			int w = 1, h = 1;
			while (w < width) w <<= 1;
			while (h < height) h <<= 1;
			m_Width = w;
			m_Height = h;
			m_Pixels = new Color[w * h];
			Rect[] rects = new Rect[n];
			for (int i = 0; i < n; i++)
			{
				Texture2D t = textures[i];
				for (int ty = 0; ty < t.height; ty++)
					for (int tx = 0; tx < t.width; tx++)
						m_Pixels[(py[i] + ty) * w + px[i] + tx] = t.m_Pixels[ty * t.width + tx];
				rects[i] = new Rect((float)px[i] / w, (float)py[i] / h, (float)t.width / w, (float)t.height / h);
			}
			return rects;
		}

		// Copies screen pixels into the texture at (destX, destY). Nothing is rendered here, so the screen is blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width, h = (int)source.height;
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					SetPixel(destX + x, destY + y, Color.clear);
		}

		// The pixels as a PNG file (8-bit RGBA, no filtering, zlib-compressed).
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, m_Width);
			BigEndian(ihdr, 4, m_Height);
			// Colour type 6 (RGBA) is written for every format, whereas Unity leaves the alpha
			// channel out for RGB24 textures.
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			BigEndian(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] td = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(td, 0);
			data.CopyTo(td, 4);
			s.Write(td, 0, td.Length);
			byte[] crc = new byte[4];
			BigEndian(crc, 0, (int)Crc32(td));
			s.Write(crc, 0, 4);
		}

		static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
