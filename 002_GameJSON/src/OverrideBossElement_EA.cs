/*
 * Changes a boss's element, either once to a fixed element or every turn following a repeating
 * pattern. With a pattern, each attack turn after a player move advances _currentTurn and sets the
 * current and original element to pattern[turn % length]. It then plays the icon and ground
 * effects and saves the game. Damage from elements not better than the current one becomes 1.
 * Deactivation restores the element recorded at activation.
 */
using System.Collections;
using OBDEZA;
using UnityEngine;

public class OverrideBossElement_EA : NewEnemyAttribute
{
	private int _currentTurn;

	/// <summary>
	/// Element values are held in MIntParam objects and read through the oriElement and _newElement
	/// properties.
	/// </summary>
	private MIntParam _e_newElement = new MIntParam();

	private MIntParam _eoriElement = new MIntParam();

	private int[] _elementPattern;

	protected float alpha;

	protected tk2dSprite eI_tk2ds;

	protected GameObject elementIcon_GO;

	private int oriElement
	{
		get
		{
			return _eoriElement.Value;
		}
		set
		{
			_eoriElement.Value = value;
		}
	}

	private int _newElement
	{
		get
		{
			return _e_newElement.Value;
		}
		set
		{
			_e_newElement.Value = value;
		}
	}

	public OverrideBossElement_EA(int newElement = 5, int[] elementPattern = null, bool haveToAttackWithOppositeElement = false)
	{
		_currentTurn = 0;
		_newElement = newElement;
		_elementPattern = elementPattern;
	}

	protected override void _Activate()
	{
		oriElement = _enemyInstance.mData.mOriElement;
		// Without a pattern and with no change needed, nothing is applied or subscribed.
		if (oriElement == _newElement && _elementPattern == null)
		{
			return;
		}
		if (_elementPattern == null)
		{
			_enemyInstance.mData.mElement = (_enemyInstance.mData.mOriElement = _newElement);
			CoroutineControl.instance.StartCoroutine(ChangeElement());
		}
		if (_elementPattern != null)
		{
			SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackEvent;
			SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageFunc;
			SkillInstance.dieEvent += DieEvent;
		}
		if (!RestoreGameplay.isRestoring && _elementPattern != null)
		{
			// Aligns the turn index with the present element, so the pattern must contain that
			// element or the loop never ends. With pattern {2,3,4} and element 4, it stops at turn
			// 2.
			while (_elementPattern[_currentTurn % _elementPattern.Length] != _enemyInstance.mData.mElement)
			{
				_currentTurn++;
			}
			RestoreGameplay.SaveGame(ifOnlyInLevel: false);
		}
		SkillInstance.dieEvent += DieEvent;
	}

	private void DieEvent(EnemyInstance ei)
	{
		if (_enemyInstance == ei)
		{
			SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackEvent;
			SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageFunc;
		}
	}

	public void SeparateEnemyAttackEvent(EnemyInstance enemyInstance, ref bool performAttack, ref float a, ref float b, ref float c)
	{
		if (Puzzle.protectedData.haveMoved)
		{
			if (_elementPattern != null)
			{
				_currentTurn++;
				_newElement = _elementPattern[_currentTurn % _elementPattern.Length];
				_enemyInstance.mData.mElement = (_enemyInstance.mData.mOriElement = _newElement);
				CoroutineControl.instance.StartCoroutine(ChangeElement());
			}
			// Removes any defence modifier owned by this attribute.
			_enemyInstance.mData.mDefenceManager.Remove(this);
			RestoreGameplay.SaveGame(ifOnlyInLevel: false);
		}
	}

	private void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
	{
		// Damage to this enemy becomes exactly 1 unless the hit's element is better than the
		// enemy's current element.
		if (_enemyInstance == enemyInstance && !Element.IsBetterThan(element, _enemyInstance.mData.mElement))
		{
			damage = 1f;
		}
	}

	protected override void _DeActivate()
	{
		if (_enemyInstance != null && _enemyInstance.mData != null)
		{
			_enemyInstance.mData.mElement = (_enemyInstance.mData.mOriElement = oriElement);
			_enemyInstance.ChangeElementAppearance(oriElement);
		}
		SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackEvent;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageFunc;
		SkillInstance.dieEvent -= DieEvent;
	}

