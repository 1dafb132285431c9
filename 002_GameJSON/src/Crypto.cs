using System;
using System.Text;

/// <summary>
/// Hash helpers: MD5 of a string's UTF-8 bytes as 32 lowercase hex characters.
/// </summary>
public class Crypto
{
	public static string MD5(string text)
	{
		byte[] digest = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
		return Convert.ToHexString(digest).ToLowerInvariant();
	}
}
