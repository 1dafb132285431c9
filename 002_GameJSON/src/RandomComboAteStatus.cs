/*
 * Status that picks a random required combo count each round, shows it as an icon over the caster,
 * and counts combos eaten through SkillInstance.eatComboEvent. Before the player attack, a
 * matching count fires either the high-combo or the normal outcomes, and a mismatch forces the
 * status to end. At the end of a round in which the player moved, a mismatch also ends it, while a
 * match resets the count, deactivates the normal outcomes and rolls a new target. Save and the
 * load constructor share one field order, and the outcome arrays are restored from the originating
 * skill.
 */
using System;
using UnityEngine;

public class RandomComboAteStatus : PlayerStatus
{
	private Icon comboIcon;
	private PlayerMonsterInstance _caster;

	private SkillOutcome[] comboMetSO;
	private SkillOutcome[] highComboMetSO;

	private OBDEZA.MIntParam mMinComboRange = new OBDEZA.MIntParam(0);
	private OBDEZA.MIntParam mMaxComboRange = new OBDEZA.MIntParam(0);
	/// <summary>
	/// -1 means no target has been rolled yet. Activate rolls one in that case and otherwise reuses
	/// the loaded value.
	/// </summary>
	private OBDEZA.MIntParam mRequiredComboThisRound = new OBDEZA.MIntParam(-1);
	private OBDEZA.MIntParam mMinHighComboRange = new OBDEZA.MIntParam(0);
	private OBDEZA.MIntParam mMaxHighComboRange = new OBDEZA.MIntParam(0);
	private OBDEZA.MIntParam mComboAte = new OBDEZA.MIntParam(0);

	private ManagedBool onlyCountFirstDetect = new ManagedBool(true); 
	private ManagedBool isHighComboBonusOn = new ManagedBool(false);

	/// <summary>
	/// Indexed by the required combo count from 0 to 10, so requiredComboThisRound must stay within
	/// that range.
	/// </summary>
	IconIndex[] iconIndexList = {IconIndex.NONE,IconIndex.ICON064,IconIndex.ICON065,IconIndex.ICON066,IconIndex.ICON067,
	IconIndex.ICON068,IconIndex.ICON069,IconIndex.ICON294,IconIndex.ICON295,IconIndex.ICON296,IconIndex.ICON297};

	/// <summary>
	/// True until the first gem move-down of the round. When onlyCountFirstDetect is on, combos
	/// after that point are not counted.
	/// </summary>
	private bool _duringFirstDetect = true;

