using UnityEngine;

/// <summary>
/// Unity layers the gameplay code puts objects on, looked up by name.
/// </summary>
public static class Layer
{
	public static readonly int TechFakeShape1 = LayerMask.NameToLayer("TechFakeShape1");
}
