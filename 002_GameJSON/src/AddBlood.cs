/*
 * Heals the player, picking the amount from one multiplier: above 1000 fills HP to the maximum, up
 * to 1.001 heals that fraction of max HP, and anything between scales the caster's recover stat or
 * the team's summed recover. Activate takes a skill block, shows the heal number and starts
 * HPRecover, which applies the heal after a delay, saves, ends the display and releases the block.
 * FullHPRecover adds an HP bar flash when the caster-based amount would cover the whole bar.
 * Settings live in M*Param wrappers, with flags stored as 0 or 1.
 */
using System.Collections;
using System.Collections.Generic;
using OBDEZA;
using UnityEngine;

public class AddBlood : ActiveSkill
{
    /// <summary>
    /// Optional gate: Activate activates it first, and it must be valid for the heal to run.
    /// </summary>
    private SkillCondition _skillCondition;
    /// <summary>
    /// When non-null, its Value replaces _addHPMultiplier at each activation, so the multiplier can
    /// differ from one use to the next.
    /// </summary>
    private FloatInterface _overrideAddHPMultiplier;
    private MFloatParam _e_addHPMultiplier = new MFloatParam();
    private MIntParam _e_byTeam = new MIntParam(0);
    private MIntParam _e_displayCountOffSet = new MIntParam(0);
    private MIntParam _e_isFever = new MIntParam(0);
    private MBoolParam _e_showExtraIcon = new MBoolParam(false);

    /// <summary>
    /// Fixed-multiplier form. showExtraIcon defaults to true, so the extra icon id is set unless
    /// the caller turns it off.
    /// </summary>
    public AddBlood(float addHPMultiplier, bool byTeam = false, bool displayCountOffSet = false, bool isFever = false, bool showExtraIcon = true, SkillCondition skillCondition = null)
    {
        _addHPMultiplier = addHPMultiplier;
        _byTeam = byTeam;
        _displayCountOffSet = displayCountOffSet;
        _isFever = isFever;
        _showExtraIcon = showExtraIcon;
        if (_showExtraIcon)
        {
            extraSkillIcon = 131114;
        }

        _overrideAddHPMultiplier = null;
        _skillCondition = skillCondition;
    }

    /// <summary>
    /// Same settings, but _addHPMultiplier is only filled from overrideAddHPMultiplier when the
    /// skill activates.
    /// </summary>
    public AddBlood(FloatInterface overrideAddHPMultiplier, bool byTeam = false, bool displayCountOffSet = false, bool isFever = false, bool showExtraIcon = true,
        SkillCondition skillCondition = null)
    {
        _overrideAddHPMultiplier = overrideAddHPMultiplier;
        _byTeam = byTeam;
        _displayCountOffSet = displayCountOffSet;
        _isFever = isFever;
        _showExtraIcon = showExtraIcon;
        if (_showExtraIcon)
        {
            extraSkillIcon = 131114;
        }

        _skillCondition = skillCondition;
    }

    private float _addHPMultiplier
    {
        get => _e_addHPMultiplier.Value;
        set => _e_addHPMultiplier.Value = value;
    }

    /// <summary>
    /// Bools are held as 1 or 0 in an MIntParam, and any stored value other than 1 reads as false.
    /// </summary>
    private bool _byTeam
    {
        get => _e_byTeam.Value == 1;
        set => _e_byTeam.Value = value ? 1 : 0;
    }

    private bool _displayCountOffSet
    {
        get => _e_displayCountOffSet.Value == 1;
        set => _e_displayCountOffSet.Value = value ? 1 : 0;
    }

    private bool _isFever
    {
        get => _e_isFever.Value == 1;
        set => _e_isFever.Value = value ? 1 : 0;
    }

    private bool _showExtraIcon
    {
        get => _e_showExtraIcon.Value;
        set => _e_showExtraIcon.Value = value;
    }

