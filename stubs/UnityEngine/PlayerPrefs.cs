// Stands in for the Unity engine: UnityEngine.PlayerPrefs, kept in a file in the folder named by the environment
// variable GAME_PREFS_DIR (default: a folder under the system temp folder). Save writes the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public partial class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		internal static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-prefs");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		static string FilePath { get { return Path.Combine(Folder, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null) Reload();
				return s_Values;
			}
		}

		static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
		static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

		// Reads the saved file again (unsaved changes are dropped).
		internal static void Reload()
		{
			s_Values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Decode(parts[1]);
				switch (parts[0])
				{
					case "i": s_Values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture); break;
					case "f": s_Values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture); break;
					case "s": s_Values[key] = Decode(parts[2]); break;
				}
			}
		}

		/// <summary>
		/// The file is written only here, unlike Unity, which also saves the prefs when the
		/// application quits, so changes never passed through Save are lost when the process ends.
		/// </summary>
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				if (kv.Value is int) sb.Append("i\t").Append(Encode(kv.Key)).Append('\t').Append(((int)kv.Value).ToString(CultureInfo.InvariantCulture));
				else if (kv.Value is float) sb.Append("f\t").Append(Encode(kv.Key)).Append('\t').Append(((float)kv.Value).ToString("R", CultureInfo.InvariantCulture));
				else sb.Append("s\t").Append(Encode(kv.Key)).Append('\t').Append(Encode((string)kv.Value));
				sb.Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}
}