	public RandomComboAteStatus (int id, int numOfTurn, PlayerMonsterInstance caster, int minComboRange, int maxComboRange, bool onlyCountFirstDetect, SkillOutcome[] skillOutcome, int minHighComboRange, int maxHighComboRange, SkillOutcome[] highComboSO, IconIndex iconIndex){
		this.id = id;
		this.turnLeft = numOfTurn;
		this._caster = caster;
		this.iconIndex = IconIndex.NONE;

		this.minComboRange = Math.Max (1, minComboRange);
		this.maxComboRange = Math.Min (maxComboRange, 10);

		this.minHighComboRange = minHighComboRange;
		this.maxHighComboRange = maxHighComboRange;

		if(onlyCountFirstDetect)
			this.onlyCountFirstDetect.SetTrue(this);
		else
			this.onlyCountFirstDetect.SetFalse(this);

		this.comboMetSO = skillOutcome;
		this.highComboMetSO = highComboSO;

		this.iconIndex = iconIndex;
		// High-combo outcomes are enabled only when highComboSO exists and the high range lies
		// inside the normal range as passed in, before clamping. For example, normal 2..8 with
		// high 6..8 qualifies, but high 6..9 does not.
		if(highComboSO != null && minHighComboRange >= minComboRange && maxHighComboRange <= maxComboRange)
			this.isHighComboBonusOn.SetTrue(this);
		
	}
	/// <summary>
	/// Reads the caster index first, matching Save after its leading value, and consumes ten values
	/// in all.
	/// </summary>
	public RandomComboAteStatus(int[] saveArray, ref int saveArrayCounter){
		
		this._caster = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
		this.requiredComboThisRound = saveArray[saveArrayCounter++];
		
		this.minComboRange = saveArray[saveArrayCounter++];
		this.maxComboRange= saveArray[saveArrayCounter++];

		this.minHighComboRange = saveArray[saveArrayCounter++];
		this.maxHighComboRange= saveArray[saveArrayCounter++];

		if(saveArray[saveArrayCounter++] == 1)
			this.onlyCountFirstDetect.SetTrue(this);
		else
			this.onlyCountFirstDetect.SetFalse(this);

		if(saveArray[saveArrayCounter++] == 1)
			this.isHighComboBonusOn.SetTrue(this);
		else
			this.isHighComboBonusOn.SetFalse(this);

		// Outcome arrays are not saved, so they come from the skill re-created by id, either
		// directly or from the first RandomComboAteAS inside a MultiActiveSkillParent. If none is
		// found, they stay null.
		RandomComboAteAS ability = ActiveSkill.SkillInit(id) as RandomComboAteAS;

		if(ability == null){
			MultiActiveSkillParent mams = ActiveSkill.SkillInit(id) as MultiActiveSkillParent;
			
			if(mams != null){
				for(int i=0; i<mams._activeSkillArray.Length; i++){
					ability = mams._activeSkillArray[i] as RandomComboAteAS;
					if(ability != null){break;}
				}
			}
		}
		if(ability != null){
			this.comboMetSO = ability.comboMetSO;
			this.highComboMetSO = ability.highcomboMetComboSO;
		}
	}

	int minComboRange{
		get{ return mMinComboRange.Value; }
		set{ mMinComboRange.Value = value; }
	}
	int maxComboRange{
		get{ return mMaxComboRange.Value; }
		set{ mMaxComboRange.Value = value; }
	}

	int requiredComboThisRound{
		get{ return mRequiredComboThisRound.Value; }
		set{ mRequiredComboThisRound.Value = value;}
	}

	int minHighComboRange{
		get{ return mMinHighComboRange.Value; }
		set{ mMinHighComboRange.Value = value;}
	}
	int maxHighComboRange{
		get{ return mMaxHighComboRange.Value; }
		set{ mMaxHighComboRange.Value = value;}
	}

	int _comboAte{
		get{ return mComboAte.Value; }
		set{ mComboAte.Value = value;}
	}
	void RandomizeCombo(){
		// The rolled value indexes iconIndexList in DisplayComboIcon, so the range must keep it
		// between 0 and 10.
		requiredComboThisRound = RandLib.Range (minComboRange, maxComboRange + 1, 4);
		DisplayComboIcon (requiredComboThisRound);
	}
	void CreateIcon(int comboRequired){
		// Creates the icon only once and only when a caster is known, attached to the caster's
		// transform at half scale.
		if(comboIcon == null && _caster != null){
			comboIcon = Icon.Create (_caster.myT, iconIndexList [comboRequired], IconAnchor.MiddleCenter);
			comboIcon.SetVisibility (true);
			comboIcon.SetScale (0.5f);
			comboIcon.SetPosition (128, 128, -1f);
		}
	}
	void DisplayComboIcon(int comboRequired){
		if(comboIcon == null){
			CreateIcon (comboRequired);
		}
		if(comboIcon != null){
			comboIcon.SetIcon(iconIndexList [comboRequired]);
			comboIcon.SetVisibility(true);
		}
	}
	#region implemented abstract members of Status

	public override void Activate ()
	{
		grouping = new int[]{295};
		// Resets the per-round counters on every activation, including after a load, while keeping
		// a loaded required count.
		_comboAte = 0;
		_duringFirstDetect = true;

		SkillInstance.eatComboEvent += EatComboEvent;
		SkillInstance.eventCalledBeforeNewGemMoveDown += BlockCountComboEventAfterFirstDetect;
		SkillInstance.beforePerformPlayerAttackEvent += BeforeAttackCheckFunc;
		SkillInstance.endWholeRoundEvent += EachEndRoundFunction;

		if(requiredComboThisRound == -1)
			RandomizeCombo ();
		else
			DisplayComboIcon (requiredComboThisRound);
	}

