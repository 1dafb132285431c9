/*
 * Builds the player's party for a level and its HP display. ReadyPlayer creates a PlayerData from
 * the current team, or from override cards, with an optional helper card. It then calls SetTeam
 * and afterwards builds or refreshes the HP bar and HP text. SetTeam adds a PlayerMonsterInstance
 * component for each filled slot plus the helper, and applies rune stat boosts. It then sets up
 * active, passive, fever, MP-charge and team skills, and ends by calling PlayerData.InitMaxHP. All
 * steps share the LevelPlayerMonster list, playerLeader, playerHelper, runeTeam and static
 * PlayerData fields, so SetTeam must run only after mPlayer is assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Labyrinth, where all the monster you control is located.
/// </summary>
public partial class Labyrinth : MonoBehaviour, TOSProfiler.IProfilingDelegate
{
    /// <summary>
    /// Readies the player.
    /// </summary>
    public void ReadyPlayer(Card[] overrideTeamCardsExcludeHelper = null, int[] overridePic = null)
    {
        //get player info
        if (overrideTeamCardsExcludeHelper == null)
        {
            // The helper is taken from the runtime selection in both branches, so an override
            // replaces only the five team cards and never the helper.
            if (Game.runtimeData.currentSelectedHelper != null)
            {
                mPlayer = new PlayerData(Game.runtimeData.user.currentTeam.cards.Values.ToArray(), Game.runtimeData.currentSelectedHelper.helperCard);
            }
            else
            {
                mPlayer = new PlayerData(Game.runtimeData.user.currentTeam.cards.Values.ToArray());
            }
        }
        else
        {
            if (Game.runtimeData.currentSelectedHelper != null)
            {
                // overridePic reaches PlayerData only when a helper is selected; SetTeam below
                // receives it either way.
                mPlayer = new PlayerData(overrideTeamCardsExcludeHelper, Game.runtimeData.currentSelectedHelper.helperCard, overridePic);
            }
            else
            {
                mPlayer = new PlayerData(overrideTeamCardsExcludeHelper);
            }
        }

        // SetTeam reads mPlayer, so it must follow the assignment above. It ends with
        // PlayerData.InitMaxHP, which fills the mCurrentHP and mMaxHP values read by the HP
        // display code below.
        SetTeam(overrideTeamCardsExcludeHelper, overridePic); //assign team

        if (Puzzle.puzzleStartDetectButtonGO != null)
        {
            Puzzle.puzzleStartDetectButtonGO.SetActive(true);
        }

        // On the first run the bar and text objects are created and stored in fields. Later runs
        // reuse those fields, so they must already exist from an earlier first-time call.
        if (RestoreGameplay.isFirstTime)
        {
            GUILib.startGUILayer(-12);
            GUILibObject.currentGUILayer = 1;
            // The bar is parented under the per-game object first, then moved under a holder, and
            // the holder itself is parented there as well.
            GameObject newHPBarO = UnityEngine.Object.Instantiate(AssetBank.playerHPBarGO) as GameObject;
            newHPBarT = newHPBarO.transform;
            newHPBarT.localScale = new Vector3(0.00625f, 0.00625f, 0.00625f);
            newHPBarT.parent = RestoreGameplay.gameObjectDisableEachGameT;

            newHPBar = newHPBarO.GetComponent<GamePlayBar>();
            // The bar is set up on its Rect and size, then placed in world space at the depth of
            // the logonTarget GUI layer.
            newHPBar.Setup(new Rect(24, 10, 551, 22), new Vector2(600, 42));
            newHPBarT.position = new Vector3(0.214F, -2.440314f, GUILib.getLayerZPos(GUIDepthLayer.logonTarget));
            // A fresh bar always starts full (fraction 1). Only the refresh branch below uses the
            // real current-to-max ratio.
            newHPBar.ChangeToInstantly(1);
            GameObject hpBarHolder = new GameObject();
            // The holder is centred horizontally at half the GUI width and copies the bar's y and
            // z, so the bar hangs under a centred pivot.
            hpBarHolder.transform.position = new Vector3(0.5f * GUILibObject.width, newHPBarT.position.y, newHPBarT.position.z);
            newHPBarT.parent = hpBarHolder.transform;
            // From here on newHPBarT refers to the holder, not the bar, so later moves through
            // this field move the holder and the bar with it.
            newHPBarT = newHPBarT.parent;
            hpBarHolder.transform.parent = RestoreGameplay.gameObjectDisableEachGameT;
            GUILibObject.currentGUILayer = -1;
            // addJText publishes the new text through GUILibObject.tmpJText, which is read on the
            // next line, so nothing may create another text in between.
            GUILib.addJText(0, 0.41944F, 0.92f, 0.026F, "0", -1, TextAnchor.UpperRight);
            playerHP_JText = GUILibObject.tmpJText;
            playerHP_JText.maxLength = 17;
            // Both values are truncated to int before joining. For example, 1234.7 current and
            // 5000 max gives "1234/5000".
            playerHP_JText.text = ((int)PlayerData.mCurrentHP).ToString() + "/" + ((int)PlayerData.mMaxHP).ToString();
            playerHP_JText_Ani = playerHP_JText.myGO.AddComponent<Animate_Color>();
            playerHP_JText_Ani.aniEndAction = AniEndAction.LOOP;
            playerHP_JText.fixedColor = GUILib.FColor.White;
            playerHP_JText.myT.parent = RestoreGameplay.gameObjectDisableEachGameT;

            GUILib.endGUILayer();
        }
        else
        {
            // This repeats the first-time text format so both paths show HP the same way.
            playerHP_JText.text = ((int)PlayerData.mCurrentHP).ToString() + "/" + ((int)PlayerData.mMaxHP).ToString();
            // The bar jumps straight to the current fraction. For example, 2500 of 5000 gives 0.5.
            newHPBar.ChangeToInstantly(PlayerData.mCurrentHP / PlayerData.mMaxHP);
        }

        // The threshold is 20% of max HP. With 5000 max, HP above 1000 stops the animation and
        // shows plain white; 1000 or less starts the warning pulse.
        if (PlayerData.mCurrentHP > PlayerData.mMaxHP * 0.20f)
        {
            playerHP_JText_Ani.endBehaviour();
            playerHP_JText.myR.material.color = new Color(1, 1, 1, 1);
        }
        else
        {
            // The warning loops white to light red and back, using a 0.5 duration and a linear
            // 0-1-0 curve.
            Color[] colArr = new Color[] { new Color(1, 1, 1, 1), new Color(1, 0.3f, 0.3f, 1), new Color(1, 1, 1, 1) };
            playerHP_JText_Ani.init(colArr,
                                              0.5f,
                                              CurveMode.LINEAR_0_1_0,
                                              -1,
                                              AniEndAction.LOOP);
        }
    }

    #region set player team

    /// <summary>
    /// Assign player's team
    /// </summary>
    public void SetTeam(Card[] overrideTeamCardsExcludeHelper, int[] overridePic = null)
    {
        //reinitalise static var
        PlayerMonsterInstance.gamePlay = gamePlay;

        //set player monster
        int deltaSlotCorrectionToAdd = 0;
        // Team slots are fixed at 0 to 4. Empty slots are skipped, so a monster's position in
        // LevelPlayerMonster can be lower than its slot number.
        for (int i = 0; i < 5; i++)
        {
            if (mPlayer.GetTeamMember(i) != null)
            {
                PlayerMonsterInstance PMI = this.gameObject.AddComponent<PlayerMonsterInstance>();
                // Init returns a correction that is added to a running total, and the new total is
                // handed to the next member. Each monster therefore sees the sum from every
                // monster before it.
                deltaSlotCorrectionToAdd += PMI.Init(mPlayer.GetTeamMember(i), i, deltaSlotCorrectionToAdd);
                LevelPlayerMonster.Add(PMI);
            }
        }

        if (Game.runtimeData.isCoopMode)
        {
            // The coop controller is re-initialised after the team monsters exist but before the
            // helper instance is added.
            CoopModeController.instance.ReInitEvent();
        }

        //get player monster instance (only provide a basic instance for level use
        playerLeader = LevelPlayerMonster[0]; //get the first player monster from team

        //helper monster
        if (mPlayer.mTeamHelper != null && !MergeMonsterData.mergedHelper)
        {
            // The helper always uses slot index 5 and a fixed correction of 5. It is skipped
            // entirely when MergeMonsterData.mergedHelper is set.
            PlayerMonsterInstance PMI = this.gameObject.AddComponent<PlayerMonsterInstance>();
            deltaSlotCorrectionToAdd += PMI.Init(mPlayer.mTeamHelper, 5, 5);
            LevelPlayerMonster.Add(PMI);
        }

        //get player monster instance (only provide a basic instance for level use
        if (Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.currentSelectedHelper.helperCard != null)
        {
            // The helper is assumed to be the last list entry. When mergedHelper is set no helper
            // instance was added, so this picks the last team monster.
            playerHelper = LevelPlayerMonster[LevelPlayerMonster.Count - 1];
        }
        else
        {
            playerHelper = null;
        }

        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            // arrayIndex stores the list position. This can differ from _team, which keeps the
            // slot number; for example, slots 0, 2 and 3 filled give arrayIndex values 0, 1 and 2.
            LevelPlayerMonster[i].arrayIndex = i;
        }

        //!!!!!!! CHANGE STATS FOR THEM - STACKS ON A LITTLE CHANGE
        if (!ArenaManager.GetInstance().isArenaGamePlay && !ArenaManager.GetInstance().isArenaDanGamePlay)
        {
            // Runes come from the floor's suggested team when one exists for the current floor,
            // otherwise from the current team. The list is indexed by slot, and the helper's rune
            // is appended last.
            List<Rune> tempRL;
            if (!Game.runtimeData.suggestedTeamList.ContainsKey(Game.runtimeData.currentFloor.floorId))
            {
                tempRL = Game.runtimeData.currentTeam.runes.Values.ToList();
            }
            else
            {
                tempRL = new Team(Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId]).runes.Values.ToList();
            }
            if (Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.suggestedTeamList.ContainsKey(Game.runtimeData.currentFloor.floorId))
            {
                // Entry 5 of the suggested team supplies the helper's rune id; an id of 0 or less
                // stands for no rune.
                int helperRuneId = Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId][5].dragonId;
                if (helperRuneId > 0)
                {
                    tempRL.Add(new Rune(helperRuneId));
                }
                else
                {
                    // A null is still appended so that the helper's slot stays at the end of the
                    // list.
                    tempRL.Add(null);
                }
            }
            else if (Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.currentSelectedHelper.helperRune != null)
            {
                tempRL.Add(Game.runtimeData.currentSelectedHelper.helperRune);
            }
            else
            {
                tempRL.Add(null);
            }

            int runeTeamIndex = 0;
            int slotOffset = 0;
            for (int i = 0; i < LevelPlayerMonster.Count; i++)
            {
                // Walks every slot this monster covers: a monster with widthPortion 2 at _team 1
                // reads runes at indexes 1 and 2. The loop runs until slotOffset equals
                // widthPortion, so a widthPortion of 0 would never stop.
                for (; slotOffset != LevelPlayerMonster[i].mData.widthPortion; slotOffset++)
                {
                    // The rune index is the monster's slot plus the offset inside its width.
                    runeTeamIndex = LevelPlayerMonster[i]._team + slotOffset;
                    if (tempRL[runeTeamIndex] != null)
                    {
                        if (tempRL[runeTeamIndex].extraAttackUpOnEquippedMonster > 0)
                        {
                            // The old multiplier registered by this Labyrinth is removed before
                            // the new one is added. Runes on several covered slots therefore
                            // replace one another instead of stacking; for example, a value of 20
                            // gives ×1.2.
                            LevelPlayerMonster[i].mData.mAttackManager.Remove(this);
                            LevelPlayerMonster[i].mData.mAttackManager.Multiply(1f + (tempRL[runeTeamIndex].extraAttackUpOnEquippedMonster / 100f), this);
                        }
                        if (tempRL[runeTeamIndex].extraRecoverUpOnEquippedMonster > 0)
                        {
                            LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
                            LevelPlayerMonster[i].mData.mRecoverManager.Multiply(1f + (tempRL[runeTeamIndex].extraRecoverUpOnEquippedMonster / 100f), this);
                        }
                        if (tempRL[runeTeamIndex].extraHpUpOnEquippedMonster > 0)
                        {
                            // HP is multiplied in place, so boosts from several covered slots
                            // compound. For example, 1000 HP with 10 and then 20 becomes 1100 and
                            // then 1320. mOriHP is reset to the boosted value.
                            LevelPlayerMonster[i].mData.mHP *= 1f + (tempRL[runeTeamIndex].extraHpUpOnEquippedMonster / 100f);
                            LevelPlayerMonster[i].mData.mOriHP = LevelPlayerMonster[i].mData.mHP;
                        }
                    }
                }
                // The offset is reset so that the next monster starts from its own slot.
                slotOffset = 0;
            }
        }

        // Active-skill levels are initialised before the per-monster active skills below are
        // created.
        PlayerMonsterData.InitActiveSkill2Lv();

        #region Set passive skills
        //SET UP PASSIVE SKILLS
        leaderPassiveSkill = PassiveSkill2.SkillInit(playerLeader.mData.mPassiveSkill.skillId);

        if (Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.currentSelectedHelper.helperCard != null)
        {
            // This uses playerHelper chosen above, under the same helper-card condition.
            helperPassiveSkill = PassiveSkill2.SkillInit(playerHelper.mData.mPassiveSkill.skillId);
        }
        else
        {
            helperPassiveSkill = null;
        }
        #region overall monster spcl skills
        //set dain overrides
        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            if (LevelPlayerMonster[i].mData.mAwakeningPassiveSkill != null)
            {
                // The awakening passive is only created here; it is activated near the end of
                // SetTeam, after fevers and MP charge are set up.
                LevelPlayerMonster[i].overrideAwakeningPassiveSkill = PassiveSkill2.SkillInit(LevelPlayerMonster[i].mData.mAwakeningPassiveSkill.skillId);
            }
            else
            {
                LevelPlayerMonster[i].overrideAwakeningPassiveSkill = null;
            }
        }
        #endregion
        #region Active Skill Init

        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            // Each monster gets one active skill slot for each override normal skill, and the
            // array is filled by the loop below.
            LevelPlayerMonster[i].overrideActiveSkills = new ActiveSkill[LevelPlayerMonster[i].mData.overrideNormalSkills.Length];
            //add on off hints
            if (LevelPlayerMonster[i].overrideActiveSkills.Length != 1 && !LevelPlayerMonster[i].isChooseSkillType)
            {
                LevelPlayerMonster[i].AddOverrideSkillHintObj(LevelPlayerMonster[i].overrideActiveSkills.Length);
            }

            #region override skills
            for (int j = 0; j < LevelPlayerMonster[i].mData.overrideNormalSkills.Length; j++)
            {
                LevelPlayerMonster[i].overrideActiveSkills[j] = ActiveSkill.SkillInit(LevelPlayerMonster[i].mData.overrideNormalSkills[j].skillId);
                //set up monster for attached active skills
                MultiActiveSkill multiActiveSkill = LevelPlayerMonster[i].overrideActiveSkills[j] as MultiActiveSkill;
                // For a multi skill, the owner is set on each non-null attached sub-skill rather
                // than on the container.
                if (multiActiveSkill != null)
                {
                    ActiveSkill[] attachedActiveSkillArray = multiActiveSkill._activeSkillArray;
                    if (attachedActiveSkillArray != null)
                    {
                        for (int k = 0; k < attachedActiveSkillArray.Length; k++)
                        {
                            if (attachedActiveSkillArray[k] != null)
                            {
                                attachedActiveSkillArray[k].SetDefaultPlayerMonsterInstance(LevelPlayerMonster[i]);
                            }
                        }
                    }
                }
                else
                {
                    LevelPlayerMonster[i].overrideActiveSkills[j].SetDefaultPlayerMonsterInstance(LevelPlayerMonster[i]);
                }

                //add additional damage
                if (MergeMonsterData.damageFor720Skill != -100)
                {
                    ChangeAttackBaseOnCD changeAttackBaseOnCD = LevelPlayerMonster[i].overrideActiveSkills[j] as ChangeAttackBaseOnCD;
                    if (changeAttackBaseOnCD != null)
                    {
                        changeAttackBaseOnCD.additionalDamage = MergeMonsterData.damageFor720Skill;
                    }
                }
            }
            #endregion
            #region initOnOffSkills

            // On-off skills get their icon, and level on-off skills also get an extra icon.
            if (LevelPlayerMonster[i].GetOnOffSkill() != null)
            {
                LevelPlayerMonster[i].GetOnOffSkill().CreateIcon(LevelPlayerMonster[i]);
                LevelOnOffActiveSkill levelOnOffActiveSkill = LevelPlayerMonster[i].GetOnOffSkill() as LevelOnOffActiveSkill;
                if (levelOnOffActiveSkill != null)
                {
                    levelOnOffActiveSkill.CreateExtraIcon(LevelPlayerMonster[i]);
                }
            }
            #endregion
            #region apply arena debuff
            if (ArenaManager.GetInstance().isArenaGamePlay)
            {
                // The arena check runs once for each monster after its active skills exist.
                LevelPlayerMonster[i].Arena_ActiveSkillChecking();
            }
            #endregion
        }
        #endregion
        #region identify leader/helper passive skill

        if (leaderPassiveSkill != null)
        {
            // The skill id is written back from the owner's data after SkillInit has created the
            // instance.
            leaderPassiveSkill.skillId = playerLeader.mData.mPassiveSkill.skillId;
        }
        if (helperPassiveSkill != null && playerHelper != null && playerHelper.mData != null)
        {
            helperPassiveSkill.skillId = playerHelper.mData.mPassiveSkill.skillId;
        }

        //conflict resource
        if (leaderPassiveSkill != null)
        {
            MultiPassiveSkill multiPassiveSkill = leaderPassiveSkill as MultiPassiveSkill;
            if (multiPassiveSkill != null)
            {
                MostElementAlsoActAsElement2 multiSeletePassiveSkill = multiPassiveSkill.GetSkillAs<MostElementAlsoActAsElement2>();
                if (multiSeletePassiveSkill != null)
                {
                    multiSeletePassiveSkill.ReInitSkill(playerLeader);
                }
            }
            else
            {
                MostElementAlsoActAsElement2 multiSeletePassiveSkill = leaderPassiveSkill as MostElementAlsoActAsElement2;
                if (multiSeletePassiveSkill != null)
                {
                    multiSeletePassiveSkill.ReInitSkill(playerLeader);
                }
            }
        }
        // The same lookup is repeated for the helper, using playerHelper as the owner.
        if (helperPassiveSkill != null)
        {
            MultiPassiveSkill multiPassiveSkill = helperPassiveSkill as MultiPassiveSkill;
            if (multiPassiveSkill != null)
            {
                MostElementAlsoActAsElement2 multiSeletePassiveSkill = multiPassiveSkill.GetSkillAs<MostElementAlsoActAsElement2>();
                if (multiSeletePassiveSkill != null)
                {
                    multiSeletePassiveSkill.ReInitSkill(playerHelper);
                }
            }
            else
            {
                MostElementAlsoActAsElement2 multiSeletePassiveSkill = helperPassiveSkill as MostElementAlsoActAsElement2;
                if (multiSeletePassiveSkill != null)
                {
                    multiSeletePassiveSkill.ReInitSkill(playerHelper);
                }
            }
        }
        #endregion
        #endregion

        // Team skills are activated after the leader and helper passives are created, but before
        // the rune, fever and MP setup that follows.
        SetTeam_TeamSkill(overrideTeamCardsExcludeHelper);

        //modding
        List<Rune> tempRL2;
        // The rune list is rebuilt by the same rules as the stat-boost list above, so both lists
        // align slot for slot.
        if (!Game.runtimeData.suggestedTeamList.ContainsKey(Game.runtimeData.currentFloor.floorId))
        {
            tempRL2 = Game.runtimeData.currentTeam.runes.Values.ToList();
        }
        else
        {
            tempRL2 = new Team(Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId]).runes.Values.ToList();
        }
        if (Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.suggestedTeamList.ContainsKey(Game.runtimeData.currentFloor.floorId))
        {
            int helperRuneId = Game.runtimeData.suggestedTeamList[Game.runtimeData.currentFloor.floorId][5].dragonId;
            if (helperRuneId > 0)
            {
                tempRL2.Add(new Rune(helperRuneId));
            }
            else
            {
                tempRL2.Add(null);
            }
        }
        else if (Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.currentSelectedHelper.helperRune != null)
        {
            tempRL2.Add(Game.runtimeData.currentSelectedHelper.helperRune);
        }
        else
        {
            tempRL2.Add(null);
        }
        int count = 0;
        // There are six rune slots: five team slots plus the helper's slot at index 5.
        runeTeam = new Rune[6];
        int runeTeamIndex2 = 0;

        // Fever patterns are allocated only when slot 0 has a rune. The fever code below is
        // guarded by the same check, so the array is never read when it was not allocated here.
        if (tempRL2[0] != null)
        {
            feverPointStorePatterns = new FeverPointStorePattern[6];
        }

        // sameFeverGemType counts covered slots whose rune type matches slot 0, including slot 0
        // itself. For example, a fire rune at slot 0 and two more fire runes give 3.
        sameFeverGemType = 0;
        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            for (; count != LevelPlayerMonster[i].mData.widthPortion; count++)
            {
                runeTeamIndex2 = LevelPlayerMonster[i]._team + count;
                if (tempRL2[runeTeamIndex2] != null)
                {
                    runeTeam[runeTeamIndex2] = tempRL2[runeTeamIndex2];

                    #region Initialise fevers
                    if (tempRL2[0] != null) //not neccessary cause mm is always with this.
                    {
                        // The slot rune's charge type selects a factory delegate, and calling it
                        // creates that slot's fever pattern, which is then activated for the
                        // monster covering the slot.
                        feverPointStorePatterns[runeTeamIndex2] = FeverPointStorePattern.initFeverPointStorePattern[runeTeam[runeTeamIndex2].GetChargeTypeInt()]();
                        feverPointStorePatterns[runeTeamIndex2].Activate(LevelPlayerMonster[i]);
                    }
                    #endregion
                    #region Count valid same type gems as leader fever, correct fevers

                    if (tempRL2[0] != null) //not neccessary cause mm is always with this.
                    {
                        if (runeTeam[0].runeType == runeTeam[runeTeamIndex2].runeType)
                        {
                            sameFeverGemType++;
                        }
                    }
                    #endregion
                }
            }
            // The count is reset per monster, just like slotOffset in the first rune pass.
            count = 0;
        }

        #region init fever passive / special craft

        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            if (LevelPlayerMonster[i].SpecialDragonCraftIcon != null)
            {
                // Icons from an earlier setup are destroyed before the skills are rebuilt; a new
                // icon is created later only if a fever skill is active.
                UnityEngine.Object.Destroy(LevelPlayerMonster[i].SpecialDragonCraftIcon);
            }
            LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills = new PassiveSkill2[3];
            // By default there are three entries. When overridePic at the monster's slot, taken
            // modulo 10000, is above 1, the array becomes three times that value. For example,
            // 20003 % 10000 = 3 gives 9 entries.
            if (overridePic != null && overridePic[LevelPlayerMonster[i]._team] % 10000 > 1)
            {
                LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills = new PassiveSkill2[3 * (overridePic[LevelPlayerMonster[i]._team] % 10000)];
            }
            int countFPS = 0;

            // Each j covers one slot from _team onward, with up to three skills per slot. countFPS
            // keeps increasing across slots, so the skills are packed one after another.
            for (int j = 0; j < LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills.Length / 3; j++)
            {
                if (!ArenaManager.GetInstance().isArenaDanGamePlay && 
                    !ArenaManager.GetInstance().isArenaGamePlay && 
                    runeTeam[LevelPlayerMonster[i]._team + j] != null &&
                    runeTeam[LevelPlayerMonster[i]._team + j].feverSkills != null
                   )
                {
                    // Only as many skills as the rune's star count are taken, which is 0 to 3 for
                    // three entries per slot.
                    for (int k = 0; k < runeTeam[LevelPlayerMonster[i]._team + j].star; k++)
                    {
                        // A specialCraftType of 3 reads the fever skills starting at index 3
                        // instead of 0. For example, with 2 stars it takes entries 3 and 4.
                        if (runeTeam[LevelPlayerMonster[i]._team + j].specialCraftType == 3)
                        {
                            LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills[countFPS] = PassiveSkill2.FeverPassiveSkill(
                                                                                                                runeTeam[LevelPlayerMonster[i]._team + j].feverSkills[k + 3].skillType,
                                                                                                                runeTeam[LevelPlayerMonster[i]._team + j].feverSkills[k + 3].skillValue);
                        }
                        else
                        {
                            LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills[countFPS] = PassiveSkill2.FeverPassiveSkill(
                                                                                                                runeTeam[LevelPlayerMonster[i]._team + j].feverSkills[k].skillType,
                                                                                                                runeTeam[LevelPlayerMonster[i]._team + j].feverSkills[k].skillValue);
                        }
                        countFPS++;
                    }
                }
            }
        }
        #endregion
        #region init MPCharge

        // MP patterns are indexed by list position i, not by slot, unlike the rune and fever
        // arrays.
        mpChargePatterns = new MPChargePattern[6];
        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            // A pattern is created only for MP-system monsters with a charge type above 0, and is
            // activated immediately.
            if (LevelPlayerMonster[i] != null && LevelPlayerMonster[i].mData.isMPSystem && LevelPlayerMonster[i].mData.mMPChargeType > 0)
            {
                mpChargePatterns[i] = MPChargePattern.SkillInit(LevelPlayerMonster[i].mData.mMPChargeType, LevelPlayerMonster[i].mData.mMPChargeValues);
                mpChargePatterns[i].Activate(LevelPlayerMonster[i]);
            }
        }
        #endregion


        //activate dain
        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            if (LevelPlayerMonster[i] != null && LevelPlayerMonster[i].overrideAwakeningPassiveSkill != null)
            {
                // Awakening passives are activated only after the fever and MP patterns exist.
                LevelPlayerMonster[i].overrideAwakeningPassiveSkill.Activate(LevelPlayerMonster[i]);
            }
        }

        for (int i = 0; i < LevelPlayerMonster.Count; i++)
        {
            if (LevelPlayerMonster[i] != null && LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills != null)
            {
                for (int j = 0; j < LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills.Length; j++)
                {
                    if (LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills[j] != null)
                    {
                        LevelPlayerMonster[i].overrideFeverSpecialCraftPassiveSkills[j].Activate(LevelPlayerMonster[i]);
                        // The icon is created once, for the first active fever skill, and the null
                        // check stops duplicates.
                        if (LevelPlayerMonster[i].SpecialDragonCraftIcon == null)
                        {
                            LevelPlayerMonster[i].SpecialDragonCraftIcon = UnityEngine.Object.Instantiate(Resources.Load("CardIconEffect_SpecialDragonCraft")) as GameObject;
                            BoxCollider boxCollider = LevelPlayerMonster[i].myT.GetComponent<BoxCollider>();
                            // The icon sits 40% of the collider width right of its transform and
                            // half its height above, 5 units nearer on z. It is parented to the
                            // monster so it moves with it.
                            LevelPlayerMonster[i].SpecialDragonCraftIcon.transform.position = new Vector3(boxCollider.transform.position.x + boxCollider.size.x * 4f / 10f, 
                                                                                                                                   boxCollider.transform.position.y + boxCollider.size.y / 2f,
                                                                                                                                   boxCollider.gameObject.transform.position.z - 5);
                            LevelPlayerMonster[i].SpecialDragonCraftIcon.transform.parent = LevelPlayerMonster[i].myT;
                        }
                    }
                }
            }
        }

        //check for passive skill conflict

        PassiveSkill2.ConflictHandler.ActivatePassiveSkill(leaderPassiveSkill, helperPassiveSkill, playerLeader, playerHelper);

        // Max HP is computed after every HP boost above; ReadyPlayer reads the resulting current
        // HP right after SetTeam returns.
        PlayerData.InitMaxHP();

        // Every wave's minimum-HP record starts at the current HP.
        for (int i = 0; i < RestoreGameplay.minPlayerHPPerWave.Length; i++)
        {
            RestoreGameplay.minPlayerHPPerWave[i] = PlayerData.mCurrentHP;
        }
    }

    /// <summary>
    /// Assign Player's team skills
    /// </summary>
    void SetTeam_TeamSkill(Card[] overrideTeamCardsExcludeHelper)
    {
        // Skills of these types are handled as element-change skills and activated in their own
        // pass before all other team skills.
        int[] elementChangeSkillType = { 21, 42, 43, 89, 108, 123, 124, 125, 126, 127, 128, 151, 35, 408, 434, 524, 539, 551 };
        List<TeamSkill> teamSkillsToReference;

        // Without overrides the stored current-team skills are used. With overrides they are
        // computed from the override cards, with the helper card appended when it is present and
        // not merged.
        if (overrideTeamCardsExcludeHelper == null)
        {
            teamSkillsToReference = Game.runtimeData.currentTeamSkills;
        }
        else
        {
            if (Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.currentSelectedHelper.helperCard != null && !MergeMonsterData.mergedHelper)
            {
                teamSkillsToReference = Game.runtimeData.GetTeamSkills(ArrayLib.Add(overrideTeamCardsExcludeHelper, Game.runtimeData.currentSelectedHelper.helperCard));
            }
            else if (overrideTeamCardsExcludeHelper[overrideTeamCardsExcludeHelper.Length - 1] == null)
            {
                // The clone leaves the caller's array unchanged. The swap moves the last filled
                // card from an earlier slot into the final slot; for example, [A,B,C,null,null]
                // becomes [A,B,null,null,C]. If every earlier slot is empty, slot 0 is swapped.
                Card[] helperCorrectedCards = (Card[])overrideTeamCardsExcludeHelper.Clone();
                int lastMonsterSlot = 0;
                for (int i = helperCorrectedCards.Length - 2; i >= 0; i--)
                {
                    if (helperCorrectedCards[i] != null)
                    {
                        lastMonsterSlot = i;
                        break;
                    }
                }
                UtilLib.Swap(ref helperCorrectedCards[lastMonsterSlot], ref helperCorrectedCards[helperCorrectedCards.Length - 1]);
                teamSkillsToReference = Game.runtimeData.GetTeamSkills(helperCorrectedCards);
            }
            else
            {
                teamSkillsToReference = Game.runtimeData.GetTeamSkills(overrideTeamCardsExcludeHelper);
            }
        }

        // The filter keeps the original order, which the matching pass further down relies on.
        List<TeamSkill> elementCTeamSkillsToReference = teamSkillsToReference.Where(item => Array.IndexOf(elementChangeSkillType, item.skillType) != -1).ToList();

        //multi-team element skill director
        PartySkill[] tempElementChangePartySkills = new PartySkill[elementCTeamSkillsToReference.Count];
        for (int i = 0; i < elementCTeamSkillsToReference.Count; i++)
        {
            // A skill type of 0 or less leaves the entry null and sets bit 32 of the error code.
            if (elementCTeamSkillsToReference[i].skillType > 0)
                tempElementChangePartySkills[i] = PartySkill.SkillInit(elementCTeamSkillsToReference[i].skillType);
            else RestoreGameplay.protectedData.errorCode |= 32;
        }

        int[] delayedPartySkillIndex = new int[] { };
        for (int s = 0; s < elementCTeamSkillsToReference.Count; s++)
        {
            if (tempElementChangePartySkills[s] != null)
            {
                // Type 21 skills of these two team-skill kinds are deferred until every other
                // element-change skill has been activated.
                if (elementCTeamSkillsToReference[s].type == TeamSkill.Type.ANY_ID_IF_SAME_LEADER || elementCTeamSkillsToReference[s].type == TeamSkill.Type.ANY_ID_AND_IS_NON_LEADER_HELPER_AND_LEADER_IS_RACE)
                {
                    if (elementCTeamSkillsToReference[s].skillType == 21)
                    {
                        delayedPartySkillIndex = ArrayLib.Add(delayedPartySkillIndex, s);
                        continue;
                    }
                }

                tempElementChangePartySkills[s].Activate(elementCTeamSkillsToReference[s].validCount, elementCTeamSkillsToReference[s].cardIds, elementCTeamSkillsToReference[s].skillType, elementCTeamSkillsToReference[s]);
            }
        }
        //delayed to run to support for legacy ones as we add the type ANY_ID_AND_IS_NON_LEADER_HELPER_AND_LEADER_IS_RACE
        for (int i = 0; i < delayedPartySkillIndex.Length; i++)
        {
            int index = delayedPartySkillIndex[i];
            if (tempElementChangePartySkills[index] != null)
            {
                // Deferred skills are activated in their original relative order.
                tempElementChangePartySkills[index].Activate(elementCTeamSkillsToReference[index].validCount, elementCTeamSkillsToReference[index].cardIds, elementCTeamSkillsToReference[index].skillType, elementCTeamSkillsToReference[index]);
            }
        }


        //multi-team skill director
        PlayerData.partySkills = new PartySkill[teamSkillsToReference.Count];
        // Every team skill, element-change or not, gets a new instance; the same error bit is set
        // for invalid types.
        for (int i = 0; i < teamSkillsToReference.Count; i++)
        {
            if (teamSkillsToReference[i].skillType > 0)
                PlayerData.partySkills[i] = PartySkill.SkillInit(teamSkillsToReference[i].skillType);
            else RestoreGameplay.protectedData.errorCode |= 32;
        }

        int elementChangeIndex = 0;
        for (int s = 0; s < teamSkillsToReference.Count; s++)
        {
            if (PlayerData.partySkills[s] != null)
            {
                // elementChangeIndex starts at 0 and is only raised inside this branch. It walks the
                // element change list in order, so a skill already activated in the first pass
                // reuses that instance instead of being activated again.
                if (elementChangeIndex < elementCTeamSkillsToReference.Count && elementCTeamSkillsToReference[elementChangeIndex].skillType == teamSkillsToReference[s].skillType
                  && elementCTeamSkillsToReference[elementChangeIndex].type == teamSkillsToReference[s].type)
                {
                    // The instance activated in the element pass replaces the fresh one, which is
                    // discarded without being activated.
                    PlayerData.partySkills[s] = tempElementChangePartySkills[elementChangeIndex];
                    elementChangeIndex++;
                }
                else
                {
                    PlayerData.partySkills[s].Activate(teamSkillsToReference[s].validCount, teamSkillsToReference[s].cardIds, teamSkillsToReference[s].skillType, teamSkillsToReference[s]);
                }
            }
        }

        // The skill list is selected again by exactly the same rules as teamSkillsToReference
        // above.
        List<TeamSkill> currentTeamSkillsToReference = new List<TeamSkill>();
        if (overrideTeamCardsExcludeHelper == null)
        {
            currentTeamSkillsToReference = Game.runtimeData.currentTeamSkills;
        }
        else
        {
            if (Game.runtimeData.currentSelectedHelper != null && Game.runtimeData.currentSelectedHelper.helperCard != null && !MergeMonsterData.mergedHelper)
            {
                currentTeamSkillsToReference = Game.runtimeData.GetTeamSkills(ArrayLib.Add(overrideTeamCardsExcludeHelper, Game.runtimeData.currentSelectedHelper.helperCard));
            }
            else if (overrideTeamCardsExcludeHelper[overrideTeamCardsExcludeHelper.Length - 1] == null)
            {
                Card[] helperCorrectedCards = (Card[])overrideTeamCardsExcludeHelper.Clone();
                int lastMonsterSlot = 0;
                for (int i = helperCorrectedCards.Length - 2; i >= 0; i--)
                {
                    if (helperCorrectedCards[i] != null)
                    {
                        lastMonsterSlot = i;
                        break;
                    }
                }
                UtilLib.Swap(ref helperCorrectedCards[lastMonsterSlot], ref helperCorrectedCards[helperCorrectedCards.Length - 1]);
                currentTeamSkillsToReference = Game.runtimeData.GetTeamSkills(helperCorrectedCards);
            }
            else
            {
                currentTeamSkillsToReference = Game.runtimeData.GetTeamSkills(overrideTeamCardsExcludeHelper);
            }
        }

        List<PartySkill> nonAlterPartySkills = new List<PartySkill>();
        for (int i = 0; i < currentTeamSkillsToReference.Count; i++)
        {
            // Without overrides both lists are the same object, so every entry is found and
            // nothing is added here.
            if (!teamSkillsToReference.Contains(currentTeamSkillsToReference[i]))
            {
                PartySkill partySkill = PartySkill.SkillInit(currentTeamSkillsToReference[i].skillType);
                partySkill.Activate(currentTeamSkillsToReference[i].validCount, currentTeamSkillsToReference[i].cardIds, currentTeamSkillsToReference[i].skillType, currentTeamSkillsToReference[i]);
                nonAlterPartySkills.Add(partySkill);
            }
        }

        List<PartySkill> playerDataPartySkills = PlayerData.partySkills.ToList();

        // The final array keeps the earlier party skills first, followed by the newly activated
        // extras.
        PlayerData.partySkills = new PartySkill[nonAlterPartySkills.Count + playerDataPartySkills.Count];
        playerDataPartySkills.ToArray().CopyTo(PlayerData.partySkills, 0);
        nonAlterPartySkills.ToArray().CopyTo(PlayerData.partySkills, playerDataPartySkills.Count);
    }

    #endregion
}
