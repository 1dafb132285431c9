/*
 * Pools GridViewDataCardIcon objects as children of a hidden manager object, which is created
 * lazily once the expansion is loaded and prefilled with 50 icons. GetIcon takes the first child
 * or builds a new icon, and ReleaseIcon moves the icon back under the manager and resets it. Being
 * a child of this transform is what marks an icon as pooled.
 */
using System;
using UnityEngine;

namespace ResourcesManager
{
    public class CachedCardIconManager : iMonoBehaviour
    {
        private static CachedCardIconManager _instance;
        /// <summary>
        /// Counter used in icon names "CachedCardIcon - n"; each _CreateIcon increments it, so
        /// names are unique within this instance.
        /// </summary>
        private int i;

        private static CachedCardIconManager instance
        {
            get
            {
                if (_instance == null && Core.expansionLoaded)
                {
                    _instance = Common.CreateObject<CachedCardIconManager>("[ResourcesManager.CachedCardIconManager]");
                    _instance._Init();
                }
                return _instance;
            }
        }

        public static CachedCardIconManager GetInstance()
        {
            return instance;
        }

        private void _Init()
        {
            // The loop variable shadows the field i; each new icon is released into the pool
            // straight away.
            for (int i = 0; i < 50; ++i)
            {
                ReleaseIcon(_CreateIcon());
            }
        }

        public static GridViewDataCardIcon GetIcon(Transform parent)
        {
            return instance._GetIcon(parent);
        }

        public static GridViewDataCardIcon GetIcon()
        {
            return instance._GetIcon();
        }

        public static void ReleaseIcon(GridViewDataCardIcon icon)
        {
            instance._ReleaseIcon(icon);
        }

        private GridViewDataCardIcon _GetIcon(Transform parent)
        {
            GridViewDataCardIcon icon = _GetIcon();
            icon.transform.parent = parent;
            icon.transform.localScale = new Vector3(1, 1, 1);
            icon.transform.localPosition = Vector3.zero;
            return icon;
        }

        /// <summary>
        /// GetChild(0) throws when there are no children; the exception is swallowed and iconObject
        /// stays null, so an empty pool builds a fresh icon. A child without the component is
        /// destroyed and replaced. The icon stays under the pool until the caller reparents it,
        /// which the overload with a parent does.
        /// </summary>
        private GridViewDataCardIcon _GetIcon()
        {
            GameObject iconObject = null;
            try
            {
                iconObject = transform.GetChild(0).gameObject;
            }
            catch (Exception) { }
            if (iconObject == null)
            {
                return _CreateIcon();
            }
            else
            {
                GridViewDataCardIcon iconController = iconObject.GetComponent<GridViewDataCardIcon>();
                if (iconController == null)
                {
                    GameObject.DestroyImmediate(iconObject);
                    return _CreateIcon();
                }
                return iconController;
            }
        }

        private void _ReleaseIcon(GridViewDataCardIcon icon)
        {
            // Moving the icon back under the pool and resetting its scale and position makes a
            // reused icon match a fresh one.
            icon.transform.parent = transform;
            icon.transform.localScale = new Vector3(1, 1, 1);
            icon.transform.localPosition = Vector3.zero;
            icon.Reset();
        }

        private GridViewDataCardIcon _CreateIcon()
        {
            GridViewDataCardIcon icon = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab);
            icon.gameObject.name = "CachedCardIcon - " + i;
            i++;
            return icon;
        }

        /// <summary>
        /// Deactivating the manager object hides every pooled icon at once.
        /// </summary>
        public void SetPoolActive(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }
    }
}
