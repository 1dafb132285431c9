/*
 * Erases every erasable gem whose element differs from one kept element, turns the erased gems
 * into a damage or heal multiplier, and can repeat the erase several times in one cast. Activate
 * resets the multiplier, takes a skill block and calls ActualActivate, which erases and scores
 * gems and then starts StartAttack, StartRecoverV2 or, when there is nothing to deal,
 * StartMoveGemDown directly. StartAttack and StartRecoverV2 act only on the last pass and then
 * hand on to StartMoveGemDown. That coroutine refills the slots, saves and drops gems, then
 * CheckEraseAgain either runs another pass or waits for a living enemy before releasing the block.
 */
using System.Collections;
using System.Collections.Generic;
using OBDEZA;
using UnityEngine;

public class EraseGemExceptAndDamageV3 : EraseGemBase
{
    /// <summary>
    /// Set in Activate; supplies the attack or recover stat and is passed to the end-of-skill
    /// event.
    /// </summary>
    private PlayerMonsterInstance _caster;
    private bool _isGenLv2Gem;
    private MIntParam _e_eraseElementExcept = new MIntParam();
    private MIntParam _e_nOfErase = new MIntParam();
    /// <summary>
    /// Passes remaining: set from _nOfErase in Activate and lowered by CheckEraseAgain, so
    /// StartAttack and StartRecoverV2 act only when it is 1.
    /// </summary>
    private MIntParam _e_currentNOfErase = new MIntParam();
    private MIntParam _e_type = new MIntParam();
    /// <summary>
    /// Reset only in Activate, so it sums the per-gem weights over every pass of one cast.
    /// </summary>
    private MFloatParam _e_damagePercent = new MFloatParam();

    /// <summary>
    /// isAttackSkill is set for the heal variant too; type picks the per-gem weights, and nOfErase
    /// sets the number of passes.
    /// </summary>
    public EraseGemExceptAndDamageV3(int eraseElementExcept, bool isRecover = false, bool isGenLv2Gem = false, bool doNothing = false, int type = 0, int nOfErase = 1)
    {
        isAttackSkill = true;
        _eraseElementExcept = eraseElementExcept;
        LoadEffect();
        _isRecover = isRecover;
        _isGenLv2Gem = isGenLv2Gem;
        _doNothing = doNothing;
        _type = type;
        _nOfErase = nOfErase;
    }

    private int _eraseElementExcept
    {
        get => _e_eraseElementExcept.Value;
        set => _e_eraseElementExcept.Value = value;
    }

    private int _nOfErase
    {
        get => _e_nOfErase.Value;
        set => _e_nOfErase.Value = value;
    }

    private int _currentNOfErase
    {
        get => _e_currentNOfErase.Value;
        set => _e_currentNOfErase.Value = value;
    }

    private int _type
    {
        get => _e_type.Value;
        set => _e_type.Value = value;
    }

    private float damagePercent
    {
        get => _e_damagePercent.Value;
        set => _e_damagePercent.Value = value;
    }

    /// <summary>
    /// In co-op, a player who is not the controlling player can always use the skill. Otherwise the
    /// heal variant is refused at full HP, and the skill needs at least one of the 30 gems that is
    /// not of the kept element and can be erased.
    /// </summary>
    public override bool CheckCanUse()
    {
        if (Game.runtimeData.isCoopMode && !CoopModeController.instance.IsControlPlayer())
        {
            return true;
        }

        if (_isRecover && PlayerData.mCurrentHP == PlayerData.mMaxHP)
        {
            return false;
        }

        for (int i = 0; i < 30; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].element != _eraseElementExcept && Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
            {
                return true;
            }
        }

