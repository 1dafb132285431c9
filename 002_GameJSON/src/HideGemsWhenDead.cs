/*
 * When the enemy dies, this switches all gems to the hidden state and starts the counted hide
 * process. If a puzzle round is under way, the change waits for the round to end.
 */
using UnityEngine;

public class HideGemsWhenDead : NewEnemyAttribute
{
	public HideGemsWhenDead()
	{
	}

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON090);
		_enemyInstance.dieEvent += ChangePuzzle;
	}

	protected override void _DeActivate()
	{
		_enemyInstance.dieEvent -= ChangePuzzle;
	}

	void ChangePuzzle(EnemyInstance ei = null)
	{
		if(Puzzle.duringPuzzleRound)
		{
			SkillInstance.endWholeRoundEvent += ActualChangePuzzle;
		}
		else
		{
			ActualChangePuzzle();
		}
	}

	void ActualChangePuzzle()
	{
		// Unsubscribing first makes the deferred change run only once.
		SkillInstance.endWholeRoundEvent -= ActualChangePuzzle;

		Puzzle.ChangeAllToHide(false);
		Puzzle.EnableHideGemProcessWithCount();
	}
}
