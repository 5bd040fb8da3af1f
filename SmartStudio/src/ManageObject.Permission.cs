
/// <summary>
/// Builds the permission management page for one object as a workbench with two tabs. One tab lists
/// the current program's permissions and the other lists application-wide permissions, each as a
/// read-only grid. For every permission row, the item stored for this object and permission is
/// loaded and its columns are merged into that row, so the grid shows the object's view, insert,
/// edit and delete flags beside the permission title. Draw places both compiled grids into tabs and
/// passes the workbench and a back-link bar to the page renderer. The per-row Save and Delete links
/// send the row index and ObjectId to separate endpoints.
/// </summary>
internal static class ManageObjectPermission
{
    /// <summary>
    /// ProgramId goes only to the program tab; the application tab is built from ObjectId alone.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        // ObjectName stays an empty string when SelectDetail finds no "ObjectId" entry, and the
        // null check keeps ToString from being called on null.
        string ObjectName = "";
        var Detail = RunOption.SelectDetail("ObjectId", null, BaseDetail.GetList());
        if (Detail != null) ObjectName = Detail.ToString();

        // Both grids are compiled while this workbench is alive, and ShowPage returns before the
        // using block disposes it.
        using (var WorkBench = new AdvObjectItem("Page", ComponentType.WorkBench))
        {
            WorkBench.Items = new AdvObjectItems();
            var TabList = WorkBench.Items.Add("TabList", ComponentType.Tabs);
            TabList.Items = new AdvObjectItems();
            var ProgramTab = TabList.Items.Add("TabProgram", ComponentType.Tab);
            ProgramTab.Title = new AdvObjectPart(User.Title(Titles.Program));
            // A tab's Value holds an already-compiled grid result, so both grids are built before
            // the outer workbench is compiled.
            ProgramTab.Value = PermissionProgram(User, RunOption, BaseDetail, ProgramId, ObjectId);
            var ApplicationTab = TabList.Items.Add("TabApplication", ComponentType.Tab);
            ApplicationTab.Title = new AdvObjectPart(User.Title(Titles.Type));
            ApplicationTab.Value = PermissionApplication(User, RunOption, BaseDetail, ObjectId);
            // The link bar is kept apart from the tab workbench and passed to ShowPage as its own
            // argument.
            using (var WorkBench2 = new AdvObjectItem("PageLinks", ComponentType.ObjectLink))
            {
                WorkBench2.Items = new AdvObjectItems();
                var Back = WorkBench2.Items.Add("Back", ComponentType.Button, HtmlButtonType.HyperLink);
                // Back returns to the object page for the same object, so ObjectId 12 gives
                // "/admin/object/?ObjectId=12", passed through CreateUrl.
                Back.Action = User.CreateUrl(RunOption, "/admin/object/?ObjectId=" + ObjectId.ToString());
                Back.Title = new AdvObjectPart(User.Language.GetString("Back"));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The workbench is compiled with the request's detail list so that placeholders
                // can be filled, and is then shown inside the page frame under the static BaseUrl.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Titles.Export, ElementCompiler.Compile(User, RunOption, WorkBench, RunOption.DrawOption, BaseDetail.GetList()), "ManageObject", "", "", WorkBench2, BaseDetail);
            }
        }
    }
    /// <summary>
    /// When the application has no permission list, this returns a plain success result with no
    /// grid. Otherwise every permission row is enriched with the object's stored application
    /// permission item, and the grid is compiled inside the using block while Data is still open.
    /// </summary>
    private static ActionResult PermissionApplication(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        if (Application.ApplicationInfo.Permissions != null)
        {
            using (var Data = Application.ApplicationInfo.Permissions.ToData(User, RunOption, ""))
            {
                foreach (var Row in Data)
                {
                    int ApplicationPermissionId;
                    // A row whose ApplicationPermissionId does not parse as an integer is left
                    // unchanged. It still appears in the grid, but without any of the object's own
                    // values.
                    if (int.TryParse(Row["ApplicationPermissionId"].ToString(), out ApplicationPermissionId))
                    {
                        var ItemRow = ApplicationPermissionHandler.LoadItem(User, RunOption, ObjectId, ApplicationPermissionId);
                        // LoadItem may return null, or a row with no columns, when nothing is
                        // stored for this object and permission. In that case the permission row
                        // keeps only its own fields.
                        if (ItemRow != null && ItemRow.Columns != null && ItemRow.Columns.Count > 0)
                        {
                            // Each column of the stored item is added to the permission row under
                            // the same name, so the grid fields below, which are bound by name
                            // such as CanView, can read it.
                            foreach (var column in ItemRow.Columns)
                                Row.Add(column, ItemRow[column]);
                        }
                    }

                }
                var GridItem = new AdvObjectItem("GridApplication", ComponentType.Grid);
                GridItem.Items = new AdvObjectItems();
                // The grid reads the enriched rows directly, so it has to be compiled before Data
                // is disposed.
                GridItem.Data = Data;
                GridItem.ItemMode = InputMode.Read;
                // Hidden fields keep each row's identifying values in the rendered grid alongside
                // the visible columns.
                var ProgramConstitutionIdItem = GridItem.Items.Add("ProgramConstitutionId", ComponentType.HiddenBox);
                var ApplicationPermissionIdItem = GridItem.Items.Add("ApplicationPermissionId", ComponentType.HiddenBox);
                var ApplicationConstitutionCodeItem = GridItem.Items.Add("ConstitutionCode", ComponentType.HiddenBox);
                var RowItem = GridItem.Items.Add("Row", ComponentType.Anchor);
                RowItem.Title = new AdvObjectPart(User.Title(Titles.Sequence));
                // "[inc(_Index)]" is a per-row template expression; together with the Sequence
                // class it shows a running row number.
                RowItem.Value = new ActionResult("[inc(_Index)]");
                RowItem.ItemWidth = 35;
                RowItem.Class.Append(PlatformClass.Sequence);
                var PermissionItem = GridItem.Items.Add("PermissionTitle", ComponentType.Anchor);
                PermissionItem.ItemWidth = 250;
                // The "[_index]" placeholder gives each row's toggle its own name, while FieldName
                // binds the toggle's value to the shared CanView column.
                var CanViewItem = GridItem.Items.Add("CanView_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Toggle);
                CanViewItem.Title = new AdvObjectPart(User.Title(Titles.View));
                CanViewItem.ItemWidth = 35;
                // The toggles are read-only, like the grid itself, so they display the stored
                // flags.
                CanViewItem.ItemMode = InputMode.Read;
                CanViewItem.FieldName  = "CanView";
                CanViewItem.Class.Append("sp-center");
                var CanInsertItem = GridItem.Items.Add("CanInsert_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Toggle);
                CanInsertItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
                CanInsertItem.ItemWidth = 35;
                CanInsertItem.ItemMode = InputMode.Read;
                CanInsertItem.FieldName = "CanInsert";
                CanInsertItem.Class.Append("sp-center");
                var CanEditItem = GridItem.Items.Add("CanEdit_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Toggle);
                CanEditItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
                CanEditItem.ItemWidth = 35;
                CanEditItem.ItemMode = InputMode.Read;
                CanEditItem.FieldName = "CanEdit";
                CanEditItem.Class.Append("sp-center");
                var CanDeleteItem = GridItem.Items.Add("CanDelete_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Toggle);
                CanDeleteItem.Title = new AdvObjectPart(User.Title(Titles.Remove));
                CanDeleteItem.ItemMode = InputMode.Read;
                CanDeleteItem.FieldName = "CanDelete";
                CanDeleteItem.ItemWidth = 35;
                CanDeleteItem.Class.Append("sp-center");
                var SaveItem = GridItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Link);
                SaveItem.ItemWidth = 35;
                // Save sends the row index through the [_Index] placeholder and the ObjectId in
                // the query. Its MessageBox type places the response in that row's
                // divSave_[_index] box.
                SaveItem.Action = User.CreateUrl(RunOption, "/admin/studio/permission/program/Constitution/save/?Index=[_Index]&ObjectId=" + ObjectId.ToString());
                SaveItem.Title = new AdvObjectPart(User.Title(Titles.Save));
                SaveItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.MessageBox);
                SaveItem.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
                var Delete = GridItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Link);
                Delete.ItemWidth = 35;
                Delete.Action = User.CreateUrl(RunOption, "/admin/studio/permission/program/Constitution/Delete/?Index=[_Index]&ObjectId=" + ObjectId.ToString());
                Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.MessageBox);
                Delete.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
                // The per-row message box starts hidden through the sp-none class, and it is the
                // target that both row buttons write into.
                var SaveMessageItem = GridItem.Items.Add("divSave_[_index]", ComponentType.DetailBox);
                SaveMessageItem.Class.Append("sp-none");
                return ElementCompiler.Compile(User, RunOption, GridItem, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
        else return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Follows the same steps as PermissionApplication, but for the current program's permission
    /// list, which is used here without a null check. Stored items come from
    /// ProgramPermissionItemHandler, keyed by ObjectId and ProgramPermissionId.
    /// </summary>
    private static ActionResult PermissionProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (var Data = User.Program(RunOption).Permissions.ToData(User, RunOption, ""))
        {
            foreach (var Row in Data)
            {
                int ProgramPermissionId;
                // A row whose ProgramPermissionId is not an integer is shown without the object's
                // values.
                if (int.TryParse(Row["ProgramPermissionId"].ToString(), out ProgramPermissionId))
                {
                    var ItemRow = ProgramPermissionItemHandler.LoadItem(User, RunOption, ObjectId, ProgramPermissionId);
                    if (ItemRow != null && ItemRow.Columns != null && ItemRow.Columns.Count > 0)
                    {
                        foreach (var column in ItemRow.Columns)
                            Row.Add(column, ItemRow[column]);
                    }
                }

            }
            var GridItem = new AdvObjectItem("Grid", ComponentType.Grid);
            GridItem.Items = new AdvObjectItems();
            GridItem.Data = Data;
            GridItem.ItemMode = InputMode.Read;
            // The hidden columns carry the item and permission ids and the ItemCode with each
            // rendered row.
            var ProgramItemIdItem = GridItem.Items.Add("ProgramPermissionItemId", ComponentType.HiddenBox);
            var ProgramIdItem = GridItem.Items.Add("ProgramPermissionId", ComponentType.HiddenBox);
            var ItemCode = GridItem.Items.Add("ItemCode", ComponentType.HiddenBox);
            var RowItem = GridItem.Items.Add("Row", ComponentType.Anchor);
            RowItem.Title = new AdvObjectPart(User.Title(Titles.Sequence));
            RowItem.Value = new ActionResult("[inc(_Index)]");
            RowItem.ItemWidth = 35;
            RowItem.Class.Append(PlatformClass.Sequence);
            var PermissionItem = GridItem.Items.Add("PermissionTitle", ComponentType.Anchor);
            PermissionItem.ItemWidth = 250;
            var CanViewItem = GridItem.Items.Add("CanView_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Toggle);
            CanViewItem.Title = new AdvObjectPart(User.Title(Titles.View));
            CanViewItem.ItemWidth = 35;
            CanViewItem.ItemMode = InputMode.Read;
            CanViewItem.FieldName = "CanView";
            CanViewItem.Class.Append("sp-center");
            var CanInsertItem = GridItem.Items.Add("CanInsert_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Toggle);
            CanInsertItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
            CanInsertItem.ItemWidth = 35;
            CanInsertItem.ItemMode = InputMode.Read;
            CanInsertItem.FieldName = "CanInsert";
            CanInsertItem.Class.Append("sp-center");
            var CanEditItem = GridItem.Items.Add("CanEdit_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Toggle);
            CanEditItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
            CanEditItem.ItemWidth = 35;
            CanEditItem.ItemMode = InputMode.Read;
            CanEditItem.FieldName = "CanEdit";
            CanEditItem.Class.Append("sp-center");
            var CanDeleteItem = GridItem.Items.Add("CanDelete_[_index]", ComponentType.CheckBox, HtmlCheckBoxType.Toggle);
            CanDeleteItem.Title = new AdvObjectPart(User.Title(Titles.Remove));
            CanDeleteItem.ItemMode = InputMode.Read;
            CanDeleteItem.FieldName = "CanDelete";
            CanDeleteItem.ItemWidth = 35;
            CanDeleteItem.Class.Append("sp-center");
            var SaveItem = GridItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Link);
            SaveItem.ItemWidth = 35;
            // The program grid sends to the "item" save and delete endpoints, while the
            // application grid sends to the "Constitution" ones.
            SaveItem.Action = User.CreateUrl(RunOption, "/admin/studio/permission/program/item/save/?Index=[_Index]&ObjectId=" + ObjectId.ToString());
            SaveItem.Title = new AdvObjectPart(User.Title(Titles.Save));
            SaveItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.MessageBox);
            SaveItem.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
            var Delete = GridItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
            Delete.ItemWidth = 35;
            Delete.Action = User.CreateUrl(RunOption, "/admin/studio/permission/program/item/Delete/?Index=[_Index]&ObjectId=" + ObjectId.ToString());
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.MessageBox);
            Delete.AddAttribute(ItemAttribute.Ultra_Target, "divSave_[_index]");
            var SaveMessageItem = GridItem.Items.Add("divSave_[_index]", ComponentType.DetailBox);
            SaveMessageItem.Class.Append("sp-none");
            return ElementCompiler.Compile(User, RunOption, GridItem, RunOption.DrawOption, BaseDetail.GetList());

        }
    }
    /// <summary>
    /// Built once from the default admin URL and used by Draw as the page URL.
    /// </summary>
    private static string BaseUrl = UltraUrl.Combine(Application.DefaultAdminUrl, "/object/");
}
