using System.IO;
using System.IO.Compression;
using System.Text;

namespace MPGame
{
	/// <summary>
	/// Encoding helpers of the multiplayer messages: text to bytes and back (UTF-8), compressed
	/// text (GZip) for the floor data, and message structs to bytes and back (their packed layout).
	/// </summary>
	public static class Common
	{
		public static byte[] StringToBinary(string text)
		{
			return Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

		public static string BinaryToString(byte[] data)
		{
			return data == null ? string.Empty : Encoding.UTF8.GetString(data);
		}

		/// <summary>The text, UTF-8 encoded and GZip compressed.</summary>
		public static byte[] Zip(string text)
		{
			byte[] raw = StringToBinary(text);
			using (MemoryStream output = new MemoryStream())
			{
				using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
				{
					gzip.Write(raw, 0, raw.Length);
				}
				return output.ToArray();
			}
		}

		/// <summary>The text of data made by Zip.</summary>
		public static string Unzip(byte[] data)
		{
			using (MemoryStream input = new MemoryStream(data))
			using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				gzip.CopyTo(output);
				return BinaryToString(output.ToArray());
			}
		}

		/// <summary>
		/// A message as its bytes: the struct's packed layout (Pack = 1: the fields in order, no padding), as the
		/// senders write it ("binary"). Read unaligned: a packed field (a long after three ints) is not aligned.
		/// </summary>
		public static byte[] SerializeMessage<T>(T message) where T : struct
		{
			byte[] data = new byte[System.Runtime.CompilerServices.Unsafe.SizeOf<T>()];
			System.Runtime.InteropServices.MemoryMarshal.Write(data, in message);
			return data;
		}

		public static T DeserializeMsg<T>(byte[] data) where T : struct
		{
			return System.Runtime.InteropServices.MemoryMarshal.Read<T>(data);
		}
	}

	/// <summary>The first byte of a floor-data packet: the floor data itself, or the reason it is invalid.</summary>
	public enum FloorDataByteType : byte
	{
		FloorDataByte = 1,
		SetInvalid = 2,
	}
}
