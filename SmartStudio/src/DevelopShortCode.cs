/*
 * Builds a short-code workbench page with a toggle split in two. The left side holds the output of
 * BaseStudio.ShowWizard. The right side holds a post form with a code box and four submit buttons.
 * Each button posts to its own path with RunType=Script and names the ResultMessage division at
 * the end of the form as its target. The page tree is compiled and returned as the action result.
 */
using SmartPlatform;

class DevelopShortCode
{
    /// <summary>
    /// The form's own action uses this prefix; each button supplies its own Action path.
    /// </summary>
    private static string BaseUrl = "/admin/studio/develop/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Page))
        {
            Page.Items = new AdvObjectItems();
            var Toggle = Page.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.Default);
            Toggle.Items = new AdvObjectItems();
            var Left = Toggle.Items.Add("ToggleLeft", ComponentType.Division);
            // The left pane's Value is set directly from ShowWizard, and it gets no child item
            // collection.
            Left.Value = BaseStudio.ShowWizard(User, RunOption, BaseDetail.GetList());
            Left.ItemIsCompiled = false;
            
            var RightD = Toggle.Items.Add("ToggleRight", ComponentType.Division);
            RightD.Items = new AdvObjectItems();

            var Form = RightD.Items.Add("Form", ComponentType.Form, HtmlFormType.Post);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.FormScroll);
            AdvObjectItem HtmlBox;

            // The HTML editor is chosen only when Business returns non-null and its
            // Option.HtmlEditor is set; a null business or a false option falls back to a plain
            // memo box.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor) { HtmlBox = Form.Items.Add("Code", ComponentType.HTMLEditor, HtmlEditorType.JoditEditor); }
            else { HtmlBox = Form.Items.Add("Code", ComponentType.Memo); }

            HtmlBox.Title = new AdvObjectPart(User.Title(Titles.Code));
            HtmlBox.Class.Append("sp-html");
            HtmlBox.Class.Append("sp-ht-5");
            HtmlBox.Style.Append("min-width: 400px; width: 100%; height: 800px;");  
            var Buttons = Form.Items.Add("Buttons", ComponentType.Row);
            Buttons.Items = new AdvObjectItems();
            // Compile and Check & Run use Ultra_Type.Script, while the two parser buttons use
            // Ultra_Type.Window. All four name "ResultMessage" as their target.
            var ButtonExport = Buttons.Items.Add("Compile", ComponentType.Button, HtmlButtonType.Submit);
            ButtonExport.Title = new AdvObjectPart("Compile");
            ButtonExport.Class.Append(PlatformClass.Button);
            ButtonExport.Class.Append("sp-btn-save");
            ButtonExport.Action = new ActionResult("/shortcode/?RunType=Script");
            ButtonExport.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Script);
            ButtonExport.AddAttribute(ItemAttribute.Target, "ResultMessage");
            
            var ButtonCheck = Buttons.Items.Add("Check", ComponentType.Button, HtmlButtonType.Submit);
            ButtonCheck.Title = new AdvObjectPart("Check & Run");
            ButtonCheck.Class.Append(PlatformClass.Button);
            ButtonCheck.Class.Append("sp-btn-save");
            ButtonCheck.Action = new ActionResult("/shortcode/check/?RunType=Script");
            ButtonCheck.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Script);
            ButtonCheck.AddAttribute(ItemAttribute.Target, "ResultMessage");
            
            var ButtonJson = Buttons.Items.Add("ParserJson", ComponentType.Button, HtmlButtonType.Submit);
            ButtonJson.Title = new AdvObjectPart("Parser JSON");
            ButtonJson.Class.Append(PlatformClass.Button);
            ButtonJson.Class.Append("sp-btn-save");
            ButtonJson.Action = new ActionResult("/Parser/JSON/?RunType=Script");
            ButtonJson.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Window);
            ButtonJson.AddAttribute(ItemAttribute.Target, "ResultMessage");
            
            var ButtonXML = Buttons.Items.Add("ParserXml", ComponentType.Button, HtmlButtonType.Submit);
            ButtonXML.Title = new AdvObjectPart("Parser XML");
            ButtonXML.Class.Append(PlatformClass.Button);
            ButtonXML.Class.Append("sp-btn-save");
            ButtonXML.Action = new ActionResult("/Parser/Xml/?RunType=Script");
            ButtonXML.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Window);
            ButtonXML.AddAttribute(ItemAttribute.Target, "ResultMessage");
            
            // This division's name is the target string on all four buttons, so renaming it alone
            // leaves them pointing at nothing.
            var Result = Form.Items.Add("ResultMessage", ComponentType.Division);
            return ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption, BaseDetail.GetList());
        }
        
    }
}
