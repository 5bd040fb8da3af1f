/*
 * Holds an ordered, disposable list of ProgramSettingPage entries and finds them by index, by name
 * and section, or by name or URL. It also renders them as settings forms. ShowCategory picks the
 * names to show, either for all pages or for one category filtered by setting type, and calls
 * ShowPage for each name. ShowPage looks the name up again and builds one portlet per matching
 * page, either from the page's own OnPage handler or as a generated form that posts to the admin,
 * program or user settings URL. Disposing the list disposes the held pages and leaves the internal
 * list null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SettingPageList : Disposable
{
    #region Private Properties

    private DisposableList<ProgramSettingPage> Pages = new DisposableList<ProgramSettingPage>();

    #endregion

    #region Public Properties

    public int Count
    {
        get
        {
            return Pages.Count;
        }
    }

    #endregion

    #region Methods

    public SettingPageList()
    {
    }

    /// <summary>
    /// Each copy is built with new ProgramSettingPage(Page), so the new list holds its own page
    /// objects; a null or empty source gives an empty list.
    /// </summary>
    public SettingPageList(SettingPageList Base)
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (ProgramSettingPage Page in Base)
            {
                Add(new ProgramSettingPage(Page));
            }
        }
    }

    public IEnumerator<ProgramSettingPage> GetEnumerator()
    {
        // Pages is null only after Dispose, and enumeration then yields nothing instead of
        // throwing.
        if (Pages != null)
            return Pages.GetEnumerator();
        else
            return Enumerable.Empty<ProgramSettingPage>().GetEnumerator();
    }

    /// <summary>
    /// Adds the page as given, without checking for null or duplicates, and returns it so the
    /// caller can go on setting it up.
    /// </summary>
    public ProgramSettingPage Add(ProgramSettingPage Page)
    {
        Pages.Add(Page);
        return Page;
    }

    public ProgramSettingPage Add(SettingType Type, ActionCategory Category, string Name, string Part, string Title)
    {
        // The sixth argument is a path built from category and name; for example, category General
        // and name Mail give "/General/Mail/".
        ProgramSettingPage Page = new ProgramSettingPage(Type, Category, Name, Part, Title, "/" + Category.ToString() + "/" + Name + "/");
        Pages.Add(Page);
        return Page;
    }

    public void Clear()
    {
        if (Pages != null)
            Pages.Clear();
    }

    #endregion

    #region Properties

    public ProgramSettingPage this[int Index]
    {
        get
        {
            // An index outside 0 to Count-1 gives null rather than an exception.
            if (Index >= 0 && Index < Pages.Count)
                return Pages[Index];
            else
                return null;
        }
        set
        {
            // This reads through the getter, so assigning to an index outside the list, or to a
            // slot that holds null, is silently ignored and never grows the list.
            if (this[Index] != null)
            {
                Pages[Index] = value;
            }
        }
    }

    /// <summary>Get List of Setting By SettingName & SettingSection</summary>
    public List<ProgramSettingPage> this[string Name, string Section]
    {
        get
        {
            // An empty list gives null rather than an empty list, so callers have to check for
            // null. Matching ignores case on both name and section, and pages with no name never
            // match.
            if (Pages != null && Pages.Count > 0)
            {
                return Pages.FindAll(delegate (ProgramSettingPage x)
                { return x != null && x.SettingName != null && string.Equals(x.SettingName, Name, System.StringComparison.OrdinalIgnoreCase) && string.Equals(x.SettingSection, Section, System.StringComparison.OrdinalIgnoreCase); });
            }
            else
                return null;
        }
    }

    /// <summary>Get List of Setting By SettingName or SettingUrl</summary>
    public List<ProgramSettingPage> this[string Text]
    {
        get
        {
            if (Pages != null && Pages.Count > 0)
            {
                // A leading slash switches the search from names to URLs, so "/General/Mail/"
                // matches by SettingUrl while "Mail" matches by SettingName, and both ignore case.
                if (Text.StartsWith("/"))
                    return Pages.FindAll(delegate (ProgramSettingPage x)
                    { return x != null && x.SettingUrl != null && string.Equals(x.SettingUrl, Text, System.StringComparison.OrdinalIgnoreCase); });
                else
                    return Pages.FindAll(delegate (ProgramSettingPage x)
                    { return x != null && x.SettingName != null && string.Equals(x.SettingName, Text, System.StringComparison.OrdinalIgnoreCase); });
            }
            else
                return null;
        }
    }

    #endregion

    #region ShowCategory

    /// <summary>ShowCategory</summary>
    /// <returns>Return Form</returns>
    public ActionResult ShowCategory(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Collects name-to-title pairs from every page, and the headings and ShowPage calls below
        // are keyed on these names.
        Dictionary Items = new Dictionary();
        foreach (ProgramSettingPage Setting in Pages)
        {
            Items.Add(Setting.SettingName, Setting.SettingTitle);
        }

        //***Renderering Control
        ActionResult objReturn = new ActionResult(ResultType.Success);
        foreach (string key in Items)
        {
            objReturn.Append("<div>" + "<h2>" + User.Language.GetString(key) + "</h2>" + "</div>");
            // ShowPage searches again by this name, so every page that shares it, in any section,
            // is rendered under this one heading.
            objReturn.Append(ShowPage(User, RunOption, BaseDetail, key));
        }
        return objReturn;
    }

    /// <summary>ShowSettingsByCategory</summary>
    public ActionResult ShowCategory(AdvUser User, RunOption RunOption, DetailList BaseDetail, ActionCategory Category)
    {
        Dictionary Items = new Dictionary();
        foreach (ProgramSettingPage Setting in Pages)
        {
            if (Setting.SettingCategory == Category)
            {
                // With a ProgramId of 0 only application-type settings are shown, and with any
                // other program only program-type and user-type settings are shown, so the same
                // category can list different pages depending on the current program.
                if (User.Program(RunOption).ProgramId == 0)
                {
                    if (Setting.SettingType == SettingType.Application)
                        Items.Add(Setting.SettingName, Setting.SettingTitle);
                }
                else if ((Setting.SettingType == SettingType.Program || Setting.SettingType == SettingType.User))
                    Items.Add(Setting.SettingName, Setting.SettingTitle);
            }
        }

        //***Renderering Control
        ActionResult objReturn = new ActionResult(ResultType.Success);
        objReturn.Append("<div class=\"sp-header sp-center\"><h2>" + User.Language.GetString(Category.ToString()) + "</h2></div>");
        // When no page passes the filter, the category header is still written, followed by a
        // not-found note instead of forms.
        if (Items.Count > 0)
        {
            foreach (string key in Items)
            {
                objReturn.Append("<div>" + "<h2>" + User.Language.GetString(key) + "</h2>" + "</div>");
                objReturn.Append(ShowPage(User, RunOption, BaseDetail, key));
            }
        }
        else
            objReturn.Append(UltraPage.ShowNote(User, RunOption, ResultType.Exist, Titles.Setting, Messages.ErrorNotFindData, new Enum[] { }, "", ""));

        return objReturn;
    }

    #endregion

    #region ShowPage

    public ActionResult ShowPage(AdvUser User, RunOption RunOption, DetailList BaseDetail, string PageName)
    {
        // A name that begins with a slash is looked up as a URL by the string indexer; a null
        // result or no match leads to the error note at the end.
        List<ProgramSettingPage> Page = this[PageName];
        if (Page != null && Page.Count > 0)
        {
            ActionResult objReturn = new ActionResult(ResultType.Success);
            foreach (ProgramSettingPage x in Page)
            {
                if (x.OnPage != null)
                {
                    // The handler gets a copy of RunOption made with ActType.Action, while the
                    // portlet around its output is compiled with the caller's RunOption.
                    using (RunOption objRunOption = new RunOption(RunOption, ActType.Action))
                    {
                        using (AdvObjectItem objReturn1 = new AdvObjectItem("Portlet", ComponentType.Portlet))
                        {
                            objReturn1.Title = new AdvObjectPart(User.Language.GetString(x.SettingTitle));
                            objReturn1.Value = x.OnPage(User, objRunOption, BaseDetail);
                            objReturn.Append(ElementCompiler.Compile(User, RunOption, objReturn1, RunOption.DrawOption, BaseDetail));
                            // This skips the generated form, so a page with an OnPage handler gets
                            // only the handler's portlet.
                            continue;
                        }
                    }
                }

                using (AdvObjectItem objReturn1 = new AdvObjectItem("Portlet", ComponentType.Portlet))
                {
                    objReturn1.Title = new AdvObjectPart(User.Language.GetString(x.SettingTitle));
                    using (AdvObjectItem objForm = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        objForm.Items = new AdvObjectItems();
                        // Application and program forms get their admin paths through
                        // User.CreateUrl, while any other setting type posts to the literal
                        // "/user/setting/" path.
                        if (x.SettingType == SettingType.Application)
                            objForm.Action = User.CreateUrl(RunOption, "/admin/setting/");
                        else if (x.SettingType == SettingType.Program)
                            objForm.Action = User.CreateUrl(RunOption, "/admin/Program/setting/");
                        else
                            objForm.Action = new ActionResult("/user/setting/");
                        // Concatenates name and section, so Mail and Smtp give "MailSmtp", which
                        // tells apart forms for pages that share a name.
                        objForm.ItemName = x.SettingName + x.SettingSection;

                        if (x.SettingType == SettingType.Program)
                        {
                            AdvObjectItem objProgramId = objForm.Items.Add("ProgramId", ComponentType.Hidden);
                            // A ProgramId passed in BaseDetail takes precedence over the current
                            // program's id, so a program other than the current one can be edited.
                            if (BaseDetail["ProgramId"] != null)
                                objProgramId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
                            else
                            {
                                objProgramId.Value = new ActionResult(User.Program(RunOption).ProgramId.ToString());
                            }
                        }

                        foreach (ProgramSettingPageItem Item in x.Items)
                        {
                            AdvObjectItem objItem = objForm.Items.Add(Item.ItemName, Item.ItemType);
                            objItem.Title = new AdvObjectPart(Item.ItemTitle);
                            if (Item.Data != null) { objItem.Data = Item.Data; }
                            if (Item.Attributes != null) { objItem.Attributes = new Dictionary(Item.Attributes); }
                            if (Item.Note != null) { objItem.Note = new AdvObjectPart(Item.Note); }
                            objItem.Action = new ActionResult(Item.Action);
                            objItem.Class = Item.Class;
                            // An item whose ElementId is 0 gets its own title as its value, and no
                            // stored setting is read for it.
                            if (objItem.ElementId == 0)

                                objItem.Value = new ActionResult(Item.ItemTitle);

                            else
                            {
                                BaseSetting objBaseSetting;
                                // Program settings are read from the program whose id is in
                                // BaseDetail when that id parses as an integer, and otherwise from
                                // the current program; every other type, user settings included,
                                // is read from Application.Settings.
                                if (x.SettingType == SettingType.Program)
                                {
                                    int intProgramId;
                                    if (BaseDetail["ProgramId"] != null && int.TryParse(BaseDetail["ProgramId"].ToString(), out intProgramId))
                                        objBaseSetting = User.Program(RunOption, intProgramId).Settings[Item.ItemName];
                                    else
                                        objBaseSetting = User.Program(RunOption).Settings[Item.ItemName];
                                }
                                else
                                    objBaseSetting = Application.Settings[Item.ItemName];
                                // When no stored setting exists under the item's name, the field
                                // is left without a value.
                                if (objBaseSetting != null)
                                    objItem.Value = new ActionResult(objBaseSetting.ToString());
                            }
                        }
                        //Submit Button
                        AdvObjectItem objCancel = objForm.Items.Add("Submit", ComponentType.Label);
                        objCancel.Title = new AdvObjectPart(User.Title(Titles.Submit));
                        objCancel.ElementId = 7;
                        objCancel.Class.Append("sp-btn-save");
                        // Only application and program forms get the "/save/" action on this
                        // button, and for other types the switch leaves it unset.
                        switch (x.SettingType)
                        {
                            case SettingType.Application:
                                objCancel.Action = new ActionResult("/save/");
                                break;
                            case SettingType.Program:
                                objCancel.Action = new ActionResult("/save/");
                                break;
                        }
                        objCancel.AddAttribute(ItemAttribute.Type, HtmlButtonType.Form);
                        objCancel.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        // The target is the same name given to the division added next, for
                        // example "divMailSmtpMessage", so the button's result is placed in that
                        // division.
                        objCancel.AddAttribute(ItemAttribute.Ultra_Target, ("div" + x.SettingName + x.SettingSection + "Message"));

                        AdvObjectItem objMessage = objForm.Items.Add("div" + x.SettingName + x.SettingSection + "Message", ComponentType.Division);
                        //Portlet Add Form
                        objReturn1.Value = ElementCompiler.Compile(User, RunOption, objForm, RunOption.DrawOption, BaseDetail);
                    }

                    objReturn.Append(ElementCompiler.Compile(User, RunOption, objReturn1, RunOption.DrawOption, BaseDetail));
                }
            }
            return objReturn;
        }
        else
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Setting, Messages.ErrorFindSetting, new Enum[] { Suggestions.CallWithSupport }, "", "");
    }

    #endregion

    #region Dispose

    protected override void Dispose(bool disposing)
    {
        // The disposed flag stops a second call from disposing the pages again.
        if (!disposed)
        {
            if (disposing)
            {
                if (Pages != null)
                    Pages.Dispose();
                Pages = null;
            }
            disposed = true;
        }
        // Runs on every call, repeated ones included, and always passes true whatever disposing
        // was.
        base.Dispose(true);
    }

    #endregion
}
