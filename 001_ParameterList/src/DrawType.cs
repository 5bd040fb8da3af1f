/// <summary>
/// Output format to render; None is last, not zero.
/// </summary>
public enum DrawType
{
    Web = 0,
    Form = 1,
    Page = 2,
    Report = 3,
    Json = 4,
    List = 5,
    Skeleton = 6,
    None = 7
}
