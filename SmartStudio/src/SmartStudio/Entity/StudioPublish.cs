/*
 * Registers the publishing screen and serves it. Initial adds ManagePublish to the application
 * under BaseUrl. ManagePublish reads the action type relative to that URL and hands "object" to
 * PublishObject. Any other action builds a page holding one grid of the user's program objects,
 * each row with its own publish button.
 */
using SmartPlatform.Services;

    /// <summary>
    /// Entry point for publishing screens: the page lists the program's objects, each published by
    /// the object transfer's publish; "object" runs PublishObject.
    /// </summary>
    static class StudioPublish
    {
        public static void Initial()
        {
            // Because BaseUrl is passed both here and to GetActionType in ManagePublish, changing
            // it moves the route and the action parsing together.
            Application.Add("studio.ManagePublish", "ManagePublish", ManagePublish, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Publish.png");
        }
        private static string BaseUrl = "/admin/studio/publish/";

        public static ActionResult ManagePublish(AdvUser User,
                                                 RunOption RunOption,
                                                 Parameters BaseDetail)
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                // The empty and "setting" actions fall through to the page below.
                case ""       : break;
                case "setting": break;
                // This case returns PublishObject's result as is, without building the page.
                case "object" : return PublishObject.Show(User, RunOption, BaseDetail);
            }

            // pages
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "Objects"))
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();
                // The program comes from the user for this RunOption, not from the request, so
                // only that program's objects are listed.
                Sql.Append("ProgramId", User.Program(RunOption).ProgramId, FieldType.Integer);
                Sql.Append("Deleted", false, FieldType.NotDelete);
                Sql.OrderBy = "ObjectName";

                AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
                // The query runs with the same AdvSql's SqlOption, so it reads from the platform
                // source chosen in the constructor.
                Grid.Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
                Grid.Items = new AdvObjectItems();
                AdvObjectItem Item = Grid.Items.Add("ObjectName", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                Item = Grid.Items.Add("ObjectTitle", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                // Writes the object's export to /Update/<ObjectName>.xml.
                Item = Grid.Items.Add("Publish", ComponentType.Button, HtmlButtonType.Button);
                Item.Title = new AdvObjectPart(User.Title(Titles.Publish));
                // [ObjectId] is filled from each grid row, so every publish button targets its own
                // object.
                Item.Action = User.CreateUrl(RunOption, "/admin/object/transfer/publish/?ObjectId=[ObjectId]");

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
