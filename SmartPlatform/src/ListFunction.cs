/*
 * Registers a set of list-producing functions with Application.WhileFunctions and implements each
 * one. Every function shares one signature: the caller's user and RunOption, the positional
 * parameter list Detail, an optional incoming AdvData, the current DataRow and BaseDetail. Each
 * returns an AdvData whose SqlResult.ResultType tells the caller what happened. Parameters are
 * read by position, either raw with FunctionBase.GetParam or evaluated with FunctionBase.GetValue,
 * and some are compiled further through the private Compile helper or ShortCodes. Most functions
 * catch exceptions, log them with Application.Savelog and return an Error result with code -1.
 * Initial must run before any of these names can be found in WhileFunctions.
 */
#region Imports

using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
#endregion


public static class ListFunction
{
    /// <summary>
    /// Adds one entry per function: the name scripts call, the delegate to run, the parameter names
    /// in the order the method reads them by index, and a description. Calling it a second time
    /// depends on how AddWhile handles a name that is already registered.
    /// </summary>
    public static void Initial()
    {
        // Count reads index 0 as the row count and index 1 as the first index, matching "*Count"
        // and "start".
        Application.WhileFunctions.AddWhile("Count", Count, 
        		new string[] {
        				"*Count",
        				"start"
        		},
        		"Create List Data");
        Application.WhileFunctions.AddWhile("List", List, 
        		new string[] {
        				"*Name"
        		},
        		"Use Platform List(Color,Group,..)");
        Application.WhileFunctions.AddWhile("Repository", Repository, 
        		new string[] {
        				"*Name"
        		},
        		"Use Repository List(Color,Group,..)");
        // Data reads Action at index 0 and Name at index 1, then Where, Sort, Group by and
        // GroupResult at indexes 2 to 5, in this same order.
        Application.WhileFunctions.AddWhile("Data", Data, 
        		new string[] {
        				"*Action",
        				"*Name",
        				"Where",
        				"Sort",
        				"Group by",
        				"GroupResult"
        		},
        		"Get Data From Object Option");
        Application.WhileFunctions.AddWhile("Run", Run, 
        		new string[] {
        				"*Action",
        				"Index"
        		},
        		"Get Data From Object Option By Index");
        // Select and Where are registered with an empty description, like Import, Split and Open's
        // neighbours that pass "".
        Application.WhileFunctions.AddWhile("Select", Select, 
        		new string[] {
        				"*Name",
        				"Parent",
        				"Nullable"
        		},
        		"");
        Application.WhileFunctions.AddWhile("Where", Where, 
        		new string[] {
        				"*Name",
        				"Where"
        		},
        		"");
        Application.WhileFunctions.AddWhile("Import", Import, new string[]
        		{
        				"FieldName"
        		},
        		"");
        // Table also accepts a leading Source name before Index when called with three parameters,
        // or with two when the first is not a number.
        Application.WhileFunctions.AddWhile("Table", Table, 
        		new string[] {
        				"*Index",
        				"Nullable"
        		},
        		"Get Data Table by Index");
        // The script name "Split" maps to the method SplitList, because this class already has
        // other members named after their script functions.
        Application.WhileFunctions.AddWhile("Split", SplitList, 
        		new string[] {
        				"*String",
        				"Separator"
        		},
        		"");
        Application.WhileFunctions.AddWhile("Columns", Columns, new string[]
        		{
        				"StartIndex",
        				"Count"
        		},
        		"List of Columns StartIndex Count");
        Application.WhileFunctions.AddWhile("Directory", Directory, new string[]
        		{
        				"Address"
        		},
        		"Get List of Special directory");
        Application.WhileFunctions.AddWhile("File", File, new string[]
        		{
        				"FileName"
        		},
        		"Get File Information");
        Application.WhileFunctions.AddWhile("Open", Open, 
        		new string[] {
        				"*FileName",
        				"Splitter",
        				"Scape row"
        		},
        		"Open File cvs and flat file");
        Application.WhileFunctions.AddWhile("Json", Json, 
        		new string[] {
        				"*json",
        				"ParentNames",
        				"Nullable"
        		},
        		"Open Json");
        Application.WhileFunctions.AddWhile("Pivot", Pivot, new string[]
        		{
        				"FieldName"
        		},
        		"Pivot Rotate Table");
        Application.WhileFunctions.AddWhile("Item", Item, new string[]
        		{
        				"ObjectItem"
        		},
        		"Object Item Id or Name");
        Application.WhileFunctions.AddWhile("Tree", Tree, new string[]
        		{
        				"ObjectItem"
        		},
        		"Convert Data to Tree");
        // Registered in lower case as "child", unlike the other names, while the method itself is
        // Child.
        Application.WhileFunctions.AddWhile("child", Child, new string[]
        		{
        				"ObjectItem"
        		},
        		"Get Child Data in Row");
    }
    
    #region Private
    
