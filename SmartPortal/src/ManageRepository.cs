/*
 * Draws the repository administration page and routes its sub-pages by the action type that
 * Code.GetActionType returns for the request. The empty action type builds a summary card of
 * platform, application and business details and three button sections, then compiles them into
 * one page with a Back link. Each named action type is handed to the Draw method of a matching
 * ManageRepository class. Business details come from GetRepositoryBusiness, which keeps the last
 * repository record in the static Current field and queries RepositoryBusiness again only when the
 * user's business code differs from the cached one.
 */
using SmartPlatform;

public static class ManageRepository
{
    /// <summary>
    /// Root path used for registration, the action-type lookup, the sub-page button URLs and the
    /// backurl parameter of the Upgrade link.
    /// </summary>
    private static string BaseUrl = "/admin/repository/";
    /// <summary>
    /// Registers ManageRepository under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registers Draw for the view action type only, requires a signed-in user and draws with
        // the admin theme.
        ActionItem itm = Application.Add("platform.ManageRepository", "ManageRepository", Draw, new ActionType[] { ActionType.View }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/repository.png");
        itm.ActTitle = new AdvObjectPart("language.ManageRepository");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Platform;
    }
    /// <summary>
    /// This static field persists for the life of the process. The business resolved here is
    /// reused only for later callers of the same business.
    /// </summary>
    private static BusinessInfo? Current;

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // An empty string builds the summary page here. Each named value passes the same arguments
        // to another class's Draw and returns that result unchanged.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "":
                {
                    // The page is refused when no business comes back for the user's BusinessId or
                    // its code is null or empty, because GetRepositoryBusiness later looks up the
                    // repository record by a business code.
                    Business? Inf = User.Business(RunOption, User.BusinessId);
                    if (Inf == null || string.IsNullOrEmpty(Inf.BusinessCode))
                    {
                        // The log entry records the id that failed, e.g. "BusinessId is 12".
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.NoResult, "", User.Message(Messages.NotData), "BusinessId is " + User.BusinessId.ToString());
                        return UltraPage.ShowError(User, RunOption, Messages.NoCommentFound, User.Message(Messages.NotData), Suggestions.Contact);
                    }
                    using AdvObjectItem SummaryItem = new AdvObjectItem("Page", ComponentType.Division);
                    {
                        SummaryItem.Items = new AdvObjectItems();
                        // The card holds SummaryWrapper, which holds three sp-c-4 columns in
                        // order: platform and application details, business details, then an
                        // image.
                        AdvObjectItem Repository = SummaryItem.Items.Add("Summary", ComponentType.Container, HtmlCardType.card);
                        Repository.Items = new AdvObjectItems();
                        Repository.Class.Append("sp-mx-2");
                        Repository.Class.Append("sp-rp-2");
                        AdvObjectItem RepositoryDivision = Repository.Items.Add("SummaryWrapper", ComponentType.Division, HtmlDivisionType.container);
                        RepositoryDivision.Items = new AdvObjectItems();
                        //Add Platform page data
                        AdvObjectItem PlatformDivision = RepositoryDivision.Items.Add("SummaryLeft", ComponentType.Division, HtmlDivisionType.container);
                        PlatformDivision.Items = new AdvObjectItems();
                        PlatformDivision.Class.Append("sp-c-4");
                        AdvObjectItem PlatformPage = PlatformDivision.Items.Add("SummaryPage", ComponentType.Division);
                        PlatformPage.Items = new AdvObjectItems();
                        AdvObjectItem PlatformHead = PlatformPage.Items.Add("PlatformTitle", ComponentType.SpanText);
                        PlatformHead.Title = new AdvObjectPart(User.Title(Titles.Platform));
                        // The heading takes its Title and its Value from the same localized
                        // platform title.
                        PlatformHead.Value = new ActionResult(User.Title(Titles.Platform));
                        PlatformHead.Class.Append("sp-color-primary");
                        PlatformHead.Class.Append("sp-font-bold");
                        // Each Meta item pairs a localized title with a value. The platform code
                        // and version come from the static Platform members.
                        AdvObjectItem PlatformCode = PlatformPage.Items.Add("PlatformCode", ComponentType.Meta);
                        PlatformCode.Value = new ActionResult(Platform.PlatformCode);
                        PlatformCode.Title = new AdvObjectPart(User.Title(Titles.Code));
                        AdvObjectItem PlatformVersion = PlatformPage.Items.Add("PlatformVersion", ComponentType.Meta);
                        PlatformVersion.Value = new ActionResult(Platform.PlatformVersion);
                        PlatformVersion.Title = new AdvObjectPart(User.Title(Titles.Version));
                        //Add Application page data
                        AdvObjectItem ApplicationHead = PlatformPage.Items.Add("ApplicationTitle", ComponentType.SpanText);
                        ApplicationHead.Value = new ActionResult(User.Title(Titles.Application));
                        ApplicationHead.Value = new ActionResult(User.Title(Titles.Application));
                        ApplicationHead.Class.Append("sp-color-primary");
                        ApplicationHead.Class.Append("sp-font-bold");
                        // The application rows go into the same SummaryPage division as the
                        // platform rows. Their code, version and name are read from the static
                        // Application members, so they describe the running application and not
                        // the user's business.
                        AdvObjectItem ApplicationCode = PlatformPage.Items.Add("ApplicationCode", ComponentType.Meta);
                        ApplicationCode.Value = new ActionResult(Application.ApplicationCode);
                        ApplicationCode.Title = new AdvObjectPart(User.Title(Titles.Code));
                        AdvObjectItem ApplicationVersion = PlatformPage.Items.Add("ApplicationVersion", ComponentType.Meta);
                        ApplicationVersion.Value = new ActionResult(Application.ApplicationVersion);
                        ApplicationVersion.Title = new AdvObjectPart(User.Title(Titles.Version));
                        AdvObjectItem ApplicationName = PlatformPage.Items.Add("ApplicationName", ComponentType.Meta);
                        ApplicationName.Value = new ActionResult(Application.ApplicationName);
                        ApplicationName.Title = new AdvObjectPart(User.Title(Titles.Name));
                        //Add Summary Right 
                        AdvObjectItem SourceDivision = RepositoryDivision.Items.Add("SummaryRight", ComponentType.Division, HtmlDivisionType.container);
                        SourceDivision.Items = new AdvObjectItems();
                        SourceDivision.Class.Append("sp-c-4");
                        AdvObjectItem SourcePage = SourceDivision.Items.Add("SummaryRightPage", ComponentType.Division);
                        SourcePage.Items = new AdvObjectItems();
                        // This returns the cached business only when it matches the user's current one.
                        // Message is always set, and on a cache hit it is a Found success.
                        BusinessInfo? Business = GetRepositoryBusiness(User, RunOption, out ActionMessage Message);
                        AdvObjectItem SourceHead = SourcePage.Items.Add("BusinessHeader", ComponentType.SpanText);
                        SourceHead.Value = new ActionResult(User.Title(Titles.Business));
                        SourceHead.Value = new ActionResult(User.Title(Titles.Business));
                        SourceHead.Class.Append("sp-color-primary");
                        SourceHead.Class.Append("sp-font-bold");
                        // With a record, four Meta rows show its code, its active flag as text,
                        // its name and its title. Without a record, a single row shows the Note of
                        // the Message that GetRepositoryBusiness set, under the Header title.
                        if (Business != null)
                        {
                            AdvObjectItem SPC = SourcePage.Items.Add("BusinessCode", ComponentType.Meta);
                            SPC.Value = new ActionResult(Business.BusinessCode);
                            SPC.Title = new AdvObjectPart(User.Title(Titles.Code));
                            AdvObjectItem SPA = SourcePage.Items.Add("BusinessActive", ComponentType.Meta);
                            SPA.Value = new ActionResult(Business.BusinessActive.ToString());
                            SPA.Title = new AdvObjectPart(User.Title(Titles.Active));
                            AdvObjectItem SPN = SourcePage.Items.Add("BusinessName", ComponentType.Meta);
                            SPN.Value = new ActionResult(Business.BusinessName);
                            SPN.Title = new AdvObjectPart(User.Title(Titles.Name));
                            AdvObjectItem SPT = SourcePage.Items.Add("BusinessTitle", ComponentType.Meta);
                            SPT.Value = new ActionResult(Business.BusinessTitle);
                            SPT.Title = new AdvObjectPart(User.Title(Titles.Title));
                        }
                        else
                        {
                            AdvObjectItem SPM = SourcePage.Items.Add("Message", ComponentType.Meta);
                            SPM.Value = new ActionResult(Message.Note.ToString());
                            SPM.Title = new AdvObjectPart(User.Title(Titles.Header));
                        }
                        // The image column is the third child of SummaryWrapper and shows a fixed
                        // theme picture.
                        AdvObjectItem RepositoryImage = RepositoryDivision.Items.Add("SummaryImage", ComponentType.Division, HtmlDivisionType.container);
                        RepositoryImage.Items = new AdvObjectItems();
                        RepositoryImage.Class.Append("sp-c-4");
                        AdvObjectItem ImageRepository = RepositoryImage.Items.Add("SummaryImagePicture", ComponentType.Image);
                        ImageRepository.Class.Append("sp-c-4");
                        // The picture path is used as written and is not passed through CreateIcon
                        // the way the Back icon is.
                        ImageRepository.Image = new AdvObjectImage("/themes/base/images/repository.png");

                        //Add Task Page
                        AdvObjectItem Task = SummaryItem.Items.Add("tasks", LayoutElementType.StackedComponent);
                        // The Task, Analyze and Upgrade sections are added to SummaryItem itself,
                        // so they are siblings of the card and sit outside its three columns.
                        Task.Items = new AdvObjectItems();
                        AdvObjectItem TitleTask = Task.Items.Add("Title", ComponentType.SpanText);
                        // Section titles are looked up by key through User.Language.GetString,
                        // while the subtitle values are fixed English strings.
                        TitleTask.Title = new AdvObjectPart(User.Language.GetString("tasks"));
                        TitleTask.Value = new ActionResult("Tasks for Updates");
                        AdvObjectItem ButtonTask = Task.Items.Add("Buttons", ComponentType.ContainerGroup);
                        ButtonTask.Items = new AdvObjectItems();
                        // CreateUrl builds each pull-up button's address from BaseUrl and a
                        // sub-path, here /task/.
                        AdvObjectItem Check = ButtonTask.Items.Add("Check", SystemElementType.AppPullUpButton);
                        Check.Action = User.CreateUrl(RunOption, BaseUrl, "/task/");
                        Check.Title = new AdvObjectPart(User.Title(Titles.Task));
                        Check.AddAttribute(ItemAttribute.IconAlt, "ultra");
                        // Reassigning Check does not remove the task button from ButtonTask.Items.
                        // It only points the variable at the new history button so it can be set
                        // up.
                        Check = ButtonTask.Items.Add("history", SystemElementType.AppPullUpButton);
                        Check.Action = User.CreateUrl(RunOption, BaseUrl, "/history/");
                        Check.Title = new AdvObjectPart(User.Title(Titles.History));
                        Check.AddAttribute(ItemAttribute.IconAlt, "ultra");

                        //Add Analyze Page 
                        AdvObjectItem AnalyzeSection = SummaryItem.Items.Add("Analyze", LayoutElementType.StackedComponent);
                        AnalyzeSection.Items = new AdvObjectItems();
                        AdvObjectItem TitleAnalyzeSection = AnalyzeSection.Items.Add("Title", ComponentType.SpanText);
                        TitleAnalyzeSection.Title = new AdvObjectPart(User.Language.GetString("Business"));
                        TitleAnalyzeSection.Value = new ActionResult("Analyze Business, Application, Programs and Plugin");
                        //ButtonAnalyzeSection
                        AdvObjectItem ButtonAnalyzeSection = AnalyzeSection.Items.Add("Buttons", ComponentType.ContainerGroup);
                        // The Summary variable is reused for six buttons in turn, each pointing at
                        // its own sub-path of BaseUrl: summary, platform, Application, Program,
                        // plugin and business.
                        ButtonAnalyzeSection.Items = new AdvObjectItems();
                        AdvObjectItem Summary = ButtonAnalyzeSection.Items.Add("business", SystemElementType.AppPullUpButton);
                        Summary.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/");
                        Summary.Title = new AdvObjectPart(User.Title(Titles.Summary));
                        Summary.AddAttribute(ItemAttribute.IconAlt, "ultra");
                        Summary = ButtonAnalyzeSection.Items.Add("platform", SystemElementType.AppPullUpButton);
                        Summary.Action = User.CreateUrl(RunOption, BaseUrl, "/platform/");
                        Summary.Title = new AdvObjectPart(User.Language.GetString("platform"));
                        Summary.AddAttribute(ItemAttribute.IconAlt, "ultra");
                        Summary = ButtonAnalyzeSection.Items.Add("Programs", SystemElementType.AppPullUpButton);
                        Summary.Action = User.CreateUrl(RunOption, BaseUrl, "/Application/");
                        Summary.Title = new AdvObjectPart(User.Language.GetString("Application"));
                        Summary.AddAttribute(ItemAttribute.IconAlt, "ultra");
                        Summary = ButtonAnalyzeSection.Items.Add("Programs", SystemElementType.AppPullUpButton);
                        Summary.Action = User.CreateUrl(RunOption, BaseUrl, "/Program/");
                        Summary.Title = new AdvObjectPart(User.Language.GetString("Programs"));
                        Summary.AddAttribute(ItemAttribute.IconAlt, "ultra");
                        Summary = ButtonAnalyzeSection.Items.Add("plugin", SystemElementType.AppPullUpButton);
                        Summary.Action = User.CreateUrl(RunOption, BaseUrl, "/plugin/");
                        Summary.Title = new AdvObjectPart(User.Title(Titles.Plugin));
                        Summary.AddAttribute(ItemAttribute.IconAlt, "ultra");
                        Summary = ButtonAnalyzeSection.Items.Add("business", SystemElementType.AppPullUpButton);
                        Summary.Action = User.CreateUrl(RunOption, BaseUrl, "/business/");
                        Summary.Title = new AdvObjectPart(User.Title(Titles.Business));
                        Summary.AddAttribute(ItemAttribute.IconAlt, "ultra");

                        AdvObjectItem Directory = SummaryItem.Items.Add("Upgrade", LayoutElementType.StackedComponent);
                        Directory.Items = new AdvObjectItems();
                        AdvObjectItem TitleDirectory = Directory.Items.Add("Title", ComponentType.SpanText);
                        TitleDirectory.Title = new AdvObjectPart(User.Language.GetString("Update"));
                        TitleDirectory.Value = new ActionResult("Upgrade Platform Online or Offline");
                        AdvObjectItem ButtonDirectory = Directory.Items.Add("Buttons", ComponentType.ContainerGroup);
                        ButtonDirectory.Items = new AdvObjectItems();
                        AdvObjectItem New = ButtonDirectory.Items.Add("Upgrade", SystemElementType.AppPullUpButton);
                        // This address passes BaseUrl as the backurl value, giving
                        // /admin/Upgrade/?backurl=/admin/repository/ before CreateUrl processes
                        // it.
                        New.Action = User.CreateUrl(RunOption, "/admin/Upgrade/?backurl=" + BaseUrl);
                        New.Title = new AdvObjectPart(User.Language.GetString("Upgrade"));
                        New.AddAttribute(ItemAttribute.IconAlt, "ultra");
                        using AdvObjectItem DataItem = new AdvObjectItem("PageLinks", ComponentType.PageCommandButton);
                        {
                            DataItem.Items = new AdvObjectItems();
                            AdvObjectItem BackButton = DataItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.page);
                            // Back targets the application list here whatever the current program
                            // is.
                            BackButton.Action = User.CreateUrl(RunOption, "/admin/application/");
                            BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                            BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                            // SummaryItem is compiled inline as the page body and DataItem
                            // supplies the Back link. Both using declarations dispose their items
                            // only after ShowPage has produced its result.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, SummaryItem, RunOption.DrawOption, null, BaseDetail.GetList()), "", "Repository", "", "", DataItem, BaseDetail);
                        }
                    }
                }
            case "history":
                {
                    return ManageRepositoryHistory.Draw(User, RunOption, BaseDetail);
                }
            case "summary":
                {
                    return ManageRepositorySummary.Draw(User, RunOption, BaseDetail);
                }
            case "program":
                {
                    return ManageRepositoryProgram.Draw(User, RunOption, BaseDetail);
                }
            case "business":
                {
                    return ManageRepositoryBusiness.Draw(User, RunOption, BaseDetail);
                }
            case "plugin":
                {
                    return ManageRepositoryPlugin.Draw(User, RunOption, BaseDetail);
                }
            case "application":
                {
                    return ManageRepositoryApplication.Draw(User, RunOption, BaseDetail);
                }
            case "task":
                {
                    return ManageRepositoryTasks.Draw(User, RunOption, BaseDetail);
                }
            case "platform":
                {
                    return ManageRepositoryPlatform.Draw(User, RunOption, BaseDetail);
                }
            default:
                {
                    // Any action type not matched above gets the no-default-action message as its
                    // result.
                    return new(User.Message(Messages.NoDefaultActionSetFoundOnSelectedObject));
                }
        }
    }

    /// <summary>
    /// Returns the repository record for the user's business and caches it in Current. A call
    /// queries RepositoryBusiness again when the cached record belongs to another business.
    /// </summary>
    public static BusinessInfo? GetRepositoryBusiness(AdvUser User, RunOption RunOption, out ActionMessage Message)
    {
        // The cached record is read once into a local, so the comparison and the return use the
        // same value.
        BusinessInfo? Found = Current;
        // A miss occurs when nothing is cached or the cached code differs from the user's current
        // business code. For example, with Current holding code A, a user of business B misses and
        // replaces the record, and the next user of A misses again.
        if (Found == null || Found.BusinessCode != User.Business(RunOption)?.BusinessCode)
        {
            Business Business = User.Business(RunOption)!;
            // On a miss, the out Message is whatever RepositoryBusiness.Get sets for that code.
            Found = RepositoryBusiness.Get(User, RunOption, Business.BusinessCode, out Message);
            // The result is stored even when it is null, which empties the cache so the next call
            // queries again.
            Current = Found;
            return Found;
        }
        else
        {
            // A hit makes no query. The cached record is handed to whichever caller has a matching
            // business code.
            Message = new(ResultType.Success, Messages.Found);
            return Found;
        }
    }
}
