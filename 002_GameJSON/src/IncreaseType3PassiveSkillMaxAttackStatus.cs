/// <summary>
/// Raises _numEatenUntilMax by _increaseNum on the leader and helper passives of type
/// AddElementAttackBaseOnNumGemAte_PS, whatever their element, and subtracts the same amount on
/// DeActivate. Each slot is checked on its own: a null slot or another type is skipped, and when
/// both slots qualify, both are raised. Activate also sets the icon and a one-entry grouping of 37,
/// and neither is saved. Save writes 48 first, then the player index, _increaseNum, turnLeft and
/// id. The loading constructor reads those four back in that order, starting after the 48.
/// </summary>
public class IncreaseType3PassiveSkillMaxAttackStatus : PlayerStatus
{
	private readonly int _increaseNum;

	public IncreaseType3PassiveSkillMaxAttackStatus(PlayerMonsterInstance playerMonsterInstance, int increaseNum, int numOfTurn, int id, int canCombineNumIn)
	{
		_playerMonsterInstance = playerMonsterInstance;
		_increaseNum = increaseNum;
		turnLeft = numOfTurn;
		this.id = id;
		canCombineNum = canCombineNumIn;
	}

	public IncreaseType3PassiveSkillMaxAttackStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		_increaseNum = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
	}

	public override void Activate()
	{
		iconIndex = IconIndex.ICON153;
		grouping = new int[1] { 37 };
		if (Labyrinth.leaderPassiveSkill != null && Labyrinth.leaderPassiveSkill.type == PassiveSkill2.Type.AddElementAttackBaseOnNumGemAte_PS)
		{
			((AddElementAttackBaseOnNumGemAte_PS)Labyrinth.leaderPassiveSkill)._numEatenUntilMax += _increaseNum;
		}
		if (Labyrinth.helperPassiveSkill != null && Labyrinth.helperPassiveSkill.type == PassiveSkill2.Type.AddElementAttackBaseOnNumGemAte_PS)
		{
			((AddElementAttackBaseOnNumGemAte_PS)Labyrinth.helperPassiveSkill)._numEatenUntilMax += _increaseNum;
		}
	}

	public override void DeActivate()
	{
		if (Labyrinth.leaderPassiveSkill != null && Labyrinth.leaderPassiveSkill.type == PassiveSkill2.Type.AddElementAttackBaseOnNumGemAte_PS)
		{
			((AddElementAttackBaseOnNumGemAte_PS)Labyrinth.leaderPassiveSkill)._numEatenUntilMax -= _increaseNum;
		}
		if (Labyrinth.helperPassiveSkill != null && Labyrinth.helperPassiveSkill.type == PassiveSkill2.Type.AddElementAttackBaseOnNumGemAte_PS)
		{
			((AddElementAttackBaseOnNumGemAte_PS)Labyrinth.helperPassiveSkill)._numEatenUntilMax -= _increaseNum;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 48;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = _increaseNum;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
	}
}
