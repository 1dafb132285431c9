/*
 * Grants the caster an extra attack in a round when a chosen element was eaten, enough distinct
 * elements were eaten, and the caster has attack power. Activate subscribes three SkillInstance
 * handlers. Each eaten combo marks its element in countElement. The start of a gem move clears
 * that state and withdraws any extra attack granted before. The start of player-round processing
 * checks the conditions. When they pass and a gem was eaten (checked per team in coop mode), the
 * skill takes a queue slot from Labyrinth.extraAttackNum and starts a coroutine that adds the
 * extra attack to the caster.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using OBDEZA;

public class AddExtraAttackWhenEraseElementAndSelfAttacked : PassiveSkill2 {
    MFloatParam _e_damagePercent = new MFloatParam();
    MIntParam _eextraAttackQueue =  new MIntParam();
    int _element;
    PlayerMonsterInstance _caster;
    /// <summary>
    /// One flag per element, indexed by the element number passed to EatComboFunc, so elements must
    /// be 0 to 6.
    /// </summary>
    bool[] countElement = new bool[7];
    bool attack;
    int counter;
    bool repeat;
    private int _elementToErase;
    private int _elementCountToErase;

    float _damagePercent {
        get => _e_damagePercent.Value;
        set => _e_damagePercent.Value = value;
    }

    int extraAttackQueue {
        get => _eextraAttackQueue.Value;
        set => _eextraAttackQueue.Value = value;
    }

    /// <summary>
    /// An elementToErase of -1 skips the required-element check, and an elementCountToErase of -1
    /// skips the distinct-count check. With the defaults (0, -1), element 0 alone must have been
    /// eaten.
    /// </summary>
    public AddExtraAttackWhenEraseElementAndSelfAttacked(float damagePercent, int element = -1, int elementToErase = 0,
        int elementCountToErase = -1) {
        _damagePercent = damagePercent;
        _element = element;
        _elementToErase = elementToErase;
        _elementCountToErase = elementCountToErase;
    }

    public override void Activate(PlayerMonsterInstance caster) {
        counter = 0;
        _caster = caster;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startMoveGemEvent += reStoreData;
        SkillInstance.startProcessPlayerRoundEvent += _functionCalledAfterPlayerAttack;
    }

    void reStoreData() {
        countElement = new bool[7];
        counter = 0;
        repeat = false;
        attack = false;
        _caster.haveExtraAttack.SetFalse(this);
        // The arguments mirror those passed to Add in StartAttackExtra, so this targets the entry
        // that call inserted.
        _caster.extraAttackElement.Remove(new ExtraAttackData(_element, 
            _damagePercent, true, false));
    }

    void _functionCalledAfterPlayerAttack() {

        // Example: elementToErase 2 and elementCountToErase 3 need at least 0.1 attack, element 2
        // eaten, and at least three distinct elements flagged in countElement.
        if (_caster.mData.mAttack >= 0.1f) {
            if (_elementToErase == -1 || countElement[_elementToErase]) {
                if (_elementCountToErase == -1 || _elementCountToErase <= countElement.ToList().Count((e) => e)) {
                    attack = true;
                }
            }
        }

        // attack is cleared only in reStoreData, so once set it stays true until the next gem move
        // starts.
        if (attack) {
            if ((!Game.runtimeData.isCoopMode && Puzzle.haveEatenGem)
                || (Game.runtimeData.isCoopMode && CoopModeController.instance.TargetPlayerHadAteGem(_caster._team))
            ) {
                // Post-increment stores the shared counter's current value and then advances it,
                // so each extra attack granted takes its own index.
                extraAttackQueue = Labyrinth.extraAttackNum++;
                // StartAttackExtra lowers this counter again at its first step.
                Labyrinth.blockEndWholeRoundCounter++;
                CoroutineControl.instance.StartCoroutine(StartAttackExtra());
            }
        }
    }

    IEnumerator StartAttackExtra() {
        Labyrinth.blockEndWholeRoundCounter--;

        bool doIt = false;
        var type = _caster.GetMonsterEffectProperty().GetAttackEffectType();
        // Keyed by this instance, so reStoreData can clear exactly this skill's flag with
        // SetFalse(this).
        _caster.haveExtraAttack.SetTrue(this);

        _caster.extraAttackElement.Add(new ExtraAttackData(_element,
            _damagePercent, true, false));

        doIt = true;


        // The sound runs in its own coroutine with a 0.3 second delay, so it does not hold up the
        // passive skill use below.
        CoroutineControl.instance.StartCoroutine(PlayAudio());

        if (doIt) {
            _caster.UsePassiveSkill();
        }
        yield break;
    }

    IEnumerator PlayAudio() {
        yield return new WaitForSeconds(0.3f);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect));
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
        countElement[element] = true;
    }
}
