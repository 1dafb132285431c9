// Stands in for the game's patch server (a part of the game's server stand-in): the list of patch bundles and the
// bundles themselves, as PatchManager fetches them from Core.Config.Patch_Server_URL (<base>/patch/):
//   GET /patch/patchInfo.json   {"items":[{"name":..,"hash":..}, ...]}, one item per patch file
//   GET /patch/<name>.unity3d   that file's bytes
//   GET /patch/dlc/info.json    {"<name>":"<hash>", ...}: the content DLCManager downloads in the background, the files
//   GET /patch/dlc/<name>.unity3d   in patch/dlc/ (none shipped), named and hashed as the patch files
// A patch file is given by its bundle name, the name the client loads it by (BundleManager.Load, e.g. "/_CSV/LOCALE"):
// the files in patch/ beside this file (patch/_CSV/LOCALE.csv is the bundle "/_CSV/LOCALE"), or SetPatchFile.
// Each is listed under the name the client stores it by (MD5 of the bundle name and the platform suffix "_Android")
// with the SHA-1 of its bytes (the client's bundle hash form).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		Dictionary<string, byte[]> _patchFiles, _dlcFiles;

		/// <summary>Serves content as the patch bundle of that bundle name (in place of a file given before).</summary>
		public void SetPatchFile(string bundleName, byte[] content)
		{
			lock (_lock) PatchFiles()[StoredName(bundleName)] = content;
		}

		Dictionary<string, byte[]> PatchFiles()
		{
			return _patchFiles ?? (_patchFiles = Files("patch"));
		}

		// The files of a folder beside this file by their stored names (the patch's leave out its dlc/ folder).
		static Dictionary<string, byte[]> Files(string name, [CallerFilePath] string source = "")
		{
			Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			string folder = Path.Combine(Path.GetDirectoryName(source), name);
			if (!Directory.Exists(folder)) return files;
			foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				string relative = Path.GetRelativePath(folder, file).Replace(Path.DirectorySeparatorChar, '/');
				if (name == "patch" && relative.StartsWith("dlc/")) continue;
				files[StoredName("/" + Path.ChangeExtension(relative, null))] = File.ReadAllBytes(file);
			}
			return files;
		}

		static string StoredName(string bundleName)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(bundleName + "_Android"))).ToLowerInvariant();
		}

		/// <summary>The reply to a patch path ("patch/..."): the list, a bundle's bytes, or null (404) for no such file.</summary>
		object PatchReply(string path)
		{
			string file = path.Substring(path.LastIndexOf('/') + 1);
			if (file == "patchInfo.json")
			{
				List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
				foreach (KeyValuePair<string, byte[]> patch in PatchFiles())
				{
					items.Add(new Dictionary<string, string>() { { "name", patch.Key }, { "hash", Convert.ToHexString(SHA1.HashData(patch.Value)) } });
				}
				return new Dictionary<string, object>() { { "items", items } };
			}
			Dictionary<string, byte[]> files = path.Contains("/dlc/") ? _dlcFiles ?? (_dlcFiles = Files("patch/dlc")) : PatchFiles();
			if (file == "info.json")
			{
				Dictionary<string, string> info = new Dictionary<string, string>();
				foreach (KeyValuePair<string, byte[]> dlc in files) info[dlc.Key] = Convert.ToHexString(SHA1.HashData(dlc.Value));
				return info;
			}
			byte[] content;
			if (file.EndsWith(".unity3d") && files.TryGetValue(file.Substring(0, file.Length - ".unity3d".Length), out content)) return content;
			return null;
		}
	}
}
