/*
 * After the player's damage to enemies finishes, schedules a delayed burst of extra attacks from
 * each selected player monster. The finish-damage handler reads this round's attack count and
 * takes a queue slot from the shared Labyrinth.extraAttackNum. It then stretches the caller's
 * delay to cover that slot and raises Labyrinth.blockEndWholeRoundCounter until the coroutine's
 * first wait ends. The coroutine runs one pass per extra attack, choosing a target for each
 * monster and attacking with defence not considered and element ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SO_ExtraAttack : PlayerMonsterSkillOutcome
{
    const bool considerDefence = false;
    const bool _ignoreElement = true;
    
    IntInterface _numExtraAttack;

    /// <summary>
    /// Copied from the count interface at each finish-damage event and counted down by the
    /// coroutine.
    /// </summary>
    int numExtraAttackThisRound;
    int extraAttackQueue;

    int _attackElement;
    
    public SO_ExtraAttack(PlayerMonsterGetType type, int[] args, IntInterface numExtraAttack, int attackElement = 0)
        : base(type, args)
    {
        _numExtraAttack = numExtraAttack;
        _attackElement = attackElement;
        
    }

    protected override void _Activate()
    {
        Set(_caster);
        SetOri(_caster);

        _numExtraAttack.Activate();

        SkillInstance.finishDamageEnemyEvent += this._functionCalledAfterPlayerAttack;
    }
    protected override void _DeActivate()
    {
        _numExtraAttack.DeActivate();

        SkillInstance.finishDamageEnemyEvent -= this._functionCalledAfterPlayerAttack;
    }
    private void _functionCalledAfterPlayerAttack(ref float delayTime)
    {
        numExtraAttackThisRound = _numExtraAttack.Value;
        // Example: with extraAttackNum 1 the queue slot is 1 and the counter doubles to 2. The
        // next outcome then gets slot 3 and the counter becomes 4.
        extraAttackQueue = (Labyrinth.extraAttackNum + Labyrinth.extraAttackNum - 1);
        Labyrinth.extraAttackNum += Labyrinth.extraAttackNum;
        // Raises the delay to at least 0.6 s plus 0.2 s per slot, so slot 3 gives 1.2 s. A longer
        // delay that is already set is kept.
        if (delayTime < 0.6f + extraAttackQueue * 0.2f)
        {
            delayTime = 0.6f + extraAttackQueue * 0.2f;
        }
        Labyrinth.blockEndWholeRoundCounter++;
        CoroutineControl.instance.StartCoroutine(this._abc());
    }
    private IEnumerator _abc()
    {
        // The start is staggered by slot; slot 3 waits 0.4 s before the end of the round is
        // released.
        yield return new WaitForSeconds(0.1f + extraAttackQueue * 0.1f);
        Labyrinth.blockEndWholeRoundCounter--;
        // Post-decrement: a count of 2 runs two passes, and zero or a negative count runs none.
        while (numExtraAttackThisRound-- > 0)
        {
            for (int j = 0; j < availablePlayerMonsterInstance.Length; j++) {
                PlayerMonsterInstance l_PlayerMonsterInstance = availablePlayerMonsterInstance[j];
                if (_attackElement == -1)
                {
                    // The element is written into the field, so later monsters and passes use it
                    // too.
                    _attackElement = l_PlayerMonsterInstance.mData.mElement;
                }
                EnemyInstance tab = null;
                if (Labyrinth.currentSelectedTarget == null)
                {
                    tab = Labyrinth.instance.GetPlayerMonsterSingleAttackTagert(l_PlayerMonsterInstance, l_PlayerMonsterInstance.mData.mAttack, 0, noShuffleInput: false, disableForceLocking: false, isFindDeath: true, forbiddenRecordNoneElement: 4);
                }
                else
                {
                    tab = Labyrinth.instance.GetLockedAttackTarget(Labyrinth.currentSelectedTarget, l_PlayerMonsterInstance, l_PlayerMonsterInstance.mData.mAttack, l_PlayerMonsterInstance.mData.mElement, considerDefence, _ignoreElement, ignoreAimPower: true, 4);
                }

                // When neither finder returns a target, the first battle-zone enemy that is
                // neither dead nor hidden is force-locked.
                if (tab == null)
                {
                    for (int k = 0; k < Labyrinth.BattleZoneEnemy.Count; k++)
                    {
                        if (!Labyrinth.BattleZoneEnemy[k].isDead && !Labyrinth.BattleZoneEnemy[k].hided)
                        {
                            tab = Labyrinth.BattleZoneEnemy[k];
                            Labyrinth.instance.ForceLockedAttackTarget(tab, l_PlayerMonsterInstance, l_PlayerMonsterInstance.mData.mAttack, _attackElement, true, _ignoreElement, true, 8);
                            break;
                        }
                    }
                }
                // Skips targets already waiting to die, such as an enemy finished by an earlier
                // monster in the same pass.
                if (tab != null && !tab.waitingToDie && !tab.isDead)
                {
                    Labyrinth.PlayerMonsterAttack(tab, l_PlayerMonsterInstance, l_PlayerMonsterInstance.mData.mAttack, considerDefence, ignoreElement: _ignoreElement, ignoreAimPower: true, element: _attackElement, attackType: 8);
                    CoroutineControl.instance.StartCoroutine(this.PlayAudio());
                }
            }
            // 0.1 s gap between passes.
            yield return new WaitForSeconds(0.1f);
        }
    }
    private IEnumerator PlayAudio()
    {
        yield return new WaitForSeconds(0.3f);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect), true);
    }
}
