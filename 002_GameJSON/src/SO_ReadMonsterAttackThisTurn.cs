/// <summary>
/// Records the attack power of chosen player monsters each time the third player attack event
/// fires, so it can be read back through GetMonsterAttack. Activation picks the targets from the
/// caster through the base Set, or from the supplied GetPlayersObj, and subscribes the handler;
/// deactivation unsubscribes it. The handler copies each target's mAimPower into a new array in
/// target order and passes it to SetMonsterAttack, which wraps every value in an MFloatParam and
/// treats null as empty. GetMonsterAttack returns a fresh copy, or an empty array before anything
/// was recorded.
/// </summary>
public class SO_ReadMonsterAttackThisTurn : PlayerMonsterSkillOutcome {
    #region Main
    OBDEZA.MFloatParam[] _values;
    readonly GetPlayersObj _getPlayersObj;

    public SO_ReadMonsterAttackThisTurn(PlayerMonsterGetType type = PlayerMonsterGetType.NONE, int[] args = null, GetPlayersObj getPlayersObj = null) : base(type, args) {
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
        SkillInstance.performPlayerAttack3Event += PerformPlayerAttack3Func;              	
    }

        protected override void _DeActivate() {
        SkillInstance.performPlayerAttack3Event -= PerformPlayerAttack3Func;
    }
    #endregion
    void PerformPlayerAttack3Func() {
        if (!_isValidDelegate.Invoke()) {
            return;
        }
        //see the attack value
        float[] values = new float[availablePlayerMonsterInstance.Length];
        for(int a=0;a<availablePlayerMonsterInstance.Length;a++) {
            values[a] = availablePlayerMonsterInstance[a].mData.mAimPower;
        }        
        SetMonsterAttack(values);     
    }
    public void SetMonsterAttack(float[] values) {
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
    public float[] GetMonsterAttack() {
        if(_values ==null) {
            return new float[0];
        }
        float[] values = new float[_values.Length];
        for(int a=0;a<values.Length;a++) {
            values[a] =  _values[a].Value;
        }
        return values;
    }
}
