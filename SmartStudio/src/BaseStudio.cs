/*
 * Static helpers for studio admin screens. RenewNotice clears the admin application cache, renews
 * an object under the program it belongs to and reports the outcome as a JavaScript notice.
 * ShowWizard loads the wizard template and fills three placeholders with draggable snippets built
 * from registered functions, ultra functions and short codes. ShowJson builds a form that shows a
 * text with its MD5 checksum, offers Save and Preview submits that both write into the same
 * message container, and adds a Back link.
 */
using System;
using System.Linq;
using System.Text;

public class BaseStudio : Disposable
{
    /// <summary>
    /// Note is placed before the localized success or error message, separated by a newline.
    /// </summary>
    public static ActionResult RenewNotice(AdvUser User, RunOption RunOption, int ObjectId, string Note)
    {
        // Runs before the renew and whatever its outcome.
        Application.Cache.Clear("/admin/application/");

        // The owning program is resolved from the object id because Renew needs both ids.
        int ProgramId = ObjectHandler.GetObjectProgram(User, RunOption, ObjectId);

        if (ObjectHandler.Renew(User, RunOption, ProgramId , ObjectId, true))
            return JavaScript.ShowNotice(LogType.Done, User.Title(Titles.Done), Note + "\n" + User.Message(Messages.ReplicatedSuccess), "");
        else
            return JavaScript.ShowNotice(LogType.Wrong, User.Title(Titles.Warning), Note + "\n" + User.Message(Messages.ErrorInReplicatedObject), "");

    }

