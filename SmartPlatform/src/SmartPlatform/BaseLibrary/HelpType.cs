namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// None is 0; the others name where help content comes from.
    /// </summary>
    public enum HelpType
    {
        None = 0,

        /// <summary>
        /// کد دیتابیس راهنما
        /// </summary>
        Database = 1,

        /// <summary>
        /// کد فایل راهنما
        /// </summary>
        File = 2,

        /// <summary>
        /// مسیر لینک راهنما
        /// </summary>
        Url = 3,
        NoHelp = 4,
        Summary = 5,
        Text = 6
    }
}
