using System;

/// <summary>
/// The label a field shows under in the debug and editor panels (instead of its name).
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class MyLabelAttribute : Attribute
{
	public readonly string label;

	public MyLabelAttribute(string label)
	{
		this.label = label;
	}
}
