/*
 * Builds the admin controls for editing one object and returns them as data or as rendered output.
 * The controls are a row of navigation buttons, a launchpad table of object actions, and several
 * select lists: tags, rules, element types, field types, object types and editor types. Each
 * method uses the current user and RunOption to produce localized titles, URLs and icons, and
 * reads extra request values from the Parameters bag. Most select builders finish by passing their
 * item to ElementCompiler.Compile. DetailTypes gives its select a trigger aimed at an EditorType
 * control, and DetailType builds an EditorType select from a DetailType or ItemType value. The
 * class keeps no state between calls.
 */
using System;

static class ObjectBase
{

    /// <summary>
    /// Returns a Div of buttons for the object admin page named by Base. Base decides where Back
    /// leads and which self-link is left out. Buttons are always added in this order: Back, Show,
    /// Advance, then edit, Option, Detail and Menu as they apply. Example: Base "Option" becomes
    /// "option". With ParentId 0, Back goes to the edit page, and Show, Advance, edit, Detail and
    /// Menu follow, with no Option button.
    /// </summary>
    public static AdvObjectItem ShowPageLinks(AdvUser User, RunOption RunOption, string Base, int ProgramId, int ObjectId, int ParentId = 0)
    {
        
        // Lower-casing makes the later comparisons with "edit", "option", "detail" and "menu"
        // case-insensitive. A null Base throws here.
        Base = Base.ToLower();

        AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Div);
        PageLinks.Items = new AdvObjectItems();
        // Reused as the handle for whichever button was just added. Each Items.Add call returns
        // the new item, which the following lines fill in.
        AdvObjectItem Today;

        // On the edit page, Back leads to the object list instead of back to the edit page.
        if (Base == "edit")
        {
            Today = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);

