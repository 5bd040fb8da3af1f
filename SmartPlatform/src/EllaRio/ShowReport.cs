/*
 * Registers the report viewer action at "/admin/report/" and draws its only page. Report builds a
 * two-pane toggle layout: a left tab list with option and JSON tabs, and a right division whose
 * preview shows the list produced by Search. Search turns the report-type actions from
 * Application.Actions into data and compiles it as a list box. The compiled layout becomes the
 * page body, with a back button that depends on the current program.
 */
using System.Linq;

namespace EllaRio
{
    static public class ShowReport
    {
        static public void Initial()
        {
            ActionItem Item = Application.Add("Platform.Report", "Report", Report, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Tools }, SecurityType.Base, ThemesType.AdminThemes, "/admin/report/", "Report.png");
            Item.ActTitle = new AdvObjectPart("language.Reports");
        }

        /// <summary>
        /// Only the bare route draws a page. The default label comes before the "" case in the
        /// source, which does not change how the switch matches.
        /// </summary>
        static public ActionResult Report(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/report/");

            // Result is first set to a success result and then replaced by the compiled layout, so
            // only the compiled output reaches ShowPage.
            ActionResult Result;
            switch (ActionType)
            {
                default:
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
                case "":
                    Result = new ActionResult(ResultType.Success);

                    using (AdvObjectItem Item = new AdvObjectItem("Toggle", SystemElementType.Toggle))
                    {
                        Item.Items = new AdvObjectItems();
                        AdvObjectItem MenuTab = Item.Items.AddByDivision("LeftTab", ComponentType.TabList, "sp-panel sp-bg-white");
                        {
                            MenuTab.Items = new AdvObjectItems();
                            AdvObjectItem ActionTab = MenuTab.Items.Add("ActionTab", ComponentType.Tab);
                            {
                                ActionTab.Title = new AdvObjectPart(User.Title(Titles.Option));
                                ActionTab.Items = new AdvObjectItems();
                            }
                            AdvObjectItem LayoutTab = MenuTab.Items.Add("LayoutTab", ComponentType.Tab);
                            {
                                LayoutTab.Title = new AdvObjectPart(User.Title(Titles.Json));
                                LayoutTab.Items = new AdvObjectItems();


                            }
                        }
                        AdvObjectItem PreviewTab = Item.Items.AddByDivision("RightTab", ComponentType.Division, "sp-panel sp-bg-white");
                        {
                            PreviewTab.Items = new AdvObjectItems();
                            PreviewTab.Class.Append("sp-hp-12");
                            AdvObjectItem PreView = PreviewTab.Items.Add("Preview", ComponentType.Division);
                            // Search runs while the layout is being built, and its compiled list
                            // is stored as the preview's Value rather than added as a child item.
                            PreView.Value = Search(User, RunOption, BaseDetail);
                        }

                        // Compile runs inside the using so that Item and its children still exist;
                        // Item is disposed right after.
                        Result = ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
                    }

                    using (AdvObjectItem LinkView = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        LinkView.Items = new AdvObjectItems();
                        AdvObjectItem Item = LinkView.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // The back target depends on the current program. The platform's own id
                        // goes to platform settings, 0 goes to application settings, and any other
                        // id goes to "/user/application/". That last URL is used as given, without
                        // passing through CreateUrl.
                        if (User.Program(RunOption).ProgramId == Platform.PlatformId)
                        {
                            Item.Action = User.CreateUrl(RunOption, "/admin/platform/setting/");
                        }
                        else if (User.Program(RunOption).ProgramId == 0)
                        {
                            Item.Action = User.CreateUrl(RunOption, "/admin/application/setting/");
                        }
                        else
                        {
                            Item.Action = new ActionResult("/user/application/");
                        }

                        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Item.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, "/admin/report/preview/", User.Title(Titles.Preview), Result, "WebApp.png", "", "", "", LinkView, BaseDetail);
                    }
            }
        }
        
        /// <summary>
        /// Loads the actions of type Report as data, binds them to a list box and compiles it. Both
        /// the data and the list box are disposed once Compile returns, so the caller receives only
        /// the compiled result.
        /// </summary>
        static ActionResult Search(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvData Data = Application.Actions.ToData(User, RunOption, ActionType.Report))
            {
                using (AdvObjectItem List = new AdvObjectItem("List", ComponentType.ListBox))
                {
                    List.Data = Data;
                    return ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }
}
