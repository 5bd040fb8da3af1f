/// <summary>
/// Builds the edit form for one object rule and returns it compiled. Show takes the stored rule
/// fields from a JsonList, plus the owning ObjectId and a StudioType, and lays out hidden keys, a
/// code field with a guid fallback, a type drop-down, a default check box, text fields and Save/New
/// buttons. The form posts to the save action under BaseUrl. Replies go to the "divObjectRule"
/// division, which is the last item added. Whether the value field becomes a script editor or a
/// plain text area depends on the current business's HtmlEditor option.
/// </summary>
internal static class FormObjectRule
{
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, JsonList BaseDetail, int ObjectId)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Form", ComponentType.Form))
        {
            Item.Items = new AdvObjectItems();

            // The form posts to "/save/" under BaseUrl, and its reply goes into "divObjectRule",
            // the division added at the end of the form.
            Item.Action = User.CreateUrl(RunOption, BaseUrl);
            Item.AddAttribute(ItemAttribute.On_Post, "/save/");
            Item.AddAttribute(ItemAttribute.Div_Id, "divObjectRule");
            Item.Class.Append(PlatformClass.Design);
            // ObjectId always comes from the parameter, not from BaseDetail. ObjectRuleId comes
            // from BaseDetail, and StudioType is posted as its enum name.
            AdvObjectItem ObjectIdItem = Item.Items.Add("ObjectId", ComponentType.Hidden);
            ObjectIdItem.Value = new ActionResult(ObjectId.ToString());

            AdvObjectItem ObjectRuleIdItem = Item.Items.Add("ObjectRuleId", ComponentType.Hidden);
            ObjectRuleIdItem.Value = new ActionResult(BaseDetail.Get("ObjectRuleId"));

            AdvObjectItem StudioTypeItem = Item.Items.Add("StudioType", ComponentType.Hidden);
            StudioTypeItem.Value = new ActionResult(StudioType.ToString());

            
            AdvObjectItem RuleCode = Item.Items.Add("RuleCode", ComponentType.Text);

            

            RuleCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            RuleCode.Note = new AdvObjectPart("Rule Code");

            // An empty or missing RuleCode falls back to a new Code.GetGuid value. The CodeGen
            // button below can request a replacement guid into the "RuleCode" item.
            if (!BaseDetail.IsNullOrEmpty("RuleCode")) RuleCode.Value = new ActionResult(BaseDetail.Get("RuleCode"));
            else RuleCode.Value = new ActionResult(Code.GetGuid());
            RuleCode.Items = new AdvObjectItems();
            AdvObjectItem CodeGen = RuleCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Default);
            CodeGen.Title = new AdvObjectPart("...");
            CodeGen.Action = new ActionResult("/platform/guid/?result=RuleCode");
            CodeGen.AddAttribute(ItemAttribute.Source, Ultra_Type.Popup);
            CodeGen.AddAttribute(ItemAttribute.Div_Id, "RuleCode");

            AdvObjectItem RuleType = Item.Items.Add("RuleType", ComponentType.DropDown);

            RuleType.Title = new AdvObjectPart(User.Title(Titles.Name));
            RuleType.Value = new ActionResult(BaseDetail.Get("RuleType"));
            // The type choices are built by Code.ToData from the AdvObjectRuleType enum.
            RuleType.Data = Code.ToData(User, RunOption, typeof(AdvObjectRuleType));

            AdvObjectItem RuleDefault = Item.Items.Add("RuleDefault", ComponentType.Check);

            RuleDefault.Title = new AdvObjectPart(User.Title(Titles.Rule_Default));    //Default
            RuleDefault.Note = new AdvObjectPart("Default Run Rule");
            RuleDefault.Value = new ActionResult(BaseDetail.Get("RuleDefault"));

            AdvObjectItem RuleName = Item.Items.Add("RuleName", ComponentType.Text);
            RuleName.Title = new AdvObjectPart(User.Title(Titles.Name));
            RuleName.Value = new ActionResult(BaseDetail.Get("RuleName"));
            RuleName.Class.Append("sp-html");
            // The name is the only field marked as required. It, the title, the value and the note
            // are all flagged with ItemIsCompiled set to false.
            RuleName.ItemIsRequired = true;
            RuleName.ItemIsCompiled = false;
            
            AdvObjectItem RuleTitle = Item.Items.Add("RuleTitle", ComponentType.Text);
            RuleTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            RuleTitle.Value = new ActionResult(BaseDetail.Get("RuleTitle"));    //Title
            RuleTitle.ItemIsCompiled = false;
            RuleTitle.Items = new AdvObjectItems();

            // The "Lang" button opens the language wizard in an 0.8 by 0.8 dialog.
            // Result=RuleTitle tells the wizard which field to fill.
            AdvObjectItem SelectLanguage = RuleTitle.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Default);
            SelectLanguage.Title = new AdvObjectPart("Lang");
            SelectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=RuleTitle");
            SelectLanguage.AddAttribute(ItemAttribute.Source, Ultra_Type.Dialog);
            SelectLanguage.AddAttribute(ItemAttribute.Width, 0.8);
            SelectLanguage.AddAttribute(ItemAttribute.Height, 0.8);

            AdvObjectItem RuleValue;
            // The script editor is used only when User.Business(RunOption) returns a business and
            // its Option.HtmlEditor is true. A null business or a false flag gives a plain text
            // area.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor) RuleValue = Item.Items.Add("RuleValue", ComponentType.Editor, HtmlEditorType.Javascript);
            else RuleValue = Item.Items.Add("RuleValue", ComponentType.TextArea);
            RuleValue.Title = new AdvObjectPart(User.Title(Titles.Value));
            RuleValue.Value = new ActionResult(BaseDetail.Get("RuleValue"));
            RuleValue.Class.Append("sp-ht-3");
            RuleValue.Class.Append("sp-html");
            RuleValue.ItemIsCompiled = false;

            AdvObjectItem RuleNote = Item.Items.Add("RuleNote", ComponentType.TextArea);
            RuleNote.Title = new AdvObjectPart(User.Title(Titles.Note));
            RuleNote.Value = new ActionResult(BaseDetail.Get("RuleNote"));
            RuleNote.ItemIsCompiled = false;
         

            AdvObjectItem Buttons = Item.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();
            // Save and New both reply as popups into divObjectRule. New's URL is built with
            // UltraUrl.Combine from BaseUrl and "/New/", not through User.CreateUrl.
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/save/");
            Save.AddAttribute(ItemAttribute.Div_Id, "divObjectRule");
            Save.AddAttribute(ItemAttribute.Source, Ultra_Type.Popup);

            AdvObjectItem New = Buttons.Items.Add("New", ComponentType.Button, HtmlButtonType.Default);
            New.Title = new AdvObjectPart(User.Title(Titles.New));
            New.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/New/"));
            New.AddAttribute(ItemAttribute.Div_Id, "divObjectRule");
            New.AddAttribute(ItemAttribute.Source, Ultra_Type.Popup);



            // This is the target division named by the form and by both buttons.
            AdvObjectItem Division = Item.Items.Add("divObjectRule", ComponentType.Division);
            



            // BaseDetail is already a JsonList, so it is passed straight to the compiler with no
            // GetList call.
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// BaseUrl is the root for the form action and for the New button.
    /// </summary>
    private static string BaseUrl = "/admin/object/Rule/";
}
