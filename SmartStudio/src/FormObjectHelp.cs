/*
 * Renders three views of an object's help entry from an AdvObjectHelp record. Show builds an
 * editable form, Change builds only the note editor for a given help type, and Delete builds a
 * read-only confirmation form. Show calls Change itself to fill its HelpInput division. Its
 * HelpType combo also carries a script that refreshes that same division from BaseUrl's change
 * path, so the note editor follows the chosen type. Every method wraps its tree in a using block
 * and compiles it with an empty JsonObject, so the values come only from what each item is given
 * here.
 */
using System;
using System.ComponentModel;

internal static class FormObjectHelp
{
    /// <summary>
    /// Show and Delete post to this path, and Show's type-change script builds its refresh URL from
    /// it.
    /// </summary>
    public static string BaseUrl = "/admin/object/help/";
    public static ActionResult Show(AdvUser User, RunOption RunOption, AdvObjectHelp ObjectHelp)
    {
        using (var FormPage = new AdvObjectItem("Page", ComponentType.Division))
        {
            FormPage.Items = new AdvObjectItems();

            var Form = FormPage.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.Page);
            Form.AddAttribute(ItemAttribute.Parameters, "/save/");
            Form.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);
            // Form replies are routed to divMessage, the empty division added at the end of the
            // form.
            Form.AddAttribute(ItemAttribute.DivAttribute, "divMessage");

            var ObjectHelpId = Form.Items.Add("ObjectHelpId", ComponentType.Control);
            ObjectHelpId.Value = new ActionResult(ObjectHelp.ObjectHelpId.ToString());

            var ObjectId = Form.Items.Add("ObjectId", ComponentType.Control);
            ObjectId.Value = new ActionResult(ObjectHelp.ObjectId.ToString());

            var ObjectTitle = Form.Items.Add("ObjectTitle", ComponentType.Label);
            ObjectTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            // This label shows the object's name looked up by ObjectId, not the help entry's own
            // title.
            ObjectTitle.Value = new ActionResult(ObjectHandler.GetName(User, RunOption, ObjectHelp.ObjectId));

            var HelpImage = Form.Items.Add("HelpImage", ComponentType.Image, HtmlImageType.Picture);
            HelpImage.Title = new AdvObjectPart(User.Title(Titles.Image));
            HelpImage.Value = new ActionResult(ObjectHelp.HelpImage);
            HelpImage.AddAttribute(ItemAttribute.ColumnSpan, 12);

            var HelpTitle = Form.Items.Add("HelpTitle", ComponentType.Text);
            HelpTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            HelpTitle.Value = new ActionResult(ObjectHelp.HelpTitle);
            HelpTitle.AddAttribute(ItemAttribute.ColumnSpan, 6);
            HelpTitle.Items = new AdvObjectItems();

