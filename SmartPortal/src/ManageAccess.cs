/*
 * Builds and serves the admin pages where user groups are granted view, insert, edit and delete
 * rights, and rule switches, on platform objects. Initial registers Draw as the action handler and
 * adds an "Access" settings page; Draw then reads an action name from the request and routes to
 * the search grid, save, quick, detail, analyze, refresh, program or setting handlers. The search
 * path runs ShowUserAccess, which loads objects and merges in each object's stored rights from
 * ObjectAccess and rule switches from ShowRules, then renders them through AccessGrid. The grid
 * posts indexed fields back to SaveUserAccess. Every URL is built from the shared BaseUrl.
 */
using SmartPlatform;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Manage access rights of user groups to platform objects
/// </summary>
public static class ManageAccess
{
    /// <summary>
    /// Add Basic System Actions to Platform Object
    /// </summary>
    public static void Initial()
    {
        // The four basic actions are always offered; the list is turned into an array when the
        // action is registered below.
        List<ActionType> AccTypes = new List<ActionType>();
        AccTypes.Add(ActionType.View);
        AccTypes.Add(ActionType.Edit);
        AccTypes.Add(ActionType.Save);
        AccTypes.Add(ActionType.Delete);
        // AccessSetting is offered only when the application access type is Access or
        // AccessPermission; with Permission alone it is left out.
        if (Application.AccessType == AccessType.Access || Application.AccessType == AccessType.AccessPermission)
        {
            AccTypes.Add(ActionType.AccessSetting);
        }
        // Registers Draw as the handler for this object under BaseUrl, requiring a logged-in user
        // and the admin theme, with the action types collected above.
        ActionItem itm = Application.Add("platform.ManageAccess", "ManageAccess", Draw, AccTypes.ToArray(), SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/access.png");
        itm.ActTitle = new AdvObjectPart("language.ManageAccess");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Admin;
        // Runs after the action is registered, so the "Access" settings page exists before Setting
        // asks Application.SettingPages to show it.
        InitialAccessSetting();
    }

    /// <summary>
    /// Resolves ProgramId and GroupId from the user and request, then picks a handler by action
    /// name; the "show", "group" and empty names fall through to building the full page with search
    /// form, group tabs and links.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption,Parameters BaseDetail)
    {
        // Starts from the user's own program; only an admin group user can override it from the
        // request.
        int ProgramId = User.Program(RunOption).ProgramId;
        if (User.IsAdminGroup && BaseDetail["ProgramId"] != null)
        {
            // If the posted text does not parse, TryParse leaves ProgramId at 0, not at the user's
            // program.
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
        }
        // A program id of -1 is treated the same as 0, so both select the program-0 and global
        // object set in ShowUserAccess.
        if (ProgramId == -1)
        {
            ProgramId = 0;
        }
        // The resolved id is written back into the parameters, so the handlers called below read
        // the same ProgramId whether it came from the user or from the request.
        BaseDetail.AddReplace("ProgramId", ProgramId.ToString(), FieldType.String);
        Business busi = User.Business(RunOption);
        int GroupId=0;
        // A posted GroupId is used only when present and numeric; otherwise the first group of the
        // business is used, so the page opens on a group's tab contents.
        if (!BaseDetail.IsNullOrEmpty("GroupId") && int.TryParse(BaseDetail["GroupId"].ToString(),out int get_GroupId))
        {
            GroupId = get_GroupId;
        }
        else
        {
            // Takes the id of the group at position 0 of busi.Groups, cast from its stored type to
            // int.
            GroupId = (int)busi.Groups.GetIndex(0).GroupId;
        }
        // The action name comes from the request path relative to BaseUrl, for example "search"
        // for ".../search/".
        string ActionName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // "search" returns only the grid fragment, which suits a query request from a tab or
        // paging call; any other request for "search" gets the whole page through the "show" case
        // instead.
        if (ActionName == "search" && RunOption.ActType != ActType.Query)
        {
            ActionName = "show";
        }
        // Case order does not matter in a C# switch, so default catching unknown names above the
        // "show" cases still leaves those cases reachable.
        switch (ActionName)
        {
            case "search":
                return ShowUserAccess(User, RunOption, BaseDetail, ProgramId, GroupId);
            case "detail":
                return ManageAccessDetail.DetailAccess(User, RunOption, BaseDetail);
            case "quick":
                return ManageAccessQuick.ShowQuick(User, RunOption, BaseDetail,ProgramId);
            case "save":
                return SaveUserAccess(User, RunOption, BaseDetail);
            case "analyze":
                return AnalyzeAccess(User, RunOption, BaseDetail);
            case "refresh":
                return RefreshAccess(User, RunOption, BaseDetail);
            case "user":
                return ShowUserGroup(User, RunOption, BaseDetail);
            case "program":
                return SelectProgram(User, RunOption, BaseDetail);
            case "setting":
                return Setting(User, RunOption, BaseDetail, ProgramId);
            default:
                return new ActionResult(User.Message(Messages.InvalidAction));
            // The empty name is the plain BaseUrl request, which opens the full page.
            case "show":
            case "group":
            case "":
                // Ensures ObjectSearch exists so the search box and ShowUserAccess see an empty
                // string rather than a missing key.
                if (BaseDetail["ObjectSearch"] == null)
                {
                    BaseDetail.Add("ObjectSearch", "");
                }
                ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
                using (var Page = new AdvObjectItem("Page", ComponentType.Card))
                {
                    Page.Items = new AdvObjectItems();
                    var Search = Page.Items.Add("Search", ComponentType.Form);
                    Search.Items = new AdvObjectItems();
                    // The form posts back to BaseUrl; the Find button's own action below carries
                    // the current GroupId to the "search" route.
                    Search.Action = User.CreateUrl(RunOption, BaseUrl);
                    Search.Class.Append(PlatformClass.Form);
                    Search.AddAttribute(ItemAttribute.Required, true);
                    var objTitle = Search.Items.Add("ObjectSearch", ComponentType.TextBox);
                    objTitle.Title = new AdvObjectPart(User.Title(Titles.Search));
                    if (BaseDetail["ObjectSearch"] != null)
                    {
                        objTitle.Value = new ActionResult(BaseDetail["ObjectSearch"].ToString());
                    }
                    objTitle.AddAttribute(ItemAttribute.Width,5);
                    objTitle.ItemDataIndex = 0;
                    objTitle.ItemTabIndex = 0;
                    var objCategory = Search.Items.Add("ObjectCategory", ComponentType.OptionList);
                    objCategory.Title = new AdvObjectPart(User.Title(Titles.Category));
                    if (BaseDetail["ObjectCategory"] != null)
                    {
                        objCategory.Value = new ActionResult(BaseDetail["ObjectCategory"].ToString());
                    }
                    objCategory.Data = Application.ApplicationInfo.ObjectCategories.ToData(User, RunOption);
                    objCategory.AddAttribute(ItemAttribute.ShowEmpty, true);
                    objCategory.AddAttribute(ItemAttribute.Value, "ObjectCategoryId");
                    objCategory.AddAttribute(ItemAttribute.DisplayMember, "CategoryTitle");
                    objCategory.AddAttribute(ItemAttribute.Width, 5);
                    objCategory.ItemDataIndex = 1;
                    objCategory.ItemTabIndex = 1;
                    var search_btn = Search.Items.Add("Button", ComponentType.Input, HtmlButtonType.Submit);
                    search_btn.Title = new AdvObjectPart(User.Title(Titles.Find));
                    // Keeps the selected group when searching, so the results stay on the tab the
                    // user was viewing.
                    search_btn.Action = User.CreateUrl(RunOption, BaseUrl, "/search/?GroupId=" + GroupId);
                    search_btn.AddAttribute(ItemAttribute.Width, 2);
                    search_btn.AddAttribute(ItemAttribute.Displaytype, Ultra_Type.Update.ToString());
                    search_btn.Class.Append(PlatformClass.Info);
                    search_btn.Class.Append(PlatformClass.Center);
                    search_btn.ItemDataIndex = 3;
                    search_btn.ItemTabIndex = 3;

                    //Display all Access Group
                    var objGs = Search.Items.Add("Groups", ComponentType.Tabs);
                    objGs.Items = new AdvObjectItems();
                    objGs.Class.Append("sp-header");
                    // With no business or no groups, no tabs are drawn and the Accesses card
                    // depends only on GroupId below.
                    if (busi!=null && busi.Groups.Count > 0)
                    {
                        foreach (UserGroup ug in busi.Groups)
                        {
                            var obj_G = objGs.Items.Add(ug.GroupName, ComponentType.Input, HtmlTabType.TabItem);
                            obj_G.Title = new AdvObjectPart(ug.GroupTitle);
                            // Each tab requests the search fragment for its group and the current
                            // program and replaces the "Accesses" card with it, so switching
                            // groups does not reload the page.
                            obj_G.Action = User.CreateUrl(RunOption, BaseUrl, "/search/?GroupId=" + ug.GroupId + "&ProgramId=" + ProgramId);
                            obj_G.AddAttribute(ItemAttribute.Displaytype, Ultra_Type.Replace);
                            obj_G.AddAttribute(ItemAttribute.TargetId, "Accesses");
                        }
                    }
                    //Show only Accesses
                    var Acc = Page.Items.Add("Accesses", ComponentType.Card);
                    // Fills the card on first load with the grid for the resolved group; with
                    // GroupId 0 the card starts empty until a tab is chosen.
                    if (GroupId != 0)
                    {
                        Acc.Value = ShowUserAccess(User, RunOption, BaseDetail, ProgramId, GroupId);
                    }
                    // Compiles the card, including the embedded grid result, into the HTML result
                    // passed to ShowPage below.
                    Result = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
                // Page Links
                using (var links = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    links.Items = new AdvObjectItems();
                    var back = links.Items.Add("Back", ComponentType.Input, HtmlButtonType.Button);
                    back.Action = User.CreateUrl(RunOption, "/admin/user/");
                    back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    back = links.Items.Add("policy", ComponentType.Input);
                    back.Action = User.CreateUrl(RunOption, "/admin/policy/");
                    back.Title = new AdvObjectPart(User.Title(Titles.Policy));
                    back.Image = User.CreateIcon(RunOption, "/object/policy.png");
                    // Analyze Access
                    back = links.Items.Add("Analyze", ComponentType.Input);
                    back.Action = User.CreateUrl(RunOption,BaseUrl, "/analyze/");
                    back.Title = new AdvObjectPart(User.Title(Titles.Analyze));
                    back.Image = User.CreateIcon(RunOption, "/object/Analyze.png");

                    // The Program link, which leads to SelectProgram, is shown only to users whose
                    // own program id is 0, matching the users for whom SaveUserAccess accepts a
                    // posted ProgramId.
                    if (User.Program(RunOption).ProgramId == 0)
                    {
                        back = links.Items.Add("Program", ComponentType.Input);
                        back.Action = User.CreateUrl(RunOption, BaseUrl, "/program/");
                        back.Title = new AdvObjectPart(User.Title(Titles.Program));
                        back.Image = User.CreateIcon(RunOption, "/object/program.png");
                    }

                    // Wraps the compiled body in the standard page with the Access title and the
                    // settings path.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), Result, "Access", "/admin/access/setting/", "", links, BaseDetail);
                }
        }
    }

    /// <summary>
    /// Create Grid Object with All Needed Columns
    /// </summary>
    /// <param name="User">Who is Online</param>
    /// <param name="RunOption">Run Option</param>
    /// <param name="Paging">Paging Object</param>
    /// <param name="Data">Data of objects</param>
    /// <param name="IsObject">Is Data Object or Group</param>
    public static AdvObjectItem AccessGrid(AdvUser User, RunOption RunOption, UltraPaging Paging, AdvData Data,bool IsObject)
    {
        // Builds one form with a grid whose columns are bound to row fields; "[_index]" and
        // "[Field]" placeholders are filled per row, so each row posts fields such as "CanView_0"
        // that SaveUserAccess reads by index.
        var Form = new AdvObjectItem("Form", ComponentType.Form);
        Form.Items = new AdvObjectItems();
        Form.Action = User.CreateUrl(RunOption, BaseUrl);
        Form.Class.Append(PlatformClass.Form);
        var Obj = Form.Items.Add("Grid", ComponentType.Grid);
        Obj.Items = new AdvObjectItems();
        Obj.Data = Data;
        Obj.ItemMode = InputMode.Add;
        Obj.AddAttribute(ItemAttribute.Class, "sp-c-12");
        // Points the grid at the quick route, which handles the quick, delete and clear calls made
        // by the row buttons.
        Obj.AddAttribute(ItemAttribute.Controller, "/admin/access/quick/");

        // Paging is set only when the paging object asks for it; the page size is the
        // application's maximum row count.
        if (Paging.IsPaging)
        {
            Obj.AddEvent(ItemEvent.OnIndexChange, Paging.PagingUrl);
            Obj.AddAttribute(ItemAttribute.pageSize, Application.MaxRowCount);
            if (Paging.PageIndex > 1)
            {
                // Passes the count of rows on earlier pages; with MaxRowCount 20 on page 3 the
                // value is 20 × 2 = 40, and on page 1 nothing is added.
                Obj.AddAttribute(ItemAttribute.TabIndex, Application.MaxRowCount * (Paging.PageIndex-1));
            }
        }
        var RowNumber = Obj.Items.Add("Row", ComponentType.Column);
        RowNumber.Title = new AdvObjectPart(User.Title(Titles.Row));
        // Shows a running row number from the placeholder expression "[inc(_index)]".
        RowNumber.Value = new ActionResult("[inc(_index)]");
        RowNumber.Class.Append("sp-center");
        RowNumber.ItemWidth = 35;
        // Image of Object
        var Image = Obj.Items.Add("Image", ComponentType.Image);
        Image.Title = new AdvObjectPart(User.Title(Titles.Icon));
        Image.ItemWidth = 35;
        // Object Title
        if (IsObject)
        {
            var ObjTitle = Obj.Items.Add("ObjectTitle", ComponentType.Column);
            ObjTitle.Title = new AdvObjectPart(User.Title(Titles.ObjectTitle));
            ObjTitle.ItemWidth = 100;
        }
        else
        {
            var ObjTitle = Obj.Items.Add("GroupTitle", ComponentType.Column);
            ObjTitle.Title = new AdvObjectPart(User.Title(Titles.Group));
            ObjTitle.ItemWidth = 100;
        }
        // Can View
        var CanView = Obj.Items.Add("CanView_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.OnOff);
        // The element name carries the row index so each row posts its own switch, while FieldName
        // binds it to the CanView value ("1", "0" or "") set by ObjectAccess.
        CanView.FieldName = "CanView";
        CanView.ItemMode = InputMode.Add;
        CanView.ItemWidth = 70;
        CanView.Class.Append("sp-center");
        CanView.Title = new AdvObjectPart();
        CanView.Title.Items = new AdvObjectItems();
        var htm_lbl = CanView.Title.Items.Add("Label", ComponentType.Column);
        htm_lbl.Value = new ActionResult(User.Title(Titles.CanView));
        var htm_h_onoff = CanView.Title.Items.Add("CanViewHeader", ComponentType.CheckBox);
        htm_h_onoff.AddAttribute(ItemAttribute.DataType, HtmlCheckBoxType.OnOff.ToString());
        // Can Insert
        var CanInsert = Obj.Items.Add("CanInsert_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.OnOff);
        // Same pattern as CanView: per-row posted name, bound to the CanInsert field.
        CanInsert.FieldName = "CanInsert";
        CanInsert.ItemMode = InputMode.Add;
        CanInsert.ItemWidth = 70;
        CanInsert.Class.Append("sp-center");
        CanInsert.Title = new AdvObjectPart();
        CanInsert.Title.Items = new AdvObjectItems();
        htm_lbl = CanInsert.Title.Items.Add("Label", ComponentType.Column);
        htm_lbl.Value = new ActionResult(User.Title(Titles.CanInsert));
        htm_h_onoff = CanInsert.Title.Items.Add("CanInsertHeader", ComponentType.CheckBox, HtmlCheckBoxType.OnOff);
        // Can Update
        var CanEdit = Obj.Items.Add("CanEdit_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.OnOff);
        // Same pattern as CanView: per-row posted name, bound to the CanEdit field.
        CanEdit.FieldName = "CanEdit";
        CanEdit.ItemMode = InputMode.Add;
        CanEdit.ItemWidth = 70;
        CanEdit.Class.Append("sp-center");
        CanEdit.Title = new AdvObjectPart();
        CanEdit.Title.Items = new AdvObjectItems();
        htm_lbl = CanEdit.Title.Items.Add("Label", ComponentType.Column);
        htm_lbl.Value = new ActionResult(User.Title(Titles.CanEdit));
        htm_h_onoff = CanEdit.Title.Items.Add("CanEditHeader", ComponentType.CheckBox, HtmlCheckBoxType.OnOff);
        // Can Delete
        var CanDelete = Obj.Items.Add("CanDelete_[_index]", ComponentType.CheckBox);
        // Same pattern as CanView, with the on/off style given as a DataType attribute instead of
        // a constructor argument.
        CanDelete.FieldName = "CanDelete";
        CanDelete.ItemMode = InputMode.Add;
        CanDelete.AddAttribute(ItemAttribute.DataType, HtmlCheckBoxType.OnOff.ToString());
        CanDelete.ItemWidth = 70;
        CanDelete.Class.Append("sp-center");
        CanDelete.Title = new AdvObjectPart();
        CanDelete.Title.Items = new AdvObjectItems();
        htm_lbl = CanDelete.Title.Items.Add("Label", ComponentType.Column);
        htm_lbl.Value = new ActionResult(User.Title(Titles.CanDelete));
        htm_h_onoff = CanDelete.Title.Items.Add("CanDeleteHeader", ComponentType.CheckBox, HtmlCheckBoxType.OnOff);
        // Row Rules Button
        var btn_E = Obj.Items.Add("div_[_Index]", ComponentType.Input, HtmlButtonType.Button);
        // Toggles the hidden "divRules_" row of the same index, which holds the rule switches
        // rendered by ShowRules.
        btn_E.Title = new AdvObjectPart(User.Title(Titles.Rules));
        btn_E.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/DownArrow.png"));
        btn_E.AddAttribute(ItemAttribute.Action, "toggle");
        btn_E.AddAttribute(ItemAttribute.TargetId, "divRules_[_Index]");
        btn_E.ItemWidth = 35;
        // Row Save
        var btn_S = Obj.Items.Add("Save", ComponentType.Input, HtmlButtonType.Submit);
        // Submits the row with its index and ids; the response goes into the hidden "divSave_" row
        // of that index.
        btn_S.Title = new AdvObjectPart(User.Title(Titles.Submit));
        btn_S.Image = User.CreateIcon(RunOption, "/object/save.png");
        // The save path is a relative string with placeholders; the values come from each row's
        // ObjectId, ProgramId and GroupId fields.
        btn_S.Action = new ActionResult("/save/?Index=[_index]&ObjectId=[ObjectId]&ProgramId=[ProgramId]&GroupId=[GroupId]");
        btn_S.AddAttribute(ItemAttribute.TargetId, "divSave_[_Index]");
        btn_S.AddAttribute(ItemAttribute.Displaytype, Ultra_Type.Add);
        btn_S.ItemWidth = 35;
        //Delete Object
        if (RunOption.Access.CanDelete == true)
        {
            // The delete button is added only when the current run has delete rights.
            btn_E = Obj.Items.Add("Delete", ComponentType.Input, HtmlButtonType.Button);
            btn_E.Title = new AdvObjectPart(User.Title(Titles.Delete));
            btn_E.Image = new AdvObjectImage(User.GetIcon(RunOption,"/object/Delete.png"));
            btn_E.Action = User.CreateUrl(RunOption, BaseUrl, "/quick/delete/?Index=[_index]&ObjectId=[ObjectId]&ProgramId=[ProgramId]&GroupId=[GroupId]");
            btn_E.AddAttribute(ItemAttribute.TargetId, "divSave_[_index]");
            btn_E.AddAttribute(ItemAttribute.Displaytype, Ultra_Type.Add);
            btn_E.ItemWidth = 35;
        }
        // Clear Object
        if (User.IsAdminGroup)
        {
            // Clear needs both an admin group user and delete rights.
            if (RunOption.Access.CanDelete == true)
            {
                btn_E = Obj.Items.Add("Clear", ComponentType.Input, HtmlButtonType.Button);
                btn_E.Title = new AdvObjectPart(User.Title(Titles.Clear));
                btn_E.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
                btn_E.Action = User.CreateUrl(RunOption, BaseUrl, "/quick/clear/?ObjectId=[ObjectId]&ProgramId=[ProgramId]&GroupId=[GroupId]");
                btn_E.AddAttribute(ItemAttribute.TargetId, "divSave_[_index]");
                btn_E.AddAttribute(ItemAttribute.Displaytype, Ultra_Type.Add);
                btn_E.ItemWidth = 35;
            }
        }
        // Row Details Button
        if (User.IsAdminGroup)
        {
            // Object detail is offered only to admin group users and opens without a target row.
            btn_E = Obj.Items.Add("Detail", ComponentType.Input, HtmlButtonType.Button);
            btn_E.Title = new AdvObjectPart(User.Title(Titles.Detail));
            btn_E.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/detail.png"));
            btn_E.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ObjectId=[ObjectId]");
            btn_E.AddAttribute(ItemAttribute.Displaytype, Ultra_Type.None.ToString());
            btn_E.ItemWidth = 35;
        }
        // Row Refresh
        btn_E = Obj.Items.Add("refresh", ComponentType.Input, HtmlButtonType.Button);
        // Sends the object's id and name to RefreshAccess, which clears the cached accesses of the
        // matching action.
        btn_E.Title = new AdvObjectPart(User.Title(Titles.Refresh));
        btn_E.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/refresh.png"));
        btn_E.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/?ObjectId=[ObjectId]&ObjectName=[ObjectName]");
        btn_E.AddAttribute(ItemAttribute.TargetId, "divSave_[_index]");
        btn_E.AddAttribute(ItemAttribute.Displaytype, Ultra_Type.Add);
        btn_E.ItemWidth = 35;

        //Row Access
        btn_E = Obj.Items.Add("divRules_", ComponentType.GridRow, HtmlGridRowType.Add);
        // Extra grid row per record holding the pre-rendered "Rules" HTML, hidden until the Rules
        // button toggles it.
        btn_E.Value = new ActionResult("[Rules]");
        btn_E.Class.Append("sp-none");

        //Row Save
        btn_E = Obj.Items.Add("divSave_", ComponentType.GridRow, HtmlGridRowType.Add);
        // Empty hidden row per record that receives output from the save, delete, clear and
        // refresh buttons.
        btn_E.Class.Append("sp-none");

        // Returns the form rather than the grid so callers add the whole posting form to their
        // card.
        return Form;
    }
    /// <summary>
    /// Loads one page of objects for the program, filters by search text and category, merges each
    /// object's stored rights for the group, and renders the grid with the hidden fields
    /// SaveUserAccess needs.
    /// </summary>
    public static ActionResult ShowUserAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int GroupId)
    {
        Business busi = User.Business(RunOption);
        // Looks the group up by id in the business's groups; an unknown id yields null and a
        // warning note instead of a grid.
        UserGroup UG = busi.Groups[(long)GroupId];
        if (UG == null)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Worring, User.Title(Titles.Access), User.Message(Messages.SelectGroup), "", "", "");
        }
        // Objects Category
        AdvObjectConditions AOC = new AdvObjectConditions();
        // The platform's own program lists only its own objects.
        if (ProgramId == Platform.PlatformId)
        {
            AOC.Add("(ProgramId="+Platform.PlatformId+")");
        }
        else if (ProgramId == 0)
        {
            // Program 0 lists objects of program 0 plus objects marked global.
            AOC.Add("((ProgramId=0)or(ObjectGlobal=1))");
        }
        else
        {
            // Any other program lists its objects with ObjectType at least 1, and the next
            // condition also requires ObjectAdmin to be 1.
            AOC.Add("(ProgramId="+ProgramId+")and(ObjectType>=1)");
            AOC.Add("(ObjectAdmin=1)");
        }
        if (!BaseDetail.IsNullOrEmpty("ObjectSearch"))
        {
            // Single quotes are doubled so the typed text stays inside the N'...' literal; for
            // example "O'Neil" becomes "O''Neil".
            string ObjectSearch = BaseDetail["ObjectSearch"]?.ToString().Replace("'", "''");
            AOC.Add("((ObjectName Like N'%" + ObjectSearch + "%')or(ObjectTitle Like N'%" + ObjectSearch + "%')or(ObjectUrl Like N'%" + ObjectSearch + "%'))");
        }
        if (!BaseDetail.IsNullOrEmpty("ObjectCategory") && int.TryParse(BaseDetail["ObjectCategory"].ToString(), out int ObjectCategory))
        {
            AOC.Add("(ObjectCategory=" + ObjectCategory + ")");
        }
        // Loads only the page given by the request's page index; Data.Count is the rows on this
        // page and Data.DataCount is used below for the total.
        using (AdvData Data = ObjectHandler.Loads(User, RunOption, AOC, Code.GetPageIndex(BaseDetail.GetList())))
        {
            foreach(AdvDataRow Obj in Data)
            {
                // Get Access Information for each Object
                var row = ObjectAccess(User, RunOption, Obj, GroupId, ProgramId, BaseDetail);
                // Copies every column of the access row into the object row, adding the rights,
                // rules and image fields the grid columns bind to.
                if (row != null)
                {
                    if (row.Columns != null)
                    {
                        foreach (string itm in row.Columns)
                        {
                            Obj.Add(itm, row[itm]);
                        }
                    }
                }
            }
            // Create Grid to Show Access List
            using (var Row = new AdvObjectItem("Access", ComponentType.Card))
            {
                Row.Items = new AdvObjectItems();
                // Program Id number
                var nm_Program = Row.Items.Add("ProgramId", ComponentType.Number);
                // Hidden numbers posted with the form; SaveUserAccess requires GroupId and
                // ObjectCount and reads ProgramId if present.
                nm_Program.Value = new ActionResult(ProgramId.ToString());
                nm_Program.ItemIsRequired = true;
                // Group Id number
                var nm_Group = Row.Items.Add("GroupId", ComponentType.Number);
                nm_Group.Value = new ActionResult(GroupId.ToString());
                nm_Group.ItemIsRequired = true;
                // Object Count number
                var nm_ObjCount = Row.Items.Add("ObjectCount", ComponentType.Number);
                // ObjectCount is the number of rows on this page, which is the count of indexed
                // fields SaveUserAccess walks, not the total row count.
                nm_ObjCount.Value = new ActionResult(Data.Count.ToString());
                nm_ObjCount.ItemIsRequired = true;
                // Paging links return to the search route with the same group and program, and use
                // the total count to size the pages.
                using (UltraPaging UP = new UltraPaging(true, Application.MaxRowCount, UltraUrl.Combine(BaseUrl,"/search/?GroupId="+GroupId+"&ProgramId="+ProgramId),"","",Data.DataCount))
                {
                    Row.Items.Add(AccessGrid(User, RunOption, UP, Data,true));
                    return ElementCompiler.Compile(User, RunOption, Row, RunOption.DrawOption,BaseDetail.GetList());
                }
            }
        }
    }

    /// <summary>
    /// Get Access Information
    /// </summary>
    /// <param name="User">Who is Online</param>
    /// <param name="RunOption">Run Option</param>
    /// <param name="Object">Object Identifier</param>
    /// <param name="GroupId">Group Id</param>
    /// <param name="ProgramId">Program Id</param>
    /// <param name="BaseDetail">Input Parameter</param>
    public static AdvDataRow ObjectAccess(AdvUser User, RunOption RunOption, AdvDataRow Object, int GroupId, int ProgramId, Parameters BaseDetail)
    {
        // Each right becomes "1" for a true stored value, "0" for a literal "false", and stays ""
        // when no access record exists or the value is neither.
        string V = "";
        string I = "";
        string E = "";
        string D = "";
        // Without an object id there is nothing to look up, so an empty row is returned and the
        // caller adds no columns.
        if (Object["ObjectId"] == null || string.IsNullOrEmpty(Object["ObjectId"].ToString()))
        {
            return new AdvDataRow();
        }

        // Get Access Information for Group Id
        using (var Acc = UserAccessHandler.Load(User, RunOption, ProgramId, GroupId, Object["ObjectId"].ToString()))
        {
            // Only the first record for this program, group and object is read.
            if (Acc.Read())
            {
                // Example: a stored "True" gives V "1"; a stored "False" fails CheckBoolean but
                // matches "false" ignoring case, giving "0".
                if (Code.CheckBoolean(Acc["CanView"].ToString()))
                {
                    V = "1";
                }
                else if (string.Equals(Acc["CanView"].ToString(),"false",StringComparison.OrdinalIgnoreCase))
                {
                    V = "0";
                }
                if (Code.CheckBoolean(Acc["CanInsert"].ToString()))
                {
                    I = "1";
                }
                else if (string.Equals(Acc["CanInsert"].ToString(), "false", StringComparison.OrdinalIgnoreCase))
                {
                    I = "0";
                }
                if (Code.CheckBoolean(Acc["CanEdit"].ToString()))
                {
                    E = "1";
                }
                else if (string.Equals(Acc["CanEdit"].ToString(), "false", StringComparison.OrdinalIgnoreCase))
                {
                    E = "0";
                }
                if (Code.CheckBoolean(Acc["CanDelete"].ToString()))
                {
                    D = "1";
                }
                else if (string.Equals(Acc["CanDelete"].ToString(), "false", StringComparison.OrdinalIgnoreCase))
                {
                    D = "0";
                }
            }
        }
        // Check Image
        string Img = "";
        if (Object["ObjectImg"] != null && Object["ObjectImg"].ToString() != "")
        {
            Img = Object["ObjectImg"].ToString();
        }
        // Resolves the object's icon from its own image path, falling back by object name when the
        // path is empty.
        var img = Application.DefaultIcon(User, RunOption, Img,Object["ObjectName"].ToString(), "");

        // The title is passed through the user's language so the grid shows a translated object
        // title.
        var row = new AdvDataRow()
        {
            { "ObjectId", Object["ObjectId"].ToString() },
            { "ObjectName", Object["ObjectName"].ToString()},
            { "ObjectTitle", User.Language.GetString(Object["ObjectTitle"].ToString()) },
            { "ImgSrc", img },
        };
        
        // The rules HTML is rendered per object here and carried in the row as text for the hidden
        // rules row.
        var iRules =ShowRules(User, RunOption, BaseDetail, ProgramId, Object["ObjectId"].ToString(), GroupId).ToString();
        row.Add("Rules", iRules);
        // IsRules is true when the rules text is not empty.
        row.Add("IsRules", !string.IsNullOrEmpty(iRules));
        // Each right is stored twice, as Can* and Check*, both with the same value.
        row.Add("CanView", V);
        row.Add("CheckView", V);
        row.Add("CanInsert", I);
        row.Add("CheckInsert", I);
        row.Add("CanEdit", E);
        row.Add("CheckEdit", E);
        row.Add("CanDelete", D);
        row.Add("CheckDelete", D);

        return row;
    }

    /// <summary>
    /// Compile Object Rules
    /// </summary>
    /// <param name="User">Who is Online</param>
    /// <param name="RunOption">Run Option</param>
    /// <param name="BaseDetail">Input Parameter</param>
    /// <param name="ProgramId">Program Identifier</param>
    /// <param name="ObjectId">Object Identifier</param>
    /// <param name="GroupId">Group Identifier</param>
    public static ActionResult ShowRules(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, string ObjectId, int GroupId)
    {
        // One SQL option is shared by all the per-rule queries below and disposed after them.
        using (SqlOption SQLOption = new SqlOption(SqlSource.SQLConnection))
        {
            using (AdvData Data = ObjectRuleHandler.Loads(User, RunOption, ObjectId))
            {
                // The result starts with the page header content and rule switches are appended
                // only when the object has rules.
                ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
                if (Data.Count > 0)
                {
                    foreach (var itm in Data)
                    {
                        string RuleId = itm["ObjectRuleId"].ToString();

                        // Reads the CanUse flag of this rule for the group and program from
                        // ProgramRules, one query per rule.
                        var Rs = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SQLOption, "Select CanUse From ProgramRules where (ObjectRuleId=" + RuleId + ")and(GroupId=" + GroupId + ")and(ProgramId=" + ProgramId + ")", "CanUse");
                        string Use = "";
                        // A found value maps to "1" or "0" like the rights in ObjectAccess;
                        // NotFound leaves "" and any other failure gives "Error".
                        if (Rs.ResultType == ResultType.Successful)
                        {
                            if (Code.CheckBoolean(Rs.ToString()))
                            {
                                Use = "1";
                            }
                            else if (Rs.ToString().ToLower() == "false")
                            {
                                Use = "0";
                            }
                        }
                        else if (Rs.ResultType != ResultType.NotFound)
                        {
                            Use = "Error";
                        }
                        // The CanUse value is added to the rule row so the switch below can bind
                        // to it.
                        itm.Add("CanUse", Use);
                    }
                    using (var rl = new AdvObjectItem("Rule", ComponentType.Repeater))
                    {
                        rl.Items = new AdvObjectItems();
                        rl.Data = Data;
                        // Each switch is named "Rule_<GroupId>_<ObjectRuleId>", the shape
                        // SaveUserAccess strips to recover the rule id.
                        var rl_0 = rl.Items.AddByDivision("Rule_" + GroupId + "_[ObjectRuleId]", ComponentType.CheckBox, "sp-c-2");
                        rl_0.AddAttribute(ItemAttribute.DataType, HtmlCheckBoxType.OnOff.ToString());
                        rl_0.Class.Append("sp-c-2 sp-center sp-p-2 sp-border sp-m-2 sp-bg-white");
                        rl_0.ItemMode = InputMode.Add;
                        rl_0.FieldName = "CanUse";
                        Result.Append(ElementCompiler.Compile(User, RunOption, rl, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
                // An object with no rules yields only the header part of the result.
                return Result;
            }
        }
    }

    /// <summary>
    /// Show User and Group to give access
    /// </summary>
    /// <param name="User">Who is Online</param>
    /// <param name="RunOption">Run Option</param>
    /// <param name="BaseDetail">Input Parameters</param>
    public static ActionResult ShowUserGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Delegates user selection to the platform, sending the choice to the search route.
        return Platform.SelectUser(User, RunOption, "/admin/access/search/", BaseDetail.GetList());
    }

    public static ActionResult SelectProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The platform's program picker posts back to BaseUrl, where Draw reads the chosen
        // ProgramId for admin group users.
        var Result = Platform.SelectProgram(User, RunOption, BaseUrl, BaseDetail.GetList());
        // Page Links
        using (var links = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            links.Items = new AdvObjectItems();
            var back = links.Items.Add("back", ComponentType.Input, HtmlButtonType.Button);
            back.Action = User.CreateUrl(RunOption, BaseUrl);
            back.Title = new AdvObjectPart(User.Title(Titles.Back));
            back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/access/program/", User.Title(Titles.Access), Result, "Access", "", "", links, BaseDetail);
        }
    }

    /// <summary>
    /// Save and Update Access to Object
    /// </summary>
    /// <param name="User">Who is Online</param>
    /// <param name="RunOption">Run Option</param>
    /// <param name="BaseDetail">Input Options</param>
    public static ActionResult SaveUserAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Check Access
        if (!RunOption.CheckAccess(User, AccessRole.Save))
        {
            // Denied saves are logged with the user id before the notice is returned.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.AccessDenied, "SaveAccess", Application.Message(Messages.AccessDenied), "User:" + User.UserId.ToString());
            return JavaScript.ShowNotice(User, LogType.Alert, Titles.Save, Messages.AccessDenied, "", "");
        }
        //Check Request Parameters
        if (!(Application.CheckParam(BaseDetail.GetList(), new string[] { "ObjectCount", "GroupId"}, out ActionMessage Msg)))
        {
            // ObjectCount and GroupId must both be present; the message names what is missing.
            return JavaScript.ShowNotice(User, LogType.Worring, Titles.Update, Messages.InvalidRequest, Msg.Note.ToString(), "");
        }
        int ObjectCount;
        int GroupId;
        // Both values must be integers; either one failing returns the invalid request notice.
        if (!(int.TryParse(BaseDetail["ObjectCount"].ToString(), out ObjectCount) && int.TryParse(BaseDetail["GroupId"].ToString(), out GroupId)))
        {
            return JavaScript.ShowNotice(User, LogType.Worring, Titles.Update, Messages.InvalidRequest, "", "");
        }
        // Each object in the form posts its own fields, so the count cannot exceed the posted parameters
        if (ObjectCount < 0 || ObjectCount > BaseDetail.Count)
        {
            return JavaScript.ShowNotice(User, LogType.Worring, Titles.Update, Messages.InvalidRequest, "", "");
        }
        // Holds one result per posted object so the outcome can be counted after all saves run.
        SqlResult[] Res = new SqlResult[ObjectCount];
        // Save and Update for Objects in a form
        int ProgramId = User.Program(RunOption).ProgramId;
        if (!BaseDetail.IsNullOrEmpty("ProgramId"))
        {
            if (User.Program(RunOption).ProgramId == 0 || BaseDetail["ProgramId"].ToString() == "")
            {
                int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
            }
        }
        // Row i reads fields suffixed "_i", the names AccessGrid gives each row; with ObjectCount
        // 3 it reads suffixes 0, 1 and 2.
        for (int i = 0; i < ObjectCount; i++)
        {
            using UserAccess obj = new()
            {
                UserId = GroupId
            };
            // A missing or non-numeric ObjectId_i leaves ObjectId at its default value and the
            // save still runs.
            if (int.TryParse(BaseDetail["ObjectId_" + i]?.ToString(), out int ObjectId))
            {
                obj.ObjectId = ObjectId;
            }
            obj.ProgramId = ProgramId;
            // A missing switch field becomes an empty string and then false, so unchecked rights
            // are saved as denied.
            obj.CanView = Code.CheckBoolean(BaseDetail["CanView_" + i]?.ToString() ?? "");
            obj.CanInsert = Code.CheckBoolean(BaseDetail["CanInsert_" + i]?.ToString() ?? "");
            obj.CanEdit = Code.CheckBoolean(BaseDetail["CanEdit_" + i]?.ToString() ?? "");
            obj.CanDelete = Code.CheckBoolean(BaseDetail["CanDelete_" + i]?.ToString() ?? "");
            // Each object is saved separately; one failure does not stop the rest.
            Res[i] = UserAccessHandler.SaveAccess(User, RunOption, obj);
        }
        // Rule fields are saved whatever the object results were, and they do not count toward the
        // message below. For example, "Rule_3_17" with GroupId 3 passes "17" as the RuleId.
        for (int i=0;i<BaseDetail.Count;i++)
        {
            // Any field whose name starts with "Rule" is saved; a field for another group, such as
            // "Rule_4_17" while GroupId is 3, keeps its whole name because Replace finds nothing.
            if (BaseDetail[i].Name.StartsWith("Rule"))
            {
                string RuleId = BaseDetail[i].Name.Replace("Rule_" + GroupId + "_", "");
                UserAccessHandler.SaveRules(User, RunOption, GroupId, RuleId, BaseDetail[i].ToString(), BaseDetail.GetList());
            }
        }
        // If Result of save are successful!!!
        int isall = 0;
        // isall counts successful saves and not counts the rest, so the two always add up to
        // ObjectCount.
        int not = 0;
        for (int i = 0; i < ObjectCount; i++)
        {
            if (Res[i].ResultType == ResultType.Successful)
            {
                isall = isall + 1;
            }
            else
            {
                not = not + 1;
            }
        }
        // With ObjectCount 0 both counters are 0, so this success branch is taken.
        if (isall == ObjectCount)
        {
            return new ActionResult(User.Message(Messages.Successful) + JavaScript.ShowNotice(User, LogType.Successful, Titles.Successful, Messages.Successful, "", ""));
        }
        else if (not == ObjectCount)
        {
            // All saves failed gives an error notice; a mix, such as 2 of 3 succeeding, gives the
            // warning branch below.
            return new ActionResult(User.Title(Titles.Save) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Save), User.Message(Messages.NotSaved), ""));
        }
        else
        {
            return new ActionResult(User.Title(Titles.Update) + JavaScript.ShowNotice(LogType.Worring, User.Title(Titles.Update), User.Message(Messages.NotSaved), ""));
        }
    }


