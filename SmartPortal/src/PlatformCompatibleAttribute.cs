using System;

/// <summary>
/// Names the kind of platform a page class is made for, e.g. [PlatformCompatible(PlatformType.Application)].
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class PlatformCompatibleAttribute : Attribute
{
    public PlatformType PlatformType { get; }

    public PlatformCompatibleAttribute(PlatformType PlatformType)
    {
        this.PlatformType = PlatformType;
    }
}
