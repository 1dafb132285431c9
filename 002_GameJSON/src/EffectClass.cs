/*
 * Computes float rates for skill effects, and each class recomputes its Value on every read from
 * current game state instead of caching it. Most classes count something about the player's
 * monsters, through Labyrinth.LevelPlayerMonster or SkillInstance helpers. They then either index
 * an override table by that count, using the last entry for larger counts, or build a linear rate
 * from a start value plus a per-count step, bounded by a maximum and sometimes a minimum. Several
 * classes keep their numeric settings inside OBDEZA.MFloatParam objects reached through private
 * properties, so constructors write and Value reads through those wrappers. GenericFloatInterface
 * instead hands the whole value to a delegate.
 */
using System.Collections.Generic;
using UnityEngine;

//data classes for the instance classes

public class FloatInterfaceV2 : FloatInterface {
	/// <summary>
	/// Stores the three settings through the wrapper properties below and converts the plain
	/// override table into wrapper objects; a maxValue of 0 means Value applies no cap.
	/// </summary>
	public FloatInterfaceV2(
		float multiplyConst = 0 //multiply the number of whats specified with this
		, float baseValue = 1 //rate adds to it
		, float maxValue = 0//max rate, 0 means no max
		, float[] overrideRate = null) {
		_multiplyConst = multiplyConst;
		_baseValue = baseValue;
		_maxValue = maxValue;
		_overrideRate = ArrayLib.ToMHMFloatParamArray(overrideRate);
	}
	/// <summary>
	/// Backing objects for the private float properties below, which are the only way the class
	/// reads or writes these settings.
	/// </summary>
	OBDEZA.MFloatParam _e_multiplyConst = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_baseValue = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_maxValue = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam[] _overrideRate;
	private float _multiplyConst {
		get { return _e_multiplyConst.Value; }
		set { _e_multiplyConst.Value = value; }
	}
	private float _baseValue {
		get { return _e_baseValue.Value; }
		set { _e_baseValue.Value = value; }
	}
	private float _maxValue {
		get { return _e_maxValue.Value; }
		set { _e_maxValue.Value = value; }
	}

	public override float Value {
		get {
			float rate = _baseValue;
			int count = GetCount();
			// The override table wins whenever it has entries and the count is not negative,
			// ignoring base, step and cap entirely.
			if (_overrideRate.Length > 0 && count > -1) {//override所有计算
				// Counts past the end reuse the last entry, so a table of {1, 1.5, 2} gives 2 for
				// a count of 5.
				if (count >= _overrideRate.Length) {
                    rate = _overrideRate[_overrideRate.Length - 1].Value;
				} else {
                    rate = _overrideRate[count].Value;
				}
            } else {
                // Linear form: base 1, step 0.5 and count 3 give 2.5, which a maxValue of 2 then
                // lowers to 2; a negative count also lands here and lowers the rate when the step
                // is positive.
                rate = _baseValue + count * _multiplyConst;
                if (_maxValue != 0) {
                    rate = Mathf.Min(rate, _maxValue);
                }
            }
			return rate;
		}
	}
	protected override void _Activate() { }
	protected override void _DeActivate() { }
	/// <summary>
	/// Subclasses supply the count that drives Value; here it is 0, so Value yields the first
	/// override entry or the plain base value, and a negative result bypasses the override table.
	/// </summary>
	protected virtual int GetCount() {
		return 0;
	}

	/// <summary>
	/// Uses exact float equality against the last override entry or against _maxValue; with no
	/// override table and maxValue 0, it is true only when Value is exactly 0.
	/// </summary>
	protected override bool IsCurrentValueMax() {
		if (_overrideRate.Length > 0) {
			return Value == _overrideRate[_overrideRate.Length - 1].Value;
		} else {
			return Value == _maxValue;
		}
	}
}

public class GenericFloatInterface : FloatInterface {
	FloatDelegate _del;
	/// <summary>
	/// Value calls the stored delegate on every read, so the result follows whatever state the
	/// delegate reads.
	/// </summary>
	public GenericFloatInterface(FloatDelegate del) {
		_del = del;
	}
	public override float Value {
		get {
			return _del();
		}
	}
}

public class FloatBaseOnNumElement : FloatInterface {
	readonly float _ratePerElement;
	readonly float _maxRate;
	readonly float _startRate;
	readonly float[] _overrideRate;
	readonly GetPlayersObj _getPlayersObj;

