/*
 * Builds and drives a tappable icon for a RuneEssence. Create loads the icon prefab and can parent
 * it. Init then stores the essence and requests the icon's UI textures. For a non-null essence it
 * also picks sprites by rarity, shows that many stars and wires a long tap that opens the essence
 * card view. SetDarken and SetTransparent both recolour the diamond and the visible stars, so
 * whichever is called last decides their colour; both do nothing until Init has stored a non-null
 * essence.
 */
using UnityEngine;
using LitJson;

public class EssenceIcon : Button
{
	public tk2dSprite diamond_Sprite;
	public tk2dSprite bg_Sprite;
    public tk2dSprite frame_Sprite;

    public Transform star_container; 
    public ParticleSystem backgroundGrow_PS;

    RuneEssence _runeEssence = null;

    public GameObject cardIconShinning_Prefab;
    public GameObject cardIconBorderShinning_Prefab;
    public GameObject lightenLayer_GO = null;
    public GameObject icon_GO = null;
    public GameObject tk2d_Icon_GO = null;
    public tk2dSprite[] rareStars = null;
    

    /// <summary>
    /// Texture groups passed to TextureLoader.LoadUIMaterialsTextures, with false as the second
    /// argument, on every Init.
    /// </summary>
    public ResourcesManager.TextureLoader.LiquidableAssets[] essenceIcon_Assets;
    public enum IconType
    {
        NONE,
        TEST
    }
    IconType _iconType = IconType.NONE;

    /// <summary>
    /// Stop and Clear before Play restart the effect from no particles, even if it is already
    /// running.
    /// </summary>
    public void PlayBackgroundGrow()
    {
        backgroundGrow_PS.Stop();
        backgroundGrow_PS.Clear();
        backgroundGrow_PS.Play();
    }

    /// <summary>
    /// Setting the type also switches the diamond to the sprite named after the enum value, e.g.
    /// TEST selects sprite "TEST"; Init overwrites that sprite for a non-null essence.
    /// </summary>
    public IconType iconType
    {
        set
        {
            _iconType = value;
            diamond_Sprite.SetSprite(value.ToString());
        }
        get
        {
            return _iconType;
        }
    }

    /// <summary>
    /// Without a parent the loaded icon keeps its prefab transform; with one it is reparented and
    /// reset to the parent's origin at unit scale.
    /// </summary>
    static public EssenceIcon Create(Transform parent_T = null)
    {
        EssenceIcon essenceIcon = ResourcesManager.PrefabLoader.Load<EssenceIcon>(ResourcesManager.PrefabLoader.ID.EssenceIcon_Prefab);

        if (parent_T != null)
        {
            essenceIcon.transform.parent = parent_T;
            essenceIcon.transform.localPosition = Vector3.zero;
            essenceIcon.transform.localScale = Vector3.one;
        }

        return essenceIcon;
    }

    /// <summary>
    /// Places the icon first, then Init sets its visuals for the given essence.
    /// </summary>
    static public EssenceIcon Create(RuneEssence runeEssence, Transform parent_T = null)
    {
        EssenceIcon essenceIcon = Create(parent_T);
        essenceIcon.Init(runeEssence);
        return essenceIcon;
    }

    /// <summary>
    /// A null essence still replaces the stored one and loads textures, but leaves sprites, stars,
    /// colours and the long-tap handler as they were.
    /// </summary>
    public void Init(RuneEssence runeEssence)
    {
        _runeEssence = runeEssence;
        _CheckIconAssets();
        if (runeEssence != null)
        {
            // Assignment replaces any earlier long-tap handler; the closure captures this call's
            // essence, not the field, so a later Init with null does not change what it opens.
            onLongTap = delegate ()
            {
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                CardViewController_RuneEssence.PopUp(runeEssence, this, delegate { });
            };
            // Sprite names come from the two-digit rarity: rare 3 gives diamond "RS03_00" and
            // background "E03"; rare 1 or lower hides the background instead.
            diamond_Sprite.SetSprite("RS" + string.Format("{0:00}", _runeEssence.rare) + "_" + string.Format("{0:00}", 0));
            if (_runeEssence.rare > 1)
            {
                bg_Sprite.SetSprite("E" + string.Format("{0:00}", _runeEssence.rare));
                bg_Sprite.gameObject.SetActive(true);
            }
            else
            {
                bg_Sprite.gameObject.SetActive(false);
            }
            // Shows one star per rarity level in array order and hides the rest, e.g. rare 3 with
            // five stars shows indexes 0 to 2.
            for (int i = 0; i < rareStars.Length; i++)
            {
                if (i < _runeEssence.rare)
                {
                    rareStars[i].gameObject.SetActive(true);
                    rareStars[i].color = new Color(1, 1, 1, 1);
                }
                else
                {
                    rareStars[i].gameObject.SetActive(false);
                }
            }

            // Both calls end at full white, undoing darkening or transparency left over from an
            // earlier essence.
            SetTransparent(false);
            SetDarken(false);
        }
           
           
    }
    public void MoveStarContainer(float y)
    {
        star_container.localPosition = new Vector3(star_container.localPosition.x, y, star_container.localPosition.z);
    }
    /// <summary>
    /// Darkening uses 0.3 grey at full alpha; only stars below the rarity are recoloured, hidden
    /// ones keep their previous colour.
    /// </summary>
    public void SetDarken(bool isDarken)
    {
        if (_runeEssence != null)
        {
            if (isDarken)
            {
                diamond_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1);
                for (int i = 0; i < rareStars.Length; i++)
                {
                    if (i < _runeEssence.rare)
                    {
                        rareStars[i].color = new Color(0.3f, 0.3f, 0.3f, 1);
                    }
                }
            }
            else
            {
                diamond_Sprite.color = new Color(1, 1, 1, 1);
                for (int i = 0; i < rareStars.Length; i++)
                {
                    if (i < _runeEssence.rare)
                    {
                        rareStars[i].color = new Color(1, 1, 1, 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Transparency keeps full colour at 0.6 alpha; turning it off writes the same colours as
    /// SetDarken(false), so the two states do not combine.
    /// </summary>
    public void SetTransparent(bool isTransparent)
    {
        if (_runeEssence != null)
        {
            if (isTransparent)
            {
                diamond_Sprite.color = new Color(1, 1, 1, 0.6f);
                for (int i = 0; i < rareStars.Length; i++)
                {
                    if (i < _runeEssence.rare)
                    {
                        rareStars[i].color = new Color(1, 1, 1, 0.6f);
                    }
                }
            }
            else
            {
                diamond_Sprite.color = new Color(1, 1, 1, 1);
                for (int i = 0; i < rareStars.Length; i++)
                {
                    if (i < _runeEssence.rare)
                    {
                        rareStars[i].color = new Color(1, 1, 1, 1);
                    }
                }
            }
        }
    }

    void _CheckIconAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(essenceIcon_Assets, false);
    }

}
