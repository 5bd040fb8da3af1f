/// <summary>
/// Builds the edit form for one object help record from an AdvObjectHelp passed in, and compiles it
/// as the response. All values come from that object rather than from the request. On submit, the
/// form posts to BaseUrl with "/save/", and the reply lands in divMessage. The object's name is
/// looked up only for display.
/// </summary>
internal static class FormObjectBoarding
{
    public static string BaseUrl = "/admin/object/boarding/";

    public static ActionResult Show(AdvUser User, RunOption RunOption, AdvObjectHelp ObjectHelp)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Box))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.sp_f_frame);
            // The form itself carries the same "/save/" action, completion mode and divMessage
            // target as the Save button below.
            Form.AddAttribute(ItemAttribute.UltraUrl, "/save/");
            Form.AddAttribute(ItemAttribute.Complete, Ultra_Type.One);
            Form.AddAttribute(ItemAttribute.Target, "divMessage");
            // These fields are added to Form, so they sit inside the form element along with
            // the Save button and divMessage.
            AdvObjectItem ObjectHelpId = Form.Items.Add("ObjectHelpId", ComponentType.Hidden);
            ObjectHelpId.Value = new ActionResult(ObjectHelp.ObjectHelpId.ToString());
            AdvObjectItem ObjectId = Form.Items.Add("ObjectId", ComponentType.Hidden);
            ObjectId.Value = new ActionResult(ObjectHelp.ObjectId.ToString());
            AdvObjectItem HelpType = Form.Items.Add("HelpType", ComponentType.Hidden);
            // The help type travels as the enum's integer value, not as its name.
            HelpType.Value = new ActionResult(((int)ObjectHelp.HelpType).ToString());

            AdvObjectItem ObjectName = Form.Items.Add("ObjectTitle", ComponentType.Label);
            ObjectName.Title = new AdvObjectPart(User.Title(Titles.Object));
            // The object's name is fetched through ObjectHandler and shown as a label, so it is
            // displayed but not posted for editing.
            ObjectName.Value = new ActionResult(ObjectHandler.GetName(User, RunOption, ObjectHelp.ObjectId));
            AdvObjectItem HelpCode = Form.Items.Add("HelpCode", ComponentType.Text);
            HelpCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            HelpCode.Value = new ActionResult(ObjectHelp.HelpCode);
            AdvObjectItem HelpTitle = Form.Items.Add("HelpTitle", ComponentType.Text);
            HelpTitle.Title = new AdvObjectPart(User.Title(Titles.Object));
            HelpTitle.Value = new ActionResult(ObjectHelp.HelpTitle);
            HelpTitle.ItemIsCompiled = false;
            HelpTitle.Items = new AdvObjectItems();
            AdvObjectItem SelectLanguage = HelpTitle.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Normal);
            SelectLanguage.Title = new AdvObjectPart("Lang");
            // The Lang button opens the language wizard with Result=HelpTitle, naming the field it
            // is meant to fill.
            SelectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=HelpTitle");
            SelectLanguage.AddAttribute(ItemAttribute.Complete, Ultra_Type.Two);
            SelectLanguage.AddAttribute(ItemAttribute.SizeX, 0.8);
            SelectLanguage.AddAttribute(ItemAttribute.SizeY, 0.8);
            AdvObjectItem HelpNote = Form.Items.Add("HelpNote", ComponentType.TextMulti);
            HelpNote.Title = new AdvObjectPart(User.Title(default(Titles)));
            HelpNote.Value = new ActionResult(ObjectHelp.HelpNote);
            HelpNote.ItemIsCompiled = false;

            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/save/");
            Save.Class.Append(PlatformClass.sp_bt);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Complete, Ultra_Type.One);
            Save.AddAttribute(ItemAttribute.Target, "divMessage");
            AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Box);
            // An empty JsonObject is passed, so the request adds nothing and every value shown
            // comes from ObjectHelp and the lookup above.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
        }
    }
}
