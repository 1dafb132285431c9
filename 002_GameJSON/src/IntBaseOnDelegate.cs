using System;

/// <summary>
/// An int read from a function each time (e.g. another skill's counter).
/// </summary>
public class IntBaseOnDelegate : IntInterface
{
	readonly Func<int> _getter;

	public IntBaseOnDelegate(Func<int> getter)
	{
		_getter = getter;
	}

	public override int Value
	{
		get { return _getter != null ? _getter() : 0; }
	}
}
