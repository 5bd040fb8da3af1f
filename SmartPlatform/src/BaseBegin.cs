/*
 * Describes how a page begins for one language: its code, its title, description, keyword and
 * robots text, and flags that choose which head tags to emit. Almost every property carries the
 * Equal attribute, and Language also carries LoadIgnore. ToData turns an instance into a data row
 * and adds language columns when a language is attached. BaseBegins groups these objects by
 * language id.
 */
using System;
using System.ComponentModel.DataAnnotations;

public abstract class BaseBegin : Disposable
{
    [Equal, Required]
    public string BeginCode { get; set; }
    /// <summary>
    /// Language is marked LoadIgnore, so it must be attached separately from the other loaded
    /// values; ToData and the BaseBegins lookups read it.
    /// </summary>
    [Equal, LoadIgnore]
    public Language Language { get; set; }
    [Equal]
    public bool LanguageActive { get; set; } = true;
    [Equal]
    public bool IsViewPortTag { get; set; }
    [Equal]
    public bool IsCompatibleEdge { get; set; }
    [Equal]
    public bool IsBaseTag { get; set; }
    [Equal]
    public bool IsCanonicalTag { get; set; }
    [Equal]
    public bool IsShortLinkTag { get; set; }
    [Equal]
    public bool IsKeywordTag { get; set; }
    [Equal]
    public bool IsLanguageTag { get; set; }
    [Equal]
    public bool IsRssTag { get; set; }
    [Equal]
    public bool IsCompatibleHTML5 { get; set; }
    [Equal]
    public bool IsSearchTag { get; set; }
    [Equal]
    public bool IsShowOtherLanguage { get; set; }
    [Equal]
    public bool IsOpenGraphTag { get; set; }
    [Equal]
    public bool IsTwitterTag { get; set; }
    /// <summary>
    /// The program defaults to Code.UserProgram, and the theme below defaults to "Default".
    /// </summary>
    [Equal]
    public int BeginProgram { get; set; } = Code.UserProgram;
    [Equal]
    public string BeginName { get; set; }
    [Equal]
    public string BeginThemes { get; set; } = "Default";
    [Equal]
    public string BeginTitle { get; set; }
    [Equal]
    public string BeginPage { get; set; }
    [Equal]
    public string BeginDescription { get; set; }
    [Equal]
    public string BeginKeywords { get; set; }
    [Equal]
    public string BeginRobots { get; set; }
    [Equal]
    public string BeginGenerator { get; set; }
    [Equal]
    public string BeginStatistics { get; set; }
    [Equal]
    public string BeginEditor { get; set; }
    [Equal]
    public string BeginAccess { get; set; }
    [Equal]
    public string Status { get; set; }
    [Equal]
    public bool SmartKeyword { get; set; }
    [Equal]
    public bool SmartDescription { get; set; }

    /// <summary>
    /// BaseBegins.ToString joins these names, so a null BeginName adds only its separator.
    /// </summary>
    public override string ToString()
    {
        return BeginName;
    }

    /// <summary>
    /// The row is built from the object and its position. The four language columns are added only
    /// when Language is set, so readers of the row must allow for them to be absent.
    /// </summary>
    public override AdvDataRow ToData(int Index)
    {
        AdvDataRow Row = new AdvDataRow(this, Index);
        if (Language != null)
        {
            Row.Add("LanguageId", Language.LanguageId);
            Row.Add("LanguageCode", Language.LanguageCode);
            Row.Add("LanguageTitle", Language.LanguageTitle);
            Row.Add("LanguageName", Language.LanguageName);
        }
        return Row;
    }
}
