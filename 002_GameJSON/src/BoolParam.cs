using System;
using System.Collections.Generic;

public class Bool1
{
    public bool x;
    public Bool1(bool x) { this.x = x; }
    public Bool1() { }
}

/// <summary>
/// Boolean that flips from its initial value while any key holds it; returns to the initial value
/// when all keys are released.
/// </summary>
public class ManagedBool
{
    private List<object> _keys = new List<object>(5);
    // initial value
    private readonly bool _oriValue;
    
    public ManagedBool(bool oriValue)
    {
        _oriValue = oriValue;
    }
    
    public bool isTrue
    {
        get { return _keys.Count == 0 ? _oriValue : !_oriValue; }
    }
    public bool isFalse
    {
        get { return !(_keys.Count == 0 ? _oriValue : !_oriValue); }
    }

    /// <summary>
    /// Returns true only if the key set changed; repeated calls with the same key have no further
    /// effect.
    /// </summary>
    public bool SetTrue(object key)
    {
        if (_oriValue)
        {
            if (_keys.Contains(key))
            {
                _keys.Remove(key);
                return true;
            }
            return false;
        }
        if (!_keys.Contains(key))
        {
            _keys.Add(key);
            return true;
        }
        return false;
    }

    public bool SetFalse(object key)
    {
        if (_oriValue)
        {
            if (!_keys.Contains(key))
            {
                _keys.Add(key);
                return true;
            }
            return false;
        }
        else
        {
            if (_keys.Contains(key))
            {
                _keys.Remove(key);
                return true;
            }
            return false;
        }
    }

    public void Reset()
    {
        _keys.Clear();
    }
}
