/*
 * Multiplies attacking monsters' power while the player's HP is at or below a fraction of max HP,
 * and shows the caster's face hint while that holds. Activate subscribes to the attack and
 * HP-change events and starts a coroutine that checks HP once after a wait, so the hint shows at
 * once if HP is already low. DeActivate removes both handlers but leaves the hint as it is.
 */
using UnityEngine;
using System.Collections;
using OBDEZA;

public class IncreaseAttackAccordingToHP : PassiveSkill2
{
	private PlayerMonsterInstance _caster;

	private MFloatParam _e_belowHPPercent = new OBDEZA.MFloatParam();
	private float _belowHPPercent
	{
		get { return _e_belowHPPercent.Value; }
		set { _e_belowHPPercent.Value = value; }
	}

	private MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
	private float _damagePercent
	{
		get { return _e_damagePercent.Value; }
		set { _e_damagePercent.Value = value; }
	}

	public IncreaseAttackAccordingToHP(float belowHPPercent, float damagePercent)
	{
		_belowHPPercent = belowHPPercent;
		_damagePercent = damagePercent;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent += theFunction;
		_caster = caster;
		SkillInstance.getAlterPlayerHPEvent += GetAlterPlayerHPFunc;
		CoroutineControl.instance.StartCoroutine(EnterBattleZoneFunc());
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		SkillInstance.performPlayerAttackEvent -= theFunction;
		SkillInstance.getAlterPlayerHPEvent -= GetAlterPlayerHPFunc;
	}

	private IEnumerator EnterBattleZoneFunc()
	{
		yield return CoroutineControl.wait0;
		if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * _belowHPPercent && PlayerData.mCurrentHP > 0)
		{
			SkillInstance.DisplayPlayerFaceHint(_caster);
		}
	}

	private void GetAlterPlayerHPFunc(float magnitude)
	{
		// Judges the HP the change will produce, current plus magnitude: with max 1000, fraction
		// 0.3, current 350 and magnitude -100 the result 250 shows the hint. A result of 0 or less
		// hides it.
		if (PlayerData.mCurrentHP + magnitude <= PlayerData.mMaxHP * _belowHPPercent && PlayerData.mCurrentHP + magnitude > 0)
		{
			SkillInstance.DisplayPlayerFaceHint(_caster);
		}
		else
		{
			SkillInstance.UnDisplayPlayerFaceHint(_caster);
		}
	}

	private void theFunction()
	{
		// Unlike the hint checks, no lower bound on HP is tested here.
		if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * _belowHPPercent)
		{
			bool anyBoosted = false;
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
				{
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
					anyBoosted = true;
				}
			}

			if (anyBoosted)
			{
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
				Labyrinth.delayPlayerAttack = true;
				_caster.UsePassiveSkill();
			}
		}
	}
}
