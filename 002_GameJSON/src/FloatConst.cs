/// <summary>A FloatInterface whose value is a fixed number.</summary>
public class FloatConst : FloatInterface
{
	private readonly float _value;

	public FloatConst(float value)
	{
		_value = value;
	}

	public override float Value
	{
		get { return _value; }
	}
}
