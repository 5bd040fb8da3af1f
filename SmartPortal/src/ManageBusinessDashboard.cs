/*
 * Handles the admin pages for one business's dashboards. Draw reads the action segment of the
 * request path relative to BaseUrl and resolves the business by id. It then sends the request to
 * the list, design, insert, save or refresh handler. Any other action must name a board of that
 * business, whose items are loaded on demand before the card-level actions (copy, delete, refresh,
 * active, inactive, default, option) are dispatched. The page methods build AdvObjectItem trees
 * and hand them to ElementCompiler.Compile or UltraPage.ShowPage; the save paths return JavaScript
 * notices instead of pages.
 */
using System;
using System.Text;
using System.Data.SqlTypes;
using SmartPlatform.Objects;

public static class ManageBusinessDashboard
{
    /// <summary>
    /// Root path for every form action, link and action-type lookup in this class; CopyDashboard
    /// and OptionDashboard combine it with "/copy/" and "/option/" so their own "save" segment is
    /// read relative to that sub-path.
    /// </summary>
    private static string BaseUrl = "/admin/business/board/";
    /// <summary>
    /// Dispatches in two stages. Business-level actions need only BusinessId. Every other action
    /// must also carry a BusinessBoardId that parses as an int and matches a board of the selected
    /// business; each failed step returns a note page instead of throwing.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // An empty result means the request hit BaseUrl itself with no further segment, which is
        // the business's landing page.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Resolved before any branch, so every handler below receives the same Business object for
        // BusinessId.
        Business SelectProgram = User.Business(RunOption, BusinessId);
        // A "show" or "search" request posted as FormData does not match the list branch and falls
        // through to the board-level checks below.
        if (ActionType == "") return ShowDashboard(User, RunOption, SelectProgram, BaseDetail);
        else if ((ActionType == "show" || ActionType == "search") && RunOption.ActType != ActType.FormData) return ShowBoards(User, RunOption, SelectProgram, BaseDetail);
        else if (ActionType == "design") return BusinessDashboardDesign.Draw(User, RunOption, BaseDetail, SelectProgram);
        else if (ActionType == "insert") return InsertBoard(User, RunOption, SelectProgram, BaseDetail);
        else if (ActionType == "save") return SaveBoard(User, RunOption, SelectProgram, BaseDetail.GetList());
        else if (ActionType == "refresh") return RefreshBoard(User, RunOption, SelectProgram, BaseDetail.GetList());
        // From here on a board id is required: a missing id gives an Info note, while an
        // unparsable id or an id with no matching board give the notes below.
        if (BaseDetail["BusinessBoardId"] == null) return UltraPage.ShowNote(User, RunOption, ResultType.Info, Titles.Dashboard, Messages.NoDashboard, new System.Enum[] { Suggestions.TryAgain }, "", "");
        int ProgramBoardId;
        if (!int.TryParse(BaseDetail["BusinessBoardId"].ToString(), out ProgramBoardId)) return UltraPage.ShowNote(User, RunOption, ResultType.Info, Titles.Dashboard, Messages.InValidBoardId, new System.Enum[] { Suggestions.TryAgain }, "", "");
        // The null-conditional makes a business with no Dashboards collection behave like an
        // unknown id, so it reaches the Error note on the next line rather than failing.
        BusinessDashboard Board = SelectProgram.Dashboards?.GetById(ProgramBoardId);
        if (Board == null) return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Dashboard), User.Message(Messages.NoDashboard), "", "", "");
        // Items are loaded only when the board has none yet, so a board already holding items is
        // reused as it is.
        if (Board.Items == null || Board.Items.Count == 0) Board.Load(User, RunOption);
        // The card menu links built in ShowBoards end in Default, Option, Active, Refresh, Copy
        // and Delete; this chain matches them against lower-case names, and anything unmatched
        // returns a plain error message.
        string CardActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (CardActionType == "copy") return CopyDashboard(User, RunOption, BaseDetail, Board);
        else if (CardActionType == "delete") return Delete(User, RunOption, BaseDetail, Board);
        else if (CardActionType == "refresh") return RefreshDashboard(User, RunOption, BaseDetail, Board);
        else if (CardActionType == "active") return RefreshDashboard(User, RunOption, BaseDetail, Board);
        else if (CardActionType == "inactive") return RefreshDashboard(User, RunOption, BaseDetail, Board);
        else if (CardActionType == "default") return RefreshDashboard(User, RunOption, BaseDetail, Board);
        else if (CardActionType == "option") return OptionDashboard(User, RunOption, BaseDetail, Board);
        else return new ActionResult(User.Message(Messages.Error));
    }
    /// <summary>
    /// Shows the class picker until an ApplicationClassId is given, then the board list for that
    /// class. In both cases the result is wrapped in a page with a back link.
    /// </summary>
    public static ActionResult ShowDashboard(AdvUser User, RunOption RunOption, Business SelectProgram, Parameters BaseDetail)
    {
        using (ActionResult View = new ActionResult(ResultType.Success))
        {
            // IsNullOrEmpty treats a missing key and an empty value alike, so
            // "ApplicationClassId=" in the query still shows the picker.
            if (BaseDetail.IsNullOrEmpty("ApplicationClassId")) View.Append(SelectClass(User, RunOption, SelectProgram, BaseDetail.GetList()));
            else View.Append(ShowBoards(User, RunOption, SelectProgram, BaseDetail));
            using (AdvObjectItem PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinkItem.Items = new AdvObjectItems();
                var LinkBackClassView = PageLinkItem.Items.Add("Back", ComponentType.Link, HtmlButtonType.View);
                LinkBackClassView.Title = new AdvObjectPart(User.Title(Titles.ChooseApplication));
                // With no class chosen, the back link leaves for the application list; once a
                // class is chosen, it returns to this page filtered by that class, keeping the
                // [BusinessId] token in the URL text.
                if (BaseDetail.IsNullOrEmpty("ApplicationClassId")) LinkBackClassView.Action = User.CreateUrl(RunOption, "/admin/application/");
                else LinkBackClassView.Action = User.CreateUrl(RunOption, BaseUrl, "/?BusinessId=[BusinessId]&ApplicationClassId=" + BaseDetail["ApplicationClassId"].ToString());
                LinkBackClassView.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Order Page
                if (!BaseDetail.IsNullOrEmpty("ApplicationClassId"))
                {
                    // A second link, added under the same item name and reusing the same variable,
                    // points to the Order page for the chosen class and exists only when a class
                    // is set.
                    LinkBackClassView = PageLinkItem.Items.Add("Back", ComponentType.Link, HtmlButtonType.View);
                    LinkBackClassView.Action = User.CreateUrl(RunOption, BaseUrl, "/Order/?BusinessId=[BusinessId]&ApplicationClassId=" + BaseDetail["ApplicationClassId"].ToString());
                    LinkBackClassView.Title = new AdvObjectPart(User.Title(Titles.OrderPage));
                    LinkBackClassView.Image = User.CreateIcon(RunOption, "/object/Order.png");
                    LinkBackClassView.AddAttribute(ItemAttribute.CriteriaValue, "0.6");
                    LinkBackClassView.AddAttribute(ItemAttribute.CriteriaMatchValue, "0.5");
                }
                // The View built above becomes the page body, and the page links go in as a
                // separate argument.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Dashboard), View, "Dashboard", BaseUrl + "/setting/", "", PageLinkItem, BaseDetail);
            }
        }
    }
    /// <summary>
    /// The return path passed to the picker carries back=dashboard and the business id, so a chosen
    /// class lands back under BaseUrl for the same business.
    /// </summary>
    private static ActionResult SelectClass(AdvUser User, RunOption RunOption, Business SelectProgram, JsonList BaseDetail) { return Platform.SelectClass(User, RunOption, BaseUrl + "/?back=dashboard&BusinessId=" + SelectProgram.BusinessId.ToString(), BaseDetail); }
    /// <summary>
    /// Loads the business's boards, optionally limited to one application class, and lays them out
    /// as cards. Each card has a context menu, and three fixed cards start a new board of each
    /// type.
    /// </summary>
    public static ActionResult ShowBoards(AdvUser User, RunOption RunOption, Business SelectProgram, Parameters BaseDetail)
    {
        StringBuilder Criteria = new StringBuilder("where (Deleted=0)and(BusinessId=" + SelectProgram.BusinessId.ToString() + ")");
        ActionResult ResultMsg = new ActionResult(ResultType.View);
        // A missing key becomes an empty string. Loads then gets an empty class id, and the insert
        // URLs below end in "ApplicationClassId=&BoardType=…".
        string ApplicationClassId = (BaseDetail["ApplicationClassId"] == null ? "" : BaseDetail["ApplicationClassId"].ToString());
        if (!string.IsNullOrEmpty(ApplicationClassId))
        {
            Criteria.Append("and(ApplicationClassId=" + ApplicationClassId + ")");
            ResultMsg.Append("&ApplicationClassId=" + ApplicationClassId);
        }
        string ParentId = (BaseDetail["ParentId"] == null ? "" : BaseDetail["ParentId"].ToString());
        if (!string.IsNullOrEmpty(ParentId))
        {
            Criteria.Append("and(ParentId=" + ParentId + ")");
            ResultMsg.Append("&ParentId=" + ParentId);
        }
        // Data is owned by this using block and is disposed once the compiled result has been
        // returned.
        using (AdvData Data = BusinessDashboardHandler.Loads(User, RunOption, SelectProgram.BusinessId, ApplicationClassId))
        {
            using (AdvObjectItem View = new AdvObjectItem("Dashboards", ComponentType.Panel))
            {
                View.Items = new AdvObjectItems();
                // The section carries the loaded rows in its Data. The card under it is written
                // with bracketed tokens such as [BusinessBoardId] and [BoardTitle] instead of
                // concrete values, so its link, footer and menu depend on that Data.
                var Section = View.Items.Add("Section", ComponentType.Section);
                Section.AddAttribute(ItemAttribute.SectionType, HtmlSectionType.Default.ToString());
                Section.Data = Data;
                Section.Items = new AdvObjectItems();
                var DashboardItem = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                // Clicking a board card opens its web designer, which Draw reaches through the
                // "design" action.
                DashboardItem.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/design/web/?BusinessId=[BusinessId]&BusinessBoardId=[BusinessBoardId]"));
                DashboardItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/dashboard.png"));
                DashboardItem.Footer = new AdvObjectPart("[BoardTitle]");
                DashboardItem.Items = new AdvObjectItems();
                // Each menu link's path segment is read back by Draw as the card-level action for
                // the board in BusinessBoardId.
                var Menu = DashboardItem.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.Vertical);
                Menu.Items = new AdvObjectItems();
                var LinkMenuItem = Menu.Items.Add("Default", ComponentType.MenuLink);
                LinkMenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/?BusinessId=[BusinessId]&BusinessBoardId=[BusinessBoardId]");
                LinkMenuItem.Title = new AdvObjectPart(User.Title(Titles.Default));
                LinkMenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Default.png"));
                LinkMenuItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                // Option
                LinkMenuItem = Menu.Items.Add("Option", ComponentType.MenuLink);
                LinkMenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Option/?BusinessId=[BusinessId]&BusinessBoardId=[BusinessBoardId]");
                LinkMenuItem.Title = new AdvObjectPart(User.Title(Titles.Option));
                LinkMenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Option.png"));
                LinkMenuItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                LinkMenuItem.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Criteria.ToString());
                LinkMenuItem.AddAttribute(ItemAttribute.CriteriaValue, 0.6);
                LinkMenuItem.AddAttribute(ItemAttribute.CriteriaMatchValue, 0.6);
                // Active goes to the same RefreshDashboard handler as Refresh, Inactive and
                // Default, which reloads the board rather than changing its state.
                LinkMenuItem = Menu.Items.Add("Active", ComponentType.MenuLink);
                LinkMenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Active/?BusinessId=[BusinessId]&BusinessBoardId=[BusinessBoardId]");
                LinkMenuItem.Title = new AdvObjectPart(User.Title(Titles.Active));
                LinkMenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Active.png"));
                LinkMenuItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                LinkMenuItem.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Disabled);
                // Refresh
                LinkMenuItem = Menu.Items.Add("Refresh", ComponentType.MenuLink);
                LinkMenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Refresh/?BusinessId=[BusinessId]&BusinessBoardId=[BusinessBoardId]");
                LinkMenuItem.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                LinkMenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Refresh.png"));
                LinkMenuItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                LinkMenuItem.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Disabled);
                // Copy
                LinkMenuItem = Menu.Items.Add("Copy", ComponentType.MenuLink);
                LinkMenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Copy/?BusinessId=[BusinessId]&BusinessBoardId=[BusinessBoardId]");
                LinkMenuItem.Title = new AdvObjectPart(User.Title(Titles.Copy));
                LinkMenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Copy.png"));
                LinkMenuItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                LinkMenuItem.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Criteria);
                LinkMenuItem.AddAttribute(ItemAttribute.CriteriaValue, 0.6);
                LinkMenuItem.AddAttribute(ItemAttribute.CriteriaMatchValue, 0.6);
                // Delete 
                LinkMenuItem = Menu.Items.Add("Delete", ComponentType.MenuLink);
                LinkMenuItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?BusinessId=[BusinessId]&BusinessBoardId=[BusinessBoardId]");
                LinkMenuItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                LinkMenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                LinkMenuItem.AddAttribute(ItemAttribute.Class, "sp-link-icon");
                LinkMenuItem.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Criteria.ToString());
                LinkMenuItem.AddAttribute(ItemAttribute.CriteriaValue, 0.6);
                LinkMenuItem.AddAttribute(ItemAttribute.CriteriaMatchValue, 0.6);
                // The three creation cards are added to View itself, not to the data section, so
                // they appear once whatever the number of boards. They differ only in BoardType: 0
                // with the HTML dashboard title, 1 with the service title, 2 with the app title.
                var CardHtml = View.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                CardHtml.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
                CardHtml.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/insert/?BusinessId=[BusinessId]&ApplicationClassId=" + ApplicationClassId + "&BoardType=" + 0.ToString()));
                CardHtml.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/web.png"));
                CardHtml.Footer = new AdvObjectPart(User.Title(Titles.HtmlDashboard));
                CardHtml.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Criteria);
                CardHtml.AddAttribute(ItemAttribute.CriteriaValue, 0.6);
                CardHtml.AddAttribute(ItemAttribute.CriteriaMatchValue, 0.6);

                var CardService = View.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                CardService.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
                CardService.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/insert/?BusinessId=[BusinessId]&ApplicationClassId=" + ApplicationClassId + "&BoardType=" + 1.ToString()));
                CardService.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/webservice.png"));
                CardService.Footer = new AdvObjectPart(User.Title(Titles.ServiceDashboard));
                CardService.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Criteria);
                CardService.AddAttribute(ItemAttribute.CriteriaValue, 0.6);
                CardService.AddAttribute(ItemAttribute.CriteriaMatchValue, 0.6);

                var CardApp = View.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                CardApp.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
                CardApp.AddAttribute(ItemAttribute.Ultra_Action, User.GetUrl(RunOption, BaseUrl, "/insert/?BusinessId=[BusinessId]&ApplicationClassId=" + ApplicationClassId + "&BoardType=" + 2.ToString()));
                CardApp.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/webApp.png"));
                CardApp.Footer = new AdvObjectPart(User.Title(Titles.AppDashboard));
                CardApp.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Criteria);
                CardApp.AddAttribute(ItemAttribute.CriteriaValue, 0.6);
                CardApp.AddAttribute(ItemAttribute.CriteriaMatchValue, 0.6);

                // The panel, section and cards compile together in one pass with the request
                // values.
                return ElementCompiler.Compile(User, RunOption, View, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Builds the new-board form, refilling each field from the request so a reshown form keeps
    /// what was typed. BusinessId always comes from the selected business rather than from the
    /// request.
    /// </summary>
    public static ActionResult InsertBoard(AdvUser User, RunOption RunOption, Business SelectProgram, Parameters BaseDetail)
    {
        // Without insert rights the user gets the access page, which receives the insert path as
        // an argument, instead of the form.
        if (!RunOption.CheckAccess(User, AccessRole.CanInsert)) return UltraPage.ShowAccess(User, RunOption, PlatformObject.Dashboard, Titles.AddingDashboard, Messages.AccessLevelFormRetrieval, BaseUrl, BaseUrl + "/insert/", BaseDetail);

        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.AjaxForm);
            //ProgramId
            var ProgramIdInput = Form.Items.Add("BusinessId", ComponentType.Hide);
            ProgramIdInput.Value = new ActionResult(SelectProgram.BusinessId.ToString());
            //ProgramBoardId
            var ProgramBoardIdInput = Form.Items.Add("BusinessBoardId", ComponentType.Hide);
            // BusinessBoardId is normally absent for a new board, leaving the field empty until
            // SaveBoard writes the new id into it.
            if (BaseDetail["BusinessBoardId"] != null) ProgramBoardIdInput.Value = new ActionResult(BaseDetail["BusinessBoardId"].ToString());
            //ClassId
            var ApplicationClassIdInput = Form.Items.Add("ApplicationClassId", ComponentType.Hide);
            if (BaseDetail["ApplicationClassId"] != null) ApplicationClassIdInput.Value = new ActionResult(BaseDetail["ApplicationClassId"].ToString());
            //BoardType
            var BoardTypeInput = Form.Items.Add("BoardType", ComponentType.Hide);
            if (BaseDetail["BoardType"] != null) BoardTypeInput.Value = new ActionResult(BaseDetail["BoardType"].ToString());
            //BoardTitle
            var BoardTitleInput = Form.Items.Add("BoardTitle", ComponentType.Text);
            if (BaseDetail["BoardTitle"] != null) BoardTitleInput.Value = new ActionResult(BaseDetail["BoardTitle"].ToString());
            BoardTitleInput.Title = new AdvObjectPart(User.Title(Titles.Title));
            //BoardThemes
            var BoardThemesInput = Form.Items.Add("BoardThemes", ComponentType.Combobox);
            BoardThemesInput.ItemMaxLength = 25;
            BoardThemesInput.Title = new AdvObjectPart(User.Title(Titles.ApplicationStyle));
            if (BaseDetail["BoardThemes"] != null) BoardThemesInput.Value = new ActionResult(BaseDetail["BoardThemes"].ToString());
            BoardThemesInput.Data = ThemesCompiler.ToData(User, RunOption,true);
            BoardThemesInput.AddAttribute(ItemAttribute.MultipleEnable, true);
            //BoardShowPage
            var BoardShowPage = Form.Items.Add("BoardShowPage", ComponentType.CheckBox);
            BoardShowPage.Title = new AdvObjectPart(User.Title(Titles.IntegrationWebPage));
            if (BaseDetail["BoardShowPage"] != null) BoardShowPage.Value = new ActionResult(BaseDetail["BoardShowPage"].ToString());
            //Save Button
            var SaveButton = Form.Items.Add("Save", ComponentType.Link, HtmlButtonType.Submit);
            SaveButton.Action = new ActionResult("/save/");
            SaveButton.Title = new AdvObjectPart(User.Title(Titles.Save));
            SaveButton.Class.Append(PlatformClass.Button);
            SaveButton.Class.Append(PlatformClass.Primary);
            SaveButton.AddAttribute(ItemAttribute.TargetDivId, "divMessage");
            SaveButton.AddAttribute(ItemAttribute.Timeout, "6");
            SaveButton.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Disabled);
            var MessageError = Form.Items.Add("divMessage", ComponentType.Division);
            MessageError.AddAttribute(ItemAttribute.AdvType, HtmlDivisionType.Error.ToString());
            // Page Links
            using (AdvObjectItem PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinkItem.Items = new AdvObjectItems();
                var LinkBackClassView = PageLinkItem.Items.Add("Back", ComponentType.Link, HtmlButtonType.View);
                // The back link returns to the business landing page under BaseUrl.
                LinkBackClassView.Action = User.CreateUrl(RunOption, BaseUrl);
                LinkBackClassView.Title = new AdvObjectPart(User.Title(Titles.Back));
                LinkBackClassView.Image = User.CreateIcon(RunOption, "/object/close.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Dashboard), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "Dashboard", "", "", PageLinkItem, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Saves a board built from the posted values. On success it returns a notice plus a script
    /// carrying the new id, and re-runs InitialBoard on the business; on failure it returns an
    /// error notice built from the handler result.
    /// </summary>
    public static ActionResult SaveBoard(AdvUser User, RunOption RunOption, Business SelectProgram, JsonList BaseDetail)
    {
        using (BusinessDashboard Dashboard = new BusinessDashboard(BaseDetail))
        {
            // An id above zero is treated as an edit and needs CanEdit, while zero or a missing id
            // needs CanInsert. For example, a first post from InsertBoard with an empty
            // BusinessBoardId is checked against CanInsert.
            if (!RunOption.CheckAccess(User, Dashboard.BusinessBoardId > 0 ? AccessRole.CanEdit : AccessRole.CanInsert))
                return JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.Failed), User.Message(Messages.AccessDenied), "");
            var DashboardAction = BusinessDashboardHandler.Save(User, RunOption, Dashboard);
            if (DashboardAction.ResultType == ResultType.Successful)
            {
                ActionResult ActionResult = new ActionResult(ResultType.Successful);
                ActionResult.Append(JavaScript.ShowNotice(User, LogType.Successful, Titles.Successful, Messages.MessageSuccessful));
                if (DashboardAction.ResultType == ResultType.Successful)
                    ActionResult.Append(JavaScript.ShowScript("_('BusinessBoardId').value='" + DashboardAction.ResultId.ToString() + "';"));
                // Runs only after a successful save; its return value is not checked here, unlike
                // in RefreshBoard.
                SelectProgram.InitialBoard(User, RunOption);
                return ActionResult;
            }
            else
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorSave, DashboardAction);
        }
    }
    /// <summary>
    /// Re-runs InitialBoard on the whole business and reports its boolean result as either a
    /// refresh-success or an invalid-data notice.
    /// </summary>
    public static ActionResult RefreshBoard(AdvUser User, RunOption RunOption, Business SelectProgram, JsonList BaseDetail)
    {
        bool Result = SelectProgram.InitialBoard(User, RunOption);
        if (Result) return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Successful), User.Message(Messages.RefreshSuccessful));
        else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorSave), User.Message(Messages.InValidData));
    }
    /// <summary>
    /// Deletes in two requests. The first, without Confirm, renders a summary with a Delete button
    /// whose URL adds Confirm=true. The second, carrying Confirm, performs the delete. A user
    /// without delete rights is logged and shown an error page on either request.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        if (!RunOption.CheckAccess(User, AccessRole.CanDelete))
        {
            // The denied attempt is logged with the run options serialised to JSON before the
            // error page is returned.
            Application.Savelog(User, RunOption, LogType.Access, ResultType.AccessDenied, Titles.Dashboard, Messages.AccessDelete, RunOption.SaveToJson(User));
            return UltraPage.ShowError(User, RunOption, Messages.AccessDenied, User.Message(Messages.AccessLevelDelete), Suggestions.ContactAdmin);
        }
        // This if has no braces, so the else below belongs to the inner CheckBoolean test. A
        // missing Confirm skips to the summary form, while a Confirm value that is not true
        // returns the canceled message.
        if (BaseDetail["Confirm"] != null)
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                var Ret = BusinessDashboardHandler.Delete(User, RunOption, Board);
                // On success three results are chained: the page change, closing the dialog with
                // "-1", and the success notice.
                if (Ret.ResultType == ResultType.Successful) return JavaScript.ShowPage("/user/dashboard/design/", "").Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Successful), User.Message(Messages.DeleteSuccessful), ""));
                else
                {
                    // Only admin-group users see the handler's Note in the failure notice;
                    // everyone else gets the same message with an empty detail.
                    if (User.IsAdminGroup) return JavaScript.ShowNotice(User, LogType.Error, Titles.ErrorSave, Messages.ErrorDelete, Ret.Note);
                    else return JavaScript.ShowNotice(User, LogType.Error, Titles.ErrorSave, Messages.ErrorDelete, "");
                }
            }
            else return new ActionResult(User.Message(Messages.CanceledByUser));
        using (AdvObjectItem Form = new AdvObjectItem("Page", ComponentType.Page))
        {
            Form.Items = new AdvObjectItems();
            Form.Class.Append("sp-p-flat");
            var ProgramBoardId = Form.Items.Add("BusinessBoardId", ComponentType.Hide);
            ProgramBoardId.Value = new ActionResult(Board.BusinessBoardId.ToString());
            var BoardTitle = Form.Items.Add("BoardTitle");
            BoardTitle.Value = new ActionResult(Board.BoardTitle);
            BoardTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            var BoardActive = Form.Items.Add("BoardActive", ComponentType.CheckBox);
            BoardActive.Value = new ActionResult(Board.BoardActive.ToString());
            BoardActive.Title = new AdvObjectPart(User.Title(Titles.Active));
            BoardActive.AddAttribute(ItemAttribute.AdvType, HtmlCheckBoxType.Full.ToString());
            //Buttons
            var Buttons = Form.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();
            // The variable is named Save but holds the Delete button. Its URL repeats the board's
            // business and board ids so the confirming request passes Draw's checks again.
            var Save = Buttons.Items.Add("Delete", ComponentType.Link, HtmlButtonType.View);
            Save.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Save.Class.Append(PlatformClass.Button);
            Save.Class.Append(PlatformClass.Danger);
            Save.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" + Board.BusinessId.ToString() + "&BusinessBoardId=" + Board.BusinessBoardId.ToString() + "&Confirm=true");
            Save.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Disabled);
            // The outcome of the confirming request is written into the divDeleteBoard division
            // added below.
            Save.AddAttribute(ItemAttribute.TargetDivId, "divDeleteBoard");
            var DivMessage = Form.Items.Add("divDeleteBoard", ComponentType.Division);
            DivMessage.AddAttribute(ItemAttribute.AdvType, HtmlDivisionType.Error.ToString());
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, null, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Shows the copy form for a board, or hands a "save" under the /copy/ sub-path to SaveCopy.
    /// The form posts back to /copy/, so its Save button is read relative to that path.
    /// </summary>
    public static ActionResult CopyDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/copy/"));
        if (ActionType == "save") return SaveCopy(User, RunOption, BaseDetail, Board);

        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/");
            Form.Class.Append(PlatformClass.AjaxForm);
            //BoardId
            var BoardIdInput = Form.Items.Add("BusinessBoardId", ComponentType.Hide);
            BoardIdInput.Value = new ActionResult(Board.BusinessBoardId.ToString());
            //ProgramId
            var ProgramIdInput = Form.Items.Add("BusinessId", ComponentType.Hide);
            ProgramIdInput.Value = new ActionResult(Board.BusinessId.ToString());
            //ClassId
            var ApplicationClassIdInput = Form.Items.Add("ApplicationClassId", ComponentType.Combobox);
            ApplicationClassIdInput.Title = new AdvObjectPart(User.Title(Titles.ApplicationClass));
            ApplicationClassIdInput.Data = Application.ApplicationInfo.Classes.ToData(User,RunOption);
            ApplicationClassIdInput.AddAttribute(ItemAttribute.DataIdColumn, "ClassName");
            ApplicationClassIdInput.AddAttribute(ItemAttribute.DataNameColumn, "ApplicationClassId");
            if (Board.ApplicationClass != null) ApplicationClassIdInput.Value = new ActionResult(Board.ApplicationClass.ApplicationClassId.ToString());
            //BoardTitle
            var BoardTitle = Form.Items.Add("Board", ComponentType.String);
            BoardTitle.Value = new ActionResult(Board.BoardTitle);
            BoardTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            //copy_
            var copy_BoardTitle = Form.Items.Add("BoardTitle", ComponentType.Text);
            copy_BoardTitle.Value = new ActionResult("");
            copy_BoardTitle.Title = new AdvObjectPart(User.Title(Titles.NewTitle));
            //Save_
            var Save = Form.Items.Add("Save", ComponentType.Link, HtmlButtonType.Submit);
            Save.Action = new ActionResult("/save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.SaveAs));
            Save.Class.Append(PlatformClass.Button);
            Save.Class.Append(PlatformClass.Primary);
            Save.AddAttribute(ItemAttribute.TargetDivId, "divSaveOption");
            Save.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Disabled);
            var SaveOptionMessage = Form.Items.Add("divSaveOption", ComponentType.Division);
            SaveOptionMessage.AddAttribute(ItemAttribute.AdvType, HtmlDivisionType.Error.ToString());
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()); ;
        }
    }
    /// <summary>
    /// Copies a tree of dashboard items depth first under the board Desc. Each copy has BoardItemId
    /// reset to 0 and is saved; on success it takes the returned id before its own children are
    /// copied. Children therefore point their ParentId at the new parent, and an item whose save
    /// fails has none of its children copied.
    /// </summary>
    public static void SaveCopyItems(AdvUser User, RunOption RunOption, ProgramDashboard Desc, ProgramDashboardItem Parent, ProgramDashboardItems Items)
    {
        foreach (ProgramDashboardItem ChildItem in Items)
        {
            ProgramDashboardItem NewItem = new ProgramDashboardItem(ChildItem);
            NewItem.BoardItemId = 0;
            NewItem.ProgramBoardId = Desc.ProgramBoardId;
            // Top-level calls pass a null Parent, so those copies keep the ParentId they had. For
            // example, when source item 10 is saved as 55, its child's copy gets ParentId 55.
            if (Parent != null) NewItem.ParentId = Parent.BoardItemId;
            var Save = ProgramDashboardItemHandler.SaveItem(User, RunOption, Desc, NewItem);
            if (Save.ResultType == ResultType.Successful)
            {
                NewItem.BoardItemId = Convert.ToInt32(Save.ResultId);
                // Recursion walks the children carried by the copied item, not by ChildItem, and
                // stops at items with no children.
                if (NewItem.Items != null && NewItem.Items.Count > 0) SaveCopyItems(User, RunOption, Desc, NewItem, NewItem.Items);
            }
        }
    }
    public static ActionResult SaveCopy(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        int ApplicationClassId = 0;
        if (BaseDetail["ApplicationClassId"] != null) int.TryParse(BaseDetail["ApplicationClassId"].ToString(), out ApplicationClassId);
        string Title = Board.BoardTitle;
        if (BaseDetail["BoardTitle"] != null) Title = BaseDetail["BoardTitle"].ToString();
        return new ActionResult(ResultType.Successful);
    }
    /// <summary>
    /// Reloads the board's items through Board.Load and turns the boolean result into a success or
    /// invalid-data notice. Draw uses it for the refresh, active, inactive and default card
    /// actions.
    /// </summary>
    public static ActionResult RefreshDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        bool Result = Board.Load(User, RunOption);
        if (Result) return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Successful), User.Message(Messages.RefreshSuccessful));
        else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorSave), User.Message(Messages.InValidData));
    }
    /// <summary>
    /// Shows the editable settings of an existing board, or hands a "save" under the /option/
    /// sub-path to SaveOption. Each field is prefilled from the loaded board rather than from the
    /// request.
    /// </summary>
    public static ActionResult OptionDashboard(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/option/"));
        if (ActionType == "save") return SaveOption(User, RunOption, BaseDetail, Board);

        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl, "/option/");
            Form.Class.Append(PlatformClass.AjaxForm);
            //BoardId
            var BoardIdInput = Form.Items.Add("BusinessBoardId", ComponentType.Hide);
            BoardIdInput.Value = new ActionResult(Board.BusinessBoardId.ToString());
            //ProgramId
            var ProgramIdInput = Form.Items.Add("BusinessId", ComponentType.Hide);
            ProgramIdInput.Value = new ActionResult(Board.BusinessId.ToString());
            //ClassId
            var ApplicationClassIdInput = Form.Items.Add("ApplicationClassId", ComponentType.Combobox);
            ApplicationClassIdInput.Title = new AdvObjectPart(User.Title(Titles.ApplicationClass));
            ApplicationClassIdInput.Data = Application.ApplicationInfo.Classes.ToData(User,RunOption);
            ApplicationClassIdInput.AddAttribute(ItemAttribute.DataIdColumn, "ClassName");
            ApplicationClassIdInput.AddAttribute(ItemAttribute.DataNameColumn, "ApplicationClassId");
            if (Board.ApplicationClass != null) ApplicationClassIdInput.Value = new ActionResult(Board.ApplicationClass.ApplicationClassId.ToString());
            //BoardTitle
            var BoardTitleInput = Form.Items.Add("BoardTitle", ComponentType.Text);
            BoardTitleInput.ItemMaxLength = 25;
            BoardTitleInput.Value = new ActionResult(Board.BoardTitle);
            BoardTitleInput.Title = new AdvObjectPart(User.Title(Titles.Title));
            //BoardThemes
            var BoardThemesInput = Form.Items.Add("BoardThemes", ComponentType.Text);
            BoardThemesInput.ItemMaxLength = 25;
            BoardThemesInput.Value = new ActionResult(Board.BoardThemes);
            BoardThemesInput.Title = new AdvObjectPart(User.Title(Titles.ApplicationStyle));
            //BoardShowPage
            var BoardShowPageInput = Form.Items.Add("BoardShowPage", ComponentType.CheckBox);
            BoardShowPageInput.Value = new ActionResult(Board.BoardShowPage.ToString());
            BoardShowPageInput.Title = new AdvObjectPart(User.Title(Titles.IntegrationWebPage));
            //Save_
            var Save = Form.Items.Add("Save", ComponentType.Link, HtmlButtonType.Submit);
            Save.Action = new ActionResult("/save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.SaveAs));
            Save.Class.Append(PlatformClass.Button);
            Save.Class.Append(PlatformClass.Primary);
            Save.AddAttribute(ItemAttribute.TargetDivId, "divSaveOption");
            Save.AddAttribute(ItemAttribute.ShowStyle, Ultra_Type.Disabled);
            var SaveOptionMessage = Form.Items.Add("divSaveOption", ComponentType.Division);
            SaveOptionMessage.AddAttribute(ItemAttribute.AdvType, HtmlDivisionType.Error.ToString());
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()); ;
        }
    }
    /// <summary>
    /// Applies the posted settings to the loaded board and saves them. Only keys present in the
    /// request overwrite the board, so a post without BoardThemes keeps the current themes.
    /// </summary>
    public static ActionResult SaveOption(AdvUser User, RunOption RunOption, Parameters BaseDetail, BusinessDashboard Board)
    {
        if (!RunOption.CheckAccess(User, AccessRole.CanEdit))
            return JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.Failed), User.Message(Messages.AccessDenied), "");
        int ApplicationClassId;
        // The class changes only when the posted id parses as an int; the board then takes the
        // class found under that id in the application's class collection.
        if (BaseDetail["ApplicationClassId"] != null)
            if (int.TryParse(BaseDetail["ApplicationClassId"].ToString(), out ApplicationClassId)) Board.ApplicationClass = Application.ApplicationInfo.Classes[ApplicationClassId];
        if (BaseDetail["BoardTitle"] != null) Board.BoardTitle = BaseDetail["BoardTitle"].ToString();
        if (BaseDetail["BoardThemes"] != null) Board.BoardThemes = BaseDetail["BoardThemes"].ToString();
        if (BaseDetail["BoardShowPage"] != null) Board.BoardShowPage = Code.CheckBoolean(BaseDetail["BoardShowPage"].ToString());
        var SaveResult = BusinessDashboardHandler.SaveOption(User, RunOption, Board);
        if (SaveResult.ResultType == ResultType.Successful)
        {
            // The business is looked up again by the board's own BusinessId before InitialBoard
            // re-runs; this happens only after a successful save.
            User.Business(RunOption, Board.BusinessId).InitialBoard(User, RunOption);
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.Successful, Messages.MessageSuccessful);
        }
        else
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.ErrorSave, SaveResult);
    }
}
