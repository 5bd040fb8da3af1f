/// <summary>
/// Builds the edit form for one object option and returns it compiled as an ActionResult. Show
/// creates a Form item that posts to the save action under BaseUrl. Inside a framed table it adds
/// hidden keys, drop-downs, text fields, check boxes and a button row, each one pre-filled from
/// BaseDetail. Outside the frame it adds a separate panel that carries the caller's Value. The
/// whole tree goes to ElementCompiler.Compile with BaseDetail's list, and this happens inside the
/// root item's using block, so the tree is disposed only after compilation.
/// </summary>
internal static class FormObjectOptionDetail
{
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ActionResult Value, int ObjectId)
    {
           
        // Every item added below hangs off this root, which is disposed when the block ends, so
        // compiling has to happen before the block closes.
        using (AdvObjectItem Item = new AdvObjectItem("Form", ComponentType.Form))
        {
            // Each container gets a fresh AdvObjectItems before any child is added to it; the same
            // step repeats for the frame, the button row, the name and code fields and the panels.
            Item.Items = new AdvObjectItems();

            // The form's action comes from BaseUrl. On_Post "/save/" and Div_Id "divMessage" name
            // the post target and the division that receives the reply. That division is added
            // later inside the frame.
            Item.Action = User.CreateUrl(RunOption, BaseUrl);
            Item.AddAttribute(ItemAttribute.On_Post, "/save/");
            Item.AddAttribute(ItemAttribute.Div_Id, "divMessage");

            AdvObjectItem OptionFrame = Item.Items.Add("Frame", ComponentType.Frame);
            OptionFrame.Items = new AdvObjectItems();
            OptionFrame.Class.Append(PlatformClass.Table);
            OptionFrame.Class.Append(PlatformClass.Design);

            // These hidden fields carry the record keys through the post. When BaseDetail lacks a
            // key, the Value is left unset, so a new option posts without it.
            AdvObjectItem ObjectIdItem = OptionFrame.Items.Add("ObjectId", ComponentType.Hidden);
            if (BaseDetail["ObjectId"] != null) ObjectIdItem.Value = new ActionResult(BaseDetail["ObjectId"].ToString());

            AdvObjectItem ObjectOptionIdItem = OptionFrame.Items.Add("ObjectOptionId", ComponentType.Hidden);
            if (BaseDetail["ObjectOptionId"] != null) ObjectOptionIdItem.Value = new ActionResult(BaseDetail["ObjectOptionId"].ToString());

            // The choices come from the ObjectOptionType enum through UltraData.Create. The stored
            // value, if any, is converted to string so it can preselect an entry.
            AdvObjectItem OptionType = OptionFrame.Items.Add("OptionType", ComponentType.DropDown);
            
            OptionType.Title = new AdvObjectPart(User.Title(Titles.OptionType));    //Option Type
            if (BaseDetail["OptionType"] != null) OptionType.Value = new ActionResult(BaseDetail["OptionType"].ToString());
            OptionType.Data = UltraData.Create(User, RunOption, typeof(ObjectOptionType));
            OptionType.AddAttribute(ItemAttribute.Access, 4);


            // Built the same way as OptionType, but its choices come from the
            // ObjectOptionStructure enum.
            AdvObjectItem OptionStructure = OptionFrame.Items.Add("OptionStructure", ComponentType.DropDown);

            OptionStructure.Title = new AdvObjectPart(User.Title(Titles.OptionStructure));    //Option Structure
            if (BaseDetail["OptionStructure"] != null) OptionStructure.Value = new ActionResult(BaseDetail["OptionStructure"].ToString());
            OptionStructure.Data = UltraData.Create(User, RunOption, typeof(ObjectOptionStructure));
            OptionStructure.AddAttribute(ItemAttribute.Access, 4);
              
            
            AdvObjectItem Buttons = OptionFrame.Items.Add("Buttons", ComponentType.Buttons, HtmlButtonsType.Default);
            Buttons.Items = new AdvObjectItems();
            Buttons.AddAttribute(ItemAttribute.Access, 4);

            // Save submits the form with the same "/Save/" action and divMessage target as the
            // form itself, so the save reply lands in the same message division.
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Class.Append(PlatformClass.Setting);
            Save.Class.Append("sp-btn-save");
            
            Save.Action = new ActionResult("/Save/");
            Save.AddAttribute(ItemAttribute.Div_Id, "divMessage");
            Save.AddAttribute(ItemAttribute.Source, Ultra_Type.Popup);
            Save.Title = new AdvObjectPart("[Language.Save]");
            Save.AddAttribute(ItemAttribute.Access, 4);



            // The bracketed [ObjectType] and [ObjectId] tokens are left inside the URL string
            // rather than filled in here. The reply opens as a popup into "divOptionValue".
            AdvObjectItem New = Buttons.Items.Add("new", ComponentType.Button, HtmlButtonType.Default);
            New.Title = new AdvObjectPart("[Language.New]");
            New.Class.Append(PlatformClass.Setting);
            New.Class.Append("sp-btn-new");
            New.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectType=[ObjectType]&ObjectId=[ObjectId]");
            New.AddAttribute(ItemAttribute.Div_Id, "divOptionValue");
            New.AddAttribute(ItemAttribute.Source, Ultra_Type.Popup);
            // Append and Report are added only when Code.CheckBoolean accepts BaseDetail's
            // "_IsAppend". Otherwise the row holds just Save and New. Unlike Save and New, both
            // extra buttons open as dialogs sized 0.6 by 0.7.
            if (Code.CheckBoolean(BaseDetail.Get("_IsAppend")))
            {
                AdvObjectItem Append = Buttons.Items.Add("Append", ComponentType.Button, HtmlButtonType.Default);
                Append.Title = new AdvObjectPart("[Language.Append]");
                Append.Class.Append(PlatformClass.Setting);
                Append.Class.Append("sp-btn-setting");
                // This URL and the Report URL are built without BaseUrl, so they point at fixed
                // admin paths under the object append route.
                Append.Action = User.CreateUrl(RunOption, "/admin/object/append/?ObjectType=[ObjectType]&ObjectId=[ObjectId]");
                Append.AddAttribute(ItemAttribute.Source, Ultra_Type.Dialog);
                Append.AddAttribute(ItemAttribute.Width, 0.6);
                Append.AddAttribute(ItemAttribute.Height, 0.7);

                AdvObjectItem Report = Buttons.Items.Add("Report", ComponentType.Button, HtmlButtonType.Default);
                Report.Title = new AdvObjectPart("[Language.Report]");
                Report.Class.Append(PlatformClass.Setting);
                Report.Class.Append("sp-btn-setting");
                Report.Action = User.CreateUrl(RunOption, "/admin/object/append/report/?ObjectType=[ObjectStructure]&ObjectId=[ObjectId]");
                Report.AddAttribute(ItemAttribute.Source, Ultra_Type.Dialog);
                Report.AddAttribute(ItemAttribute.Width, 0.6);
                Report.AddAttribute(ItemAttribute.Height, 0.7);

            }

            

            // This is the empty division that the form's Div_Id and the Save button name as the
            // target for the save reply.
            AdvObjectItem DivMessage = OptionFrame.Items.Add("divMessage", ComponentType.Division);



            // The suggest action carries the numeric ObjectId. For ObjectId 15 it becomes
            // "/admin/object/wizard/option/?ObjectId=15".
            AdvObjectItem OptionName = OptionFrame.Items.Add("OptionName", ComponentType.TextSuggest, HtmlTextSuggestType.Button);
            OptionName.Class.Append("sp-html");
            OptionName.Value = new ActionResult(BaseDetail.Get("OptionName"));
            OptionName.Title = new AdvObjectPart(User.Title(Titles.Name));
            OptionName.AddAttribute(ItemAttribute.Access, 4);
            OptionName.Items = new AdvObjectItems();
            OptionName.Action = new ActionResult("/admin/object/wizard/option/?ObjectId=" + ObjectId.ToString());

            // The "..." button opens the name wizard in a dialog. Result=OptionName names the
            // field that receives the wizard's choice.
            AdvObjectItem OptionButton = OptionName.Items.Add("OptionButton", ComponentType.Button, HtmlButtonType.Default);
            OptionButton.Title = new AdvObjectPart("...");
            OptionButton.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/name/?Result=OptionName");
            OptionButton.AddAttribute(ItemAttribute.Source, Ultra_Type.Dialog);
            OptionButton.AddAttribute(ItemAttribute.Width, 0.6);
            OptionButton.AddAttribute(ItemAttribute.Height, 0.6);

            // The rule list is loaded for the current program's ProgramId and this ObjectId. The
            // preselected value is read from BaseDetail's "OptionRules" key.
            AdvObjectItem OptionRule = OptionFrame.Items.Add("OptionRule", ComponentType.DropDown);

            OptionRule.Title = new AdvObjectPart(User.Title(Titles.OptionRules));    //Object Rule
            OptionRule.Value = new ActionResult(BaseDetail.Get("OptionRules"));
            OptionRule.Data = ObjectRuleHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId, ObjectId);
            OptionRule.AddAttribute(ItemAttribute.Access, 4);

            AdvObjectItem OptionCode = OptionFrame.Items.Add("OptionCode", ComponentType.Text);
            OptionCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            OptionCode.Class.Append("sp-html");
            // When BaseDetail has no OptionCode, a new value from Code.GetGuid is used instead, so
            // the code field is never empty on a new option.
            if (!BaseDetail.IsNullOrEmpty("OptionCode")) OptionCode.Value = new ActionResult(BaseDetail.Get("OptionCode"));
            else OptionCode.Value = new ActionResult(Code.GetGuid());
            OptionCode.AddAttribute(ItemAttribute.Access, 4);
            OptionCode.Items = new AdvObjectItems();
            // CodeGen requests a fresh guid from the platform guid action with result=OptionCode
            // and shows the reply in a popup aimed at the "OptionCode" item.
            AdvObjectItem CodeGen = OptionCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Default);
            CodeGen.Title = new AdvObjectPart("...");
            CodeGen.Action = new ActionResult("/platform/guid/?result=OptionCode");
            CodeGen.AddAttribute(ItemAttribute.Source, Ultra_Type.Popup);
            CodeGen.AddAttribute(ItemAttribute.Div_Id, "OptionCode");
            AdvObjectItem OptionNote = OptionFrame.Items.Add("OptionNote", ComponentType.Text);
            OptionNote.Title = new AdvObjectPart(User.Title(Titles.Note));
            OptionNote.Class.Append("sp-html");
            OptionNote.Value = new ActionResult(BaseDetail.Get("OptionNote"));
            OptionNote.AddAttribute(ItemAttribute.Access, 8);

            
            // This division groups three check boxes: debug, secure and log. Each takes its
            // checked state from the BaseDetail key of the same name.
            AdvObjectItem Option = OptionFrame.Items.Add("Option", ComponentType.Division);
            Option.Items = new AdvObjectItems();
            Option.AddAttribute(ItemAttribute.Access, 4);
            AdvObjectItem OptionDebug = Option.Items.Add("OptionDebug", ComponentType.Check);
            OptionDebug.Value = new ActionResult(BaseDetail.Get("OptionDebug"));
            OptionDebug.Title = new AdvObjectPart(User.Title(Titles.OptionDebug));
            OptionDebug.AddAttribute(ItemAttribute.Access, 4);


            AdvObjectItem OptionSecure = Option.Items.Add("OptionSecure", ComponentType.Check);
            OptionSecure.Value = new ActionResult(BaseDetail.Get("OptionSecure"));
            OptionSecure.Title = new AdvObjectPart(User.Title(Titles.OptionSecure));
            OptionSecure.AddAttribute(ItemAttribute.Access, 4);


            AdvObjectItem OptionLog = Option.Items.Add("OptionLog", ComponentType.Check);
            OptionLog.Value = new ActionResult(BaseDetail.Get("OptionLog"));
            OptionLog.Title = new AdvObjectPart(User.Title(Titles.OptionLog));
            OptionLog.AddAttribute(ItemAttribute.Access, 4);


            // The wizard panel is created with an empty item list and the sp-c-12 class. Nothing
            // is added to it in this method.
            AdvObjectItem OptionWizard = OptionFrame.Items.Add("OptionWizard", ComponentType.Division, HtmlDivisionType.Panel);
            OptionWizard.Class.Append("sp-c-12");
            OptionWizard.Items = new AdvObjectItems();


            // This panel is added to the root Item, not to the frame, so it renders outside the
            // options table. It shows the ActionResult passed in as Value and is flagged with
            // ItemIsCompiled set to false.
            AdvObjectItem ActionDetail = Item.Items.Add("OptionValue", ComponentType.Division, HtmlDivisionType.Panel);
            ActionDetail.Value = Value;
            ActionDetail.ItemIsCompiled = false;

            // The panel's Note is given an empty part with an empty item list.
            ActionDetail.Note = new AdvObjectPart();
            ActionDetail.Note.Items = new AdvObjectItems();


            // The compiler receives the full tree together with RunOption.DrawOption and the flat
            // list from BaseDetail.
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
        }       
    }

    /// <summary>
    /// BaseUrl is the root for the form action and for the New button's insert URL.
    /// </summary>
    private static string BaseUrl = "/admin/object/option/";
}