    /// <summary>
    /// Both HP values are truncated to int before comparing, so current 999.6 against max 999.9
    /// already counts as full. Use is also refused when the default monster instance exists and its
    /// playerCanUseSkill flag is false.
    /// </summary>
    public override bool CheckCanUse()
    {
        if ((int)PlayerData.mCurrentHP == (int)PlayerData.mMaxHP || _defaultPlayerMonsterInstance != null && _defaultPlayerMonsterInstance.playerCanUseSkill.isFalse)
        {
            return false;
        }

        return true;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        if (_skillCondition != null)
        {
            _skillCondition.Activate(playerMonster);
        }

        if (_overrideAddHPMultiplier != null)
        {
            // The override is written into the stored multiplier, so every branch below reads the
            // overridden value.
            _addHPMultiplier = _overrideAddHPMultiplier.Value;
        }

        // The block is taken before the check below. The else branch returns it at once; otherwise
        // the coroutines started here release it.
        SkillInstance.AddBlock(this);
        // Fever lets the heal run even when HP is already full.
        if ((PlayerData.mMaxHP != PlayerData.mCurrentHP || _isFever) && (_skillCondition == null || _skillCondition.IsValid()))
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_recoverHP));
            // Values above 1000 mean fill to max: with max 1000 and current 400, the display shows
            // 600 and HPRecover applies 600.1.
            if (_addHPMultiplier > 1000)
            {
                Labyrinth.playerHealingDisplayHandler.GetHeal(PlayerData.mMaxHP - PlayerData.mCurrentHP, false, _displayCountOffSet, _displayCountOffSet);
                CoroutineControl.instance.StartCoroutine(HPRecover(PlayerData.mMaxHP - PlayerData.mCurrentHP + 0.1f));
            }
            else if (_addHPMultiplier <= 1.001f)
            {
                // Adjust some value to prevent hp up the max but actually same skill percent value.
                float healAmt = (PlayerData.mMaxHP * _addHPMultiplier + PlayerData.mCurrentHP > PlayerData.mMaxHP &&
                                 _addHPMultiplier >= 0.9999f && !_isFever) ? (PlayerData.mMaxHP - PlayerData.mCurrentHP) : PlayerData.mMaxHP * _addHPMultiplier;
                // With max 1000 and current 400, a multiplier of 0.3 heals 300. A multiplier of
                // 1.0 would overshoot (1000 + 400 > 1000), so healAmt is cut to 600, unless fever
                // is on, which keeps the full 1000.
                Labyrinth.playerHealingDisplayHandler.GetHeal(healAmt, false, _displayCountOffSet, _displayCountOffSet);
                CoroutineControl.instance.StartCoroutine(HPRecover(healAmt));
            }
            else
            {
                // Between 1.001 and 1000 the multiplier scales recover: caster recover 200 times 5
                // heals 1000. With _byTeam, recovers 200, 150 and 100 sum to 450, which gives
                // 2250.
                float n = playerMonster.mData.mRecover * _addHPMultiplier;
                if (_byTeam)
                {
                    n = 0;
                    foreach (var pm in Labyrinth.LevelPlayerMonster)
                    {
                        n += pm.mData.mRecover;
                    }

                    n *= _addHPMultiplier;
                }

                Labyrinth.playerHealingDisplayHandler.GetHeal(n, false, _displayCountOffSet, _displayCountOffSet);
                CoroutineControl.instance.StartCoroutine(HPRecover(n));
            }

            // Only the caster's recover is used here, whichever branch ran. The flash starts when
            // that amount reaches max HP and also exceeds the missing HP.
            if (playerMonster.mData.mRecover * _addHPMultiplier >= PlayerData.mMaxHP &&
                playerMonster.mData.mRecover * _addHPMultiplier > PlayerData.mMaxHP - PlayerData.mCurrentHP)
            {
                CoroutineControl.instance.StartCoroutine(FullHPRecover());
            }
        }
        else
        {
            GUILibObject.EnableGUIButton();
            SkillInstance.RemoveBlock(this);
        }
    }

    /// <summary>
    /// Waits 0.7 s, then pulses the HP bar sprite's alpha 1 to 0.5 to 1 over 0.5 s on a sine curve,
    /// and releases a block.
    /// </summary>
    IEnumerator FullHPRecover()
    {
        yield return new WaitForSeconds(0.7f);
        Color[] aimFlashList2 = new Color[] {
            new Color(1, 1, 1, 1), new Color(1, 1, 1, 0.5f), new Color(1, 1, 1, 1)
        };
        Labyrinth.newHPBarT.gameObject.AddComponent<Animate_TKSpriteColor>().init(aimFlashList2, 0.5f, CurveMode.SinCurve);

        SkillInstance.RemoveBlock(this);
    }

    /// <summary>
    /// Applies hpr 0.6 s after Activate, then saves unless _displayCountOffSet is set. If the
    /// display target, truncated to int, differs from the truncated heal, it waits a further 0.6 s.
    /// During fever the display is left open.
    /// </summary>
    IEnumerator HPRecover(float hpr)
    {
        yield return new WaitForSeconds(0.6f);
        SkillInstance.lab.HpERcoverEffectPlay();
        SkillInstance.lab.ApplyEffectToPlayer(hpr);
        yield return new WaitForSeconds(0.1f);
        if (_displayCountOffSet == false)
        {
            RestoreGameplay.SaveGame();
        }

        if ((int)Labyrinth.playerHealingDisplayHandler.aimDisplay != (int)hpr)
        {
            yield return new WaitForSeconds(0.6f);
        }

        if (_isFever == false)
        {
            Labyrinth.playerHealingDisplayHandler.EndDisplay();
        }

        SkillInstance.RemoveBlock(this);
    }
}
