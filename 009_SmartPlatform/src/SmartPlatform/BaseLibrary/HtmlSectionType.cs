namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Section is 0 and the default variant.
    /// </summary>
    public enum HtmlSectionType
    {
        Section,

        NoTag,

        NoContainer,

        Condition,

        Dataset
    }
}