    /// <summary>
    /// Show Used Objects and Access Went them
    /// </summary>
    /// <param name="User">Who is Online</param>
    /// <param name="RunOption">Run Option</param>
    /// <param name="BaseDetail">Input Parameters</param>
    public static ActionResult AnalyzeAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Shows program log entries in a grid, spreading each entry's JSON log text into columns
        // so fields such as UserId or ObjectName can fill the matching columns.
        using (var Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            var Row_N = Grid.Items.Add("Row", ComponentType.Column);
            Row_N.Title = new AdvObjectPart(User.Title(Titles.Row));
            Row_N.Value = new ActionResult("[inc(_Index)]");
            Row_N.ItemWidth = 35;
            Row_N.Class.Append("sp-center");
            var col = Grid.Items.Add("logdate", ComponentType.Date);
            col.Title = new AdvObjectPart(User.Title(Titles.Date));
            col.ItemWidth = 100;
            col.FieldType = FieldType.Date;
            col = Grid.Items.Add("UserId", ComponentType.Column);
            col.Title = new AdvObjectPart(User.Title(Titles.User));
            col.ItemWidth = 70;
            col = Grid.Items.Add("ParentId", ComponentType.Column);
            col.Title = new AdvObjectPart(User.Title(Titles.Owner));
            col.ItemWidth = 70;
            col = Grid.Items.Add("Parent", ComponentType.Column);
            col.Title = new AdvObjectPart(User.Title(Titles.Owner));
            col.ItemWidth = 100;
            col = Grid.Items.Add("ProgramId", ComponentType.Column);
            col.Title = new AdvObjectPart(User.Title(Titles.Program));
            col.ItemWidth = 70;
            col = Grid.Items.Add("ObjectName", ComponentType.Column);
            col.Title = new AdvObjectPart(User.Title(Titles.Name));
            col.ItemWidth = 100;
            col = Grid.Items.Add("ActProgram", ComponentType.Column);
            col.Title = new AdvObjectPart(User.Title(Titles.Program));
            col.ItemWidth = 70;            
            // Access Parameter
            col = Grid.Items.Add("Access", ComponentType.Input, HtmlButtonType.Button);
            // Opens the quick access view for the row's object name, sized by the X and Y
            // attributes below.
            col.ItemWidth = 35;
            col.Action = User.CreateUrl(RunOption, BaseUrl, "/quick/?ObjectName=[ObjectName]");
            col.Title = new AdvObjectPart(User.Title(Titles.Access));
            col.AddAttribute(ItemAttribute.Displaytype,Ultra_Type.None.ToString());
            col.AddAttribute(ItemAttribute.X,0.8);
            col.AddAttribute(ItemAttribute.Y, 0.6);

            // Loads the program log with id 0 and empty filters.
            Grid.Data = ProgramLogHandler.Loads(User, RunOption, 0, "", "", "", "");
            // Separate LogText to columns
            foreach(AdvDataRow row in Grid.Data)
            {
                // Only text that is valid JSON is split; other rows keep their log text and show
                // empty in the parsed columns.
                string parm = row["LogText"].ToString().Trim();
                if (Code.CheckJson(parm)==true)
                {
                    // Each parsed name and value is added to the row, parsed with the user's
                    // number format.
                    using (var Arguments = JsonParser.Parser(parm, User.NumberFormat(RunOption), out _))
                    {
                        foreach(var arg in Arguments)
                        {
                            row.Add(arg.Name, arg.Value);
                        }
                    }
                }
            }

            // Page Links
            using (var links = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                links.Items = new AdvObjectItems();
                col = links.Items.Add("back", ComponentType.Input, HtmlButtonType.Button);
                col.Action = User.CreateUrl(RunOption, BaseUrl);
                col.Title = new AdvObjectPart(User.Title(Titles.Back));
                col.Image = User.CreateIcon(RunOption,"/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "Access", "", "", links,BaseDetail);
            }
        }
    }

