using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Builds the query part of a request URL from its parameters, in the order they were added.
/// Null values are left out; keys and values are URL-escaped.
/// </summary>
public class URLBuilder
{
	public static string BuildQuery(Dictionary<string, object> param, bool withQuestionMark)
	{
		StringBuilder query = new StringBuilder();
		if (param != null)
		{
			foreach (KeyValuePair<string, object> pair in param)
			{
				if (pair.Value == null) continue;
				if (query.Length > 0) query.Append('&');
				query.Append(Uri.EscapeDataString(pair.Key));
				query.Append('=');
				query.Append(Uri.EscapeDataString(pair.Value.ToString()));
			}
		}
		if (withQuestionMark && query.Length > 0)
		{
			query.Insert(0, '?');
		}
		return query.ToString();
	}
}
