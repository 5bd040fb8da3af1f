
public static partial class DesignAppObject
{
    /// <summary>
    /// Base path of the web-service studio. BaseRoute reads its action name relative to this path,
    /// and the first tile on the chooser page builds its link under it. For example,
    /// CreateUrl(RunOption, BaseUrl, "/objectlist/?ObjectTypeName=other") points back into this
    /// class's ObjectList.
    /// </summary>
    static string BaseUrl = "/admin/studio/webservice/";
    /// <summary>
    /// Top-level router for the web-service studio. It works out an action name and then sends the
    /// request to the form designer (FormRoute), the list wizard, the page designer (PageRoute) or
    /// the object list. For any other action it builds a chooser page of component tiles itself.
    /// </summary>
    public static ActionResult BaseRoute(AdvUser User,RunOption RunOption,Parameters BaseDetail)
    {
        // The action name is taken from the request relative to BaseUrl. It only matters when no
        // ObjectId is sent, because the next step replaces it.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // A request that carries ObjectId is routed by the stored type of that object, whatever
        // the URL says. So opening an existing object from any URL under BaseUrl lands in the
        // designer for its type.
        if(BaseDetail["ObjectId"]!=null)
            ActionType = ObjectTypeHandler.GetObjectType(User, RunOption,BaseDetail["ObjectId"].ToString());
        // Classic is used when no StudioType parameter is sent. Classic is also handed to ToEnum
        // as its second argument. Only the list and page routes receive this value.
        StudioType StudioType = StudioType.Classic;
        if (BaseDetail["StudioType"] != null)
            StudioType = Code.ToEnum<StudioType>(BaseDetail["StudioType"].ToString(), StudioType.Classic);
        // The action name is lowercased before matching, so "ServicePage" and "servicepage" reach
        // the same route. FormRoute and PageRoute switch on their action name as it comes.
        switch (ActionType.ToLower())
        {
            // Form designer. FormRoute reads its own sub-action relative to the serviceenter path.
            case "serviceenter":
                return FormRoute(User, RunOption, BaseDetail);
            case "list":
                return ObjectListWizard.Draw(User, RunOption, StudioType, BaseDetail);
            // Page designer. It receives the StudioType resolved above, which PageComponentDelete
            // takes as a parameter.
            case "servicepage":
                return PageRoute(User, RunOption, StudioType, BaseDetail);
            case "objectlist":
                return ObjectList(User, RunOption, BaseDetail);
            // Fallback chooser page: a BoxPanel holding a two-line title, four carousel tiles and
            // a Back menu. It is compiled and shown inside the AppWizard shell.
            default:
                using (var objectTypeContainer = new AdvObjectItem("Layout", LayoutElementType.BoxPanel))
                {
                    // Both collections are given fresh instances before the Add calls below,
                    // because the items are added into them.
                    objectTypeContainer.Items = new AdvObjectItems();
                    objectTypeContainer.Title.Items = new AdvObjectItems();
                    var createNew = objectTypeContainer.Title.Items.Add("Title", ComponentType.Text);
                    createNew.Title = new AdvObjectPart("Create New Component");
                    var createNote = objectTypeContainer.Title.Items.Add("Note", ComponentType.Text);
                    createNote.Title = new AdvObjectPart("Create Your Component From Scratch");
                    // Only this tile's link is built from BaseUrl, through the three-argument
                    // CreateUrl. The other three tiles use fixed /admin/studio/web/ paths through
                    // the two-argument overload.
                    var selectAppFlow = objectTypeContainer.Items.Add("Other", ComponentType.Carousel);
                    selectAppFlow.Action = User.CreateUrl(RunOption, BaseUrl, "/objectlist/?ObjectTypeName=other");
                    selectAppFlow.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/workflow-1.png");
                    selectAppFlow.Title = new AdvObjectPart(User.Title(Titles.Component));
                    var selectWebForm = objectTypeContainer.Items.Add("Other", ComponentType.Carousel);
                    selectWebForm.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=page");
                    selectWebForm.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/page-1.png");
                    selectWebForm.Title = new AdvObjectPart(User.Title(Titles.Page));
                    var selectWebList = objectTypeContainer.Items.Add("Other", ComponentType.Carousel);
                    selectWebList.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=list");
                    selectWebList.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/report-1.png");
                    selectWebList.Title = new AdvObjectPart(User.Title(Titles.List));
                    // This tile targets ObjectTypeName=form. Its caption is Titles.Component, the
                    // same caption as the first tile.
                    var selectWebReport = objectTypeContainer.Items.Add("Other", ComponentType.Carousel);
                    selectWebReport.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=form");
                    selectWebReport.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/form-1.png");
                    selectWebReport.Title = new AdvObjectPart(User.Title(Titles.Component));
                    // The Back menu is passed to ShowPage as the page's link bar. The using
                    // declaration disposes it when the default block exits, after ShowPage has
                    // returned.
                    using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Menu);
                    PageLinks.Items = new AdvObjectItems();
                    var Back = PageLinks.Items.Add("Back",ComponentType.Button,HtmlButtonType.Button);
                    Back.Action = User.CreateUrl(RunOption, "/admin/studio/");
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The panel is compiled with the request's DrawOption and parameter list.
                    // ShowPage then wraps that markup under the wizard path with the "AppWizard"
                    // name. The three empty strings fill the positions that PageRoute fills with
                    // "Studio", "" and "".
                    return UltraPage.ShowPage(User, RunOption, "/admin/studio/wizard/", "AppWizard", ElementCompiler.Compile(User, RunOption, objectTypeContainer, RunOption.DrawOption, BaseDetail.GetList()), "","","", PageLinks, BaseDetail);
                }
        }
    }

    /// <summary>
    /// Router for the form ("serviceenter") designer. It validates ObjectId, dispatches the
    /// sub-actions for adding, editing, saving, deleting and refreshing items, and otherwise
    /// renders the designer shell with the toolbox and drag-and-drop wiring. ObjectId stays 0 when
    /// the parameter is absent.
    /// </summary>
    public static ActionResult FormRoute(AdvUser User,RunOption RunOption,Parameters BaseDetail)
    {
		// 0 means no object was chosen. The designer page only looks up the object's title when
		// ObjectId is greater than 0.
		int ObjectId = 0 ;
		if (BaseDetail["ObjectId"] != null)
        {
            // A non-numeric ObjectId stops the request with a warning prolog. No sub-action runs
            // with a half-parsed id.
            if (!int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId))
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotSuccess, "Service FormWizard", "Cannot set ObjectId" ,"");
        }
        // The sub-action is matched exactly as it comes back, without lowercasing.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/studio/webservice/serviceenter/");
        switch (ActionType)
        {
            // Dropping a toolbox item on the form adds a detail row and returns the refreshed
            // form.
            case "objectitems":
                return AddComponent(User,RunOption,BaseDetail, ObjectId);
            case "objectitemproperties":
                return Properties(User, RunOption, BaseDetail, ObjectId);
            case "save":
                return Save(User, RunOption, BaseDetail, ObjectId);
            case "delete":
                return Delete(User, RunOption, BaseDetail, ObjectId);
            // Refresh does not need ObjectId. It runs the object found through the ObjectUrl
            // parameter.
            case "refresh":
                return Refresh(User, RunOption, BaseDetail);

            default:
            {
                // Loads the EnterWizard.htm designer template from the plugin folder.
                // ShortCodes.Compile then expands the template's shortcodes using the request
                // parameters.
                ActionResult newres = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl+"/SmartStudio/Files/Pages/webservice/EnterWizard.htm", ActionCache.Auto, out _);
                newres = ShortCodes.Compile(User, RunOption, newres, null, BaseDetail.GetList());
                
                
                // toolboxtype is written into the caller's BaseDetail before Toolbox is called.
                // The same BaseDetail, now holding this key, is later passed to ShowPage.
                BaseDetail.Add("toolboxtype", "enter");
                string toolobjects = Toolbox(User, RunOption, BaseDetail).ToString();
                // The template's [toolbox] placeholder receives the toolbox markup.
                newres.Replace("[toolbox]", toolobjects);
                // Wires the HTML5 drag events of every .sp-tool element inside .object-container.
                // The handler functions are referenced by name, so the page must define them
                // before this script runs, or the browser throws a ReferenceError.
                var contextmenu = @" let itemsobj = document.querySelectorAll('.object-container .sp-tool');
                        itemsobj.forEach(function (itemsobj) {
                            itemsobj.addEventListener('dragstart', dragStartObject, false);
                            itemsobj.addEventListener('dragover', dragOverObject, false);
                            itemsobj.addEventListener('dragenter', dragEnterObject, false);
                            itemsobj.addEventListener('dragleave', dragLeaveObject, false);
                            itemsobj.addEventListener('dragend', dragEndObject, false);
                            itemsobj.addEventListener('drop', dropObject, false);
                        });";
                // The script is appended after the page markup in the final Append chain, so the
                // .sp-tool elements exist when it queries them.
                ActionResult script = JavaScript.ShowScript(contextmenu);
                using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Menu);
                PageLinks.Items = new AdvObjectItems();
                var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                // Back returns to the object list filtered to serviceenter objects.
                Back.Action = User.CreateUrl(RunOption, "/admin/studio/webservice/objectlist/?ObjectTypeName=serviceenter");
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Empty success result, so that the Append chain at the end has something to
                // append when no object is loaded.
                ActionResult formName = new ActionResult(ResultType.Success);
                if (ObjectId > 0)
                {
					// Only a non-deleted Objects row supplies the title.
					using (var AccessToDatabase = new SqlOption(SqlSource.Main))
                    {
						using JsonList data = Application.Query.FillData(User, RunOption, AccessToDatabase, "Select ObjectUrl,ObjectTitle from Objects where (ObjectId=" + ObjectId.ToString() + ")and(deleted=0)");
						if (data != null)
						{
							// Sets the JavaScript globals ObjectId and ObjectUrl and writes the
							// object's title into the element with id formName. Both database
							// strings go through JavaScript.Quote before they are placed into the
							// script.
							formName = JavaScript.ShowScript("ObjectId=" + ObjectId.ToString() + ";ObjectUrl=" + JavaScript.Quote(data[0].Items["ObjectUrl"].ToString()) + ";_('formName').innerText = " + JavaScript.Quote(data[0].Items["ObjectTitle"].ToString()) + ";");
						}
					}
				}

                // Output order is the wizard page, then the object script, then the drag wiring.
                // The object globals are therefore set before the drag handlers are attached.
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/wizard/", "AppWizard", newres, "Studio", "", "", PageLinks, BaseDetail).Append(formName).Append(script);
            }
        }
        
    }
    /// <summary>
    /// Inserts a new detail row for a component dropped on the form. It builds the item from the
    /// request, shifts existing rows to make room at the requested position, maps the toolbox name
    /// to a component type, saves, and returns a fresh Refresh of the form. ObjectName and
    /// ObjectItemType must be present, because ToString is called on both without a null check.
    /// </summary>
    static ActionResult AddComponent(AdvUser User,RunOption RunOption,Parameters BaseDetail, int ObjectId)
    {
        SqlResult sqlResult = new SqlResult();
        using (var objectItem = new AdvObjectItem("", ComponentType.None))
        {
            objectItem.ObjectId = ObjectId;
			// A newly dropped item starts with the classes "disable object".
			objectItem.Class.Append("disable object");
            objectItem.Id = 0;
            if (BaseDetail["FieldName"] != null)
                objectItem.FieldName = BaseDetail["FieldName"].ToString();
            // The item name comes from ObjectName. When no ObjectTitle is sent, the title falls
            // back to that name.
            objectItem.ItemName = BaseDetail["ObjectName"].ToString();
            if (BaseDetail["ObjectTitle"] != null)
                objectItem.Title = new AdvObjectPart(BaseDetail["ObjectTitle"].ToString());
            else
                objectItem.Title = new AdvObjectPart(objectItem.ItemName);
            if (BaseDetail["FieldType"] != null)
                objectItem.FieldType = Code.StrToFieldType(BaseDetail["FieldType"].ToString());
            // ColumnIndex is the drop position. When it is absent or not numeric, ItemTabIndex
            // keeps the value the constructor gave it.
            if (BaseDetail["ColumnIndex"] != null && int.TryParse(BaseDetail["ColumnIndex"].ToString(), out int ItemTabIndex))
                objectItem.ItemTabIndex = ItemTabIndex;
            // Inserting at position N moves every existing detail of this object with DetailOrder
            // >= N up by one. For example, orders 1, 2, 3 with an insert at 2 become 1, 3, 4,
            // which frees slot 2. Rows whose DetailOrder is NULL fail the >= test and are left
            // unchanged.
            if (objectItem.ItemTabIndex > 0)
            {
                using (var AccessToDatabase = new SqlOption(SqlSource.Main))
                {
                    long sqlres = Application.Query.RunSQL(User, RunOption, AccessToDatabase, "update ObjectDetails set DetailOrder=isnull(DetailOrder,0)+1 where (ObjectId=" + objectItem.ObjectId.ToString() + ") and DetailOrder>=" + objectItem.ItemTabIndex.ToString()).ResultId;
                }
            }
            // Maps the toolbox name to a ComponentType, after trimming and with case-sensitive
            // matching. A name not listed leaves ElementId as the constructor set it, and the item
            // is still saved.
            switch (BaseDetail["ObjectItemType"].ToString().Trim())
            {
				case "Panel":
					objectItem.ElementId = (int)ComponentType.BoxPanel;
					break;
				case "TextBox":
                    objectItem.ElementId = (int)ComponentType.TextBox;
                    break;
                case "CheckBox":
                    objectItem.ElementId = (int)ComponentType.CheckBox;
                    break;
                case "Select":
                    objectItem.ElementId = (int)ComponentType.Select;
                    break;
                case "Radio":
                    objectItem.ElementId = (int)ComponentType.RadioButton;
                    break;
                case "TextArea":
                    objectItem.ElementId = (int)ComponentType.TextArea;
                    break;
                case "Barcode":
                    objectItem.ElementId = (int)ComponentType.Barcode;
                    break;
                case "Button":
                    objectItem.ElementId = (int)ComponentType.Button;
                    break;
                case "DateBox":
                    objectItem.ElementId = (int)ComponentType.DateBox;
                    break;
                case "TimeBox":
                    objectItem.ElementId = (int)ComponentType.TimeBox;
                    break;
                case "CheckGroup":
                    objectItem.ElementId = (int)ComponentType.CheckBoxList;
                    break;
                case "Captcha":
                    objectItem.ElementId = (int)ComponentType.Captcha;
                    break;
                case "Image":
                    objectItem.ElementId = (int)ComponentType.ImageBox;
                    break;
                case "File":
                    objectItem.ElementId = (int)ComponentType.File;
                    break;
                case "Editor":
                    objectItem.ElementId = (int)ComponentType.HtmlEditor;
                    break;
                case "SecurityCode":
                    objectItem.ElementId = (int)ComponentType.SecurityCode;
                    break;
                case "Choice":
                    objectItem.ElementId = (int)ComponentType.Choice;
                    break;
                case "Location":
                    objectItem.ElementId = (int)ComponentType.Location;
                    break;
                case "Auto":
                    objectItem.ElementId = (int)ComponentType.Auto;
                    break;
                case "Custom":
                    objectItem.ElementId = (int)ComponentType.CustomControl;
                    break;
            }
            // The item is saved with its column prefix "Detail", its table ObjectDetails, its key
            // column ObjectDetailId and its owning-object column ObjectId. PageComponentSave and
            // Save pass the same four names to ToJson.
            ObjectItemHandler.SaveObjectItem(User, RunOption, objectItem, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
        }
        // The caller receives a freshly rendered preview of the whole form rather than just the
        // new item.
        return Refresh(User, RunOption, BaseDetail);
    }
    /// <summary>
    /// Builds the property editor for one item of the form. It loads the object, finds the item by
    /// DetailName among the items with parent 0 or by a 1-based ColumnOrder, and asks that item's
    /// control for its property fields. Those fields are rendered as a Manage-mode form with the
    /// event "edit". Each lookup failure returns a short plain-text message instead of a form.
    /// </summary>
    static ActionResult Properties(AdvUser User,RunOption RunOption,Parameters BaseDetail, int ObjectId)
    {
        SqlResult sqlResult;
        using (var InPageRunOption = new RunOption(RunOption, ActType.Design))
        {
            // ActionId is pointed at ObjectId and Object is cleared before the AdvObject below is
            // constructed from this same RunOption.
            RunOption.ActionItem.ActionId = ObjectId;
            RunOption.ActionItem.Object = null;
            // The loaded object is assigned to the local variable and to RunOption.Object at once.
            // The using declaration disposes it when the block ends.
            using var Object = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
            AdvObjectItem selectedItem = null;
            // DetailName takes priority. ColumnOrder is only consulted when DetailName is missing
            // or empty.
            if (BaseDetail["DetailName"] != null && BaseDetail["DetailName"].ToString() != "")
            {
                // The second argument is the parent id. Passing 0 limits the search to items with
                // parent 0, whereas PageComponentProperties passes the request's ParentId.
                var hereselectedItem = RunOption.Object.Items.GetByName(BaseDetail["DetailName"].ToString(), 0);
                if (hereselectedItem != null)
                    selectedItem = hereselectedItem;
                else
                    return new ActionResult("Cannot find DetailName:" + BaseDetail["DetailName"].ToString());
            }
            else
            if (BaseDetail["ColumnOrder"] != null)
            {
                int value;
                // ColumnOrder is 1-based. For example, ColumnOrder=3 selects Items[2].
                if (int.TryParse(BaseDetail["ColumnOrder"].ToString(), out value))
                {
                    if (RunOption.Object.Items[value - 1] != null)
                        selectedItem = RunOption.Object.Items[value - 1];
                    else
                        return new ActionResult("Cannot find Detail Order:" + BaseDetail["ColumnOrder"].ToString());
                }
                else
                    return new ActionResult("ColumnOrder is not integer : " + BaseDetail["ColumnOrder"].ToString());
            }
            if (selectedItem != null)
            {
				// The control class for the item's ElementId supplies its property fields.
				// GetProperty's result replaces RunOption.Object.Items, so the form drawn below
				// shows those fields instead of the object's own items.
				using var control = (ComponentElement)Elements.getById(selectedItem.ElementId);
				RunOption.Object.Items = control.GetProperty(User, RunOption, selectedItem, RunOption.Object, BaseDetail.GetList());
            }
            else
                return new ActionResult("Cannot find Item");
            // This URL becomes the container's Action, so the property form points back at the
            // serviceenter route.
            RunOption.Object.ObjectUrl = "/admin/studio/webservice/serviceenter/";
			using JsonList Parameters = new JsonArray();
			// The form container takes the object's name and the property items prepared above. It
			// is marked with the Design platform class.
			using var Container = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.Form);
			Container.Items = RunOption.Object.Items;
			Container.Action = new ActionResult(RunOption.Object.ObjectUrl);
			Container.Class.Append(PlatformClass.Design);
			// Manage draw type with the event "edit" renders the property fields as an editable
			// form.
			using var DesignType = new DrawOption(DrawType.Manage);
			DesignType.Event = "edit";
			return ElementCompiler.Compile(User, RunOption, Container, DesignType, Parameters);
        }
		
    }

    /// <summary>
    /// Reads the object's non-deleted detail rows, optionally narrowed to one DetailName, in
    /// DetailOrder order, and turns the first one into JSON with the same table metadata Save uses.
    /// </summary>
    static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        SqlResult sqlResult = new SqlResult();
        AdvObjectItems objectItems = new AdvObjectItems();
        string whereStr = "";
        if (BaseDetail["ObjectName"] != null)
            whereStr = " and DetailName='" + BaseDetail["ObjectName"].ToString().Replace("'", "''") + "'";
        using (var AccessToDatabase = new SqlOption(SqlSource.Main))
        {
            using var data= Application.Query.ExecSQL(User, RunOption, AccessToDatabase, "Select * from ObjectDetails where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0) " + whereStr + " order by DetailOrder");
            while (data.Read())
                objectItems.Add(new AdvObjectItem(User, RunOption, data.RowToDetail(), "Detail"));
        }
        using var _delete = new JsonArray(ObjectItemHandler.ToJson(User, RunOption, objectItems[0], ObjectItemType.View, "Detail", "ObjectDetailId", "ObjectId"));
        _delete.Add("ReturnURL", "/admin/studio/webservice/serviceenter/");
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Saves the property form of a form item. It reloads the stored detail named by Name,
    /// overwrites its fields from the posted values, converts it to JSON and hands it to
    /// ManageObjectItem.SaveObjectDetail. The keys Name, Title, Width, Height, Style, Class,
    /// TabIndex, Matter, Hint, FieldName, Format, Default, ItemAction, Value, Option and Type are
    /// read with ToString without a null check. A matching non-deleted row must exist for
    /// objectItems[0].
    /// </summary>
    static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        AdvObjectItems objectItems = new AdvObjectItems();
        SqlResult sqlResult = new SqlResult();
		
		using (var AccessToDatabase = new SqlOption(SqlSource.Main))
        {
			// The row is found by object, non-deleted state and DetailName. Name is quote-escaped
			// like the other string filters in this class.
			using var data=Application.Query.ExecSQL(User, RunOption, AccessToDatabase, "Select * from ObjectDetails where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0) and DetailName='" + BaseDetail["Name"].ToString().Replace("'", "''") + "'");
            while (data.Read())
                objectItems.Add(new AdvObjectItem(User, RunOption, data.RowToDetail(), "Detail"));
        }
		objectItems[0].ItemName = BaseDetail["Name"].ToString();
		objectItems[0].Title = new AdvObjectPart(BaseDetail["Title"].ToString());
		// Width and Height, and later TabIndex and Matter, only change when the posted text parses
		// as a number. Otherwise the value loaded from the row stays.
		if (decimal.TryParse(BaseDetail["Width"].ToString(), out var width))
			objectItems[0].ItemWidth = width;
		if (decimal.TryParse(BaseDetail["Height"].ToString(), out var height))
			objectItems[0].ItemHeight = height;
        // Style and Class are appended onto the values loaded from the row rather than assigned
        // over them.
        objectItems[0].Style.Append(BaseDetail["Style"].ToString());
        objectItems[0].Class.Append(BaseDetail["Class"].ToString());
        if (int.TryParse(BaseDetail["TabIndex"].ToString(), out var tabIndex))
            objectItems[0].ItemTabIndex = tabIndex;
        if (int.TryParse(BaseDetail["Matter"].ToString(), out var matter))
            objectItems[0].ItemMatter = matter;
        objectItems[0].Hint = Code.ParserHint(User, RunOption, BaseDetail["Hint"].ToString());
        objectItems[0].FieldName = BaseDetail["FieldName"].ToString();
        objectItems[0].ItemFormat = BaseDetail["Format"].ToString();
        // A missing FieldType resets the item to StringText rather than keeping its stored type.
        if (BaseDetail["FieldType"] != null)
            objectItems[0].FieldType = Code.StrToFieldType(BaseDetail["FieldType"].ToString());
        else
            objectItems[0].FieldType = FieldType.StringText;
        // Each of the three flags is changed only when its key is posted. A missing key keeps the
        // stored flag.
        if (BaseDetail["IsRequired"] != null)
            objectItems[0].ItemIsRequired = Code.CheckBoolean(BaseDetail["IsRequired"].ToString());
        if (BaseDetail["IsReadOnly"] != null)
            objectItems[0].ItemIsReadOnly = Code.CheckBoolean(BaseDetail["IsReadOnly"].ToString());
        if (BaseDetail["IsHidden"] != null)
            objectItems[0].ItemIsHidden = Code.CheckBoolean(BaseDetail["IsHidden"].ToString());
        objectItems[0].ItemDefault = BaseDetail["Default"].ToString();
        objectItems[0].Action = new ActionResult(BaseDetail["ItemAction"].ToString());
        objectItems[0].Value = new ActionResult(BaseDetail["Value"].ToString());
        objectItems[0].Attributes = Code.ParserAttribute(BaseDetail["Option"].ToString());
        // ActionId and Object are reset before the save, so the save call does not receive the
        // object state of this request.
        RunOption.ActionItem.ActionId = 0;
        RunOption.ActionItem.Object = null;
        JsonList Parameters = new JsonArray();
        // Only TextBox items have type-specific settings. Type is trimmed and lowercased before
        // matching.
        switch (BaseDetail["Type"].ToString().Trim().ToLower())
        {
            case "textbox":
                if (int.TryParse(BaseDetail["MinLength"].ToString(), out var minLength))
                    objectItems[0].ItemMinLength = minLength;
                if (int.TryParse(BaseDetail["MaxLength"].ToString(), out var maxLength))
                    objectItems[0].ItemMaxLength = maxLength;
                // Alignment codes: "1" is Left, "2" is Center and "3" is Right. Any other value
                // keeps the stored alignment.
                switch (BaseDetail["Alignment"].ToString())
                {
                    case "1":
                        objectItems[0].ItemAlignment = HtmlAlignment.Left;
                        break;
                    case "2":
                        objectItems[0].ItemAlignment = HtmlAlignment.Center;
                        break;
                    case "3":
                        objectItems[0].ItemAlignment = HtmlAlignment.Right;
                        break;
                }
                objectItems[0].ItemPlaceHolder = BaseDetail["PlaceHolder"].ToString();
                break;
        }
        // The edited item is serialised with the same table metadata used when it was created.
        // ReturnURL points the save back at the serviceenter route.
        Parameters = ObjectItemHandler.ToJson(User, RunOption, objectItems[0], ObjectItemType.View, "Detail", "ObjectDetailId", "ObjectId");
        Parameters.Add("ReturnURL", "/admin/studio/webservice/serviceenter/");
        // Classic is passed to the save whatever StudioType the request carried.
        StudioType StudioType = StudioType.Classic;
        return ManageObjectItem.SaveObjectDetail(User, RunOption, StudioType, Parameters, ObjectId, 0, DrawPosition.Auto);
    }

    /// <summary>
    /// Runs the designed object as an application in design mode with preview form mode and returns
    /// its output, which the form designer shows as its canvas. Any exception becomes an error
    /// prolog with the CantRead message and the exception text.
    /// </summary>
    static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
			// The program id comes from the user's current program when there is one, and
			// otherwise from Code.UserProgram.
			int ProgramId = Code.UserProgram;
			if (User.Program(RunOption) != null)
                ProgramId = User.Program(RunOption).ProgramId;
			// Prefixes /App to the object URL. "orders" and "/orders" both become "/App/orders".
			// ObjectUrl must be present, since ToString is called on it directly.
			string ObjectUrl=BaseDetail["ObjectUrl"].ToString();
			if(ObjectUrl.StartsWith("/"))
				ObjectUrl="/App"+BaseDetail["ObjectUrl"].ToString();
			else
				ObjectUrl="/App/"+BaseDetail["ObjectUrl"].ToString();
			using Parameters Parameters = new Parameters();
			using RunOption InPageRunOption = new RunOption(RunOption, ProgramId, ObjectUrl, ActType.Design);
			// Preview mode is set on the inner RunOption only, so the caller's RunOption keeps its
			// own form mode.
			InPageRunOption.FormMode = FormMode.Preview;
			// The object runs with an empty parameter set, so no request values reach it.
			return Application.Run(User, InPageRunOption, ObjectUrl, Parameters);
        }
        catch (System.Exception ex)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotSuccess, "ReGenerateForm", User.Message(Messages.CantRead), ex.Message);
        }
    }
	#region Page
    /// <summary>
    /// Router for the page ("servicepage") designer. It parses ObjectId like FormRoute and adds the
    /// preview, template list, preview data and container refresh actions. Otherwise it renders the
    /// Page/Wizard.htm designer shell. The resolved StudioType is only passed on to
    /// PageComponentDelete.
    /// </summary>
    public static ActionResult PageRoute(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail)
    {
		int ObjectId = 0 ;
		if (BaseDetail["ObjectId"] != null)
        {
            if (!int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId))
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotSuccess, "Service PageWizard", "Cannot set ObjectId","");
        }
        // Sub-actions are read relative to the servicepage path and matched exactly as they come.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/studio/webservice/servicepage/");
        switch (ActionType)
        {
            case "objectitems":
                return AddPageComponent(User, RunOption, BaseDetail, ObjectId);
            case "objectitemproperties":
                return PageComponentProperties(User, RunOption, BaseDetail, ObjectId);
            case "save":
                return PageComponentSave(User,RunOption,BaseDetail, ObjectId);
            case "delete":
                return PageComponentDelete(User, RunOption, StudioType, BaseDetail, ObjectId);
            case "preview":
                return PageComponentPreview(User, RunOption, BaseDetail);
            // The grid/list builder is opened from a Grid element's template button on the canvas.
            case "templatelist":
                return ListBuilder(User, RunOption,BaseDetail);
            case "previewdata":
                return PreviewData(User, RunOption, BaseDetail);
            case "refresh":
                return PageComponentRefresh(User, RunOption, BaseDetail);
            case "refreshcontainer":
                return RefreshContainer(User, RunOption, BaseDetail);
            default:
            {
                // Same shell steps as the form designer, but with the page template and
                // toolboxtype "page".
                ActionResult newres = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl+"/SmartStudio/Files/Pages/webservice/Page/Wizard.htm", ActionCache.Auto, out _);
                newres = ShortCodes.Compile(User, RunOption, newres, null, BaseDetail.GetList());
                
                
                BaseDetail.Add("toolboxtype", "page");
                string toolobjects = Toolbox(User, RunOption, BaseDetail).ToString();
                newres.Replace("[toolbox]", toolobjects);
                var contextmenu = @" let itemsobj = document.querySelectorAll('.object-container .sp-tool');
                        itemsobj.forEach(function (itemsobj) {
                            itemsobj.addEventListener('dragstart', dragStartObject, false);
                            itemsobj.addEventListener('dragover', dragOverObject, false);
                            itemsobj.addEventListener('dragenter', dragEnterObject, false);
                            itemsobj.addEventListener('dragleave', dragLeaveObject, false);
                            itemsobj.addEventListener('dragend', dragEndObject, false);
                            itemsobj.addEventListener('drop', dropObject, false);
                        });";
                ActionResult script = JavaScript.ShowScript(contextmenu);
                using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Menu);
                PageLinks.Items = new AdvObjectItems();
                var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                // Back returns to the object list filtered to servicepage objects.
                Back.Action = User.CreateUrl(RunOption, "/admin/studio/webservice/objectlist/?ObjectTypeName=servicepage");
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                ActionResult formName = new ActionResult(ResultType.Success);
                if (ObjectId > 0)
                {
                    // Unlike the form designer, this title lookup does not filter on the Objects
                    // deleted flag.
                    using var AccessToDatabase = new SqlOption(SqlSource.Main);
                    using JsonList data = Application.Query.FillData(User, RunOption, AccessToDatabase, "Select ObjectUrl,ObjectTitle from Objects where (ObjectId=" + ObjectId.ToString() + ")");
                    if (data != null)
                    {
                        // ObjectCount is the number of ObjectDetails rows for this object plus
                        // one. Deleted rows are counted too. For example, four rows give 5, and
                        // the page receives that number as a JavaScript global.
                        var ObjectCount=Application.Query.ExecSQLScaler(User,RunOption,AccessToDatabase, "select (count(1)+1)cnt from ObjectDetails where ObjectId=" + ObjectId.ToString(),"cnt").Result;
                        formName = JavaScript.ShowScript("ObjectId=" + ObjectId.ToString() + ";ObjectUrl=" + JavaScript.Quote(data[0].Items["ObjectUrl"].ToString()) + ";_('formName').innerText = " + JavaScript.Quote(data[0].Items["ObjectTitle"].ToString()) + ";ObjectCount="+ObjectCount.ToString()+";");
                    }
                }

                // The same Append order as FormRoute applies: the page, then the object globals,
                // then the drag wiring.
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/wizard/", "AppWizard", newres, "Studio", "", "", PageLinks, BaseDetail).Append(formName).Append(script);
            }
        }
        
    }
    /// <summary>
    /// Inserts a component dropped on the page canvas or inside a container. It resolves the parent
    /// by name, maps the toolbox name to a type, gives unbound items a generated name, saves, and
    /// returns either the refreshed container or the whole page.
    /// </summary>
    static ActionResult AddPageComponent(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        SqlResult sqlResult = new SqlResult();
        using (var objectItem = new AdvObjectItem("", ComponentType.None))
        {
            objectItem.ObjectId = ObjectId;
            objectItem.Id = 0;
            string sqlStr = "";
            if (BaseDetail["ParentId"] != null)
            {
				// The ParentId parameter carries the parent's DetailName, not a number. This
				// lookup turns it into the parent's numeric ObjectDetailId. When no row matches,
				// TryParse fails and ParentId keeps its default.
				sqlStr="Select ObjectDetailId from ObjectDetails where (ObjectId=" + ObjectId.ToString() + ") and (Deleted=0) and DetailName='" +BaseDetail["ParentId"].ToString().Replace("'", "''") + "' ";
				using (var AccessToDatabase = new SqlOption(SqlSource.Main))
                {
					var parentelementid=Application.Query.ExecSQLScaler(User, RunOption, AccessToDatabase, sqlStr, "ObjectDetailId").Result;
					if(int.TryParse(parentelementid.ToString(),out var pid))
						objectItem.ParentId = pid;
                }
            }
            if (objectItem.ItemTabIndex > 0)
            {
				using var AccessToDatabase = new SqlOption(SqlSource.Main);
                Application.Query.RunSQL(User, RunOption, AccessToDatabase, "update ObjectDetails set DetailOrder=isnull(DetailOrder,0)+1 where (ObjectId=" + objectItem.ObjectId.ToString() + ") and DetailOrder>=" + objectItem.ItemTabIndex.ToString());
                
            }
            // Panel and Division both map to BoxPanel. Picture also gets a default image as its
            // Value. Unknown names leave ElementId as the constructor set it.
            switch (BaseDetail["ObjectItemType"].ToString().Trim())
            {
                case "Panel":
                    objectItem.ElementId = (int)ComponentType.BoxPanel;
                    break;
                case "Grid":
                    objectItem.ElementId = (int)ComponentType.Grid;
                    break;
                case "Barcode":
                    objectItem.ElementId = (int)ComponentType.Barcode;
                    break;
                case "Captcha":
                    objectItem.ElementId = (int)ComponentType.Captcha;
                    break;
                case "Picture":
                    objectItem.ElementId = (int)ComponentType.PictureBox;
                    objectItem.Value = new ActionResult(Application.DefaultPluginUrl+"/SmartStudio/Files/Images/object/Image.png");
                    break;
                case "Label":
                    objectItem.ElementId = (int)ComponentType.Label;
                    break;
                case "Button":
                    objectItem.ElementId = (int)ComponentType.Button;
                    break;
                case "Division":
                    objectItem.ElementId = (int)ComponentType.BoxPanel;
                    break;
                case "Section":
                    objectItem.ElementId = (int)ComponentType.Section;
                    break;
                case "TextBox":
                    objectItem.ElementId = (int)ComponentType.TextBox;
                    break;
                case "CheckBox":
                    objectItem.ElementId = (int)ComponentType.CheckBox;
                    break;
                case "Select":
                    objectItem.ElementId = (int)ComponentType.Select;
                    break;
                case "Radio":
                    objectItem.ElementId = (int)ComponentType.RadioButton;
                    break;
                case "TextArea":
                    objectItem.ElementId = (int)ComponentType.TextArea;
                    break;
                case "DateBox":
                    objectItem.ElementId = (int)ComponentType.DateBox;
                    break;
                case "TimeBox":
                    objectItem.ElementId = (int)ComponentType.TimeBox;
                    break;
                case "CheckGroup":
                    objectItem.ElementId = (int)ComponentType.CheckBoxList;
                    break;
                case "Image":
                    objectItem.ElementId = (int)ComponentType.ImageBox;
                    break;
                case "File":
                    objectItem.ElementId = (int)ComponentType.File;
                    break;
                case "Editor":
                    objectItem.ElementId = (int)ComponentType.HtmlEditor;
                    break;
                case "SecurityCode":
                    objectItem.ElementId = (int)ComponentType.SecurityCode;
                    break;
                case "Choice":
                    objectItem.ElementId = (int)ComponentType.Choice;
                    break;
                case "Location":
                    objectItem.ElementId = (int)ComponentType.Location;
                    break;
                case "Auto":
                    objectItem.ElementId = (int)ComponentType.Auto;
                    break;
                case "Custom":
                    objectItem.ElementId = (int)ComponentType.CustomControl;
                    break;
            }
			// CountItem is the number of rows of the same type for this object plus one, deleted
			// rows included. For example, two existing rows of this type give 3.
			sqlStr="Select count(1)+1 CountItem from ObjectDetails where (ObjectId=" + ObjectId.ToString()+") and DetailType=" + objectItem.ElementId.ToString();

            using (var AccessToDatabase = new SqlOption(SqlSource.Main))
			{
				string elementnumber= Application.Query.ExecSQLScaler(User, RunOption, AccessToDatabase, sqlStr, "CountItem").Result.ToString();
				// "-" or a missing FieldName means the item is not bound to a field. A bound item
				// is named after its field, and its FieldType is then read without a null check.
				if (BaseDetail["FieldName"] != null && BaseDetail["FieldName"].ToString() != "-")
				{
					objectItem.ItemName = BaseDetail["FieldName"].ToString();
					objectItem.Title = new AdvObjectPart(objectItem.ItemName);
					objectItem.FieldName = BaseDetail["FieldName"].ToString();
					objectItem.FieldType = Code.StrToFieldType(BaseDetail["FieldType"].ToString());
				}
				else
				{
					// The generated name is ElementId followed directly by CountItem. For example,
					// an ElementId of 12 with CountItem 3 gives "123".
					objectItem.ItemName = objectItem.ElementId.ToString()+ elementnumber;
					objectItem.Title = new AdvObjectPart(objectItem.ItemName);
				}
			}
            sqlResult = ObjectItemHandler.SaveObjectItem(User, RunOption, objectItem, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
            ActionResult notice=BaseStudio.RenewNotice(User,RunOption,ObjectId,"");
            if (sqlResult.ResultId == -1)
                notice = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Prologs), sqlResult.Note+"\nCreate Object Item is not ok","");
        }
        // For a drop inside a container, the parent's name is copied into ObjectItemName so that
        // RefreshContainer redraws only that subtree. Otherwise the whole page is redrawn.
        if (BaseDetail["isContainer"] != null)
        {
            BaseDetail.Add("ObjectItemName", BaseDetail["ParentId"].ToString());
            return RefreshContainer(User, RunOption, BaseDetail);
        }
        return PageComponentRefresh(User, RunOption, BaseDetail);
    }
    /// <summary>
    /// Builds the property editor for one page item. It follows the same steps as Properties, but
    /// the DetailName lookup is scoped to the posted ParentId. The result is compiled as a bare
    /// Form with the request's DrawOption. The loaded object is released in the finally block.
    /// </summary>
    static ActionResult PageComponentProperties(AdvUser User,RunOption RunOption,Parameters BaseDetail, int ObjectId)
    {
        SqlResult sqlResult;
        using (var InPageRunOption = new RunOption(RunOption, ActType.Design))
        {
            RunOption.ActionItem.ActionId = ObjectId;
            RunOption.ActionItem.Object = null;
            var Object = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
            try
            {
                AdvObjectItem selectedItem = null;
                if (BaseDetail["DetailName"] != null && BaseDetail["DetailName"].ToString() != "")
                {
                    int ParentId = 0;
                    // A missing, empty or non-numeric ParentId falls back to 0, the top level.
                    if (!BaseDetail.IsNullOrEmpty("ParentId") && int.TryParse(BaseDetail["ParentId"].ToString(),out var parentId))
                        ParentId = parentId;
                    var hereselectedItem = RunOption.Object.Items.GetByName(BaseDetail["DetailName"].ToString(),ParentId);
                    if (hereselectedItem != null)
                        selectedItem = hereselectedItem;
                    else
                        return new ActionResult("Cannot find DetailName:" + BaseDetail["DetailName"].ToString());
                }
                else
                if (BaseDetail["ColumnOrder"] != null)
                {
                    int value;
                    if (int.TryParse(BaseDetail["ColumnOrder"].ToString(), out value))
                    {
                        // ColumnOrder is 1-based, as in Properties.
                        if (RunOption.Object.Items[value - 1] != null)
                            selectedItem = RunOption.Object.Items[value - 1];
                        else
                            return new ActionResult("Cannot find Detail Order:" + BaseDetail["ColumnOrder"].ToString());
                    }
                    else
                        return new ActionResult("ColumnOrder is not integer : " + BaseDetail["ColumnOrder"].ToString());
                }
                if (selectedItem != null)
                {
					using var control = (ComponentElement)Elements.getById(selectedItem.ElementId);
					// The control's property fields replace the object's items, as in Properties.
					RunOption.Object.Items = control.GetProperty(User, RunOption, selectedItem, RunOption.Object, BaseDetail.GetList());
				}
                else
                    return new ActionResult("Cannot find Item");
                // The property form's object URL points back at the servicepage route.
                RunOption.Object.ObjectUrl = "/admin/studio/webservice/servicepage/";
				using JsonList Parameters = new JsonArray();
				// This container gets no Items or Action of its own. Its output depends on
				// ElementCompiler and the RunOption it receives, whose Object now holds the
				// property items.
				using var Container = new AdvObjectItem("Form", ComponentType.Form);
				return ElementCompiler.Compile(User, RunOption, Container, RunOption.DrawOption, Parameters);
            }
            finally
            {
                // The finally block runs on every exit, including the early "Cannot find" returns,
                // so the loaded object is disposed on each of them.
                Object?.Dispose();
            }
        }
    }
	/// <summary>
	/// Builds a recursive SQL query returning the named detail and all its non-deleted descendants,
	/// linked through ParentId to ObjectDetailId. For example, panel A (id 10), child B (ParentId
	/// 10, id 11) and grandchild C (ParentId 11) all come back. ObjectId is an int and is
	/// interpolated directly. The name has its quotes doubled. If several non-deleted rows share
	/// the name, each of them starts its own branch.
	/// </summary>
	private static ActionResult HierarchyObjectItemsScript(int ObjectId,string ObjectName)
	{
	return new ActionResult($@"WITH ObjectItems AS
                                (
                                    select * from ObjectDetails
	                                where Objectid={ObjectId} and DetailName='{ObjectName.Replace("'", "''")}' and (Deleted=0)
                                    UNION ALL
                                    select objitem.* from ObjectDetails objitem
	                                join ObjectItems en on en.ObjectDetailId=objitem.ParentId
                                    where objitem.Objectid={ObjectId} and (objitem.Deleted=0)
                                )
                                SELECT *
                                FROM   ObjectItems");
    }
    /// <summary>
    /// Takes the object and item name and answers with a renewed notice for the object plus a
    /// client-side refresh call.
    /// </summary>
    static ActionResult PageComponentDelete(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId)
    {
        AdvObjectItems objectItems = new();
        var result = new ActionResult(ResultType.Success);
        if (BaseDetail["ObjectName"] != null)
        {
            SqlResult sqlResult = new();
            // The query covers the named item and every non-deleted descendant of it.
            var hierarchySqlString=HierarchyObjectItemsScript(ObjectId, BaseDetail["ObjectName"].ToString());
            using var AccessToDatabase = new SqlOption(SqlSource.Main);
            using JsonList datas = Application.Query.FillData(User, RunOption, AccessToDatabase, hierarchySqlString.ToString());
            foreach (var data in datas)
			{
				data.Items= new JsonArray();
                data.Items.Add("ReturnURL", "/admin/studio/webservice/servicepage/");
            }
        }
        // A request flagged isContainer triggers refreshContainer() in the browser. Any other
        // request triggers refresh() of the whole page.
        var refreshJS = "refresh();";
        if (BaseDetail["isContainer"] != null && BaseDetail["isContainer"].ToString() != "")
        {
            refreshJS = "refreshContainer();";
        }
        // The refresh script is appended after the notice, so the notice renders before the canvas
        // reloads.
        return BaseStudio.RenewNotice(User, RunOption, ObjectId, "").Append(JavaScript.ShowScript(refreshJS));
    }
    /// <summary>
    /// Saves the property form of a page item. It works like Save, but the row lookup is also
    /// scoped by ParentId, a non-empty FieldName renames the item, and the isContainer flag is
    /// forwarded to SaveObjectDetail. Matter, the required/read-only/hidden flags and the TextBox
    /// extras are not handled here.
    /// </summary>
    static ActionResult PageComponentSave(AdvUser User,RunOption RunOption,Parameters BaseDetail, int ObjectId)
    {
        SqlResult sqlResult = new SqlResult();
        AdvObjectItems objectItems = new AdvObjectItems();
        string sqlStr = "Select * from ObjectDetails where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0) and DetailName='" + BaseDetail["Name"].ToString().Replace("'", "''") + "'";
        // ParentId defaults to "0", the top level. Only a value that parses as an integer is
        // appended to the SQL, and anything else keeps "0".
        string ParentId="0";
        if (BaseDetail["ParentId"] != null && int.TryParse(BaseDetail["ParentId"].ToString(), out var parentId))
            ParentId = parentId.ToString();
        using (var AccessToDatabase = new SqlOption(SqlSource.Main))
        {
			// Filtering on ParentId keeps a detail with the same name under a different parent
			// from being picked.
			using var data = Application.Query.ExecSQL(User, RunOption, AccessToDatabase, sqlStr + " and ParentId=" + ParentId);
				while (data.Read())
					objectItems.Add(new AdvObjectItem(User, RunOption, data.RowToDetail(), "Detail"));
        }
        objectItems[0].ItemName = BaseDetail["Name"].ToString();
        // A bound item is renamed to its field name. FieldName is then read again further down
        // without a null check, so it must be posted.
        if (BaseDetail["FieldName"] != null && BaseDetail["FieldName"].ToString() != "")
            objectItems[0].ItemName = BaseDetail["FieldName"].ToString();
        objectItems[0].Title = new AdvObjectPart(BaseDetail["Title"].ToString());
        if (decimal.TryParse(BaseDetail["Width"].ToString(), out var width))
            objectItems[0].ItemWidth = width;
        if (decimal.TryParse(BaseDetail["Height"].ToString(), out var height))
            objectItems[0].ItemHeight = height;
        objectItems[0].Style.Append(BaseDetail["Style"].ToString());
        objectItems[0].Class.Append(BaseDetail["Class"].ToString());
        if (int.TryParse(BaseDetail["TabIndex"].ToString(), out var tabIndex))
            objectItems[0].ItemTabIndex = tabIndex;
        objectItems[0].Hint = Code.ParserHint(User, RunOption, BaseDetail["Hint"].ToString());
        objectItems[0].FieldName = BaseDetail["FieldName"].ToString();
        objectItems[0].ItemFormat = BaseDetail["Format"].ToString();
        if (BaseDetail["FieldType"] != null)
            objectItems[0].FieldType = Code.StrToFieldType(BaseDetail["FieldType"].ToString());
        else
            objectItems[0].FieldType = FieldType.StringText;
        objectItems[0].ItemDefault = BaseDetail["Default"].ToString();
        objectItems[0].Action = new ActionResult(BaseDetail["ItemAction"].ToString());
        objectItems[0].Value = new ActionResult(BaseDetail["Value"].ToString());
        objectItems[0].Attributes = Code.ParserAttribute(BaseDetail["Option"].ToString());
        RunOption.ActionItem.ActionId = 0;
        RunOption.ActionItem.Object = null;
        JsonList Parameters = ObjectItemHandler.ToJson(User, RunOption, objectItems[0], ObjectItemType.View, "Detail", "ObjectDetailId", "ObjectId");
        // The container flag is passed on as "1" in the saved parameters.
        if (BaseDetail["isContainer"] != null && BaseDetail["isContainer"].ToString() != "")
            Parameters.Add("isContainer", "1");
        Parameters.Add("ReturnURL", "/admin/studio/webservice/servicepage/");
        StudioType StudioType = StudioType.Classic;
        return ManageObjectItem.SaveObjectDetail(User, RunOption, StudioType, Parameters, ObjectId, 0, DrawPosition.Auto);
    }
    /// <summary>
    /// Returns the Preview.htm page, with Master caching. When ObjectId is sent, the [ObjectId]
    /// placeholder is filled with the ObjectUrl parameter, which must then also be present.
    /// Exceptions become an error prolog.
    /// </summary>
    static ActionResult PageComponentPreview(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            ActionResult outResult=Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl+"/SmartStudio/Files/Pages/WebService/Page/Preview.htm", ActionCache.Master, out ActionMessage am);
            if (BaseDetail["ObjectId"] != null)
                outResult.Replace("[ObjectId]", BaseDetail["ObjectUrl"].ToString());
            return outResult;
        }
        catch (System.Exception ex)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotSuccess, "ReGeneratePage", User.Message(Messages.CantRead), ex.Message);
        }
    }
    /// <summary>
    /// Runs the designed page as an application, with the same program and /App URL rules as
    /// Refresh. Here Application.Run receives the caller's RunOption, and no preview form mode is
    /// set.
    /// </summary>
    static ActionResult PreviewData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            int ProgramId = Code.UserProgram;
            if (User.Program(RunOption) != null)
                ProgramId = User.Program(RunOption).ProgramId;
            string ObjectUrl = BaseDetail["ObjectUrl"].ToString();
            if (ObjectUrl.StartsWith("/"))
                ObjectUrl = "/App" + BaseDetail["ObjectUrl"].ToString();
            else
                ObjectUrl = "/App/" + BaseDetail["ObjectUrl"].ToString();
            using Parameters Parameters = new Parameters();
            using RunOption InPageRunOption = new RunOption(RunOption, ProgramId, ObjectUrl, ActType.Design);
            return Application.Run(User, RunOption, ObjectUrl, Parameters);
        }
        catch (System.Exception ex)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotSuccess, "ReGeneratePage", User.Message(Messages.CantRead), ex.Message);
        }
    }
    /// <summary>
    /// Redraws the whole page canvas in design form. It loads the object in preview mode with
    /// IsDesign=true, adds design classes to panels and sections, and draws each item between drop
    /// zones. An object with no items yields a single "Drag a field here" drop zone instead.
    /// </summary>
    static ActionResult PageComponentRefresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
			// These settings are made on the caller's RunOption itself, so they stay in effect
			// after this method returns.
			RunOption.ActionItem.ActionId = 0;
			RunOption.ActionItem.Object = null;
			RunOption.FormMode = FormMode.Preview;
            // IsDesign=true is added to BaseDetail before its list is handed to AdvObject. The key
            // stays in BaseDetail for the drawing calls that follow.
            BaseDetail.Add("IsDesign", "true");
			using var Object = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
			ActionResult baseResult = new ActionResult(ResultType.Success);
			if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
			{
				// ContainerClass changes the items in place and returns the same collection, so
				// this assignment keeps the same items.
				RunOption.Object.Items = ContainerClass(User, RunOption, BaseDetail, RunOption.Object.Items);
				baseResult = DrawWebAppPage(User, RunOption, BaseDetail, RunOption.Object.Items);
			}
			else
			{
				// Empty-page drop zone with the fixed id _container_1.
				baseResult = new ActionResult(@"<div class='sp-r panel container sp-center' id='_container_1' style='align-items:center;' id='baseContainer'>
                                 Drag a field here</div>");
			}
			return baseResult;
		}
        catch (System.Exception ex)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotSuccess, "ReGenerateForm", User.Message(Messages.CantRead), ex.Message);
        }
    }
    /// <summary>
    /// Redraws one container on the canvas. It loads the named item and its descendants through the
    /// hierarchy query, keeps only the items whose parent is not in the loaded list, outlines the
    /// first one in blue, and draws it with its control when it has child items. It needs a numeric
    /// ObjectId and an ObjectItemName. Any failure, including a bad ObjectId, becomes an error
    /// prolog.
    /// </summary>
    static ActionResult RefreshContainer(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            int i=0;
            AdvObjectItems objectItems = new AdvObjectItems();
            using (var AccessToDatabase = new SqlOption(SqlSource.Main))
            {
                using var data = Application.Query.FillData(User, RunOption, AccessToDatabase, HierarchyObjectItemsScript(int.Parse(BaseDetail["ObjectId"].ToString()),BaseDetail["ObjectItemName"].ToString()).ToString());
                foreach(var objitem in data)
                    objectItems.Add(new AdvObjectItem(User, RunOption, objitem.Items, "Detail"));
            }
			// i only advances when nothing is removed, because Remove shifts the next item into
			// position i. For example, anchor A with ParentId 7 stays, since row 7 is not loaded,
			// while child B with ParentId equal to A's id is removed once GetById finds A.
			while(i<objectItems.Count)
            {
                if(objectItems[i].ParentId!=0)
				{
                    var nameInside=objectItems.GetById(objectItems[i].ParentId);
                    if(nameInside!=null)
						objectItems.Remove(objectItems[i]);
					else
                        i++;
				}
                else
                    i++;
            }    
            // The blue border marks the container being edited on the canvas.
            objectItems[0].Style.Append("border:1px solid blue;");
			var baseResult = new ActionResult(ResultType.Success);
			// A container without child items is not drawn, and the result stays an empty success.
			if (objectItems[0].Items != null && objectItems[0].Items.Count > 0)
			{
				// Children of a Grid get the selection classes, so each column can be picked on
				// the canvas.
				if(objectItems[0].ElementId==(int)ComponentType.Grid)
				{
					foreach(var item in objectItems[0].Items)
						item.Class.Append(" sp-develop-panel sp-object-selection ");
				}
				// An ElementId without a registered control leaves the result empty.
				using var control=(ComponentElement)Elements.getById(objectItems[0].ElementId);
				if(control!=null)
				 baseResult = control.DrawApp(User, RunOption, objectItems[0], RunOption.DrawOption, null, BaseDetail.GetList());
			}
			return baseResult;
        }
        catch (System.Exception ex)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotSuccess, "ReGenerateForm", User.Message(Messages.CantRead), ex.Message);
        }
    }
    /// <summary>
    /// Lays out the page canvas as a drop zone, then each element followed by its own drop zone. A
    /// drop zone's data-order is the ItemTabIndex of the element it follows plus one. The leading
    /// zone takes its order and id from the first element, so it repeats the zone after that
    /// element. For example, tab indexes 1 and 2 give zone 2, item 1, zone 2, item 2, zone 3.
    /// ObjItems must not be empty, which the caller checks.
    /// </summary>
    static ActionResult DrawWebAppPage(AdvUser User, RunOption RunOption, Parameters BaseDetail, AdvObjectItems ObjItems)
    {
        var result = new ActionResult(ResultType.Success);
        result.Append($@"<div data-order='{ObjItems[0].ItemTabIndex + 1}' id='_{System.Net.WebUtility.HtmlEncode(ObjItems[0].ItemName)}_2' class='sp-r panel container sp-center' style='align-items:center;' id='baseContainer'>
                                     Drag a field here
                                </div>");
        foreach (AdvObjectItem element in ObjItems)
        {
            result.Append(DrawWebAppElement(User, RunOption, BaseDetail,element).ToString());
            result.Append($@"<div data-order='{element.ItemTabIndex + 1}' id='_{System.Net.WebUtility.HtmlEncode(element.ItemName)}_2' class='sp-r panel container sp-center' style='align-items:center;' id='baseContainer'> Drag a field here</div>");
        }
        return new ActionResult(result.ToString());
    }
    static ActionResult DrawWebAppElement(AdvUser User, RunOption RunOption, Parameters BaseDetail,AdvObjectItem item)
    {
        var result = new ActionResult(ResultType.Success);
        // Each element sits in a 330px selectable wrapper whose data-order and trimmed,
        // HTML-encoded data-name are read back from the page.
        result.Append($"<div data-order='{item.ItemTabIndex}' class='sp-r sp-develop-panel sp-object-selection'  data-name='{System.Net.WebUtility.HtmlEncode(item.ItemName.Trim())}' style='width:330px;'>");
        // The listed types get an empty wrapper. Grid gets a placeholder image with properties and
        // template buttons. Every other type is drawn by its registered control.
        switch (item.ElementId)
        {
            case (int)ComponentType.Chart:
            case (int)ComponentType.Gauge:
            case (int)ComponentType.Buttons:
            case (int)ComponentType.Portlet:
            case (int)ComponentType.Card:
            case (int)ComponentType.Menu:
            case (int)ComponentType.Choice:
            case (int)ComponentType.PictureBox:
                break;
            case (int)ComponentType.Grid:
                // Names and titles pass through JavaScript.Quote first and then HtmlEncode,
                // because they sit as JavaScript inside an HTML attribute.
                result.Append($@"<div id=""divGridContainer"" class=""sp-c-12 sp-develop-panel"" style=""position: relative;"">
                                <div class=""sp-center sp-develop-hover"" style=""position: absolute;"">
		                            <a href=""#"" onclick=""objectEditClick({System.Net.WebUtility.HtmlEncode(JavaScript.Quote(item.ItemName))})"" title=""Properties"">
			                            <img src=""/themes/base/object/View.png"" alt=""[language.Properties]"" style=""width: 20px;"">
		                            </a>
		                            <a href=""#"" onclick=""templateClick('{item.ObjectId}',{System.Net.WebUtility.HtmlEncode(JavaScript.Quote(item.ItemName))},{System.Net.WebUtility.HtmlEncode(JavaScript.Quote(item.Title.ToString()))},'Grid','{item.Id.ToString()}')"" title=""Grid Builder"">
			                            <img src=""/themes/base/object/template.png"" alt=""[language.TableBuilder]"" style=""width: 20px;"">
		                            </a>
	                            </div>
                                <div data-name=""{System.Net.WebUtility.HtmlEncode(item.ItemName)} "" data-order=""{item.ItemTabIndex} "">
                                    <img class=""panel container sp-div-panel sp-object-selection"" src=""/plugins/smartstudio/files/images/object/Table.svg""/>
                                </div>
                            </div>");
                break;
            default:
                // An ElementId without a registered control leaves the wrapper empty.
                using (var element = (ComponentElement)Elements.getById(item.ElementId))
					if (element != null)
                        result.Append(element.DrawApp(User, RunOption, item, RunOption.DrawOption, null, BaseDetail.GetList()));
                break;
        }
        result.Append("</div>");
        return new ActionResult(result.ToString());
    }
    /// <summary>
    /// Marks BoxPanel and Section items as selectable design containers and returns the same
    /// collection. An item whose Class contains neither "sp-c" nor "sp-r" first gets the full-width
    /// " sp-c-12". All other item types are left unchanged.
    /// </summary>
    public static AdvObjectItems ContainerClass(AdvUser User, RunOption RunOption, Parameters BaseDetail, AdvObjectItems ObjectItems)
    {
        foreach (AdvObjectItem obj in ObjectItems)
        {
            if (obj.ElementId == (int)ComponentType.BoxPanel || obj.ElementId == (int)ComponentType.Section)
            {
                if (!(obj.Class.Contains("sp-c") || obj.Class.Contains("sp-r")))
                    obj.Class.Append(" sp-c-12");
                obj.Class.Append(" panel container sp-div-panel sp-object-selection");
            }
        }        
        return ObjectItems;
    }
	#endregion
	#region Grid
	/// <summary>
	/// Builds the grid builder screen. It fills List.htm with the draggable columns of the grid's
	/// query and with the toolbox, compiles it as an Ultra template, and appends a ready script.
	/// That script sets JavaScript globals, wires the container drag handlers and calls
	/// refreshContainer(). ObjectItemName and a numeric ObjectId are required. Failures become an
	/// error prolog.
	/// </summary>
	static ActionResult ListBuilder(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		try
		{
			using ActionResult outResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/WebService/Page/List.htm", ActionCache.Auto, out _);
			// Each global assignment is only emitted when its parameter is present. Otherwise its
			// string stays empty and adds nothing to the ready script.
			var ObjectStr = "";
			string objectDataSavedInSession = "";
			string objectTypeNameStr = "";
			var objectNameSrt = "";
			string parentIdStr = "";
			if (BaseDetail["ObjectId"] != null)
				ObjectStr = "ObjectId=" + BaseDetail["ObjectId"].ToString() + ";";
			if (BaseDetail["ObjectTitle"] != null)
				objectNameSrt = "_('objectName').innerText=" + JavaScript.Quote(BaseDetail["ObjectTitle"].ToString()) + ";";
			if (BaseDetail["ObjectItemName"] != null)
				objectDataSavedInSession = "ObjectItemName=" + JavaScript.Quote(BaseDetail["ObjectItemName"].ToString()) + ";";
			if (BaseDetail["ObjectType"] != null)
				objectTypeNameStr = "ObjectType=" + JavaScript.Quote(BaseDetail["ObjectType"].ToString()) + ";";
			if (BaseDetail["ParentId"] != null)
				parentIdStr = "_ParentId=" + JavaScript.Quote(BaseDetail["ParentId"].ToString()) + ";";
			var datalist = "";
			// The grid's data fields become the [datalist] of draggable column tiles.
			datalist = Fields(User, RunOption, BaseDetail, BaseDetail["ObjectItemName"].ToString(), int.Parse(BaseDetail["ObjectId"].ToString())).ToString();
			outResult.Replace("[datalist]", datalist);
			// The toolbox type here is "enter", the same as in the form designer.
			BaseDetail.Add("toolboxtype", "enter");
			string toolobjects = Toolbox(User, RunOption, BaseDetail).ToString();
			outResult.Replace("[objectItems]", toolobjects);
			// The container drag handlers are wired onto .sp-tool-container elements, the class
			// that Fields gives each column tile.
			var contextmenu = @" let itemsobjcontainer = document.querySelectorAll('.object-contain .sp-tool-container');
                            itemsobjcontainer.forEach(function (itemsobj2) {
                            itemsobj2.addEventListener('dragstart', dragStartObjectContainer, false);
                            itemsobj2.addEventListener('dragover', dragOverObjectContainer, false);
                            itemsobj2.addEventListener('dragenter', dragEnterObjectContainer, false);
                            itemsobj2.addEventListener('dragleave', dragLeaveObjectContainer, false);
                            itemsobj2.addEventListener('dragend', dragEndObjectContainer, false);
                            itemsobj2.addEventListener('drop', dropObjectContainer, false);
                        });";
			using var ultra=new Ultra(outResult.ToString());
			// Inside _Ready the globals come first, then the drag wiring, then refreshContainer().
			// The refresh therefore runs with ObjectId, ObjectItemName and _ParentId already set.
			return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, ultra, new AdvData(), null, BaseDetail.GetList())).Append(JavaScript.ShowScript("_Ready(function(){" + ObjectStr + objectDataSavedInSession + objectTypeNameStr + parentIdStr + objectNameSrt + contextmenu + "refreshContainer();});"));
		}
		catch (System.Exception ex)
		{
			return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotSuccess, "ReGeneratePage", User.Message(Messages.CantRead), ex.Message);
		}

	}

	/// <summary>
	/// Lists the columns of a grid's data query as draggable field tiles. It reads the named
	/// detail's DetailAction, runs it against the current program's database, and maps each column
	/// except "deleted" to a control type and icon. Numeric types become TextBox, date types
	/// DateBox, time TimeBox, and anything else TextBox. For example, Id int, Title nvarchar and
	/// Created datetime give TextBox, TextBox and DateBox.
	/// </summary>
	static ActionResult Fields(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Name, int ObjectId)
	{
		var result = new ActionResult(ResultType.Success);
		using var AccessToDatabase = new SqlOption(SqlSource.Main);
		var DataAction = Application.Query.ExecSQLScaler(User, RunOption, AccessToDatabase, "Select DetailAction from ObjectDetails where DetailName='" + Name.Replace("'", "''") + "' and (Deleted=0) and objectid=" + ObjectId.ToString(), "DetailAction").Result;
		var action = DataAction.ToString();
		// The whole query text is lowercased before it runs, including any quoted literals it
		// holds.
		var sqlStr = action.ToLower();
		// The query runs through the current program's Query object rather than Application.Query,
		// with the same SqlOption. User.Program(RunOption) must not be null here.
		using var data = User.Program(RunOption).Query(User, RunOption).ExecSQL(User, RunOption, AccessToDatabase, sqlStr);
		// When there is no result or no column list, the method returns the empty success result
		// created at the start.
		if (data != null && data.Columns != null)
		{
			using JsonList Items = new JsonArray();
			for (int i = 0; i < data.Columns.Count; i++)
			{
				// The deleted column is skipped whatever its letter case.
				if (data.Columns[i].ToLower() != "deleted")
				{
					using var Columns = new JsonArray();
					Columns.Add("ColumnName", data.Columns[i]);
					Columns.Add("ColumnType", data.Table.GetColumnType(i));
						switch (data.Table.GetColumnType(i))
						{
							case "int":
							case "bigint":
							case "numeric":
							case "float":
							case "smallint":
							case "tinyint":
							{
								using var control = new HtmlTextBox();
								Columns.Add("ColumnIcon", control.Icon);
							}
							Columns.Add("ObjectType", "TextBox");
							break;
							case "datetime":
							case "date":
							case "smalldatetime":
							{
								using var control = new HtmlDatePicker();
								Columns.Add("ColumnIcon", control.Icon);
							}
							Columns.Add("ObjectType", "DateBox");
							break;
							case "time":
							{
							using var control = new HtmlTimePicker();
							Columns.Add("ColumnIcon", control.Icon);
							}
							Columns.Add("ObjectType", "TimeBox");
							break;
							default:
							using (var control = new HtmlTextBox())
							{
								Columns.Add("ColumnIcon", control.Icon );
							}
							Columns.Add("ObjectType", "TextBox");
							break;
						}

					// Each column becomes a row whose Items hold the ColumnName, ColumnType,
					// ColumnIcon and ObjectType keys that the template below reads.
					Items.Append("",
						"").Items = new JsonArray(Columns);
				}
			}
			// The [DATA] block repeats once per row, filling the bracketed keys. The draggable
			// tiles carry data-type, data-field and data-field-type, which the drop handlers read.
			result = new ActionResult(@"[SECTION][ROW][COL][DATA]
                                        <div class='sp-c-5 sp-tool-container' 
                                              data-type='[ObjectType]' 
                                              data-Title='[ColumnName]' 
                                              data-field='[ColumnName]' 
                                              id='[ColumnName]' 
                                              data-field-type='[ColumnType]' 
                                              draggable='true'>
                                            <img src= '[ColumnIcon]'/> [ColumnName]
                                         </div>[/DATA][/COL][/ROW][/SECTION]");
			using var Ultra = new Ultra(result.ToString());
			// The JSON rows are converted into the data source that CompileUltra iterates, using
			// their count.
			using var Parameters = JsonCompiler.ToData(User, RunOption, Items, Items.Count);
				return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Ultra, Parameters, null, BaseDetail.GetList()));
		}
		return new ActionResult(result.ToString());

	}
	#endregion
	/// <summary>
	/// Shows the non-deleted objects of the requested type that belong to the user's current
	/// program, rendered through list.htm inside the wizard shell. The request's ObjectTypeName is
	/// echoed back as a column on every row so the template can use it in its links. ObjectTypeName
	/// must be present and the user must have a current program.
	/// </summary>
	public static ActionResult ObjectList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		ActionResult outResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/WebService/list.htm", ActionCache.Master, out ActionMessage am);
		// ObjectHandler maps the type name to its numeric ObjectType, with "1" passed as its last
		// argument. The echoed name is quote-escaped before it goes into the select list.
		using var AccessToDatabase = new SqlOption(SqlSource.Main);
		using AdvData Classes = Application.Query.ExecSQL(User, RunOption, AccessToDatabase, "Select *,'" + BaseDetail["ObjectTypeName"].ToString().Replace("'", "''") + "' as ObjectTypeName from Objects where (Deleted=0)and(ObjectType=" + ObjectHandler.GetObjectType(User, RunOption, BaseDetail["ObjectTypeName"].ToString(), "1").ToString() + ")and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")");
		using Ultra Ultra = new Ultra(outResult.ToString());
		using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Menu);
		PageLinks.Items = new AdvObjectItems();
		var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
		// Back leads to the web-service wizard path.
		Back.Action = User.CreateUrl(RunOption, "/admin/studio/webservice/wizard/");
		Back.Title = new AdvObjectPart(User.Title(Titles.Back));
		Back.Image = User.CreateIcon(RunOption, "/object/back.png");
		return UltraPage.ShowPage(User, RunOption, "/admin/studio/wizard/page/", "ServiceType", new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Ultra, Classes, null, BaseDetail.GetList())), "Studio", "", "", PageLinks, BaseDetail);
	}

	/// <summary>
	/// Called by FormRoute, PageRoute and ListBuilder after each has written toolboxtype into
	/// BaseDetail. Its text fills the [toolbox] or [objectItems] placeholder.
	/// </summary>
	static ActionResult Toolbox(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		var Result = new ActionResult(ResultType.Success);
		return new ActionResult(Result.ToString());
	}
}
