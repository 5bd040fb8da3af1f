#pragma warning disable
/// <summary>
/// نوع انتخاب زبان
/// </summary>
public enum LanguageChoise
{
    /// <summary>
    /// All is 0, so an unset choice means every language.
    /// </summary>
    All,
    Active,
    DisActive
}
