/*
 * Shared callback signatures: most return nothing and two return bool; ref parameters let a
 * handler change the caller's value or flag in place.
 */
using UnityEngine;

public delegate void VoidDelegate();
public delegate void VoidDelegateBool (bool a);
public delegate void VoidDelegateIntInt (int a, int b);


public delegate void VoidDelegateInt (int a);
public delegate void VoidDelegateTInt(Transform t,int i);

public delegate void VoidDelegateFF(float a,float b);
public delegate void VoidDelegateF(float a);
public delegate void VoidDelegateT (Transform t);

/// <summary>
/// The handler can rewrite the caller's float directly through the ref.
/// </summary>
public delegate void VoidDelegateRefFloat(ref float a);
/// <summary>
/// The handler can set the caller's bool c, which the caller reads after the call.
/// </summary>
public delegate void VoidDelegateIntIntRefbool(int a,int b,ref bool c);
public delegate void VoidDelegateIntIntV3(int a,int b,Vector3 c);
/// <summary>
/// Passed by ref, so a handler can replace the whole array, not just its elements.
/// </summary>
public delegate void VoidDelegateRefIntArrayInt(ref int[] a, int b);
public delegate void VoidDelegateRefBool(ref bool b);
public delegate void VoidDelegateFloatRefBool(float a, ref bool b);
public delegate void VoidDelegateV2RefBool(Vector2 a, ref bool b);
public delegate void VoidDelegateV3RefBool(Vector3 a, ref bool b);
public delegate void VoidDelegateObj(object obj);
public delegate void VoidDelegateRefFloatBool(ref float a,bool b);
public delegate void VoidDelegateRefInt(ref int a);
public delegate void VoidDelegateV2(Vector2 fingerPos);
public delegate bool BoolDelegate();
public delegate bool BoolDelegateT(Transform t);

/// <summary>
/// saveCounter is passed by ref, so any change the handler makes is visible to the caller.
/// </summary>
public delegate void SaveDelegate(int[] saveArray, ref int saveCounter);
