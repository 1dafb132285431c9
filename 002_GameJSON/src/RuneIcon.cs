/*
 * Draws a rune as a layered icon button. Init chooses sprite names for the diamond, level,
 * background, race and rare-star layers from the rune's craft type, rune type, element, star count
 * and fever skills, then resets the tint. SetDarken and SetTransparent retint those same layers,
 * scaling each star by a per-star dim factor that Init computes. Both do nothing until Init has
 * stored a rune. Create loads the prefab and can parent it. The shine coroutines scale the icon up
 * and spawn glow effects under it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// RuneIcon
/// </summary>
public class RuneIcon : Button
{
    public enum IconType
    {
        NONE = 0,
        TEST
    }
    //######## Asset ########
    public tk2dSprite diamond_Sprite;
    public tk2dSprite level_Sprite;
    public tk2dSprite race_Sprite;
    public tk2dSprite frame_Sprite;
    public tk2dSprite bg_Sprite;
    public Transform star_container;

    //####### Special Rune #############
    public tk2dSprite specialCraftMode;
    public ParticleSystem backgroundGrow_PS;

    /// <summary>
    /// Set by Init. It stays null until then, and both tint methods skip all work while it is null.
    /// </summary>
    private Rune _rune;

    // Shine down animation
    public GameObject cardIconShinning_Prefab;
    public GameObject cardIconBorderShinning_Prefab;
    public GameObject lightenLayer_GO;
    public GameObject icon_GO;
    public GameObject tk2d_Icon_GO;

    // Rare star list
    public tk2dSprite[] rareStars;
    /// <summary>
    /// Per-star brightness multiplier that the tint methods apply to RGB. It is indexed by the same
    /// i as rareStars, so rareStars must not have more than these ten slots.
    /// </summary>
    private float[] starDims = new float[]{1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f};

    //@ Assets related !!
    public ResourcesManager.TextureLoader.LiquidableAssets[] runeIcon_Assets;

    /// <summary>
    /// Stop and Clear before Play restart the effect from empty, so repeated calls restart it
    /// instead of adding to live particles.
    /// </summary>
    public void PlayBackgroundGrow()
    {
        backgroundGrow_PS.Stop();
        backgroundGrow_PS.Clear();
        backgroundGrow_PS.Play();
    }

    private IconType _iconType;
    /// <summary>
    /// Set the sprite with enum type
    /// </summary>
    public IconType iconType
    {
        get
        {
            return _iconType;
        }
        set
        {
            _iconType = value;
            // The enum member's name, for example "TEST", is used as the sprite name, so renaming
            // a member changes which sprite loads.
            diamond_Sprite.SetSprite(value.ToString());
        }
    }

    /// <summary>
    /// Parent, local position and scale are reset only when a parent is given; without one, the
    /// transform stays as loaded.
    /// </summary>
    public static  RuneIcon Create(Transform parent_T = null)
    {
        RuneIcon item = ResourcesManager.PrefabLoader.Load<RuneIcon>(ResourcesManager.PrefabLoader.ID.RuneIcon_Prefab);

        if (parent_T != null)
        {
            item.transform.parent = parent_T;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
        }

        return item;
    }

    public static RuneIcon Create(Rune rune, Transform parent_T = null)
    {
        // Loading and parenting go through the other overload, and Init then fills in the sprites.
        RuneIcon item = RuneIcon.Create(parent_T);

        item.Init(rune);

        return item;
    }

    public void Init(Rune rune)
    {
        _rune = rune;
        // Textures are requested before the null check. Init(null) still triggers loading, but
        // leaves every sprite and the long-tap handler as they were.
        _CheckIconAssets();

        if (rune != null)
        {
            //Long tap
            onLongTap = () =>
            {
                // Outside the rune tutorial, the popup always opens; during the tutorial, it opens
                // only at the PHASE1_PRECONDITION step. The lambda captures the rune argument
                // passed to this Init call.
                if (!Game.runeTutorialMode || RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_PRECONDITION) {
                    CardViewController_Rune.PopUp(rune, this, () => { });
                }
            };

            if (_rune.specialCraftType == Rune.SpecailCraftType.DEMIGOD_EQUIPMENT)
            {
                // Example: runeType 3 gives "SP_MODE_3". This badge appears only for demigod
                // equipment and is hidden for every other craft type.
                specialCraftMode.SetSprite("SP_MODE_" + ((int)_rune.runeType).ToString());
                specialCraftMode.gameObject.SetActive(true);

            }
            else
            {
                specialCraftMode.gameObject.SetActive(false);
            }


            //####### Diamond #########
            if (_rune.specialCraftType == Rune.SpecailCraftType.DEMIGOD_EQUIPMENT)
            {
                diamond_Sprite.SetSprite("SP_" + string.Format("{0:00}", _rune.runeEquipmentType));
                diamond_Sprite.gameObject.SetActive(true);
            }
            else if (_rune.specialCraftType == Rune.SpecailCraftType.DEMIGOD_SKILL)
            {
                // Demigod skill runes use runeType without padding; for example, 7 gives "SP_M_7".
                diamond_Sprite.SetSprite("SP_M_" + ((int)_rune.runeType).ToString());
                diamond_Sprite.gameObject.SetActive(true);
            }
            else
            {
                // An ordinary rune shows a diamond only when its runeType's integer value is above
                // NONE's.
                if ((int)_rune.runeType > (int)Rune.RuneType.NONE)
                {
                    // Example: runeType 2 with element 4 gives "D02_04". Casting to int first is
                    // what makes the "00" padding apply.
                    diamond_Sprite.SetSprite("D" + string.Format("{0:00}", (int)_rune.runeType) + "_" + string.Format("{0:00}", (int)_rune.element));
                    diamond_Sprite.gameObject.SetActive(true);
                }
                else
                {
                    diamond_Sprite.gameObject.SetActive(false);
                }
            }

            //####### Level #########
            if (_rune.specialCraftType == Rune.SpecailCraftType.DEMIGOD_EQUIPMENT || _rune.specialCraftType == Rune.SpecailCraftType.DEMIGOD_SKILL)
            {
                // Demigod runes never show a level badge, whatever their star count.
                level_Sprite.gameObject.SetActive(false);
            }
            else if (_rune.isEmbedRune)
            {
                // Embedded runes hide the level badge too; their stars are drawn as orange rare
                // stars in the loop below.
                level_Sprite.gameObject.SetActive(false);
            }
            else
            {
                // This needs both a positive star and a runeType above NONE. For example, runeType
                // 1 with star 3 gives "L01_03".
                if (_rune.star > 0 && (int)_rune.runeType > (int)Rune.RuneType.NONE)
                {
                    level_Sprite.gameObject.SetActive(true);
                    level_Sprite.SetSprite("L" + string.Format("{0:00}", (int)_rune.runeType) + "_" + string.Format("{0:00}", _rune.star));
                }
                else
                {
                    level_Sprite.gameObject.SetActive(false);
                }
            }

            //####### Background #########
            if (_rune.star > 1)
            {
                // A background shows only from two stars up, so star 1 or less hides it. For
                // example, star 4 gives "E04".
                bg_Sprite.SetSprite("E" + string.Format("{0:00}", _rune.star));
                bg_Sprite.gameObject.SetActive(true);
            }
            else
            {
                bg_Sprite.gameObject.SetActive(false);
            }

            //####### Race #########
            if ((int)_rune.raceType == (int)Rune.RuneRace.NONE)
            {
                race_Sprite.gameObject.SetActive(false);
            }
            else
            {
                race_Sprite.gameObject.SetActive(true);
                // The race value is zero-padded, so race 2 gives "R02".
                race_Sprite.SetSprite("R" + string.Format("{0:00}", (int)_rune.raceType));
            }

            //################## Rare Star List #################
            for (int i = 0; i < rareStars.Length; i++)
            {
                // Only slots below the star count are shown. Embedded runes use orange stars that
                // can be dimmed; ordinary runes use plain stars, always at full brightness.
                if (_rune.isEmbedRune)
                {
                    if (i < _rune.star)
                    {
                        rareStars[i].SetSprite("starRare_Orange");
                        rareStars[i].gameObject.SetActive(true);                        
                        // A star stays at full brightness only when feverSkills has a non-null
                        // entry at its index with skillType above zero; any missing piece gives
                        // 0.3. Example: star 3 with feverSkills [skillType 2, null] gives dims 1,
                        // 0.3, 0.3.
                        if(_rune.feverSkills != null && i < _rune.feverSkills.Length)
                        {
                            if(_rune.feverSkills[i] != null)
                            {
                                if(_rune.feverSkills[i].skillType > 0)
                                {
                                    starDims[i] = 1f;
                                }
                                else
                                {
                                    starDims[i] = 0.3f;
                                }
                            }
                            else
                            {
                                starDims[i] = 0.3f;
                            }
                        }
                        else
                        {
                            starDims[i] = 0.3f;
                        }
                    }
                    else
                    {
                        // Hidden slots are reset to 1 so a dim value from an earlier Init on this
                        // reused icon does not carry over.
                        starDims[i] = 1f;
                        rareStars[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    // The sprite is reset to the plain star even on slots that end up hidden,
                    // replacing any orange sprite from an earlier embedded rune.
                    starDims[i] = 1f;
                    rareStars[i].SetSprite("starRare");
                    if (i < _rune.star)
                    {
                        rareStars[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        rareStars[i].gameObject.SetActive(false);
                    }
                }
            }

            // SetTransparent(false) leaves the frame alone, but SetDarken(false) runs last and
            // also resets the frame. Together they leave every layer opaque white.
            SetTransparent(false);
            SetDarken(false);
        }
    }

    /// <summary>
    /// Only local y changes; x and z are kept.
    /// </summary>
    public void MoveStarContainer(float y)
    {
        star_container.localPosition = new Vector3(star_container.localPosition.x, y, star_container.localPosition.z);
    }
    
    /// <summary>
    /// Darkening sets layers to 0.3 grey, the frame to 0.4, and each shown star to 0.3 times its
    /// dim, so a dimmed star at 0.3 becomes 0.09. Alpha is forced to 1, which replaces any
    /// transparency.
    /// </summary>
    public void SetDarken(bool isDarken)
    {
        if (_rune != null)
        {
            if (isDarken)
            {
                diamond_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
                level_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
                race_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
                bg_Sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
                frame_Sprite.color = new Color(0.4f, 0.4f, 0.4f, 1f);
                for (int i = 0; i < rareStars.Length; i++)
                {
                    if (i < _rune.star)
                    {
                        rareStars[i].color = new Color(0.3f * starDims[i], 0.3f * starDims[i], 0.3f * starDims[i], 1f);
                    }
                }
            }
            else
            {
                diamond_Sprite.color = new Color(1f, 1f, 1f, 1f);
                level_Sprite.color = new Color(1f, 1f, 1f, 1f);
                race_Sprite.color = new Color(1f, 1f, 1f, 1f);
                bg_Sprite.color = new Color(1f, 1f, 1f, 1f);
                frame_Sprite.color = new Color(1f, 1f, 1f, 1f);
                for (int i = 0; i < rareStars.Length; i++)
                {
                    if (i < _rune.star)
                    {
                        rareStars[i].color = new Color(1f * starDims[i], 1f * starDims[i], 1f * starDims[i], 1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This sets alpha to 0.6 on every layer except the frame, which keeps its tint, and puts RGB
    /// back to white. So after SetDarken(true) it lightens everything but the frame.
    /// </summary>
    public void SetTransparent(bool isTransparent)
    {
        if (_rune != null)
        {
            if (isTransparent)
            {
                diamond_Sprite.color = new Color(1f, 1f, 1f, 0.6f);
                level_Sprite.color = new Color(1f, 1f, 1f, 0.6f);
                race_Sprite.color = new Color(1f, 1f, 1f, 0.6f);
                bg_Sprite.color = new Color(1f, 1f, 1f, 0.6f);
                for (int i = 0; i < rareStars.Length; i++)
                {
                    if(i < _rune.star)
                    {
                        rareStars[i].color = new Color(1f * starDims[i], 1f * starDims[i], 1f * starDims[i], 0.6f);
                    }
                }
            }
            else
            {
                diamond_Sprite.color = new Color(1f, 1f, 1f, 1f);
                level_Sprite.color = new Color(1f, 1f, 1f, 1f);
                race_Sprite.color = new Color(1f, 1f, 1f, 1f);
                bg_Sprite.color = new Color(1f, 1f, 1f, 1f);
                for (int i = 0; i < rareStars.Length; i++)
                {
                    if (i < _rune.star)
                    {
                        rareStars[i].color = new Color(1f * starDims[i], 1f * starDims[i], 1f * starDims[i], 1f);
                    }
                }
            }
        }
    }

    private void _CheckIconAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(runeIcon_Assets, false);
    }

    //########## Animation ###################
    public void PlayAnimationShinningFast()
    {
        StartCoroutine(_PlayAnimationShinningFast());
    }

    /// <summary>
    /// Fast variant: it waits out the 0.3 s scale-up, then spawns both glows and starts the 0.3 s
    /// scale-back in the same frame.
    /// </summary>
    private IEnumerator _PlayAnimationShinningFast()
    {
        // ICON scale up
        iTween.ScaleTo(icon_GO, iTween.Hash("scale", new Vector3(1.12f, 1.12f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
        yield return new WaitForSeconds(0.3f);
        // Icon Shining
        GameObject cardIconShinning = Instantiate(cardIconShinning_Prefab, new Vector3(9999, 9999, 9999), Quaternion.identity) as GameObject;
        // The glow is spawned at 9999 on every axis, then parented under icon_GO at unit scale and
        // moved to its local origin with a -5 z offset.
        cardIconShinning.transform.parent = icon_GO.transform;
        cardIconShinning.transform.localScale = new Vector3(1, 1, 1);
        cardIconShinning.transform.localPosition = new Vector3(0f, 0f, -5f);

        // ICON scale come back
        iTween.ScaleTo(icon_GO, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));

        // BorderShining
        GameObject cardIconBorderShinning = Instantiate(cardIconBorderShinning_Prefab, new Vector3(9999, 9999, 9999), Quaternion.identity) as GameObject;
        cardIconBorderShinning.transform.parent = icon_GO.transform;
        cardIconBorderShinning.transform.localScale = new Vector3(1, 1, 1);
        cardIconBorderShinning.transform.localPosition = new Vector3(0f, 0f, -5f);
    }

    public void PlayAnimationShinning()
    {
        StartCoroutine(_PlayAnimationShinning());
    }

    private IEnumerator _PlayAnimationShinning()
    {
        // Waits one frame before starting. Here the glows spawn in iTween's oncomplete after the
        // 0.3 s scale-up, and the scale-back has an extra 0.8 s delay, so the icon stays enlarged
        // for 0.8 s after the glows appear.
        yield return null;
        // ICON scale up
        iTween.ScaleTo(icon_GO, iTween.Hash("scale", new Vector3(1.12f, 1.12f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true, "oncomplete", new System.Action<object>((newVal) =>
        {
            // Icon Shining
            GameObject cardIconShinning = Instantiate(cardIconShinning_Prefab, new Vector3(9999, 9999, 9999), Quaternion.identity) as GameObject;
            // Placement is the same as in the fast variant.
            cardIconShinning.transform.parent = icon_GO.transform;
            cardIconShinning.transform.localScale = new Vector3(1, 1, 1);
            cardIconShinning.transform.localPosition = new Vector3(0f, 0f, -5f);

            // ICON scale come back
            iTween.ScaleTo(icon_GO, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "delay", 0.8f, "time", 0.3f, "easetype", iTween.EaseType.easeInOutBack, "islocal", true));
            
            // BorderShining
            GameObject cardIconBorderShinning = Instantiate(cardIconBorderShinning_Prefab, new Vector3(9999, 9999, 9999), Quaternion.identity) as GameObject;
            cardIconBorderShinning.transform.parent = icon_GO.transform;
            cardIconBorderShinning.transform.localScale = new Vector3(1, 1, 1);
            cardIconBorderShinning.transform.localPosition = new Vector3(0f, 0f, -5f);
        })));
    }
}
