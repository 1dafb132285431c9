/*
 * Holds three battle skill pieces. A player status scales attack power or recovery of matching
 * player monsters by how much HP the player has lost. An active skill and enemy status pair swaps
 * an enemy's element for some turns and boosts damage from elements that beat it. A third active
 * skill adds an AddEnemyCDStatus to enemies after a short GUI lock. Statuses subscribe to
 * SkillInstance events in Activate and unsubscribe in DeActivate, keeping state in fields between
 * event calls. Each Save writes fields into an int array in the order its save-array constructor
 * reads them back, scaling floats to ints on the way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LessBloodMoreAttackStatus : PlayerStatus
{	
	/// <summary>
	/// Stores the maximum multiplier minus one, so that at zero lost HP the formula below gives
	/// exactly 1.
	/// </summary>
	OBDEZA.MFloatParam _e_maxIncreasePercentMinusOne = new OBDEZA.MFloatParam();
	float _maxIncreasePercentMinusOne
	{
		get { return _e_maxIncreasePercentMinusOne.Value; }
		set { _e_maxIncreasePercentMinusOne.Value = value; }
	}

	OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();

	int _element
	{
		get { return _e_element.Value; }
		set { _e_element.Value = value; }
	}

	/// <summary>
	/// Chooses between recover mode and attack mode when no two-entry rate array is given;
	/// _isIncreasedRecover records whether recover multipliers are currently applied and must still
	/// be undone.
	/// </summary>
	readonly bool _isIncreaseRecover;
	bool _isIncreasedRecover;
	bool _fingerUpEvent;

	OBDEZA.MFloatParam _e_multipliedPercent = new OBDEZA.MFloatParam();

	float _multipliedPercent
	{
		get { return _e_multipliedPercent.Value; }
		set { _e_multipliedPercent.Value = value; }
	}

	IconIndex _iconIndex;

	/// <summary>
	/// When it has exactly two entries, index 0 is the attack rate and index 1 is the recover rate,
	/// and these override _maxIncreasePercentMinusOne and _isIncreaseRecover.
	/// </summary>
	OBDEZA.MFloatParam[] _attackAndRecoverRates;

	public LessBloodMoreAttackStatus(PlayerMonsterInstance playerMonsterInstance, float maxIncreasePercent,
		int numOfTurn, int id, int element, int[] grouping, bool isIncreaseRecover, IconIndex iconIndex,
		float[] attackAndRecoverRates)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		_maxIncreasePercentMinusOne = maxIncreasePercent - 1f;
		_element = element;
		this.grouping = grouping;
		_isIncreaseRecover = isIncreaseRecover;
		_iconIndex = iconIndex;
		_attackAndRecoverRates = attackAndRecoverRates.ToMHMFloatParamArray();
	}

	/// <summary>
	/// Reads in the same order as Save, starting after Save's leading value, and advances
	/// saveArrayCounter past everything it consumed.
	/// </summary>
	public LessBloodMoreAttackStatus(int[] saveArray, ref int saveArrayCounter)
	{
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		_element = saveArray[saveArrayCounter++];
		// Save stored this times 100, truncated, so a value of 0.5 comes back as 50/100 = 0.5.
		_maxIncreasePercentMinusOne = saveArray[saveArrayCounter++]/100f;
		grouping = new int[saveArray[saveArrayCounter++]];
		for (int i = 0; i < grouping.Length; i++)
			grouping[i] = saveArray[saveArrayCounter++];
		_isIncreaseRecover = saveArray[saveArrayCounter++] == 1;
		_iconIndex = (IconIndex) saveArray[saveArrayCounter++];

		float[] group = new float[saveArray[saveArrayCounter++]];
		for (int j = 0; j < group.Length; j++)
			group[j] = saveArray[saveArrayCounter++]/1000f;

		_attackAndRecoverRates = group.ToMHMFloatParamArray();
	}

	public override void Activate()
	{
		// An explicit icon wins; otherwise the icon follows the mode.
		if (_iconIndex != IconIndex.None)
			iconIndex = _iconIndex;
		else if (_isIncreaseRecover)
			iconIndex = IconIndex.ICON098;
		else
			iconIndex = IconIndex.ICON027;

		// With two rates, each rate subscribes its own handlers only if it actually increases
		// (above 1), so a rate pair of {1, 1.5} gives recover behaviour only.
		if (_attackAndRecoverRates != null && _attackAndRecoverRates.Length == 2)
		{
			if (_attackAndRecoverRates[0].Value > 1)
				SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
			if (_attackAndRecoverRates[1].Value > 1)
			{
				SkillInstance.fingerUpEvent += FingerUpFunc;
				SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
			}
		}
		else if (_isIncreaseRecover)
		{
			SkillInstance.fingerUpEvent += FingerUpFunc;
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		}
		else
			SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
	}

	public override void DeActivate()
	{
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		SkillInstance.fingerUpEvent -= FingerUpFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		// Undoes any recover multiplier still applied this round, since the round-end handler has
		// just been removed.
		EndWholeRoundFunc();
	}

	void FingerUpFunc()
	{
		// The flag steers PerformPlayerAttackFunc into its recover branch and is cleared right
		// after, so attack events keep using the attack branch.
		_fingerUpEvent = true;
		PerformPlayerAttackFunc();
		_fingerUpEvent = false;
	}

	void PerformPlayerAttackFunc()
	{
		float maxIncreasePercentMinusOne;

		if (_attackAndRecoverRates != null && _attackAndRecoverRates.Length == 2)
		{
			if (_fingerUpEvent)
				maxIncreasePercentMinusOne = _attackAndRecoverRates[1].Value - 1f;
			else
				maxIncreasePercentMinusOne = _attackAndRecoverRates[0].Value - 1f;
		}
		else
			maxIncreasePercentMinusOne = _maxIncreasePercentMinusOne;

		// Multiplier grows with lost HP: with maxIncreasePercentMinusOne 1, max HP 1000 and
		// current HP 250, 0.75^1.137 is about 0.721, giving about 1.721.
		var multipliedPercent = maxIncreasePercentMinusOne*
			Mathf.Pow((PlayerData.mMaxHP - PlayerData.mCurrentHP)/PlayerData.mMaxHP, 1.137f) + 1;

		// Only the recover result is kept, because EndWholeRoundFunc must divide by exactly the
		// value that was multiplied in.
		if (_fingerUpEvent)
			_multipliedPercent = multipliedPercent;

		bool delayAttack = false;

		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// An element of 0 or below applies to every player monster.
			if (_element <= 0 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))
			{
				if (_fingerUpEvent)
				{ 
					// A multiplier of 1 or less (no HP lost) leaves recovery alone and does not
					// mark anything for undoing.
					if(_multipliedPercent > 1)
					{
						Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier *= _multipliedPercent;
						_isIncreasedRecover = true;
					}
				}
				else
				{
					// Monsters with aim power of 0.1 or less are skipped, so they get no digit
					// jump and do not cause the attack delay.
					if(Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
					{
						Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * multipliedPercent;
						Labyrinth.LevelPlayerMonster[i].JumpDigital();
						delayAttack = true;
					}
				}
			}
		}

		if (delayAttack)
			Labyrinth.delayPlayerAttack = true;
	}

	/// <summary>
	/// Reverses the recover boost on the same monster selection using the stored
	/// _multipliedPercent, then clears the flag so repeated calls do nothing.
	/// </summary>
	void EndWholeRoundFunc()
	{
		if (_isIncreasedRecover)
		{
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
			{
				if (_element <= 0 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))
					Labyrinth.LevelPlayerMonster[i].mData.mRecoverMultiplier /= _multipliedPercent;
			}
			_isIncreasedRecover = false;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// The save-array constructor does not read this leading value; it starts at the monster's
		// array index.
		saveArray[saveArrayCounter++] = 20;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _element;
		// Truncates to hundredths, so 0.755 is written as 75 and restored as 0.75.
		saveArray[saveArrayCounter++] = (int) (_maxIncreasePercentMinusOne*100);
		saveArray[saveArrayCounter++] = grouping.Length;
		for (int i = 0; i < grouping.Length; i++)
			saveArray[saveArrayCounter++] = grouping[i];
		saveArray[saveArrayCounter++] = _isIncreaseRecover ? 1 : 0;
		saveArray[saveArrayCounter++] = (int) _iconIndex;

		// A null rate array is written as length 0 and restored as an empty array, which Activate
		// and PerformPlayerAttackFunc treat like null since its length is not 2.
		if (_attackAndRecoverRates != null)
		{
			saveArray[saveArrayCounter++] = _attackAndRecoverRates.Length;
			for (int i = 0; i < _attackAndRecoverRates.Length; i++)
				saveArray[saveArrayCounter++] = (int) Mathf.Ceil(_attackAndRecoverRates[i].Value*1000f);
		}
		else
			saveArray[saveArrayCounter++] = 0;
	}
}

/// <summary>
/// Active skill that places a ChangeEnemyElementAndIncreaseOppositeDamageStatus, built from its
/// stored settings, on enemies through EnemyStatus.AddToAll.
/// </summary>
public class ChangeEnemyElementAndIncreaseOppositeDamageAS : EnemyStatusActiveSkill
{
	OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();

	float damagePercent
	{
		get { return _e_damagePercent.Value; }
		set { _e_damagePercent.Value = value; }
	}

	OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();

	int element
	{
		get { return _e_element.Value; }
		set { _e_element.Value = value; }
	}

	int reduceCD;
	int[] _additionalElements;

	public ChangeEnemyElementAndIncreaseOppositeDamageAS(float damagePercent, int element,
		int numOfTurn, int id, int reduceCD = 0, int[] additionalElements = null)
	{
		_grouping = new[] {2};

		_id = id;
		_numOfTurn = numOfTurn;
		this.damagePercent = damagePercent;
		this.element = element;
		this.reduceCD = reduceCD;
		_additionalElements = additionalElements;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		EnemyStatus.AddToAll(
			new ChangeEnemyElementAndIncreaseOppositeDamageStatus(playerMonster, damagePercent,
				element, _numOfTurn, _id, reduceCD, _additionalElements));
	}
}

/// <summary>
/// Enemy status that switches its enemy's element for its duration, multiplies damage taken from
/// element-advantaged attacks, and on expiry may cut the caster's skill cooldown.
/// </summary>
public class ChangeEnemyElementAndIncreaseOppositeDamageStatus : EnemyStatus
{
	EnemyInstance enemyInstance;

	OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();

	float damagePercent
	{
		get { return _e_damagePercent.Value; }
		set { _e_damagePercent.Value = value; }
	}

	OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();

	int element
	{
		get { return _e_element.Value; }
		set { _e_element.Value = value; }
	}

	/// <summary>
	/// The enemy's element before the change, restored in DeActivate.
	/// </summary>
	OBDEZA.MIntParam _e_oriElement = new OBDEZA.MIntParam();

	int _oriElement
	{
		get { return _e_oriElement.Value; }
		set { _e_oriElement.Value = value; }
	}

	/// <summary>
	/// Set only by the save-array constructor so that Activate keeps the saved original element
	/// instead of reading the already changed one.
	/// </summary>
	OBDEZA.MIntParam _e_isRestoring = new OBDEZA.MIntParam(0);

	bool isRestoring
	{
		get { return _e_isRestoring.Value == 1; }
		set { _e_isRestoring.Value = value ? 1 : 0; }
	}

	OBDEZA.MIntParam _e_reduceCD = new OBDEZA.MIntParam(0);
	int reduceCD { get { return _e_reduceCD.Value; } set { _e_reduceCD.Value = value; } }

	int[] _additionalElements;

	public ChangeEnemyElementAndIncreaseOppositeDamageStatus(PlayerMonsterInstance playerMonsterInstance,
		float damagePercent, int element, int numOfTurn, int id, int reduceCD, int[] additionalElements = null)
	{
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		this.id = id;
		this.damagePercent = damagePercent;
		this.element = element;
		this.reduceCD = reduceCD;
		_additionalElements = additionalElements;
	}

	public ChangeEnemyElementAndIncreaseOppositeDamageStatus(int[] saveArray, ref int saveArrayCounter)
	{
		isRestoring = true;
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		id = saveArray[saveArrayCounter++];
		damagePercent = saveArray[saveArrayCounter++]/100f;
		element = saveArray[saveArrayCounter++];
		_oriElement = saveArray[saveArrayCounter++];
		reduceCD = saveArray[saveArrayCounter++];
		var length = saveArray[saveArrayCounter++];
		_additionalElements = new int[length];
		for (int i = 0; i < length; i++)
			_additionalElements[i] = saveArray[saveArrayCounter++];
	}

	/// <summary>
	/// Element values 1 to 5 pick an icon; any other value leaves iconIndex as it was.
	/// </summary>
	public override void Activate(EnemyInstance enemyInstance)
	{
		if (!isRestoring)
			_oriElement = enemyInstance.mData.mElement;

		switch (element)
		{
			case 1:
				iconIndex = IconIndex.ICON034;
				break;
			case 2:
				iconIndex = IconIndex.ICON033;
				break;
			case 3:
				iconIndex = IconIndex.ICON035;
				break;
			case 4:
				iconIndex = IconIndex.ICON032;
				break;
			case 5:
				iconIndex = IconIndex.ICON036;
				break;
		}

		grouping = new[] { 2 };
		this.enemyInstance = enemyInstance;
		SkillInstance.SkillChangeElementEvent(enemyInstance, element);
		enemyInstance.haveChangeElementStatus = true;
		SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
	}

	/// <summary>
	/// The element and its appearance are applied here rather than in Activate; Activate only
	/// announces the change and hooks damage.
	/// </summary>
	public override void Activate2(EnemyInstance enemyInstance)
	{
		enemyInstance.mData.mElement = element;
		enemyInstance.ChangeElementAppearance(element);

		Labyrinth.CalculateDisplayKiller();
	}

	public override void DeActivate()
	{
		// The cooldown cut happens only when every battle-zone enemy is at 1 HP or less and this
		// status sits on the last listed enemy, so across the copies on different enemies it runs
		// once.
		if (reduceCD > 0)
		{
			bool allHPOne = true;
			foreach (EnemyInstance enemyInstance in Labyrinth.BattleZoneEnemy)
			{
				if (enemyInstance.mData.mCurrentHP > 1)
				{
					allHPOne = false;
					break;
				}
			}

			if (allHPOne &&
				Labyrinth.BattleZoneEnemy[Labyrinth.BattleZoneEnemy.Count - 1] == enemyInstance)
			{
				// Finds the caster's override skill whose skillId matches this status id,
				// subtracts reduceCD from that slot's cooldown, and calls ReduceCD once it reaches
				// 0 or below.
				for (int i = 0; i < _playerMonsterInstance.mData.overrideNormalSkills.Length; i++)
				{
					if (_playerMonsterInstance.mData.overrideNormalSkills[i].skillId == id)
					{
						_playerMonsterInstance.mData.overrideActiveSkillCD[i] -= reduceCD;
						if (_playerMonsterInstance.mData.overrideActiveSkillCD[i] <= 0)
							_playerMonsterInstance.ReduceCD(0, false, false);
						break;
					}
				}
			}
		}

		// Null when Activate never ran, in which case there is no handler or enemy state to
		// restore.
		if (enemyInstance != null)
		{
			SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
			enemyInstance.myR.material.shader = ShaderLib.monsterShader;
			enemyInstance.myR.material.color = Color.white;
			enemyInstance.mData.mElement = _oriElement;
			enemyInstance.ChangeElementAppearance(_oriElement);
			SkillInstance.SkillChangeElementEvent(enemyInstance, _oriElement);
			enemyInstance.haveChangeElementStatus = false;
		}
	}

	void AlterToEnemyDamageFunc(PlayerMonsterInstance attacker, ref float damage, ref int element,
		EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType)
	{
		// Acts only on hits from a player monster against the enemy this instance is attached to,
		// since the handler is subscribed once per enemy.
		if (attacker != null && enemyInstance == this.enemyInstance)
		{
			// Compares against the enemy's current, changed element; e.g. damagePercent 1.5 turns
			// 1000 damage into 1500.
			if (Element.IsBetterThan(element, enemyInstance.mData.mElement) ||
			    _additionalElements != null && _additionalElements.Contains(element))
				damage = damage*damagePercent;
		}
	}

	/// <summary>
	/// Copies the remaining turns but not _oriElement, which the copy's Activate captures from its
	/// own enemy.
	/// </summary>
	public override EnemyStatus New()
	{
		return new ChangeEnemyElementAndIncreaseOppositeDamageStatus(_playerMonsterInstance,
			damagePercent, element, turnLeft, id, reduceCD, _additionalElements);
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 19;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = id;
		// Truncated to hundredths; restored by dividing by 100.
		saveArray[saveArrayCounter++] = (int)(damagePercent*100);
		saveArray[saveArrayCounter++] = element;
		saveArray[saveArrayCounter++] = _oriElement;
		saveArray[saveArrayCounter++] = reduceCD;

		// Null is written as length 0 and restored as an empty array, for which Contains returns
		// false, so damage behaviour is unchanged.
		if(_additionalElements != null)
		{
			saveArray[saveArrayCounter++] = _additionalElements.Length;
			for (int i = 0; i < _additionalElements.Length; i++)
				saveArray[saveArrayCounter++] = _additionalElements[i];
		}
		else
			saveArray[saveArrayCounter++] = 0;
	}
}



public class AddEnemyCD : EnemyStatusActiveSkill
{
	public int _addRound;
	/// <summary>
	/// The first argument is not stored; addRound defaults to 3.
	/// </summary>
	public AddEnemyCD(int notUsed, int id, int addRound = 3)
	{
		_grouping = new[] { 2 };
		_id = id;
		_addRound = addRound;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		ActiveSkillControl.instance.StartCoroutine(_DisplayClock(playerMonster));
	}

	/// <summary>
	/// Buttons stay disabled across the 0.1 second wait, then the GUI layer is set before the
	/// status is added to enemies.
	/// </summary>
	IEnumerator _DisplayClock(PlayerMonsterInstance playerMonster)
	{
		GUILibObject.DisableGUIButton();
		yield return new WaitForSeconds(0.1f);
		GUILibObject.currentGUILayer = -10;
		ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0.25f,
			new AddEnemyCDStatus(playerMonster, _id, _addRound)));
		// StartCoroutine returns at the inner routine's first yield, so buttons are re-enabled
		// then, not when adding finishes.
		GUILibObject.EnableGUIButton();
	}
}
