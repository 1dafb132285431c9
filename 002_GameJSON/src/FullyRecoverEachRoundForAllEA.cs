/// <summary>
/// When a whole round ends after the player moved, heals each battle-zone enemy that is not dead or
/// waiting to die back to full HP. The hidden check reads this attribute's own enemy, so while that
/// enemy is hidden no enemy heals.
/// </summary>
public class FullyRecoverEachRoundForAllEA : NewEnemyAttribute
{
	public FullyRecoverEachRoundForAllEA()
	{
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON082);
		SkillInstance.endWholeRoundEvent += new VoidDelegate(EndWholeRoundFunc);
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= new VoidDelegate(EndWholeRoundFunc);
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
			{
				if (!Labyrinth.BattleZoneEnemy[i].isDead && !_enemyInstance.hided && !Labyrinth.BattleZoneEnemy[i].waitingToDie && Puzzle.protectedData.haveMoved)
				{
					Labyrinth.BattleZoneEnemy[i].Heal(Labyrinth.BattleZoneEnemy[i].mData.mMaxHP - Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP);
				}
			}
		}
	}
}
