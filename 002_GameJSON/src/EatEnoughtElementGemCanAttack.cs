/*
 * Caps the damage dealt to one enemy at 1 until the player eats a set number of gems of one
 * element within a round. On activation it shows an icon for the element, spawns a defence-cycle
 * effect and a counter text, and subscribes to six skill events. The damage hook applies the cap.
 * The combo hook counts matching gems and removes the cycle once the target is met. The
 * end-of-round hook zeroes the count, so the cap returns. Deactivation unsubscribes the same six
 * handlers.
 */
using UnityEngine;

public class EatEnoughtElementGemCanAttack : NewEnemyAttribute
{
	GameObject defenceEffect;
	DefenceMagicCycle defenceMC;

	int _element;
	int _eatGemTarget;
	/// <summary>
	/// Matching gems eaten this round; only Reset sets it back to zero.
	/// </summary>
	int _eatGemCount;
	int _effectLv;

	tk2dTextMesh _effectTextNumber;

	public EatEnoughtElementGemCanAttack(int element, int eatGemTarget, int effectLv = 1)
	{
		_element = element;
		_eatGemTarget = eatGemTarget;
		_effectLv = effectLv;
	}

	protected override void _Activate()
	{
		// Elements 1 to 6 each pick an icon; any other value shows none.
		switch(_element)
		{
		case 1:
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON047);
			break;
		}

		case 2:
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON046);
			break;
		}

		case 3:
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON048);
			break;
		}
					
		case 4:
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON049);
			break;
		}

		case 5:
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON050);
			break;
		}

		case 6:
		{
			_enemyInstance.DisplayBossIcon(IconIndex.ICON145);
			break;
		}
		}

		SkillInstance.fingerDownEvent += FingerDownEvent;
		SkillInstance.fingerUpEvent += FingerUpEvent;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
		SkillInstance.eatComboEvent += CountEatGem;
		SkillInstance.endWholeRoundEvent += Reset;
		SkillInstance.startMoveGemEvent += InitEffect;

		defenceEffect = Object.Instantiate(Resources.Load("DefenceMagicCycle/DefenceMagicCycle1"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
		defenceMC = defenceEffect.GetComponent<DefenceMagicCycle>();	
		defenceMC.transform.Translate(0f, 0f, -0.2f);																	
		// The cycle is scaled evenly on all axes to a quarter of the enemy's height portion.
		defenceMC.transform.localScale = new Vector3(_enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f, _enemyInstance.mData.heightPortion / 4f);
		defenceMC.Init(3, 0);

		_effectTextNumber = (Object.Instantiate(Resources.Load("BossResources/BossSkillGenericText"), new Vector3(defenceMC.transform.position.x, defenceMC.transform.position.y, defenceMC.transform.position.z - 0.1f), Quaternion.identity) as GameObject).GetComponent<tk2dTextMesh>();

		UpdateTextEffect();
	}

	void FingerDownEvent(int x, int y)
	{
		HideTextEffect();
	}

	void FingerUpEvent()
	{
		ShowTextEffect();
	}

	void HideTextEffect()
	{
		if (_effectTextNumber != null)
		{
			_effectTextNumber.gameObject.SetActive(false);
		}
	}

	void ShowTextEffect()
	{
		if (_effectTextNumber != null)
		{
			_effectTextNumber.gameObject.SetActive(true);
		}
	}

	void UpdateTextEffect()
	{
		if (_effectTextNumber != null)
		{
			// Example: a target of 5 and a count of 7 give Clamp(-2, 0, 5) = 0, so the text is
			// emptied instead of showing a negative number.
			int remainingGems = Mathf.Clamp(_eatGemTarget - _eatGemCount, 0, _eatGemTarget);
			_effectTextNumber.text = remainingGems <= 0 ? string.Empty : remainingGems.ToString();
			_effectTextNumber.Commit();
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
		SkillInstance.eatComboEvent -= CountEatGem;
		SkillInstance.endWholeRoundEvent -= Reset;
		SkillInstance.startMoveGemEvent -= InitEffect;
		SkillInstance.fingerDownEvent -= FingerDownEvent;
		SkillInstance.fingerUpEvent -= FingerUpEvent;

		Object.Destroy(defenceEffect, 1f);

		if (_effectTextNumber != null)
		{
			Object.Destroy(_effectTextNumber.gameObject);
		}
	}

	void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		if (_enemyInstance == null) //if monster is dead already...
		{
			DeActivate();
			return;
		}

		if (_enemyInstance == enemyInstance)
		{
			// While the count is short, a hit of 250 becomes 1 for both damage values; damage
			// already at or below 1 is left as it is.
			if (_eatGemCount < _eatGemTarget && (damage > 1f || oldDamage > 1f))
			{
				oldDamage = damage = 1f;
			}
		}
	}

	void InitEffect()
	{
		// Runs when a gem move starts, showing the cycle again after Reset or the reached target
		// removed it.
		defenceMC.Display(-1);
	}

	void CountEatGem(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// Only combos of this attribute's element add to the count.
		if (_element == element)
		{
			_eatGemCount += numEaten;
			UpdateTextEffect();

			if (_eatGemCount >= _eatGemTarget)
			{
				defenceMC.Remove(0);
				_effectTextNumber.text = string.Empty;
				_effectTextNumber.Commit();
			}
		}		
	}

	void Reset()
	{
		// Zeroing here restores the cap for the next round, even if the target was reached.
		_eatGemCount = 0;
		defenceMC.Remove(0);
		UpdateTextEffect();
	}
}