	/// <summary>
	/// Linear mode: Value is startRate plus ratePerElement per distinct element, capped at maxRate;
	/// the default maxRate of float.MaxValue leaves it uncapped.
	/// </summary>
	public FloatBaseOnNumElement(float ratePerElement, float maxRate = float.MaxValue, float startRate = 1, 
		GetPlayersObj getPlayersObj = null) {
		_ratePerElement = ratePerElement;
		_maxRate = maxRate;
		_startRate = startRate;
		_getPlayersObj = getPlayersObj;
	}

	/// <summary>
	/// Table mode: Value indexes overrideRate by the element count, and the linear settings stay at
	/// 0, unused while the table is non-null.
	/// </summary>
	public FloatBaseOnNumElement(float[] overrideRate, GetPlayersObj getPlayersObj = null) {
		_overrideRate = overrideRate;
		_getPlayersObj = getPlayersObj;
	}

	public override float Value {
		get {
			int count = 0;
			// Without a player getter, the count comes from SkillInstance; otherwise it is the
			// number of distinct element indices among the given players.
			if (_getPlayersObj == null) {
				count = SkillInstance.GetNumOfPlayerElement();
			} else {
				var players = _getPlayersObj.Value;
				// Each player's element index must be from 0 to 6 or the write below throws;
				// players sharing an element mark the same slot, so elements 2, 2 and 5 give a
				// count of 2.
				bool[] elementUsed = new bool[7];
				for (int i = 0; i < players.Length; i++) {
					elementUsed[players[i].mData.mElement] = true;
				}
				for (int i = 0; i < elementUsed.Length; i++) {
					if (elementUsed[i]) {
						count++;
					}
				}
			}
			if (_overrideRate != null) {
				// Clamps to the last table index; an empty table makes the index -1, which throws.
				if (count >= _overrideRate.Length) {
					count = (_overrideRate.Length - 1);
				}
				return _overrideRate[count];
			} else {
				// With startRate 1, ratePerElement 0.25 and a count of 2 this returns 1.5, unless
				// maxRate is lower.
				return Mathf.Min(_startRate + (count * _ratePerElement), _maxRate);
			}
		}
	}
}


public class FloatBaseOnNotRace : FloatInterface {
	readonly int[] _race;
	readonly float[] _overrideRate;
	public FloatBaseOnNotRace(int[] race, float[] overrideRate) {
		_race = race;
		_overrideRate = overrideRate;
	}
	public override float Value {
		get {
			// Total level monsters minus SkillInstance's count of the given races: 5 monsters with
			// 2 matching give 3, which indexes the table, clamped to its last entry.
			var notRaceCount = Labyrinth.LevelPlayerMonster.Count - SkillInstance.GetNumOfPlayerRace(_race);
			if (notRaceCount >= _overrideRate.Length) {
				notRaceCount = (_overrideRate.Length - 1);
			}
			return _overrideRate[notRaceCount];
		}
	}
}

