/*
 * Applies a timed burning status to an enemy. It switches the enemy to element 2, deals damage
 * scaled by the player monster's attack each enemy round, and then restores the enemy's saved
 * element when the turns run out. Activate hooks events and records the original element, and
 * Activate2 then builds the particle effect and changes the material. Ending takes two steps:
 * DeActivate undoes the effect, and the status still lingers until the enemy attacks again. Save
 * writes the same fields that the array constructor reads back.
 */
using UnityEngine;

public class BurningStatus_V2 : EnemyStatus {
	/// <summary>
	/// Extra outcome bundled with the burn; it is activated with the visuals and deactivated with
	/// them.
	/// </summary>
	private SkillOutcome _skillOutcome;
	/// <summary>
	/// Element the enemy had before burning, so DeActivate can put it back.
	/// </summary>
	private OBDEZA.MIntParam _e_oriElement = new OBDEZA.MIntParam();

	public int _oriElement{get{return _e_oriElement.Value;} set{_e_oriElement.Value = value;}}
	private ParticleSystem fireStatic;
	private Texture _monsterFaceTex;
	private EnemyInstance _enemyInstance;

	//state
	private OBDEZA.MIntParam _epartialDeactivated = new OBDEZA.MIntParam(0);
	/// <summary>
	/// Set once the turns have run out and DeActivate has run; from then on no damage is dealt, but
	/// the status is kept until the enemy's next attack.
	/// </summary>
	private bool partialDeactivated{get{return _epartialDeactivated.Value == 1;} set{_epartialDeactivated.Value = value ? 1 : 0;}}
	private OBDEZA.MIntParam _eskipActivate2 = new OBDEZA.MIntParam(0);
	/// <summary>
	/// Set only when loading a partially deactivated status, so Activate2 does not rebuild visuals
	/// for an effect already undone.
	/// </summary>
	private bool skipActivate2{get{return _eskipActivate2.Value == 1;} set{_eskipActivate2.Value = value ? 1 : 0;}}
	private OBDEZA.MIntParam _eisRestoring = new OBDEZA.MIntParam(0);
	/// <summary>
	/// Marks a status rebuilt from a save, whose original element was already loaded and must not
	/// be read from the enemy again.
	/// </summary>
	private bool isRestoring{get{return _eisRestoring.Value == 1;} set{_eisRestoring.Value = value ? 1 : 0;}}
	/// <summary>
	/// Set by the enemy's first attack after partial deactivation; the next end round then reports
	/// the status as finished.
	/// </summary>
	private bool enemyAttackedAfterPartialDeActivate = false;
	/// <summary>
	/// Tracks whether the enemy attacked during the current round while the burn was active; it is
	/// cleared at each end round that does not finish the status.
	/// </summary>
	private bool haveAttacked = false;
	private OBDEZA.MFloatParam _e_damagePercent = new OBDEZA.MFloatParam();
	private float _damagePercent{get{return _e_damagePercent.Value;} set{_e_damagePercent.Value = value;}}



	public BurningStatus_V2(PlayerMonsterInstance playerMonster, int numOfTurn, float damagePercent, int id, SkillOutcome skillOutcome = null) {
		this.turnLeft = numOfTurn;
		this.id = id;
		this._damagePercent = damagePercent;
		this._playerMonsterInstance = playerMonster;
		this._skillOutcome = skillOutcome;
	}

