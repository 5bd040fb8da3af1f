/*
 * Renders monitoring pages and sends support mail about errors. ShowLogs and ShowMonitor stop
 * early when logs are disabled or when Application.OnShowLogs is set. Otherwise they build markup
 * from HtmlTag or AdvObjectItem trees, draw it into one ActionResult and wrap it in a theme or
 * page shell. ShowLogs builds its status panel from AppendRow rows and its three log grids from
 * ShowLog. ShowLog styles each grid row through the case expression from OnDrawRowColor.
 * SaveUserLog and SendProLog are instance methods that pass their work on to the user-log and
 * e-mail helpers.
 */
using System;
using System.Net.Sockets;
using System.Runtime;
using System.Text;
using Microsoft.AspNetCore.Http;

public class ClientLog : Disposable {
    public ClientLog() {
    }
    /// <summary>
    /// Passes the call unchanged to UserLogHandler.SaveUserLog and returns its SqlResult; this
    /// instance holds no state of its own.
    /// </summary>
    public SqlResult SaveUserLog(AdvUser User, RunOption RunOption, JsonList BaseDetail) {
        return UserLogHandler.SaveUserLog(User, RunOption, BaseDetail);
    }
    /// <summary>
    /// Builds one two-cell row, a localized title from User.Title beside a value, and draws it at
    /// once into an ActionResult so the tags can be disposed on return. Class adds an extra style
    /// such as sp-red to flag a bad value; an empty string adds none. The AdvObjectItem serves only
    /// as the source of the Id given to every tag.
    /// </summary>
    private static ActionResult AppendRow(AdvUser User, RunOption RunOption, Titles Title, string Value, string Class, JsonList BaseDetail) {
        using (AdvObjectItem Item = new AdvObjectItem("Label", ComponentType.LabelValue)) {
            using (HtmlTag Row = new HtmlTag(Item.Id.ToString(), "div")) {
                Row.Class.Append("sp-panel-row");
                Row.Class.Append(Class);
                HtmlTag Title1 = Row.Add(Item.Id.ToString(), "div");
                Title1.Class.Append("sp-panel-title");
                Title1.InnerHtml = new ActionResult(User.Title(Title));
                HtmlTag Value2 = Row.Add(Item.Id.ToString(), "div");
                Value2.Class.Append("sp-panel-value");
                Value2.InnerHtml = new ActionResult(Value);
                return new ActionResult(Row.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail));
            }
        }
    }
    /// <summary>
    /// Builds the page in three parts: a header with the current date and time, then a row with the
    /// status panel and business panel side by side, then a row of grids for the initial,
    /// application and task logs. Each part is drawn to a string in order and appended to Result,
    /// then the whole is rendered through the Base theme.
    /// </summary>
    public static ActionResult ShowLogs(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        // Both guards run before any markup is built: a disabled option returns only a message,
        // and a registered OnShowLogs handler replaces the whole built-in page.
        if (!Application.Option.IsShowLogs) {
            return new ActionResult(User.Message(Messages.DisableLogs));
        }
        if (Application.OnShowLogs != null) {
            return Application.OnShowLogs(User, RunOption, BaseDetail.GetList());
        }
        var Result = new ActionResult(ResultType.Success);
        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Page)) {
            try {
                // The context is taken only for a known user; the Domain and Active rows further
                // down appear only when it is set.
                HttpContext HttpContext = null;
                if (User != null) {
                    HttpContext = RunOption.Page.Context;
                }
                using (HtmlTag HeaderTag = new HtmlTag(Item.Id.ToString(), "div")) {
                    HeaderTag.Class.Append("sp-head");
                    if (User.Language.IsRightToLeft) {
                        HeaderTag.Class.Append("sp-rtl");
                    }
                    HeaderTag.Class.Append("sp-mb-2 sp-rp-1");
                    HtmlTag Header1 = HeaderTag.Add(Item.Id.ToString(), "h1");
                    Header1.Class.Append("sp-center");
                    Header1.Class.Append("sp-header");
                    Header1.InnerHtml.Append("SmartPortal Monitoring");
                    HtmlTag Header2 = HeaderTag.Add(Item.Id.ToString(), "h2");
                    Header2.Class.Append("sp-center");
                    // Date and time are formatted separately in the user's calendar; the time
                    // format carries its own leading space so the two parts read as one stamp.
                    Header2.InnerHtml.Append(AdvDate.ToString(User, RunOption, User.CalendarType(RunOption), DateTime.Now, "yyyy/MM/dd"));
                    Header2.InnerHtml.Append(AdvDate.TimeToString(User.CalendarType(RunOption), DateTime.Now, " hh:mm:ss"));
                    // The header is drawn and appended to Result before the container, so it
                    // renders first.
                    Result.Append(HeaderTag.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));
                }
                using (HtmlTag ContainerTag = new HtmlTag(Item.Id.ToString(), "div")) {
                    ContainerTag.Class.Append("sp-container");
                    if (User.Language.IsRightToLeft) {
                        ContainerTag.Class.Append("sp-rtl");
                    }
                    // The column layout is written as raw opening tags into InnerHtml, so the
                    // order of appends matters. Each sp-c-6 column is opened, filled with a drawn
                    // panel and closed by a literal end tag before the next one starts.
                    ContainerTag.InnerHtml.Append("<div class=\"sp-row\">");
                    ContainerTag.InnerHtml.Append("<div class=\"sp-c-6\">");
                    using (HtmlTag Panel = new HtmlTag(Item.Id.ToString(), "div")) {
                        Panel.Class.Append("sp-panel");
                        using (HtmlTag PanelHeader = new HtmlTag(Item.Id.ToString(), "div")) {
                            PanelHeader.Class.Append("sp-panel-header");
                            PanelHeader.InnerHtml.Append(User.Title(Titles.Status));
                            Panel.InnerHtml.Append(PanelHeader.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));
                        }
                        using (HtmlTag PanelBody = new HtmlTag(Item.Id.ToString(), "div")) {
                            PanelBody.Class.Append("sp-panel-body");
                            // The status row turns red only in the Error application state; every
                            // other state uses the plain style.
                            if (Application.ApplicationState == ApplicationState.Error) {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Status, Application.ApplicationState.ToString(), "sp-red", BaseDetail.GetList()));
                            } else {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Status, Application.ApplicationState.ToString(), "", BaseDetail.GetList()));
                            }
                            if (HttpContext != null) {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Domain, Application.AppHost + ":" + HttpContext.Connection.LocalPort + Application.AppVirtualHost, "", BaseDetail.GetList()));
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Active, "(" + Application.Active + ")" + "(fix:" + Application.AppHostFixed + ")", "", BaseDetail.GetList()));
                            }
                            // A per-user host setting adds a second Domain row besides the one
                            // taken from the request.
                            if (User != null && User.HasSettings("host")) {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Domain, User.GetSettings("host"), "", BaseDetail.GetList()));
                            }
                            // The port row appears only when the setting exists and is not empty.
                            if (Application.Settings != null && !Application.Settings.IsNullOrEmpty(SettingBase.AppPort)) {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Port, Application.Settings.Get(SettingBase.AppPort).ToString(), "", BaseDetail.GetList()));
                            }
                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.ApplicationType, Application.ApplicationType.ToString(), "", BaseDetail.GetList()));
                            // Any registration state other than Registered is flagged in red.
                            if (Application.RegisterType == RegisterType.Registered) {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.RegisterType, Application.RegisterType.ToString(), "", BaseDetail.GetList()));
                            } else {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.RegisterType, Application.RegisterType.ToString(), "sp-red", BaseDetail.GetList()));
                            }

                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.PlatformVersion, Platform.PlatformVersion.ToString(), "", BaseDetail.GetList()));
                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.DatabaseVersion, Application.DataBaseVersion.ToString(), "", BaseDetail.GetList()));
                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Plugin, Application.Plugins.ToString(), "", BaseDetail.GetList()));
                            // A user id of -1 skips the user and themes rows.
                            if (User.UserId != -1) {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.User, User.UserId.ToString(), "", BaseDetail.GetList()));
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Themes, User.Themes(RunOption, RunOption.ThemesType), "", BaseDetail.GetList()));
                            }
                            // The settings, actions and services rows show only the sizes of those
                            // collections.
                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Settings, Application.Settings.Count.ToString(), "", BaseDetail.GetList()));
                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Actions, Application.Actions.Count.ToString(), "", BaseDetail.GetList()));
                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Services, Application.WebServices.Count.ToString(), "", BaseDetail.GetList()));

                            // The run mode reflects whether a debugger is attached at the time of
                            // the request, not how the code was built.
                            if (System.Diagnostics.Debugger.IsAttached) {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.RunMode, "Debug", "", BaseDetail.GetList()));
                            } else {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.RunMode, "Release", "", BaseDetail.GetList()));
                            }
                            // Any failure while reading the runtime version is swallowed, which
                            // leaves that row out instead of ending the page.
                            try {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.NetVersion, Environment.Version.ToString(), "", BaseDetail.GetList()));
                            } catch (Exception) {
                            }
                            // When the program list is null, the row shows a red Error title
                            // instead of a count.
                            if (Application.Programs != null) {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Program, Application.Programs.Count.ToString(), "", BaseDetail.GetList()));
                            } else {
                                PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Program, User.Title(Titles.Error), "sp-red", BaseDetail.GetList()));
                            }

                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Mode, Application.ApplicationMode.ToString(), "", BaseDetail.GetList()));

                            PanelBody.InnerHtml.Append(AppendRow(User, RunOption, Titles.Image, Application.DefaultImageUrl.ToString(), "", BaseDetail.GetList()));

                            Panel.InnerHtml.Append(PanelBody.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));
                        }
                        ContainerTag.InnerHtml.Append(Panel.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));
                    }
                    ContainerTag.InnerHtml.Append("</div>");
                    ContainerTag.InnerHtml.Append("<div class=\"sp-c-6\">");
                    using (HtmlTag NotificationPanel = new HtmlTag(Item.Id.ToString(), "div")) {
                        NotificationPanel.Class.Append("sp-panel");
                        if (User.Language.IsRightToLeft) {
                            NotificationPanel.Class.Append("sp-rtl");
                        }
                        HtmlTag NotificationHeader = NotificationPanel.Add(Item.Id.ToString(), "div");
                        NotificationHeader.Class.Append("sp-panel-header");
                        NotificationHeader.InnerHtml.Append(User.Title(Titles.Business));
                        HtmlTag NotificationBody = NotificationPanel.Add(Item.Id.ToString(), "div");
                        NotificationBody.Class.Append("sp-panel-body");
                        // The business is looked up twice. When found, its own Showlogs output
                        // fills the panel; otherwise a not-found message does.
                        if (User.Business(RunOption) != null) {
                            NotificationBody.InnerHtml.Append(User.Business(RunOption).Showlogs(User, RunOption, BaseDetail));
                        } else {
                            NotificationBody.InnerHtml.Append(User.Message(Messages.ErrorFindBusiness));
                        }
                        ContainerTag.InnerHtml.Append(NotificationPanel.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));
                    }
                    ContainerTag.InnerHtml.Append("</div>");
                    ContainerTag.InnerHtml.Append("</div>");
                    // The second row holds three full panels, each a grid built by ShowLog from
                    // the ToData output of InitialLog, ApplicationLog and TaskLog in turn.
                    ContainerTag.InnerHtml.Append("<div class=\"sp-row\">");
                    using (HtmlTag InitialPanel = new HtmlTag(Item.Id.ToString(), "div")) {
                        InitialPanel.Class.Append("sp-panel");
                        if (User.Language.IsRightToLeft) {
                            InitialPanel.Class.Append("sp-rtl");
                        }
                        HtmlTag InitialHeader = InitialPanel.Add(Item.Id.ToString(), "div");
                        InitialHeader.Class.Append("sp-panel-header");
                        InitialHeader.InnerHtml.Append(User.Title(Titles.Initial));
                        HtmlTag InitialBody = InitialPanel.Add(Item.Id.ToString(), "div");
                        InitialBody.Class.Append("sp-panel-body");
                        InitialBody.InnerHtml.Append(ShowLog(User, RunOption, Application.InitialLog.ToData(User, RunOption), BaseDetail.GetList()));
                        ContainerTag.InnerHtml.Append(InitialPanel.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));
                    }
                    using (HtmlTag WebPanel = new HtmlTag(Item.Id.ToString(), "div")) {
                        WebPanel.Class.Append("sp-panel");
                        if (User.Language.IsRightToLeft) {
                            WebPanel.Class.Append("sp-rtl");
                        }
                        HtmlTag WebHeader = WebPanel.Add(Item.Id.ToString(), "div");
                        WebHeader.Class.Append("sp-panel-header");
                        WebHeader.InnerHtml.Append(User.Title(Titles.Log));
                        HtmlTag WebBody = WebPanel.Add(Item.Id.ToString(), "div");
                        WebBody.Class.Append("sp-panel-body");
                        WebBody.InnerHtml.Append(ShowLog(User, RunOption, Application.ApplicationLog.ToData(User, RunOption), BaseDetail.GetList()));
                        ContainerTag.InnerHtml.Append(WebPanel.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));
                    }
                    using (HtmlTag TaskPanel = new HtmlTag(Item.Id.ToString(), "div")) {
                        TaskPanel.Class.Append("sp-panel");
                        if (User.Language.IsRightToLeft) {
                            TaskPanel.Class.Append("sp-rtl");
                        }
                        HtmlTag TaskHeader = TaskPanel.Add(Item.Id.ToString(), "div");
                        TaskHeader.Class.Append("sp-panel-header");
                        TaskHeader.InnerHtml.Append(User.Title(Titles.Task));
                        HtmlTag TaskBody = TaskPanel.Add(Item.Id.ToString(), "div");
                        TaskBody.Class.Append("sp-panel-body");
                        TaskBody.InnerHtml.Append(ShowLog(User, RunOption, Application.TaskLog.ToData(User, RunOption), BaseDetail.GetList()));
                        ContainerTag.InnerHtml.Append(TaskPanel.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));
                    }
                    Result.Append(ContainerTag.Draw(User, RunOption, RunOption.DrawOption, BaseDetail: BaseDetail.GetList()));

                    // After the container, the garbage collector's memory info is appended in its
                    // string form.
                    var SizeInBytes = GC.GetGCMemoryInfo();
                    Result.Append(SizeInBytes.ToString());
                }
            } catch (Exception E) {
                // An exception appends only its message; markup already appended stays in Result.
                Result.Append(E.Message);
            }
        }
        // These settings are applied before rendering whichever way the body was built. The
        // response is not compressed, not cached, and drawn with the empty theme around the Base
        // template.
        Application.ResponseCompress = false;
        RunOption.Page.CacheType = CacheType.NoCache;
        RunOption.ThemesType = ThemesType.EmptyThemes;
        return ThemesCompiler.Themes(User, RunOption, BaseDetail.GetList(), "Base", Result, "");
    }
    /// <summary>
    /// Renders an AdvData table as a multi-line grid with five fixed columns, added under the names
    /// Row, LogType, LogTitle, LogDate and LogText. ItemWidth sets their widths from 35 to 250. The
    /// item collection and the grid are disposed once ElementCompiler has returned the markup.
    /// </summary>
    public static ActionResult ShowLog(AdvUser User, RunOption RunOption, AdvData Data, JsonList BaseDetail) {
        using (AdvObjectItems AdvItem = new AdvObjectItems()) {
            AdvObjectItem AdvItemRow = AdvItem.Add("Row", ComponentType.Label);
            AdvItemRow.Title = User.Title(Titles.Row);
            // The row column has no value of its own; its value is the template expression
            // [inc(_Index)], passed to the compiler along with the grid.
            AdvItemRow.Value = new ActionResult("[inc(_Index)]");
            AdvItemRow.ItemWidth = 35;
            AdvItemRow.Class.Append("sp-center");
            AdvObjectItem AdvItemLogType = AdvItem.Add("LogType", ComponentType.Label);
            AdvItemLogType.Title = User.Title(Titles.Type);
            AdvItemLogType.ItemWidth = 75;
            AdvObjectItem AdvItemLogTitle = AdvItem.Add("LogTitle", ComponentType.Label);
            AdvItemLogTitle.Title = User.Title(Titles.Title);
            AdvItemLogTitle.ItemWidth = 100;
            AdvObjectItem AdvItemLogDate = AdvItem.Add("LogDate", ComponentType.DatePicker);
            AdvItemLogDate.Title = User.Title(Titles.Date);
            AdvItemLogDate.FieldType = FieldType.DateTime;
            AdvItemLogDate.ItemWidth = 120;
            AdvObjectItem AdvItemLogText = AdvItem.Add("LogText", ComponentType.Label);
            AdvItemLogText.Title = User.Title(Titles.Text);
            AdvItemLogText.ItemWidth = 250;
            using (AdvObjectItem AdvAttributes = new AdvObjectItem("Grid", ComponentType.Grid)) {
                AdvAttributes.AddAttribute(ItemAttribute._IsMultiLine, true.ToString());
                AdvAttributes.Items = AdvItem;
                AdvAttributes.Data = Data;
                // The OnDrawRow event receives the case expression as text, so each row's style
                // follows its log type.
                AdvAttributes.AddEvent(ItemEvent.OnDrawRow, OnDrawRowColor().ToString());
                return ElementCompiler.Compile(User, RunOption, AdvAttributes, RunOption.DrawOption, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Builds one CASE expression over logType with four WHEN branches. Error, Warning, Notice and
    /// Information each set a _Style detail with a bottom border and a background drawn from the
    /// theme's colour variables. The single [/CASE] closes only after the last branch, so the
    /// branches must be appended as one chain; any other log type matches no branch.
    /// </summary>
    private static ActionResult OnDrawRowColor() {
        ActionResult Result = new ActionResult("[CASE][logType][WHEN]Error[THEN]" + "[DETAIL]_Style[DATA]border-bottom:2px solid var(--danger);background:var(--danger-lighten)[/DATA][/DETAIL]");
        Result.Append("[WHEN]Warning[THEN]" + "[DETAIL]_Style[DATA]border-bottom:2px solid var(--error);background:var(--error-lighten)[/DATA][/DETAIL]");
        Result.Append("[WHEN]Notice[THEN]" + "[DETAIL]_Style[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA][/DETAIL]");
        Result.Append("[WHEN]Information[THEN]" + "[DETAIL]_Style[DATA]border-bottom:2px solid var(--information);background:var(--info-lighten)[/DATA][/DETAIL][/CASE]");
        return Result;
    }
    /// <summary>
    /// Mails the error to the business's support address when one is set; without a business or an
    /// address it does nothing. Any exception while building or sending is logged as a warning
    /// under this method's name and is not rethrown.
    /// </summary>
    public void SendProLog(AdvUser User, RunOption RunOption, string LogTitle, string LogText) {
        try {
            var Business = User.Business(RunOption);
            if (Business != null && !string.IsNullOrEmpty(Business.Option.SupportEmail)) {
                JsonList EmailInfo = new JsonArray();
                EmailInfo.Add("EmailAddress", Business.Option.SupportEmail);
                StringBuilder Mail = new StringBuilder();
                HttpContext Context = RunOption.Page.Context;
                // With a request context, the title and body name the request host and the body
                // also lists the query string; otherwise Application.AppHost stands in for the
                // site.
                if (Context != null && Context.Request.Path != null) {
                    EmailInfo.Add("EmailTitle", "web Site :" + Context.Request.Host.Value);
                    Mail.Append("web Site :" + Context.Request.Host.Value + "<br/>Query :" + Context.Request.Query + "<br/>");
                } else {
                    EmailInfo.Add("EmailTitle", Application.AppHost);
                    Mail.Append("web Site :" + Application.AppHost + "<br/>");
                }
                // The body is HTML: the site, the local date and time, then the error title and
                // note, joined by <br/> tags.
                EmailInfo.Add("EmailText", Mail + "Date :" + DateTime.Now.ToLongDateString() + "-" + DateTime.Now.ToLongTimeString() + "<br/>" + "Error Title : " + LogTitle + "<br/>" + "Error Note : " + LogText);

                AdvEmail QueueMail = new AdvEmail();
                QueueMail.SendEmail(User, RunOption, EmailInfo);
            }

        } catch (Exception e) {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Notice, "", nameof(SendProLog), e.Message);
        }
    }
    /// <summary>
    /// Builds a row of links, one per business, then a grid of request counters for one chosen
    /// business, and wraps it with UltraPage.ShowHtml under the Monitor title. It uses the same two
    /// guards as ShowLogs. With no businesses at all, only an error message is shown.
    /// </summary>
    public static ActionResult ShowMonitor(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        if (!Application.Option.IsShowLogs) {
            return new ActionResult(User.Message(Messages.DisableLogs));
        }
        if (Application.OnShowLogs != null) {
            return Application.OnShowLogs(User, RunOption, BaseDetail.GetList());
        }
        var Result = new ActionResult(ResultType.Success);
        var All = User.Businesses(RunOption);
        if (All != null && All.Count > 0) {
            using (AdvObjectItem MonitorPage = new AdvObjectItem("Page", ComponentType.Division)) {
                MonitorPage.Items = new AdvObjectItems();
                MonitorPage.Class.Append("sp-c-12");
                AdvObjectItem SectionMonitorPage = MonitorPage.Items.Add("Section", ComponentType.Section);
                SectionMonitorPage.Items = new AdvObjectItems();
                // The section's Data is the business list, and the link item below uses
                // [BusinessId] and [BusinessName] placeholders that refer to fields of that data
                // to build each /platform/monitor/ link.
                SectionMonitorPage.Data = All.ToData(User, RunOption);
                SectionMonitorPage.Class.Append("sp-r");
                AdvObjectItem Row1 = SectionMonitorPage.Items.Add("[BusinessId]", ComponentType.Link);
                Row1.Action = new ActionResult("/platform/monitor/[BusinessName]/");
                Row1.Value = new ActionResult("[BusinessName]");
                Row1.Class.Append("sp-c-2");
                Result.Append(ElementCompiler.Compile(User, RunOption, MonitorPage, RunOption.DrawOption, BaseDetail.GetList()));
            }
            // The business is picked in this order. First, the value Code.GetActionType reads
            // against the monitor path, looked up by name in All. If that value is empty, the
            // user's own business. If there is none, the first business in All.
            var BusinessType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultPlatformUrl + "/monitor/");
            Business Business = null;
            if (!string.IsNullOrEmpty(BusinessType)) {
                Business = All[BusinessType];
            } else if (User.Business(RunOption) != null) {
                Business = User.Business(RunOption);
            } else {
                Business = All.GetIndex(0);
            }
            // If the choice yields no business, a not-found message replaces the counters.
            if (Business != null) {
                // Seventeen counters are gathered, each as a name, a value and a localized title;
                // the list is disposed after the grid is compiled.
                using (JsonList RequestCount = new JsonArray()) {
                    RequestCount.Add("DefaultCount", Business.RequestCount.DefaultCount.ToString(), User.Title(Titles.DefaultPage));
                    RequestCount.Add("ImageRequest", Business.RequestCount.ImageRequest.ToString(), User.Title(Titles.ImageRequest));
                    RequestCount.Add("SpecialImageRequest", Business.RequestCount.SpecialImageRequest.ToString(), User.Title(Titles.SpecialImage));
                    RequestCount.Add("PageRequest", Business.RequestCount.PageRequest.ToString(), User.Title(Titles.PageRequest));
                    RequestCount.Add("ErrorRequest", Business.RequestCount.ErrorRequest.ToString(), User.Title(Titles.ErrorRequest));
                    RequestCount.Add("MediaRequest", Business.RequestCount.MediaRequest.ToString(), User.Title(Titles.MediaRequest));
                    RequestCount.Add("DocumentRequest", Business.RequestCount.DocumentRequest.ToString(), User.Title(Titles.DocumentRequest));
                    RequestCount.Add("ZipRequest", Business.RequestCount.ZipRequest.ToString(), User.Title(Titles.ZipRequest));
                    RequestCount.Add("HtmlRequest", Business.RequestCount.HtmlRequest.ToString(), User.Title(Titles.HtmlRequest));
                    RequestCount.Add("ThemesRequest", Business.RequestCount.ThemesRequest.ToString(), User.Title(Titles.ThemesRequest));
                    RequestCount.Add("BaseFileRequest", Business.RequestCount.BaseFileRequest.ToString(), User.Title(Titles.FileRequest));
                    RequestCount.Add("SpecialFileRequest", Business.RequestCount.SpecialFileRequest.ToString(), User.Title(Titles.SpecialFile));
                    RequestCount.Add("RewriteRequest", Business.RequestCount.RewriteRequest.ToString(), User.Title(Titles.RewriteRequest));
                    RequestCount.Add("LoadObject", Business.RequestCount.LoadObject.ToString(), User.Title(Titles.LoadObject));
                    RequestCount.Add("FetchObject", Business.RequestCount.FetchObject.ToString(), User.Title(Titles.FetchObject));
                    RequestCount.Add("LoadFile", Business.RequestCount.LoadFile.ToString(), User.Title(Titles.LoadFile));
                    RequestCount.Add("FetchFile", Business.RequestCount.FetchFile.ToString(), User.Title(Titles.FetchFile));
                    using (AdvObjectItem ShowRequestCountPage = new AdvObjectItem("Page", ComponentType.Division)) {
                        ShowRequestCountPage.Items = new AdvObjectItems();
                        ShowRequestCountPage.Class.Append("sp-c-12");
                        AdvObjectItem Header = ShowRequestCountPage.Items.Add("Header", ComponentType.Division);
                        Header.Value = new ActionResult(User.Title(Titles.Request));
                        Header.Class.Append("sp-header");
                        // Each counter adds two sibling divisions to the page: a sp-c-3 division
                        // under its own name, and a sp-row panel holding its title and value.
                        foreach (JsonItem Item in RequestCount) {
                            AdvObjectItem RequestRowTag = ShowRequestCountPage.Items.Add(Item.Name, ComponentType.Division);
                            RequestRowTag.Class.Append("sp-c-3");
                            RequestRowTag.Items = new AdvObjectItems();
                            AdvObjectItem RequestPanelTag = ShowRequestCountPage.Items.Add("Row", ComponentType.Division);
                            RequestPanelTag.Class.Append("sp-row");
                            RequestPanelTag.Items = new AdvObjectItems();
                            AdvObjectItem RequestTitleTag = RequestPanelTag.Items.Add("Title", ComponentType.Division);
                            RequestTitleTag.Class.Append("sp-title");
                            RequestTitleTag.Value = new ActionResult(Item.Title);
                            AdvObjectItem RequestValueTag = RequestPanelTag.Items.Add("value", ComponentType.Division);
                            RequestValueTag.Class.Append("sp-value");
                            RequestValueTag.Value = new ActionResult(Item.ToString());
                        }
                        // The counter list is passed as the compile detail in place of the page
                        // parameters.
                        Result.Append(ElementCompiler.Compile(User, RunOption, ShowRequestCountPage, RunOption.DrawOption, RequestCount));
                    }
                }
            }
            else {
                Result.Append(User.Message(Messages.ErrorFindBusiness));
            }
        } else {
            Result.Append(User.Message(Messages.ErrorExistBusiness));
        }
        // Every path past the guards ends here, so links, counters and error messages are all
        // shown inside the same page shell.
        return UltraPage.ShowHtml(User, RunOption, User.Title(Titles.Monitor), Result);
    }
    /// <summary>
    /// Holds nothing of its own to release; it sets the disposed flag once and passes on to the
    /// base class.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            disposed = true;
        }
        base.Dispose(true);
    }
}
