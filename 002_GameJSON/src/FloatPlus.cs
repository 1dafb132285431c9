/*
 * Combines child float sources by addition. Activating or deactivating it passes on to every child
 * in order, and Value adds each child's value to a starting value of 1.
 */
using UnityEngine;


public class FloatPlus : FloatInterface {
	FloatInterface[] _floatInterfaceArray;
	public FloatPlus(FloatInterface[] floatInterfaceArray) {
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
			// The sum starts at 1, not 0: children returning 0.2 and 0.5 give 1.7, and an empty
			// array gives 1.
			float result = 1f;
			foreach(FloatInterface floatInterface in _floatInterfaceArray)
			{
				result += floatInterface.Value;
			}
			return result;
        }
    }
}
