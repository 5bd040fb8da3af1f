/*
 * Builds an import form for uploading a spreadsheet file and hands it to the element compiler. The
 * form posts to the item action. In order it holds a required drag-and-drop file field that
 * accepts .xlsx and .csv, a file format select, and a sample-file link. These are followed by any
 * child items of the element, a note about the row limit, and Open, Revise, Validate and Submit
 * buttons. Each button carries its own action path and shows its response in the divSaveMessage
 * frame that closes the form.
 */
using System;

public class HtmlObjectTransfer : OrganismElement
{
    public HtmlObjectTransfer()
    {
        _Id = (int)OrganismType.ObjectTransfer;
        _Name = OrganismType.ObjectTransfer.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Grid.png";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The item action is both the form target and the base of the sample link, e.g. /import
        // gives /import/sample/.
        string act = Item.Action.ToString();

        using AdvObjectItem xForm = new("Form", ComponentType.Form);
        xForm.Items = new();
        xForm.Action = new(act);
        xForm.Class.Append(PlatformClass.sp_f_flat);

        AdvObjectItem xFileName = xForm.Items.Add("FileName", ComponentType.File);
        xFileName.Title = new(User.Title(Titles.FileName));
        xFileName.ItemIsRequired = true;
        // The file name is required and limited to 150 characters.
        xFileName.ItemMaxLength = 150;
        xFileName.AddAttribute(ItemAttribute.Type, HtmlFileType.Drag.ToString());
        xFileName.AddAttribute(ItemAttribute.Accept, ".xlsx,.csv");

        AdvObjectItem xFormat = xForm.Items.Add("FileFormat", ComponentType.Select);
        xFormat.Title = new(User.Title(Titles.Type));
        // The format select and the sample link each take 6 columns.
        xFormat.AddAttribute(ItemAttribute.ColCount, 6);

        AdvObjectItem xSample = xForm.Items.Add("Sample", ComponentType.Label);
        xSample.Title = new(User.Title(Titles.Sample));
        xSample.Action = new(act + "/sample/");
        xSample.Value = new(User.Title(Titles.SampleFile));
        xSample.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
        // The sample link is an ultra button run with the _Blank type rather than Run.
        xSample.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        xSample.AddAttribute(ItemAttribute.ColCount, 6);


        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            // Child items are appended after the sample link and before the note and buttons,
            // which fixes where they appear in the form.
            foreach (ObjectItem iitem in Item.GetItems())
            {
                xForm.Items.Add(iitem);
            }
        }
        // The note is a fixed English string, not a localized title.
        xForm.Items.Add("Note", ComponentType.Label).Value = new("Maximum Row is 1000");

        AdvObjectItem xButtons = xForm.Items.Add("Buttons", ComponentType.Buttons);
        xButtons.Items = new() { };

        AdvObjectItem xOpenFile = xButtons.Items.Add("Open", ComponentType.Button, HtmlButtonType.Form);
        xOpenFile.Action = new("/Open/");
        xOpenFile.Title = new(User.Title(Titles.OpenFile));
        xOpenFile.Class.Append(PlatformClass.sp_btn);
        xOpenFile.Class.Append("sp-btn-open");
        xOpenFile.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        xOpenFile.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

        AdvObjectItem xRevise = xButtons.Items.Add("Revise", ComponentType.Button, HtmlButtonType.Form);
        xRevise.Action = new("/Revise/");
        xRevise.Title = new(User.Title(Titles.Revise));
        xRevise.Class.Append(PlatformClass.sp_btn);
        xRevise.Class.Append("sp-btn-refresh");
        xRevise.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        xRevise.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

        AdvObjectItem xValidate = xButtons.Items.Add("Validate", ComponentType.Button, HtmlButtonType.Form);
        xValidate.Action = new("/Validate/");
        xValidate.Title = new(User.Title(Titles.Validation));
        xValidate.Class.Append(PlatformClass.sp_btn);
        xValidate.Class.Append("sp-btn-valid");
        xValidate.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        xValidate.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

        AdvObjectItem xSubmit = xButtons.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
        xSubmit.Action = new("/Save/");
        xSubmit.Title = new(User.Title(Titles.Submit));
        xSubmit.Class.Append(PlatformClass.sp_btn);
        xSubmit.Class.Append("sp-btn-save");
        xSubmit.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        xSubmit.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");

        // The message frame is added last and uses the no-container division type; all four
        // buttons name it as their target.
        xForm.Items.Add("divSaveMessage", ComponentType.Frame).AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

        // The descriptor is drawn with ParserObject using the caller's draw option, row and
        // detail.
        return ElementCompiler.ParserObject(User, RunOption, xForm, DrawOption, DataRow, BaseDetail);
    }

    public override JsonList Options()
    {
        return null;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
