/*
 * Builds passive skills from numeric ids and keeps the leader's and helper's skills switched on or
 * off together. SkillInit_AweakenSkill maps fixed ids to composed skills: GenericPS pairs
 * conditions with outcomes, and MultiPassiveSkill bundles several skills. FeverPassiveSkill builds
 * skills whose numbers come from a comma-separated string. The static Deactivate/ReActivate pair
 * toggles both Labyrinth slot skills around a shared nesting counter and then recomputes max HP.
 * The group-id helpers read the same two slots to spot one kind of effect present twice, and count
 * it in the activeAndRepeat table.
 */
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

public abstract partial class PassiveSkill2 : SkillInstance
{
    #region field
    /// <summary>
    /// Starts at 0 and is read and written only through skillId's Value; name and description build
    /// their locale keys from it.
    /// </summary>
    MIntParam _skillId = new MIntParam(0);
    public int activatePSPriority;
    #endregion

    #region property
    public int skillId
    {
        get
        {
            return this._skillId.Value;
        }

        set
        {
            this._skillId.Value = value;
        }
    }

    public string name
    {
        get
        {
            // The key is plain concatenation, so skillId 10003 looks up "LEADER_10003";
            // description below uses the "LEADER_DESC_" prefix the same way.
            return Locale.t("LEADER_" + this.skillId);
        }
    }

    public string description
    {
        get
        {
            return Locale.t("LEADER_DESC_" + this.skillId);
        }
    }

    /// <summary>
    /// AlreadyHaveThisGroupID and isHaveSameGroupId compare this value between the leader's and
    /// helper's skills; AlreadyHaveThisGroupID never counts GroupId.Default as a duplicate.
    /// </summary>
    public PassiveSkill2.GroupId groupId;
    public PassiveSkill2.Type type;

    MIntParam _extraParam = new MIntParam();
    #endregion

