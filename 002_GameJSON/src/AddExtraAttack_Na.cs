/*
 * Grants the caster an extra attack when enough distinct elements were eaten and the caster has at
 * least 0.1 attack. Activate wires three SkillInstance events. Eaten combos flag their element.
 * The start of a gem move clears the flags, the counter and any granted extra attack. The start of
 * player-round processing counts the flags. If the threshold is met and a gem was eaten (per team
 * in coop mode), the skill reserves a slot in Labyrinth.extraAttackNum and a coroutine adds an
 * ExtraAttackData for the caster.
 */
using System.Collections;
using UnityEngine;
using OBDEZA;

public class AddExtraAttack_Na : PassiveSkill2 {
    MFloatParam _e_damagePercent = new MFloatParam();
    MIntParam _eextraAttackQueue =  new MIntParam();
    int _element;
    PlayerMonsterInstance _caster;
    bool[] countElement = new bool[7];
    bool attack;
    private int _numRequired;
    int counter;
    bool repeat;

    float _damagePercent {
        get => _e_damagePercent.Value;
        set => _e_damagePercent.Value = value;
    }

    int extraAttackQueue {
        get => _eextraAttackQueue.Value;
        set => _eextraAttackQueue.Value = value;
    }

    /// <summary>
    /// With the default numRequired of 0, the count condition always holds and only the 0.1 attack
    /// threshold matters.
    /// </summary>
    public AddExtraAttack_Na(float damagePercent, int element = -1, int numRequired = 0) {
        _damagePercent = damagePercent;
        _element = element;
        _numRequired = numRequired;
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
        // Same arguments as the Add in StartAttackExtra, so the entry added there is the one
        // targeted.
        _caster.extraAttackElement.Remove(new ExtraAttackData(_element, 
            _damagePercent, true, false));
    }

    void _functionCalledAfterPlayerAttack() {
        // counter adds the number of flagged elements on each call and is zeroed only in Activate
        // and reStoreData. Example: elements 1, 3 and 5 eaten give counter 3, which meets a
        // numRequired of 3.
        for (int i = 0; i < countElement.Length; i++) {
            if (countElement[i]) {
                counter++;
            }
        }

        if (counter >= _numRequired && _caster.mData.mAttack >= 0.1f) {
            attack = true;
        }

        // attack stays true until reStoreData runs at the next gem move.
        if (attack) {
            if ((!Game.runtimeData.isCoopMode && Puzzle.haveEatenGem)
                || (Game.runtimeData.isCoopMode && CoopModeController.instance.TargetPlayerHadAteGem(_caster._team))
            ) {
                // Takes the current shared value as this attack's queue index, then advances it
                // for the next skill.
                extraAttackQueue = Labyrinth.extraAttackNum++;
                // Raised here and lowered at the first step of StartAttackExtra.
                Labyrinth.blockEndWholeRoundCounter++;
                CoroutineControl.instance.StartCoroutine(StartAttackExtra());
            }
        }
    }

    IEnumerator StartAttackExtra() {
        Labyrinth.blockEndWholeRoundCounter--;

        bool doIt = false;
        var type = _caster.GetMonsterEffectProperty().GetAttackEffectType();
        // Keyed by this instance, matching SetFalse(this) in reStoreData.
        _caster.haveExtraAttack.SetTrue(this);

        _caster.extraAttackElement.Add(new ExtraAttackData(_element,
            _damagePercent, true, false));

        doIt = true;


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
        // element indexes a 7-slot array, so it must be between 0 and 6.
        countElement[element] = true;
    }
}
