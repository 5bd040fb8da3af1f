namespace SmartFramework.Engine.SmartPlatform
{
    /// <summary>
    /// Equal is 0 here as in SyncStatus. The two enums are separate types, so casting between them
    /// maps by number.
    /// </summary>
    public enum SyncType
    {
        Equal = 0,
        Lack = 1,
        Addition = 2,
        Change = 3,
        Order = 4,
        Error = 5,
        /// <summary>
        /// Nothing to bring in line: the name that PlatformVerificaion reads for Equal.
        /// </summary>
        None = Equal,
    }
}
