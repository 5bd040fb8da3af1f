/*
 * Lets an administrator choose which programs a business uses, order them, and edit each program's
 * data connection. Draw checks edit access and then routes on the action segment returned by
 * Code.GetActionType. Each action has a handler: toggle (save), up/down ordering, default, reset
 * and connection editing. An empty action renders the program board. ShowBusinessProgram merges
 * the full program catalogue with the business's BusinessPrograms rows, so each card can show
 * whether it is selected, its order and its action icons. Handlers answer with JavaScript notices
 * and then update a card, append a fresh board or reload the page. Connection requires a secure
 * session and routes its own "save" sub-action to SaveConnection.
 */
using System;
using Microsoft.AspNetCore.Http;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Security.Cryptography;

static class BusinessPrograms
{
    /// <summary>
    /// Without edit access the user gets a warning page with only a Back link, and no action runs.
    /// With edit access the action is dispatched by value, so the empty-string case is still
    /// reached even though it is written after the default case. Any other unrecognised action
    /// returns an error message result.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (RunOption.Access.CanEdit == false)
        {
            using (var LinkList = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                LinkList.Items = new AdvObjectItems();
                var Link = LinkList.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Link.Action = User.CreateUrl(RunOption, "/admin/business/");
                Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                Link.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.EditBusiness, Messages.ErrorNotEditAccess, Suggestions.CheckAccess, "", "", LinkList, BaseDetail);
            }
        }

        // The action is the request path segment after the program settings base path, such as
        // "save" or "reset", or empty when no segment follows.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/business/setting/program/");

        switch (ActionType)
        {
            case "save":
                return SaveProgram(User, RunOption, BaseDetail, BusinessId);
            case "uporder":
                // Order 1 raises the stored ProgramOrder by one, and OrderProgram reads the target
                // row from BaseDetail's BusinessProgramId.
                return OrderProgram(User, RunOption, BaseDetail, 1);
            case "downorder":
                // Order -1 lowers the stored ProgramOrder by one, but OrderProgram never takes it
                // below zero.
                return OrderProgram(User, RunOption, BaseDetail, -1);
            case "default":
                return DefaultProgram(User, RunOption, BaseDetail, -1);
            case "reset":
                return ReSetProgram(User, RunOption, BaseDetail, BusinessId);
            case "connection":
                return Connection(User, RunOption, BaseDetail, BusinessId);

            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            case "":
                // The board page has two toolbar links: Back to the settings list, and Reset for
                // this business.
                using (var pLinkList = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    pLinkList.Items = new AdvObjectItems();

                    var Link = pLinkList.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Link.Action = User.CreateUrl(RunOption, "/admin/business/setting/list/");
                    Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Link.Image = new AdvObjectImage("Back.png");

                    Link = pLinkList.Items.Add("Reset", ComponentType.Button, HtmlButtonType.Ultra);
                    // The Reset link carries BusinessId in the query string, and its Page type
                    // makes the client load the result as a page rather than run it inline.
                    Link.Action = User.CreateUrl(RunOption, "/admin/business/setting/program/reset/?BusinessId=" + BusinessId.ToString());
                    Link.Title = new AdvObjectPart(User.Title(Titles.Reset));
                    Link.Image = new AdvObjectImage("Reset.png");
                    Link.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());

                    // The board HTML becomes the body area of the page built below.
                    var RealArea = ShowBusinessProgram(User, RunOption, BaseDetail, BusinessId);

                    return UltraPage.ShowPage(User, RunOption, "/admin/business/setting/program/", User.Title(Titles.SettingProgram), RealArea, "Program", "", "", pLinkList, BaseDetail);
                }
        }
    }
    /// <summary>
    /// Builds one card per catalogue program. Cards for programs linked to the business are marked
    /// selected and carry that link's id and order. Bracketed tokens such as [ProgramId] and
    /// [BusinessProgramId] name fields of the row being repeated. Icon URLs are therefore built
    /// once but point at each card's own program. The merged catalogue is disposed when this method
    /// returns.
    /// </summary>
    public static ActionResult ShowBusinessProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        using (var AllProgram = Application.Programs.ToData(User, RunOption, false, false))
        {
            using (var BusinessProgram = BusinessProgramControl.Load(User, RunOption, BusinessId))
            {
                // Every business row is compared with every catalogue row by ProgramId text, and
                // catalogue rows with a null ProgramId are skipped. Example: a business row with
                // ProgramId 5, BusinessProgramId 12 and ProgramOrder 2 adds Selected=true,
                // BusinessProgramId=12 and ProgramOrder=2 to catalogue row 5.
                foreach (var BPrograms2 in BusinessProgram)
                {
                    foreach (var APrograms in AllProgram)
                    {

                        if (APrograms["ProgramId"] != null && APrograms["ProgramId"].ToString() == BPrograms2["ProgramId"].ToString())
                        {

                            // Only matched catalogue rows gain these three fields. The card's
                            // class expression and the condition section below test for them to
                            // tell linked programs from unlinked ones.
                            APrograms.AddReplace("Selected", "true");
                            APrograms.AddReplace("BusinessProgramId", BPrograms2["BusinessProgramId"].ToString());
                            APrograms.AddReplace("ProgramOrder", BPrograms2["ProgramOrder"].ToString());
                        }
                    }

                }

            }

            using (var BoardList = new AdvObjectItem("divPrograms", ComponentType.Board))
            {
                BoardList.Items = new AdvObjectItems();

                var RepeaterList = BoardList.Items.Add("Section", ComponentType.Section);
                RepeaterList.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
                RepeaterList.Items = new AdvObjectItems();
                // The merged catalogue is the repeater's data source, so the section emits the
                // card template once per program.
                RepeaterList.Data = AllProgram;

                var BoardItemList = RepeaterList.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
                // Adds the finished style only when the row's Selected field is set, which happens
                // only for programs linked to this business.
                BoardItemList.Class.Append("[checked(Selected,sp-card-finished)]");
                BoardItemList.Image = new AdvObjectImage("[ProgramIcon]");
                BoardItemList.Title.Items = new AdvObjectItems();
                BoardItemList.AddAttribute(ItemAttribute.Type, HtmlCardType.NoContainer.ToString());

                // The id embeds ProgramId, so OrderProgram can change the shown number through
                // SetValue("divProgramOrder" + ProgramId).
                var DivisionProgramOrder = BoardItemList.Title.Items.Add("divProgramOrder[ProgramId]", ComponentType.Division);
                DivisionProgramOrder.Value = new ActionResult("[ProgramOrder]");
                DivisionProgramOrder.Class.Append("sp-center");
                DivisionProgramOrder.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                // Title items are tied to the expression not(empty([BusinessProgramId])), meaning
                // a link row exists. The Footer holds the single Active icon.
                var condition = BoardItemList.Title.Items.Add("condition", ComponentType.Section);
                condition.AddAttribute(ItemAttribute.Type, HtmlSectionType.Condition.ToString());
                condition.Action = new ActionResult("not(empty([BusinessProgramId]))");
                condition.Title.Items = new AdvObjectItems();

                // The InActive icon calls the save action, which SaveProgram treats as a toggle on
                // the existing link. Its result runs into this card's divProgram[ProgramId]
                // target.
                var BoardItemInActive = condition.Title.Items.Add("InActive", ComponentType.Picture);
                BoardItemInActive.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                BoardItemInActive.Action = User.CreateUrl(RunOption, "/admin/business/setting/program/save/?ProgramId=[ProgramId]&BusinessId=" + BusinessId.ToString());
                BoardItemInActive.Image = new AdvObjectImage(User.GetIcon(RunOption,"/Object/InActive.png"));
                BoardItemInActive.Title = new AdvObjectPart(User.Title(Titles.Connection));
                BoardItemInActive.Class.Append("sp-icon");
                BoardItemInActive.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                BoardItemInActive.AddAttribute(ItemAttribute.Ultra_Target, "divProgram[ProgramId]");

                var BoardItemConnection = condition.Title.Items.Add("Connection", ComponentType.Picture);
                BoardItemConnection.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                // Opens the connection editor for this link in a dialog sized 0.7 by 0.6. The
                // request carries BusinessProgramId, not ProgramId.
                BoardItemConnection.Action = User.CreateUrl(RunOption, "/admin/business/setting/program/connection/?BusinessProgramId=[BusinessProgramId]");
                BoardItemConnection.Image = new AdvObjectImage(User.GetIcon(RunOption,"/Object/Connection.png"));
                BoardItemConnection.Title = new AdvObjectPart(User.Title(Titles.Connection));
                BoardItemConnection.Class.Append("sp-icon");
                BoardItemConnection.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                BoardItemConnection.AddAttribute(ItemAttribute.Ultra_Width, 0.7f);
                BoardItemConnection.AddAttribute(ItemAttribute.Ultra_Height, 0.6f);





                // Both arrows send BusinessProgramId, because OrderProgram updates the link row
                // directly.
                var BoardItemUpOrder = condition.Title.Items.Add("UpOrder", ComponentType.Picture);
                BoardItemUpOrder.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                BoardItemUpOrder.Action = User.CreateUrl(RunOption, "/admin/business/setting/program/UpOrder/?BusinessProgramId=[BusinessProgramId]");
                BoardItemUpOrder.Image = new AdvObjectImage(User.GetIcon(RunOption,"/images/UpArrow.png"));
                BoardItemUpOrder.Title = new AdvObjectPart(User.Title(Titles.Up));
                BoardItemUpOrder.Class.Append("sp-icon");
                BoardItemUpOrder.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                BoardItemUpOrder.AddAttribute(ItemAttribute.Ultra_Target, "divProgram[ProgramId]");

                var BoardItemDownOrder = condition.Title.Items.Add("DownOrder", ComponentType.Picture);
                BoardItemDownOrder.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                BoardItemDownOrder.Action = User.CreateUrl(RunOption, "/admin/business/setting/program/DownOrder/?BusinessProgramId=[BusinessProgramId]");
                BoardItemDownOrder.Image = new AdvObjectImage(User.GetIcon(RunOption,"/images/DownArrow.png"));
                BoardItemDownOrder.Title = new AdvObjectPart(User.Title(Titles.Down));
                BoardItemDownOrder.Class.Append("sp-icon");
                BoardItemDownOrder.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                BoardItemDownOrder.AddAttribute(ItemAttribute.Ultra_Target, "divProgram[ProgramId]");

                // The Default icon goes through the dispatcher to DefaultProgram.
                var BoardItemDefault = condition.Title.Items.Add("Default", ComponentType.Picture);
                BoardItemDefault.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                BoardItemDefault.Action = User.CreateUrl(RunOption, "/admin/business/setting/program/Default/?BusinessProgramId=[BusinessProgramId]");
                BoardItemDefault.Image = new AdvObjectImage(User.GetIcon(RunOption,"/Object/Default.png"));
                BoardItemDefault.Title = new AdvObjectPart(User.Title(Titles.Down));
                BoardItemDefault.Class.Append("sp-icon");
                BoardItemDefault.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                BoardItemDefault.AddAttribute(ItemAttribute.Ultra_Target, "divProgram[ProgramId]");

                condition.Footer.Items = new AdvObjectItems();
                // The Active icon uses the same save URL as InActive. For a program with no link
                // row, SaveProgram inserts one.
                var BoardItemActive = condition.Footer.Items.Add("Active", ComponentType.Picture);
                BoardItemActive.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                BoardItemActive.Action = User.CreateUrl(RunOption, "/admin/business/setting/program/save/?ProgramId=[ProgramId]&BusinessId=" + BusinessId.ToString());
                BoardItemActive.Image = new AdvObjectImage(User.GetIcon(RunOption,"/Object/Active.png"));
                BoardItemActive.Title = new AdvObjectPart(User.Title(Titles.Connection));
                BoardItemActive.Class.Append("sp-icon");
                BoardItemActive.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                BoardItemActive.AddAttribute(ItemAttribute.Ultra_Target, "divProgram[ProgramId]");

                // This empty division is the target that the icons' Run results write into.
                var Division2 = BoardItemList.Title.Items.Add("divProgram[ProgramId]", ComponentType.Division);

                BoardItemList.Footer.Items = new AdvObjectItems();
                var BoardItemMessage = BoardItemList.Footer.Items.Add("Header", ComponentType.Division);
                BoardItemMessage.Value = new ActionResult("[ProgramTitle]");

                // Turns the item tree into the output for the board. Draw and ReSetProgram both
                // embed it.
                return ElementCompiler.Compile(User, RunOption, BoardList, RunOption.DrawOption, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Moves a linked program one step up or down in ProgramOrder and returns script that shows the
    /// new number on its card. BusinessProgramId must be present and parse as an integer, otherwise
    /// an error prolog is returned. Example: stored order 3 with Order -1 becomes 2; stored order
    /// -1 with Order -1 becomes 0 and stays 0; stored order 0 with Order 1 becomes 1.
    /// </summary>
    public static ActionResult OrderProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, int Order)
    {
        if (BaseDetail["BusinessProgramId"] == null)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "OrderProgram", User.Message(Messages.ErrorNotEnoughParam), "BusinessProgramId");
        }


        string BusinessProgramId = BaseDetail["BusinessProgramId"].ToString();
        int BusinessProgramIdValue;
        if (!int.TryParse(BusinessProgramId.Trim(), out BusinessProgramIdValue))
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "OrderProgram", User.Message(Messages.ErrorNoValidate), "BusinessProgramId");
        }
        // The parsed value is formatted back to text, so " 007 " becomes "7" and only digits reach
        // the SQL text below.
        BusinessProgramId = BusinessProgramIdValue.ToString();
        int ProgramOrder;

        using (SqlOption sqloption = new SqlOption())
        {
            using (AdvData Program = User.Business(RunOption).Query().ExecSQL(User, RunOption, sqloption, "Select top 1 * from BusinessPrograms where BusinessProgramId=" + BusinessProgramId))
            {
                if (Program.Read())
                {
                    string ProgramId = Program["ProgramId"].ToString();
                    // ProgramOrder is declared without a value; TryParse assigns 0 when the stored
                    // order is not a number.
                    int.TryParse(Program["ProgramOrder"].ToString(), out ProgramOrder);

                    // A stored -1 is treated as 0 before the step, so the result is never
                    // negative.
                    if (ProgramOrder == -1)
                    {
                        ProgramOrder = 0;
                    }
                    // Decreasing stops at zero, while increasing has no upper bound.
                    if (Order == -1 && ProgramOrder > 0) ProgramOrder -= 1;
                    if (Order == 1) ProgramOrder += 1;

                    // Only the one matching row is updated, and the new order is written as an
                    // absolute value, not as an increment.
                    SqlResult result = User.Business(RunOption).Query().RunSQL(User, RunOption, sqloption, "update top(1) BusinessPrograms set ProgramOrder=" + ProgramOrder.ToString() + " where BusinessProgramId=" + BusinessProgramId);
                    if (result.ResultType == ResultType.Success)
                    {
                        // The success script also sets the card's order division, so the page
                        // changes without a reload.
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.SetValue("divProgramOrder" + ProgramId, ProgramOrder));
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                    }



                }
                else
                {

                    // No BusinessPrograms row has this id.
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorNotFindData), "");

                }
            }

        }
    }
    /// <summary>
    /// Returns a success result without reading BaseDetail or touching any data.
    /// </summary>
    public static ActionResult DefaultProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        return new ActionResult(ResultType.Success);

    }
    /// <summary>
    /// Requires delete access. Sets Deleted=1 on every BusinessPrograms row of the business in one
    /// statement, then appends a freshly rendered board.
    /// </summary>
    public static ActionResult ReSetProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (RunOption.Access.CanDelete == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotAccess, "ReSetProgram", ResultType.NotAccess.ToString(), User.Message(Messages.ErrorNotDeleteAccess));
        }

        using (SqlOption sqloption = new SqlOption())
        {
            string Query2 = "Update BusinessPrograms set Deleted=1 where BusinessId=" + BusinessId.ToString();
            var result2 = User.Business(RunOption).Query().RunSQL(User, RunOption, sqloption, Query2);
            if (result2.ResultType == ResultType.Success)
            {
                // The board is rendered after the update, so it reflects the new Deleted flags.
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(ShowBusinessProgram(User, RunOption, BaseDetail, BusinessId));
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
            }
        }
    }



    /// <summary>
    /// Toggles a program's link to the business. An existing active link is disabled, which needs
    /// delete access. An existing disabled link is re-enabled. When no link exists, one is inserted
    /// with order 0. ProgramId must parse and be positive, so "0" or "-3" give a validation error.
    /// Every branch ends by reloading the program page for this business and program.
    /// </summary>
    public static ActionResult SaveProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {

        if (RunOption.Access.CanEdit == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotAccess, "SaveProgram", ResultType.NotAccess.ToString(), User.Message(Messages.ErrorNotEditAccess));
        }

        int ProgramId;

        if (BaseDetail["ProgramId"] == null || int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId) == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "SaveProgram", User.Message(Messages.ErrorNotEnoughParam), "ProgramId");
        }
        if (ProgramId <= 0)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "SaveProgram", User.Message(Messages.ErrorNoValidate), "ProgramId");
        }

        ActionResult Results = new ActionResult(ResultType.Success);

        using (SqlOption sqloption = new SqlOption())
        {
            // Looks up the row by both BusinessId and ProgramId, so the same program can be
            // toggled independently for different businesses.
            using (var Program = User.Business(RunOption).Query().ExecSQL(User, RunOption, sqloption, "Select top 1 * from BusinessPrograms where (BusinessId=" + BusinessId.ToString() + ")and(ProgramId =" + ProgramId.ToString() + ")"))
            {
                if (Program.Read())
                {
                    // Deleted is compared as lowercase text, so a bit column rendered as "False"
                    // counts as active. Any other text, including an empty value, takes the
                    // re-enable branch.
                    string Deleted = Program["Deleted"].ToString().ToLower();

                    if (Deleted == "false")
                    {

                        // The delete-access check happens only here, so a user with edit access
                        // alone can still enable and insert links but cannot disable them.
                        if (RunOption.Access.CanDelete == false)
                        {
                            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotAccess, "DeleteProgram", ResultType.NotAccess.ToString(), User.Message(Messages.ErrorNotDeleteAccess));
                        }


                        // The row is addressed by its own BusinessProgramId, taken from the row
                        // just read. A ResultId of -1 is reported as a failure.
                        long ResultId1 = User.Business(RunOption).Query().RunSQL(User, RunOption, sqloption, "update top(1) BusinessPrograms set Deleted = 1 where (BusinessProgramId=" + Program["BusinessProgramId"].ToString() + ")").ResultId;

                        if (ResultId1 != -1)
                        {
                            Results.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), "Disable Program"));
                        }
                        else
                        {
                            Results.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Error in Disable Program"));
                        }
                        return Results.Append(JavaScript.ShowPage("/admin/business/setting/program/?BusinessId=" + BusinessId.ToString() + "&ProgramId=" + ProgramId.ToString(), ""));


                    }
                    else
                    {
                        long ResultId1 = User.Business(RunOption).Query().RunSQL(User, RunOption, sqloption, "update top(1) BusinessPrograms set Deleted = 0 where (BusinessProgramId=" + Program["BusinessProgramId"].ToString() + ")").ResultId;

                        if (ResultId1 != -1)
                        {
                            Results.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), "Enable Program"));
                        }
                        else
                        {
                            Results.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Error in ReEnable Program"));
                        }
                        // This branch builds a new result from the joined text instead of
                        // appending. The null-conditional keeps a null page script from throwing.
                        return new ActionResult(Results.ToString() + JavaScript.ShowPage("/admin/business/setting/program/?BusinessId=" + BusinessId.ToString() + "&ProgramId=" + ProgramId.ToString(), "")?.ToString());

                    }

                }
                else
                {
                    // First activation of a program for this business: the new link starts at
                    // order 0 and not deleted.
                    using (var BusinessProgram = new DetailList())
                    {
                        BusinessProgram.Add("BusinessId", BusinessId, FieldType.Integer);
                        BusinessProgram.Add("ProgramId", ProgramId, FieldType.Integer);
                        BusinessProgram.Add("ProgramOrder", "0", FieldType.Integer);
                        BusinessProgram.Add("Deleted", "false", FieldType.Boolean);

                        using (SqlOption sqloption2 = new SqlOption())
                        {
                            // Uses a separate SqlOption for the insert while the reader from the
                            // first query is still open.
                            var result = User.Business(RunOption).Query().ProInsert(User, RunOption, sqloption2, "BusinessPrograms", BusinessProgram, "BuisnessProgramId");

                            if (result.ResultType == ResultType.Success)
                            {
                                Results.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave)));
                            }
                            else
                            {
                                Results.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave)));
                            }
                            return Results.Append(JavaScript.ShowPage("/admin/business/setting/program/?BusinessId=" + BusinessId.ToString() + "&ProgramId=" + ProgramId.ToString(), ""));

                        }

                    }
                }
            }

        }
    }

    /// <summary>
    /// Shows or saves the data connection settings of one business program link. The id must parse,
    /// and users without a secure session are sent to AccountSecure with a redirect back here. Only
    /// a non-deleted link row is loaded. A "save" sub-action goes to SaveConnection; otherwise the
    /// edit form is built with the stored values.
    /// </summary>
    public static ActionResult Connection(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        int BusinessProgramId ;

        if (BaseDetail["BusinessProgramId"] == null || int.TryParse(BaseDetail["BusinessProgramId"].ToString(), out BusinessProgramId)==false)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Parameter), User.Message(Messages.ErrorNotEnoughParam), "");
        }


        if (!User.IsSecure)
        {
            // The redirect value lets the secure-account step return to this same link after it
            // succeeds.
            BaseDetail.Add("redirect", "/admin/business/setting/program/connection/?BusinessProgramId=" + BusinessProgramId.ToString());
            return AccountSecure.Draw(User, RunOption, BaseDetail);
        }



        using (SqlOption sqloption = new SqlOption())
        {
            // Count 0 covers both an unknown id and a link marked deleted.
            using (var Program = User.Business(RunOption).Query().ExecSQL(User, RunOption, sqloption, "Select top 1 * from BusinessPrograms where (BusinessProgramId=" + BusinessProgramId.ToString() + ")and(Deleted=0)").ToRowDetail())
            {
                if (Program.Count == 0)
                {
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditProgram", User.Title(Titles.Error), User.Message(Messages.ErrorFindProgram));
                }

                // The sub-action is checked only after the row check, so saves against a missing
                // or deleted link are refused too.
                string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/business/setting/program/connection/");

                if (ActionType == "save") return SaveConnection(User, RunOption, BaseDetail);

                var Results = new ActionResult(ResultType.Success);

                using (var FormList = new AdvObjectItem("Form", ComponentType.Form))
                {
                    FormList.Items = new AdvObjectItems();
                    FormList.Action = User.CreateUrl(RunOption, "/admin/business/setting/program/connection/");

                    // The hidden field sends the link id back with the form, which SaveConnection
                    // requires.
                    var FormItem = FormList.Items.Add("BusinessProgramId", ComponentType.Hidden);
                    if (Program["BusinessProgramId"] != null)
                    {
                        FormItem.Value = new ActionResult(Program["BusinessProgramId"].ToString());
                    }

                    FormItem = FormList.Items.Add("ProgramDataType", ComponentType.Select);
                    FormItem.Title = new AdvObjectPart(User.Title(Titles.DataType));
                    // Options come from Application.DataBase. TypeName is shown and Index is the
                    // submitted value.
                    FormItem.Data = Application.DataBase.ToData(User, RunOption);
                    FormItem.AddAttribute(ItemAttribute.Title, "TypeName");
                    FormItem.AddAttribute(ItemAttribute.Value, "Index");
                    if (Program["ProgramDataType"] != null)
                    {
                        FormItem.Value = new ActionResult(Program["ProgramDataType"].ToString());
                    }
                    FormItem.AddAttribute(ItemAttribute.ColCount, 6);

                    FormItem = FormList.Items.Add("ProgramDataVersion", ComponentType.Select);
                    FormItem.Title = new AdvObjectPart(User.Title(Titles.DataVersion));
                    // Three fixed version codes: SQL10, SQL11 and SQL12.
                    using (var versions = new DetailList())
                    {
                        versions.Add("SQL10", "SQL Server 2008");
                        versions.Add("SQL11", "SQL Server 2012");
                        versions.Add("SQL12", "SQL Server 2014 and Upper");
                        FormItem.Data = UltraData.Create(User, RunOption, versions);
                    }
                    if (Program["ProgramDataVersion"] != null)
                    {
                        FormItem.Value = new ActionResult(Program["ProgramDataVersion"].ToString());
                    }
                    FormItem.AddAttribute(ItemAttribute.ColCount, "6");

                    FormItem = FormList.Items.Add("ProgramConnection", ComponentType.TextArea);
                    FormItem.ItemMaxLength = 250;
                    FormItem.Title = new AdvObjectPart(User.Title(Titles.Connection));
                    if (Program["ProgramConnection"] != null)
                    {
                        // The stored connection text is decrypted for display, so the form edits
                        // the plain value.
                        FormItem.Value = new ActionResult(Application.GetDecryptConnection(Program["ProgramConnection"].ToString()));
                    }
                    FormItem.Class.Append("sp-ltr");

                    FormItem = FormList.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                    // The Save button posts to the "/save/" sub-path of the form's connection URL,
                    // which Connection routes to SaveConnection. Its message goes into divMessage.
                    FormItem.Action = new ActionResult("/save/");
                    FormItem.Title = new AdvObjectPart(User.Title(Titles.Save));
                    FormItem.Class.Append("sp-btn-save");
                    FormItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    FormItem.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");

                    FormItem = FormList.Items.Add("divMessage", ComponentType.Division);
                    FormItem.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                    Results = ElementCompiler.Compile(User, RunOption, FormList, RunOption.DrawOption, BaseDetail);
                }
                using (var pLinkList = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    pLinkList.Items = new AdvObjectItems();
                    var Link = pLinkList.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Link.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
                    Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Link.Image = new AdvObjectImage("Back.png");
                    return UltraPage.ShowPage(User, RunOption, "/admin/business/setting/edit/", User.Title(Titles.Connection), Results, "Program", "", "", pLinkList, BaseDetail);
                }

            }
        }

    }


    /// <summary>
    /// Requires edit access and all four fields. The note returned by CheckParam is appended to the
    /// warning. BusinessProgramId is trimmed before parsing, and a non-integer gives the same save
    /// error as a failed write. The connection text is passed to
    /// BusinessProgramControl.SaveConnection as submitted.
    /// </summary>
    public static ActionResult SaveConnection(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanEdit == false)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Program), User.Message(Messages.ErrorNotEditAccess), "");
        }

        ActionMessage SubMessage;

        if (!Application.CheckParam(BaseDetail, new string[] { "BusinessProgramId", "ProgramDataType", "ProgramDataVersion", "ProgramConnection" }, out SubMessage))
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam) + SubMessage.Note.ToString());
        }

        int BusinessProgramId;
        if (int.TryParse(BaseDetail["BusinessProgramId"].ToString().Trim(),out BusinessProgramId))
        {
            var Result =BusinessProgramControl.SaveConnection(User, RunOption, BusinessProgramId, BaseDetail["ProgramDataType"].ToString(), BaseDetail["ProgramDataVersion"].ToString(), BaseDetail["ProgramConnection"].ToString());
            if (Result.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
        }
        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));

    }
}
