/*
 * Builds the HTML pages, downloads and standalone result screens that wrap an action's output.
 * PageHeader reads an object's config events and attributes into RunOption.Page.Header (title,
 * keywords, description, image, robots, URL). Show then either wraps the content in a theme
 * template or sends it raw with a content type, as an attachment or as gzip-compressed XML. The
 * ShowPage overloads write header fields, turn them into template parameters and pick a template
 * by action type, putting the content in place of "[Page_Content]". RunOption.Page.Header is the
 * shared state: PageHeader and the ShowPage overloads write it, the internal ShowPage reads it,
 * and PreviewPage shows the order of calls, PageHeader first and Show after. The warning, error,
 * note, redirect, access and message helpers build standalone result views, and SetPageCache
 * stores the finished output in memory or in the file cache, depending on the action item's cache
 * mode.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class UltraPage
{
    /// <summary>
    /// Shorthand that runs an object event without replacing the detail list, by passing false for
    /// ReplaceDetail to the full overload.
    /// </summary>
    private static ActionResult RunAction(AdvUser User, RunOption RunOption, ObjectEvent ActionName, JsonList BaseDetail)
    {
        return RunAction(User, RunOption, ActionName, BaseDetail, false);
    }
    /// <summary>
    /// Hands the event to ObjectCompiler.RunObjectAction with the options of RunOption.Object, so
    /// RunOption.Object must be non-null here. The event is passed as its enum member name through
    /// ToString, and the other arguments are fixed: null in the fourth slot and false as the last
    /// flag.
    /// </summary>
    private static ActionResult RunAction(AdvUser User, RunOption RunOption, ObjectEvent ActionName, JsonList BaseDetail, bool ReplaceDetail)
    {
        return ObjectCompiler.RunObjectAction(User, RunOption, RunOption.Object.Options, ActionName.ToString(), null, BaseDetail, ReplaceDetail, false);
    }
    /// <summary>
    /// Create page header
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult PageHeader(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // The returned result holds only the optional debug comment and the stylesheet and script
        // tags. All header metadata is written into RunOption.Page.Header as a side effect, and
        // callers such as PreviewPage append further content to this result.
        ActionResult Result = new ActionResult(ResultType.Success);
        // In development mode, with header display on, writes an HTML comment with the object id,
        // or the action id when there is no object, followed by the access object's text and its
        // view, insert, edit and delete flags. GetValueOrDefault turns a null flag into false
        // before it is converted with Code.ToBit.
        if (Application.IsDevelop(RunOption) && RunOption.IsShowHeader(RunOption.Object))
        {
            Result.Append("<!--");
            if (RunOption.Object != null)
            {
                Result.Append(" OI:" + RunOption.Object.ObjectId);
            }
            else if (RunOption.ActionItem != null)
            {
                Result.Append(" AI:" + RunOption.ActionItem.ActionId);
            }
            if (RunOption.Access != null)
            {
                Result.Append(RunOption.Access.ToString());
                Result.Append("-AV:" + Code.ToBit(RunOption.Access.CanView.GetValueOrDefault()).ToString() + "-AI:" + Code.ToBit(RunOption.Access.CanInsert.GetValueOrDefault()).ToString());
                Result.Append("-AE:" + Code.ToBit(RunOption.Access.CanEdit.GetValueOrDefault()).ToString() + "-AD:" + Code.ToBit(RunOption.Access.CanDelete.GetValueOrDefault()).ToString());
            }
            Result.Append("-->");
        }
        // With no object there is nothing to link or configure, so only the debug comment
        // (possibly empty) is returned.
        if (RunOption.Object == null)
        {
            return Result;
        }
        // For every act type except Method, the object's stylesheet and script are linked when the
        // object has CSS or JavaScript text. UpdateDate goes into the ver query value, so each
        // update to the object gives a new URL and browsers fetch the file again instead of using
        // a stale copy.
        if (RunOption.ActType != ActType.Method)
        {
            if (!string.IsNullOrEmpty(RunOption.Object.ObjectCss))
            {
                Result.Append("<link href=\"" + Application.DefaultObjectsUrl + RunOption.Object.ObjectName + ".css?ver=" + RunOption.Object.UpdateDate + "\" rel=\"stylesheet\" />");
            }
            if (!string.IsNullOrEmpty(RunOption.Object.ObjectJava))
            {
                Result.Append("<script src=\"" + Application.DefaultObjectsUrl + RunOption.Object.ObjectName + ".js?ver=" + RunOption.Object.UpdateDate + "\" ></script>");
            }
        }
        // The config pass below runs only when header display is on for this object. The links
        // above are added even when it is off.
        if (!RunOption.IsShowHeader(RunOption.Object))
        {
            return Result;
        }
        // ***** CONFIG COMPILER
        using (JsonList LocalParams = new JsonArray(BaseDetail))
        {
            // ConfigOption is a RunOption built from the current one with ActType.Config. Event
            // and attribute checks read from it, while every header value is written to
            // RunOption.Page, which callers later read.
            using (RunOption ConfigOption = new RunOption(RunOption, ActType.Config))
            {
                // Title order: the object's title text, taken only when the user is logged in,
                // then OnShow runs, then the OnTitle event result or else the Title attribute
                // replaces it. Example: a visitor who is not logged in, with no OnTitle and no
                // Title attribute, leaves TitleValue empty, so the fallback branch below sets the
                // ObjectTitle text without checking login.
                string TitleValue = string.Empty;
                // ***** TITLE
                if (ConfigOption.Object.ObjectTitle != null && User.CheckLogin(RunOption))
                {
                    TitleValue = ConfigOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail);
                }
                // ***** SHOW ACTION
                if (ConfigOption.CheckEvent(ObjectEvent.OnShow))
                {
                    // OnShow's return value is discarded; it runs only for its effects. It is
                    // called before OnTitle, so whatever it changes is already in place when the
                    // title is computed.
                    RunAction(User, ConfigOption, ObjectEvent.OnShow, LocalParams, true);
                }
                // ***** TITLE ACTION
                if (ConfigOption.CheckEvent(ObjectEvent.OnTitle))
                {
                    // The OnTitle event result wins over the Title attribute. Its text is trimmed,
                    // and an empty result falls through to the ObjectTitle fallback when the title
                    // is set.
                    TitleValue = RunAction(User, ConfigOption, ObjectEvent.OnTitle, LocalParams, true).ToString().Trim();
                }
                else if (ConfigOption.CheckAttribute(ObjectAttribute.Title))
                {
                    TitleValue = UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.Title), null, LocalParams, 0, false).ToString().Trim();
                }
                // SET TITLE
                if (!string.IsNullOrEmpty(TitleValue))
                {
                    RunOption.Page.Header.SetTitle(TitleValue);
                }
                else if (ConfigOption.Object.ObjectTitle != null)
                {
                    RunOption.Page.Header.SetTitle(ConfigOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                }
                // ***** KEYWORDS
                if (ConfigOption.CheckAttribute(ObjectAttribute.Keywords))
                {
                    // Newlines and '#' both become commas after compiling, so "news\nsport#live"
                    // is stored as "news,sport,live". Trim runs after the replacements.
                    RunOption.Page.Header.Keywords = UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.Keywords), null, LocalParams, 0, false).ToString().Replace("\n", ",").Replace("#", ",").Trim();
                }
                // ***** DESCRIPTION
                if (ConfigOption.CheckAttribute(ObjectAttribute.Description))
                {
                    RunOption.Page.Header.Description = UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.Description), null, LocalParams, 0, false).ToString().Trim();
                }
                // ***** IMAGE
                if (ConfigOption.CheckAttribute(ObjectAttribute.Image))
                {
                    // An Image attribute takes precedence. Otherwise the object's ObjectImg is
                    // used as it is, and with neither the header image keeps its earlier value.
                    RunOption.Page.Header.Image = UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.Image), null, LocalParams, 0, false).ToString().Trim();
                }
                else if (!string.IsNullOrEmpty(ConfigOption.Object.ObjectImg))
                {
                    RunOption.Page.Header.Image = ConfigOption.Object.ObjectImg;
                }
                // ***** ROBOTS
                if (ConfigOption.CheckAttribute(ObjectAttribute.Robot))
                {
                    RunOption.Page.Header.Robots = UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.Robot), null, LocalParams, 0, false).ToString().Trim();
                }
                // ***** TWITTER
                if (ConfigOption.CheckAttribute(ObjectAttribute.Twitter))
                {
                    RunOption.Page.Header.Twitter = UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.Twitter), null, LocalParams, 0, false).ToString().Trim();
                }
                // ***** GOOGLE PLUS
                if (ConfigOption.CheckAttribute(ObjectAttribute.GooglePlus))
                {
                    RunOption.Page.Header.GooglePlus = UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.GooglePlus), null, LocalParams, 0, false).ToString().Trim();
                }
                // ***** META TAG
                if (ConfigOption.CheckAttribute(ObjectAttribute.MetaTag))
                {
                    // The compiled MetaTag text is passed as one unit to Header.AppendTag.
                    RunOption.Page.Header.AppendTag(UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.MetaTag), null, LocalParams, 0, false).ToString().Trim());
                }
                // The page name and the CSS and JavaScript flags are set from the same object
                // fields that drive the link tags above, but here for every act type, Method
                // included.
                RunOption.Page.PageName = ConfigOption.Object.ObjectName;
                RunOption.Page.IsCss = !string.IsNullOrEmpty(ConfigOption.Object.ObjectCss);
                RunOption.Page.IsJavaScript = !string.IsNullOrEmpty(ConfigOption.Object.ObjectJava);
                // ***** URL
                if (ConfigOption.CheckAttribute(ObjectAttribute.Url))
                {
                    // The Url attribute result is stored as compiled, without the Trim used for
                    // the other attributes.
                    RunOption.Page.Header.Url = UltraCompiler.Compile(User, ConfigOption, ConfigOption.GetAttribute(ObjectAttribute.Url), null, LocalParams, 0, false).ToString();
                }
                else
                {
                    // Without a Url attribute, the object's own URL is used only when it is
                    // non-empty and has no '*'. Otherwise Header.Url is left unchanged.
                    string ObjUrl = ConfigOption.Object.GetObjectUrl(RunOption, false);
                    if (!string.IsNullOrEmpty(ObjUrl) && !ObjUrl.Contains("*"))
                    {
                        RunOption.Page.Header.Url = ObjUrl;
                    }
                }
            }
        }

        // Returns only the debug comment and link markup; the title, keywords, description and URL
        // live on RunOption.Page.Header.
        return Result;
    }
    /// <summary>
    /// Create page footer
    /// </summary>
    public static ActionResult PageFooter(AdvUser User, RunOption RunOption, ActionResult Result)
    {
        // In development mode with header display on, appends the user's action count, data count,
        // the Duration value and the time elapsed since it (DateTime.Now minus User.Duration).
        // Either way, the same Result instance passed in is returned, changed in place.
        if (Application.IsDevelop(RunOption) && RunOption.IsShowHeader(RunOption.Object))
        {
            Result.Append("<!--");
            if (User != null)
            {
                Result.Append("AC:" + User.ActionCount);
                Result.Append("-DC:" + User.DataCount);
                Result.Append("-ST:" + User.Duration);
                Result.Append("-DU:" + (DateTime.Now - User.Duration).ToString());
            }
            Result.Append("-->");
            return Result;
        }
        return Result;
    }
    /// <summary>
    /// Final stage for an object's output. It runs OnExit, then either wraps Result in a themed
    /// page or sends it raw with a content type. The Object argument is consulted only for
    /// IsOnExit; every other decision reads RunOption.Object.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, UltraObject Object, ActionResult Result, Parameters BaseDetail)
    {
        // ON EXIT
        if (Object.IsOnExit && RunOption.CheckEvent(ObjectEvent.OnExit))
        {
            // OnExit needs both the object's IsOnExit flag and a defined event. Its result is
            // ignored.
            RunAction(User, RunOption, ObjectEvent.OnExit, BaseDetail.GetList());
        }
        bool _ShowPage = false;
        if (RunOption.Object != null)
        {
            _ShowPage = RunOption.Object.ShowPage;
        }
        // The themed branch needs a ThemesType other than NoneThemes and ShowPage set on the
        // object. A null RunOption.Object leaves _ShowPage false, so such runs always take the raw
        // branch.
        if (RunOption.ThemesType != ThemesType.NoneThemes && _ShowPage)
        {
            using AdvObjectItem PageLinks = RunOption.Links = ObjectHandler.CreateObjectMenu(User, RunOption, BaseDetail.GetList(), new int[] { 1, 2 });
            // The object menu is stored in RunOption.Links for the templates and is disposed when
            // Show returns, after ShowPage has used it. The container class, alert and object note
            // compiled here become Page_ContainerClass, Page_Alert and Page_Append in the template
            // parameters.
            if (RunOption.IsShowHeader(RunOption.Object))
            {
                if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    RunOption.Page.Header.ContainerClass = ShortCodes.Compile(User, RunOption, RunOption.GetAttribute(ItemAttribute.ClassContainer), null, BaseDetail.GetList());
                }
                RunOption.Page.Header.Alert = ObjectCompiler.ShowAlert(User, RunOption, BaseDetail.GetList()).ToString();
                RunOption.Page.Header.Append = ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectNote, null, BaseDetail.GetList());
            }
            // PageFooter is appended before theming, so the debug comment ends up inside
            // Page_Content. Runs with no action item, or with NoCache, skip SetPageCache; all
            // others cache the fully themed page.
            if (RunOption.ActionItem == null || RunOption.ActionItem.ActionCache == ActionCache.NoCache)
            {
                return ShowPage(User, RunOption, PageFooter(User, RunOption, Result), BaseDetail);
            }
            else
            {
                return SetPageCache(User, RunOption, BaseDetail.GetList(), ShowPage(User, RunOption, PageFooter(User, RunOption, Result), BaseDetail));
            }
        }
        else
        {
            // Raw branch: the content type comes from the object's ObjectContent. When it is
            // empty, no response headers are set and the result goes straight to SetPageCache.
            Result.ContentType = string.Empty;
            if (RunOption.Object != null)
            {
                Result.ContentType = RunOption.Object.ObjectContent;
            }
            if (!string.IsNullOrEmpty(Result.ContentType))
            {
                string _FileName = string.Empty;
#pragma warning disable CA1416 // Validate platform compatibility
                // File name: if the request path has an extension, its last segment is used, so
                // "/reports/sales.xls" gives "sales.xls". Otherwise a type containing "excel"
                // gives ObjectName + ".xls", and one containing "xml" gives ".xml", or ".xml.gz"
                // when the gzip parameter is "1". Any other type gets no name and no
                // content-disposition header.
                if (!string.IsNullOrEmpty(Code.GetExtension(RunOption.Page.Path(RunOption))))
                {
                    _FileName = RunOption.Page.Path(RunOption);
                    if (_FileName.Contains("/"))
                    {
                        _FileName = _FileName.Substring(_FileName.LastIndexOf("/") + 1);
                    }
                }
                if (string.IsNullOrEmpty(_FileName) && RunOption.Object != null)
                {
                    if (Result.ContentType.Contains("excel", StringComparison.OrdinalIgnoreCase))
                    {
                        _FileName = RunOption.Object.ObjectName + ".xls";
                    }
                    else if (Result.ContentType.Contains("xml", StringComparison.OrdinalIgnoreCase))
                    {
                        if (BaseDetail["gzip"] != null && BaseDetail["gzip"].ToString() == "1")
                        {
                            _FileName = RunOption.Object.ObjectName + ".xml.gz";
                        }
                        else
                        {
                            _FileName = RunOption.Object.ObjectName + ".xml";
                        }
                    }
                }
                // Theme wrapping is turned off for this response, and the object's content type is
                // set before any header is added.
                RunOption.Page.ShowThemes = false;
                RunOption.Page.Context.Response.ContentType = Result.ContentType;
                if (!string.IsNullOrEmpty(_FileName))
                {
                    // Headers.Add puts in a new header. The gzip path below writes the same key
                    // through the indexer, which replaces the value already present.
                    RunOption.Page.Context.Response.Headers.Add("content-disposition", new StringValues("attachment;filename=\"" + _FileName + "\""));
                }
                // The gzip path needs an XML content type and the gzip parameter equal to "1". The
                // content type is then replaced with application/x-gzip, and the disposition uses
                // the ".xml.gz" name chosen above.
                if (Result.ContentType.Contains("xml", StringComparison.OrdinalIgnoreCase) && BaseDetail["gzip"] != null && BaseDetail["gzip"].ToString() == "1")
                {
                    RunOption.Page.Context.Response.ContentType = "application/x-gzip";
                    RunOption.Page.Context.Response.Headers["content-disposition"] = new StringValues("attachment;filename=\"" + _FileName + "\"");
                    using (MemoryStream Memory = new MemoryStream())
                    {
                        // The GZipStream must be disposed before Memory.ToArray is read. Disposing
                        // flushes the last compressed block and the gzip footer, and reading the
                        // buffer earlier would give truncated output.
                        using (GZipStream Stream = new GZipStream(Memory, CompressionMode.Compress))
                        {
                            // UTF-8
                            byte[] Bytes = Encoding.UTF8.GetBytes(Result.ToString());
                            Stream.Write(Bytes, 0, Bytes.Length);
                        }
                        // The compressed bytes are written directly through Application.WriteBody.
                        // The method then returns a bare Success result, and this path skips
                        // SetPageCache.
                        Application.WriteBody(User, RunOption, Memory.ToArray());
                    }
                    return new ActionResult(ResultType.Success);
                }
            }
#pragma warning restore CA1416 // Validate platform compatibility

            // Every other raw output, with or without a content type, passes through SetPageCache.
            return SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
        }
    }
    /// <summary>
    /// Turns the child items of a links object into a data table whose rows have LinkId, LinkName,
    /// LinkKind, LinkTitle, LinkUltra, LinkUrl, LinkValue and LinkImage columns, for use by Ultra
    /// templates. It returns null when there are no links or no child items.
    /// </summary>
    private static AdvData CreatePageLink(AdvUser User, RunOption RunOption, AdvObjectItem PageLinks, JsonList Params)
    {
        if (PageLinks != null && PageLinks.Items != null && PageLinks.Items.Count > 0)
        {
            AdvData _PageLinks = new AdvData();
            foreach (AdvObjectItem Item in PageLinks.Items)
            {
                // Changes the caller's item: an empty Action is filled from Value, so later
                // readers of the same item see the copied action.
                if (Item.Action.IsNullOrEmpty() && !Item.Value.IsNullOrEmpty())
                {
                    Item.Action = Item.Value;
                }
                AdvDataRow Row = new AdvDataRow();
                Row.Add("LinkId", Item.Id);
                Row.Add("LinkName", Item.ItemName);
                // A Custom element is labelled "custom"; every other element is labelled "button".
                if (Item.ElementId == (int)ComponentType.Custom)
                {
                    Row.Add("LinkKind", "custom");
                }
                else
                {
                    Row.Add("LinkKind", "button");
                }
                Row.Add("LinkTitle", Item.Title.ToString(User, RunOption, RunOption.DrawOption, null, Params));
                string _LinkUrl = Item.Action.ToString();
                // The HtmlUltra is built from the item and its action URL and forced to the Ultra
                // model. Its rendered output fills LinkUltra, and it is disposed before the next
                // column is added.
                using (HtmlUltra LinkUltra = new HtmlUltra(RunOption, Item, _LinkUrl))
                {
                    LinkUltra.UltraModel = Ultra_Model.Ultra;
                    Row.Add("LinkUltra", LinkUltra.Create(User, RunOption, RunOption.DrawOption, null, Params, true));
                }
                Row.Add("LinkUrl", _LinkUrl.Trim());
                Row.Add("LinkValue", Item.Value.ToString());
                string? LinkImage = String.Empty;
                if (Item.Image != null)
                {
                    LinkImage = Item.Image.ToString();
                }
                // An image value without '/' is treated as an icon name and resolved through
                // Application.DefaultIcon, so "save" becomes whatever DefaultIcon returns for it.
                // A value with '/', or an empty one, is stored as it is.
                if (!string.IsNullOrEmpty(LinkImage) && !LinkImage.Contains('/'))
                {
                    Row.Add("LinkImage", Application.DefaultIcon(User, RunOption, LinkImage));
                }
                else
                {
                    Row.Add("LinkImage", LinkImage);
                }
                // Each row is inserted at index 0, so the table order is the reverse of the item
                // order: items A, B, C become rows C, B, A.
                _PageLinks.Table.Insert(0, Row);
            }
            return _PageLinks;
        }
        return null;
    }
    /// <summary>
    /// Loads a theme template file through the file store with Full_Memory caching. It compiles the
    /// template with Ultra when Ultra markup is present, passing the link table, or with short
    /// codes otherwise, then lets PageContainer insert the content.
    /// </summary>
    private static ActionResult _ShowPage(AdvUser User, RunOption RunOption, string Page_Address, ActionResult Page_Content, AdvObjectItem PageLinks, JsonList Params)
    {
        using (AdvData _PageLinks = CreatePageLink(User, RunOption, PageLinks, Params))
        {
            using ActionResult Page = Application.Files.OpenFile(User, RunOption, Page_Address, ActionCache.Full_Memory, out ActionMessage Message);
            // When the template cannot be opened, the content is returned unwrapped; the link
            // table and the opened result are still disposed on the way out.
            if (Message.ResultType == ResultType.Success)
            {
                if (UltraCodes.ContainsUltraType(Page.ToString()))
                {
                    using (Ultra UltraPage = new Ultra(Page.ToString(), RunOption.Object))
                    {
                        return PageContainer(User, RunOption, UltraPage.Compile(User, RunOption, _PageLinks, null, Params), Page_Content, Params);
                    }
                }
                else
                {
                    return PageContainer(User, RunOption, ShortCodes.Compile(User, RunOption, Page, null, Params), Page_Content, Params);
                }
            }
        }
        return Page_Content;
    }

    /// <summary>
    /// Replaces "[Page_Content]" in the compiled template with the page content. When
    /// Header.Container is set, the outcome is wrapped in a section whose id is that container and
    /// returned as a new result; otherwise Page itself is changed and returned.
    /// </summary>
    private static ActionResult PageContainer(AdvUser User, RunOption RunOption, ActionResult Page, ActionResult Page_Content, JsonList BaseDetail)
    {
        if (!string.IsNullOrEmpty(RunOption.Page.Header.Container))
        {
            using (HtmlTag _Container = new HtmlTag("", "section", ""))
            {
                _Container.Id = RunOption.Page.Header.Container;
                _Container.InnerHtml.Append(Page.Replace("[Page_Content]", Page_Content.ToString()).ToString());
                return new ActionResult(_Container.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
            }
        }
        else
        {
            Page.Replace("[Page_Content]", Page_Content.ToString());
            return Page;
        }
    }
    /// <summary>
    /// Same flow as _ShowPage, but the template comes from a platform object through
    /// Application.OpenObject. There is no success check, so whatever OpenObject returns is
    /// compiled and wrapped.
    /// </summary>
    private static ActionResult _ShowObject(AdvUser User, RunOption RunOption, PlatformObject Object, ActionResult Page_Content, AdvObjectItem PageLinks, JsonList Params, int DeepLevel)
    {
        using (AdvData _PageLinks = CreatePageLink(User, RunOption, PageLinks, Params))
        {
            ActionResult Page = Application.OpenObject(User, RunOption, Object, false, Params);
            if (UltraCodes.ContainsUltraType(Page.ToString()))
            {
                using (Ultra UltraPage = new Ultra(Page.ToString(), RunOption.Object))
                {
                    return PageContainer(User, RunOption, UltraPage.Compile(User, RunOption, _PageLinks, null, Params), Page_Content, Params);
                }
            }
            return PageContainer(User, RunOption, ShortCodes.Compile(User, RunOption, Page, null, Params), Page_Content, Params);
        }
    }
    /// <summary>
    /// Compile the user's theme and show full page
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Page_Url"></param>
    /// <param name="Page_Title"></param>
    /// <param name="Page_Content"></param>
    /// <param name="Page_Icon"></param>
    /// <param name="Page_Setting"></param>
    /// <param name="Page_Append"></param>
    /// <param name="Page_Link"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult ShowPage(AdvUser User, RunOption RunOption, string Page_Url, Titles Page_Title, ActionResult Page_Content, string Page_Icon, string Page_Setting, string Page_Append, AdvObjectItem Page_Link, Parameters BaseDetail)
    {
        // Resolves the Titles value to text through User.Title and forwards it with an empty
        // alert.
        return ShowPage(User, RunOption, Page_Url, User.Title(Page_Title), Page_Content, Page_Icon, Page_Setting, Page_Append, "", Page_Link, BaseDetail);
    }
    public static ActionResult ShowPage(AdvUser User, RunOption RunOption, string Page_Url, string Page_Title, ActionResult Page_Content, string Page_Icon, string Page_Setting, string Page_Append, AdvObjectItem Page_Link, Parameters BaseDetail)
    {
        // Same as the full form with an empty alert string.
        return ShowPage(User, RunOption, Page_Url, Page_Title, Page_Content, Page_Icon, Page_Setting, Page_Append, "", Page_Link, BaseDetail);
    }
    /// <summary>
    /// Writes each argument into the header, so empty strings clear the image, setting, append and
    /// alert. The title is replaced only when one is given; otherwise an empty title is set only if
    /// the header has none. RunOption.Links is replaced before the page is built.
    /// </summary>
    public static ActionResult ShowPage(AdvUser User, RunOption RunOption, string Page_Url, string Page_Title, ActionResult Page_Content, string Page_Icon, string Page_Setting, string Page_Append, string Page_Alert, AdvObjectItem Page_Link, Parameters BaseDetail)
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
        RunOption.Page.Header.Image = Page_Icon;
        RunOption.Page.Header.Setting = Page_Setting;
        RunOption.Page.Header.Append = Page_Append;
        RunOption.Page.Header.Alert = Page_Alert;
        RunOption.Links = Page_Link;
        return ShowPage(User, RunOption, Page_Content, BaseDetail);
    }
    public static ActionResult ShowPage(AdvUser User, RunOption RunOption, AdvPageHeader PageHeader, ActionResult Page_Content, Parameters BaseDetail)
    {
        // Copies a whole prepared header over the current one, then builds the page from it.
        RunOption.Page.Header.Copy(PageHeader);
        return ShowPage(User, RunOption, Page_Content, BaseDetail);
    }
    internal static ActionResult ShowPage(AdvUser User, RunOption RunOption, ActionResult Page_Content, Parameters BaseDetail)
    {
        // A null user or a hidden header returns the content unwrapped. Every other path fills the
        // template parameters and picks a template.
        if (User == null)
        {
            return Page_Content;
        }
        ThemesType XThemesType = ThemesType.UserThemes;
        if (RunOption != null)
        {
            XThemesType = RunOption.ThemesType;
        }

        // CHECK USER THEMES
        string ThemesUrl = User.Themes(RunOption, XThemesType);
        if (!RunOption.IsShowHeader(RunOption.Object))
        {
            return Page_Content;
        }
        using (JsonObject LocalParams = new JsonObject())
        {
            // Page_Name is the object name, or the action name when there is no object.
            // Page_Container is the compiled Header.Container, or "div" plus that name when it
            // compiles to empty, so object "Orders" gives "divOrders".
            string ContainerName = "";
            if (RunOption != null)
            {
                if (RunOption.Object != null)
                {
                    ContainerName = RunOption.Object.ObjectName;
                }
                else
                {
                    ContainerName = RunOption.ActionName;
                }
            }
            LocalParams.Add("Page_Name", ContainerName);
            string _Container = ShortCodes.Compile(User, RunOption, RunOption.Page.Header.Container, null, BaseDetail.GetList());
            if (string.IsNullOrEmpty(_Container))
            {
                _Container = "div" + ContainerName;
            }
            LocalParams.Add("Page_Container", _Container);
            LocalParams.Add("Page_ContainerClass", RunOption.Page.Header.ContainerClass);
            // A title containing both '[' and ']' is compiled as short codes; otherwise a language
            // title is translated. The result goes into Page_Title and back into the header, so
            // later readers see the resolved text.
            if (!RunOption.Page.Header.EmptyTitle())
            {
                string _Page_Title = PageHeaderCompiler.PageTitle(User, RunOption.Page);
                if (_Page_Title.Contains('[') && _Page_Title.Contains(']'))
                {
                    _Page_Title = ShortCodes.Compile(User, RunOption, _Page_Title, null, BaseDetail.GetList());
                }
                else if (Code.IsLanguageTitle(_Page_Title))
                {
                    _Page_Title = User.Language.GetString(_Page_Title);
                }
                LocalParams.Add("Page_Title", _Page_Title);
                RunOption.Page.Header.SetTitle(_Page_Title);
            }
            else
            {
                LocalParams.Add("Page_Title", string.Empty);
            }
            LocalParams.Add("Themes", ThemesUrl);
            // Picture chain: header image, then action icon, then the default ShowObject icon. A
            // name not starting with '/' gets "/object/" in front and ".png" when it has no dot,
            // so "invoice" becomes "/object/invoice.png" before GetIcon. The existence check below
            // applies to every source, header image included.
            string Page_Picture;
            if (!string.IsNullOrEmpty(RunOption.Page.Header.Image))
            {
                Page_Picture = RunOption.Page.Header.Image;
            }
            else
            {
                if (RunOption.ActionItem != null && RunOption.ActionItem.ActIcon != null)
                {
                    Page_Picture = RunOption.ActionItem.ActIcon;
                }
                else
                {
                    Page_Picture = User.GetIcon(RunOption, "/object/ShowObject.png");
                }
                if (!string.IsNullOrEmpty(Page_Picture))
                {
                    if (!Page_Picture.StartsWith('/'))
                    {
                        Page_Picture = "/object/" + Page_Picture;
                        if (!Page_Picture.Contains('.'))
                        {
                            Page_Picture += ".png";
                        }
                    }
                    if (!string.IsNullOrEmpty(Page_Picture))
                    {
                        Page_Picture = User.GetIcon(RunOption, Page_Picture);
                    }
                }
            }
            if (string.IsNullOrEmpty(Page_Picture) || !Application.Files.Exists(User, RunOption, Page_Picture))
            {
                Page_Picture = User.GetIcon(RunOption, "/object/ShowObject.png");
            }
            LocalParams.Add("Page_Image", Page_Picture);
            LocalParams.Add("Page_Option", RunOption.Page.Header.Setting);
            // The quick toolbar is built only for logged-in users and compiled to HTML in
            // Page_Quick. Users who are not logged in get an empty Page_Quick.
            if (User.CheckLogin(RunOption))
            {
                using (AdvObjectItem Quick = new AdvObjectItem("Quick", ComponentType.Toolbar))
                {
                    Quick.Items = new AdvObjectItems();
                    Quick.AddAttribute(ItemAttribute.Type, HtmlToolbarType.Vertical.ToString());
                    if (RunOption != null && RunOption.ActionItem != null)
                    {
                        if (User.IsAdminGroup)
                        {
                            // The edit icon needs admin group membership and a non-null ActType
                            // array without ActionType.Base. The advance icon needs only admin
                            // group membership.
                            if (RunOption.ActionItem.ActType != null && Array.IndexOf(RunOption.ActionItem.ActType, ActionType.Base) == -1)
                            {
                                AdvObjectItem PageEdit = Quick.Items.Add("PageEdit", ComponentType.Icon);
                                // ActAction and ActProgram are joined into these admin URLs as
                                // they are; only the config link's Path value below is
                                // URL-encoded.
                                PageEdit.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl + "object/edit/?ObjectName=" + RunOption.ActionItem.ActAction + "&ProgramId=" + RunOption.ActionItem.ActProgram);
                                PageEdit.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
                                PageEdit.Image = User.CreateIcon(RunOption, "/object/plus.png");
                                PageEdit.Class.Append("sp-icon-small");
                                PageEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                                PageEdit.AddAttribute(ItemAttribute.ClassContainer, "sp-toolbar-small");
                            }
                            AdvObjectItem PageAdvance = Quick.Items.Add("PageAdvance", ComponentType.Icon);
                            PageAdvance.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl + "/advance/quick/?ObjectName=" + RunOption.ActionItem.ActAction + "&ProgramId=" + RunOption.ActionItem.ActProgram);
                            PageAdvance.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                            PageAdvance.AddAttribute(ItemAttribute.Ultra_Width, "0.5");
                            PageAdvance.AddAttribute(ItemAttribute.Ultra_Height, "0.5");
                            PageAdvance.Image = User.CreateIcon(RunOption, "/object/Advance.png");
                            PageAdvance.Class.Append("sp-icon-small");
                            PageAdvance.Title = new AdvObjectPart(User.Title(Titles.Advance));
                            PageAdvance.AddAttribute(ItemAttribute.ClassContainer, "sp-toolbar-small");
                        }
                        // The help icon appears whenever the action's help type is not NoHelp,
                        // whether or not the user is an admin.
                        if (RunOption.ActionItem.ActHelpType != HelpType.NoHelp)
                        {
                            AdvObjectItem PageHelp = Quick.Items.Add("PageHelp", ComponentType.Icon);
                            PageHelp.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl + "help/?ObjectName=" + RunOption.ActionItem.ActAction);
                            PageHelp.Image = User.CreateIcon(RunOption, "/object/help.png");
                            PageHelp.Class.Append("sp-icon-small");
                            PageHelp.Title = new AdvObjectPart(User.Title(Titles.Advance));
                            PageHelp.AddAttribute(ItemAttribute.ClassContainer, "sp-toolbar-small");
                            PageHelp.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                            PageHelp.AddAttribute(ItemAttribute.Ultra_Width, "0.7");
                            PageHelp.AddAttribute(ItemAttribute.Ultra_Height, "0.5");
                        }
                        AdvObjectItem PageConfig = Quick.Items.Add("PageConfig", ComponentType.Icon);

                        // The config link carries the current path and query as one encoded value,
                        // so "/a?b=1&c=2" is sent as "%2fa%3fb%3d1%26c%3d2" and its '&' cannot
                        // split the outer query.
                        PageConfig.Action = User.CreateUrl(RunOption, "/user/config/?ObjectName=" + RunOption.ActionItem.ActAction + "&Path=" + System.Web.HttpUtility.UrlEncode(RunOption.Page.PathAndQuery(RunOption, BaseDetail.GetList())));
                        PageConfig.Image = User.CreateIcon(RunOption, "/object/config.png");
                        PageConfig.Class.Append("sp-icon-small");
                        PageConfig.Title = new AdvObjectPart(User.Title(Titles.Config));
                        PageConfig.AddAttribute(ItemAttribute.ClassContainer, "sp-toolbar-small");
                        PageConfig.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                        PageConfig.AddAttribute(ItemAttribute.Ultra_Width, "0.7");
                        PageConfig.AddAttribute(ItemAttribute.Ultra_Height, "0.5");
                    }
                    // The toggle icon is added only when Header.Append has content; it targets the
                    // element named divPanelAppend.
                    if (!string.IsNullOrEmpty(RunOption.Page.Header.Append))
                    {
                        AdvObjectItem PageDown = Quick.Items.Add("PageDown", ComponentType.Icon);
                        PageDown.AddAttribute(ItemAttribute.Ultra_Role, "toggle");
                        PageDown.AddAttribute(ItemAttribute.Ultra_Target, "divPanelAppend");
                        PageDown.Image = User.CreateIcon(RunOption, "/object/down.png");
                        PageDown.Class.Append("sp-icon-small");
                        PageDown.Title = new AdvObjectPart(User.Title(Titles.Append));
                        PageDown.AddAttribute(ItemAttribute.ClassContainer, "sp-toolbar-small");
                    }
                    LocalParams.Add("Page_Quick", ElementCompiler.Compile(User, RunOption, Quick, RunOption.DrawOption, BaseDetail.GetList()).ToString());
                }
            }
            else
            {
                LocalParams.Add("Page_Quick", string.Empty);
            }
            LocalParams.Add("Page_Url", RunOption.Page.Header.Url);
            if (!string.IsNullOrEmpty(RunOption.Page.Header.Note))
            {
                LocalParams.Add("Page_Note", RunOption.Page.Header.Note);
            }
            else
            {
                LocalParams.Add("Page_Note", string.Empty);
            }
            LocalParams.Add("Page_Alert", RunOption.Page.Header.Alert);
            LocalParams.Add("Page_Append", RunOption.Page.Header.Append);
            // For actions with a boarding type other than NoBoarding, the boarding script is
            // appended to the content before template wrapping, so it ends up inside the page.
            if (RunOption.ActionItem != null && RunOption.ActionItem.ActBoardingType != BoardingType.NoBoarding)
            {
                Page_Content.Append(PageBoarding(User, RunOption, BaseDetail));
            }
            // Logged-in users outside DefaultThemes get a template chosen by ActType; everyone
            // else gets ThemesUrl + "/DefaultPage.htm" when that file exists. Note the two path
            // forms: "Pages/XPage.htm" here and "/DefaultPage.htm" in the else branch.
            if (User.CheckLogin(RunOption) && XThemesType != ThemesType.DefaultThemes)
            {
                switch (RunOption.ActType)
                {
                    // Platform and Method share one chain: the DefaultPage platform object if
                    // defined, then the theme's Pages/DefaultPage.htm, then the platform's
                    // Pages/Default.htm.
                    case ActType.Platform:
                    case ActType.Method:
                        {
                            if (Application.CheckObject(User, RunOption, PlatformObject.DefaultPage))
                            {
                                return _ShowObject(User, RunOption, PlatformObject.DefaultPage, Page_Content, RunOption.Links, LocalParams, 0);
                            }
                            if (Application.Files.Exists(User, RunOption, ThemesUrl + "Pages/DefaultPage.htm"))
                            {
                                return _ShowPage(User, RunOption, ThemesUrl + "Pages/DefaultPage.htm", Page_Content, RunOption.Links, LocalParams);
                            }
                            return _ShowPage(User, RunOption, Application.DefaultPlatformUrl + "Pages/Default.htm", Page_Content, RunOption.Links, LocalParams);
                        }
                    // Dialogs use the same chain with DialogPage and ends with the shared platform
                    // Default.htm, not a dialog-specific file.
                    case ActType.Dialog:
                        {
                            if (Application.CheckObject(User, RunOption, PlatformObject.DialogPage))
                            {
                                return _ShowObject(User, RunOption, PlatformObject.DialogPage, Page_Content, RunOption.Links, LocalParams, 0);
                            }
                            if (Application.Files.Exists(User, RunOption, ThemesUrl + "Pages/DialogPage.htm"))
                            {
                                return _ShowPage(User, RunOption, ThemesUrl + "Pages/DialogPage.htm", Page_Content, RunOption.Links, LocalParams);
                            }
                            return _ShowPage(User, RunOption, Application.DefaultPlatformUrl + "Pages/Default.htm", Page_Content, RunOption.Links, LocalParams);
                        }
                    // Inline runs use the same chain with InlinePage, ending with the shared
                    // platform Default.htm.
                    case ActType.Inline:
                        {
                            if (Application.CheckObject(User, RunOption, PlatformObject.InlinePage))
                            {
                                return _ShowObject(User, RunOption, PlatformObject.InlinePage, Page_Content, RunOption.Links, LocalParams, 0);
                            }
                            if (Application.Files.Exists(User, RunOption, ThemesUrl + "Pages/InlinePage.htm"))
                            {
                                return _ShowPage(User, RunOption, ThemesUrl + "Pages/InlinePage.htm", Page_Content, RunOption.Links, LocalParams);
                            }
                            return _ShowPage(User, RunOption, Application.DefaultPlatformUrl + "Pages/Default.htm", Page_Content, RunOption.Links, LocalParams);
                        }
                    // Quick runs use the same chain with QuickPage, ending with the shared
                    // platform Default.htm.
                    case ActType.Quick:
                        {
                            if (Application.CheckObject(User, RunOption, PlatformObject.QuickPage))
                            {
                                return _ShowObject(User, RunOption, PlatformObject.QuickPage, Page_Content, RunOption.Links, LocalParams, 0);
                            }
                            if (Application.Files.Exists(User, RunOption, ThemesUrl + "Pages/QuickPage.htm"))
                            {
                                return _ShowPage(User, RunOption, ThemesUrl + "Pages/QuickPage.htm", Page_Content, RunOption.Links, LocalParams);
                            }
                            return _ShowPage(User, RunOption, Application.DefaultPlatformUrl + "Pages/Default.htm", Page_Content, RunOption.Links, LocalParams);
                        }
                    // Any other act type, including Config, returns the content with no template.
                    default:
                        {
                            return Page_Content;
                        }
                }
            }
            else
            {
                // Without login, or with DefaultThemes, only the theme's DefaultPage.htm is tried;
                // if it is missing, the content is returned unwrapped.
                if (Application.Files.Exists(User, RunOption, ThemesUrl + "/DefaultPage.htm"))
                {
                    return _ShowPage(User, RunOption, ThemesUrl + "/DefaultPage.htm", Page_Content, RunOption.Links, LocalParams);
                }
                return Page_Content;
            }
        }
    }

    /// <summary>
    /// Renders a list of suggestion rows as compiled HTML. It returns null for a null array, which
    /// is why callers use ?.ToString() ?? string.Empty. An empty array compiles an empty division.
    /// </summary>
    public static ActionResult CreateSuggestion(AdvUser User, RunOption RunOption, Enum[] Suggestions)
    {
        string _Value, _Url;
        if (Suggestions != null)
        {
            using (AdvObjectItem SuggestionItem = new AdvObjectItem(string.Empty, ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                SuggestionItem.Items = new AdvObjectItems();
                // The foreach casts every element to Suggestions, so each entry of the Enum array
                // must be a Suggestions value.
                foreach (Suggestions _Suggestions in Suggestions)
                {
                    _Value = string.Empty;
                    _Url = string.Empty;
                    switch (_Suggestions)
                    {
                        // Known suggestions map to a URL built on the virtual host, plus a
                        // localized caption. Any other value takes its text from User.Suggestion
                        // and gets no link.
                        case global::SmartFramework.Engine.FuncHelps.Suggestions.RestartApplication:
                            {
                                _Url = UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultPlatformUrl, "/restart/");
                                _Value = User.Title(Titles.Retry);
                                break;
                            }
                        case global::SmartFramework.Engine.FuncHelps.Suggestions.GoToHomePage:
                            {
                                _Url = Application.AppVirtualHost;
                                _Value = User.Title(Titles.HomePage);
                                break;
                            }
                        case global::SmartFramework.Engine.FuncHelps.Suggestions.LogoutUser:
                            {
                                _Url = UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultUserUrl, "/logout/");
                                _Value = User.Title(Titles.Logout);
                                break;
                            }
                        case global::SmartFramework.Engine.FuncHelps.Suggestions.LoginUser:
                            {
                                _Url = UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultUserUrl, "/login/");
                                _Value = User.Title(Titles.Login);
                                break;
                            }
                        case global::SmartFramework.Engine.FuncHelps.Suggestions.PleaseSelectProgram:
                            {
                                _Url = UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultUserUrl, "/program/");
                                _Value = User.Title(Titles.SelectProgram);
                                break;
                            }
                        case global::SmartFramework.Engine.FuncHelps.Suggestions.PleaseSelectBusiness:
                            {
                                _Url = UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultUserUrl, "/business/");
                                _Value = User.Title(Titles.SelectBusiness);
                                break;
                            }
                        default:
                            {
                                _Value = User.Suggestion(_Suggestions);
                                break;
                            }
                    }
                    AdvObjectItem SuggestionContainer = SuggestionItem.Items.Add(string.Empty, ComponentType.Division, HtmlDivisionType.NoContainer);
                    SuggestionContainer.Items = new AdvObjectItems();
                    SuggestionContainer.Class.Append("sp-row sp-error-row");
                    // A suggestion with a URL gives a row of two spans: one holding an HTML
                    // entity, then one carrying the link action with the caption. A suggestion
                    // without a URL puts plain text on the row itself.
                    if (!string.IsNullOrEmpty(_Url))
                    {
                        SuggestionContainer.Items.Add(string.Empty, ComponentType.Label, HtmlLabelType.Span).Value = new ActionResult("&#10148;");
                        SuggestionContainer.Items.Add(string.Empty, ComponentType.Label, HtmlLabelType.Span).Action = new ActionResult(_Url);
                        // Count - 1 points at the span just added, so the caption goes on the link
                        // span and not on the entity span.
                        SuggestionContainer.Items[SuggestionContainer.Items.Count - 1].Value = new ActionResult(_Value);
                    }
                    else
                    {
                        SuggestionContainer.Value = new ActionResult(_Value);
                    }
                }
                return ElementCompiler.Compile(User, RunOption, SuggestionItem, RunOption.DrawOption, new JsonObject());
            }
        }
        return null;
    }
    public static ActionResult ShowInformation(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        // Returns a Success result holding the localized text of the message.
        return new ActionResult(ResultType.Success, User.Message(Message.Message));
    }
    public static ActionResult ShowWarning(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        try
        {
            // Any user whose id is not -1 switches to AdminThemes before the page type is read.
            if (User.UserId != -1)
            {
                RunOption.ThemesType = ThemesType.AdminThemes;
            }

            // Dispatches on the page type reported by RunOption.PageType; any type not listed
            // falls back to the text renderer.
            switch (RunOption.PageType(User))
            {
                case PageType.TextPage:
                    {
                        return UltraPageWarning.ShowText(User, RunOption, Message);
                    }
                case PageType.HtmlPage:
                    {
                        return UltraPageWarning.ShowHtml(User, RunOption, Message);
                    }
                case PageType.AspPage:
                    {
                        return UltraPageWarning.ShowPage(User, RunOption, Message);
                    }
                case PageType.FramePage:
                    {
                        return UltraPageWarning.ShowFrame(User, RunOption, Message);
                    }
                case PageType.UltraPage:
                    {
                        return UltraPageWarning.ShowSection(User, RunOption, Message);
                    }
                default:
                    {
                        return UltraPageWarning.ShowText(User, RunOption, Message);
                    }
            }
        }
        catch (Exception ex)
        {
            // A failure while rendering becomes "ERROR" plus the exception message, as an Error
            // result for Method calls and as a plain result otherwise.
            if (RunOption.ActType == ActType.Method)
            {
                return new ActionResult(ResultType.Error, "ERROR" + ex.Message);
            }
            else
            {
                return new ActionResult("ERROR" + ex.Message);
            }
        }
    }
    // One suggestion given alone.
    public static ActionResult ShowWarning(AdvUser User, RunOption RunOption, Titles Title, Enum Message, Enum Suggestion, string Note)
    {
        // Wraps the single suggestion in a one-element array.
        return ShowWarning(User, RunOption, Title, Message, new Enum[] { Suggestion }, Note);
    }
    public static ActionResult ShowWarning(AdvUser User, RunOption RunOption, Titles Title, Enum Message, Enum[] Suggestions, string Note)
    {
        // Builds an error message with empty URL, image and append. It is disposed after
        // ShowWarning returns, so rendering has to finish within this call.
        using (ActionMessage Alert = new ActionMessage(ResultType.Error, Message))
        {
            Alert.Page_Url = "";
            Alert.Page_Image = "";
            Alert.Title = Title;
            Alert.Suggestions = Suggestions;
            Alert.Note = Note;
            Alert.Page_Append = "";
            return ShowWarning(User, RunOption, Alert);
        }
    }
    public static ActionResult ShowWarning(AdvUser User, RunOption RunOption, string Page_Url, string Page_Image, Titles Title, Enum Message, Enum Suggestion, string Note, string Page_Append, AdvObjectItem Page_Link, Parameters BaseDetail)
    {
        return ShowWarning(User, RunOption, Page_Url, Page_Image, Title, Message, new Enum[] { Suggestion }, Note, Page_Append, Page_Link, BaseDetail);
    }
    public static ActionResult ShowWarning(AdvUser User, RunOption RunOption, string Page_Url, string Page_Image, Titles Title, Enum Message, Enum[] Suggestions, string Note, string Page_Append, AdvObjectItem Page_Link, Parameters BaseDetail)
    {

        // Copies every argument onto the message, including the links toolbar, then renders it.
        using (ActionMessage Alert = new ActionMessage(ResultType.Error, Message))
        {
            Alert.Page_Url = Page_Url;
            Alert.Page_Image = Page_Image;
            Alert.Title = Title;
            Alert.Suggestions = Suggestions;
            Alert.Note = Note;
            Alert.Page_Append = Page_Append;
            Alert.Page_Link = Page_Link;
            return ShowWarning(User, RunOption, Alert);
        }
    }
    public static ActionResult ShowError(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        try
        {
            if (User.UserId != -1)
            {
                RunOption.ThemesType = ThemesType.AdminThemes;
            }
            // Method calls whose path begins with the themes URL lose theming entirely. Error
            // pages are never cached, because CacheType is set to NoCache before rendering.
            if (RunOption != null && RunOption.ActType == ActType.Method && RunOption.Page.Path(RunOption).StartsWith(Application.DefaultThemesUrl))
            {
                RunOption.ThemesType = ThemesType.NoneThemes;
            }
            RunOption.Page.CacheType = CacheType.NoCache;
            PageType PageType = RunOption.PageType(User);
            // The message's page type overrides the run's page type unless it is TextPage. So a
            // run reporting HtmlPage with a TextPage message still renders as HTML; TextPage
            // cannot override another type.
            if (Message.Page_Type != PageType.TextPage)
            {
                PageType = Message.Page_Type;
            }
            switch (PageType)
            {
                case PageType.TextPage:
                    {
                        return UltraPageError.ShowErrorText(User, RunOption, Message);
                    }
                case PageType.HtmlPage:
                    {
                        return UltraPageError.ShowErrorHtml(User, RunOption, Message);
                    }
                case PageType.AspPage:
                    {
                        return UltraPageError.ShowErrorPage(User, RunOption, Message);
                    }
                case PageType.FramePage:
                    {
                        return UltraPageError.ShowErrorFrame(User, RunOption, Message);
                    }
                case PageType.UltraPage:
                    {
                        return UltraPageError.ShowErrorSection(User, RunOption, Message);
                    }
                default:
                    {
                        return UltraPageError.ShowErrorText(User, RunOption, Message);
                    }
            }
        }
        catch (Exception ex)
        {
            // Same fallback as ShowWarning: "ERROR" plus the exception message, as an Error result
            // only for Method calls.
            if (RunOption.ActType == ActType.Method)
            {
                return new ActionResult(ResultType.Error, "ERROR" + ex.Message);
            }
            else
            {
                return new ActionResult("ERROR" + ex.Message);
            }
        }
    }
    public static ActionResult ShowError(AdvUser User, RunOption RunOption, long ErrorId, Titles Title, Messages Message, params Enum[] Suggestions)
    {
        using (ActionMessage Alert = new ActionMessage(ResultType.Error, Message))
        {
            // Adds the log id and title to the message before rendering it as an error page.
            Alert.LogId = ErrorId;
            Alert.Title = Title;
            Alert.Message = Message;
            Alert.Suggestions = Suggestions;
            return ShowError(User, RunOption, Alert);
        }
    }
    public static ActionResult ShowError(AdvUser User, RunOption RunOption, Enum Message, string Note, params Enum[] Suggestions)
    {
        using (ActionMessage Alert = new ActionMessage(ResultType.Error, Message))
        {
            // Adds the note and suggestions to the message before rendering.
            Alert.Note = Note;
            Alert.Suggestions = Suggestions;
            return ShowError(User, RunOption, Alert);
        }
    }
    public static ActionResult PageBoarding(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (RunOption.ActionItem != null)
        {
            // GetActionId returning -1 means no object id, and no boarding is looked up.
            int _ObjectId = RunOption.ActionItem.GetActionId(User, RunOption, out ActionMessage Message);
            if (_ObjectId != -1)
            {
                using (SqlOption BoardingOption = new SqlOption(SqlSource.Platform))
                {
                    using (JsonList _Params = new JsonObject())
                    {
                        _Params.Add("UserId", User.UserId);
                        _Params.Add("ObjectId", _ObjectId);
                        // SpSelectBoarding runs on the platform source with UserId and ObjectId.
                        // Only a non-empty result can produce a script.
                        using (AdvData Boarding = User.Business(RunOption).Query().ExecPro(User, RunOption, BoardingOption, "SpSelectBoarding", _Params))
                        {
                            if (!Boarding.Empty())
                            {
                                // Only BoardingType.Modal yields output: a script that opens the
                                // boarding dialog with the object id in its URL. Every other
                                // outcome returns a plain Success result.
                                switch (RunOption.ActionItem.ActBoardingType)
                                {
                                    case BoardingType.Modal:
                                        {
                                            return JavaScript.ShowScript("_Ready(function(){ShowDialog('/admin/help/boarding/?ObjectId=" + _ObjectId + "','',0.7,0.6);});");
                                        }
                                }
                            }
                        }
                    }
                }
            }
        }
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Create single result
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="ResultType"></param>
    /// <param name="Title"></param>
    /// <param name="Message"></param>
    /// <param name="Suggestion"></param>
    /// <param name="Image"></param>
    /// <param name="Background"></param>
    /// <returns></returns>
    public static ActionResult ShowNote(AdvUser User, RunOption RunOption, ResultType ResultType, Titles Title, ActionMessage Message, Enum[] Suggestion, string Image = "", string Background = "")
    {

        // Resolves the title, message text, note and suggestions to strings. A null suggestion
        // array becomes an empty string through the null-conditional chain.
        return ShowNote(User, RunOption, ResultType, User.Title(Title), User.Message(Message.Message), Message.Note.ToString(), CreateSuggestion(User, RunOption, Suggestion)?.ToString() ?? string.Empty, Image, Background);
    }
    public static ActionResult ShowNote(AdvUser User, RunOption RunOption, ResultType ResultType, Titles Title, Enum Message, Enum Suggestion, string Image = "", string Background = "")
    {
        // Wraps the single suggestion in a one-element array.
        return ShowNote(User, RunOption, ResultType, Title, Message, new Enum[] { Suggestion }, Image, Background);
    }
    public static ActionResult ShowNote(AdvUser User, RunOption RunOption, ResultType ResultType, Titles Title, Enum Message, Enum[] Suggestion, string Image = "", string Background = "")
    {
        // Resolves the enum title and message through the user's language and forwards them with
        // no note.
        return ShowNote(User, RunOption, ResultType, User.Title(Title), User.Message(Message), CreateSuggestion(User, RunOption, Suggestion)?.ToString() ?? string.Empty, Image, Background);
    }
    public static ActionResult ShowNote(AdvUser User, RunOption RunOption, ResultType ResultType, string Title, string Message, string Suggestion = "", string Image = "", string Background = "")
    {
        // Same as the full form with an empty note.
        return ShowNote(User, RunOption, ResultType, Title, Message, "", Suggestion, Image, Background);
    }
    public static ActionResult ShowNote(AdvUser User, RunOption RunOption, ResultType ResultType, string Title, string Message, string Note, string Suggestion, string Image, string Background)
    {
        // The background defaults to images/blob/default.png under the theme. If that file, or the
        // caller's own value, does not exist, the platform base copy of the same image is used
        // instead.
        ThemesType XThemesType = ThemesType.UserThemes;
        if (RunOption != null)
        {
            XThemesType = RunOption.ThemesType;
        }
        string _Theme = User.Themes(RunOption, XThemesType);
        if (string.IsNullOrEmpty(Background))
        {
            Background = _Theme + "/images/blob/default.png";
        }
        if (!Application.Files.Exists(User, RunOption, Background))
        {
            Background = Application.DefaultThemesBaseUrl + "/images/blob/default.png";
        }
        // When the theme has Pages/Note.htm containing "[Page_Note]", it is compiled with these
        // parameters. Page_Note falls back to the message when there is no note, and Page_Button
        // is always empty.
        if (Application.Files.Exists(User, RunOption, _Theme + "/Pages/Note.htm"))
        {
            using ActionResult _Param = Application.Files.OpenFile(User, RunOption, _Theme + "/Pages/Note.htm", ActionCache.Full_Memory, out ActionMessage X);
            if (_Param.Contains("[Page_Note]"))
            {
                using (JsonList LocalParams = new JsonObject())
                {
                    LocalParams.Add("Page_Title", Title);
                    LocalParams.Add("Page_Message", Message);
                    if (string.IsNullOrEmpty(Note))
                    {
                        LocalParams.Add("Page_Note", Message);
                    }
                    else
                    {
                        LocalParams.Add("Page_Note", Note);
                    }
                    LocalParams.Add("Page_Suggestion", Suggestion);
                    LocalParams.Add("Page_Image", Image);
                    LocalParams.Add("Page_Background", Background);
                    LocalParams.Add("Page_Button", "");
                    return ShortCodes.Compile(User, RunOption, _Param, null, LocalParams);
                }
            }
            else
            {
                // A template without the placeholder returns the note text. It carries the given
                // ResultType except for Method calls, which get a plain result.
                if (RunOption.ActType != ActType.Method)
                {
                    return new ActionResult(ResultType, Note);
                }
                else
                {
                    return new ActionResult(Note);
                }
            }
        }
        // Built-in layout: an sp-note division holding a content block with the background image,
        // an optional picture, then title, message, note and suggestion divisions. The suggestion
        // block reuses the sp-note-text class.
        using (AdvObjectItem NoteItem = new AdvObjectItem("note", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            NoteItem.Items = new AdvObjectItems();
            NoteItem.Class.Append("sp-note");
            AdvObjectItem NoteContent = NoteItem.Items.Add("Content", ComponentType.Division, HtmlDivisionType.NoContainer);
            NoteContent.Items = new AdvObjectItems();
            NoteContent.Class.Append("sp-note-content");
            NoteContent.Style.Append("background-image:url(" + Background + ");");
            // An empty Image string skips the picture element.
            if (!string.IsNullOrEmpty(Image.ToString()))
            {
                var _Picture = NoteContent.Items.Add("Picture", ComponentType.Picture);
                _Picture.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                _Picture.Image = new AdvObjectImage(Image);
            }

            AdvObjectItem NoteTitle = NoteContent.Items.Add("Title", ComponentType.Division, HtmlDivisionType.NoContainer);
            NoteTitle.Value = new ActionResult(Title.ToString());
            NoteTitle.Class.Append("sp-note-title");
            NoteTitle.ItemIsCompiled = false;

            AdvObjectItem NoteMessage = NoteContent.Items.Add("Message", ComponentType.Division, HtmlDivisionType.NoContainer);
            NoteMessage.Value = new ActionResult(Message);
            NoteMessage.Class.Append("sp-note-message");
            NoteMessage.ItemIsCompiled = false;

            AdvObjectItem NoteText = NoteContent.Items.Add("Text", ComponentType.Division, HtmlDivisionType.NoContainer);
            NoteText.Value = new ActionResult(Note);
            NoteText.Class.Append("sp-note-text");
            NoteText.ItemIsCompiled = false;

            AdvObjectItem NoteSuggestion = NoteContent.Items.Add("Suggestion", ComponentType.Division, HtmlDivisionType.NoContainer);
            NoteSuggestion.Value = new ActionResult(Suggestion);
            NoteSuggestion.Class.Append("sp-note-text");
            NoteSuggestion.ItemIsCompiled = false;
            return ElementCompiler.Compile(User, RunOption, NoteItem, RunOption.DrawOption, new JsonObject());
        }
    }
    /// <summary>
    /// 
    /// Create page redirect
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Title"></param>
    /// <param name="Message"></param>
    /// <param name="RedirectUrl"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult ShowRedirect(AdvUser User, RunOption RunOption, Titles Title, Messages Message, string RedirectUrl, Parameters BaseDetail)
    {
        // An empty URL goes to the admin URL for logged-in users and to "/" otherwise. A URL that
        // is neither root-relative nor http/https gets the platform URL in front, with the web-app
        // URL added first for WebApp users, so "orders" becomes DefaultPlatformUrl + "orders".
        if (string.IsNullOrEmpty(RedirectUrl))
        {
            if (User.CheckLogin(RunOption))
            {
                RedirectUrl = Application.DefaultAdminUrl;
            }
            else
            {
                RedirectUrl = "/";
            }
        }
        else if (!RedirectUrl.StartsWith('/') && !RedirectUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !RedirectUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
            if (User.PlatformType == PlatformType.WebApp)
            {
                RedirectUrl = Application.DefaultWebAppUrl + Application.DefaultPlatformUrl + RedirectUrl;
            }
            else
            {
                RedirectUrl = Application.DefaultPlatformUrl + RedirectUrl;
            }
        }

        // When the app is not at the site root and a request exists, root-relative URLs get the
        // virtual host prefix unless they already begin with it, so with host "/app" the URL
        // "/admin/" becomes "/app/admin/".
        if (Application.AppVirtualHost.ToString() != "/" && RunOption.Page.Context != null && RunOption.Page.Context.Request != null && RedirectUrl.StartsWith('/') && !RedirectUrl.StartsWith(Application.AppVirtualHost))
        {
            RedirectUrl = Application.AppVirtualHost + RedirectUrl;
        }
        // A Redirect platform object, when defined, replaces the built-in page and receives
        // RedirectUrl, Title and Message through AddReplace on top of the base parameters.
        if (Application.CheckObject(User, RunOption, PlatformObject.Redirect))
        {
            using (JsonList LocalParams = new JsonArray(BaseDetail.GetList()))
            {
                LocalParams.AddReplace("RedirectUrl", RedirectUrl);
                LocalParams.AddReplace("Title", User.Title(Title));
                LocalParams.AddReplace("Message", User.Message(Message));
                return Application.OpenObject(User, RunOption, PlatformObject.Redirect, true, LocalParams);
            }
        }
        using (AdvObjectItem RedirectPage = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            RedirectPage.Items = new AdvObjectItems();
            RedirectPage.Class.Append("sp-loading-page");
            AdvObjectItem RedirectHeader = RedirectPage.Items.Add("Header", ComponentType.Division, HtmlDivisionType.NoContainer);
            RedirectHeader.Style.Append("width:100%;max-width:250px;margin:auto;min-height:250px;text-align:center");
            RedirectHeader.Class.Append("sp-loading-header");
            RedirectHeader.Items = new AdvObjectItems();
            AdvObjectItem RedirectImage = RedirectHeader.Items.Add("loading", ComponentType.Picture);
            RedirectImage.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
            RedirectImage.Class.Append("sp-loading-image");
            // The loading image comes from the business's ThemesLoading setting when present,
            // otherwise from the default loading gif.
            if (User.Business(RunOption) != null && !string.IsNullOrEmpty(User.Business(RunOption).Option.ThemesLoading))
            {
                RedirectImage.Image = new AdvObjectImage(User.Business(RunOption).Option.ThemesLoading);
            }
            else
            {
                RedirectImage.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/loading.gif"));
            }
            AdvObjectItem RedirectLabel = RedirectHeader.Items.Add("loading", ComponentType.Label);
            RedirectLabel.Value = new ActionResult(User.Message(Messages.PleaseWait));
            RedirectLabel.Class.Append("sp-loading-label");
            RedirectLabel.AddAttribute(ItemAttribute.Type, HtmlLabelType.h2);
            AdvObjectItem RedirectLink = RedirectPage.Items.Add("Link", ComponentType.Link);
            RedirectLink.Value = new ActionResult(User.Title(Titles.Redirect));
            RedirectLink.Class.Append("sp-loading-label");
            RedirectLink.Action = User.CreateUrl(RunOption, RedirectUrl);
            AdvObjectItem RedirectScript = RedirectPage.Items.Add("Header", ComponentType.JavaScript);
            // The script navigates by assigning location.href with the URL quoted in double quotes
            // through Code.Quote. The link above is a manual fallback that uses the same URL
            // through User.CreateUrl.
            RedirectScript.Value = new ActionResult("location.href=" + Code.Quote(RedirectUrl, "\"") + ",true;");
            RedirectScript.ItemIsCompiled = false;
            // Method calls switch to EmptyThemes before compiling, so the redirect page is not
            // placed inside a normal theme.
            if (RunOption.ActType == ActType.Method)
            {
                RunOption.ThemesType = ThemesType.EmptyThemes;
            }
            return ElementCompiler.Compile(User, RunOption, RedirectPage, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    public static ActionResult ShowAccess(AdvUser User, RunOption RunOption, PlatformObject Object, Titles Title, Messages Message, string Url, string BackUrl, Parameters BaseDetail)
    {
        // The access failure is logged before anything is rendered, with the platform object name
        // as detail.
        Application.Savelog(User, RunOption, LogType.Error, ResultType.Database, Title, Message, Object.ToString());
        // Shows a warning page with Access.png, the CheckAccess suggestion and a toolbar holding a
        // single Back button to BackUrl. The toolbar is disposed after the warning is built.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem BackItem = PageLinks.Items.Add("object", ComponentType.Button, HtmlButtonType.Ultra);
            BackItem.Action = User.CreateUrl(RunOption, BackUrl);
            BackItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            BackItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return ShowWarning(User, RunOption, Url, "Access.png", Title, Message, new Enum[] { Suggestions.CheckAccess }, "", "", PageLinks, BaseDetail);
        }
    }
    public static ActionResult ShowHtml(AdvUser User, RunOption RunOption, string Title, ActionResult Result)
    {
        // Output is a standalone HTML document, so theming is turned off. The document links the
        // platform stylesheet, the right-to-left stylesheet for right-to-left languages only, the
        // language stylesheet, the platform script and the language script, each tagged with
        // ApplicationVersion so that a new version changes the URLs.
        RunOption.ThemesType = ThemesType.NoneThemes;
        using (AdvHtml Html = new AdvHtml(Result))
        {
            Html.Links.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl, "/css/platform.css?ver=" + Application.ApplicationVersion), "stylesheet prefetch", "style");
            if (User.Language.IsRightToLeft)
            {
                Html.Links.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl, "/css/righttoleft.css?ver=" + Application.ApplicationVersion), "stylesheet prefetch", "style");
            }
            Html.Links.Add(UltraUrl.Combine(Application.AppVirtualHost, Application.DefaultThemesBaseUrl, "/langs/" + User.Language.LanguageName + "/base.css?ver=" + Application.ApplicationVersion), "stylesheet prefetch", "style");
            Html.Scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/platform.js?ver=" + Application.ApplicationVersion), "text/javascript");
            Html.Scripts.Add(UltraUrl.Combine(Application.AppVirtualHost, "/javascript/langs/" + User.Language.LanguageName + ".js?ver=" + Application.ApplicationVersion), "text/javascript");
            return Html.ShowHtml(User, RunOption);
        }
    }
    /// <summary>
    /// Create page preview
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Object"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="ShowSetting"></param>
    /// <returns></returns>
    public static ActionResult PreviewPage(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail, bool ShowSetting)
    {
        // The header runs first so title and URL are set, then a report preview for the object's
        // URL is appended. Its query comes from the current page parameters when there is no
        // condition, or from the condition's FilterUrl(true) when there is one.
        ActionResult _Result = PageHeader(User, RunOption, BaseDetail.GetList());
        {
            if (RunOption.Object.Condition == null)
            {
                string _ObjUrl = RunOption.Object.GetObjectUrl(RunOption, false);
                _Result.Append(AdvReportPreview.Draw(User, RunOption, BaseDetail, User.CreateVirtual(RunOption, _ObjUrl), RunOption.Page.Query(BaseDetail.GetList(), "?"), ShowSetting));
            }
            else
            {
                string _ObjUrl = RunOption.Object.GetObjectUrl(RunOption, false);
                _Result.Append(AdvReportPreview.Draw(User, RunOption, BaseDetail, User.CreateVirtual(RunOption, _ObjUrl), RunOption.Object.Condition.FilterUrl(true), ShowSetting));
            }
            // A _PreviewTheme attribute switches to CustomThemes with the named theme before Show
            // picks a template.
            if (RunOption.CheckAttribute(ObjectAttribute._PreviewTheme))
            {
                RunOption.ThemesType = ThemesType.CustomThemes;
                RunOption.Themes = RunOption.GetAttribute(ObjectAttribute._PreviewTheme);
            }
            return Show(User, RunOption, Object, _Result, BaseDetail);
        }
    }
    public static ActionResult SetPageCache(AdvUser User, RunOption RunOption, JsonList BaseDetail, ActionResult Html)
    {
        // Only runs whose status is Success and that have an action item are cached.
        if (RunOption.RunStatus == RunStatus.Success && RunOption.ActionItem != null)
        {
            switch (RunOption.ActionItem.ActionCache)
            {
                case ActionCache.NoCache:
                    {
                        break;
                    }
                case ActionCache.Partial_Memory:
                case ActionCache.Full_Memory:
                    {
                        // Memory modes store the header and HTML as a CacheItem on the action item
                        // itself and add the HTML length to the global size and count totals.
                        RunOption.ActionItem.Cache = new CacheItem(RunOption, RunOption.Page.Header, Html);
                        Application.CachingSize += Html.Length;
                        Application.CachingCount++;
                        break;
                    }
                case ActionCache.Partial_File:
                case ActionCache.Full_File:
                    {
                        // File modes key the entry by the lowercased path and query, so
                        // "/Shop/List?Page=2" and "/shop/list?page=2" share one entry. An empty
                        // key skips storing, but the size and count totals still grow.
                        string TS = RunOption.Page.PathAndQuery(RunOption, BaseDetail).ToLower();
                        if (!string.IsNullOrEmpty(TS))
                        {
                            Application.Cache.AddReplace(RunOption, RunOption.Page.Header, TS, Html);
                        }
                        Application.CachingSize += Html.Length;
                        Application.CachingCount++;
                        break;
                    }
            }
        }
        // The HTML is returned as it was passed in, so callers can chain this call after building
        // a page.
        return Html;
    }
    public static ActionResult ShowMessage(AdvUser User, RunOption RunOption, Titles Title, Messages Message, HtmlUltra ConfirmUltra, JsonList BaseDetail)
    {
        // Builds a confirmation view with the title and message as centered H1 labels, a Confirm
        // button that runs the given Ultra, and a Cancel button that closes all dialogs.
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-pt-6");
            AdvObjectItem TitleItem = Page.Items.AddByDivision("Title", ComponentType.Label, "sp-c-12");
            TitleItem.Value = new ActionResult(User.Title(Title));
            TitleItem.Class.Append("sp-center");
            TitleItem.AddAttribute(ItemAttribute.Type, HtmlLabelType.H1);
            AdvObjectItem TitleMessage = Page.Items.AddByDivision("Message", ComponentType.Label, "sp-c-12");
            TitleMessage.Value = new ActionResult(User.Message(Message));
            TitleMessage.Class.Append("sp-center");
            TitleMessage.AddAttribute(ItemAttribute.Type, HtmlLabelType.H1);
            AdvObjectItem Buttons = Page.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();
            Buttons.Class.Append("sp-mt-4");
            Buttons.Class.Append("sp-center");
            AdvObjectItem ButtonConfirm = Buttons.Items.Add("Confirm", ComponentType.Button, HtmlButtonType.Ultra);
            ButtonConfirm.Ultra = ConfirmUltra;
            ButtonConfirm.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            ButtonConfirm.Class.Append(PlatformClass.sp_btn);
            ButtonConfirm.Class.Append("sp-btn-confirm");
            AdvObjectItem ButtonCancel = Buttons.Items.Add("Cancel", ComponentType.Button, HtmlButtonType.Ultra);
            ButtonCancel.Ultra = ElementUltra.ClickCloseDialog("all");
            ButtonCancel.Title = new AdvObjectPart(User.Title(Titles.Cancel));
            ButtonCancel.Class.Append(PlatformClass.sp_btn);
            ButtonCancel.Class.Append("sp-btn-cancel");
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
        }
    }
    public static ActionResult ShowEmailThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail, ActionResult EmailContent, bool ShowPage)
    {
        // The email is wrapped only when ShowPage is true and the program has an EmailThemes
        // setting; it names a folder under the themes URL whose Default.htm is the template.
        if (ShowPage && !User.Program(RunOption).Settings.IsNullOrEmpty(SettingBase.EmailThemes))
        {
            string _pageFile = Application.DefaultThemesUrl + User.Program(RunOption).Settings.Get(SettingBase.EmailThemes) + "/Default.htm";
            if (Application.Files.Exists(User, RunOption, _pageFile))
            {
                ActionResult _pageContent = Application.Files.OpenFile(User, RunOption, _pageFile, ActionCache.Full_Memory, out ActionMessage Message);
                // Short codes are compiled in the template before the content goes in, so the
                // email content itself is not short-code compiled by this step.
                _pageContent = new ActionResult(ShortCodes.Compile(User, RunOption, _pageContent.ToString(), null, BaseDetail.GetList()));
                if (_pageContent.Contains("[Page_Content]"))
                {
                    _pageContent.Replace("[Page_Content]", EmailContent.ToString());
                    return _pageContent;
                }
                else
                {
                    // A template without "[Page_Content]", or a missing template file, is logged
                    // as a warning, and the email content is returned unwrapped.
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.Database, "ShowEmail", User.Message(Messages.ErrorNotEnoughParam), User.Message(Messages.ErrorFindItem) + "'[Page_Content]' in email themes");
                }
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Database, "ShowEmail", Application.Message(Messages.ErrorFindFile), User.Message(Messages.ErrorFindItem) + ":" + _pageFile + " email themes");
            }
        }
        return EmailContent;
    }
}
