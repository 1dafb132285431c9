/*
 * Overrides the attack power of chosen player monsters with fixed values when the player attack
 * event fires. Activation picks the target monsters, either from the caster through the base Set
 * or from the supplied GetPlayersObj, then subscribes the handler; deactivation unsubscribes it.
 * The values are held in MFloatParam wrappers built by SetValues and copied out by GetValues.
 */
using UnityEngine;

public class SO_MonsterAbsoluteAttack : PlayerMonsterSkillOutcome {
    #region Main
    OBDEZA.MFloatParam[] _values;
    readonly GetPlayersObj _getPlayersObj;

    public SO_MonsterAbsoluteAttack(PlayerMonsterGetType type = PlayerMonsterGetType.NONE, int[] args = null, GetPlayersObj getPlayersObj = null, float[] values = null) : base(type, args) {
        SetValues(values);
        _getPlayersObj = getPlayersObj;
    }


    #endregion

    #region state
    protected override void _Activate() {
       if(_getPlayersObj==null) {
            Set(_caster);
       } else {
            _getPlayersObj.SetPlayerMonsterInstance(_caster);
            availablePlayerMonsterInstance = _getPlayersObj.Value;
        }  
        SkillInstance.performPlayerAttack2Event += PerformPlayerAttack2Func;              	
    }

        protected override void _DeActivate() {
        SkillInstance.performPlayerAttack2Event -= PerformPlayerAttack2Func;
    }
    #endregion
    /// <summary>
    /// Null input gives an empty array, which makes the attack handler return without changing
    /// anything.
    /// </summary>
    public void SetValues(float[] values) {
        if(values!=null) {
            _values = new OBDEZA.MFloatParam[values.Length];
            for(int a=0;a<_values.Length;a++) {
                _values[a] = new OBDEZA.MFloatParam();
                _values[a].Value = values[a];
            }
        }else {
            _values = new OBDEZA.MFloatParam[0];
        }
    }
    public float[] GetValues() {
        if(_values ==null) {
            return new float[0];
        }
        float[] values = new float[_values.Length];
        for(int a=0;a<values.Length;a++) {
            values[a] =  _values[a].Value;
        }
        return values;
    }
    void PerformPlayerAttack2Func() {
        if (!_isValidDelegate.Invoke() || _values == null|| _values.Length == 0) {
            return;
        }
        bool didChange = false;
        // Each value applies to the monster at the same index. Example: values {2, 3} with aim
        // powers 10 and 0 set the first monster to 2 and leave the second alone because its power
        // is zero. The blocked flag keeps a monster from being changed twice in one round.
        for (int a = 0; a < availablePlayerMonsterInstance.Length; a++) {
            if (!availablePlayerMonsterInstance[a].blockAttackThisRound && availablePlayerMonsterInstance[a].mData.mAimPower != 0) {
                availablePlayerMonsterInstance[a].mData.mAimPower = _values[a].Value;
                availablePlayerMonsterInstance[a].JumpDigital();
                didChange = true;
                availablePlayerMonsterInstance[a].blockAttackThisRound = true;
            }
        }
        // Any change delays the player attack; passive skills also play a sound and report that
        // they were used.
        if (didChange) {
            Labyrinth.delayPlayerAttack = true;

            if (_isPassiveSkill) {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true);
                _caster.UsePassiveSkill();
            }
        } 
    }
}
