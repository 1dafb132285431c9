/*
 * Scales the enemy's defence by the player's HP fraction, clamped to 0–1. It does this on
 * activation and again whenever player HP is about to change.
 */
using UnityEngine;

public class DecreaseEnemyDefenceWhenPlayerLowHP : NewEnemyAttribute
{
	private float maxDefence;

	protected override void _Activate()
	{
		_enemyInstance.DisplayBossIcon(IconIndex.ICON144);
		maxDefence = _enemyInstance.mData.mDefence;
		SkillInstance.getAlterPlayerHPEvent += AlterPlayerHPFunc;
		float value = PlayerData.mCurrentHP / PlayerData.mMaxHP;
		value = Mathf.Clamp01(value);
		_enemyInstance.mData.mDefenceManager.Multiply(value, this);
	}

	protected override void _DeActivate()
	{
		SkillInstance.getAlterPlayerHPEvent -= AlterPlayerHPFunc;
	}

	private void AlterPlayerHPFunc(float magnitude)
	{
		// Uses the HP after the change: with 400 current, magnitude 100 and max 1000, the fraction
		// is 0.5.
		float value = (PlayerData.mCurrentHP + magnitude) / PlayerData.mMaxHP;
		value = Mathf.Clamp01(value);
		_enemyInstance.mData.mDefenceManager.Multiply(value, this);
	}
}
