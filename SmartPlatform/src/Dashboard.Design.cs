/*
 * Runs the dashboard designer. `show` checks the BoardId request value, finds the board in the
 * user's program, loads its items if none are held in memory, and dispatches on the request's
 * action name. The handlers draw the board, list its items, build the designer page, edit an item,
 * or insert, save, reorder or delete items. Saves go through BoardItemControl.SaveItem and are
 * followed by removing the board from the program's Dashboards collection and loading it again.
 * Reorder and delete write to BoardItems with SQL. In-page handlers answer with JavaScript
 * notices, usually followed by an UpdateBoard() script so the client redraws. Deletion takes two
 * calls: a confirmation prompt, then the confirmed delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

/// <summary>
/// Stateless static handlers. Each one takes the current user, the run options and the request
/// values in BaseDetail, and the only shared value is the BaseUrl constant.
/// </summary>
internal static class DesignDashboard
{
    /// <summary>
    /// Entry point for every designer request. A missing BoardId answers NotExist with
    /// ErrorFindBoard. A non-numeric BoardId answers with ErrorNoValidate. An unknown id answers
    /// with an error note.
    /// </summary>
    public static ActionResult show(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (BaseDetail["BoardId"] == null) return UltraPage.ShowNote(User, RunOption, ResultType.NotExist, Titles.Dashboard, Messages.ErrorFindBoard, Suggestions.TryAgain);
        int boardId;
        if (!int.TryParse(BaseDetail["BoardId"].ToString(), out boardId)) return UltraPage.ShowNote(User, RunOption, ResultType.NotExist, Titles.Dashboard, Messages.ErrorNoValidate, Suggestions.TryAgain);

        Dashboard BaseBoard = User.Program(RunOption).Dashboards.GetById(boardId);
        if (BaseBoard == null) return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Dashboard), User.Message(Messages.ErrorFindBoard));

        // Items load only when the collection is null or empty, so a board that really has no
        // items calls Load on every request.
        if (BaseBoard.Items == null || BaseBoard.Items.Count == 0) BaseBoard.Load(User, RunOption);

        // The switch below compares the action name exactly against lowercase literals, and any
        // other value, including an empty one, falls to the default branch.
        string actionName = Code.GetActionType(User, RunOption, BaseDetail, "/admin/dashboard/design/");
        switch (actionName)
        {
            case "show":
                return ShowBoard(User, RunOption, BaseDetail, BaseBoard);
            case "list":
                return ShowList(User, RunOption, BaseDetail, BaseBoard);
            // The web, app and webservice cases call ShowWizard in the same way and differ only in
            // the ObjectPlatform argument.
            case "web":
                return ShowWizard(User, RunOption, BaseDetail, ObjectPlatform.Web, BaseBoard);
            case "app":
                return ShowWizard(User, RunOption, BaseDetail, ObjectPlatform.WebApp, BaseBoard);
            case "webservice":
                return ShowWizard(User, RunOption, BaseDetail, ObjectPlatform.WebService, BaseBoard);
            case "edit":
                return ShowWizardDetail(User, RunOption, BaseDetail, BaseBoard);
            case "insert":
                return Insert(User, RunOption, BaseDetail, BaseBoard);
            case "save":
                return Save(User, RunOption, BaseDetail, BaseBoard);
            case "order":
                return OrderItem(User, RunOption, BaseDetail, BaseBoard);
            case "delete":
                return DeleteItem(User, RunOption, BaseDetail, BaseBoard);
            // The default case puts the Web-platform wizard output inside a page under the user
            // designer path, with its own toolbar holding a Back button to the dashboard page.
            default:
                // The return expression is evaluated before the using block disposes LinkItem, so
                // ShowPage gets the toolbar while it is still alive.
                using (AdvObjectItem LinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    LinkItem.Items = new AdvObjectItems();

                    AdvObjectItem aItem = LinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    aItem.Action = User.CreateUrl(RunOption, "/admin/dashboard/?BoardId=" + BaseBoard.GroupId.ToString());
                    aItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    aItem.Image = new AdvObjectImage("Back.png");

                    return UltraPage.ShowPage(User, RunOption, "/user/dashboard/design/", User.Title(Titles.Dashboard),
                        ShowWizard(User, RunOption, BaseDetail, ObjectPlatform.Web, BaseBoard), "Dashboard.png", "", "", LinkItem, BaseDetail);
                }
        }
    }

    /// <summary>
    /// Starts creating an item from a drag or a posted value. CanInsert is compared with true, so
    /// any other value counts as no insert access, and the access page is built from BaseUrl.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        if (RunOption.Access.CanInsert != true)
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);

        DashboardEvent itemEvent = DashboardEvent.Action;
        int i;
        // Casting the parsed integer to DashboardEvent does not reject undefined numbers, so any
        // value other than Action, defined or not, takes the layout branch below.
        if (BaseDetail["ItemEvent"] != null && int.TryParse(BaseDetail["ItemEvent"].ToString(), out i)) itemEvent = (DashboardEvent)i;
        string itemValue = "";
        // ItemValue wins when it is non-empty; otherwise the dragged name from the designer
        // palettes is used.
        if (!BaseDetail.IsNullOrEmpty("ItemValue")) itemValue = BaseDetail["ItemValue"].ToString();
        else if (!BaseDetail.IsNullOrEmpty("Drag")) itemValue = BaseDetail["Drag"].ToString();
        // A leading underscore forces the layout path whatever ItemEvent says. For example,
        // Drag="_twoequal" with ItemEvent naming Action still goes to InsertLayoutItem.
        if (itemValue.StartsWith("_")) itemEvent = DashboardEvent.Layout;
        if (itemEvent == DashboardEvent.Action)
        {
            // An action item needs a value. With none, a warning notice is returned and nothing is
            // saved.
            if (string.IsNullOrEmpty(itemValue)) return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.ErrorNotEnoughParam, User.Title(Titles.Value));
            return InsertActionItem(User, RunOption, BaseDetail, Board);
        }
        else
            return InsertLayoutItem(User, RunOption, BaseDetail, Board);
    }

    /// <summary>
    /// Saves a layout item through Layouts.Save. Here an ItemValue that is present but empty still
    /// takes precedence over Drag, because only null is tested, unlike the IsNullOrEmpty test in
    /// Insert.
    /// </summary>
    public static ActionResult InsertLayoutItem(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        string value = "";
        if (BaseDetail["ItemValue"] != null)
            value = BaseDetail["ItemValue"].ToString();
        else if (BaseDetail["Drag"] != null)
            value = BaseDetail["Drag"].ToString();

        SqlResult sResult;
        // The value is lowercased first, so "_TwoEqual" and "_twoequal" reach Layouts.Save as the
        // same name.
        sResult = Layouts.Save(User, RunOption, Board, value.ToLower(), BaseDetail);
        // There are three outcomes: Success, NotExist, which is reported as a missing element, and
        // every other result, which is reported as a save error. No UpdateBoard script is appended
        // on this path.
        if (sResult.ResultType == ResultType.Success)
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        else if (sResult.ResultType == ResultType.NotExist)
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorFindElement));
        else
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
    }

    /// <summary>
    /// Saves an action item built from the request values. The DashboardItem is disposed when the
    /// method returns, whichever branch returns.
    /// </summary>
    public static ActionResult InsertActionItem(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        using (DashboardItem Item = new DashboardItem(BaseDetail))
        {
            string itemValue = "";
            if (BaseDetail["ItemValue"] != null)
                itemValue = BaseDetail["ItemValue"].ToString();
            else if (BaseDetail["Drag"] != null)
                itemValue = BaseDetail["Drag"].ToString();

            // Defaults are filled only for a new item, meaning Id is 0. An edited item keeps the
            // values it was posted with.
            if (Item.Id == 0)
            {
                int programId = Code.UserProgram;
                // Code.UserProgram is the fallback program id when the user has no program for
                // these run options.
                if (User.Program(RunOption) != null) programId = User.Program(RunOption).ProgramId;
                
                // An empty title is replaced by the registered action's title for this program.
                // The lookup is repeated for the assignment rather than stored.
                if (Item.ItemTitle == "" && Application.Actions[programId, itemValue] != null)
                    Item.ItemTitle = Application.Actions[programId, itemValue].ActTitle.ToString();

                // A value lacking the text "action" (in any case) is wrapped as an action
                // reference. For example, itemValue "Sales" becomes "[Action.Sales]". The test
                // reads Item.ItemValue, while the wrapper uses the local itemValue.
                if (!Item.ItemValue.ToString().Contains("action", StringComparison.OrdinalIgnoreCase))
                    Item.ItemValue = new ActionResult("[Action." + itemValue + "]");
            }

            SqlResult sResult = BoardItemControl.SaveItem(User, RunOption, Item);
            // On a failed save the method returns before the cached board is touched, so the board
            // still in memory stays unchanged.
            if (sResult.ResultType != ResultType.Success)
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));

            bool isOk = true;
            // The board is removed from the cache and loaded fresh so the next draw includes the
            // new item. A null reload turns the answer into a save error even though the row was
            // written.
            if (BaseDetail["BoardId"] != null)
            {
                // The id is taken from the Board object before it leaves the collection and is
                // then used for the reload.
                int boardId = Board.BoardId;
                User.Program(RunOption).Dashboards.Remove(Board);
                Dashboard tBoard = User.Program(RunOption).Dashboards.Load(User, RunOption, boardId);
                isOk = (tBoard != null);
            }

            if (isOk)
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave))
                    .Append(JavaScript.ShowScript("UpdateBoard();"));
            else
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
        }
    }

    /// <summary>
    /// Saves an item posted by the edit form from ShowWizardDetail. Unlike InsertActionItem, no
    /// title or action-wrapping defaults are applied. A missing edit right is answered with the
    /// ErrorInSave message under the Access title, not with an access page.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        if (!RunOption.Access.CanEdit)
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Access), User.Message(Messages.ErrorInSave));

        using (DashboardItem Item = new DashboardItem(BaseDetail))
        {
            SqlResult sResult = BoardItemControl.SaveItem(User, RunOption, Item);
            if (sResult.ResultType != ResultType.Success)
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));

            // The cache is refreshed after every successful save here, with no BoardId check.
            // Board.BoardId can still be read after Remove because the object reference is kept.
            User.Program(RunOption).Dashboards.Remove(Board);
            if (User.Program(RunOption).Dashboards.Load(User, RunOption, Board.BoardId) != null)
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave))
                    .Append(JavaScript.ShowScript("UpdateBoard();"));
            else
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorInSave);
        }
    }

    /// <summary>
    /// Moves an item by changing its ItemOrder by one. A BoardItemId that is not an integer parses
    /// to 0, so only integer text is put into the SQL strings below.
    /// </summary>
    public static ActionResult OrderItem(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        string Id;
        Id = BaseDetail["BoardItemId"].ToString();
        int parsedId;
        int.TryParse(Id, out parsedId);
        Id = parsedId.ToString();

        int order = 0;
        using (SqlOption Option = new SqlOption())
        {
            // The current order comes from a scalar query. If its text does not parse, order stays
            // 0.
            int.TryParse(User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select top 1 ItemOrder from BoardItems where BoardItemId=" + Id, "ItemOrder").Result.ToString(), out order);
        }
        // A stored -1 is treated as 0 before stepping. For example, -1 with "down" is written back
        // as -1, and -1 with "up" becomes 1.
        if (order == -1) order = 0;

        // The direction is read against the user order path. "up" adds one (3 becomes 4), "down"
        // subtracts one, and any other name writes the unchanged order back.
        string actionName = Code.GetActionType(User, RunOption, BaseDetail, "/user/dashboard/design/order/");
        switch (actionName)
        {
            case "up":
                order++;
                break;
            case "down":
                order--;
                break;
        }

        using (SqlOption Option = new SqlOption())
            User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update BoardItems set ItemOrder=" + order.ToString() + " where BoardItemId=" + Id);
        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave))
            .Append(JavaScript.ShowScript("UpdateBoard();"));
    }

    /// <summary>
    /// Deletes an item in two requests. Without Confirm, a confirmation prompt is returned.
    /// Confirm=True performs the delete, and any other Confirm value answers with the user-cancel
    /// message.
    /// </summary>
    public static ActionResult DeleteItem(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        int Id;
        // Each refusal is logged as a warning before the error page: a missing delete right, or a
        // BoardItemId that is not an integer.
        if (RunOption.Access.CanDelete != true)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotAccess, Titles.Dashboard, Messages.ErrorDeleteAccess, ResultType.NotAccess.ToString());
            return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorDeleteAccess));
        }
        else if (!int.TryParse(BaseDetail["BoardItemId"].ToString(), out Id))
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotAccess, Titles.Dashboard, Messages.ErrorEnoughColumn, ResultType.NotAccess.ToString());
            return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorEnoughColumn));
        }

        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                using (SqlOption Option = new SqlOption())
                {
                    // Only a row not yet flagged Deleted counts. A missing or already deleted item
                    // is logged and answered with an error notice.
                    using (DetailList itemRow = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option,
                        "select top 1 * from BoardItems where (BoardItemId=" + Id.ToString() + ")and(Deleted = 0)").Table.ToRowDetail())
                    {
                        if (itemRow.Count > 0)
                        {
                            // The item leaves the in-memory board first, and then the row is
                            // flagged Deleted = 1 rather than removed.
                            Board.Remove(Board.GetById(Id));
                            User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update BoardItems Set Deleted = 1  where BoardItemId=" + Id.ToString());
                            // Children whose ParentId is this item are flagged as well. This
                            // covers one level only; deeper descendants are not touched by this
                            // statement.
                            User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update BoardItems Set Deleted = 1  where ParentId=" + Id.ToString());
                            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete))
                                .Append(JavaScript.ShowScript("UpdateBoard();"));
                        }
                        else
                        {
                            Application.Savelog(User, RunOption, LogType.Warning, ResultType.None, "DeleteItem", "Cannot find BoardItem",
                                User.Message(Messages.ErrorFindItem) + ":" + BaseDetail["BoardItemId"].ToString(FieldType.Integer));
                            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindElement));
                        }
                    }
                }
            }
            else
                return new ActionResult(User.Message(Messages.UserCancel));
        }

        // The confirm URL keeps the admin prefix when the current page is under the admin
        // designer, and otherwise uses the user path. It repeats the raw BoardItemId text from the
        // request.
        string url = "/user/dashboard/design/";
        if (RunOption.Page.Path(RunOption).StartsWith("/admin/dashboard/design/", StringComparison.OrdinalIgnoreCase)) url = "/admin/dashboard/design/";
        return JavaScript.ShowConfirm(url + "/Delete/?Confirm=True&BoardId=" + Board.BoardId.ToString() + "&BoardItemId=" + BaseDetail["BoardItemId"].ToString());
    }

    /// <summary>
    /// Builds the full designer page. The left tab list holds draggable palettes of widget actions
    /// and layouts. The right tab list holds the drawn board and the item list. A toolbar is added
    /// on top.
    /// </summary>
    public static ActionResult ShowWizard(AdvUser User, RunOption RunOption, DetailList BaseDetail, ObjectPlatform MenuPlatform, Dashboard Board)
    {
        using (AdvObjectItem HomeItem = new AdvObjectItem("Page", SystemElementType.Toggle))
        {
            HomeItem.Items = new AdvObjectItems();

            AdvObjectItem LeftItem = HomeItem.Items.AddByDivision("LeftTab", ComponentType.TabList, "sp-panel sp-bg-white");
            LeftItem.Items = new AdvObjectItems();

            AdvObjectItem ActionTab = LeftItem.Items.Add("ActionTab", ComponentType.Tab);
            ActionTab.Title = new AdvObjectPart(User.Title(Titles.Actions));
            ActionTab.Items = new AdvObjectItems();

            AdvObjectItem ddlAction = ActionTab.Items.Add("ActionList", ComponentType.ListView);
            ddlAction.Class.Append("sp-hn-12 sp-hm-12 sp-scroll-y");
            ddlAction.Data = new AdvData();
            // The palette lists actions whose ActType array contains Widget and whose ActProgram
            // is the user's program or 0, which is shared by all programs.
            foreach (ActionItem act in Application.Actions)
            {
                if (act.ActType != null && Array.IndexOf(act.ActType, ActionType.Widget) > -1)
                {
                    if (act.ActProgram == User.Program(RunOption).ProgramId || act.ActProgram == 0)
                    {
                        AdvDataRow dr = new AdvDataRow();
                        dr.Add("ActionName", act.ActAction);
                        if (act.ActTitle != null)
                        {
                            string Title = act.ActTitle.ToString();
                            // A title that is a language key is resolved in the user's language.
                            // An action with no title shows its action name instead.
                            if (Code.IsLanguageTitle(Title)) Title = User.Language.GetString(Title);
                            dr.Add("ActionTitle", Title);
                        }
                        else
                            dr.Add("ActionTitle", act.ActAction);
                        dr.Add("ActionUrl", act.ActUrl);
                        ddlAction.Data.Table.Add(dr);
                    }
                }
            }
            // No query fills this table, so its result is marked Success here after the rows are
            // added in memory.
            ddlAction.Data.SqlResult.ResultType = ResultType.Success;
            ddlAction.AddAttribute(ItemAttribute.Title, "ActionTitle");
            ddlAction.AddAttribute(ItemAttribute.Value, "ActionName");
            // Dragging an action carries its ActionName. Insert reads this as the Drag value and
            // treats it as an action, since action names reach it without a leading underscore.
            ddlAction.AddAttribute(ItemAttribute.Ultra_Drag, "[ActionName]");

            AdvObjectItem LayoutTab = LeftItem.Items.Add("LayoutTab", ComponentType.Tab);
            LayoutTab.Title = new AdvObjectPart(User.Title(Titles.Layout));
            LayoutTab.Items = new AdvObjectItems();

            AdvObjectItem ddlLayout = LayoutTab.Items.Add("LayoutList", ComponentType.ListView);
            ddlLayout.Class.Append("sp-hn-12 sp-hm-12 sp-scroll-y");
            ddlLayout.Data = Layouts.ToData(User, RunOption);
            ddlLayout.AddAttribute(ItemAttribute.Title, "LayoutName");
            ddlLayout.AddAttribute(ItemAttribute.Value, "LayoutName");
            ddlLayout.AddAttribute(ItemAttribute.Icon, "LayoutIcon");
            // Dragging a layout carries its LayoutName. A name beginning with an underscore is
            // what Insert routes to InsertLayoutItem.
            ddlLayout.AddAttribute(ItemAttribute.Ultra_Drag, "[LayoutName]");

            AdvObjectItem RightItem = HomeItem.Items.AddByDivision("RightTab", ComponentType.TabList, "sp-panel sp-bg-white");
            RightItem.Items = new AdvObjectItems();

            AdvObjectItem GraphicTab = RightItem.Items.Add("GraphicTab", ComponentType.Tab);
            GraphicTab.Title = new AdvObjectPart(User.Title(Titles.Graphic));
            // The graphic tab is drawn now with ShowBoard, and its Action points at the "show"
            // action so it can be run again in place.
            GraphicTab.Value = ShowBoard(User, RunOption, BaseDetail, Board);
            GraphicTab.Action = User.CreateUrl(RunOption, "/admin/dashboard/design/show/?BoardId=" + Board.BoardId.ToString());
            GraphicTab.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            GraphicTab.Class.Append("sp-hn-12");

            AdvObjectItem ListTab = RightItem.Items.Add("ListTab", ComponentType.Tab);
            ListTab.Title = new AdvObjectPart(User.Title(Titles.List));
            // The list tab gets no content here; its content comes from running the "list" action
            // at its URL.
            ListTab.Action = User.CreateUrl(RunOption, "/admin/dashboard/design/list/?BoardId=" + Board.BoardId.ToString());

            using (AdvObjectItem LinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                LinkItem.Items = new AdvObjectItems();

                AdvObjectItem aItem = LinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                aItem.Action = User.CreateUrl(RunOption, "/admin/dashboard/?GroupId=" + Board.GroupId.ToString());
                aItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                aItem.Image = new AdvObjectImage("Back.png");
                aItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());

                // Refresh and Update buttons appear only when the request carried a BoardId.
                // Refresh reruns "show" into GraphicTab, and Update calls the dashboard refresh
                // path.
                if (BaseDetail["BoardId"] != null)
                {
                    aItem = LinkItem.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Ultra);
                    // Refresh uses the "show" action, the same one the graphic tab redraws from.
                    aItem.Action = User.CreateUrl(RunOption, "/admin/dashboard/design/show/?BoardId=" + BaseDetail["BoardId"].ToString());
                    aItem.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    aItem.Image = new AdvObjectImage("refresh.png");
                    aItem.AddAttribute(ItemAttribute.Ultra_Target, "GraphicTab");
                    aItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                    aItem = LinkItem.Items.Add("Update", ComponentType.Button, HtmlButtonType.Ultra);
                    aItem.Action = User.CreateUrl(RunOption, "/admin/dashboard/refresh/?BoardId=" + BaseDetail["BoardId"].ToString());
                    aItem.Title = new AdvObjectPart(User.Title(Titles.Update));
                    aItem.Image = new AdvObjectImage("update.png");
                    aItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                }

                // HomeItem is compiled with no data row and placed in a page whose toolbar is
                // LinkItem. Both using blocks dispose their items only after this value is built.
                return UltraPage.ShowPage(User, RunOption, "/admin/dashboard/", User.Title(Titles.Dashboard),
                    ElementCompiler.Compile(User, RunOption, HomeItem, RunOption.DrawOption, (AdvDataRow)null, BaseDetail),
                        "Dashboard", "/admin/dashboard/setting/", "", LinkItem, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Builds the edit form for one item, read by id from BoardItems. A request with no BoardItemId
    /// gets a warning notice. A non-numeric id parses to 0 and is queried as 0.
    /// </summary>
    public static ActionResult ShowWizardDetail(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        if (BaseDetail["BoardItemId"] == null)
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Dashboard, Messages.ErrorNotEnoughParam);

        int boardItemId;
        int.TryParse(BaseDetail["BoardItemId"].ToString(), out boardItemId);

        using (SqlOption Option = new SqlOption())
        {
            using (DetailList cRow = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option,
                "select top 1 * from BoardItems where BoardItemId=" + boardItemId.ToString()).Table.ToRowDetail())
            {
                using (AdvObjectItem HomeItem = new AdvObjectItem("Form", ComponentType.Form))
                {
                    HomeItem.Items = new AdvObjectItems();
                    HomeItem.Action = new ActionResult("/user/dashboard/design/");
                    // The form posts back to the admin designer when the current page is under it,
                    // and otherwise to the user designer path.
                    if (RunOption.Page.Path(RunOption).StartsWith("/admin/dashboard/design/", StringComparison.OrdinalIgnoreCase))
                        HomeItem.Action = User.CreateUrl(RunOption, "/admin/dashboard/design/");

                    // Hidden fields carry the id, board, parent and type through the post, so Save
                    // can rebuild the DashboardItem from the request values.
                    AdvObjectItem idItem = HomeItem.Items.Add("BoardItemId", ComponentType.Hidden);
                    if (cRow["BoardItemId"] != null)
                        idItem.Value = new ActionResult(cRow["BoardItemId"].ToString());

                    idItem = HomeItem.Items.Add("BoardId", ComponentType.Hidden);
                    // The form takes BoardId from the current board, not from the row, and only
                    // sets it when the row has a BoardId value.
                    if (cRow["BoardId"] != null)
                        idItem.Value = new ActionResult(Board.BoardId.ToString());

                    idItem = HomeItem.Items.Add("ParentId", ComponentType.Hidden);
                    if (cRow["ParentId"] != null)
                        idItem.Value = new ActionResult(cRow["ParentId"].ToString());

                    idItem = HomeItem.Items.Add("ItemType", ComponentType.Hidden);
                    if (cRow["ItemType"] != null)
                        idItem.Value = new ActionResult(cRow["ItemType"].ToString());

                    // Event codes 1 to 4 name Layout, Action, Text and Image. The field is a
                    // Select, but the item's stored event still decides which ItemValue editor is
                    // built below.
                    idItem = HomeItem.Items.Add("ItemEvent", ComponentType.Select);
                    if (cRow["ItemEvent"] != null)
                        idItem.Value = new ActionResult(cRow["ItemEvent"].ToString());
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Event));
                    using (DetailList ItemList = new DetailList())
                    {
                        ItemList.Add("1", "Layout");
                        ItemList.Add("2", "Action");
                        ItemList.Add("3", "Text");
                        ItemList.Add("4", "Image");
                        idItem.Data = UltraData.Create(User, RunOption, ItemList);
                    }
                    idItem.AddAttribute(ItemAttribute.ColCount, "6");

                    DashboardEvent itemEvent = DashboardEvent.Action;
                    int i;
                    // With no parseable stored event, the form treats the item as an action item
                    // and shows the text editor for ItemValue.
                    if (cRow["ItemEvent"] != null && int.TryParse(cRow["ItemEvent"].ToString(), out i)) itemEvent = (DashboardEvent)i;

                    idItem = HomeItem.Items.Add("ItemName", ComponentType.TextBox);
                    if (cRow["ItemName"] != null)
                        idItem.Value = new ActionResult(cRow["ItemName"].ToString());
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Name));
                    idItem.AddAttribute(ItemAttribute.ColCount, "6");

                    idItem = HomeItem.Items.Add("ItemTitle", ComponentType.TextBox);
                    if (cRow["ItemTitle"] != null)
                        idItem.Value = new ActionResult(cRow["ItemTitle"].ToString());
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                    idItem.AddAttribute(ItemAttribute.ColCount, "6");

                    idItem = HomeItem.Items.Add("ItemFooter", ComponentType.TextBox);
                    if (cRow["ItemFooter"] != null)
                        idItem.Value = new ActionResult(cRow["ItemFooter"].ToString());
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Footer));
                    idItem.AddAttribute(ItemAttribute.ColCount, "6");

                    // Layout items pick their value from a one-entry select. Other items edit
                    // ItemValue as raw text, such as the [Action.Name] text written by
                    // InsertActionItem, and ItemIsCompiled is switched off for that field.
                    if (itemEvent == DashboardEvent.Layout)
                    {
                        idItem = HomeItem.Items.Add("ItemValue", ComponentType.Select);
                        if (cRow["ItemValue"] != null)
                            idItem.Value = new ActionResult(cRow["ItemValue"].ToString());
                        idItem.Title = new AdvObjectPart(User.Title(Titles.Value));
                        idItem.AddAttribute(ItemAttribute.ColCount, "12");
                        using (DetailList ItemList = new DetailList())
                        {
                            ItemList.Add("_twoequal", "_twoequal");
                            idItem.Data = UltraData.Create(User, RunOption, ItemList);
                        }
                    }
                    else
                    {
                        idItem = HomeItem.Items.Add("ItemValue", ComponentType.TextBox);
                        if (cRow["ItemValue"] != null)
                            idItem.Value = new ActionResult(cRow["ItemValue"].ToString());
                        idItem.Title = new AdvObjectPart(User.Title(Titles.Value));
                        idItem.ItemIsCompiled = false;
                        idItem.AddAttribute(ItemAttribute.ColCount, "12");
                        idItem.Class.Append("sp-html");
                    }
                    
                    // Loading codes 0 to 3 are Before, After, Continuous and Manual. The stored
                    // value is applied after the choices are attached.
                    idItem = HomeItem.Items.Add("ItemLoading", ComponentType.Select);
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Loading));
                    using (DetailList ItemList = new DetailList())
                    {
                        ItemList.Add("0", "Before");
                        ItemList.Add("1", "After");
                        ItemList.Add("2", "Continuous");
                        ItemList.Add("3", "Manual");
                        idItem.Data = UltraData.Create(User, RunOption, ItemList);
                    }
                    if (cRow["ItemLoading"] != null)
                        idItem.Value = new ActionResult(cRow["ItemLoading"].ToString());
                    idItem.AddAttribute(ItemAttribute.ColCount, "6");

                    idItem = HomeItem.Items.Add("ItemImage", ComponentType.Image);
                    if (cRow["ItemImage"] != null)
                        idItem.Value = new ActionResult(cRow["ItemImage"].ToString());
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Image));
                    idItem.AddAttribute(ItemAttribute._SelectThemes, true.ToString());
                    idItem.AddAttribute(ItemAttribute.ColCount, "6");

                    idItem = HomeItem.Items.Add("ItemOrder", ComponentType.TextBox);
                    if (cRow["ItemOrder"] != null)
                        idItem.Value = new ActionResult(cRow["ItemOrder"].ToString());
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Order));
                    idItem.AddAttribute(ItemAttribute.ColCount, "6");

                    idItem = HomeItem.Items.Add("ItemStyle", ComponentType.TextBox);
                    if (cRow["ItemStyle"] != null)
                        idItem.Value = new ActionResult(cRow["ItemStyle"].ToString());
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Style));

                    idItem = HomeItem.Items.Add("ItemClass", ComponentType.TextBox);
                    if (cRow["ItemClass"] != null)
                        idItem.Value = new ActionResult(cRow["ItemClass"].ToString());
                    idItem.Title = new AdvObjectPart(User.Title(Titles.Class));
                    idItem.Items = new AdvObjectItems();
                    idItem.Class.Append("sp-html");
                    AdvObjectItem ItemClass = idItem.Items.Add("Range", ComponentType.TextBox);

                    AdvObjectItem ButtonItem = HomeItem.Items.Add("Buttons", ComponentType.Buttons);
                    ButtonItem.Items = new AdvObjectItems();

                    AdvObjectItem itemMenu;
                    // Save posts the form to "/save/" and shows the reply in DivDetailMessage.
                    // That reply reaches the Save handler through the "save" action.
                    itemMenu = ButtonItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                    itemMenu.Action = new ActionResult("/save/");
                    itemMenu.Title = new AdvObjectPart(User.Title(Titles.Save));
                    itemMenu.Class.Append("sp-btn-save");
                    itemMenu.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    itemMenu.AddAttribute(ItemAttribute.Ultra_Target, "DivDetailMessage");

                    itemMenu = ButtonItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                    // The Delete URL starts from the form's Action and starts DeleteItem's
                    // confirmation step. Its reply also goes to DivDetailMessage.
                    itemMenu.Action = new ActionResult(HomeItem.Action + "/Delete/?BoardId=" + Board.BoardId.ToString() + "&BoardItemId=" + BaseDetail["BoardItemId"].ToString());
                    itemMenu.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    itemMenu.Class.Append("sp-btn-delete");
                    itemMenu.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    itemMenu.AddAttribute(ItemAttribute.Ultra_Target, "DivDetailMessage");

                    itemMenu = ButtonItem.Items.Add("Cancel", ComponentType.Button, HtmlButtonType.Ultra);
                    itemMenu.AddAttribute(ItemAttribute.Ultra_Role, "close");
                    itemMenu.Title = new AdvObjectPart(User.Title(Titles.Cancel));
                    itemMenu.Class.Append("sp-btn-cancel");
                    itemMenu.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    itemMenu.AddAttribute(ItemAttribute.Ultra_Target, "DivDetailMessage");

                    // This division receives the notices returned by the Save, Delete and Cancel
                    // buttons.
                    itemMenu = ButtonItem.Items.Add("DivDetailMessage", ComponentType.Division);
                    itemMenu.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                    return ElementCompiler.Compile(User, RunOption, HomeItem, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Draws the board. It serves the "show" action and also prefills the designer's graphic tab.
    /// </summary>
    public static ActionResult ShowBoard(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        return Board.Draw(User, RunOption, BaseDetail, true);
    }
    /// <summary>
    /// Lists board items in a grid. With a numeric ParentId, only that item's children are listed,
    /// and GridItem.Data stays unset when the parent is missing or has no Items. Without a
    /// ParentId, the board's top-level data is listed.
    /// </summary>
    public static ActionResult ShowList(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        using (AdvObjectItem GridItem = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            GridItem.Items = new AdvObjectItems();

            int Id;
            if (!BaseDetail.IsNullOrEmpty("ParentId") && int.TryParse(BaseDetail["ParentId"].ToString(), out Id))
            {
                DashboardItem parentItem = Board.GetById(Id);
                if (parentItem != null && parentItem.Items != null) GridItem.Data = parentItem.Items.ToData(User, RunOption);
            }
            else
                GridItem.Data = Board.ToData(User, RunOption);

            AdvObjectItem itemGrid = GridItem.Items.Add("Row", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The Row column numbers rows through the "[inc(_Index)]" expression, not a stored
            // field.
            itemGrid.Value = new ActionResult("[inc(_Index)]");
            itemGrid.ItemWidth = 35;

            itemGrid = GridItem.Items.Add("BoardItemId", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Id));
            itemGrid.ItemWidth = 50;
            itemGrid = GridItem.Items.Add("ParentId", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Parent));
            itemGrid.ItemWidth = 50;
            itemGrid = GridItem.Items.Add("ItemImage", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Image));
            itemGrid.ItemWidth = 35;
            itemGrid = GridItem.Items.Add("ItemType", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Type));
            itemGrid.ItemWidth = 70;
            itemGrid = GridItem.Items.Add("ItemOrder", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Order));
            itemGrid.ItemWidth = 70;
            itemGrid = GridItem.Items.Add("ItemActive", ComponentType.CheckBox);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Active));
            itemGrid.ItemWidth = 70;
            itemGrid = GridItem.Items.Add("ItemTitle", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Title));
            itemGrid.ItemWidth = 150;
            itemGrid = GridItem.Items.Add("ItemFooter", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Footer));
            itemGrid.ItemWidth = 70;
            itemGrid = GridItem.Items.Add("ItemName", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Name));
            itemGrid.ItemWidth = 70;
            itemGrid = GridItem.Items.Add("ItemStyle", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Style));
            itemGrid.ItemWidth = 70;
            itemGrid = GridItem.Items.Add("ItemClass", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Class));
            itemGrid.ItemWidth = 70;
            itemGrid = GridItem.Items.Add("ItemCount", ComponentType.Label);
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Count));
            itemGrid.ItemWidth = 35;

            string basePath = "/admin/dashboard/design/";
            itemGrid = GridItem.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Ultra);
            itemGrid.ItemWidth = 35;
            // Detail reruns "list" with ParentId set to the row's BoardItemId and loads the result
            // into ListTab, so the user can go down one level at a time.
            itemGrid.Action = new ActionResult(basePath + "/list/?BoardId=" + Board.BoardId.ToString() + "&ParentId=[BoardItemId]");
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Detail));
            itemGrid.Image = new AdvObjectImage("Detail.png");
            itemGrid.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            itemGrid.AddAttribute(ItemAttribute.Ultra_Target, "ListTab");

            itemGrid = GridItem.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
            itemGrid.ItemWidth = 35;
            // Edit opens ShowWizardDetail in a dialog sized 0.8 in width and height, and SetAccess
            // ties the button to the CanEdit role.
            itemGrid.Action = new ActionResult(basePath + "/edit/?BoardId=" + Board.BoardId.ToString() + "&BoardItemId=[BoardItemId]");
            itemGrid.Title = new AdvObjectPart(User.Title(Titles.Edit));
            itemGrid.Image = new AdvObjectImage("Edit.png");
            itemGrid.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            itemGrid.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
            itemGrid.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            itemGrid.SetAccess(User, RunOption, AccessRole.CanEdit);

            // The Delete column is added only when CanDelete is exactly true, matching the check
            // DeleteItem makes itself.
            if (RunOption.Access.CanDelete == true)
            {
                itemGrid = GridItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                itemGrid.ItemWidth = 35;
                itemGrid.Action = new ActionResult(basePath + "/delete/?BoardId=" + Board.BoardId.ToString() + "&BoardItemId=[BoardItemId]");
                itemGrid.Title = new AdvObjectPart(User.Title(Titles.Delete));
                itemGrid.Image = new AdvObjectImage("delete.png");
                itemGrid.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            }

            return ElementCompiler.Compile(User, RunOption, GridItem, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Base path used for the links of the access page when Insert refuses a user.
    /// </summary>
    const string BaseUrl = "/admin/dashboard/design/";
}
