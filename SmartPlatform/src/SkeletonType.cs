/// <summary>
/// Represents a skeleton type.
/// </summary>
public enum SkeletonType
{
    /// <summary>
    /// Cell is the first member, so a default SkeletonType value is Cell.
    /// </summary>
    Cell,
    Row
}
