/*
 * Compares two database connections chosen by an administrator, object by object, and renders the
 * result as platform page elements. Compare is the entry point: it turns away users outside the
 * admin group, then dispatches on the action type to Check, to Detail, or by default to a start
 * page with source and destination pickers and a Check button. Check and Detail both open the two
 * connections through CheckConnection from the Source and Destination request parameters. Check
 * then builds one tab each for tables, views, procedures and functions, listing every source
 * object and whether the destination has it. Detail shows the structure text of one named object
 * from both sides, and every element tree is compiled inside its using block, so the output exists
 * before the items are disposed.
 */
using System;

using SmartPlatform;

internal static class DatabaseCompare
{
    /// <summary>
    /// Base route of this page; Compare passes it when resolving the action type and as the page
    /// path, and every grid builds its per-row detail link from it.
    /// </summary>
    private static string Path = "/admin/studio/database/compare/";

    public static ActionResult Compare(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        ActionResult Message;

        // Only admin-group users get past this point; anyone else receives a client-error note
        // before any action is dispatched or any connection is opened.
        if (!User.IsAdminGroup)
            return UltraPage.ShowNote(User, RunOption, ResultType.ClientError, "Compare", User.Title(Titles.CompareDatabase),
                                      User.Message(Messages.RequireAdministrator));

        // The action type is resolved from the request parameters against the base path; check and
        // detail go to their own methods, and any other value renders the start page.
        String ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Path);
        switch (ActionType)
        {
            case "check":
                Message = DatabaseCompare.Check(User, RunOption, BaseDetail, SelectProgram);
                break;
            case "detail":
                Message = DatabaseCompare.Detail(User, RunOption, BaseDetail, SelectProgram);
                break;
            default:
                {
                    // Builds the start page: a form with a source slot and a destination slot,
                    // each followed by a select button, then a Check submit button, and an empty
                    // divCheck area placed under the form inside the same section.
                    using (AdvObjectItem section = new AdvObjectItem("Section", ComponentType.Section))
                    {
                        section.Items = new AdvObjectItems();
                        section.Class.Append("sp-section");

                        // Form
                        AdvObjectItem Form = section.Items.Add("Form", ComponentType.Form);
                        Form.Items = new AdvObjectItems();
                        Form.Class.Append(PlatformClass.Full);

                        //Source 
                        AdvObjectItem SourceMessage = Form.Items.Add("Source", ComponentType.Message);
                        SourceMessage.Title = new AdvObjectPart(User.Title(Titles.Source));
                        SourceMessage.Items = new AdvObjectItems();

                        // Source  open select
                        AdvObjectItem SourceSelect = Form.Items.Add("SourceSelect", ComponentType.Button, HtmlButtonType.Default);
                        SourceSelect.Title = new AdvObjectPart(User.Title(Titles.Select));
                        // Both select buttons open the same select URL; the Ultra_Option value
                        // added next, Source here and Destination below, is the only setting that
                        // tells the two apart.
                        SourceSelect.Action = User.CreateUrl(RunOption, "/admin/studio/database/compare/select/");
                        SourceSelect.AddAttribute(ItemAttribute.Ultra_Type, (Ultra_Type.OpenUrl));
                        SourceSelect.AddAttribute(ItemAttribute.Ultra_Option, "Source");

                        //Destination 
                        AdvObjectItem DestinationMessage = Form.Items.Add("Destination", ComponentType.Message);
                        DestinationMessage.Title = new AdvObjectPart(User.Title(Titles.Destination));
                        DestinationMessage.Items = new AdvObjectItems();

                        // Destination  open select
                        AdvObjectItem DestinationSelect = Form.Items.Add("DestinationSelect", ComponentType.Button, HtmlButtonType.Default);
                        DestinationSelect.Title = new AdvObjectPart(User.Title(Titles.Select));
                        DestinationSelect.Action = User.CreateUrl(RunOption, "/admin/studio/database/compare/select/");
                        DestinationSelect.AddAttribute(ItemAttribute.Ultra_Type, (Ultra_Type.OpenUrl));
                        DestinationSelect.AddAttribute(ItemAttribute.Ultra_Option, "Destination");

                        // Toolbar
                        AdvObjectItem Toolbar = Form.Items.Add("Toolbar", ComponentType.Toolbar);
                        Toolbar.Items = new AdvObjectItems();

                        // Check button
                        AdvObjectItem Check = Form.Items.Add("Check", ComponentType.Button, HtmlButtonType.Submit);
                        Check.Title = new AdvObjectPart(User.Title(Titles.Check));
                        // The Check button submits to the relative check action, and its
                        // Ultra_Option value matches the name of the divCheck div added to the
                        // section just after. Check reads Source and Destination through
                        // CheckConnection, so both slots have to be filled before it can succeed.
                        Check.Action = new ActionResult("/Check/");
                        Check.AddAttribute(ItemAttribute.Ultra_Type, (Ultra_Type.OpenUrl));
                        Check.AddAttribute(ItemAttribute.Ultra_Option, "divCheck");

                        AdvObjectItem divCheck = section.Items.Add("divCheck", ComponentType.Div);
                        divCheck.Items = new AdvObjectItems();

                        AdvObjectItem divSource = divCheck.Items.Add("divSource", ComponentType.Div);
                        AdvObjectItem divDestination = divCheck.Items.Add("divDestination", ComponentType.Div);

                        // The page links toolbar holds only a Back button that returns to the
                        // database studio page; it is handed to ShowPage separately from the
                        // compiled section.
                        using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            pageLinks.Items = new AdvObjectItems();

                            // Back
                            AdvObjectItem Back = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                            Back.Action = User.CreateUrl(RunOption, "/admin/studio/database/");
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, "/object/Back.png");

                            // The alert text is turned into a string and passed to ShowPage
                            // together with the compiled section, both produced while section and
                            // pageLinks are still inside their using blocks.
                            String CheckSource = UserHandler.ShowAlert(User, RunOption, BaseDetail).ToString();
                            Message = UltraPage.ShowPage(User, RunOption, Path + "", User.Title(Titles.Compare), ElementCompiler.Compile(User, RunOption, section, RunOption.DrawOption, BaseDetail.GetList()), "Compare.png", "", "", CheckSource, pageLinks, BaseDetail);
                        }
                    }
                }
                break;
        }

        // Each branch of the switch assigns Message, so this returns the check tabs, the detail
        // view or the start page.
        return Message;
    }

    #region private check methods
    /// <summary>
    /// Validates the Source and Destination parameters and opens a query object for each, returning
    /// true only when both connect. Every failure returns false with a client-error note in
    /// Message: a missing parameter or an empty value leaves both outs null, while a failed
    /// connection leaves both query objects set and names the side that failed. Source is tested
    /// before Destination, so when both are unreachable only Source is reported.
    /// </summary>
    public static bool CheckConnection(AdvUser User, RunOption RunOption, Parameters BaseDetail, out AdvQuerySQL Source, out AdvQuerySQL Destination,
                              out ActionResult Message)
    {
        ActionMessage actionMessage;
        if (!Application.CheckParam(
                BaseDetail.GetList(),
                new String[] { "Source", "Destination" },
                out actionMessage))
        {
            Message = UltraPage.ShowNote(User, RunOption, ResultType.ClientError, "Check", User.Message(Messages.RequireAttribute),
                                         actionMessage.Note.ToString());
            Source = null;
            Destination = null;
            return false;

        }

        // Having passed CheckParam, the values can still be empty strings, which the next test
        // rejects with the RequireAttribute note but without the detail text the first test adds.
        String Source_String = BaseDetail["Source"].ToString();
        String Destination_String = BaseDetail["Destination"].ToString();

        if (String.IsNullOrEmpty(Source_String) || String.IsNullOrEmpty(Destination_String))
        {
            Message = UltraPage.ShowNote(User, RunOption, ResultType.ClientError, "Check", User.Message(Messages.RequireAttribute));
            Source = null;
            Destination = null;
            return false;
        }

        // Both query objects are built before either is tested, so the out parameters hold both
        // even when one of the connections fails.
        Source = new AdvQuerySQL(User, RunOption, Source_String, "");
        Destination = new AdvQuerySQL(User, RunOption, Destination_String, "");

        if (Source.IsConnected(User, RunOption, false) != ConnectionType.Connect)
        {
            Message = UltraPage.ShowNote(User, RunOption, ResultType.ClientError, "Check", User.Message(Messages.InvalidParameter), "Source");
            return false;
        }

        if (Destination.IsConnected(User, RunOption, false) != ConnectionType.Connect)
        {
            Message = UltraPage.ShowNote(User, RunOption, ResultType.ClientError, "Check", User.Message(Messages.InvalidParameter), "Destination");
            return false;
        }

        // Success is reported as an Ok result; the callers only return Message when this method
        // returns false.
        Message = new ActionResult(ResultType.Ok);
        return true;
    }
    /// <summary>
    /// Renders the comparison as four tabs in the fixed order tables, views, procedures, functions.
    /// Each tab value is a grid already compiled by its own check method, and the same two open
    /// connections are shared by all four. If CheckConnection fails, its note is returned and no
    /// tab is built.
    /// </summary>
    public static ActionResult Check(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase? SelectProgram)
    {
        AdvQuerySQL Source;
        AdvQuerySQL Destination;
        ActionResult Message;

        if (!CheckConnection(User, RunOption, BaseDetail, out Source, out Destination, out Message))
            return Message;

        using (AdvObjectItem CheckTabs = new AdvObjectItem("Tabs", ComponentType.Tabs))
        {
            CheckTabs.Items = new AdvObjectItems();

            AdvObjectItem Tables = CheckTabs.Items.Add("Tables", ComponentType.Tab);
            Tables.Title = new AdvObjectPart("Tables");
            Tables.Value = CheckTables(User, RunOption, Source, Destination, BaseDetail.GetList());

            AdvObjectItem Views = CheckTabs.Items.Add("Views", ComponentType.Tab);
            Views.Title = new AdvObjectPart("Views");
            Views.Value = CheckViews(User, RunOption, Source, Destination, BaseDetail.GetList());

            AdvObjectItem Procdures = CheckTabs.Items.Add("Procdures", ComponentType.Tab);
            Procdures.Title = new AdvObjectPart("Procdures");
            Procdures.Value = CheckProcedures(User, RunOption, Source, Destination, BaseDetail.GetList());

            AdvObjectItem Functions = CheckTabs.Items.Add("Functions", ComponentType.Tab);
            Functions.Title = new AdvObjectPart("Functions");
            Functions.Value = CheckFunctions(User, RunOption, Source, Destination, BaseDetail.GetList());

            // The tab strip is compiled last, after every tab has received its compiled grid as
            // its value.
            return ElementCompiler.Compile(User, RunOption, CheckTabs, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    // check Tables
    public static ActionResult CheckTables(AdvUser User, RunOption RunOption, AdvQuerySQL Source, AdvQuerySQL Destination, JsonList BaseDetail)
    {
        // Lists every source table and marks whether the destination has a table of the same name,
        // adding column, index and trigger counts for matched tables. Only source tables are
        // iterated, so a table that exists only in the destination never appears. The lookup uses
        // ModelName alone, while the counts are fetched with the source table's schema on both
        // sides.
        using (SqlOption option = new SqlOption(SqlSource.Database))
        {
            // Both sides are read with the same option and the same empty string arguments, so the
            // two lists are fetched the same way.
            BaseModels SourceModels = Source.Tables(User, RunOption, option, "", "");
            BaseModels DestinationModels = Destination.Tables(User, RunOption, option, "", "");

            using (AdvData Table = new AdvData())
            {
                Int32 Row = 0;
                foreach (BaseModel SourceModel in SourceModels)
                {
                    // Row is post-incremented, so the first table is converted with 0, the second
                    // with 1, and so on.
                    AdvDataRow Values = SourceModel.ToDataRow(Row++);
                    // A null from the destination indexer means no destination table carries this
                    // source table's ModelName.
                    if (DestinationModels[SourceModel.ModelName] == null)
                    {
                        // For a missing table the counts show a dash and the three flags are set
                        // to true, so of the style rules in OnDrawRowColumn only the Exist rule
                        // applies to that row.
                        Values.Add("Exist", false);
                        Values.Add("Columns", "-");
                        Values.Add("IsColumns", true);
                        Values.Add("Indexs", "-");
                        Values.Add("IsIndexs", true);
                        Values.Add("Trigers", "-");
                        Values.Add("IsTrigers", true);
                    }
                    else
                    {
                        Values.Add("Exist", true);

                        bool IsColumns;
                        // Each helper returns text of the form source count slash destination
                        // count plus a flag; for 12 source columns and 11 destination columns the
                        // cell reads 12/11 and IsColumns is false.
                        Values.Add("Columns", CheckColumns(User, RunOption, Source, Destination, SourceModel.ModelSchema, SourceModel.ModelName, out IsColumns));
                        Values.Add("IsColumns", IsColumns);

                        bool IsIndexs;
                        Values.Add("Indexs", CheckIndexs(User, RunOption, Source, Destination, SourceModel.ModelSchema, SourceModel.ModelName, out IsIndexs));
                        Values.Add("IsIndexs", IsIndexs);

                        bool IsTrigers;
                        Values.Add("Trigers", CheckTrigers(User, RunOption, Source, Destination, SourceModel.ModelSchema, SourceModel.ModelName, out IsTrigers));
                        Values.Add("IsTrigers", IsTrigers);
                    }

                    Table.Table.Add(Values);
                }

                using (AdvObjectItem grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    grid.Items = new AdvObjectItems();
                    grid.Data = Table;
                    // The draw script tests Exist, IsColumns, IsIndexs and IsTrigers by name, so
                    // those keys must stay in step with the ones added to each row in the loop
                    // above.
                    grid.AddEvent(ItemEvent.OnDrawRowColumn, OnDrawRowColumn().ToString());

                    AdvObjectItem RowItem = grid.Items.Add("Row", ComponentType.Info);
                    // The Row column shows the platform expression [inc(_Index)] rather than a
                    // field of the data row.
                    RowItem.Value = new ActionResult("[inc(_Index)]");
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                    RowItem.ItemWidth = 35;
                    RowItem.Class.Append(PlatformClass.Center);

                    // Name
                    RowItem = grid.Items.Add("Name", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Name));

                    RowItem = grid.Items.Add("Schema", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Schema));

                    RowItem = grid.Items.Add("Type", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Type));

                    RowItem = grid.Items.Add("Exist", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Exists));

                    RowItem = grid.Items.Add("Columns", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Language.GetString("Columns"));

                    RowItem = grid.Items.Add("IsColumns", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Language.GetString("IsColumns"));

                    RowItem = grid.Items.Add("Indexs", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Language.GetString("Indexs"));

                    RowItem = grid.Items.Add("IsIndexs", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Language.GetString("IsIndexs"));

                    RowItem = grid.Items.Add("Trigers", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Language.GetString("Trigers"));

                    RowItem = grid.Items.Add("IsTrigers", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Language.GetString("IsTrigers"));

                    RowItem = grid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Default);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Detail));
                    // The link fills Schema and TableName from each row's values; Detail requires
                    // both and also runs CheckConnection again, which needs Source and
                    // Destination, the two names listed in the Ultra_OptionItems attribute below.
                    RowItem.Action = new ActionResult(Path + "/detail/?Schema=[Schema]&TableName=[Name]");
                    RowItem.AddAttribute(ItemAttribute.Ultra_OptionItems, "Source|Destination");
                    RowItem.AddAttribute(ItemAttribute.Ultra_Type, (Ultra_Type.OpenDialog));
                    RowItem.ItemWidth = 35;
                    RowItem.Image = User.CreateIcon(RunOption, "/object/Detail.png");

                    return ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Builds the per-row style script for the tables grid: a row whose Exist is false gets the
    /// error border and background, and a row whose IsColumns, IsIndexs or IsTrigers is false gets
    /// the warning ones. The four rules are appended one after another in that order.
    /// </summary>
    private static ActionResult OnDrawRowColumn()
    {
        ActionResult Result = new ActionResult(ResultType.Ok);
        Result.Append("[IF][not(Exist)][THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--error);background:var(--error-lighten)[/DATA][/DETAIL][/IF]");
        Result.Append("[IF][not(IsColumns)][THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA][/DETAIL][/IF]");
        Result.Append("[IF][not(IsIndexs)][THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA][/DETAIL][/IF]");
        Result.Append("[IF][not(IsTrigers)][THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA][/DETAIL][/IF]");

        return Result;
    }
    /// <summary>
    /// Compares only the number of columns reported for the table on each side, not their names or
    /// types; equal counts set IsColumns to true, so 8 and 8 give 8/8 with true even if the columns
    /// differ.
    /// </summary>
    public static String CheckColumns(AdvUser User, RunOption RunOption, AdvQuerySQL Source, AdvQuerySQL Destination, String Schema, String TableName, out bool IsColumns)
    {
        using (SqlOption option = new SqlOption(SqlSource.Database))
        {
            BaseModelItems SourceColumns = Source.Fields(User, RunOption, option, Schema, TableName);
            BaseModelItems DestinationColumns = Destination.Fields(User, RunOption, option, Schema, TableName);

            String Result = SourceColumns.Count + "/" + DestinationColumns.Count;

            if (SourceColumns.Count == DestinationColumns.Count)
                IsColumns = true;
            else
                IsColumns = false;

            return Result;
        }
    }
    /// <summary>
    /// Reports index counts for the table on both sides in the same count slash count form as
    /// CheckColumns, but sets IsIndexs to true whatever the two counts are, so this flag never
    /// turns on the warning style.
    /// </summary>
    public static String CheckIndexs(AdvUser User, RunOption RunOption, AdvQuerySQL Source, AdvQuerySQL Destination, String Schema, String TableName, out bool IsIndexs)
    {
        using (SqlOption option = new SqlOption(SqlSource.Database))
        {
            BaseModelItems SourceColumns = Source.Indexes(User, RunOption, option, Schema, TableName);
            BaseModelItems DestinationColumns = Destination.Indexes(User, RunOption, option, Schema, TableName);

            String Result = SourceColumns.Count + "/" + DestinationColumns.Count;
            IsIndexs = true;

            return Result;
        }
    }
    /// <summary>
    /// Reports trigger counts in the same form; IsTrigers is set to true whatever the counts are,
    /// so differing trigger counts show only in the text, for example 2/0.
    /// </summary>
    public static String CheckTrigers(AdvUser User, RunOption RunOption, AdvQuerySQL Source, AdvQuerySQL Destination, String Schema, String TableName, out bool IsTrigers)
    {
        using (SqlOption option = new SqlOption(SqlSource.Database))
        {
            BaseModelItems SourceColumns = Source.Triggers(User, RunOption, option, Schema, TableName);
            BaseModelItems DestinationColumns = Destination.Triggers(User, RunOption, option, Schema, TableName);

            String Result = SourceColumns.Count + "/" + DestinationColumns.Count;
            IsTrigers = true;

            return Result;
        }
    }
    // check Views
    public static ActionResult CheckViews(AdvUser User, RunOption RunOption, AdvQuerySQL Source, AdvQuerySQL Destination, JsonList BaseDetail)
    {
        // Lists every source view, marks whether the destination has one with the same name and,
        // for matched views, whether the structure text from both sides is identical. A missing
        // view gets Exist and Equal both false, so its row meets both rules of OnDrawRow.
        using (SqlOption option = new SqlOption(SqlSource.Database))
        {
            BaseModels SourceModels = Source.Views(User, RunOption, option, "", "");
            BaseModels DestinationModels = Destination.Views(User, RunOption, option, "", "");

            using (AdvData Table = new AdvData())
            {
                Int32 Row = 0;
                foreach (BaseModel SourceModel in SourceModels)
                {
                    AdvDataRow Values = SourceModel.ToDataRow(Row++);
                    if (DestinationModels[SourceModel.ModelName] == null)
                    {
                        Values.Add("Exist", false);
                        Values.Add("Equal", false);
                    }
                    else
                    {
                        Values.Add("Exist", true);
                        Values.Add("Equal", CheckStructure(User, RunOption, Source, Destination, SourceModel.ModelSchema, SourceModel.ModelName));
                    }

                    Table.Table.Add(Values);
                }

                using (AdvObjectItem grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    grid.Items = new AdvObjectItems();
                    grid.Data = Table;
                    // Views, procedures and functions share OnDrawRow, which reads Exist and Equal
                    // in place of the table flags.
                    grid.AddEvent(ItemEvent.OnDrawRowColumn, OnDrawRow().ToString());

                    AdvObjectItem RowItem = grid.Items.Add("Row", ComponentType.Info);
                    RowItem.Value = new ActionResult("[inc(_Index)]");
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                    RowItem.ItemWidth = 35;
                    RowItem.Class.Append(PlatformClass.Center);

                    // Name
                    RowItem = grid.Items.Add("Name", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Name));

                    RowItem = grid.Items.Add("Schema", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Schema));

                    RowItem = grid.Items.Add("Type", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Type));

                    RowItem = grid.Items.Add("Exist", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Exists));

                    RowItem = grid.Items.Add("Equal", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Equal));

                    RowItem = grid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Default);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Detail));
                    // Views use the same detail link as tables, sending the view name as
                    // TableName; Detail only hands that value to Structure, so one parameter
                    // serves every object kind.
                    RowItem.Action = new ActionResult(Path + "/detail/?Schema=[Schema]&TableName=[Name]");
                    RowItem.AddAttribute(ItemAttribute.Ultra_OptionItems, "Source|Destination");
                    RowItem.AddAttribute(ItemAttribute.Ultra_Type, (Ultra_Type.OpenDialog));
                    RowItem.ItemWidth = 35;
                    RowItem.Image = User.CreateIcon(RunOption, "/object/Detail.png");

                    return ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Style script for the view, procedure and function grids: a missing object gets the error
    /// border and background, and an object whose structure text differs gets the warning ones.
    /// </summary>
    private static ActionResult OnDrawRow()
    {
        ActionResult Result = new ActionResult(ResultType.Ok);
        Result.Append("[IF][not(Exist)][THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--error);background:var(--error-lighten)[/DATA][/DETAIL][/IF]");
        Result.Append("[IF][not(Equal)][THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--warning);background:var(--warning-lighten)[/DATA][/DETAIL][/IF]");

        return Result;
    }
    /// <summary>
    /// Fetches the structure text of the named object from both connections and compares the two
    /// strings with ordinal, case-sensitive equality, so any difference in the text, whitespace
    /// included, makes the result false.
    /// </summary>
    public static bool CheckStructure(AdvUser User, RunOption RunOption, AdvQuerySQL Source, AdvQuerySQL Destination, String Schema, String TableName)
    {
        using (SqlOption SourceOption = new SqlOption(SqlSource.Database))
        {
            String SourceStructure = Source.Structure(User, RunOption, Schema, TableName);
            String DestinatioStructure = Destination.Structure(User, RunOption, Schema, TableName);

            return SourceStructure == DestinatioStructure;
        }
    }
    // check Procedures
    public static ActionResult CheckProcedures(AdvUser User, RunOption RunOption, AdvQuerySQL Source, AdvQuerySQL Destination, JsonList BaseDetail)
    {
        // Same comparison as CheckViews, over procedures: each source procedure is looked up in
        // the destination by name and, when found, its structure text is compared through
        // CheckStructure.
        using (SqlOption option = new SqlOption(SqlSource.Database))
        {
            BaseModels SourceModels = Source.Procedures(User, RunOption, option, "", "");
            BaseModels DestinationModels = Destination.Procedures(User, RunOption, option, "", "");

            using (AdvData Table = new AdvData())
            {
                Int32 Row = 0;
                foreach (BaseModel SourceModel in SourceModels)
                {
                    AdvDataRow Values = SourceModel.ToDataRow(Row++);
                    if (DestinationModels[SourceModel.ModelName] == null)
                    {
                        Values.Add("Exist", false);
                        Values.Add("Equal", false);
                    }
                    else
                    {
                        Values.Add("Exist", true);
                        Values.Add("Equal", CheckStructure(User, RunOption, Source, Destination, SourceModel.ModelSchema, SourceModel.ModelName));
                    }

                    Table.Table.Add(Values);
                }

                using (AdvObjectItem grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    grid.Items = new AdvObjectItems();
                    grid.Data = Table;
                    grid.AddEvent(ItemEvent.OnDrawRowColumn, OnDrawRow().ToString());

                    AdvObjectItem RowItem = grid.Items.Add("Row", ComponentType.Info);
                    RowItem.Value = new ActionResult("[inc(_Index)]");
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                    RowItem.ItemWidth = 35;
                    RowItem.Class.Append(PlatformClass.Center);

                    // Name
                    RowItem = grid.Items.Add("Name", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Name));

                    RowItem = grid.Items.Add("Schema", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Schema));

                    RowItem = grid.Items.Add("Type", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Type));

                    RowItem = grid.Items.Add("Exist", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Exists));

                    RowItem = grid.Items.Add("Equal", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Equal));

                    RowItem = grid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Default);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Detail));
                    RowItem.Action = new ActionResult(Path + "/detail/?Schema=[Schema]&TableName=[Name]");
                    RowItem.AddAttribute(ItemAttribute.Ultra_OptionItems, "Source|Destination");
                    RowItem.AddAttribute(ItemAttribute.Ultra_Type, (Ultra_Type.OpenDialog));
                    RowItem.ItemWidth = 35;
                    RowItem.Image = User.CreateIcon(RunOption, "/object/Detail.png");

                    return ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }
    // check Functions
    public static ActionResult CheckFunctions(AdvUser User, RunOption RunOption, AdvQuerySQL Source, AdvQuerySQL Destination, JsonList BaseDetail)
    {
        // Same comparison over functions; a source function with no namesake in the destination
        // gets both flags false and is styled as an error row.
        using (SqlOption option = new SqlOption(SqlSource.Database))
        {
            BaseModels SourceModels = Source.Functions(User, RunOption, option, "", "");
            BaseModels DestinationModels = Destination.Functions(User, RunOption, option, "", "");

            using (AdvData Table = new AdvData())
            {
                Int32 Row = 0;

                foreach (BaseModel SourceModel in SourceModels)
                {
                    AdvDataRow Values = SourceModel.ToDataRow(Row++);
                    if (DestinationModels[SourceModel.ModelName] == null)
                    {
                        Values.Add("Exist", false);
                        Values.Add("Equal", false);
                    }
                    else
                    {
                        Values.Add("Exist", true);
                        Values.Add("Equal", CheckStructure(User, RunOption, Source, Destination, SourceModel.ModelSchema, SourceModel.ModelName));
                    }

                    Table.Table.Add(Values);
                }

                using (AdvObjectItem grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    grid.Items = new AdvObjectItems();
                    grid.Data = Table;
                    grid.AddEvent(ItemEvent.OnDrawRowColumn, OnDrawRow().ToString());

                    AdvObjectItem RowItem = grid.Items.Add("Row", ComponentType.Info);
                    RowItem.Value = new ActionResult("[inc(_Index)]");
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                    RowItem.ItemWidth = 35;
                    RowItem.Class.Append(PlatformClass.Center);

                    // Name
                    RowItem = grid.Items.Add("Name", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Name));

                    RowItem = grid.Items.Add("Schema", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Schema));

                    RowItem = grid.Items.Add("Type", ComponentType.Info);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Type));

                    RowItem = grid.Items.Add("Exist", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Exists));

                    RowItem = grid.Items.Add("Equal", ComponentType.Boolean);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Equal));

                    RowItem = grid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Default);
                    RowItem.Title = new AdvObjectPart(User.Title(Titles.Detail));
                    RowItem.Action = new ActionResult(Path + "/detail/?Schema=[Schema]&TableName=[Name]");
                    RowItem.AddAttribute(ItemAttribute.Ultra_OptionItems, "Source|Destination");
                    RowItem.AddAttribute(ItemAttribute.Ultra_Type, (Ultra_Type.OpenDialog));
                    RowItem.ItemWidth = 35;
                    RowItem.Image = User.CreateIcon(RunOption, "/object/Detail.png");

                    return ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }

    #endregion

    #region private detail methods
    /// <summary>
    /// Shows the structure text of one object from the source and the destination side by side in
    /// two half-width text areas. Schema and TableName are validated before any connection is
    /// opened, so a missing name fails without touching either database, and then CheckConnection
    /// must succeed with the Source and Destination parameters.
    /// </summary>
    public static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase? SelectProgram)
    {
        ActionMessage actionMessage;
        if (!Application.CheckParam(
                BaseDetail.GetList(),
                new String[] { "Schema", "TableName" },
                out actionMessage))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.ClientError, "Check", User.Message(Messages.RequireAttribute),
                                         actionMessage.Note.ToString());

        }

        // Both values are read as strings and passed unchanged to Structure for each side.
        String Schema = BaseDetail["Schema"].ToString();
        String TableName = BaseDetail["TableName"].ToString();

        AdvQuerySQL Source;
        AdvQuerySQL Destination;
        ActionResult Message;

        if (!CheckConnection(User, RunOption, BaseDetail, out Source, out Destination, out Message))
            return Message;

        using (AdvObjectItem tables = new AdvObjectItem("div", ComponentType.Div))
        {
            tables.Items = new AdvObjectItems();

            AdvObjectItem Left = tables.Items.Add("Left", ComponentType.Div);
            Left.Class.Append("sp-c-6");
            Left.Items = new AdvObjectItems();

            AdvObjectItem LeftTextarea = Left.Items.Add("LeftTextarea", ComponentType.Textarea);
            LeftTextarea.Class.Append("sp-html");
            LeftTextarea.Style.Append("min-height:350px;");
            // The source structure goes on the left and the destination on the right, both fetched
            // with the same schema and name pair that CheckStructure compares for the grids.
            LeftTextarea.Value = new ActionResult(Source.Structure(User, RunOption, Schema, TableName));


            AdvObjectItem Right = tables.Items.Add("Right", ComponentType.Div);
            Right.Class.Append("sp-c-6");
            Right.Items = new AdvObjectItems();

            AdvObjectItem RightTextArea = Right.Items.Add("RightTextarea", ComponentType.Textarea);
            RightTextArea.Class.Append("sp-html");
            RightTextArea.Style.Append("min-height:350px;");
            RightTextArea.Value = new ActionResult(Destination.Structure(User, RunOption, Schema, TableName));

            // Compiled while the div tree is still inside its using block, as with every other
            // view built in this class.
            return ElementCompiler.Compile(User, RunOption, tables, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    #endregion
}
