/// <summary>
/// Callback signatures returning a float, taking either nothing or one float.
/// </summary>
public delegate float FloatDelegate();
public delegate float FloatDelegateFloat(float a);