        return false;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        _caster = playerMonster;
        damagePercent = 0;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_freeze));
        GUILibObject.DisableGUIButton();
        _currentNOfErase = _nOfErase;
        // With zero or a negative pass count, nothing is erased and no block is taken.
        if (_currentNOfErase > 0)
        {
            SkillInstance.AddBlock(this);
            ActualActivate();
        }
    }

    private void ActualActivate()
    {
        // Scans all 30 board slots with the same test used by CheckCanUse and StartMoveGemDown.
        for (int i = 0; i < 30; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].element != _eraseElementExcept && Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
            {
                PuzzleGemBase puzzleGem = Puzzle.protectedInstance.puzzleGems[i];
                CoroutineControl.instance.StartCoroutine(DestoryPuzzle(i));
                // Spawns the effect for the gem's element, offset by -1 on z, and destroys it
                // after 0.5 s.
                Object.Destroy(Object.Instantiate(puzzleEffect[puzzleGem.element], puzzleGem.myT.position + new Vector3(0, 0, -1), Quaternion.identity), 0.5f);
                if (!Game.runtimeData.isCoopMode)
                {
                    // Weight per gem by _type, for level 1 and for any other level: default 1 and
                    // 1.5, type 1 1.5 and 2, type 2 0.5 and 1. With type 0, 16 level-1 gems and 4
                    // others give 16 + 6 = 22.
                    switch (_type)
                    {
                        default:
                            if (puzzleGem.gemLv == 1)
                            {
                                damagePercent += 1f;
                            }
                            else
                            {
                                damagePercent += 1.5f;
                            }

                            break;
                        case 1:
                            if (puzzleGem.gemLv == 1)
                            {
                                damagePercent += 1.5f;
                            }
                            else
                            {
                                damagePercent += 2f;
                            }

                            break;
                        case 2:
                            if (puzzleGem.gemLv == 1)
                            {
                                damagePercent += 0.5f;
                            }
                            else
                            {
                                damagePercent += 1f;
                            }

                            break;
                    }
                }
            }
        }

        // Co-op scores from averages across all actors instead of the local board, over elements 0
        // to 6 except the kept one.
        if (Game.runtimeData.isCoopMode)
        {
            List<int> elementList = new List<int>();
            for (int j = 0; j < 7; j++)
            {
                if (j != _eraseElementExcept)
                {
                    elementList.Add(j);
                }
            }

            // The formulas below treat normalAverage minus lv2Average as the count of other gems.
            // With type 1, averages of 12 and 3 add 3 × 2 + 9 × 1.5 = 19.5.
            int normalAverage = CoopModeController.instance.GetAllActorPuzzleAverageAmount(elementList.ToArray(), false);
            int lv2Average = CoopModeController.instance.GetAllActorPuzzleAverageAmount(elementList.ToArray(), true);
            switch (_type)
            {
                default:
                    damagePercent += lv2Average * 1.5f + (normalAverage - lv2Average) * 1f;
                    break;
                case 1:
                    damagePercent += lv2Average * 2f + (normalAverage - lv2Average) * 1.5f;
                    break;
                case 2:
                    damagePercent += lv2Average * 1f + (normalAverage - lv2Average) * 0.5f;
                    break;
            }
        }

        // With _doNothing or a zero total there is no attack or heal, but the board is still
        // refilled and the pass loop continues through StartMoveGemDown.
        if (!_doNothing && damagePercent > 0)
        {
            if (_isRecover)
            {
                ActiveSkillControl.instance.StartCoroutine(StartRecoverV2(_caster));
            }
            else
            {
                ActiveSkillControl.instance.StartCoroutine(StartAttack(_caster));
            }
        }
        else
        {
            ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
            CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck());
        }
    }

    /// <summary>
    /// Runs after each refill. While passes remain, it calls ActualActivate again and keeps the
    /// block. After the last pass it checks every frame for a battle-zone enemy that is not dead
    /// and has HP above zero, and only then releases the block.
    /// </summary>
    IEnumerator CheckEraseAgain()
    {
        _currentNOfErase--;
        if (_currentNOfErase > 0)
        {
            ActualActivate();
            yield break;
        }

        bool canEnable = false;
        while (!canEnable)
        {
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
            {
                if (!Labyrinth.BattleZoneEnemy[i].isDead && Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP > 0)
                {
                    canEnable = true;
                    break;
                }
            }

            yield return new WaitForSeconds(Time.deltaTime);
        }


        SkillInstance.RemoveBlock(this);
    }

    /// <summary>
    /// Waits 0.5 s and heals only on the final pass, using the summed multiplier. Above 1000 fills
    /// HP, below 1 heals that fraction of max HP, and anything else scales the caster's recover;
    /// type 2 with one level-1 gem gives 0.5, which is half of max HP.
    /// </summary>
    protected IEnumerator StartRecoverV2(PlayerMonsterInstance playerMonster)
    {
        yield return new WaitForSeconds(0.5f);
        if (_currentNOfErase == 1)
        {
            bool isAll = false;
            var aimPercent = damagePercent;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_recoverHP));
            if (PlayerData.mMaxHP != PlayerData.mCurrentHP)
            {
                if (aimPercent > 1000)
                {
                    Labyrinth.playerHealingDisplayHandler.GetHeal(PlayerData.mMaxHP - PlayerData.mCurrentHP);
                    CoroutineControl.instance.StartCoroutine(HPRecover(PlayerData.mMaxHP - PlayerData.mCurrentHP + 0.1f));
                }
                else if (aimPercent < 1f)
                {
                    Labyrinth.playerHealingDisplayHandler.GetHeal(PlayerData.mMaxHP * aimPercent);
                    CoroutineControl.instance.StartCoroutine(HPRecover(PlayerData.mMaxHP * aimPercent));
                }
                else
                {
                    float n = playerMonster.mData.mRecover * aimPercent;
                    if (isAll)
                    {
                        n = 0;
                        foreach (var pm in Labyrinth.LevelPlayerMonster)
                        {
                            n += pm.mData.mRecover;
                        }

                        n *= aimPercent;
                    }

                    Labyrinth.playerHealingDisplayHandler.GetHeal(n);
                    CoroutineControl.instance.StartCoroutine(HPRecover(n));
                }

                // FullHPRecover starts once caster recover times the multiplier covers the missing
                // HP.
                if (playerMonster.mData.mRecover * aimPercent >= PlayerData.mMaxHP - PlayerData.mCurrentHP)
                {
                    CoroutineControl.instance.StartCoroutine(FullHPRecover());
                }
            }
            else
            {
                GUILibObject.EnableGUIButton();
            }
        }

        // Runs on every pass, healed or not, which keeps the erase loop moving.
        ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck());
    }

    /// <summary>
    /// On the final pass, hurts each battle-zone enemy by caster attack times the summed
    /// multiplier, in the kept element; attack 300 with a total of 22 passes 6600 to Hurt. Enemies
    /// left waiting to die get their Die coroutine started.
    /// </summary>
    IEnumerator StartAttack(PlayerMonsterInstance playerMonster)
    {
        yield return new WaitForSeconds(0.5f);
        if (_currentNOfErase == 1)
        {
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
            {
                Labyrinth.DoSingleAttackPredit(Labyrinth.BattleZoneEnemy[i].Hurt(playerMonster.mData.mAttack * damagePercent, _eraseElementExcept, playerMonster, true,
                    SkillInstance.lab.GetEffect2(_eraseElementExcept), true, false, false, true, 8), Labyrinth.BattleZoneEnemy[i]);
                if (Labyrinth.BattleZoneEnemy[i].waitingToDie)
                {
                    CoroutineControl.instance.StartCoroutine(Labyrinth.BattleZoneEnemy[i].Die(1));
                }
            }
        }

        ActiveSkillControl.instance.StartCoroutine(StartMoveGemDown());
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck());
    }

    /// <summary>
    /// Refills each slot that passes the erase test with a random element from 0 to 8, because
    /// Range's int upper bound is exclusive. The gem is made level 2 when _isGenLv2Gem is set, and
    /// its renderer and children are shown again. Then it saves, drops gems, fires the end-of-skill
    /// event and, after 0.5 s, hands on to CheckEraseAgain.
    /// </summary>
    public override IEnumerator StartMoveGemDown()
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < 30; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].element != _eraseElementExcept && Puzzle.protectedInstance.puzzleGems[i].cannotBeErased.isFalse)
            {
                int rElement = UnityEngine.Random.Range(0, 9);
                if (_isGenLv2Gem)
                {
                    Puzzle.protectedInstance.puzzleGems[i].changeRandomElementLv2(8, true, rElement);
                }
                else
                {
                    Puzzle.protectedInstance.puzzleGems[i].changeRandomElement(8, -1, rElement);
                }

                Puzzle.protectedInstance.puzzleGems[i].myR.enabled = true;
                SetPuzzleGemChildrenActive(Puzzle.protectedInstance.puzzleGems[i]);
                Labyrinth.AmendDropGem(Puzzle.protectedInstance.puzzleGems[i]);
            }
        }

        RestoreGameplay.SaveGame();
        MovePuzzleGem.checkDetectWhenFinish = false;
        Puzzle.MoveGemDown();


        SkillInstance.EndUseChangeElementSkillEvent(this, _caster);
        yield return new WaitForSeconds(0.5f);
        CoroutineControl.instance.StartCoroutine(CheckEraseAgain());
    }
}
