/*
 * Builds the list view of one object's parameters with the same page shape as the options view: a
 * header section, an Add button, and a grid fed by ObjectParameterHandler.Loads for ObjectId. The
 * grid has a numbering column, name, value and type columns, then Edit and Delete buttons whose
 * URLs carry the numeric ObjectId and the literal [ObjectParameterId] text. The finished tree goes
 * to ElementCompiler.Compile, and that result is returned before Page is disposed at the end of
 * the using block.
 */
using System;
using System.Text;

class FormLowCodeParameters
{
    /// <summary>
    /// Prefix shared by the Add URL and both row-button URLs of this view.
    /// </summary>
    private static string BaseUrl = "/admin/object/parameter/";

    internal static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.AdvPage))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem PageHeader = Page.Items.Add("PageHeader", ComponentType.AdvPage, HtmlDivisionType.SectionHeader);

            PageHeader.Items = new AdvObjectItems();

            PageHeader.Class.Append(PlatformClass.ColumnNext);

            PageHeader.Class.Append(PlatformClass.PaddingLeft);

            AdvObjectItem Insert = Page.Items.Add("Insert", ComponentType.AdvButton, HtmlButtonType.Form);

            Insert.Title = new AdvObjectPart(User.Title(Titles.Add));

            // ProgramId appears only in this Add URL; UltraUrl.Combine builds it without User or
            // RunOption, while the row buttons go through User.CreateUrl.
            Insert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&StudioType=LowCode"));

            Insert.Class.Append(PlatformClass.Right);

            (Insert.Class).Append("sp-btn-new");

            Insert.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Insert.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Insert.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.AdvGrid, HtmlGridType.FormDetail);

            Grid.Items = new AdvObjectItems();

            // Rows are loaded for the integer ObjectId, with User and RunOption passed to the
            // handler as well.
            Grid.Data = ObjectParameterHandler.Loads(User, RunOption, ObjectId);

            // This numbering column has no title, gets left padding rather than centering, and
            // takes its value from the expression string "[inc(_index)]".
            AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.AdvGridColumn);

            Column.Value = new ActionResult("[inc(_index)]");

            (Column.ItemWidth) = (decimal)(35);

            Column.Class.Append(PlatformClass.PaddingLeft);

            Column = Grid.Items.Add("ParameterName", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.ParameterName));

            (Column.ItemWidth) = (decimal)(100);

            Column = Grid.Items.Add("ParameterValue", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.ParameterValue));

            (Column.ItemWidth) = (decimal)(100);

            Column = Grid.Items.Add("ParameterType", ComponentType.AdvGridColumn);

            // The type column is set to width 50, against 100 for name and value; all declared
            // widths here add up to 355.
            Column.Title = new AdvObjectPart(User.Title(Titles.ParameterType));

            (Column.ItemWidth) = (decimal)(50);

            Column = Grid.Items.Add("Edit", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectParameterId=[ObjectParameterId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Language.GetString("Edit"));

            (Column.Image) = User.CreateIcon(RunOption, "/object/edit.png");

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            // The Edit button's height factor is 0.7, while the Add and Delete buttons use 0.8.
            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            Column = Grid.Items.Add("Delete", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectParameterId=[ObjectParameterId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));

            (Column.Image) = User.CreateIcon(RunOption, "/object/Delete.png");

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            // Compile runs while Page is still inside the using block, so the tree is disposed
            // only after the result has been produced.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }
}
