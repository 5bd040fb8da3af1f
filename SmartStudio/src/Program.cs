/*
 * Serves the admin pages that list, create, edit, delete and export program permission sets, all
 * under one base URL. Draw reads the action segment of the request and picks a handler. Every
 * button, link and form built here points back to the same base URL with an action segment such as
 * "/edit/" or "/delete/", so each click goes through Draw again. The insert and edit pages share
 * one form builder, and its submit posts a save action; SavePermissionSet checks access, required
 * fields and name uniqueness before ProgramPermissionSetHandler stores the row. Delete takes two
 * requests: the first shows a confirmation form with a hidden Confirm field, and the second
 * request carries that field and performs the delete.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SmartPlatform;
using SmartPlatform.Studio;

/// <summary>
/// Stateless and static: the only shared value is the route prefix, and every handler receives the
/// user, run options and request parameters as arguments.
/// </summary>
static class ManageProgramPermissionSet
{
    /// <summary>
    /// Every link, form action and paging event below is built from this prefix. Draw passes it to
    /// Code.GetActionType so the action segment after it selects the handler, and changing it moves
    /// every route at once.
    /// </summary>
    static string BaseUrl = "/admin/studio/Permission/Program/set/";

    /// <summary>
    ///  Draw Permittion program
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Filled only in the default branch, and only when the request carries a numeric id.
        int ProgramPermissionSetId;

        // The empty action and "detail" both show the list, so the bare base URL and
        // ".../Detail/?ParentId=5" land on the same page. "save" and "insert" need no id because a
        // new set has none yet.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
            case "detail":
                {
                    return Show(User, RunOption, BaseDetail);
                }
            case "save":
                {
                    return SavePermissionSet(User, RunOption, BaseDetail);
                }
            case "insert":
                {
                    return EnterPermissionSet(User, RunOption, BaseDetail);
                }
            default:
                {
                    // Every remaining action works on one existing set, so the id must be present
                    // and parse as an int. "?ProgramPermissionSetId=abc" fails TryParse, and so
                    // does any unknown action sent without an id; both get the ObjectNotFound
                    // note.
                    if (!(BaseDetail.IsNullOrEmpty("ProgramPermissionSetId")) && int.TryParse(BaseDetail["ProgramPermissionSetId"].ToString(), out ProgramPermissionSetId))
                    {
                        // Same call with the same arguments as the outer switch, so it yields the
                        // action that already fell through to the default branch.
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case "edit":
                                {
                                    return EditPermissionSet(User, RunOption, BaseDetail, ProgramPermissionSetId);
                                }
                            case "delete":
                                {
                                    return DeletePermissionSet(User, RunOption, BaseDetail, ProgramPermissionSetId);
                                }
                            case "export":
                                {
                                    return Export(User, RunOption, BaseDetail, ProgramPermissionSetId);
                                }
                            case "script":
                                {
                                    return Script(User, RunOption, BaseDetail, ProgramPermissionSetId);
                                }
                            default:
                                {
                                    // An id was given but the action matches none of the four that
                                    // use it, so an access message is returned instead of a page.
                                    return new ActionResult(User.Message(Messages.Access));
                                }
                        }
                    }
                    else
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Error, Messages.ObjectNotFound, new System.Enum[] { Suggestions.Return }, "", "");
                    }

                }
        }

    }
    /// <summary>
    ///  Set Content 
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // One variable is reused as a cursor: each Add returns the new column, which is then
        // configured before the next Add replaces it.
        AdvObjectItem Item;
        int ParentId = 0;
        // A missing or unparsable ParentId stays 0. The value filters the query, keeps paging at
        // the same level and is passed to the insert link, so new sets are created under the level
        // being viewed.
        if (BaseDetail["ParentId"] != null) int.TryParse(BaseDetail["ParentId"].ToString(), out ParentId);

        // These items are the grid's column definitions. The page is returned from inside this
        // using block, so the grid is compiled before the collection is disposed.
        using (AdvObjectItems Items = new AdvObjectItems())
        {
            // The Row column shows the expression string as its value instead of a data field.
            Item = Items.Add("Row", ComponentType.TextBoxShow);
            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemMinWidth = 50;
            Item.ItemWidth = 35;
            Item.Class.Append(PlatformClass.Center);

            Item = Items.Add("SetActive", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.Active));
            Item.ItemMinWidth = 50;
            Item.ItemWidth = 35;

            Item = Items.Add("SetName", ComponentType.TextBoxShow);
            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            Item.ItemMinWidth = 100;
            Item.ItemWidth = 150;
            Item.ItemIsCompiled = false;
            Item.Class.Append("sp-html");

            Item = Items.Add("SetTitle", ComponentType.TextBoxShow);
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.ItemMinWidth = 100;
            Item.ItemWidth = 150;
            Item.ItemIsCompiled = false;

            //Detail Link 
            Item = Items.Add("Detail", ComponentType.LinkButton);
            Item.Title = new AdvObjectPart(User.Title(Titles.Show));
            Item.ItemMinWidth = 35;
            Item.ItemWidth = 35;
            // Opens this same list with ParentId set to the clicked row's id, so sets nest and the
            // list drills into that row's children. The bracketed name matches the
            // ProgramPermissionSetId column returned by the query below.
            Item.AddAttribute(ItemAttribute.LinkType, UltraUrl.Combine(BaseUrl, "/Detail/?ParentId=[ProgramPermissionSetId]"));
            Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");

            // The Edit and Delete columns are added only when the matching access flag is true,
            // while Export and Script are always added. Delete checks CanDelete again on the
            // server, and saving an edit checks CanEdit.
            if (RunOption.Access.CanEdit == true)
            {
                //Edit Button 
                Item = Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                Item.ItemMinWidth = 35;
                Item.ItemWidth = 35;
                // The URL carries the row id that Draw's default branch requires before it
                // dispatches to EditPermissionSet.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramPermissionSetId=[ProgramPermissionSetId]");
                Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
                Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                Item.AddAttribute(ItemAttribute.Target, Ultra_Type.CurrentDialog);
                Item.AddAttribute(ItemAttribute.Width, 0.80);
                Item.AddAttribute(ItemAttribute.Height, 0.80);
            }
            if (RunOption.Access.CanDelete == true)
            {
                //Delete Button
                Item = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                Item.ItemMinWidth = 35;
                Item.ItemWidth = 35;
                // Points at the first delete request, which only shows the confirmation form and
                // deletes nothing.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramPermissionSetId=[ProgramPermissionSetId]");
                Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                Item.AddAttribute(ItemAttribute.Target, Ultra_Type.CurrentDialog);
                Item.AddAttribute(ItemAttribute.Width, 0.80);
                Item.AddAttribute(ItemAttribute.Height, 0.80);
            }
            //Export Button
            Item = Items.Add("Export", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemMinWidth = 35;
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?ProgramPermissionSetId=[ProgramPermissionSetId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Export));
            Item.Image = User.CreateIcon(RunOption, "/object/Export.png");
            Item.AddAttribute(ItemAttribute.Target, Ultra_Type.CurrentDialog);
            Item.AddAttribute(ItemAttribute.Width, 0.80);
            Item.AddAttribute(ItemAttribute.Height, 0.80);

            // Script
            Item = Items.Add("Script", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemMinWidth = 35;
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Script/?ProgramPermissionSetId=[ProgramPermissionSetId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Script));
            Item.Image = User.CreateIcon(RunOption, "/object/Script.png");
            Item.AddAttribute(ItemAttribute.Target, Ultra_Type.CurrentDialog);
            Item.AddAttribute(ItemAttribute.Width, 0.80);
            Item.AddAttribute(ItemAttribute.Height, 0.80);

            // A missing or unparsable Page stays 0 and is passed unchanged to SqlPaging.
            int Page = 0;
            if (BaseDetail["Page"] != null) int.TryParse(BaseDetail["Page"].ToString(), out Page);

            // Start SQL to find PermissionSet
            StringBuilder Where = new StringBuilder("and(ParentId=" + ParentId.ToString() + ')');
            // When the current program id is 0 no program filter is added, so sets from every
            // program under this parent are listed.
            if (User.Program(RunOption).ProgramId != 0) Where.Append("and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ')');

            ActionResult Result = new ActionResult(ResultType.Successful);
            using (SqlOption SqlOption = new SqlOption(SqlSource.SmartStudio))
            {
                // Limits the query to one page of Application.MaxRowCount rows.
                using (SqlPaging SqlPaging = new SqlPaging(Page, Application.MaxRowCount))
                {
                    using (AdvData Item_Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlPaging,
                        "Select * From ProgramPermissionSets where (Deleted=0)" + Where + " Order by SetOrder"))
                    {
                        // An empty result renders a warning note instead of the grid; the page and
                        // its Back and Enter links are still shown.
                        if (!(Item_Data.Empty()))
                        {
                            using (AdvObjectItem Grid_Item = new AdvObjectItem("Grid", ComponentType.Grid))
                            {
                                Grid_Item.AddAttribute(ItemAttribute.Editable, true);
                                Grid_Item.AddEvent(ItemEvent.Submit, BaseUrl);
                                Grid_Item.AddAttribute(ItemAttribute.MaxShow, Application.MaxRowCount);
                                // Gives the grid the number of rows on earlier pages. For Page 3
                                // with MaxRowCount 20 this is 20 * 2 = 40. Pages 0 and 1 add no
                                // attribute.
                                if (Page > 1) Grid_Item.AddAttribute(ItemAttribute.IntervalCount, Application.MaxRowCount * (Page - 1));
                                // Paging keeps the current ParentId in the URL, so moving between
                                // pages stays at the same level of nesting.
                                Grid_Item.AddEvent(ItemEvent.ChangePage, UltraUrl.Combine(BaseUrl, "/Detail/?ParentId=" + ParentId.ToString()));
                                // The grid is compiled here while both the column set and the data
                                // reader are still inside their using blocks.
                                Grid_Item.Items = Items;
                                Grid_Item.Data = Item_Data;
                                Result.Append(ElementCompiler.Compile(User, RunOption, Grid_Item, RunOption.DrawOption, BaseDetail.GetList()));
                            }
                        }
                        else
                        {
                            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Permission_program_ToFile), User.Message(Messages.DataNotFound_SetProgram), "", "", ""));
                        }
                    }
                }
            }
            // Two link buttons: Back goes to the parent of the base URL, and Enter opens the
            // insert form in a dialog with the current ParentId.
            using (AdvObjectItem Links_Item = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                Links_Item.Items = new AdvObjectItems();
                Item = Links_Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                // UltraUrl.ParentUrl of the base URL, so Back leaves the permission set pages.
                Item.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = User.CreateIcon(RunOption, "/object/Back.png");

                Item = Links_Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                // The insert form reads this ParentId through EnterPermissionSet and DetailSet, so
                // a set entered from a nested list gets that parent.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ParentId=" + ParentId.ToString());
                Item.Title = new AdvObjectPart(User.Title(Titles.Enter));
                Item.Image = User.CreateIcon(RunOption, "/object/insert.png");
                Item.AddAttribute(ItemAttribute.Target, Ultra_Type.CurrentDialog);
                Item.AddAttribute(ItemAttribute.Width, "0.7");
                Item.AddAttribute(ItemAttribute.Height, 0.7);

                // Result holds either the compiled grid or the warning note. The links are passed
                // separately so ShowPage can place them.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Permission_program_set), Result,
                 "Permission", "", "", Links_Item, BaseDetail);
            }
        }
    }
    /// <summary>
    ///  Save Permission Set
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    static ActionResult SavePermissionSet(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Filled by each CheckParam call, and its Note is shown when a check fails.
        ActionMessage WM;
        // No id in the request means a new set, so insert access is checked; an id means an
        // existing row, so edit access is checked. A request with ProgramPermissionSetId=7 needs
        // CanEdit, and one without it needs CanInsert.
        if (!(RunOption.CheckAccess(User, BaseDetail.IsNullOrEmpty("ProgramPermissionSetId") ? AccessRole.CanInsert : AccessRole.CanEdit)))
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Save), User.Message(Messages.AccessDenied), "");
        // These three keys are checked through Application.CheckParam, and on failure its note is
        // shown with the notice.
        if (!(Application.CheckParam(BaseDetail.GetList(), new string[] { "SetName", "ProgramId", "ParentId" }, out WM)))
            return JavaScript.ShowNotice(LogType.ParamWarning, User.Title(Titles.Save), User.Message(Messages.ParameterRequired), WM.Note.ToString());

        // Catches a SetName key that is present but empty, which a key check alone can let
        // through.
        if (BaseDetail.IsNullOrEmpty("SetName"))
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.FieldRequire), "");

        //Cheeck Not Exist Duplicat Name
        StringBuilder Where = new StringBuilder("and(SetName=" + Code.Quote(BaseDetail["SetName"].ToString().ToLower(), "'") + ')');
        int ProgramId;
        // An empty ProgramId, the value "-1" or a non-numeric value adds no program filter, so the
        // name is checked against every non-deleted set. Otherwise it is checked only within that
        // program.
        if ((BaseDetail["ProgramId"].ToString() != "") && (BaseDetail["ProgramId"].ToString() != "-1") && int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId))
            Where.Append("and(ProgramId=" + ProgramId.ToString() + ")");
        int ProgramPermissionSetId;
        // When an existing set is being edited, its own row is excluded. Saving set 7 under its
        // unchanged name adds "and(ProgramPermissionSetId<>7)" and does not count as a duplicate.
        if (!(BaseDetail.IsNullOrEmpty("ProgramPermissionSetId")) && int.TryParse(BaseDetail["ProgramPermissionSetId"].ToString(), out ProgramPermissionSetId))
            Where.Append("and(ProgramPermissionSetId<>" + ProgramPermissionSetId.ToString() + ")");

        using (SqlOption SqlOption = new SqlOption(SqlSource.SmartStudio))
        {
            using (AdvData Permission_Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select top 1 * from ProgramPermissionSets where (Deleted=0)" + Where))
            {
                // Any matching row stops the save with a duplicate-name notice, and nothing is
                // written.
                if (!(Permission_Data.Empty())) return JavaScript.ShowNotice(LogType.ParamWarning, User.Title(Titles.Save), User.Title(Titles.DuplicateName), "");
            }
        }

        // Exist All field
        if (!(Application.CheckParam(BaseDetail.GetList(), new string[] { "ProgramId", "ParentId", "SetName", "SetTitle", "SetActive", "SetOrder" }, out WM)))
            return JavaScript.ShowNotice(LogType.ParamWarning, User.Title(Titles.Save), User.Message(Messages.ParameterRequired) + WM.Note.ToString(), "");

        
        // The handler decides how the row is stored. Only the ResultType of the returned SqlResult
        // is used below.
        SqlResult Result = ProgramPermissionSetHandler.Save(User, RunOption, new ProgramPermissionSet(BaseDetail.GetList()));
        if (Result.ResultType == ResultType.Successful)
        {
            // Sends the list back to the level the set belongs to. A missing ParentId or "0" gives
            // the bare base URL, while "5" gives BaseUrl + "?ParentId=5".
            string ParentId = "";
            if (BaseDetail["ParentId"] != null && BaseDetail["ParentId"].ToString() != "0")
                ParentId = "?ParentId=" + BaseDetail["ParentId"].ToString();

            // Three scripts are chained into one reply: a success notice, a reload of the list
            // page, and closing the dialog the form was opened in.
            return JavaScript.ShowNotice(LogType.Successful, User.Message(Code.Message(Result.ResultType)),
                User.Message(Code.Message(Result.ResultType)), "").Append(JavaScript.ShowPage(BaseUrl + ParentId, "")).Append(JavaScript.CloseDialog("-1"));
        }
        else return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Code.Message(Result.ResultType)), "");

    }
    /// <summary>
    ///  Form Entered and Edit
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    static ActionResult DetailSet(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        AdvObjectItem Item;
        // Builds the form used by both insert and edit. On insert the values come from the request
        // parameters, and on edit they come from the database row, so the field names must match
        // the table's column names.
        using (AdvObjectItem Form_Item = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form_Item.Items = new AdvObjectItems();
            // The form posts to the base URL; the save button's "/save/" action makes Draw route
            // the submit to SavePermissionSet.
            Form_Item.Action = User.CreateUrl(RunOption, BaseUrl);
            Form_Item.Class.Append(PlatformClass.VerticalTable);

            // Stays empty on insert. SavePermissionSet then checks insert access, and the
            // duplicate-name query excludes no row.
            Item = Form_Item.Items.Add("ProgramPermissionSetId", ComponentType.Hidden);
            if (BaseDetail["ProgramPermissionSetId"] != null) Item.Value = new ActionResult(BaseDetail["ProgramPermissionSetId"].ToString());

            Item = Form_Item.Items.Add("ProgramId", ComponentType.Hidden);
            // Without a ProgramId in the source, the form falls back to the program currently
            // selected for this user.
            if (BaseDetail["ProgramId"] != null)
                Item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            else
                Item.Value = new ActionResult(User.Program(RunOption).ProgramId.ToString());
            Item.ItemIsRequired = true;
            Item = Form_Item.Items.Add("ParentId", ComponentType.Hidden);
            // Without a ParentId the hidden field is "0", the same top level the list uses when no
            // parent is given.
            if (BaseDetail["ParentId"] != null)
                Item.Value = new ActionResult(BaseDetail["ParentId"].ToString());
            else
                Item.Value = new ActionResult("0");

            // Read-only, so the code is shown but only ever filled from an existing row.
            Item = Form_Item.Items.Add("SetCode", ComponentType.TextBox);
            Item.ItemIsReadOnly = true;
            if (BaseDetail["SetCode"] != null) Item.Value = new ActionResult(BaseDetail["SetCode"].ToString());
            Item.Title = new AdvObjectPart(User.Title(Titles.Code));

            Item = Form_Item.Items.Add("SetActive", ComponentType.CheckBox);
            if (BaseDetail["SetActive"] != null) Item.Value = new ActionResult(BaseDetail["SetActive"].ToString());
            Item.Title = new AdvObjectPart(User.Title(Titles.Active));

            Item = Form_Item.Items.Add("SetName", ComponentType.TextBox);
            if (BaseDetail["SetName"] != null) Item.Value = new ActionResult(BaseDetail["SetName"].ToString());
            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            Item.ItemIsRequired = true;
            Item.ItemIsCompiled = false;
            Item.Class.Append("sp-html");
            Item.AddAttribute(ItemAttribute.SmartAutoDir, "English");
            // The name and title inputs both carry a MaxLength attribute of 6.
            Item.AddAttribute(ItemAttribute.MaxLength, 6);

            Item = Form_Item.Items.Add("SetTitle", ComponentType.TextBox);
            if (BaseDetail["SetTitle"] != null) Item.Value = new ActionResult(BaseDetail["SetTitle"].ToString());
            Item.Title = new AdvObjectPart(User.Title(Titles.Title));
            Item.AddAttribute(ItemAttribute.MaxLength, 6);
            Item.ItemIsCompiled = false;

            // Link to Multi Language
            Item.Items = new AdvObjectItems();
            // The language button is nested under SetTitle and opens the language wizard with
            // Result=SetTitle in a dialog.
            AdvObjectItem Link_Item = Item.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Button);
            Link_Item.Title = new AdvObjectPart("Lang");
            Link_Item.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=SetTitle");
            Link_Item.AddAttribute(ItemAttribute.Target, Ultra_Type.CurrentDialog);
            Link_Item.AddAttribute(ItemAttribute.Width, 0.80);
            Link_Item.AddAttribute(ItemAttribute.Height, 0.80);
            // Finish


            Item = Form_Item.Items.Add("SetOrder", ComponentType.TextBox);
            if (BaseDetail["SetOrder"] != null) Item.Value = new ActionResult(BaseDetail["SetOrder"].ToString());
            Item.Title = new AdvObjectPart(User.Title(Titles.Order));
            Item.ItemIsRequired = true;

            Item = Form_Item.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Item.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            // The submit targets an Ajax panel with To=divMessage, so the notice scripts that
            // SavePermissionSet returns go into the division added at the end of the form.
            Item.Action = new ActionResult("/save/");
            Item.Class.Append(PlatformClass.Control);
            Item.Class.Append("sp-btn-save");
            Item.AddAttribute(ItemAttribute.To, "divMessage");
            Item.AddAttribute(ItemAttribute.Target, Ultra_Type._AjaxPanel);

            Item = Form_Item.Items.Add("divMessage", ComponentType.Division);

            // The same detail list that filled the fields is handed to the compiler as its
            // parameter list.
            return ElementCompiler.Compile(User, RunOption, Form_Item, RunOption.DrawOption, BaseDetail);
        }
    }   
    /// <summary>
    ///  Edit Permission Set information
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="ProgramPermissionSetId"></param>
    /// <returns></returns>
    static ActionResult EditPermissionSet(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramPermissionSetId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.SmartStudio))
        {
            // Only a row that is not deleted can be edited. A deleted or unknown id reads no row.
            using (AdvData PPS_Data =  Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramPermissionSets where (ProgramPermissionSetId=" + ProgramPermissionSetId + ")and(deleted=0)"))
            {
                ActionResult MayResult;
                // Read moves to the first row, and RowToDetail turns it into the list that
                // DetailSet fills the form from. With no row, a RowNotFound note replaces the
                // form, and the page and Back link are still shown.
                if (PPS_Data.Read()) MayResult = DetailSet(User, RunOption, PPS_Data.RowToDetail());
                else MayResult = UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Permission_program_set), User.Message(Messages.RowNotFound), "", "", "");

                using (AdvObjectItem Links_Item = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    Links_Item.Items = new AdvObjectItems();
                    AdvObjectItem Item = Links_Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Item.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Image = User.CreateIcon(RunOption, "/object/Back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Enter), MayResult, "Permission", "", "", Links_Item, BaseDetail);
                }
            }
        }
    }     
    /// <summary>
    ///  Entered Permissions 
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    static ActionResult EnterPermissionSet(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The insert page has only a Back link; the form itself comes from DetailSet with the
        // request parameters, such as the ParentId from the list's Enter link.
        using (AdvObjectItem Links_Item = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            Links_Item.Items = new AdvObjectItems();
            AdvObjectItem Item = Links_Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Item.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = User.CreateIcon(RunOption, "/object/Back.png");

            // The form is built from the request parameters, so a new set has no id and gets the
            // ParentId that the list's Enter link passed.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Enter),
                DetailSet(User, RunOption, BaseDetail.GetList()), "Permission", "", "", Links_Item, BaseDetail);
        }
    }    
    /// <summary>
    ///  Delete Permission set
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="ProgramPermissionSetId"></param>
    /// <returns></returns>
    static ActionResult DeletePermissionSet(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramPermissionSetId)
    {
        // Checked before any query, so a user without delete access gets the denied note on both
        // the confirmation request and the final request.
        if (!(RunOption.CheckAccess(User, AccessRole.CanDelete)))
            return UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Permission_program_ToFile),
                User.Message(Messages.AccessDenied), "", "", "");

        using (SqlOption SqlOption = new SqlOption(SqlSource.SmartStudio))
        {
            // Counts the non-deleted permissions that still point at this set, and the scalar is
            // compared as a string. Any count other than "0" blocks the delete on both passes.
            string Count = Application.Query.ExecSQLScaler(User, RunOption, SqlOption,
                "Select Count(1)as ACount from ProgramPermissions where (ProgramPermissionSetId=" + ProgramPermissionSetId + ")and(Deleted=0)", "ACount").Result.ToString();
            if (Count != "0") return UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.Delete),
                "Can not Delete Permission because Exist Object", "", "", "");
        }

        // First pass: with no Confirm parameter, only the confirmation form is shown. That form
        // posts Confirm=true with the hidden id and ParentId, and because only the presence of
        // Confirm is tested, the second request skips this block and deletes.
        if (BaseDetail["Confirm"] == null)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.SmartStudio))
            {
                using (JsonList Permission_Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                    "select top 1 * from ProgramPermissionSets where (ProgramPermissionSetId=" + ProgramPermissionSetId + ")and(Deleted=0)").ToDetailByRead())
                {
                    // The set is missing or already deleted, so a NotFound prolog is returned
                    // instead of the form.
                    if (Permission_Data.Count == 0) return Application.ShowProlog(User, RunOption, LogType.ParamWarning, ResultType.NotFound,
                        "DeletePermission", "Error", "Cannot find Permission");

                    using (AdvObjectItem Form_Item = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        AdvObjectItem Item;
                        Form_Item.Items = new AdvObjectItems();
                        Form_Item.Action = User.CreateUrl(RunOption, BaseUrl);
                        Form_Item.Class.Append(PlatformClass.VerticalTable);

                        Item = Form_Item.Items.Add("ProgramPermissionSetId", ComponentType.Hidden);
                        if (Permission_Data["ProgramPermissionSetId"] != null) Item.Value = new ActionResult(Permission_Data["ProgramPermissionSetId"].ToString());

                        Item = Form_Item.Items.Add("ParentId", ComponentType.Hidden);
                        // ParentId comes from the stored row, so after the delete the list reloads
                        // at the level the set belonged to.
                        if (Permission_Data["ParentId"] != null) Item.Value = new ActionResult(Permission_Data["ParentId"].ToString());

                        Item = Form_Item.Items.Add("Confirm", ComponentType.Hidden);
                        Item.Value = new ActionResult("true");

                        // The set's fields are shown read-only so the user can see what will be
                        // removed before confirming.
                        Item = Form_Item.Items.Add("SetActive", ComponentType.CheckBox);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                        Item.ItemIsReadOnly = true;
                        if (Permission_Data["SetActive"] != null) Item.Value = new ActionResult(Permission_Data["SetActive"].ToString());

                        Item = Form_Item.Items.Add("SetOrder", ComponentType.TextBoxShow);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                        if (Permission_Data["SetOrder"] != null) Item.Value = new ActionResult(Permission_Data["SetOrder"].ToString());

                        Item = Form_Item.Items.Add("SetName", ComponentType.TextBoxShow);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                        if (Permission_Data["SetName"] != null) Item.Value = new ActionResult(Permission_Data["SetName"].ToString());
                        Item.ItemIsCompiled = false;

                        Item = Form_Item.Items.Add("SetTitle", ComponentType.TextBoxShow);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                        if (Permission_Data["SetTitle"] != null) Item.Value = new ActionResult(Permission_Data["SetTitle"].ToString());
                        Item.ItemIsCompiled = false;

                        // Submitting sends "/delete/" back through Draw with the same id, reaching
                        // this method again with Confirm set.
                        Item = Form_Item.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Active));
                        Item.Action = new ActionResult("/delete/");
                        Item.Class.Append(PlatformClass.Control);
                        Item.Class.Append("sp-btn-delete");
                        // The delete result scripts are loaded into the divDelete division through
                        // an Ajax panel, not as a full page.
                        Item.AddAttribute(ItemAttribute.Target, Ultra_Type._AjaxPanel);
                        Item.AddAttribute(ItemAttribute.To, "divDelete");

                        Item = Form_Item.Items.Add("divDelete", ComponentType.Division);

                        using (AdvObjectItem Links_Item = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                            Links_Item.Items = new AdvObjectItems();
                            Item = Links_Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                            Item.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Item.Image = User.CreateIcon(RunOption, "/object/Back.png");

                            // The page URL is the delete route itself, and the title appends the
                            // set's stored name to the Delete title.
                            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/delete/"), User.Title(Titles.Delete) + " " + Permission_Data["SetName"].ToString(),
                                ElementCompiler.Compile(User, RunOption, Form_Item, RunOption.DrawOption, BaseDetail.GetList()),
                            "Program", "", "", Links_Item, BaseDetail);
                        }
                    }
                }
            }
        }

        // Reached only on the confirmed request, after the access check and the
        // dependent-permission count have passed again.
        SqlResult Result = ProgramPermissionSetHandler.Delete(User, RunOption,ProgramPermissionSetId);

        if (Result.ResultType == ResultType.Successful)
        {
            string ParentId = "";
            // Same reload rule as saving: a missing ParentId or "0" goes to the bare list, and any
            // other value reopens that parent's level.
            if (BaseDetail["ParentId"] != null && BaseDetail["ParentId"].ToString() != "0")
                ParentId = "?ParentId=" + BaseDetail["ParentId"].ToString();

            return JavaScript.ShowNotice(LogType.Successful, User.Message(Code.Message(Result.ResultType)),
                User.Message(Code.Message(Result.ResultType)), "").Append(JavaScript.ShowPage(BaseUrl + ParentId, "")).Append(JavaScript.CloseDialog("-1"));
        }
        else return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Code.Message(Result.ResultType)), "");
    }
    /// <summary>
    /// Export PermissionProgram
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="programPermissionSetId"></param>
    /// <returns></returns>
    static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int programPermissionSetId)
    {
        // Opens the set by id through the handler and disposes it once the JSON is built.
        using (ProgramPermissionSet PPS = ProgramPermissionSetHandler.Open(User, RunOption, programPermissionSetId))
        {
            using (Json Obj = new Json())
            {
                // Builds a JSON object under the key "Permissions" whose array holds one unnamed
                // list element.
                JsonItem PermissionSet = Obj.Add("Permissions", "");
                PermissionSet.Type = DataType.Object;
                PermissionSet.Items = new JsonArray();


                JsonItem PermissionObject = PermissionSet.Items.Add("", "");
                PermissionObject.Type = DataType.List;

                ActionMessage WM;
                // The list element's items are the set serialized by the handler. The message in
                // WM is not inspected, so an export with problems still produces JSON.
                PermissionObject.Items = ProgramPermissionSetHandler.SaveToJson(User, RunOption, PPS, out WM).ToArray();

                // Shows the serialized text through BaseStudio.ShowJson, with the base URL passed
                // in both URL positions and the request parameters passed along.
                if (Obj != null) return BaseStudio.ShowJson(User, RunOption, Obj.ToString(), Titles.Permission_program_ToFile, BaseUrl, BaseUrl, BaseDetail.GetList());
                else return Application.ShowProlog(User, RunOption, LogType.ParamWarning, ResultType.None, "ExportPermission", "Can not Find Object", "");
            }
        }
    }

    /// <summary>
    /// Script Transfer projects to other Programs
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="programPermissionSetId"></param>
    /// <returns></returns>
    static ActionResult Script(AdvUser User, RunOption RunOption, Parameters BaseDetail, int programPermissionSetId)
    {
        // Draw reaches this only after parsing the id; the result carries just the Successful type
        // and ignores the request and the id.
        return new ActionResult(ResultType.Successful);
    }
}
