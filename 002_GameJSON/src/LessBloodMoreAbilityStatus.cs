/*
 * Scales player monsters' attack power, or their recovery multiplier, by a factor that grows as
 * the player's HP falls. A constructor flag picks the mode: attack mode hooks the player-attack
 * event, while recovery mode hooks finger-up to apply the boost and end-of-round to undo it. The
 * factor starts near the minimum at full HP and rises toward the maximum as HP nears zero, shaped
 * by the curve power, and only monsters passing the element filter are affected. Save and the
 * save-array constructor share one flat int layout.
 */
using UnityEngine;

public class LessBloodMoreAbilityStatus : PlayerStatus
{
	readonly bool _isIncreaseRecover;

	OBDEZA.MFloatParam _e_minIncreasePercent = new OBDEZA.MFloatParam();
	float _minIncreasePercent{
		get{
			return this._e_minIncreasePercent.Value;}
		set{
			this._e_minIncreasePercent.Value = value;
		}
	}
	OBDEZA.MFloatParam _e_maxIncreasePercent = new OBDEZA.MFloatParam();
	float _maxIncreasePercent{
		get{
			return this._e_maxIncreasePercent.Value;}
		set{
			this._e_maxIncreasePercent.Value = value;
		}
	}
	OBDEZA.MFloatParam _e_curvePowerIndex = new OBDEZA.MFloatParam();
	float _curvePowerIndex{
		get{
			return this._e_curvePowerIndex.Value;}
		set{
			this._e_curvePowerIndex.Value = value;
		}
	}
	/// <summary>
	/// Holds the factor last computed; recovery mode divides by it at round end to undo the boost
	/// it applied.
	/// </summary>
	OBDEZA.MFloatParam _e_actualIncreasePercent = new OBDEZA.MFloatParam();
	float _actualIncreasePercent{
		get{
			return this._e_actualIncreasePercent.Value;}
		set{
			this._e_actualIncreasePercent.Value = value;
		}
	}
	OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
	int _element{
		get{
			return this._e_element.Value;}
		set{
			this._e_element.Value = value;
		}
	}
	/// <summary>
	/// _isIncreasedRecover marks a recovery boost still to be undone; _fingerUpEvent sends
	/// PerformPlayerAttackFunc down its recovery branch.
	/// </summary>
	bool _isIncreasedRecover;
	bool _fingerUpEvent;

	IconIndex _iconIndex;

	public LessBloodMoreAbilityStatus(PlayerMonsterInstance playerMonsterInstance, float minIncreasePercent,
		float maxIncreasePercent, float curvePowerIndex, int numOfTurn, int id, int element, int[] grouping,
		bool isIncreaseRecover, IconIndex iconIndex){
		_playerMonsterInstance = playerMonsterInstance;
		this.turnLeft = numOfTurn;
		this.id = id;
		this._minIncreasePercent = minIncreasePercent;
		this._maxIncreasePercent = maxIncreasePercent;
		this._curvePowerIndex = curvePowerIndex;
		this._element = element;
		this.grouping = grouping;
		this._isIncreaseRecover = isIncreaseRecover;
		this._iconIndex = iconIndex;
	}

	public LessBloodMoreAbilityStatus(int[] saveArray, ref int saveArrayCounter){
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
		this._element = saveArray[saveArrayCounter++];
		// Restored through MxByte4.IntToFloat, mirroring FloatToInt in Save.
		this._actualIncreasePercent = OBDEZA.MxByte4.IntToFloat(saveArray[saveArrayCounter++]);
		int count = saveArray[saveArrayCounter++];
		this.grouping = new int[count];
		for (int i = 0; i < this.grouping.Length; ++i)
		{
			this.grouping[i] = saveArray[saveArrayCounter++];
		}
		this._isIncreaseRecover = saveArray[saveArrayCounter++] == 1;
		this._iconIndex = (IconIndex)saveArray[saveArrayCounter++];
		this._minIncreasePercent = saveArray[saveArrayCounter++] / 1000f;
		this._maxIncreasePercent = saveArray[saveArrayCounter++] / 1000f;
		this._curvePowerIndex = OBDEZA.MxByte4.IntToFloat(saveArray[saveArrayCounter++]);
	}

