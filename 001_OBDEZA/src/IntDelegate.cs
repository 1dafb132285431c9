/*
 * Callback signatures: one returning an int, one testing a Transform and returning a bool.
 */
using UnityEngine;

public delegate int IntDelegate();
public delegate bool IntDelegateT(Transform t);
