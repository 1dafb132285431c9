/*
 * A side footer button that slides along x between a start position and a target position. It
 * swaps sprites for its normal, hover, blocked and info states and can show a badge and a
 * superscript icon. SetUp must run first: it resolves sprite ids by name, fixes both positions
 * from the side, wires taps to the left or right view handler, and resets state. OnEnter and
 * OnExit return their 0.25-second tween time, and the exit completion hides the superscript icon
 * and particles.
 */
using UnityEngine;
//MenuButton_Prefab moves from left/right to center in a specific distance and also support hover process
public class MenuButton_Prefab : Button {
    public TextContent title_TC;

    /// <summary>
    /// Setting the side recomputes both positions: left goes from x -255 to 0 and right from 645 to
    /// 390. For both, y is the footer y from Common plus 210, and z is -100.
    /// </summary>
    public bool IsLeft {
        get { return _left; }
        set {
            _left = value;
            ORIGINPOSITION = new Vector3(
                _left ? -255f : 645f, -750f + Common.GetFooterPositionYByRatio() + 960, -100
            );
            TARGETPOSITION = new Vector3(_left? 0f : 390f, -750f + Common.GetFooterPositionYByRatio() + 960, -100); 

            
        }
    }
    private bool _isBlocked;
    private bool _left;
    private bool _isInfo;
    private Vector3 ORIGINPOSITION;
    private Vector3 TARGETPOSITION;


    public tk2dSprite spriteTexture;
    public string normal_SpriteName;
    public string hover_SpriteName;
    public string block_SpriteName;
    public string info_SpriteName;
    private int _normal_SpriteId;
    private int _hover_SpriteId;
    private int _block_SpriteId;
    private int _info_SpriteId;
    public string presetTitle;

    public Badge new_Badge;

    private Icon buttonSuperScriptIcon;
    public Transform buttonSuperScriptTransform;
    public GameObject buttonSuperScriptParticleEffect;