    /// <summary>
    /// Get Calendar Type By like jalali
    /// </summary>
    /// <param name="User">User Access</param>
    /// <param name="RunOption">RunOption</param>
    /// <param name="Type">calendar Type by name</param>
    /// <returns>Calendar Type</returns>
    private static CalendarType GetCalendarType(AdvUser User, RunOption RunOption, string Type)
    {
        switch(Type)
        {
            case "persian":
            case "jalali":
                return CalendarType.Jalali;
            case "arabic":
            case "hijri":
                return CalendarType.Hijri;
            case "":
                return User.CalendarType(RunOption);
            default:
                return CalendarType.Gregorian;
        }
    }
    /// <summary>
    /// Compile Function or Short Code
    /// </summary>
    /// <param name="User">User Access</param>
    /// <param name="RunOption">Run Option</param>
    /// <param name="Param">Function or Short Code</param>
    /// <param name="DataRow">Data Row</param>
    /// <param name="BaseDetail">Base Detail</param>
    /// <returns>Return Value</returns>
    private static string Compile(AdvUser User, RunOption RunOption, string Param, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Parentheses take priority: a value such as "Sum([a])" contains both kinds of bracket and
        // is run as a function, not as a short code. A value with neither pair comes back
        // unchanged.
        if (Param.Contains('(') && Param.Contains(')'))
        {
            Param = UltraCompiler.RunFunction(User, RunOption, null,null, Param, DataRow, BaseDetail, false);
        }else if (Param.Contains('[') && Param.Contains(']'))
        {
            Param = ShortCodes.Compile(User, RunOption, Param , DataRow, BaseDetail);
        }
        return Param;
    }
    #endregion
    public static AdvData Count(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // The count is evaluated by GetValue and then passed through Compile, so it may be a
        // literal, a short code or a function call.
        string Count = Compile(User, RunOption, FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  0, ""), DataRow, BaseDetail);
        int Start = 0;
     	// If the start text does not parse, TryParse leaves Start at 0. The default "0" applies
     	// when the parameter is absent.
     	int.TryParse(Compile(User, RunOption, FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  1, "0"), DataRow, BaseDetail), out Start);
     	// A start of -1 is treated the same as 0.
     	if(Start == -1) Start = 0;
        AdvData Result = new AdvData();
        try
        {
            int counts = 0;
            // counts becomes the exclusive end of the loop. Example: Count "3" and start "5" give
            // counts 8 and rows with index 5, 6 and 7. A count of zero or less gives an empty
            // table that is still marked Success.
            if (int.TryParse(Count, out counts))
            {
                counts += Start;
                for (int index = Start; index < counts; index++)
                {
                    AdvDataRow Row = new AdvDataRow();
                    Row.Add("index", index.ToString());
                    Result.Table.Add(Row);
                }
                Result.SqlResult.ResultType = ResultType.Success;
            }
            else
            {
                // A count that is not an integer is logged together with the input text and
                // returned as an Error result instead of an empty success.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Function, Messages.ErrorConvertData, Application.Title(Titles.Input) + ":" + Count);
                Result.SqlResult = new SqlResult(ResultType.Error, -1, Messages.ErrorConvertData.ToString());
            }
        }
        catch (Exception err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.Function, Messages.ErrorInParser, err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, err.Message);
        }
        return Result;
    }
    public static AdvData List(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // The name is read raw. Only a value wrapped fully in square brackets is compiled as a
        // short code; anything else is used as the list name.
        string Name = FunctionBase.GetParam(Detail, 0, "");
        if (Name.StartsWith("[") && Name.EndsWith("]"))
        {
            Name = ShortCodes.Compile(User, RunOption, Name, DataRow, BaseDetail);
        }
        // Reads from row 0 up to Application.MaxRowCount rows. The paging object is disposed once
        // GetData has returned.
        using (SqlPaging SqlPaging = new SqlPaging(0, Application.MaxRowCount))
        {
            return UltraData.GetData(User, RunOption, SqlPaging, Name, DataRow, Detail, BaseDetail);
        }
    }
    public static AdvData Repository(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // Same steps as List, but the lookup goes through UltraData.GetReposetory instead of
        // GetData.
        string Name = FunctionBase.GetParam(Detail, 0, "");
        if (Name.StartsWith("[") && Name.EndsWith("]"))
        {
            Name = ShortCodes.Compile(User, RunOption, Name, DataRow, BaseDetail);
        }
        using (SqlPaging SqlPaging = new SqlPaging(0, Application.MaxRowCount))
        {
            return UltraData.GetReposetory(User, RunOption, SqlPaging, Name, DataRow, Detail, BaseDetail);
        }
    }

    /// <summary>
    /// Filters the JSON items. Each item's child Items are tested against the condition text Base,
    /// and the items that pass are kept whole. A null Values list produces an empty result.
    /// </summary>
    private static AdvData Condition(AdvUser User, RunOption RunOption, string Base, JsonList Values, JsonList BaseDetail)
    {
        JsonList Result = new JsonArray();
        if (Values != null)
        {
            foreach (JsonItem Item in Values)
            {
                // The condition is parsed against the item's own Items, so the field names in Base
                // refer to that item's fields.
                if (ConditionCompiler.Parser(User, RunOption, Base, null, Item.Items))
                {
                    Result.Append(Item);
                }
            }
        }

        // The kept items are turned back into a table, using their count as the row limit.
        return JsonCompiler.ToData(User, RunOption, Result, Result.Count);
    }
    public static JsonList SortData(AdvUser User, RunOption RunOption, string Base, JsonList Data, JsonList BaseDetail)
    {
        return Data;
    }
    public static AdvData Data(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // Action is evaluated, but Name and the later Where, Sort and group parameters are read
        // raw with GetParam.
        string Action = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  0, "");
        string Name = FunctionBase.GetParam(Detail, 1, "");
        if (!string.IsNullOrEmpty(Action))
        {
            // A non-empty Action is run on the current object's options before the named detail is
            // selected.
            ObjectCompiler.RunObjectAction(User, RunOption, RunOption.Object.Options, Action, DataRow, BaseDetail, true, false);
        }
        AdvData result = new AdvData();
        try
        {
            // If the named detail is missing or has no Items, result stays the new empty AdvData
            // and is still marked Success below.
            JsonItem Json = RunOption.SelectDetail(Name, DataRow, BaseDetail);
            if (Json != null && Json.Items != null)
            {
                // An Embed detail holds the fields of one record, so its Items are wrapped in a
                // single unnamed entry to produce one row instead of one row per field.
                if (Json.Type == DataType.Embed)
                {
                    JsonList List=new JsonArray();
                    List.Add("", "").Items = Json.Items;
                    result = JsonCompiler.ToData(User, RunOption, List, List.Count);
                }
                else
                {
                    result = JsonCompiler.ToData(User, RunOption, Json.Items, Json.Items.Count);
                }
                // Each step rebuilds the result from result.ToDetail(), so Where filters the
                // converted rows, and Sort and Group by then work on what the filter kept.
                string Where = FunctionBase.GetParam(Detail, 2, "");
                if (!string.IsNullOrEmpty(Where))
                {
                    result = Condition(User, RunOption, Where, result.ToDetail(), BaseDetail);
                }
                string Sort = FunctionBase.GetParam(Detail, 3, "");
                if (!string.IsNullOrEmpty(Sort))
                {
                    using (JsonList JsonList = SortData(User, RunOption, Sort, result.ToDetail(), BaseDetail))
                    {
                        result = JsonCompiler.ToData(User, RunOption, JsonList, JsonList.Count);
                    }
                }
                string GroupName = FunctionBase.GetParam(Detail, 4, "");
                string GroupResult = FunctionBase.GetParam(Detail, 5, "");
                // Grouping runs only when both the group fields and the result expressions are
                // given. With just one of them, the data is left ungrouped.
                if (!string.IsNullOrEmpty(GroupName) && !string.IsNullOrEmpty(GroupResult))
                {
                    using (JsonList JsonList = GroupBy(User, RunOption, result.ToDetail(), GroupName, GroupResult, BaseDetail))
                    {
                        result = JsonCompiler.ToData(User, RunOption, JsonList, JsonList.Count);
                    }
                }
            }
            if (result != null)
            {
                result.SqlResult.ResultType = ResultType.Success;
            }
        }
        catch (Exception Exception)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.DataBase, Messages.ErrorConvertData, Exception.Message);
            // The error replaces only SqlResult, so whatever rows result already held are returned
            // with the Error status.
            result.SqlResult = new SqlResult(ResultType.Error, -1, Exception.Message);
        }
        return result;
    }
    public static AdvData Run(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // Index defaults to 0 and stays 0 when its text is not an integer.
        string Action = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  0, "");
        int Index = 0;
        if (int.TryParse(FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  1, "0"), out int i))
            Index = i;
        // An Action holding square brackets is compiled as a short code to get the real option
        // name.
        if (Action.Contains('[') && Action.Contains(']'))
        {
            Action = ShortCodes.Compile(User, RunOption, Action, DataRow, BaseDetail);
        }
        // Returns null rather than an empty AdvData when there is no current object or it has no
        // option with this name, so callers must handle null.
        if (RunOption.Object == null || !RunOption.Object.CheckOption(Action))
        {
            return null;
        }
        using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
        {
            // The option's text is compiled as a query, and only the table at Index is returned.
            // When Index is not below the table count, the result is null.
            AdvData Query = UltraData.Compile(User, RunOption, SqlOption, RunOption.Object.Options[Action].ToString(), DataRow, BaseDetail);
            if (Query != null && Query.Tables != null && Index < Query.Tables.Count)
                return new AdvData(Query.Tables[Index]);
        }
        return null;
    }
    public static AdvData Where(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        // Unlike Name, which is read raw, the condition is evaluated. An empty condition or a
        // missing detail returns an empty table marked Success.
        string Base = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  1, "");
        AdvData Result = new AdvData();
        try
        {
            JsonItem Json = RunOption.SelectDetail(Name, DataRow, BaseDetail);
            if (Json != null && Json.Items != null && !string.IsNullOrEmpty(Base))
            {
                Result = Condition(User, RunOption, Base, Json.Items, BaseDetail);
            }
            if (Result != null)
            {
                Result.SqlResult.ResultType = ResultType.Success;
            }
        }
        catch (Exception err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.DataBase, Messages.ErrorConvertData, err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, err.Message);
        }
        return Result;
    }
    /// <summary>
    /// Groups rows by the compiled values of GroupName's fields, separated by "|". Each output
    /// group gets each field's value under its alias, plus one running value per result
    /// expression. Example: GroupName "City as Town" and GroupResult "sum(Price) as
    /// Total|count(Id)" give the fields Town, Total and Result1 for each distinct city.
    /// </summary>
    public static JsonList GroupBy(AdvUser User, RunOption RunOption, JsonList Data, string GroupName, string GroupResult, JsonList BaseDetail)
    {
        JsonList Result = new JsonArray();
        {
            // Each "|"-separated field may carry an alias after "as ". Without one, the output
            // name is "Param" plus its position. Example: "City|Zone as Area" gives the output
            // names Param0 and Area.
            string[] Groups = GroupName.Split('|');
            string[] GroupReplace = new string[Groups.Length];
            for (int index = 0; index < Groups.Length; index++)
            {
                GroupReplace[index] = "Param" + index;
                if (Groups[index].Contains("as ", StringComparison.OrdinalIgnoreCase))
                {
                    // The alias is the text after "as ", and the field keeps the text before it,
                    // including any space before "as". That space is removed later by g.Trim().
                    GroupReplace[index] = Groups[index].Substring(Groups[index].IndexOf("as ", StringComparison.OrdinalIgnoreCase) + 3);
                    Groups[index] = Groups[index].Substring(0, Groups[index].IndexOf("as ", StringComparison.OrdinalIgnoreCase));
                }
            }
            // Result expressions are split in the same way, with "Result" plus the position as the
            // default name.
            string[] Results = GroupResult.Split('|');
            string[] ResultReplace = new string[Results.Length];
            for (int index = 0; index < Results.Length; index++)
            {
                ResultReplace[index] = "Result" + index;
                if (Results[index].Contains("as ", StringComparison.OrdinalIgnoreCase))
                {
                    ResultReplace[index] = Results[index].Substring(Results[index].IndexOf("as ", StringComparison.OrdinalIgnoreCase) + 3);
                    Results[index] = Results[index].Substring(0, Results[index].IndexOf("as ", StringComparison.OrdinalIgnoreCase));
                }
            }

            for (int index = 0; index < Data.Count; index++)
            {
                // Each group field, without its "as" part, is compiled as a short code against the
                // row, and the values are joined with "|" to form the group key.
                string[] GroupValues = Array.ConvertAll(Groups, g => ShortCodes.Compile(User, RunOption, "[" + g.Trim() + "]", new AdvDataRow("", Data[index].Items), BaseDetail));
                // The joined values also serve as the group's key in Result, so rows with the same
                // values for every group field fall into the same output entry.
                string GroupId = string.Join("|", GroupValues);
                JsonItem Group = Result.Add(GroupId, "");
                // Items is created only when the entry has none, so the values already accumulated
                // for the group are kept.
                if (Group.Items == null)
                {
                    Group.Items = new JsonArray();
                }
                // The group field values are written again for every row. They are the same for
                // every row that shares the key.
                for (int groupIndex = 0; groupIndex < GroupReplace.Length; groupIndex++)
                {
                    Group.Items.Add(GroupReplace[groupIndex], GroupValues[groupIndex]);
                }
                for (int groupIndex = 0; groupIndex < Results.Length; groupIndex++)
                {
                    decimal Value;
                    decimal ResultValue = 0;


                    // Reads the running total stored so far for this result, parsed with the
                    // user's number format. When there is nothing stored yet, ResultValue starts
                    // at 0.
                    if (Group.Items != null && Group.Items[ResultReplace[groupIndex]] != null)
                    {
                        AdvNumber.TryParse(User.NumberFormat(RunOption), Group.Items[ResultReplace[groupIndex]].ToString(), out ResultValue);
                    }
                    // A stored value of -1 is treated as 0 before anything is added to it.
                    if (ResultValue == -1)
                    {
                        ResultValue = 0;
                    }
                    // Only expressions shaped like name(argument) are computed. Anything without
                    // "(" is skipped and writes no value.
                    if (Results[groupIndex].Contains('('))
                    {
                        // The argument is cut from the lower-cased expression, its outer
                        // parentheses are removed, and it is wrapped in square brackets if it has
                        // none. Example: "sum(Price)" becomes the short code "[price]", which is
                        // compiled against the row.
                        string compile = Results[groupIndex].ToLower().Substring(Results[groupIndex].IndexOf('('));
                        if (compile.StartsWith('(') && compile.EndsWith(')'))
                            compile = compile.Substring(1, compile.Length - 2);
                        if (!compile.Contains('['))
                            compile = '[' + compile + ']';

                        // The function name is the lower-cased text before "(". Only "sum" and
                        // "count" are handled, and any other name leaves the value unchanged.
                        switch (Results[groupIndex].ToLower().Substring(0, Results[groupIndex].IndexOf('(')))
                        {
                            case "sum":
                                // The row's value is added to the running total and rounded to 2
                                // decimals. Example: 10.5 stored plus 2.257 gives 12.76. A row
                                // whose value does not parse adds nothing.
                                if (AdvNumber.TryParse(User.NumberFormat(RunOption), ShortCodes.Compile(User, RunOption, compile, new AdvDataRow("", Data[index].Items), BaseDetail), out Value))
                                    Group.Items.AddReplace(ResultReplace[groupIndex], (Math.Round(ResultValue + Value, 2)).ToString("G", User.NumberFormat(RunOption).Format));
                                break;
                            case "count":
                                // Count adds 1 per row in the group, whatever the argument. Three
                                // rows with the same key give 3.
                                Group.Items.AddReplace(ResultReplace[groupIndex], (ResultValue + 1).ToString("G", User.NumberFormat(RunOption).Format));
                                break;
                        }
                    }
                }
            }
            return Result;
        }
    }
    public static AdvData Import(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // The parameter is evaluated to get the detail name. The detail's text form is then parsed
        // as JSON, so a detail that holds JSON text becomes rows.
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        JsonItem Json = RunOption.SelectDetail(Name, DataRow, BaseDetail);
        AdvData Result = new AdvData();
        try
        {
            // A missing or empty detail returns an empty table marked Success.
            if (Json != null && !string.IsNullOrEmpty(Json.ToString()))
            {
                using (JsonList JsonList = JsonParser.Parser(Json.ToString(), User.NumberFormat(RunOption), out ActionMessage Message))
                {
                    Result = JsonCompiler.ToData(User, RunOption, JsonList, JsonList.Count);
                }
            }
            if (Result != null)
            {
                Result.SqlResult.ResultType = ResultType.Success;
            }
        }
        catch (Exception err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.DataBase, Messages.ErrorConvertData, err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, err.Message);
        }
        return Result;
    }
    public static AdvData Table(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data,AdvDataRow DataRow,JsonList BaseDetail)
    {
        //Source, Index, Nullable
        AdvData Result = new AdvData();
        try
        {
            string Source = "Global";
            string Nullable = "";
            bool NullableValue = false;
            // Three parameters are Source, Index and the nullable flag. Here and below, the
            // variable Nullable holds the index text, and NullableValue holds the flag.
            if (Detail.Count == 3)
            {
                Source = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "Global");
                Nullable = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
                NullableValue = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
            }
            else if (Detail.Count == 2)
            {
                // With two parameters, a numeric first value means Index and flag. Otherwise it
                // means Source and Index. Example: ("Orders", "1") reads table 1 from the source
                // "Orders".
                Nullable = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
                if (int.TryParse(Nullable, out int Counter))
                {
                    NullableValue = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "false"));
                }
                else
                {
                    Source = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "Global");
                    Nullable = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
                }
            }
            else
            {
                // With one parameter, or any other count, the first value is the index, and Source
                // stays "Global".
                Nullable = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
            }
            // An index that is not an integer skips both lookups, so the result stays empty.
            if (int.TryParse(Nullable, out int Index))
            {
                // Tables of the incoming Data come first. Only when that Data has no table at
                // Index is the named source in RunOption.Data used.
                if (Data != null && Data.Tables != null && Index < Data.Tables.Count)
                {
                    Result = new AdvData(Data.Tables[Index]);
                }
                else if (RunOption.Data != null)
                {
                    AdvData Table = null;
                    if (RunOption.Data != null)
                    {
                        Table = RunOption.Data[Source];
                    }
                    if (Table != null && Table.Tables != null && Index < Table.Tables.Count)
                    {
                        Result = new AdvData(Table.Tables[Index]);
                    }
                }
            }

            // An empty result is Success when the flag is true, and Empty otherwise. A non-empty
            // result keeps the status set by the AdvData constructor.
            if (Result.Empty())
            {
                if (NullableValue)
                {
                    Result.SqlResult.ResultType = ResultType.Success;
                }
                else
                {
                    Result.SqlResult.ResultType = ResultType.Empty;
                }
            }
            return Result;
        }
        catch (Exception Err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.DataBase, Messages.ErrorConvertData, Err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, Err.Message);
            return Result;
        }
    }
    public static AdvData SplitList(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // The value is evaluated and, if it holds square brackets, compiled again through Compile,
        // which may run it as a function if it also has parentheses.
        string Name = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  0, "");
        if (Name.Contains('[') && Name.Contains(']'))
        {
            Name = Compile(User, RunOption, Name, DataRow, BaseDetail);
        }
        AdvData Result = new AdvData();
        try
        {
            if (!string.IsNullOrEmpty(Name))
            {
                // The default separator is a comma. The two-character texts \n and \r are turned
                // into real newline and carriage-return characters.
                string Separator = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ",");
                if (Separator == "\\n")
                {
                    Separator = "\n";
                }
                if (Separator == "\\r")
                {
                    Separator = "\r";
                }
                if (!string.IsNullOrEmpty(Separator))
                {
                    // Only the first character of the separator is used: "; " splits on ';'.
                    // Example: "a, b,c" with the default gives the rows a, b and c after trimming.
                    string[] Values = Name.Split(Separator[0]);
                    for (int Index = 0; Index < Values.Length; Index++)
                    {
                        AdvDataRow Row = new AdvDataRow();
                        Row.Add("Item", Code.Trim(Values[Index]));
                        Result.Table.Add(Row);
                    }
                }
            }
            // An empty input gives a table with no rows that is still Success.
            Result.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, "", "", E.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, E.Message);
        }
        return Result;
    }
    public static AdvData Columns(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // The second parameter is registered as Count but is used as an exclusive end index. Text
        // that does not parse falls back to 0.
        string StartIndex = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  0, "0");
        string EndIndex = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  1, "0");
        if (!int.TryParse(StartIndex, out int Start))
            Start = 0;
        if (!int.TryParse(EndIndex, out int End))
            End = 0;
        AdvData Result = new AdvData();
        try
        {
            // A null or empty row produces an empty table marked Success.
            if (DataRow != null && DataRow.Count > 0)
            {
                if (DataRow.Columns != null)
                {
                    // An end of 0, or one past the last column, means up to the last column.
                    // Example: Start 1 and End 3 list the columns 1 and 2.
                    if (End == 0 || End > DataRow.Columns.Count)
                    {
                        End = DataRow.Columns.Count;
                    }
                    for (int index = Start; index < End; index++)
                    {
                        AdvDataRow ColumnRow = new AdvDataRow();
                        ColumnRow.Add("ColumnIndex", index.ToString());
                        // ColumnName and ColumnTitle both take the column name, and ColumnValue
                        // takes the row's value at that position.
                        ColumnRow.Add("ColumnName", DataRow.Columns[index]);
                        ColumnRow.Add("ColumnValue", DataRow[index]);
                        ColumnRow.Add("ColumnTitle", DataRow.Columns[index]);
                        // A value that is itself a row has each of its columns copied into the
                        // output row, next to the four fixed fields.
                        if (DataRow[index] != null && DataRow[index] is AdvDataRow)
                        {
                            AdvDataRow c = (AdvDataRow)DataRow[index];
                            foreach (string Key in c.Columns)
                            {
                                ColumnRow.Add(Key, c[Key]);
                            }
                        }
                        Result.Table.Add(ColumnRow);
                    }
                }
                else
                {
                    // Without column names, the range is limited by the row's count, and the name,
                    // value and title all take the value itself.
                    if (End == 0 || End > DataRow.Count)
                    {
                        End = DataRow.Count;
                    }
                    for (int index = Start; index < End; index++)
                    {
                        AdvDataRow ColumnRow = new AdvDataRow();
                        ColumnRow.Add("ColumnIndex", index.ToString());
                        ColumnRow.Add("ColumnName", DataRow[index]);
                        ColumnRow.Add("ColumnValue", DataRow[index]);
                        ColumnRow.Add("ColumnTitle", DataRow[index]);
                        if (DataRow[index] != null && DataRow[index] is AdvDataRow)
                        {
                            AdvDataRow c = (AdvDataRow)DataRow[index];
                            foreach (string Key in c.Columns)
                            {
                                ColumnRow.Add(Key, c[Key]);
                            }
                        }
                        Result.Table.Add(ColumnRow);
                    }
                }
            }
            if (Result != null)
            {
                Result.SqlResult.ResultType = ResultType.Success;
            }
        }
        catch (Exception err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.DataBase, Messages.ErrorConvertData, err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, err.Message);
        }
        return Result;
    }
    public static AdvData Directory(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // Listing a directory needs view access to the "ManageMedia" action. If that action is
        // missing or CanView is not true, a Forbidden result is returned before any parameter is
        // read.
        ActionItem ActionItem = Application.Actions[0, "ManageMedia"];
        if (ActionItem != null)
        {
            using (ProgramAccess ProgramAccess = ProgramAccessHandler.Load(User, RunOption, ActionItem))
            {
                if (ProgramAccess.CanView != true)
                {
                    Application.Savelog(User, RunOption, LogType.Access, ResultType.Error, Titles.File, Messages.ErrorNotAccess, RunOption.SaveToJson(User));
                    return new AdvData(ResultType.Forbidden, 0, User.Message(Messages.ErrorNotAccess));
                }
            }
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.Access, ResultType.Error, Titles.File, Messages.ErrorNotAccess, RunOption.SaveToJson(User));
            return new AdvData(ResultType.Forbidden, 0, User.Message(Messages.ErrorNotAccess));
        }
        string Address = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  0, "");
        AdvData Result = new AdvData();
        try
        {
            // The address is evaluated. A missing directory is logged but still returns an empty
            // table marked Success.
            if (Application.Files.DirectoryExists(User, RunOption, Address))
            {
                // Every file under the address is listed, across all subdirectories, and converted
                // into rows by BusinessFileHandler.ToData.
                using (AdvFiles C = Application.Files.Files(User, RunOption, Address, "*.*", System.IO.SearchOption.AllDirectories))
                {
                    if (C != null)
                    {
                        Result = BusinessFileHandler.ToData(User, RunOption, C);
                    }
                }
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.File, Messages.ErrorFindDirectory, "Dont find Path" + Address);
            }
            if (Result != null)
            {
                Result.SqlResult.ResultType = ResultType.Success;
            }
        }
        catch (Exception err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.File, Messages.ErrorInParser, err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, err.Message);
        }
        return Result;
    }
    public static AdvData File(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // Uses the same "ManageMedia" view check as Directory, but logs under the fixed title
        // "File Ultra Action".
        ActionItem ActionItem = Application.Actions[0, "ManageMedia"];
        if (ActionItem != null)
        {
            using (ProgramAccess ProgramAccess = ProgramAccessHandler.Load(User, RunOption, ActionItem))
            {
                if (ProgramAccess.CanView != true)
                {
                    Application.Savelog(User, RunOption, LogType.Access, ResultType.Error, "File Ultra Action", User.Message(Messages.ErrorNotAccess), "");
                    return new AdvData(ResultType.Forbidden, 0, User.Message(Messages.ErrorNotAccess));
                }
            }
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.Access, ResultType.Error, "File Ultra Action", User.Message(Messages.ErrorNotAccess), "");
            return new AdvData(ResultType.Forbidden, 0, User.Message(Messages.ErrorNotAccess));
        }
        string Address = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  0, "");
        AdvData Result = new AdvData();
        try
        {
            // A missing file is logged and returns an empty table marked Success. An existing file
            // gives one row with its name, extension, three timestamps and length.
            if (Application.Files.Exists(User, RunOption, Address))
            {
                using (AdvFile C = Application.Files.FileInfo(User, RunOption, Address))
                {
                    if (C != null)
                    {
                        AdvDataRow Column = new AdvDataRow();
                        Column.Add("Name", C.FileName);
                        Column.Add("Extension", C.Extension);
                        Column.Add("CreationTime", C.CreationTime);
                        Column.Add("AccessTime", C.LastAccessTime);
                        Column.Add("WriteTime", C.LastWriteTime);
                        Column.Add("Length", C.Length);
                        Result.Table.Add(Column);
                    }
                }
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.File, Messages.ErrorFindFile, Application.Title(Titles.FileName) + Address);
            }
            if (Result != null)
            {
                Result.SqlResult.ResultType = ResultType.Success;
            }
        }
        catch (Exception err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.File, Messages.ErrorInParser, err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, err.Message);
        }
        return Result;
    }
    public static AdvData Open(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // Only the file name and the row count are read without compiling. The splitter value is
        // evaluated and then compiled.
        string FileName = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  0, "");
        string Splitor = Compile(User, RunOption, FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  1, ""), DataRow, BaseDetail);
        if (!int.TryParse(FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  2, "0"), out int IgnoreRow))
            IgnoreRow = 0;
        using (AdvCsv CSV = new AdvCsv())
        {
            // Only the splitter's first character is used. An empty splitter keeps the default of
            // AdvCsv.
            if (!string.IsNullOrEmpty(Splitor))
            {
                CSV.Splitor = Splitor[0];
            }
            CSV.IgnoreRow = IgnoreRow;
            // The parameter registered as "Scape row" becomes IgnoreRow, with 0 when it is absent
            // or not a number. The parser is disposed after ParseFile returns.
            return CSV.ParseFile(User, RunOption, FileName);
        }
    }
    public static AdvData Select(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // The name is read raw and must pass Code.CheckName. The Parent column and the Nullable
        // flag are evaluated.
        string ItemRegex = FunctionBase.GetParam(Detail, 0, "");
        string Column = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  1, "");
        bool Nullable = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  2, ""));
        AdvData Result = new AdvData();
        try
        {
            if (Code.CheckName(ItemRegex))
            {
                JsonItem Item = RunOption.SelectDetail(ItemRegex, DataRow, BaseDetail);
                if (Item != null)
                {
                    if (Item.Items != null)
                    {
                        // When Parent names a child of the detail that has its own Items, that
                        // child list becomes the table. Otherwise the detail's whole Items list is
                        // used.
                        if (!string.IsNullOrEmpty(Column) && Item.Items[Column] != null && Item.Items[Column].Items != null)
                        {
                            Result = JsonCompiler.ToData(User, RunOption, Item.Items[Column].Items, Item.Items[Column].Items.Count);
                        }
                        else
                        {
                            Result = JsonCompiler.ToData(User, RunOption, Item.Items, Item.Items.Count);
                        }
                    }
                    else
                    {
                        // The status tells three failures apart: a detail with no Items gives
                        // EmptyNoContent, a missing detail gives Empty, and an invalid name gives
                        // NotAcceptable. A true Nullable turns each of them into Success with no
                        // rows.
                        if (Nullable)
                        {
                            Result.SqlResult.ResultType = ResultType.Success;
                        }
                        else
                        {
                            Result.SqlResult.ResultType = ResultType.EmptyNoContent;
                        }
                    }
                }
                else
                {
                    if (Nullable)
                    {
                        Result.SqlResult.ResultType = ResultType.Success;
                    }
                    else
                    {
                        Result.SqlResult.ResultType = ResultType.Empty;
                    }
                }
            }
            else
            {
                if (Nullable)
                {
                    Result.SqlResult.ResultType = ResultType.Success;
                }
                else
                {
                    Result.SqlResult.ResultType = ResultType.NotAcceptable;
                }
            }
        }
        catch (Exception err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.File, Messages.ErrorInParser, err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, err.Message);
        }
        return Result;
    }
    public static AdvData Json(AdvUser User, RunOption RunOption, JsonList Detail,AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        // The first parameter is read raw and decides the source of the JSON text.
        string ItemRegex = FunctionBase.GetParam(Detail, 0, "");
        string Column = FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  1, "");
        bool Nullable = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption,Detail, DataRow, BaseDetail,  2, ""));
        AdvData Result = new AdvData();
        try
        {
            string Value;
            // Text with square brackets is compiled as a short code, and the trimmed output is
            // used as the JSON text.
            if (ItemRegex.Contains('[') && ItemRegex.Contains(']'))
            {
                Value = Code.Trim(ShortCodes.Compile(User, RunOption, ItemRegex, DataRow, BaseDetail));
            }
            else if (Code.CheckName(ItemRegex))
            {
                // A valid name instead selects a detail and uses its trimmed text form. An unknown
                // name or an invalid one leaves Value null.
                JsonItem Item = RunOption.SelectDetail(ItemRegex, DataRow, BaseDetail);
                if (Item != null)
                {
                    Value = Code.Trim(Item.ToString());
                }
                else
                {
                    Value = null;
                }
            }
            else
            {
                Value = null;
            }
            // Parsing happens only when the text passes Code.CheckJson. Empty or non-JSON text
            // gives Success with Nullable, or EmptyNoContent without it.
            if (!string.IsNullOrEmpty(Value) && Code.CheckJson(Value))
            {
                using (JsonList Item = JsonParser.Parser(Value, User.NumberFormat(RunOption), out ActionMessage errMsg))
                {
                    if (Item != null)
                    {
                        // As in Select, a ParentNames value that names a child with Items narrows
                        // the table to that child's list.
                        if (!string.IsNullOrEmpty(Column) && Item[Column] != null && Item[Column].Items != null)
                        {
                            Result = JsonCompiler.ToData(User, RunOption, Item[Column].Items, Item[Column].Items.Count);
                        }
                        else
                        {
                            Result = JsonCompiler.ToData(User, RunOption, Item, Item.Count);
                        }
                        Result.SqlResult.ResultType = ResultType.Success;
                    }
                    else
                    {
                        if (Nullable)
                        {
                            Result.SqlResult.ResultType = ResultType.Success;
                        }
                        else
                        {
                            Result.SqlResult.ResultType = ResultType.EmptyNoContent;
                        }
                    }
                }
            }
            else if (Nullable)
            {
                Result.SqlResult.ResultType = ResultType.Success;
            }
            else
            {
                Result.SqlResult.ResultType = ResultType.EmptyNoContent;
            }
        }
        catch (Exception err)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Default, Titles.File, Messages.ErrorInParser, err.Message);
            Result.SqlResult = new SqlResult(ResultType.Error, -1, err.Message);
        }
        return Result;
    }
    public static AdvData Pivot(AdvUser User, RunOption RunOption, JsonList Detail, AdvData Data, AdvDataRow DataRow,JsonList BaseDetail)
    {
        return new AdvData();
    }
    public static AdvData Item(AdvUser User, RunOption RunOption, JsonList Detail, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ObjectItem = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        // The first parameter must be an integer id of an item in the current object. A
        // non-numeric id, an unknown id or no current object gives NoContent.
        if (RunOption.Object != null && int.TryParse(ObjectItem, out int Id))
        {
            var Item = RunOption.Object.Items.GetById(Id);
            if (Item != null)
            {
                using (SqlOption Query = new SqlOption(SqlSource.Program))
                {
                    // The item's Action text is compiled against the current row, and the
                    // resulting command is executed through the user's query object.
                    string Cmd = UltraCompiler.Compile(User, RunOption, Item.Action.ToString(), DataRow, BaseDetail, 0, false).ToString();
                    return User.Query(RunOption).ExecSQL(User, RunOption, Query, Cmd);
                }
            }
        }
        return new AdvData(ResultType.NoContent, 0, "");
    }
    public static AdvData Tree(AdvUser User, RunOption RunOption, JsonList Detail, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The id field name is read raw, and the parent field name is evaluated.
        string NameId = FunctionBase.GetParam(Detail, 0, "");
        string ParentNameId = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        // Without incoming data, the global data of RunOption is converted instead.
        if (Data == null)
        {
            Data = RunOption.Data.Global();
        }
        if (Data != null)
        {
            // DataHandler.ToTree builds the tree from the two field names. Its shape depends on
            // that helper.
            return DataHandler.ToTree(Data, NameId, ParentNameId);
        }
        return new AdvData(ResultType.NoContent, 0, "");
    }
    public static AdvData Child(AdvUser User, RunOption RunOption, JsonList Detail, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Returns the current row's Detail as the result, or NoContent when the row has no Detail.
        if (DataRow.Detail != null) return new AdvData(DataRow.Detail);
        return new AdvData(ResultType.NoContent, 0, "");
    }
}
