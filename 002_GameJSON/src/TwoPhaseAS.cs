/*
 * Defines player active skills that, when used, play a sound and add a two-phase status to the
 * labyrinth, plus the status class used by the 1889 variant. TwoPhaseAS gives each phase a turn
 * count and sums them into the status duration. TwoPhaseASFor1862 and TwoPhaseASFor1889 fix the
 * duration at 99999 and pass a SkillCondition that moves the status from the phase 1 outcome to
 * the phase 2 outcome. Their optional overcharge rune spawns a shared effect and blocks the
 * floor-attribute minigame until the first whole round in which the puzzle has moved.
 * TwoPhaseASStatusFor1889 grows a counter by 3 at every end round, which drives its icon tier and
 * phase-1 attack rate, and writes itself into the shared int save array in the same field order
 * its load constructor reads back.
 */
using UnityEngine;
using System;

// 2 阶段技能
public class TwoPhaseAS : PlayerStatusActiveSkill
{
    //=============================================
    //============ Member Variables ===============
    //=============================================
    public int _phase1Turn;
    /// <summary>
    /// Both phase turn counts are only summed into _numOfTurn in the constructor and forwarded
    /// unchanged to the status; the defaults of 1 and 1 give a total of 2.
    /// </summary>
    public int _phase2Turn;
    public IconIndex _iconIndex;
    public SkillOutcome _phase1SkillOutcome;
    public SkillOutcome _phase2SkillOutcome;
    /// <summary>
    /// 显示技能给玩家看(第一阶段)
    /// </summary>
    private bool _phase1DisplayHint;
    /// <summary>
    /// 显示技能给玩家看(第二阶段)
    /// </summary>
    private bool _phase2DisplayHint;

    /// <summary>
    /// Forwarded unchanged to TwoPhaseASStatus on activation; nothing in this class reads it.
    /// </summary>
    private bool _checkAllDieToPhase2;

    /// <summary>
    /// Optional extra gate for CheckCanUse; a null delegate adds no condition.
    /// </summary>
    Func<bool> _checkCanUseDeleglate;

    //=============================================
    //=============== Constructor =================
    //=============================================
    public TwoPhaseAS(int[] grouping, int id, IconIndex iconIndex, SkillOutcome phase1SkillOutcome = null, SkillOutcome phase2SkillOutcome = null, int phase1Turn = 1, int phase2Turn = 1, bool phase1DisplayHint = false, bool phase2DisplayHint = false, bool checkAllDieToPhase2 = false, Func<bool> checkCanUseDeleglate = null)
    {
        _checkCanUseDeleglate = checkCanUseDeleglate;
        _grouping = grouping;
        _id = id;
        _iconIndex = iconIndex;
        _phase1SkillOutcome = phase1SkillOutcome;
        _phase2SkillOutcome = phase2SkillOutcome;
        _phase1Turn = phase1Turn;
        _phase2Turn = phase2Turn;
        // Total duration handed to the status as its turn count, for example phase1Turn 2 and
        // phase2Turn 3 give 5.
        _numOfTurn = phase1Turn + phase2Turn;
        _phase1DisplayHint = phase1DisplayHint;
        _phase2DisplayHint = phase2DisplayHint;
        _checkAllDieToPhase2 = checkAllDieToPhase2;
    }


    /// <summary>
    /// 是否能发动
    /// </summary>
    public override bool CheckCanUse()
    {
        // A null delegate counts as passed; because && stops at the first false, a delegate
        // returning false means neither base.CheckCanUse nor playerCanUseSkill is consulted.
        bool extraCheckPassed = _checkCanUseDeleglate == null || _checkCanUseDeleglate();
        return extraCheckPassed && base.CheckCanUse() && _defaultPlayerMonsterInstance.playerCanUseSkill.isTrue;
    }

    //=============================================
    //============== Main Methods =================
    //=============================================
    /// <summary>
    /// 技能激活
    /// </summary>
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));

        // Every stored setting is packed into a new TwoPhaseASStatus for this player monster; from
        // here on the status, not the skill, runs the phases.
        SkillInstance.lab.AddStatus(new TwoPhaseASStatus(playerMonster, _numOfTurn, _id, (int[])_grouping, _iconIndex, _phase1SkillOutcome, _phase2SkillOutcome, _phase1Turn, _phase2Turn,
            _phase1DisplayHint,_phase2DisplayHint, _checkAllDieToPhase2), true);
    }
}

