/*
 * Builds the list view of one object's rules: a header section, an Add button, and a grid of name,
 * title and note columns followed by Edit and Delete buttons, all compiled by
 * ElementCompiler.Compile into the returned result. Grid data comes from ObjectRuleHandler.Loads,
 * which takes the object id as a string. Unlike the options and parameters views, the Edit and
 * Delete URLs hold the literal [ObjectId] text instead of the ObjectId argument.
 */
using System;
using System.Text;

class FormLowCodeRules
{
    private static string BaseUrl = "/admin/object/rule/";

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

            // Only this Add URL uses the ProgramId and ObjectId arguments; for example, ObjectId
            // 42 appears here as "ObjectId=42".
            Insert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&StudioType=LowCode"));

            Insert.Class.Append(PlatformClass.Right);

            (Insert.Class).Append("sp-btn-new");

            Insert.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Insert.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Insert.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.AdvGrid, HtmlGridType.FormDetail);

            Grid.Items = new AdvObjectItems();

            // ObjectId is turned into text before the call, so 42 is passed as "42".
            Grid.Data = ObjectRuleHandler.Loads(User, RunOption, ObjectId.ToString());

            // There is no numbering column, so the grid starts with RuleName; widths 120, 120 and
            // 240 plus the two 35-wide buttons total 550.
            AdvObjectItem Column = Grid.Items.Add("RuleName", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("Name"));

            (Column.ItemWidth) = (decimal)(120);

            Column = Grid.Items.Add("RuleTitle", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("title"));

            (Column.ItemWidth) = (decimal)(120);

            Column = Grid.Items.Add("RuleNote", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Language.GetString("Note"));

            (Column.ItemWidth) = (decimal)(240);

            Column = Grid.Items.Add("Edit", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]&ObjectRuleId=[ObjectRuleId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Language.GetString("Edit"));

            (Column.Image) = User.CreateIcon(RunOption, "/object/edit.png");

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            Column = Grid.Items.Add("Delete", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=[ObjectId]&ObjectRuleId=[ObjectRuleId]&StudioType=LowCode");

            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));

            (Column.Image) = User.CreateIcon(RunOption, "/object/Delete.png");

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            // The result is produced inside the using block, before Page is disposed.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }
}