    #region create passiveSkill
    /// <summary>
    /// Each call constructs new objects, so two callers never share skill state. Ids without a case
    /// here are passed on to SkillInit_PassiveSkill3. Id 0 gives an EmptyPassiveSkill; placing that
    /// case after default does not change matching, since a C# switch matches by value.
    /// </summary>
    public static PassiveSkill2 SkillInit_AweakenSkill(int id)
    {
        switch (id)
        {
            case 10001:
                return new CanSurviveWhenHPOverAfterActivatedActiveSkill(0f, false, CanSurviveWhenHPOverAfterActivatedActiveSkill.reflectElementType.MONSTER_ELEMENT, -1);
            case 10002:
                return new GenericPS(new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, new FloatBaseOnNumGemAtePerCombo(1f, 1f, 6f, 5, new int[] { 6 }, true)), PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default, false, 10002);
            case 10003:
                return new SelfCriticalHitWithElementAndSkillInCooldown(4, 0.35f, 2f, false);
            case 10004:
                return new MultiPassiveSkill(new[] { new AddExtraAttackWhenEraseElementAndSelfAttacked(1f, 2, 4), new AddExtraAttackWhenEraseElementAndSelfAttacked(1f, 4, 2) });
            case 10005:
                return new MultiPassiveSkill(new PassiveSkill2[] { new IncreaseFixedAttackPS(400, new GetPlayersObj(PlayerMonsterGetType.BASE_ON_RACE, new[] { 5 })), new AddAttack_moveGemTimeMandatory(1f, 1f) });
            case 10006:
                // Kept in a local so that the same instance goes into the array and into
                // AttackUpIfEnemyHasPoisonStatusV2; both entries then refer to one object rather
                // than two separate poison skills.
                ApplyPoisonStatusV2ToEnemyWhenAttack applyPoisonStatus = new ApplyPoisonStatusV2ToEnemyWhenAttack(99999, 2f, 10006, new SC_NumGemAtePerCombo(5, new int[] { 5 }, true, true, true, 1, false, null, false));
                return new MultiPassiveSkill(new PassiveSkill2[]
                {
                    applyPoisonStatus,
                    new AttackUpIfEnemyHasPoisonStatusV2(4, new[] { 319 }, applyPoisonStatus)
                });
            case 10007:
                return new GenericPS(new SO_ReduceCD(2, PlayerMonsterGetType.SELF, null, true, new SkillCondition[] { new SC_NumOfElementTypeAte(new int[] { 1, 2, 3, 4, 5, 6 }, 4, true) }, true), PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default, false);
            case 10008:
                return new GenericPS(
                    new SO_EndWaveChangeGemElement(new[]{1,2,3,4,5,6},new[]{3,4,1,4,4,2},3),
                    new SO_FirstTimeEnterBattleZoneChangeGemElement(new[] { 1, 2, 3, 4, 5, 6 }, new[] { 3, 4, 1, 4, 4, 2 }, 3, 3),
                    PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default, false);
            case 10009:
                return new GenericPS(
                    new SO_EndWaveChangeGemElement(new[]{1,2,3,4,5,6},new[]{1,4,3,4,4,2},1),
                    new SO_FirstTimeEnterBattleZoneChangeGemElement(new[] { 1, 2, 3, 4, 5, 6 }, new[] { 1, 4, 3, 4, 4, 2 }, 1, 3),
                    PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default, false);
            case 10010:
                return new GenericPS(new SO_ReduceCD(2, PlayerMonsterGetType.SELF, null, true, new SkillCondition[] { new SC_IsEatenAllElementDuringFirstDetect(elements: new int[] { 1 }) }, true), PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default, false);
            case 10011:
                // Four conditions and four outcomes are given in matching order; the four outcomes
                // are identical, so only the conditions differ by position.
                return new GenericPS(new[]
                {
                    new SC_NumComboElementAte(1,percentageCombo:true,filterNegativeClear:false, raceIds:new int[]{6}),
                    new SC_NumComboElementAte(2,percentageCombo:true,filterNegativeClear:false, raceIds:new int[]{6}),
                    new SC_NumComboElementAte(3,percentageCombo:true,filterNegativeClear:false, raceIds:new int[]{6}),
                    new SC_NumComboElementAte(4,percentageCombo:true,filterNegativeClear:false, raceIds:new int[]{6}),
                }, new[]
                {
                    new SO_ExtraAttackV2(turnUse:-1,extraTurn:2,extraTurnPosible:true,forWhom:new GetPlayersObj(type:PlayerMonsterGetType.SELF),hitPercentageAffected:true,percentage:new IntConst(1),percent:1,repeatTime:null),
                    new SO_ExtraAttackV2(turnUse:-1,extraTurn:2,extraTurnPosible:true,forWhom:new GetPlayersObj(type:PlayerMonsterGetType.SELF),hitPercentageAffected:true,percentage:new IntConst(1),percent:1,repeatTime:null),
                    new SO_ExtraAttackV2(turnUse:-1,extraTurn:2,extraTurnPosible:true,forWhom:new GetPlayersObj(type:PlayerMonsterGetType.SELF),hitPercentageAffected:true,percentage:new IntConst(1),percent:1,repeatTime:null),
                    new SO_ExtraAttackV2(turnUse:-1,extraTurn:2,extraTurnPosible:true,forWhom:new GetPlayersObj(type:PlayerMonsterGetType.SELF),hitPercentageAffected:true,percentage:new IntConst(1),percent:1,repeatTime:null)
                }, PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default);
            case 10012:
                return new GenericPS(new SO_ReduceCD(2, PlayerMonsterGetType.SELF, null, true, new SkillCondition[] { new SC_IsEatenAllElementDuringFirstDetect(elements: new int[] { 3 }) }, true), PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default, false);
            case 10013:
                // Cases 10013 and 10014 pass the same two outcomes with the two HP conditions in
                // swapped order, so which attack percentage sits beside which HP condition is
                // decided purely by array position.
                return new GenericPS(new SkillCondition[]
                {
                    new SC_HP(1,flee:true), //HP 100%
                    new SC_HP(1,below100:true) //HP below 100%
                }, new SkillOutcome[]
                {
                    new SO_IncreaseAbility(PlayerMonsterGetType.SELF,null,attackPercentage:4),
                    new SO_IncreaseAbility(PlayerMonsterGetType.SELF,null,attackPercentage:2)
                }, PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default);
            case 10014:
                return new GenericPS(new SkillCondition[]
                {
                    new SC_HP(1,below100:true), //HP below 100%
                    new SC_HP(1,flee:true) //HP 100%
                }, new SkillOutcome[]
                {
                    new SO_IncreaseAbility(PlayerMonsterGetType.SELF,null,attackPercentage:4),
                    new SO_IncreaseAbility(PlayerMonsterGetType.SELF,null,attackPercentage:2)
                }, PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default);
            case 10015:
                return new GenericPS(new SkillCondition[]
                {
                    new SC_UseSkillThisRound(PlayerMonsterGetType.SELF,null,1),
                    new SC_NumElementAte(9,raceIds:new[]{6})
                },new SkillOutcome[]
                {
                    new SO_Element1AlsoActAsElement2_V2(6,1,1f,element2TurnUse:2),
                    new SO_IncreaseAbility(PlayerMonsterGetType.SELF,attackPercentage:5)
                }, PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default);
            case 10016:
                // A one-element condition array whose only entry is null; the outcome's own
                // activateTime of AnyEnemyDie carries the trigger.
                return new GenericPS(new SkillCondition[1],new SkillOutcome[]
                {
                    new SO_ReduceCD(3,PlayerMonsterGetType.SELF,activateTime:SkillActiviateTime.AnyEnemyDie)
                }, PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default);
            case 10017:
                return new GenericPS(new SkillCondition[]
                {
                    new SC_HaveAdditionalEffect(index:1)
                },new[]
                {
                    new SO_IncreaseAbility(PlayerMonsterGetType.SELF,attackPercentage:4,gemExtraPercentage:4)
                }, PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default);
            case 10018:
                return new GenericPS(
                    new SO_EndWaveChangeGemElement(new[]{1,2,3,4,5,6},new[]{4,4,4,1,3,2},4,1,true,8),
                    new SO_FirstTimeEnterBattleZoneChangeGemElement(new[] { 1, 2, 3, 4, 5, 6 }, new[] { 4, 4, 4, 1, 3, 2 }, 4, 3),
                    PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default);
            case 10019:
                // The first condition slot is null, and the cooldown outcome carries its own
                // condition list (first wave only) in addition to its EnterBattleZone activate
                // time.
                return new GenericPS(new SkillCondition[]
                {
                    null,
                    new SC_TeamOnlyHaveRaceElement(new[]{8},reverseCondition:true)
                },new SkillOutcome[]
                {
                    new SO_ReduceCD(6,activateTime:SkillActiviateTime.EnterBattleZone,conditionForActivate:new SkillCondition[]
                    {
                        new SC_CurrentWave(SC_CurrentWave.WaveCount.IS_FIRST)
                    }),
                    new SO_AmendPMIBaseValue(new GetPlayersObj(type:PlayerMonsterGetType.WHOLE_TEAM),500)
                }, PassiveSkill2.Type.Default, PassiveSkill2.GroupId.Default);
            default:
                return SkillInit_PassiveSkill3(id);
            case 0:
                return new EmptyPassiveSkill();
        }
    }

    /// <summary>
    /// Splits skillValue on commas and parses every piece to a float; each case then reads fixed
    /// positions. Index 4 is used by most cases, cases 50, 51 and 60 also read index 5, and case 61
    /// reads index 6, so a string with too few pieces throws IndexOutOfRangeException. Ids without
    /// a case return null, so callers must handle null. Example for id 51 with "3,0,2,0,25,10": gem
    /// count 25 for element 3, and a value of 10 for race 2.
    /// </summary>
    public static PassiveSkill2 FeverPassiveSkill(int id, string skillValue)
    {
        string[] aryStr = new string[0];
        aryStr = skillValue.Split(',');
        var skillValueFloat = new float[aryStr.Length];
        for (int i = 0; i < skillValueFloat.Length; i++)
        {
            skillValueFloat[i] = MParser.ParseToFloat(ref aryStr[i]);
        }
        switch (id)
        {
            case 49:
                return new ReduceTotalCD_PS((int)skillValueFloat[4], PlayerMonsterGetType.SELF);
            case 50:
                // Only index 4 (gem count) and index 5 (attack percentage) are read; the other
                // positions are ignored.
                return new GenericPS(new SC_NumGemAte((int)skillValueFloat[4]),
                    new SO_IncreaseAbility(PlayerMonsterGetType.SELF, attackPercentage: skillValueFloat[5]));
            case 51:
                return new GenericPS(
                    new SC_NumGemAtePerCombo((int)skillValueFloat[4], new[] { (int)skillValueFloat[0] }, true),
                    new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_RACE, new[] { (int)skillValueFloat[2] }, skillValueFloat[5]));
            case 52:
                // Index 4 is truncated to int by the cast, so a value of 2.9 reduces the cooldown
                // by 2.
                return new MultiPassiveSkill(new[] { new ReduceCD_PS(forWhom: PlayerMonsterGetType.SELF, elements: null, cdNeedReduce: (int)skillValueFloat[4] ) });
            case 53:
                return new AddAttack_moveGemTime(1f, (int)skillValueFloat[4]);
            case 54:
                return new GenericPS(new SO_PassiveSkill(new AddAttack_moveGemTimeMandatory(1f, (int)skillValueFloat[4])));
            case 55:
                return new ImmuneToSkillLockPassiveSkill(PlayerMonsterGetType.SELF);
            case 56:
                return new GenericPS(
                    new SC_PlayerMonsterHasActivatedSkillThisTurn(PlayerMonsterGetType.SELF),
                    new SO_IncreaseAbility(PlayerMonsterGetType.BASE_ON_ELEMENT, new[] { (int)skillValueFloat[0] }, skillValueFloat[4]));
            case 57:
                // The only case in this method that passes a group id, so it is the only fever
                // skill that takes part in the duplicate-group checks.
                return new GenericPS(
                    new SC_Const(false),
                    new SO_ElmentGemExtraPercent(new[] { (int)skillValueFloat[0], (int)skillValueFloat[1] }, (int)skillValueFloat[4]),
                    groupId: PassiveSkill2.GroupId.ElementGemExtraPercent, data1: new[] { false });
            case 58:
                return new MultiPassiveSkill(new PassiveSkill2[]
                {
                    new ReduceSpecificElementDamage((int)skillValueFloat[0],1-(skillValueFloat[4] / 100)),
                    new ReduceSpecificElementDamage((int)skillValueFloat[1],1-(skillValueFloat[4] / 100)),
                });
            case 59:
                return new EmptyPassiveSkill();
            case 60:
                return new GenericPS(new SO_EatGemHeal_V2((int)skillValueFloat[0], (int)skillValueFloat[4], skillValueFloat[5],true,true));
            case 61:
                // Same as case 60 except that the first argument comes from index 6 instead of
                // index 0.
                return new GenericPS(new SO_EatGemHeal_V2((int)skillValueFloat[6], (int)skillValueFloat[4], skillValueFloat[5], true, true));
            case 62:
                return new AugmentEnemyDamage(new[] {(int) skillValueFloat[0]}, skillValueFloat[4]);
            default:
                return null;
        }
    }
    #endregion

    #region Activate & DeActivate
    /// <summary>
    /// Each concrete skill applies its own effect here; ReActivatePassiveSkill calls it on both
    /// slot skills with their owning monsters.
    /// </summary>
    public abstract void Activate(PlayerMonsterInstance caster);
    /// <summary>
    /// Does nothing by default, for skills with nothing to undo; DeactivatePassiveSkill calls it
    /// before recomputing max HP.
    /// </summary>
    public virtual void DeActivate(PlayerMonsterInstance caster) { }
    #endregion

    #region SaveLoad
    /// <summary>
    /// The base versions touch neither the array nor the counter, so a skill with no state uses no
    /// slots. Because the counter is shared by ref, an override's Load must read the same number of
    /// slots in the same order as its Save wrote, or every later reader is shifted.
    /// </summary>
    public virtual void Save(int[] saveArray, ref int saveArrayCounter)
    {

    }
    public virtual void Load(int[] saveArray, ref int saveArrayCounter)
    {

    }
    #endregion

    #region util
    // 檢查重複passiveSkill
    protected bool NotHaveThisGroupID(bool isActivate)
    {
        // Inverse of AlreadyHaveThisGroupID, and it shares that method's side effect on the
        // activeAndRepeat counter.
        return !AlreadyHaveThisGroupID(isActivate);
    }

    /// <summary>
    /// Collects the group ids of both slot skills, flattening one level of MultiPassiveSkill. A
    /// group that appears at least twice is tracked in activeAndRepeat as a count from 0 to 2. On
    /// activation, the first copy raises it to 1 and returns false so it applies; the second raises
    /// it to 2 and returns true. Deactivation walks back: 2 to 1 returns true, 1 to 0 returns
    /// false.
    /// </summary>
    protected bool AlreadyHaveThisGroupID(bool isActivate = true)
    {
        // Until both slots hold a skill, no duplicate can be reported and the counter is left
        // alone.
        if (Labyrinth.leaderPassiveSkill == null || Labyrinth.helperPassiveSkill == null)
        {
            return false;
        }

        if (groupId == GroupId.Default)
        {
            return false;
        }

        List<int> groupIdInList = new List<int>();
        PassiveSkill2[] subSkills;
        int trueCountForDuplicateGroupIdCheck = 0;
        int thisGroupId = (int)groupId;

        // An exact type comparison, so a subclass of MultiPassiveSkill is treated as a single
        // skill and its sub-skills are not listed.
        if (Labyrinth.leaderPassiveSkill.GetType() == typeof(MultiPassiveSkill))
        {
            subSkills = (Labyrinth.leaderPassiveSkill as MultiPassiveSkill)._passiveSkillArray;
            foreach (var passiveSkill in subSkills)
            {
                groupIdInList.Add((int)passiveSkill.groupId);
            }
        }
        else
        {
            groupIdInList.Add((int)Labyrinth.leaderPassiveSkill.groupId);
        }

        if (Labyrinth.helperPassiveSkill.GetType() == typeof(MultiPassiveSkill))
        {
            subSkills = (Labyrinth.helperPassiveSkill as MultiPassiveSkill)._passiveSkillArray;
            foreach (var passiveSkill in subSkills)
            {
                groupIdInList.Add((int)passiveSkill.groupId);
            }
        }
        else
        {
            groupIdInList.Add((int)Labyrinth.helperPassiveSkill.groupId);
        }
        for (int i = 0; i < groupIdInList.Count; i++)
        {
            if (groupIdInList[i] == thisGroupId)
            {
                trueCountForDuplicateGroupIdCheck++;
            }
        }
        // The list contains this skill's own entry, so two matches can mean the leader and helper
        // each carry the group, or two sub-skills of one slot do.
        if (trueCountForDuplicateGroupIdCheck < 2)
        {
            return false;
        }
        if (isActivate)
        {
            // Example with both slots sharing a group and the counter at 0: the first activation
            // leaves it at 1 and applies, the second leaves it at 2 and reports a duplicate.
            if (activeAndRepeat[thisGroupId] == 0)
            {
                activeAndRepeat[thisGroupId]++;

                return false;
            }
            else if (activeAndRepeat[thisGroupId] == 1)
            {
                activeAndRepeat[thisGroupId]++;

                return true;
            }
        }
        else
        {
            if (activeAndRepeat[thisGroupId] == 2)
            {
                activeAndRepeat[thisGroupId]--;

                return true;
            }
            else if (activeAndRepeat[thisGroupId] == 1)
            {
                activeAndRepeat[thisGroupId]--;

                return false;
            }
        }
        // Reached when the counter holds any other value, such as deactivating at 0 or activating
        // at 2; nothing changes.
        return false;
    }

    /// <summary>
    /// Calls nest: only the call that raises the counter from 0 to 1 deactivates anything, and
    /// later calls only count up. Each ReActivatePassiveSkill undoes one level. Example: two
    /// deactivations leave 2; the first reactivation leaves 1 and returns early; the second reaches
    /// 0 and turns the skills back on.
    /// </summary>
    public static void DeactivatePassiveSkill()
    {
        deActivatePassiveSkillCounter++;

        if (deActivatePassiveSkillCounter > 1)
        {
            return;
        }

        if (Labyrinth.leaderPassiveSkill != null)
        {
            Labyrinth.leaderPassiveSkill.DeActivate(Labyrinth.playerLeader);
            // Face hints are cleared here, and ReActivatePassiveSkill does not restore them
            // directly.
            SkillInstance.UnDisplayPlayerFaceHint(Labyrinth.playerLeader);
        }
        if (Labyrinth.helperPassiveSkill != null)
        {
            Labyrinth.helperPassiveSkill.DeActivate(Labyrinth.playerHelper);
            SkillInstance.UnDisplayPlayerFaceHint(Labyrinth.playerHelper);
        }

        // Max HP is recomputed after skills are turned off, so any HP change made by a skill's
        // effect is dropped or restored in step with the toggle.
        PlayerData.ReInitMaxHP(0);
    }

    public static void ReActivatePassiveSkill()
    {
        // Reactivation happens only when the counter drops to 0 or below, matching the single
        // deactivating call above.
        deActivatePassiveSkillCounter--;

        if (deActivatePassiveSkillCounter > 0)
        {
            return;
        }

        if (Labyrinth.leaderPassiveSkill != null)
        {
            Labyrinth.leaderPassiveSkill.Activate(Labyrinth.playerLeader);
        }
        if (Labyrinth.helperPassiveSkill != null)
        {
            Labyrinth.helperPassiveSkill.Activate(Labyrinth.playerHelper);
        }

        PlayerData.ReInitMaxHP(0);
    }

    //檢查兩隻角色是否同是有同一種passiveskill
    public bool isHaveSameGroupId(PlayerMonsterInstance playerMonsterInstance, PassiveSkill2 passiveSkill)
    {
        // && binds tighter than ||, so this returns false when either player is missing, or when
        // the given monster is neither the leader nor the helper.
        if (Labyrinth.playerLeader == null || Labyrinth.playerHelper == null || playerMonsterInstance != Labyrinth.playerLeader && playerMonsterInstance != Labyrinth.playerHelper)
        {
            return false;
        }
        PassiveSkill2 anotherPlayerMonsterPassiveSkill;
        if (playerMonsterInstance == Labyrinth.playerLeader)
        {
            anotherPlayerMonsterPassiveSkill = Labyrinth.helperPassiveSkill;
        }
        else
        {
            anotherPlayerMonsterPassiveSkill = Labyrinth.leaderPassiveSkill;
        }

        // Unlike AlreadyHaveThisGroupID, this uses is, so subclasses of MultiPassiveSkill are also
        // searched. It also treats GroupId.Default like any other group and never touches
        // activeAndRepeat.
        if (anotherPlayerMonsterPassiveSkill is MultiPassiveSkill)
        {
            var multiPassiveSkill = (anotherPlayerMonsterPassiveSkill as MultiPassiveSkill)._passiveSkillArray;
            anotherPlayerMonsterPassiveSkill = null;

            for (int i = 0; i < multiPassiveSkill.Length; i++)
            {
                if (multiPassiveSkill[i].groupId == passiveSkill.groupId)
                {
                    multiPassiveSkill = null;
                    return true;
                }
            }
            multiPassiveSkill = null;
            return false;
        }
        else
        {
            // A single skill in the other slot matches only when its own groupId equals the given
            // skill's.
            if (anotherPlayerMonsterPassiveSkill.groupId == passiveSkill.groupId)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
