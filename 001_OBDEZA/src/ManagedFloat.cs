/*
 * Combines a base float with keyed modifiers: additive, multiplicative, and absolute overrides
 * with priorities. Each change recomputes and caches the result, so reading Value does no
 * arithmetic. Any absolute entry overrides all arithmetic modifiers. Remove clears every kind of
 * entry for a key, and ReInit clears all of them and sets a new base.
 */
using System.Collections.Generic;


public class ManagedFloat {
	private bool _isAddThenMul;
    private OBDEZA.MFloatParam _oriValue = new OBDEZA.MFloatParam(0f);
    private OBDEZA.MFloatParam _currentValue = new OBDEZA.MFloatParam(0f);

    private List<object> _addValKeys;
	private List<float> _addVals;
	private List<object> _mulValKeys;
	private List<float> _mulVals;
	private List<object> _absValKeys;
	private List<float> _absVals;
	private List<int> _absPriority;


	/// <summary>
	/// 預設乘法後加法，isAddThenMul 為 true 時加法後乘法。
	/// 加法後乘法 : (origival + add[0] + add[1] + add[2] + ...) * mul[0] * mul[1] * mul[2] * ...
	/// </summary>
	/// <param name="isAddThenMul">If set to <c>true</c> is add then mul.</param>
    public ManagedFloat(float oriValue = 0, bool isAddThenMul = false) {
		_isAddThenMul = isAddThenMul;
		_oriValue.Value = oriValue;
        _currentValue.Value = oriValue;
        _addValKeys = new List<object>();
        _addVals = new List<float>();
        _mulValKeys = new List<object>();
        _mulVals = new List<float>();
        _absValKeys = new List<object>();
        _absVals = new List<float>();
        _absPriority = new List<int>();
	}

	public void ReInit (float oriValue) {
        _oriValue.Value = oriValue;
        _currentValue.Value = oriValue;
        _addValKeys.Clear();
        _addVals.Clear();
        _mulValKeys.Clear();
        _mulVals.Clear();
        _absValKeys.Clear();
        _absVals.Clear();
        _absPriority.Clear();
    }

	public float Value {
		get {
			return _currentValue.Value;
		}
	}

	/// <summary>
	/// Keys are matched by reference here, while Remove uses IndexOf, which calls Equals. The same
	/// key with a different priority adds a separate entry, so one key can hold several absolute
	/// values.
	/// </summary>
	public void SetAbs (float val, int priority, object key) {
		for (int n=0; n<_absValKeys.Count; n++) {
			if (_absValKeys[n] == key && _absPriority[n] == priority) {
				_absVals[n] = val;
				CalculateVal();
				return;
			} 
		}
		_absValKeys.Add (key);
		_absPriority.Add (priority);
		_absVals.Add (val);
		CalculateVal();
	}

	public void Multiply (float multiplier, object key) {
		int index = _mulValKeys.IndexOf (key);
		if (index != -1) {
			// Repeated calls with the same key compound: multiplying by 2 and then by 3 stores 6.
			// Add likewise sums under one key.
			_mulVals [index] *= multiplier;
		} else {
			_mulValKeys.Add (key);
			_mulVals.Add (multiplier);
		}
		CalculateVal ();
	}

	public void Add (float addVal, object key) {
		int index = _addValKeys.IndexOf (key);
		if (index != -1) {
			_addVals [index] += addVal;
		} else {
			_addValKeys.Add (key);
			_addVals.Add (addVal);
		}
		CalculateVal ();
	}

	public void Remove (object key) {
		int index = _addValKeys.IndexOf (key);
		bool removeHappened = false;
		if (index != -1) {
			_addValKeys.RemoveAt (index);
			_addVals.RemoveAt (index);
			removeHappened = true;
		}
		index = _mulValKeys.IndexOf (key);
		if (index != -1) {
			_mulValKeys.RemoveAt (index);
			_mulVals.RemoveAt (index);
			removeHappened = true;
		}
		index = _absValKeys.IndexOf (key);
		// One key can own several absolute entries, so removal repeats until none remain.
		while (index != -1) {
			_absValKeys.RemoveAt (index);
			_absVals.RemoveAt (index);
			_absPriority.RemoveAt (index);
			index = _absValKeys.IndexOf (key);
			removeHappened = true;
		}
		// An unknown key changes nothing and triggers no recalculation.
		if (removeHappened) {
			CalculateVal();
		}
	}

	private void CalculateVal () {
		if (_absValKeys.Count > 0) {
			int index = 0;
			// The strict > lets the earliest of equal priorities win; priorities [1,3,3] pick
			// index 1.
			int highestPriority = _absPriority [0];
			for (int n=1; n<_absValKeys.Count; n++) {
				if (_absPriority[n] > highestPriority) {
					index = n;
					highestPriority = _absPriority[n];
				}
			}
			_currentValue.Value = _absVals [index];
			return;
		}

		// Example: a base of 10 with add 5 and mul 2 gives 30 when adding first and 25 in the
		// default order.
		float calVal = _oriValue.Value;
		if (_isAddThenMul) {
			for (int n=0; n<_addVals.Count; n++) {
				calVal += _addVals [n];
			}
			for (int n=0; n<_mulVals.Count; n++) {
				calVal *= _mulVals [n];
			}
		} else {
			for (int n=0; n<_mulVals.Count; n++) {
				calVal *= _mulVals [n];
			}
			for (int n=0; n<_addVals.Count; n++) {
				calVal += _addVals [n];
			}
		}
		_currentValue.Value = calVal;
	}
	/// <summary>
	/// Computes the same arithmetic as CalculateVal but ignores absolute overrides, and it
	/// recomputes on each call instead of caching.
	/// </summary>
	public float GetIgnoringAbsValKeyValue () {
		float val = _oriValue.Value;
		if (_isAddThenMul) {
			for (int n=0; n<_addVals.Count; n++) {
				val += _addVals [n];
			}
			for (int n=0; n<_mulVals.Count; n++) {
				val *= _mulVals [n];
			}
		} else {
			for (int n=0; n<_mulVals.Count; n++) {
				val *= _mulVals [n];
			}
			for (int n=0; n<_addVals.Count; n++) {
				val += _addVals [n];
			}
		}
		return val;
    }
}
