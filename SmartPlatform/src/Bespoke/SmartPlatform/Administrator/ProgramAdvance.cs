/*
 * Builds the advanced program-settings pages of the administrator area: one entry point picks a
 * page from the action type, and four list methods each show one table as a grid. Draw asks
 * Code.GetActionType for the action and hands off to DefaultList, ContentList, InitialList or
 * BoardList; any other value gets a menu page of link icons instead. Each list method runs a
 * Select on its table filtered by Deleted=0, describes the grid columns as AdvObjectItems, adds a
 * Back toolbar, and passes both trees through ElementCompiler.Compile into UltraPage.ShowPage.
 * Links and page addresses are built from the shared static BaseUrl.
 */
using Bespoke.SmartPlatform.Administrator;
namespace Bespoke.SmartPlatform.Administrator
{
    public class ProgramAdvance
    {
        /// <summary>
        /// Entry point for the advanced settings area: it either delegates to one of the four list
        /// methods or builds the menu page itself, returning the ActionResult from
        /// UltraPage.ShowPage in every case.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // BaseUrl is passed in so GetActionType can read the action relative to this area's
            // address; the result only selects a branch and is not used after that.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
            // The four checks use C# string ==, which is ordinal and case-sensitive, so "Content"
            // would not match "content" here; a null ActionType matches none of them and falls
            // through to the menu, as does any other string.
            if (ActionType == "default") return DefaultList(User, RunOption, BaseDetail);
            if (ActionType == "content") return ContentList(User, RunOption, BaseDetail);
            if (ActionType == "initial") return InitialList(User, RunOption, BaseDetail);
            if (ActionType == "board") return BoardList(User, RunOption, BaseDetail);

