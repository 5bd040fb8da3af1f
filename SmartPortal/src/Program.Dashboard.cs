/*
 * Serves the admin pages for a program's dashboards under one fixed base path. It lists a
 * program's boards as cards, draws the insert, option, copy and delete forms, and handles what
 * they post back. Draw is the single entry point: it reads an action word from the request and
 * either answers without a board (listing, insert, save, refresh-all, design) or first resolves
 * ProgramBoardId against SelectProgram.Dashboards, loading the board's items if it has none, and
 * then dispatches a board action. Form builders produce AdvObjectItem trees that ElementCompiler
 * or UltraPage renders, and their submit buttons post action words back through Draw. Save paths
 * write through the dashboard handlers and then re-initialise or reload the cached program and
 * board objects.
 */
using System;
using System.Text;

using SmartPlatform;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;


/// <summary>
/// Keeps no state except the BaseUrl path; every method receives the user, run options and request
/// parameters explicitly.
/// </summary>
public static class ManageProgramDashboard
{
    /// <summary>
    /// Routes one request by the action word Code.GetActionType reads from the request list against
    /// BaseUrl. The first switch handles actions that need no particular board. Anything it doesn't
    /// return from falls through to board resolution, where ProgramBoardId must be present, parse
    /// as an integer and exist in SelectProgram.Dashboards. A second switch then handles per-board
    /// actions, and an unmatched word ends in the Nothing message.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, Parameters BaseDetail)
    {
        string _ActType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl); 
        switch (_ActType)
        {
            // An empty action word means the bare base URL, so the overview page is drawn: class
            // selection or board cards.
            case "":return ShowDashboard(User, RunOption, SelectProgram, BaseDetail);
            case "show":
            // show and search list boards only when RunOption.ActType is not Action; under Action
            // the break skips listing, and the request continues into the board lookup below,
            // which then requires a ProgramBoardId.
            case "search":if (RunOption.ActType != ActType.Action){return ShowBoards(User, RunOption, SelectProgram, BaseDetail.GetList());}break;
            case "insert":return InsertBoard(User, RunOption, SelectProgram, BaseDetail);
            case "save":return SaveBoard(User, RunOption, SelectProgram, BaseDetail.GetList());
            case "refresh":return RefreshBoard(User, RunOption, SelectProgram, BaseDetail.GetList());
            // Design is handed over whole to ProgramDashboardDesign, which receives the unparsed
            // parameters.
            case "design":return ProgramDashboardDesign.Draw(User, RunOption, SelectProgram, BaseDetail);
        }
        // Every board action needs an id; a missing ProgramBoardId returns a failed note with a
        // refresh suggestion instead of throwing.
        if (BaseDetail["ProgramBoardId"] == null) 
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, Titles.Dashboard, Messages.Invalid, new System.Enum[] { Suggestions.Refresh });
        }
        // Parsing uses the parameter's string form: "12" gives 12 and continues, while "12a" or an
        // empty value fails and returns the InvalidFormat note.
        int _ProgramBoardId; if (!int.TryParse(BaseDetail["ProgramBoardId"].ToString(), out _ProgramBoardId))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, Titles.Dashboard, Messages.InvalidFormat, new System.Enum[] { Suggestions.Refresh });
        }
        // The lookup covers only the boards of SelectProgram, so an id belonging to another
        // program returns null here and leads to the error note below.
        ProgramDashboard _Board = SelectProgram.Dashboards.GetById(_ProgramBoardId);
        if (_Board == null) 
        {
            // Unlike the two notes above, an unknown id is reported as an Error result without a
            // suggestion list.
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Dashboard), User.Message(Messages.Invalid));
        }
        // Items load lazily on the first board action; copying depends on this because
        // SaveCopyItems walks Board.Items. A board whose item list is empty is reloaded on every
        // request that reaches this line.
        if (_Board.Items == null || _Board.Items.Count == 0) { _Board.Load(User, RunOption); }
        // The action word is read a second time with the same arguments; show or search under
        // Action match no case here and fall to the Nothing result.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "copy":return CopyDashboard(User, RunOption, BaseDetail, _Board);
            case "delete": return Delete(User, RunOption, BaseDetail, _Board);
            case "refresh": return RefreshDashboard(User, RunOption, BaseDetail, _Board);
            // active and inactive are sent to RefreshDashboard with the same arguments as refresh,
            // so on this path they reload the board from storage and report the outcome.
            case "active": return RefreshDashboard(User, RunOption, BaseDetail, _Board);
            case "inactive": return RefreshDashboard(User, RunOption, BaseDetail, _Board);
            case "default": return DefaultDashboard(User, RunOption, BaseDetail, _Board);
            case "option": return OptionDashboard(User, RunOption, BaseDetail, _Board);
        }

        return new ActionResult(User.Message(Messages.Nothing));
    }

    #region Show

    /// <summary>
    /// Builds the full overview page. Without an ApplicationClassId it first asks the user to pick
    /// a class; with one it lists the boards. Either output goes into _Result, which
    /// UltraPage.ShowPage then frames with the page links built below.
    /// </summary>
    public static ActionResult ShowDashboard(AdvUser User, RunOption RunOption
                                              , ProgramInfo SelectProgram, Parameters BaseDetail)
    {
        // _Result and PageLinks are disposed as the method returns, so ShowPage must take
        // everything it needs from them during the call.
        using (ActionResult _Result = new ActionResult(ResultType.Success))
        {
            
            if (BaseDetail.IsNullOrEmpty("ApplicationClassId"))
            {
                _Result.Append(SelectClass(User, RunOption
                                             , SelectProgram, BaseDetail.GetList()));
            }
            else 
            { 
                _Result.Append(ShowBoards(User, RunOption
                                              , SelectProgram, BaseDetail.GetList()));
            }

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem _Back = PageLinks.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Button);
                _Back.Title = new AdvObjectPart(User.Title(Titles.Back)); ;
                // If _Source equals detail in any letter case, the back link returns to this
                // program under BaseUrl; any other value, or none, returns to the application
                // admin list.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                {
                    _Back.Action = User.CreateUrl(RunOption, BaseUrl
                            , "/?ProgramId=" + SelectProgram.ProgramId.ToString());
                }
                else
                {
                    _Back.Action = User.CreateUrl(RunOption, "/admin/application/");
                }
                _Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                // A second link, to order settings, appears only once a class is chosen because
                // its URL carries that class: ProgramId 5 with ApplicationClassId 3 gives
                // /Order/?ProgramId=5&ApplicationClassId=3 under BaseUrl.
                if (!BaseDetail.IsNullOrEmpty("ApplicationClassId"))
                {
                    _Back = PageLinks.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Button);
                    _Back.Action = User.CreateUrl(RunOption, BaseUrl, "/Order/?ProgramId=" + SelectProgram.ProgramId.ToString()
                                      + "&ApplicationClassId=" + BaseDetail["ApplicationClassId"].ToString());
                    _Back.Title = new AdvObjectPart(User.Title(Titles.OrderSetting));
                    _Back.Image = User.CreateIcon(RunOption, "/object/Order.png");
                    _Back.AddAttribute(ItemAttribute.Top, "0.6");
                    _Back.AddAttribute(ItemAttribute.Bottom, "0.5");
                }
                // The page title joins the localized Dashboard title and the program title with a
                // colon.
                string _Title = User.Title(Titles.Dashboard) + ":" + Code.GetProgramTitle(User, SelectProgram);
                return UltraPage.ShowPage(User, RunOption, BaseUrl
                                             , _Title, _Result
                                               , "Dashboard", BaseUrl + "/setting/"
                                               , "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Delegates to the platform class picker, passing a return URL built from BaseUrl with
    /// back=dashboard and this program's id.
    /// </summary>
    private static ActionResult SelectClass(AdvUser User, RunOption RunOption
                                             , ProgramInfo SelectProgram, JsonList BaseDetail)
    {
        return Platform.SelectClass(User, RunOption, BaseUrl + "/?back=dashboard&ProgramId=" + SelectProgram.ProgramId.ToString(), BaseDetail);
    }
    /// <summary>
    /// Builds the board grid: one card definition bound to the rows from
    /// ProgramDashboardHandler.Loads, then three fixed cards for adding a web, web-service or
    /// web-app board. Returns compiled markup rather than a page, so ShowDashboard and Draw's show
    /// and search cases can both use it.
    /// </summary>
    public static ActionResult ShowBoards(AdvUser User, RunOption RunOption
                                             , ProgramInfo SelectProgram, JsonList BaseDetail)
    {
        StringBuilder _Filter = new StringBuilder("where (Deleted=0)and(ProgramId=" + SelectProgram.ProgramId.ToString() + ")");
        ActionResult _Extra = new ActionResult(ResultType.Success);

        // A missing ApplicationClassId becomes an empty string, and that is what Loads receives
        // and what the add-card URLs carry; class 3 makes those URLs contain
        // ApplicationClassId=3&BoardType=...
        string _ApplicationClassId = BaseDetail["ApplicationClassId"] == null ? "" : BaseDetail["ApplicationClassId"].ToString();
        if (!string.IsNullOrEmpty(_ApplicationClassId))
        {
            _Filter.Append("and(ApplicationClassId=" + _ApplicationClassId + ")");
            _Extra.Append("&ApplicationClassId=" + _ApplicationClassId);
        }

        string _ParentId = BaseDetail["ParentId"] == null ? "" : BaseDetail["ParentId"].ToString();
        if (!string.IsNullOrEmpty(_ParentId))
        {
            _Filter.Append("and(ParentId=" + _ParentId + ")");
            _Extra.Append("&ParentId=" + _ParentId);
        }

        // The loaded data is disposed after Compile returns, so rendering must finish inside this
        // block.
        using (AdvData _BoardData = ProgramDashboardHandler.Loads(User, RunOption, SelectProgram.ProgramId, _ApplicationClassId))
        {
            using (AdvObjectItem Dashboards = new AdvObjectItem("Dashboards", ComponentType.DataBox))
            {
                Dashboards.Items = new AdvObjectItems();
                AdvObjectItem _Dashboards = Dashboards.Items.Add("Section", ComponentType.Section);
                _Dashboards.AddAttribute(ItemAttribute.Type, HtmlSectionType.Division.ToString());
                // The rows are bound to the section, and the card below is defined only once; its
                // URLs and footer use bracketed tokens such as [ProgramBoardId] and [BoardTitle]
                // rather than values computed in this method.
                _Dashboards.Data = _BoardData;
                _Dashboards.Items = new AdvObjectItems();
                #region Board

                AdvObjectItem _Board = _Dashboards.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                // The card's own action points at the design/web path under BaseUrl, carrying the
                // program and board tokens.
                _Board.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/design/web/?ProgramId=[ProgramId]&ProgramBoardId=[ProgramBoardId]"));
                _Board.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/dashboard.png"));
                _Board.Footer = new AdvObjectPart("[BoardTitle]");
                _Board.Items = new AdvObjectItems();

                // Each card has a tile menu whose entries point at paths under BaseUrl named after
                // action words that Draw dispatches: Default, Option, Active, Refresh, Copy and
                // Delete.
                AdvObjectItem _Menu = _Board.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.Tiles);
                _Menu.Items = new AdvObjectItems();
                AdvObjectItem _Option = _Menu.Items.Add("Default", ComponentType.MenuItem);
                _Option.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/?ProgramId=[ProgramId]&ProgramBoardId=[ProgramBoardId]");
                _Option.Title = new AdvObjectPart(User.Title(Titles.Default));
                _Option.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Default.png"));
                _Option.AddAttribute(ItemAttribute.Class, "sp-link-icon");

                _Option = _Menu.Items.Add("Option", ComponentType.MenuItem);
                _Option.Action = User.CreateUrl(RunOption, BaseUrl, "/Option/?ProgramId=[ProgramId]&ProgramBoardId=[ProgramBoardId]");
                _Option.Title = new AdvObjectPart(User.Title(Titles.Option));
                _Option.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Option.png"));
                _Option.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                // Option, Copy and Delete carry Hide set to Execute plus extra top and bottom
                // values, Active and Refresh carry Hide set to Button, and Default carries
                // neither.
                _Option.AddAttribute(ItemAttribute.Hide, Ultra_Type.Execute.ToString());
                _Option.AddAttribute(ItemAttribute.Top, 0.6);
                _Option.AddAttribute(ItemAttribute.Bottom, 0.6);

                _Option = _Menu.Items.Add("Active", ComponentType.MenuItem);
                _Option.Action = User.CreateUrl(RunOption, BaseUrl, "/Active/?ProgramId=[ProgramId]&ProgramBoardId=[ProgramBoardId]");
                _Option.Title = new AdvObjectPart(User.Title(Titles.Active));
                _Option.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Active.png"));
                _Option.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                _Option.AddAttribute(ItemAttribute.Hide, Ultra_Type.Button);


                _Option = _Menu.Items.Add("Refresh", ComponentType.MenuItem);
                _Option.Action = User.CreateUrl(RunOption, BaseUrl, "/Refresh/?ProgramId=[ProgramId]&ProgramBoardId=[ProgramBoardId]");
                _Option.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                _Option.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Refresh.png"));
                _Option.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                _Option.AddAttribute(ItemAttribute.Hide, Ultra_Type.Button);

                _Option = _Menu.Items.Add("Copy", ComponentType.MenuItem);
                _Option.Action = User.CreateUrl(RunOption, BaseUrl, "/Copy/?ProgramId=[ProgramId]&ProgramBoardId=[ProgramBoardId]");
                _Option.Title = new AdvObjectPart(User.Title(Titles.Copy));
                _Option.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Copy.png"));
                _Option.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                _Option.AddAttribute(ItemAttribute.Hide, Ultra_Type.Execute);
                _Option.AddAttribute(ItemAttribute.Top, 0.6);
                _Option.AddAttribute(ItemAttribute.Bottom, 0.6);

                _Option = _Menu.Items.Add("Delete", ComponentType.MenuItem);
                _Option.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ProgramId=[ProgramId]&ProgramBoardId=[ProgramBoardId]");
                _Option.Title = new AdvObjectPart(User.Title(Titles.Delete));
                _Option.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                _Option.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                _Option.AddAttribute(ItemAttribute.Hide, Ultra_Type.Execute.ToString());
                _Option.AddAttribute(ItemAttribute.Top, 0.6);
                _Option.AddAttribute(ItemAttribute.Bottom, 0.6);

                #endregion
                #region Add Dashboard

                AdvObjectItem _AddDashboard = Dashboards.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                _AddDashboard.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
                // BoardType is sent as the integer value of the PlatformType member, so the insert
                // form's hidden BoardType field receives a number rather than a name.
                _AddDashboard.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/insert/?ProgramId=[ProgramId]&ApplicationClassId=" + _ApplicationClassId + "&BoardType=" + ((int)PlatformType.Web).ToString()));
                _AddDashboard.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/web.png"));
                _AddDashboard.Footer = new AdvObjectPart(User.Title(Titles.AddWeb));
                _AddDashboard.AddAttribute(ItemAttribute.Hide, Ultra_Type.Execute);
                _AddDashboard.AddAttribute(ItemAttribute.Top, 0.6);
                _AddDashboard.AddAttribute(ItemAttribute.Bottom, 0.6);

                _AddDashboard = Dashboards.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                _AddDashboard.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
                _AddDashboard.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/insert/?ProgramId=[ProgramId]&ApplicationClassId=" + _ApplicationClassId + "&BoardType=" + ((int)PlatformType.WebService).ToString()));
                _AddDashboard.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/webservice.png"));
                _AddDashboard.Footer = new AdvObjectPart(User.Title(Titles.AddWebService));
                _AddDashboard.AddAttribute(ItemAttribute.Hide, Ultra_Type.Execute);
                _AddDashboard.AddAttribute(ItemAttribute.Top, 0.6);
                _AddDashboard.AddAttribute(ItemAttribute.Bottom, 0.6);

                _AddDashboard = Dashboards.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                _AddDashboard.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
                _AddDashboard.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/insert/?ProgramId=[ProgramId]&ApplicationClassId=" + _ApplicationClassId + "&BoardType=" + ((int)PlatformType.WebApp).ToString()));
                _AddDashboard.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/webApp.png"));
                _AddDashboard.Footer = new AdvObjectPart(User.Title(Titles.AddWebApp));
                _AddDashboard.AddAttribute(ItemAttribute.Hide, Ultra_Type.Execute);
                _AddDashboard.AddAttribute(ItemAttribute.Top, 0.6);
                _AddDashboard.AddAttribute(ItemAttribute.Bottom, 0.6);

                #endregion

                return ElementCompiler.Compile(User, RunOption, Dashboards
                                      , RunOption.DrawOption, BaseDetail);
            }
        }
    }

    #endregion

    #region Insert and Save

    /// <summary>
    /// Draws the new-board form after an insert-access check. Each field is pre-filled from the
    /// request parameter of the same name when present, so the ids and BoardType from the add
    /// card's URL travel as hidden fields into the save post.
    /// </summary>
    public static ActionResult InsertBoard(AdvUser User, RunOption RunOption, 
                                            ProgramInfo SelectProgram, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
        {
            // A user without insert access gets the access page built for the insert path instead
            // of the form.
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.Program, Titles.ProgramDashboards, Messages.AccessDenied, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        }
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Items = new AdvObjectItems();
            Form.Class.Append(PlatformClass.customized);
            AdvObjectItem _ProgramId = Form.Items.Add("ProgramId", ComponentType.Hidden);
            if (BaseDetail["ProgramId"] != null)
            {
                _ProgramId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            }
            AdvObjectItem _ProgramBoardId = Form.Items.Add("ProgramBoardId", ComponentType.Hidden);
            if (BaseDetail["ProgramBoardId"] != null)
            {
                _ProgramBoardId.Value = new ActionResult(BaseDetail["ProgramBoardId"].ToString());
            }
            AdvObjectItem _ApplicationClassId = Form.Items.Add("ApplicationClassId", ComponentType.Hidden);
            if (BaseDetail["ApplicationClassId"] != null)
            {
                _ApplicationClassId.Value = new ActionResult(BaseDetail["ApplicationClassId"].ToString());
            }
            AdvObjectItem _BoardType = Form.Items.Add("BoardType", ComponentType.Hidden);
            if (BaseDetail["BoardType"] != null)
            {
                _BoardType.Value = new ActionResult(BaseDetail["BoardType"].ToString());
            }
            AdvObjectItem _BoardTitle = Form.Items.Add("BoardTitle", ComponentType.Text);
            if (BaseDetail["BoardTitle"] != null)
            {
                _BoardTitle.Value = new ActionResult(BaseDetail["BoardTitle"].ToString());
            }
            _BoardTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

            // Themes is a data-backed field limited to 25 characters, with its choices taken from
            // ThemesCompiler.ToData.
            AdvObjectItem _BoardThemes = Form.Items.Add("BoardThemes", ComponentType.DataItem);
            _BoardThemes.ItemMaxLength = 25;
            _BoardThemes.Title = new AdvObjectPart(User.Title(Titles.Themes));
            if (BaseDetail["BoardThemes"] != null)
            {
                _BoardThemes.Value = new ActionResult(BaseDetail["BoardThemes"].ToString());
            }
            _BoardThemes.Data = ThemesCompiler.ToData(User, RunOption, true);
            _BoardThemes.AddAttribute(ItemAttribute.Customized, true);
          
            AdvObjectItem _BoardShowPage = Form.Items.Add("BoardShowPage", ComponentType.CheckBox);
            _BoardShowPage.Title = new AdvObjectPart(User.Title(Titles.BoardShowPage));
            if (BaseDetail["BoardShowPage"] != null)
            {
                _BoardShowPage.Value = new ActionResult(BaseDetail["BoardShowPage"].ToString());
            }

            // The button's action is /save/ under the form's BaseUrl, matching Draw's save case,
            // and its reply is placed in divMessage below.
            AdvObjectItem _Save = Form.Items.Add("Save", ComponentType.LinkButton, HtmlButtonType.Submit);
            _Save.Action = new ActionResult("/save/");
            _Save.Title = new AdvObjectPart(User.Title(Titles.Add));
            _Save.Class.Append(PlatformClass.Button);
            _Save.Class.Append(PlatformClass.Block);
            _Save.AddAttribute(ItemAttribute.Result, "divMessage");
            _Save.AddAttribute(ItemAttribute.Size, "6");
            _Save.AddAttribute(ItemAttribute.Hide, Ultra_Type.Button);
            AdvObjectItem _divMessage = Form.Items.Add("divMessage", ComponentType.Division);
            _divMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Message.ToString());

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem _Back = PageLinks.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Button);
                _Back.Action = User.CreateUrl(RunOption, BaseUrl);
                _Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                _Back.Image = User.CreateIcon(RunOption, "/object/close.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/"
                                                , User.Title(Titles.Dashboard)
                                                , ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList())
                                                , "Dashboard", "", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Creates and stores a board from the posted fields, after the same insert check the form
    /// uses. The reply is script: a notice, plus on success a line that writes the stored id into
    /// the page's ProgramBoardId field.
    /// </summary>
    public static ActionResult SaveBoard(AdvUser User, RunOption RunOption
                                            , ProgramInfo SelectProgram, JsonList BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
        {
            return JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.Failed), User.Message(Messages.AccessDenied), "");
        }
        // The board is built directly from the posted list and disposed when the method returns.
        using (ProgramDashboard _Board = new ProgramDashboard(BaseDetail))
        {

            SqlResult _Result = ProgramDashboardHandler.Save(User, RunOption, _Board);
            if (_Result.ResultType == ResultType.Success)
            {
                ActionResult _ScriptResult = new ActionResult(ResultType.Success);
                _ScriptResult.Append(JavaScript.ShowNotice(User, LogType.Successful, Titles.Update, Messages.Saved, "", ""));
                if (_Result.ResultType == ResultType.Success)
                {
                    // The returned id is placed inside the script, so a result id of 42 produces
                    // _('ProgramBoardId').value='42';
                    _ScriptResult.Append(JavaScript.ShowScript("_('ProgramBoardId').value='" + _Result.ResultId.ToString() + "';"));
                }

                // InitialBoard is called both on the program passed in and on the one User.Program
                // returns for the same id; a failed save skips both calls.
                SelectProgram.InitialBoard(User, RunOption);
                User.Program(RunOption, SelectProgram.ProgramId).InitialBoard(User, RunOption);
                return _ScriptResult;
            }
            return JavaScript.ShowNotice(User, RunOption, LogType.Failed, Titles.Failed, _Result);
        }
    }

    /// <summary>
    /// Re-initialises the whole program's boards rather than a single board, and reports the
    /// boolean InitialBoard returns; nothing in BaseDetail is read.
    /// </summary>
    public static ActionResult RefreshBoard(AdvUser User, RunOption RunOption
                                            , ProgramInfo SelectProgram, JsonList BaseDetail)
    {
        bool _Result = SelectProgram.InitialBoard(User, RunOption);
        if (_Result)
        {
            return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Update), User.Message(Messages.Refreshed), "");
        }
        return JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.Failed), User.Message(Messages.Unupdated), "");
    }
    #endregion

    #region Dashboard

    /// <summary>
    /// Works in two passes. Without a Confirm parameter it renders a read-only summary of the board
    /// inside a form whose hidden Confirm is true. Submitting that form posts delete again, and the
    /// second pass deletes only when Confirm passes CheckBoolean.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramDashboard Board)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            // A denied delete is logged together with the serialized run options before the error
            // page is shown.
            Application.Savelog(User, RunOption, LogType.DeleteAccess, ResultType.AccessDenied, Titles.Dashboard, Messages.DeletedRecord, RunOption.SaveToJson(User));
            return UltraPage.ShowError(User, RunOption, Messages.Denied, User.Message(Messages.AccessDeniedInformation), new System.Enum[] { Suggestions.Login });
        }

        if (BaseDetail["Confirm"] != null)
        {
            // Any Confirm value that CheckBoolean rejects returns the Unobligated message and
            // deletes nothing.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult _Result = ProgramDashboardHandler.Delete(User, RunOption, Board);
                if (_Result.ResultType == ResultType.Success)
                {
                    // On success the reply chains three scripts in order: the notice, navigation
                    // to BaseUrl, then closing the dialog.
                    return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Update), User.Message(Messages.Deleted), "").Append(JavaScript.ShowPage(BaseUrl, "")).Append(JavaScript.CloseDialog("-1"));
                }
                else
                {
                    return JavaScript.ShowNotice(User, RunOption, LogType.Failed, Titles.Failed, _Result);
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.Unobligated));
            }
        }
        else
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form); Form.Items = new AdvObjectItems();
                Form.Action = User.CreateUrl(RunOption, BaseUrl);
                Form.Class.Append("sp-p-flat");

                // The hidden Confirm of true, together with both ids, is what lets the second pass
                // find the same board and proceed.
                AdvObjectItem _Confirm = Form.Items.Add("Confirm", ComponentType.Hidden);
                _Confirm.Value = new ActionResult("true");

                AdvObjectItem _ProgramId = Form.Items.Add("ProgramId", ComponentType.Hidden);
                _ProgramId.Value = new ActionResult(Board.ProgramId.ToString());

                AdvObjectItem _ProgramBoardId = Form.Items.Add("ProgramBoardId", ComponentType.Hidden);
                _ProgramBoardId.Value = new ActionResult(Board.ProgramBoardId.ToString());

                AdvObjectItem _Title = Form.Items.Add("BoardTitle", ComponentType.Literal);
                _Title.Value = new ActionResult(Board.BoardTitle);
                _Title.Title = new AdvObjectPart(User.Title(Titles.Title));

                AdvObjectItem _Code = Form.Items.Add("BoardCode", ComponentType.Literal);
                _Code.Value = new ActionResult(Board.BoardCode);
                _Code.Title = new AdvObjectPart(User.Title(Titles.Code));

                AdvObjectItem _BoardType = Form.Items.Add("BoardType", ComponentType.Literal);
                _BoardType.Value = new ActionResult(Board.BoardType.ToString());
                _BoardType.Title = new AdvObjectPart(User.Title(Titles.BoardType));
                AdvObjectItem _BoardDefault = Form.Items.Add("BoardDefault", ComponentType.CheckBox, HtmlCheckBoxType.Single_Box);
                _BoardDefault.Value = new ActionResult(Board.BoardDefault.ToString());
                _BoardDefault.Title = new AdvObjectPart(User.Title(Titles.Default));
                AdvObjectItem _Active = Form.Items.Add("BoardActive", ComponentType.CheckBox, HtmlCheckBoxType.Single_Box);
                _Active.Value = new ActionResult(Board.BoardActive.ToString());
                _Active.Title = new AdvObjectPart(User.Title(Titles.Active));

                AdvObjectItem _Buttons = Form.Items.Add("Buttons", ComponentType.Buttons);
                _Buttons.Items = new AdvObjectItems();
                AdvObjectItem _Delete = _Buttons.Items.Add("Delete", ComponentType.LinkButton, HtmlButtonType.Submit);
                _Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                _Delete.Class.Append(PlatformClass.Button);
                _Delete.Class.Append(PlatformClass.Error);
                _Delete.Action = new ActionResult("/delete/");
                _Delete.AddAttribute(ItemAttribute.Hide, Ultra_Type.Button);
                _Delete.AddAttribute(ItemAttribute.Result, "divDeleteBoard");
                // The message division is added to Page, outside the form, and the delete button's
                // reply is directed into it.
                AdvObjectItem _divDeleteBoard = Page.Items.Add("divDeleteBoard", ComponentType.Division);
                _divDeleteBoard.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Message.ToString());
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Shows the copy form, or saves the copy when the action word read under the copy path is
    /// save. The form defaults the class to the source board's class, shows the old title as a
    /// literal, and leaves the new title empty.
    /// </summary>
    public static ActionResult CopyDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramDashboard Board)
    {
        string _Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/copy/"));
        if (_Action == "save") { return SaveCopy(User, RunOption, BaseDetail, Board); }
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/");
            Form.Class.Append(PlatformClass.customized);

            // The hidden ids post back so that Draw can resolve the source board again before
            // SaveCopy runs.
            AdvObjectItem _Item = Form.Items.Add("ProgramBoardId", ComponentType.Hidden);
            _Item.Value = new ActionResult(Board.ProgramBoardId.ToString());
            _Item = Form.Items.Add("ProgramId", ComponentType.Hidden);
            _Item.Value = new ActionResult(Board.ProgramId.ToString());

            _Item = Form.Items.Add("ApplicationClassId", ComponentType.DataItem);
            _Item.Title = new AdvObjectPart(User.Title(Titles.ApplicationClass));
            _Item.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            _Item.AddAttribute(ItemAttribute.Textfield, "ClassName");
            _Item.AddAttribute(ItemAttribute.DataValueField, "ApplicationClassId");
            if (Board.ApplicationClass != null)
            {
                _Item.Value = new ActionResult(Board.ApplicationClass.ApplicationClassId.ToString());
            }

            _Item = Form.Items.Add("Board", ComponentType.Literal);
            _Item.Value = new ActionResult(Board.BoardTitle);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            _Item = Form.Items.Add("BoardTitle", ComponentType.Text);
            _Item.Value = new ActionResult("");
            _Item.Title = new AdvObjectPart(User.Title(Titles.Copyof));

            _Item = Form.Items.Add("Save", ComponentType.LinkButton, HtmlButtonType.Submit);
            _Item.Action = new ActionResult("/save/");
            _Item.Title = new AdvObjectPart(User.Title(Titles.CopyNow));
            _Item.Class.Append(PlatformClass.Button);
            _Item.Class.Append(PlatformClass.Block);
            _Item.AddAttribute(ItemAttribute.Result, "divSaveOption");
            _Item.AddAttribute(ItemAttribute.Hide, Ultra_Type.Button);
            _Item = Form.Items.Add("divSaveOption", ComponentType.Division);
            _Item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Message.ToString());

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Copies a tree of items into board Desc, depth first. Each copy loses its id and item code
    /// and points at Desc; under a parent it takes the parent's new id. If a parent copy is saved
    /// as 101, its children get ParentId 101, and each child's own saved id becomes the ParentId of
    /// its children.
    /// </summary>
    public static void SaveCopyItems(AdvUser User, RunOption RunOption, ProgramDashboard Desc, ProgramDashboardItem Parent, ProgramDashboardItems Items)
    {
        foreach (ProgramDashboardItem _Item in Items)
        {
            ProgramDashboardItem _New = new ProgramDashboardItem(_Item);
            _New.BoardItemId = 0;
            _New.ItemCode = null;
            _New.ProgramBoardId = Desc.ProgramBoardId;
            // For top-level items Parent is null, so ParentId keeps whatever the copy constructor
            // carried over.
            if (Parent != null) { _New.ParentId = Parent.BoardItemId; }
            SqlResult _Result = ProgramDashboardItemHandler.SaveItem(User, RunOption, Desc, _New);
            // When an item fails to save, its children are not copied, and the loop continues with
            // the next sibling without reporting anything to the caller.
            if (_Result.ResultType == ResultType.Success)
            {
                // The saved id must be set before recursing because the children read it as their
                // ParentId.
                _New.BoardItemId = Convert.ToInt32(_Result.ResultId);
                if (_New.Items != null && _New.Items.Count > 0)
                {
                    SaveCopyItems(User, RunOption, Desc, _New, _New.Items);
                }
            }
        }
    }
    /// <summary>
    /// Saves a copy of Board with a new title and optionally a new class, then copies its items and
    /// re-initialises the program's boards.
    /// </summary>
    public static ActionResult SaveCopy(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramDashboard Board)
    {
        // A missing, non-numeric or zero ApplicationClassId leaves _ApplicationClassId at 0, so
        // the copy keeps the source's class; a value of 7 selects Classes[7] instead.
        int _ApplicationClassId = 0; if (BaseDetail["ApplicationClassId"] != null)
        {
            int.TryParse(BaseDetail["ApplicationClassId"].ToString(), out _ApplicationClassId);
        }
        // When BoardTitle is posted it replaces the source title; otherwise the copy keeps the
        // source title.
        string _Title = Board.BoardTitle; if (BaseDetail["BoardTitle"] != null) { _Title = BaseDetail["BoardTitle"].ToString(); }
        using (ProgramDashboard _Copy = new ProgramDashboard(Board))
        {
            // The id and code are cleared and BoardDefault is forced to false before saving, so
            // none of these three carry over from the source.
            _Copy.ProgramBoardId = 0;
            _Copy.ProgramId = Board.ProgramId;
            _Copy.BoardCode = null;
            _Copy.BoardTitle = _Title;
            _Copy.BoardDefault = false;
            _Copy.ApplicationClass = _ApplicationClassId > 0 ? Application.ApplicationInfo.Classes[_ApplicationClassId] : Board.ApplicationClass;
            SqlResult _Result = ProgramDashboardHandler.Save(User, RunOption, _Copy);
            // If the board save fails, no items are copied and the handler's result is shown.
            if (_Result.ResultType != ResultType.Success)
            {
                return JavaScript.ShowNotice(User, RunOption, LogType.Failed, Titles.Failed, _Result);
            }
            // The returned id is written back before the items are copied, because SaveCopyItems
            // stamps Desc.ProgramBoardId on every item.
            _Copy.ProgramBoardId = Convert.ToInt32(_Result.ResultId);
            SaveCopyItems(User, RunOption, _Copy, null, Board.Items);
            // Re-initialisation goes through the global Application.Programs entry for the board's
            // program, not through User.Program.
            Application.Programs[Board.ProgramId].InitialBoard(User, RunOption);
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.Update, Messages.Saved, "", "");
        }
    }

    /// <summary>
    /// Reloads this one board and reports the boolean that Load returns; BaseDetail is not used.
    /// </summary>
    public static ActionResult RefreshDashboard(AdvUser User, RunOption RunOption
                                            , Parameters BaseDetail, ProgramDashboard Board)
    {
        bool _Result = Board.Load(User, RunOption);
        if (_Result)
        {
            return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Update), User.Message(Messages.Refreshed), "");
        }
        return JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.Failed), User.Message(Messages.Unupdated), "");
    }
    /// <summary>
    /// Makes Board the only default among the program's boards with the same type and class. Each
    /// match gets BoardDefault true only if it is Board, and is then saved. With web boards 4, 5
    /// and 6 in one class and Board 5, boards 4 and 6 become false and 5 becomes true; boards of
    /// other types or classes are untouched.
    /// </summary>
    public static ActionResult DefaultDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramDashboard Board)
    {
        foreach (ProgramDashboard _Item in Application.Programs[Board.ProgramId].Dashboards.Items)
        {
            // ApplicationClass is compared with ==, so matching follows that type's equality,
            // which is reference equality unless the operator is overloaded.
            if (_Item.BoardType == Board.BoardType && _Item.ApplicationClass == Board.ApplicationClass)
            {
                _Item.BoardDefault = _Item.ProgramBoardId == Board.ProgramBoardId;
                // Save results are not checked; every matching board is saved in turn.
                ProgramDashboardHandler.Save(User, RunOption, _Item);
            }
        }
        // After the saves, the user's program instance is re-initialised and the board is
        // reloaded, and the outcome of that reload is the reply.
        User.Program(RunOption, Board.ProgramId).InitialBoard(User, RunOption);
        return RefreshDashboard(User, RunOption, BaseDetail, Board);
    }
    /// <summary>
    /// Shows the options form for a board, or saves it when the action word read under the option
    /// path is save. Fields start from the board's current values, and BoardType is a dropdown over
    /// PlatformType.
    /// </summary>
    public static ActionResult OptionDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramDashboard Board)
    {
        string _Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/option/"));
        if (_Action == "save") { return SaveOption(User, RunOption, BaseDetail, Board); }
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl, "/option/");
            Form.Class.Append(PlatformClass.customized);

            AdvObjectItem _Item = Form.Items.Add("ProgramBoardId", ComponentType.Hidden);
            _Item.Value = new ActionResult(Board.ProgramBoardId.ToString());
            _Item = Form.Items.Add("ProgramId", ComponentType.Hidden);
            _Item.Value = new ActionResult(Board.ProgramId.ToString());

            _Item = Form.Items.Add("BoardShowPage", ComponentType.CheckBox);
            _Item.Value = new ActionResult(Board.BoardShowPage.ToString());
            _Item.Title = new AdvObjectPart(User.Title(Titles.BoardShowPage));
            _Item.AddAttribute(ItemAttribute.Size, 6);

            _Item = Form.Items.Add("ApplicationClassId", ComponentType.DataItem);
            _Item.Title = new AdvObjectPart(User.Title(Titles.ApplicationClass));
            _Item.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption); ;
            _Item.AddAttribute(ItemAttribute.Textfield, "ClassName");
            _Item.AddAttribute(ItemAttribute.DataValueField, "ApplicationClassId");
            if (Board.ApplicationClass != null)
            {
                _Item.Value = new ActionResult(Board.ApplicationClass.ApplicationClassId.ToString());
            }
            _Item.AddAttribute(ItemAttribute.Size, 6);

            _Item = Form.Items.Add("BoardType", ComponentType.DataItem, HtmlSelectType.Dropdown);
            // The enum is written as its integer so the value matches the dropdown's data and the
            // integer parse in SaveOption.
            _Item.Value = new ActionResult(((int)Board.BoardType).ToString());
            _Item.Title = new AdvObjectPart(User.Title(Titles.BoardType));
            _Item.Data = Code.ToData(User, RunOption, typeof(PlatformType));
            _Item.AddAttribute(ItemAttribute.Size, 6);

            _Item = Form.Items.Add("BoardTitle", ComponentType.Text);
            _Item.ItemMaxLength = 25;
            _Item.Value = new ActionResult(Board.BoardTitle);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            _Item.AddAttribute(ItemAttribute.Size, 6);

            // Unlike the insert form's data-backed themes field, themes here are plain text of up
            // to 25 characters.
            _Item = Form.Items.Add("BoardThemes", ComponentType.Text);
            _Item.ItemMaxLength = 25;
            _Item.Value = new ActionResult(Board.BoardThemes);
            _Item.Title = new AdvObjectPart(User.Title(Titles.Themes));
            _Item.AddAttribute(ItemAttribute.Size, 6);

            _Item = Form.Items.Add("Save", ComponentType.LinkButton, HtmlButtonType.Submit);
            _Item.Action = new ActionResult("/save/");
            _Item.Title = new AdvObjectPart(User.Title(Titles.CopyNow));
            _Item.Class.Append(PlatformClass.Button);
            _Item.Class.Append(PlatformClass.Block);
            _Item.AddAttribute(ItemAttribute.Result, "divSaveOption");
            _Item.AddAttribute(ItemAttribute.Hide, Ultra_Type.Button);
            _Item = Form.Items.Add("divSaveOption", ComponentType.Division);
            _Item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Message.ToString());

            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    
    /// <summary>
    /// Applies the posted option fields to Board after an update-access check and stores them with
    /// ProgramDashboardHandler.SaveOption. A field changes only when it is posted, and an
    /// unparsable class or type leaves that property as it was.
    /// </summary>
    public static ActionResult SaveOption(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramDashboard Board)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Update))
        {
            return JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.Failed), User.Message(Messages.AccessDenied), "");
        }
        int _Int;
        if (BaseDetail["ApplicationClassId"] != null 
            && int.TryParse(BaseDetail["ApplicationClassId"].ToString(), out  _Int))
        {
            Board.ApplicationClass = Application.ApplicationInfo.Classes[_Int];
        }
        if (BaseDetail["BoardType"] != null && int.TryParse(BaseDetail["BoardType"].ToString(), out _Int))
        {
            // PlatformType.Web is passed to ToEnum as the fallback for the parsed integer.
            Board.BoardType = Code.ToEnum<PlatformType>(_Int, PlatformType.Web);
        }

        if (BaseDetail["BoardTitle"] != null) { Board.BoardTitle = BaseDetail["BoardTitle"].ToString(); }
        if (BaseDetail["BoardThemes"] != null) { Board.BoardThemes = BaseDetail["BoardThemes"].ToString(); }
        // BoardShowPage becomes the CheckBoolean result of its posted text; when the field is
        // absent the property is unchanged.
        if (BaseDetail["BoardShowPage"] != null) { Board.BoardShowPage = Code.CheckBoolean(BaseDetail["BoardShowPage"].ToString()); }

        SqlResult _Result = ProgramDashboardHandler.SaveOption(User, RunOption, Board);
        if (_Result.ResultType == ResultType.Success)
        {
            // After a successful save, the board held under Application.Programs for this id is
            // reloaded when both the program and the board are found; if either is missing the
            // reload is skipped without error.
            ProgramInfo _ProgramInfo = Application.Programs[Board.ProgramId];
            if (_ProgramInfo != null)
            {
                ProgramDashboard _Dashboard = _ProgramInfo.Dashboards.GetById(Board.ProgramBoardId);
                if (_Dashboard != null)
                {
                    _Dashboard.Load(User, RunOption);
                }
            }
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.Update, Messages.Saved, "", "");
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Failed, Titles.Failed, _Result);
    }

    #endregion
    #region PrivateFields

    /// <summary>
    /// Root path for every URL this class builds and the base against which GetActionType reads
    /// action words; the copy and option paths are appended to it.
    /// </summary>
    private static String BaseUrl = "/admin/program/dashboard/";

    #endregion
}