/// <summary>
/// Variant with no per-phase turn counts: a SkillCondition decides the switch to phase 2, and an
/// optional overcharge rune blocks the floor-attribute minigame until the player next moves.
/// </summary>
public class TwoPhaseASFor1862 : PlayerStatusActiveSkill
{
    public IconIndex _iconIndex;
    public SkillOutcome _phase1SkillOutcome;
    public SkillOutcome _phase2SkillOutcome;
    /// <summary>
    /// 显示技能给玩家看(第一阶段)
    /// </summary>
    private bool _phase1DisplayHint;
    /// <summary>
    /// 显示技能给玩家看(第二阶段)
    /// </summary>
    private bool _phase2DisplayHint;

    private bool _checkAllDieToPhase2;

    /// <summary>
    /// Passed to TwoPhaseASStatusFor1862 as the condition that moves the status into phase 2.
    /// </summary>
    public SkillCondition _skillConditionToPharse2;

    /// <summary>
    /// When true, Activate and Load also spawn the rune effect, set blockedByOverCharge and hook
    /// EndWholeRoundFunc, and CheckCanUse requires the ReadyButCannotClick button state.
    /// </summary>
    private bool _overchargeFeverRune;

    /// <summary>
    /// Holds the same object as Labyrinth.instance.OverChargeEffect when this instance created it;
    /// cleanup reads and destroys the Labyrinth field, so that shared slot is what controls the
    /// effect.
    /// </summary>
    private GameObject overChargeEffect;

    public TwoPhaseASFor1862(int[] grouping, int id, IconIndex iconIndex, SkillOutcome phase1SkillOutcome = null, SkillOutcome phase2SkillOutcome = null,
        SkillCondition skillConditionToPharse2 = null,
                bool phase1DisplayHint = false, bool phase2DisplayHint = false, 
                bool checkAllDieToPhase2 = false,
                bool overchargeFeverRune = false)
    {
        _grouping = grouping;
        _id = id;
        _iconIndex = iconIndex;
        _phase1SkillOutcome = phase1SkillOutcome;
        _phase2SkillOutcome = phase2SkillOutcome;
        _skillConditionToPharse2 = skillConditionToPharse2;
        // No turn counts are taken here, so the status always starts with turnLeft 99999.
        _numOfTurn = 99999;
        _phase1DisplayHint = phase1DisplayHint;
        _phase2DisplayHint = phase2DisplayHint;
        _checkAllDieToPhase2 = checkAllDieToPhase2;
        _overchargeFeverRune = overchargeFeverRune;
    }

