/*
 * A lazily created plain singleton, not a scene object, that loads sprite CSV tables and monster
 * icon atlases by name. Each comes from an asset bundle first and from Resources otherwise. Both
 * methods return null when neither source has the asset.
 */
using UnityEngine;
using TOS;
using OBDEZA;

/// <summary>
/// RalteZaRM : OBDEZA Monster Icon Resourecs manage 
/// </summary>
namespace ResourcesManager
{
    public class RalteZaRM
    {
        private static RalteZaRM _instance;
        public static RalteZaRM Singleton
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RalteZaRM();
                }
                return _instance;
            }
        }
		
        public MCSVFile GetSpriteCSV(string csvName)
        {
            MCSVFile tmpReturn = null;
            // The whole bundle is loaded and its mainAsset is read as text.
            AssetBundle tmpBundle = BundleManager.Load(Common.GetPath.RalteZaCSV(csvName, true));

            if (tmpBundle != null)
            {
                TextAsset tmpAsset = tmpBundle.mainAsset as TextAsset;
                if (tmpAsset != null)
                {
                    tmpReturn = MCSVFile.LoadStream(tmpAsset.text);
                }
                // The text is parsed before the bundle is unloaded; Unload(false) releases the
                // bundle but leaves objects already loaded from it.
                tmpBundle.Unload(false);
            }
            else
            {
                Debug.Log("[RM+RalteZa] : Do not find " + csvName + " in Asset Bundle. Try to load from Resources.");
                TextAsset tmpAsset =
                        Resources.Load(Common.GetPath.RalteZaCSV(csvName, false), typeof(TextAsset)) as TextAsset;
                if (tmpAsset != null)
                {
                    tmpReturn = MCSVFile.LoadStream(tmpAsset.text);

                    // The MCSVFile is already built from the text, so the TextAsset can be
                    // released at once.
                    Resources.UnloadAsset(tmpAsset);
                    Debug.Log("text not null");
                }
                else
                {
                    Debug.Log("text is null");
                }
            }
            return tmpReturn;
        }

        public Texture2D GetAtlas(string atlasName)
        {
            // Both sources use the same path helper and differ only in the isBundle argument; the
            // Resources fallback runs only when the bundle result is null.
            Texture2D tmpReturn =
                BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.MonsterIcons(atlasName, true));
       
            if (tmpReturn != null)
            {
                return tmpReturn;
            }
            tmpReturn = Resources.Load<Texture2D>(Common.GetPath.MonsterIcons(atlasName, false));
            return tmpReturn;
        }
    }
}
