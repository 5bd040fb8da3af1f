
/// <summary>
/// Builds the editor form for one menu entry of an object and returns it compiled into an
/// ActionResult. Show assembles a tree of AdvObjectItem nodes: a root page, one form, its hidden
/// and visible fields, and a button bar. Each field is seeded from BaseDetail where that key is
/// non-null, and is otherwise left blank or given a generated default. The tree is passed to
/// ElementCompiler.Compile along with BaseDetail while still inside the using block, before the
/// root is disposed. Save, Save &amp; New and Delete all send their responses to the empty
/// divObjectMenu division, which is placed last in the button bar.
/// </summary>
internal static class FormObjectMenu
{
    /// <summary>
    /// Serves as the form's action and as the prefix User.CreateUrl joins with the delete path.
    /// </summary>
    private static string BaseUrl = "/admin/object/menu/";

    /// <summary>
    /// BaseDetail carries the stored values of the entry being edited; any key it lacks leaves the
    /// matching field unset or defaulted. ObjectId is written into a hidden field and appended
    /// literally to the delete URL.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, JsonList BaseDetail, int ObjectId)
    {
        using (var divObjectOption = new AdvObjectItem("Page", ComponentType.None))
        {
            divObjectOption.Items = new AdvObjectItems();
            // The form's data_url and Target match the Save button's action and target, so both
            // point at the same endpoint and container.
            var Form = divObjectOption.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.Form);
            Form.AddAttribute(ItemAttribute.data_url, "/save/");
            Form.AddAttribute(ItemAttribute.Target, "divObjectMenu");
            var ObjectId_A = Form.Items.Add("ObjectId", ComponentType.Hidden);
            ObjectId_A.Value = new ActionResult(ObjectId.ToString());
            var ObjectMenuId = Form.Items.Add("ObjectMenuId", ComponentType.Hidden);
            // When BaseDetail has no ObjectMenuId, this hidden field gets no value at all, which
            // is what separates a new entry from an existing one on submit.
            if (BaseDetail["ObjectMenuId"] != null)
                ObjectMenuId.Value = new ActionResult(BaseDetail["ObjectMenuId"].ToString());
            var StudioType_A = Form.Items.Add("StudioType", ComponentType.Hidden);
            StudioType_A.Value = new ActionResult(StudioType.ToString());
            var MenuCode = Form.Items.Add("MenuCode", ComponentType.Text);
            MenuCode.Title = new AdvObjectPart(User.Title(Titles.GlobalCode));
            // An existing entry keeps its stored code; a new one gets a fresh value from
            // Code.GetGuid so the field is never blank on first display.
            if (BaseDetail["MenuCode"] != null)
                MenuCode.Value = new ActionResult(BaseDetail["MenuCode"].ToString());
            else
                MenuCode.Value = new ActionResult(Code.GetGuid());
            MenuCode.AddAttribute(ItemAttribute.data_col, 6);
            MenuCode.Items = new AdvObjectItems();
            // Lets the user replace the code: a get request to the guid endpoint with
            // result=MenuCode, whose response is targeted at the MenuCode field itself.
            var CodeGen = MenuCode.Items.Add("CodeGen", ComponentType.AjaxButton, HtmlButtonType.Button);
            CodeGen.Title = new AdvObjectPart("...");
            CodeGen.Action = new ActionResult("/platform/guid/?result=MenuCode");
            CodeGen.AddAttribute(ItemAttribute.data_ultra, Ultra_Type.get);
            CodeGen.AddAttribute(ItemAttribute.Target, "MenuCode");
            var MenuType = Form.Items.Add("MenuType", ComponentType.Select);
            MenuType.Title = new AdvObjectPart(User.Title(Titles.MenuType));
            if (BaseDetail["MenuType"] != null)
                MenuType.Value = new ActionResult(BaseDetail["MenuType"].ToString());
            // Options come from the AdvObjectMenuType type through UltraData.Create; the stored
            // MenuType, if present, is set as the current value.
            MenuType.Data = UltraData.Create(User, RunOption, typeof(AdvObjectMenuType));
            MenuType.AddAttribute(ItemAttribute.data_col, 6);
            var MenuKind = Form.Items.Add("MenuKind", ComponentType.Select);
            MenuKind.Title = new AdvObjectPart(User.Title(Titles.MenuKind));
            if (BaseDetail["MenuKind"] != null)
                MenuKind.Value = new ActionResult(BaseDetail["MenuKind"].ToString());
            MenuKind.Data = UltraData.Create(User, RunOption, typeof(AdvObjectMenuKind));
            MenuKind.AddAttribute(ItemAttribute.data_col, 6);
            var MenuOrder = Form.Items.Add("MenuOrder", ComponentType.Text, HtmlTextType.Number);
            MenuOrder.Title = new AdvObjectPart(User.Title(Titles.Order));
            // If no order is stored, the field defaults to what ObjectMenuHandler.GetOrder returns
            // for this ObjectId, shown in a number input.
            if (BaseDetail["MenuOrder"] != null)
                MenuOrder.Value = new ActionResult(BaseDetail["MenuOrder"].ToString());
            else
                MenuOrder.Value = new ActionResult(ObjectMenuHandler.GetOrder(User, RunOption, ObjectId).ToString());
            MenuOrder.AddAttribute(ItemAttribute.data_col, 6);
            var MenuName = Form.Items.Add("MenuName", ComponentType.Text);
            MenuName.Title = new AdvObjectPart(User.Title(Titles.MenuName));
            if (BaseDetail["MenuName"] != null)
                MenuName.Value = new ActionResult(BaseDetail["MenuName"].ToString());
            MenuName.AddAttribute(ItemAttribute.data_col, 6);
            // Marked not compiled and tagged sp-html with data_lang English. MenuTitle, MenuImg
            // and the three textareas below are also marked not compiled.
            MenuName.ItemIsCompiled = false;
            MenuName.Class.Append("sp-html");
            MenuName.AddAttribute(ItemAttribute.data_lang, "English");
            var MenuTitle = Form.Items.Add("MenuTitle", ComponentType.Text);
            MenuTitle.Title = new AdvObjectPart(User.Title(Titles.MenuTitle));
            if (BaseDetail["MenuTitle"] != null)
                MenuTitle.Value = new ActionResult(BaseDetail["MenuTitle"].ToString());
            MenuTitle.AddAttribute(ItemAttribute.data_col, 6);
            MenuTitle.ItemIsCompiled = false;
            MenuTitle.Items = new AdvObjectItems();
            // Opens the language wizard in a loaded window at 0.8 of width and height, with
            // Result=MenuTitle naming the field that gets the result. This URL goes through
            // User.CreateUrl, while CodeGen's URL is passed raw.
            var SelectLanguage = MenuTitle.Items.Add("SelectLanguage", ComponentType.AjaxButton, HtmlButtonType.Button);
            SelectLanguage.Title = new AdvObjectPart("Lang");
            SelectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=MenuTitle");
            SelectLanguage.AddAttribute(ItemAttribute.data_ultra, Ultra_Type.load);
            SelectLanguage.AddAttribute(ItemAttribute.data_width, 0.8);
            SelectLanguage.AddAttribute(ItemAttribute.data_height, 0.8);
            var MenuImg = Form.Items.Add("MenuImg", ComponentType.Image);
            MenuImg.Title = new AdvObjectPart(User.Title(Titles.MenuImage));
            if (BaseDetail["MenuImg"] != null)
                MenuImg.Value = new ActionResult(BaseDetail["MenuImg"].ToString());
            MenuImg.AddAttribute(ItemAttribute.data_col, 6);
            MenuImg.ItemIsCompiled = false;
            // Unlike MenuType and MenuKind, this select is given no Data here, only its stored
            // value.
            var MenuRule = Form.Items.Add("MenuRule", ComponentType.Select);
            MenuRule.Title = new AdvObjectPart(User.Title(Titles.Powers));
            if (BaseDetail["MenuRule"] != null)
                MenuRule.Value = new ActionResult(BaseDetail["MenuRule"].ToString());
            MenuRule.AddAttribute(ItemAttribute.data_col, 6);
            var MenuValue = Form.Items.Add("MenuValue", ComponentType.Textarea);
            MenuValue.Title = new AdvObjectPart(User.Title(Titles.MenuValue));
            MenuValue.Class.Append("sp-html");
            if (BaseDetail["MenuValue"] != null)
                MenuValue.Value = new ActionResult(BaseDetail["MenuValue"].ToString());
            MenuValue.AddAttribute(ItemAttribute.data_col, 12);
            MenuValue.ItemIsCompiled = false;
            // Each label in this note runs an HtmlUltra click script that appends a fixed fragment
            // to the MenuValue textarea; for example, "close Dialog" appends click(close());. Both
            // labels share the name "Page" and differ only by script and title.
            MenuValue.Note = new AdvObjectPart();
            MenuValue.Note.Items = new AdvObjectItems();
            var MenuValueClearForm = MenuValue.Note.Items.Add("Page", ComponentType.Label);
            MenuValueClearForm.Ultra = new HtmlUltra("click(Append('MenuValue','click(clearform());'));");
            MenuValueClearForm.Title = new AdvObjectPart("Clear from");
            var Closepagedialog = MenuValue.Note.Items.Add("Page", ComponentType.Label);
            Closepagedialog.Ultra = new HtmlUltra("click(Append('MenuValue','click(close());'));");
            Closepagedialog.Title = new AdvObjectPart("close Dialog");
            
            var MenuVisible = Form.Items.Add("MenuVisible", ComponentType.Textarea);
            MenuVisible.Title = new AdvObjectPart(User.Title(Titles.GlobalVisibility));
            MenuVisible.Class.Append("sp-html");
            if (BaseDetail["MenuVisible"] != null)
                MenuVisible.Value = new ActionResult(BaseDetail["MenuVisible"].ToString());
            MenuVisible.AddAttribute(ItemAttribute.data_col, 12);
            MenuVisible.ItemIsCompiled = false;
            MenuVisible.Note = new AdvObjectPart();
            MenuVisible.Note.Items = new AdvObjectItems();
            // Each helper appends one condition token to MenuVisible; clicking "Dialog", for
            // example, appends [%page.pagetype%]=dialog. All four labels reuse the name "Page".
            var sppagetype_page = MenuVisible.Note.Items.Add("Page", ComponentType.Label);
            sppagetype_page.Ultra = new HtmlUltra("click(Append('MenuVisible','[%page.pagetype%]=page'));");
            sppagetype_page.Title = new AdvObjectPart("Page");
            var sppagetype_dialg = MenuVisible.Note.Items.Add("Page", ComponentType.Label);
            sppagetype_dialg.Ultra = new HtmlUltra("click(Append('MenuVisible','[%page.pagetype%]=dialog'));");
            sppagetype_dialg.Title = new AdvObjectPart("Dialog");
            var sppagemode_edit = MenuVisible.Note.Items.Add("Page", ComponentType.Label);
            sppagemode_edit.Ultra = new HtmlUltra("click(Append('MenuVisible','[%page.pagemode%]=edit'));");
            sppagemode_edit.Title = new AdvObjectPart("Edit Mode");
            var sppagemode_insert = MenuVisible.Note.Items.Add("Page", ComponentType.Label);
            sppagemode_insert.Ultra = new HtmlUltra("click(Append('MenuVisible','[%page.pagemode%]=insert'));");
            sppagemode_insert.Title = new AdvObjectPart("insert Mode");
         
            var MenuOption = Form.Items.Add("MenuOption", ComponentType.Textarea);
            MenuOption.Title = new AdvObjectPart(User.Title(Titles.Options));
            MenuOption.Class.Append("sp-html");
            if (BaseDetail["MenuOption"] != null)
                MenuOption.Value = new ActionResult(BaseDetail["MenuOption"].ToString());
            MenuOption.AddAttribute(ItemAttribute.data_col, 12);
            MenuOption.ItemIsCompiled = false;
            MenuOption.Note = new AdvObjectPart();
            MenuOption.Note.Items = new AdvObjectItems();
            // These helpers append key:=value; fragments to MenuOption. Clicking Width, for
            // example, appends ultra-width:=0.8;, and Target appends ultra-target:=; with an empty
            // value for the user to fill in.
            var AdvSystemTypePage = MenuOption.Note.Items.Add("Page", ComponentType.Label);
            AdvSystemTypePage.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-type:=page;'));");
            AdvSystemTypePage.Title = new AdvObjectPart("Page");
            var AdvSystemTypeDialog = MenuOption.Note.Items.Add("Dialog", ComponentType.Label);
            AdvSystemTypeDialog.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-type:=dialog;'));");
            AdvSystemTypeDialog.Title = new AdvObjectPart("Dialog");
            var AdvSystemTypeRun = MenuOption.Note.Items.Add("Run", ComponentType.Label);
            AdvSystemTypeRun.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-type:=run;'));");
            AdvSystemTypeRun.Title = new AdvObjectPart("Run");
            var AdvSystemTypeQuick = MenuOption.Note.Items.Add("Quick", ComponentType.Label);
            AdvSystemTypeQuick.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-type:=quick;'));");
            AdvSystemTypeQuick.Title = new AdvObjectPart("Quick");
            var UltraTargetBlank = MenuOption.Note.Items.Add("_Blank", ComponentType.Label);
            UltraTargetBlank.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-type:=_blank;'));");
            UltraTargetBlank.Title = new AdvObjectPart("_Blank");
            var UltraTargetSelf = MenuOption.Note.Items.Add("_Self", ComponentType.Label);
            UltraTargetSelf.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-type:=_self;'));");
            UltraTargetSelf.Title = new AdvObjectPart("_Self");
            var UltraTarget = MenuOption.Note.Items.Add("Target", ComponentType.Label);
            UltraTarget.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-target:=;'));");
            UltraTarget.Title = new AdvObjectPart("Target");
            var UltraWidth = MenuOption.Note.Items.Add("Width", ComponentType.Label);
            UltraWidth.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-width:=0.8;'));");
            UltraWidth.Title = new AdvObjectPart("Width");
            var UltraHeight = MenuOption.Note.Items.Add("Height", ComponentType.Label);
            UltraHeight.Ultra = new HtmlUltra("click(Append('MenuOption','ultra-height:=0.8;'));");
            UltraHeight.Title = new AdvObjectPart("Height");
            // Holds the action buttons and, last, the divObjectMenu result container that they and
            // the form target.
            var Buttons = Form.Items.Add("Buttons", ComponentType.Division);
            Buttons.Items = new AdvObjectItems();
            var Save = Buttons.Items.Add("Save", ComponentType.AjaxButton, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart("Save");
            Save.Class.Append(PlatformClass.General);
            Save.Class.Append("sp-btn-save");
            Save.Action = new ActionResult("/save/");
            Save.AddAttribute(ItemAttribute.Target, "divObjectMenu");
            Save.AddAttribute(ItemAttribute.data_ultra, Ultra_Type.get);
            // A tab index of -1 takes the button out of keyboard tab order, so tabbing moves only
            // between input fields; every button here gets the same value.
            Save.ItemTabIndex = -1;
            var SaveNew = Buttons.Items.Add("SaveNew", ComponentType.AjaxButton, HtmlButtonType.Submit);
            SaveNew.Title = new AdvObjectPart("Save & New");
            SaveNew.Class.Append(PlatformClass.General);
            SaveNew.Class.Append("sp-btn-save");
            // Same submit as Save, with Next=new added to the query string.
            SaveNew.Action = new ActionResult("/save/?Next=new");
            SaveNew.AddAttribute(ItemAttribute.Target, "divObjectMenu");
            SaveNew.AddAttribute(ItemAttribute.data_ultra, Ultra_Type.get);
            SaveNew.ItemTabIndex = -1;
            var Cancel = Buttons.Items.Add("Cancel", ComponentType.AjaxButton, HtmlButtonType.Button);
            Cancel.Title = new AdvObjectPart("[language.Cancel]");
            Cancel.Class.Append(PlatformClass.General);
            Cancel.Class.Append("sp-btn-cancel");
            // Has no action; the close role alone decides what it does.
            Cancel.AddAttribute(ItemAttribute.data_role, Ultra_Role.close);
            Cancel.ItemTabIndex = -1;
            var Delete = Buttons.Items.Add("Delete", ComponentType.AjaxButton, HtmlButtonType.Button);
            Delete.Title = new AdvObjectPart("[language.Delete]");
            // The bracketed [ObjectMenuId] is left in the URL as text, while ObjectId is appended
            // now. For ObjectId 42 the path ends /delete/?ObjectMenuId=[ObjectMenuId]&ObjectId=42.
            // BaseDetail is the data handed to Compile below.
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectMenuId=[ObjectMenuId]&ObjectId=" + ObjectId.ToString());
            Delete.AddAttribute(ItemAttribute.Target, "divObjectMenu");
            Delete.Class.Append(PlatformClass.General);
            Delete.Class.Append("sp-btn-delete");
            Delete.AddAttribute(ItemAttribute.data_ultra, Ultra_Type.load);
            Delete.AddAttribute(ItemAttribute.data_width, 0.9);
            Delete.AddAttribute(ItemAttribute.data_height, 0.7);
            // Delete loads into a 0.9 by 0.7 window, and data_confirm asks the user before the
            // request is sent.
            Delete.AddAttribute(ItemAttribute.data_confirm, "true");
            Delete.ItemTabIndex = -1;
            // Left empty on purpose; it exists only as the Target of the form and the buttons
            // above.
            var divObjectMenu = Buttons.Items.Add("divObjectMenu", ComponentType.None);
            // Compile must run here, inside the using block, because the root item is disposed as
            // soon as the block exits.
            return ElementCompiler.Compile(User, RunOption, divObjectOption, RunOption.DrawOption, BaseDetail);
        }
    }
}