    //=============================================
    //============== Main Methods =================
    //=============================================
    /// <summary>
    /// 技能激活
    /// </summary>
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));

        // Unlike TwoPhaseAS, no phase turn counts are passed; the status receives _numOfTurn and
        // the phase-2 condition instead.
        SkillInstance.lab.AddStatus(new TwoPhaseASStatusFor1862(playerMonster, _numOfTurn, _id, (int[])_grouping, _iconIndex, _phase1SkillOutcome, _phase2SkillOutcome,
            _skillConditionToPharse2,
            _phase1DisplayHint, _phase2DisplayHint, _checkAllDieToPhase2), true);

        if (_overchargeFeverRune)
        {
            // Labyrinth.instance.OverChargeEffect is shared, so activating again while the effect
            // exists reuses it instead of spawning a second one.
            if (Labyrinth.instance.OverChargeEffect == null)
            {
                Labyrinth.instance.OverChargeEffect = overChargeEffect = GameObject.Instantiate(Resources.Load("OverChargeActiveSkill/OverChargeActiveSkillRuneEffect"), new Vector3(3.66f, -1.5f, -11f), Quaternion.identity) as GameObject;
            }

            // Subscribed on every rune activation; EndWholeRoundFunc removes one subscription each
            // time it finishes.
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            MiniGame_FloorAttribute.instance.blockedByOverCharge = true;
        }
        // Saving after the status is added and the rune state is set means a restore sees the
        // blocked minigame.
        RestoreGameplay.SaveGame();
    }

    /// <summary>
    /// Runs at each end of a whole round but does nothing until Puzzle.protectedData.haveMoved is
    /// true; then it destroys the shared effect, unblocks the minigame, unsubscribes itself so the
    /// cleanup happens once, and saves.
    /// </summary>
    public void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            if (Labyrinth.instance.OverChargeEffect != null)
            {
                GameObject.Destroy(Labyrinth.instance.OverChargeEffect);
            }
            // Guarded for a null minigame instance, and only unblocks when this skill carries the
            // rune.
            if (_overchargeFeverRune && MiniGame_FloorAttribute.instance != null)
            {
                MiniGame_FloorAttribute.instance.blockedByOverCharge = false;
            }
            SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
            RestoreGameplay.SaveGame();
        }
    }

    public override bool CheckCanUse()
    {
        // With the rune, use needs an existing MiniGame_FloorAttribute whose button is
        // ReadyButCannotClick; without the rune this term is true and base.CheckCanUse alone
        // decides.
        bool res = _overchargeFeverRune ? MiniGame_FloorAttribute.instance != null && MiniGame_FloorAttribute.instance.currentButtonState == MiniGame_FloorAttribute.ButtonState.ReadyButCannotClick : true;
        return res && base.CheckCanUse();
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes exactly one int: 1 when the minigame exists and is blocked, otherwise 0; Load
        // must consume the same single slot.
        saveArray[saveArrayCounter++] = MiniGame_FloorAttribute.instance == null ? 0 : (MiniGame_FloorAttribute.instance.blockedByOverCharge ? 1 : 0);
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        // The slot is consumed even when nothing gets restored, so the counter stays aligned for
        // whatever reads next.
        bool res = saveArray[saveArrayCounter++] == 1 ? true : false;
        // Effect, subscription and block are rebuilt only when the saved flag was 1, this skill
        // has the rune, and RestoreGameplay.reduceEnemyRound is false.
        if (res &&_overchargeFeverRune && !RestoreGameplay.reduceEnemyRound)
        {
            if (Labyrinth.instance.OverChargeEffect == null)
            {
                Labyrinth.instance.OverChargeEffect = overChargeEffect = GameObject.Instantiate(Resources.Load("OverChargeActiveSkill/OverChargeActiveSkillRuneEffect"), new Vector3(3.66f, -1.5f, -11f), Quaternion.identity) as GameObject;
            }

            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            MiniGame_FloorAttribute.instance.blockedByOverCharge = true;
        }
    }
}

/// <summary>
/// Same overcharge-rune handling as TwoPhaseASFor1862, but it creates TwoPhaseASStatusFor1889,
/// whose load constructor looks this class up by id to recover its outcomes.
/// </summary>
public class TwoPhaseASFor1889 : PlayerStatusActiveSkill
{
    public IconIndex _iconIndex;
    public SkillOutcome _phase1SkillOutcome;
    public SkillOutcome _phase2SkillOutcome;
    /// <summary>
    /// 显示技能给玩家看(第一阶段)
    /// </summary>
    private bool _phase1DisplayHint;
    /// <summary>
    /// 显示技能给玩家看(第二阶段)
    /// </summary>
    private bool _phase2DisplayHint;

    private bool _checkAllDieToPhase2;

    public SkillCondition _skillConditionToPharse2;

    private bool _overchargeFeverRune;

    private GameObject overChargeEffect;

    public TwoPhaseASFor1889(int[] grouping, int id, IconIndex iconIndex, SkillOutcome phase1SkillOutcome = null, SkillOutcome phase2SkillOutcome = null,
        SkillCondition skillConditionToPharse2 = null,
                bool phase1DisplayHint = false, bool phase2DisplayHint = false, 
                bool checkAllDieToPhase2 = false,
                bool overchargeFeverRune = false)
    {
        _overchargeFeverRune = overchargeFeverRune;
        _grouping = grouping;
        _id = id;
        _iconIndex = iconIndex;
        _phase1SkillOutcome = phase1SkillOutcome;
        _phase2SkillOutcome = phase2SkillOutcome;
        _skillConditionToPharse2 = skillConditionToPharse2;
        _numOfTurn = 99999;
        _phase1DisplayHint = phase1DisplayHint;
        _phase2DisplayHint = phase2DisplayHint;
        _checkAllDieToPhase2 = checkAllDieToPhase2;
        _overchargeFeverRune = overchargeFeverRune;
    }


