
/// <summary>
/// Applies a rate shift of _rate to enemy attribute _type. When a selector other than NONE is
/// given, a GetPlayersObj built at activation picks player monsters, and the shift goes onto each
/// one's block list and is removed by type. Otherwise it is added globally through EnemyAttribute,
/// and _globalAddCount counts additions not yet undone. With _addBlockTime 0 the shift is added
/// once at activation; with 1 it is added before each player attack and cleared before each round
/// ends. AddBlock acts only while dqy is null or valid. Deactivation unhooks both events and undoes
/// the shift the same way the round-end clear does.
/// </summary>
public class SO_ModifyEnemeyAttributeRate : SkillOutcome {
    EnemyAttributeType _type;
    float _rate;

    PlayerMonsterInstance[] pmiAffected;
    PlayerMonsterGetType _playerMonsterGetType;
    int[] _getTypeArgs;
    int _addBlockTime;
    GetPlayersObj _getPlayersObj;
    int _globalAddCount;

    public SO_ModifyEnemeyAttributeRate(EnemyAttributeType type, float rate, PlayerMonsterGetType playerMonsterGetType = PlayerMonsterGetType.NONE, int[] args = null, int addBlockTime = 0) {
        _type = type;
        _rate = rate;
        _playerMonsterGetType = playerMonsterGetType;
        _getTypeArgs = args;
        _addBlockTime = addBlockTime;
    }

    protected override void _Activate() {
        if (_playerMonsterGetType == PlayerMonsterGetType.NONE) {
            _getPlayersObj = null;
        }
        else {
            _getPlayersObj = new GetPlayersObj(_playerMonsterGetType, _getTypeArgs, _caster);
        }

        switch (_addBlockTime) {
            case 0:
                AddBlock();
                break;
            case 1:
                SkillInstance.beforePerformPlayerAttackEvent += AddBlock;
                SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundClear;
                break;
        }
    }

    public void AddBlock() {
        if (dqy != null && dqy.IsValid() || dqy == null) {
            if (_getPlayersObj != null && _getPlayersObj._type != PlayerMonsterGetType.NONE) {
                pmiAffected = _getPlayersObj.Value;
                for (int i = 0; i < pmiAffected.Length; ++i) {
                    pmiAffected[i].AddBlockEARateToList(_type, _rate);
                }
            }
            else {
                EnemyAttribute.AddModifyEnemeyAttributeRate(_type, _rate);
                ++_globalAddCount;
            }
        }
    }

    public void BeforeEndWholeRoundClear() {
        if (_getPlayersObj != null && _getPlayersObj._type != PlayerMonsterGetType.NONE) {
            pmiAffected = _getPlayersObj.Value;
            for (int i = 0; i < pmiAffected.Length; ++i) {
                pmiAffected[i].RemoveBlockEARateToList(_type);
            }
        }
        else {
            // Undoes one outstanding AddBlock, if any. In mode 1 this runs once per round, so if AddBlock ran more
            // than once in that round only one of its additions is taken back.
            if (_globalAddCount > 0) {
                EnemyAttribute.AddModifyEnemeyAttributeRate(_type, -_rate);
                --_globalAddCount;
            }
        }
    }


    protected override void _DeActivate() {
        SkillInstance.beforePerformPlayerAttackEvent -= AddBlock;
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundClear;

        if (_getPlayersObj != null && _getPlayersObj._type != PlayerMonsterGetType.NONE) {
            pmiAffected = _getPlayersObj.Value;
            for (int i = 0; i < pmiAffected.Length; ++i) {
                pmiAffected[i].RemoveBlockEARateToList(_type);
            }
        }
        else {
            // Removes one outstanding rate shift here, if any; in mode 0 that matches the single AddBlock.
            if (_globalAddCount > 0) {
                EnemyAttribute.AddModifyEnemeyAttributeRate(_type, -_rate);
                --_globalAddCount;
            }
        }
    }
}
