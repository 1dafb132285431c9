// Stands in for the Unity engine (namespace UnityEngine): members the game's cache needs that
// the engine stand-in lacks.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed partial class SystemInfo
	{
		/// <summary>
		/// A per-device id: made once and kept in the data folder (beside PlayerPrefs), so it stays
		/// the same across runs on this machine.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(PlayerPrefs.Folder, "device_id");
				if (File.Exists(path))
				{
					string id = File.ReadAllText(path).Trim();
					if (id.Length > 0) return id;
				}
				string made = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(PlayerPrefs.Folder);
				File.WriteAllText(path, made);
				return made;
			}
		}
	}
}
