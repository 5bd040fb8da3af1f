/*
 * Reports how many objects fall under each ObjectCategory value, largest counts first. It shows
 * the counts in a grid with a Back link to the studio settings page.
 */
using System;

class ReportComponent
{
    private static string BaseUrl = "/admin/studio/report/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (SqlOption tSqlOption = new SqlOption())
        {
            // The grid is built from the query's rows, so they are disposed only after the page is
            // rendered.
            using (AdvData Tables = Application.Query.ExecSQL(User, RunOption, tSqlOption, "select ObjectCategory,Count(*)as ACount from Objects group by ObjectCategory  order by ACount desc"))
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                // The grid shows at most Application.MaxRowCount rows of the grouped result.
                Grid.AddAttribute(ItemAttribute.Rows, Application.MaxRowCount);
                Grid.Items = new AdvObjectItems();
                Grid.Data = Tables;
                AdvObjectItem Row = Grid.Items.Add("row", ComponentType.Label);
                Row.Title = new AdvObjectPart(User.Title(Titles.No));
                // The number column comes from this per-row expression, not from a query column.
                Row.Value = new ActionResult("[inc(_Index)]");
                Row.ItemWidth = 30;
                // The ObjectCategory and ACount columns take the names of the query's grouped
                // column and its count alias, so renaming either in the SQL needs the same change
                // here.
                Row = Grid.Items.Add("ObjectCategory", ComponentType.Button);
                Row.Title = new AdvObjectPart(User.Language.GetString("ObjectCategory"));
                Row.AddAttribute(ItemAttribute.Results, "ObjectTypeName");
                Row.AddAttribute(ItemAttribute.Values, "ObjectTypeId");
                Row.ItemWidth = 150;
                Row = Grid.Items.Add("ACount", ComponentType.Label);
                Row.Title = new AdvObjectPart(User.Language.GetString("Count"));
                Row.ItemWidth = 150;
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    Links.Items = new AdvObjectItems();
                    Row = Links.Items.Add("Back", ComponentType.Link, HtmlButtonType.Navigate);
                    Row.Action = User.CreateUrl(RunOption, "/admin/studio/setting/");
                    Row.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Row.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // ShowPage gets the compiled grid along with the Back link, so both appear in
                    // one settings page.
                    return UltraPage.ShowPage(User, RunOption, "ObjectSetting", BaseUrl, ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "Object", "", "", Links, BaseDetail);
                }
            }
        }
    }
}
