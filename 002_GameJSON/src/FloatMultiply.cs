/*
 * Combines child float sources by multiplication. Activating or deactivating it does the same to
 * every child in order, and Value is the product of the children's values, starting from 1.
 */
using UnityEngine;


public class FloatMultiply : FloatInterface {
	FloatInterface[] _floatInterfaceArray;
	public FloatMultiply(FloatInterface[] floatInterfaceArray) {
		_floatInterfaceArray = floatInterfaceArray;
	}
    protected override void _Activate()
    {
        foreach(FloatInterface floatInterface in _floatInterfaceArray)
        {
            floatInterface.Activate();
        }
    }

	protected override void _DeActivate()
    {
		foreach(FloatInterface floatInterface in _floatInterfaceArray)
        {
            floatInterface.DeActivate();
        }
    }

	public override float Value
    {
        get
        {
			// An empty array gives 1; children returning 1.5 and 2 give 3.
			float result = 1f;
			foreach(FloatInterface floatInterface in _floatInterfaceArray)
			{
				result *= floatInterface.Value;
			}
			return result;
        }
    }
}
