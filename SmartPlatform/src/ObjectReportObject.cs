/*
 * Renders an object as a printable report or an export, laid out from the items placed at the
 * Header, Page and Footer positions. Both paths load data through ObjectHandler.CreateData with
 * the current filter, the object's MaxDataCount and an optional DataRow. They store that data on
 * RunOption.Data and dispose it in finally after the result is built. Header and footer come from
 * CreateHeader and CreateFooter, and the body is drawn only from Page items that pass
 * CheckVisible. Print output ends in ThemesCompiler.ShowReport, while export output goes through
 * ShowExport to the exporter chosen for the action type.
 */
using System.Data;

internal class ObjectReportObject : ObjectListBase
{
  /// <summary>
  /// Draw always passes a null DataRow, so data, titles and visibility depend only on BaseDetail
  /// and the filter. Only lowercase print and export are handled; any other value appends
  /// ErrorNotFindAction after the page header.
  /// </summary>
  public ActionResult Draw(AdvUser User, RunOption RunOption, string ActionType, Parameters BaseDetail)
  {
    ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
    switch (ActionType)
    {
      case "print":
        RunOption.ThemesType = ThemesType.NoneThemes;
        Result.Append(CreateReport(User, RunOption, null, BaseDetail));
        break;
      case "export":
        RunOption.ThemesType = ThemesType.NoneThemes;
        Result.Append(CreateExport(User, RunOption, null, BaseDetail));
        break;
      default:
        Result.Append(new ActionResult(ResultType.ErrorNotFindAction));
        break;
    }
    if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoneCache)
      return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
    return Result;
  }

  /// <summary>
  /// All Header-position items are compiled into one ReportPart. With no such items, an empty part
  /// is returned rather than null, so callers can assign it directly.
  /// </summary>
  private ReportPart CreateHeader(AdvUser User, RunOption RunOption, DrawOption DrawOption, JsonList BaseDetail)
  {
    ObjectItems Item = ElementCompiler.GetByLocation(RunOption, DrawPosition.Header);
    if (Item != null && Item.Count > 0)
    {
      ReportPart Result = new ReportPart();
      Result.Result = ElementCompiler.Compiles(User, RunOption, Item, DrawOption, null, BaseDetail);
      return Result;
    }
    return new ReportPart();
  }

  /// <summary>
  /// This works like CreateHeader, but the part also takes a container class from the items'
  /// ClassContainer attribute when that attribute is set.
  /// </summary>
  private ReportPart CreateFooter(AdvUser User, RunOption RunOption, DrawOption DrawOption, JsonList BaseDetail)
  {
    ObjectItems Item = ElementCompiler.GetByLocation(RunOption, DrawPosition.Footer);
    if (Item != null && Item.Count > 0)
    {
      ReportPart Result = new ReportPart();
      if (Item.CheckAttribute(ItemAttribute.ClassContainer))
        Result.Class = new HtmlClass(Item.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, null, BaseDetail));
      Result.Result = ElementCompiler.Compiles(User, RunOption, Item, DrawOption, BaseDetail);
      return Result;
    }
    return new ReportPart();
  }

  /// <summary>
  /// This kind of object draws no search area, so the result is always an empty Success.
  /// </summary>
  public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    return new ActionResult(ResultType.Success);
  }

  /// <summary>
  /// The DataRow is used for data loading, the report title, the filter title's compilation and
  /// each visibility check, so one layout can be drawn for a specific record or, with null, from
  /// the filter alone.
  /// </summary>
  public ActionResult CreateReport(AdvUser User, RunOption RunOption, AdvDataRow DataRow, Parameters BaseDetail)
  {
    AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, DataRow, BaseDetail.GetList());
    try
    {
      using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.Print))
      {
        string ReportTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, DataRow, BaseDetail.GetList());
        string FilterTitle = "";
        // The filter title is included only when _IsFilterTitle reads as true; otherwise it stays
        // an empty string.
        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFilterTitle)))
        {
          FilterTitle = RunOption.Object.Condition.FilterTitle(User);
          if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
            FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
          if (Code.CheckShortCode(FilterTitle))
            FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, DataRow, BaseDetail.GetList()).ToString();
        }
        using (JsonList Details = new JsonArray(BaseDetail.GetList()))
        {
          Details.Add(nameof(ReportTitle), ReportTitle);
          Details.Add(nameof(FilterTitle), FilterTitle);
          using (Report Report = new Report(User, RunOption, ReportTitle, FilterTitle, Details))
          {
            // Watermarks are applied unless _IsReportWaterMark is set to a value that does not
            // read as true. Even then, they are added only if the application defines any.
            if (!RunOption.CheckAttribute(ItemAttribute._IsReportWaterMark) || Code.CheckBoolean(RunOption.GetAttribute(ItemAttribute._IsReportWaterMark)))
            {
              if (Application.WaterMarks != null)
                Report.WaterMarks = new ReportWaterMarks(Application.WaterMarks);
            }
            Report.ReportHeader = CreateHeader(User, RunOption, DrawOption, Details);
            AdvObjectItems Items = new AdvObjectItems();
            // Only Page items that are visible for this user, row and details are kept. When none
            // are visible, no page body is drawn and the report holds just its header and footer.
            foreach (AdvObjectItem Item in ElementCompiler.GetByLocation(RunOption, DrawPosition.Page))
            {
              if (Item.CheckVisible(User, RunOption, DrawOption, DataRow, Details))
                Items.Add(Item);
            }
            if (Items != null && Items.Count > 0)
            {
              if (RunOption.Data != null)
                CreatePageBody(User, RunOption, Report, Items, RunOption.Data.Global(), DrawOption, Details);
              else
                CreatePageBody(User, RunOption, Report, Items, null, DrawOption, Details);
            }
            Report.ReportFooter = CreateFooter(User, RunOption, DrawOption, Details);
            return ThemesCompiler.ShowReport(User, RunOption, Report, Details);
          }
        }
      }
    }
    finally
    {
      if (Data != null)
        Data.Dispose();
    }
  }

  /// <summary>
  /// The export mirrors CreateReport, with some differences. The header, body and footer are passed
  /// to ShowExport as separate parts, and the body is drawn by CreateExcelBody. No titles or
  /// watermarks are added, and every step receives the base details directly.
  /// </summary>
  public ActionResult CreateExport(AdvUser User, RunOption RunOption, AdvDataRow DataRow, Parameters BaseDetail)
  {
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/export/"));
    AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, DataRow, BaseDetail.GetList());
    try
    {
      using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.Print))
      {
        ReportPart Header = CreateHeader(User, RunOption, DrawOption, BaseDetail.GetList());
        // The body starts as an empty Success, so ShowExport still runs when no Page item is
        // visible.
        ActionResult Body = new ActionResult(ResultType.Success);
        AdvObjectItems Items = new AdvObjectItems();
        foreach (AdvObjectItem Item in ElementCompiler.GetByLocation(RunOption, DrawPosition.Page))
        {
          if (Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail.GetList()))
            Items.Add(Item);
        }
        if (Items != null && Items.Count > 0)
          Body.Append(CreateExcelBody(User, RunOption, Items, RunOption.Data.Global(), DrawOption, BaseDetail.GetList()));
        ReportPart Footer = CreateFooter(User, RunOption, DrawOption, BaseDetail.GetList());
        ActionResult Export = ShowExport(User, RunOption, RunOption.Object.Condition, Header, Body, Footer, BaseDetail.GetList());
        // An action type with no registered exporter produces the ErrorNotFindAction error page
        // instead of an export.
        ReportExport Exporter = ReportExports.Get(ActionType);
        if (Exporter != null)
          return Exporter.Run(User, RunOption, Export.ToString());
        else
        {
          using (ActionMessage Result = new ActionMessage(ResultType.ErrorNotFindAction))
          {
            Result.Message = Messages.ErrorNotFindAction;
            return UltraPage.ShowError(User, RunOption, Result);
          }
        }
      }
    }
    finally
    {
      if (Data != null)
        Data.Dispose();
    }
  }

  /// <summary>
  /// Settings are dispatched on the lowercased /setting/ action type. save and preview go to
  /// UltraObjectHandler, and any other value lists the object's items as a tree grid with Row and
  /// ItemTitle columns.
  /// </summary>
  internal ActionResult Setting(AdvUser User, RunOption RunOption, UltraObjectList ultraObjectList, JsonList BaseDetail)
  {
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/setting/")).ToLower();
    switch (ActionType)
    {
      case "save":
        return UltraObjectHandler.SaveSetting(User, RunOption, BaseDetail);
      case "preview":
        return UltraObjectHandler.SavePreview(User, RunOption, BaseDetail);
      default:
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
          Page.Items = new AdvObjectItems();
          AdvObjectItem ListBox = Page.Items.Add("Grid", ComponentType.Grid, HtmlGridType.Tree);
          ListBox.Items = new AdvObjectItems();
          ListBox.Data = ObjectCompiler.ToData(User, RunOption, RunOption.Object.Items);
          ListBox.AddAttribute(ItemAttribute.Value, "ItemId");
          ListBox.AddAttribute(ItemAttribute.Title, "ItemTitle");
          ListBox.AddAttribute(ItemAttribute.ParentId, "ParentId");
          AdvObjectItem ObjectNumber = ListBox.Items.Add("Row", ComponentType.Label);
          ObjectNumber.Title = new AdvObjectPart(User.Title(Titles.Row));
          ObjectNumber.Value = new ActionResult("[inc(_Index)]");
          ObjectNumber.ItemWidth = 35;
          ObjectNumber.Class.Append(PlatformClass.sp_center);
          AdvObjectItem ItemTitle = ListBox.Items.Add("ItemTitle", ComponentType.Label);
          ItemTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
          ItemTitle.ItemWidth = 35;
          return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }
  }

  internal ActionResult SaveSetting(AdvUser User, RunOption RunOption, JsonList BaseDetail)
  {
    return new ActionResult(ResultType.Success);
  }

  #region "IDisposable Support"
  /// <summary>
  /// The disposed flag is set once, and every call forwards true to the base Dispose regardless of
  /// the disposing argument.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      disposed = true;
    }
    base.Dispose(true);
  }
  #endregion
}
