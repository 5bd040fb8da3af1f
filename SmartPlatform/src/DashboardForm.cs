/*
 * Serves the dashboard administration action: Initial registers it at /admin/dashboard/, and
 * ManageDashboard reads the request's action type and sends it to a handler. Actions that need no
 * existing board run first: the group picker or board list, the insert form, save and design. All
 * other actions need a BoardId that parses and is found in the program's in-memory Dashboards
 * collection. The board's items are loaded on demand before the copy, delete, refresh or option
 * handler runs. After a write through BoardControl, BoardItemControl or the business query layer,
 * the cached Dashboards entry is removed and reloaded, or added, so the cache follows the
 * database. Pages are built as AdvObjectItem trees compiled by ElementCompiler, and they switch to
 * /user/dashboard/ routes when the group id equals the current user's id.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.IO.Compression;
using System.Web;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

using EllaRio;

public static class DashboardForm
{
    /// <summary>
    /// Binds the action name to ManageDashboard with its action types, security, admin theme, base
    /// route and icon. The returned ActionItem then gets a title resolved from a language key.
    /// </summary>
    public static void Initial()
    {
        ActionItem OAction = Application.Add("Platform.ManageDashboard", "ManageDashboard", ManageDashboard, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Tools }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/dashboard/", "dashboard.png");
        OAction.ActTitle = new AdvObjectPart("language.ManageDashboard");
    }
    /// <summary>
    /// Code.GetActionType is evaluated twice. The first switch handles actions that return without
    /// a board. The second runs only after BoardId has been checked and the board resolved.
    /// </summary>
    public static ActionResult ManageDashboard(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail, "/admin/dashboard/"))
        {
            // An empty action type, the bare route, shows either the group picker or the board
            // list, depending on whether GroupId is set.
            case "":
                {
                    return ShowDashboard(User, RunOption, BaseDetail);
                }
            case "show":
            case "search":
                {
                    // For API access this case breaks instead of returning, so control falls into
                    // the BoardId checks below. The second switch has no "show" or "search" case,
                    // so a valid board ends in the not-found-action message.
                    if (RunOption.ActType != AccessType.Api)
                    {
                        return ShowBoards(User, RunOption, BaseDetail);
                    }
                    break;
                }
            case "insert":
                {
                    return InsertBoard(User, RunOption, BaseDetail);
                }
            case "save":
                {
                    return SaveBoard(User, RunOption, BaseDetail);
                }
            case "design":
                {
                    // Design requests are handed to DesignDashboard.show, which receives the raw
                    // request and does no board lookup here.
                    return DesignDashboard.show(User, RunOption, BaseDetail);
                }
        }
        //---------------------------------------------------------------------------
        if (BaseDetail["BoardId"] == null)
        {
            // A request without BoardId reports not-exist with the board-not-found message.
            return UltraPage.ShowNote(User, RunOption, ResultType.NotExist, Titles.Dashboard, Messages.ErrorFindBoard, Suggestions.TryAgain, "", "");
        }
        //-----------------------------------------------------
        int TBoardId = 0;
        // A BoardId that is present but not an integer, such as "abc", gets the validation message
        // instead of the not-found one.
        if (!int.TryParse(BaseDetail["BoardId"].ToString(), out TBoardId))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.NotExist, Titles.Dashboard, Messages.ErrorNoValidate, Suggestions.TryAgain, "", "");
        }
        // The lookup reads the program's cached Dashboards, not the database, so a board that is
        // stored but not cached is reported as not found.
        var TBoard = User.Program(RunOption).Dashboards.GetById(TBoardId);
        if (TBoard == null)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Dashboard), User.Message(Messages.ErrorFindBoard), "", "", "");
        }
        else
        {
            // Items are loaded lazily. A null or empty item list triggers Load, so a board with
            // zero items is reloaded on every request that reaches this point.
            if (TBoard.Items == null || TBoard.Items.Count == 0)
            {
                TBoard.Load(User, RunOption);
            }
        }
        //----------------------------------------------- 
        switch (Code.GetActionType(User, RunOption, BaseDetail, "/admin/dashboard/"))
        {
            case "copy":
                {
                    return CopyDashboard(User, RunOption, BaseDetail, TBoard);
                }
            case "delete":
                {
                    return Delete(User, RunOption, BaseDetail, TBoard);
                }
            case "refresh":
                {
                    return RefreshDashboard(User, RunOption, BaseDetail, TBoard);
                }
            // The active, inactive and default actions share RefreshDashboard, which only reloads
            // the board and shows the refresh notice.
            case "active":
                {
                    return RefreshDashboard(User, RunOption, BaseDetail, TBoard);
                }
            case "inactive":
                {
                    return RefreshDashboard(User, RunOption, BaseDetail, TBoard);
                }
            case "default":
                {
                    return RefreshDashboard(User, RunOption, BaseDetail, TBoard);
                }
            case "option":
                {
                    return OptionDashboard(User, RunOption, BaseDetail, TBoard);
                }
            default:
                {
                    // Any other action type, including "show" or "search" over the API, ends here
                    // with the not-found-action message.
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
                }
        }
    }
    /// <summary>
    /// With no GroupId the page body is the group picker; with a GroupId it is that group's board
    /// list. In both cases the body is wrapped in the standard page with a toolbar.
    /// </summary>
    public static ActionResult ShowDashboard(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // TResult is disposed when the using block ends, after ShowPage has already built the page
        // from it.
        using (var TResult = new ActionResult(ResultType.Success))
        {
            if(BaseDetail.IsNullOrEmpty("GroupId"))
            {
                TResult.Append(SelectGroup(User, RunOption, BaseDetail));
            }
            else
            {
                TResult.Append(ShowBoards(User, RunOption, BaseDetail));
            }
                  
            using (var TPageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                TPageLinks.Items = new AdvObjectItems();

                var TBack = TPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                TBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                // The comparison is made after ToLower, so Back values of "user", "User" or "USER"
                // all send the back button to user administration.
                if(!BaseDetail.IsNullOrEmpty("Back") && (BaseDetail["Back"].ToString().ToLower() == "user"))
                {
                    TBack.Action = User.CreateUrl(RunOption, "/admin/User/");
                }
                else
                {
                    // Without Back=user, the back target depends on the level: from the group
                    // picker it goes to application admin, and from a group's list it goes up to
                    // the dashboard root.
                    if(BaseDetail.IsNullOrEmpty("GroupId"))
                    {
                        TBack.Action = User.CreateUrl(RunOption, "/admin/application/");
                    }
                    else
                    {
                        TBack.Action = User.CreateUrl(RunOption, "/admin/dashboard/");
                    }
                }
                TBack.Image = new AdvObjectImage("Back.png");

                // Only a group's list gets the Order button. It reuses the TBack variable and the
                // item name "Back", and it passes the group id in the order link.
                if(!BaseDetail.IsNullOrEmpty("GroupId"))
                {
                    TBack = TPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    TBack.Action = User.CreateUrl(RunOption, "/admin/dashboard/Order/?GroupId=" + BaseDetail["GroupId"].ToString());
                    TBack.Title = new AdvObjectPart(User.Title(Titles.Order));
                    TBack.Image = new AdvObjectImage("Order.png");
                    TBack.AddAttribute(ItemAttribute.Ultra_Width, "0.6");
                    TBack.AddAttribute(ItemAttribute.Ultra_Height, "0.5");
                }

                return UltraPage.ShowPage(User, RunOption, "/admin/dashboard/", User.Title(Titles.Dashboard), TResult, "Dashboard", "/admin/dashboard/setting/", "", TPageLinks, BaseDetail);
            }   
        }
    }
    private static ActionResult SelectGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The return path carries back=dashboard so that the group picker can send the chosen
        // group back to this route.
        return Platform.SelectGroup(User, RunOption, "/admin/dashboard/?back=dashboard", BaseDetail);
    }
    /// <summary>
    /// Builds a card grid of the boards owned by one group. A single card template is bound to the
    /// query rows, and three fixed cards for creating new boards follow it.
    /// </summary>
    public static ActionResult ShowBoards(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var TSW = new StringBuilder("where (Deleted=0)and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")");
        //------------------------------------------        
        var TResult = new ActionResult(ResultType.Success);

        string TUserId = BaseDetail["UserId"] == null ? "" : BaseDetail["UserId"].ToString();
        if (!String.IsNullOrEmpty(TUserId))
        {
            TSW.Append("and(UserId=" + TUserId + ")");
            TResult.Append("&UserId=" + TUserId);
        }
        //---------------------------------------
        string TGroupId = BaseDetail["GroupId"] == null ? "" : BaseDetail["GroupId"].ToString();
        if (!String.IsNullOrEmpty(TGroupId))
        {
            TSW.Append("and(UserId=" + TGroupId + ")");
            TResult.Append("&GroupId=" + TGroupId);
        }
        // TGroupNumber stays 0 when GroupId is missing or non-numeric, so the query then selects
        // boards whose UserId is 0. The group id is matched against the UserId column, which is
        // the column SaveOption writes GroupId into.
        int TGroupNumber = 0;
        int.TryParse(TGroupId, out TGroupNumber);
        //---------------------------------------
        string TParentId = BaseDetail["ParentId"] == null ? "" : BaseDetail["ParentId"].ToString();
        if (!String.IsNullOrEmpty(TParentId))
        {
            TSW.Append("and(ParentId=" + TParentId + ")");
            TResult.Append("&ParentId=" + TParentId);
        }

        //-----------------------------------------
        using (var RunOption2 = new SqlOption())
        using (var TData = User.Business(RunOption).Query().ExecSQL(User, RunOption, RunOption2, "select * from Boards where (Deleted=0)and(UserId=" + TGroupNumber.ToString() + ")and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")"))
        using (var TItems = new AdvObjectItem("Dashboards", ComponentType.Board))
        {
            TItems.Items = new AdvObjectItems();

            //--------------------------------------------
            var TSection = TItems.Items.Add("Section", ComponentType.Section);
            // The section is bound to the query result. The card below holds no board values
            // itself: its action, footer and menu links use the bracketed BoardId and BoardTitle
            // tokens.
            TSection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
            TSection.Data = TData;
            //-----------------------------
            TSection.Items = new AdvObjectItems();

            string TRoot = "/admin/dashboard/";
            // When the group id equals the current user's id as strings, for example user 42
            // opening GroupId=42, every link targets /user/dashboard/ instead of the admin route.
            if(TGroupId == User.UserId.ToString())
            {
                TRoot = "/user/dashboard/";
            }
            //-----------------------------
            var TCard = TSection.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
            // Clicking a board card opens the web designer for that board.
            TCard.AddAttribute(ItemAttribute.Ultra_Action, TRoot + "design/web/?BoardId=[BoardId]");
            TCard.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/dashboard.png"));
            TCard.Footer = new AdvObjectPart("[BoardTitle]");
            //---------------------------------------
            TCard.Items = new AdvObjectItems();

            // Each board card carries a hover menu of six icon actions, all keyed by the board's
            // BoardId token.
            var TFunctions = TCard.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.HoverMenu);

            var TFuncItems = new AdvObjectItems();
            TFunctions.Items = TFuncItems;

            var TFuncItem = TFuncItems.Add("Default", ComponentType.Icon);
            TFuncItem.Action = User.CreateUrl(RunOption, TRoot, "Default/?BoardId=[BoardId]");
            TFuncItem.Title = new AdvObjectPart(User.Title(Titles.Default));
            TFuncItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Default.png"));

            // Option opens as a dialog sized 0.6 by 0.6 and leads to OptionDashboard's form.
            TFuncItem = TFuncItems.Add("Option", ComponentType.Icon);
            TFuncItem.Action = User.CreateUrl(RunOption, TRoot, "/Option/?BoardId=[BoardId]");
            TFuncItem.Title = new AdvObjectPart(User.Title(Titles.Option));
            TFuncItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Option.png"));
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

            // Active and Refresh use the Run type instead of a dialog. Both end in
            // RefreshDashboard, which only shows a notice.
            TFuncItem = TFuncItems.Add("Active", ComponentType.Icon);
            TFuncItem.Action = User.CreateUrl(RunOption, TRoot, "/Active/?BoardId=[BoardId]");
            TFuncItem.Title = new AdvObjectPart(User.Title(Titles.Active));
            TFuncItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Active.png"));
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            TFuncItem = TFuncItems.Add("Refresh", ComponentType.Icon);
            TFuncItem.Action = User.CreateUrl(RunOption, TRoot, "/Refresh/?BoardId=[BoardId]");
            TFuncItem.Title = new AdvObjectPart(User.Title(Titles.Refresh));
            TFuncItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Refresh.png"));
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            // Copy opens a dialog with CopyDashboard's form for choosing the target group and
            // title.
            TFuncItem = TFuncItems.Add("Copy", ComponentType.Icon);
            TFuncItem.Action = User.CreateUrl(RunOption, TRoot, "/Copy/?BoardId=[BoardId]");
            TFuncItem.Title = new AdvObjectPart(User.Title(Titles.Copy));
            TFuncItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Copy.png"));
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

            // Delete opens a dialog with the confirmation page that Delete renders when Confirm is
            // absent.
            TFuncItem = TFuncItems.Add("Delete", ComponentType.Icon);
            TFuncItem.Action = User.CreateUrl(RunOption, TRoot, "Delete/?BoardId=[BoardId]");
            TFuncItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            TFuncItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
            TFuncItem.AddAttribute(ItemAttribute.Ultra_Height, 0.6);
            //-------------------------------------------
            var TIcon = TItems.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
            TIcon.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
            // The insert link passes the raw GroupId and the numeric DashboardType value.
            // InsertBoard copies both into hidden form fields.
            TIcon.AddAttribute(ItemAttribute.Ultra_Action, TRoot + "insert/?GroupId=" + TGroupId + "&BoardType=" + ((int)DashboardType.Web).ToString());
            TIcon.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/web.png"));
            TIcon.Footer = new AdvObjectPart(User.Title(Titles.InsertWebDashboard));
            TIcon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
            TIcon.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
            TIcon.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

            TIcon = TItems.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
            TIcon.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
            // Same as the card above, but for a web service board.
            TIcon.AddAttribute(ItemAttribute.Ultra_Action, TRoot + "insert/?GroupId=" + TGroupId + "&BoardType=" + ((int)DashboardType.WebService).ToString());
            TIcon.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/webservice.png"));
            TIcon.Footer = new AdvObjectPart(User.Title(Titles.InsertWebServiceDashboard));
            TIcon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
            TIcon.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
            TIcon.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

            TIcon = TItems.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
            TIcon.Class.Append("sp-bg-white sp-b-dashed sp-b-2 sp-b-dark");
            // Same as the card above, but for a web app board.
            TIcon.AddAttribute(ItemAttribute.Ultra_Action, TRoot + "insert/?GroupId=" + TGroupId + "&BoardType=" + ((int)DashboardType.WebApp).ToString());
            TIcon.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/webApp.png"));
            TIcon.Footer = new AdvObjectPart(User.Title(Titles.InsertWebAppDashboard));
            TIcon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
            TIcon.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
            TIcon.AddAttribute(ItemAttribute.Ultra_Height, 0.6);
            //-------------------------------------------

            return ElementCompiler.Compile(User, RunOption, TItems, RunOption.DrawOption, BaseDetail);
        }
    }
    //------------------------------------------------------------------------------
    public static ActionResult InsertBoard(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Any value other than true denies insertion, including null when the flag is nullable.
        // BaseUrl is the static route declared at the end of the class.
        if (RunOption.Access.CanInsert != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        }
        //-------------------------------------
        using (var TForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            // The form posts to the same root as the list, so a user's own boards stay on
            // /user/dashboard/.
            string TRoot = "/admin/dashboard/";
            if (BaseDetail["GroupId"] != null)
            {
                if (BaseDetail["GroupId"].ToString() == User.UserId.ToString())
                {
                    TRoot = "/user/dashboard/";
                }
            }
            TForm.Action = new ActionResult(TRoot);
            TForm.Items = new AdvObjectItems();
            //----------------------------
            var TBoardId = TForm.Items.Add("BoardId", ComponentType.Hidden);
            if (BaseDetail["BoardId"] != null)
            {
                TBoardId.Value = new ActionResult(BaseDetail["BoardId"].ToString());
            }
            //----------------------------
            var TGroupId = TForm.Items.Add("GroupId", ComponentType.Hidden);
            if (BaseDetail["GroupId"] != null)
            {
                TGroupId.Value = new ActionResult(BaseDetail["GroupId"].ToString());
            }
            //----------------------------
            var TBoardType = TForm.Items.Add("BoardType", ComponentType.Hidden);
            if (BaseDetail["BoardType"] != null)
            {
                TBoardType.Value = new ActionResult(BaseDetail["BoardType"].ToString());
            }
            //--------------------
            var TBoardTitle = TForm.Items.Add("BoardTitle", ComponentType.TextBox);
            if (BaseDetail["BoardTitle"] != null)
            {
                TBoardTitle.Value = new ActionResult(BaseDetail["BoardTitle"].ToString());
            }
            TBoardTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            //----------------------------
            var TThemes = TForm.Items.Add("BoardThemes", ComponentType.Select);
            // The theme list caps item text at 25 characters. EmptyOption adds a blank entry, so a
            // board can be saved without a theme.
            TThemes.ItemMaxLength = 25;
            TThemes.Title = new AdvObjectPart(User.Title(Titles.Themes));
            if (BaseDetail["BoardThemes"] != null)
            {
                TThemes.Value = new ActionResult(BaseDetail["BoardThemes"].ToString());
            }
            TThemes.Data = AdvThemes.ToData(User, RunOption, true);
            TThemes.AddAttribute(ItemAttribute.EmptyOption, true);
            //----------------------------            
            var TShowPage = TForm.Items.Add("BoardShowPage", ComponentType.CheckBox);
            TShowPage.Title = new AdvObjectPart(User.Title(Titles.Page));
            if (BaseDetail["BoardShowPage"] != null)
            {
                TShowPage.Value = new ActionResult(BaseDetail["BoardShowPage"].ToString());
            }
            //------------------
            var TSave = TForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            // The relative /save/ action posts the form as a "save" request, and the response is
            // written into divMessage instead of replacing the page.
            TSave.Action = new ActionResult("/save/");
            TSave.Title = new AdvObjectPart(User.Title(Titles.Save));
            TSave.Class.Append("sp-btn-save");
            TSave.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
            TSave.AddAttribute(ItemAttribute.ColCount, "6");
            TSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            //----------------------------
            var TMessage = TForm.Items.Add("divMessage", ComponentType.Division);
            TMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

            using (var TPageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                TPageLinks.Items = new AdvObjectItems();

                var TBack = TPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // The back button always returns to the admin dashboard root, even when the form
                // was opened under /user/dashboard/.
                TBack.Action = User.CreateUrl(RunOption, "/admin/dashboard/");
                TBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                TBack.Image = new AdvObjectImage("close.png");

                return UltraPage.ShowPage(User, RunOption, "/admin/dashboard/insert/", User.Title(Titles.Dashboard), ElementCompiler.Compile(User, RunOption, TForm, RunOption.DrawOption, BaseDetail), "Dashboard", "", "", TPageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Builds a Dashboard from the posted fields and saves it through BoardControl. On success it
    /// returns a notice plus a script, and on failure it returns an error notice with the SQL
    /// message appended.
    /// </summary>
    public static ActionResult SaveBoard(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (var TBoard = new Dashboard(BaseDetail))
        {
            var TSqlResult = BoardControl.Save(User, RunOption, TBoard);

            if (TSqlResult.ResultType == ResultType.Success)
            {
                var TResult = new ActionResult(ResultType.Success);
                TResult.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), ""));
                //-----------------------------
                if (TSqlResult.ResultType == ResultType.Success)
                {
                    // Writes the saved id into the form's BoardId field, so a later save from the
                    // same form posts that id instead of an empty value.
                    TResult.Append(JavaScript.ShowScript("_('BoardId').value='" + TSqlResult.ResultId.ToString() + "';"));
                }
                //-----------------------------
                int TId = TBoard.BoardId;
                if (TId <= 0)
                {
                    if(TSqlResult.ResultType == ResultType.Success)
                    {
                        TId = Convert.ToInt32(TSqlResult.ResultId);
                    }
                }
                //-----------------------------
                using (var TOldBoard = User.Program(RunOption).Dashboards.GetById(TId))
                {
                    if(TOldBoard != null)
                    {
                        User.Program(RunOption).Dashboards.Remove(TOldBoard);
                        User.Program(RunOption).Dashboards.Load(User, RunOption, TId);
                    }
                }
                return TResult;
            }
            else
            {
                // The failure notice appends the SQL result message directly to the localized
                // error text.
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave) + TSqlResult.ResultMessage, "");
            }
        }
    }
    //------------------------------------------------------------------------------
    public static ActionResult Delete(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        // A denied delete is logged as a warning with the serialized run options before the error
        // page is returned.
        if (RunOption.Access.CanDelete != true)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Dashboard, Messages.ErrorNotDeleteAccess, RunOption.SaveToJson(User));
            return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorDeleteAccess));
        }
        //--------------------------------------------------------------
        if (BaseDetail["Confirm"] != null)
        {
            // Confirm is read through Code.CheckBoolean. Any value that does not count as true
            // cancels the delete and changes nothing.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                using (SqlOption TSqlOption = new SqlOption())
                using (DetailList TDetail = new DetailList())
                {
                    //--------------------------------------------
                    TDetail.Add("BoardId", Board.BoardId, FieldType.Integer);
                    //----------------------------------------------
                    User.Business(RunOption).Query().RunSQL(User, RunOption, TSqlOption, "update BoardItems set Deleted=1 where BoardId=" + Board.BoardId.ToString());
                    // The board's items are first marked Deleted=1 by a direct update. The board
                    // row is then passed to ProDelete keyed by BoardId, and finally the board is
                    // removed from the cached collection.
                    User.Business(RunOption).Query().ProDelete(User, RunOption, TSqlOption, "Boards", TDetail, "BoardId");
                    User.Program(RunOption).Dashboards.Remove(Board);
                }

                using (ActionResult TResult = JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), ""))
                {
                    // After deletion a user's own board returns to /user/dashboard/design/, and a
                    // group board returns to that group's admin list. The dialog is closed in both
                    // cases.
                    if (Board.GroupId == User.UserId)
                    {
                        return TResult.Append(JavaScript.ShowPage("/user/dashboard/design/", "")).Append(JavaScript.CloseDialog(""));
                    }
                    else
                    {
                        return TResult.Append(JavaScript.ShowPage("/admin/dashboard/?GroupId=" + Board.GroupId.ToString(), "")).Append(JavaScript.CloseDialog(""));
                    }
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.UserCancel));
            }
        }
        else
        {
            // Without Confirm, a read-only summary is shown with a Delete button that repeats the
            // request with Confirm=true.
            using (AdvObjectItem TPage = new AdvObjectItem("Page", ComponentType.Page))
            {
                TPage.Items = new AdvObjectItems();

                var TBoardId = TPage.Items.Add("BoardId", ComponentType.Hidden);
                TBoardId.Value = new ActionResult(Board.BoardId.ToString());

                var TBoardTitle = TPage.Items.Add("BoardTitle", ComponentType.Label);
                TBoardTitle.Value = new ActionResult(Board.BoardTitle);
                TBoardTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

                var TBoardActive = TPage.Items.Add("BoardActive", ComponentType.CheckBox);
                TBoardActive.Value = new ActionResult(Board.BoardActive.ToString());
                TBoardActive.Title = new AdvObjectPart(User.Title(Titles.Active));
                TBoardActive.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Icon.ToString());
                
                var TButtons = TPage.Items.Add("Buttons", ComponentType.Buttons);
                TButtons.Items = new AdvObjectItems();

                var TDelete = TButtons.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                TDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                TDelete.Class.Append("sp-btn-delete");
                // The user route is passed as a literal path, while the admin route goes through
                // User.CreateUrl.
                if(Board.GroupId == User.UserId)
                {
                    TDelete.Action = new ActionResult("/user/dashboard/delete/?BoardId=" + Board.BoardId.ToString() + "&Confirm=true");
                }
                else
                {                    
                    TDelete.Action = User.CreateUrl(RunOption, "/admin/dashboard/delete/?BoardId=" + Board.BoardId.ToString() + "&Confirm=true");
                }
                TDelete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                // The result of the confirmed delete is written into divDeleteBoard inside the
                // dialog.
                TDelete.AddAttribute(ItemAttribute.Ultra_Target, "divDeleteBoard");

                var TDivMessages = TPage.Items.Add("divDeleteBoard", ComponentType.Division);
                TDivMessages.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                //-------------------------
                return ElementCompiler.Compile(User, RunOption, TPage, RunOption.DrawOption, default(AdvDataRow), BaseDetail);
            }
        }
    }
    //----------------------------------------------------
    public static ActionResult CopyDashboard(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        // The action type is evaluated again against the copy route. "save" performs the copy, and
        // anything else shows the form.
        string TAction = Code.GetActionType(User, RunOption, BaseDetail, "/admin/dashboard/copy/");
        //-------------------------------------
        if (TAction == "save")
        {
            return SaveCopy(User, RunOption, BaseDetail, Board);
        }
        //------------------------------------
        using (AdvObjectItem TForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            TForm.Items = new AdvObjectItems();
            TForm.Action = User.CreateUrl(RunOption, "/admin/dashboard/copy/");
            //------------------------
            var THidden = TForm.Items.Add("BoardId", ComponentType.Hidden);
            THidden.Value = new ActionResult(Board.BoardId.ToString());
            //---------------------
            var TGroupId = TForm.Items.Add("GroupId", ComponentType.Select);
            TGroupId.Title = new AdvObjectPart(User.Title(Titles.Group));
            // The target group defaults to the source board's group, and the options come from the
            // business layer's Groups list.
            TGroupId.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
            TGroupId.AddAttribute(ItemAttribute.Title, "GroupTitle");
            TGroupId.AddAttribute(ItemAttribute.Value, "GroupId");
            TGroupId.Value = new ActionResult(Board.GroupId.ToString());
            //-------------------
            var TBoard = TForm.Items.Add("Board", ComponentType.Label);
            TBoard.Value = new ActionResult(Board.BoardTitle);
            TBoard.Title = new AdvObjectPart(User.Title(Titles.Title));
            //--------------------
            var TBoardTitle = TForm.Items.Add("BoardTitle", ComponentType.TextBox);
            // The new title starts empty. SaveCopy falls back to the source title only when
            // BoardTitle is absent, so an empty posted field produces an empty title.
            TBoardTitle.Value = new ActionResult("");
            TBoardTitle.Title = new AdvObjectPart(User.Title(Titles.Name));
            //-------------------------------
            var TSave = TForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            TSave.Action = new ActionResult("/save/");
            TSave.Title = new AdvObjectPart(User.Title(Titles.Save));
            TSave.Class.Append("sp-btn-save");
            TSave.AddAttribute(ItemAttribute.Ultra_Target, "divSaveOption");
            TSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            //------------------
            TForm.Items.Add("divSaveOption", ComponentType.Division).AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
            //-----------------------------------------
            return ElementCompiler.Compile(User, RunOption, TForm, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Copies an item tree depth-first. Each clone gets Id 0 and the destination BoardId; when
    /// Parent is given, its ParentId becomes the parent copy's new id. Children are copied only
    /// after their parent saves successfully and has its new id, so an item that fails to save is
    /// skipped along with its whole subtree. Top-level copies keep the ParentId the clone carried.
    /// </summary>
    public static void SaveCopyItems(AdvUser User, RunOption RunOption, Dashboard Desc, DashboardItem Parent, DashboardItems Items)
    {
        foreach (DashboardItem TItem in Items)
        {
            DashboardItem TCopy = new DashboardItem(TItem);
            TCopy.Id = 0;
            TCopy.BoardId = Desc.BoardId;
            //-------------------------------
            if (Parent != null)
            {
                TCopy.ParentId = Parent.Id;
            }
            SqlResult TSaveResult = BoardItemControl.SaveItem(User, RunOption, TCopy);
            if (TSaveResult.ResultType == ResultType.Success)
            {
                // The new id must be set before recursing, because the children's ParentId values
                // are read from TCopy.Id.
                TCopy.Id = Convert.ToInt32(TSaveResult.ResultId);
                if (TCopy.Items != null && TCopy.Items.Count > 0)
                {
                    SaveCopyItems(User, RunOption, Desc, TCopy, TCopy.Items);
                }
            }
        }
    }
    public static ActionResult SaveCopy(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        using (var TSqlOption = new SqlOption())
        {
            // The group defaults to the source board's group. A posted GroupId that does not
            // parse, such as "x", sets TGroupId to 0, because TryParse writes 0 on failure.
            int TGroupId = Board.GroupId;
            if (BaseDetail["GroupId"] != null)
            {
                int.TryParse(BaseDetail["GroupId"].ToString(), out TGroupId);
            }
            //-----------------------
            string TBoardTitle = Board.BoardTitle;
            if (BaseDetail["BoardTitle"] != null)
            {
                TBoardTitle = BaseDetail["BoardTitle"].ToString();
            }
            // BoardId 0 makes BoardControl.Save treat the destination as a new board. The type,
            // theme and show-page setting come from the source board.
            var TDstBoard = new Dashboard(0, TGroupId, TBoardTitle, Board.BoardType, Board.BoardThemes, Board.BoardShowPage);

            var TSqlResult = BoardControl.Save(User, RunOption, TDstBoard);

            if (TSqlResult.ResultType == ResultType.Success)
            {
                // The destination needs its new id before SaveCopyItems runs, because every copied
                // item takes Desc.BoardId.
                TDstBoard.BoardId = Convert.ToInt32(TSqlResult.ResultId);

                if (Board.Items != null && Board.Items.Count > 0)
                {
                    SaveCopyItems(User, RunOption, TDstBoard, null, Board.Items);
                }
                // The destination is loaded from storage, so its items are the saved copies, and
                // then added to the cache.
                TDstBoard.Load(User, RunOption);
                User.Program(RunOption).Dashboards.Add(TDstBoard);

                return JavaScript.ShowPage("/admin/dashboard/?GroupId=" + BaseDetail["GroupId"].ToString(), "");
            }
            else
            {
                // A failed board save is logged with the posted request serialized as JSON, and no
                // items are copied.
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Dashboard, Messages.ErrorInCopy, DetailCompiler.SaveToJson(BaseDetail, DetailType.Object, '"'));
                return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorInSave));
            }
        }
    }
    /// <summary>
    /// Reloads the cached board from storage and always reports the refresh notice, without
    /// checking the result of Load.
    /// </summary>
    public static ActionResult RefreshDashboard(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        Board.Load(User, RunOption);
        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.Refresh), "");
    }
    /// <summary>
    /// Shows the option form, or performs the save when the action type under the option route is
    /// "save".
    /// </summary>
    public static ActionResult OptionDashboard(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        string TAction = Code.GetActionType(User, RunOption, BaseDetail, "/admin/dashboard/option/");
        //-------------------------------------
        if (TAction == "save")
        {
            return SaveOption(User, RunOption, BaseDetail, Board);
        }
        //------------------------------------
        using (AdvObjectItem TForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            TForm.Items = new AdvObjectItems();
            TForm.Action = User.CreateUrl(RunOption, "/admin/dashboard/option/");
            //----------------------           
            var TBoardId = TForm.Items.Add("BoardId", ComponentType.Hidden);
            TBoardId.Value = new ActionResult(Board.BoardId.ToString());
            //---------------------
            var TGroupId = TForm.Items.Add("GroupId", ComponentType.Select);
            TGroupId.Title = new AdvObjectPart(User.Title(Titles.Group));
            TGroupId.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
            TGroupId.AddAttribute(ItemAttribute.Title, "GroupTitle");
            TGroupId.AddAttribute(ItemAttribute.Value, "GroupId");
            TGroupId.Value = new ActionResult(Board.GroupId.ToString());
            //--------------------           
            var TThemes = TForm.Items.Add("BoardThemes", ComponentType.TextBox);
            TThemes.ItemMaxLength = 25;
            TThemes.Value = new ActionResult(Board.BoardThemes);
            TThemes.Title = new AdvObjectPart(User.Title(Titles.Themes));
            //--------------------
            var TBoardShowPage = TForm.Items.Add("BoardShowPage", ComponentType.CheckBox);
            TBoardShowPage.Value = new ActionResult(Board.BoardShowPage.ToString());
            TBoardShowPage.Title = new AdvObjectPart(User.Title(Titles.Page));            
            //-------------------------------
            var TSave = TForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            TSave.Action = new ActionResult("/save/");
            TSave.Title = new AdvObjectPart(User.Title(Titles.Save));
            TSave.Class.Append("sp-btn-save");
            TSave.AddAttribute(ItemAttribute.Ultra_Target, "divSaveOption");
            TSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            //------------------
            TForm.Items.Add("divSaveOption", ComponentType.Division).AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
            //-----------------------------------------
            return ElementCompiler.Compile(User, RunOption, TForm, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// Updates the board's group, theme and show-page flag with ProUpdate keyed on BoardId. The
    /// posted GroupId is stored in the UserId column, which ShowBoards filters on.
    /// </summary>
    public static ActionResult SaveOption(AdvUser User, RunOption RunOption, DetailList BaseDetail, Dashboard Board)
    {
        using (var TDetail = new DetailList())
        {
            // BoardId is marked AutoInc because it is the key ProUpdate matches on, not a value to
            // write.
            TDetail.Add("BoardId", Board.BoardId, FieldType.AutoInc);
            TDetail.Add("UserId", BaseDetail["GroupId"].ToString(), FieldType.Integer);
            TDetail.Add("BoardThemes", BaseDetail["BoardThemes"].ToString(), FieldType.nvarchar);
            TDetail.Add("BoardShowPage", BaseDetail["BoardShowPage"].ToString(), FieldType.Boolean);
            //---------------------------------
            using (var TSqlOption = new SqlOption())
            {
                var TSqlResult = User.Business(RunOption).Query().ProUpdate(User, RunOption, TSqlOption, "Boards", TDetail, "BoardId");

                if (TSqlResult.ResultType == ResultType.Success)
                {
                    // On success the cached board is replaced by removing it and loading it again
                    // by id. This way group changes move the board between lists without a
                    // restart.
                    User.Program(RunOption).Dashboards.Remove(User.Program(RunOption).Dashboards.GetById(Board.BoardId));
                    User.Program(RunOption).Dashboards.Load(User, RunOption, Board.BoardId);
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
                }
                else
                {
                    // The failure notice carries only the generic save error, without the SQL
                    // result message.
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                }
            }
        }
    }
    //------------------------------------
    private static string BaseUrl = "/admin/dashboard/";
}
