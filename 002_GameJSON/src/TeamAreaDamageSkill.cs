/*
 * Damages all enemies once for each selected team member, repeating each member's attack a chosen
 * number of times. Activate resolves the element, then fills the member arrays either from
 * SkillInstance.GetPlayerMonstersByType or from a supplied GetPlayersObj. It then rolls the repeat
 * count and starts AttackMultipleTimes on CoroutineControl. That coroutine holds a SkillInstance
 * block for its whole run, releases it at the end and then saves the game.
 */
using UnityEngine;
using System;
using System.Collections;
using OBDEZA;

public class TeamAreaDamageSkill : ActiveSkill
{
	private PlayerMonsterInstance _playerMonsterInstance;

	// Team type
	private readonly PlayerMonsterGetType _type;
	private readonly int[] _args;
	protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
	protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;
	private GetPlayersObj _getPlayersObj;

	/// <summary>
	/// Skill parameters live in these MFloatParam and MIntParam wrappers and are read and written
	/// only through the private properties below.
	/// </summary>
	MFloatParam _e_damagePercent = new MFloatParam();
	MIntParam _e_attackTime = new MIntParam();
	MIntParam _e_maxAttackTime = new MIntParam();
	MIntParam _e_element = new MIntParam();
	MIntParam _e_considerDefence = new MIntParam(0);
	MIntParam _e_considerElement = new MIntParam(0);
	MFloatParam _e_overrideDamagePercentForCaster = new MFloatParam();
	MIntParam _e_overrideElementForCaster = new MIntParam();

	private float _damagePercent{ get{ return _e_damagePercent.Value; } set{_e_damagePercent.Value = value;} }
	private int _attackTime { get{ return _e_attackTime.Value; } set{_e_attackTime.Value = value;} }
	private int _maxAttackTime{ get{ return _e_maxAttackTime.Value; } set{_e_maxAttackTime.Value = value;} }
	private int _element{ get{ return _e_element.Value; } set{_e_element.Value = value;} }
	/// <summary>
	/// Booleans are kept as 1 or 0 in an int wrapper, so they read false until the constructor sets
	/// them.
	/// </summary>
	private bool _considerDefence{ get{ return _e_considerDefence.Value == 1; } set{_e_considerDefence.Value = value?1:0;} }
	private bool _considerElement{ get{ return _e_considerElement.Value == 1; } set{_e_considerElement.Value = value?1:0;} }
	private float _overrideDamagePercentForCaster{ get{ return _e_overrideDamagePercentForCaster.Value; } set{_e_overrideDamagePercentForCaster.Value = value;} }
	private int _overrideElementForCaster{ get{ return _e_overrideElementForCaster.Value; } set{_e_overrideElementForCaster.Value = value;} }

	public TeamAreaDamageSkill (PlayerMonsterGetType type, int[] args, int element, float damagePercent, GetPlayersObj getPlayersObj = null, bool considerDefence = true, bool considerElement = true, int attackTime = 1, int maxAttackTime = -1, int overrideElementForCaster = 0, float overrideDamagePercentForCaster = 0f)
	{
		_type = type;
		_args = args;
		_element = element;
		_damagePercent = damagePercent;
		
		_getPlayersObj = getPlayersObj;
		
		_considerDefence = considerDefence;
		_considerElement = considerElement;
		
		_attackTime = attackTime;
		_maxAttackTime = maxAttackTime;
		
		_overrideElementForCaster = overrideElementForCaster;
		_overrideDamagePercentForCaster = overrideDamagePercentForCaster;
		this.isAttackSkill = true;
	}

	protected void Set (PlayerMonsterInstance playerMonsterInstance)
	{
		availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType (_type, _args, playerMonsterInstance, GetPlayersOption.None);
	}

	protected void SetOri (PlayerMonsterInstance playerMonsterInstance)
	{
		oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType (_type, _args, playerMonsterInstance, GetPlayersOption.None);
	}
	
	public override void Activate (PlayerMonsterInstance playerMonster)
	{
		// An element of -1 means the caster's element. The resolved value is written back to the
		// field, so later activations reuse it. When elements are not considered, both element
		// values are forced to 0.
		if (_element == -1)
			_element = playerMonster.mData.mElement;
		if (!_considerElement)
			_element = 0;
		
		if (_overrideElementForCaster == -1)
			_overrideElementForCaster = playerMonster.mData.mElement;
		
		if (!_considerElement)
			_overrideElementForCaster = 0;
		
		_playerMonsterInstance = playerMonster;
		
		// Without a GetPlayersObj, the two arrays come from two separate lookups. With one, both
		// fields reference the same array.
		if (_getPlayersObj == null) {
			Set (_playerMonsterInstance);
			SetOri (_playerMonsterInstance);
		} else {
			_getPlayersObj.SetPlayerMonsterInstance (_playerMonsterInstance);
			
			availablePlayerMonsterInstance = _getPlayersObj.Value;
			oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
		}
		// An _attackTime of 0 or less starts nothing. A random count is rolled only when
		// _maxAttackTime is not -1 and exceeds _attackTime. For example, 2 and 4 call
		// RandLib.Range(2, 5, 4).
		if (_attackTime > 0) {
			int attackTime = _attackTime;
			if (_maxAttackTime != -1 && _maxAttackTime > _attackTime)
				attackTime = RandLib.Range (_attackTime, _maxAttackTime + 1, 4);

			CoroutineControl.instance.StartCoroutine (AttackMultipleTimes (attackTime));
		}
	}

	/// <summary>
	/// Damage is the given monster's mAttack times damagePercent, and the negated _considerElement
	/// is passed as a flag. checkDie is forwarded to DamageAllEnemy.
	/// </summary>
	private void AttackAllEnemies (PlayerMonsterInstance playerMonster, int element, float damagePercent,bool checkDie = true)
	{
		SkillInstance.skillEffect.largeEffect (element, element);
		SkillInstance.lab.DamageAllEnemy (playerMonster.mData.mAttack * damagePercent, 
		                               element, playerMonster, 
		                               _considerDefence, 
		                               false, 
		                               !_considerElement
			,checkDie
		);
	}
	
	/// <summary>
	/// Performs members times attackTime hits, each followed by a 0.75 second wait. For example, 3
	/// members with 2 attacks each give 6 hits over 4.5 seconds.
	/// </summary>
	IEnumerator AttackMultipleTimes (int attackTime)
	{
		SkillInstance.AddBlock(this);
		for (int j = 0; j < availablePlayerMonsterInstance.Length; j++) {
			int actualElement = _element;
			float actualDamagePercent = _damagePercent;

			// Caster overrides apply only to the caster's own entry, and a value of 0 means no
			// override.
			if (availablePlayerMonsterInstance [j] == _playerMonsterInstance) {
				if (_overrideElementForCaster != 0) {
					actualElement = _overrideElementForCaster;
				}
				if (_overrideDamagePercentForCaster != 0) {
					actualDamagePercent = _overrideDamagePercentForCaster;
				}
			}
		
			for (int i = 0; i < attackTime; i++) {
				// Only the last will have checkDie to true
				AttackAllEnemies (availablePlayerMonsterInstance [j], actualElement, actualDamagePercent, i == attackTime - 1 && j == availablePlayerMonsterInstance.Length - 1?true:false);

				yield return new WaitForSeconds (0.75f);
			}
		}
		// The block is lifted only after every member's hits are done, and the game is saved after
		// that.
		SkillInstance.RemoveBlock(this);
		RestoreGameplay.SaveGame(saveGameCallback:false);
	}
}
