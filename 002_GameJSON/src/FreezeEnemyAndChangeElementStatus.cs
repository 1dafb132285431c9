/*
 * Freezes, burns, petrifies or paralyses one enemy for a number of turns, can change its element,
 * and can scale damage of the new element against it. Activate stores the original element, picks
 * the icon and sound, and subscribes to the damage and player-attack events. Activate2 then swaps
 * the material, spawns any fire particles, writes the new element and runs the optional outcome.
 * The status ends in two steps: FunctionCalledEachEndRound, or WakeUp, calls DeActivate to undo
 * the effect. The status then stays until the enemy makes its next separate attack. Save and the
 * array constructor use the same field order.
 */
using OBDEZA;

public class FreezeEnemyAndChangeElementStatus : EnemyStatus {
	/// <summary>
	/// Target element; -1 leaves the element unchanged, 1 selects the freeze visuals and 2 the burn
	/// visuals.
	/// </summary>
	private MIntParam _e_changeToElement = new MIntParam();
	private int _changeToElement { get { return _e_changeToElement.Value; } set { _e_changeToElement.Value = value; } }
	
	/// <summary>
	/// Element to write back in DeActivate; it comes from the save when restoring, not from the
	/// enemy.
	/// </summary>
	private MIntParam _e_oriElement = new MIntParam();
	private int _oriElement { get { return _e_oriElement.Value; } set { _e_oriElement.Value = value; } }
	
	/// <summary>
	/// True once the effect is undone but the status is still held until the enemy's next separate
	/// attack.
	/// </summary>
	private MIntParam _e_partialDeactivated = new MIntParam(0);
	private bool partialDeactivated { get { return _e_partialDeactivated.Value == 1; } set { _e_partialDeactivated.Value = value ? 1 : 0; } }
	
	/// <summary>
	/// When true, Activate2 does nothing, so the material, element and outcome are not applied
	/// again.
	/// </summary>
	private MIntParam _e_skipActivate2 = new MIntParam(0);
	private bool skipActivate2 { get { return _e_skipActivate2.Value == 1; } set { _e_skipActivate2.Value = value ? 1 : 0; } }

	private MIntParam _e_isRestoring = new MIntParam(0);
	private bool isRestoring { get { return _e_isRestoring.Value == 1; } set { _e_isRestoring.Value = value ? 1 : 0; } }

	/// <summary>
	/// Damage multiplier for hits of the changed element; the damage hook is only subscribed when
	/// this is above zero.
	/// </summary>
	private MFloatParam _e_attackPercent = new MFloatParam();
	private float _attackPercent { get { return _e_attackPercent.Value; } set { _e_attackPercent.Value = value; } }

	private UnityEngine.Texture _monsterFaceTex;
	private EnemyInstance _enemyInstance;
	private SkillOutcome _skillOutcome;
	private readonly SkillCondition _skillConditionToDeactivate;

    private MIntParam _e_isPureControlSkill = new MIntParam(0);
    private bool _isPureControlSkill { get { return _e_isPureControlSkill.Value == 1; } set { _e_isPureControlSkill.Value = value ? 1 : 0; } }
    private UnityEngine.ParticleSystem fireStatic; //For Burn element status
    private IconIndex _iconIndex;
    /// <summary>
    /// With _reduceWhenAttacked, a player attack takes one extra turn off; _reduced limits this to
    /// once per round.
    /// </summary>
    private MIntParam _e_reduceWhenAttacked = new MIntParam(0);
    private bool _reduceWhenAttacked { get { return _e_reduceWhenAttacked.Value == 1; } set { _e_reduceWhenAttacked.Value = value ? 1 : 0; } }
    private MIntParam _e_reduced = new MIntParam(0);
    private bool _reduced { get { return _e_reduced.Value == 1; } set { _e_reduced.Value = value ? 1 : 0; } }

	/// <summary>
	/// Plain field, not saved, so after a restore it starts false until the enemy attacks again.
	/// </summary>
	private bool enemyAttackedAfterPartialDeActivate;
    private MIntParam _e_isParalysis = new MIntParam(0);
    private bool _isParalysis { get { return _e_isParalysis.Value == 1; } set { _e_isParalysis.Value = value ? 1 : 0; } }

    public FreezeEnemyAndChangeElementStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int changeToElement, int id, float attackPercent, SkillOutcome skillOutcome, SkillCondition skillConditionToDeactivate = null, bool isPureControlSkill = false, IconIndex iconIndex = IconIndex.NONE, bool reduceWhenAttacked = false, bool isParalysis = false) {
		_playerMonsterInstance = playerMonsterInstance;
		turnLeft = numOfTurn;
		_changeToElement = changeToElement;
		this.id = id;
		_attackPercent = attackPercent;
		_skillOutcome = skillOutcome;
		_skillConditionToDeactivate = skillConditionToDeactivate;
		_isPureControlSkill = isPureControlSkill;
		_iconIndex = iconIndex;
		_reduceWhenAttacked = reduceWhenAttacked;
		_reduced = false;
		_isParalysis = isParalysis;
	}

    /// <summary>
    /// Reads fields in the order Save writes them, starting after the type tag 2. Outcome,
    /// deactivate condition and paralysis are not saved. They are rebuilt from the skill definition
    /// for this id.
    /// </summary>
    public FreezeEnemyAndChangeElementStatus(int[] saveArray, ref int saveArrayCounter){
		isRestoring = true;
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft = saveArray[saveArrayCounter++];
		_changeToElement = saveArray[saveArrayCounter++];
		_reduceWhenAttacked = saveArray[saveArrayCounter++] == 1 ? true : false;
		_reduced = saveArray[saveArrayCounter++] == 1 ? true : false;
		id = saveArray[saveArrayCounter++];
		_oriElement = saveArray[saveArrayCounter++];
		partialDeactivated = saveArray[saveArrayCounter++] == 0 ? false : true;
		// A restored status that was already undone goes straight back to waiting for the enemy's
		// attack. It does not apply the visuals again.
		if(partialDeactivated){
			SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
			skipActivate2 = true;
		}
		// Stored as a truncated percent, so 0.755 saves as 75 and restores as 0.75.
		_attackPercent = saveArray[saveArrayCounter++]/100f;

		ActiveSkill checkActiveSkill = ActiveSkill.SkillInit(id);
		if(checkActiveSkill is FreezeEnemyAndChangeElement){
			_skillOutcome = ((FreezeEnemyAndChangeElement)checkActiveSkill)._skillOutcome;
			_skillConditionToDeactivate = ((FreezeEnemyAndChangeElement)checkActiveSkill)._skillConditionToDeactivate;
            _isParalysis = ((FreezeEnemyAndChangeElement)checkActiveSkill)._isParalysis;
		}
		else if(checkActiveSkill is MultiActiveSkill && ((MultiActiveSkill)checkActiveSkill)._activeSkillArray != null){
			// If several entries are FreezeEnemyAndChangeElement, the last one sets the fields.
			for(int i = 0; i < ((MultiActiveSkill)checkActiveSkill)._activeSkillArray.Length; i++){
				if(((MultiActiveSkill)checkActiveSkill)._activeSkillArray[i] != null && ((MultiActiveSkill)checkActiveSkill)._activeSkillArray[i] is FreezeEnemyAndChangeElement){
					_skillOutcome = ((FreezeEnemyAndChangeElement)((MultiActiveSkill)checkActiveSkill)._activeSkillArray[i])._skillOutcome;
					_skillConditionToDeactivate = ((FreezeEnemyAndChangeElement)((MultiActiveSkill)checkActiveSkill)._activeSkillArray[i])._skillConditionToDeactivate;
                    _isParalysis = ((FreezeEnemyAndChangeElement)((MultiActiveSkill)checkActiveSkill)._activeSkillArray[i])._isParalysis;
                }
            }
		}

        _isPureControlSkill = saveArray[saveArrayCounter++] == 0 ? false : true;
        _iconIndex = (IconIndex) saveArray[saveArrayCounter++];
	}

	/// <summary>
	/// Subscribed only for id 1881. Positive damage from a player monster ends the status at once,
	/// using the same undo-then-wait path as the end of a turn. DeActivate unsubscribes this
	/// handler, so it runs at most once.
	/// </summary>
	public void WakeUp(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType){
		if(_enemyInstance == enemyInstance && damage > 0 && attacker != null){
			turnLeft = 0;
			if(!Puzzle.duringPuzzleRound) _enemyInstance.ResetStatusRoundNum(this.id);
			DeActivate();
			partialDeactivated = true;
			SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
		}
	}

	public override void Activate(EnemyInstance enemyInstance){
		// On restore, _oriElement already holds the saved value, and the enemy's current element
		// may be the changed one.
		if(!isRestoring){
			_oriElement = enemyInstance.mData.mElement;
		}

		grouping = new int[1]{2};
		_enemyInstance = enemyInstance;
		// Kept so Activate2 can put the face texture back onto whichever material it assigns.
		_monsterFaceTex = enemyInstance.myR.material.mainTexture;

		if(id == 1881){
			SkillInstance.getHurtDamageEvent += WakeUp;
		}

        // The checks are ordered: pure control wins over element 1, which wins over element 2 or
        // id 1881, then paralysis, then petrify. So a pure-control skill with element 2 still gets
        // the pure-control icon.
        if (_isPureControlSkill) {
            if (_iconIndex != IconIndex.NONE) {
                iconIndex = _iconIndex;
            }
            else {
                iconIndex = IconIndex.ICON212;
            }
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
        }
        else if (_changeToElement == 1) {
			iconIndex = IconIndex.ICON002;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_freeze));
        }
		else if (_changeToElement == 2 || id == 1881) {
			iconIndex = IconIndex.ICON016;
            AudioController.sfx.Play(Sound1.instance.middleAttackEffect[2]);
        }
        else if (_isParalysis) {
            if (_iconIndex != IconIndex.NONE) {
                iconIndex = _iconIndex;
            }
            else {
                iconIndex = IconIndex.ICON001;
            }
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_petrify));
        }
        else {
			iconIndex = IconIndex.ICON001;
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_petrify));
        }
		
		// Announces the new element here, although mData.mElement is only written in Activate2.
		if(_changeToElement != -1){
			SkillInstance.SkillChangeElementEvent(enemyInstance, _changeToElement);
		}
		_enemyInstance.haveChangeElementStatus = true;
		_enemyInstance.haveFreezeStatus = true;
		
		// This must match the same check in DeActivate so the handler is removed exactly when it
		// was added.
		if(_attackPercent > 0){
			SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
		}
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc2;

		// Pure control skills keep the enemy's material and element and never run _skillOutcome.
		if(_isPureControlSkill){
			skipActivate2 = true;
		}
	}

	private void PerformPlayerAttackFunc(){
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > .1f) {
				if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _changeToElement) {
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _attackPercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
				}
			}
		}
	}

    /// <summary>
    /// Runs once per enemy per player attack. Only the first qualifying attack in a round lowers
    /// turnLeft, and FunctionCalledEachEndRound clears _reduced. With turnLeft 3 and an attack each
    /// round, it goes 2, 1, 0, -1, so the effect ends after two rounds.
    /// </summary>
    private void PerformPlayerAttackFunc2() {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > .1f) {
                if (!_reduced && _reduceWhenAttacked) {
                    _reduced = true;
                    turnLeft--;
                }
            }
        }
    }

	/// <summary>
	/// Only hits of the changed element on this enemy are scaled. With _attackPercent 1.5, a 200
	/// damage hit becomes 300.
	/// </summary>
	private void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1){
		if(element == _changeToElement && _enemyInstance == enemyInstance){
			damage = damage * _attackPercent;
		}
	}

    public override void Activate2(EnemyInstance enemyInstance){
		if(!skipActivate2){
            if (_changeToElement == 1){
                // Assigning a new material drops the face texture, which is put back below from
                // _monsterFaceTex.
                enemyInstance.myR.material = MaterialLib.instance.freezeMat;
            }
            else if (_changeToElement == 2 || id == 1881){
                enemyInstance.myR.material = MaterialLib.instance.burningMat;
				// Placed a quarter of the enemy height below its effect point, then moved onto the
				// non-batched GUI layer depth.
				fireStatic = UnityEngine.Object.Instantiate(BriviriaParticleBank.instance.fireStatic_PS, GUILib.cameraPosToGUICameraPos(enemyInstance.effectPos - new UnityEngine.Vector3(0f, enemyInstance.height/4f, 0f)), UnityEngine.Quaternion.Euler(enemyInstance.monsterFaceT.eulerAngles)) as UnityEngine.ParticleSystem;
				fireStatic.transform.position = new UnityEngine.Vector3(fireStatic.transform.position.x, fireStatic.transform.position.y, GUILib.getLayerZPos(GUIDepthLayer.nonBatched));

				float yScale = 0f;
				yScale = enemyInstance.height*1.4f;

				fireStatic.startSize = 0.5f*enemyInstance.mData.heightPortion;
				// Parented under the skill-effect root, and also stopped and destroyed in
				// DeActivate.
				fireStatic.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
                fireStatic.transform.localScale = new UnityEngine.Vector3(enemyInstance.width + enemyInstance.mData.widthPortion/7f, yScale, 1f);
                // Scales with enemy height; a heightPortion of 7 gives 6 + (0.5 + 2) × 7 = 23.5.
                fireStatic.emissionRate = 6f + (0.5f + 2f*enemyInstance.mData.heightPortion/7f)*enemyInstance.mData.heightPortion;
				if(id == 1881){
					fireStatic.startColor = new UnityEngine.Color(93f/255f, 0f/255f, 255f/255f, 1f);
				}
				
			}
			else if(_isParalysis) {
			}
			else {
                enemyInstance.myR.material = MaterialLib.instance.petrifyMat;
            }
            enemyInstance.myR.material.mainTexture = _monsterFaceTex;
            if (_changeToElement != -1) {
                enemyInstance.mData.mElement = _changeToElement;
                _enemyInstance.ChangeElementAppearance(_changeToElement);
            }

            if(_skillOutcome != null){
				_skillOutcome.Activate(null, _playerMonsterInstance, _enemyInstance, null);
			}
		}
	}

	/// <summary>
	/// Return false keeps the status, true lets it go. When turnLeft reaches 0, the effect is
	/// undone but false is still returned. True comes only at a later end of round, after
	/// SeparateEnemyAttackFunc has seen this enemy attack.
	/// </summary>
	public override bool FunctionCalledEachEndRound(EnemyInstance enemyInstance){
		turnLeft--;
		_reduced = false;
		if(partialDeactivated && enemyAttackedAfterPartialDeActivate){
			return true;
		}
		// A met deactivate condition ends the effect this round, whatever turns remain.
		if(_skillConditionToDeactivate != null){
			_skillConditionToDeactivate.Activate(_playerMonsterInstance);
			if(_skillConditionToDeactivate.IsValid()){
				turnLeft = 0;
			}
		}
		// The partialDeactivated check stops DeActivate and the event subscription from repeating
		// on later rounds.
		if(turnLeft <= 0 && !partialDeactivated){
			DeActivate();
			partialDeactivated = true;
			SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
		}
		return false;
	}

	/// <summary>
	/// Flags the first separate attack by this enemy after the undo, then unsubscribes itself.
	/// </summary>
	private void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack){
		if (_enemyInstance == enemyInstance){
			enemyAttackedAfterPartialDeActivate = true;
			SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
		}
	}

	/// <summary>
	/// The shake and the 0.5 second delay only happen before the undo step.
	/// </summary>
	public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime){
		if(!partialDeactivated){
			if(_isParalysis){
				delayTime = 0.5f;
				iTween.ShakePosition(enemyInstance.monsterFaceT.gameObject, new UnityEngine.Vector3(0.3f, 0, 0), 0.5f);
            }
			enemyInstance.AddRoundNonRepeat();
		}
	}

	/// <summary>
	/// Puts the monster shader and white colour back on the current material, not the original
	/// material object. It also restores the original element and clears the enemy flags.
	/// </summary>
	public override void DeActivate(){
		SkillInstance.getHurtDamageEvent -= WakeUp;
		if (_enemyInstance != null) {
			_enemyInstance.myR.material.shader = ShaderLib.monsterShader;
			_enemyInstance.myR.material.color = UnityEngine.Color.white;
			_enemyInstance.mData.mElement = _oriElement;
            _enemyInstance.ChangeElementAppearance(_oriElement);

			if(_changeToElement != -1){
				SkillInstance.SkillChangeElementEvent(_enemyInstance, _oriElement);
			}
			
			_enemyInstance.haveChangeElementStatus = false;
			_enemyInstance.haveFreezeStatus = false;
		}

		if (fireStatic != null) {
			fireStatic.Stop();
			// Emission stops now, and the object is destroyed one second later so live particles
			// can finish.
			UnityEngine.Object.Destroy(fireStatic.gameObject, 1f);
		}

		if(_skillOutcome != null){
			_skillOutcome.DeActivate();
		}

		if(_attackPercent > 0){
			SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
		}

		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc2;
	}

	/// <summary>
	/// Copies the remaining turns and clones the outcome and condition, so the copies do not share
	/// those objects.
	/// </summary>
	public override EnemyStatus New(){
		return new FreezeEnemyAndChangeElementStatus(_playerMonsterInstance, turnLeft, _changeToElement, id, _attackPercent, _skillOutcome == null ? null : _skillOutcome.Clone(), _skillConditionToDeactivate == null ? null : _skillConditionToDeactivate.Clone(), _isPureControlSkill, _iconIndex, _reduceWhenAttacked, _isParalysis);
	}

	/// <summary>
	/// Writes tag 2 and then the fields in the order the array constructor reads them.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = 2;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = turnLeft;
		saveArray[saveArrayCounter++] = _changeToElement;
		saveArray[saveArrayCounter++] = _reduceWhenAttacked ? 1 : 0;
		saveArray[saveArrayCounter++] = _reduced ? 1 : 0;
		saveArray[saveArrayCounter++] = id;
		saveArray[saveArrayCounter++] = _oriElement;
		if(partialDeactivated){
			saveArray[saveArrayCounter++] = 1;
		}
		else{
			saveArray[saveArrayCounter++] = 0;
		}
		// Truncated to a whole percent, matching the division by 100 on restore.
		saveArray[saveArrayCounter++] = (int)(_attackPercent*100);
		saveArray[saveArrayCounter++] = _isPureControlSkill ? 1 : 0;
		saveArray[saveArrayCounter++] = (int)_iconIndex;
	}
}
