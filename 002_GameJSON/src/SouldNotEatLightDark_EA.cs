/// <summary>
/// Reacts in the perform-enemy-attack event while its enemy is alive, not waiting to die and not
/// hidden. If element slot 4 was erased this round, the enemy heals 30% of its max HP. If slot 5
/// was erased, MinusPlayerHP is called with minus 30% of player max HP. Either case raises the
/// enemy-attack wait to at least 1 second.
/// </summary>
public class SouldNotEatLightDark_EA : NewEnemyAttribute
{
	public SouldNotEatLightDark_EA()
	{
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON161);
		SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunc;
	}

	private void PerformEnemyAttackFunc()
	{
		if (!this._enemyInstance.isDead && !this._enemyInstance.waitingToDie && !this._enemyInstance.hided)
		{
			if (Puzzle.haveActualErasedEachRound[4])
			{
				this._enemyInstance.Heal(this._enemyInstance.mData.mMaxHP * 0.3f);
				if (Labyrinth.waitToPerformEnemyAttackTime < 1f)
				{
					Labyrinth.waitToPerformEnemyAttackTime = 1f;
				}
			}

			if (Puzzle.haveActualErasedEachRound[5])
			{
				Labyrinth.instance.MinusPlayerHP(-0.3f * PlayerData.mMaxHP, false, false);
				if (Labyrinth.waitToPerformEnemyAttackTime < 1f)
				{
					Labyrinth.waitToPerformEnemyAttackTime = 1f;
				}
			}
		}
	}
}
