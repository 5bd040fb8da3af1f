namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Switch mode of strings maming.
    /// </summary>
    public enum HashingType : int
    {
        /// <summary>
        /// Explicit values 0 to 3 keep stored settings stable.
        /// </summary>
        DEC = 0,
        AES = 1,
        SHA = 2,
        MD5 = 3
    }
}
