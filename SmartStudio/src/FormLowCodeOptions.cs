/*
 * Builds the admin list view of one object's options in the low-code studio as an in-memory page
 * tree: a header section, an Add button, and a grid whose rows come from ObjectOptionHandler.Loads
 * for the given ObjectId. Show hands the finished tree to ElementCompiler.Compile, together with
 * RunOption.DrawOption and BaseDetail, and returns the result. ObjectId is written into every
 * action URL built here, while ProgramId reaches only the Add URL. Each call builds a new tree.
 */
using System;
using System.Text;

class FormLowCodeOptions
{
    /// <summary>
    /// Prefix shared by the Add, Edit and Delete URLs; it is a static field that is not readonly,
    /// so assigning it changes the links of every later call.
    /// </summary>
    private static string BaseUrl = "/admin/object/option/";

    internal static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail)
    {
        // Compile is called inside the using block, so the tree is still alive while it is
        // rendered; Page is disposed only after the return value exists.
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.AdvPage))
        {
            Page.Items = new AdvObjectItems();

            // The header section gets an empty child list and two classes, but no children are
            // added to it here.
            AdvObjectItem PageHeader = Page.Items.Add("PageHeader", ComponentType.AdvPage, HtmlDivisionType.SectionHeader);

            PageHeader.Items = new AdvObjectItems();

            PageHeader.Class.Append(PlatformClass.ColumnNext);

            PageHeader.Class.Append(PlatformClass.PaddingLeft);

            AdvObjectItem Insert = Page.Items.Add("Insert", ComponentType.AdvButton, HtmlButtonType.Form);

            Insert.Title = new AdvObjectPart(User.Title(Titles.Add));

            // Example: ProgramId 7 and ObjectId 42 give the path part
            // "/Insert/?ProgramId=7&ObjectId=42&StudioType=LowCode", which UltraUrl.Combine joins
            // to BaseUrl without User or RunOption, unlike the row buttons below.
            Insert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&StudioType=LowCode"));

            Insert.Class.Append(PlatformClass.Right);

            (Insert.Class).Append("sp-btn-new");

            // The Add, Edit and Delete buttons all get the same three attributes, with both size
            // factors at 0.8.
            Insert.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Insert.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Insert.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.AdvGrid, HtmlGridType.FormDetail);

            Grid.Items = new AdvObjectItems();

            // Rows are loaded for this ObjectId only, with User and RunOption passed through to
            // the handler.
            Grid.Data = ObjectOptionHandler.Loads(User, RunOption, ObjectId);

            AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.Serial));

            // The Serial column's value is the expression string "[inc(_Index)]" rather than a
            // data field, and it is the only column here with the sp-center class.
            Column.Value = new ActionResult("[inc(_Index)]");

            (Column.ItemWidth) = (decimal)(35);

            (Column.Class).Append("sp-center");

            Column = Grid.Items.Add("OptionType", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("Type"));

            (Column.ItemWidth) = (decimal)(100);

            Column = Grid.Items.Add("OptionName", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("Name"));

            (Column.ItemWidth) = (decimal)(150);

            // OptionDebug and OptionSecure use the read-only checkbox column type instead of a
            // plain grid column.
            Column = Grid.Items.Add("OptionDebug", ComponentType.AdvCheckBoxColumn, HtmlCheckBoxType.Readonly);

            Column.Title = new AdvObjectPart(User.Language.GetString("Debug"));

            (Column.ItemWidth) = (decimal)(35);

            Column = Grid.Items.Add("OptionSecure", ComponentType.AdvCheckBoxColumn, HtmlCheckBoxType.Readonly);

            Column.Title = new AdvObjectPart(User.Language.GetString("Secure"));

            (Column.ItemWidth) = (decimal)(35);

            Column = Grid.Items.Add("OptionNote", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("Note"));

            (Column.ItemWidth) = (decimal)(150);

            Column = Grid.Items.Add("Edit", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Language.GetString("Edit"));

            (Column.Image) = (new AdvObjectImage(User.GetIcon(RunOption, "/object/edit.png")));

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            Column = Grid.Items.Add("Delete", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));

            (Column.Image) = (new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png")));

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            // The declared column widths add up to 575: 35+100+150+35+35+150+35+35.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }
}
