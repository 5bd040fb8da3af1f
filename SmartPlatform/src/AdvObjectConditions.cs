/*
 * Turns request data and saved report filters into filter conditions; each condition carries a SQL
 * fragment, a URL parameter, a display title and a value. The main AdvObjectConditions constructor
 * merges the request detail with its encoded _FilterQuery and lets FilterData fill in values from
 * a stored ObjectFilters row. It then builds one condition per page item and one per object
 * parameter, skipping any whose Url already exists. FilterQuery, FilterUrl, FilterTitle and
 * FilterOrderBy render the collected conditions as query text, link, caption and sort. A condition
 * owns its BaseItem, and the collection owns its conditions and Filter; Dispose releases them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>
/// 報表項目的篩選條件
/// </summary>
public class AdvObjectCondition : Disposable
{
    /// <summary>
    /// 基礎資料
    /// </summary>
    public ObjectItem BaseItem { get; set; }
    /// <summary>
    /// 條件加上"and"文字
    /// </summary>
    public string Operation { get; set; } = "and";
    /// <summary>
    /// 條件
    /// </summary>
    public string Query { get; set; }
    /// <summary>
    /// 網址參數
    /// </summary>
    public string Url { get; set; }
    /// <summary>
    /// 顯示的標題
    /// </summary>
    public string Title { get; set; }
    /// <summary>
    /// 數值
    /// </summary>
    public string Value { get; set; }
    //=========================================================
    /// <summary>
    /// 報表項目的篩選條件
    /// </summary>
    /// <param name="BaseItem">基礎資料</param>
    /// <param name="Query">條件</param>
    /// <param name="Url">網址參數</param>
    /// <param name="Title">顯示的標題</param>
    /// <param name="Value">數值</param>
    /// <param name="Operation">條件加上"and"文字</param>
    public AdvObjectCondition(ObjectItem BaseItem, string Query, string Url, string Title, string Value, string Operation = "and")
    {
        this.BaseItem = BaseItem;
        this.Query = Query;
        this.Url = Url;
        this.Title = Title;
        this.Value = Value;
        // Operation keeps its default "and" when null or empty is passed, so every condition has a
        // joiner for FilterQuery and FilterTitle.
        if (!string.IsNullOrEmpty(Operation)) { this.Operation = Operation; };
    }
    /// <summary>
    /// 文字
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Returns the SQL fragment, not the title or the Url.
        return Query;
    }
    //------------------------------------
    #region " IDisposable Support "
    /// <summary>
    /// 釋放物件
    /// </summary>
    /// <param name="disposing">設定是否為呼叫或是建構函式呼叫</param>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // The condition owns BaseItem: disposing the condition disposes it too, so a BaseItem
            // must not be given to another condition that is still in use.
            if (disposing)
            {
                // Free any other managed objects here.
                if (BaseItem != null) { BaseItem.Dispose(); }
                BaseItem = null;
            }
            disposed = true;
        }
        // Base
        base.Dispose(true);
    }
    #endregion
}
/// <summary>
/// 報表項目的篩選條件
/// </summary>
public class AdvObjectConditions : Disposable
{
    /// <summary>
    /// 報表項目的篩選條件
    /// </summary>
    public DisposableList<AdvObjectCondition> Items = new DisposableList<AdvObjectCondition>();
    //=========================================================
    /// <summary>
    /// 篩選條件
    /// </summary>
    public JsonList Filter { get; set; } = new JsonArray();
    /// <summary>
    /// 排列條件
    /// </summary>
    public JsonItem OrderBy { get; set; }
    //=========================================================
    /// <summary>
    /// 報表項目的篩選條件
    /// </summary>
    public AdvObjectConditions()
    {
    }
    //=========================================================
    /// <summary>
    /// 報表項目的篩選條件
    /// </summary>
    /// <param name="User">使用者資料</param>
    /// <param name="RunOption">執行參數</param>
    /// <param name="Items">頁面顯示項目</param>
    /// <param name="DrawOption">報表顯示設定</param>
    /// <param name="DataRow">資料行</param>
    /// <param name="BaseDetail">來源資料</param>
    public AdvObjectConditions(AdvUser User, RunOption RunOption, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        //------------------------------------
        // 清除既有資料
        if (this.Items != null && this.Items.Count > 0)
        {
            this.Items.Clear();
        }
        //------------------------------------
        using (JsonList TempDetail = new JsonArray(BaseDetail))
        {
            //------------------------------------
            // 讀取字串資料
            if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("_FilterQuery"))
            {
                // Values encoded in _FilterQuery as a query string are merged only under names
                // that TempDetail does not already hold, so an explicit request value takes
                // precedence over the encoded one.
                using (JsonList BaseDetailFilter = Code.ParseQueryString(BaseDetail["_FilterQuery"].ToString()))
                {
                    foreach (JsonItem ji in BaseDetailFilter)
                    {
                        if (TempDetail.IsNull(ji.Name))
                        {
                            TempDetail.Add(new JsonItem(ji));
                        }
                    }
                }
            }
            //------------------------------------
            // 檢查條件物件
            if (RunOption.Object != null)
            {
                //------------------------------------
                // 讀取物件內容
                if (RunOption.Object.IsLoadObjectFilter)
                {
                    // Saved filter values are loaded into TempDetail before any condition is
                    // compiled, so the item and parameter steps below see them. With a report
                    // object this happens only when its IsLoadObjectFilter is set.
                    FilterData(User, RunOption, TempDetail, RunOption.Object.ObjectId);
                }
            }
            else if (RunOption.ActionItem != null)
            {
                // Without a report object, the action item's id selects the stored filter instead.
                // An id of 0 or less skips filter loading, and the returned message is not used.
                int ActionId = RunOption.ActionItem.GetActionId(User, RunOption, out ActionMessage _Message);
                if (ActionId > 0)
                {
                    //------------------------------------
                    // 讀取動作項目
                    FilterData(User, RunOption, TempDetail, ActionId);
                }
            }
            //------------------------------------
            // 讀取條件
            if (Items != null && Items.Count > 0)
            {
                // Items here is the constructor's ObjectItems parameter, not the field. Each entry
                // is cast to AdvObjectItem by the foreach and compiled against the merged
                // TempDetail.
                foreach (AdvObjectItem oi in Items)
                {
                    //------------------------------------
                    // 讀取條件
                    AdvObjectCondition Temp = ElementCompiler.Condition(User, RunOption, oi, DrawOption, DataRow, TempDetail);
                    if (Temp != null)
                    {
                        // The first condition for a Url is kept: a later one whose Url matches
                        // ignoring case is dropped, and two empty Urls count as a match.
                        if (GetByUrl(Temp.Url) == null) { this.Items.Add(Temp); }
                    }
                }
            }
            //------------------------------------
            // 讀取物件設定參數
            if (RunOption.Object != null && RunOption.Object.Parameters != null && RunOption.Object.Parameters.Count > 0)
            {
                foreach (AdvObjectParameter op in RunOption.Object.Parameters)
                {
                    string ParameterValue = null;
                    //------------------------------------
                    // 讀取參數內容
                    if (Code.CheckShortCode(op.ParameterValue))
                    {
                        // A short-code value is compiled against TempDetail, and the compiled text
                        // is used as the value directly.
                        ParameterValue = ShortCodes.Compile(User, RunOption, op.ParameterValue, null, TempDetail);
                    }
                    else
                    {
                        // Otherwise ParameterValue names the detail field to read, falling back to
                        // ParameterName when empty. A parameter named Year with value FiscalYear
                        // reads FiscalYear, while the Url below still uses Year.
                        string ParameterName = op.ParameterName;
                        if (!string.IsNullOrEmpty(op.ParameterValue))
                        {
                            ParameterName = op.ParameterValue;
                        }
                        JsonItem ji = RunOption.SelectDetail(ParameterName, DataRow, TempDetail);
                        if (ji != null)
                        {
                            if (ji.FieldType == FieldType.date || ji.FieldType == FieldType.datetime)
                            {
                                // Date and datetime fields are parsed again and rewritten in the
                                // user's zone and calendar. If parsing fails, ParameterValue stays
                                // null and the parameter adds no condition.
                                if (AdvDate.TryParse(User, RunOption, CalendarType.DotNet, ji.ToString(), out DateTime ValueDate))
                                {
                                    ParameterValue = AdvDate.ToString(User.Zone, User.CalendarType(RunOption), ValueDate, false);
                                }
                            }
                            else
                            {
                                ParameterValue = ji.ToString();
                            }
                        }
                    }
                    if (ParameterValue != null)
                    {
                        // Parameter Year with value 2 gives Url "Year=2". The title is Year, the
                        // text Code.ConditionTitle returns for "=", and 2, separated by spaces.
                        // Query is empty, so the condition appears in FilterUrl and FilterTitle
                        // but adds nothing to FilterQuery.
                        string _Url = op.ParameterName + "=" + ParameterValue;
                        //------------------------------------
                        // 顯示項目
                        string _Title = "";
                        if (!string.IsNullOrEmpty(op.ParameterName))
                        {
                            _Title = op.ParameterName + " " + Code.ConditionTitle(User, "=") + " " + ParameterValue;
                        }
                        //------------------------------------
                        // 檢查項目
                        if (GetByUrl(_Url) == null)
                        {
                            this.Items.Add(new AdvObjectCondition(null, "", _Url, _Title, ParameterValue, "and"));
                        }
                    }
                }
            }
        }
        //------------------------------------
        // 找排列順序
        OrderBy = RunOption.SelectDetail("OrderBy", null, BaseDetail);
        // The sort is looked up in BaseDetail rather than TempDetail. _FilterOrder is used only
        // when no OrderBy entry is found.
        if (OrderBy == null && BaseDetail != null && !BaseDetail.IsNullOrEmpty("_FilterOrder"))
        {
            OrderBy = new JsonItem("OrderBy", BaseDetail.Get("_FilterOrder"));
        }
    }
    //=========================================================
    /// <summary>
    /// 搜尋網址
    /// </summary>
    /// <param name="Url"></param>
    /// <returns></returns>
    public AdvObjectCondition GetByUrl(string Url)
    {
        if (Items != null && Items.Count > 0)
        {
            // The comparison ignores case and skips null Urls, so a null Url never matches, while
            // an empty Url matches another empty one.
            return Items.Find(x => x != null && x.Url != null && string.Equals(x.Url, Url, StringComparison.OrdinalIgnoreCase));
        }
        return null;
    }
    //=========================================================
    /// <summary>
    /// 提供的項目
    /// </summary>
    /// <param name="advObjectCondition"></param>
    /// <returns></returns>
    public AdvObjectCondition Add(AdvObjectCondition advObjectCondition)
    {
        if (advObjectCondition != null)
        {
            // Null is ignored and returned as is; unlike the constructor, this overload makes no
            // duplicate-Url check.
            Items.Add(advObjectCondition);
        }
        return advObjectCondition;
    }
    /// <summary>
    /// 提供的項目
    /// </summary>
    /// <param name="Query"></param>
    /// <returns></returns>
    public AdvObjectCondition Add(string Query)
    {
        // Adds a raw SQL fragment with empty Url, title and value, so it contributes only to
        // FilterQuery.
        AdvObjectCondition Base = new AdvObjectCondition(null, Query, "", "", "", "and");
        Items.Add(Base);
        return Base;
    }
    //=========================================================
    /// <summary>
    /// 提供的項目
    /// </summary>
    /// <returns></returns>
    public AdvObjectCondition Add(AdvUser User, RunOption RunOption, string FieldName, object FieldValue, FieldType FieldType, string Condition = "and")
    {
        ActionResult result = new ActionResult(ResultType.Successful);
        // An operator of "and", in any case, means none was given, which selects each field type's
        // default below.
        if (string.Equals(Condition, "and", StringComparison.OrdinalIgnoreCase)) { Condition = null; }
        if (FieldType == FieldType.date || FieldType == FieldType.datetime)
        {
            if (string.IsNullOrEmpty(Condition)) { Condition = "="; }
            // The date is parsed in the user's calendar and written as yyyy/MM/dd, so the SQL text
            // does not depend on the user's display format.
            string CheckDateTime = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), FieldValue.ToString(), out _).ToString("yyyy/MM/dd");
            result.Append("(" + FieldName + Condition + "'" + CheckDateTime + "')");
        }
        else if (FieldType == FieldType.number)
        {
            if (string.IsNullOrEmpty(Condition)) { Condition = "="; }
            // Parsing uses the invariant culture and falls back to 0 on failure. FieldName Qty
            // with value "12.50" and no operator appends (Qty=12.50); value "abc" appends (Qty=0).
            decimal.TryParse(Convert.ToString(FieldValue, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal NumberValue);
            result.Append("(" + FieldName + Condition + NumberValue.ToString(CultureInfo.InvariantCulture) + ")");
        }
        else if (FieldType == FieldType.check)
        {
            // Check fields ignore the operator and become =1 or =0, depending on
            // Code.CheckBoolean.
            if (Code.CheckBoolean(FieldValue.ToString()))
            {
                result.Append("(" + FieldName + "=1)");
            }
            else
            {
                result.Append("(" + FieldName + "=0)");
            }
        }
        else if (!string.IsNullOrEmpty(Condition))
        {
            // Text with an explicit operator is quoted as an N'' literal with single quotes
            // doubled, so it's becomes N'it''s'.
            result.Append("(" + FieldName + Condition + "N'" + Convert.ToString(FieldValue).Replace("'", "''") + "')");
        }
        else
        {
            // With no operator, text becomes a keyword search. Spaces turn into +, and the value
            // is split on +, so "red box" gives the words red and box. Each word gets its own LIKE
            // clause, with "or" appended between clauses, and the group is wrapped in one more
            // pair of parentheses.
            FieldValue = FieldValue.ToString().Replace(" ", "+");
            string[] WordList = FieldValue.ToString().Split('+');
            ActionResult or = new ActionResult(ResultType.Successful);
            for (int i = 0; i < WordList.Length; i++)
            {
                if (!or.IsNullOrEmpty()) { or.Append("or"); }
                // Quotes are doubled, and [, % and _ are bracketed so they match literally inside
                // LIKE. For FieldName Name, the word red becomes (Name like N'%red%').
                or.Append("(" + FieldName + " like N'%" + WordList[i].Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%')");
            }
            result.Append("(" + or + ")");
        }
        // Value receives the operator string: "=" for dates and numbers given none, or null for
        // check and keyword fields given none. Url stays empty, so the condition is left out of
        // FilterUrl.
        AdvObjectCondition Base = new AdvObjectCondition(null, result.ToString(), "", "", Condition, "and");
        Items.Add(Base);
        return Base;
    }
    //=========================================================
    /// <summary>
    /// 提供的項目
    /// </summary>
    /// <param name="User">使用者資料</param>
    /// <param name="RunOption">執行參數</param>
    /// <param name="BaseDetail">來源資料</param>
    /// <param name="ObjectId">報表編號索引</param>
    /// <returns></returns>
    public bool FilterData(AdvUser User, RunOption RunOption, JsonList BaseDetail, int ObjectId)
    {
        // By default the object's row marked FilterDefault=1 is used. An ObjectFilterId in the
        // detail selects that row instead and switches the loop below to overwrite mode. A
        // non-numeric id parses to 0.
        bool Default = true;
        string FilterDefault = "and(FilterDefault=1)";
        JsonItem ji = RunOption.SelectDetail("ObjectFilterId", null, BaseDetail);
        if (ji != null)
        {
            Default = false;
            int.TryParse(ji.ToString(), out int FilterId);
            FilterDefault = "and(ObjectFilterId=" + FilterId + ")";
        }
        // Only the first ObjectFilters row for the object that is not deleted is read. Both ids
        // are integers, so they add only digits to the SQL text.
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        using (AdvData data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from ObjectFilters where (ObjectId=" + ObjectId + ")" + FilterDefault + "and(Deleted=0)"))
        {
            if (data.Read())
            {
                // FilterValue holds JSON whose Filter node lists entries; only the first child of
                // each entry, its name and value, is used.
                JsonList FilterValues = JsonParser.Parser(data["FilterValue"].ToString(), User.NumberFormat(RunOption), out ActionMessage _Message);
                try
                {
                    JsonItem Filter = FilterValues["Filter"];
                    if (Filter != null && Filter.Items != null)
                    {
                        for (int iRow = 0; iRow < Filter.Items.Count; iRow++)
                        {
                            JsonItem cn = Filter.Items[iRow];
                            if (cn != null && cn.Items != null && Filter.Items[iRow].Items[0] != null)
                            {
                                JsonItem ci = RunOption.SelectDetail(cn.Items[0].Name, null, BaseDetail);
                                // In default mode, an existing detail field is filled only when it
                                // is empty, so request values are kept. Otherwise, including a
                                // field missing from the detail in default mode, the saved value
                                // is added or replaces the current one.
                                if (Default && ci != null)
                                {
                                    if (string.IsNullOrEmpty(ci.ToString()))
                                    {
                                        ci.Value = cn.Items[0].ToString();
                                    }
                                }
                                else
                                {
                                    BaseDetail.AddReplace(cn.Items[0].Name, cn.Items[0].ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        string ObjectTitle = string.Empty;
                        if (RunOption.Object != null) { ObjectTitle = RunOption.Object.ObjectTitle.ToString(); }
                        // A row without a usable Filter node is logged as a parse warning and
                        // leaves BaseDetail unchanged.
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.Attention, Application.Title(Titles.Filter), Application.Message(Messages.ErrorParserFilter), Application.Title(Titles.ObjectName) + ":" + ObjectTitle + " " + Application.Title(Titles.Filter) + ":" + ji);
                    }
                }
                finally
                {
                    // The parsed list is disposed even when an entry throws.
                    if (FilterValues != null) { FilterValues.Dispose(); }
                }
            }
            else if (ji != null)
            {
                string ObjectTitle = string.Empty;
                if (RunOption.Object != null) { ObjectTitle = RunOption.Object.ObjectTitle.ToString(); }
                // A missing row is logged only when a specific filter id was requested; a missing
                // default filter is not reported.
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Attention, Application.Title(Titles.Filter), Application.Message(Messages.ErrorFindFilter), Application.Title(Titles.ObjectName) + ":" + ObjectTitle + " " + Application.Title(Titles.Filter) + ":" + ji);
            }
        }
        // Always returns true, whether or not a row was found or applied.
        return true;
    }
    /// <summary>
    /// 轉換為搜尋條件文字
    /// </summary>
    /// <returns></returns>
    public string FilterTitle(AdvUser User)
    {
        using (ActionResult result = new ActionResult(ResultType.Successful))
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectCondition Condition in Items)
                {
                    // Conditions without a title are skipped. Each later title is preceded by its
                    // Operation word translated through User.Language, so titles A and B give A,
                    // the translated word, then B, separated by spaces.
                    if (!string.IsNullOrEmpty(Condition.Title))
                    {
                        if (result.IsNullOrEmpty())
                        {
                            result.Append(Condition.Title);
                        }
                        else
                        {
                            result.Append(" " + User.Language.GetString(Condition.Operation) + " " + Condition.Title);
                        }
                    }
                }
            }
            return result.ToString();
        }
    }
    //=========================================================
    /// <summary>
    /// 轉換為搜尋條件文字
    /// </summary>
    /// <returns></returns>
    public string FilterUrl(bool HasOrderBy = true)
    {
        StringBuilder result = new StringBuilder();
        if (Items != null && Items.Count > 0)
        {
            foreach (AdvObjectCondition Condition in Items)
            {
                // The first Url gets a ? prefix and the rest get &, so a=1 and b=2 give ?a=1&b=2.
                // OrderBy is then appended as one more parameter unless HasOrderBy is false.
                if (!string.IsNullOrEmpty(Condition.Url))
                {
                    if (string.IsNullOrEmpty(result.ToString()))
                    {
                        result.Append("?" + Condition.Url);
                    }
                    else
                    {
                        result.Append("&" + Condition.Url);
                    }
                }
            }
        }
        if (HasOrderBy && OrderBy != null)
        {
            if (string.IsNullOrEmpty(result.ToString()))
            {
                result.Append("?OrderBy=" + OrderBy);
            }
            else
            {
                result.Append("&OrderBy=" + OrderBy);
            }
        }
        return result.ToString();
    }
    //=========================================================
    /// <summary>
    /// 轉換為搜尋條件文字
    /// </summary>
    /// <returns></returns>
    public string FilterQuery
    {
        get
        {
            StringBuilder result = new StringBuilder();
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectCondition Condition in Items)
                {
                    if (!string.IsNullOrEmpty(Condition.Query))
                    {
                        if (string.IsNullOrEmpty(result.ToString()))
                        {
                            result.Append(Condition.Query);
                        }
                        else
                        {
                            // Operation is joined with no spaces, which relies on each Query being
                            // wrapped in parentheses: (A=1) and (B=2) give (A=1)and(B=2).
                            // Conditions with an empty Query, such as parameter conditions, are
                            // left out.
                            result.Append(Condition.Operation + Condition.Query);
                        }
                    }
                }
            }
            return result.ToString();
        }
    }
    /// <summary>
    /// 轉換為排列文字
    /// </summary>
    /// <returns></returns>
    public string FilterOrderBy
    {
        get
        {
            if (OrderBy != null)
            {
                return OrderBy.ToString();
            }
            return string.Empty;
        }
    }
    //=========================================================
    /// <summary>
    /// 轉換為搜尋條件文字
    /// </summary>
    /// <returns></returns>
    public string FilterNotEmpty()
    {
        using (ActionResult result = new ActionResult(ResultType.Successful))
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectCondition Condition in Items)
                {
                    // Unlike FilterUrl, every Url, including the first, is appended with a leading
                    // &, and OrderBy is not added.
                    if (!string.IsNullOrEmpty(Condition.Url))
                    {
                        result.Append("&" + Condition.Url);
                    }
                }
            }
            return result.ToString();
        }
    }
    //------------------------------------
    #region " IDisposable Support "
    /// <summary>
    /// 釋放物件
    /// </summary>
    /// <param name="disposing">設定是否為呼叫或是建構函式呼叫</param>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // Free any other managed objects here.
                if (Items != null)
                {
                    // Both owned members are disposed and nulled; OrderBy is left as it is.
                    Items.Dispose();
                    Items = null;
                }
                if (Filter != null)
                {
                    Filter.Dispose();
                    Filter = null;
                }
                //------------------------------------
            }
            disposed = true;
        }
        // Base
        base.Dispose(true);
    }
    #endregion
}