	public override void DeActivate ()
	{
		SkillInstance.eatComboEvent -= EatComboEvent;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= BlockCountComboEventAfterFirstDetect;
		SkillInstance.beforePerformPlayerAttackEvent -= BeforeAttackCheckFunc;
		SkillInstance.endWholeRoundEvent -= EachEndRoundFunction;
		SkillInstance.UnDisplayPlayerFaceHint (_caster, null);

		if(comboIcon != null){
			comboIcon.SetVisibility(false);
		}

		RestoreGameplay.SaveGame(false);
	}
	#endregion
	/// <summary>
	/// Counts one combo per event call regardless of numEaten. After the first detect phase,
	/// counting continues only when onlyCountFirstDetect is off.
	/// </summary>
	void EatComboEvent(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude){
		if(!_duringFirstDetect && onlyCountFirstDetect.isTrue)
			return;
		
		_comboAte++;
	}

	void BlockCountComboEventAfterFirstDetect(){
		_duringFirstDetect = false;
	}

	/// <summary>
	/// On an exact match it shows the face hint, then fires the high-combo outcomes if the bonus is
	/// on and the target lies in the high range, and the normal outcomes otherwise. Any other
	/// count, such as 3 eaten against a target of 4, forces the status to end.
	/// </summary>
	void BeforeAttackCheckFunc(){
		if(_comboAte == requiredComboThisRound){
			SkillInstance.DisplayPlayerFaceHint(_caster , null);

			if(isHighComboBonusOn.isTrue && requiredComboThisRound >= minHighComboRange && requiredComboThisRound <= maxHighComboRange ){
				for(int i=0; i<highComboMetSO.Length; i++){
					if(highComboMetSO[i] != null){
						highComboMetSO[i].Activate(null, _caster, false);
					}
				}
			}else{
				for(int i=0; i<comboMetSO.Length; i++){
					if(comboMetSO[i] != null){
						comboMetSO[i].Activate(null, _caster, false);
					}
				}
			}
		}else{
			forceEndStatus = true;
		}
	}

	/// <summary>
	/// Acts only when the player moved this round; a match rearms counting for the next round and
	/// rerolls the target.
	/// </summary>
	void EachEndRoundFunction(){
		if(Puzzle.protectedData.haveMoved && _comboAte != requiredComboThisRound){
			forceEndStatus = true;
		}else if(Puzzle.protectedData.haveMoved){
			SkillInstance.UnDisplayPlayerFaceHint(_caster, null);
			_duringFirstDetect = true;
			_comboAte = 0;

			// Only the normal outcomes are deactivated here, not the high-combo ones.
			for(int i=0; i<comboMetSO.Length; i++){
				if(comboMetSO[i] != null){
					comboMetSO[i].DeActivate();
				}
			}

			RandomizeCombo ();
		}
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// A leading value precedes ten fields written in the order the load constructor reads
		// them, with booleans stored as 1 or 0.
		saveArray[saveArrayCounter++] = 84 + 27;
		saveArray[saveArrayCounter++] = this._caster.arrayIndex;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
		saveArray[saveArrayCounter++] = this.requiredComboThisRound;
		
		saveArray[saveArrayCounter++] = this.minComboRange;
		saveArray[saveArrayCounter++] = this.maxComboRange;

		saveArray[saveArrayCounter++] = this.minHighComboRange;
		saveArray[saveArrayCounter++] = this.maxHighComboRange;

		saveArray[saveArrayCounter++] = this.onlyCountFirstDetect.isTrue? 1:0;
		saveArray[saveArrayCounter++] = this.isHighComboBonusOn.isTrue? 1:0;
	}
}
