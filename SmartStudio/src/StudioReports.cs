/*
 * Registers an admin report area under a base URL and serves it through one handler that picks a
 * report from the requested action. Named actions go to report builders: some are elsewhere, and
 * four are in this class. Any other action yields a menu page of report buttons. The type and
 * category reports share one pattern: define grid columns, run a grouped count query on the master
 * source, compile the grid and wrap it in a page with a Back link. The analyze-data and summary
 * builders return a compiled element without that page wrapper.
 */
using System.Data;
using System.Text;
using System.Data.Common;
using Smart;
using Microsoft.Data.SqlClient;
using System.ComponentModel.Design;

internal static class StudioReports
{
  public static void Initial()
  {
    // Registers ManageObjectReport as the handler for BaseUrl with the admin theme and an icon.
    // BaseUrl is a static field, so its initializer has run before Initial reads it, even though
    // it is declared below.
    Application.Add("studio.StudioReports", "StudioReports", ManageObjectReport, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "analyze.png");
  }
  /// <summary>
  /// Root path of every report URL. Menu buttons append an action segment to it, such as
  /// "/analyze/" or "/type/".
  /// </summary>
  static string BaseUrl = "/admin/studio/report/";


  /// <summary>
  /// Entry point for every request under BaseUrl. It resolves the action name from the request
  /// parameters and routes to a builder. It always returns the chosen builder's result, so each
  /// branch must assign OResult.
  /// </summary>
  private static ActionResult ManageObjectReport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    ActionResult OResult;


