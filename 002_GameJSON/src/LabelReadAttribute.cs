using System;

/// <summary>
/// Marks a field the debug and editor panels show read-only (with its MyLabel label).
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class LabelReadAttribute : Attribute
{
}
