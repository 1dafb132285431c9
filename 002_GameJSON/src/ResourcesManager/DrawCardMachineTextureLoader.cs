/*
 * Loads a draw-machine texture for a numeric id, trying the asset bundle through BundleManager
 * first and falling back to Resources, and keeps the latest result in one of two slots chosen by
 * the RGB flag. The static Load stores that flag in a shared static field before handing off to a
 * lazily created scene object, so both the path building and the cache slot read the value set by
 * the most recent Load call. Reset unloads whatever the slots hold.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;

namespace ResourcesManager
{
    public class DrawCardMachineTextureLoader : MonoBehaviour
    {
        private static DrawCardMachineTextureLoader _instance;
        /// <summary>
        /// Shared by every call: Load sets it, and _GetResourcesName and _AddToCache read it later,
        /// so calling _Load directly reuses whatever value the last Load left.
        /// </summary>
        public static bool _isRGB;
        private static DrawCardMachineTextureLoader instance
        {
            get
            {
                // The object is only created once Core.expansionLoaded is true; before that, while
                // no object exists, the getter returns null.
                if (_instance == null && Core.expansionLoaded)
                {
                    _instance = Common.CreateObject<DrawCardMachineTextureLoader>("[ResourcesManager.SceneTextureLoader]");
                    _instance._Init();
                }

                return _instance;
            }
        }

        public Texture2D[] textureList;
        /// <summary>
        /// Maps an id to the name passed into the texture path; ids missing from this table, such
        /// as 26 or 31, make the indexer throw KeyNotFoundException on any path that looks them up.
        /// </summary>
        public static Dictionary<int, string> stage_name = new Dictionary<int, string>
        {
            {2, "Diamond"},
            {3, "Marvel"},
            {4, "Disney"},
            {5, "XYSword"},
            {6, "Paladin"},
            {7, "Pinball"},
            {8, "Monopoly"},
            {9, "Fallen"},
            {10, "ThreeKingdom"},
            {11, "DaiWa"},
            {12, "Token"},
            {13, "RoundTableKnight"},
            {14, "SenGoKu"},
            {15, "PiLi"},
            {16, "Zodiac_2017"},
            {17, "KOF"},
            {18, "FlowerSpirit"},
            {19, "Cthulhu"},
            {20, "ThreeKingdomVol2"},
            {21, "EightImmortals"},
            {22, "Kuji"},
            {23, "CrashFever"},
            {24, "HxH"},
            {25, "YuYuHakusho"},
            {27, "India"},
            {28, "KonoSuba"},
            {29, "Therianthropy"},
            {30, "FairyTail"},
            {32, "ANCIENTCELEBRITY"},
        };

        public static Texture2D Load(int id, bool isRGB = true, bool isCardBack = false, string fileName = "")
        {
            _isRGB = isRGB;
            return instance._Load(id, isCardBack, fileName);
        }

        public static void Reset()
        {
            instance._Reset();
        }

        private void _Init()
        {
            // Two slots: index 0 holds the latest RGB texture and index 1 the latest non-RGB one.
            textureList = new Texture2D[2];
        }

        private void _Reset()
        {
            foreach (Texture2D t in textureList)
            {
                if (t != null)
                {
                    Resources.UnloadAsset(t);
                }
            }
        }

        public Texture2D _Load(int id, bool isCardBack, string fileName = "")
        {
            // The bundle is tried first, and Resources only when it yields null; null comes back
            // only when both fail.
            Texture2D texture = _LoadFromBundle(id, isCardBack, fileName);
            if (texture != null)
            {
                return _AddToCache(id, texture);
            }

            texture = _LoadFromResources(id, isCardBack, fileName);
            if (texture != null)
            {
                return _AddToCache(id, texture);
            }

            return null;
        }

        public Texture2D _LoadFromBundle(int id, bool isCardBack, string fileName = "")
        {
            return BundleManager.LoadMainAsset<Texture2D>(_GetResourcesName(id, isCardBack, true, fileName));
        }

        public Texture2D _LoadFromResources(int id, bool isCardBack, string fileName = "")
        {
            return Resources.Load(_GetResourcesName(id, isCardBack, false, fileName), typeof(Texture2D)) as Texture2D;
        }

        static string _GetResourcesName(int id, bool isCardBack, bool isBundle = false, string fileName = "")
        {
            // A non-empty fileName takes precedence over isCardBack; for example, id 5 with an
            // empty fileName and isCardBack false builds DrawCardMachineTexture(5, "XYSword",
            // _isRGB, isBundle).
            if (fileName != string.Empty)
                return Common.GetPath.DrawCardMachineTextureWithFileName(id, stage_name[id], fileName, isBundle);
            // The card-back path takes only the id, so it never consults stage_name and works for
            // ids the table lacks.
            return isCardBack
                ? Common.GetPath.CardBackTexture(id, isBundle)
                : Common.GetPath.DrawCardMachineTexture(id, stage_name[id], _isRGB, isBundle);
        }

        public Texture2D _AddToCache(int id, Texture2D texture)
        {
            if (texture != null)
            {
                // Each successful load replaces the slot for the current flag, so Reset sees at
                // most one texture per colour mode.
                if (_isRGB)
                {
                    textureList[0] = texture;
                }
                else
                {
                    textureList[1] = texture;
                }
            }

            return texture;
        }
    }
}