    /// <summary>
    /// Same one-shot cleanup as the 1862 variant: waits for haveMoved, then clears the effect and
    /// block, unsubscribes and saves.
    /// </summary>
    public void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            if (Labyrinth.instance.OverChargeEffect != null)
            {
                GameObject.Destroy(Labyrinth.instance.OverChargeEffect);
            }
            if (_overchargeFeverRune && MiniGame_FloorAttribute.instance != null)
            {
                MiniGame_FloorAttribute.instance.blockedByOverCharge = false;
            }
            SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
            RestoreGameplay.SaveGame();
        }
    }
    //=============================================
    //============== Main Methods =================
    //=============================================
    /// <summary>
    /// 技能激活
    /// </summary>
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));

        // The status's load constructor takes _iconIndex, both outcomes and the condition back
        // from this class's fields through ActiveSkill.SkillInit(id), so these are never written
        // to the save array.
        SkillInstance.lab.AddStatus(new TwoPhaseASStatusFor1889(playerMonster, _numOfTurn, _id, (int[])_grouping, _iconIndex, _phase1SkillOutcome, _phase2SkillOutcome,
            _skillConditionToPharse2,
            _phase1DisplayHint, _phase2DisplayHint, _checkAllDieToPhase2), true);

        if (_overchargeFeverRune)
        {
            if (Labyrinth.instance.OverChargeEffect == null)
            {
                Labyrinth.instance.OverChargeEffect = overChargeEffect = GameObject.Instantiate(Resources.Load("OverChargeActiveSkill/OverChargeActiveSkillRuneEffect"), new Vector3(3.66f, -1.5f, -11f), Quaternion.identity) as GameObject;
            }

            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            MiniGame_FloorAttribute.instance.blockedByOverCharge = true;
        }
        RestoreGameplay.SaveGame();
    }

    public override bool CheckCanUse()
    {
        // Same rule as the 1862 variant: with the rune, the minigame must exist and be in
        // ReadyButCannotClick.
        bool res = _overchargeFeverRune ? MiniGame_FloorAttribute.instance != null && MiniGame_FloorAttribute.instance.currentButtonState == MiniGame_FloorAttribute.ButtonState.ReadyButCannotClick : true;
        return res && base.CheckCanUse();
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // One slot only, holding 1 or 0, matched by the single read in Load.
        saveArray[saveArrayCounter++] = MiniGame_FloorAttribute.instance == null ? 0 : (MiniGame_FloorAttribute.instance.blockedByOverCharge ? 1 : 0);
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        bool res = saveArray[saveArrayCounter++] == 1 ? true : false;
        // Restores only when the flag was 1, the rune is on, and the round is not being reduced.
        if (res && _overchargeFeverRune && !RestoreGameplay.reduceEnemyRound)
        {
            if (Labyrinth.instance.OverChargeEffect == null)
            {
                Labyrinth.instance.OverChargeEffect = overChargeEffect = GameObject.Instantiate(Resources.Load("OverChargeActiveSkill/OverChargeActiveSkillRuneEffect"), new Vector3(3.66f, -1.5f, -11f), Quaternion.identity) as GameObject;
            }

            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            MiniGame_FloorAttribute.instance.blockedByOverCharge = true;
        }
    }
}

/// <summary>
/// Status added by TwoPhaseASFor1889: on each player-round start and end round it runs phase 1
/// until its condition is valid, then phase 2, while a per-round counter sets the icon tier and,
/// for id 1889, the phase-1 attack rate.
/// </summary>
public class TwoPhaseASStatusFor1889 : PlayerStatus
{
    //=============================================
    //============ Member Variables ===============
    //=============================================
    protected IconIndex _iconIndex;
    protected SkillOutcome _phase1SkillOutcome;
    protected SkillOutcome _phase2SkillOutcome;
    private bool _phase1DisplayHint;
    private bool _phase2DisplayHint;
    private bool _checkAllDieToPhase2;
    private SkillCondition _skillConditionToPharse2;

