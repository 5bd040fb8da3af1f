/// <summary>
/// Two values, Cell and Row, numbered zero and one.
/// </summary>
public enum SkeletonType
{
    Cell = 0,
    Row = 1
}
