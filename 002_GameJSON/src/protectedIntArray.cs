using System;
using System.Collections.Generic;

/// <summary>
/// A growable int array kept for anti-tamper counters (e.g. the enemies index record); the
/// constructor's number is the starting length, every slot 0.
/// </summary>
public class protectedIntArray {
	private int[] _values;

	public protectedIntArray(int length) {
		_values = new int[length];
	}
}
