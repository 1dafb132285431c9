/*
 * Computes a float from an original value plus keyed modifiers: additions, multipliers, and
 * absolute overrides with a priority. Every change recalculates the cached result at once, so
 * Value is a plain read. When any override exists, the one with the highest priority wins
 * outright. Otherwise the original is multiplied by every multiplier and then gets every addition,
 * or the reverse when isAddThenMul is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

public class ManagedFloat
{
	/// <summary>
	/// Sets the order used in CalculateVal: with original 10, an addition of 5 and a multiplier of
	/// 2, the result is 25 by default and 30 when this is true.
	/// </summary>
	bool _isAddThenMul;
	List<object> _addValKeys;
	List<float>  _addVals;
	List<object> _mulValKeys;
	List<float>  _mulVals;
    List<object> _absValKeys;
    List<float>  _absVals;
    List<int>    _absPriority;

	private MFloatParam _oriValue = new MFloatParam(0);
	private MFloatParam _currentValue = new MFloatParam(0);

	public ManagedFloat(float oriValue = 0f, bool isAddThenMul = false)
	{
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

	/// <summary>
	/// Drops every modifier and resets both the original and the current value.
	/// </summary>
	public void ReInit(float oriValue)
	{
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

    public float Value
    {
        get { return _currentValue.Value; }
    }

    public void SetAbs(float val, int priority, object key)
    {
        for (int i = 0; i < _absValKeys.Count; ++i)
        {
            // Matches by reference equality and priority together, so the same key at another
            // priority adds a second entry.
            if (_absValKeys[i] == key && _absPriority[i] == priority)
            {
                _absVals[i] = val;
                CalculateVal();
                return;
            }
        }
        _absValKeys.Add(key);
        _absPriority.Add(priority);
        _absVals.Add(val);
        CalculateVal();
    }

	public void Multiply(float multiplier, object key)
	{
		int index = _mulValKeys.IndexOf(key);
		if (index != -1){
			// A repeated key compounds: multiplying by 2 and then by 3 under one key stores 6.
			_mulVals[index] *= multiplier;
		}
		else{
			_mulValKeys.Add(key);
			_mulVals.Add(multiplier);
		}
        CalculateVal();
	}

	public void Add(float addVal, object key)
	{
		int index = _addValKeys.IndexOf(key);
		if (index != -1){
			// A repeated key sums into its existing entry, so each key appears only once in the
			// add list.
			_addVals[index] += addVal;
		}
		else{
			_addValKeys.Add(key);
			_addVals.Add(addVal);
		}
        CalculateVal();
	}

	public void Remove(object key)
	{
		int index = _addValKeys.IndexOf(key);
		bool isChange = false;
		if (index != -1){
			_addValKeys.RemoveAt(index);
			_addVals.RemoveAt(index);
			isChange = true;
		}

		index = _mulValKeys.IndexOf(key);
		if (index != -1){
			_mulValKeys.RemoveAt(index);
			_mulVals.RemoveAt(index);
			isChange = true;
		}

        // Loops because SetAbs can store one key at several priorities, and all of them are
        // removed.
        index = _absValKeys.IndexOf(key);
        while (index != -1)
        {
            _absValKeys.RemoveAt(index);
            _absVals.RemoveAt(index);
            _absPriority.RemoveAt(index);
            index = _absValKeys.IndexOf(key);
            isChange = true;
        }

		// Recalculates only when something was removed; an unknown key changes nothing.
		if (isChange){
			CalculateVal();
		}
	}

	private void CalculateVal()
	{
        if (_absValKeys.Count > 0)
        {
            int index = 0;
            int priority = _absPriority[0];
            for (int i = 1; i < _absValKeys.Count; ++i)
            {
                // Strictly greater, so among equal priorities the earliest stored entry wins.
                if (_absPriority[i] > priority)
                {
                    index = i;
                    priority = _absPriority[i];
                }
            }
            _currentValue.Value = _absVals[index];
        }
        else
        {
            float value = _oriValue.Value;
            if (_isAddThenMul)
            {
                for (int i = 0; i < _addVals.Count; ++i)
                {
                    value += _addVals[i];
                }
                for (int i = 0; i < _mulVals.Count; ++i)
                {
                    value *= _mulVals[i];
                }
            }
            else
            {
                for (int i = 0; i < _mulVals.Count; ++i)
                {
                    value *= _mulVals[i];
                }
                for (int i = 0; i < _addVals.Count; ++i)
                {
                    value += _addVals[i];
                }
            }
            _currentValue.Value = value;
        }
	}
}
