/*
 * Loads a CSV table by CsvId, preferring the downloaded asset bundle and falling back to built-in
 * Resources; MASTER_DATA is read as binary and other ids as text. The instance is created lazily
 * and stays null until Core.expansionLoaded is true.
 */
using UnityEngine;
using TOS;

namespace ResourcesManager
{

    public class CSVManager
    {
        private static CSVManager _instance;

        public static CSVManager instance
        {
            get
            {
                if (_instance == null && Core.expansionLoaded)
                {
                    _instance = new CSVManager();
                    _instance._Init();
                }
                return _instance;
            }
        }

        private void _Init()
        {
        }

        /// <summary>
        /// The bundle is tried first under the bundle-form name and unloaded after parsing. If the
        /// bundle is missing, has no TextAsset main asset, or the parse gives null, the Resources
        /// name is used instead. The text asset is unloaded after parsing, and null is returned
        /// when both sources fail.
        /// </summary>
        public OBDEZA.MCSVFile Load(CsvId csvId)
        {
            AssetBundle bundle = BundleManager.Load(_GetResourcesName(csvId, true));
            OBDEZA.MCSVFile csvFile = null;
            if (bundle != null)
            {
                if (csvId == CsvId.MASTER_DATA) {
                    csvFile = OBDEZA.MCSVFile.LoadBinaryFromBundle(bundle);
                } else {
                    TextAsset textAsset = bundle.mainAsset as TextAsset;
                    if (textAsset != null)
                    {
                        csvFile = OBDEZA.MCSVFile.LoadStream(textAsset.text);
                    }
                }
                bundle.Unload(false);
            }

            if (csvFile == null)
            {
                if (csvId == CsvId.MASTER_DATA)
                    csvFile = OBDEZA.MCSVFile.LoadBinary(_GetResourcesName(csvId));
                else
                {
                    TextAsset textAsset = Resources.Load(_GetResourcesName(csvId), typeof(TextAsset)) as TextAsset;
                    if (textAsset != null)
                    {
                        csvFile = OBDEZA.MCSVFile.LoadStream(textAsset.text);
                        Resources.UnloadAsset(textAsset);
                    }
                }
            }

            return csvFile;
        }

        private static string _GetResourcesName(CsvId csvId, bool isBundle = false)
        {
            return Common.GetPath.CsvScripts(csvId, isBundle);
        }
    }
}
