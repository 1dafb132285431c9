/*
 * For one element, makes the matching leader and helper gem-eating passives easier to max out. It
 * raises their cap and running total, raises their reset threshold by 2 and turns off their
 * alternative-round check. It also freezes cooldown reduction for the leader and the helper.
 * Before each whole round ends, the gems eaten are compared with the threshold, and falling short
 * or an enemy-round reduction sets forceEndStatus. DeActivate reverses the passive changes and the
 * freezes.
 */
using System.Collections.Generic;

public class IncreaseType3PassiveSkillMaxAttackV2Status : PlayerStatus
{
	private const int _resetAttackRateIfBelowThisEatGem = 2;

	public readonly int _increaseNum;

	/// <summary>
	/// Amount subtracted from _numEatenUntilMax on DeActivate. It starts equal to _increaseNum and
	/// is saved separately from it.
	/// </summary>
	public int totalIncreaseNum;

	private int _element;

	/// <summary>
	/// Cached passives whose type and element match, or null when that slot does not qualify.
	/// </summary>
	private AddElementAttackBaseOnNumGemAte_PS validLeaderPassiveSkill;

	private AddElementAttackBaseOnNumGemAte_PS validHelperPassiveSkill;

	private List<SO_FreezeReduceCD> sos = new List<SO_FreezeReduceCD>();

	public IncreaseType3PassiveSkillMaxAttackV2Status(int element, int increaseNum, int numOfTurn, int id, int canCombineNumIn, PlayerMonsterInstance playerMonsterInstance)
	{
		_element = element;
		totalIncreaseNum = (_increaseNum = increaseNum);
		turnLeft = numOfTurn;
		this.id = id;
		// A fresh status starts with canCombineNum equal to maxCanCombineNum.
		canCombineNum = (maxCanCombineNum = canCombineNumIn);
		_playerMonsterInstance = playerMonsterInstance;
		// The group is offset by element; element 2 gives 37 + 2 = 39.
		grouping = new int[1] { 37 + _element };
	}

	/// <summary>
	/// Reads fields in the order Save writes them after its leading 49. The cached passives are not
	/// stored and are found again by SetValidLeaderSkill in Activate.
	/// </summary>
	public IncreaseType3PassiveSkillMaxAttackV2Status(int[] saveArray, ref int saveArrayCounter)
	{
		_increaseNum = saveArray[saveArrayCounter++];
		totalIncreaseNum = saveArray[saveArrayCounter++];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		canCombineNum = saveArray[saveArrayCounter++];
		maxCanCombineNum = saveArray[saveArrayCounter++];
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		_element = saveArray[saveArrayCounter++];
		grouping = new int[1] { 37 + _element };
	}

	private void SetValidLeaderSkill()
	{
		// Type and element must both match. The fields are only ever assigned here, never cleared,
		// so an earlier match stays cached.
		if (Labyrinth.leaderPassiveSkill != null && Labyrinth.leaderPassiveSkill.type == PassiveSkill2.Type.AddElementAttackBaseOnNumGemAte_PS && ((AddElementAttackBaseOnNumGemAte_PS)Labyrinth.leaderPassiveSkill)._element == _element)
		{
			validLeaderPassiveSkill = (AddElementAttackBaseOnNumGemAte_PS)Labyrinth.leaderPassiveSkill;
		}
		if (Labyrinth.helperPassiveSkill != null && Labyrinth.helperPassiveSkill.type == PassiveSkill2.Type.AddElementAttackBaseOnNumGemAte_PS && ((AddElementAttackBaseOnNumGemAte_PS)Labyrinth.helperPassiveSkill)._element == _element)
		{
			validHelperPassiveSkill = (AddElementAttackBaseOnNumGemAte_PS)Labyrinth.helperPassiveSkill;
		}
	}

