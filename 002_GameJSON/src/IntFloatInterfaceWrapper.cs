/// <summary>
/// Hands a float source to skills that take an IntInterface: the value is the float truncated to
/// an int; the float source is activated and deactivated with it.
/// </summary>
public class IntFloatInterfaceWrapper : IntInterface
{
	readonly FloatInterface _floatInterface;

	public IntFloatInterfaceWrapper(FloatInterface floatInterface)
	{
		_floatInterface = floatInterface;
	}

	protected override void _Activate()
	{
		if (_floatInterface != null) _floatInterface.Activate();
	}

	protected override void _DeActivate()
	{
		if (_floatInterface != null) _floatInterface.DeActivate();
	}

	public override int Value
	{
		get { return _floatInterface != null ? (int)_floatInterface.Value : 0; }
	}
}
