/*
 * Renders the admin pages for a business's task list and routes each request by the action that
 * `Code.GetActionType` resolves from `BaseUrl`. `Draw` sends an empty action to `Show`, "show" to
 * `Search` and "import" to `Import`. Any other action first needs a numeric `BusinessTaskId`, and
 * then only "export" is handled. `Show` wraps the grid built by `Search` in a page frame with a
 * Back and Insert toolbar, while the "show" action returns that grid alone. `Export` loads one
 * task, nests its JSON under a `businessTask` array and shows the result.
 */
using System;

public static class ManageBusinessTask
{
  /// <summary>
  /// Base route used both to resolve the action segment and to build every link in this class.
  /// </summary>
  private static string BaseUrl = "/admin/business/Task/";

  internal static ActionResult Draw(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessId)
  {
    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
    {
      // An empty action gives the full page; "show" below returns only the grid, with no toolbar
      // or page frame.
      case "":
        return ManageBusinessTask.Show(User, RunOption, BaseDetail, BusinessId);
      case "show":
        return ManageBusinessTask.Search(User, RunOption, BaseDetail, BusinessId);
      case "import":
        return ManageBusinessTask.Import(User, RunOption, BaseDetail);
      default:
        int BusinessTaskId;
        // Every action other than the three above needs a `BusinessTaskId` that parses as an int,
        // so a missing value or one like "abc" returns a NotValid note before any dispatch.
        if (BaseDetail.IsNull("BusinessTaskId") || !int.TryParse(BaseDetail["BusinessTaskId"].ToString() , out BusinessTaskId))
          return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Setting, Messages.ErrorEnoughColumn, new Enum[] { Suggestions.PleaseControlData }, "", "");
        // The action is resolved a second time here, and only "export" is matched; any other value
        // breaks out to the not-found message below.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
          case "export":
            return ManageBusinessTask.Export(User, RunOption, BaseDetail, BusinessTaskId);
        }
        break;
    }
    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
  }

  private static ActionResult Show(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessId)
  {
    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
    {
      PageLinks.Items = new AdvObjectItems();
      AdvObjectItem BackLink = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
      // The Back link depends on `_Source`: "detail" in any letter case leads to the parent
      // route's /detail/ page, and any other value leads to the parent route itself; both carry
      // the BusinessId query.
      BackLink.Action = !string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase) ? User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageBusinessTask.BaseUrl).ToString() + "?BusinessId=" + BusinessId.ToString()) : User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageBusinessTask.BaseUrl).ToString() + "/detail/?BusinessId=" + BusinessId.ToString());
      BackLink.Title = new AdvObjectPart(User.Language.GetString("Back"));
      BackLink.Image = User.CreateIcon(RunOption, "/object/back.png");
      AdvObjectItem InsertLink = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
      InsertLink.Action = User.CreateUrl(RunOption, ManageBusinessTask.BaseUrl, "/insert/?BusinessId=" + BusinessId.ToString());
      InsertLink.Title = new AdvObjectPart(User.Language.GetString("Insert"));
      InsertLink.Image = User.CreateIcon(RunOption, "/object/Insert.png");
      // The Insert button gets the Quick type and width and height attributes of 0.8 and 0.6, and
      // `SetAccess` links it to the CanInsert role for the current user.
      InsertLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Quick.ToString());
      InsertLink.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
      InsertLink.AddAttribute(ItemAttribute.Ultra_Height, "0.6");
      InsertLink.SetAccess(User, RunOption, AccessRole.CanInsert);
      // The page title is the Task title and the business title joined by a colon.
      string title = User.Title((Enum)Titles.Task) + ":" + Code.GetBusinessTitle(BusinessId);
      // The grid from `Search` becomes the page content, so the page and the bare "show" action
      // produce the same grid.
      return UltraPage.ShowPage(User, RunOption, ManageBusinessTask.BaseUrl, title, ManageBusinessTask.Search(User, RunOption, BaseDetail, BusinessId), "Start", "", "", PageLinks, BaseDetail);
    }
  }

  internal static ActionResult Search(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessId)
  {
    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
    {
      Grid.Items = new AdvObjectItems();
      // Rows come from `BusinessTaskHandler.Loads` for this business only.
      Grid.Data = BusinessTaskHandler.Loads(User, RunOption, BusinessId);
      AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.Label);
      Column.Title = new AdvObjectPart(User.Title((Enum)Titles.Row));
      // The Row column holds the expression text "[inc(_index)]" in place of a data field; it is
      // centered and 35 wide.
      Column.Value = new ActionResult("[inc(_index)]");
      Column.Class.Append("sp-center");
      Column.ItemWidth = new Decimal(35);
      Column = Grid.Items.Add("BusinessId", ComponentType.Label);
      Column.Title = new AdvObjectPart(User.Title((Enum)Titles.Business));
      Column = Grid.Items.Add("LanguageId", ComponentType.Label);
      Column.Title = new AdvObjectPart(User.Title((Enum)Titles.Language));
      // Compiles the grid with the request's parameters and the current draw option.
      return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
    }
  }

  private static ActionResult Export(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessTaskId)
  {
    // Loads the task by its id passed as a string; the task, its JSON and the wrapper are all
    // disposed when the result returns.
    using (BusinessTask task = BusinessTaskHandler.LoadById(User, RunOption, BusinessTaskId.ToString()))
    {
      ActionMessage Message;
      using (Json jsontask = BusinessTaskHandler.SaveToJson(User, RunOption, task, out Message))
      {
        using (Json json = new Json())
        {
          // Builds {"businessTask":[{...}]}: an array holding one object whose items are those
          // produced by `SaveToJson` for this task.
          JsonItem TasksItem = ((JsonList) json).Add("businessTask", (object) "");
          TasksItem.Type = DataType.Array;
          TasksItem.Items = new JsonArray();
          JsonItem TaskItem = TasksItem.Items.Add("", (object) "");
          TaskItem.Type = DataType.Object;
          TaskItem.Items = jsontask.ToArray();
          // The JSON text goes to `PortalPage.ShowJson` with the Business title, and `BaseUrl` is
          // passed as both route arguments.
          return PortalPage.ShowJson(User, RunOption, json.ToString(), Titles.Business, ManageBusinessTask.BaseUrl, ManageBusinessTask.BaseUrl, BaseDetail);
        }
      }
    }
  }

  private static ActionResult Import(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail)
  {
    return new ActionResult(User.Message(Messages.ComingSoon));
  }
}
