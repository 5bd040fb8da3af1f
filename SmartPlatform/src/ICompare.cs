#pragma warning disable
/// <summary>
/// Helps avoid unnecessary boxing of value type when comparing
/// </summary>
public interface ICompare<T>
{
    /// <summary>
    /// Takes T directly, so value types are compared without boxing, and returns AdvCompare rather
    /// than bool.
    /// </summary>
    AdvCompare Equals(T Other);
}
