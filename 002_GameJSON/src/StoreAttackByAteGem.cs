/// <summary>
/// Builds a stored attack bonus over rounds in which the chosen element was erased, and spends it
/// in rounds where it was not. At each round's end, an erasure raises the percentage by
/// _percentEachRound, capped at _maxPercent; otherwise the percentage drops to 0. At the start of a
/// player round without that erasure, each member of the race gains aim power equal to its attack
/// times the stored percentage. Handlers subscribe only when AlreadyHaveThisGroupID(true) is false.
/// Save stores the percentage times 100 truncated to an int, so 0.257 saves as 25 and Load restores
/// it as 0.25.
/// </summary>
public class StoreAttackByAteGem : PassiveSkill2
{
    float _percent;
    float _percentEachRound;
    float _maxPercent;
    float _addAttackArray;
    int _element;
    int _race;

    public StoreAttackByAteGem(float percentEachRound, float maxPercent, int element, int race)
    {
        _percentEachRound = percentEachRound;
        _maxPercent = maxPercent;
        _element = element;
        _race = race;
        groupId = GroupId.StoreAttackByAteGem;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        if (AlreadyHaveThisGroupID(true))
        {
            return;
        }
        SkillInstance.endWholeRoundEvent += SavePower;
        SkillInstance.startProcessPlayerRoundEvent += AddPower;   
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        if (!AlreadyHaveThisGroupID(true))
            return;

        SkillInstance.endWholeRoundEvent -= SavePower;
        SkillInstance.startProcessPlayerRoundEvent -= AddPower;
    }

    void SavePower()
    {
        if (Puzzle.haveActualErasedEachRound[_element])
        {
            _percent += _percentEachRound;
            if (_percent > _maxPercent)
                _percent = _maxPercent;
        }
        else
        {
            _percent = 0;
        }
    }

    void AddPower()
    {
        if (!Puzzle.haveActualErasedEachRound[_element])
        {
            for (int p = 0; p < Labyrinth.LevelPlayerMonster.Count; p++)
                if (Labyrinth.LevelPlayerMonster[p].mData.IsRace(_race))
                    Labyrinth.LevelPlayerMonster[p].mData.mAimPower += Labyrinth.LevelPlayerMonster[p].mData.mAttack * _percent;
        }
    }       

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)(_percent * 100f);
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _percent = saveArray[saveArrayCounter++] / 100f;
    }
}
