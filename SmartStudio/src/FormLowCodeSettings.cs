/*
 * Builds the list view of one object's settings with the same layout as the rules view: a header
 * section, an Add button, and a grid of name, title and note columns plus Edit and Delete buttons.
 * Rows come from ObjectSettingHandler.Loads for the integer ObjectId, and ElementCompiler.Compile
 * turns the finished tree into the returned result. The class is declared static and holds only
 * BaseUrl and Show.
 */
using System;
using System.Text;

static class FormLowCodeSettings
{
    /// <summary>
    /// Only the Add URL reads this field; the Edit and Delete URLs spell out the same path in full.
    /// </summary>
    private static string BaseUrl = "/admin/object/setting/";

    internal static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.AdvPage))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem PageHeader = Page.Items.Add("PageHeader", ComponentType.AdvPage, HtmlDivisionType.SectionHeader);

            PageHeader.Items = new AdvObjectItems();

            // Both classes go on the otherwise empty header section, which gets no children here.
            PageHeader.Class.Append(PlatformClass.ColumnNext);
            PageHeader.Class.Append(PlatformClass.PaddingLeft);

            AdvObjectItem Insert = Page.Items.Add("Insert", ComponentType.AdvButton, HtmlButtonType.Form);

            Insert.Title = new AdvObjectPart(User.Title(Titles.Add));

            // ProgramId reaches only this URL; for example, ProgramId 7 and ObjectId 42 give
            // "/Insert/?ProgramId=7&ObjectId=42&StudioType=LowCode" joined to BaseUrl.
            Insert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&StudioType=LowCode"));

            Insert.Class.Append(PlatformClass.Right);

            (Insert.Class).Append("sp-btn-new");

            Insert.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Insert.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Insert.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.AdvGrid, HtmlGridType.FormDetail);

            Grid.Items = new AdvObjectItems();

            // Rows are loaded for the integer ObjectId, unlike the rules view, which passes the id
            // as a string.
            Grid.Data = ObjectSettingHandler.Loads(User, RunOption, ObjectId);

            // The grid has no numbering column; the declared widths 120, 120, 240, 35 and 35 total
            // 550.
            AdvObjectItem Column = Grid.Items.Add("SettingName", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("Name"));

            (Column.ItemWidth) = (decimal)(120);

            Column = Grid.Items.Add("SettingTitle", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("title"));

            (Column.ItemWidth) = (decimal)(120);

            Column = Grid.Items.Add("SettingNote", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("Note"));

            (Column.ItemWidth) = (decimal)(240);

            Column = Grid.Items.Add("Edit", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, "/admin/object/setting/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectSettingId=[ObjectSettingId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Language.GetString("Edit"));

            (Column.Image) = User.CreateIcon(RunOption, "/object/Edit.png");

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            Column = Grid.Items.Add("Delete", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, "/admin/object/setting/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectSettingId=[ObjectSettingId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));

            (Column.Image) = User.CreateIcon(RunOption, "/object/Delete.png");

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            // Compile runs inside the using block, so Page is disposed only after the result
            // exists.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }
}