            var SelectLanguage = HelpTitle.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Normal);
            SelectLanguage.Title = new AdvObjectPart("Lang");
            SelectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=HelpTitle");
            SelectLanguage.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Multi);
            SelectLanguage.AddAttribute(ItemAttribute.Top, 0.8);
            SelectLanguage.AddAttribute(ItemAttribute.Left, 0.8);

            var HelpCode = Form.Items.Add("HelpCode", ComponentType.Text);
            HelpCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            // An entry with a null or empty code gets a fresh value from Code.GetGuid, so the
            // field never opens blank; a stored code is kept as it is.
            if (String.IsNullOrEmpty(ObjectHelp.HelpCode)) HelpCode.Value = new ActionResult(Code.GetGuid(0, ""));
            else HelpCode.Value = new ActionResult(ObjectHelp.HelpCode);
            HelpCode.Items = new AdvObjectItems();
            HelpCode.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var CodeGen = HelpCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Normal);
            CodeGen.Title = new AdvObjectPart("...");
            // The "..." button asks /platform/guid/ for a new code and writes the reply into
            // HelpCode, the name used in both result= and DivAttribute.
            CodeGen.Action = new ActionResult("/platform/guid/?result=HelpCode");
            CodeGen.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);
            CodeGen.AddAttribute(ItemAttribute.DivAttribute, "HelpCode");

            var HelpType = Form.Items.Add("HelpType", ComponentType.Combo, HtmlSelectType.Button);
            HelpType.Title = new AdvObjectPart(User.Title(Titles.Title));
            HelpType.Data = Code.ToData(User, RunOption, typeof(AdvObjectHelpType));
            // The preset is the enum's integer value, whereas Delete shows the enum's name.
            HelpType.Value = new ActionResult(((int)ObjectHelp.HelpType).ToString());
            // On change, the script refreshes HelpInput from BaseUrl's change path. The query
            // carries the current ObjectId and ObjectHelpId; for ObjectId 5 and ObjectHelpId 9 it
            // reads ObjectId=5&ObjectHelpId=9. The script also names HelpType and HelpNote,
            // separated by a pipe.
            HelpType.Ultra = new HtmlUltra("change(refresh('" + FormObjectHelp.BaseUrl + "/change/?ObjectId=" + ObjectHelp.ObjectId.ToString() + "&ObjectHelpId=" + ObjectHelp.ObjectHelpId.ToString() + "','HelpInput','HelpType|HelpNote'));");
            HelpType.AddAttribute(ItemAttribute.Icon, "select");
            HelpType.AddAttribute(ItemAttribute.ColumnSpan, 12);

            var HelpInput = Form.Items.Add("HelpInput", ComponentType.Division, HtmlDivisionType.Content);
            // The first render calls Change directly, so the editor shown on load matches the
            // stored HelpType and note.
            HelpInput.Value = Change(User, RunOption, ObjectHelp.HelpType, ObjectHelp.HelpNote);

            var Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Save);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/save/");
            Save.Class.Append(PlatformClass.Button);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);
            Save.AddAttribute(ItemAttribute.DivAttribute, "divMessage");

            var divMessage = Form.Items.Add("divMessage", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, FormPage, RunOption.DrawOption, new JsonObject());
        }
    }

    /// <summary>
    /// Builds only the note editor for one help type inside a clear frame. Html gives a design-mode
    /// editor, Text gives a memo with the sp-html class, and Action gives a memo with the default
    /// file type. Each is named HelpNote, the name Show's refresh script lists. Any other HelpType
    /// leaves the frame with no items. Note is passed straight into the item's value, even when it
    /// is null.
    /// </summary>
    internal static ActionResult Change(AdvUser User, RunOption RunOption, AdvObjectHelpType HelpType, string Note)
    {
        using (var Result = new AdvObjectItem("Page", ComponentType.Frame_Clear, HtmlFrameType.Normal))
        {
            Result.Items = new AdvObjectItems();

            if (HelpType == AdvObjectHelpType.Html)
            {
                var HelpNote = Result.Items.Add("HelpNote", ComponentType.Editor, HtmlEditorType.Design);
                HelpNote.Title = new AdvObjectPart(User.Title(Titles.Note));
                HelpNote.Value = new ActionResult(Note);
                HelpNote.AddAttribute(ItemAttribute.ColumnSpan, 12);
                // Only the Html editor receives the Role attribute.
                HelpNote.AddAttribute(ItemAttribute.Role, Ultra_Role.i);
                HelpNote.ItemIsCompiled = false;
            }
            else if (HelpType == AdvObjectHelpType.Text)
            {
                var HelpNote = Result.Items.Add("HelpNote", ComponentType.Memo);
                HelpNote.Title = new AdvObjectPart(User.Title(Titles.Note));
                HelpNote.Value = new ActionResult(Note);
                HelpNote.Class.Append("sp-html");
                HelpNote.AddAttribute(ItemAttribute.ColumnSpan, 12);
                HelpNote.ItemIsCompiled = false;
            }
            else if (HelpType == AdvObjectHelpType.Action)
            {
                var HelpNote = Result.Items.Add("HelpNote", ComponentType.Memo, HtmlFileType.Default);
                HelpNote.Title = new AdvObjectPart(User.Title(Titles.Note));
                HelpNote.Value = new ActionResult(Note);
                HelpNote.AddAttribute(ItemAttribute.ColumnSpan, 12);
                HelpNote.ItemIsCompiled = false;
            }

            return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, new JsonObject());
        }
    }

    /// <summary>
    /// Builds a read-only confirmation of the help entry. The record's fields appear as labels or
    /// an image view, and the hidden ObjectHelpId, ObjectId and Confirm controls sit in the same
    /// form as the Delete button, which posts to /Delete/.
    /// </summary>
    internal static ActionResult Delete(AdvUser User, RunOption RunOption, AdvObjectHelp ObjectHelp)
    {
        using (var FormPage = new AdvObjectItem("Page", ComponentType.Division))
        {
            FormPage.Items = new AdvObjectItems();

            var Form = FormPage.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.Page);

            var ObjectHelpId = Form.Items.Add("ObjectHelpId", ComponentType.Control);
            ObjectHelpId.Value = new ActionResult(ObjectHelp.ObjectHelpId.ToString());

            var ObjectId = Form.Items.Add("ObjectId", ComponentType.Control);
            ObjectId.Value = new ActionResult(ObjectHelp.ObjectId.ToString());

            var Confirm = Form.Items.Add("Confirm", ComponentType.Control);
            // Confirm is fixed at "true" on this form, so it travels with the two ids.
            Confirm.Value = new ActionResult("true");

            var HelpImage = Form.Items.Add("HelpImage", ComponentType.ImageView);
            HelpImage.Title = new AdvObjectPart(User.Title(Titles.Image));
            // The ?. calls leave a null image, title or note as null instead of throwing.
            HelpImage.Value = new ActionResult(ObjectHelp.HelpImage?.ToString());
            HelpImage.AddAttribute(ItemAttribute.ColumnSpan, 12);

            var HelpCode = Form.Items.Add("HelpCode", ComponentType.Label);
            HelpCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            HelpCode.Value = new ActionResult(ObjectHelp.HelpCode);
            HelpCode.Items = new AdvObjectItems();
            HelpCode.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var HelpTitle = Form.Items.Add("HelpTitle", ComponentType.Label);
            HelpTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            HelpTitle.Value = new ActionResult(ObjectHelp.HelpTitle?.ToString());
            HelpTitle.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var HelpType = Form.Items.Add("HelpType", ComponentType.Label);
            HelpType.Title = new AdvObjectPart(User.Title(Titles.Title));
            // Shown as the enum's name, not the integer that Show presets.
            HelpType.Value = new ActionResult(ObjectHelp.HelpType.ToString());
            HelpType.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var HelpNote = Form.Items.Add("HelpNote", ComponentType.Label);
            HelpNote.Title = new AdvObjectPart(User.Title(Titles.Note));
            HelpNote.Value = new ActionResult(ObjectHelp.HelpNote?.ToString());
            HelpNote.ItemIsCompiled = false;

            var Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Save);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Action = new ActionResult("/Delete/");
            Delete.Class.Append(PlatformClass.Button);
            Delete.Class.Append("sp-btn-delete");
            Delete.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);
            Delete.AddAttribute(ItemAttribute.DivAttribute, "divMessage");

            // The Delete button's result is routed into this division.
            var divMessage = Form.Items.Add("divMessage", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, FormPage, RunOption.DrawOption, new JsonObject());
        }
    }
}