	public BurningStatus_V2(int[] saveArray, ref int saveArrayCounter) {
		turnLeft = saveArray[saveArrayCounter++];
		// Damage percent is stored as an int scaled by 10, so precision below 0.1 is lost: 1.55 is
		// saved as 15 and loads as 1.5.
		this._damagePercent = saveArray[saveArrayCounter++]/10f;
		id = saveArray[saveArrayCounter++];
		_oriElement = saveArray[saveArrayCounter++];
		// The saved value is an index into the level's player monster list, matching arrayIndex in
		// Save.
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		if (saveArray[saveArrayCounter++]!=0) {
			partialDeactivated = true;
			skipActivate2 = true;
		}
		// With this flag set, Activate keeps the loaded _oriElement instead of reading the enemy's
		// current element, which may already be 2.
		isRestoring = true;

		// The outcome is not saved, so it is rebuilt from the skill id, either directly or from a
		// Burning_V2 inside a multi-skill; if several match, the last one wins.
		ActiveSkill rebuiltSkill = ActiveSkill.SkillInit(id);
		if (rebuiltSkill is Burning_V2) {
			_skillOutcome = ((Burning_V2) ActiveSkill.SkillInit(id))._skillOutcome;
		} else if (rebuiltSkill is MultiActiveSkill) {
			MultiActiveSkill multiSkill = (MultiActiveSkill) rebuiltSkill;
			for (int i=0; i<multiSkill._activeSkillArray.Length; i++) {
				if (multiSkill._activeSkillArray[i] is Burning_V2) {
					_skillOutcome = ((Burning_V2) multiSkill._activeSkillArray[i])._skillOutcome;
				}
			}
		}
	}

	public override void Activate (EnemyInstance enemyInstance)
	{
		// Only a fresh burn reads the enemy's element here; reading it after a restore could
		// capture element 2 and make it permanent.
		if (!isRestoring) {
			_oriElement = enemyInstance.mData.mElement;
		}
		grouping = new int[]{2};
		_enemyInstance = enemyInstance;
		_monsterFaceTex = enemyInstance.myR.material.mainTexture;
		_enemyInstance.haveChangeElementStatus = true;
		iconIndex = IconIndex.ICON016;
		AudioController.sfx.Play(Sound1.instance.middleAttackEffect[2], true, false);
		SkillInstance.SkillChangeElementEvent (enemyInstance, 2);
		// This subscription lets the status see the enemy's own attacks; SeparateEnemyAttackFunc
		// removes it after the first attack following partial deactivation.
		SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
	}

	public override void Activate2 (EnemyInstance enemyInstance)
	{		
		if (!skipActivate2) {
			// The effect sits a quarter of the enemy's height below its effect point, is converted
			// into GUI camera space, and is then pushed onto the non-batched layer depth.
			fireStatic = GameObject.Instantiate(BriviriaParticleBank.instance.fireStatic_PS, 
				GUILib.cameraPosToGUICameraPos(enemyInstance.effectPos-new Vector3(0,enemyInstance.height/4f,0))
				, Quaternion.Euler(enemyInstance.monsterFaceT.eulerAngles));
			fireStatic.transform.position = new Vector3(fireStatic.transform.position.x,fireStatic.transform.position.y,GUILib.getLayerZPos(GUIDepthLayer.nonBatched));
			float fireHeight = 0;
			fireHeight = enemyInstance.height*1.4f;
			fireStatic.startSize = 0.5f * enemyInstance.mData.heightPortion;
			fireStatic.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
			fireStatic.transform.localScale = new Vector3(enemyInstance.width+enemyInstance.mData.widthPortion/7f,fireHeight,1f);
			// Emission grows with the height portion: for heightPortion 7, this gives 6 + (0.5 +
			// 2) * 7 = 23.5.
			fireStatic.emissionRate = 6+(0.5f+2*enemyInstance.mData.heightPortion/7f)*enemyInstance.mData.heightPortion;

			// The face texture is captured in Activate before the material swap, so it can be
			// copied onto the burning material here.
			enemyInstance.myR.material = MaterialLib.instance.burningMat;
			enemyInstance.myR.material.mainTexture = _monsterFaceTex;

			enemyInstance.mData.mElement = 2;
			_enemyInstance.ChangeElementAppearance(2);
			// The killer display is recalculated because the enemy's element has just changed.
			Labyrinth.CalculateDisplayKiller();

			if (_skillOutcome != null) {
				_skillOutcome.Activate(null, _enemyInstance);
			}
		}
	}


