/*
 * Base menu screen that borrows the shared title bar, back, info and left and right menu buttons
 * from ViewController according to its flags, parents and positions them under itself, and plays
 * their enter and exit animations. Setup chooses which elements this view uses and stores its
 * ViewData; SetupBasicComponents, reached through ShouldEnterScene, then places only the elements
 * Setup left non-null, so Setup has to run first. WillEnter loads the configured textures and
 * BeforeDestroy unloads them. ViewData passes parameters between views through string-keyed int
 * and object dictionaries that are allocated on first write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class View : iMonoBehaviour {
    public enum ViewType {
        NORMAL,
        GUILD,
        MULTIPLAY,
        ARENA,
        WARFARE
    }

    /// <summary>
    /// Pairs a material with textures loaded by name from the Textures folder of Resources, so they
    /// can be loaded when the view enters and released when it is destroyed.
    /// </summary>
    [Serializable]
    public class LoadableTexture {
        public Material material;
        public string textureName;
        public string altTexturePropertyName;
        public string altTextureName;
        public Texture2D texture;
        public Texture2D altTexture;
        
        public void Load() {
            texture = Resources.Load("Textures/" + textureName, typeof(Texture2D)) as Texture2D;
            material.mainTexture = texture;

            // The secondary texture is used only when both its shader property name and its
            // texture name are given; it is then set on that property, not as the main texture.
            if (!string.IsNullOrEmpty(altTexturePropertyName) && !string.IsNullOrEmpty(altTextureName)) {
                altTexture = Resources.Load("Textures/" + altTextureName, typeof(Texture2D)) as Texture2D;
                material.SetTexture(altTexturePropertyName, altTexture);
            }
        }
        /// <summary>
        /// Releases only what was loaded: a null main texture is skipped, and the secondary one is
        /// released only when a property name is set and it was loaded.
        /// </summary>
        public void Unload() {
            if (texture != null) {
                Watchdog.Log("[UnloadAsset]" + texture.name);
                Resources.UnloadAsset(texture);
            }
            if (!string.IsNullOrEmpty(altTexturePropertyName) && altTexture != null) {
                Watchdog.Log("[UnloadAsset]" + altTexture.name);
                Resources.UnloadAsset(altTexture);
            }
        }
    }

    public ViewIndex viewIdentifier;

    public bool haveInfoButton;
    public bool haveLeftButton;
    public bool haveRightButton;

    public bool blockFooter;
    public bool noFooter;

    public ViewType viewType = ViewType.NORMAL;

    public MenuTitleBar titleBar;
    public MenuTitleBarBackButton backBtn;
    public MenuTitleBarInfoButton infoBtn;

    /// <summary>
    /// Unlike the info and side buttons, the title bar and back button are used by default.
    /// </summary>
    public bool haveTitleBar = true;
    public bool haveBackButton = true;

    public bool isRequireUI = true;

    // This is for indexing
    protected string _titleName = "NOT SET YET!";

    // This is actual button display name
    protected string _rightBtnName
    {
        // Reads the text currently shown on the shared right button, or empty when ViewController
        // has none.
        get
        {
            if (ViewController.menuBtn_Right != null)
            {
                return ViewController.menuBtn_Right.title_TC.Text;
            }
            return string.Empty;
        }
        // A new title is stored as the preset title on the shared button and, if this view holds
        // its own right button reference, on that too; nothing is stored when the shared button is
        // null.
        set
        {
            if (ViewController.menuBtn_Right != null)
            {
                ViewController.menuBtn_Right.presetTitle = value;
                if (menuBtn_R != null)
                {
                    menuBtn_R.presetTitle = value;
                }
            }
        }
    }

    // This is actual button display name
    protected string _leftBtnName
    {
        // Same as the right button name, against the shared left button.
        get
        {
            if (ViewController.menuBtn_Left != null)
            {
                return ViewController.menuBtn_Left.title_TC.Text;
            }
            return string.Empty;
        }
        set
        {
            if (ViewController.menuBtn_Left != null)
            {
                ViewController.menuBtn_Left.presetTitle = value;
                if (menuBtn_L != null)
                {
                    menuBtn_L.presetTitle = value;
                }
            }
        }
    }

    public MenuButton_Prefab menuBtn_L;
    public MenuButton_Prefab menuBtn_R;

    //parent container

    public ContainerObject mainContainer;

    /// <summary>
    /// Loaded in WillEnter and unloaded in BeforeDestroy.
    /// </summary>
    public LoadableTexture[] loadableTextures;
    public ResourcesManager.TextureLoader.LiquidableAssets[] liquidableAssets;

    /// <summary>
    /// Runs BackPressed and returns false; overrides decide the returned value.
    /// </summary>
    public virtual bool BackPressedNShouldContinueListen()
    {
        BackPressed();

        return false;
    }

    public virtual void BackPressed() { }
    public virtual void InfoPressed() { }
    public virtual void RightPressed() { }
    public virtual void LeftPressed() { }

    public virtual void OnItemTapped(GameObject in_go) { }

    public virtual void SetupTutorial() { }

    /// <summary>
    /// Each element is set up only when Setup left it non-null, so a view that turned a flag off
    /// skips it here.
    /// </summary>
    public virtual void SetupBasicComponents()
    {
        //: UPDATE TITLEBAR
        if (titleBar != null)
        {
            SetupTitleBar();
        }

        //: UPDATE BACKBUTTON
        if (backBtn != null)
        {
            Setup_BackBtn();
        }

        //: UPDATE INFOBUTTON
        if (infoBtn != null)
        {
            Setup_InfoBtn();
        }


        //: UPDATE R_BUTTON
        if (menuBtn_R != null)
        {
            Setup_MenuBtn_R();
        }

        //: UPDATE L_BUTTON
        if (menuBtn_L != null)
        {
            Setup_MenuBtn_L();
        }
    }

    public virtual void Setup_BackBtn()
    {
        backBtn.transform.parent = this.transform;
        backBtn.transform.localPosition = new Vector3(0, -75, -180);
    }

    public virtual void Setup_InfoBtn()
    {
        infoBtn.transform.parent = this.transform;
        infoBtn.transform.localPosition = new Vector3(92, -138, -185);
        ViewController.ResetInfoButton();
    }

    public virtual void SetupTitleBar()
    {
        titleBar.transform.parent = this.transform;
        titleBar.transform.localPosition = new Vector3(640, -115, 50);

        titleBar.Setup(_titleName);

        // Compares against the default _titleName to warn when a subclass never assigned a title;
        // the bar is still set up with the placeholder.
        if(_titleName.Equals("NOT SET YET!"))
        {
            Debug.LogWarning("The Title is not set yet! Fix it ASAP... [" + viewIdentifier + "]");
        }

        titleBar.haveButton = false;
    }

    /// <summary>
    /// Resets the shared left button, then sets this button up with the title read back from the
    /// shared one and adds a click sound to its taps.
    /// </summary>
    public virtual void Setup_MenuBtn_L()
    {
        menuBtn_L.transform.parent = this.transform;

        ViewController.ResetLeftButton();
        menuBtn_L.SetUp(_leftBtnName, true, true);
        menuBtn_L.onTap += () => { AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK); };
    }

    /// <summary>
    /// Mirrors the left button setup, passing false where the left one passes true.
    /// </summary>
    public virtual void Setup_MenuBtn_R()
    {
        menuBtn_R.transform.parent = this.transform;

        ViewController.ResetRightButton();
        menuBtn_R.SetUp(_rightBtnName, false, true);
        menuBtn_R.onTap += () => { AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK); };
    }

    /// <summary>
    /// Creates the Owl and a mask over rect, then opens the dialog; _ContinueOwlDialog alone opens
    /// a dialog without creating them.
    /// </summary>
    protected void _CreateOwlDialog(string message, bool isTransparent, Rect rect, bool destoryOnComplete, Action onComplete)
    {
        Owl.Create(false);
        Common.CreateGameMenuMask(rect, isTransparent);
        _ContinueOwlDialog(message, destoryOnComplete, onComplete);
    }

    protected void _ContinueOwlDialog(string message, bool destoryOnComplete, Action onComplete)
    {
        var dialogBuilder = new DialogBuilder();
        dialogBuilder.Title = message;
        // The single button has an empty label; pressing it removes the Owl and the tutorial mask
        // only when destoryOnComplete is true, then calls onComplete if one was given.
        dialogBuilder.AddButton(string.Empty, () => {
            if (destoryOnComplete)
            {
                Owl.instance.Kill();
                MenuLayer.KillTutorMask();
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }, false, true, 500);
        dialogBuilder.Show();
    }

    /// <summary>
    /// For each element, an enabled flag keeps a reference assigned on the view or falls back to
    /// the shared one from ViewController, while a disabled flag clears it so every later null
    /// check skips the element.
    /// </summary>
    public virtual void Setup(ViewData data)
    {
        viewData = data;

        if (haveTitleBar)
        {
            if (titleBar == null)
            {
                titleBar = ViewController.titleBar;
            }
        }
        else
        {
            titleBar = null;
        }
        if (haveBackButton)
        {
            if (backBtn == null)
            {
                backBtn = ViewController.backBtn;
            }
        }
        else
        {
            backBtn = null;
        }

        if (haveInfoButton)
        {
            if (infoBtn == null)
            {
                infoBtn = ViewController.infoBtn;
            }
        }
        else
        {
            infoBtn = null;
        }
        if (haveRightButton)
        {
            if (menuBtn_R == null)
            {
                menuBtn_R = ViewController.menuBtn_Right;
            }
        }
        else
        {
            menuBtn_R = null;
        }
        if (haveLeftButton)
        {
            if (menuBtn_L == null)
            {
                menuBtn_L = ViewController.menuBtn_Left;
            }
        }
        else
        {
            menuBtn_L = null;
        }
    }

    /// <summary>
    /// Element placement happens here, not in Setup, right before the view is allowed to enter.
    /// </summary>
    public virtual bool ShouldEnterScene()
    {
        SetupBasicComponents();
        return true;
    }

    public virtual void WillEnter()
    {
        // Loads each entry, which also assigns its texture to its material.
        loadableTextures.ToList().ForEach(
            (loadableTexture) => loadableTexture.Load()
        );
    }


    /// <summary>
    /// Starts each present element's enter animation with zero delay, ends the black hole
    /// transition and returns 0.25 as the enter duration.
    /// </summary>
    public virtual float OnEnter()
    {
        if (titleBar != null)
        {
            titleBar.OnEnter(0);
        }
        if (backBtn != null)
        {
            backBtn.OnEnter(0);
        }
        if (infoBtn != null)
        {
            infoBtn.OnEnter(0);
        }
        if (menuBtn_L != null)
        {
            menuBtn_L.OnEnter(0);
        }
        if (menuBtn_R != null)
        {
            menuBtn_R.OnEnter(0);
        }
        if (mainContainer != null)
        {
            mainContainer.OnEnter(0, 0, 0, 0, null);
        }

        BlackHoleWorld_Transition.EndTransition();

        return 0.25f;  //duration
    }

    public virtual void OnEnterDidFinish() { }  //finish of sliding in animation

    public virtual bool ShouldExitScene()
    {
        return true;
    }
    public virtual void OnInOut(float offset) { }
    public virtual void WillExit() { }

    /// <summary>
    /// Mirrors OnEnter without ending a transition, returning the same 0.25 duration.
    /// </summary>
    public virtual float OnExit()
    {
        if (titleBar != null)
        {
            titleBar.OnExit(0);
        }
        if (backBtn != null)
        {
            backBtn.OnExit(0);
        }
        if (infoBtn != null)
        {
            infoBtn.OnExit(0);
        }
        if (menuBtn_L != null)
        {
            menuBtn_L.OnExit(0);
        }
        if (menuBtn_R != null)
        {
            menuBtn_R.OnExit(0);
        }
        if (mainContainer != null)
        {
            mainContainer.OnExit(0, 0, 0, 0, null);
        }
        return 0.25f;  //duration
    }

    /// <summary>
    /// Optional hook for a view switch; when it is unset, SwitchingView clears
    /// ViewController.waiting itself.
    /// </summary>
    public Action onSwitchingView;

    public void SwitchingView()
    {
        if (onSwitchingView != null) {
            onSwitchingView();
        } else {
            ViewController.waiting = false;
        }
    }

    public virtual void OnExitDidFinish() { }

    /// <summary>
    /// Null entries are skipped, and each remaining entry releases only what it loaded.
    /// </summary>
    public void BeforeDestroy() {
        loadableTextures.ToList().ForEach((loadableTexture) => {
            if (loadableTexture != null) {
                loadableTexture.Unload();
            }
        });
    }

    protected ViewData _viewData;

    public ViewData viewData
    {
        get
        {
            return _viewData;
        }
        set
        {
            _viewData = value;
        }
    }

    //! Avoid wrapping another class for simply the dictionaries
    public class ViewData
    {
        /// <summary>
        /// Plain field, kept outside the parameter dictionaries.
        /// </summary>
        public ViewIndex backViewIndex;

        private Dictionary<string, object> _objDictionary;

        private Dictionary<string, int> _intDictionary;
        
        /// <summary>
        /// Both dictionaries start null and are created with capacity 2 on first write, so a view
        /// that passes no parameters allocates nothing.
        /// </summary>
        private void _lazyAllocIntDictionary()
        {
            if (_intDictionary == null)
            {
                _intDictionary = new Dictionary<string, int>(2);
            }
        }
        
        private void _lazyAllocObjDictionary()
        {
            if (_objDictionary == null)
            {
                _objDictionary = new Dictionary<string, object>(2);
            }
        }
        
        /// <summary>
        /// Returns 0 both for a missing key and for a stored 0; containsParamWithKey tells them
        /// apart.
        /// </summary>
        public int paramInt(string key)
        {
            if (_intDictionary != null)
            {
                int value;
                if (_intDictionary.TryGetValue(key, out value))
                {
                    return value;
                }
            }

            return 0;
        }
        
        /// <summary>
        /// Overwrites any existing value for the key instead of throwing, as Dictionary.Add would
        /// on a duplicate.
        /// </summary>
        public void setParamInt(string key, int value)
        {
            _lazyAllocIntDictionary();
            if (_intDictionary.ContainsKey(key))
            {
                _intDictionary.Remove(key);
            }

            _intDictionary.Add(key, value);
        }

        /// <summary>
        /// Checks both dictionaries, so a key set only as an object also counts; with neither
        /// allocated the answer is false.
        /// </summary>
        public bool containsParamWithKey(string key)
        {
            if (_intDictionary == null && _objDictionary == null)
            {
                return false;
            }

            if (_intDictionary != null && _intDictionary.ContainsKey(key))
            {
                return true;
            }

            if (_objDictionary != null && _objDictionary.ContainsKey(key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Missing keys and stored nulls both give default(T); a stored value of another type makes
        /// the cast throw InvalidCastException, e.g. an int read as long.
        /// </summary>
        public T paramObject<T>(string key)
        {
            object value = paramObject(key);
            if (value == null)
            {
                return default(T);
            }
            
            return (T)value;
        }

        public object paramObject(string key)
        {
            if (_objDictionary != null)
            {
                object value;
                if (_objDictionary.TryGetValue(key, out value))
                {
                    return value;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Same overwrite rule as setParamInt; a stored null reads back like a missing key
        /// everywhere except containsParamWithKey.
        /// </summary>
        public void setParamObject(string key, object value)
        {
            _lazyAllocObjDictionary();
            if (_objDictionary.ContainsKey(key))
            {
                _objDictionary.Remove(key);
            }
            
            _objDictionary.Add(key, value);
        }



        // special keys
        public int customInt
        {
            get
            {
                // Reserved key name in the int dictionary; a setParamInt call with the same key
                // reads and writes this same value.
                return paramInt("__customInt");
            }

            set
            {
                setParamInt("__customInt", value);
            }
        }

        public object customObject
        {
            get
            {
                // Object counterpart of customInt, under its own reserved key.
                return paramObject("__customObject");
            }

            set
            {
                setParamObject("__customObject", value);
            }
        }
    }


    /// <summary>
    /// Adds the given assets whose material is not listed yet
    /// </summary>
    /// <param name="inLiquidableAssets"></param>
    public void Add(ResourcesManager.TextureLoader.LiquidableAssets[] inLiquidableAssets)
    {
        Debug.Log("BEFORE liquidableAsset size: " + liquidableAssets.Length);

        var liquidableAssetsList = liquidableAssets.ToList();

        // Matches by material name and keeps the existing entry on a clash; because accepted
        // entries join the list at once, duplicates inside the input are dropped too. Example:
        // existing A and B plus input B, C, C give A, B, C.
        for (int i = 0; i < inLiquidableAssets.Length; i++)
        {
            if (!liquidableAssetsList.Exists(x => x.material.name == inLiquidableAssets[i].material.name))
            {
                liquidableAssetsList.Add(inLiquidableAssets[i]);
            }
        }

        // Replaces the array instead of resizing it, so references to the old array keep the old
        // contents.
        liquidableAssets = liquidableAssetsList.ToArray();

        Debug.Log("AFTER liquidableAsset size: " + liquidableAssets.Length);
    }
}
