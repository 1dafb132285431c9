/*
 * Adds a delayed extra hit from the casting monster on every live enemy in the battle zone after
 * each player attack finishes, but only if a gem was eaten. Activate stores the caster and
 * subscribes to the finish-damage event. The handler takes a slot from the shared
 * Labyrinth.extraAttackNum counter, lengthens the caller's delay, raises the round-end block
 * counter and starts _abc. _abc waits according to its slot, lowers the counter, deals damage as
 * _type selects and plays one sound per hit.
 */
using OBDEZA;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AddExtraFullAttack_V2 : PassiveSkill2
{
    /// <summary>
    /// Damage multiplier for type 0, or the damage value itself for type 1, read and written
    /// through the parameter wrapper's Value.
    /// </summary>
    MFloatParam _e_damagePercent = new MFloatParam();
    /// <summary>
    /// Slot this skill took in the shared extra-attack order; later slots wait and delay longer.
    /// </summary>
    MIntParam _eextraAttackQueue = new MIntParam();
    private PlayerMonsterInstance _caster;
    private bool _considerDefence;
    private bool _ignoreElement;
    /// <summary>
    /// Selects how _abc deals damage: 0 scales by the caster's attack, 1 uses _damagePercent
    /// directly and may swap the attack effect.
    /// </summary>
    private int _type;

    public AddExtraFullAttack_V2(float damagePercent, bool considerDefence = true, bool ignoreElement = true, int type = 0)
    {
        _damagePercent = damagePercent;
        _considerDefence = considerDefence;
        _ignoreElement = ignoreElement;
        _type = type;
    }

    float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    int extraAttackQueue
    {
        get { return _eextraAttackQueue.Value; }
        set { _eextraAttackQueue.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        this._caster = caster;
        SkillInstance.finishDamageEnemyEvent += _functionCalledAfterPlayerAttack;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.finishDamageEnemyEvent -= _functionCalledAfterPlayerAttack;
    }

    void _functionCalledAfterPlayerAttack(ref float delayTime)
    {
        // In single play the global Puzzle.haveEatenGem decides; in co-op the check is made for
        // the caster's team.
        if (Game.runtimeData.isCoopMode == false && Puzzle.haveEatenGem == true ||
            Game.runtimeData.isCoopMode == true && CoopModeController.instance.TargetPlayerHadAteGem(_caster._team) == true)
        {
            // Post-increment: this skill gets the count before it is raised, so the first extra
            // attack takes slot 0 and the next one slot 1.
            extraAttackQueue = Labyrinth.extraAttackNum++;
            
            // Only raises the caller's delay and never lowers it; slot 2 needs at least 0.6 + 2 *
            // 0.2 = 1.0 seconds.
            if (delayTime < 0.6f + extraAttackQueue * 0.2f)
            {
                delayTime = 0.6f + extraAttackQueue * 0.2f;
            }

            // Raised here and lowered in _abc after its wait, so the counter stays up while this
            // attack is pending.
            Labyrinth.blockEndWholeRoundCounter++;
            CoroutineControl.instance.StartCoroutine(_abc());
        }
    }

    IEnumerator _abc()
    {
        // Staggers queued attacks: slot 0 waits 0.1 s and slot 2 waits 0.3 s, each inside the
        // delay set by the handler.
        yield return new WaitForSeconds(0.1f + extraAttackQueue * 0.1f);

        Labyrinth.blockEndWholeRoundCounter--;
        bool useSkill = false;

        switch (_type)
        {
            case 0:
                // Enemies that are waiting to die, dead or hidden are skipped; every other enemy
                // in the zone gets one hit.
                for (int p = 0; p < Labyrinth.BattleZoneEnemy.Count; p++)
                {
                    if (!Labyrinth.BattleZoneEnemy[p].waitingToDie && !Labyrinth.BattleZoneEnemy[p].isDead && !Labyrinth.BattleZoneEnemy[p].hided)
                    {
                        // The locked-target call gets the negation of _considerDefence, while
                        // PlayerMonsterAttack gets it as is; element 0 is passed to the attack
                        // when the element is ignored.
                        Labyrinth.instance.ForceLockedAttackTarget(Labyrinth.BattleZoneEnemy[p], _caster, _caster.mData.mAttack * _damagePercent, _caster.mData.mElement, true, !_considerDefence, _ignoreElement);
                        Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[p], _caster, _caster.mData.mAttack * _damagePercent, _considerDefence, true, _ignoreElement, _ignoreElement ? 0 : _caster.mData.mElement);
                        useSkill = true;
                        // Each enemy hit starts its own delayed sound.
                        CoroutineControl.instance.StartCoroutine(PlayAudio());
                    }
                }
                break;
            case 1:
                for (int p = 0; p < Labyrinth.BattleZoneEnemy.Count; p++)
                {
                    if (!Labyrinth.BattleZoneEnemy[p].waitingToDie && !Labyrinth.BattleZoneEnemy[p].isDead && !Labyrinth.BattleZoneEnemy[p].hided)
                    {
                        // The caster's effect type is saved so it can be restored right after the
                        // hit whenever it is switched to MagicBall.
                        var orginMonseterEffectType = _caster.GetMonsterEffectProperty().GetAttackEffectType();
                        if (_ignoreElement)
                        {
                            _caster.GetMonsterEffectProperty().SetAttackEffectType(MonsterAttackEffectType.MagicBall);    
                        }
                        // Type 1 passes _damagePercent itself as the damage, with no scaling by
                        // the caster's attack.
                        Labyrinth.instance.ForceLockedAttackTarget(Labyrinth.BattleZoneEnemy[p], _caster, _damagePercent, _caster.mData.mElement, true, !_considerDefence, _ignoreElement);
                        Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[p], _caster, _damagePercent, _considerDefence, true, _ignoreElement, _ignoreElement ? 0 : _caster.mData.mElement);
                        useSkill = true;
                        if (_ignoreElement)
                        {
                            _caster.GetMonsterEffectProperty().SetAttackEffectType(orginMonseterEffectType);    
                        }
                        CoroutineControl.instance.StartCoroutine(PlayAudio());
                    }
                }
                break;
        }

        // UsePassiveSkill is called once per run, and only when at least one enemy was hit.
        if (useSkill == true)
        {
            _caster.UsePassiveSkill();
        }
    }

    private IEnumerator PlayAudio()
    {
        // Waits 0.3 s before playing the small attack effect sound.
        yield return new WaitForSeconds(0.3f);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect), true, false);
    }
}