    /// <summary>
    /// Starts at 3 and gains 3 at every end round (3, 6, 9, 12…).
    /// </summary>
    private int _accumedTurnInPhase1;
    /// <summary>
    /// Starts true and is only ever set to false, inside _InsideFuncCalledEachEndRound, so after
    /// any enemy is seen above 1 HP every later round takes the not-all-dead path.
    /// </summary>
    bool isAllDie = true;

    //=============================================
    //=============== Constructor =================
    //=============================================
    public TwoPhaseASStatusFor1889(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int[] grouping, IconIndex iconIndex,
        SkillOutcome phase1SkillOutcome, SkillOutcome phase2SkillOutcome,
        SkillCondition skillConditionToPharse2,
        bool phase1DisplayHint, bool phase2DisplayHint, bool checkAllDieToPhase2
    )
    {
        _skillConditionToPharse2 = skillConditionToPharse2;
        _playerMonsterInstance = playerMonsterInstance;
        // turnLeft comes from the skill's _numOfTurn, which is 99999 for TwoPhaseASFor1889.
        turnLeft = numOfTurn;
        this.id = id;
        this.grouping = grouping;
        _iconIndex = iconIndex;
        _phase1SkillOutcome = phase1SkillOutcome;
        _phase2SkillOutcome = phase2SkillOutcome;

        _phase1DisplayHint = phase1DisplayHint;
        _phase2DisplayHint = phase2DisplayHint;
        _checkAllDieToPhase2 = checkAllDieToPhase2;
        _accumedTurnInPhase1 = 3;
    }

