/*
 * Serves the admin page that links system programs to one business and handles the actions its
 * buttons send back. Draw checks the Provider role, then routes on the action type. With no action
 * it renders the page around ShowBusinessProgram's card grid, which merges every system program
 * with this business's existing links. The card links call back into Draw with save, ordering,
 * default and connection actions; their handlers return notices and script that update one card or
 * reload the page. SaveProgram toggles an existing link between active and inactive, or creates
 * the link when none exists.
 */
using System;



/// <summary> 
///  Manage ProgramPrograms 
/// </summary> 
static class ManageBusinessProgram
{
    /// <summary>
    /// Route prefix for every action link built here and for the action lookup in Draw; each link
    /// appends an action segment such as /save/ or /reset/ to it.
    /// </summary>
    private static string BaseUrl = "/admin/business/program/";
    //--------------            Draw              
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // Runs before any routing, so every action, including save and reset, needs the Provider
        // role; without it the user gets a warning page whose only link leads back to
        // /admin/business/.
        if (!RunOption.CheckAccess(User, AccessRole.Provider))
        {
            using AdvObjectItem BackLink = new AdvObjectItem("PageLinks", ComponentType.Panel);
            BackLink.Items = new AdvObjectItems();
            // شبکه - فرمت  - دکمه بازگشت
            AdvObjectItem BackItem = BackLink.Items.Add("Back", ComponentType.Action, HtmlButtonType.Button);
            BackItem.Action = User.CreateUrl(RunOption, "/admin/business/");
            BackItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            BackItem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.Warning, Messages.AccessDenied, new System.Enum[] { Suggestions.AccessProhibition }, "", "", BackLink, BaseDetail);
        }
        // The returned string picks one handler below. An empty string means the request carried
        // no action segment and draws the main page; any value not listed falls to the
        // invalid-link message.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (ActionType)
        {
            case "save": { return SaveProgram(User, RunOption, BaseDetail, BusinessId); }
            // The last argument here is a direction, not an id: OrderProgram raises the stored
            // order by one for 1 and lowers it for -1.
            case "uporder": { return OrderProgram(User, RunOption, BaseDetail, 1); }
            case "downorder": { return OrderProgram(User, RunOption, BaseDetail, -1); }
            case "default": { return DefaultProgram(User, RunOption, BaseDetail, -1); }
            case "reset": { return Reset(User, RunOption, BaseDetail, BusinessId); }
            case "export": { return Export(User, RunOption, BaseDetail); }
            case "import": { return Import(User, RunOption, BaseDetail); }
            // Connection requests are passed on whole to the connection manager with the same
            // business id, so that page handles its own sub-actions.
            case "connection": { return ManageBusinessProgramConnection.Draw(User, RunOption, BaseDetail, BusinessId); }
            default:
            {
                return new ActionResult(User.Message(Messages.LinkAddressInvalid));
            }
            // Main page: a link panel with Back, Clear and Reset buttons, then the program grid.
            case "":
            {
                using AdvObjectItem link = new AdvObjectItem("PageLinks", ComponentType.Panel);
                link.Items = new AdvObjectItems();
                // شبکه - فرمت  - دکمه بازگشت
                AdvObjectItem LinkItem = link.Items.Add("Back", ComponentType.Action, HtmlButtonType.Button);
                // The Back target depends on where the user came from: a _Source of "detail" (case
                // ignored) returns to the business detail page under BaseUrl's parent, and any
                // other value returns to the business list.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                {
                    LinkItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/detail/?BusinessId=" + BusinessId);
                }
                else
                {
                    LinkItem.Action = User.CreateUrl(RunOption, "/admin/business/list/");
                }
                LinkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                LinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                // شبکه - فرمت - دکمه پاک کردن
                LinkItem = link.Items.Add("Clear", ComponentType.Action, HtmlButtonType.Button);
                // Clear and Reset both post to the reset action, where Reset calls
                // BusinessProgramHandler.Reset for this business and redraws the grid on success.
                LinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/reset/?BusinessId=" + BusinessId);
                LinkItem.Title = new AdvObjectPart(User.Title(Titles.Clear));
                LinkItem.Image = User.CreateIcon(RunOption, "/object/Clear.png");
                LinkItem.AddAttribute(ItemAttribute.PartType, Ultra_Type.Submit.ToString());
                // دکمه ریست
                LinkItem = link.Items.Add("Reset", ComponentType.Action, HtmlButtonType.Button);
                LinkItem.Action = User.CreateUrl(RunOption, BaseUrl, "/reset/?BusinessId=" + BusinessId);
                LinkItem.Title = new AdvObjectPart(User.Title(Titles.Reset));
                LinkItem.Image = User.CreateIcon(RunOption, "/object/Reset.png");
                LinkItem.AddAttribute(ItemAttribute.PartType, Ultra_Type.Submit.ToString());
                // The page heading is the localized Business label, a colon, then the business
                // title looked up from BusinessId.
                string Title = User.Title(Titles.Business) + ":" + Code.GetBusinessTitle(BusinessId);
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ShowBusinessProgram(User, RunOption, BaseDetail, BusinessId), "Program", "", "", link, BaseDetail);
            }
        }
    }
    //--------------    ShowBusinessProgram               
    public static ActionResult ShowBusinessProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using AdvData ProgramData = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Select, ProgramVisible.InSystem));
        // Every link row is compared with every program row by ProgramId text. A matched program
        // row gets Selected, BusinessProgramId and ProgramOrder copied from the link. For example,
        // program 5 linked with order 2 ends up with Selected=true and ProgramOrder=2, while
        // unlinked programs keep no BusinessProgramId, which the card condition below relies on.
        using (AdvData BusinessProgramData = BusinessProgramHandler.Loads(User, RunOption, BusinessId))
        {
            foreach (AdvDataRow BusinessProgramRow in BusinessProgramData)
            {
                foreach (AdvDataRow ProgramRow in ProgramData)
                {
                    // Only the program row's ProgramId is checked for null; the link row's
                    // ProgramId is converted without a check.
                    if (ProgramRow["ProgramId"] != null && ProgramRow["ProgramId"].ToString() == BusinessProgramRow["ProgramId"].ToString())
                    {
                        ProgramRow.AddReplace("Selected", "true");
                        ProgramRow.AddReplace("BusinessProgramId", BusinessProgramRow["BusinessProgramId"].ToString());
                        ProgramRow.AddReplace("ProgramOrder", BusinessProgramRow["ProgramOrder"].ToString());
                    }
                }
            }
        }
        // --------------------    NewProgram
        using AdvObjectItem Page = new AdvObjectItem("divPrograms", ComponentType.Container);
        Page.Items = new AdvObjectItems();
        AdvObjectItem Section = Page.Items.Add("Section", ComponentType.Section);
        Section.AddAttribute(ItemAttribute.AdditionInfo, HtmlSectionType.AppBar.ToString());
        Section.Items = new AdvObjectItems();
        // Binds the merged program rows to the section; the bracketed column names in the card
        // below, such as [ProgramId] and [ProgramTitle], refer to fields of these rows.
        Section.Data = ProgramData;
        AdvObjectItem Card = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
        // The class expression adds sp-card-finished to cards whose row was marked Selected in the
        // merge above.
        Card.Class.Append("[checked(Selected,sp-card-finished)]");
        Card.Image = new AdvObjectImage("[ProgramIcon]");
        Card.Title.Items = new AdvObjectItems();
        Card.AddAttribute(ItemAttribute.AdditionInfo, HtmlCardType.Normal.ToString());

        ObjectItem Condition = Card.Title.Items.Add("condition", ComponentType.Section);
        Condition.AddAttribute(ItemAttribute.AdditionInfo, HtmlSectionType.Condition.ToString());
        // The condition tests whether the row has a BusinessProgramId, meaning the program is
        // already linked. Its Title items hold the controls for linked programs; its Footer items,
        // set further down, hold the Active link for unlinked ones.
        Condition.Action = new ActionResult("not(empty([BusinessProgramId]))");
        Condition.Title.Items = new AdvObjectItems();

        ObjectItem InActive = Condition.Title.Items.Add("InActive", ComponentType.Link);
        InActive.AddAttribute(ItemAttribute.AdditionInfo, HtmlPictureType.Text);
        // Points to save with the ProgramId. SaveProgram finds the existing link for this business
        // and program and toggles it rather than creating a second one.
        InActive.Action = User.CreateUrl(RunOption, BaseUrl, "/save/?ProgramId=[ProgramId]&BusinessId=" + BusinessId);
        InActive.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Object/InActive.png"));
        InActive.Title = new AdvObjectPart(User.Title(Titles.UnActive));
        InActive.Class.Append("sp-icon");
        InActive.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
        InActive.AddAttribute(ItemAttribute.PartType, Ultra_Type.AdminInfo);
        // The AJAX response goes into the per-card division added to the card title below, whose
        // id carries the same ProgramId, so only that card's area changes.
        InActive.AddAttribute(ItemAttribute.AjaxFormElement, "divProgram[ProgramId]");

        ObjectItem Connection = Condition.Title.Items.Add("Connection", ComponentType.Link);
        Connection.AddAttribute(ItemAttribute.AdditionInfo, HtmlPictureType.Text);
        // Carries BusinessProgramId, not ProgramId, because the connection manager works on the
        // link record.
        Connection.Action = User.CreateUrl(RunOption, BaseUrl, "/connection/?BusinessId=" + BusinessId + "&BusinessProgramId=[BusinessProgramId]");
        Connection.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Object/Connection.png"));
        Connection.Title = new AdvObjectPart(User.Title(Titles.UnActive));
        Connection.Class.Append("sp-icon");
        Connection.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
        Connection.AddAttribute(ItemAttribute.PartType, Ultra_Type.Expand.ToString());
        // The Expand part type opens the connection page in a panel sized by these 0.7 and 0.6
        // factors.
        Connection.AddAttribute(ItemAttribute.Width, 0.7f);
        Connection.AddAttribute(ItemAttribute.Height, 0.6f);

        // دکمه اولویت افزایش
        ObjectItem UpOrder = Condition.Title.Items.Add("UpOrder", ComponentType.Link);
        UpOrder.AddAttribute(ItemAttribute.AdditionInfo, HtmlPictureType.Text);
        // OrderProgram requires BusinessProgramId and rejects the request without it, so this link
        // only makes sense inside the linked-program condition.
        UpOrder.Action = User.CreateUrl(RunOption, BaseUrl, "/UpOrder/?BusinessId=" + BusinessId + "&BusinessProgramId=[BusinessProgramId]");
        UpOrder.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/UpArrow.png"));
        UpOrder.Title = new AdvObjectPart(User.Title(Titles.UpOrder));
        UpOrder.Class.Append("sp-icon");
        UpOrder.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
        UpOrder.AddAttribute(ItemAttribute.PartType, Ultra_Type.AdminInfo);
        UpOrder.AddAttribute(ItemAttribute.AjaxFormElement, "divProgram[ProgramId]");

        // دکمه اولویت کاهش
        ObjectItem DownOrder = Condition.Title.Items.Add("DownOrder", ComponentType.Link);
        DownOrder.AddAttribute(ItemAttribute.AdditionInfo, HtmlPictureType.Text);
        DownOrder.Action = User.CreateUrl(RunOption, BaseUrl, "/DownOrder/?BusinessId=" + BusinessId + "&BusinessProgramId=[BusinessProgramId]");
        DownOrder.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/DownArrow.png"));
        DownOrder.Title = new AdvObjectPart(User.Title(Titles.DownOrder));
        DownOrder.Class.Append("sp-icon");
        DownOrder.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
        DownOrder.AddAttribute(ItemAttribute.PartType, Ultra_Type.AdminInfo);
        DownOrder.AddAttribute(ItemAttribute.AjaxFormElement, "divProgram[ProgramId]");

        // دکمه برنامه
        ObjectItem Default = Condition.Title.Items.Add("Default", ComponentType.Link);
        Default.AddAttribute(ItemAttribute.AdditionInfo, HtmlPictureType.Text);
        // Routes to the default action, which Draw hands to DefaultProgram.
        Default.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/?BusinessId=" + BusinessId + "&BusinessProgramId=[BusinessProgramId]");
        Default.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Object/Default.png"));
        Default.Title = new AdvObjectPart(User.Title(Titles.DownOrder));
        Default.Class.Append("sp-icon");
        Default.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
        Default.AddAttribute(ItemAttribute.PartType, Ultra_Type.AdminInfo);
        Default.AddAttribute(ItemAttribute.AjaxFormElement, "divProgram[ProgramId]");

        Condition.Footer.Items = new AdvObjectItems();
        ObjectItem Active = Condition.Footer.Items.Add("Active", ComponentType.Link);
        Active.AddAttribute(ItemAttribute.AdditionInfo, HtmlPictureType.Text);
        // Same save route as InActive, but here no link exists yet, so SaveProgram creates one
        // through BusinessProgramHandler.Save.
        Active.Action = User.CreateUrl(RunOption, BaseUrl, "/save/?BusinessId=" + BusinessId + "&ProgramId=[ProgramId]");
        Active.Image = new AdvObjectImage(User.GetIcon(RunOption, "/Object/Active.png"));
        Active.Title = new AdvObjectPart(User.Title(Titles.UnActive));
        Active.Class.Append("sp-icon");
        Active.AddAttribute(ItemAttribute.LinkClass, "sp-link-icon");
        Active.AddAttribute(ItemAttribute.PartType, Ultra_Type.AdminInfo);
        Active.AddAttribute(ItemAttribute.AjaxFormElement, "divProgram[ProgramId]");

        // Empty target division for the AJAX responses of the card's links; its id must stay in
        // step with the AjaxFormElement values above.
        Card.Title.Items.Add("divProgram[ProgramId]", ComponentType.Division);

        Card.Footer.Items = new AdvObjectItems();
        ObjectItem Header = Card.Footer.Items.Add("Header", ComponentType.Division, HtmlDivisionType.Inline);
        Header.Value = new ActionResult("[ProgramTitle]");
        Header.Class.Append("sp-c-8");
        // The title aligns to the reading side of the user's language, right for right-to-left and
        // left otherwise.
        if (User.Language.IsRightToLeft)
        {
            Header.Class.Append("sp-right");
        }
        else
        {
            Header.Class.Append("sp-left");
        }
        // The id divProgramOrder plus ProgramId is what OrderProgram writes the new order into, so
        // the number shown changes without a reload.
        ObjectItem ProgramOrder = Card.Footer.Items.Add("divProgramOrder[ProgramId]", ComponentType.Division, HtmlDivisionType.Inline);
        ProgramOrder.Value = new ActionResult("[language.Order] [ProgramOrder]");
        ProgramOrder.Class.Append("sp-center");
        ProgramOrder.Class.Append("sp-c-4");
        // Compiles the page tree with the request's parameters and returns the rendered result;
        // Draw and Reset both embed it.
        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
    }

    //--------------    OrderProgram                 
    public static ActionResult OrderProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int Order)
    {
        // BusinessProgramId must be present and an integer; otherwise the error prolog names it as
        // the missing field.
        if (!BaseDetail.IsNullOrEmpty("BusinessProgramId") && int.TryParse(BaseDetail["BusinessProgramId"].ToString(), out int BusinessProgramId))
        {
            using AdvData BusinessProgramData = BusinessProgramHandler.Load(User, RunOption, BusinessProgramId);
            if (BusinessProgramData.Read())
            {
                string ProgramId = BusinessProgramData["ProgramId"].ToString();
                // A value that does not parse leaves ProgramOrder at 0.
                int.TryParse(BusinessProgramData["ProgramOrder"].ToString(), out int ProgramOrder);
                // A stored -1 counts as 0, and lowering stops at 0 while raising has no upper
                // limit. Examples: 3 raised becomes 4, 0 lowered stays 0, and -1 raised becomes 1.
                if (ProgramOrder == -1) { ProgramOrder = 0; }
                if (Order == -1 && ProgramOrder > 0) { ProgramOrder--; }
                if (Order == 1) { ProgramOrder++; }
                // Only the order of this one link is written; other links of the same business
                // keep their values, so two links can share an order.
                SqlResult sr = BusinessProgramHandler.Update(User, RunOption, BusinessProgramId, ProgramOrder);
                if (sr.ResultType == ResultType.Successful)
                {
                    return JavaScript.ShowNotice(User, LogType.Successful, Titles.Operation, Messages.OperationSuccessful, "", "")
                        .Append(JavaScript.SetValue("divProgramOrder" + ProgramId, ProgramOrder));
                }
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Unsuccessful, sr); ;
            }
            // Reached when no link record exists for the given id.
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Unsuccessful), User.Message(Messages.RepeatedData), "");

        }
        return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.EmptyField, "OrderProgram"
            , User.Message(Messages.FieldRequired), "BusinessProgramId");
    }

    //--------------    DefaultProgram                 
    public static ActionResult DefaultProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        return new ActionResult(ResultType.Successful);
    }
    //--------------       Reset               
    public static ActionResult Reset(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // On success the notice is followed by a freshly built program grid, so the page shows the
        // cleared state; on failure only the error notice is returned.
        SqlResult sr = BusinessProgramHandler.Reset(User, RunOption, BusinessId);
        if (sr.ResultType == ResultType.Successful)
        {
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.Operation, Messages.OperationSuccessful, "", "")
                .Append(ShowBusinessProgram(User, RunOption, BaseDetail, BusinessId));
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Unsuccessful, sr);

    }
    //--------------    SaveProgram               
    public static ActionResult SaveProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // Public and callable on its own, so it repeats the Provider check that Draw already made.
        if (!RunOption.CheckAccess(User, AccessRole.Provider))
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.EmptyField
                , "SaveProgram", ResultType.PageAccessDenied.ToString(), User.Message(Messages.AccessDenied));
        }
        // ProgramId must be present and parse as an integer, and the next check also rejects zero
        // or negative values with a minimum-value message.
        if (BaseDetail["ProgramId"] == null ||
            !int.TryParse(BaseDetail["ProgramId"].ToString(), out int ProgramId))
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.EmptyField
                , "SaveProgram", User.Message(Messages.FieldRequired), "ProgramId");
        }
        if (ProgramId <= 0)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.EmptyField
                , "SaveProgram", User.Message(Messages.IdentifierMinValue), "ProgramId");
        }
        // بازگشت ق تابع
        ActionResult ar = new ActionResult(ResultType.Successful);
        // Looks up the link of this business to this program. If one exists it is toggled, and the
        // method returns inside this block; otherwise control falls through to create it.
        using (AdvData BusinessProgramData = BusinessProgramHandler.Load(User, RunOption, BusinessId, ProgramId))
        {
            if (BusinessProgramData.Read())
            {
                // حذف 
                string Deleted = BusinessProgramData["Deleted"].ToString().ToLower();
                if (Deleted == "false")
                {
                    if (!RunOption.CheckAccess(User, AccessRole.SuperUser))
                    {
                        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.EmptyField
                            , "DeleteProgram", ResultType.PageAccessDenied.ToString(), User.Message(Messages.PartAccessDenied));
                    }
                    // Deactivates by the link's BusinessProgramId; the outcome only changes the
                    // notice, and the page reload is added in both cases.
                    SqlResult sr = BusinessProgramHandler.DisActive(User, RunOption, BusinessProgramData["BusinessProgramId"].ToString());
                    if (sr.ResultType == ResultType.Successful)
                    {
                        ar.Append(JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Operation), ("Disable Program"), ""));
                    }
                    else
                    {
                        ar.Append(JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Unsuccessful, sr));
                    }
                    // Reloads the main page for this business, so the card states and the Selected
                    // marks are rebuilt from the stored links.
                    return ar.Append(JavaScript.ShowPage(BaseUrl + "/?BusinessId=" + BusinessId + "&ProgramId=" + ProgramId, ""));
                }
                // ویرایش
                SqlResult sr2 = BusinessProgramHandler.Active(User, RunOption, BusinessProgramData["BusinessProgramId"].ToString());
                if (sr2.ResultType == ResultType.Successful)
                {
                    ar.Append(JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Operation), ("Enable Program"), ""));
                }
                else
                {
                    ar.Append(JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Unsuccessful, sr2));
                }
                // Joins the notice text with the reload script as one string; the null-conditional
                // keeps a null ShowPage result from throwing.
                return new ActionResult(ar.ToString() + JavaScript.ShowPage(BaseUrl + "/?BusinessId=" + BusinessId + "&ProgramId=" + ProgramId, "")?.ToString());
            }
        }
        // No link exists yet, so the program must exist in the application's program list; a
        // missing entry gets an invalid-identifier notice and nothing is saved.
        ProgramInfo Info = Application.Programs[ProgramId];
        if (Info != null)
        {
            // Creates the link for this business from the program's info.
            SqlResult sr = BusinessProgramHandler.Save(User, RunOption, BusinessId, Info);
            if (sr.ResultType == ResultType.Successful)
            {
                ar.Append(JavaScript.ShowNotice(User, LogType.Successful, Titles.Operation, Messages.OperationSuccessful, "", ""));
            }
            else
            {
                ar.Append(JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Unsuccessful, sr));
            }
        }
        else
        {
            ar.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Unsuccessful), User.Message(Messages.InvalidIdentifier), ""));
        }
        // Each path that reaches the end reloads the main page after its notice.
        return ar.Append(JavaScript.ShowPage(BaseUrl + "/?BusinessId=" + BusinessId + "&ProgramId=" + ProgramId, ""));
    }
    //--------------    Export Program           
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(User.Message(Messages.MethodNotImplemented));
    }
    //--------------    Import Program           
    private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(User.Message(Messages.MethodNotImplemented));
    }
}