	public override void FunctionCalledEachEnemyRound (EnemyInstance enemyInstance, ref float delayTime)
	{
		if (!partialDeactivated) {
			// This gives the burn damage at least 0.1 seconds of delay in the enemy round.
			if (delayTime < 0.1f) {
				delayTime = 0.1f;
			}
			AudioController.sfx.Play(Sound1.instance.middleAttackEffect[2], true, false);
			// Damage is the player monster's attack times _damagePercent, dealt as element 2.
			Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(_playerMonsterInstance.mData.mAttack*_damagePercent, 2, _playerMonsterInstance, true, null, true, false, false, false, int.MinValue, true), enemyInstance);

			if (enemyInstance.waitingToDie) {
				CoroutineControl.instance.StartCoroutine(enemyInstance.Die(0.1f));
				// The counter is raised while the death coroutine runs; UnblockEndWholeRound is
				// started with the same 0.1 second delay to release it.
				Labyrinth.blockEndWholeRoundCounter++;
				CoroutineControl.instance.StartCoroutine(CoroutineControl_TOS.UnblockEndWholeRound(0.1f));
			}
		}
	}

	void SeparateEnemyAttackFunc (EnemyInstance enemyInstance, ref bool enemyStillPerformAttack,
		ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
	{
		// The event fires for every enemy, so only attacks by the burned enemy count.
		if (enemyInstance == _enemyInstance) {
			if (partialDeactivated) {
				enemyAttackedAfterPartialDeActivate = true;
				SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
			} else {
				haveAttacked = true;
			}
		}
	}

	public override bool FunctionCalledEachEndRound (EnemyInstance enemyInstance)
	{
		// The turn count drops every end round, even after partial deactivation.
		turnLeft -= 1;
		if (partialDeactivated&&enemyAttackedAfterPartialDeActivate) {
			// Second phase: the turns had already run out and the enemy has attacked since, so the
			// status reports that it is finished.
			return true;
		}
		// First phase ending: the visuals and element are undone at once. If the enemy attacked
		// this round, the status finishes now; otherwise it lingers until the next attack.
		if (turnLeft<=0 && !partialDeactivated) {
			DeActivate();
			partialDeactivated = true;
			if (haveAttacked) {
				return true;
			}
		}
		haveAttacked = false;
		return false;
	}

	public override void DeActivate ()
	{
		// This restores the shader and tint instead of the material Activate2 replaced, so the
		// burning material instance stays on the renderer.
		_enemyInstance.myR.material.shader = ShaderLib.monsterShader;
		_enemyInstance.myR.material.color = Color.white;
		_enemyInstance.haveChangeElementStatus = false;
		if (fireStatic != null) {
			fireStatic.Stop();
			// The particles stop at once, and the object is destroyed one second later so the live
			// particles can fade.
			GameObject.Destroy(fireStatic.gameObject,1f);
		}
		_enemyInstance.mData.mElement = _oriElement;
		_enemyInstance.ChangeElementAppearance(_oriElement);
		SkillInstance.SkillChangeElementEvent (_enemyInstance, _oriElement);
		Labyrinth.CalculateDisplayKiller();
		if (_skillOutcome != null) {
			_skillOutcome.DeActivate();
		}
	}

	public override EnemyStatus New ()
	{
		// Copies the current remaining turns and clones the outcome, so the copies don't share
		// outcome state.
		return new BurningStatus_V2(_playerMonsterInstance, turnLeft, _damagePercent, id, _skillOutcome==null?null:_skillOutcome.Clone());
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// The fixed value 96 is written before the fields, while the array constructor starts
		// reading at turnLeft, so any reader must step past this value first.
		saveArray[saveArrayCounter++] = 96;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = (int)(_damagePercent*10f);
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _oriElement;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = partialDeactivated? 1:0;
	}
}