	protected IEnumerator ChangeElement()
	{
		GameObject elementIcon_Preb = Resources.Load("ElementIcon") as GameObject;
		GameObject changeElement_Preb = Resources.Load("groundImpact_1") as GameObject;
		if (elementIcon_GO != null)
		{
			Object.Destroy(elementIcon_GO);
		}
		// Any previous icon is destroyed first, and the new one sits 0.1 in front of the effect
		// position.
		elementIcon_GO = (GameObject)Object.Instantiate(elementIcon_Preb, _enemyInstance.effectPos + new Vector3(0f, 0f, -0.1f), Quaternion.identity);
		elementIcon_GO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
		eI_tk2ds = elementIcon_GO.GetComponent<tk2dSprite>();
		UpdateControl.myEvent += EffectUpdate;
		// Values 5, 2, 4 and 3 have their own sprites; any other value shows the water sprite.
		switch (_newElement)
		{
		case 5:
			eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("DarkIcon");
			break;
		case 2:
			eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("FireIcon");
			break;
		default:
			eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("WaterIcon");
			break;
		case 4:
			eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("LightIcon");
			break;
		case 3:
			eI_tk2ds.spriteId = eI_tk2ds.GetSpriteIdByName("EarthIcon");
			break;
		}
		yield return CoroutineControl.wait1;
		GameObject effect = (GameObject)Object.Instantiate(changeElement_Preb, _enemyInstance.effectPos + new Vector3(0f, -2f, -0.1f), Quaternion.identity);
		Transform[] effect_T = effect.GetComponentsInChildren<Transform>();
		// Index 0 is the effect's root, so children 1 to 5 are recoloured; the prefab needs at
		// least five descendants with a ParticleSystem.
		for (int i = 1; i < 6; i++)
		{
			effect_T[i].GetComponent<ParticleSystem>().startColor = Element.ELEMENTCOLOR[_newElement];
		}
		yield return new WaitForSeconds(0.1f);
		_enemyInstance.ChangeElementAppearance(_enemyInstance.mData.mElement);
		UpdateControl.myEvent += EffectUpdate2;
	}

	public void EffectUpdate()
	{
		// Alpha rises by 1 per second, and the Y rotation is alpha × 1800 degrees, so going from 0
		// to 1 spins five turns. At 1 the icon is set upright and the handler unsubscribes.
		alpha += 1f * Time.deltaTime;
		if (elementIcon_GO == null)
		{
			// If the icon is gone, the handler unsubscribes and leaves alpha at 1.
			UpdateControl.myEvent -= EffectUpdate;
			alpha = 1f;
			return;
		}
		elementIcon_GO.transform.eulerAngles = new Vector3(0f, alpha * 1800f, 0f);
		if (eI_tk2ds != null)
		{
			eI_tk2ds.color = new Color(1f, 1f, 1f, alpha);
			if (alpha >= 1f)
			{
				alpha = 1f;
				eI_tk2ds.color = new Color(1f, 1f, 1f, alpha);
				elementIcon_GO.transform.eulerAngles = new Vector3(0f, 0f, 0f);
				UpdateControl.myEvent -= EffectUpdate;
			}
		}
	}

	public void EffectUpdate2()
	{
		// Lowers the same alpha field that EffectUpdate raises, at 1 per second, and destroys the
		// icon at 0.
		alpha -= 1f * Time.deltaTime;
		if (elementIcon_GO == null)
		{
			UpdateControl.myEvent -= EffectUpdate2;
			alpha = 0f;
		}
		else if (eI_tk2ds != null)
		{
			eI_tk2ds.color = new Color(1f, 1f, 1f, alpha);
			if (alpha <= 0f)
			{
				alpha = 0f;
				eI_tk2ds.color = new Color(1f, 1f, 1f, alpha);
				UpdateControl.myEvent -= EffectUpdate2;
				Object.Destroy(elementIcon_GO);
			}
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes the entry count, then the turn index that Load reads from index 0.
		saveArray[saveArrayCounter++] = 1;
		saveArray[saveArrayCounter++] = _currentTurn;
	}

	public override void Load(int[] saveArray)
	{
		_currentTurn = saveArray[0];
		if (_elementPattern != null)
		{
			// For example, pattern {2,3,4} with saved turn 4 resumes at 4 % 3 = 1, which is
			// element 3.
			_newElement = _elementPattern[_currentTurn % _elementPattern.Length];
			_enemyInstance.mData.mElement = (_enemyInstance.mData.mOriElement = _newElement);
			CoroutineControl.instance.StartCoroutine(ChangeElement());
		}
	}
}
