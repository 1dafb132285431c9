using UnityEngine;

/// <summary>
/// Enemy status of the heart emblem: the enemy takes maxMultiplier times the damage for as long as
/// the player erases hearts every round; the first round without a heart combo ends it.
/// </summary>
public class heartEmblemASStatus : EnemyStatus
{
	readonly float _maxMultiplier;
	bool _haveEatenHeart;

	public heartEmblemASStatus(PlayerMonsterInstance playerMonsterInstance, float maxMultiplier, int id)
	{
		_playerMonsterInstance = playerMonsterInstance;
		_maxMultiplier = maxMultiplier;
		this.id = id;
		turnLeft = 999999;
		grouping = new int[] { 25 };
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		base.Activate(enemyInstance);
		iconIndex = IconIndex.ICON021;
		_haveEatenHeart = true;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamage;
	}

	public override void DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamage;
	}

	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (element == (int)Element.ID.HEART) _haveEatenHeart = true;
	}

	void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int element, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		if (enemyInstance == _defaultEnemyInstance)
		{
			damage *= _maxMultiplier;
		}
	}

	public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance)
	{
		if (Puzzle.protectedData.haveMoved)
		{
			if (!_haveEatenHeart)
			{
				DeActivate();
				return true;
			}
			_haveEatenHeart = false;
		}
		return false;
	}
}
