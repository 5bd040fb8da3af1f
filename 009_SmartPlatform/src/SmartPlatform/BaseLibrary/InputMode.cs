namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Values start at 1, so 0 matches no member.
    /// </summary>
    public enum InputMode
    {
        None = 1,

        Editable = 2,

        Changeable = 3
    }
}