    /// <summary>
    /// Reads fields in the order Save writes them but starts after the StatusType tag, so the
    /// counter must already be past that tag; a null saveArray leaves every field at its default.
    /// </summary>
    public TwoPhaseASStatusFor1889(int[] saveArray, ref int saveArrayCounter)
    {
        if (saveArray != null)
        {
            _accumedTurnInPhase1 = saveArray[saveArrayCounter++];
            // The saved arrayIndex is looked up in Labyrinth.LevelPlayerMonster to find the owning
            // monster again.
            _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];

            turnLeft = saveArray[saveArrayCounter++];
            id = saveArray[saveArrayCounter++];
            // Grouping is length-prefixed, for example a length of 2 followed by two values uses
            // three slots.
            int groupingLength = saveArray[saveArrayCounter++];
            grouping = new int[groupingLength];
            for (int i = 0; i < groupingLength; ++i)
            {
                grouping[i] = saveArray[saveArrayCounter++];
            }

            _phase1DisplayHint = (saveArray[saveArrayCounter++] == 1);
            _phase2DisplayHint = (saveArray[saveArrayCounter++] == 1);
            _checkAllDieToPhase2 = (saveArray[saveArrayCounter++] == 1);
            isAllDie = (saveArray[saveArrayCounter++] == 1);

            //============ 恢复 _iconIndex, _phase1SkillOutcome, _phase2SkillOutcome ================
            ActiveSkill tAS = ActiveSkill.SkillInit(id);
            // Icon, outcomes and condition come from a freshly built skill for the same id: either
            // a TwoPhaseASFor1889 itself or the first one found inside a MultiActiveSkill; if
            // neither matches, they stay null.
            TwoPhaseASFor1889 tFor1712 = null;
            if (tAS is TwoPhaseASFor1889)
            {
                tFor1712 = ActiveSkill.SkillInit(id) as TwoPhaseASFor1889;
            }
            else if (tAS is MultiActiveSkill)
            {
                ActiveSkill[] tArray = (tAS as MultiActiveSkill)._activeSkillArray;
                for (int i = 0; i < tArray.Length; ++i)
                {
                    tFor1712 = tArray[i] as TwoPhaseASFor1889;
                    if (tFor1712 != null)
                    {
                        break;
                    }
                }
            }
            if (tFor1712 != null)
            {
                _iconIndex = tFor1712._iconIndex;
                _phase1SkillOutcome = tFor1712._phase1SkillOutcome;
                _phase2SkillOutcome = tFor1712._phase2SkillOutcome;
                _skillConditionToPharse2 = tFor1712._skillConditionToPharse2;

                // For id 825 a length-prefixed block of monster attack values follows, read only
                // when a matching skill was found, and handed to the phase-1 outcome cast as
                // SO_ReadMonsterAttackThisTurn.
                if (id == 825)
                {
                    int monsterAttackLength = saveArray[saveArrayCounter++];
                    // A stored length of 0 consumes only the length slot and leaves the outcome
                    // untouched.
                    if (monsterAttackLength > 0)
                    {
                        float[] monsterAttack = new float[monsterAttackLength];
                        for (int i = 0; i < monsterAttackLength; ++i)
                        {
                            monsterAttack[i] = saveArray[saveArrayCounter++];
                        }
                        (_phase1SkillOutcome as SO_ReadMonsterAttackThisTurn).SetMonsterAttack(monsterAttack);
                    }
                }
            }
        }
    }

    //=============================================
    //========== Heritating PlayerStatus ==========
    //=============================================
    protected void DisplayOnIcon()
    {
        // Both display helpers do nothing when the monster has no icon transform.
        if (_playerMonsterInstance.onOffActiveSkillT != null)
        {
            _playerMonsterInstance.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(true);
        }
    }

    protected void DisplayOffIcon()
    {
        if (_playerMonsterInstance.onOffActiveSkillT != null)
        {
            _playerMonsterInstance.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(false);
        }
    }

    public void CreateIcon()
    {
        //==================== 1. Destroy previous one ==================
        if (_playerMonsterInstance.onOffActiveSkillT != null)
        {
            // The old icon is hidden and destroyed first, so each rebuild from Activate or an end
            // round leaves a single onOffActiveSkillT.
            DisplayOffIcon();
            GameObject.Destroy(_playerMonsterInstance.onOffActiveSkillT.gameObject);
        }

        // Integer division then clamp: 3→1 (ICON304), 6→2 (ICON305), 9 or more→3 (ICON306).
        int attackRate = Mathf.Clamp(_accumedTurnInPhase1 / 3, 1, 3);
        IconIndex iconIndex;
        if (attackRate == 1)
        {
            iconIndex = IconIndex.ICON304;
        }
        else if (attackRate == 2)
        {
            iconIndex = IconIndex.ICON305;
        }
        else
        {
            iconIndex = IconIndex.ICON306;
        }
        //====================2.  Reboot the new one =================
        _playerMonsterInstance.onOffActiveSkillT = (Icon.Create(_playerMonsterInstance.myT, iconIndex, IconAnchor.MiddleCenter)).transform;
        // Z is the text layer depth minus the parent's world z, so the child ends up at that layer
        // in world space; x and y are a small fixed offset.
        _playerMonsterInstance.onOffActiveSkillT.localPosition = new Vector3(0.13f, 0.13f, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - _playerMonsterInstance.myT.position.z);
        DisplayOnIcon();
    }

    public override void Activate()
    {
        // The inherited iconIndex gets the skill's icon, while the tiered icon built by CreateIcon
        // is a separate object.
        iconIndex = _iconIndex;

        
        CreateIcon();
        if (_skillConditionToPharse2 != null)
        {
            // The phase-2 condition is activated for this monster before ActualActivate first
            // calls IsValid on it.
            _skillConditionToPharse2.Activate(_playerMonsterInstance);
        }

        // ActualActivate then runs at every player-round start as well as from the end-round
        // handler; DeActivate removes this subscription.
        SkillInstance.startProcessPlayerRoundEvent += ActualActivate;
    }

    public override void DeActivate()
    {
        // Unsubscribing first stops any further phase switching.
        SkillInstance.startProcessPlayerRoundEvent -= ActualActivate;
        DisplayOffIcon();
        if (_phase1SkillOutcome != null)
        {
            // Both outcomes are deactivated whichever phase is current, and each hint is removed
            // only if that phase displays one.
            _phase1SkillOutcome.DeActivate();
            if (_phase1DisplayHint)
            {
                SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
            }
        }

        if (_phase2SkillOutcome != null)
        {
            _phase2SkillOutcome.DeActivate();
            if (_phase2DisplayHint)
            {
                SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
            }
        }
    }

    protected override void _InsideFuncCalledEachEndRound()
    {
        // The counter grows before the icon is rebuilt, so the first end round already moves the
        // icon from tier 1 to tier 2 (3 → 6).
        _accumedTurnInPhase1 += 3;
        CreateIcon();
        if (_checkAllDieToPhase2)
        {
            // Check All enemies hp value
            foreach (var enemy in Labyrinth.BattleZoneEnemy)
            {
                // An enemy with exactly 1 HP counts as dead; the first enemy above 1 HP ends the
                // scan.
                if (enemy.mData.mCurrentHP > 1)
                {
                    isAllDie = false;
                    break;
                }
            }

            if (isAllDie)
            {
                ActualActivate();
            }
            else
            {
                // Setting turnLeft to 0 turns every later ActualActivate into a no-op.
                turnLeft = 0;
            }
        }
        else
        {
            ActualActivate();
        }

    }

    protected void ActualActivate()
    {
        // turnLeft > 0 is the only gate: it is 99999 from the skill, set to 1 on entering phase 2,
        // or 0 after the all-dead check fails.
        if (turnLeft > 0)
        {
            // use phase1
            if (_skillConditionToPharse2 == null || !_skillConditionToPharse2.IsValid())
            {
                if (_phase1SkillOutcome != null)
                {
                    // For id 1889 the rate is clamp(acc, 3, 9): 3, then 6, then 9 from the third
                    // round on; the cast expects that outcome to be an SO_IncreaseAbility.
                    if (id == 1889)
                    {
                        (_phase1SkillOutcome as SO_IncreaseAbility)._attackRate = Mathf.Clamp(_accumedTurnInPhase1, 3, 9);
                    }
                    // GetIsActivated keeps repeated calls in the same phase from activating the
                    // outcome again.
                    if (_phase1SkillOutcome.GetIsActivated() == false)
                    {
                        _phase1SkillOutcome.Activate(null, _playerMonsterInstance);
                    }
                    if (_phase1DisplayHint)
                    {
                        SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance);
                    }
                }
            }
            // use phase 2
            else
            {
                // Entering phase 2 turns phase 1 and its hint off first; this repeats on every
                // call while the condition stays valid.
                if (_phase1SkillOutcome != null)
                {
                    _phase1SkillOutcome.DeActivate();
                    if (_phase1DisplayHint)
                    {
                        SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
                    }
                }

                if (_phase2SkillOutcome != null)
                {
                    // turnLeft is pinned at 1 while phase 2 runs, which keeps the turnLeft > 0
                    // gate open.
                    turnLeft = 1;
                    if (_phase2SkillOutcome.GetIsActivated() == false)
                    {
                        _phase2SkillOutcome.Activate(null, _playerMonsterInstance);
                    }
                    if (_phase2DisplayHint)
                    {
                        SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance);
                    }
                }
            }
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // The type tag comes first; everything after it must stay in the exact order the load
        // constructor reads.
        saveArray[saveArrayCounter++] = (int)StatusType.Two_Phase_AS;
        saveArray[saveArrayCounter++] = _accumedTurnInPhase1;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = grouping.Length;
        for (int i = 0; i < grouping.Length; ++i)
        {
            saveArray[saveArrayCounter++] = grouping[i];
        }

        saveArray[saveArrayCounter++] = _phase1DisplayHint ? 1 : 0;
        saveArray[saveArrayCounter++] = _phase2DisplayHint ? 1 : 0;
        saveArray[saveArrayCounter++] = _checkAllDieToPhase2 ? 1 : 0;
        // isAllDie is saved so a restored status keeps the result of earlier enemy-HP checks.
        saveArray[saveArrayCounter++] = isAllDie ? 1 : 0;

        // For id 825 the phase-1 outcome's monster attack values are appended with a length
        // prefix; a null array writes a length of 0 and no values.
        if (id == 825)
        {
            float[] monsterAttack = (_phase1SkillOutcome as SO_ReadMonsterAttackThisTurn).GetMonsterAttack();
            saveArray[saveArrayCounter++] = monsterAttack == null ? 0 : monsterAttack.Length;
            if (monsterAttack != null)
            {
                for (int i = 0; i < monsterAttack.Length; ++i)
                {
                    // Each float is stored through an (int) cast, so any fractional part is
                    // dropped.
                    saveArray[saveArrayCounter++] = (int)monsterAttack[i];
                }
            }
        }
    }
}
