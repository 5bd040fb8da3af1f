/// <summary>
/// Page layout variants.
/// </summary>
public enum PageType
{
    None = 0,
    FullPage = 1, // سر تا پای صفحه
    Page = 2, // هدر و متن
    Frame = 3, // نوار کناری و متن
    Section = 4, // هدر و متن
    Text = 5,
    Alert = 6,
    AspPage = 7,
    Error = 8,
    FramePage = 9,
    HtmlPage = 10,
    Main = 11,
    TextPage = 12,
    UltraPage = 13,
    JsonPage = 14,
    Input = 15,
    Search = 16,
    Master = 17,
    Information = 18
    // در جای فعلی - بدون هدر
}
