/// <summary>
/// A fixed int for skills that take an IntInterface.
/// </summary>
public class IntConst : IntInterface
{
	readonly int _value;

	public IntConst(int value)
	{
		_value = value;
	}

	public override int Value
	{
		get { return _value; }
	}
}
