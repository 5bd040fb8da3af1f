/// <summary>
/// When a loading indicator is drawn.
/// </summary>
public enum DrawLoading
{
    Before = 0,
    After = 1,
    Continuous = 2,
    Manual = 3,
    None = 4
}
