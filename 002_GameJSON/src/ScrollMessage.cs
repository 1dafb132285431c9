/*
 * Shows text in a scrollable, masked panel. Setup either creates its own TextMesh from a string or
 * adopts a caller's TextContent, then places it under textRoot with the chosen alignment. It also
 * routes finger events from its Button, an optional GUI_Button and the global iTouch events into
 * an iScroll. UpdateScrollConfig builds that iScroll and a ScrollBarDialog from the text height
 * and scrollAreaHeight. Update then drives the scroll each frame and moves the bar to match the
 * text. The width and height setters resize the collider and masks, and a height change rebuilds
 * the scroll setup.
 */
using UnityEngine;
using System;
using ResourcesManager;


public class ScrollMessage : iMonoBehaviour {
	public TextMesh text_TM;
	public Renderer text_TM_Renderer;
	/// <summary>
	/// The string Setup overwrites this with Common.SCROLL_ALIGN_LEFT_X and uses it as both the
	/// line width and the left offset.
	/// </summary>
	public float lineLength;

	public Transform center;
	/// <summary>
	/// Null until UpdateScrollConfig runs with text present; Update checks it before scrolling.
	/// </summary>
	public iScroll scroll;
	private Button _button;
	public Transform textRoot;
	public ContainerObject container;
	public tk2dSlicedSprite sprite;
	public Material text_mat;
    public Transform UserReturnRewardCheckinBoxContainer;
    public Transform UserPackageLoginIconsContainer;

    public Camera specifiedCamera;

    public float scrollAreaWidth = 420.0f;
    public float scrollAreaHeight = 420.0f;

    public float textMargin;
    /// <summary>
    /// UpdateScrollConfig destroys and recreates this, and OnDestroy destroys it explicitly.
    /// </summary>
    public ScrollBarDialog scrollBar;
    public float ScrollBarX;
    public bool scrollBarAlwaysShow = true;
    public bool scrollBarNeverShowAtStart = true;

    /// <summary>
    /// Passed to each new iScroll that UpdateScrollConfig builds.
    /// </summary>
    public Action _asClickAction = null;

    public tk2dUIMask upperMask;
    public tk2dUIMask lowerMask;

    /// <summary>
    /// Applied together with supportRichText in the string Setup and set directly by setIsRichText.
    /// </summary>
    private bool isRichText = true;
    private bool isBackgroundSpriteVisible = true;
    /// <summary>
    /// Holds the character size from before fontScale was applied. For example, charSize 10 with
    /// fontScale 1.5 gives 15; a later call with charSize -1 and fontScale 2 restores 10 and gives
    /// 20.
    /// </summary>
    private float unscaledCharSize;

	/// <summary>
	/// Write-only. It sets the color on the renderer's current material.
	/// </summary>
	public Color textColor
	{
		set
		{
			this.text_TM_Renderer.material.color = value;
		}
	}

    /// <summary>
    /// Each Create variant loads a different prefab ID at the shared plusDepth z.
    /// </summary>
    public static ScrollMessage Create()
    {
        return ResourcesManager.PrefabLoader.Load<ScrollMessage>(ResourcesManager.PrefabLoader.ID.ScrollMessage_Prefab, new Vector3(0, 0, ViewController.plusDepth));
    }
	public static ScrollMessage CreateBig()
	{
		return ResourcesManager.PrefabLoader.Load<ScrollMessage>(ResourcesManager.PrefabLoader.ID.ScrollMessage_Big_Prefab, new Vector3(0, 0, ViewController.plusDepth));
	}
	public static ScrollMessage CreateSmall()
	{
		return ResourcesManager.PrefabLoader.Load<ScrollMessage>(ResourcesManager.PrefabLoader.ID.ScrollMessage_Small_Prefab, new Vector3(0, 0, ViewController.plusDepth));
	}
	public static ScrollMessage CreateExtraSmall()
	{
		return ResourcesManager.PrefabLoader.Load<ScrollMessage>(ResourcesManager.PrefabLoader.ID.ScrollMessage_extraSmall_Prefab, new Vector3(0, 0, ViewController.plusDepth));
	}
	public static ScrollMessage CreateBot()
	{
		return ResourcesManager.PrefabLoader.Load<ScrollMessage>(ResourcesManager.PrefabLoader.ID.ScrollMessage_Bot_Prefab, new Vector3(0, 0, ViewController.plusDepth));
	}