    // The case labels are exact lowercase strings. Any value that matches none of them, including
    // an empty one, falls to the default menu page.
    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
    {

      case "analyze":
        OResult = ReportObjectAnalyze.Draw(User, RunOption, BaseDetail);
        break;

      case "summary":
        OResult = SummaryObject(User, RunOption, BaseDetail);
        break;

      case "type":

        OResult = ReportType(User, RunOption, BaseDetail);
        break;

      case "category":

        OResult = ReportCategory(User, RunOption, BaseDetail);
        break;

      case "data":

        OResult = AnalyzeData(User, RunOption, BaseDetail);
        break;

      case "component":
        OResult = ReportComponent.Draw(User, RunOption, BaseDetail);
        break;

      // Builds the report menu: a table holding a title label and a div of four buttons, each
      // linking to BaseUrl plus its action segment.
      default:
        using (AdvObjectItem IPage = new AdvObjectItem("Page", ComponentType.Page))
        {
          IPage.Items = new AdvObjectItems();

          AdvObjectItem BaseDatabase = IPage.Items.Add("Database", LayoutElementType.Table);
          BaseDatabase.Items = new AdvObjectItems();

          AdvObjectItem ATitle = BaseDatabase.Items.Add("Title", ComponentType.Label);
          ATitle.Title = new AdvObjectPart(User.Title(Titles.Control));
          ATitle.Value = new ActionResult("Control Database");

          AdvObjectItem Buttons = BaseDatabase.Items.Add("Buttons", ComponentType.Div);
          Buttons.Items = new AdvObjectItems();

          AdvObjectItem Button = Buttons.Items.Add("analyze", SystemElementType.Button);
          Button.Action = User.CreateUrl(RunOption, BaseUrl, "/analyze/");
          Button.Title = new AdvObjectPart(User.Language.GetString("analyze"));
          Button.Image = User.CreateIcon(RunOption, "/object/analyze.png");

          Button = Buttons.Items.Add("summary", SystemElementType.Button);
          Button.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/");
          Button.Title = new AdvObjectPart(User.Language.GetString("summary"));
          Button.Image = User.CreateIcon(RunOption, "/object/summary.png");

          Button = Buttons.Items.Add("type", SystemElementType.Button);
          Button.Action = User.CreateUrl(RunOption, BaseUrl, "/type/");
          Button.Title = new AdvObjectPart(User.Language.GetString("type"));
          Button.Image = User.CreateIcon(RunOption, "/object/type.png");

          Button = Buttons.Items.Add("Category", SystemElementType.Button);
          Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Category/");
          Button.Title = new AdvObjectPart(User.Language.GetString("Category"));
          Button.Image = User.CreateIcon(RunOption, "/object/Category.png");

          // Page links are built separately from the page body and passed to ShowPage, which
          // renders them alongside the compiled content. This Back link returns to
          // "/admin/studio/".
          using (AdvObjectItem IPageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
          {
            IPageLinks.Items = new AdvObjectItems();

            Button = IPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
            Button.Action = User.CreateUrl(RunOption, "/admin/studio/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Back));
            Button.Image = User.CreateIcon(RunOption, "/object/back.png");

            // Compiles the menu tree into output, then wraps it in a full page with the report
            // title and the page links. It is assigned inside both using blocks, so it is built
            // before IPageLinks and IPage are disposed.
            OResult = UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Report), ElementCompiler.Compile(User, RunOption, IPage, RunOption.DrawOption, BaseDetail.GetList()), "", "/admin/studio/setting/", "", IPageLinks, BaseDetail);
          }
        }
        break;
    }
    return OResult;
  }


  /// <summary>
  /// Compiles a page element with an empty item collection, so the output holds no child elements.
  /// It is returned directly, without the ShowPage wrapper the other reports use.
  /// </summary>
  private static ActionResult SummaryObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    using (AdvObjectItem IPage = new AdvObjectItem("Page", ComponentType.Page))
    {
      IPage.Items = new AdvObjectItems();
      return ElementCompiler.Compile(User, RunOption, IPage, RunOption.DrawOption, BaseDetail.GetList());
    }
  }


  /// <summary>
  /// Builds a list element from the object-type rows and puts two fixed entries in front of the
  /// fetched types.
  /// </summary>
  private static ActionResult AnalyzeData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    using (AdvObjectItem ISelect = new AdvObjectItem("Select", ComponentType.List))
    {

      ISelect.Data = ObjectTypeHandler.GetObjectTypes(User, RunOption, "");
      AdvDataRow ItemBefore = new AdvDataRow();
      ItemBefore.Add("ObjectTypeId", "-1");
      ItemBefore.Add("ObjectTypeName", User.Language.GetString("base"));
      // Each insert goes at index 0, so the later insert ends up first. The final order is
      // "Systemic" (id 0), then "base" (id -1), then the fetched types in their returned order.
      ISelect.Data.Table.Insert(0, ItemBefore);

      AdvDataRow ItemBefore1 = new AdvDataRow();
      ItemBefore1.Add("ObjectTypeId", "0");
      ItemBefore1.Add("ObjectTypeName", User.Language.GetString("Systemic"));
      ISelect.Data.Table.Insert(0, ItemBefore1);

      return ElementCompiler.Compile(User, RunOption, ISelect, RunOption.DrawOption, BaseDetail.GetList());
    }
  }


  /// <summary>
  /// Shows how many objects exist per object type. It sets up three grid columns (row number, type
  /// link, count) before querying, then fills a grid with the query rows.
  /// </summary>
  private static ActionResult ReportType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    using (AdvObjectItems Items = new AdvObjectItems())
    {
      AdvObjectItem readyItem = Items.Add("Row", ComponentType.Raw);
      readyItem.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
      // The "[inc(_Index)]" template is given as the cell value, so each rendered row shows its
      // running index.
      readyItem.Value = new ActionResult("[inc(_Index)]");
      readyItem.ItemWidth = new Decimal(30);

      readyItem = Items.Add("ObjectType", ComponentType.Link);
      readyItem.Title = new AdvObjectPart(User.Language.GetString("ObjectType"));
      // This column carries the object-type list as its own data. It names ObjectTypeName as its
      // value field and ObjectTypeId as its key field.
      readyItem.Data = ObjectTypeHandler.GetObjectTypes(User, RunOption, "");
      readyItem.ItemWidth = new Decimal(150);
      readyItem.AddAttribute(ItemAttribute.Value, "ObjectTypeName");
      readyItem.AddAttribute(ItemAttribute.Key, "ObjectTypeId");

      readyItem = Items.Add("ACount", ComponentType.Raw);
      readyItem.Title = new AdvObjectPart(User.Language.GetString("Count"));
      readyItem.ItemWidth = new Decimal(150);

      // Placeholder result; it is replaced by the compiled grid below.
      ActionResult ReturnResult = new ActionResult(ResultType.Page);

      using (SqlOption SOption = new SqlOption(SqlSource.Master))
      {
        // Counts rows per ObjectType, largest first. For example, a type with 12 objects is listed
        // before one with 3.
        string SQLText = "select ObjectType,Count(*)as ACount from Objects group by ObjectType order by ACount desc";
        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SOption, SQLText))
        {
          using (AdvObjectItem IGrid = new AdvObjectItem("Grid", ComponentType.Grid))
          {
            // Limits the rows the grid renders to the application-wide maximum, whatever the
            // number of groups the query returns.
            IGrid.AddAttribute(ItemAttribute.MaxRowCount, Application.MaxRowCount);
            IGrid.Items = Items;
            IGrid.Data = Data;
            ReturnResult = ElementCompiler.Compile(User, RunOption, IGrid, RunOption.DrawOption, BaseDetail.GetList());
          }
        }
      }

      using (AdvObjectItem IPageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
      {
        IPageLinks.Items = new AdvObjectItems();
        AdvObjectItem Button = IPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
        Button.Action = User.CreateUrl(RunOption, "/admin/studio/setting/");
        Button.Title = new AdvObjectPart(User.Title(Titles.Back));
        Button.Image = User.CreateIcon(RunOption, "/object/back.png");

        // Wraps the compiled grid in a page whose Back link goes to "/admin/studio/setting/"
        // rather than to the report menu.
        return UltraPage.ShowPage(User, RunOption, "ObjectSetting", BaseUrl, ReturnResult, "Object", "", "", IPageLinks, BaseDetail);
      }
    }
  }


  /// <summary>
  /// Same flow as ReportType, but it counts objects per ObjectCategory instead of per type.
  /// </summary>
  private static ActionResult ReportCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    using (AdvObjectItems Items = new AdvObjectItems())
    {
      AdvObjectItem readyItem = Items.Add("row", ComponentType.Raw);
      readyItem.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
      readyItem.Value = new ActionResult("[inc(_Index)]");
      readyItem.ItemWidth = new Decimal(30);

      readyItem = Items.Add("ObjectCategory", ComponentType.Link);
      readyItem.Title = new AdvObjectPart(User.Language.GetString("ObjectCategory"));
      // Unlike the type report, no lookup data is assigned to this link column; only the value and
      // key field names are set.
      readyItem.AddAttribute(ItemAttribute.Value, "ObjectTypeName");
      readyItem.AddAttribute(ItemAttribute.Key, "ObjectTypeId");
      readyItem.ItemWidth = new Decimal(150);

      readyItem = Items.Add("ACount", ComponentType.Raw);
      readyItem.Title = new AdvObjectPart(User.Language.GetString("Count"));
      readyItem.ItemWidth = new Decimal(150);

      ActionResult ReturnResult = new ActionResult(ResultType.Page);
      using (SqlOption SOption = new SqlOption(SqlSource.Master))
      {
        // Groups the Objects table by category and orders the groups by count, descending, so the
        // largest category is listed first.
        string SQLText = "select ObjectCategory,Count(*)as ACount from Objects group by ObjectCategory  order by ACount desc";
        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SOption, SQLText))
        {
          using (AdvObjectItem IGrid = new AdvObjectItem("Grid", ComponentType.Grid))
          {
            IGrid.AddAttribute(ItemAttribute.MaxRowCount, Application.MaxRowCount);
            IGrid.Items = Items;
            IGrid.Data = Data;
            ReturnResult = ElementCompiler.Compile(User, RunOption, IGrid, RunOption.DrawOption, BaseDetail.GetList());
          }
        }
      }

      using (AdvObjectItem IPageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
      {
        IPageLinks.Items = new AdvObjectItems();
        AdvObjectItem Button = IPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
        Button.Action = User.CreateUrl(RunOption, "/admin/studio/setting/");
        Button.Title = new AdvObjectPart(User.Title(Titles.Back));
        Button.Image = User.CreateIcon(RunOption, "/object/back.png");

        // Uses the same page title, section and Back target as the type report.
        return UltraPage.ShowPage(User, RunOption, "ObjectSetting", BaseUrl, ReturnResult, "Object", "", "", IPageLinks, BaseDetail);
      }
    }
  }


}
