/*
 * Runs the admin designer for a business dashboard. Draw reads the board id from the request,
 * finds that board among the selected business's dashboards and loads its items if none are in
 * memory. It then dispatches on the action name to handlers that insert, save, reorder, delete or
 * edit board items, or that render the designer, the board preview and the item list. Each handler
 * gets the board that Draw resolved and builds its links from the shared BaseUrl. Handlers that
 * change data answer with a JavaScript notice, and on success append an UpdateBoard() script so
 * the client redraws the board. Deleting takes two requests: the first returns a confirmation form
 * and the second, carrying Confirm=true, does the work.
 */
using System;
using SmartPlatform;
using SmartPortal.Business;

internal static class BusinessDashboardDesign
{
    /// <summary>
    /// Root path for every link, form action and access page in this class, and the base that
    /// Code.GetActionType receives for working out the action name. It is a static field, so every
    /// request shares one value.
    /// </summary>
    private static string BaseUrl = "/admin/business/board/design/";


    /// <summary>
    /// Entry point. It needs a numeric BusinessBoardId of one of SelectBusiness's boards in
    /// BaseDetail. A missing id and a non-numeric id each return a different not-found note.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, Business SelectBusiness)
    {

        if (BaseDetail["BusinessBoardId"] == null)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFoundId, Titles.Dashboard, Messages.InvalidAccess, Suggestions.PageNotFound);
        }

        if (int.TryParse(BaseDetail["BusinessBoardId"].ToString(), out var BusinessBoardId) == false)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFoundId, Titles.Dashboard, Messages.NotFoundId_0, Suggestions.PageNotFound);
        }

        // Dashboards may be null, and the null-conditional call then yields a null Board. That
        // case and an id that is not one of this business's boards both end in the same
        // invalid-access note below.
        BusinessDashboard Board = SelectBusiness.Dashboards?.GetById(BusinessBoardId);

        if (Board == null)
        {
            // Unlike the two notes above, this one passes a title and a message that are already
            // localized, using the NotifyDetail result type and no suggestion.
            return UltraPage.ShowNote(User, RunOption, ResultType.NotifyDetail, User.Title(Titles.Dashboard), User.Message(Messages.InvalidAccess));
        }
        // Items load lazily, only when the list is null or empty, so every handler below works on
        // a populated board. A board that really has zero items therefore reloads on every
        // request.
        if (Board.Items == null || Board.Items.Count == 0)
        {
            Board.Load(User, RunOption);
        }
        // The action name comes from the request parameters read against BaseUrl. The switch
        // compares it exactly, so only these lowercase names reach a handler.
        var Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Any other action, including none at all, skips every case and falls through to the full
        // page built below.
        switch (Action)
        {
            case "insert":
                return Insert(User, RunOption, BaseDetail, Board);
            case "save":
                return Save(User, RunOption, BaseDetail, Board);
            case "delete":
                return DeleteItem(User, RunOption, BaseDetail, Board);
            case "webservice":
                return ShowWizard(User, RunOption, BaseDetail, ObjectPlatform.WebService, Board);
            case "web":
                return ShowWizard(User, RunOption, BaseDetail, ObjectPlatform.Web, Board);
            case "app":
                return ShowWizard(User, RunOption, BaseDetail, ObjectPlatform.App, Board);
            case "order":
                return OrderItem(User, RunOption, BaseDetail, Board);
            case "edit":
                return ShowWizardDetail(User, RunOption, BaseDetail, Board);
            case "list":
                return ShowList(User, RunOption, BaseDetail, Board);
            case "show":
                return ShowBoard(User, RunOption, BaseDetail, Board);
        }

        // Fallback page: the Web wizard wrapped in a page frame, with a Back button that keeps the
        // current business and board in its query string.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.TreeLinks))
        {
            PageLinks.Items = new AdvObjectItems();
            var back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            // For BusinessId 5 and BusinessBoardId 12 the suffix is
            // "/?BusinessId=5&BusinessBoardId=12", which CreateUrl combines with BaseUrl.
            back.Action = User.CreateUrl(RunOption, BaseUrl, "/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + Board.BusinessBoardId.ToString());
            back.Title = new AdvObjectPart(User.Title(Titles.Back));
            back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Dashboard), ShowWizard(User, RunOption, BaseDetail, ObjectPlatform.Web, Board), "Dashboard.png", "", "", PageLinks, BaseDetail);
        }
    }


    /// <summary>
    /// Handles a drop or an add request. After the insert-access check it decides whether the new
    /// item is a layout or an action. The event defaults to Action, and a numeric ItemEvent
    /// parameter overrides it. A name that starts with an underscore then forces Layout:
    /// Drag="_twoequal" goes to InsertLayoutItem even when ItemEvent is 2. An Action with an empty
    /// name gets an invalid-parameter notice instead of being saved.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        if (RunOption.CheckAccess(User, AccessRole.CanInsert) == false)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.Dashboard, Titles.Dashboards, Messages.AccessToInsert, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        }

        var Event = DashboardEvent.Action;

        if (BaseDetail["ItemEvent"] != null)
        {
            // A non-numeric ItemEvent is ignored and the default stays. The cast is not
            // range-checked, so any integer becomes a DashboardEvent value.
            if (int.TryParse(BaseDetail["ItemEvent"].ToString(), out var ItemEvent))
            {
                Event = (DashboardEvent)ItemEvent;
            }
        }
        string LayoutName0 = "";

        // ItemValue wins over Drag. Because IsNullOrEmpty is used, an empty ItemValue lets a
        // non-empty Drag supply the name.
        if (!BaseDetail.IsNullOrEmpty("ItemValue"))
        {
            LayoutName0 = BaseDetail["ItemValue"].ToString();
        }
        else if (!BaseDetail.IsNullOrEmpty("Drag"))
        {
            LayoutName0 = BaseDetail["Drag"].ToString();
        }

        // LayoutName0 starts as "" and only ever takes a ToString result, so StartsWith needs no
        // null guard here.
        if (LayoutName0.StartsWith("_"))
        {
            Event = DashboardEvent.Layout;
        }
        // Every event other than Action, whether Layout or any other cast value, goes to
        // InsertLayoutItem.
        if (Event == DashboardEvent.Action)
        {
            if (string.IsNullOrEmpty(LayoutName0))
            {
                return JavaScript.ShowNotice(User, LogType.InvalidParameter, Titles.InvalidParameter, Messages.Invalid, User.Title(Titles.Value));
            }
            else
            {
                return InsertActionItem(User, RunOption, BaseDetail, Board);
            }
        }
        else
        {
            return InsertLayoutItem(User, RunOption, BaseDetail, Board);
        }
    }
    /// <summary>
    /// Saves a layout under the board. It takes the name from ItemValue, or from Drag when
    /// ItemValue is missing, and maps the result to one of three notices: success, record not
    /// found, or an error notice carrying the full result.
    /// </summary>
    public static ActionResult InsertLayoutItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        string LayoutName = "";
        if (BaseDetail["ItemValue"] != null)
        {
            LayoutName = BaseDetail["ItemValue"].ToString();
        }
        else if (BaseDetail["Drag"] != null)
        {
            LayoutName = BaseDetail["Drag"].ToString();
        }
        // The layout name is lowercased, so "_TwoEqual" and "_twoequal" are treated alike. The
        // full request parameter list goes along with it.
        var UpdateResult = BusinessDashboard.SaveLayouts(User, RunOption, Board, LayoutName.ToLower(), BaseDetail.GetList());
        if (UpdateResult.ResultType == ResultType.Successful)
        {
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.Successful, Messages.Successful);
        }
        else if (UpdateResult.ResultType == ResultType.NotFoundId)
        {
            return JavaScript.ShowNotice(LogType.InvalidParameter, User.Title(Titles.InvalidParameter), User.Message(Messages.NotFoundRecord));
        }
        else
        {
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, UpdateResult);
        }
    }
    /// <summary>
    /// Builds an action item from the request parameters and saves it. For a new item (BoardItemId
    /// 0) with no title, it copies the title of the registered action. It also wraps the value as
    /// an action placeholder unless the value already mentions "action". For example, Drag="Report"
    /// with ItemValue "Report" gives "[Action.Report]". After a successful save, the board reloads
    /// and the client is told to redraw.
    /// </summary>
    public static ActionResult InsertActionItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        using (BusinessDashboardItem Item = new BusinessDashboardItem(BaseDetail.GetList()))
        {
            string ActionName = "";
            if (BaseDetail["ItemValue"] != null)
            {
                ActionName = BaseDetail["ItemValue"].ToString();
            }
            else if (BaseDetail["Drag"] != null)
            {
                ActionName = BaseDetail["Drag"].ToString();
            }
            if (Item.BoardItemId == 0)
            {
                if (Item.ItemTitle == "")
                {
                    // Actions are looked up by the board's ProgramId together with the name. With
                    // no match the title stays empty.
                    if (Application.Actions[Board.ProgramId, ActionName] != null)
                    {
                        Item.ItemTitle = Application.Actions[Board.ProgramId, ActionName].ActTitle.ToString();
                    }
                }
                // The check ignores case, so values such as "[action.x]" or "MyAction" are kept as
                // they are.
                if (Item.ItemValue.ToString().Contains("action", System.StringComparison.OrdinalIgnoreCase) == false)
                {
                    Item.ItemValue = new ActionResult("[Action." + ActionName + "]");
                }
            }
            var UpdateResult = BusinessDashboardItemHandler.SaveItem(User, RunOption, Board, Item);
            if (UpdateResult.ResultType != ResultType.Successful)
            {
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, UpdateResult);
            }
            else
            {
                // LoadResult defaults to true, so the reload is skipped only when the request
                // lacks BusinessBoardId. Requests routed through Draw always carry it.
                bool LoadResult = true;
                if (BaseDetail["BusinessBoardId"] != null)
                {
                    LoadResult = Board.Load(User, RunOption);
                }
                if (LoadResult)
                {
                    // The appended UpdateBoard() script makes the client redraw the board after
                    // the notice.
                    return JavaScript.ShowNotice(User, LogType.Successful, Titles.Successful, Messages.Successful).Append(JavaScript.ShowScript("UpdateBoard();"));
                }
                else
                {
                    return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, UpdateResult);
                }
            }
        }
    }
    /// <summary>
    /// Saves an item posted from the edit form. A BusinessBoardItemId of 0 needs insert rights and
    /// any other id needs edit rights. After a successful save, the business's board setup is
    /// reinitialized first and this board object is reloaded second. A failed reload returns a
    /// generic error notice even though the save itself succeeded.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        using (BusinessDashboardItem Item = new BusinessDashboardItem(BaseDetail.GetList()))
        {
            if (RunOption.CheckAccess(User, Item.BusinessBoardItemId == 0 ? AccessRole.CanInsert : AccessRole.CanEdit) == false)
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.Dashboard, Titles.Dashboards, Messages.AccessToThisMethodIsDenied, BaseUrl, BaseUrl + "/save/", BaseDetail);
            }
            var UpdateResult = BusinessDashboardItemHandler.SaveItem(User, RunOption, Board, Item);
            if (UpdateResult.ResultType != ResultType.Successful)
            {
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, UpdateResult);
            }
            else
            {
                // Calls InitialBoard on the business with Board.BusinessId before Board.Load
                // reloads this board's own items.
                User.Business(RunOption, Board.BusinessId).InitialBoard(User, RunOption);

                if (Board.Load(User, RunOption))
                {
                    return JavaScript.ShowNotice(User, LogType.Successful, Titles.Successful, Messages.Successful).Append(JavaScript.ShowScript("UpdateBoard();"));
                }
                else
                {
                    return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.Error);
                }
            }
        }
    }
    /// <summary>
    /// Moves an item one step: the handler returns the current order, "up" adds one and "down"
    /// subtracts one. For example, order 3 with "up" becomes 4. A stored order of -1 counts as 0,
    /// and an unparseable result parses to 0 too. Any other sub-action rewrites the same order.
    /// </summary>
    public static ActionResult OrderItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        // The BusinessBoardItemId key is read without a null check, and its value goes to the
        // handler as a raw string with no numeric parse.
        var BusinessBoardItemId = BaseDetail["BusinessBoardItemId"].ToString();
        var OrderResult = BusinessDashboardItemHandler.GetItemOrder(User, RunOption, BusinessBoardItemId);
        int.TryParse(OrderResult.Result.ToString(), out var CurrentOrder);
        if (CurrentOrder == -1)
        {
            CurrentOrder = 0;
        }
        // The up or down sub-action is read against the path BaseUrl plus "/order/", one level
        // below the main action.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/order/")))
        {
            case "up":
                CurrentOrder++;
                break;
            case "down":
                CurrentOrder--;
                break;
        }
        var UpdateResult = BusinessDashboardItemHandler.UpdateItemOrder(User, RunOption, CurrentOrder, BusinessBoardItemId);
        if (UpdateResult.ResultType == ResultType.Successful)
        {
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.Successful, Messages.Successful).Append(JavaScript.ShowScript("UpdateBoard();"));
        }
        else
        {
            // Only admin-group users see the handler's note about the failure. Everyone else gets
            // the generic error.
            if (User.IsAdminGroup)
            {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.Error, UpdateResult.Note);
            }
            else
            {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.Error);
            }
        }
    }
    /// <summary>
    /// Deletes an item in two steps. Without Confirm it returns a form holding the ids and
    /// Confirm=true. With Confirm true it checks that the row exists and is not deleted, removes
    /// the item from the in-memory board, and marks the row and its direct children as deleted.
    /// With Confirm false it returns the rejection message.
    /// </summary>
    public static ActionResult DeleteItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        if (RunOption.CheckAccess(User, AccessRole.CanDelete) == false)
        {
            // Denied access is logged before the error page is returned, so refused deletes leave
            // a trace.
            Application.Savelog(User, RunOption, LogType.InvalidParameter, ResultType.Unknown, Titles.Dashboard, Messages.AccessToDelete, ResultType.AccessDenied.ToString());
            return UltraPage.ShowError(User, RunOption, Messages.AccessDenied, User.Message(Messages.AccessDeniedToDelete), Suggestions.ContactToSite);
        }

        // A non-numeric id is logged as an invalid parameter and shown as an access-denied error
        // page, not as a JavaScript notice.
        if (int.TryParse(BaseDetail["BusinessBoardItemId"].ToString(), out var BusinessBoardItemId) == false)
        {
            Application.Savelog(User, RunOption, LogType.InvalidParameter, ResultType.Unknown, Titles.Dashboard, Messages.InvalidParameter, ResultType.AccessDenied.ToString());
            return UltraPage.ShowError(User, RunOption, Messages.AccessDenied, User.Message(Messages.InvalidParameter), Suggestions.InvalidParameter);
        }
        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                using (SqlOption SqlOption = new SqlOption(SqlSource.SqlCommand))
                {
                    // The check skips rows already marked deleted, so a second delete of the same
                    // id ends in the not-found branch.
                    using (var Row = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "select top 1 * from BusinessBoardItems where (BusinessBoardItemId=" + BusinessBoardItemId.ToString() + ")and(Deleted = 0)").Table.ToDetailByRead())
                    {
                        if (Row.Count > 0)
                        {
                            // The item leaves the in-memory board before the database updates run,
                            // so the board no longer shows it even if the update then fails.
                            Board.Remove(Board.GetById(BusinessBoardItemId));

                            var DeleteResult1 = User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "Update BusinessBoardItems Set Deleted = 1  where BusinessBoardItemId=" + BusinessBoardItemId.ToString());
                            // Children are matched by ParentId, which reaches one level only:
                            // grandchildren keep Deleted = 0.
                            var DeleteResult2 = User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "Update BusinessBoardItems Set Deleted = 1  where ParentId=" + BusinessBoardItemId.ToString());
                            // The response depends only on the update of the item's own row.
                            if (DeleteResult1.ResultType == ResultType.Successful)
                            {
                                return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Successful), User.Message(Messages.DeletedRecord)).Append(JavaScript.ShowScript("UpdateBoard();"));
                            }
                            else
                            {
                                if (User.IsAdminGroup)
                                {
                                    return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.Error, DeleteResult1.Note);
                                }
                                else
                                {
                                    return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.Error);
                                }
                            }
                        }
                        else
                        {
                            // A missing or already-deleted row is logged with the raw requested id
                            // before the not-found notice.
                            Application.Savelog(User, RunOption, LogType.InvalidParameter, ResultType.None, "DeleteItem", User.Message(Messages.InvalidAccess), User.Message(Messages.NotRecords) + ":" + BaseDetail["BusinessBoardItemId"].ToString());
                            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.NotFoundRecord));
                        }
                    }
                }
            }
            else
            {
                // Confirm is present but not true, so the answer is the plain rejection message
                // with no notice wrapper.
                return new ActionResult(User.Message(Messages.Reject));
            }
        }
        else
        {
            // Confirmation form. Its hidden BusinessId and BusinessBoardId let the confirming post
            // pass Draw's board lookup again. The Delete button loads its answer into the Message
            // element added at the end.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.HtmlMessage))
            {
                Page.Items = new AdvObjectItems();
                var FormId = Page.Items.Add("Form", ComponentType.Form);
                FormId.Items = new AdvObjectItems();
                FormId.Action = User.CreateUrl(RunOption, BaseUrl);
                var Confirm = FormId.Items.Add("Confirm", ComponentType.Hidden);
                Confirm.Value = new ActionResult("true");
                var BusinessBoardItemIdref = FormId.Items.Add("BusinessBoardItemId", ComponentType.Hidden);
                BusinessBoardItemIdref.Value = new ActionResult(BusinessBoardItemId.ToString());
                var ProgramId = FormId.Items.Add("BusinessId", ComponentType.Hidden);
                ProgramId.Value = new ActionResult(Board.BusinessId.ToString());
                var BusinessBoardId = FormId.Items.Add("BusinessBoardId", ComponentType.Hidden);
                BusinessBoardId.Value = new ActionResult(Board.BusinessBoardId.ToString());
                var Delete = FormId.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Delete.Action = new ActionResult("/delete/");
                Delete.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
                Delete.AddAttribute(ItemAttribute.LoadingTag, "Message");
                var Message = Page.Items.Add("Message", ComponentType.HtmlMessage);
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }


    /// <summary>
    /// Builds the full designer page. The left panel has tabs of draggable actions and layouts. The
    /// right panel has a Boards tab, with the board rendered now and a /show/ link to reload it,
    /// and a List tab filled on demand from /list/. MenuPlatform is used only in the Refresh link's
    /// path.
    /// </summary>
    public static ActionResult ShowWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail, ObjectPlatform MenuPlatform, BusinessDashboard Board)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", SystemElementType.PageLayout))
        {
            Page.Items = new AdvObjectItems();
            var LeftTab = Page.Items.AddByDivision("LeftTab", ComponentType.Division, "sp-panel sp-bg-white");
            LeftTab.Items = new AdvObjectItems();
            var ActionTab = LeftTab.Items.Add("ActionTab", ComponentType.Tab);
            ActionTab.Title = new AdvObjectPart(User.Title(Titles.Actions));
            ActionTab.Items = new AdvObjectItems();
            var ActionList = ActionTab.Items.Add("ActionList", ComponentType.ListView);
            ActionList.Class.Append("sp-hn-12 sp-hm-12 sp-scroll-y");

            ActionList.Data = new AdvData();
            // Only actions whose ActType includes DragObject are offered, and only those of the
            // board's program or of program 0. An action with ActProgram 0 therefore appears for
            // every board.
            foreach (var Item in Application.Actions)
            {
                if (Item.ActType != null)
                {
                    if (Array.IndexOf(Item.ActType, ActionType.DragObject) > -1)
                    {
                        if ((Item.ActProgram == Board.ProgramId) || (Item.ActProgram == 0))
                        {
                            var Row = new AdvDataRow();
                            Row.Add("ActionName", Item.ActAction);

                            // A language-key title is translated for the user. With no title at
                            // all, the action name is shown.
                            if (Item.ActTitle != null)
                            {
                                var Title = Item.ActTitle.ToString();
                                if (Code.IsLanguageTitle(Title))
                                {
                                    Title = User.Language.GetString(Title);
                                }
                                Row.Add("ActionTitle", Title);
                            }
                            else
                            {
                                Row.Add("ActionTitle", Item.ActAction);
                            }

                            Row.Add("ActionUrl", Item.ActUrl);
                            ActionList.Data.Table.Add(Row);
                        }
                    }
                }
            }
            // The rows are built by hand, so the result type is set to Successful as it would be
            // for data from a query.
            ActionList.Data.SqlResult.ResultType = ResultType.Successful;

            ActionList.AddAttribute(ItemAttribute.Title, "ActionTitle");
            ActionList.AddAttribute(ItemAttribute.Value, "ActionName");

            // "[ActionName]" is filled in per row, giving each entry its own drag value.
            ActionList.AddAttribute(ItemAttribute.DragValue, "[ActionName]");

            var LayoutTab = LeftTab.Items.Add("LayoutTab", ComponentType.Tab);
            LayoutTab.Title = new AdvObjectPart(User.Title(Titles.Layouts));
            LayoutTab.Items = new AdvObjectItems();

            var LayoutList = LayoutTab.Items.Add("LayoutList", ComponentType.ListView, HtmlListViewType.Icon);
            LayoutList.Class.Append("sp-hn-12 sp-hm-12 sp-scroll-y");
            // A layout name that starts with an underscore makes Insert treat a drop as a layout
            // and not as an action.
            LayoutList.Data = Layouts.ToData(User, RunOption);

            LayoutList.AddAttribute(ItemAttribute.Title, "LayoutName");
            LayoutList.AddAttribute(ItemAttribute.Value, "LayoutName");
            LayoutList.AddAttribute(ItemAttribute.Icon, "LayoutIcon");
            LayoutList.AddAttribute(ItemAttribute.DragValue, "[LayoutName]");

            var RightTab = Page.Items.AddByDivision("RightTab", ComponentType.Division, "sp-panel sp-bg-white");
            RightTab.Items = new AdvObjectItems();

            var GraphicTab = RightTab.Items.Add("GraphicTab", ComponentType.Tab);
            GraphicTab.Title = new AdvObjectPart(User.Title(Titles.Boards));
            // The board is rendered now through ShowBoard. The Action URL points at the /show/
            // route, which runs the same method again.
            GraphicTab.Value = ShowBoard(User, RunOption, BaseDetail, Board);
            GraphicTab.Action = User.CreateUrl(RunOption, BaseUrl, "/show/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + Board.BusinessBoardId.ToString());
            GraphicTab.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
            GraphicTab.Class.Append("sp-hn-12");
            var ListTab = RightTab.Items.Add("ListTab", ComponentType.Tab);
            ListTab.Title = new AdvObjectPart(User.Title(Titles.List));
            // This tab gets no content now; its URL points at the /list/ route, which ShowList
            // answers.
            ListTab.Action = User.CreateUrl(RunOption, BaseUrl, "/list/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + Board.BusinessBoardId.ToString());

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.TreeLinks))
            {
                PageLinks.Items = new AdvObjectItems();
                var back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                back.Action = User.CreateUrl(RunOption, BaseUrl);
                back.Title = new AdvObjectPart(User.Title(Titles.Back));
                back.Image = User.CreateIcon(RunOption, "/object/back.png");
                back.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Page.ToString());
                // Refresh and Update buttons are added only when the request carries a BoardId
                // key. Their links take the BusinessBoardId value.
                if (BaseDetail["BoardId"] != null)
                {
                    var Refresh = PageLinks.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Button);
                    // The path segment is the platform name, for example
                    // "Web/?BusinessId=5&BusinessBoardId=12". The result loads into the GraphicTab
                    // element.
                    Refresh.Action = User.CreateUrl(RunOption, BaseUrl, MenuPlatform.ToString() + "/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + BaseDetail["BusinessBoardId"].ToString());
                    Refresh.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    Refresh.Image = User.CreateIcon(RunOption, "/object/refresh.png");
                    Refresh.AddAttribute(ItemAttribute.LoadingTag, "GraphicTab");
                    Refresh.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
                    var Update = PageLinks.Items.Add("Update", ComponentType.Button, HtmlButtonType.Button);
                    Update.Action = User.CreateUrl(RunOption, BaseUrl + "/refresh/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + BaseDetail["BusinessBoardId"].ToString());
                    Update.Title = new AdvObjectPart(User.Title(Titles.Refreshed));
                    Update.Image = User.CreateIcon(RunOption, "/object/update.png");
                    Update.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
                }
                // The compiled designer goes inside a page frame with a settings link at BaseUrl
                // plus "/setting/" and the Back and Refresh links.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/", User.Title(Titles.Dashboard), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "Dashboard", BaseUrl + "/setting/", "", PageLinks, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Edit form for one item, which the list's Edit button opens in a modal. The id must be
    /// present and numeric. Each field is filled from its column only when that column is not null.
    /// The stored event decides the control for ItemValue: Layout gets a select of layout names,
    /// and every other event gets a free text box.
    /// </summary>
    public static ActionResult ShowWizardDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        if (BaseDetail["BusinessBoardItemId"] == null || int.TryParse(BaseDetail["BusinessBoardItemId"].ToString(), out var ItemId) == false)
        {
            return JavaScript.ShowNotice(User, LogType.InvalidParameter, Titles.Dashboard, Messages.Invalid);
        }
        using (SqlOption SqlOption = new SqlOption(SqlSource.SqlCommand))
        {
            // The query does not filter on Deleted, so the form can still open an item that has
            // been soft-deleted.
            using (var Row = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "select top 1 * from BusinessBoardItems where BusinessBoardItemId=" + ItemId.ToString()).ToDetailByRead())
            {
                using (AdvObjectItem Page = new AdvObjectItem("Form", ComponentType.Form))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Action = User.CreateUrl(RunOption, BaseUrl);
                    Page.Class.Append(PlatformClass.Wizard);

                    var BusinessBoardItemId = Page.Items.Add("BusinessBoardItemId", ComponentType.Hidden);
                    if (Row["BusinessBoardItemId"] != null)
                    {
                        BusinessBoardItemId.Value = new ActionResult(Row["BusinessBoardItemId"].ToString());
                    }
                    var ProgramId = Page.Items.Add("ProgramId", ComponentType.Hidden);
                    if (Row["ProgramId"] != null)
                    {
                        // The row only decides whether these hidden fields get a value. The values
                        // come from the loaded board, not from the row.
                        ProgramId.Value = new ActionResult(Board.ProgramId.ToString());
                    }
                    var BoardId = Page.Items.Add("BusinessBoardId", ComponentType.Hidden);
                    if (Row["BusinessBoardId"] != null)
                    {
                        BoardId.Value = new ActionResult(Board.BusinessBoardId.ToString());
                    }
                    var ParentId = Page.Items.Add("ParentId", ComponentType.Hidden);
                    if (Row["ParentId"] != null)
                    {
                        ParentId.Value = new ActionResult(Row["ParentId"].ToString());
                    }
                    var ItemType = Page.Items.Add("ItemType", ComponentType.Hidden);
                    if (Row["ItemType"] != null)
                    {
                        ItemType.Value = new ActionResult(Row["ItemType"].ToString());
                    }
                    var ItemEvent = Page.Items.Add("ItemEvent", ComponentType.Select);
                    if (Row["ItemEvent"] != null)
                    {
                        ItemEvent.Value = new ActionResult(Row["ItemEvent"].ToString());
                    }
                    ItemEvent.Title = new AdvObjectPart(User.Title(Titles.Event));
                    // Event choices are stored as the numeric strings 1 to 4.
                    using (var Resource = new JsonArray())
                    {
                        Resource.Add("1", "Layout");
                        Resource.Add("2", "Action");
                        Resource.Add("3", "Text");
                        Resource.Add("4", "Image");

                        ItemEvent.Data = UltraData.Create(User, RunOption, Resource);
                    }
                    ItemEvent.AddAttribute(ItemAttribute.ColumnSize, "6");

                    // A missing or non-numeric ItemEvent leaves Action as the event, which gives
                    // the text-box branch. The cast is not range-checked.
                    var event1 = DashboardEvent.Action;
                    if (Row["ItemEvent"] != null)
                    {
                        if (int.TryParse(Row["ItemEvent"].ToString(), out var ItemEvent1))
                        {
                            event1 = (DashboardEvent)ItemEvent1;
                        }
                    }
                    var ItemName = Page.Items.Add("ItemName", ComponentType.TextBox);
                    if (Row["ItemName"] != null)
                    {
                        ItemName.Value = new ActionResult(Row["ItemName"].ToString());
                    }
                    ItemName.Title = new AdvObjectPart(User.Title(Titles.Name));
                    ItemName.AddAttribute(ItemAttribute.ColumnSize, "6");

                    var ItemTitle = Page.Items.Add("ItemTitle", ComponentType.TextBox);
                    if (Row["ItemTitle"] != null)
                    {
                        ItemTitle.Value = new ActionResult(Row["ItemTitle"].ToString());
                    }
                    ItemTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
                    ItemTitle.AddAttribute(ItemAttribute.ColumnSize, "6");

                    var ItemFooter = Page.Items.Add("ItemFooter", ComponentType.TextBox);
                    if (Row["ItemFooter"] != null)
                    {
                        ItemFooter.Value = new ActionResult(Row["ItemFooter"].ToString());
                    }
                    ItemFooter.Title = new AdvObjectPart(User.Title(Titles.Footer));
                    ItemFooter.AddAttribute(ItemAttribute.ColumnSize, "6");

                    if (event1 == DashboardEvent.Layout)
                    {
                        var ItemValue = Page.Items.Add("ItemValue", ComponentType.Select);
                        if (Row["ItemValue"] != null)
                        {
                            ItemValue.Value = new ActionResult(Row["ItemValue"].ToString());
                        }
                        ItemValue.Title = new AdvObjectPart(User.Title(Titles.Value));
                        ItemValue.AddAttribute(ItemAttribute.ColumnSize, "12");
                        using (var Resource = new JsonArray())
                        {
                            // The select offers a single layout name, "_twoequal", which starts
                            // with the underscore that marks layouts.
                            Resource.Add("_twoequal", "_twoequal");

                            ItemValue.Data = UltraData.Create(User, RunOption, Resource);
                        }
                    }
                    else
                    {
                        var ItemValue = Page.Items.Add("ItemValue", ComponentType.TextBox);
                        if (Row["ItemValue"] != null)
                        {
                            ItemValue.Value = new ActionResult(Row["ItemValue"].ToString());
                        }
                        ItemValue.Title = new AdvObjectPart(User.Title(Titles.Value));
                        ItemValue.ItemIsCompiled = false;
                        ItemValue.AddAttribute(ItemAttribute.ColumnSize, "12");
                        ItemValue.Class.Append("sp-html");
                    }
                    var ItemLoading = Page.Items.Add("ItemLoading", ComponentType.Select);
                    ItemLoading.Title = new AdvObjectPart(User.Title(Titles.Loading));
                    using (var Resource = new JsonArray())
                    {
                        // Loading modes are stored as the numeric strings 0 to 3.
                        Resource.Add("0", "Before");
                        Resource.Add("1", "After");
                        Resource.Add("2", "Continuous");
                        Resource.Add("3", "Manual");

                        ItemLoading.Data = UltraData.Create(User, RunOption, Resource);
                    }
                    if (Row["ItemLoading"] != null)
                    {
                        ItemLoading.Value = new ActionResult(Row["ItemLoading"].ToString());
                    }
                    ItemLoading.AddAttribute(ItemAttribute.ColumnSize, "6");

                    var ItemImage = Page.Items.Add("ItemImage", ComponentType.Image);
                    if (Row["ItemImage"] != null)
                    {
                        ItemImage.Value = new ActionResult(Row["ItemImage"].ToString());
                    }
                    ItemImage.Title = new AdvObjectPart(User.Title(Titles.Image));
                    ItemImage.AddAttribute(ItemAttribute.Web, true.ToString());
                    ItemImage.AddAttribute(ItemAttribute.ColumnSize, "6");

                    var ItemOrder = Page.Items.Add("ItemOrder", ComponentType.TextBox);
                    if (Row["ItemOrder"] != null)
                    {
                        ItemOrder.Value = new ActionResult(Row["ItemOrder"].ToString());
                    }
                    ItemOrder.Title = new AdvObjectPart(User.Title(Titles.Order));
                    ItemOrder.AddAttribute(ItemAttribute.ColumnSize, "6");

                    var ItemStyle = Page.Items.Add("ItemStyle", ComponentType.TextBox);
                    if (Row["ItemStyle"] != null)
                    {
                        ItemStyle.Value = new ActionResult(Row["ItemStyle"].ToString());
                    }
                    ItemStyle.Title = new AdvObjectPart(User.Title(Titles.Style));

                    var ItemClass = Page.Items.Add("ItemClass", ComponentType.TextBox);
                    if (Row["ItemClass"] != null)
                    {
                        ItemClass.Value = new ActionResult(Row["ItemClass"].ToString());
                    }
                    ItemClass.Title = new AdvObjectPart(User.Title(Titles.Class));
                    ItemClass.Items = new AdvObjectItems();
                    ItemClass.Class.Append("sp-html");
                    var Back2 = ItemClass.Items.Add("Range", ComponentType.TextBox);

                    var Buttons = Page.Items.Add("Buttons");
                    Buttons.Items = new AdvObjectItems();
                    // Submitting posts the form to BaseUrl with "/save/". The request goes back
                    // through Draw into Save, and the answer lands in DivDetailMessage.
                    var Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                    Save.Action = new ActionResult("/save/");
                    Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                    Save.Class.Append(PlatformClass.Success);
                    Save.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
                    Save.AddAttribute(ItemAttribute.LoadingTag, "DivDetailMessage");

                    var Delete = Buttons.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                    // The link carries all three ids. Without Confirm, Draw's delete route returns
                    // DeleteItem's confirmation form into DivDetailMessage.
                    Delete.Action = new ActionResult(Page.Action + "/Delete/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + Board.BusinessBoardId.ToString() + "&BusinessBoardItemId=" + BaseDetail["BusinessBoardItemId"].ToString());
                    Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Delete.Class.Append(PlatformClass.Danger);
                    Delete.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
                    Delete.AddAttribute(ItemAttribute.LoadingTag, "DivDetailMessage");

                    var Cancel = Buttons.Items.Add("Cancel", ComponentType.Button, HtmlButtonType.Button);
                    Cancel.AddAttribute(ItemAttribute.ClickEvent, "close");
                    Cancel.Title = new AdvObjectPart(User.Title(Titles.Cancel));
                    Cancel.Class.Append("sp-btn-cancel");
                    Cancel.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
                    Cancel.AddAttribute(ItemAttribute.LoadingTag, "DivDetailMessage");
                    var DivDetailMessage = Buttons.Items.Add("DivDetailMessage", ComponentType.HtmlMessage);
                    DivDetailMessage.AddAttribute(ItemAttribute.Html, HtmlDivisionType.Loading.ToString());

                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }

        }
    }
    /// <summary>
    /// Board rendering is left to DashboardCompiler, which gets BaseUrl, so the links it builds
    /// stay under this designer.
    /// </summary>
    public static ActionResult ShowBoard(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        return DashboardCompiler.Draw(User, RunOption, Board, BaseUrl, BaseDetail, true);

    }

    /// <summary>
    /// Grid of the board's top-level items or, when ParentId is given, of that item's children. A
    /// ParentId that parses but matches no item, or matches an item whose Items is null, leaves
    /// Grid.Data unset. The Detail button reloads this tab one level deeper, Edit opens the edit
    /// form in a modal, and Delete appears only for users with delete rights.
    /// </summary>
    public static ActionResult ShowList(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            // An empty or non-numeric ParentId fails this test and falls to the top-level list.
            if (BaseDetail.IsNullOrEmpty("ParentId") == false && int.TryParse(BaseDetail["ParentId"].ToString(), out var ParentId))
            {
                var Parent = Board.GetById(ParentId);
                if (Parent != null)
                {
                    if (Parent.Items != null)
                    {
                        Grid.Data = Parent.ToData(User, RunOption);
                    }
                }
            }
            else
            {
                Grid.Data = Board.ToData(User, RunOption);
            }
            var Row = Grid.Items.Add("Row", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Row_Number));
            // Row number column. Its value is an expression evaluated once for each grid row.
            Row.Value = new ActionResult("[inc(_Index)]");
            Row.ItemWidth = 35;
            Row.Class.Append("sp-center");


            Row = Grid.Items.Add("BusinessBoardItemId", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Id));
            Row.ItemWidth = 50;

            Row = Grid.Items.Add("ParentId", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Parent));
            Row.ItemWidth = 50;

            Row = Grid.Items.Add("ItemImage", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Image));
            Row.ItemWidth = 35;


            Row = Grid.Items.Add("ItemType", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Type));
            Row.ItemWidth = 70;

            Row = Grid.Items.Add("ItemOrder", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Order));
            Row.ItemWidth = 70;

            Row = Grid.Items.Add("ItemActive", ComponentType.Checkbox);
            Row.Title = new AdvObjectPart(User.Title(Titles.Active));
            Row.ItemWidth = 70;

            Row = Grid.Items.Add("ItemTitle", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Title));
            Row.ItemWidth = 150;

            Row = Grid.Items.Add("ItemFooter", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Footer));
            Row.ItemWidth = 70;

            Row = Grid.Items.Add("ItemName", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Name));
            Row.ItemWidth = 70;

            Row = Grid.Items.Add("ItemStyle", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Style));
            Row.ItemWidth = 70;
            Row = Grid.Items.Add("ItemClass", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Class));
            Row.ItemWidth = 70;

            Row = Grid.Items.Add("ItemCount", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Count));
            Row.ItemWidth = 35;
            Row = Grid.Items.Add("Detail", ComponentType.Button);
            Row.ItemWidth = 35;
            // The grid fills in "[BusinessBoardItemId]" for each row. Clicking Detail on item 7
            // reloads the List tab with ParentId=7 and shows that item's children.
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/list/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + Board.BusinessBoardId.ToString() + "&ParentId=[BusinessBoardItemId]");
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));
            Row.Image = User.CreateIcon(RunOption, "/object/Detail.png");
            Row.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
            Row.AddAttribute(ItemAttribute.LoadingTag, "ListTab");

            Row = Grid.Items.Add("Edit", ComponentType.Button);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + Board.BusinessBoardId.ToString() + "&BusinessBoardItemId=[BusinessBoardItemId]");
            Row.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Row.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            // The edit form opens in a modal sized by 0.8 in each of its two size attributes.
            Row.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Modal.ToString());
            Row.AddAttribute(ItemAttribute.ModalSize1, 0.8);
            Row.AddAttribute(ItemAttribute.ModalSize2, 0.8);
            Row.SetAccess(User, RunOption, AccessRole.Edit);
            // The Delete column is shown only with delete rights, and DeleteItem checks those
            // rights again on the request.
            if (RunOption.CheckAccess(User, AccessRole.CanDelete))
            {
                Row = Grid.Items.Add("Delete", ComponentType.Button);
                Row.ItemWidth = 35;
                Row.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + Board.BusinessBoardId.ToString() + "&BusinessBoardItemId=[BusinessBoardItemId]");
                Row.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Row.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                Row.AddAttribute(ItemAttribute.LoadingType, Ultra_Type.Self);
            }
            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
