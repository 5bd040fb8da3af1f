/// <summary>
/// When a loading indicator is drawn.
/// </summary>
public enum DrawLoading
{
    /// <summary>
    /// Before is zero, so an unassigned DrawLoading holds Before.
    /// </summary>
    Before = 0,
    After = 1,
    Continuous = 2,
    Manual = 3,
    None = 4,
    AfterLoaded = 5,
    AfterLoading = 6,
    Ajax = 7,
    ClickMore = 8,
    ContinuousLoading = 9,
    Default = 10,
    Disable = 11,
    Dynamic = 12,
    Iframe = 13,
    Inline = 14,
    LazyLoad = 15,
    Load = 16,
    Loading = 17,
    ManualLoad = 18,
    ManualLoading = 19,
    No = 20,
    NoLoading = 21,
    Normal = 22,
    Off = 23,
    Popup = 24,
    Same = 25,
    Scrolling = 26,
    SelfLoading = 27,
    Web = 28,
    /// <summary>
    /// _default (29) and Default (10) are separate values, so comparing one never matches the
    /// other.
    /// </summary>
    _default = 29
}