            // Root container for the menu page; the using block disposes it only after the return
            // inside the inner block has finished evaluating ShowPage, so the compiled tree is
            // produced while Item is still alive.
            using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Division))
            {
                // Each container gets a fresh AdvObjectItems before children are added through it;
                // the same pattern repeats for every layout, button group and toolbar below.
                Item.Items = new AdvObjectItems();

                // First of two NoteLayout sections; each holds a Label heading followed by a
                // Buttons group of link icons.
                AdvObjectItem ActionLayout = Item.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
                ActionLayout.Items = new AdvObjectItems();

                AdvObjectItem Div = ActionLayout.Items.Add("Title", ComponentType.Label);
                Div.Title = new AdvObjectPart(User.Title(Titles.Actions));
                // The heading's Title is localized through User.Title, while its Value is a fixed
                // English string.
                Div.Value = new ActionResult("program Setting List");

                // Div is reused: from here it refers to the Buttons group, and the Title label
                // stays in the layout because it was already added.
                Div = ActionLayout.Items.Add("Buttons", ComponentType.Buttons);
                Div.Items = new AdvObjectItems();

                AdvObjectItem Link = Div.Items.Add("Default", SystemElementType.LinkIcon);
                // The three-argument CreateUrl combines RunOption, BaseUrl and a suffix, so these
                // links stay inside this area and come back through Draw with a new action type.
                Link.Action = User.CreateUrl(RunOption, BaseUrl, "/Default/");
                Link.Title = new AdvObjectPart(User.Title(Titles.Default));
                Link.Image = new AdvObjectImage("Default.png");

                Link = Div.Items.Add("Content", SystemElementType.LinkIcon);
                Link.Action = User.CreateUrl(RunOption, BaseUrl, "/Content/");
                Link.Title = new AdvObjectPart(User.Title(Titles.Content));
                Link.Image = new AdvObjectImage("Content.png");

                Link = Div.Items.Add("Initial", SystemElementType.LinkIcon);
                Link.Action = User.CreateUrl(RunOption, BaseUrl, "/Initial/");
                Link.Title = new AdvObjectPart(User.Title(Titles.Content));
                Link.Image = new AdvObjectImage("Content.png");

                // Second section; its item name is "OnlineLayout" although the local variable is
                // ReportLayout, and only the item name is passed to the page tree.
                AdvObjectItem ReportLayout = Item.Items.Add("OnlineLayout", LayoutElementType.NoteLayout);
                ReportLayout.Items = new AdvObjectItems();

                Div = ReportLayout.Items.Add("Title", ComponentType.Label);
                Div.Title = new AdvObjectPart(User.Title(Titles.Online));
                Div.Value = new ActionResult("program Report");

                Div = ReportLayout.Items.Add("Buttons", ComponentType.Buttons);
                Div.Items = new AdvObjectItems();

                // Unless GetActionType maps these paths to one of the four strings tested above,
                // following these links draws this menu again.
                Link = Div.Items.Add("Register", SystemElementType.LinkIcon);
                Link.Action = User.CreateUrl(RunOption, BaseUrl, "/register/");
                Link.Title = new AdvObjectPart(User.Title(Titles.Register));
                Link.Image = new AdvObjectImage("Register.png");

                Link = Div.Items.Add("refresh", SystemElementType.LinkIcon);
                Link.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/");
                Link.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                Link.Image = new AdvObjectImage("refresh.png");

                // The toolbar is built outside Item and handed to ShowPage as its own argument
                // rather than being compiled with the page body.
                using (AdvObjectItem LinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    LinkItem.Items = new AdvObjectItems();


                    Link = LinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    // The two-argument CreateUrl takes an absolute path, so Back leaves this area
                    // for the parent settings page instead of staying under BaseUrl.
                    Link.Action = User.CreateUrl(RunOption, "/admin/program/setting/");
                    Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Link.Image = new AdvObjectImage("Back.png");


                    // Compile turns the Item tree into page content using RunOption.DrawOption and
                    // BaseDetail; the result goes into ShowPage together with the page address,
                    // the "default" names and the toolbar.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail), "default", "", "", LinkItem, BaseDetail);

                }
            }

        }


        /// <summary>
        /// Lists the rows of ProgramDefaults as a grid with fixed column widths; the other list
        /// methods follow the same steps with different tables and columns.
        /// </summary>
        public static ActionResult DefaultList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // A new SqlOption is created for each call, used only by the query below, and disposed
            // once the page has been returned.
            using (SqlOption SqlOption = new SqlOption())
            {
                using (AdvObjectItem Item = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Item.Items = new AdvObjectItems();
                    // Only rows whose Deleted column is 0 are loaded; rows marked otherwise stay
                    // in the table but never reach the grid.
                    Item.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * From ProgramDefaults where (Deleted=0)");

                    AdvObjectItem Label = Item.Items.Add("Row", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Row));
                    // Unlike the other columns, which set no Value, Row gets an explicit Value
                    // holding the "[inc(_Index)]" expression, and it is the only column here given
                    // just a width of 35.
                    Label.Value = new ActionResult("[inc(_Index)]");
                    Label.ItemWidth = 35;


                    // Each column is added under its data field name and titled through
                    // User.Title; this grid sets ItemMinWidth and ItemWidth on every column after
                    // Row, for example 75 and 70 here, 100 and 100 for the Default* columns.
                    Label = Item.Items.Add("BusinessId", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.BusinessId));
                    Label.ItemMinWidth = 75;
                    Label.ItemWidth = 70;




                    Label = Item.Items.Add("ProgramId", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                    Label.ItemMinWidth = 75;
                    Label.ItemWidth = 70;



                    Label = Item.Items.Add("UserId", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.UserId));
                    Label.ItemMinWidth = 75;
                    Label.ItemWidth = 70;


                    Label = Item.Items.Add("DefaultObject", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Object));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;


                    Label = Item.Items.Add("DefaultPage", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Page));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;


                    Label = Item.Items.Add("DefaultService", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Service));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;




                    Label = Item.Items.Add("DefaultDirectory", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Directory));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;


                    Label = Item.Items.Add("DefaultThemes", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Themes));
                    Label.ItemMinWidth = 70;
                    Label.ItemWidth = 70;



                    Label = Item.Items.Add("DefaultBrowse", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Browse));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;


                    Label = Item.Items.Add("DefaultComplete", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Complete));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;



                    Label = Item.Items.Add("DefaultLogin", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Login));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;




                    Label = Item.Items.Add("DefaultKeyActive", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.KeyActive));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;

                    Label = Item.Items.Add("DefaultKeyTime", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.KeyTime));
                    Label.ItemMinWidth = 100;
                    Label.ItemWidth = 100;



                    // Same Back toolbar shape as on the menu page, but built inside both using
                    // blocks so the grid and the query option stay alive until ShowPage returns.
                    using (AdvObjectItem LinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        LinkItem.Items = new AdvObjectItems();

                        Label = LinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // Back is a plain ActionResult on BaseUrl rather than a CreateUrl call, so
                        // it returns to the menu page of this area.
                        Label.Action = new ActionResult(BaseUrl);
                        Label.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Label.Image = new AdvObjectImage("Back.png");

                        // The page address is BaseUrl plus "/default/", and "default" fills both
                        // name slots, matching the Draw menu page.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail), "default", "", "", LinkItem, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Lists ProgramContents rows; its columns set no widths, so sizing is left to the
        /// compiler's defaults.
        /// </summary>
        public static ActionResult ContentList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                using (AdvObjectItem Item = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Item.Items = new AdvObjectItems();
                    // Same soft filter as the other lists: only Deleted=0 rows are shown.
                    Item.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * From ProgramContents where (Deleted=0)");

                    AdvObjectItem Label = Item.Items.Add("Row", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Row));
                    Label.Value = new ActionResult("[inc(_Index)]");
                    Label.ItemWidth = 35;

                    Label = Item.Items.Add("ProgramId", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Program));

                    Label = Item.Items.Add("ContentType", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Type));

                    Label = Item.Items.Add("ContentName", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Language));

                    // Text is the one column added as a Button rather than a Label.
                    Label = Item.Items.Add("Text", ComponentType.Button);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Name));

                    using (AdvObjectItem LinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        LinkItem.Items = new AdvObjectItems();
                        Label = LinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Label.Action = new ActionResult(BaseUrl);
                        Label.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Label.Image = new AdvObjectImage("Back.png");

                        // Here "Content" fills both name slots instead of "default", and the
                        // address ends in "/Content/".
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Content/", "Content", ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail), "Content", "", "", LinkItem, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Lists ProgramInitials rows with the Row counter and four unsized columns.
        /// </summary>
        public static ActionResult InitialList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                using (AdvObjectItem Item = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Item.Items = new AdvObjectItems();
                    // Only Deleted=0 rows of ProgramInitials are loaded.
                    Item.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * From ProgramInitials where (Deleted=0)");

                    AdvObjectItem Label = Item.Items.Add("Row", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Row));
                    Label.Value = new ActionResult("[inc(_Index)]");
                    Label.ItemWidth = 35;

                    Label = Item.Items.Add("ProgramId", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Language));

                    Label = Item.Items.Add("InitialTitle", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Title));

                    Label = Item.Items.Add("InitialAction", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Action));

                    Label = Item.Items.Add("InitialOrder", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Order));

                    using (AdvObjectItem LinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        LinkItem.Items = new AdvObjectItems();
                        Label = LinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Label.Action = new ActionResult(BaseUrl);
                        Label.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Label.Image = new AdvObjectImage("Back.png");

                        // Address ends in "/Initial/", while both name slots stay "default".
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Initial/", "default", ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail), "default", "", "", LinkItem, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Lists the Boards table using the same grid layout, toolbar and ShowPage call shape as
        /// InitialList.
        /// </summary>
        public static ActionResult BoardList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                using (AdvObjectItem Item = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Item.Items = new AdvObjectItems();
                    // Only Deleted=0 rows of Boards are loaded.
                    Item.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * From Boards where (Deleted=0)");

                    AdvObjectItem Label = Item.Items.Add("Row", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Row));
                    Label.Value = new ActionResult("[inc(_Index)]");
                    Label.ItemWidth = 35;

                    // The column names here are the same four as in InitialList, so the grid shows
                    // whichever of these fields the Boards query returns.
                    Label = Item.Items.Add("ProgramId", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Language));

                    Label = Item.Items.Add("InitialTitle", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Title));

                    Label = Item.Items.Add("InitialAction", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Action));

                    Label = Item.Items.Add("InitialOrder", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Order));


                    using (AdvObjectItem LinkItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        LinkItem.Items = new AdvObjectItems();
                        Label = LinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Label.Action = new ActionResult(BaseUrl);
                        Label.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Label.Image = new AdvObjectImage("Back.png");

                        // Same arguments as InitialList's call, including the "/Initial/" address
                        // and "default" names.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Initial/", "default", ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail), "default", "", "", LinkItem, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by every method above for link building, Back actions and page addresses; it is
        /// static and not readonly, so any assignment to it changes the links of every later
        /// request.
        /// </summary>
        static string BaseUrl = "/admin/program/setting/advance/";
    }
}
