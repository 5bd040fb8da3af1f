
/// <summary>
/// Attribute with no arguments or state, applied as a marker.
/// </summary>
internal class ProtectedAttribute : Attribute
{
    public ProtectedAttribute()
    {
    }
}
