/*
 * Turns label keys into display text through SimpleLocale, returning the key itself when the
 * lookup is empty, then replaces placeholder tokens from name/value pairs. The params overload
 * pairs its arguments and defers to the dictionary overload, which translates before substituting.
 * The time helpers choose a day, hour or minute count and route it through plural, which fills in
 * @num.
 */
using System;
using System.Collections.Generic;

public class Locale
{

	/// <summary>
	/// When true, every t overload returns the key itself, untranslated and without placeholder
	/// replacement.
	/// </summary>
	public static bool showLabel = false;
	
	// 로컬라이징
	public static string t(string str, params object[] args)	// pair placeholder's string
    {
		// pairing 확인
		if (args.Length % 2 != 0)
		{
            Watchdog.Log("Params Error");
			return "Trans_Error";
		}

        if (args.Length < 2)
        {
            return Locale.t(str);
        }

		// param pair
		Dictionary<string, string> placeholders = new Dictionary<string, string>();

		for (int i=0; i < args.Length; i+=2)
		{
			// Even positions are tokens and odd positions their values; a repeated token makes Add
			// throw.
			placeholders.Add(args[i].ToString(), args[i + 1].ToString());
		}

		// ReSharper disable once IntroduceOptionalParameters.Global
		return Locale.t(str, placeholders);
	}

	public static string t(string str)
    {
		if (showLabel)
			return str;

		string translated = SimpleLocale.GetString(str);
		return translated.Equals(String.Empty) ? str : translated;
	}

	public static string t(string str, Dictionary<string, string> args)
    {
		if (showLabel)
			return str;

        str = t(str);
		if (args.Count > 0)
        {
			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach (KeyValuePair<string, string> ph in args)
			    str = str.Replace(ph.Key, ph.Value);
		}
		
		return str;
	}
	
	
	public static string dateDiff(DateTime time1, DateTime time2 = new DateTime())
	{
		time2 = time2 == new DateTime() ? DateTime.UtcNow : time2;
		var ts = new TimeSpan(time1.Ticks - time2.Ticks);
		
		// These are TimeSpan components, not totals: 90 minutes gives Days 0 and Hours 1, so the
		// hour key is used with @num = 1.
		if (Math.Abs(ts.Days) >= 1)
			return plural(ts.Days, "LABEL_79");
		
		if (Math.Abs(ts.Hours) >= 1)
			return plural(ts.Hours, "LABEL_78");			
		
		return plural(ts.Minutes, "LABEL_77");
	}

	public static string dateDiff(long time1, long time2 = -1)
	{
		time2 = time2 == -1 ? DateTime.UtcNow.Ticks : time2;
		var ts = new TimeSpan(time1 - time2);
		
		if (Math.Abs(ts.Days) >= 1)
			return plural(ts.Days, "LABEL_79");
		
		if (Math.Abs(ts.Hours) >= 1)
			return plural(ts.Hours, "LABEL_78");			
		
		return plural(ts.Minutes, "LABEL_77");
	}
	
	
	public static string plural(int x, string key_singular, string key_plural = "")
	{
        // Counts 0 and 1 take the singular key; plural(3, "LABEL_79") looks up "LABEL_79_1" with
        // @num = 3.
        key_plural = key_plural == String.Empty ? key_singular+"_1" : key_plural;
		x = Math.Abs(x);
		return t(x > 1 ? key_plural : key_singular, new Dictionary<string, string>
		{
			{"@num", x.ToString()}
		});
	}

	public static string rank(int num) {
	    return num.ToString();
	}

}