    public void SetUp(string title, bool isLeft = false, bool isViewButton = true) {
        // Sprite ids are looked up once here; the hover, leave, reset and state setters only
        // assign these cached ids.
        _normal_SpriteId = spriteTexture.GetSpriteIdByName(normal_SpriteName);
        _hover_SpriteId = spriteTexture.GetSpriteIdByName(hover_SpriteName);
        _block_SpriteId = spriteTexture.GetSpriteIdByName(block_SpriteName);
        _info_SpriteId = spriteTexture.GetSpriteIdByName(info_SpriteName);

        IsLeft = isLeft;
        if (isViewButton) {
            // Cleared first so that calling SetUp again does not stack another handler.
            CleanTap();
            if (IsLeft) {
                onTap += delegate () {
                            ViewController.LeftPressed();
                        };
            } else {
                onTap += delegate () {
                            ViewController.RightPressed();
                        };
            }
        }


        // Starts at the off-screen origin so that OnEnter can slide it in.
        transform.localPosition = ORIGINPOSITION;

        Reset();

        title_TC.Text = title;

        // The badge is hidden, then shown only on the left button. On the inventory tab it shows
        // new runes plus new essences (2 and 3 give 5); on the runes tab it shows essences only.
        if (new_Badge != null) {
            new_Badge.SetActive(false);

            if (ViewController.currentViewIndex == ViewIndex.INVENTORY_TAB_LIST) {
                if (Game.runtimeData.user.newRune > 0 || Game.runtimeData.user.newEssence > 0) {
                    if (IsLeft) {
                        new_Badge.SetActive(true);
                        new_Badge.SetBadge(Game.runtimeData.user.newRune + Game.runtimeData.user.newEssence);
                    }
                }
            } else if (ViewController.currentViewIndex == ViewIndex.RUNES_TAB_LIST) {
                if (Game.runtimeData.user.newEssence > 0) {
                    if (IsLeft) {
                        new_Badge.SetActive(true);
                        new_Badge.SetBadge(Game.runtimeData.user.newEssence);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the icon on the first call and only changes its image afterwards. Each call shows
    /// the holder and particles and scales the icon to the holder's x scale.
    /// </summary>
    public void SetUpSuperscriptIcon(IconIndex iconindex)
    {
        if (buttonSuperScriptIcon == null)
        {
            buttonSuperScriptIcon = Icon.Create(buttonSuperScriptTransform, iconindex, IconAnchor.MiddleCenter);
        }
        else
        {
            buttonSuperScriptIcon.SetIcon(iconindex);
        }

        if(buttonSuperScriptParticleEffect != null)
        {
            buttonSuperScriptParticleEffect.SetActive(true);
        }

        buttonSuperScriptTransform.gameObject.SetActive(true);
        buttonSuperScriptIcon.SetScale(buttonSuperScriptTransform.transform.localScale.x);
    }

    /// <summary>
    /// Returns the button to enabled input with the normal sprite, clearing both the info and
    /// blocked states.
    /// </summary>
    public void Reset() {
        enable = true;
        enableHover = true;
        _isInfo = false;
        _isBlocked = false;
        spriteTexture.spriteId = _normal_SpriteId;
    }

    /// <summary>
    /// Info mode disables tap and hover and shows the info sprite. Turning it off re-enables input
    /// and shows the normal sprite.
    /// </summary>
    public bool IsInfo {
        set {
            _isInfo = value;
            enable = !value;
            enableHover = !value;

            if (value) {
                spriteTexture.spriteId = _info_SpriteId;
            } else {
                spriteTexture.spriteId = _normal_SpriteId;
            }
        }
        get {
            return _isInfo;
        }
    }

    /// <summary>
    /// Blocked mode works the same way as info mode, with the block sprite.
    /// </summary>
    public bool IsBlocked {
        set {
            _isBlocked = value;
            enable = !value;
            enableHover = !value;
            if (_isBlocked) {
                spriteTexture.spriteId = _block_SpriteId;
            } else {
                spriteTexture.spriteId = _normal_SpriteId;
            }
        }
        get {
            return _isBlocked;
        }
    }

    public override void Hover() {
        spriteTexture.spriteId = _hover_SpriteId;
        base.Hover();
    }

    /// <summary>
    /// Leave always restores the normal sprite.
    /// </summary>
    public override void Leave() {
        spriteTexture.spriteId = _normal_SpriteId;
        base.Leave();
    }

    /// <summary>
    /// Restores presetTitle, stops any running tween and snaps to the origin, then eases x to the
    /// target with easeOutBack after the given delay. Returns 0.25 so callers can wait for the
    /// slide.
    /// </summary>
    public float OnEnter(float delay = 0f) {
        title_TC.Text = presetTitle;

        iTween.Stop(this.gameObject);
        transform.localPosition = ORIGINPOSITION;

        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", TARGETPOSITION.x,
            "islocal", true,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutBack,
            "delay", delay
        ) );

        return 0.25f;
    }

    /// <summary>
    /// Mirrors OnEnter from the target back to the origin with easeInBack. iTween calls
    /// OnFinishMoving by name when the move completes.
    /// </summary>
    public float OnExit(float delay) {
        iTween.Stop(this.gameObject);
        transform.localPosition = TARGETPOSITION;

        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", ORIGINPOSITION.x,
            "islocal", true,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInBack,
            "delay", delay,
            "oncomplete", "OnFinishMoving"
        ) );

        return 0.25f;
    }

    void FadeInUpdate(float i) {
    }

    void OnFinishMoving() {
        // The superscript holder is hidden only if an icon was ever created; the particles are
        // checked on their own.
        if(buttonSuperScriptIcon != null)
        {
            buttonSuperScriptTransform.gameObject.SetActive(false);
        }

        if(buttonSuperScriptParticleEffect != null)
        {
            buttonSuperScriptParticleEffect.SetActive(false);
        }
    }

    public void SetTextAlignment(TextAlignment alignment)
    {
        title_TC.textmesh.alignment = alignment;
    }

}
