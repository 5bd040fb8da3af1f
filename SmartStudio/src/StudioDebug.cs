/*
 * Registers a per-user debug console viewer and serves its pages. Initial adds Draw to the
 * application under BaseUrl, and Draw reads the action from the request and sends it to one of
 * five builders. All and Query build the same record grid over Application.Consoles[User.UserId],
 * either unfiltered or filtered by debug type, and List wraps such grids in tabs. Detail shows one
 * record, picked by the ConsoleIndex that the grids' Detail buttons put in the address, and Clear
 * empties the user's records. Every builder that reads Consoles checks it, and the user's entry,
 * for null first.
 */
using System;

internal static class StudioDebug
{
    public static void Initial()
    {
        // Draw is registered here under BaseUrl with admin themes. BaseUrl is declared below, but
        // static field initialisers run before this method can read it, so the address is already
        // set here.
        Application.Add("studio.ManageDebug", "ManageDebug", Draw, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Debug.png");
    }
    /// <summary>
    /// Holds the same text as Debug.BaseUrl. Debug builds its List and Clear button addresses from
    /// that other field; the tabs and Detail links here use this one.
    /// </summary>
    private readonly static string BaseUrl = "/admin/studio/debug/";

    /// <summary>
    /// Routes the addresses that List and the grids link to under BaseUrl; any other action draws
    /// the tab page.
    /// </summary>
    private static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The case labels are lowercase, so dispatch depends on the text GetActionType returns for
        // the tabs' '/All/', '/Action/' and '/Function/' addresses. No label handles 'crad'.
        // Anything unmatched, including no action at all, reaches default and redraws the tab
        // page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "all":
                return All(User, RunOption, BaseDetail);
            case "action":
                // A one-element array limits the grid to that single debug type; Action and
                // Function each get their own address.
                return Query(User, RunOption, BaseDetail, new DebugType[] { DebugType.Action });
            case "function":
                return Query(User, RunOption, BaseDetail, new DebugType[] { DebugType.Function });
            case "detail":
                return Detail(User, RunOption, BaseDetail);
            case "clear":
                return Clear(User, RunOption, BaseDetail);
            default:
                return List(User, RunOption, BaseDetail);
        }
    }

    #region ==== Advance Tools ====
    /// <summary>
    /// Builds a page of five tabs. Four of them carry only an address under BaseUrl with the Link
    /// type. The Query tab carries content built during this call, so every List call also builds
    /// the CacheLine and SystemLine grid.
    /// </summary>
    private static ActionResult List(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var Result = new AdvObjectItem("Page", ComponentType.Panel))
        {
            #region ==== List ====
            Result.Items = new AdvObjectItems();

            var TabList = Result.Items.Add("Tablist", ComponentType.Tab);
            TabList.Items = new AdvObjectItems();
            TabList.AddAttribute(ItemAttribute.LoadFirst, 1);

            var TabIndex = TabList.Items.Add("TabAll", ComponentType.TabItem);
            TabIndex.Action = User.CreateUrl(RunOption, BaseUrl, "/All/");
            TabIndex.Title = new AdvObjectPart("All");
            TabIndex.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Link);

            var Query = TabList.Items.Add("TabQuery", ComponentType.TabItem);
            // The local named Query hides the method of the same name, so the call has to be
            // qualified with StudioDebug. The grid is filtered to CacheLine and SystemLine, which
            // no case in Draw reaches.
            Query.Value = StudioDebug.Query(User, RunOption, BaseDetail, new DebugType[] { DebugType.CacheLine, DebugType.SystemLine });
            Query.Title = new AdvObjectPart("Query");

            var TabWebLog = TabList.Items.Add("TabCrad", ComponentType.TabItem);
            TabWebLog.Action = User.CreateUrl(RunOption, BaseUrl, "/crad/");
            TabWebLog.Title = new AdvObjectPart("crad");
            TabWebLog.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Link);

            var TabAction = TabList.Items.Add("TabAction", ComponentType.TabItem);
            TabAction.Action = User.CreateUrl(RunOption, BaseUrl, "/Action/");
            TabAction.Title = new AdvObjectPart("Action");
            TabAction.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Link);

            var TabFunction = TabList.Items.Add("TabFunction", ComponentType.TabItem);
            TabFunction.Action = User.CreateUrl(RunOption, BaseUrl, "/Function/");
            TabFunction.Title = new AdvObjectPart("Function");
            TabFunction.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Link);
            #endregion

            // Compiled inside the using block, before Result is disposed, as in every builder here
            // that returns a compiled page.
            return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds the unfiltered grid: a row number, start and end dates, debug type, object name and
    /// action, result type, message and a Detail link. Query builds the same columns, so a column
    /// change has to be made in both.
    /// </summary>
    private static ActionResult All(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var Result = new AdvObjectItem("Page", ComponentType.Panel))
        {
            #region ==== List ====
            Result.Items = new AdvObjectItems();

            var Grid = Result.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();

            // Consoles may be null or hold no entry for this user; then Data stays unset and the
            // grid shows its columns with no rows. The lookup key is the current user's id, so
            // only records stored under that id are listed.
            if (Application.Consoles != null && Application.Consoles[User.UserId] != null)
                Grid.Data = Application.Consoles[User.UserId].ToData(User, RunOption);

            var Row = Grid.Items.Add("Row", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.RowId));
            Row.Value = new ActionResult("[inc(_index)]");
            Row.ItemWidth = 35;
            Row.Class.Append(PlatformClass.ALIGN_CENTER);
            #endregion

            #region ==== Data ====
            //==== StartDate ====
            Row = Grid.Items.Add("StartDate", ComponentType.DateBox);
            Row.Title = new AdvObjectPart(User.Title(Titles.StartDate));
            Row.ItemWidth = 70;

            //==== EndDate ====
            Row = Grid.Items.Add("EndDate", ComponentType.DateBox);
            Row.Title = new AdvObjectPart(User.Title(Titles.EndingDate));
            Row.ItemWidth = 70;

            //==== DebugType ====
            Row = Grid.Items.Add("DebugType", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.Type));
            Row.ItemWidth = 70;

            //==== ObjectName ==== 
            Row = Grid.Items.Add("ObjectName", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.ObjectName));
            Row.ItemWidth = 120;

            //==== ObjectAction ====
            Row = Grid.Items.Add("ObjectAction", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.ObjectAction));
            Row.ItemWidth = 120;

            //==== ResultType ====
            Row = Grid.Items.Add("ResultType", ComponentType.Data);
            // ResultType shares Titles.Type with the DebugType column, so both headings read the
            // same.
            Row.Title = new AdvObjectPart(User.Title(Titles.Type));
            Row.ItemWidth = 50;

            //==== Message ====
            Row = Grid.Items.Add("Message", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.Message));
            Row.ItemWidth = 120;
            #endregion

            #region ==== Detail ====
            Row = Grid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Link);
            Row.Title = new AdvObjectPart(User.Title(Titles.Detail));
            // The [ConsoleIndex] placeholder is written into the Detail address. Draw's 'detail'
            // case sends the request to Detail, which reads the ConsoleIndex parameter and parses
            // it as an int.
            Row.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/detail/?ConsoleIndex=[ConsoleIndex]"));

            // LinkPage with Areas and MinArea both 0.8, the same settings as the List button in
            // Debug.
            Row.AddAttribute(ItemAttribute.UltraType, Ultra_Type.LinkPage);
            Row.AddAttribute(ItemAttribute.Areas, 0.8);
            Row.AddAttribute(ItemAttribute.MinArea, 0.8);
            Row.ItemWidth = 35;
            #endregion

            return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds the same grid as All, but ToData also receives DebugTypes, so only the types in that
    /// array are listed. Draw passes Action or Function; List passes CacheLine with SystemLine.
    /// </summary>
    private static ActionResult Query(AdvUser User, RunOption RunOption, Parameters BaseDetail, DebugType[] DebugTypes)
    {
        using (var Result = new AdvObjectItem("Page", ComponentType.Panel))
        {
            #region ==== List ====
            Result.Items = new AdvObjectItems();

            var Grid = Result.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();

            // Same null checks as in All: without Consoles or a user entry, the grid has no data.
            if (Application.Consoles != null && Application.Consoles[User.UserId] != null)
                Grid.Data = Application.Consoles[User.UserId].ToData(User, RunOption, DebugTypes);

            var Row = Grid.Items.Add("Row", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.RowId));
            Row.Value = new ActionResult("[inc(_index)]");
            Row.ItemWidth = 35;
            Row.Class.Append(PlatformClass.ALIGN_CENTER);
            #endregion

            #region ==== Data ====
            //==== StartDate ====
            Row = Grid.Items.Add("StartDate", ComponentType.DateBox);
            Row.Title = new AdvObjectPart(User.Title(Titles.StartDate));
            Row.ItemWidth = 70;

            //==== EndDate ====
            Row = Grid.Items.Add("EndDate", ComponentType.DateBox);
            Row.Title = new AdvObjectPart(User.Title(Titles.EndingDate));
            Row.ItemWidth = 70;

            //==== DebugType ====
            Row = Grid.Items.Add("DebugType", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.Type));
            Row.ItemWidth = 70;

            //==== ObjectName ==== 
            Row = Grid.Items.Add("ObjectName", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.ObjectName));
            Row.ItemWidth = 120;

            //==== ObjectAction ====
            Row = Grid.Items.Add("ObjectAction", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.ObjectAction));
            Row.ItemWidth = 120;

            //==== ResultType ====
            Row = Grid.Items.Add("ResultType", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.Type));
            Row.ItemWidth = 50;

            //==== Message ====
            Row = Grid.Items.Add("Message", ComponentType.Data);
            Row.Title = new AdvObjectPart(User.Title(Titles.Message));
            Row.ItemWidth = 120;
            #endregion

            #region ==== Detail ====
            Row = Grid.Items.Add("Detail", ComponentType.Button, HtmlButtonType.Link);
            Row.Title = new AdvObjectPart(User.Title(Titles.Detail));
            Row.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/detail/?ConsoleIndex=[ConsoleIndex]"));

            Row.AddAttribute(ItemAttribute.UltraType, Ultra_Type.LinkPage);
            Row.AddAttribute(ItemAttribute.Areas, 0.8);
            Row.AddAttribute(ItemAttribute.MinArea, 0.8);
            Row.ItemWidth = 35;
            #endregion

            return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds a page for one record from the user's console, chosen by the ConsoleIndex parameter.
    /// Three failures each return the same NotFound note: a missing or non-numeric index, no
    /// console for the user, or no record at that index.
    /// </summary>
    private static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int Index;

        // The index must be present and parse as an int. 'abc' or a missing value go to the note
        // at the end; '-1' parses, so the indexer's result decides.
        if (!BaseDetail.IsNullOrEmpty("ConsoleIndex") && int.TryParse(BaseDetail["ConsoleIndex"].ToString(), out Index))
        {
            using (var Result = new AdvObjectItem("Page", ComponentType.TextBox))
            {
                #region ==== Property ====
                Result.Items = new AdvObjectItems();

                // Application.Consoles is checked for null here, as in All, Query and
                // Clear.
                var Console = Application.Consoles != null ? Application.Consoles[User.UserId] : null;
                // When Consoles is null or has no entry for this user, the else branch returns the
                // NotFound note.
                if (Console != null)
                {
                    // The parsed index goes to the console's indexer unchanged, with no range
                    // check here.
                    var Row = Console[Index];
                    // When the indexer gives null, the else branch returns the same NotFound note
                    // as the other two failures.
                    if (Row != null)
                    {
                        #region ==== Items ====

                        var Index0 = Result.Items.Add("Index", ComponentType.Data);
                        Index0.Title = new AdvObjectPart(User.Title(Titles.ID));
                        // Shows the requested index itself, not a value stored in the record.
                        Index0.Value = new ActionResult(Index.ToString());
                        Index0.AddAttribute(ItemAttribute.Tabindex, 6);

                        var DebugType = Result.Items.Add("DebugType", ComponentType.Data);
                        DebugType.Title = new AdvObjectPart(User.Title(Titles.Type));
                        DebugType.Value = new ActionResult(Row.DebugType.ToString());
                        DebugType.AddAttribute(ItemAttribute.Tabindex, 6);

                        var StartDate = Result.Items.Add("StartDate", ComponentType.Data);
                        StartDate.Title = new AdvObjectPart(User.Title(Titles.StartDate));
                        StartDate.Value = new ActionResult(Row.StartDate.ToString());
                        StartDate.AddAttribute(ItemAttribute.Tabindex, 6);


                        var EndDate = Result.Items.Add("EndDate", ComponentType.Data);
                        // Titled with Titles.EndDate, while the grids head the same column with
                        // Titles.EndingDate.
                        EndDate.Title = new AdvObjectPart(User.Title(Titles.EndDate));
                        EndDate.Value = new ActionResult(Row.EndDate.ToString());
                        EndDate.AddAttribute(ItemAttribute.Tabindex, 6);


                        var WebLogId = Result.Items.Add("WebLogId", ComponentType.Data);
                        WebLogId.Title = new AdvObjectPart(User.Title(Titles.WebLogId));
                        WebLogId.Value = new ActionResult(Row.WebLogId);
                        WebLogId.AddAttribute(ItemAttribute.Tabindex, 6);


                        var ProgramId = Result.Items.Add("ProgramId", ComponentType.Data);
                        ProgramId.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
                        ProgramId.Value = new ActionResult(Row.ProgramId.ToString());
                        ProgramId.AddAttribute(ItemAttribute.Tabindex, 6);


                        var UserId = Result.Items.Add("UserId", ComponentType.Data);
                        UserId.Title = new AdvObjectPart(User.Title(Titles.UserId));
                        UserId.Value = new ActionResult(Row.UserId.ToString());
                        UserId.AddAttribute(ItemAttribute.Tabindex, 6);


                        var ObjectName = Result.Items.Add("ObjectName", ComponentType.Data);
                        ObjectName.Title = new AdvObjectPart(User.Title(Titles.Name));
                        ObjectName.Value = new ActionResult(Row.ObjectName);
                        ObjectName.AddAttribute(ItemAttribute.Tabindex, 6);


                        var ObjectAction = Result.Items.Add("ObjectAction", ComponentType.Data);
                        ObjectAction.Title = new AdvObjectPart(User.Title(Titles.Action));
                        ObjectAction.Value = new ActionResult(Row.ObjectAction);
                        ObjectAction.AddAttribute(ItemAttribute.Tabindex, 6);


                        var ResultType = Result.Items.Add("ResultType", ComponentType.Data);
                        // Titled with Titles.Type, like the DebugType line above, so two lines
                        // share a heading.
                        ResultType.Title = new AdvObjectPart(User.Title(Titles.Type));
                        ResultType.Value = new ActionResult(Row.ResultType.ToString());
                        ResultType.AddAttribute(ItemAttribute.Tabindex, 6);


                        var ConsoleText = Result.Items.Add("ConsoleText", ComponentType.Container);
                        ConsoleText.Title = new AdvObjectPart(User.Title(Titles.ConsoleText));
                        ConsoleText.Value = new ActionResult(Row.ConsoleText);
                        ConsoleText.Class.Append("sp-hn-4");

                        var Input = Result.Items.Add("Input", ComponentType.Container);
                        // Input and Result are serialised with SaveToJson, using DataType.Json and
                        // '"', before display. Input appears under the Titles.OldValue heading.
                        Input.Title = new AdvObjectPart(User.Title(Titles.OldValue));
                        Input.Value = new ActionResult(Row.Input.SaveToJson(DataType.Json, '"'));
                        Input.Class.Append("sp-hn-4");

                        var Result0 = Result.Items.Add("Result", ComponentType.Container);
                        Result0.Title = new AdvObjectPart(User.Title(Titles.Result));
                        Result0.Value = new ActionResult(Row.Result.SaveToJson(DataType.Json, '"'));
                        Result0.Class.Append("sp-hn-4");

                        var Message = Result.Items.Add("Message", ComponentType.Container);
                        Message.Title = new AdvObjectPart(User.Title(Titles.Message));
                        Message.Value = new ActionResult(Row.Message);
                        Message.Class.Append("sp-hn-4");

                        #endregion

                        return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
                    }
                    else
                        return UltraPage.ShowNote(User, RunOption, global::ResultType.NotFound, Titles.Debug, Messages.NotFound, new Enum[] { Suggestions.CheckAvailable }, string.Empty, string.Empty);
                }
                else
                    return UltraPage.ShowNote(User, RunOption, global::ResultType.NotFound, Titles.Debug, Messages.NotFound, new Enum[] { Suggestions.CheckAvailable }, string.Empty, string.Empty);
                #endregion
            }
        }
        else
        {
            #region ==== Note ====
            // Reached when ConsoleIndex is missing or does not parse as an int.
            return UltraPage.ShowNote(User, RunOption, global::ResultType.NotFound, Titles.Debug, Messages.NotFound, new Enum[] { Suggestions.CheckAvailable }, string.Empty, string.Empty);
            #endregion
        }
    }

    private static ActionResult Clear(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Clear is called only on the current user's entry, if one exists. The success notice
        // below is returned either way, so it also shows when there was nothing to clear.
        if (Application.Consoles != null && Application.Consoles[User.UserId] != null)
            Application.Consoles[User.UserId].Clear();

        // Returns a script notice rather than a compiled page, unlike the other builders here.
        return JavaScript.ShowNotice(User, LogType.Notice, Titles.Clear, Messages.OperationSuccessfuly, string.Empty, string.Empty);
    }
    #endregion
}
