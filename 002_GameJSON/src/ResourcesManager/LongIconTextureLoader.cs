/*
 * Loads long monster icon textures by string id, trying the asset bundle first and then Resources,
 * and records every loaded texture in a list on a lazily created scene object. Each successful
 * Load appends to that list, so loading the same id twice records it twice. Reset unloads every
 * recorded texture through Resources.UnloadAsset. The RGB flag is passed on each call rather than
 * stored.
 */
using System.Collections.Generic;
using UnityEngine;
using TOS;

/// <summary>
/// 考量Prefab優化相關 由於需求的關係 測試到讀非需求PNG LOAD到歐KEY的狀況 所以調整為LIST存放。
/// 此問題為因應 優化需求，避免讀取PREFAB的時候開啟了LONG ICON的Prefab但是，讀取KEY的時候卻讀成歐。
/// 為避免此問題所以建議目前的KEY彼此分開。
/// </summary>
namespace ResourcesManager
{
    public class LongIconTextureLoader : MonoBehaviour
    {
        private static LongIconTextureLoader _instance;
        public List<Texture2D> textureList;

        private static LongIconTextureLoader instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Common.CreateObject<LongIconTextureLoader>("[ResourcesManager.LongIconTextureLoader]");
                    _instance._Init();
                }

                return _instance;
            }
        }

        public static Texture2D Load(string id, bool isRGB = true)
        {
            return instance._Load(id, isRGB);
        }

        public static void Reset()
        {
            instance._Reset();
        }

        private void _Init()
        {
                textureList = new List<Texture2D>();
        }

        private void _Reset()
        {
            // Entries stay in the list after unloading, so a later Reset passes the same textures
            // to UnloadAsset again.
            foreach (Texture2D t in textureList)
            {
                if (t != null)
                {
                    Resources.UnloadAsset(t);
                }
            }
        }

        public Texture2D _Load(string id, bool isRGB)
        {
            // Null is returned only when both the bundle and Resources fail.
            Texture2D texture = _LoadFromBundle(id, isRGB);
            if (texture != null)
            {
                return _AddToCache(id, texture);
            }

            texture = _LoadFromResources(id, isRGB);
            if (texture != null)
            {
                return _AddToCache(id, texture);
            }

            return null;
        }

        public Texture2D _LoadFromBundle(string id, bool isRGB)
        {
            return BundleManager.LoadMainAsset<Texture2D>(_GetResourcesName(id, isRGB, true));
        }

        public Texture2D _LoadFromResources(string id, bool isRGB)
        {
            return Resources.Load(_GetResourcesName(id, isRGB, false), typeof(Texture2D)) as Texture2D;
        }

        static string _GetResourcesName(string id, bool isRGB, bool isBundle = false)
        {
            // The bundle and Resources paths come from the same id and flag and differ only in
            // isBundle.
            return Common.GetPath.LongMonsterIcons(id, isRGB, isBundle);
        }

        public Texture2D _AddToCache(string id, Texture2D texture)
        {
            if (texture != null)
            {
                // Appended without checking for an existing entry, so the list grows with every
                // successful load.
                textureList.Add(texture);

            }

            return texture;
        }
    }
}