	public override void Activate()
	{
		SetValidLeaderSkill();
		iconIndex = IconIndex.ICON153;
		if (validLeaderPassiveSkill != null)
		{
			// The increase scales with combined stacks. With increase 5, max 3 and canCombineNum
			// 1, it adds 5 * (3 - 1 + 1) = 15; a fresh status adds 5.
			validLeaderPassiveSkill._numEatenUntilMax += _increaseNum * (maxCanCombineNum - canCombineNum + 1);
			validLeaderPassiveSkill.totalNumGemAte += _increaseNum * (maxCanCombineNum - canCombineNum + 1);
			validLeaderPassiveSkill._resetAttackRateIfBelowThisEatGem += 2;
			validLeaderPassiveSkill.isCheckAlternativeRound = false;
		}
		if (validHelperPassiveSkill != null)
		{
			validHelperPassiveSkill._numEatenUntilMax += _increaseNum * (maxCanCombineNum - canCombineNum + 1);
			validHelperPassiveSkill.totalNumGemAte += _increaseNum * (maxCanCombineNum - canCombineNum + 1);
			validHelperPassiveSkill._resetAttackRateIfBelowThisEatGem += 2;
			validHelperPassiveSkill.isCheckAlternativeRound = false;
		}
		SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
		// One freeze each for the leader and the helper, kept in sos so DeActivate can undo both.
		SO_FreezeReduceCD sO_FreezeReduceCD = new SO_FreezeReduceCD(PlayerMonsterGetType.SELF, null);
		sO_FreezeReduceCD.Activate(null, Labyrinth.playerLeader);
		sos.Add(sO_FreezeReduceCD);
		sO_FreezeReduceCD = new SO_FreezeReduceCD(PlayerMonsterGetType.SELF, null);
		sO_FreezeReduceCD.Activate(null, Labyrinth.playerHelper);
		sos.Add(sO_FreezeReduceCD);
		// Clears any forced end left from an earlier check so the new activation starts running.
		forceEndStatus = false;
	}

	public override void DeActivate()
	{
		if (validLeaderPassiveSkill != null)
		{
			validLeaderPassiveSkill._numEatenUntilMax -= totalIncreaseNum;
			validLeaderPassiveSkill._resetAttackRateIfBelowThisEatGem -= 2;
			validLeaderPassiveSkill.isCheckAlternativeRound = true;
		}
		if (validHelperPassiveSkill != null)
		{
			validHelperPassiveSkill._numEatenUntilMax -= totalIncreaseNum;
			validHelperPassiveSkill._resetAttackRateIfBelowThisEatGem -= 2;
			validHelperPassiveSkill.isCheckAlternativeRound = true;
		}
		SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
		for (int i = 0; i < sos.Count; i++)
		{
			sos[i].DeActivate();
		}
		sos.Clear();
		sos = null;
	}

	private void BeforeEndWholeRoundFunc()
	{
		// An enemy-round reduction ends the status without checking gems.
		if (RestoreGameplay.reduceEnemyRound)
		{
			forceEndStatus = true;
			return;
		}
		if (Puzzle.protectedData.haveMoved)
		{
			// The leader passive is preferred; the helper is read only when the leader slot does
			// not match.
			int threshold = 0;
			int gemsEaten = 0;
			if (validLeaderPassiveSkill != null)
			{
				threshold = validLeaderPassiveSkill._resetAttackRateIfBelowThisEatGem;
				gemsEaten = validLeaderPassiveSkill.numRightGemAteThisRound;
			}
			else if (validHelperPassiveSkill != null)
			{
				threshold = validHelperPassiveSkill._resetAttackRateIfBelowThisEatGem;
				gemsEaten = validHelperPassiveSkill.numRightGemAteThisRound;
			}
			else
			{
				// With no matching passive there is nothing to track, so the status ends.
				forceEndStatus = true;
			}
			// For example, with a threshold of 4 and 3 matching gems eaten this round, the status
			// is forced to end.
			if (gemsEaten < threshold)
			{
				forceEndStatus = true;
			}
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 49;
		saveArray[saveArrayCounter++] = _increaseNum;
		saveArray[saveArrayCounter++] = totalIncreaseNum;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = canCombineNum;
		saveArray[saveArrayCounter++] = maxCanCombineNum;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = _element;
	}
}
