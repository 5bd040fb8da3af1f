/*
 * Serves the admin designer for one program dashboard, covering the designer page, the item editor
 * and the handlers that add, save, reorder and delete dashboard items. Draw is the single entry
 * point. It reads ProgramBoardId from the request, resolves the board on the selected program,
 * loads its items if none are held yet, and then dispatches on the action segment of the URL under
 * BaseUrl. Each handler receives that same loaded ProgramDashboard. Mutating handlers write
 * through ProgramDashboardItemHandler and then reply with a notice that usually carries an
 * UpdateBoard() script, while view handlers build AdvObjectItem trees and compile them to markup.
 */
using System.Web;
using SmartPlatform;

/// <summary>
/// Stateless apart from the shared BaseUrl route. Every public method takes the user, the run
/// options and the raw request parameters, and all methods except Draw also expect a board that
/// Draw has already resolved.
/// </summary>
internal static class ProgramDashboardDesign
{
    /// <summary>
    /// BaseUrl = /admin/program/dashboard/design
    /// </summary>
    private static string BaseUrl = "/admin/program/dashboard/design/";

    /// <summary>
    /// Validates the board before any routing. A missing ProgramBoardId and a non-numeric
    /// ProgramBoardId each return a note page. An id that does not match a board on SelectProgram
    /// returns an invalid-argument note. Only after all three checks pass is an action handler
    /// chosen.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption,
       ProgramInfo SelectProgram, Parameters BaseDetail)
    {
        var programBoardId = BaseDetail["ProgramBoardId"];
        if (programBoardId == null) return UltraPage.ShowNote(User, RunOption,
              ResultType.InvalidOption, Titles.DashboardInformation,
              Messages.InvalidData, Suggestions.RefreshPage);
        int programBoarId = 0;
        // A value such as "12a" fails TryParse here and returns the invalid-information note. A
        // value of "12" is then looked up among SelectProgram.Dashboards.
        if (!int.TryParse(programBoardId.ToString(), out programBoarId)) return UltraPage.ShowNote(User, RunOption,
                  ResultType.InvalidOption, Titles.DashboardInformation,
                  Messages.InvalidInformation, Suggestions.RefreshPage);
        var Board = SelectProgram.Dashboards.GetById(programBoarId);
        if (Board == null) return UltraPage.ShowNote(User, RunOption, ResultType.InvalidArugument,
                   User.Title(Titles.DashboardInformation), User.Message(Messages.InvalidData));

        // Loading happens only when the board has no items, so a board whose items are already
        // cached is reused as is. Handlers that change items reload the board themselves
        // afterwards.
        if (Board.Items == null || Board.Items.Count == 0)
        {
            Board.Load(User, RunOption);
        }

        // The action is the URL segment that follows BaseUrl. For example, a request to the
        // /order/ path under BaseUrl yields "order", which is then routed to OrderItem.
        var act = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (act)
        {
            case "save": return Save(User, RunOption, BaseDetail, Board);
            case "insert": return Insert(User, RunOption, BaseDetail, Board);

            case "order": return OrderItem(User, RunOption, BaseDetail, Board);
            case "delete": return DeleteItem(User, RunOption, BaseDetail, Board);
            case "edit": return ShowWizardDetail(User, RunOption, BaseDetail, Board);
            case "show": return ShowBoard(User, RunOption, BaseDetail, Board);
            case "list": return ShowList(User, RunOption, BaseDetail, Board);

            // The three platform names all open the same designer, ShowWizard, which picks its
            // action catalogue from Board.BoardType rather than from the segment that matched
            // here.
            case "web":
            case "app":
            case "webservice":
                return ShowWizard(User, RunOption, BaseDetail, Board);
            // Any unrecognised or empty action falls back to the designer wrapped in a page. That
            // page has a Back link to the parent route that carries the program and board ids.
            default:
                using (var Detail = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    Detail.Items = new AdvObjectItems();
                    var Back = Detail.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/?ProgramId=" + Board.ProgramId + "&ProgramBoardId=" + Board.ProgramBoardId);
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.DashboardInformation), ShowWizard(User, RunOption, BaseDetail, Board), "Dashboard.png", "", "", Detail, BaseDetail);
                }
        }
    }

    /// <summary>
    /// Decides whether an insert request adds an action item or a layout item. The item kind comes
    /// from ItemEvent and defaults to Action. ItemValue is preferred over Drag as the source of the
    /// inserted value.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption,
        Parameters BaseDetail, ProgramDashboard Board)
    {
        // Access is checked before any parameter is read, so a user without insert rights gets the
        // access page even when the request is malformed.
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.DashboardLayout, Titles.Insert,
          Messages.SaveFailure, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        }

        var itemEvent = DashboardEvent.Action;
        // A missing or non-numeric ItemEvent keeps the Action default. Any integer is cast to
        // DashboardEvent without a range check.
        if (BaseDetail["ItemEvent"] != null && int.TryParse(BaseDetail["ItemEvent"].ToString(), out var itemevent)) itemEvent = (DashboardEvent)itemevent;
        var itemValue = "";
        if (!BaseDetail.IsNullOrEmpty("ItemValue"))
        {
            itemValue = BaseDetail["ItemValue"].ToString();
        }
        else if (!BaseDetail.IsNullOrEmpty("Drag"))
        {
            itemValue = BaseDetail["Drag"].ToString();
        }
        // A value that begins with an underscore, such as "_twoequal" from the layout choices, is
        // treated as a layout whatever ItemEvent said.
        if (itemValue.StartsWith("_")) itemEvent = DashboardEvent.Layout;
        if (itemEvent == DashboardEvent.Action)
        {
            // Action inserts need a value to name the action, so an empty value stops here with an
            // unknown-action notice and nothing is saved.
            if (string.IsNullOrEmpty(itemValue)) return JavaScript.ShowNotice(User, LogType.Application, Titles.DataBase, Messages.UnknownAction, User.Title(Titles.Content));
            return InsertActionItem(User, RunOption, BaseDetail, Board);
        }
        return InsertLayoutItem(User, RunOption, BaseDetail, Board);

    }

    /// <summary>
    /// Saves a layout item by handing its value, lower-cased, to
    /// ProgramDashboardHandler.SaveLayouts together with the full parameter list. The outcome is
    /// then mapped to a success notice, an invalid-parameters notice, or an error notice that
    /// carries the SqlResult.
    /// </summary>
    public static ActionResult InsertLayoutItem(AdvUser User, RunOption RunOption,
       Parameters BaseDetail, ProgramDashboard Board)
    {
        var itemValue = "";
        // This method tests only for null, not emptiness. When ItemValue is present, even as an
        // empty string, Drag is not consulted.
        if (BaseDetail["ItemValue"] != null)
        {
            itemValue = BaseDetail["ItemValue"].ToString();
        }
        else if (BaseDetail["Drag"] != null)
        {
            itemValue = BaseDetail["Drag"].ToString();
        }
        // Lower-casing means "_TwoEqual" and "_twoequal" reach SaveLayouts as the same value.
        var sqlResult = ProgramDashboardHandler.SaveLayouts(User, RunOption, Board, itemValue.ToLower(), BaseDetail.GetList());
        if (sqlResult.ResultType == ResultType.Successfull)
        {
            return JavaScript.ShowNotice(User, LogType.Success, Titles.Save, Messages.SaveSuccessfull);
        }
        else if (sqlResult.ResultType == ResultType.InvalidOption)
        {
            // InvalidOption from the handler is reported as bad parameters rather than as a
            // database error, and the raw SqlResult is not shown.
            return JavaScript.ShowNotice(LogType.Application, User.Title(Titles.DataBase), User.Message(Messages.InvalidParameters));
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Information, sqlResult);
    }
    /// <summary>
    /// Builds a ProgramDashboardItem from the request and saves it. For new items only, it first
    /// fills in a default title and wraps the value as an action reference. It then reloads the
    /// board so that the client's UpdateBoard() redraw sees the new item.
    /// </summary>
    public static ActionResult InsertActionItem(AdvUser User, RunOption RunOption,
            Parameters BaseDetail, ProgramDashboard Board)
    {
        // The item is disposed when the using block ends, so it must not be kept after this method
        // returns.
        using (var BoardItem = new ProgramDashboardItem(BaseDetail.GetList()))
        {
            var itemValue = "";
            if (BaseDetail["ItemValue"] != null)
            {
                itemValue = BaseDetail["ItemValue"].ToString();
            }
            else if (BaseDetail["Drag"] != null)
            {
                itemValue = BaseDetail["Drag"].ToString();
            }
            // Defaults apply only when BoardItemId is 0, meaning a new item. An existing item
            // keeps its title and value exactly as posted.
            if (BoardItem.BoardItemId == 0)
            {
                var Actions = Application.Actions;
                // Web boards look actions up in WebApps and every other board type uses
                // WebServices, so the initial Application.Actions value is replaced on both
                // branches.
                if (Board.BoardType == PlatformType.Web)
                {
                    Actions = Application.WebApps;
                }
                else
                {
                    Actions = Application.WebServices;
                }
                // The title is taken from the catalogue only when none was posted and the program
                // has an action with that name. Otherwise the title stays empty.
                if (BoardItem.ItemTitle == "" && Actions[Board.ProgramId, itemValue] != null)
                {
                    BoardItem.ItemTitle = Actions[Board.ProgramId, itemValue].ActTitle.ToString();
                }
                var ItemSuffix = "Action";
                if (Board.BoardType == PlatformType.Web)
                {
                    ItemSuffix = "App";
                }
                // The check is case-insensitive. On a Web board with itemValue "Chart" and a
                // posted ItemValue of "Chart", the value contains no "App", so it becomes
                // "[App.Chart]". A posted "[app.Chart]" already contains the suffix and is kept.
                if (!BoardItem.ItemValue.ToString().Contains(ItemSuffix, StringComparison.OrdinalIgnoreCase))
                {
                    BoardItem.ItemValue = new ActionResult("[" + ItemSuffix + "." + itemValue + "]");
                }
            }
            var sqlResult = ProgramDashboardItemHandler.SaveItem(User, RunOption, Board, BoardItem);
            if (sqlResult.ResultType != ResultType.Successfull)
            {
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Information, sqlResult);
            }
            bool loadBoards = true;
            // The board is reloaded only when the request names it. Without ProgramBoardId,
            // loadBoards stays true and success is reported with no reload.
            if (BaseDetail["ProgramBoardId"] != null)
            {
                loadBoards = Board.Load(User, RunOption);
            }
            if (loadBoards)
            {
                // UpdateBoard() is appended so the client redraws the designer after the notice is
                // shown. Every successful mutation in this class returns the same script.
                return JavaScript.ShowNotice(User, LogType.Success, Titles.Save, Messages.SaveSuccessfull).Append(JavaScript.ShowScript("UpdateBoard();"));
            }
            else
            {
                // When the reload fails, the save itself has already succeeded, so this notice
                // reports the successful sqlResult from SaveItem.
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Information, sqlResult);
            }
        }
    }

    /// <summary>
    /// Saves an item edited in the detail form. On success it refreshes both the program's cached
    /// board set and this board instance before telling the client to redraw.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption,
          Parameters BaseDetail, ProgramDashboard Board)
    {
        using (var BoardItem = new ProgramDashboardItem(BaseDetail.GetList()))
        {
            // The required role depends on the posted id. An id of 0 is an insert and needs
            // CanInsert, while any other id is an edit and needs CanEdit.
            if (!RunOption.CheckAccess(User, BoardItem.ProgramBoardItemId == 0 ? AccessRole.CanInsert : AccessRole.CanEdit))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.DashboardLayout, Titles.Save,
              Messages.SaveFailure, BaseUrl, BaseUrl + "/save/", BaseDetail);
            }
            var sqlResult = ProgramDashboardItemHandler.SaveItem(User, RunOption, Board, BoardItem);
            if (sqlResult.ResultType != ResultType.Successfull)
            {
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Information, sqlResult);
            }
            // InitialBoard on the cached program rebuilds its board data. Board.Load then
            // refreshes the instance used by this request, so both copies reflect the save.
            var CacheProgram = User.Program(RunOption, Board.ProgramId);
            CacheProgram.InitialBoard(User, RunOption);
            var getBoardItems = Board.Load(User, RunOption);
            if (getBoardItems)
            {
                return JavaScript.ShowNotice(User, LogType.Success, Titles.Save, Messages.SaveSuccessfull).Append(JavaScript.ShowScript("UpdateBoard();"));
            }
            else
            {
                // A failed reload after a successful save is reported as an unknown error with no
                // database detail.
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Information, Messages.UnknownError);
            }
        }
    }
    /// <summary>
    /// Shifts one item's ItemOrder by one step. It reads the current order from the handler,
    /// applies the "up" or "down" sub-action, and writes the new value back. ProgramBoardItemId
    /// must be present in the request, because its ToString() is called without a null check.
    /// </summary>
    public static ActionResult OrderItem(AdvUser User, RunOption RunOption,
        Parameters BaseDetail, ProgramDashboard Board)
    {
        var ProgramBoardItemId = BaseDetail["ProgramBoardItemId"].ToString();
        var sqlResult = ProgramDashboardItemHandler.GetItemOrder(User, RunOption, ProgramBoardItemId);
        // When the stored order does not parse, TryParse leaves ItemOrder at 0. A stored -1 is
        // also treated as 0.
        int.TryParse(sqlResult.Result.ToString(), out var ItemOrder);
        if (ItemOrder == -1) ItemOrder = 0;
        // The sub-action is read relative to the /order/ route, so a request to /order/up/ under
        // BaseUrl gives "up".
        string currectAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/order/"));
        switch (currectAction)
        {
            // A stored order of 3 becomes 4 for "up" and 2 for "down". Any other sub-action writes
            // the unchanged value back.
            case "up": ItemOrder += 1; break;
            case "down": ItemOrder -= 1; break;
            default: break;
        }
        SqlResult updResult = ProgramDashboardItemHandler.UpdateItemOrder(User, RunOption, ItemOrder, ProgramBoardItemId);
        if (updResult.ResultType == ResultType.Successfull)
        {
            return JavaScript.ShowNotice(User, LogType.Success, Titles.Save, Messages.SaveSuccessfull).Append(JavaScript.ShowScript("UpdateBoard();"));
        }
        else
        {
            // Only admin-group users see the database note attached to the failure. Other users
            // get the generic message.
            if (User.IsAdminGroup)
            {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Information, Messages.UnknownError, updResult.Note);
            }
            else
            {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Information, Messages.UnknownError);
            }
        }
    }

    /// <summary>
    /// Deletes an item in two round trips. A request without Confirm returns a small form that
    /// posts back with Confirm=true. A request with a truthy Confirm loads the item, removes it
    /// from the in-memory board, and then deletes the item and every row whose parent is that item.
    /// </summary>
    public static ActionResult DeleteItem(AdvUser User, RunOption RunOption,
         Parameters BaseDetail, ProgramDashboard Board)
    {
        // A denial is logged before the error page is returned, so refused deletes leave an
        // application log entry.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
        {
            Application.Savelog(User, RunOption, LogType.Application, ResultType.NoPermission, Titles.DashboardInformation, Messages.NoDeleteAccess, ResultType.AccessDenied.ToString());
            return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.NoManageDeleteAccess), Suggestions.CallAdmin);
        }
        // A missing or non-numeric ProgramBoardItemId is logged and rejected before any lookup is
        // made.
        if (!int.TryParse(BaseDetail["ProgramBoardItemId"].ToString(), out var ProgramBoardItemId))
        {
            Application.Savelog(User, RunOption, LogType.Application, ResultType.NoPermission, Titles.DashboardInformation, Messages.NoBoardItemDelete, ResultType.AccessDenied.ToString());
            return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.NoBoardItemDelete), Suggestions.ContactManager);
        }
        if (BaseDetail["Confirm"] != null)
        {
            // Code.CheckBoolean decides the answer. A Confirm value it treats as false returns the
            // DeleteNote message and deletes nothing.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                using (var deleteBoardItem = ProgramDashboardItemHandler.Load(User, RunOption, ProgramBoardItemId).Table.ToDetailByRead())
                {
                    // The in-memory item is removed only when the database returns a row for the
                    // id, so an unknown id leaves the board unchanged and falls through to the log
                    // entry below.
                    if (deleteBoardItem.Count > 0)
                    {
                        // The item is removed from the loaded board before the database calls run.
                        // The in-memory board therefore drops it even if the delete then fails.
                        Board.Remove(Board.GetById(ProgramBoardItemId));
                        var delResult = ProgramDashboardItemHandler.Delete(User, RunOption, ProgramBoardItemId);
                        // Children are deleted by parent id. The reply depends only on delResult
                        // from the item's own delete, and the result of this call is not checked.
                        ProgramDashboardItemHandler.DeleteByParentId(User, RunOption, ProgramBoardItemId);
                        if (delResult.ResultType == ResultType.Successfull)
                        {
                            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Save), User.Message(Messages.DeleteItemSuccessfull)).Append(JavaScript.ShowScript("UpdateBoard();"));
                        }
                        else
                        {
                            if (User.IsAdminGroup)
                            {
                                return JavaScript.ShowNotice(User, LogType.Error, Titles.Information, Messages.UnknownError, delResult.Note);
                            }
                            else
                            {
                                return JavaScript.ShowNotice(User, LogType.Error, Titles.Information, Messages.UnknownError);
                            }
                        }
                    }
                    // Reached when the id matched no stored item. The failure is logged with the
                    // requested id and reported as invalid parameters.
                    Application.Savelog(User, RunOption, LogType.Application, 0, "DeleteItem", "Cannot find BoardItem", User.Message(Messages.DeleteFailure) + ":" + BaseDetail["ProgramBoardItemId"]);
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Information),
                        User.Message(Messages.InvalidParameters));
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.DeleteNote));
            }
        }
        // Builds the confirmation step. Hidden fields echo the board, the program and the item id
        // and set Confirm to true, so submitting the form re-enters the delete case with
        // everything the first branch needs.
        using (var confirm = new AdvObjectItem("Page", ComponentType.Html))
        {
            confirm.Items = new AdvObjectItems();
            var Form = confirm.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            var cnfrm = Form.Items.Add("Confirm", ComponentType.Hidden);
            cnfrm.Value = new ActionResult("true");
            var prgm = Form.Items.Add("ProgramId", ComponentType.Hidden);
            prgm.Value = new ActionResult(Board.ProgramId.ToString());
            var dbId = Form.Items.Add("ProgramBoardId", ComponentType.Hidden);
            dbId.Value = new ActionResult(Board.ProgramBoardId.ToString());
            var dbItemId = Form.Items.Add("ProgramBoardItemId", ComponentType.Hidden);
            dbItemId.Value = new ActionResult(ProgramBoardItemId.ToString());
            var DeleteOk = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
            DeleteOk.Title = new AdvObjectPart(User.Title(Titles.Delete));
            // The submit action is the relative "/delete/" route, and the Ajax reply is written
            // into the Message element that is added after the form.
            DeleteOk.Action = new ActionResult("/delete/");
            DeleteOk.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
            DeleteOk.AddAttribute(ItemAttribute.Output, "Message");
            var fixmessage = confirm.Items.Add("Message", ComponentType.Html);
            return ElementCompiler.Compile(User, RunOption, confirm, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Builds the two-pane designer page. The left tabs list the draggable actions and layouts. The
    /// right tabs hold the rendered board and the item list, and a link bar sits above them. The
    /// result is a full page from UltraPage.ShowPage with the compiled wizard as its body.
    /// </summary>
    public static ActionResult ShowWizard(AdvUser User, RunOption RunOption,
        Parameters BaseDetail, ProgramDashboard Board)
    {
        using (var Wizard = new AdvObjectItem("Page", SystemElementType.Wizard))
        {
            Wizard.Items = new AdvObjectItems();
            var LeftSide = Wizard.Items.AddByDivision("LeftTab", ComponentType.Tabs, "sp-panel sp-bg-white");
            LeftSide.Items = new AdvObjectItems();

            var ActionsTab = LeftSide.Items.Add("ActionTab", ComponentType.Tab);
            ActionsTab.Title = new AdvObjectPart(User.Title(Titles.Action));
            ActionsTab.Items = new AdvObjectItems();
            var ActionList = ActionsTab.Items.Add("ActionList", ComponentType.ListView);
            ActionList.Class.Append("sp-hn-12 sp-hm-12 sp-scroll-y");
            ActionList.Data = new AdvData();
            // The catalogue follows the board type: Web uses WebApps, WebService uses WebServices,
            // and any other type keeps Application.Actions.
            var Actions = Application.Actions;
            if (Board.BoardType == PlatformType.Web)
            {
                Actions = Application.WebApps;
            }
            else if (Board.BoardType == PlatformType.WebService)
            {
                Actions = Application.WebServices;
            }

            foreach (var Act in Actions)
            {
                // An action is listed only when its ActType array contains Dashboard and it
                // belongs to this program or has ActProgram 0, which makes it available to every
                // program.
                if (Act.ActType != null && System.Array.IndexOf(Act.ActType, ActionType.Dashboard) > -1)
                {
                    if (Act.ActProgram == Board.ProgramId || Act.ActProgram == 0)
                    {
                        var row = new AdvDataRow();
                        row.Add("ActionName", Act.ActAction);
                        if (Act.ActTitle != null)
                        {
                            var title = Act.ActTitle.ToString();
                            // Titles that Code.IsLanguageTitle recognises are translated through
                            // the user's language. Other titles, and the action name used when
                            // there is no title, are shown unchanged.
                            if (Code.IsLanguageTitle(title))
                            {
                                title = User.Language.GetString(title);
                            }
                            row.Add("ActionTitle", title);
                        }
                        else
                        {
                            row.Add("ActionTitle", Act.ActAction);
                        }
                        row.Add("ActionUrl", Act.ActUrl);
                        ActionList.Data.Table.Add(row);
                    }
                }
            }
            // The list is built in memory rather than queried, so the result type is set to
            // success by hand to mark the data as ready.
            ActionList.Data.SqlResult.ResultType = ResultType.Successfull;
            ActionList.AddAttribute(ItemAttribute.Title, "ActionTitle");
            ActionList.AddAttribute(ItemAttribute.Value, "ActionName");
            // Dragging an action carries its name in brackets, taken from the row's ActionName.
            // The Insert handler receives that dropped value as Drag.
            ActionList.AddAttribute(ItemAttribute.DragValue, "[ActionName]");

            var LayoutsTab = LeftSide.Items.Add("LayoutTab", ComponentType.Tab);
            LayoutsTab.Title = new AdvObjectPart(User.Title(Titles.Layout));
            LayoutsTab.Items = new AdvObjectItems();
            var LayoutList = LayoutsTab.Items.Add("LayoutList", ComponentType.ListView, HtmlListViewType.Icon);
            LayoutList.Class.Append("sp-hn-12 sp-hm-12 sp-scroll-y");
            // Layout choices come from Layouts.ToData. Their drag value is the bracketed
            // LayoutName, and an underscore-prefixed name is routed to the layout insert path.
            LayoutList.Data = Layouts.ToData(User, RunOption);
            LayoutList.AddAttribute(ItemAttribute.Title, "LayoutName");
            LayoutList.AddAttribute(ItemAttribute.Value, "LayoutName");
            LayoutList.AddAttribute(ItemAttribute.Icon, "LayoutIcon");
            LayoutList.AddAttribute(ItemAttribute.DragValue, "[LayoutName]");

            var RightSide = Wizard.Items.AddByDivision("RightTab", ComponentType.Tabs, "sp-panel sp-bg-white");
            RightSide.Items = new AdvObjectItems();
            var GraphicTab = RightSide.Items.Add("GraphicTab", ComponentType.Tab);
            GraphicTab.Title = new AdvObjectPart(User.Title(Titles.Dashboard));
            // The graphic tab is rendered once with the board's current content. Its Ajax action
            // reloads the same content later through the show route.
            GraphicTab.Value = ShowBoard(User, RunOption, BaseDetail, Board);
            GraphicTab.Action = User.CreateUrl(RunOption, BaseUrl, "/show/?ProgramId=" + Board.ProgramId + "&ProgramBoardId=" + Board.ProgramBoardId);
            GraphicTab.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
            GraphicTab.Class.Append("sp-hn-12");
            var ListTab = RightSide.Items.Add("ListTab", ComponentType.Tab);
            ListTab.Title = new AdvObjectPart(User.Title(Titles.List));
            // The list tab has only an action and no preloaded value, so its grid is produced by
            // the list route when that tab is requested.
            ListTab.Action = User.CreateUrl(RunOption, BaseUrl, "/list/?ProgramId=" + Board.ProgramId + "&ProgramBoardId=" + Board.ProgramBoardId);

            using (var linkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                linkItem.Items = new AdvObjectItems();
                var Back = linkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Href);
                // Back returns to the parent route with the program id and the board's application
                // class id, which is not the board id used by the Back link in Draw.
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl),
                    "/?ProgramId=" + Board.ProgramId
                    + "&ApplicationClassId=" + Board.ApplicationClass.ApplicationClassId);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                Back.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Html.ToString());

                // Refresh and Update are offered only when the request carries BoardId.
                if (BaseDetail["BoardId"] != null)//app or webservice
                {
                    var Refresh = linkItem.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Href);
                    // Refresh targets a segment named after the board type and writes its Ajax
                    // reply into GraphicTab, so only the graphic tab is redrawn.
                    Refresh.Action = User.CreateUrl(RunOption, BaseUrl,
                    Board.BoardType.ToString()
                    + "/?ProgramId=" + Board.ProgramId
                    + "&ProgramBoardId=" + BaseDetail["ProgramBoardId"]);
                    Refresh.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    Refresh.Image = new AdvObjectImage("refresh.png");
                    Refresh.AddAttribute(ItemAttribute.Output, "GraphicTab");
                    Refresh.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);

                    var Update = linkItem.Items.Add("Update", ComponentType.Button, HtmlButtonType.Href);
                    Update.Action = User.CreateUrl(RunOption,
                    BaseUrl + "/refresh/"
                    + "?ProgramId=" + Board.ProgramId
                    + "&ProgramBoardId=" + BaseDetail["ProgramBoardId"]);
                    Update.Title = new AdvObjectPart(User.Title(Titles.Update));
                    Update.Image = new AdvObjectImage("update.png");
                    Update.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
                }
                // The compiled wizard becomes the page body. The page also receives the settings
                // route under BaseUrl and the link bar that was just built.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/", User.Title(Titles.DashboardInformation), ElementCompiler.Compile(User, RunOption, Wizard, RunOption.DrawOption, null, BaseDetail.GetList()), "Dashboard", BaseUrl + "/setting/", "", linkItem, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Renders the edit form for one item, loaded by its id. The form posts back to BaseUrl, where
    /// its Save and Delete buttons route to the save and delete actions. ProgramBoardItemId must be
    /// numeric, because int.Parse throws on any other value.
    /// </summary>
    public static ActionResult ShowWizardDetail(AdvUser User, RunOption RunOption,
          Parameters BaseDetail, ProgramDashboard Board)
    {
        if (BaseDetail["ProgramBoardItemId"] == null) return JavaScript.ShowNotice(User, LogType.Application, Titles.DashboardInformation, Messages.UnknownAction);
        using (var Detail = ProgramDashboardItemHandler.Load(User, RunOption, int.Parse(BaseDetail["ProgramBoardItemId"].ToString())).ToDetailByRead())
        {
            // When no detail is returned, an empty form is compiled instead, so the modal still
            // receives markup.
            if (Detail != null)
            {
                using (var Form = new AdvObjectItem("Form", ComponentType.Form))
                {
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);
                    Form.Class.Append(PlatformClass.ajax);

                    var sboardItemId = Form.Items.Add("ProgramBoardItemId", ComponentType.Hidden);
                    if (Detail["ProgramBoardItemId"] != null) sboardItemId.Value = new ActionResult(Detail["ProgramBoardItemId"].ToString());

                    var fProgramId = Form.Items.Add("ProgramId", ComponentType.Hidden);
                    // The ProgramId and ProgramBoardId fields take their values from the loaded
                    // board, not from the stored row. The row only decides whether each field is
                    // filled at all.
                    if (Detail["ProgramId"] != null) fProgramId.Value = new ActionResult(Board.ProgramId.ToString());

                    var fProgramBoardId = Form.Items.Add("ProgramBoardId", ComponentType.Hidden);
                    if (Detail["ProgramBoardId"] != null) fProgramBoardId.Value = new ActionResult(Board.ProgramBoardId.ToString());

                    var fBoardItemParentId = Form.Items.Add("ParentId", ComponentType.Hidden);
                    if (Detail["ParentId"] != null) fBoardItemParentId.Value = new ActionResult(Detail["ParentId"].ToString());

                    var fBoardItemType = Form.Items.Add("ItemType", ComponentType.Hidden);
                    if (Detail["ItemType"] != null) fBoardItemType.Value = new ActionResult(Detail["ItemType"].ToString());

                    var fBoardItemEvent = Form.Items.Add("ItemEvent", ComponentType.ComboBox);
                    if (Detail["ItemEvent"] != null) fBoardItemEvent.Value = new ActionResult(Detail["ItemEvent"].ToString());
                    fBoardItemEvent.Title = new AdvObjectPart(User.Title(Titles.DashboardEvents));
                    using (var pageItems = new JsonArray())
                    {
                        // The option keys 1 to 4 are the integers that Insert and this method cast
                        // to DashboardEvent.
                        pageItems.Add("1", "Layout");
                        pageItems.Add("2", "Action");
                        pageItems.Add("3", "Text");
                        pageItems.Add("4", "Image");
                        fBoardItemEvent.Data = UltraData.Create(User, RunOption, pageItems);
                    }
                    fBoardItemEvent.AddAttribute(ItemAttribute.Width, "6");
                    var itemEvent = DashboardEvent.Action;
                    // The stored event chooses the editor for the value below, and Action is the
                    // default when it is missing or not numeric.
                    if (Detail["ItemEvent"] != null && int.TryParse(Detail["ItemEvent"].ToString(), out var itemevent)) itemEvent = (DashboardEvent)itemevent;
                    var BoardItemName = Form.Items.Add("ItemName", ComponentType.TextBox);
                    if (Detail["ItemName"] != null) BoardItemName.Value = new ActionResult(Detail["ItemName"].ToString());
                    BoardItemName.Title = new AdvObjectPart(User.Title(Titles.Name));
                    BoardItemName.AddAttribute(ItemAttribute.Width, "6");

                    var BoardItemTitle = Form.Items.Add("ItemTitle", ComponentType.TextBox);
                    if (Detail["ItemTitle"] != null) BoardItemTitle.Value = new ActionResult(Detail["ItemTitle"].ToString());
                    BoardItemTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
                    BoardItemTitle.AddAttribute(ItemAttribute.Width, "6");

                    var BoardItemFooter = Form.Items.Add("ItemFooter", ComponentType.TextBox);
                    if (Detail["ItemFooter"] != null) BoardItemFooter.Value = new ActionResult(Detail["ItemFooter"].ToString());
                    BoardItemFooter.Title = new AdvObjectPart(User.Title(Titles.Footer));
                    BoardItemFooter.AddAttribute(ItemAttribute.Width, "6");

                    // Layout items edit their value through a combo box that offers "_twoequal".
                    // Every other event gets a free HTML text box.
                    if (itemEvent == DashboardEvent.Layout)
                    {
                        var BoardItemValue = Form.Items.Add("ItemValue", ComponentType.ComboBox);
                        if (Detail["ItemValue"] != null) BoardItemValue.Value = new ActionResult(Detail["ItemValue"].ToString());
                        BoardItemValue.Title = new AdvObjectPart(User.Title(Titles.Content));
                        BoardItemValue.AddAttribute(ItemAttribute.Width, "12");
                        using (var layoutItems = new JsonArray())
                        {
                            layoutItems.Add("_twoequal", "_twoequal");
                            BoardItemValue.Data = UltraData.Create(User, RunOption, layoutItems);
                        }
                    }
                    else
                    {
                        var BoardItemValue = Form.Items.Add("ItemValue", ComponentType.TextBox);
                        if (Detail["ItemValue"] != null) BoardItemValue.Value = new ActionResult(Detail["ItemValue"].ToString());
                        BoardItemValue.Title = new AdvObjectPart(User.Title(Titles.Content));
                        // ItemIsCompiled is false, so the stored value reaches the editor as raw
                        // text rather than being compiled as part of the form.
                        BoardItemValue.ItemIsCompiled = false;
                        BoardItemValue.AddAttribute(ItemAttribute.Width, "12");
                        BoardItemValue.Class.Append("sp-html");
                    }

                    var itemLoading = Form.Items.Add("ItemLoading", ComponentType.ComboBox);
                    itemLoading.Title = new AdvObjectPart(User.Title(Titles.Loading));
                    using (var pageItems = new JsonArray())
                    {
                        // The loading choices are keyed 0 to 3. The stored ItemLoading is applied
                        // only after the options are bound.
                        pageItems.Add("0", "Before");
                        pageItems.Add("1", "After");
                        pageItems.Add("2", "Continuous");
                        pageItems.Add("3", "Manual");
                        itemLoading.Data = UltraData.Create(User, RunOption, pageItems);
                    }
                    if (Detail["ItemLoading"] != null) itemLoading.Value = new ActionResult(Detail["ItemLoading"].ToString());
                    itemLoading.AddAttribute(ItemAttribute.Width, "6");

                    var BoardItemImage = Form.Items.Add("ItemImage", ComponentType.Image);
                    if (Detail["ItemImage"] != null) BoardItemImage.Value = new ActionResult(Detail["ItemImage"].ToString());
                    BoardItemImage.Title = new AdvObjectPart(User.Title(Titles.Image));
                    BoardItemImage.AddAttribute(ItemAttribute.Check, bool.TrueString);
                    BoardItemImage.AddAttribute(ItemAttribute.Width, "6");


                    var BoardItemOrder = Form.Items.Add("ItemOrder", ComponentType.TextBox);
                    if (Detail["ItemOrder"] != null) BoardItemOrder.Value = new ActionResult(Detail["ItemOrder"].ToString());
                    BoardItemOrder.Title = new AdvObjectPart(User.Title(Titles.Order));
                    BoardItemOrder.AddAttribute(ItemAttribute.Width, "6");


                    var BoardItemStyle = Form.Items.Add("ItemStyle", ComponentType.TextBox);
                    if (Detail["ItemStyle"] != null) BoardItemStyle.Value = new ActionResult(Detail["ItemStyle"].ToString());
                    BoardItemStyle.Title = new AdvObjectPart(User.Title(Titles.Image));

                    var BoardItemClass = Form.Items.Add("ItemClass", ComponentType.TextBox);
                    if (Detail["ItemClass"] != null) BoardItemClass.Value = new ActionResult(Detail["ItemClass"].ToString());
                    BoardItemClass.Title = new AdvObjectPart(User.Title(Titles.Color));
                    BoardItemClass.Items = new AdvObjectItems();
                    BoardItemClass.Class.Append("sp-html");
                    // A nested Range text box is added under the class field without a value or
                    // title of its own.
                    var bgcolor = BoardItemClass.Items.Add("Range", ComponentType.TextBox);


                    var Buttons = Form.Items.Add("Buttons", ComponentType.Division);
                    Buttons.Items = new AdvObjectItems();

                    var Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                    // Save posts the whole form to the save route, where ProgramBoardItemId
                    // decides whether it counts as an insert or an edit. The Ajax reply goes into
                    // DivDetailMessage.
                    Save.Action = new ActionResult("/save/");
                    Save.Title = new AdvObjectPart(User.Title(Titles.Submit));
                    Save.Class.Append(PlatformClass.space);
                    Save.Class.Append(PlatformClass.success);
                    Save.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
                    Save.AddAttribute(ItemAttribute.Output, "DivDetailMessage");

                    var Delete = Buttons.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Href);
                    // Delete appends a "/Delete/" path and the three ids to the form action. Its
                    // first reply is the confirmation form from DeleteItem, shown in
                    // DivDetailMessage.
                    Delete.Action = new ActionResult(Form.Action + "/Delete/?ProgramId=" + Board.ProgramId + "&ProgramBoardId=" + Board.ProgramBoardId + "&ProgramBoardItemId=" + BaseDetail["ProgramBoardItemId"]);
                    Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Delete.Class.Append(PlatformClass.space);
                    Delete.Class.Append(PlatformClass.warning);
                    Delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
                    Delete.AddAttribute(ItemAttribute.Output, "DivDetailMessage");

                    var Cancel = Buttons.Items.Add("Cancel", ComponentType.Button, HtmlButtonType.Href);
                    // Cancel has no action. Its dismiss attribute closes the surrounding modal
                    // instead.
                    Cancel.AddAttribute(ItemAttribute.Dismiss, "close");
                    Cancel.Title = new AdvObjectPart(User.Title(Titles.Cancel));
                    Cancel.Class.Append(PlatformClass.space);
                    Cancel.Class.Append("sp-btn-cancel");
                    Cancel.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
                    Cancel.AddAttribute(ItemAttribute.Output, "DivDetailMessage");

                    var fixmessage = Buttons.Items.Add("DivDetailMessage", ComponentType.Html);
                    fixmessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Save.ToString());
                    return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            using (var Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Renders the board's current items through DashboardCompiler, using BaseUrl as the route
    /// root. Both the graphic tab and the show action use this method.
    /// </summary>
    public static ActionResult ShowBoard(AdvUser User, RunOption RunOption,
        Parameters BaseDetail, ProgramDashboard Board)
    {

        return DashboardCompiler.Draw(User, RunOption, Board, BaseUrl, BaseDetail, true);
    }

    /// <summary>
    /// Builds a grid of dashboard items. With a numeric ParentId it lists the children of that
    /// item, and without one it lists the board's top-level items. Each row links to its own
    /// children, its edit form and, for users allowed to delete, its delete confirmation.
    /// </summary>
    public static ActionResult ShowList(AdvUser User, RunOption RunOption,
     Parameters BaseDetail, ProgramDashboard Board)
    {
        using (var gridItem = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            gridItem.Items = new AdvObjectItems();
            ProgramDashboardItem CurentBoard = null;
            // A ParentId that does not match an item, or an item that has no child collection,
            // leaves the grid without data rather than falling back to the whole board.
            if (!BaseDetail.IsNullOrEmpty("ParentId") && int.TryParse(BaseDetail["ParentId"].ToString(), out var ParentID))
            {
                CurentBoard = Board.GetById(ParentID);
                if (CurentBoard != null && CurentBoard.Items != null) gridItem.Data = CurentBoard.ToData(User, RunOption);
            }
            else
            {
                gridItem.Data = Board.ToData(User, RunOption);
            }
            var gIndex = gridItem.Items.Add("Row", ComponentType.Text);
            gIndex.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The row-number column takes its value from a template expression that is evaluated
            // for each row, not from a data field.
            gIndex.Value = new ActionResult("[inc(_Index)]");
            gIndex.ItemWidth = 35;

            var gID = gridItem.Items.Add("ProgramBoardItemId", ComponentType.Text);
            gID.Title = new AdvObjectPart(User.Title(Titles.Id));
            gID.ItemWidth = 50;

            var gParentId = gridItem.Items.Add("ParentId", ComponentType.Text);
            gParentId.Title = new AdvObjectPart(User.Title(Titles.ParentId));
            gParentId.ItemWidth = 50;

            var gItemImage = gridItem.Items.Add("ItemImage", ComponentType.Text);
            gItemImage.Title = new AdvObjectPart(User.Title(Titles.Image));
            gItemImage.ItemWidth = 35;

            var gItemType = gridItem.Items.Add("ItemType", ComponentType.Text);
            gItemType.Title = new AdvObjectPart(User.Title(Titles.Type));
            gItemType.ItemWidth = 70;

            var gItemOrder = gridItem.Items.Add("ItemOrder", ComponentType.Text);
            gItemOrder.Title = new AdvObjectPart(User.Title(Titles.Order));
            gItemOrder.ItemWidth = 70;

            var gItemActive = gridItem.Items.Add("ItemActive", ComponentType.Switch);
            gItemActive.Title = new AdvObjectPart(User.Title(Titles.Active));
            gItemActive.ItemWidth = 70;
            var gItemTitle = gridItem.Items.Add("ItemTitle", ComponentType.Text);
            gItemTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            gItemTitle.ItemWidth = 150;

            var gItemFooter = gridItem.Items.Add("ItemFooter", ComponentType.Text);
            gItemFooter.Title = new AdvObjectPart(User.Title(Titles.Footer));
            gItemFooter.ItemWidth = 70;

            var gItemName = gridItem.Items.Add("ItemName", ComponentType.Text);
            gItemName.Title = new AdvObjectPart(User.Title(Titles.Name));
            gItemName.ItemWidth = 70;

            var gItemStyle = gridItem.Items.Add("ItemStyle", ComponentType.Text);
            gItemStyle.Title = new AdvObjectPart(User.Title(Titles.Style));
            gItemStyle.ItemWidth = 70;

            var gItemClass = gridItem.Items.Add("ItemClass", ComponentType.Text);
            gItemClass.Title = new AdvObjectPart(User.Title(Titles.Color));
            gItemClass.ItemWidth = 70;

            var gItemRange = gridItem.Items.Add("ItemCount", ComponentType.Text);
            gItemRange.Title = new AdvObjectPart(User.Title(Titles.Range));
            gItemRange.ItemWidth = 35;
            var gShow = gridItem.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Href);
            gShow.ItemWidth = 35;
            // The bracketed ProgramBoardItemId is filled from each row, so Show reloads ListTab
            // with that row as ParentId and allows drilling down one level per click.
            gShow.Action = User.CreateUrl(RunOption, BaseUrl, "/list/?ProgramId=" + Board.ProgramId + "&ProgramBoardId=" + Board.ProgramBoardId + "&ParentId=[ProgramBoardItemId]");
            gShow.Title = new AdvObjectPart(User.Title(Titles.Show));
            gShow.Image = new AdvObjectImage("Detail.png");
            gShow.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
            gShow.AddAttribute(ItemAttribute.Output, "ListTab");

            var gEdit = gridItem.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Href);
            gEdit.ItemWidth = 35;
            // Edit opens ShowWizardDetail in a modal set to 0.8 for both width and height. Whether
            // the button is allowed is left to SetAccess with the Save role.
            gEdit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramId=" + Board.ProgramId + "&ProgramBoardId=" + Board.ProgramBoardId + "&ProgramBoardItemId=[ProgramBoardItemId]");
            gEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            gEdit.Image = new AdvObjectImage("Edit.png");
            gEdit.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Modal.ToString());
            gEdit.AddAttribute(ItemAttribute.ModalWidth, 0.8);
            gEdit.AddAttribute(ItemAttribute.Height, 0.8);
            gEdit.SetAccess(User, RunOption, AccessRole.Save);
            // The delete column is added only for users with CanDelete, so other users see no
            // delete button at all.
            if (RunOption.CheckAccess(User, AccessRole.CanDelete))
            {
                var gDelete = gridItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Href);
                gDelete.ItemWidth = 35;
                gDelete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + Board.ProgramId + "&ProgramBoardId=" + Board.ProgramBoardId + "&ProgramBoardItemId=[ProgramBoardItemId]");
                gDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                gDelete.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                gDelete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
            }
            return ElementCompiler.Compile(User, RunOption, gridItem, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
