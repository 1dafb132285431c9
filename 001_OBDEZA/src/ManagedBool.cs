/*
 * Tracks a boolean that flips away from its original value while any key holds it flipped. Asking
 * for the non-original value stores the key, and asking for the original value removes it. SetTrue
 * and SetFalse return whether the key set changed. Example: starting false, SetTrue(a) and
 * SetTrue(b) make it true, and it stays true after SetFalse(a) until SetFalse(b).
 */
using System.Collections.Generic;

public class ManagedBool {
	private readonly bool _oriValue;
	private List<object> _keys = new List<object> (5);

	public ManagedBool (bool oriValue) {
		_oriValue = oriValue;
	}

	public bool isTrue {
		get {
			return _keys.Count == 0 ? _oriValue : !_oriValue;
		}
	}

	public bool isFalse {
		get {
			return !(_keys.Count == 0 ? _oriValue : !_oriValue);
		}
	}

	public bool SetTrue (object key) {
		if (_oriValue) {
			if (_keys.Contains (key)) {
				_keys.Remove (key);
				return true;
			} else {
				return false;
			}
		} else {
			if (!_keys.Contains (key)) {
				_keys.Add (key);
				return true;
			} else {
				return false;
			}
		}
	}

	public bool SetFalse (object key) {
		if (_oriValue) {
			if (!_keys.Contains (key)) {
				_keys.Add (key);
				return true;
			} else {
				return false;
			}
		} else {
			if (_keys.Contains (key)) {
				_keys.Remove (key);
				return true;
			} else {
				return false;
			}
		}
	}

	public void Reset () {
		_keys.Clear ();
	}
}
