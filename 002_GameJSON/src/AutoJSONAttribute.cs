using System;

/// <summary>
/// Marks a skill outcome class whose settings are written to and read from JSON field by field
/// (public and private instance fields, by name) rather than by hand-written code.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class AutoJSONAttribute : Attribute
{
}
