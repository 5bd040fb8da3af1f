using System;

/// <summary>
/// Names a data class, e.g. [ClassProperty(Name = "UserRole")].
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class ClassPropertyAttribute : Attribute
{
    public string Name { get; set; } = "";
}
