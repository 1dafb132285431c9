/// <summary>
/// Restores its enemy to full HP when a whole round ends after the player moved, unless it is dead,
/// hidden or waiting to die. Type 0 shows an icon and hooks that round-end event, and type 1 heals
/// once on activation.
/// </summary>
public class FullyRecoverEachRoundEA : NewEnemyAttribute
{
	public FullyRecoverEachRoundEA(int type = 0)
	{
		_type = type;
	}

	protected override void _Activate()
	{
		switch (_type)
		{
		case 0:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON082);
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
			break;
		case 1:
			EndWholeRoundFunc();
			break;
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			if (!_enemyInstance.isDead && !_enemyInstance.hided && !_enemyInstance.waitingToDie)
			{
				// Heals exactly the missing amount: with 1000 max and 400 current, it heals 600.
				_enemyInstance.Heal(_enemyInstance.mData.mMaxHP - _enemyInstance.mData.mCurrentHP);
			}
		}
	}

	private int _type;
}
