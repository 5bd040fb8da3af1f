/*
 * Holds the platform's static identity (code, version, assembly version, link date) and routes
 * each platform request to an action, a frame, a built-in page, a file or a not-found result.
 * Initial fills the assembly version and link time from the running assembly. ToJson, SaveToJson
 * and Information read those shared static values, so until Initial has run they give a default
 * date and a null assembly version. Draw resolves the request path, falls back by application
 * mode, and hands off to the Application runners. The Select* methods build card pickers that
 * ElementCompiler compiles, and the two Ready overloads cap action depth and per-user action
 * counts to stop runaway loops.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;

public static class Platform
{
    /// <summary>
    /// Starts at -1 until the host assigns an id; Draw passes it to both action lookups, so routing
    /// is done against whatever id is current at that moment.
    /// </summary>
    public static int PlatformId { get; set; } = -1;
    /// <summary>
    /// مشخصات برنامه
    /// </summary>
    public static string PlatformVersion { get; } = "16.00.02";
    /// <summary>
    /// Set only by Initial, from the executing assembly's version; stays null if Initial has not
    /// run or failed before this step.
    /// </summary>
    public static string PlatformAssembly { get; private set; }
    /// <summary>
    /// Set only by Initial, from the link time in the assembly file; keeps default(DateTime) if
    /// reading the file throws.
    /// </summary>
    public static DateTime PlatformDate { get; private set; }
    public static string PlatformVersionName { get; } = "Blue";
    private static string _PlatformCode;
    /// <summary>
    /// An explicitly set code wins; when it is null or empty the getter reads the PlatformCode app
    /// setting on every call without storing it, and returns an empty string if that setting is
    /// absent too.
    /// </summary>
    public static string PlatformCode
    {
        get
        {
            if (string.IsNullOrEmpty(_PlatformCode))
            {
                if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.PlatformCode))
                {
                    return Application.AppSettings.Get(PlatformSettingBase.PlatformCode).ToString();
                }
                return string.Empty;
            }
            return _PlatformCode;
        }
        set => _PlatformCode = value;
    }
    public static PlatformProgram PlatformProgram { get; set; }
    public static FileSystem PlatformFiles { get; set; }
    /// <summary>
    /// شروع وضعیت سیستم
    /// </summary>
    public static void Initial()
    {
        // Any exception is swallowed, so a throw in GetLinkerTime leaves PlatformAssembly set but
        // PlatformDate at its default, and callers see no error.
        try
        {
            PlatformAssembly = new AssemblyName(Assembly.GetExecutingAssembly().FullName).Version.ToString();
            PlatformDate = GetLinkerTime(Assembly.GetExecutingAssembly());
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Resolves the request path into a result; the path is trimmed and lower-cased first, so every
    /// prefix test below compares against lower-case text.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string _Query = RunOption.Page.Path(RunOption).Trim().ToLower();
        // A path outside the platform's URL space is replaced by a mode-dependent route: Install
        // and Upgrade both go to setup, Suspend goes to the suspend page, and any other mode goes
        // to the platform home URL.
        if (string.IsNullOrEmpty(_Query) || !_Query.StartsWith(Application.DefaultPlatformUrl))
        {
            switch (Application.ApplicationMode)
            {
                case ApplicationMode.Install:
                    _Query = "/platform/setup/";
                    break;

                case ApplicationMode.Upgrade:
                    _Query = "/platform/setup/";
                    break;

                case ApplicationMode.Suspend:
                    _Query = "/platform/suspend/";
                    break;

                default:
                    _Query = Application.DefaultPlatformUrl;
                    break;
            }
        }
        // A registered action matching the full path runs first, unless it is the platform's own
        // action, which falls through to the sub-path handling below.
        ActionItem action = Application.Actions.CheckUrl(PlatformId, _Query);
        if (action != null)
        {
            if (action != Application.ActionPlatform)
            {
                // Global actions run under their own program, so ProgramId is switched before the
                // action runs.
                if (action.ActGlobal)
                {
                    RunOption.ProgramId = action.ActProgram;
                }
                // The post-increment passes the current depth to RunAction and then raises
                // RunOption.DeepLevel by one.
                return Application.RunAction(User, RunOption, action, RunOption.DeepLevel++, BaseDetail);
            }
        }
        // SubUrl is what Code.GetActionType reads after the platform base URL; when it is empty,
        // the request can still be a file or end as not found.
        string SubUrl = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultPlatformUrl);
        if (!string.IsNullOrEmpty(SubUrl))
        {
            // Frame and action prefixes are tested before the built-in names, so those routes
            // never reach the switch below.
            if (_Query.StartsWith("/platform/frame/"))
            {
                // Frame is read relative to the frame prefix, and Base relative to that prefix
                // plus the frame name; a non-empty Base becomes the action type the frame runs
                // with.
                string Frame = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/platform/frame/");
                string Base = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/platform/frame/" + Frame + "/");
                if (!string.IsNullOrEmpty(Base))
                {
                    RunOption.ActionType = Base;
                }
                return Application.RunFrame(User, RunOption, Frame, BaseDetail);
            }
            else if (_Query.StartsWith("/platform/action/"))
            {
                // The path runs as a plain action, with its first "/platform/action/" replaced by
                // "/".
                return Application.Run(User, RunOption, Code.ReplaceFirst(_Query, "/platform/action/", "/"), BaseDetail);
            }
            // Three names open built-in pages: the log list, the monitor and the version page.
            // Matching ignores case because of ToLower.
            switch (SubUrl.ToLower())
            {
                case "log":
                    return ClientLog.ShowLogs(User, RunOption, BaseDetail);

                case "monitor":
                    return ClientLog.ShowMonitor(User, RunOption, BaseDetail);

                case "version":
                    return PlatformBase.ShowVersion(User, RunOption, BaseDetail);
            }
            // Any other sub-path is looked up as a named action of this platform; if none exists,
            // control drops to the not-found results at the end.
            action = Application.Actions.GetAction(PlatformId, SubUrl);
            if (action != null)
            {
                if (action.ActGlobal)
                {
                    RunOption.ProgramId = action.ActProgram;
                }
                return Application.RunAction(User, RunOption, action, RunOption.DeepLevel++, BaseDetail);
            }
        }
        else if (!string.IsNullOrEmpty(System.IO.Path.GetExtension(_Query)))
        {
            // With no sub-path, a path that has a file extension is served as a file without
            // caching; the out message is not used.
            return Application.Files.OpenFile(User, RunOption, _Query, ActionCache.None, out ActionMessage Message);
        }
        // When no action type is set, a full error page is drawn and retyped as NotFound;
        // otherwise only a bare NotFound result carrying the message is returned.
        if (RunOption.ActType == ActType.Empty)
        {
            return UltraPage.ShowError(User, RunOption, Messages.ErrorNotFindAction, SubUrl, Suggestions.PleaseControlData).ChangeType(ResultType.NotFound);
        }
        return new ActionResult(ResultType.NotFound, User.Message(Messages.ErrorNotFindAction));
    }
    /// <summary>
    /// انتخاب برنامه
    /// </summary>
    public static ActionResult SelectProgram(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        // Builds a picker page as an element tree: a Page division without container, a centred
        // header with an h2 prompt, then a Board holding one Section whose Data is the program
        // list. The single Card under it is the per-item template, with bracketed names such as
        // [ProgramId] referring to the item's fields.
        AdvObjectItem advOBI;
        advOBI = new AdvObjectItem("Page");
        advOBI.ElementId = (int)ComponentType.Division;
        advOBI.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        advOBI.Items = new AdvObjectItems();
        AdvObjectItem advOBIHeader = advOBI.Items.Add("Header");
        advOBIHeader.ElementId = (int)ComponentType.Division;
        advOBIHeader.Class.Append("sp-center sp-header");
        advOBIHeader.Items = new AdvObjectItems();
        AdvObjectItem advOBILabel = advOBIHeader.Items.Add("title");
        advOBILabel.ElementId = (int)ComponentType.Label;
        advOBILabel.AddAttribute(ItemAttribute.Type, HtmlLabelType.h2.ToString());
        advOBILabel.Value = new ActionResult(User.Message(Messages.PleaseSelectProgram));
        AdvObjectItem advOBIBoard = advOBI.Items.Add("Board");
        advOBIBoard.ElementId = (int)ComponentType.Board;
        advOBIBoard.Items = new AdvObjectItems();
        AdvObjectItem advOBISection = advOBIBoard.Items.Add("Section");
        advOBISection.ElementId = (int)ComponentType.Section;
        advOBISection.Items = new AdvObjectItems();
        // Only the user's business programs of the Program choice that are Visible are listed.
        advOBISection.Data = User.Business(RunOption).Programs.ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.Visible);
        advOBISection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
        AdvObjectItem advOBICard = advOBISection.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
        advOBICard.ItemName = "[ProgramId]";
        advOBICard.Image = new AdvObjectImage("[ProgramIcon]");
        // The selected id is appended as a query parameter, with '&' when Action already has a
        // query string and '?' otherwise; e.g. "/report" gives "/report?ProgramId=[ProgramId]" and
        // "/report?x=1" gives "/report?x=1&ProgramId=[ProgramId]".
        if (Action.Contains('?'))
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "&ProgramId=[ProgramId]");
        }
        else
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "?ProgramId=[ProgramId]");
        }
        advOBICard.Footer = new AdvObjectPart("[ProgramTitle]");
        // Compiles the tree with the request's draw options and passes BaseDetail along.
        return ElementCompiler.Compile(User, RunOption, advOBI, RunOption.DrawOption, BaseDetail: BaseDetail);
    }
    public static string OnValidateDirectory(AdvUser User, RunOption RunOption, string Directory)
    {
        // Theme and /javascript/ paths, matched case-insensitively, get the "/wwwroot/" prefix (where
        // the browser gets them); any other directory is returned unchanged.
        if (Directory.StartsWith(Application.DefaultThemesUrl, System.StringComparison.OrdinalIgnoreCase) || Directory.StartsWith("/javascript/", System.StringComparison.OrdinalIgnoreCase))
        {
            Directory = "/wwwroot/" + Directory;
        }
        return Directory;
    }
    /// <summary>
    /// انتخاب گروه
    /// </summary>
    public static ActionResult SelectGroup(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        // Same page layout as SelectProgram, but the Section lists the business's groups and each
        // card links with a GroupId parameter.
        AdvObjectItem advOBI;
        advOBI = new AdvObjectItem("Page");
        advOBI.ElementId = (int)ComponentType.Division;
        advOBI.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        advOBI.Items = new AdvObjectItems();
        AdvObjectItem advOBIHeader = advOBI.Items.Add("Header");
        advOBIHeader.ElementId = (int)ComponentType.Division;
        advOBIHeader.Class.Append("sp-center sp-header");
        advOBIHeader.Items = new AdvObjectItems();
        AdvObjectItem advOBILabel = advOBIHeader.Items.Add("title");
        advOBILabel.ElementId = (int)ComponentType.Label;
        advOBILabel.AddAttribute(ItemAttribute.Type, HtmlLabelType.h2.ToString());
        advOBILabel.Value = new ActionResult(User.Message(Messages.PleaseSelectGroup));
        AdvObjectItem advOBIBoard = advOBI.Items.Add("Board");
        advOBIBoard.ElementId = (int)ComponentType.Board;
        advOBIBoard.Items = new AdvObjectItems();
        AdvObjectItem advOBISection = advOBIBoard.Items.Add("Section");
        advOBISection.ElementId = (int)ComponentType.Section;
        advOBISection.Items = new AdvObjectItems();
        // Groups.ToData is called with 0 and true; the card reads GroupId, GroupImage and
        // GroupTitle from its items.
        advOBISection.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
        advOBISection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
        AdvObjectItem advOBICard = advOBISection.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
        advOBICard.ItemName = "[GroupId]";
        advOBICard.Image = new AdvObjectImage("[GroupImage]");
        if (Action.Contains('?'))
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "&GroupId=[GroupId]");
        }
        else
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "?GroupId=[GroupId]");
        }
        advOBICard.Footer = new AdvObjectPart("[GroupTitle]");
        return ElementCompiler.Compile(User, RunOption, advOBI, RunOption.DrawOption, BaseDetail: BaseDetail);
    }
    /// <summary>
    /// انتخاب نقش
    /// </summary>
    public static ActionResult SelectRole(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        // Builds the same page as SelectGroup, with the same group data, prompt and GroupId link
        // parameter.
        AdvObjectItem advOBI;
        advOBI = new AdvObjectItem("Page");
        advOBI.ElementId = (int)ComponentType.Division;
        advOBI.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        advOBI.Items = new AdvObjectItems();
        AdvObjectItem advOBIHeader = advOBI.Items.Add("Header");
        advOBIHeader.ElementId = (int)ComponentType.Division;
        advOBIHeader.Class.Append("sp-center sp-header");
        advOBIHeader.Items = new AdvObjectItems();
        AdvObjectItem advOBILabel = advOBIHeader.Items.Add("title");
        advOBILabel.ElementId = (int)ComponentType.Label;
        advOBILabel.AddAttribute(ItemAttribute.Type, HtmlLabelType.h2.ToString());
        advOBILabel.Value = new ActionResult(User.Message(Messages.PleaseSelectGroup));
        AdvObjectItem advOBIBoard = advOBI.Items.Add("Board");
        advOBIBoard.ElementId = (int)ComponentType.Board;
        advOBIBoard.Items = new AdvObjectItems();
        AdvObjectItem advOBISection = advOBIBoard.Items.Add("Section");
        advOBISection.ElementId = (int)ComponentType.Section;
        advOBISection.Items = new AdvObjectItems();
        advOBISection.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
        advOBISection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
        AdvObjectItem advOBICard = advOBISection.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
        advOBICard.ItemName = "[GroupId]";
        advOBICard.Image = new AdvObjectImage("[GroupImage]");
        if (Action.Contains('?'))
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "&GroupId=[GroupId]");
        }
        else
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "?GroupId=[GroupId]");
        }
        advOBICard.Footer = new AdvObjectPart("[GroupTitle]");
        return ElementCompiler.Compile(User, RunOption, advOBI, RunOption.DrawOption, BaseDetail: BaseDetail);
    }
    /// <summary>
    /// انتخاب کلاس
    /// </summary>
    public static ActionResult SelectClass(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        // Same layout, with the Section bound to the application's classes; cards use
        // ApplicationClassId, ClassImage and ClassTitle, and the link adds ApplicationClassId.
        AdvObjectItem advOBI;
        advOBI = new AdvObjectItem("Page");
        advOBI.ElementId = (int)ComponentType.Division;
        advOBI.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        advOBI.Items = new AdvObjectItems();
        AdvObjectItem advOBIHeader = advOBI.Items.Add("Header");
        advOBIHeader.ElementId = (int)ComponentType.Division;
        advOBIHeader.Class.Append("sp-center sp-header");
        advOBIHeader.Items = new AdvObjectItems();
        AdvObjectItem advOBILabel = advOBIHeader.Items.Add("title");
        advOBILabel.ElementId = (int)ComponentType.Label;
        advOBILabel.AddAttribute(ItemAttribute.Type, HtmlLabelType.h2.ToString());
        advOBILabel.Value = new ActionResult(User.Message(Messages.PleaseSelectGroup));
        AdvObjectItem advOBIBoard = advOBI.Items.Add("Board");
        advOBIBoard.ElementId = (int)ComponentType.Board;
        advOBIBoard.Items = new AdvObjectItems();
        AdvObjectItem advOBISection = advOBIBoard.Items.Add("Section");
        advOBISection.ElementId = (int)ComponentType.Section;
        advOBISection.Items = new AdvObjectItems();
        advOBISection.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
        advOBISection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
        AdvObjectItem advOBICard = advOBISection.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
        advOBICard.ItemName = "[ApplicationClassId]";
        advOBICard.Image = new AdvObjectImage("[ClassImage]");
        if (Action.Contains('?'))
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "&ApplicationClassId=[ApplicationClassId]");
        }
        else
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "?ApplicationClassId=[ApplicationClassId]");
        }
        advOBICard.Footer = new AdvObjectPart("[ClassTitle]");
        return ElementCompiler.Compile(User, RunOption, advOBI, RunOption.DrawOption, BaseDetail: BaseDetail);
    }
    public static ActionResult SelectUser(AdvUser User, RunOption RunOption, string Action, JsonList BaseDetail)
    {
        // Same layout, listing the users whose ParentId equals the GroupId passed in BaseDetail.
        AdvObjectItem advOBI;
        advOBI = new AdvObjectItem("Page");
        advOBI.ElementId = (int)ComponentType.Division;
        advOBI.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        advOBI.Items = new AdvObjectItems();
        AdvObjectItem advOBIHeader = advOBI.Items.Add("Header");
        advOBIHeader.ElementId = (int)ComponentType.Division;
        advOBIHeader.Class.Append("sp-center sp-header");
        advOBIHeader.Items = new AdvObjectItems();
        AdvObjectItem advOBILabel = advOBIHeader.Items.Add("title");
        advOBILabel.ElementId = (int)ComponentType.Label;
        advOBILabel.AddAttribute(ItemAttribute.Type, HtmlLabelType.h2.ToString());
        advOBILabel.Value = new ActionResult(User.Message(Messages.PleaseSelectUser));
        AdvObjectItem advOBIBoard = advOBI.Items.Add("Board");
        advOBIBoard.ElementId = (int)ComponentType.Board;
        advOBIBoard.Items = new AdvObjectItems();
        AdvObjectItem advOBISection = advOBIBoard.Items.Add("Section");
        advOBISection.ElementId = (int)ComponentType.Section;
        advOBISection.Items = new AdvObjectItems();
        advOBISection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
        // Data is filled only when BaseDetail has a GroupId that parses as a long, so only a
        // number is placed into the SQL text; otherwise the page is compiled with the Section's
        // Data left unset.
        if (!BaseDetail.IsNullOrEmpty("GroupId") && long.TryParse(BaseDetail["GroupId"].ToString(), out long GroupId))
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // Rows marked Deleted are excluded; the four selected columns are the names the
                // card below refers to.
                advOBISection.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, $"Select FirstName,LastName,UserImg,UserId from UsersInfo where (ParentId={GroupId})and(Deleted=0)");
            }
        }
        AdvObjectItem advOBICard = advOBISection.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
        advOBICard.ItemName = "[UserId]";
        advOBICard.Image = new AdvObjectImage("[UserImg]");
        if (Action.Contains('?'))
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "&UserId=[UserId]");
        }
        else
        {
            advOBICard.AddAttribute(ItemAttribute.Ultra_Action, Action + "?UserId=[UserId]");
        }
        // The footer shows first and last name separated by a space.
        advOBICard.Footer = new AdvObjectPart("[FirstName] [LastName]");
        return ElementCompiler.Compile(User, RunOption, advOBI, RunOption.DrawOption, BaseDetail: BaseDetail);
    }
    public static string ShowTree(JsonList Detail, string Class, bool IsAttribute)
    {
        // Renders a JsonList as nested HTML lists: each entry becomes an li holding a title div
        // and a value div, and entries with children recurse. If any step throws, the exception
        // message is returned in place of the HTML.
        try
        {
            ActionResult result = new ActionResult("<ul class=\"" + Class + "\">");
            // A null list yields just an empty ul with the given class.
            if (Detail != null)
            {
                foreach (JsonItem items in Detail)
                {
                    result.Append("<li class=\"" + Class + "-item\">");
                    result.Append("<div class=\"" + Class + "-title\">");
                    // Names are HTML-encoded; entries without a name show their index instead.
                    if (!string.IsNullOrEmpty(items.Name))
                    {
                        result.Append(HttpUtility.HtmlEncode(items.Name));
                    }
                    else
                    {
                        result.Append(items.Index.ToString());
                    }
                    result.Append("</div>");
                    // Only leaf entries get an editable value div (contenteditable, spellcheck
                    // off); entries with children get a plain container div.
                    if (items.Items != null && items.Items.Count > 0)
                    {
                        result.Append("<div class=\"" + Class + "-value\">");
                    }
                    else
                    {
                        result.Append("<div class=\"" + Class + "-value\" contenteditable=\"true\" spellcheck=\"false\">");
                    }
                    string value = items.ToString();
                    // Values containing '<' are HTML-encoded after each literal backslash-n pair
                    // is turned into a real newline; other values are appended as they are.
                    if (!string.IsNullOrEmpty(value) && value.Contains("<"))
                    {
                        result.Append(HttpUtility.HtmlEncode(value.Replace("\\n", "\n")));
                    }
                    else
                    {
                        result.Append(value);
                    }
                    if (items.Items != null && items.Items.Count > 0)
                    {
                        // Nested lists always use the class "sp-tree", whatever Class the top
                        // level was given.
                        result.Append(ShowTree(items.Items, "sp-tree", IsAttribute));
                    }
                    result.Append("</div>");
                    result.Append("</li>");
                }
            }
            result.Append("</ul>");
            return result.ToString();
        }
        catch (Exception er)
        {
            return er.Message;
        }
    }
    /// <summary>
    /// Serialises the five identity values as one JSON object string with '"' as the quote
    /// character; the values reflect Initial and the current PlatformCode lookup.
    /// </summary>
    public static string ToJson()
    {
        using (JsonList result = new JsonArray())
        {
            result.Add("PlatformCode", PlatformCode);
            result.Add("PlatformVersion", PlatformVersion);
            result.Add("PlatformVersionName", PlatformVersionName);
            result.Add("PlatformDate", PlatformDate);
            result.Add("PlatformAssembly", PlatformAssembly);
            return DetailCompiler.SaveToJson(result, DataType.Object, '"');
        }
    }
    public static JsonList SaveToJson(AdvUser User, RunOption RunOption)
    {
        // Places ToJson's text under the key "platform" and sets that entry's Type to Object, so
        // it is marked as an object rather than plain text.
        JsonArray jData = new JsonArray();
        (jData.Add("platform", Platform.ToJson())).Type = DataType.Object;
    return jData;
}
    /// <summary>
    /// Reads the link time from the assembly file's PE header, using the first 2048 bytes of the
    /// file, and converts it from UTC to target, or to the local zone when target is null.
    /// </summary>
    public static DateTime GetLinkerTime(Assembly assembly, TimeZoneInfo target = null)
    {
        var filePath = assembly.Location;
        const int c_PeHeaderOffset = 60;
        const int c_LinkerTimestampOffset = 8;

        var buffer = new byte[2048];

        using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
            stream.Read(buffer, 0, 2048);
        }


        // The 32-bit value at byte 60 is the offset of the PE signature, and the 32-bit stamp 8
        // bytes past it is seconds since 1970 UTC; e.g. an offset of 128 puts the stamp at bytes
        // 136 to 139.
        var offset = BitConverter.ToInt32(buffer, c_PeHeaderOffset);
        var secondsSince1970 = BitConverter.ToInt32(buffer, offset + c_LinkerTimestampOffset);
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        var linkTimeUtc = epoch.AddSeconds(secondsSince1970);

        var tz = target ?? TimeZoneInfo.Local;
        var localTime = TimeZoneInfo.ConvertTimeFromUtc(linkTimeUtc, tz);
        return localTime;
    }
    /// <summary>
    /// Sets the page header's URL and title and returns the content unchanged. A given title
    /// replaces the header's; with no title, an empty string is set only when the header title is
    /// still empty.
    /// </summary>
    public static ActionResult ShowPage(AdvUser User, RunOption RunOption, string Page_Url, string Page_Title, ActionResult Page_Content, Parameters BaseDetail)
    {
        RunOption.Page.Header.Url = Page_Url;
        if (!string.IsNullOrEmpty(Page_Title))
        {
            RunOption.Page.Header.SetTitle(Page_Title);
        }
        else if (RunOption.Page.Header.EmptyTitle())
        {
            RunOption.Page.Header.SetTitle(string.Empty);
        }
        return Page_Content;
    }
    /// <summary>
    /// Copies the current static identity values into a new PlatformInfo, whose [Equal] properties
    /// allow two snapshots to be compared; PlatformId is not set.
    /// </summary>
    internal static PlatformInfo Information()
    {
        return new PlatformInfo
        {
            PlatformCode = PlatformCode,
            PlatformVersion = Platform.PlatformVersion,
            PlatformVersionName = Platform.PlatformVersionName,
            PlatformDate = Platform.PlatformDate,
            PlatformAssembly = Platform.PlatformAssembly,
        };
    }
    /// <summary>
    /// True when PlatformHandler.Load returns a record for the running PlatformVersion, false when
    /// it returns null.
    /// </summary>
    public static bool CheckDatabase(AdvUser User, RunOption RunOption)
    {
        var Base = PlatformHandler.Load(User, RunOption, PlatformVersion);
        return (Base != null);
    }
    /// <summary>
    /// Depth-only check with no side effects: it fails once either the given depth or
    /// RunOption.DeepLevel is strictly greater than MaxActionRun; e.g. with a limit of 50, depth 50
    /// passes and 51 fails.
    /// </summary>
    internal static bool Ready(AdvUser User, RunOption RunOption, int DeepLevel)
    {
        if (DeepLevel > Application.MaxActionRun || RunOption.DeepLevel > Application.MaxActionRun)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Counts every call against the user to stop runaway execution. It fails when the count
    /// reaches MaxActionRun, when DeepLevel exceeds it, or when RunOption.DeepLevel reaches it; a
    /// null User skips the check entirely.
    /// </summary>
    public static bool Ready(AdvUser User, RunOption RunOption, JsonList BaseDetail, int DeepLevel, out ActionMessage Message)
    {
        if (User != null)
        {
            User.ActionCount++;
            if (User.ActionCount >= Application.MaxActionRun || DeepLevel > Application.MaxActionRun || RunOption.DeepLevel >= Application.MaxActionRun)
            {
                // The log names the running action item when there is one, else RunOption's action
                // name.
                string ActionName = RunOption.ActionName;
                if (RunOption.ActionItem != null)
                {
                    ActionName = RunOption.ActionItem.ActName;
                }
                // The count is set back to five below the limit, so calls pass again after a stop;
                // with a limit of 50 it becomes 45, the next four calls pass at 46 to 49, and the
                // fifth stops again at 50.
                User.ActionCount = Application.MaxActionRun - 5;
                Application.Savelog(User, RunOption, LogType.Error, ResultType.LoopDetected, ActionName, Application.Message(Messages.ErrorStopLoop), RunOption.SaveToJson(User, BaseDetail));
                // The loop is logged as LoopDetected with the run options and BaseDetail, and the
                // caller gets an InternalServerError message whose text is the localised loop
                // message inside an HTML comment.
                Message = new ActionMessage(ResultType.InternalServerError, Messages.ErrorStopLoop, "<!-- " + User.Message(Messages.ErrorStopLoop) + " -->");
                return false;
            }
        }
        Message = null;
        return true;
    }
}