	public override void Activate()
	{
		// The icon is left unchanged when the index is None.
		if(_iconIndex != IconIndex.None)
		{
			this.iconIndex = _iconIndex;
		}
		if(this._isIncreaseRecover)
		{
			SkillInstance.fingerUpEvent += FingerUpFunc;
			SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		}else
		{
			SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		}
	}

	public override void DeActivate()
	{
		// All handlers are removed whichever mode subscribed, since removing a handler that was
		// never added does nothing for C# events; the closing EndWholeRoundFunc call undoes any
		// recovery boost still in place.
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;

		SkillInstance.fingerUpEvent -= FingerUpFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		this.EndWholeRoundFunc();
	}

	void FingerUpFunc(){
		_fingerUpEvent = true;
		PerformPlayerAttackFunc();
		_fingerUpEvent = false;
	}

	void PerformPlayerAttackFunc(){
		var maxMinGap = _maxIncreasePercent - _minIncreasePercent;
		// 1 because we want from 1.
		_actualIncreasePercent = maxMinGap*Mathf.Pow((PlayerData.mMaxHP - PlayerData.mCurrentHP + 1f)/PlayerData.mMaxHP, this._curvePowerIndex) + _minIncreasePercent;
		bool performedDigital = false;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i) {
			// An element of zero or below includes every monster; otherwise only monsters for
			// which IsElement is true.
			if (this._element <= 0 || Labyrinth.LevelPlayerMonster [i].mData.IsElement (this._element)) {
				
				if (_fingerUpEvent) {
					// Recovery is scaled only by factors above 1, and the flag tells
					// EndWholeRoundFunc there is a boost to divide out.
					if(this._actualIncreasePercent > 1){
						Labyrinth.LevelPlayerMonster [i].mData.mRecoverMultiplier *= this._actualIncreasePercent;
						_isIncreasedRecover = true;
					}
				} else {
					// Only monsters whose aim power is above 0.1 are scaled; if any was,
					// delayPlayerAttack is set after the loop.
					if (Labyrinth.LevelPlayerMonster [i].mData.mAimPower > 0.1f) {
						Labyrinth.LevelPlayerMonster [i].mData.mAimPower = Labyrinth.LevelPlayerMonster [i].mData.mAimPower * _actualIncreasePercent;
						Labyrinth.LevelPlayerMonster [i].JumpDigital();
						performedDigital = true;
					}
				}
			}
		}

		if (performedDigital) {
			Labyrinth.delayPlayerAttack = true;
		}
	}

	void EndWholeRoundFunc(){
		if (_isIncreasedRecover) {
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i) {
				if (this._element <= 0 || Labyrinth.LevelPlayerMonster [i].mData.IsElement (this._element)) {
					// Uses the same factor and element filter as the multiply, then resets the
					// factor to 1.
					Labyrinth.LevelPlayerMonster [i].mData.mRecoverMultiplier /= this._actualIncreasePercent;
				}
			}
			_isIncreasedRecover = false;
			_actualIncreasePercent = 1;
		}
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		// The first value is not read back by the save-array constructor; the rest follow its read
		// order.
		saveArray[saveArrayCounter++] = 94;
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
		saveArray[saveArrayCounter++] = this._element;
		saveArray[saveArrayCounter++] = OBDEZA.MxByte4.FloatToInt(this._actualIncreasePercent);
		saveArray[saveArrayCounter++] = this.grouping.Length;
		for (int i = 0; i < this.grouping.Length; ++i) {
			saveArray [saveArrayCounter++] = this.grouping[i];
		}

		saveArray[saveArrayCounter++] = this._isIncreaseRecover?1:0;
		saveArray[saveArrayCounter++] = (int)this._iconIndex;
		// Min and max saved as int thousandths; _curvePowerIndex goes last, exactly.
		saveArray[saveArrayCounter++] = (int)(this._minIncreasePercent * 1000);
		// The int cast truncates, so 1.2345 is saved as 1234 and loaded as 1.234.
		saveArray[saveArrayCounter++] = (int)(this._maxIncreasePercent * 1000);
		saveArray[saveArrayCounter++] = OBDEZA.MxByte4.FloatToInt(this._curvePowerIndex);
	}
}