    public static ActionResult ShowWizard(AdvUser User , RunOption RunOption, JsonList BaseDetail )
    {
        // Any failure is logged with the exception message, and the caller receives a fixed
        // plain-text result instead of an exception.
        try
        {


            using AdvObjectItem _Page = new AdvObjectItem("Page", ComponentType.splitter);

            ActionResult _Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/Wizard.htm", ActionCache.Use, out ActionMessage _Message);


            using (ActionResult _Tags = new ActionResult(ResultType.Ok))
            {
                foreach (Function f in Application.Functions)
                {
                    StringBuilder sb = new StringBuilder();
                    // Joins parameter names with commas, e.g. parameters a and b give "a,b", so
                    // the note reads "[Name(a,b)]"; a function without parameters gives
                    // "[Name()]".
                    foreach (FunctionParam pa in f.Params)
                    {
                        if (sb.Length == 0)
                            sb.Append(pa.Name);
                        else
                            sb.Append("," + pa.Name);
                    }
                    // Each snippet is a draggable div whose label shows the name, whose help shows
                    // the note and whose note holds the insertable call text.
                    _Tags.Append("<div ultra-drag=\">note\"><label>" + f.FunctionName + "</label><help>" + f.FunctionNote + "</help><note>[" + f.FunctionName + "(" + sb + ")]</note></div>");
                }
                _Result.Replace("[Functions]", _Tags.ToString());
            }

            using (ActionResult _Tags = new ActionResult(ResultType.Ok))
            {
                foreach (string key in UltraFunctions.Keys())
                {
                    var u = UltraFunctions.GetItem(key);
                    // Keys whose item lookup returns null are skipped.
                    if (u != null)
                    {
                        _Tags.Append("<div ultra-drag=\">note\"><label>" + u.ItemCode + "</label><help></help><note>[FUNCTION]" + u.ItemCode + "[DATA]\n" + u.ItemParam + "\n[/DATA][/FUNCTION]\n</note></div>");
                        // A second snippet adding an [OPTION] block is emitted only when
                        // ItemOption is non-empty, so an ultra function contributes one or two
                        // entries.
                        if (!string.IsNullOrEmpty(u.ItemOption))
                            _Tags.Append("<div ultra-drag=\">note\"><label>" + u.ItemCode + "+Option</label><help>" + u.ItemHint + "</help><note>[FUNCTION]" + u.ItemCode + "[DATA]\n" + u.ItemParam + "\n[/DATA][OPTION]" + u.ItemOption + "[/OPTION][/FUNCTION]\n</note></div>");
                    }
                }
                _Result.Replace("[UltraFunctions]", _Tags.ToString());
            }

            using (ActionResult _Tags = new ActionResult(ResultType.Ok))
            {
                foreach (string key in ShortCodes.Keys())
                {
                    var u = ShortCodes.GetItem(key);
                    if (u != null)
                    {
                        // Short-code entries carry only label and hint and have no note element to
                        // insert.
                        _Tags.Append("<div ultra-drag=\">note\"><label>" + u.ItemCode + "</label><help>" + u.Hint + "</help></div>");
                    }
                }
                _Result.Replace("[ShortCodes]", _Tags.ToString());
            }


            return _Result;

        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.Wrong, ResultType.ParamIsIncorrect, Application.Title(Titles.Messages), "Error In Wizard", e.Message);
            return new ActionResult("Error In Wizard Form");
        }
    }

    /// <summary>
    /// Text is both displayed and checksummed; the form posts to BaseUrl, while the Back link uses
    /// BackUrl.
    /// </summary>
    public static ActionResult ShowJson(AdvUser User, RunOption RunOption, string Text, Titles Title , string BaseUrl , string BackUrl, JsonList BaseDetail )
    {
        using AdvObjectItem _Page = new AdvObjectItem("Page", ComponentType.splitter );
        _Page.Items = new AdvObjectItems();

        AdvObjectItem _Form = _Page.Items.Add("Form" , ComponentType.HtmlForm);
        _Form.Items = new AdvObjectItems();
        
        _Form.Action = User.CreateUrl(RunOption, BaseUrl );
        _Form.Class.Append(PlatformClass.bfh_layout12R);


        AdvObjectItem _CheckCod = _Form.Items.Add("CheckSum", ComponentType.Text);
        _CheckCod.Title = new AdvObjectPart(User.Title(Titles.UniqueData));
        // The checksum is computed from Text exactly as passed in.
        _CheckCod.Value = new ActionResult(Code.Md5(Text));

        AdvObjectItem _Import = _Form.Items.Add("Import", ComponentType.TextBox);
        _Import.Title = new AdvObjectPart(User.Title(Titles.Import));
        _Import.Value = new ActionResult(Text);
        _Import.Class.Append("sp-hp-12");
        _Import.Class.Append("sp-html");
        _Import.ItemIsCompiled = false;

        AdvObjectItem _SaveButton = _Form.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.FormSubmit);
        _SaveButton.Title = new AdvObjectPart(User.Title(Titles.Save));
        // Save and Preview differ only in action path, button type attribute and styling; both
        // submit the same form.
        _SaveButton.Action = new ActionResult("/");
        _SaveButton.Class.Append(PlatformClass.bfh_layout3);
        _SaveButton.Class.Append("sp-btn-save");
        _SaveButton.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.DataUpdateResult);
        _SaveButton.AddAttribute(ItemAttribute.updateTarget, "divSaveMessage");

        AdvObjectItem _PreviewButton = _Form.Items.Add("Preview", ComponentType.HtmlButton, HtmlButtonType.FormSubmit);
        _PreviewButton.Title = new AdvObjectPart(User.Title(Titles.Preview));
        _PreviewButton.Action = new ActionResult("/preview/");
        _PreviewButton.Class.Append(PlatformClass.bfh_layout3);
        _PreviewButton.Class.Append("sp-btn-preview");
        _PreviewButton.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.DataViewerContent);
        _PreviewButton.AddAttribute(ItemAttribute.updateTarget, "divSaveMessage");

        // Container referenced by name through both buttons' updateTarget attributes, so renaming
        // it requires changing those values too.
        AdvObjectItem _SavemessageDiv = _Form.Items.Add("divSaveMessage", ComponentType.splitter);

        using AdvObjectItem _PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks);
        _PageLinks.Items = new AdvObjectItems();

        // Back
        AdvObjectItem _Button = _PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Launcher);
        _Button.Action = User.CreateUrl(RunOption, BackUrl );
        _Button.Title = new AdvObjectPart(User.Language.GetString("Back"));
        _Button.Image = User.CreateIcon(RunOption, "/object/back.png");

        // The page tree is compiled with the run's DrawOption and BaseDetail, then shown under the
        // "ManageObject" section, with BaseDetail passed again wrapped in a new Parameters.
        return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ElementCompiler.Compile(User, RunOption, _Page, RunOption.DrawOption, BaseDetail), "ManageObject", "", "", _PageLinks , new Parameters(BaseDetail));
    }


}
