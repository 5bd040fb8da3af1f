/// <summary>
/// Tag written for an element; the lower-case names are the tag names.
/// </summary>
public enum HtmlTagType
{
    div,
    append,
    design,
    group,
    skn
}
