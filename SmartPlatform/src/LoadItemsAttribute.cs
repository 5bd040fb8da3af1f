using System;

/// <summary>
/// Names the type of the items a data class loads, e.g. [LoadItems(typeof(UserRole))].
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class LoadItemsAttribute : Attribute
{
    public Type ItemType { get; }

    public LoadItemsAttribute(Type ItemType)
    {
        this.ItemType = ItemType;
    }
}
