/*
 * Serves the admin pages for object change history. Draw reads the requested action from the
 * request and routes it to a page builder, and each builder assembles a tree of AdvObjectItem
 * elements that ElementCompiler turns into output, usually wrapped by UltraPage.ShowPage with a
 * separate Back link bar. The list views Search, SummaryData and Redo share CreateCondition, which
 * turns request fields into AND-joined filters, and they pass those filters with a page number to
 * the ObjectHistoryHandler loaders. Show, Restore and Export load one history row by
 * ObjectHistoryId and read its numeric HistoryType and its HistoryValue text. Restore and Import
 * both end in ShowHistory, which picks the editing form for the history type and fills it from the
 * stored JSON, and Export writes the envelope that Import later reads back.
 */
using SmartFramework;
using SmartPlatform;
using System.Collections.Generic;
using System.IO;


using System;

using System.Text;


/// <summary>
/// Holds no state except BaseUrl. Every method takes the user, run options and request parameters
/// as arguments, so the pages can be built in any order and no call depends on an earlier one.
/// </summary>
public static class ObjectControlHistory
{
    /// <summary>
    /// Route prefix for the action links built with the three-argument User.CreateUrl and for the
    /// form actions in this class. The Show and Import pages use the fixed /admin/object/history/
    /// paths instead, both for their Back link and for their page path.
    /// </summary>
    static string BaseUrl = "/admin/object/control/history/";

    /// <summary>
    /// Single entry point. Code.GetActionType derives an action name from the request list and
    /// BaseUrl, and each name listed below maps to one builder. StudioType is passed only to
    /// Restore and Import, because ShowHistory, which both of them reach, needs it to open the
    /// studio editing forms.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {

