/*
 * Holds six tk2d sprite collections whose material textures are loaded through TextureLoader.
 * getSpriteCollection picks the slot for an enum value, fills each material's main texture and
 * optional alpha texture on the first request or when forced, and returns the slot. Texture names
 * come from each material's name, and the object survives scene loads.
 */
using UnityEngine;
using ResourcesManager;

public class TextureCollectionController : MonoBehaviour
{
    [SerializeField]
    public MHSpriteCollectionData                                           menuIcon;

    [SerializeField]
    public MHSpriteCollectionData                                           tutorialUI;

    [SerializeField]
    public MHSpriteCollectionData                                           tutorialGameUI;

    [SerializeField]
    public MHSpriteCollectionData                                           tutorialGameplay;

    [SerializeField]
    public MHSpriteCollectionData                                           tureColorCollection01;

    [SerializeField]
    public MHSpriteCollectionData                                           tureColorCollection02;

    public enum SpriteCollection
    {
        MenuIcon,
        TureColorCollection01,
        TureColorCollection02,
        TutorialUI,
        TutorialGameUI,
        TutorialGameplay
    }

    /// <summary>
    /// Inspector-set slot: the tk2d collection, whether it has a separate alpha texture, and
    /// optional shader property names that replace _MainTex and _AlphaTex.
    /// </summary>
    [System.Serializable]
    public class MHSpriteCollectionData
    {
        public tk2dSpriteCollectionData collectionData;

        /// <summary>
        /// Set after a setup pass, so later requests skip loading unless forceReload is given. It
        /// is private without SerializeField, so Unity does not save it and it starts false each
        /// run.
        /// </summary>
        private bool _loadedOnce;
        public bool loadedOnce { get { return _loadedOnce; } set { _loadedOnce = value; } }
        public bool hasAlpha = true;

        public string shaderMainTextureOverrideName;
        public string shaderAlphaTextureOverrideName;

        public MHSpriteCollectionData()
        {
            // Empty names mean the default shader properties _MainTex and _AlphaTex are used.
            shaderMainTextureOverrideName = string.Empty;
            shaderAlphaTextureOverrideName = string.Empty;
        }
    }

    void Awake()
    {
        // Keeps the GameObject across scene loads, so the loadedOnce flags persist along with it.
        DontDestroyOnLoad(this);
    }

    public MHSpriteCollectionData getSpriteCollection(SpriteCollection type, bool forceReload = false)
    {
        switch (type)
        {
            case SpriteCollection.MenuIcon:
                SetupTextureCollection(menuIcon, forceReload);
                return menuIcon;
            case SpriteCollection.TutorialUI:
                SetupTextureCollection(tutorialUI, forceReload);
                return tutorialUI;
            case SpriteCollection.TureColorCollection01:
                SetupTextureCollection(tureColorCollection01, forceReload);
                return tureColorCollection01;
            case SpriteCollection.TureColorCollection02:
                SetupTextureCollection(tureColorCollection02, forceReload);
                return tureColorCollection02;
            case SpriteCollection.TutorialGameUI:
                SetupTextureCollection(tutorialGameUI, forceReload);
                return tutorialGameUI;
            case SpriteCollection.TutorialGameplay:
                SetupTextureCollection(tutorialGameplay, forceReload);
                return tutorialGameplay;
            // Reached only for a value outside the six enum members, such as a cast integer; the
            // caller gets null.
            default:
                Debug.LogError("[TextureCollectionController] Fail to load texture collection. The type " + type + " does not assign texture collection.");
                return null;
        }
    }

    /// <summary>
    /// A null material array logs an error and returns without setting loadedOnce, so the next
    /// request tries again. A null material entry is logged and skipped, but the collection still
    /// counts as loaded.
    /// </summary>
    void SetupTextureCollection(MHSpriteCollectionData collection, bool forceReload = false)
    {
        if (collection.loadedOnce && !forceReload)
            return;

        if (collection.collectionData.materials == null)
        {
            Debug.LogError("[TextureCollectionController] Fail to load texture collection. " + collection.collectionData.spriteCollectionName + " material list is NULL");
            return;
        }

        for (int i = 0; i < collection.collectionData.materials.Length; i++)
        {
            Material mat = collection.collectionData.materials[i];

            if (mat != null)
            {
                // Textures load in the Persistent class, and forceReload is passed on to the
                // loader.
                var colorTexture = TextureLoader.LoadUITextureSprite(getTextureName(mat, false), TextureLoader.TextureClass.Persistent, forceReload);
                mat.SetTexture(string.IsNullOrEmpty(collection.shaderMainTextureOverrideName) ? "_MainTex" : collection.shaderMainTextureOverrideName, colorTexture);
                if (collection.hasAlpha)
                {
                    var alphaTexture = TextureLoader.LoadUITextureSprite(getTextureName(mat, true), TextureLoader.TextureClass.Persistent, forceReload);
                    mat.SetTexture(string.IsNullOrEmpty(collection.shaderAlphaTextureOverrideName) ? "_AlphaTex" : collection.shaderAlphaTextureOverrideName, alphaTexture);
                }
            }
            else
            {
                Debug.LogError("[TextureCollectionController] Fail to load texture collection. " + collection.collectionData.spriteCollectionName + " material at " + i + " is null");
            }
        }

        collection.loadedOnce = true;
    }

    /// <summary>
    /// Cuts the material name at the first "_Material" and appends a suffix. For example,
    /// "Icons_Material" gives "Icons_RGB4", or "Icons_Alpha8" for alpha. A name without "_Material"
    /// makes IndexOf return -1, and Substring then throws ArgumentOutOfRangeException.
    /// </summary>
    public static string getTextureName(Material mat, bool isAlpha = false)
    {
        if (isAlpha)
            return mat.name.Substring(0, mat.name.IndexOf("_Material")) + "_Alpha8";
        return mat.name.Substring(0, mat.name.IndexOf("_Material")) + "_RGB4";
    }
}
