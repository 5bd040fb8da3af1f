/// <summary>
/// Registers a hidden, protected admin action at /admin/user/report/ and serves it.
/// ManageUserReport chooses by action type: "show" returns a plain "Show" result, "summary" returns
/// Summary, an empty action renders a page, and any other value returns the ErrorNotFindAction
/// message. The page is a toggle layout with Option and Json tabs and a preview division filled
/// from Summary, framed by UltraPage with a Back toolbar.
/// </summary>
internal static class UserReport
{
  public static void Initial()
  {
    ActionItem res = Application.Add("platform.ManageUserReport", "ManageUserReport",
               ManageUserReport, [ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden],
               SecurityType.Base, ThemesType.AdminThemes, "/admin/user/report/", "report.png");
    res.ActTitle = new AdvObjectPart("language.ManageUserReport");
  }
  /// <summary>
  /// نمایش صفحه گزارش کاربران
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  /// <returns></returns>
  public static ActionResult ManageUserReport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    ActionResult res;
    string action = Code.GetActionType(User, RunOption, BaseDetail, "/admin/user/report/");
    switch (action)
    {
      case "show":
        return new ActionResult("Show");
      case "summary":
        return Summary(User, RunOption, BaseDetail);
      // Case order does not matter in C#: only an action that is exactly empty reaches the page
      // branch, and any other unlisted value goes to default.
      default:
        return new ActionResult(User.Message(Messages.ErrorNotFindAction));
      case "":
        using (AdvObjectItem Landscape = new AdvObjectItem("Toggle", SystemElementType.Toggle))
        {
          Landscape.Items = new AdvObjectItems();

          AdvObjectItem LeftTab = Landscape.Items.AddByDivision("LeftTab", ComponentType.TabList, "sp-c-12 sp-panel sp-bg-white");
          LeftTab.Items = new AdvObjectItems();
          AdvObjectItem ActionTab = LeftTab.Items.Add("ActionTab", ComponentType.Tab);
          ActionTab.Title = new AdvObjectPart(User.Title(Titles.Option));
          ActionTab.Items = new AdvObjectItems();
          AdvObjectItem LayoutTab = LeftTab.Items.Add("LayoutTab", ComponentType.Tab);
          LayoutTab.Title = new AdvObjectPart(User.Title(Titles.Json));
          LayoutTab.Items = new AdvObjectItems();

          AdvObjectItem RightTab = Landscape.Items.AddByDivision("RightTab", ComponentType.Division, "sp-c-12 sp-panel sp-bg-white");
          RightTab.Items = new AdvObjectItems();

          RightTab.Class.Append("sp-hp-12");
          AdvObjectItem Preview = RightTab.Items.Add("Preview", ComponentType.Division);
          Preview.Value = Summary(User, RunOption, BaseDetail);

          // A new Web DrawOption is used here instead of RunOption.DrawOption, so the layout is
          // always compiled for web output.
          using (DrawOption DrawOption = new DrawOption(DrawType.Web))
          {
            using (AdvObjectItem ToolBar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
              ToolBar.Items = new AdvObjectItems();
              AdvObjectItem Back = ToolBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
              // Back goes to /admin/report/, not to the user pages.
              Back.Action = User.CreateUrl(RunOption, "/admin/report/");
              Back.Title = new AdvObjectPart(User.Title(Titles.Back));
              Back.Image = new AdvObjectImage("Back.png");

              res = UltraPage.ShowPage(User, RunOption, "/admin/user/report/", User.Title(Titles.Preview), ElementCompiler.Compile(User, RunOption, Landscape, DrawOption, BaseDetail), "report.png", "", "", "", ToolBar, BaseDetail);
            };
          };
        }
        break;
    }
    // res is assigned only in the empty-action branch; every other case returns directly.
    return res;
  }//Function

  public static ActionResult Summary(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    return new ActionResult(ResultType.Success);
  }
}