    public static ActionResult RefreshAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A missing ObjectId stops the request here, even when an ObjectName is given.
        if (BaseDetail["ObjectId"] == null)
        {
            return JavaScript.ShowNotice(User, LogType.Worring, Titles.Access, Messages.InvalidRequest, "", "");
        }
        // A numeric ObjectId with a registered action clears that action's cached accesses and
        // returns; otherwise the object name is tried next.
        if (int.TryParse(BaseDetail["ObjectId"].ToString(), out int ObjectId))
        {
            ActionItem Act = Application.Actions.GetByObjectId(ObjectId);
            if (Act != null)
            {
                if (Act.Accesses != null)
                {
                    Act.Accesses.Clear();
                }
                return JavaScript.ShowNotice(User, LogType.Alert, Titles.Access, Messages.AccessRefresh, "", "");
            }
        }
        // Without an ObjectName there is no second way to find the action, so a no-selection
        // notice is returned.
        if (!BaseDetail.IsNullOrEmpty("ObjectName"))
        {
            // Looks in the user's program first, then in program 0; for example a name registered
            // only for program 0 is found by the second lookup.
            ActionItem Act = Application.Actions.GetAction(User.ProgramId, BaseDetail["ObjectName"].ToString());
            if (Act == null)
            {
                Act = Application.Actions.GetAction(0, BaseDetail["ObjectName"].ToString());
            }
            if (Act != null)
            {
                // Actions owned by the platform program also get ActionId -1 before their accesses
                // are cleared.
                if (Act.ActProgram == Platform.PlatformId)
                {
                    Act.ActionId = -1;
                }
                if (Act.Accesses != null)
                {
                    Act.Accesses.Clear();
                }
                return JavaScript.ShowNotice(User, LogType.Alert, Titles.Access, Messages.AccessRefresh, "", "");
            }
            else
            {
                return JavaScript.ShowNotice(User, LogType.Worring, Titles.Access, Messages.ObjectNotFound, "", "");
            }
        }
        else
        {
            return JavaScript.ShowNotice(User, LogType.Worring, Titles.Access, Messages.NoSelectedObject, "","");
        }
    }

    public static ActionResult DeleteNotUse(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Runs both deletions in order; each appends its result text only on success, and the
        // returned result is marked successful either way.
        var Result = new ActionResult(ResultType.Successful);
        // Removes access rows by object ids through the handler; the second call below does the
        // same by user ids.
        var Res = UserAccessHandler.DeleteByObjectIdNot(User, RunOption);
        if (Res.ResultType==ResultType.Successful)
        {
            Result.Append("Not Object" + Res.ToString());
        }
        Res = UserAccessHandler.DeleteByUserIdNot(User, RunOption);
        if (Res.ResultType == ResultType.Successful)
        {
            Result.Append("Not User" + Res.ToString());
        }
        return Result;
    }
    public static ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        // Shows the settings page registered under "Access" by InitialAccessSetting, with a Back
        // link to BaseUrl.
        var Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Access");
        using (var links = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            links.Items = new AdvObjectItems();
            var back = links.Items.Add("Back", ComponentType.Input, HtmlButtonType.Button);
            back.Action = User.CreateUrl(RunOption, BaseUrl);
            back.Title = new AdvObjectPart(User.Title(Titles.Back));
            back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/Access/setting/", User.Title(Titles.Setting), Result, "", "", "", links, BaseDetail);
        }
    }

    /// <summary>
    /// Initial Access Setting Items
    /// </summary>
    public static void InitialAccessSetting()
    {
        // Registers the "Access" application settings page, which Setting later shows by the same
        // name.
        ProgramSettingPage Page = Application.SettingPages.Add(SettingType.Application, ActionCategory.Setting, "Access", "Access", "Access");
        // The option list stores enum names, such as "AccessPermission", as the values for
        // AppAccessType.
        var typ = Page.Add("AppAccessType", Titles.AccessType, ComponentType.OptionList);
        typ.AddData("Access", nameof(AccessType.Access));
        typ.AddData("Permission", nameof(AccessType.Permission));
        typ.AddData("AccessPermission", nameof(AccessType.AccessPermission));
        typ.AddAttribute(ItemAttribute.Width, "6");
    }
    /// <summary>
    /// Root of every URL built in this class; the static initializer runs before the field is first
    /// read, so its place at the end does not matter.
    /// </summary>
    private static string BaseUrl = "/admin/access/";
}