	public void Setup( string str , DialogBuilder.ScrollTextAlign alignment = DialogBuilder.ScrollTextAlign.Left,
		bool breakByWords = false , bool lineBreak = true , bool alwaysShow = true , float charSize = -1 , float lineSpacing = 1, float fontScale = 1, bool alignLeft = false, bool supportRichText = true , Camera camera = null, bool useGUIButton = false, Action asClickAction = null)
	{
        lineLength = Common.SCROLL_ALIGN_LEFT_X;
        specifiedCamera = camera;
        
        // The text mesh is created only once; later calls reuse it.
        if (text_TM == null)
        {
			text_TM = GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, ViewController.plusDepth), Quaternion.identity).GetComponent<TextMesh>();
			text_TM_Renderer = text_TM.GetComponent<Renderer>();
            text_TM.richText = supportRichText;
			textColor = new Color(1,1,1,1);
		}

		text_TM.richText = isRichText && supportRichText;
        // A charSize of -1 keeps the remembered unscaled size, or the prefab's size on the first
        // call.
        if (charSize != -1)
        {
            text_TM.characterSize = charSize;
        }
        else if (unscaledCharSize > 0)
        {
            text_TM.characterSize = unscaledCharSize;
        }
        unscaledCharSize = text_TM.characterSize;

        TextContent textContent = text_TM.GetComponent<TextContent>();
        // This multiplies the size before any earlier fontScale, so repeated calls do not compound.
        text_TM.characterSize *= fontScale;
        text_TM.lineSpacing = lineSpacing;

        text_TM.alignment = TextAlignment.Left;

        // Only a true argument is written, so passing false leaves any earlier word-break setting
        // in place.
        if (breakByWords)
            textContent.breakByWords = breakByWords;

        textContent.autoLineBreak = lineBreak;
        textContent.lineLength = lineLength;
        textContent.Text = str;

        // Copies the font's glyph texture into the panel's own material, so the text draws with
        // text_mat instead of the font's material.
        Texture tex = text_TM.font.material.mainTexture;
        text_mat.mainTexture = tex;
		text_TM_Renderer.material = text_mat;
        text_TM.gameObject.transform.parent = textRoot;
        text_TM.gameObject.transform.localScale = Vector3.one;

        switch (alignment)
        {
            case DialogBuilder.ScrollTextAlign.Center:
				text_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(0, 0, 0);
                text_TM.alignment = TextAlignment.Center;
                text_TM.anchor = TextAnchor.UpperCenter;
                break;
            case DialogBuilder.ScrollTextAlign.Inherit:
            case DialogBuilder.ScrollTextAlign.Left:
                // Left and Inherit shift the text left by half the line length; a lineLength of
                // 400 puts it at x -200. Other alignments use half the rendered width.
                text_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(-lineLength / 2, 0, 0);
                text_TM.alignment = TextAlignment.Left;
                text_TM.anchor = TextAnchor.UpperLeft;
                break;
            default:
				text_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3((-text_TM_Renderer.bounds.size.x / 2), 0, 0);
                text_TM.alignment = TextAlignment.Left;
                text_TM.anchor = TextAnchor.UpperLeft;
                break;
        }
		
		// Earlier handlers are removed before they are added again, so repeated Setup calls do not
		// stack them. The global removals run only once a scroll exists from an earlier call.
		if (_button != null)
		{
			_button.onFingerDown -= _OnFingerDown;
		}
		
		_button = this.GetComponent<Button>();	
		if (scroll != null)
		{
			iTouch.onGlobalFingerMove -= _OnFingerMove;
			iTouch.onGlobalFingerUp   -= _OnFingerUp;
		}
		
        if (useGUIButton)
        {
            BoxCollider bc = gameObject.GetComponent<BoxCollider>();
            // For GUI-layer input, the collider becomes a trigger with a kinematic, gravity-free
            // rigidbody. The GUI_Button's existing events are cleared before the finger-down
            // handler is added.
            bc.isTrigger = true;
            gameObject.layer = LayerMask.NameToLayer("GUI");
            Rigidbody rb = gameObject.GetComponent<Rigidbody>();
            if (rb == null)
                rb = gameObject.AddComponent<Rigidbody>();
            
            rb.useGravity = false;
            rb.isKinematic = true;
            
            GUI_Button guiBtn = gameObject.AddComponent<GUI_Button>();
            guiBtn.EmptyButtonEvent();
            guiBtn.buttonDownWithFingerPosEvent += _OnFingerDownForGUIButton;
        }

		_button.onFingerDown += _OnFingerDown;
		
		iTouch.onGlobalFingerMove += _OnFingerMove;
		iTouch.onGlobalFingerUp   += _OnFingerUp;

		// Runs after the new text is set, so the scroll and bar are sized from its height. This
		// overload always passes false for neverShowAtStart.
		UpdateScrollConfig(alwaysShow, false);
        
        setBackgroundSpriteVisibility(isBackgroundSpriteVisible);

        _asClickAction = asClickAction;
	}

    public void Setup(TextContent tc, float height, DialogBuilder.ScrollTextAlign textAlign = DialogBuilder.ScrollTextAlign.Left, bool alwaysShow = true, bool neverShowAtStartTime = false, Camera camera = null, bool useGUIButton = false, Action asClickAction = null)
    {
        specifiedCamera = camera;
        // Any other text mesh created earlier is destroyed, and the caller's TextContent is adopted in
        // its place.
        if (text_TM != null && text_TM.gameObject != tc.gameObject)
        {
            UnityEngine.GameObject.Destroy(text_TM.gameObject);
            text_TM = null;
        }

        text_TM = tc.gameObject.GetComponent<TextMesh>();
        text_TM_Renderer = text_TM.GetComponent<Renderer>();

        Texture tex = text_TM.font.material.mainTexture;
        text_mat.mainTexture = tex;
        text_TM_Renderer.material = text_mat;
        text_TM.gameObject.transform.parent = textRoot;

        setIsRichText(isRichText);

        // Left and Inherit offset the text by half its rendered width. Other alignments leave its
        // position as it was.
        switch (textAlign)
        {
            case DialogBuilder.ScrollTextAlign.Center:
                text_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(0, 0, 0);
                text_TM.alignment = TextAlignment.Center;
                text_TM.anchor = TextAnchor.UpperCenter;
                break;
            case DialogBuilder.ScrollTextAlign.Left:
            case DialogBuilder.ScrollTextAlign.Inherit:
                text_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3((-text_TM_Renderer.bounds.size.x / 2), 0, 0);
                text_TM.alignment = TextAlignment.Left;
                text_TM.anchor = TextAnchor.UpperLeft;
                break;
        }

        _button = this.GetComponent<Button>();
        
        if (useGUIButton)
        {
            BoxCollider bc = gameObject.GetComponent<BoxCollider>();
            bc.isTrigger = true;
            gameObject.layer = LayerMask.NameToLayer("GUI");
            GUI_Button guiBtn = gameObject.AddComponent<GUI_Button>();
            guiBtn.EmptyButtonEvent();
            guiBtn.buttonDownWithFingerPosEvent += _OnFingerDownForGUIButton;
        }

        // No earlier handlers are removed first in this overload.
        _button.onFingerDown += _OnFingerDown;
        
        iTouch.onGlobalFingerMove += _OnFingerMove;
        iTouch.onGlobalFingerUp += _OnFingerUp;

        // The height must be stored before UpdateScrollConfig so the scroll and bar use it.
        scrollAreaHeight = height;
		UpdateScrollConfig(alwaysShow, neverShowAtStartTime);

        setBackgroundSpriteVisibility(isBackgroundSpriteVisible);

        _asClickAction = asClickAction;
    }

    public void OnEnter(float delay = 0)
    {
        // Both methods forward only the delay and pass zero for the container's other three
        // arguments.
        container.OnEnter(delay, 0, 0, 0);
    }
    
    public void OnExit(float delay = 0)
    {
        container.OnExit(delay,0,0, 0);
    }

	public void OnDestroy()
	{
		iTouch.onGlobalFingerMove -= _OnFingerMove;
		iTouch.onGlobalFingerUp   -= _OnFingerUp;

		if (scrollBar != null)
			GameObject.Destroy (scrollBar.gameObject);
	}

	void Update()
    {
        // The bar is created together with the scroll, so it is present whenever the scroll is. It
        // follows the text's current local y.
        if (scroll != null)
        {
            scroll.OnUpdate();
            scrollBar.MoveY(text_TM.transform.localPosition.y);
        }

    }
    
    // adjust for GUI layer button
    void _OnFingerDownForGUIButton(Vector2 fingerPos)
    {
        scroll.OnFingerDown(fingerPos.getRelativeVector(specifiedCamera, true));
    }
    
    void _OnFingerDown(Vector2 fingerPos)
    {        
        // Assumes UpdateScrollConfig has already built `scroll`. This converts the position with a
        // false flag, while the GUI variant above passes true.
        scroll.OnFingerDown(fingerPos.getRelativeVector(specifiedCamera, false));
    }

	void _OnFingerMove(Vector2 fingerPos)
	{
        // Check if text height is bigger than zoneHeight
        if (Common.GetAccurateBoundHeight(text_TM) < collider.bounds.size.y)
            return;
        // Dragging happens only when the text is at least as tall as the collider; text 300 high
        // in a 420-high collider returns early.
        scroll.OnFingerMove(fingerPos.getRelativeVector(specifiedCamera, false));
	}

	void _OnFingerUp()
	{
		// Subscribed globally, so any finger release reaches the scroll.
		scroll.OnFingerUp();
	}

    public void setScrollAreaWidth(float width)
    {
        scrollAreaWidth = width;
        BoxCollider bc = this.GetComponent<BoxCollider>();
        if (bc != null)
        {
            // Sets the collider to width by height with zero depth. The masks become 5000-high
            // strips of the new width. The scroll setup is not rebuilt here.
            bc.size = scrollAreaWidth * Vector2.right + scrollAreaHeight * Vector2.up;
        }

        if (upperMask != null)
        {
            upperMask.size = new Vector2(scrollAreaWidth, 5000);
            upperMask.Build();
        }

        if (lowerMask != null)
        {
            lowerMask.size = new Vector2(scrollAreaWidth, 5000);
            lowerMask.Build();
        }
    }

    public void setScrollAreaHeight(float height)
    {
        scrollAreaHeight = height;
        BoxCollider bc = this.GetComponent<BoxCollider>();
        if (bc != null)
        {
            bc.size = scrollAreaWidth * Vector2.right + scrollAreaHeight * Vector2.up;
            // Centering at minus half the height makes the box span from 0 down to -height; 420
            // gives a center of -210. The masks are then placed at those two edges.
            bc.center = new Vector3(0, -1 * scrollAreaHeight / 2, 0);
        }

        upperMask.transform.localPosition = new Vector3(upperMask.transform.localPosition.x, 0, upperMask.transform.localPosition.z);
        lowerMask.transform.localPosition = new Vector3(lowerMask.transform.localPosition.x, -1 * scrollAreaHeight, lowerMask.transform.localPosition.z);

        // Rebuilds the scroll with the stored bar flags so it uses the new height.
        UpdateScrollConfig(scrollBarAlwaysShow, scrollBarNeverShowAtStart);
    }

    private void UpdateScrollConfig(bool scrollBarAlwaysShow, bool scrollBarNeverShowAtStart)
    {
        this.scrollBarAlwaysShow = scrollBarAlwaysShow;
        this.scrollBarNeverShowAtStart = scrollBarNeverShowAtStart;

        if (text_TM != null)
        {
            float textHeight = Common.GetAccurateBoundHeight(text_TM);
            // Each call replaces the iScroll with a new one built from the current text and area
            // heights.
            scroll = new iScroll(text_TM.gameObject, Common.GetAccurateBoundHeight(text_TM), scrollAreaHeight, null, _asClickAction);
            if (scrollBar != null)
                GameObject.Destroy(scrollBar.gameObject);
            scrollBar = ScrollBarDialog.Create(this.gameObject, scrollAreaHeight, textHeight, scrollBarAlwaysShow, scrollBarNeverShowAtStart);
            scrollBar.gameObject.transform.parent = container.transform;
			
            float scrollBarCenterPositionY = 0.0f;
			// The bar's y follows the background anchor: 0 for top anchors, the full height for
			// bottom anchors, and half otherwise, so a height of 420 gives 210.
			if (sprite != null) {
				switch (sprite.anchor) {
					case tk2dBaseSprite.Anchor.UpperLeft:
					case tk2dBaseSprite.Anchor.UpperCenter:
					case tk2dBaseSprite.Anchor.UpperRight:
						scrollBarCenterPositionY = 0.0f;
						break;
					case tk2dBaseSprite.Anchor.LowerLeft:
					case tk2dBaseSprite.Anchor.LowerCenter:
					case tk2dBaseSprite.Anchor.LowerRight:
						scrollBarCenterPositionY = scrollAreaHeight;
						break;
					default :
						scrollBarCenterPositionY = scrollAreaHeight/2;
						break;
				}
			} else {
				scrollBarCenterPositionY = scrollAreaHeight/2;
			}
			
            // A ScrollBarX of 0 means automatic placement at half the collider width plus 5; a
            // 420-wide collider gives 215.
            scrollBar.gameObject.transform.localPosition = new Vector3(ScrollBarX == 0 ? collider.bounds.size.x / 2 + 5.0f : ScrollBarX, scrollBarCenterPositionY, -5.0f);
            scrollBar.gameObject.transform.localScale = Vector3.one;
        }
    }

    public void setIsRichText(bool isRich)
    {
        // Stored so that later Setup calls apply the same setting.
        isRichText = isRich;
        if (text_TM != null)
        {
            text_TM.richText = isRichText;
        }
    }
    
    public void setBackgroundSpriteVisibility(bool visible, float backgroundAlpha = 0.5f)
    {
        isBackgroundSpriteVisible = visible;
        if (sprite != null)
        {
            // Keeps the sprite's RGB and sets alpha to backgroundAlpha or to 0. The stored flag is
            // reapplied on every Setup with the default alpha of 0.5.
            sprite.color = new Color(this.sprite.color.r, this.sprite.color.g, this.sprite.color.b, visible? backgroundAlpha: 0);
        }
    }
}
