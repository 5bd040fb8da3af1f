namespace SmartFramework.Engine.FuncHelps
{
    /// <summary>
    /// Platform is 0, so an unset field of this type reads as Platform.
    /// </summary>
    public enum SqlSource
    {
        Platform = 0,
        Application = 1,
        Program = 2
    }
}
