/*
 * Prints or exports an object as a single generated Section item that holds all of the object's
 * items. Draw writes the page header, passes print or export to CreateReport or CreateExport with
 * a null row, and caches the result when the action item asks for it. Both builders load a dataset
 * into RunOption.Data, attach it to the section and dispose it in a finally block. Printing splits
 * the section into report pages with titles and watermarks. Export compiles the section into one
 * body and hands it to the exporter named by the URL. Setting serves save, preview or a tree list
 * of the object's items.
 */
using System.Data;

/// <summary>
/// Draws a report as one Section item that wraps all of the object's items, for printing or export.
/// </summary>
internal class ObjectReportSection : ObjectListBase
{
  /// <summary>
  /// The header is written first and the print or export body is appended after it. A null row
  /// makes each builder work on the whole filtered dataset rather than on one record.
  /// </summary>
  public ActionResult Draw(AdvUser User, RunOption RunOption, string ActionType, Parameters BaseDetail)
  {
    ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
    {
      switch (ActionType)
      {
        case "print":
          // Theming is turned off before the body is built, so every compiler called below sees
          // it.
          RunOption.ThemesType = ThemesType.NoneThemes;
          Result.Append(CreateReport(User, RunOption, null, BaseDetail.GetList()));
          break;
        case "export":
          RunOption.ThemesType = ThemesType.NoneThemes;
          Result.Append(CreateExport(User, RunOption, null, BaseDetail.GetList()));
          break;
        // An unknown action is not thrown: an error result is appended after the header and still
        // goes through the cache step.
        default:
          Result.Append(new ActionResult(ResultType.ErrorNotFindAction));
          break;
      }
      // Caching needs both an action item and a cache setting other than NoneCache. Without an
      // action item, the result is returned uncached.
      if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoneCache)
        return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
      return Result;
    }
  }

  /// <summary>
  /// This report type has no search area, so no form is built and plain success is returned.
  /// </summary>
  public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    return new ActionResult(ResultType.Success);
  }

  public ActionResult CreateReport(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
  {
    using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.Print))
    {
      // The dataset is capped at the object's own MaxDataCount and is stored on RunOption.Data so
      // compilers can reach it. The finally block disposes it, so RunOption.Data must not be used
      // after this method returns.
      AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, DataRow, BaseDetail);
      try
      {
        using (AdvObjectItem Item = new AdvObjectItem("Section", ComponentType.Section))
        {
          // With no dataset, Item.Data is left unset and the section is parsed without data.
          if (RunOption.Data != null)
            Item.Data = RunOption.Data.Global();
          // The section name is prefixed with "Section", so an object named Orders gives
          // SectionOrders.
          Item.ItemName = "Section" + RunOption.Object.ObjectName;
          // The sp-r class is always set, and any Class attribute on the object is appended after
          // it.
          Item.Class.Append("sp-r");
          if (RunOption.CheckAttribute(ObjectAttribute.Class))
            Item.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
          // The section shares the object's item collection rather than a copy, so all configured
          // items appear in it.
          Item.Items = RunOption.Object.Items;
          string ReportTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, DataRow, BaseDetail);
          string FilterTitle = "";
          // The filter caption appears only when _IsFilterTitle is true. A _FilterTitle attribute
          // replaces the caption built from the conditions, and a caption holding short code is
          // compiled with a null row.
          if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFilterTitle)))
          {
            FilterTitle = RunOption.Object.Condition.FilterTitle(User);
            if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
              FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
            if (Code.CheckShortCode(FilterTitle))
              FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail).ToString();
          }
          // The report and filter titles are added to a copy of the details under their variable
          // names, so templates can refer to them by name.
          using (JsonList Details = new JsonArray(BaseDetail))
          {
            Details.Add(nameof(ReportTitle), ReportTitle);
            Details.Add(nameof(FilterTitle), FilterTitle);
            using (Report Report = new Report(User, RunOption, ReportTitle, FilterTitle, Details))
            {
              // Watermarks are on by default and are dropped only when _IsReportWaterMark is
              // present and not true. They also need application-wide watermarks to exist.
              if (!RunOption.CheckAttribute(ItemAttribute._IsReportWaterMark) || Code.CheckBoolean(RunOption.GetAttribute(ItemAttribute._IsReportWaterMark)))
              {
                if (Application.WaterMarks != null)
                  Report.WaterMarks = new ReportWaterMarks(Application.WaterMarks);
              }
              // The parser splits the section into report pages. It is given a null row, so it
              // works from the dataset attached to Item.Data.
              ElementCompiler.ParserReport(User, RunOption, Report, Item, DrawOption, null, Details);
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
  }

  /// <summary>
  /// Exports the section. The header and footer are empty parts, so the output holds only the
  /// compiled section.
  /// </summary>
  public ActionResult CreateExport(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
  {
    // The action type read from the /export/ URL selects the exporter.
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/export/"));
    using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.Print))
    {
      // Export uses the object's own MaxDataCount here, not the application-wide cap used by the
      // grid export.
      AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, DataRow, BaseDetail);
      try
      {
        using (AdvObjectItem Item = new AdvObjectItem("Section", ComponentType.Section))
        {
          Item.ItemName = "Section" + RunOption.Object.ObjectName;
          // Unlike printing, export ignores the object's Class attribute.
          Item.Class.Append("sp-r");
          Item.Items = RunOption.Object.Items;
          if (RunOption.Data != null)
            Item.Data = RunOption.Data.Global();
          ReportPart Header = new ReportPart();
          // The section is compiled with a null row into a single body.
          ActionResult Body = ElementCompiler.Compile(User, RunOption, Item, DrawOption, null, BaseDetail);
          ReportPart Footer = new ReportPart();
          using (ActionResult Export = ShowExport(User, RunOption, RunOption.Object.Condition, Header, Body, Footer, BaseDetail))
          {
            // An action type with no registered exporter produces an error page instead of a file.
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
  #region "IDisposable Support"
  /// <summary>
  /// Holds no resources of its own. It only marks itself disposed and always passes true to the
  /// base class.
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

  internal ActionResult Setting(AdvUser User, RunOption RunOption, UltraObjectList ultraObjectList, JsonList BaseDetail)
  {
    // The action name is lowercased, so "Save" and "save" behave the same. Any action other than
    // save or preview shows the item list.
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/setting/")).ToLower();
    switch (ActionType)
    {
      case "save":
        return UltraObjectHandler.SaveSetting(User, RunOption, BaseDetail);
      case "preview":
        return UltraObjectHandler.SavePreview(User, RunOption, BaseDetail);
      default:
        // NoContainer is used here and not in the other two settings pages, so this list is drawn
        // without a wrapper element.
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
          Page.Items = new AdvObjectItems();
          // The item list is drawn as a tree: ItemId is the key, ItemTitle the label, and ParentId
          // links each row to its parent.
          AdvObjectItem ListBox = Page.Items.Add("Grid", ComponentType.Grid, HtmlGridType.Tree);
          ListBox.Items = new AdvObjectItems();
          ListBox.Data = ObjectCompiler.ToData(User, RunOption, RunOption.Object.Items);
          ListBox.AddAttribute(ItemAttribute.Value, "ItemId");
          ListBox.AddAttribute(ItemAttribute.Title, "ItemTitle");
          ListBox.AddAttribute(ItemAttribute.ParentId, "ParentId");
          AdvObjectItem ObjectNumber = ListBox.Items.Add("Row", ComponentType.Label);
          ObjectNumber.Title = new AdvObjectPart(User.Title(Titles.Row));
          // This short code is evaluated for each row to number the rows.
          ObjectNumber.Value = new ActionResult("[inc(_Index)]");
          ObjectNumber.ItemWidth = 35;
          ObjectNumber.Class.Append(PlatformClass.sp_center);
          AdvObjectItem ItemTitle = ListBox.Items.Add("ItemTitle", ComponentType.Label);
          ItemTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
          ItemTitle.ItemWidth = 35;
          // The page is compiled with RunOption.DrawOption, not with a print draw option.
          return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }
  }
}
