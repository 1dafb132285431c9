/*
 * Stores downloaded asset bundles as files in a "bundles" folder under Unity's persistent data
 * path, and keeps db.json in that folder, which maps each encrypted bundle name to its recorded
 * hash. Save writes a bundle's bytes and then records its hash through BundleDatabase, which
 * rewrites db.json on every change. BundleDownloader fetches bytes with URLRequest and passes them
 * to Save. Load and LoadMainAsset turn a plain name into a file name by passing the name plus
 * platformSuffix through Crypto.MD5, then open that file with Unity's AssetBundle API. Init must
 * run before hash lookups, because the in-memory map stays empty until db.json is read.
 */
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ResourcesManager
{
    public class BundleManager
    {
        /// <summary>
        /// Static helpers for the bundle folder; every bundle, zip and db.json path in this class
        /// is built on GetStoragePath.
        /// </summary>
        private class StorageUtility
        {
            /// <summary>
            /// Save and _UnzipBundle call this before writing, because File.WriteAllBytes and the
            /// unzip target need the folder to exist already.
            /// </summary>
            public static void EnsureStoragePath()
            {
                string path = GetStoragePath();
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }

            public static string GetOldBundleStoragePath()
            {
                return Path.Combine(UnityEngine.Application.persistentDataPath, "bundles");
            }

            public static string GetStoragePath()
            {
                return Path.Combine(UnityEngine.Application.persistentDataPath, "bundles");
            }

            /// <summary>
            /// Files are deleted one by one first because Directory.Delete without the recursive
            /// flag throws on a non-empty folder; only top-level files are removed here.
            /// </summary>
            public static void RemoveStoragePath()
            {
                var path = GetStoragePath();

                if (Directory.Exists(path))
                {
                    var dir = new DirectoryInfo(path);
                    var files = dir.GetFiles();
                    foreach (var file in files)
                    {
                        File.Delete(file.FullName);
                    }
                    Directory.Delete(path);
                    files = null;
                }
            }
        }

        private class ZipUtility
        {
            /// <summary>
            /// Extracts every file entry of the archive at path into destination, keeping its
            /// folder structure; directory entries are skipped because each file's folder is
            /// created from its own path. The password is applied only when non-empty. Any failure
            /// is logged and rethrown, and the finally block closes the streams either way.
            /// </summary>
            public static void UnzipFile(string path, string destination, string password = "")
            {
                Watchdog.Log("Start unzip - \"" + path + "\"");

                ZipFile zipFile = null;

                FileStream fileStreamIn = null;

                Stream zipStream = null;

                try
                {
                    fileStreamIn = File.OpenRead(path);
                    zipFile = new ZipFile(fileStreamIn);

                    if (!string.IsNullOrEmpty(password))
                    {
                        zipFile.Password = password;
                    }

                    foreach (ZipEntry zipEntry in zipFile)
                    {
                        if (!zipEntry.IsFile)
                        {
                            continue;           // Ignore directories
                        }
                        string entryFileName = zipEntry.Name;

                        byte[] buffer = new byte[4096];
                        zipStream = zipFile.GetInputStream(zipEntry);

                        // Both paths are made absolute and the root gets exactly one trailing
                        // separator, so "/d/bundles" does not accept "/d/bundles2/x". For example,
                        // entry "../db.json" resolves to "/d/db.json", fails the ordinal prefix
                        // test and throws.
                        string destinationRoot = Path.GetFullPath(destination).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        string fullZipToPath = Path.GetFullPath(Path.Combine(destination, entryFileName));
                        if (!fullZipToPath.StartsWith(destinationRoot, System.StringComparison.Ordinal))
                        {
                            throw new System.IO.IOException("Zip entry path is outside the destination folder: " + entryFileName);
                        }
                        // The parent folder of the resolved path is created so that entries nested
                        // in subfolders can be written.
                        string directoryName = Path.GetDirectoryName(fullZipToPath);
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        using (FileStream streamWriter = File.Create(fullZipToPath))
                        {
                            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, streamWriter, buffer);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Watchdog.LogError(ex.ToString());
                    zipFile = null;
                    throw ex;
                }
                finally
                {
                    if (zipFile != null)
                    {
                        // With IsStreamOwner set, Close also closes fileStreamIn; the separate
                        // closes below still release the streams when zipFile is null, such as
                        // when the ZipFile constructor threw.
                        zipFile.IsStreamOwner = true; // Makes close also shut the underlying stream
                        zipFile.Close(); // Ensure we release resources
                    }

                    if (fileStreamIn != null)
                    {
                        fileStreamIn.Close();
                    }

                    if (zipStream != null)
                    {
                        zipStream.Close();
                    }
                }

                Watchdog.Log("End unzip");
            }
        }

        /// <summary>
        /// Process-wide static map from encrypted bundle name to hash string, mirrored to db.json;
        /// each SetBundleHash or RemoveBundleHash rewrites the whole file.
        /// </summary>
        public class BundleDatabase
        {
            /// <summary>
            /// Keys are encrypted names without the file extension, and values are the hashes
            /// recorded at save time; _LoadDatabase replaces this instance.
            /// </summary>
            private static Dictionary<string, string> localBundleHash = new Dictionary<string, string>();

            public static int itemCount
            {
                get
                {
                    return localBundleHash.Count;
                }
            }

            public static void Init()
            {
                _LoadDatabase();
            }

            /// <summary>
            /// Returns a copy of the keys, so callers can go on using the array after the map
            /// changes.
            /// </summary>
            public static string[] GetAllBundleNames()
            {
                string[] bundleNames = new string[localBundleHash.Count];
                localBundleHash.Keys.CopyTo(bundleNames, 0);
                return bundleNames;
            }

            /// <summary>
            /// Returns the recorded hash, not one computed from the file, unless forceCalculation
            /// is true; an unknown name gives an empty string.
            /// </summary>
            public static string GetBundleHash(string encryptedName, bool forceCalculation = false)
            {
                if (forceCalculation) return _CalculateBundleHash(encryptedName);

                if (localBundleHash != null
                && localBundleHash.ContainsKey(encryptedName))
                {
                    return localBundleHash[encryptedName];
                }
                return string.Empty;
            }

            /// <summary>
            /// Insert or overwrite, then persist the whole map.
            /// </summary>
            public static void SetBundleHash(string encryptedName, string hash)
            {
                if (localBundleHash.ContainsKey(encryptedName))
                {
                    localBundleHash[encryptedName] = hash;
                }
                else
                {
                    localBundleHash.Add(encryptedName, hash);
                }

                _CommitDatabase();
            }

            /// <summary>
            /// Removing an unknown name changes nothing in memory but still rewrites db.json.
            /// </summary>
            public static void RemoveBundleHash(string encryptedName)
            {
                if (localBundleHash.ContainsKey(encryptedName))
                {
                    localBundleHash.Remove(encryptedName);
                }

                _CommitDatabase();
            }

            // Quickly compares itemCount
            public static bool QuickIntegrityValidation()
            {
                // An empty database gives false; otherwise true only when every recorded bundle
                // still has its file.
                return itemCount != 0 && IntegrityValidation().Count == 0;
            }

            /// <summary>
            /// Returns the entries of validationData whose bundle file is missing or whose recorded
            /// local hash differs from the given value. With null, local records are checked
            /// against themselves, so only the file-exists test can fail. Example: server {A:h1,
            /// B:h2} and local {A:h1}, with A's file present, gives {B:h2}. The comparison uses the
            /// stored hash, not the file's content.
            /// </summary>
            public static Dictionary<string, string> IntegrityValidation(Dictionary<string, string> validationData = null)
            {
                Dictionary<string, string> invalid = new Dictionary<string, string>();

                if (validationData == null)
                {
                    validationData = localBundleHash;
                }

                foreach (var item in validationData)
                {
                    if (!CheckExists(item.Key) || GetBundleHash(item.Key) != item.Value)
                    {
                        invalid.Add(item.Key, item.Value);
                    }
                }
                return invalid;
            }

            public static bool CheckExists(string encryptedName)
            {
                return File.Exists(_GetBundlePath(encryptedName));
            }

            private static void _LoadDatabase()
            {
                // Clearing first means a missing db.json leaves an empty database; a null result
                // from deserializing or a parse failure also ends empty instead of throwing.
                localBundleHash.Clear();

                if (!File.Exists(_GetBundleHashDatabasePath()))
                    return;

                try
                {
                    localBundleHash = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, string>>(File.ReadAllText(_GetBundleHashDatabasePath()));
                    if (localBundleHash == null)
                    {
                        localBundleHash = new Dictionary<string, string>();
                        return;
                    }
                }
                catch
                {
                    Watchdog.LogWarning("[BundleManager] Could not deserialize local bundle list JSON from MPlayerPrefManager, consider as empty");
                    localBundleHash = new Dictionary<string, string>();
                }
            }

            private static void _CommitDatabase()
            {
                // File.WriteAllText does not create the folder; Save calls EnsureStoragePath
                // before SetBundleHash reaches this point.
                File.WriteAllText(_GetBundleHashDatabasePath(), JsonFx.Json.JsonWriter.Serialize(localBundleHash));
            }

            private static string _GetBundleHashDatabasePath()
            {
                return Path.Combine(StorageUtility.GetStoragePath(), "db.json");
            }

            /// <summary>
            /// SHA-1 of the whole file, read into memory at once. BitConverter gives "0A-1B-…" and
            /// removing the dashes leaves 40 uppercase hex characters.
            /// </summary>
            private static string _CalculateBundleHash(string encryptedName)
            {
                byte[] bytes;
                string hashString = string.Empty;
                var provider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                byte[] file = File.ReadAllBytes(_GetBundlePath(encryptedName));
                bytes = provider.ComputeHash(file, 0, file.Length);
                hashString = System.BitConverter.ToString(bytes).Replace("-", string.Empty);
                provider.Clear();

                Watchdog.Log("[BundleManager] _CalculateFileHash(" + encryptedName + ") = " + hashString);

                return hashString;
            }
        }

        public class BundleDownloader
        {
            public enum Error
            {
                NONE,
                USER_CANCELLED,
                HASH_ERROR,
                DOWNLOAD_ERROR,
                DISK_FULL,
                UNKNOWN
            }

            /// <summary>
            /// Downloads url and then writes the bytes and records the given hash through Save,
            /// unchecked. onSuccess runs after the save. A save exception maps to DISK_FULL or
            /// UNKNOWN, and a failed request maps to DOWNLOAD_ERROR. slient selects -1 instead of 1
            /// as the first Send argument.
            /// </summary>
            public static void DownloadBundle(string url, string encryptedName, string hash, System.Action onSuccess, System.Action<Error, URLRequest> onError, bool slient = false, int timeout = 60000)
            {
                new URLRequest(url, request =>
                {
                    try
                    {
                        Save(encryptedName, hash, request.RespondByteArray);
                        if (Game.runtimeData != null)
                        {
                            int remainPatchDownloadSize = Common.EstimagePatchDownloadRemainSize();
                            // The rate is BytesDownloaded per unit of DownloadTime, truncated to
                            // int; the remaining size divided by that rate, plus
                            // bundleDownloadRemain, gives the target. Example: 2,000,000 bytes in
                            // 4 gives 500,000; 10,000,000 remaining gives 20 plus
                            // bundleDownloadRemain.
                            Game.runtimeData.targetPatchDownloadTime = remainPatchDownloadSize / (int)((1.0f / request.DownloadTime) * request.BytesDownloaded) + Game.runtimeData.bundleDownloadRemain;
                        }
                        if (onSuccess != null) onSuccess();
                    }
                    catch (System.Exception ex)
                    {
                        Watchdog.LogException(ex);

                        // Keeps the low 16 bits of the HRESULT, where a wrapped Win32 error code
                        // sits; for example, 0x80070070 gives 112.
                        long code = System.Runtime.InteropServices.Marshal.GetHRForException(ex) & ((1 << 16) - 1);

                        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms681381%28v=vs.85%29.aspx
                        // ERROR_HANDLE_DISK_FULL	39	https://msdn.microsoft.com/en-us/library/windows/desktop/ms681385(v=vs.85).aspx 

                        // ERROR_DISK_FULL	112	https://msdn.microsoft.com/en-us/library/windows/desktop/ms681386(v=vs.85).aspx
                        if (code == 39 || code == 112)
                        {
                            if (onError != null) onError(Error.DISK_FULL, request);
                        }
                        else
                        {
                            if (onError != null) onError(Error.UNKNOWN, request);
                        }
                    }
                },
                request =>
                {
                    if (onError != null) onError(Error.DOWNLOAD_ERROR, request);
                },
                null).Send<WWWRequest>((slient) ? -1 : 1, timeout);
            }
        }

        /// <summary>
        /// Appended to plain names before Crypto.MD5, so the file name depends on this suffix.
        /// </summary>
        public static string platformSuffix
        {
            get
            {
                return "_Android";
            }
        }

        public static void Init()
        {
            // Load local bundle hash
            BundleDatabase.Init();
        }

        /// <summary>
        /// With null content only the hash record is updated, for a bundle whose file is already on
        /// disk. The hash is recorded only after WriteAllBytes returns, so a failed write leaves no
        /// record.
        /// </summary>
        public static void Save(string encryptedName, string hash, byte[] content = null)
        {
            StorageUtility.EnsureStoragePath();

            string path = _GetBundlePath(encryptedName);

            // Save to disk if the content is available
            if (content != null)
            {
                File.WriteAllBytes(path, content);
            }

            // Save hash value to db
            BundleDatabase.SetBundleHash(encryptedName, hash);
        }

        public static void Preload(string name)
        {
        }

        public static void Preload(List<string> names)
        {
            foreach (string name in names)
            {
                Preload(name);
            }
        }

        /// <summary>
        /// Loads the stored asset bundle for the given name.
        /// </summary>
        /// <returns>The asset bundle, or null if its file does not exist.</returns>
        /// <param name="name">Bundle name.</param>
        public static UnityEngine.AssetBundle Load(string name)
        {
            Preload(name);

            string path = _GetBundlePath(Crypto.MD5(name + platformSuffix));

            if (File.Exists(path))
            {
                UnityEngine.AssetBundle bundle = null;
                try
                {
                    bundle = UnityEngine.AssetBundle.LoadFromFile(path);
                }
                catch (System.Exception)
                {
                    bundle = UnityEngine.AssetBundle.LoadFromFile(path);
                }

                return bundle;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the main asset of the stored asset bundle for the given name.
        /// </summary>
        /// <returns>The main asset, or null if it could not be loaded.</returns>
        public static T LoadMainAsset<T>(string name) where T : UnityEngine.Object
        {
            T asset = default(T);

            try
            {
                UnityEngine.AssetBundle bundle = Load(name);
                if (bundle == null || bundle.mainAsset == null)
                {
                    var path = _GetBundlePath(Crypto.MD5(name + platformSuffix));
                    Watchdog.LogError("BundleManager: Unable to load asset = " + name + " from Bundle = " + path + " Bundle File Exists = " + File.Exists(path));
                    return asset;
                }

                // The main asset is cast with as, so a wrong type gives null. Unload(false)
                // releases the bundle but keeps loaded objects, so the returned asset stays
                // usable.
                asset = bundle.mainAsset as T;
                if(asset != null)
                {
                    asset.name = "[AS]"+asset;
                }
                bundle.Unload(false);

                return asset;
            }
            catch (System.Exception e)
            {
                // Any exception is logged and turned into a null return.
                Watchdog.LogException(e);
            }

            return null;
        }

        public static void WipeOldBundleData()
        {
            Directory.Delete(StorageUtility.GetOldBundleStoragePath(), true);
        }

        public static void WipeData()
        {
            Directory.Delete(StorageUtility.GetStoragePath(), true);
        }

        /// <summary>
        /// With zero, the whole storage folder is deleted recursively, db.json included. A positive
        /// count deletes up to that many top-level files in GetFiles order, which can include
        /// db.json; the in-memory database is not reloaded.
        /// </summary>
        public static void ClearBundles(int files = 0)
        {
            if (files == 0)
            {
                Directory.Delete(StorageUtility.GetStoragePath(), true);
            }
            else
            {
                if (Directory.Exists(StorageUtility.GetStoragePath()))
                {
                    DirectoryInfo dir = new DirectoryInfo(StorageUtility.GetStoragePath());
                    FileInfo[] PhotoCounting = dir.GetFiles();
                    for (int i = 0; i < files && i < PhotoCounting.Length; i++)
                    {
                        if (PhotoCounting[i] != null)
                            File.Delete(PhotoCounting[i].FullName);
                    }
                }
            }
        }

        private static string _GetZipPath(string encryptedName)
        {
            return _GetStorageFilePath(encryptedName + ".zip");
        }

        private static string _GetBundlePath(string encryptedName)
        {
            return _GetStorageFilePath(encryptedName + ".unity3d");
        }

        public static string GetBundlePath(string encryptedName)
        {
            return _GetStorageFilePath(encryptedName + ".unity3d");
        }

        /// <summary>
        /// Rejects names that resolve outside the storage folder; for example, "../x.unity3d"
        /// throws ArgumentException. The check uses absolute paths with a trailing separator, while
        /// the returned path combines the unnormalised folder and fileName.
        /// </summary>
        private static string _GetStorageFilePath(string fileName)
        {
            string basePath = Path.GetFullPath(StorageUtility.GetStoragePath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            if (!fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, System.StringComparison.Ordinal))
            {
                throw new System.ArgumentException("Bundle path is outside the storage folder: " + fileName);
            }
            return Path.Combine(StorageUtility.GetStoragePath(), fileName);
        }

        /// <summary>
        /// Extracts the bundle's zip into the storage folder and then deletes the zip. On failure
        /// the zip stays and the hash record is removed, so a later IntegrityValidation against
        /// server data reports the bundle as invalid.
        /// </summary>
        private static void _UnzipBundle(string name)
        {
            string encryptedName = Crypto.MD5(name + platformSuffix);
            string zipPath = _GetZipPath(encryptedName);

            if (File.Exists(zipPath))
            {
                try
                {
                    StorageUtility.EnsureStoragePath();
                    ZipUtility.UnzipFile(zipPath, StorageUtility.GetStoragePath(), string.Empty);

                    _RemoveZip(name);
                }
                catch (System.Exception ex)
                {
                    Watchdog.LogException(ex);
                    BundleDatabase.RemoveBundleHash(encryptedName);
                }
            }
        }

        private static void _RemoveZip(string name)
        {
            string encryptedName = Crypto.MD5(name + platformSuffix);
            File.Delete(_GetZipPath(encryptedName));
        }

        /// <summary>
        /// Deletes both the zip and the bundle file; the hash record is left as it is.
        /// </summary>
        private static void _RemoveBundle(string name)
        {
            string encryptedName = Crypto.MD5(name + platformSuffix);
            _RemoveZip(name);
            File.Delete(_GetBundlePath(encryptedName));
        }

        public static void UnzipMonsterTextures(List<int> ids)
        {
            foreach (int mstID in ids)
            {
                // Builds names of the form "/_MonsterTextures/<id>n", so id 42 gives
                // "/_MonsterTextures/42n".
                Preload("/_MonsterTextures/" + mstID.ToString() + "n");
            }
        }
    }
}
