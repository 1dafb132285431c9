/*
 * Loads cut-in textures by id and orientation, trying the downloaded bundle first and Resources
 * second. Each texture returned is added to textureList, so Reset can unload them all with
 * Resources.UnloadAsset. The loader object is created lazily and only once Core.expansionLoaded is
 * true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourcesManager
{
    public class CutInTextureLoader : MonoBehaviour
    {
        private static CutInTextureLoader _instance;

        //unload
        public List<Texture2D> textureList;

        private static CutInTextureLoader instance
        {
            get
            {
                if (_instance == null && Core.expansionLoaded)
                {
                    _instance = Common.CreateObject<CutInTextureLoader>("[ResourcesManager.CutInTextureLoader]");
                    _instance._Init();
                }
                return _instance;
            }
        }

        public static Texture2D Load(int id, bool isHonrizontal = true)
        {
            return instance._Load(id, isHonrizontal);
        }

        public static void Reset()
        {
            instance._Reset();
        }

        private void _Init()
        {
            textureList = new List<Texture2D>();
        }

        /// <summary>
        /// Null entries, including textures already destroyed, are skipped.
        /// </summary>
        private void _Reset()
        {
            foreach (Texture2D tex in textureList)
            {
                if (tex != null)
                {
                    Resources.UnloadAsset(tex);
                }
            }
        }

        #region Texture

        #region Texture Load

        /// <summary>
        /// Both sources use Common.GetPath.CutInTexture with the same id and orientation, differing
        /// only in the isBundle flag. Null is returned when both fail. Loading the same id twice
        /// adds the texture to textureList twice.
        /// </summary>
        public Texture2D _Load(int id, bool isHonrizontal)
        {
            Texture2D tex = _LoadFromBundle(id, isHonrizontal);
            if (tex != null)
            {
                return _AddToCache(id, tex);
            }
            else
            {
                tex = _LoadFromResources(id, isHonrizontal);
                if (tex != null)
                {
                    return _AddToCache(id, tex);
                }
            }
            return null;
        }

        public Texture2D _LoadFromBundle(int id, bool isHonrizontal)
        {
            return BundleManager.LoadMainAsset<Texture2D>(_GetResourcesName(id, isHonrizontal, true));
        }

        public Texture2D _LoadFromResources(int id, bool isHonrizontal)
        {
            return Resources.Load(_GetResourcesName(id, isHonrizontal, false), typeof(Texture2D)) as Texture2D;
        }

        #endregion

        #region Get resource name

        static string _GetResourcesName(int id, bool isHorizontal, bool isBundle = false)
        {
            return Common.GetPath.CutInTexture(id, isHorizontal, isBundle);
        }

        #endregion

        /// <summary>
        /// Null textures are not recorded; the texture itself is returned so callers can chain on
        /// it.
        /// </summary>
        public Texture2D _AddToCache(int id, Texture2D texture)
        {
            if (texture != null)
            {
                textureList.Add(texture);
            }
            return texture;
        }

        #endregion
    }
}