            case "search":
                {
                    return Search(User, RunOption, BaseDetail);
                }
            case "summary":
                {
                    return Summary(User, RunOption, BaseDetail);
                }
            case "redo":
                {
                    return Redo(User, RunOption, BaseDetail);
                }
            case "delete":
                {
                    return Delete(User, RunOption, BaseDetail);
                }
            case "show":
                {
                    return Show(User, RunOption, BaseDetail);
                }
            case "restore":
                {
                    return Restore(User, RunOption, StudioType, BaseDetail);
                }
            case "export":
                {
                    return Export(User, RunOption, BaseDetail);
                }
            case "import":
                {
                    return Import(User, RunOption, StudioType, BaseDetail);
                }
            default:
                {
                    // Reached by any action name the switch does not list. With no ObjectId in the
                    // request the static landing menu is shown. A request that already names an
                    // object goes straight to that object's filtered record list, which is the
                    // same result as the search action.
                    if (BaseDetail.IsNullOrEmpty("ObjectId"))
                        return MainPage(User, RunOption, BaseDetail);
                    else
                        return Search(User, RunOption, BaseDetail);
                }


        }
    }
    /// <summary>
    /// Builds the landing menu. It has an action bar with links into the Search, Summary, Undo and
    /// Import actions under BaseUrl, and a report bar with links to /Report/ pages. Nothing is
    /// loaded from storage here, so the page is static apart from its localized titles.
    /// </summary>
    public static ActionResult MainPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        // OPage is the root of the element tree and every child is attached through Items.Add. It
        // is disposed when the method returns, after ElementCompiler has already produced the
        // output from it.
        using (AdvObjectItem OPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            OPage.Items = new AdvObjectItems();

            AdvObjectItem OActionBar = OPage.Items.Add("Action", LayoutElementType.ActionBar);
            OActionBar.Items = new AdvObjectItems();

            AdvObjectItem OActionTitle = OActionBar.Items.Add("Title", ComponentType.Title);
            OActionTitle.Title = new AdvObjectPart(User.Title(Titles.History));
            OActionTitle.Value = new ActionResult("Action");

            AdvObjectItem OActionButtons = OActionBar.Items.Add("Buttons", ComponentType.ButtonGroup);
            OActionButtons.Items = new AdvObjectItems();


            AdvObjectItem OSearch = OActionButtons.Items.Add("Search", SystemElementType.Button);
            // Each menu link is BaseUrl plus an action segment and a Back=Studio query value. They
            // use the Anchor type, unlike the row actions further down, which use the Button type
            // with width and height ratios.
            OSearch.Action = User.CreateUrl(RunOption, BaseUrl, "/Search/?Back=Studio");
            OSearch.Title = new AdvObjectPart(User.Title(Titles.Search));
            OSearch.Image = User.CreateIcon(RunOption, "/object/Search.png");
            OSearch.AddAttribute(ItemAttribute.Type, Ultra_Type.Anchor);

            OSearch = OActionButtons.Items.Add("Summary", SystemElementType.Button);
            OSearch.Action = User.CreateUrl(RunOption, BaseUrl, "/Summary/?Back=Studio");
            OSearch.Title = new AdvObjectPart(User.Title(Titles.Summary));
            OSearch.Image = User.CreateIcon(RunOption, "/object/Summary.png");
            OSearch.AddAttribute(ItemAttribute.Type, Ultra_Type.Anchor);

            OSearch = OActionButtons.Items.Add("Undo", SystemElementType.Button);
            OSearch.Action = User.CreateUrl(RunOption, BaseUrl, "/Undo/?Back=Studio");
            OSearch.Title = new AdvObjectPart(User.Title(Titles.Undo));
            OSearch.Image = User.CreateIcon(RunOption, "/object/Undo.png");
            OSearch.AddAttribute(ItemAttribute.Type, Ultra_Type.Anchor);

            // Opens the Import action. It uses the New title and the Debug icon, and Import shows
            // its paste form for as long as no HistoryValue has been posted.
            OSearch = OActionButtons.Items.Add("Import", SystemElementType.Button);
            OSearch.Action = User.CreateUrl(RunOption, BaseUrl, "/Import/?Back=Studio");
            OSearch.Title = new AdvObjectPart(User.Title(Titles.New));
            OSearch.Image = User.CreateIcon(RunOption, "/object/Debug.png");
            OSearch.AddAttribute(ItemAttribute.Type, Ultra_Type.Anchor);


            AdvObjectItem OReportTitle = OPage.Items.Add("Report", LayoutElementType.ActionBar);
            OReportTitle.Items = new AdvObjectItems();

            AdvObjectItem OHistoryReportTitle = OReportTitle.Items.Add("Title", ComponentType.Title);
            OHistoryReportTitle.Title = new AdvObjectPart(User.Title(Titles.Report));
            OHistoryReportTitle.Value = new ActionResult("History Report");

            AdvObjectItem OReportButtons = OReportTitle.Items.Add("Buttons", ComponentType.ButtonGroup);
            OReportButtons.Items = new AdvObjectItems();


            AdvObjectItem OReportSummary = OReportButtons.Items.Add("Summary", SystemElementType.Button);
            // The two report links use the two-argument CreateUrl, so they point to /Report/ paths
            // outside BaseUrl. Their titles are looked up in the language table by key rather than
            // taken from Titles.
            OReportSummary.Action = User.CreateUrl(RunOption, "/Report/Summary/?Back=Studio");
            OReportSummary.Title = new AdvObjectPart(User.Language.GetString("Summary"));
            OReportSummary.Image = User.CreateIcon(RunOption, "/object/Summary.png");

            AdvObjectItem OReportUser = OReportButtons.Items.Add("User", SystemElementType.Button);
            OReportUser.Action = User.CreateUrl(RunOption, "/Report/User/?Back=Studio");
            OReportUser.Title = new AdvObjectPart(User.Language.GetString("User"));
            OReportUser.Image = User.CreateIcon(RunOption, "/object/User.png");

            // The link bar is built apart from OPage and handed to ShowPage as its own argument,
            // so it is not part of the compiled body.
            using (AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ButtonBar))
            {
                OLinks.Items = new AdvObjectItems();

                AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button);
                OBack.Action = User.CreateUrl(RunOption, "/admin/studio/");
                OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                OBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                // The body is compiled first, using the request list as context, and then wrapped.
                // This page passes the "setting" key in the slots where the history views below
                // pass "History".
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("setting"), ElementCompiler.Compile(User, RunOption, OPage, RunOption.DrawOption, BaseDetail.GetList()), "setting", "", "", OLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Lists individual history records that match CreateCondition's filters, one page at a time.
    /// The loader receives the page number, and the grid receives Top and Offset attributes derived
    /// from that same number.
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Page stays 0 when the parameter is absent or is not an integer, because TryParse writes
        // 0 when it fails. For example, Page=abc gives 0, and both 0 and 1 are treated as the
        // first page below.
        int Page = 0;

        if (BaseDetail["Page"] != null)
        {
            int.TryParse(BaseDetail["Page"].ToString(), out Page);
        }

        // The condition set is built once and used twice: as the loader's filter, and through
        // FilterUrl(true) in the grid's OnLoad URL, so that reloading the grid keeps the same
        // filters.
        AdvObjectConditions Conditions = CreateCondition(User, RunOption, BaseDetail);
        using (AdvData Data = ObjectHistoryHandler.Loads(User, RunOption, Conditions, Page))
        {
            using (AdvObjectItem OGrid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                OGrid.Items = new AdvObjectItems();
                OGrid.Data = Data;
                // OnDrawRow runs for each row and copies ObjectName out of the row's JSON
                // HistoryValue when one is present. This is how the ObjectName column gets a value
                // for records whose name sits only inside the stored JSON.
                OGrid.AddEvent(ItemEvent.OnDrawRow, OnDrawRow);

                // SummaryData gives its grid the same item name.
                OGrid.ItemName = "ObjectHistory";

                OGrid.AddEvent(ItemEvent.OnLoad, BaseUrl + "/search/" + Conditions.FilterUrl(true));
                // Top is the page size and Offset is the number of rows skipped. With MaxRowCount
                // 50 and Page 3 the offset is 50 × (3 − 1) = 100. For Page 0 or 1 no Offset
                // attribute is added at all.
                OGrid.AddAttribute(ItemAttribute.Top, Application.MaxRowCount);
                if (Page > 1)
                    OGrid.AddAttribute(ItemAttribute.Offset, Application.MaxRowCount * (Page - 1));
                OGrid.AddAttribute(ItemAttribute.PagerOnTop, true);
                AdvObjectItem OColumn = OGrid.Items.Add("Row", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Row));
                // Bracketed text, both here and in the row URLs below, is filled in for each row
                // when the grid is compiled. This one yields a running row counter rather than a
                // stored field.
                OColumn.Value = new ActionResult("[inc(_Index)]");
                OColumn.ItemWidth = 35;

                OColumn = OGrid.Items.Add("UserId", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("UserId"));
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("WeblogId", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("WeblogId"));
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("ProgramId", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("ProgramId"));
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("ObjectId", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("ObjectId"));
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("ObjectName", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("ObjectName"));
                OColumn.ItemWidth = 150;

                OColumn = OGrid.Items.Add("HistoryDate", ComponentType.DateLabel);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("HistoryDate"));
                OColumn.FieldType = FieldType.DateTime;
                OColumn.ItemWidth = 75;

                // HistoryType is stored as a number. Rendering the column as a List backed by the
                // ObjectHistoryType enum data shows each row's enum label instead of the raw
                // number.
                OColumn = OGrid.Items.Add("HistoryType", ComponentType.List);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("HistoryType"));
                OColumn.ItemWidth = 150;
                OColumn.Data = UltraData.Create(User, RunOption, typeof(ObjectHistoryType));


                OColumn = OGrid.Items.Add("HistoryName", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("HistoryName"));
                OColumn.ItemWidth = 150;

                // Each row action carries both ids through [ObjectHistoryId] and [ObjectId]. Show
                // and Restore look the record up by ObjectHistoryId alone.
                OColumn = OGrid.Items.Add("Show", ComponentType.Button);
                OColumn.ItemWidth = 50;
                OColumn.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ObjectHistoryId=[ObjectHistoryId]&ObjectId=[ObjectId]");
                OColumn.Image = User.CreateIcon(RunOption, "/object/Show.png");
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Show));
                OColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Anchor);

                // Restore and Delete use the Button type with 0.8 width and height ratios, whereas
                // Show uses the Anchor type.
                OColumn = OGrid.Items.Add("Restore", ComponentType.Button);
                OColumn.ItemWidth = 50;
                OColumn.Action = User.CreateUrl(RunOption, BaseUrl, "/Restore/?ObjectHistoryId=[ObjectHistoryId]&ObjectId=[ObjectId]");
                OColumn.Image = User.CreateIcon(RunOption, "/object/Restore.png");
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Restore));
                OColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
                OColumn.AddAttribute(ItemAttribute.WidthRatio, 0.8);
                OColumn.AddAttribute(ItemAttribute.HeightRatio, 0.8);

                // The Delete action in this class returns an empty compiled grid and calls no
                // history handler.
                OColumn = OGrid.Items.Add("Delete", ComponentType.Button);
                OColumn.ItemWidth = 50;
                OColumn.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ObjectHistoryId=[ObjectHistoryId]&ObjectId=[ObjectId]");
                OColumn.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Delete));
                OColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
                OColumn.AddAttribute(ItemAttribute.WidthRatio, 0.8);
                OColumn.AddAttribute(ItemAttribute.HeightRatio, 0.8);

                using (AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ButtonBar))
                {
                    OLinks.Items = new AdvObjectItems();

                    OColumn = OLinks.Items.Add("Back", ComponentType.Button);
                    // Back points to the studio's History route, not to BaseUrl.
                    OColumn.Action = User.CreateUrl(RunOption, "/admin/studio/History/");
                    OColumn.Title = new AdvObjectPart(User.Title(Titles.Back));
                    OColumn.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("History"), ElementCompiler.Compile(User, RunOption, OGrid, RunOption.DrawOption, BaseDetail.GetList()), "History", "", "", OLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Row callback registered by Search and SummaryData. It returns the row as a detail list,
    /// after first adding ObjectName when HistoryValue holds JSON whose top level has a non-empty
    /// ObjectName. For example, a value like {"ObjectName":"Orders",...} makes that row show
    /// Orders. Any exception thrown inside the try block is swallowed, so a row with malformed
    /// history still renders with the values the loader returned.
    /// </summary>
    public static JsonList OnDrawRow(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            // Rows without a HistoryValue column, such as summary rows that carry none, pass
            // through unchanged.
            if (DataRow is not null && DataRow["HistoryValue"] is not null)
            {
                string Json = DataRow["HistoryValue"].ToString();
                // CheckJson gates the parse, so plain-text history values never reach the parser
                // and leave the row as loaded.
                if (Code.CheckJson(Json))
                {
                    // The parse message in Note is never read. A null result, or one without
                    // ObjectName, simply adds nothing to the row.
                    using (JsonList OutputList = JsonParser.Parser(Json, User.NumberFormat(RunOption), out ActionMessage Note))
                    {
                        if (OutputList is not null && !OutputList.IsNullOrEmpty("ObjectName"))
                        {
                            DataRow.Add("ObjectName", OutputList["ObjectName"].ToString());
                        }
                    }
                }
            }
        }
        catch (Exception xEx) { }
        // Returned whether or not the JSON step succeeded, so the grid always receives this row.
        return DataRow.ToDetailList();
    }

    /// <summary>
    /// Shows a filter form above a grouped result. The form's field names are the keys
    /// CreateCondition reads: ObjectName, StartDate, StartTime, EndDate and EndTime. ProgramId is
    /// shown read-only and is not one of those keys. The result section is filled at once by
    /// SummaryData from the current request, so the first view uses whatever filters arrived with
    /// it.
    /// </summary>
    public static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem OPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            OPage.Items = new AdvObjectItems();

            AdvObjectItem OForm = OPage.Items.Add("Form", ComponentType.TabForm);
            OForm.Items = new AdvObjectItems();
            // The form posts to BaseUrl, and the Search button supplies the /summary/ action
            // segment.
            OForm.Action = new ActionResult(BaseUrl);
            OForm.Class.Append(PlatformClass.Container);

            // HalfRow 6 is set on every field in this form so that they pair up into rows.
            AdvObjectItem OProgram = OForm.Items.Add("ProgramId", ComponentType.Number);
            OProgram.Title = new AdvObjectPart(User.Title(Titles.Program));
            OProgram.AddAttribute(ItemAttribute.ReadOnly, true);
            OProgram.AddAttribute(ItemAttribute.HalfRow, 6);


            AdvObjectItem OObject = OForm.Items.Add("ObjectName", ComponentType.TextBox);
            OObject.Title = new AdvObjectPart(User.Title(Titles.ObjectName));
            OObject.AddAttribute(ItemAttribute.HalfRow, 6);

            // A date bound applies only when both its date and its time are filled in and the time
            // parses. A date entered without a time is ignored by CreateCondition.
            AdvObjectItem OBeginDate = OForm.Items.Add("StartDate", ComponentType.Date);
            OBeginDate.Title = new AdvObjectPart(User.Title(Titles.BeginDate));
            OBeginDate.AddAttribute(ItemAttribute.HalfRow, 6);

            AdvObjectItem OBeginTime = OForm.Items.Add("StartTime", ComponentType.Time);
            OBeginTime.Title = new AdvObjectPart(User.Title(Titles.BeginTime));
            OBeginTime.AddAttribute(ItemAttribute.HalfRow, 6);

            AdvObjectItem OEndDate = OForm.Items.Add("EndDate", ComponentType.Date);
            OEndDate.Title = new AdvObjectPart(User.Title(Titles.EndDate));
            OEndDate.AddAttribute(ItemAttribute.HalfRow, 6);

            AdvObjectItem OEndTime = OForm.Items.Add("EndTime", ComponentType.Time);
            OEndTime.Title = new AdvObjectPart(User.Title(Titles.EndTime));
            OEndTime.AddAttribute(ItemAttribute.HalfRow, 6);


            // The submit button is given divMain as its target.
            AdvObjectItem OSearch = OForm.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            OSearch.Title = new AdvObjectPart(User.Title(Titles.Search));
            OSearch.Action = new ActionResult("/summary/");
            OSearch.Class.Append(PlatformClass.ButtonBlue);
            OSearch.Class.Append("sp-btn-search");
            OSearch.AddAttribute(ItemAttribute.Target, "divMain");


            // Result is a nested Page item whose value is the output SummaryData has already
            // compiled, not a tree of child items.
            AdvObjectItem ODiv = OPage.Items.Add("Result", ComponentType.Page);
            ODiv.Value = SummaryData(User, RunOption, BaseDetail);


            using (AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ButtonBar))
            {
                OLinks.Items = new AdvObjectItems();

                AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button);
                OBack.Action = User.CreateUrl(RunOption, "/admin/studio/History/");
                OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                OBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("History"), ElementCompiler.Compile(User, RunOption, OPage, RunOption.DrawOption, BaseDetail.GetList()), "History", "", "", OLinks, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Builds the grouped per-object view from LoadSummary, using the same page parsing, Top/Offset
    /// handling and condition building as Search. It returns only the compiled grid, without the
    /// ShowPage wrapper, and Summary embeds that output as the value of its Result item.
    /// </summary>
    public static ActionResult SummaryData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int Page = 0;

        if (BaseDetail["Page"] != null)
        {
            int.TryParse(BaseDetail["Page"].ToString(), out Page);
        }
        // The same filters that drive LoadSummary are copied into the List and Redo links below.
        AdvObjectConditions Conditions = CreateCondition(User, RunOption, BaseDetail);
        using (AdvData Data = ObjectHistoryHandler.LoadSummary(User, RunOption, Conditions, Page))
        {
            using (AdvObjectItem OGrid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                OGrid.Items = new AdvObjectItems();
                OGrid.Data = Data;
                // Rows here only gain an ObjectName through this callback if they carry a
                // HistoryValue column.
                OGrid.AddEvent(ItemEvent.OnDrawRow, OnDrawRow);

                OGrid.ItemName = "ObjectHistory";

                OGrid.AddEvent(ItemEvent.OnLoad, BaseUrl + "/search/" + Conditions.FilterUrl(true));
                OGrid.AddAttribute(ItemAttribute.Top, Application.MaxRowCount);
                if (Page > 1)
                    OGrid.AddAttribute(ItemAttribute.Offset, Application.MaxRowCount * (Page - 1));
                OGrid.AddAttribute(ItemAttribute.PagerOnTop, true);
                AdvObjectItem OColumn = OGrid.Items.Add("Row", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Row));
                OColumn.Value = new ActionResult("[inc(_Index)]");
                OColumn.ItemWidth = 35;

                // LogCount, StartDate and EndDate are per-group values from LoadSummary, not
                // fields of a single history record.
                OColumn = OGrid.Items.Add("LogCount", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("LogCount"));
                OColumn.ItemWidth = 75;


                OColumn = OGrid.Items.Add("StartDate", ComponentType.DateLabel);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("StartDate"));
                OColumn.FieldType = FieldType.DateTime;
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("EndDate", ComponentType.DateLabel);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("EndDate"));
                OColumn.FieldType = FieldType.DateTime;
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("ObjectId", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("ObjectId"));
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("ObjectName", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("ObjectName"));
                OColumn.ItemWidth = 150;

                OColumn = OGrid.Items.Add("ObjectTitle", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("ObjectTitle"));
                OColumn.ItemWidth = 150;

                OColumn = OGrid.Items.Add("List", ComponentType.Button);
                OColumn.ItemWidth = 50;
                // The List and Redo links start with ObjectId and then append the active filters,
                // with every "?" in the filter string replaced by "&". For example, if
                // FilterUrl(true) returns ?ObjectName=Orders, the link becomes
                // /Search/?ObjectId=[ObjectId]&ObjectName=Orders, so the per-object list keeps the
                // summary's filters.
                OColumn.Action = User.CreateUrl(RunOption, BaseUrl, "/Search/?ObjectId=[ObjectId]" + Conditions.FilterUrl(true).Replace("?", "&"));
                OColumn.Image = User.CreateIcon(RunOption, "/object/List.png");
                OColumn.Title = new AdvObjectPart(User.Title(Titles.List));
                OColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Anchor);

                OColumn = OGrid.Items.Add("Redo", ComponentType.Button);
                OColumn.ItemWidth = 50;
                // Same link shape as List, but it leads to Redo, which loads with LoadLast.
                OColumn.Action = User.CreateUrl(RunOption, BaseUrl, "/Redo/?ObjectId=[ObjectId]" + Conditions.FilterUrl(true).Replace("?", "&"));
                OColumn.Image = User.CreateIcon(RunOption, "/object/Redo.png");
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Redo));
                OColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Anchor);

                // Returned directly. The using blocks then dispose the grid item and the loaded
                // data.
                return ElementCompiler.Compile(User, RunOption, OGrid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }



    }
    /// <summary>
    /// Lists the rows ObjectHistoryHandler.LoadLast returns for the request's filters, with
    /// Restore, Export and Delete on each row. Unlike Search, it sets no OnDrawRow callback, no
    /// paging attributes and no OnLoad URL, although it still passes the parsed page number to the
    /// loader.
    /// </summary>
    public static ActionResult Redo(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int Page = 0;

        if (BaseDetail["Page"] != null)
        {
            int.TryParse(BaseDetail["Page"].ToString(), out Page);
        }

        AdvObjectConditions Conditions = CreateCondition(User, RunOption, BaseDetail);
        // The page number parsed above reaches only the loader here, because the grid receives no
        // Top or Offset.
        using (AdvData Data = ObjectHistoryHandler.LoadLast(User, RunOption, Conditions, Page))
        {
            using (AdvObjectItem OGrid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                OGrid.Items = new AdvObjectItems();
                // No OnDrawRow is attached, so ObjectName is not taken from HistoryValue in this
                // view.
                OGrid.Data = Data;

                AdvObjectItem OColumn = OGrid.Items.Add("Row", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Row));
                OColumn.Value = new ActionResult("[inc(_Index)]");
                OColumn.ItemWidth = 35;

                OColumn = OGrid.Items.Add("LogCount", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("LogCount"));
                OColumn.ItemWidth = 75;


                OColumn = OGrid.Items.Add("StartDate", ComponentType.DateLabel);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("StartDate"));
                OColumn.FieldType = FieldType.DateTime;
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("EndDate", ComponentType.DateLabel);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("EndDate"));
                OColumn.FieldType = FieldType.DateTime;
                OColumn.ItemWidth = 75;

                OColumn = OGrid.Items.Add("ObjectId", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("ObjectId"));
                OColumn.ItemWidth = 75;




                // Here HistoryType is a Label without the ObjectHistoryType enum data that Search
                // and Show attach.
                OColumn = OGrid.Items.Add("HistoryType", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("HistoryType"));
                OColumn.ItemWidth = 75;


                OColumn = OGrid.Items.Add("HistoryName", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("HistoryName"));
                OColumn.ItemWidth = 75;


                // ObjectHistoryId is the key that the Restore, Export and Delete links below
                // substitute for each row.
                OColumn = OGrid.Items.Add("ObjectHistoryId", ComponentType.Label);
                OColumn.Title = new AdvObjectPart(User.Language.GetString("ObjectHistoryId"));
                OColumn.ItemWidth = 75;


                // Restore opens the editing form for the record's type, filled from its stored
                // JSON.
                OColumn = OGrid.Items.Add("Restore", ComponentType.Button);
                OColumn.ItemWidth = 50;
                OColumn.Action = User.CreateUrl(RunOption, BaseUrl, "/Restore/?ObjectHistoryId=[ObjectHistoryId]&ObjectId=[ObjectId]");
                OColumn.Image = User.CreateIcon(RunOption, "/object/Restore.png");
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Restore));
                OColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
                OColumn.AddAttribute(ItemAttribute.WidthRatio, 0.8);
                OColumn.AddAttribute(ItemAttribute.HeightRatio, 0.8);

                // Export returns a text area holding the envelope that Import accepts.
                OColumn = OGrid.Items.Add("Export", ComponentType.Button);
                OColumn.ItemWidth = 50;
                OColumn.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?ObjectHistoryId=[ObjectHistoryId]&ObjectId=[ObjectId]");
                OColumn.Image = User.CreateIcon(RunOption, "/object/Export.png");
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Export));
                OColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
                OColumn.AddAttribute(ItemAttribute.WidthRatio, 0.8);
                OColumn.AddAttribute(ItemAttribute.HeightRatio, 0.8);

                OColumn = OGrid.Items.Add("Delete", ComponentType.Button);
                OColumn.ItemWidth = 50;
                OColumn.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ObjectHistoryId=[ObjectHistoryId]&ObjectId=[ObjectId]");
                OColumn.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                OColumn.Title = new AdvObjectPart(User.Title(Titles.Delete));
                OColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
                OColumn.AddAttribute(ItemAttribute.WidthRatio, 0.8);
                OColumn.AddAttribute(ItemAttribute.HeightRatio, 0.8);


                using (AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ButtonBar))
                {
                    OLinks.Items = new AdvObjectItems();

                    OColumn = OLinks.Items.Add("Back", ComponentType.Button);
                    OColumn.Action = User.CreateUrl(RunOption, "/admin/studio/History/");
                    OColumn.Title = new AdvObjectPart(User.Title(Titles.Back));
                    OColumn.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("History"), ElementCompiler.Compile(User, RunOption, OGrid, RunOption.DrawOption, BaseDetail.GetList()), "History", "", "", OLinks, BaseDetail);
                }
            }
        }



    }
    /// <summary>
    /// Turns request fields into AND-joined conditions for the history loaders. Each condition gets
    /// a filter expression as its second argument and the request form of the same field as its
    /// third. Fields that are missing, empty or unparsable add nothing, so an empty request
    /// produces an empty condition set.
    /// </summary>
    static AdvObjectConditions CreateCondition(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        AdvObjectConditions Conditions = new AdvObjectConditions();


        // ObjectId must parse as an int, and the expression uses the parsed number while the third
        // argument keeps the raw text. So 12abc adds no filter, and 0012 filters on 12.
        if (!BaseDetail.IsNullOrEmpty("ObjectId") && int.TryParse(BaseDetail.Get("ObjectId"), out int ObjectId))
        {
            Conditions.Add(new AdvObjectCondition(null, "(ObjectId=" + ObjectId.ToString() + ")", "ObjectId=" + BaseDetail.Get("ObjectId"), "", "", "and"));
        }
        // The name filter is an exact equality match, not a pattern.
        if (!BaseDetail.IsNullOrEmpty("ObjectName"))
        {
            // Single quotes are doubled before the value is placed inside quotes. For example, a'b
            // becomes (ObjectName='a''b').
            Conditions.Add(new AdvObjectCondition(null, "(ObjectName='" + BaseDetail.Get("ObjectName").Replace("'", "''") + "')", "ObjectName=" + BaseDetail.Get("ObjectName"), "", "", "and"));
        }


        // The start bound needs a date, a time and a time that TimeSpan can parse. For example,
        // 8:30 parses to 08:30:00 and is written with the hh\:mm\:ss format, giving
        // HistoryDate>='<date> 08:30:00'.
        if (!BaseDetail.IsNullOrEmpty("StartDate") && !BaseDetail.IsNullOrEmpty("StartTime") && TimeSpan.TryParse(BaseDetail.Get("StartTime"), out TimeSpan StartTime))
        {
            // The date text is read in the user's calendar type and written back out with
            // CalendarType.Miladi and the user's zone. The expression therefore always uses the
            // Miladi form, whatever calendar the user typed the date in.
            DateTime BeginDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail.Get("StartDate"));
            Conditions.Add(new AdvObjectCondition(null, "(HistoryDate>='" + AdvDate.ToString(User.Zone, CalendarType.Miladi, BeginDate, false) + " " + StartTime.ToString(@"hh\:mm\:ss") + "')", "StartDate=" + BaseDetail.Get("StartDate") + "&StartTime=" + BaseDetail.Get("StartTime"), "", "", "and"));

        }
        // The end bound is inclusive down to the second. An EndTime of 17:00 keeps 17:00:00 on
        // that date but excludes 17:00:30.
        if (!BaseDetail.IsNullOrEmpty("EndDate") && !BaseDetail.IsNullOrEmpty("EndTime") && TimeSpan.TryParse(BaseDetail.Get("EndTime"), out TimeSpan EndTime))
        {
            DateTime EndDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail.Get("EndDate"));

            // Both bounds are added with "and", so giving both a start and an end selects the
            // closed range between them.
            Conditions.Add(new AdvObjectCondition(null, "(HistoryDate<='" + AdvDate.ToString(User.Zone, CalendarType.Miladi, EndDate, false) + " " + EndTime.ToString(@"hh\:mm\:ss") + "')", "EndDate=" + BaseDetail.Get("EndDate") + "&EndTime=" + BaseDetail.Get("EndTime"), "", "", "and"));

        }

        return Conditions;
    }


    /// <summary>
    /// Builds a read-only detail page for one history record. A Details tab lists the row's fields
    /// and offers a Restore button. A Note tab renders HistoryValue as a tree when it parses as
    /// JSON, and as text otherwise.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The else below belongs to the inner int.TryParse, not to CheckParam. A missing
        // ObjectHistoryId falls through to the final return and shows CheckParam's note. An id
        // that is present but not numeric gets Cannot find History instead.
        if (Application.CheckParam(BaseDetail.GetList(), new string[] { "ObjectHistoryId" }, out ActionMessage Note))
            if (int.TryParse(BaseDetail["ObjectHistoryId"].ToString(), out int ObjectHistoryId))
            {
                // The loaded record is read as a JsonList. A null or empty list counts as not
                // found and reaches the error return at the end of this block.
                using (JsonList Row = ObjectHistoryHandler.Load(User, RunOption, ObjectHistoryId).ToDetailByRead())
                {
                    if (Row != null && Row.Count > 0)
                    {
                        using (AdvObjectItem OTabList = new AdvObjectItem("TabList", ComponentType.PageList))
                        {
                            OTabList.Items = new AdvObjectItems();

                            AdvObjectItem OTabDetail = OTabList.Items.Add("TabDetail", ComponentType.TabPage);
                            OTabDetail.Items = new AdvObjectItems();
                            OTabDetail.Title = new AdvObjectPart(User.Title(Titles.Details));

                            AdvObjectItem OPageDetail = OTabDetail.Items.Add("PageDetail", ComponentType.Section);
                            OPageDetail.Items = new AdvObjectItems();


                            AdvObjectItem OObjectId = OPageDetail.Items.Add("Object", ComponentType.Label);
                            OObjectId.Title = new AdvObjectPart(User.Title(Titles.Object));
                            // Each value is set only when its column is present, so a missing
                            // field leaves the label empty instead of calling ToString on null.
                            if (Row["ObjectId"] is not null)
                                OObjectId.Value = new ActionResult(Row["ObjectId"].ToString());
                            OObjectId.AddAttribute(ItemAttribute.HalfRow, 6);

                            // The enum data makes the stored number display as its
                            // ObjectHistoryType label. Several titles in this section are literal
                            // strings rather than localized Titles.
                            AdvObjectItem OHistoryType = OPageDetail.Items.Add("HistoryType", ComponentType.List);
                            OHistoryType.Title = new AdvObjectPart("HistoryType");
                            if (Row["HistoryType"] is not null)
                                OHistoryType.Value = new ActionResult(Row["HistoryType"].ToString());
                            OHistoryType.AddAttribute(ItemAttribute.HalfRow, 6);
                            OHistoryType.Data = UltraData.Create(User, RunOption, typeof(ObjectHistoryType));

                            AdvObjectItem OUserId = OPageDetail.Items.Add("User", ComponentType.Label);
                            OUserId.Title = new AdvObjectPart(User.Title(Titles.User));
                            if (Row["UserId"] is not null)
                                OUserId.Value = new ActionResult(Row["UserId"].ToString());
                            OUserId.AddAttribute(ItemAttribute.HalfRow, 6);


                            AdvObjectItem OWeblogId = OPageDetail.Items.Add("WeblogId", ComponentType.Label);
                            OWeblogId.Title = new AdvObjectPart("WeblogId");
                            if (Row["WeblogId"] is not null)
                                OWeblogId.Value = new ActionResult(Row["WeblogId"].ToString());
                            OWeblogId.AddAttribute(ItemAttribute.HalfRow, 6);

                            AdvObjectItem OHistoryDataId = OPageDetail.Items.Add("HistoryDataId", ComponentType.Label);
                            OHistoryDataId.Title = new AdvObjectPart("HistoryDataId");
                            if (Row["HistoryDataId"] is not null)
                                OHistoryDataId.Value = new ActionResult(Row["HistoryDataId"].ToString());
                            OHistoryDataId.AddAttribute(ItemAttribute.HalfRow, 6);

                            AdvObjectItem OHistoryDate = OPageDetail.Items.Add("HistoryDate", ComponentType.Label);
                            OHistoryDate.Title = new AdvObjectPart("HistoryDate");
                            if (Row["HistoryDate"] is not null)
                                OHistoryDate.Value = new ActionResult(Row["HistoryDate"].ToString());
                            OHistoryDate.AddAttribute(ItemAttribute.HalfRow, 6);

                            AdvObjectItem OHistoryName = OPageDetail.Items.Add("HistoryName", ComponentType.Label);
                            OHistoryName.Title = new AdvObjectPart("HistoryName");
                            if (Row["HistoryName"] is not null)
                                OHistoryName.Value = new ActionResult(Row["HistoryName"].ToString());
                            OHistoryName.AddAttribute(ItemAttribute.HalfRow, 6);

                            // The raw HistoryValue goes into a TextArea with ItemIsCompiled set to
                            // false. Every item in this class that holds raw history text or
                            // generated markup is marked this way.
                            AdvObjectItem OHistoryValue = OPageDetail.Items.Add("HistoryValue", ComponentType.TextArea);
                            OHistoryValue.Title = new AdvObjectPart("HistoryValue");
                            if (Row["HistoryValue"] is not null)
                                OHistoryValue.Value = new ActionResult(Row["HistoryValue"].ToString());
                            OHistoryValue.ItemIsCompiled = false;
                            OHistoryValue.Class.Append("sp-hp-6");

                            // The Restore link carries only ObjectHistoryId, which is the only
                            // parameter Restore reads.
                            AdvObjectItem OObjectRestore = OPageDetail.Items.Add("Restore", ComponentType.Button);
                            OObjectRestore.Title = new AdvObjectPart("Restore");
                            OObjectRestore.Action = User.CreateUrl(RunOption, BaseUrl, "/restore/?ObjectHistoryId=" + ObjectHistoryId.ToString());
                            OObjectRestore.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
                            OObjectRestore.AddAttribute(ItemAttribute.WidthRatio, 0.8);
                            OObjectRestore.AddAttribute(ItemAttribute.HeightRatio, 0.8);
                            // The Note tab is always added, even when it ends up holding nothing.
                            AdvObjectItem OTabNote = OTabList.Items.Add("TabNote", ComponentType.TabPage);
                            OTabNote.Items = new AdvObjectItems();
                            OTabNote.Title = new AdvObjectPart(User.Title(Titles.Note));

                            // When HistoryValue is empty, nothing is added, so the Note tab
                            // renders blank.
                            if (!Row.IsNullOrEmpty("HistoryValue"))
                            {
                                string Note1 = Row["HistoryValue"].ToString();
                                // There are three outcomes. JSON that parses with content becomes
                                // a tree from Platform.ShowTree. Text that passes CheckJson but
                                // parses to nothing is passed through Code.Quote. Text that fails
                                // CheckJson is placed as is, directly in the tab rather than in a
                                // section.
                                if (Code.CheckJson(Note1))
                                {
                                    AdvObjectItem OTabNotePage = OTabNote.Items.Add("TabNotePage", ComponentType.Section);
                                    OTabNotePage.Items = new AdvObjectItems();
                                    using (JsonList Json = JsonParser.Parser(Note1, User.NumberFormat(RunOption), out ActionMessage error))
                                    {
                                        if (Json != null && Json.Count > 0)
                                        {
                                            AdvObjectItem OTabNoteText = OTabNotePage.Items.Add("Note", ComponentType.Label);
                                            OTabNoteText.Title = new AdvObjectPart(User.Title(Titles.Note));
                                            OTabNoteText.Value = new ActionResult(Platform.ShowTree(Json, "sp-tree", true));
                                            OTabNoteText.ItemIsCompiled = false;
                                            OTabNoteText.AddAttribute(ItemAttribute.HalfRow, 6);
                                        }
                                        else
                                        {
                                            // Fallback for text that passes CheckJson but yields a
                                            // null or empty list from the parser.
                                            AdvObjectItem OTabNoteText = OTabNotePage.Items.Add("Note", ComponentType.Label);
                                            OTabNoteText.Title = new AdvObjectPart(User.Title(Titles.Note));
                                            OTabNoteText.Value = new ActionResult(Code.Quote(Note1, "\""));
                                            OTabNoteText.ItemIsCompiled = false;
                                            OTabNoteText.AddAttribute(ItemAttribute.HalfRow, 6);
                                        }
                                    }

                                }
                                else
                                {
                                    // Plain text is added straight to OTabNote, without the
                                    // TabNotePage section used in the JSON branches.
                                    AdvObjectItem OTabNoteText = OTabNote.Items.Add("Note", ComponentType.Label);
                                    OTabNoteText.Title = new AdvObjectPart(User.Title(Titles.Note));
                                    OTabNoteText.Value = new ActionResult(Note1);
                                    OTabNoteText.ItemIsCompiled = false;
                                }
                            }
                            using (AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ButtonBar))
                            {
                                OLinks.Items = new AdvObjectItems();

                                AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button);
                                // Both the Back link and the page path use /admin/object/history/
                                // rather than BaseUrl.
                                OBack.Action = User.CreateUrl(RunOption, "/admin/object/history/");
                                OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                                OBack.Image = User.CreateIcon(RunOption, "/object/back.png");


                                return UltraPage.ShowPage(User, RunOption, "/admin/object/history/Show/", "ShowHistory", ElementCompiler.Compile(User, RunOption, OTabList, RunOption.DrawOption, BaseDetail.GetList()), "ManageObject", "", "", OLinks, BaseDetail);
                            }

                        }
                    }
                    // Reached when the loaded row is null or empty.
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Cannot find History", "", "", "");

                }
            }
            else
            {
                // Reached when ObjectHistoryId is present but does not parse as an int.
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Cannot find History", "", "", "");
            }

        // Reached only when CheckParam fails, and Note.Note holds what it reported.
        return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", User.Message(Messages.ParametersAreNotCorrect), Note.Note.ToString(), "", "");
    }


    /// <summary>
    /// Returns the compiled output of an empty Grid item that has no data. It calls no history
    /// handler, so the code in this method removes no record.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem OPage = new AdvObjectItem("Page", ComponentType.Grid))
        {
            return ElementCompiler.Compile(User, RunOption, OPage, RunOption.DrawOption, BaseDetail.GetList());

        }
    }

    /// <summary>
    /// Maps a history type to the studio form that edits that kind of object, and hands the form
    /// the stored JSON, passing 0 as the integer argument each form takes. Restore and Import both
    /// depend on this method. Nothing, or any type without a case here, returns the Cannot find
    /// HistoryType note.
    /// </summary>
    static ActionResult ShowHistory(AdvUser User, RunOption RunOption, StudioType StudioType, ObjectHistoryType HistoryType, JsonList Json)
    {
        switch (HistoryType)
        {
            // General is the only case that first turns the JSON into an AdvObject through
            // ObjectHandler.Load, and that object is what FormClassicObject.Show receives.
            case ObjectHistoryType.General:
                {
                    using (AdvObject Row = ObjectHandler.Load(User, RunOption, Json, out ActionMessage Note))
                    {
                        return FormClassicObject.Show(User, RunOption, Row, 0);
                    }
                }
            // Menu, Filter, Rule, Setting and Parameter pass the JSON straight to their form
            // together with StudioType.
            case ObjectHistoryType.Menu:
                {
                    return FormObjectMenu.Show(User, RunOption, StudioType, Json, 0);
                }
            case ObjectHistoryType.Option:
                {
                    // Option first builds a source from the JSON wrapped as Parameters, then
                    // passes both the source and the JSON to FormObjectOption.Show. The source is
                    // disposed once the form result has been returned.
                    using (ActionResult Source = StudioObjectOption.Load(User, RunOption, StudioType, new Parameters(Json), 0))
                    {
                        return FormObjectOption.Show(User, RunOption, Source, Json, 0);
                    }
                }
            case ObjectHistoryType.Filter:
                {
                    return FormClassicFilter.Show(User, RunOption, StudioType, Json, 0);
                }
            case ObjectHistoryType.Rule:
                {
                    return FormObjectRule.Show(User, RunOption, StudioType, Json, 0);
                }
            case ObjectHistoryType.Setting:
                {
                    return FormObjectSetting.Show(User, RunOption, StudioType, Json, 0);
                }
            case ObjectHistoryType.Detail:
                {

                    // Detail reuses the generic FormObjectItem form and supplies the detail route,
                    // a label and the two key field names that form receives.
                    return FormObjectItem.Show(User, RunOption, StudioType, Json, 0, "/admin/object/detail/", "Detail", "ObjectDetailId", "ObjectId");

                }
            case ObjectHistoryType.Parameter:
                {
                    return FormObjectParameter.Show(User, RunOption, StudioType, Json, 0);
                }

            // Covers Nothing, which Restore, Export and Import use as the fallback when the type
            // cannot be read.
            default:
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Cannot find HistoryType", "", "", "");
                }
        }
    }
    /// <summary>
    /// Loads one history record and reopens its stored state in the editing form for its type,
    /// through ShowHistory. This method saves nothing itself. The order of the checks decides which
    /// message appears: a non-numeric id, then a missing record, then an empty HistoryValue, then
    /// text that fails CheckJson.
    /// </summary>
    public static ActionResult Restore(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail)
    {
        // Only ObjectHistoryId is read. The ObjectId that the grid links also send is ignored
        // here.
        if (int.TryParse(BaseDetail["ObjectHistoryId"].ToString(), out int ObjectHistoryId))
        {
            using (JsonList Row = ObjectHistoryHandler.Load(User, RunOption, ObjectHistoryId).ToDetailByRead())
            {
                if (Row != null && Row.Count > 0)
                {

                    // The type defaults to Nothing, which ShowHistory rejects. A stored
                    // HistoryType that does not parse as an int, or that ToEnum cannot map, keeps
                    // that default.
                    ObjectHistoryType HistoryType = ObjectHistoryType.Nothing;

                    if (Row["HistoryType"] is not null)
                    {
                        if (int.TryParse(Row["HistoryType"].ToString(), out int type))
                        {
                            HistoryType = Code.ToEnum<ObjectHistoryType>(type, ObjectHistoryType.Nothing);
                        }
                    }
                    // The value must be non-empty and must pass CheckJson before it is parsed.
                    if (!Row.IsNullOrEmpty("HistoryValue"))
                    {
                        string Note = Row["HistoryValue"].ToString();
                        if (Code.CheckJson(Note))
                        {
                            // The parser's error output is not consulted. The parsed list is
                            // disposed after ShowHistory has produced its result.
                            using (JsonList Json = JsonParser.Parser(Note, User.NumberFormat(RunOption), out ActionMessage error))
                            {
                                return ShowHistory(User, RunOption, StudioType, HistoryType, Json);
                            }

                        }
                        // Reached when HistoryValue is non-empty but fails CheckJson.
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Json is not Valid", "", "", "");
                    }
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "HistoryValue", "", "", "");
                }
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Cannot find History", "", "", "");

            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Cannot find HistoryType Id", "", "", "");
        }
    }

    /// <summary>
    /// Produces a portable envelope for one record. It holds HistoryType, the raw HistoryValue
    /// string, and a HistoryDate set to the export time from DateTime.Now rather than the record's
    /// own date. The serialized text is shown in a non-compiled TextArea, and its HistoryType and
    /// HistoryValue keys are the ones Import reads back. Import ignores HistoryDate.
    /// </summary>
    public static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // As in Restore, ObjectHistoryId is read directly from the request with no CheckParam
        // step.
        if (int.TryParse(BaseDetail["ObjectHistoryId"].ToString(), out int ObjectHistoryId))
        {
            using (JsonList Row = ObjectHistoryHandler.Load(User, RunOption, ObjectHistoryId).ToDetailByRead())
            {
                if (Row != null && Row.Count > 0)
                {
                    // The envelope is a fresh Json object built only from the record's type and
                    // value, plus the export time.
                    using (Json Json = new Json())
                    {
                        ObjectHistoryType HistoryType = ObjectHistoryType.Nothing;

                        if (Row["HistoryType"] is not null)
                        {
                            if (int.TryParse(Row["HistoryType"].ToString(), out int type))
                            {
                                HistoryType = Code.ToEnum<ObjectHistoryType>(type, ObjectHistoryType.Nothing);
                            }
                        }

                        // The enum value is added as it is. Import tries a number first and then
                        // an enum name, so it reads back either form that SaveToJson may write.
                        Json.Add("HistoryType", HistoryType);
                        // HistoryValue is added as a string, so the record's JSON ends up nested
                        // as text inside the envelope and Import must parse it twice. An empty
                        // value leaves the key out, and Import then rejects the envelope.
                        if (!Row.IsNullOrEmpty("HistoryValue"))
                            Json.Add("HistoryValue", Row["HistoryValue"].ToString());
                        // This is a local-time string of the moment of export, and nothing in this
                        // class reads it back.
                        Json.Add("HistoryDate", DateTime.Now.ToString());


                        using (AdvObjectItem OPage = new AdvObjectItem("Page", ComponentType.Page))
                        {
                            OPage.Items = new AdvObjectItems();


                            AdvObjectItem OHistoryValue = OPage.Items.Add("HistoryValue", ComponentType.TextArea);
                            // Serialized with the double quote as its quote character.
                            OHistoryValue.Value = new ActionResult(Json.SaveToJson(DataType.Type4, '"'));
                            OHistoryValue.Class.Append("sp-hn-10");
                            OHistoryValue.ItemIsCompiled = false;

                            // Returned as compiled output without the ShowPage wrapper, unlike
                            // Show and Import.
                            return ElementCompiler.Compile(User, RunOption, OPage, RunOption.DrawOption, BaseDetail.GetList());
                        }


                    }
                }
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Cannot find History", "", "", "");

            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Cannot find History", "", "", "");
        }
    }

    /// <summary>
    /// Works in two phases. Without a posted HistoryValue it shows a paste form. With one, it
    /// treats the posted text as an Export envelope: it parses it, decodes HistoryType, parses the
    /// inner HistoryValue, and renders the matching form through ShowHistory inside a full page.
    /// </summary>
    public static ActionResult Import(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail)
    {
        // Only null shows the form, because the check is IsNull rather than the IsNullOrEmpty used
        // elsewhere. The paste box is itself named HistoryValue, so submitting it switches to the
        // import branch.
        if (BaseDetail.IsNull("HistoryValue"))
        {
            using (AdvObjectItem OPage = new AdvObjectItem("Page", ComponentType.Page))
            {
                OPage.Items = new AdvObjectItems();

                // The form posts to BaseUrl, and the Send button supplies the /import/ action
                // segment.
                AdvObjectItem OForm = OPage.Items.Add("Form", ComponentType.TabForm);
                OForm.Items = new AdvObjectItems();
                OForm.Action = new ActionResult(BaseUrl);
                OForm.Class.Append(PlatformClass.Container);



                // This text area receives the whole envelope, not the record's inner JSON.
                AdvObjectItem OHistoryValue = OForm.Items.Add("HistoryValue", ComponentType.TextArea);
                OHistoryValue.Title = new AdvObjectPart(User.Title(Titles.Value));
                OHistoryValue.Value = new ActionResult("");
                OHistoryValue.Class.Append("sp-hn-10");
                OHistoryValue.ItemIsCompiled = false;

                // Send is given the Result item, added just below, as its target.
                AdvObjectItem OSend = OForm.Items.Add("Send", ComponentType.Button, HtmlButtonType.Submit);
                OSend.Title = new AdvObjectPart(User.Title(Titles.Send));
                OSend.Action = new ActionResult("/import/");
                OSend.AddAttribute(ItemAttribute.Type, Ultra_Type.Button);
                OSend.AddAttribute(ItemAttribute.Target, "Result");


                // An empty placeholder named Result, the target that Send points at.
                AdvObjectItem OResult = OForm.Items.Add("Result", ComponentType.Page);


                using (AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ButtonBar))
                {
                    OLinks.Items = new AdvObjectItems();

                    AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button);
                    OBack.Action = User.CreateUrl(RunOption, "/admin/object/history/");
                    OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    OBack.Image = User.CreateIcon(RunOption, "/object/back.png");


                    return UltraPage.ShowPage(User, RunOption, "/admin/object/history/Show/", "ShowHistory", ElementCompiler.Compile(User, RunOption, OPage, RunOption.DrawOption, BaseDetail.GetList()), "ManageObject", "", "", OLinks, BaseDetail);
                }
            }
        }
        // The posted text is the whole envelope, which still contains the inner HistoryValue as a
        // string.
        string Value = BaseDetail["HistoryValue"].ToString();

        // The outer parse turns the envelope into a list that has HistoryType and HistoryValue
        // keys.
        using (JsonList HistoryInfo = JsonParser.Parser(Value, User.NumberFormat(RunOption), out ActionMessage Error))
        {
            // The envelope must parse and must contain a non-empty inner HistoryValue. Unparsable
            // text and a missing key both give Json is not Valid.
            if (HistoryInfo is null || HistoryInfo.IsNullOrEmpty("HistoryValue"))
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, "ShowHistory", "Json is not Valid", "", "", "");
            // A missing HistoryType key leaves Nothing, which ShowHistory reports as Cannot find
            // HistoryType.
            ObjectHistoryType HistoryType = ObjectHistoryType.Nothing;
            if (HistoryInfo["HistoryType"] is not null)
            {

                // HistoryType can be numeric or a name. A value such as 3 is tried as an int
                // first, and only text that is not an int goes to the name overload.
                if (int.TryParse(HistoryInfo["HistoryType"].ToString(), out int HistoryInt))
                {
                    HistoryType = Code.ToEnum<ObjectHistoryType>(HistoryInt, ObjectHistoryType.Nothing);
                }
                else
                {
                    // The name overload also falls back to Nothing when the text matches no
                    // ObjectHistoryType member.
                    HistoryType = Code.ToEnum<ObjectHistoryType>(HistoryInfo["HistoryType"].ToString(), ObjectHistoryType.Nothing);

                }
            }
            // Value is reused for the inner JSON, so the outer text is no longer held after this
            // line.
            Value = HistoryInfo["HistoryValue"].ToString();

            // The second parse reuses Error, so only this parse's message remains in it. That
            // message is not checked before ShowHistory runs.
            using (JsonList Json = JsonParser.Parser(Value, User.NumberFormat(RunOption), out Error))
            {

                using (AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ButtonBar))
                {
                    OLinks.Items = new AdvObjectItems();

                    AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button);
                    OBack.Action = User.CreateUrl(RunOption, "/admin/object/history/");
                    OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    OBack.Image = User.CreateIcon(RunOption, "/object/back.png");


                    // Unlike Restore, the ShowHistory result is wrapped in ShowPage with a Back
                    // link, so the imported form is shown as a full page under the ShowHistory
                    // title key.
                    return UltraPage.ShowPage(User, RunOption, "/admin/object/history/Show/", "ShowHistory", ShowHistory(User, RunOption, StudioType, HistoryType, Json), "ManageObject", "", "", OLinks, BaseDetail);
                }
            }
        }
    }

}
