/// <summary>
/// Renders a grid object as a printable report or an export, with two paths for each action. When
/// the object has an ObjectValue, the Html variants rebuild RunOption.Object.Condition from the
/// Search-position items and use the compiled ObjectQuery and ObjectValue as the body. Otherwise a
/// dataset is loaded through ObjectHandler.CreateData with the current filter, wrapped in a
/// synthetic Grid item and drawn by the base class helpers. Reports end in
/// ThemesCompiler.ShowReport, while exports pass their body through ShowExport to the exporter that
/// ReportExports.Get returns for the action type. RunOption is shared state: these methods write
/// its ThemesType, Data and Object.Condition, and later steps read them back.
/// </summary>
internal class ObjectReportGrid : ObjectListBase
{
  /// <summary>
  /// The ActionType match is case-sensitive, so only lowercase print and export reach a handler;
  /// any other value appends an ErrorNotFindAction result after the page header. A non-empty
  /// ObjectValue selects the compiled-value (Html) path, and an empty one selects the
  /// dataset-driven grid path.
  /// </summary>
  public ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, string ActionType, Parameters BaseDetail)
  {
    ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
    {
      switch (ActionType)
      {
        case "print":
          // This is set on RunOption before the report is built, because the report and export
          // methods read RunOption while rendering.
          RunOption.ThemesType = ThemesType.NoneThemes;
          if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
            Result.Append(CreateReportHtml(User, RunOption, BaseDetail.GetList()));
          else
            Result.Append(CreateReport(User, RunOption, BaseDetail.GetList()));
          break;
        case "export":
          RunOption.ThemesType = ThemesType.NoneThemes;
          if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
            Result.Append(CreateExportHtml(User, RunOption, BaseDetail.GetList()));
          else
            Result.Append(CreateExport(User, RunOption, BaseDetail.GetList()));
          break;
        default:
          Result.Append(new ActionResult(ResultType.ErrorNotFindAction));
          break;
      }
      // If the invoked action item has any cache mode other than NoneCache, the assembled result
      // goes to SetPageCache, and SetPageCache's return value is returned instead of Result.
      if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoneCache)
        return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
      return Result;
    }
  }

  /// <summary>
  /// The search area is drawn only from items placed at DrawPosition.Search. When the object has no
  /// item collection, an empty Success result is returned without calling the overload. The
  /// filtered collection is disposed as soon as the overload returns.
  /// </summary>
  public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    ActionResult Result;
    if (RunOption.Object.Items != null)
    {
      using (AdvObjectItems Items = new AdvObjectItems(RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Search }, true, false)))
      {
        Result = CreateSearch(User, RunOption, Items, BaseDetail);
      }
    }
    else
    {
      return new ActionResult(ResultType.Success);
    }
    return Result;
  }

  /// <summary>
  /// Data is loaded once with the current filter and the object's own MaxDataCount, and it is also
  /// stored on RunOption.Data for the drawing code. Because the return sits inside try, the finally
  /// disposes the dataset only after ShowReport has produced the result.
  /// </summary>
  public ActionResult CreateReport(AdvUser User, RunOption RunOption, JsonList BaseDetail)
  {
    using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.Print))
    {
      AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, null, BaseDetail);
      try
      {
        using (AdvObjectItems Items = new AdvObjectItems())
        {
          // A synthetic Grid item takes the object's own items as its children, so the whole grid
          // is drawn as one page-body component.
          AdvObjectItem GridItem = Items.Add("Grid", ComponentType.Grid);
          GridItem.Items = RunOption.Object.Items;
          if (RunOption.CheckAttribute(ObjectAttribute.Class))
            GridItem.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
          string ReportTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, null, BaseDetail);
          // The filter title starts as the condition's text and is replaced by the _FilterTitle
          // attribute when that attribute is present. It is compiled only if it is short code.
          // Unlike the Html path, this path always fills the filter title.
          string FilterTitle = RunOption.Object.Condition.FilterTitle(User);
          if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
            FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
          if (Code.CheckShortCode(FilterTitle))
            FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail).ToString();
          using (Parameters Detail = new Parameters(BaseDetail))
          {
            // Both titles are added under the keys ReportTitle and FilterTitle to a copy of
            // BaseDetail, and that copy is passed to the Report, the body and ShowReport.
            Detail.Append(nameof(ReportTitle), ReportTitle);
            Detail.Append(nameof(FilterTitle), FilterTitle);
            using (Report Report = new Report(User, RunOption, ReportTitle, FilterTitle, Detail.GetList()))
            {
              // Watermarks are on by default: they are skipped only when _IsReportWaterMark is set
              // to a value that does not read as true. Even then, they are added only if the
              // application defines watermarks.
              if (!RunOption.CheckAttribute(ItemAttribute._IsReportWaterMark) || Code.CheckBoolean(RunOption.GetAttribute(ItemAttribute._IsReportWaterMark)))
              {
                if (Application.WaterMarks != null)
                  Report.WaterMarks = new ReportWaterMarks(Application.WaterMarks);
              }
              if (RunOption.Data != null)
                CreatePageBody(User, RunOption, Report, Items, RunOption.Data.Global(), DrawOption, Detail.GetList());
              else
                CreatePageBody(User, RunOption, Report, Items, null, DrawOption, Detail.GetList());
              return ThemesCompiler.ShowReport(User, RunOption, Report, Detail.GetList());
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
  }

  /// <summary>
  /// No dataset is loaded here. The Search-position items, or an empty collection if there are
  /// none, become a new AdvObjectConditions that replaces RunOption.Object.Condition until the
  /// using block ends. FilterTitle reads from that replacement condition.
  /// </summary>
  public ActionResult CreateReportHtml(AdvUser User, RunOption RunOption, JsonList BaseDetail)
  {
    AdvObjectItems Items = new AdvObjectItems();
    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
      Items = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Search }, true, true);
    using (DrawOption DrawOption = new DrawOption(DrawType.Print))
    {
      using (AdvObjectConditions Condition = RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Items, DrawOption, null, BaseDetail))
      {
        string ReportTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, null, BaseDetail);
        string FilterTitle = "";
        // The filter title is filled only when _IsFilterTitle reads as true; otherwise it stays an
        // empty string.
        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFilterTitle)))
        {
          FilterTitle = RunOption.Object.Condition.FilterTitle(User);
          if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
            FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
          if (Code.CheckShortCode(FilterTitle))
            FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail).ToString();
        }
        using (JsonList Details = new JsonArray(BaseDetail))
        {
          Details.Add(nameof(ReportTitle), ReportTitle);
          Details.Add(nameof(FilterTitle), FilterTitle);
          using (Report Report = new Report(User, RunOption, ReportTitle, FilterTitle, Details))
          {
            if (!RunOption.CheckAttribute(ItemAttribute._IsReportWaterMark) || Code.CheckBoolean(RunOption.GetAttribute(ItemAttribute._IsReportWaterMark)))
            {
              if (Application.WaterMarks != null)
                Report.WaterMarks = new ReportWaterMarks(Application.WaterMarks);
            }
            // The report has exactly one page, created at index Report.Pages.Count, and its only
            // content is the compiled ObjectQuery with ObjectValue.
            ReportPage Page = new ReportPage(Report, Report.Pages.Count);
            RunOption.ThemesType = ThemesType.NoneThemes;
            Page.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail, RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
            Report.Pages.Append(Page);
            return ThemesCompiler.ShowReport(User, RunOption, Report, Details);
          }
        }
      }
    }
  }

  /// <summary>
  /// The row limit here is Application.MaxDataCount rather than the object's MaxDataCount, so an
  /// export can hold a different number of rows than a print. ShowExport receives null header and
  /// footer parts, so the export contains only the grid body.
  /// </summary>
  public ActionResult CreateExport(AdvUser User, RunOption RunOption, JsonList BaseDetail)
  {
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/export/"));
    using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.Print))
    {
      using (AdvObjectItems Items = new AdvObjectItems())
      {
        AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, Application.MaxDataCount, null, BaseDetail);
        try
        {
          Items.Add("Grid", ComponentType.Grid).Items = RunOption.Object.Items;
          // The Excel body is drawn first and then wrapped by ShowExport with the current
          // condition. The string form of that wrapper is what the exporter receives.
          using (ActionResult Body = CreateExcelBody(User, RunOption, Items, RunOption.Data.Global(), DrawOption, BaseDetail))
          {
            using (ActionResult Export = ShowExport(User, RunOption, RunOption.Object.Condition, null, Body, null, BaseDetail))
            {
              // An action type with no registered exporter produces the ErrorNotFindAction error
              // page instead of a file.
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
        }
        finally
        {
          if (Data != null)
            Data.Dispose();
        }
      }
    }
  }

  /// <summary>
  /// This follows the same export flow as CreateExport, but no dataset is loaded. The condition is
  /// first rebuilt from the Search items, so ShowExport sees that rebuilt condition, and the body
  /// is the compiled ObjectQuery and ObjectValue.
  /// </summary>
  public ActionResult CreateExportHtml(AdvUser User, RunOption RunOption, JsonList BaseDetail)
  {
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/export/"));
    AdvObjectItems Items = new AdvObjectItems();
    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
      Items = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Search }, true, true);
    using (DrawOption DrawOption = new DrawOption(DrawType.Print))
    {
      using (AdvObjectConditions Condition = RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Items, DrawOption, null, BaseDetail))
      {
        using (ActionResult Body = UltraObjectHandler.Compile(User, RunOption, BaseDetail, RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue))
        {
          using (ActionResult Export = ShowExport(User, RunOption, RunOption.Object.Condition, null, Body, null, BaseDetail))
          {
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
      }
    }
  }

  /// <summary>
  /// The action type from the /setting/ URL is lowercased before matching. save and preview are
  /// delegated to UltraObjectHandler. Any other value renders a tree grid of the object's items,
  /// linked by ItemId and ParentId, with a Row column and an ItemTitle column, each of width 35.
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

  #region "IDisposable Support"
  /// <summary>
  /// The disposed flag is set once, and every call passes true to the base Dispose whatever
  /// disposing holds.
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
