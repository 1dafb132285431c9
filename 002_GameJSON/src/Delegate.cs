/// <summary>
/// Shared void-returning delegate signatures for callbacks, named after their parameter types. The
/// ref variants let a handler write a bool, float, int or array back to the code that invoked it,
/// so that code can read the changed value once the call returns.
/// </summary>
public delegate void VoidDelegate();

public delegate void VoidDelegateBool(bool a);

public delegate void VoidDelegateF(float a);

public delegate void VoidDelegateFF(float a, float b);

public delegate void VoidDelegateFloatRefBool(float a, ref bool b);

public delegate void VoidDelegateIntInt(int a, int b);

public delegate void VoidDelegateIntIntRefbool(int a, int b, ref bool c);

public delegate void VoidDelegateIntIntV3(int a, int b, UnityEngine.Vector3 c);

public delegate void VoidDelegateObj(object obj);

public delegate void VoidDelegateRefBool(ref bool b);

public delegate void VoidDelegateRefFloat(ref float a);

public delegate void VoidDelegateRefFloatBool(ref float a, bool b);

public delegate void VoidDelegateRefInt(ref int a);

/// <summary>
/// Because the array is passed by ref, a handler can replace the whole array, not just its
/// elements.
/// </summary>
public delegate void VoidDelegateRefIntArrayInt(ref int[] a, int b);

public delegate void VoidDelegateT(UnityEngine.Transform t);
