/*
 * Serves the administration pages that show and change the rights each user group has on program
 * objects: view, insert, edit and delete flags in UserAccess, plus per-rule CanUse flags in
 * UserRules. Initial registers ManageAccess as the action's handler and adds the Access settings
 * page. ManageAccess resolves the program, then sends the request by its sub-action to a display,
 * save, delete, analysis or refresh handler. Display handlers query Objects or the group list,
 * merge in each row's rights through ObjectAccess and the rule checkboxes through ShowRules, and
 * render a grid from AccessGrid whose buttons post back to the quick, detail and refresh
 * sub-actions. Save handlers write through SaveAccess and SaveRules, which update the row matched
 * by object or rule, group and program, or insert one when none matches.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// A static class with no per-request state: every handler receives the user, the run options and
/// the request fields as arguments, and the only shared value is BaseUrl. Handlers return
/// ActionResult HTML or notice scripts, while SaveAccess and SaveRules return SqlResult so that
/// their callers can count successes.
/// </summary>
public static class AccessManage
    {
        /// <summary>
        /// Registers the access-management action with the application, then the Access settings
        /// page. ManageAccess is passed as the handler, so every request for this action enters
        /// there.
        /// </summary>
        public static void Initial()
        {
            // Every registration carries these four fixed action types; Setting is the only type
            // added conditionally below.
            List<ActionType> Type = new List<ActionType>();
            Type.Add(ActionType.Systemic);
            Type.Add(ActionType.Base);
            Type.Add(ActionType.Protected);
            Type.Add(ActionType.Platform);
            // Setting is added only when the application access type is Access or
            // AccessPermission. Under any other access type, the action is registered without it.
            if (Application.AccessType == AccessType.Access || Application.AccessType == AccessType.AccessPermission)
            {
                Type.Add(ActionType.Setting);
            }


            // Application.Add returns the registered ActionItem, which then gets its language
            // title, an empty file help entry and the User category. The handler delegate and
            // BaseUrl tie incoming URLs to ManageAccess.
            ActionItem Action = Application.Add("platform.ManageAccess", "ManageAccess", ManageAccess, Type.ToArray(), SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "access.png");
            Action.ActTitle = new AdvObjectPart("language.ManageAccess");
            Action.SetHelp(HelpType.File,"", BoardingType.None, "");
            Action.ActionCategory = ActionCategory.User;

          
            // Registers the settings page under the key "Access". Setting later shows the page by
            // that same key, so the two strings must stay equal.
            InitialAccessSetting();

        }
        /// <summary>
        /// Entry point for every request of this action. It resolves the program to work on, stores
        /// it back into the request fields, then picks a sub-action from the URL and hands off. The
        /// show cases jump to the Show label, which draws the full page: a search form, one tab per
        /// user group, and the rights grid for the selected group.
        /// </summary>
        public static ActionResult ManageAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {

            int ProgramId = User.Program(RunOption).ProgramId;
            // Only admin-group users may choose another program through the ProgramId field.
            // int.TryParse writes 0 to ProgramId when the text does not parse, so a posted value
            // such as "abc" selects program 0 rather than keeping the user's own program.
            if (User.IsAdminGroup && BaseDetail["ProgramId"]!=null)
            {
                int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
            }

            // -1 can come from the user's program or from an admin posting ProgramId=-1. In both
            // cases no page is drawn and only the error message is returned.
            if (ProgramId == -1)
            {
                return new ActionResult(User.Message(Messages.ErrorFindProgram));
            }

            // Writing the resolved id back lets later code that reads BaseDetail["ProgramId"],
            // such as SaveUserAccess and SaveRules, see the value chosen here instead of the raw
            // request value.
            BaseDetail.AddReplace("ProgramId", ProgramId.ToString(), FieldType.nvarchar);
            

            // The returned key is compared with names that match the path segments of URLs built
            // in this class, for example "quick" for /admin/access/quick/ and "analyze" for
            // /admin/access/analyze/. Any key not listed gets ErrorNotFindAction.
            string GroupId = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
            switch (GroupId)
            {
                case "": goto Show;
                case "show": goto Show;
                case "save": return SaveUserAccess(User, RunOption, BaseDetail);
                case "group": goto Show;
                case "user": return ShowUserGroup(User, RunOption, BaseDetail);
                case "quick": return ShowQuick(User, RunOption, BaseDetail, ProgramId);
                case "search":
                    // A search that is not an Action request draws the whole page, with the grid
                    // inside the active tab. An Action request gets only the grid fragment
                    // returned by ShowUserAccess.
                    if (RunOption.ActType != ActType.Action) goto Show;
                    return ShowUserAccess(User, RunOption, BaseDetail, ProgramId);
                case "analyze": return AnalyzeAccess(User, RunOption, BaseDetail);
                case "detail": return DetailAccess(User, RunOption, BaseDetail);
                case "refresh": return RefreshAccess(User, RunOption, BaseDetail);
                case "program":return SelectProgram(User,RunOption,BaseDetail);
                case "setting": return Setting(User, RunOption, BaseDetail, ProgramId);
                default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            }
        // From here GroupId holds the selected user group instead of the sub-action. A missing
        // GroupId is normalised to an empty string so the tab loop below can pick a default.
        Show:
            GroupId = "";
            if (BaseDetail["GroupId"] != null)
            {
                GroupId = BaseDetail["GroupId"].ToString();
            }
            BaseDetail.AddReplace("GroupId", GroupId, FieldType.nvarchar);

            // ObjectSearch is added empty when absent, so the search text box and later lookups
            // find the field.
            if (BaseDetail["ObjectSearch"] == null)
                BaseDetail.Add("ObjectSearch", "");

            ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail);
            

            // The search form holds a text box, a group filter, a search button and the group
            // tabs; ItemDataIndex and ItemTabIndex set the order of the first three. The form
            // posts to BaseUrl.
            using (AdvObjectItem SearchItem = new AdvObjectItem("Search", ComponentType.Form))
            {
                SearchItem.Action = User.CreateUrl(RunOption, BaseUrl);
                SearchItem.Items = new AdvObjectItems();
                SearchItem.AddAttribute(ItemAttribute.AutoTabIndex, true);

                AdvObjectItem SearchText = SearchItem.Items.Add("ObjectSearch", ComponentType.TextBox);
                SearchText.Title = new AdvObjectPart(User.Title(Titles.Text));
                if (BaseDetail["ObjectSearch"] != null)
                {
                    SearchText.Value = new ActionResult(BaseDetail["ObjectSearch"].ToString());
                }
                SearchText.AddAttribute(ItemAttribute.ColCount, 6);
                SearchText.ItemDataIndex = 0;
                SearchText.ItemTabIndex = 0;

                AdvObjectItem SearchGroup = SearchItem.Items.Add("ObjectGroup", ComponentType.Select);
                SearchGroup.Title = new AdvObjectPart(User.Title(Titles.Group));
                if (BaseDetail["ObjectGroup"] != null)
                {
                    SearchGroup.Value = new ActionResult(BaseDetail["ObjectGroup"].ToString());
                }
                // The filter lists the business's user groups. The Value and Title attributes name
                // the GroupId and GroupTitle columns of that data as the option value and text.
                // The chosen value arrives as ObjectGroup, and ShowUserAccess then keeps only
                // objects whose ObjectGroup column equals it.
                SearchGroup.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
                SearchGroup.AddAttribute(ItemAttribute.Value, "GroupId");
                SearchGroup.AddAttribute(ItemAttribute.Title, "GroupTitle");
                SearchGroup.AddAttribute(ItemAttribute.ColCount,6);
                SearchGroup.ItemDataIndex = 1;
                SearchGroup.ItemTabIndex = 1;

             
                AdvObjectItem Button = SearchItem.Items.Add("Button", ComponentType.Button, HtmlButtonType.Form);
                Button.Title = new AdvObjectPart(User.Title(Titles.Search));
                // The search button keeps the currently selected GroupId in its URL, so a search
                // reloads the same tab.
                Button.Action = User.CreateUrl(RunOption, "/search/?GroupId=" + GroupId);
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                Button.Class.Append("sp-btn-search");
                Button.ItemDataIndex = 3;
                Button.ItemTabIndex = 3;

                AdvObjectItem Groups = SearchItem.Items.Add("Groups", ComponentType.TabList);
                Groups.Items = new AdvObjectItems();
                // With no groups, the tab list stays empty and no grid is drawn.
                if (User.Business(RunOption).Groups != null && User.Business(RunOption).Groups.Count > 0)
                {
                    // When no group was requested, the first group becomes the active one and is
                    // written back to BaseDetail, because ShowUserAccess reads GroupId from there.
                    // For example, with groups whose ids are 3 and 7 and no GroupId posted,
                    // GroupId becomes "3" and the first tab opens.
                    if (String.IsNullOrEmpty(GroupId))
                    {
                        GroupId = User.Business(RunOption).Groups.GetIndex(0).GroupId.ToString();
                        BaseDetail.AddReplace("GroupId", GroupId, FieldType.nvarchar);
                    }
                    foreach (var Group in User.Business(RunOption).Groups)
                    {
                        AdvObjectItem Project = Groups.Items.Add(Group.GroupName, ComponentType.Tab);
                        Project.Title = new AdvObjectPart(Group.GroupTitle);
                        Project.AddAttribute(ItemAttribute.ClassTitle, "sp-tab-item-small");
                        // Ids are compared as strings. Only the matching tab runs ShowUserAccess,
                        // so the grid query runs for a single group per page load, however many
                        // tabs there are.
                        if (Group.GroupId.ToString() == GroupId)
                        {
                            Project.Value = ShowUserAccess(User, RunOption, BaseDetail, ProgramId);
                            Project.AddAttribute(ItemAttribute._Active, true);
                        }
                        // Each tab's link points at the search sub-action with that group's id and
                        // the user's own program id, not the ProgramId resolved above.
                        Project.Action = User.CreateUrl(RunOption, "/search/?GroupId=" + Group.GroupId.ToString() + "&ProgramId=" + User.Program(RunOption).ProgramId.ToString());
                        Project.AddAttribute(ItemAttribute.Type, HtmlTabType.Form);

                    }
                }

                // Compiling the form yields the HTML that becomes the page body passed to ShowPage
                // below.
                Result = ElementCompiler.Compile(User, RunOption, SearchItem, RunOption.DrawOption, BaseDetail);
            }
            using (AdvObjectItem _pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                _pageLinks.Items = new AdvObjectItems();

                AdvObjectItem _Back = _pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                _Back.Action = User.CreateUrl(RunOption, "/admin/user/");
                _Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                _Back.Image = new AdvObjectImage("Back.png");


                _Back = _pageLinks.Items.Add("Permission", ComponentType.Button);
                _Back.Action = User.CreateUrl(RunOption, "/admin/Permission/");
                _Back.Title = new AdvObjectPart(User.Title(Titles.Permission));
                _Back.Image = new AdvObjectImage("Permission.png");

                _Back = _pageLinks.Items.Add("Analyze", ComponentType.Button);
                _Back.Action = User.CreateUrl(RunOption, "/admin/access/analyze/");
                _Back.Title = new AdvObjectPart(User.Title(Titles.Analyze));
                _Back.Image = new AdvObjectImage("Analyze.png");

                // The Program button, which leads to SelectProgram, appears only for users whose
                // own program id is 0.
                if (User.Program(RunOption).ProgramId == 0)
                {
                    _Back = _pageLinks.Items.Add("Program", ComponentType.Button);
                    _Back.Action = User.CreateUrl(RunOption, "/admin/access/program/");
                    _Back.Title = new AdvObjectPart(User.Title(Titles.Program));
                    _Back.Image = new AdvObjectImage("program.png");
                }
              
                // ShowPage wraps the compiled form with the Access title and the toolbar built
                // here.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), Result, "Access", "/admin/access/setting/", "", _pageLinks, BaseDetail);
            }
        }
        
        /// <summary>
        /// Builds, without rendering, the editable rights grid shared by the group view and the
        /// quick view. Rows come from Data. With IsObject true, each row is titled by ObjectTitle
        /// (object rows from ShowUserAccess); with false, by GroupTitle (group rows from
        /// ShowQuick). Item names holding [_index] or [_Index] are per-row placeholders, giving
        /// field names of the form CanView_{index}, which is the form SaveUserAccess and
        /// SaveQuickAccess read back. The grid's buttons call the save, delete, clear, detail and
        /// refresh sub-actions.
        /// </summary>
        private static AdvObjectItem AccessGrid(AdvUser User, RunOption RunOption, UltraPaging Paging, AdvData Data, bool IsObject)
        {
            AdvObjectItem GridItem = new AdvObjectItem("Grid", ComponentType.Grid);

            GridItem.Items = new AdvObjectItems();
            GridItem.Data = Data;
            GridItem.AddAttribute(ItemAttribute.ClassContainer, "sp-c-12");
            GridItem.ItemMode = InputMode.Editable;
            GridItem.AddAttribute(ItemAttribute.Form_Action, "/admin/access/quick/");

            // Paging attributes are set only when the caller asks for paging. From the second page
            // on, _RowStart is the number of rows on earlier pages: with MaxRowCount 20 and
            // PageIndex 3 it is 20 * 2 = 40.
            if (Paging.IsPaging)
            {
                GridItem.AddEvent(ItemEvent.OnPaging, Paging.PagingUrl);
                GridItem.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                if(Paging.PageIndex> 1)
                    GridItem.AddAttribute(ItemAttribute._RowStart, Application.MaxRowCount * (Paging.PageIndex - 1));
            }

            AdvObjectItem Row = GridItem.Items.Add("Row", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));
            Row.Value = new ActionResult("[inc(_Index)]");
            Row.ItemWidth = 35;

            AdvObjectItem Img = GridItem.Items.Add("Image", ComponentType.Icon);
            Img.Title = new AdvObjectPart(User.Title(Titles.Image));
            Img.ItemWidth = 35;

           

            AdvObjectItem Title;
            if (IsObject)
            {
                Title = GridItem.Items.Add("ObjectTitle", ComponentType.Label);
                Title.Title = new AdvObjectPart(User.Title(Titles.Title));
                Title.ItemWidth = 100;
            }
            else
            {
                Title = GridItem.Items.Add("GroupTitle", ComponentType.Label);
                Title.Title = new AdvObjectPart(User.Title(Titles.Name));
                Title.ItemWidth = 100;
            }
           
            // Each right is a three-state checkbox, bound by FieldName to the column that
            // ObjectAccess fills with "1", "0" or an empty string. The column header holds the
            // label and a checkbox of its own.
            AdvObjectItem View = GridItem.Items.Add("CanView_[_index]", ComponentType.CheckBox,HtmlCheckBoxType.Triple);
            View.FieldName = "CanView";
            View.ItemMode = InputMode.Editable;
            View.ItemWidth = 70;
            View.Class.Append("sp-center");
            View.Title = new AdvObjectPart();
            View.Title.Items = new AdvObjectItems();
            AdvObjectItem Label = View.Title.Items.Add("Label", ComponentType.Label);
            Label.Value = new ActionResult(User.Title(Titles.CanView));
            AdvObjectItem Header = View.Title.Items.Add("CanViewHeader", ComponentType.CheckBox);
            Header.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Triple.ToString());

           
            // Insert, Edit and Delete repeat the View column pattern with their own field names
            // and titles.
            AdvObjectItem Insert = GridItem.Items.Add("CanInsert_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Triple);
            Insert.FieldName = "CanInsert";
            Insert.ItemMode = InputMode.Editable;
            Insert.ItemWidth = 70;
            Insert.Class.Append("sp-center");
            Insert.Title = new AdvObjectPart();
            Insert.Title.Items = new AdvObjectItems();
            Label = Insert.Title.Items.Add("Label", ComponentType.Label);
            Label.Value = new ActionResult(User.Title(Titles.CanInsert));
            Header = Insert.Title.Items.Add("CanInsertHeader", ComponentType.CheckBox, HtmlCheckBoxType.Triple);

           
            AdvObjectItem Edit = GridItem.Items.Add("CanEdit_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Triple);
            Edit.FieldName = "CanEdit";
            Edit.ItemMode = InputMode.Editable;
            Edit.ItemWidth = 70;
            Edit.Class.Append("sp-center");
            Edit.Title = new AdvObjectPart();
            Edit.Title.Items = new AdvObjectItems();
            Label = Edit.Title.Items.Add("Label", ComponentType.Label);
            Label.Value = new ActionResult(User.Title(Titles.CanEdit));
            Header = Edit.Title.Items.Add("CanEditHeader", ComponentType.CheckBox, HtmlCheckBoxType.Triple);

           
            AdvObjectItem Delete = GridItem.Items.Add("CanDelete_[_index]", ComponentType.CheckBox);
            Delete.FieldName = "CanDelete";
            Delete.ItemMode = InputMode.Editable;
            Delete.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Triple.ToString());
            Delete.ItemWidth = 70;
            Delete.Class.Append("sp-center");
            Delete.Title = new AdvObjectPart();
            Delete.Title.Items = new AdvObjectItems();
            Label = Delete.Title.Items.Add("Label", ComponentType.Label);
            Label.Value = new ActionResult(User.Title(Titles.CanDelete));
            Header = Delete.Title.Items.Add("CanDeleteHeader", ComponentType.CheckBox, HtmlCheckBoxType.Triple);

            // This button toggles the hidden divRules_[_Index] row further down, which holds the
            // rule checkboxes for the same grid row.
            AdvObjectItem SelectRules = GridItem.Items.Add("div_[_Index]", ComponentType.Button, HtmlButtonType.Ultra);
            SelectRules.Title = new AdvObjectPart(User.Title(Titles.Rule));
            SelectRules.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/DownArrow.png"));
            SelectRules.AddAttribute(ItemAttribute.Ultra_Role, "toggle");
            SelectRules.AddAttribute(ItemAttribute.Ultra_Target, "divRules_[_Index]");
            SelectRules.ItemWidth = 35;
            
            AdvObjectItem Save = GridItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Image= new AdvObjectImage(User.GetIcon(RunOption, "/images/save.png"));
            // The query string carries the row index and the row's ObjectId, ProgramId and
            // GroupId, the names SaveQuickAccess reads. The output goes to the hidden divSave row
            // of that grid row.
            Save.Action = new ActionResult("/save/?Index=[_index]&ObjectId=[ObjectId]&ProgramId=[ProgramId]&GroupId=[GroupId]");
            Save.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_Index]");
            Save.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
            Save.ItemWidth = 35;
            
            // Per-row delete is offered only when the current action grants CanDelete.
            // DeleteQuickAccess checks the same right again when the request arrives.
            if (RunOption.Access.CanDelete == true)
            {
                AdvObjectItem Delete2 = GridItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                Delete2.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Delete2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Delete.png"));
                Delete2.Action = User.CreateUrl(RunOption, "/admin/access/quick/delete/?Index=[_index]&ObjectId=[ObjectId]&ProgramId=[ProgramId]&GroupId=[GroupId]");
                Delete2.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
                Delete2.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                Delete2.ItemWidth = 35;
            }
           
            // Clear and Detail are offered only to the admin group, and Clear also needs
            // CanDelete, the same right ClearQuickAccess checks. Clear sends no row index, because
            // it affects every group of the object.
            if (User.IsAdminGroup)
            {
                if (RunOption.Access.CanDelete == true)
                {
                    AdvObjectItem Clear = GridItem.Items.Add("Clear", ComponentType.Button, HtmlButtonType.Ultra);
                    Clear.Title = new AdvObjectPart(User.Title(Titles.Clear));
                    Clear.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Delete.png"));
                    Clear.Action = User.CreateUrl(RunOption, "/admin/access/quick/clear/?ObjectId=[ObjectId]&ProgramId=[ProgramId]&GroupId=[GroupId]");
                    Clear.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
                    Clear.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    Clear.ItemWidth = 35;
                }

                AdvObjectItem Detail = GridItem.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Ultra);
                Detail.Title = new AdvObjectPart(User.Title(Titles.Detail));
                Detail.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/detail.png"));
                Detail.Action = User.CreateUrl(RunOption, "/admin/access/detail/?ObjectId=[ObjectId]");
                Detail.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                Detail.ItemWidth = 35;
            }

            AdvObjectItem ReFresh = GridItem.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Ultra);
            ReFresh.Title = new AdvObjectPart(User.Title(Titles.Refesh));
            ReFresh.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/refresh.png"));
            // Both ObjectId and ObjectName are sent, so RefreshAccess can fall back to a lookup by
            // name when the id finds no registered action.
            ReFresh.Action = User.CreateUrl(RunOption, "/admin/access/refresh/?ObjectId=[ObjectId]&ObjectName=[ObjectName]");
            ReFresh.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
            ReFresh.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            ReFresh.ItemWidth = 35;

            // Hidden per-row container whose value is the row's Rules column, the HTML built by
            // ShowRules. The Rule button toggles it.
            AdvObjectItem SelectRules2 = GridItem.Items.Add("divRules_[_Index]", ComponentType.GridRow);
            SelectRules2.Value = new ActionResult("[Rules]");
            SelectRules2.Class.Append("sp-none");

            
            // Empty hidden row that receives the output of Save, Delete, Clear and Refresh for its
            // grid row.
            AdvObjectItem Save2 = GridItem.Items.Add("divSave_[_index]", ComponentType.GridRow);
            Save2.Class.Append("sp-none");

            return GridItem;
        }
        /// <summary>
        /// Draws one page of objects with the rights of the group named by GroupId, for the given
        /// program. It builds a WHERE clause from the program, the search text and the object-group
        /// filter, runs a paged query on Objects, and merges each row with ObjectAccess. It then
        /// compiles hidden ProgramId, GroupId and ObjectCount fields plus the grid. These hidden
        /// fields and the indexed row fields are what SaveUserAccess reads when the form is posted.
        /// </summary>
        public static ActionResult ShowUserAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int ProgramId)
        {
      

            // A missing or empty GroupId is reported as ErrorEnoughColumn before any lookup.
            if (BaseDetail.IsNullOrEmpty("GroupId"))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Access), User.Message(Messages.ErrorEnoughColumn), "", "", "");
            }

            long UserGroupId;
            // A GroupId that does not parse as a long skips everything below and ends at the
            // ErrorConvertData note at the end of the method.
            if (Int64.TryParse(BaseDetail["GroupId"].ToString(), out UserGroupId))
            {
                // The group must exist in the business's group list; an unknown id gives
                // ErrorFindGroup.
                UserGroup Group = User.Business(RunOption).Groups[UserGroupId];
                if (Group == null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Access), User.Message(Messages.ErrorFindGroup), "", "", "");
                }
                ActionResult SqlWhere = new ActionResult(ResultType.Success);

                // The program sets the object scope. The platform program sees only its own
                // objects, and program 0 sees objects of program 0 or marked global. Any other
                // program sees its own objects with ObjectType at least 1 and ObjectAdmin set; for
                // example, ProgramId 12 gives (ProgramId=12)and(ObjectType>=1)and(ObjectAdmin=1).
                // Each branch leaves SqlWhere non-empty, which the query below needs because it
                // appends "and(Deleted=0)" directly.
                if (ProgramId == Platform.PlatformId)
                {
                    SqlWhere.Append("(ProgramId=" + Platform.PlatformId.ToString() + ")");
                }
                else if (ProgramId == 0)
                {
                    SqlWhere.Append("((ProgramId=0)or(ObjectGlobal=1))");
                }
                else
                {
                    SqlWhere.Append("(ProgramId=" + ProgramId.ToString() + ")and(ObjectType>=1)");
                    SqlWhere.Append("and(ObjectAdmin=1)");
                }

                if (!BaseDetail.IsNullOrEmpty("ObjectSearch"))
                {
                    // The search text is matched against name, title and URL, with single quotes
                    // doubled so the text stays inside the N'...' literal; for example, it's
                    // becomes it''s.
                    SqlWhere.Append("and((ObjectName Like N'%" + BaseDetail["ObjectSearch"]?.ToString().Replace("'", "''") + "%')or(ObjectTitle Like N'%" + BaseDetail["ObjectSearch"]?.ToString().Replace("'", "''") + "%')or(ObjectUrl Like N'%" + BaseDetail["ObjectSearch"]?.ToString().Replace("'", "''") + "%'))");
                }
                long ObjectGroup;
                // The object-group filter applies only when the value parses as a long; any other
                // value is ignored without an error.
                if (!BaseDetail.IsNullOrEmpty("ObjectGroup") && Int64.TryParse(BaseDetail["ObjectGroup"].ToString(), out ObjectGroup))
                {
                    SqlWhere.Append("and(ObjectGroup=" + ObjectGroup.ToString() + ")");
                }

            
                using (SqlOption Option = new SqlOption())
                {
                    // Code.GetPageIndex supplies the page number, and the page size is
                    // Application.MaxRowCount, the same value AccessGrid uses for its paging
                    // attributes.
                    using (SqlPaging SqlPaging = new SqlPaging(Code.GetPageIndex(BaseDetail), Application.MaxRowCount))
                    {
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, SqlPaging, "select ObjectId,ObjectName,ObjectTitle from Objects where " + SqlWhere.ToString() + "and(Deleted=0) Order by ObjectTitle"))
                        {
                            // Each object row on this page gets the group's rights, icon,
                            // translated title and rules HTML as extra columns. This costs further
                            // queries per row: one on UserAccess in ObjectAccess, and in ShowRules
                            // one for the rule list plus one per rule.
                            foreach (AdvDataRow ObjectRow in Data)
                            {
                                AdvDataRow Access = ObjectAccess(User, RunOption, ObjectRow, UserGroupId.ToString(), ProgramId,BaseDetail);
                                if (Access != null && Access.Columns != null)
                                {
                                    foreach (string Column in Access.Columns)
                                    {
                                        ObjectRow.Add(Column, Access[Column]);
                                    }
                                }
                            }
                            using (AdvObjectItem DivAccess = new AdvObjectItem("Access", ComponentType.Division))
                            {

                                DivAccess.Items = new AdvObjectItems();
                                // The hidden ProgramId carries the user's own program id, not the
                                // ProgramId parameter. ObjectCount is the number of rows on this
                                // page, which SaveUserAccess uses as the loop bound for
                                // ObjectId_i, CanView_i and the other indexed fields.
                                AdvObjectItem Data1 = DivAccess.Items.Add("ProgramId",ComponentType.Hidden);
                                Data1.Value = new ActionResult(User.Program(RunOption).ProgramId.ToString());
                                Data1.ItemIsRequired = true;
                                Data1 = DivAccess.Items.Add("GroupId", ComponentType.Hidden);
                                Data1.Value = new ActionResult(UserGroupId.ToString());
                                Data1.ItemIsRequired = true;
                                Data1 = DivAccess.Items.Add("ObjectCount", ComponentType.Hidden);
                                Data1.Value = new ActionResult(Data.Count.ToString());
                                Data1.ItemIsRequired = true;

                                // The pager receives Data.DataCount, not the page's row count. Its
                                // URL keeps the group id, so the next page shows the same group.
                                using (UltraPaging UltraPaging = new UltraPaging(true, Application.MaxRowCount, "/admin/access/search/?groupId=" + UserGroupId.ToString(),"","", Data.DataCount))
                                {
                                    DivAccess.Items.Add(AccessGrid(User, RunOption, UltraPaging, Data, true));
                                }

                                return ElementCompiler.Compile(User, RunOption, DivAccess, RunOption.DrawOption, BaseDetail);
                               
                            }
                        }
                    }
                }
            }

            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Access), User.Message(Messages.ErrorConvertData), "", "", "");
        }
        /// <summary>
        /// Builds the display row for one object and one group: the group's four rights from
        /// UserAccess, the icon, the translated title and the rules HTML. It returns an empty row
        /// when GroupId is empty. Callers copy whatever columns come back into their own row, so an
        /// empty row adds nothing.
        /// </summary>
        public static AdvDataRow ObjectAccess(AdvUser User, RunOption RunOption, AdvDataRow Object, string GroupId,int ProgramId,DetailList BaseDetail)
        {
            
            
            string CanView = "";
            string CanInsert = "";
            string CanEdit = "";
            string CanDelete = "";

            if (String.IsNullOrEmpty(GroupId))
            {
                return new AdvDataRow();
            }
            if (Object["ObjectId"] == null && String.IsNullOrEmpty(Object["ObjectId"].ToString()))
            {
                return new AdvDataRow();
            }
            using (SqlOption Option = new SqlOption())
            {
                // Group ids are stored in the UserId column of UserAccess. Only non-deleted rows
                // count, and top 1 keeps a single row should several match. When no row is found,
                // every right stays an empty string.
                using(AdvData Data= User.Business(RunOption).Query().ExecSQL(User,RunOption,Option,"Select top 1 CanView,CanInsert,CanEdit,CanDelete from UserAccess where (ObjectId="+Object["ObjectId"].ToString()+")and(UserId=" + GroupId + ")and(ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)"))
                {
                    if(Data.Read())
                    {
                        // Each flag becomes "1" when Code.CheckBoolean accepts the text, and "0"
                        // when the text is the word false in any letter case. Any other text
                        // leaves it empty, so the grid's three-state checkbox can show a right
                        // that was never set.
                        if (Code.CheckBoolean(Data["CanView"].ToString()))
                        {
                            CanView = "1";
                        }
                        else if( Data["CanView"].ToString().ToLower()=="false")
                        {
                            CanView = "0";
                        }

                        if (Code.CheckBoolean(Data["CanInsert"].ToString()))
                        {
                            CanInsert = "1";
                        }
                        else if (Data["CanInsert"].ToString().ToLower() == "false")
                        {
                            CanInsert = "0";
                        }

                        if (Code.CheckBoolean(Data["CanEdit"].ToString()))
                        {
                            CanEdit = "1";
                        }
                        else if (Data["CanEdit"].ToString().ToLower() == "false")
                        {
                            CanEdit = "0";
                        }

                        if (Code.CheckBoolean(Data["CanDelete"].ToString()))
                        {
                            CanDelete = "1";
                        }
                        else if (Data["CanDelete"].ToString().ToLower() == "false")
                        {
                            CanDelete = "0";
                        }
                    }
                }
            }

           
            string Icon = "";
            // ObjectImg is used when present. Application.DefaultIcon receives it together with
            // the object name and returns the final ImgSrc.
            if (Object["ObjectImg"] != null && Object["ObjectImg"].ToString() != "")
            {
                Icon = Object["ObjectImg"].ToString();
            }
            Icon = Application.DefaultIcon(User, RunOption, Icon, Object["ObjectName"].ToString(), "");
            AdvDataRow NewRow = new AdvDataRow();
            NewRow.Add("ObjectId", Object["ObjectId"].ToString());
            NewRow.Add("ObjectName", Object["ObjectName"].ToString());
            NewRow.Add("ObjectTitle", User.Language.GetString(Object["ObjectTitle"].ToString()));
            NewRow.Add("ImgSrc", Icon);

            // IsRules is true when ShowRules returned any text for this object.
            string Rules=ShowRules(User, RunOption, BaseDetail, ProgramId, Object["ObjectId"].ToString(), GroupId).ToString();
            NewRow.Add("Rules", Rules);
            NewRow.Add("IsRules", !String.IsNullOrEmpty(Rules));

            // Each right is stored twice, as CanX and CheckX, with the same value; the grid binds
            // the CanX names through FieldName.
            NewRow.Add("CanView", CanView);
            NewRow.Add("CheckView", CanView);
            NewRow.Add("CanInsert", CanInsert);
            NewRow.Add("CheckInsert", CanInsert);
            NewRow.Add("CanEdit", CanEdit);
            NewRow.Add("CheckEdit", CanEdit);
            NewRow.Add("CanDelete", CanDelete);
            NewRow.Add("CheckDelete", CanDelete);
       
            return NewRow;
        }
        /// <summary>
        /// Returns the rule checkboxes for one object and one group, starting from the page header
        /// result. For each non-deleted rule of the object, it reads the group's CanUse from
        /// UserRules for the given program, adds it to the rule row and appends one compiled
        /// section holding a three-state checkbox. With no rules, only the header result comes
        /// back.
        /// </summary>
        public static ActionResult ShowRules(AdvUser User, RunOption RunOption, DetailList BaseDetail, int ProgramId, string ObjectId, string GroupId)
        {
            using (SqlOption Option = new SqlOption())
            {
           
                using (AdvData ObjectRules= User.Business(RunOption).Query().ExecSQL(User,RunOption,Option,"Select ObjectRuleId,RuleTitle from ObjectRules where (ObjectId="+ObjectId+")and(Deleted=0)"))
                {
                    ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail);
                    if (ObjectRules.Count > 0)
                    {
                        foreach(AdvDataRow ObjectRule in ObjectRules)
                        {
                            string ObjectRuleId = ObjectRule["ObjectRuleId"].ToString();
                    
                            // CanUse becomes "1" or "0" by the same test ObjectAccess uses. It
                            // stays empty when the scalar query reports EmptyData, and becomes
                            // "Error" for any other failed result.
                            SqlResult CanUse = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,Option,"Select CanUse From UserRules where (ObjectRuleId=" + ObjectRuleId + ")and(UserId="+GroupId+")and(ProgramId=" + ProgramId.ToString() + ")", "CanUse");
                            string _CanUse = "";
                            if (CanUse.ResultType == ResultType.Success)
                            {
                                if (Code.CheckBoolean(CanUse.ToString()))
                                {
                                    _CanUse = "1";
                                }
                                else if (CanUse.ToString().ToLower() == "false")
                                {
                                    _CanUse = "0";
                                }
                            }
                            else if (CanUse.ResultType != ResultType.EmptyData)
                            {
                                _CanUse = "Error";
                            }

                            ObjectRule.Add("CanUse", _CanUse);
                            using (AdvObjectItem DivAccess = new AdvObjectItem("Rule", ComponentType.Section))
                            {
                                DivAccess.Items = new AdvObjectItems();
                                DivAccess.Data = ObjectRules;

                                // The checkbox name is Rule_{GroupId}_{ObjectRuleId}, for example
                                // Rule_5_12 for group 5 and rule 12. The save handlers strip the
                                // Rule_{UserId}_ prefix to get the rule id back, so this format
                                // must match theirs.
                                AdvObjectItem Edit = DivAccess.Items.AddByDivision("Rule_"+GroupId+"_"+ObjectRuleId, ComponentType.CheckBox, "sp-c-2");
                                Edit.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Triple.ToString());
                                Edit.Class.Append("sp-c-2 sp-center sp-p-2 sp-border sp-m-2 sp-bg-white");
                                Edit.ItemMode= InputMode.Editable;
                                Edit.FieldName = "CanUse";

                                // Each rule's section is compiled on its own and appended, so the
                                // result is the header followed by one section per rule.
                                Result.Append(ElementCompiler.Compile(User, RunOption, DivAccess, RunOption.DrawOption, BaseDetail));
                            
                            };
                        }
                    }
                    return Result;
                }
            }
        }

        /// <summary>
        /// Delegates to the platform's user picker, with the search sub-action as the target URL.
        /// </summary>
        public static ActionResult ShowUserGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return Platform.SelectUser(User,RunOption, "/admin/access/search/",BaseDetail);
        }

        /// <summary>
        /// Shows the platform program picker inside an Access page whose toolbar has only a Back
        /// link to BaseUrl.
        /// </summary>
        public static ActionResult SelectProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionResult Result = Platform.SelectProgram(User,RunOption, BaseUrl,BaseDetail);
            using (AdvObjectItem _pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                _pageLinks.Items = new AdvObjectItems();

                AdvObjectItem _Back = _pageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                _Back.Action = User.CreateUrl(RunOption, BaseUrl);
                _Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                _Back.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/access/program/", User.Title(Titles.Access), Result, "Access", "", "", _pageLinks, BaseDetail);
            }

        }

        /// <summary>
        /// Handles the quick sub-actions: save, delete and clear go to their own handlers, and
        /// anything else shows one object's rights for every user group. The object comes from
        /// ObjectControl.GetData on the request fields, as opened by the Access button of
        /// AnalyzeAccess. The object's own ProgramId, when it parses, replaces the ProgramId passed
        /// in. The grid runs unpaged, with group rows and IsObject false. When no object is found,
        /// a warning is logged and a not-found note is shown.
        /// </summary>
        public static ActionResult ShowQuick(AdvUser User, RunOption RunOption, DetailList BaseDetail,int ProgramId)
        {
            string Action = Code.GetActionType(User, RunOption, BaseDetail, "/admin/access/quick/");
            switch (Action)
            {
                case "save": return SaveQuickAccess(User, RunOption, BaseDetail, ProgramId);
                case "delete": return DeleteQuickAccess(User, RunOption, BaseDetail, ProgramId);
                case "clear": return ClearQuickAccess(User, RunOption, BaseDetail, ProgramId);
                default:
                    using (SqlOption Option =new SqlOption())
                    {
                        using (AdvData Data = ObjectControl.GetData(User,RunOption,BaseDetail))
                        {
                            if (Data.Read())
                            {
                                // Groups come as data rows so each one can take the ObjectAccess
                                // columns. With no groups, the grid is still drawn, but empty.
                                using (AdvData UserGroups = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true))
                                {
                                    if (UserGroups != null && UserGroups.Count > 0)
                                    {
                                        int ObjectProgramId;
                                        if(Data["ProgramId"]!=null && Int32.TryParse(Data["ProgramId"].ToString(),out ObjectProgramId))
                                        {
                                            ProgramId = ObjectProgramId;
                                        }
                                        
                                        foreach (AdvDataRow UserGroup in UserGroups)
                                        {
                                            // Data.Table.Row is the object row just read; each
                                            // group gets its rights for that one object.
                                            AdvDataRow Access = ObjectAccess(User, RunOption, Data.Table.Row, UserGroup["GroupId"].ToString(), ProgramId, BaseDetail);
                                            if (Access != null && Access.Columns != null && Access.Columns.Count > 0)
                                            {

                                                foreach (string Column in Access.Columns)
                                                {
                                                    UserGroup.Add(Column, Access[Column]);
                                                }
                                            }
                                        }
                                    }

                                    using (AdvObjectItem DivAccess = new AdvObjectItem("Access", ComponentType.Division))
                                    {

                                        DivAccess.Items = new AdvObjectItems();

                                        using (UltraPaging UltraPaging = new UltraPaging(false, 0, "","","", 0))
                                        {
                                            DivAccess.Items.Add(AccessGrid(User, RunOption, UltraPaging, UserGroups,false));
                                        }

                                        ActionResult Result = new ActionResult(ResultType.Success);

                                        Result.Append(ElementCompiler.Compile(User, RunOption, DivAccess, RunOption.DrawOption, BaseDetail));
                                        // The page title becomes the object's title.
                                        RunOption.Page.Header.SetTitle(Data["ObjectTitle"].ToString());
                                        
                                        using (AdvObjectItem _pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                                        {
                                            _pageLinks.Items = new AdvObjectItems();

                                            AdvObjectItem _Back = _pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                                            // The Back link goes to the object's own URL if it has
                                            // one, else to /?act= with its name, else to BaseUrl.
                                            if (!Data.IsNullOrEmpty("ObjectUrl"))
                                                _Back.Action = User.CreateUrl(RunOption, Data["ObjectUrl"].ToString());
                                            else if (!Data.IsNullOrEmpty("ObjectName"))
                                                _Back.Action = User.CreateUrl(RunOption,"/?act=" + Data["ObjectName"].ToString());
                                            else
                                                _Back.Action = User.CreateUrl(RunOption, BaseUrl);

                                            _Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                                            _Back.Image = new AdvObjectImage("Back.png");
                                            return UltraPage.ShowPage(User, RunOption, "/admin/access/quick/", User.Title(Titles.Access), Result, "Access", "", "", _pageLinks, BaseDetail);
                                        }
                                    }
                                }
                            }

                            // Reached only when the object lookup returned no row, since the found
                            // branch returns above. The request fields are logged as JSON before
                            // the not-found page is drawn.
                            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Access, Messages.ErrorFindObject, RunOption.SaveToJson(User, BaseDetail));
                            using (AdvObjectItem _pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                            {
                                _pageLinks.Items = new AdvObjectItems();

                                AdvObjectItem _Back = _pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                                _Back.Action = User.CreateUrl(RunOption, BaseUrl);
                                _Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                                _Back.Image = new AdvObjectImage("Back.png");

                                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), UltraPage.ShowNote(User, RunOption, ResultType.NotFindAction, Titles.Access, Messages.ErrorFindObject, Suggestions.PleaseControlData, "", ""), "Access", "", "", _pageLinks, BaseDetail);
                            }
                        }
                    }
               
            }
        }

        /// <summary>
        /// Saves one grid row posted from the quick view or a row's Save button. It needs CanEdit,
        /// an Index, and a group id and an object id, each read from the plain field first and the
        /// _{Index} field second. It then upserts the four rights through SaveAccess and, if that
        /// succeeds, every posted Rule_ field through SaveRules.
        /// </summary>
        public static ActionResult SaveQuickAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int ProgramId)
        {
            if (RunOption.Access.CanEdit != true)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "SaveAccess", Application.Message(Messages.ErrorNotEditAccess, null), "User:" + User.UserId.ToString());
                return new ActionResult(User.Message(Messages.ErrorNotEditAccess) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorNotEditAccess), "")?.ToString());
            }

            int Index;
            int UserId;
            int ObjectId;
            // A missing or non-numeric Index skips to the ErrorNotEnoughParam answer at the end.
            if (Int32.TryParse(BaseDetail["Index"].ToString(), out Index)) 
            {
                // UserId and ObjectId keep -1 only when neither of their fields is present. A
                // present value that fails to parse becomes 0, since TryParse writes 0 on failure.
                UserId = -1;
                if (!BaseDetail.IsNullOrEmpty("GroupId"))
                {
                    Int32.TryParse(BaseDetail["GroupId"].ToString(), out UserId);
                }
                else if (BaseDetail["GroupId_" + Index.ToString()] != null)
                {
                    Int32.TryParse(BaseDetail["GroupId_" + Index.ToString()].ToString(), out UserId);
                }

                ObjectId = -1;
                if (!BaseDetail.IsNullOrEmpty("ObjectId"))
                {
                    Int32.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId);
                }
                else if (BaseDetail["ObjectId_" + Index.ToString()] != null)
                {
                    Int32.TryParse(BaseDetail["ObjectId_" + Index.ToString()].ToString(), out ObjectId);
                }

                if (UserId == -1 || ObjectId == -1)
                {
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "").Append(User.Message(Messages.ErrorInSave));
                }
                ActionItem Object = Application.Actions.GetByObjectId(ObjectId);
                // Systemic actions registered with ActProgram 0 are saved under program 0,
                // whatever program was passed in. For example, such an object saved from program
                // 12 gets a UserAccess row with ProgramId 0.
                if (Object != null && Object.ActType!=null && Array.IndexOf(Object.ActType, ActionType.Systemic) !=-1 && Object.ActProgram==0)
                {
                    ProgramId = 0;
                }

                SqlResult Result = SaveAccess(User, RunOption, UserId, ObjectId.ToString(), ProgramId, BaseDetail["CanView_" + Index.ToString()].ToString(), BaseDetail["CanInsert_" + Index.ToString()].ToString(), BaseDetail["CanEdit_" + Index.ToString()].ToString(), BaseDetail["CanDelete_" + Index.ToString()].ToString());
                if (Result.ResultType == ResultType.Success)
                {
                    // Every field whose name starts with Rule is saved, with the Rule_{UserId}_
                    // prefix removed to give the rule id; for example, Rule_5_12 with UserId 5
                    // gives 12. Result is overwritten on each pass, so the check below reflects
                    // the last rule saved, or the access save when no rule fields were posted.
                    for (int i = 0; i < BaseDetail.Count; i++)
                    {
                        if (BaseDetail[i].DetailName.StartsWith("Rule"))
                        {
                            Result = SaveRules(User, RunOption, UserId, BaseDetail[i].DetailName.Replace("Rule_"+UserId.ToString()+"_",""), BaseDetail[i].ToString(), BaseDetail);
                        }
                    }
                    if (Result.ResultType == ResultType.Success)
                    {
                        return new ActionResult(User.Message(Messages.SuccessSave) + JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "")?.ToString());
                    }
                }
                return new ActionResult(User.Message(Messages.ErrorInSave) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "")?.ToString());
        
            }
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam), "")?.ToString());
        }
        /// <summary>
        /// Deletes one group's rights row on the object named by ObjectId (else ObjectId_{Index}),
        /// using the group in GroupId (else GroupId_{Index}) and the given program.
        /// </summary>
        public static ActionResult DeleteQuickAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int ProgramId)
        {
            // Without CanDelete on the current action, the attempt is logged and an error notice
            // is returned before any lookup.
            if (RunOption.Access.CanDelete != true)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.NotFindAccess, "SaveAccess", Application.Message(Messages.ErrorNotDeleteAccess, null), "User:" + User.UserId.ToString());
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorNotDeleteAccess), "");
            }
                

            if (BaseDetail["Index"] != null)
            {
                int Index;

                // Index is read through ToString(FieldType.Integer) and must parse. ObjectId comes
                // from the plain field when present, else from ObjectId_{Index}.
                if (Int32.TryParse(BaseDetail["Index"].ToString(FieldType.Integer),out Index))
                {
                    int ObjectId;
                    string _ObjectId = !BaseDetail.IsNullOrEmpty("ObjectId") ? BaseDetail["ObjectId"].ToString(FieldType.Integer) : BaseDetail["ObjectId_" + Index.ToString()]?.ToString(FieldType.Integer);
                    if (_ObjectId != null && Int32.TryParse(_ObjectId, out ObjectId))
                    {
                        using (SqlOption Option = new SqlOption())
                        {
                            // The object must be found through ObjectControl before anything is
                            // deleted; an unknown id ends in ErrorInDelete.
                            using (AdvData Data = ObjectControl.GetData(User, RunOption, ObjectId))
                            {
                                if (Data.Read())
                                {
                                    int UserAccessId = 0;
                                    // The group id follows the same plain-then-indexed order, and
                                    // TryParse leaves 0 when the chosen text does not parse.
                                    Int32.TryParse(!BaseDetail.IsNullOrEmpty("GroupId") ? BaseDetail["GroupId"].ToString() : BaseDetail["GroupId_" + Index.ToString()]?.ToString(), out UserAccessId);

                                    // The row is found by object, group and program, and its
                                    // UserAccessId then serves as the key for ProDelete.
                                    string UserAccessRow = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select UserAccessId from UserAccess where (ObjectId=" + ObjectId.ToString() + ")and(UserId=" + UserAccessId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")", "UserAccessId").Result.ToString();
                                    using (DetailList UserAccess = new DetailList())
                                    {
                                        UserAccess.Add("UserAccessId", UserAccessRow, FieldType.AutoInc);
                                        User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "UserAccess", UserAccess, "UserAccessId");

                                    }

                                    return new ActionResult(User.Message(Messages.SuccessDelete) + JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "")?.ToString());
                                }
                                else
                                {
                                    return new ActionResult(User.Message(Messages.ErrorInDelete) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete), "")?.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        return new ActionResult(User.Message(Messages.ErrorNotEnoughParam) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.ErrorNotEnoughParam), "")?.ToString());
                    }
                }
            }
            return new ActionResult(User.Message(Messages.ErrorNotEnoughParam) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam), "")?.ToString());


        }

        /// <summary>
        /// Removes every group's rights on one object. It needs CanDelete and both ObjectId and
        /// GroupId. It sets Deleted = 1 on all live UserAccess rows of the object in any group and
        /// program, then, only if that succeeded, on the UserRules rows of the object's rules.
        /// SaveAccess finds rows without a Deleted filter, so a later save updates a cleared row
        /// and sets Deleted back to 0.
        /// </summary>
        public static ActionResult ClearQuickAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int ProgramId)
        {

            if (RunOption.Access.CanDelete != true)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "SaveAccess", Application.Message(Messages.ErrorNotDeleteAccess, null), "User:" + User.UserId.ToString());
                return JavaScript.ShowNotice(User, LogType.Information, Titles.Error, Messages.ErrorNotDeleteAccess, "", "");
            }

            ActionMessage _ActionMessage;
            if (!Application.CheckParam(BaseDetail, new string[] { "ObjectId", "GroupId" }, out _ActionMessage))
            {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.ErrorNotEnoughParam, _ActionMessage.Note.ToString(), "");
            }
            string ObjectId = BaseDetail["ObjectId"].ToString();
            long ObjectIdValue;
            // ObjectId must parse as a long, and the parsed value, not the raw text, goes into
            // both statements.
            if (!Int64.TryParse(ObjectId, out ObjectIdValue))
            {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.ErrorNotEnoughParam, "", "");
            }

            using (SqlOption Option = new SqlOption())
            {


                SqlResult Result = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "update UserAccess set Deleted = 1 where (ObjectId=" + ObjectIdValue.ToString() + ")and(deleted=0)");
                if(Result.ResultType==ResultType.Success)
                {
                    Result = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "update UserRules set Deleted = 1 where (ObjectRuleId in (select ObjectRuleId from ObjectRules where ObjectId=" + ObjectIdValue.ToString() + "))and(deleted=0)");
                }

                if (Result.ResultType == ResultType.Success)
                {
                    return new ActionResult(User.Message(Messages.SuccessSave) + JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "")?.ToString());
                }
                return new ActionResult(User.Message(Messages.ErrorInSave) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "")?.ToString());
            }

        }
        /// <summary>
        /// Saves the whole page of the group grid drawn by ShowUserAccess. It reads the group from
        /// UserId and the row count from ObjectCount, then saves each row's ObjectId_i and rights
        /// through SaveAccess. After that it saves every Rule_ field through SaveRules. The answer
        /// depends only on the access saves: all succeeded, all failed, or a mix.
        /// </summary>
        public static ActionResult SaveUserAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {

            // check access
            if (RunOption.Access.CanEdit != true)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "SaveAccess", Application.Message(Messages.ErrorNotEditAccess, null), "User:" + User.UserId.ToString());
                return JavaScript.ShowNotice(User, LogType.Information, Titles.Error, Messages.ErrorNotEditAccess, "", "");
            }

            // Check All Input
            ActionMessage _ActionMessage;
            // This handler reads the group from UserId, which takes the posted GroupId when absent.
            if (BaseDetail.IsNullOrEmpty("UserId") && !BaseDetail.IsNullOrEmpty("GroupId"))
                BaseDetail.AddReplace("UserId", BaseDetail["GroupId"].ToString(), FieldType.nvarchar);
            if (!Application.CheckParam(BaseDetail, new string[] { "ObjectCount", "UserId" }, out _ActionMessage))
            {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.ErrorNotEnoughParam, _ActionMessage.Note.ToString(), "");
            }

            int ObjectCount, UserId;
            if (!Int32.TryParse(BaseDetail["ObjectCount"].ToString(), out ObjectCount) || !Int32.TryParse(BaseDetail["UserId"].ToString(), out UserId))
            {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.ErrorNotEnoughParam, "", "");
            }

            // One slot per posted row, so each SaveAccess result can be counted afterwards.
            SqlResult[] _Access = new SqlResult[ObjectCount];

            int ProgramId = User.Program(RunOption).ProgramId;
            // The request's ProgramId is used only when the current program is 0 and the value
            // formats as an integer.
            if(!BaseDetail.IsNullOrEmpty("ProgramId"))
            {
                if (User.Program(RunOption).ProgramId == 0 && BaseDetail["ProgramId"].ToString(FieldType.Integer) != "")
                {
                    Int32.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
                }
            }

            for (int i = 0; i < ObjectCount; i++)
            {
                // Row i reads ObjectId_i, CanView_i, CanInsert_i, CanEdit_i and CanDelete_i, the
                // indexed names the grid produces.
                _Access[i] = SaveAccess(User, RunOption, UserId, BaseDetail["ObjectId_" + i.ToString()].ToString(), ProgramId, BaseDetail["CanView_" + i.ToString()].ToString(), BaseDetail["CanInsert_" + i.ToString()].ToString(), BaseDetail["CanEdit_" + i.ToString()].ToString(), BaseDetail["CanDelete_" + i.ToString()].ToString());
            }

            for (int n = 0; n < BaseDetail.Count; n++)
            {
                if (BaseDetail[n].DetailName.StartsWith("Rule"))
                {
                    // The "Rule_{UserId}_" prefix is removed here. For example, "Rule_5_12" with UserId 5 gives "12".
                    string _RuleId = BaseDetail[n].DetailName.Replace("Rule_" + UserId.ToString() + "_", "");
                    // The rule save result is not kept, so rule failures do not change the summary
                    // below.
                    SaveRules(User, RunOption, UserId, _RuleId, BaseDetail[n].ToString(), BaseDetail);
                }
            }

            // For example, with ObjectCount 3 and two successful saves, neither count equals 3, so
            // the warning notice is returned.
            int _Success = 0;
            int _Error = 0;
            for (int i = 0; i < ObjectCount; i++)
            {
                if (_Access[i].ResultType == ResultType.Success)
                {
                    _Success += 1;
                }
                else
                {
                    _Error += 1;
                }

            }
            // With ObjectCount 0, both counts are 0, so this first test matches and the success
            // notice is returned.
            if (_Success == ObjectCount)
            {
                return new ActionResult(User.Message(Messages.SuccessSave) + JavaScript.ShowNotice(User, LogType.Success, Titles.Result, Messages.SuccessSave, "", "")?.ToString());
            }
            if (_Error == ObjectCount)
            {
                return new ActionResult(User.Title(Titles.Error) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "")?.ToString());
            }
            return new ActionResult(User.Title(Titles.Warning) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorInSave), "")?.ToString());
        }
        /// <summary>
        /// Inserts or updates the UserAccess row for one object, group and program. The group id
        /// goes into the UserId column, empty rights are passed as the text null with Boolean type,
        /// and Deleted is set to 0. The existing row is matched by object, group and program with
        /// no Deleted filter, so a row soft-deleted by ClearQuickAccess is updated and made live
        /// again rather than duplicated.
        /// </summary>
        public static SqlResult SaveAccess(AdvUser User, RunOption RunOption, int GroupId, string ObjectId, int ProgramId, string CanView, string CanInsert, string CanEdit, string CanDelete)
        {
            using (DetailList BaseDetail = new DetailList())
            {
                BaseDetail.Add("ObjectId", ObjectId, FieldType.Integer);

                BaseDetail.Add("UserId", GroupId.ToString(), FieldType.Integer);
                BaseDetail.Add("ProgramId", ProgramId.ToString(), FieldType.Integer);
                if (String.IsNullOrEmpty(CanView))
                {
                    BaseDetail.Add("CanView", "null", FieldType.Boolean);
                }
                else
                {
                    BaseDetail.Add("CanView", CanView, FieldType.Boolean);
                }
                if (String.IsNullOrEmpty(CanInsert))
                {
                    BaseDetail.Add("CanInsert", "null", FieldType.Boolean);
                }
                else
                {
                    BaseDetail.Add("CanInsert", CanInsert, FieldType.Boolean);
                }
                if (String.IsNullOrEmpty(CanEdit))
                {
                    BaseDetail.Add("CanEdit", "null", FieldType.Boolean);
                }
                else
                {
                    BaseDetail.Add("CanEdit", CanEdit, FieldType.Boolean);
                }
                if (String.IsNullOrEmpty(CanDelete))
                {
                    BaseDetail.Add("CanDelete", "null", FieldType.Boolean);
                }
                else
                {
                    BaseDetail.Add("CanDelete", CanDelete, FieldType.Boolean);
                }
                BaseDetail.Add("Deleted", "0", FieldType.Boolean);
                string UserAccessId;
                long ObjectIdValue;
                // The lookup uses the parsed number, so a non-numeric ObjectId looks up object 0,
                // while the record itself carries the original text.
                Int64.TryParse(ObjectId, out ObjectIdValue);

                using (SqlOption Option = new SqlOption())
                {
                    UserAccessId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select UserAccessId from UserAccess where (ObjectId=" + ObjectIdValue.ToString() + ")and(UserId=" + GroupId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")", "UserAccessId").Result.ToString();
                    // An empty scalar result means no row exists, so a new one is inserted.
                    // Otherwise the found UserAccessId is added as the AutoInc key and the row is
                    // updated.
                    if (string.IsNullOrEmpty(UserAccessId))
                    {
                        return User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "UserAccess", BaseDetail, "UserAccessId");
                    }
                    else
                    {
                        BaseDetail.Add("UserAccessId", UserAccessId, FieldType.AutoInc);

                        return User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "UserAccess", BaseDetail, "UserAccessId");

                    }
                }
            }
        }

        /// <summary>
        /// Inserts or updates the UserRules row for one group, rule and program, and returns the
        /// database result. The program is the user's own, unless that is 0 and the request carries
        /// ProgramId, in which case the request value is used. For example, a user in program 0
        /// posting ProgramId=12 saves the rule under program 12.
        /// </summary>
        public static SqlResult SaveRules(AdvUser User, RunOption RunOption, int UserId, string ObjectRuleId, string CanUse,DetailList BaseDetail)
        {
            string ProgramId = User.Program(RunOption).ProgramId.ToString();
            if(User.Program(RunOption).ProgramId == 0 && BaseDetail["ProgramId"]!=null)
            {
                ProgramId = BaseDetail["ProgramId"].ToString();
            }
            using (DetailList BaseDetail1 = new DetailList())
            {
                BaseDetail1.Add("ObjectRuleId", ObjectRuleId, FieldType.Integer);
                BaseDetail1.Add("UserId", UserId.ToString(), FieldType.Integer);
                BaseDetail1.Add("ProgramId", ProgramId, FieldType.Integer);
                if (String.IsNullOrEmpty(CanUse))
                {
                    BaseDetail1.Add("CanUse", "null", FieldType.Boolean);
                }
                else
                {
                    BaseDetail1.Add("CanUse", CanUse, FieldType.Boolean);
                }
                string UserRuleId;
                long ProgramIdValue;
                // The lookup uses parsed numbers, so text that does not parse looks up 0, while
                // the record fields keep the original strings.
                Int64.TryParse(ProgramId, out ProgramIdValue);
                long ObjectRuleIdValue;
                Int64.TryParse(ObjectRuleId, out ObjectRuleIdValue);
                SqlResult _result;
                using (SqlOption Option = new SqlOption())
                {
                    UserRuleId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select UserRuleId from UserRules where (UserId=" + UserId.ToString() + ")and(ProgramId=" + ProgramIdValue.ToString() + ")and ObjectRuleId="+ ObjectRuleIdValue.ToString() , "UserRuleId").Result.ToString();
                    // No matching UserRuleId means a new row is inserted; otherwise the row is
                    // updated using that id as its key.
                    if (string.IsNullOrEmpty(UserRuleId))
                    {
                        _result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "UserRules", BaseDetail1, "");
                    }
                    else
                    {
                        BaseDetail1.Add("UserRuleId", UserRuleId, FieldType.AutoInc);
                        _result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "UserRules", BaseDetail1, "UserRuleId");
                    }
                }
                return _result;
            }
        }
        /// <summary>
        /// Lists recent access failures from the program log: up to 50 live rows titled NotAccess
        /// or NotFindAccess. When a row's LogText is JSON, each of its fields is added to the row
        /// as a column the grid can show. The Access button opens the quick view for the row's
        /// ObjectName in a dialog.
        /// </summary>
        public static ActionResult AnalyzeAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {

            using (SqlOption Option = new SqlOption())
            {
               
                using (AdvObjectItem TableData = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    TableData.Items = new AdvObjectItems();
                    AdvObjectItem Row = TableData.Items.Add("Row", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                    Row.Value = new ActionResult("[inc(_Index)]");
                    Row.ItemWidth = 35;

                    Row = TableData.Items.Add("logdate", ComponentType.DatePicker);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Date));
                    Row.ItemWidth = 100;
                    Row.FieldType = FieldType.DateTime;

                    Row = TableData.Items.Add("UserId", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.User));
                    Row.ItemWidth = 70;

                    Row = TableData.Items.Add("ParentId", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Parent));
                    Row.ItemWidth = 70;

                    Row = TableData.Items.Add("Parent", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Parent));
                    Row.ItemWidth = 100;

                    Row = TableData.Items.Add("ProgramId", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Program));
                    Row.ItemWidth = 70;

                    Row = TableData.Items.Add("ObjectName", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.ObjectName));
                    Row.ItemWidth = 100;

                    Row = TableData.Items.Add("ActProgram", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Program));
                    Row.ItemWidth = 70;

                    Row = TableData.Items.Add("Access", ComponentType.Button, HtmlButtonType.Ultra);
                    Row.ItemWidth = 35;
                    Row.Action = User.CreateUrl(RunOption, "/admin/access/quick/?ObjectName=[ObjectName]");
                    Row.Title = new AdvObjectPart(User.Title(Titles.Access));
                    Row.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Dialog.ToString());
                    Row.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                    Row.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

                    // With no ORDER BY, which 50 rows come back is left to the database.
                    TableData.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option ,"Select top 50 * from ProgramLogsInfo where(Deleted = 0)and(LogTitle in ('NotAccess', 'NotFindAccess'))");
                    foreach (AdvDataRow LogRow in TableData.Data)
                    {
                        // Only text that Code.CheckJson accepts is parsed; other log rows keep
                        // their table columns alone.
                        string LogText1 = LogRow["LogText"].ToString().Trim();
                        if (Code.CheckJson(LogText1))
                        {
                            using (DetailList JSonData = JsonParser.ParserDetail(User, RunOption, LogText1))
                            {
                                foreach (DetailItem Item in JSonData)
                                {
                                    LogRow.Add(Item.DetailName, Item.DetailValue);
                                }
                            }
                        }
                       
                    }

                    using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        Items.Items = new AdvObjectItems();
                        AdvObjectItem Back = Items.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                        Back.Action = User.CreateUrl(RunOption, BaseUrl);
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), ElementCompiler.Compile(User, RunOption, TableData, RunOption.DrawOption, BaseDetail), "Access", "", "", Items, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// The delete sub-action goes to DeleteAccess. Otherwise it lists every live UserAccess row
        /// of the object in ObjectId, one per stored group or user and program, with a per-row
        /// delete button when CanDelete is granted. A missing or non-numeric ObjectId returns a
        /// NotValid note.
        /// </summary>
        public static ActionResult DetailAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {

            string Action= Code.GetActionType(User, RunOption, BaseDetail, "/admin/access/detail/");
            if (Action == "delete") 
            {
                return DeleteAccess(User, RunOption, BaseDetail);
            }
            else
            {
                long ObjectIdValue;
                if (BaseDetail["ObjectId"] == null || !Int64.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectIdValue))
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, User.Title(Titles.Access), User.Message(Messages.ErrorNotEnoughParam), "", "", "");
                }

                using (SqlOption Option = new SqlOption())
                {
                    using (AdvData DataTable = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from UserAccess where (ObjectId = " + ObjectIdValue.ToString() + ")and(deleted=0)"))
                    {
                        AdvObjectItem TableData = new AdvObjectItem("Grid", ComponentType.Grid);
                        TableData.Items = new AdvObjectItems();
                        TableData.Data = DataTable;
                        TableData.AddAttribute(ItemAttribute.ClassContainer, "sp-c-12");

                        AdvObjectItem Row = TableData.Items.Add("Row", ComponentType.Label);
                        Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Row.Value = new ActionResult("[inc(_Index)]");
                        Row.ItemWidth = 35;

                        AdvObjectItem UserId = TableData.Items.Add("UserId", ComponentType.Label);
                        UserId.Title = new AdvObjectPart(User.Title(Titles.UserId));

                        AdvObjectItem ProgramId = TableData.Items.Add("ProgramId", ComponentType.Label);
                        ProgramId.Title = new AdvObjectPart(User.Title(Titles.ProgramId));

                        AdvObjectItem ObjectId = TableData.Items.Add("ObjectId", ComponentType.Label);
                        ObjectId.Title = new AdvObjectPart(User.Title(Titles.ObjectId));

                        AdvObjectItem CanView = TableData.Items.Add("CanView", ComponentType.Label);
                        CanView.Title = new AdvObjectPart(User.Title(Titles.CanView));

                        AdvObjectItem CanInsert = TableData.Items.Add("CanInsert", ComponentType.Label);
                        CanInsert.Title = new AdvObjectPart(User.Title(Titles.CanInsert));

                        AdvObjectItem CanEdit = TableData.Items.Add("CanEdit", ComponentType.Label);
                        CanEdit.Title = new AdvObjectPart(User.Title(Titles.CanInsert));

                        AdvObjectItem CanDelete = TableData.Items.Add("CanDelete", ComponentType.Label);
                        CanDelete.Title = new AdvObjectPart(User.Title(Titles.CanDelete));

                        AdvObjectItem Date = TableData.Items.Add("SaveDate", ComponentType.Label);
                        Date.Title = new AdvObjectPart(User.Title(Titles.SaveDate));

                        if (RunOption.Access.CanDelete == true)
                        {
                            Row = TableData.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                            Row.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Delete.png"));
                            // The delete link passes the row's UserAccessId, the only field
                            // DeleteAccess reads.
                            Row.Action = User.CreateUrl(RunOption, "/admin/access/detail/delete/?UserAccessId=[UserAccessId]");
                            Row.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                            Row.ItemWidth = 35;
                        }

                        using (AdvObjectItem Items = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {

                            Items.Items = new AdvObjectItems();
                            Row = Items.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            Row.Action = User.CreateUrl(RunOption, BaseUrl);
                            Row.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Row.Image = new AdvObjectImage("Back.png");
                            return UltraPage.ShowPage(User, RunOption, "/admin/access/detail/", User.Title(Titles.Access), ElementCompiler.Compile(User, RunOption, TableData, RunOption.DrawOption, BaseDetail), "Access", "", "", Items, BaseDetail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes one UserAccess row by its UserAccessId through ProDelete, after checking
        /// CanDelete and that the field is present, and answers with a success or error notice.
        /// </summary>
        public static ActionResult DeleteAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            if (RunOption.Access.CanDelete != true)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "SaveAccess", Application.Message(Messages.ErrorNotDeleteAccess, null), "User:" + User.UserId.ToString());
                return JavaScript.ShowNotice(User, LogType.Information, Titles.Error, Messages.ErrorNotDeleteAccess, "", "");
            }
            if (BaseDetail["UserAccessId"]==null)
            {
                return JavaScript.ShowNotice(User,LogType.Warning, Titles.Access, Messages.ErrorNotEnoughParam, "", "");
            }

            using (SqlOption Option = new SqlOption())
            {
                using (DetailList UserAccess = new DetailList())
                {
                    UserAccess.Add("UserAccessId", BaseDetail["UserAccessId"].ToString(), FieldType.AutoInc);
                    SqlResult Result = User.Business(RunOption).Query().ProDelete(User, RunOption,Option, "UserAccess", UserAccess, "UserAccessId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "");
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete), "");
                    }
                }
            }


        }
        /// <summary>
        /// Clears the Accesses collection of a registered action. A missing ObjectId ends at once
        /// with ErrorNotEnoughParam. Otherwise it looks the action up by numeric ObjectId, and if
        /// that fails or finds nothing, tries ObjectName in the user's program and then in program
        /// 0. Finding nothing by name gives ErrorFindItem, and an empty ObjectName gives
        /// ErrorConvertData.
        /// </summary>
        public static ActionResult RefreshAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            if(BaseDetail["ObjectId"]==null)
            {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Access, Messages.ErrorNotEnoughParam, "", "");
            }
            int ObjectId;
            if(Int32.TryParse(BaseDetail["ObjectId"].ToString(),out ObjectId))
            {
                ActionItem Item = Application.Actions.GetByObjectId(ObjectId);
                if (Item != null)
                {
                    if(Item.Accesses!=null)
                    {
                        Item.Accesses.Clear();
                    }
                    return JavaScript.ShowNotice(User, LogType.Information, Titles.Access, Messages.SuccessRefresh, "", "");
                }
            }
            if (!BaseDetail.IsNullOrEmpty("ObjectName"))
            {
                ActionItem Item = Application.Actions.GetAction(User.ProgramId, BaseDetail["ObjectName"].ToString());
                if (Item == null)
                    Item = Application.Actions.GetAction(0, BaseDetail["ObjectName"].ToString()) ;
                if (Item != null)
                {
                    // Actions of the platform program also get ActionId -1 before their Accesses
                    // are cleared.
                    if(Item.ActProgram==Platform.PlatformId)
                    {
                        Item.ActionId = -1;
                    }
                    if (Item.Accesses != null)
                    {
                        Item.Accesses.Clear();
                    }
                    return JavaScript.ShowNotice(User, LogType.Information, Titles.Access, Messages.SuccessRefresh, "", "");
                }
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Access, Messages.ErrorFindItem, "", "");
            }
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Access, Messages.ErrorConvertData, "", "");
        }

        /// <summary>
        /// Hard-deletes UserAccess rows whose ObjectId is no longer in Objects, then rows whose
        /// UserId is not in Users. It appends a labelled result text for each statement that
        /// succeeded.
        /// </summary>
        public static ActionResult DeleteNotUse(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionResult Result = new ActionResult(ResultType.Success);
            using (SqlOption Option = new SqlOption())
            {
                SqlResult Result1= User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "delete from UserAccess where objectid not in(select objectid from objects)");
                if(Result1.ResultType == ResultType.Success)
                {
                    Result.Append("Not Object"+Result1.ToString());
                }
                Result1 = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "delete from UserAccess where UserId not in(select UserId from Users)");
                if (Result1.ResultType == ResultType.Success)
                {
                    Result.Append("Not User" + Result1.ToString());
                }
                return Result;
            }
        }

        /// <summary>
        /// Shows the settings page registered under the key Access by InitialAccessSetting, with a
        /// Back link to BaseUrl.
        /// </summary>
        public static ActionResult Setting(AdvUser User, RunOption RunOption, DetailList BaseDetail,int ProgramId)
        {
            ActionResult Result= Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Access");
            using (AdvObjectItem _pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                _pageLinks.Items = new AdvObjectItems();

                AdvObjectItem _Back = _pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                _Back.Action = User.CreateUrl(RunOption, BaseUrl);
                _Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                _Back.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/Access/setting/", User.Title(Titles.Setting), Result, "", "", "", _pageLinks, BaseDetail);
            }
        }
        /// <summary>
        /// Adds the Access settings page in the Security category with one select, AppAccessType,
        /// offering Access, Permission and AccessPermission.
        /// </summary>
        public static void InitialAccessSetting()
        {
            ProgramSettingPage Setting= Application.SettingPages.Add(SettingType.Application, ActionCategory.Security, "Access", "Access", "Access");
            ProgramSettingPageItem Item= Setting.Add("AppAccessType", Titles.AccessType, ComponentType.Select);
            Item.AddData("Access", "Access");
            Item.AddData("Permission", "Permission");
            Item.AddData("AccessPermission", "AccessPermission");
            Item.AddAttribute(ItemAttribute.ColCount, "6");
        }

        /// <summary>
        /// Path prefix shared by URL building, action registration and sub-action lookup in this
        /// class. Field initializers run before a static field is first read, so Initial already
        /// sees this value when it registers the action.
        /// </summary>
        private static string BaseUrl = "/admin/access/";

    }
