using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers of the battle code: a list of ints as one comma-separated string (for PlayerPrefs), a value
/// kept under a key and a slot in PlayerPrefs (as JSON), and the slow motion's end: back to normal speed after a
/// time in real seconds.
/// </summary>
public static class Lib {

	public static string ToString(int[] values) {
		if (values == null) {
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder(values.Length * 4);
		for (int i = 0; i < values.Length; i++) {
			if (i > 0) {
				sb.Append(',');
			}
			sb.Append(values[i]);
		}
		return sb.ToString();
	}

	/// <summary>Keeps the value (as JSON) in PlayerPrefs under key + "_" + slot.</summary>
	public static void Save(object value, string key, int slot) {
		PlayerPrefs.SetString(key + "_" + slot, Newtonsoft.Json.JsonConvert.SerializeObject(value));
	}

	/// <summary>Waits returnTime real seconds (the game may be slowed), then runs at normal speed again.</summary>
	public static IEnumerator TimeScale(float returnTime) {
		float waited = 0f;
		while (waited < returnTime) {
			yield return null;
			waited += Time.unscaledDeltaTime;
		}
		Time.timeScale = 1f;
	}
}
