/*
 * Builds the admin page that lists role access flags for one program, and handles the actions
 * posted back from it. Draw gets an action type from the request and sends delete, save, quick and
 * clear to their handlers. Any other value builds a page with back, update and enter links around
 * the grid from ShowAccess, which loads the program's access rows and lays them out with
 * AccessGrid. Buttons on each grid row post the row index, object id and role id back under
 * BaseUrl. The handlers then read the row's fields by the same suffix: CanView_3, ObjectId_3 and
 * so on. The three-argument SaveAccess stores a numbered batch of rows in one request instead of a
 * single row.
 */
using System;
using SmartPlatform;

class ManageProgramAccess
{
    /// <summary>
    /// Root path shared by action detection in Draw, the grid form action, the delete, clear and
    /// refresh buttons and the page URL. Changing it moves every one of those routes together.
    /// </summary>
    private static string BaseUrl = "/admin/program/access/";
    /// <summary>
    /// Picks the handler from the action type that Code.GetActionType derives from the request list
    /// and BaseUrl. Clear receives only the program id, not the whole ProgramInfo. Any action not
    /// matched here draws the full page.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "delete":
                return DeleteAccess(User, RunOption, BaseDetail, SelectProgram);
            case "save":
                return SaveAccess(User, RunOption, BaseDetail, SelectProgram);
            case "quick":
                return ManageProgramAccessQuick.ShowQuick(User, RunOption, BaseDetail, SelectProgram);
            case "clear":
                return ClearAccess(User, RunOption, BaseDetail, SelectProgram.ProgramId);
            default:
                // The page result is built and returned inside this using block, so ShowPage runs
                // before PageLinks is disposed.
                using (AdvObjectItem PageLinks = new AdvObjectItem(Direction.PageLinks, ComponentType.PageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem oLink = PageLinks.Items.Add(Direction.Back, ComponentType.Button, HtmlButtonType.Regular);
                    // The back link goes to the program detail page by id only when _Source equals
                    // "detail" in any letter case. Any other value sends it to the program's
                    // advanced page, addressed by name.
                    if (string.Equals(BaseDetail.Get(Direction._Source), "detail", StringComparison.OrdinalIgnoreCase))
                    {
                        oLink.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=" + SelectProgram.ProgramId);
                    }
                    else
                    {
                        oLink.Action = User.CreateUrl(RunOption, "/admin/program/advance/" + SelectProgram.ProgramName + "/");
                    }
                    oLink.Title = new AdvObjectPart(User.Title(Titles.Main));
                    oLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // The update and enter links both carry the program id in their query, so the
                    // follow-up request still knows which program is selected.
                    oLink = PageLinks.Items.Add(Direction.Update, ComponentType.Button, HtmlButtonType.Regular);

                    oLink.Action = User.CreateUrl(RunOption, BaseUrl, "/update/?ProgramId=" + SelectProgram.ProgramId);

                    oLink.Title = new AdvObjectPart(User.Title(Titles.UpdateAccess));
                    oLink.Image = User.CreateIcon(RunOption, "/object/update.png");
                    oLink.AddAttribute(ItemAttribute.Type, Ultra_Type.Submit);
                    oLink = PageLinks.Items.Add(Direction.Enter, ComponentType.Button, HtmlButtonType.Regular);

                    oLink.Action = User.CreateUrl(RunOption, BaseUrl, "/enter/?ProgramId=" + SelectProgram.ProgramId);

                    oLink.Title = new AdvObjectPart(User.Title(Titles.EnterAccess));
                    oLink.Image = User.CreateIcon(RunOption, "/object/insert.png");
                    oLink.AddAttribute(ItemAttribute.Type, Ultra_Type.Option.ToString());

                    // The heading joins the Access title and the program title with a colon, for
                    // example "Access:Orders".
                    string Title = User.Title(Titles.Access) + ":" + Code.GetProgramTitle(User, SelectProgram);
                    // The page URL is BaseUrl plus the ProgramId query. The body is the compiled
                    // grid returned by ShowAccess.
                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId), Title, ManageProgramAccess.ShowAccess(User, RunOption, BaseDetail, SelectProgram), "", "", "", PageLinks, BaseDetail);
                }
        }
    }

    /// <summary>
    /// Returns a form that wraps one view-only grid bound to Data. Bracketed tokens such as
    /// [_index], [ObjectId], [ApplicationRoleId] and [Rules] stand for per-row values. The handlers
    /// in this class read fields named with the same index suffix. IsObject chooses between an
    /// object title column and a role title column; ShowAccess passes false, so the page shows role
    /// titles.
    /// </summary>
    public static AdvObjectItem AccessGrid(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, UltraPaging Paging, AdvData Data, bool IsObject)
    {
        AdvObjectItem oForm = new AdvObjectItem(Direction.Form, ComponentType.Form);
        oForm.Items = new AdvObjectItems();
        oForm.Action = User.CreateUrl(RunOption, BaseUrl);
        oForm.Class.Append(PlatformClass.SpForm);

        AdvObjectItem AccessList = oForm.Items.Add(Direction.Grid, ComponentType.Grid);
        AccessList.Items = new AdvObjectItems();
        AccessList.Data = Data;
        AccessList.AddAttribute(ItemAttribute.ClassName, "sp-c-12");
        AccessList.ItemMode = InputMode.ViewOnly;
        AccessList.AddAttribute(ItemAttribute.Source, BaseUrl);
        // Paging attributes are added only when paging is on. PageIndex holds the number of rows
        // to skip, MaxRowCount × (page − 1): with 20 rows per page, page 3 skips 40. Page 1 gets
        // no PageIndex attribute, which means an offset of 0.
        if (Paging.IsPaging == true)
        {
            AccessList.AddEvent(ItemEvent.Paging, Paging.PagingUrl);
            AccessList.AddAttribute(ItemAttribute.DrawCount, Application.MaxRowCount);
            if (Paging.PageIndex > 1)
            {
                AccessList.AddAttribute(ItemAttribute.PageIndex, Application.MaxRowCount * (Paging.PageIndex - 1));
            }
        }
        // The row-number column uses the inc(_index) expression, not a data field.
        AdvObjectItem Row = AccessList.Items.Add(Direction.Row, ComponentType.Label);
        Row.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
        Row.Value = new ActionResult("[inc(_index)]");

        Row.Class.Append("sp-center");
        Row.ItemWidth = 35;
        Row = AccessList.Items.Add(Direction.Image, ComponentType.Image);
        Row.Title = new AdvObjectPart(User.Title(Titles.Image));
        Row.ItemWidth = 35;
        if (IsObject == true)
        {
            Row = AccessList.Items.Add(Direction.ObjectTitle, ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.ObjectTitle));
            Row.ItemWidth = 100;
        }
        else
        {
            Row = AccessList.Items.Add(Direction.RoleTitle, ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.RoleTitle));
            Row.ItemWidth = 100;
        }
        // Each permission column is bound by FieldName to its data column, and its id carries the
        // _[_index] suffix. The save handlers look for exactly these ids, for example CanView_0.
        // The header holds a label plus a header checkbox.
        Row = AccessList.Items.Add(Direction.CanView + "_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.text);
        Row.FieldName = AdvColumnNames.CanView;
        Row.ItemMode = InputMode.ViewOnly;
        Row.ItemWidth = 70;
        Row.Class.Append("sp-center");
        Row.Title = new AdvObjectPart();
        Row.Title.Items = new AdvObjectItems();
        ObjectItem LabelCan = Row.Title.Items.Add(Direction.Label, ComponentType.Label);
        LabelCan.Value = new ActionResult(User.Title(Titles.CanViewTitle));

        ObjectItem CanView_header = Row.Title.Items.Add(Direction.CanViewHeader, ComponentType.CheckBox);
        CanView_header.AddAttribute(ItemAttribute.InputType, HtmlCheckBoxType.text.ToString());

        // Same layout as CanView, for the insert flag. The save handlers read it as
        // CanInsert_{index}.
        Row = AccessList.Items.Add(Direction.CanInsert + "_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.text);
        Row.FieldName = AdvColumnNames.CanInsert;
        Row.ItemMode = InputMode.ViewOnly;
        Row.ItemWidth = 70;
        Row.Class.Append("sp-center");
        Row.Title = new AdvObjectPart();
        Row.Title.Items = new AdvObjectItems();
        LabelCan = Row.Title.Items.Add(Direction.Label, ComponentType.Label);
        LabelCan.Value = new ActionResult(User.Title(Titles.CanInsertTitle));
        CanView_header = Row.Title.Items.Add(Direction.CanInsertHeader, ComponentType.CheckBox, HtmlCheckBoxType.text);

        // Same layout for the edit flag, read back as CanEdit_{index}.
        Row = AccessList.Items.Add(Direction.CanEdit + "_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.text);
        Row.FieldName = AdvColumnNames.CanEdit;
        Row.ItemMode = InputMode.ViewOnly;
        Row.ItemWidth = 70;
        Row.Class.Append("sp-center");
        Row.Title = new AdvObjectPart();
        Row.Title.Items = new AdvObjectItems();
        LabelCan = Row.Title.Items.Add(Direction.Label, ComponentType.Label);
        LabelCan.Value = new ActionResult(User.Title(Titles.CanEditTitle));
        CanView_header = Row.Title.Items.Add(Direction.CanEditHeader, ComponentType.CheckBox, HtmlCheckBoxType.text);

        // Same layout for the delete flag. Here the input type is set as an attribute after Add,
        // not passed to Add.
        Row = AccessList.Items.Add(Direction.CanDelete + "_[_index]", ComponentType.CheckBox);
        Row.FieldName = AdvColumnNames.CanDelete;
        Row.ItemMode = InputMode.ViewOnly;
        Row.AddAttribute(ItemAttribute.InputType, HtmlCheckBoxType.text.ToString());
        Row.ItemWidth = 70;
        Row.Class.Append("sp-center");
        Row.Title = new AdvObjectPart();
        Row.Title.Items = new AdvObjectItems();
        LabelCan = Row.Title.Items.Add(Direction.Label, ComponentType.Label);
        LabelCan.Value = new ActionResult(User.Title(Titles.CanDeleteTitle));
        CanView_header = Row.Title.Items.Add(Direction.CanDeleteHeader, ComponentType.CheckBox, HtmlCheckBoxType.text);

        // This id and the target below use [_index] like the other ids; the toggle only works if
        // the button's target matches the rules div id at the
        // end of the grid.
        Row = AccessList.Items.Add("div_[_index]", ComponentType.Button, HtmlButtonType.Regular);
        // Toggles the hidden divRules div of its own row to show that row's rules.
        Row.Title = new AdvObjectPart(User.Title(Titles.Rules));
        Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/DownArrow.png"));
        Row.AddAttribute(ItemAttribute.Event, "toggle");
        Row.AddAttribute(ItemAttribute.Target, "divRules_[_index]");
        Row.ItemWidth = 35;

        // Save posts the row index, object id, fixed program id and role id. The four-argument
        // SaveAccess reads Index from this query to find the row's suffixed fields. The reply goes
        // into the row's hidden divSave div.
        Row = AccessList.Items.Add(Direction.Save, ComponentType.Button, HtmlButtonType.Submit);
        Row.Title = new AdvObjectPart(User.Title(Titles.Save));
        Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/save.png"));
        Row.Action = new ActionResult("/save/?Index=[_index]&ObjectId=[ObjectId]&ProgramId=" + SelectProgram.ProgramId + "&ApplicationRoleId=[ApplicationRoleId]");
        Row.AddAttribute(ItemAttribute.Target, "divSave_[_index]");
        Row.AddAttribute(ItemAttribute.Type, Ultra_Type.Submit);
        Row.ItemWidth = 35;
        // The delete button appears only for users with the CanDelete role. DeleteAccess checks
        // AccessRole.Delete again on the server, so hiding the button is not the only guard.
        if (RunOption.CheckAccess(User, AccessRole.CanDelete))
        {
            Row = AccessList.Items.Add(Direction.Delete, ComponentType.Button, HtmlButtonType.Regular);
            Row.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
            Row.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?Index=[_index]&ObjectId=[ObjectId]&ProgramId=" + SelectProgram.ProgramId + "&ApplicationRoleId=[ApplicationRoleId]");
            Row.AddAttribute(ItemAttribute.Target, "divSave_[_index]");
            Row.AddAttribute(ItemAttribute.Type, Ultra_Type.Submit);
            Row.ItemWidth = 35;
        }
        // Clear and Detail appear only for admin-group users, and Clear also needs CanDelete.
        // Unlike save and delete, the clear URL carries no Index, because ClearAccess works from
        // ObjectId alone.
        if (User.IsAdminGroup)
        {
            if (RunOption.CheckAccess(User, AccessRole.CanDelete))
            {
                Row = AccessList.Items.Add(Direction.Clear, ComponentType.Button, HtmlButtonType.Regular);
                Row.Title = new AdvObjectPart(User.Title(Titles.ClearProgramAccess));
                Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                Row.Action = User.CreateUrl(RunOption, BaseUrl, "/clear/?ObjectId=[ObjectId]&ProgramId=" + SelectProgram.ProgramId + "&ApplicationRoleId=[ApplicationRoleId]");
                Row.AddAttribute(ItemAttribute.Target, "divSave_[_index]");
                Row.AddAttribute(ItemAttribute.Type, Ultra_Type.Submit);
                Row.ItemWidth = 35;
            }
            // A shortcut to the access detail page for the row's object, identified only by
            // ObjectId.
            Row = AccessList.Items.Add(Direction.Detail, ComponentType.Button, HtmlButtonType.Regular);
            Row.Title = new AdvObjectPart(User.Title(Titles.Detail));
            Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/detail.png"));
            Row.Action = User.CreateUrl(RunOption, "/admin/access/detail/?ObjectId=[ObjectId]");
            Row.AddAttribute(ItemAttribute.Type, Ultra_Type.Shortcut.ToString());
            Row.ItemWidth = 35;
        }
        // Refresh posts the object id and name, and its reply lands in the same per-row divSave
        // target.
        Row = AccessList.Items.Add(Direction.refresh, ComponentType.Button, HtmlButtonType.Regular);
        Row.Title = new AdvObjectPart(User.Title(Titles.Refresh));
        Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/refresh.png"));
        Row.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/?ObjectId=[ObjectId]&ObjectName=[ObjectName]");
        Row.AddAttribute(ItemAttribute.Target, "divSave_[_index]");
        Row.AddAttribute(ItemAttribute.Type, Ultra_Type.Submit);
        Row.ItemWidth = 35;
        // The hidden rules div holds the row's [Rules] value. Its id must match the toggle
        // button's target.
        Row = AccessList.Items.Add("divRules_[_index]", ComponentType.Div);
        Row.Value = new ActionResult("[Rules]");
        Row.Class.Append("sp-none");
        // The hidden per-row div that receives the replies from the save, delete, clear and
        // refresh buttons.
        Row = AccessList.Items.Add("divSave_[_index]", ComponentType.Div);
        Row.Class.Append("sp-none");
        return oForm;
    }
    /// <summary>
    /// Loads every access row for the selected program with paging off, and compiles a page holding
    /// only the grid. RunOption.DrawOption and the request list are passed through to the compiler.
    /// The grid uses role titles, since IsObject is false.
    /// </summary>
    public static ActionResult ShowAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        using (AdvObjectItem Page = new AdvObjectItem(Direction.Page, ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();
            using (UltraPaging Paging = new UltraPaging(false, 0, "", "", "", 0))
            {
                using (AdvData AccessRow = ProgramAccessHandler.Loads(User, RunOption, SelectProgram.ProgramId))
                {
                    Page.Items.Add(ManageProgramAccess.AccessGrid(User, RunOption, SelectProgram, Paging, AccessRow, false));
                }
            }
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Saves one grid row, named by Index, with the role and object ids from the request. A user
    /// without Save rights gets a logged failure and a notice, and nothing is written.
    /// </summary>
    public static ActionResult SaveAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        if (RunOption.CheckAccess(User, AccessRole.Save) == false)
        {
            Application.Savelog(User, RunOption, LogType.Failed, ResultType.Failed, "SaveAccess", Application.Message(Messages.NotAccessSaveProgramAccess), "User:" + User.UserId);
            return new ActionResult(User.Message(Messages.NotAccessSaveProgramAccess) + JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.ProgramNotAccess), User.Message(Messages.NotAccessSaveProgramAccess), ""));
        }
        int RowCount;
        // Index must be an integer, or the reply is a NotFound warning. Every suffixed field name
        // below is built from this value.
        if (int.TryParse(BaseDetail["Index"].ToString(), out RowCount))
        {
            // The role id comes from the plain ApplicationRoleId field first, then from
            // ApplicationRoleId_{Index}. It stays at -1 only when neither field is used. A field
            // that is present but not an integer makes TryParse set the id to 0, and 0 passes the
            // -1 check below.
            int ApplicationRoleId = -1;
            if (!BaseDetail.IsNullOrEmpty("ApplicationRoleId"))
            {
                int.TryParse(BaseDetail["ApplicationRoleId"].ToString(), out ApplicationRoleId);
            }
            else if (BaseDetail["ApplicationRoleId_" + RowCount.ToString()] != null)
            {
                int.TryParse(BaseDetail["ApplicationRoleId_" + RowCount.ToString()].ToString(), out ApplicationRoleId);
            }
            // Same lookup order and sentinel for the object id: ObjectId first, then
            // ObjectId_{Index}.
            int ObjectId = -1;
            if (!BaseDetail.IsNullOrEmpty("ObjectId"))
            {
                int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId);
            }
            else if (BaseDetail["ObjectId_" + RowCount.ToString()] != null)
            {
                int.TryParse(BaseDetail["ObjectId_" + RowCount.ToString()].ToString(), out ObjectId);
            }

            // Both ids must have been found before anything is saved. Otherwise the reply is a
            // NotFoundObject notice.
            if (ApplicationRoleId == -1 || ObjectId == -1)
            {
                return JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.ProgramNotAccess), User.Message(Messages.NotFoundObject), "").Append(User.Message(Messages.NotFoundObject));
            }
            // The selected program id is used unless the object belongs to a System action whose
            // ActProgram is 0. In that case the row is stored under program 0. An object with no
            // action, or with a null ActType, keeps the selected program.
            int ProgramId = SelectProgram.ProgramId;
            ActionItem action = Application.Actions.GetByObjectId(ObjectId);
            if (action != null)
            {
                if (action.ActType != null)
                {
                    if (Array.IndexOf(action.ActType, ActionType.System) != -1)
                    {
                        if (action.ActProgram == 0)
                        {
                            ProgramId = 0;
                        }
                    }
                }
            }
            using (ProgramAccess Row = new ProgramAccess())
            {
                Row.ApplicationRoleId = ApplicationRoleId;
                Row.ObjectId = ObjectId;
                Row.ProgramId = ProgramId;

                // Flags come from the row's suffixed checkbox fields. For Index 2 they are
                // CanView_2, CanInsert_2, CanEdit_2 and CanDelete_2.
                Row.CanView = Code.CheckBoolean(BaseDetail["CanView_" + RowCount.ToString()].ToString());
                Row.CanInsert = Code.CheckBoolean(BaseDetail["CanInsert_" + RowCount.ToString()].ToString());
                Row.CanEdit = Code.CheckBoolean(BaseDetail["CanEdit_" + RowCount.ToString()].ToString());
                Row.CanDelete = Code.CheckBoolean(BaseDetail["CanDelete_" + RowCount.ToString()].ToString());
                SqlResult Result = ProgramAccessHandler.SaveAccess(User, RunOption, Row);
 
                // Rules are saved only after the access row saves successfully. Every request
                // field whose name starts with "Rule" is sent. The rule id is the name with
                // "Rule_{roleId}_" removed: for role 5, "Rule_5_12" gives "12".
                if (Result.ResultType == ResultType.Success)
                {
                    for (int I = 0; I < BaseDetail.Count; I++)
                    {
                        if (BaseDetail[I].Name.StartsWith("Rule"))
                        {
                            // Each SaveRules call replaces Result, so the reply reflects the
                            // access save if it failed, and otherwise the last rule saved.
                            Result = ProgramAccessHandler.SaveRules(User, RunOption, ApplicationRoleId, BaseDetail[I].Name.Replace("Rule_" + ApplicationRoleId + "_", ""),
                                BaseDetail[I].ToString(), (JsonList)BaseDetail.GetList());
                        }
                    }

                }
                if (Result.ResultType == ResultType.Success)
                {
                    return new ActionResult(User.Message(Messages.SaveCompleted) + JavaScript.ShowNotice(User, LogType.Successfull, Titles.Information, Messages.SaveCompleted, "", ""));
                }
                else
                {
                    // The failure reply turns the result type into a message and shows the notice
                    // built from the full SqlResult.
                    return new ActionResult(User.Message(Code.Message(Result.ResultType)) + JavaScript.ShowNotice(User, RunOption, LogType.Failed, Titles.ProgramNotAccess, Result));
                }
            }
        }
        else
        {
            return new ActionResult(User.Message(Messages.NotFound) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.NotFound), ""));
        }
    }

    /// <summary>
    /// Deletes the access entry for one object and role in the selected program. It requires
    /// AccessRole.Delete and logs a denial as AccessDenied under the "SaveAccess" label.
    /// </summary>
    public static ActionResult DeleteAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        if (RunOption.CheckAccess(User, AccessRole.Delete) == false)
        {
            Application.Savelog(User, RunOption, LogType.Failed, ResultType.AccessDenied, "SaveAccess", Application.Message(Messages.NotAccessDelete), "User:" + User.UserId);
            return JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.ProgramNotAccess), User.Message(Messages.NotAccessDelete), "");
        }
        int RowCount;
        // Index must be present and an integer. It is used only to build the suffixed field names.
        if (BaseDetail["Index"] != null && int.TryParse(BaseDetail["Index"].ToString(), out RowCount))
        {

            int ObjectId;
            // The object id comes from ObjectId, or from ObjectId_{Index} when that is empty.
            // Convert.ToString turns a missing value into an empty string, which fails TryParse
            // and leads to the NotFound reply.
            if (int.TryParse(Convert.ToString(!BaseDetail.IsNullOrEmpty("ObjectId") ? BaseDetail["ObjectId"] : BaseDetail["ObjectId_" + RowCount.ToString()]), out ObjectId))
            {
                // The object must exist in ObjectHandler's data. If no row is read, the reply is
                // NotFoundObjectId.
                using (AdvData ObjectRow = ObjectHandler.GetData(User, RunOption, ObjectId))
                {
                    if (ObjectRow.Read())
                    {
                        int ApplicationRoleId = 0;
                        // The plain role field is read first, then the suffixed one; an unreadable
                        // or missing one leaves the role id at 0.
                        int.TryParse(Convert.ToString(!BaseDetail.IsNullOrEmpty("ApplicationRoleId") ? BaseDetail["ApplicationRoleId"] : BaseDetail["ApplicationRoleId_" + RowCount.ToString()]), out ApplicationRoleId);
                        // Finds the ProgramAccessId for this object, role and program, then
                        // deletes by that id through a one-entry JSON list.
                        string DeleteProgram = ProgramAccessHandler.GetProgramAccessId(User, RunOption, ObjectId, ApplicationRoleId, SelectProgram).Result.ToString();
                        using (JsonList OrderItems = new JsonArray())
                        {
                            OrderItems.Add(AdvColumnNames.ProgramAccessId, DeleteProgram);
                            ProgramAccessHandler.Delete(User, RunOption, OrderItems);
                        }
                        // DeleteCompleted is reported once the object exists. The return value of
                        // ProgramAccessHandler.Delete is not consulted here.
                        return new ActionResult(User.Message(Messages.DeleteCompleted) + JavaScript.ShowNotice(LogType.Successfull, User.Title(Titles.Information), User.Message(Messages.DeleteCompleted), ""));
                    }
                    else
                    {
                        return new ActionResult(User.Message(Messages.NotFoundObjectId) + JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.ProgramNotAccess), User.Message(Messages.NotFoundObjectId), ""));
                    }
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.NotFound) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.ProgramNotAccess), User.Message(Messages.NotFound), ""));
            }
        }
        else
        {
            return new ActionResult(User.Message(Messages.NotFound) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.NotFound), ""));
        }
    }
    /// <summary>
    /// Removes all program access and then all user rules for one object. The request must carry
    /// both ObjectId and ApplicationRoleId, or CheckParam's note is shown as a NotFound warning.
    /// </summary>
    public static ActionResult ClearAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        if (RunOption.CheckAccess(User, AccessRole.Delete) == false)
        {
            Application.Savelog(User, RunOption, LogType.Failed, ResultType.Failed, "SaveAccess", Application.Message(Messages.NotAccessDelete), "User:" + User.UserId);
            return JavaScript.ShowNotice(User, LogType.Security, Titles.ProgramNotAccess, Messages.NotAccessDelete, "", "");
        }

        ActionMessage am;
        if (Application.CheckParam((JsonList)BaseDetail.GetList(), new string[] { AdvColumnNames.ObjectId, AdvColumnNames.ApplicationRoleId }, out am) == false)
        {
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Error, Messages.NotFound, am.Note.ToString(), "");
        }
        string ObjectId = BaseDetail[AdvColumnNames.ObjectId].ToString();
        // The access rows are deleted by object id first. User rules are deleted only if that step
        // succeeds, so a failed first delete leaves the rules untouched.
        SqlResult Result = ProgramAccessHandler.Delete(User, RunOption, ObjectId);
        if (Result.ResultType == ResultType.Success)
        {
            Result = UserRuleHandler.Delete(User, RunOption, ObjectId);
        }
        // Success is reported only when both deletes succeed. Otherwise the notice carries the
        // failing result.
        if (Result.ResultType == ResultType.Success)
        {
            return new ActionResult(User.Message(Messages.SaveCompleted) + JavaScript.ShowNotice(User, LogType.Successfull, Titles.Information, Messages.SaveCompleted, "", ""));
        }
        else
        {
            return new ActionResult(User.Message(Messages.NotFoundObject) + JavaScript.ShowNotice(User, RunOption, LogType.Failed, Titles.ProgramNotAccess, Result));
        }
    }
    /// <summary>
    /// Saves a numbered batch of rows, 0 to ObjectCount − 1, for one role, all under one program
    /// id. Each row's fields use its position as suffix: ObjectId_0, CanView_0 and so on. A user
    /// without Save rights gets a logged failure and a security notice.
    /// </summary>
    public static ActionResult SaveAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (RunOption.CheckAccess(User, AccessRole.Save) == false)
        {
            Application.Savelog(User, RunOption, LogType.Failed, ResultType.Failed, "SaveAccess", Application.Message(Messages.NotAccessSaveProgramAccess), "User:" + User.UserId);
            return JavaScript.ShowNotice(User, LogType.Security, Titles.ProgramNotAccess, Messages.NotAccessSaveProgramAccess, "", "");
        }
        ActionMessage am;
        if (Application.CheckParam((JsonList)BaseDetail.GetList(), new string[] { AdvColumnNames.ObjectCount, AdvColumnNames.ApplicationRoleId }, out am) == false)
        {
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Error, Messages.NotFound, am.Note.ToString(), "");
        }
        int RowCount;
        int ApplicationRoleId;

        // Both the count and the role id must be integers. Otherwise a NotFound warning is
        // returned before anything is written.
        if (int.TryParse(BaseDetail[AdvColumnNames.ObjectCount].ToString(), out RowCount) == false || int.TryParse(BaseDetail["ApplicationRoleId"].ToString(), out ApplicationRoleId) == false)
        {
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Error, Messages.NotFound, "", "");
        }
        // The count may not be negative or larger than the number of posted fields. For example,
        // ObjectCount 50 with only 30 fields is rejected. A count of 0 passes and leads straight
        // to the success reply, since 0 successes equals 0 rows.
        if (RowCount < 0 || RowCount > BaseDetail.Count)
        {
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Error, Messages.NotFound, "", "");
        }
        SqlResult[] Results = new SqlResult[RowCount];
        // The program id defaults to the user's current program. The posted ProgramId replaces it
        // only when the current program id is 0. A posted value that is not an integer makes
        // TryParse set it to 0.
        int ProgramId = User.Program(RunOption).ProgramId;
        if (BaseDetail.IsNullOrEmpty("ProgramId") == false)
        {
            if (User.Program(RunOption).ProgramId == 0 || BaseDetail["ProgramId"].ToString() == "")
            {
                int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
            }

        }

        for (int I = 0; I < RowCount; I++)
        {
            using (ProgramAccess Row = new ProgramAccess())
            {
                Row.ApplicationRoleId = ApplicationRoleId;

                int ObjectId;
                // A row whose ObjectId field is not an integer is still saved, with whatever
                // ObjectId the new ProgramAccess holds.
                if (int.TryParse(BaseDetail["ObjectId_" + I.ToString()].ToString(), out ObjectId))
                {
                    Row.ObjectId = ObjectId;
                }
                Row.ProgramId = ProgramId;
                Row.CanView = Code.CheckBoolean(BaseDetail["CanView_" + I.ToString()].ToString());
                Row.CanInsert = Code.CheckBoolean(BaseDetail["CanInsert_" + I.ToString()].ToString());
                Row.CanEdit = Code.CheckBoolean(BaseDetail["CanEdit_" + I.ToString()].ToString());
                Row.CanDelete = Code.CheckBoolean(BaseDetail["CanDelete_" + I.ToString()].ToString());
                // Each row's result is kept by position, so the tally below can count successes
                // and failures.
                Results[I] = ProgramAccessHandler.SaveAccess(User, RunOption, Row);
            }
        }
        // Every field starting with "Rule" is saved after all rows, whatever the row results. The
        // rule id here strips only "Rule": "Rule12" gives "12", and "Rule_5_12" gives "_5_12". The
        // results of these rule saves are not kept.
        for (int I = 0; I < BaseDetail.Count; I++)
        {
            if (BaseDetail[I].Name.StartsWith("Rule"))
            {
                string RuleId = BaseDetail[I].Name.Replace("Rule", "");
                ProgramAccessHandler.SaveRules(User, RunOption, ApplicationRoleId, RuleId,
                    BaseDetail[I].ToString(), (JsonList)BaseDetail.GetList());
            }
        }

        // Counts row outcomes to choose the reply. All rows saved gives SaveCompleted, all failed
        // gives a failure notice, and a mix gives a warning: 3 rows with 2 saved is a warning.
        int RowSuccess = 0;
        int RowFailed = 0;


        for (int I = 0; I < RowCount; I++)
        {
            if (Results[I].ResultType == ResultType.Success)
            {
                RowSuccess++;
            }
            else
            {
                RowFailed++;
            }
        }
        if (RowSuccess == RowCount)
        {
            return new ActionResult(User.Message(Messages.SaveCompleted) + JavaScript.ShowNotice(User, LogType.Successfull, Titles.Information, Messages.SaveCompleted, "", ""));
        }
        else if (RowFailed == RowCount)
        {
            return new ActionResult(User.Title(Titles.ProgramNotAccess) + JavaScript.ShowNotice(LogType.Failed, User.Title(Titles.ProgramNotAccess), User.Message(Messages.NotFoundObject), ""));
        }
        else
        {
            return new ActionResult(User.Title(Titles.Error) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.NotFoundObject), ""));
        }
    }
}