public class FloatBaseOnRaceCount : FloatInterface {
	OBDEZA.MFloatParam _e_ratePerRace = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_maxRate = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_startRate = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_minRate = new OBDEZA.MFloatParam();
	readonly float[] _overrideRate;
	/// <summary>
	/// Table mode: only overrideRate and minRate are set, and Value returns the table entry without
	/// applying minRate.
	/// </summary>
	public FloatBaseOnRaceCount(float[] overrideRate, float minRate = float.MinValue) {
		_overrideRate = overrideRate;
		_minRate = minRate;
	}
	private float _ratePerRace {
		get { return _e_ratePerRace.Value; }
		set { _e_ratePerRace.Value = value; }
	}
	private float _maxRate {
		get { return _e_maxRate.Value; }
		set { _e_maxRate.Value = value; }
	}
	private float _startRate {
		get { return _e_startRate.Value; }
		set { _e_startRate.Value = value; }
	}
	private float _minRate {
		get { return _e_minRate.Value; }
		set { _e_minRate.Value = value; }
	}
	public FloatBaseOnRaceCount(float ratePerRace, float maxRate = float.MaxValue, float startRate = 1, float minRate = float.MinValue) {
		_ratePerRace = ratePerRace;
		_maxRate = maxRate;
		_startRate = startRate;
		_minRate = minRate;
	}
	public FloatBaseOnRaceCount(float ratePerRace, int race, float maxRate = float.MaxValue, float startRate = 1, float minRate = float.MinValue) {
		_ratePerRace = ratePerRace;
		_maxRate = maxRate;
		_startRate = startRate;
		_minRate = minRate;
	}
	public override float Value {
		get {
			// Collects the race values of the non-null level monsters in a set, so two monsters of
			// one race count once.
			HashSet<int> uniqueRace = new HashSet<int>();
			int count = 0;
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
				if (Labyrinth.LevelPlayerMonster[i] != null) {
					uniqueRace.Add(Labyrinth.LevelPlayerMonster[i].mData.race);
				}
			}
			count = uniqueRace.Count;

			if (_overrideRate != null) {
				int c2 = count;
				// Counts past the table's end reuse its last entry, as in the other table modes.
				if (c2 >= _overrideRate.Length) {
					c2 = (_overrideRate.Length - 1);
				}
				return _overrideRate[c2];
			} else {
				float rate = _startRate;
				// Each distinct race adds ratePerRace to the start rate, so 3 races at 0.1 from 1
				// give 1.3. It is then capped by maxRate and floored by minRate.
				rate += _ratePerRace * count;
				if (rate > _maxRate) {
					rate = _maxRate;
				}
				// The floor is applied after the cap, so when minRate exceeds maxRate the result
				// is minRate.
				rate = Mathf.Max(rate, _minRate);
				return rate;
			}
		}
	}
}

public class FloatBaseOnRace : FloatInterface {
	OBDEZA.MFloatParam _e_ratePerRace = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_maxRate = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_startRate = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_minRate = new OBDEZA.MFloatParam();
	readonly int[] _race;
	readonly float[] _overrideRate;
	/// <summary>
	/// Table mode keyed on SkillInstance.GetNumOfPlayerRace for the given races; minRate is stored,
	/// but the table result is returned without it.
	/// </summary>
	public FloatBaseOnRace(int[] race, float[] overrideRate, float minRate = float.MinValue) {
		_race = race;
		_overrideRate = overrideRate;
		_minRate = minRate;
	}
	private float _ratePerRace {
		get { return _e_ratePerRace.Value; }
		set { _e_ratePerRace.Value = value; }
	}
	private float _maxRate {
		get { return _e_maxRate.Value; }
		set { _e_maxRate.Value = value; }
	}
	private float _startRate {
		get { return _e_startRate.Value; }
		set { _e_startRate.Value = value; }
	}
	private float _minRate {
		get { return _e_minRate.Value; }
		set { _e_minRate.Value = value; }
	}
	public FloatBaseOnRace(float ratePerRace, int[] race, float maxRate = float.MaxValue, float startRate = 1, float minRate = float.MinValue) {
		_ratePerRace = ratePerRace;
		_race = race;
		_maxRate = maxRate;
		_startRate = startRate;
		_minRate = minRate;
	}
	/// <summary>
	/// Single-race form that wraps the race in a one-element array.
	/// </summary>
	public FloatBaseOnRace(float ratePerRace, int race, float maxRate = float.MaxValue, float startRate = 1, float minRate = float.MinValue) {
		_ratePerRace = ratePerRace;
		_race = new int[] { race };
		_maxRate = maxRate;
		_startRate = startRate;
		_minRate = minRate;
	}
	public override float Value {
		get {
			if (_overrideRate != null) {
				// Holds SkillInstance's count of player monsters in the given races; counts past
				// the table's end use the last entry.
				var notRaceCount = SkillInstance.GetNumOfPlayerRace(_race);
				if (notRaceCount >= _overrideRate.Length) {
					notRaceCount = (_overrideRate.Length - 1);
				}
				return _overrideRate[notRaceCount];
			} else {
				float rate = _startRate;
				// Unlike FloatBaseOnRaceCount, this adds a step for every matching monster, not
				// every distinct race: two matches at 0.2 from a start of 1 give 1.4 before the
				// cap and floor.
				for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
					if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race)) {
						rate += _ratePerRace;
					}
				}
				if (rate > _maxRate) {
					rate = _maxRate;
				}
				rate = Mathf.Max(rate, _minRate);
				return rate;
			}
		}
	}
}
