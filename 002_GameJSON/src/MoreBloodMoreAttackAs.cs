/// <summary>
/// Grants a timed status whose attack boost grows with the player's HP fraction.
/// MoreBloodMoreAttackAs only builds MoreBloodMoreAttackStatus and adds it through
/// SkillInstance.lab. The status hooks performPlayerAttackEvent on Activate, unhooks it on
/// DeActivate, and on each attack scales the aim power of monsters above 0.1. Save and the
/// int-array constructor use the same field order after Save's leading value.
/// </summary>
public class MoreBloodMoreAttackAs : PlayerStatusActiveSkill
{
    private float _maxIncreasePercent;

    public MoreBloodMoreAttackAs(float maxIncreasePercent, int numOfTurn, int id)
    {
        _grouping = new int[] { 75 };
        _id = id;
        _numOfTurn = numOfTurn;
        _maxIncreasePercent = maxIncreasePercent;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new MoreBloodMoreAttackStatus(playerMonster, _maxIncreasePercent, _numOfTurn, _id));
    }
}

public class MoreBloodMoreAttackStatus : PlayerStatus
{
    private float _maxIncreasePercentMinusOne;

    public MoreBloodMoreAttackStatus(PlayerMonsterInstance playerMonsterInstance, float maxIncreasePercent, int numOfTurn, int id)
	{
        _playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
        // Storing maximum minus one lets the formula below give exactly the maximum at full HP and
        // 1 at zero HP.
        _maxIncreasePercentMinusOne = maxIncreasePercent - 1;
	}

    public MoreBloodMoreAttackStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _maxIncreasePercentMinusOne = saveArray[saveArrayCounter++] / 100f;
    }

    public override void Activate()
    {
        iconIndex = IconIndex.ICON027;
        grouping = new int[] { 75 };

        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }
	
    public override void DeActivate()
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    private void PerformPlayerAttackFunc()
    {
        // For example, a maximum of 3 gives 2 * fraction + 1: full HP yields 3 and half HP yields
        // 2.
        float bonusToMultiplier = _maxIncreasePercentMinusOne * (PlayerData.mCurrentHP / PlayerData.mMaxHP) + 1;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= bonusToMultiplier;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
            }
        }

        // This is set on every call, even when no monster was scaled.
        Labyrinth.delayPlayerAttack = true;
    }
	
	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 63;
		
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;	
		
		saveArray[saveArrayCounter++] = turnLeft;
		
		saveArray[saveArrayCounter++] = id;

        // The value is stored as hundredths and truncated, so a stored 0.555 reloads as 0.55.
        saveArray[saveArrayCounter++] = (int)(_maxIncreasePercentMinusOne * 100);
	}
}
