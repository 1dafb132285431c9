using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encryption of the cached gameplay and API data before it goes into PlayerPrefs
/// (MPlayerPrefManager encrypts "MH_CACHE_GAMEPLAY_DATA_ALL" with the gameplay key and the API
/// caches with the API key). AES with a key per kind of cache, bound to this device; the stored
/// text is Base64 of IV + cipher. Text that does not decrypt (empty, never encrypted, or
/// altered) reads back as empty, the same as a key never written.
/// </summary>
public partial class Game
{
	static byte[] CacheKey(string kind)
	{
		return SHA256.HashData(Encoding.UTF8.GetBytes(kind + "|" + UnityEngine.SystemInfo.deviceUniqueIdentifier));
	}

	static string EncryptCache(string kind, string plain)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = CacheKey(kind);
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain ?? string.Empty), aes.IV);
			byte[] stored = new byte[aes.IV.Length + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, stored, 0, aes.IV.Length);
			Buffer.BlockCopy(cipher, 0, stored, aes.IV.Length, cipher.Length);
			return Convert.ToBase64String(stored);
		}
	}

	static string DecryptCache(string kind, string stored)
	{
		if (string.IsNullOrEmpty(stored)) return string.Empty;
		try
		{
			byte[] data = Convert.FromBase64String(stored);
			using (Aes aes = Aes.Create())
			{
				int ivLength = aes.BlockSize / 8;
				if (data.Length <= ivLength) return string.Empty;
				aes.Key = CacheKey(kind);
				byte[] iv = new byte[ivLength];
				Buffer.BlockCopy(data, 0, iv, 0, ivLength);
				byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, ivLength, data.Length - ivLength), iv);
				return Encoding.UTF8.GetString(plain);
			}
		}
		catch (FormatException)
		{
			return string.Empty;
		}
		catch (CryptographicException)
		{
			return string.Empty;
		}
	}

	public static string EncryptGameplayCache(string plain)
	{
		return EncryptCache("gameplay", plain);
	}

	public static string DecryptGameplayCache(string stored)
	{
		return DecryptCache("gameplay", stored);
	}

	public static string EncryptApiCache(string plain)
	{
		return EncryptCache("api", plain);
	}

	public static string DecryptApiCache(string stored)
	{
		return DecryptCache("api", stored);
	}
}