            Today.Action = User.CreateUrl(RunOption, "/admin/object/");
            Today.Title = new AdvObjectPart(User.Title(Titles.ServiceManagement));
            Today.Image = User.CreateIcon(RunOption, "/object/Back.png");

        }
        else
        {
            // A ParentId of 0 marks a top-level object page, so Back returns to that object's edit
            // page.
            if (ParentId == 0)
            {
                Today = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Today.Action = User.CreateUrl(RunOption, "/admin/object/edit/?objectId=" + ObjectId + "&ProgramId=" + ProgramId);
                Today.Title = new AdvObjectPart(User.Title(Titles.ServiceManagement));
                Today.Image = User.CreateIcon(RunOption, "/object/Back.png");
            }
            else //sub object Back link
            {
                // For a sub object, ParentId is an ObjectDetails id. The row's own ParentId is
                // looked up so that Back climbs exactly one level in the detail tree.
                using (SqlOption Option = new SqlOption(SqlSource.Business))
                {
                    // The scalar result is turned into a string. An empty string is replaced by
                    // "0", so the Back URL always carries a ParentId value.
                    string _ParentId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select top 1 ParentId from ObjectDetails where ObjectDetailId=" + ParentId , "ParentId").Result.ToString();
                    if (string.IsNullOrEmpty(_ParentId))
                        _ParentId = "0";

                    Today = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Today.Action = User.CreateUrl(RunOption, "/admin/object/detail/?objectId=" + ObjectId + "&ParentId=" + _ParentId);
                    Today.Title = new AdvObjectPart(User.Title(Titles.ServiceManagement));
                    Today.Image = User.CreateIcon(RunOption, "/object/Back.png");
                }
            }
        }

        // Show points at the object's own URL from ObjectUrl, not at an admin route. If no live
        // object row exists, the action is an empty string.
        Today = PageLinks.Items.Add("Show", ComponentType.Button, HtmlButtonType.Button);
        Today.Action = new ActionResult(ObjectUrl(User, RunOption, ObjectId));
        Today.Title = new AdvObjectPart(User.Title(Titles.ShowCenter));
        Today.Image = User.CreateIcon(RunOption, "/object/Show.png");

        // Advance is marked to open in a window, with its width and height given as string
        // attributes.
        Today = PageLinks.Items.Add("Advance", ComponentType.Button, HtmlButtonType.Button);
        Today.Action = User.CreateUrl(RunOption, "/admin/object/advance/?ObjectId=" + ObjectId + "&ProgramId=" + ProgramId);
        Today.Title = new AdvObjectPart(User.Title(Titles.ShowStudio));
        Today.Image = User.CreateIcon(RunOption, "/object/Advance.png");
        Today.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Window);
        Today.AddAttribute(ItemAttribute.Ultra_Width, "0.7");
        Today.AddAttribute(ItemAttribute.Ultra_Height, "0.5");

        // Each of the following blocks skips the link to the page currently shown. The edit button
        // reuses the same URL that Back has on top-level non-edit pages.
        if (Base != "edit")
        {
            Today = PageLinks.Items.Add("edit", ComponentType.Button, HtmlButtonType.Button);
            Today.Action = User.CreateUrl(RunOption, "/admin/object/edit/?objectId=" + ObjectId + "&ProgramId=" + ProgramId);
            Today.Title = new AdvObjectPart(User.Title(Titles.EditItem));
            Today.Image = User.CreateIcon(RunOption, "/object/edit.png");
        }

        if (Base != "option")
        {
            Today = PageLinks.Items.Add("Option", ComponentType.Button, HtmlButtonType.Button);
            Today.Action = User.CreateUrl(RunOption, "/admin/object/option/?objectId=" + ObjectId + "&ProgramId=" + ProgramId);
            Today.Title = new AdvObjectPart(User.Title(Titles.EditItemOption));
            Today.Image = User.CreateIcon(RunOption, "/object/Option.png");
        }

        if (Base != "detail")
        {
            Today = PageLinks.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Button);
            Today.Action = User.CreateUrl(RunOption, "/admin/object/detail/?objectId=" + ObjectId + "&ProgramId=" + ProgramId);
            Today.Title = new AdvObjectPart(User.Title(Titles.EditDetail));
            Today.Image = User.CreateIcon(RunOption, "/object/Detail.png");
        }
        if (Base != "menu")
        {
            Today = PageLinks.Items.Add("Menu", ComponentType.Button, HtmlButtonType.Button);
            Today.Action = User.CreateUrl(RunOption, "/admin/object/menu/?ObjectId=" + ObjectId + "&ProgramId=" + ProgramId);
            Today.Title = new AdvObjectPart(User.Title(Titles.EditMenu));
            Today.Image = User.CreateIcon(RunOption, "/object/Menu.png");
        }
        return PageLinks;
    }

    /// <summary>
    /// Reads the first non-deleted Objects row for ObjectId and returns its ObjectUrl. An empty
    /// URL, or one containing "*", is replaced by "/platform/" plus the object name. For example,
    /// ObjectUrl "*" with ObjectName "News" gives "/platform/News". If no row matches, string.Empty
    /// is returned.
    /// </summary>
    static string ObjectUrl(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Business))
        {
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 ObjectId,ObjectName,ObjectUrl from Objects where (ObjectId=" + ObjectId + ")and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    string _Url = Data["ObjectUrl"].ToString();

                    if (string.IsNullOrEmpty(_Url) || _Url.Contains("*"))
                        _Url = "/platform/" + Data["ObjectName"];

                    return _Url;
                }
                return string.Empty;
            }
        }
    }
    /// <summary>
    /// Renders a select of the current program's object tags with ObjectTag preselected. Options
    /// are valued by ObjectTagId and show TagTitle.
    /// </summary>
    public static ActionResult ObjectTag(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectTag)
    {
        using (SqlOption _SqlOption = new SqlOption(SqlSource.Business))
        {

            using (AdvObjectItem _AdvObjectItemObjectId = new AdvObjectItem("ObjectTag", ComponentType.Select))
            {
                // The loaded tag data sits in a using block and is disposed on exit, so Compile
                // must run inside this block while the data is still live.
                using (_AdvObjectItemObjectId.Data = ObjectTagHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId))
                {
                    _AdvObjectItemObjectId.AddAttribute(ItemAttribute.ValueMember, "ObjectTagId");
                    _AdvObjectItemObjectId.AddAttribute(ItemAttribute.DispalyMember, "TagTitle");

                    _AdvObjectItemObjectId.AddAttribute(ItemAttribute.Changed, true);
                    // Adds a blank first choice whose value is 0, so an object whose ObjectTag is
                    // 0 matches the blank entry.
                    _AdvObjectItemObjectId.AddAttribute(ItemAttribute.NotSelectedName, "");
                    _AdvObjectItemObjectId.AddAttribute(ItemAttribute.NotSelectedValue, 0);


                    _AdvObjectItemObjectId.Class.Append("sp-html");
                    _AdvObjectItemObjectId.ItemTabIndex = 3;
                    // The current tag id becomes the selected value as a string, for example 12
                    // becomes "12".
                    _AdvObjectItemObjectId.Value = new ActionResult(ObjectTag.ToString());

                    return ElementCompiler.Compile(User, RunOption, _AdvObjectItemObjectId, RunOption.DrawOption, BaseDetail.GetList());
                }
            }

        }
    }

    /// <summary>
    /// Renders a select named by Name that lists the rules of ObjectId in the current program, with
    /// DetailRule preselected. No value or display members are set here. The blank choice's value
    /// is the string "0", not the number 0 used in ObjectTag.
    /// </summary>
    public static ActionResult ObjectRules(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, string Name, string DetailRule)
    {
        using (AdvObjectItem _AdvObjectItemObjectId = new AdvObjectItem(Name, ComponentType.Select))
        {
            // The rule data is disposed when this block ends, which is why the Compile call stays
            // inside it.
            using (_AdvObjectItemObjectId.Data = ObjectRuleHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId, ObjectId))
            {
                _AdvObjectItemObjectId.Value = new ActionResult(DetailRule);
                _AdvObjectItemObjectId.Class.Append("sp-html");

                _AdvObjectItemObjectId.AddAttribute(ItemAttribute.Changed, true);
                _AdvObjectItemObjectId.AddAttribute(ItemAttribute.NotSelectedName, "");
                _AdvObjectItemObjectId.AddAttribute(ItemAttribute.NotSelectedValue, "0");
                return ElementCompiler.Compile(User, RunOption, _AdvObjectItemObjectId, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }


    /// <summary>
    /// Renders a Bootstrap-style select of every element from Elements.Names, with DetailType
    /// preselected. Each row is valued by the element Id and titled by its name. A row gets an Icon
    /// cell only when ValidationCompiler accepts the element's icon as an image; otherwise the row
    /// has no Icon value.
    /// </summary>
    public static  ActionResult DetailTypes(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, string DetailType)
    {
        using (AdvObjectItem DetailTypeGroup = new AdvObjectItem("DetailType", ComponentType.Select))
        {
            DetailTypeGroup.Value = new ActionResult(DetailType);
            DetailTypeGroup.Class.Append("sp-html");

            // The option table is built inside this using block, and Compile runs before the block
            // disposes it.
            using (AdvData _AdvData = new AdvData())
            {
                foreach (var x in Elements.Names())
                {
                    AdvDataRow _DataRow = new AdvDataRow();
                    _DataRow.Add("Value", x.Id.ToString());
                    _DataRow.Add("Title", x.Name);
                    if (ValidationCompiler.IsValidImage(User, RunOption, x.Icon))
                        _DataRow.Add("Icon", x.Icon);
                    _AdvData.Table.Add(_DataRow);
                }
                DetailTypeGroup.Data = _AdvData;
                DetailTypeGroup.AddAttribute(ItemAttribute.ValueMember, "Value");
                DetailTypeGroup.AddAttribute(ItemAttribute.DispalyMember, "Title");
                DetailTypeGroup.AddAttribute(ItemAttribute.IconMember, "Icon");
                // Passes the current EditorType along in the trigger URL. For example, ObjectId 5
                // with EditorType "Grid" gives
                // "/admin/object/detail/type/?ObjectId=5&EditorType=Grid". Without EditorType,
                // only ObjectId is sent.
                string _Param = "";
                if (BaseDetail["EditorType"] != null)
                    _Param = "&EditorType=" + BaseDetail["EditorType"].ToString();

                // When the selection changes, these trigger attributes send the request to the
                // detail type route and tie it to the EditorType and DetailType controls.
                DetailTypeGroup.AddAttribute(ItemAttribute.Trigger, "/admin/object/detail/type/?ObjectId=" + ObjectId + _Param);
                DetailTypeGroup.AddAttribute(ItemAttribute.TriggerParent, "EditorType");
                DetailTypeGroup.AddAttribute(ItemAttribute.TriggerControl, "DetailType");
                DetailTypeGroup.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Actions);
                DetailTypeGroup.AddAttribute(ItemAttribute.HtmlSelect, HtmlSelectType.Bootstrap.ToString());
                return ElementCompiler.Compile(User, RunOption, DetailTypeGroup, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Renders a select with one option for each member of the FieldType enum, with FieldType
    /// preselected. Each option's Value is the member name as a string, while Title holds the enum
    /// value itself rather than a string.
    /// </summary>
    public static ActionResult FieldTypes(AdvUser User, RunOption RunOption, Parameters BaseDetail,int ObjectId, string FieldType)
    {
        using (AdvObjectItem SelectFieldTypes = new AdvObjectItem("FieldType", ComponentType.Select))
        {
            SelectFieldTypes.Value = new ActionResult(FieldType);
            SelectFieldTypes.Class.Append("sp-html");
            AdvData _AdvData = new AdvData();

            // Enum.GetValues returns members sorted by their underlying values, so the options
            // appear in that order, not in declaration order.
            foreach (var item in Enum.GetValues(typeof(FieldType)))
            {
                AdvDataRow x = new AdvDataRow();
                x.Add("Value", item.ToString());
                x.Add("Title", item);
                _AdvData.Table.Add(x);
            }
            SelectFieldTypes.Data = _AdvData;
            SelectFieldTypes.AddAttribute(ItemAttribute.ValueMember, "Value");
            SelectFieldTypes.AddAttribute(ItemAttribute.DispalyMember, "Title");
            return ElementCompiler.Compile(User, RunOption, SelectFieldTypes, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Builds the launchpad table of actions for one object. Each row carries Name, Action, Title,
    /// Image and display attributes such as the ultra type, a close flag or window width and
    /// height. Most rows share one query string so each target page knows the object, program and
    /// studio type. Name values repeat: two rows are named Access, and two are named Item (the Show
    /// and Lock rows). The table is marked as a success before it is returned.
    /// </summary>
    public static AdvData ObjectParts(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, StudioType StudioType)
    {
        AdvData Launchpads = new AdvData();
        // This comes from ObjectHandler.GetUrl, not the private ObjectUrl method above. The local
        // variable shares that method's name.
        string ObjectUrl = ObjectHandler.GetUrl(User, RunOption, ObjectId);
        // StudioType is appended by its enum name. For example, ObjectId 7 and ProgramId 2 give
        // "?ObjectId=7&ProgramId=2&StudioType=" followed by that name.
        string QueryString = "?ObjectId=" + ObjectId + "&ProgramId=" + ProgramId + "&StudioType=" + StudioType;

        AdvDataRow _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Item");
        _DataRow.Add("Title", User.Language.GetString("Show"));
        // Show uses the object's own URL when it has one and falls back to the admin Show page
        // otherwise.
        if (string.IsNullOrEmpty(ObjectUrl))
            _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/Show/", QueryString));
        else
            _DataRow.Add("Action", ObjectUrl);
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Show.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Subset");
        // Subset opens the object list filtered by ObjectParent. It builds its own query instead
        // of using QueryString.
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/?ObjectParent=" + ObjectId + "&ProgramId=" + ProgramId + "&StudioType=" + StudioType));
        _DataRow.Add("Title", User.Language.GetString("Subset"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Detail.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        // Edit is the only row here with a close flag but no ultra type.
        _DataRow.Add("Name", "Edit");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/Edit/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.EditItem));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Edit.png"));
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Delete");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/delete/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.ItemDelete));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Delete.png"));
        // Delete opens in a window instead of closing. Its width and height are doubles, while the
        // other window rows pass strings.
        _DataRow.Add("Ultra_Type", Ultra_Type.Window);
        _DataRow.Add("Ultra_width", 0.5);
        _DataRow.Add("Ultra_height", 0.5);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "detail");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/detail/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.EditDetail));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/detail.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "menu");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/menu/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.EditMenu));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/menu.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "option");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/option/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.EditItemOption));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/option.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "filter");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/filter/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.ObjectFilter));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/filter.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Rule");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/rule/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Rule"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Rule.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Parameter");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/parameter/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.Parameter));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/parameter.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);


        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Setting");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/setting/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.DataSetting));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Setting.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        ProgramBase _Program = User.Program(RunOption);

        // This Access row targets the program access page. The next row has the same Name but
        // targets the general access page.
        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Access");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/program/access/quick/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("ProgramAccess"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Access.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Window);
        _DataRow.Add("ultra_width", "0.8");
        _DataRow.Add("ultra_height", "0.7");
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Access");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/access/quick/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Access"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Access.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Window);
        _DataRow.Add("ultra_width", "0.8");
        _DataRow.Add("ultra_height", "0.7");
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Permission");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/permission/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Permission"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Permission.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Window);
        _DataRow.Add("ultra_width", "0.8");
        _DataRow.Add("ultra_height", "0.7");
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Help");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/help/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.Help));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/help.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Boarding");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/Boarding/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Boarding"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Boarding.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Copy");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/Copy/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Copy"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Copy.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Window);
        _DataRow.Add("ultra_width", "0.7");
        _DataRow.Add("ultra_height", "0.5");
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Export");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/transfer/export/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Export"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Export.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Document");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/studio/document/edit/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Document"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Document.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        // Up and Down call the save route with SpecialSave and an Order direction instead of
        // QueryString, so they send only ObjectId and no ProgramId or StudioType. Both run as
        // actions.
        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Up");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/save/?ObjectId=" + ObjectId + "&SpecialSave=true&Order=Up"));
        _DataRow.Add("Title", User.Language.GetString("Up"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Up.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Actions);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Down");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/save/?ObjectId=" + ObjectId + "&SpecialSave=true&Order=Down"));
        _DataRow.Add("Title", User.Language.GetString("Down"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Down.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Actions);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "History");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/History/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("History"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/History.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Test");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/test/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.Test));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Test.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Event");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/event/", QueryString));
        _DataRow.Add("Title", User.Title(Titles.Event));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Event.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Closing);
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Wizard");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/wizard/Object/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Wizard"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Wizard.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Window);
        _DataRow.Add("ultra_width", "0.8");
        _DataRow.Add("ultra_height", "0.7");
        Launchpads.Table.Add(_DataRow);

        // This Lock row reuses the Name "Item", which the Show row at the top also uses.
        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Item");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/Lock/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Lock"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Lock.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Window);
        _DataRow.Add("ultra_width", "0.8");
        _DataRow.Add("ultra_height", "0.7");
        Launchpads.Table.Add(_DataRow);

        // Renew runs as an action and names divScript as its target. It is the only row with a
        // target.
        _DataRow = new AdvDataRow();
        _DataRow.Add("Name", "Renew");
        _DataRow.Add("Action", User.GetUrl(RunOption, "/admin/object/renew/", QueryString));
        _DataRow.Add("Title", User.Language.GetString("Renew"));
        _DataRow.Add("Image", User.GetIcon(RunOption, "/object/Renew.png"));
        _DataRow.Add("ultra_Type", Ultra_Type.Actions);
        _DataRow.Add("target", "divScript");
        _DataRow.Add("Ultra_Close", true);
        Launchpads.Table.Add(_DataRow);

        // Sets a Success result with an empty message on the table.
        Launchpads.SqlResult = new SqlResult(ResultType.Success, string.Empty);
        return Launchpads;
    }
    /// <summary>
    /// Renders the object type control from the ObjectPlatform and ObjectType request values. Each
    /// value defaults to 0 when it is missing or not an integer, because a failed TryParse sets its
    /// out value to 0. For example, ObjectType "abc" gives 0.
    /// </summary>
    public static ActionResult ObjectType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ObjectPlatform = 0;
        if (!BaseDetail.IsNullOrEmpty("ObjectPlatform"))
            int.TryParse(BaseDetail["ObjectPlatform"].ToString(), out ObjectPlatform);
        int ObjectType = 0;
        if (!BaseDetail.IsNullOrEmpty("ObjectType"))
            int.TryParse(BaseDetail["ObjectType"].ToString(), out ObjectType);

        return ElementCompiler.Compile(User, RunOption, FormClassicObject.ObjectTypeItem(User, RunOption, ObjectPlatform, ObjectType), RunOption.DrawOption, BaseDetail.GetList());
    }

    /// <summary>
    /// Builds the EditorType select for one element type. The id is read from DetailType and then
    /// overridden by ItemType when both parse. For example, DetailType "4" with ItemType "abc"
    /// gives 4. If neither parses, the id stays at -1 and a SourceNotAccess message is returned. An
    /// id with no matching element returns the Empty message.
    /// </summary>
    public static ActionResult DetailType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Themes are turned off before any check, so this also holds when a message is returned
        // instead of a control.
        RunOption.Page.ShowThemes = false;

        int ItemType = -1;
        if (BaseDetail["DetailType"] != null && int.TryParse(BaseDetail["DetailType"].ToString(), out int JK))
            ItemType = JK;
        if (BaseDetail["ItemType"] != null && int.TryParse(BaseDetail["ItemType"].ToString(), out int IK))
            ItemType = IK;
        string Param = "";
        // The incoming EditorType becomes the select's current value. Without it, the value is an
        // empty string.
        if (BaseDetail["EditorType"] != null)
            Param = BaseDetail["EditorType"].ToString();

        if (ItemType != -1)
        {
            using (Element _Element = Elements.getById(ItemType))
            {
                if (_Element != null)
                {
                    using (AdvObjectItem _AdvObjectItem = new AdvObjectItem("EditorType", ComponentType.Select))
                    {
                        _AdvObjectItem.Value = new ActionResult(Param);
                        _AdvObjectItem.Class.Append("sp-html");

                        // The WebFrame element is the one case whose options come from the
                        // database instead of the element's own Types.
                        if (_Element.Id == (int)ComponentType.WebFrame)//ObjectId
                        {
                            using (SqlOption _SqlOption = new SqlOption(SqlSource.Business))
                            {
                                // Lists the names of non-deleted objects whose object type has
                                // ObjectPlatform 3. Name and Value are both ObjectName, so the
                                // chosen editor type is an object name. This query goes through
                                // Application.Query rather than the user's business query.
                                _AdvObjectItem.Data = Application.Query.ExecSQL(User, RunOption, _SqlOption, "Select ObjectName as Name,ObjectName as Value from Objects where (ObjectType in (select ObjectTypeId from ObjectTypes where ObjectPlatform=3))and(deleted=0)");
                                _AdvObjectItem.Items = new AdvObjectItems();
                                // Adds a button whose Ultra script loads the object list at
                                // /admin/object/ with the EditorType target, as another way to
                                // pick an object.
                                AdvObjectItem SelectObject = _AdvObjectItem.Items.Add("EditorTypeButton", ComponentType.Button, HtmlButtonType.Button);
                                SelectObject.Title = new AdvObjectPart(User.Title(Titles.SelectObject));
                                SelectObject.Ultra = new HtmlUltra("click(load('/admin/object/','EditorType'));");
                                SelectObject.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Closing);
                            }
                        }
                        else
                        {
                            // Every other element gets a fixed "__COMPLEX__" option first, then
                            // one option per string in its Types, each with the same Name and
                            // Value. If Types is null, only "__COMPLEX__" is offered.
                            string[] _Items = _Element.Types;
                            _AdvObjectItem.Data = new AdvData();
                            AdvDataRow _DataRow = new AdvDataRow();
                            _DataRow.Add("Name", "__COMPLEX__");
                            _DataRow.Add("Value", "__COMPLEX__");
                            _AdvObjectItem.Data.Table.Add(_DataRow);

                            if (_Items != null)
                            {
                                for (int i = 0; i < _Items.Length; i++)
                                {
                                    _DataRow = new AdvDataRow();
                                    _DataRow.Add("Name", _Items[i]);
                                    _DataRow.Add("Value", _Items[i]);
                                    _AdvObjectItem.Data.Table.Add(_DataRow);
                                }
                            }
                        }
                        // Compile runs inside both using blocks because the element and the select
                        // item are disposed when those blocks end.
                        return ElementCompiler.Compile(User, RunOption, _AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                else
                {
                    return new ActionResult(User.Message(Messages.Empty));
                }
            }

        }
        else
        {
            return new ActionResult(User.Message(Messages.SourceNotAccess));
        }

    }

}
