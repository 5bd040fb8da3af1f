using Consts = SmartFramework.Engine.FuncHelps.Titles;
public class ZenmerioFile
{
    private static string BaseUrl = "/admin/zenmerio/files/";

    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "list":
                return List(User, RunOption, BaseDetail);

            case "delete":
                return Delete(User, RunOption, BaseDetail);

            default:
            {
                using var Panel = new AdvObjectItem("Page", ComponentType.Page)
                {
                    Items = new AdvObjectItems()
                };

                var Split = Panel.Items.Add("Split", LayoutElementType.Columns);
                Split.Items = new AdvObjectItems();

                var Title = Split.Items.Add("Title");
                Title.Title = new AdvObjectPart(User.Title(Titles.History));
                Title.Value = new ActionResult("Security Application Control");

                var Buttons = Split.Items.Add("Buttons", ComponentType.PanelButtons);
                if (User.Language.IsRightToLeft) { Buttons.Class.Append("sp-rtl"); };
                Buttons.Items = new AdvObjectItems();

                var List = Buttons.Items.Add("List", SystemElementType.Button);
                List.Title = new AdvObjectPart(User.Title(Consts.List));
                List.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                
                using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks)
                {
                    Items = new AdvObjectItems()
                };

                var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.BackForm);

                Back.Action = User.CreateUrl(RunOption,  "/admin/");
                Back.Title = new AdvObjectPart(User.Title(Consts.Back));
                Back.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Consts.FileTitle), ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()),
                                            "ManageSecurity", "/admin/security/option/", "", PageLinks, BaseDetail);
            }
        }
    }
    private static ActionResult List(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult("List of files will be displayed here.");
    }
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult("File deletion functionality will be implemented here.");
    }
}
