using System;
using System.Collections.Generic;

namespace ZentaTix
{
	/// <summary>
	/// Request and cache checksums: a 32-character hash of the value with the given key
	/// appended. A request carries the hash of "/api/" + path + query (without the hash itself)
	/// in its "hash" parameter; Verify recomputes it.
	/// </summary>
	public class Checksum
	{
		public static string GetHash(string value, string key)
		{
			return Crypto.MD5((value ?? string.Empty) + (key ?? string.Empty));
		}

		public static bool Verify(ref URLRequest request)
		{
			if (request == null || request.getParam == null || !request.getParam.ContainsKey("hash")) return false;
			Dictionary<string, object> query = new Dictionary<string, object>(request.getParam);
			string hash = query["hash"] == null ? string.Empty : query["hash"].ToString();
			query.Remove("hash");
			return GetHash(request.basePath + URLBuilder.BuildQuery(query, true), string.Empty) == hash;
		}
	}
}
