using System.IO;
using System.IO.Compression;
using System.Text;

namespace MPGame
{
	/// <summary>
	/// Encoding helpers of the multiplayer messages: text to bytes and back (UTF-8), compressed
	/// text (GZip) for the floor data, and message objects to bytes and back (JSON text).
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

		public static byte[] SerializeMessage<T>(T message)
		{
			return StringToBinary(Newtonsoft.Json.JsonConvert.SerializeObject(message));
		}

		public static T DeserializeMsg<T>(byte[] data)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(BinaryToString(data));
		}
	}

	/// <summary>The first byte of a floor-data packet: the floor data itself, or the reason it is invalid.</summary>
	public enum FloorDataByteType : byte
	{
		FloorDataByte = 1,
		SetInvalid = 2,
	}
}
