/*
 * Renders a chart page for an object, or a grid when the object carries a template value. After
 * the shared load and action step, each object item whose value appears in the request detail
 * becomes a WHERE clause. The object's query then runs in one of two ways: as an "exec" call, or
 * as a select that gets those clauses and paging added. Rows either feed a chart, with labels from
 * the first item and values from the second, or are compiled through the ObjectValue template as a
 * grid. OnExit actions run before the header and body are wrapped by UltraPage.Show.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SmartPlatform.UltraDesign
{
    /// <summary>
    /// Object Chart Class
    /// </summary>
    public static class ObjectPageChart
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            string LayoutLocation;
            // A non-null result from LoadAndAction ends drawing here and is returned as is.
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out LayoutLocation);
            if (Result != null)
                return Result;


            //Page Header
            using (ActionResult Out = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                // AllItem holds the body, either the chart or the grid, and is appended after the
                // page header at the end.
                ActionResult AllItem = new ActionResult(ResultType.Result200);
                string Type = "Bar";
                // Type defaults to "Bar". It is lowercased at the switch below, so "PIE" selects
                // pie, and an unrecognised name adds no _ChartType attribute at all.
                if (RunOption.CheckAttribute(ObjectAttribute.ChartType))
                {
                    Type = RunOption.GetAttribute(ObjectAttribute.ChartType);
                }

                // Var gathers one parenthesised clause per filled item, joined by "and". Url
                // gathers the same filters as "&FieldName=value" pairs.
                ActionResult Var = new ActionResult(ResultType.Result200);
                ActionResult Url = new ActionResult(ResultType.Result200);
                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                {
                    foreach (AdvObjectItem Item in RunOption.Object.Items)
                    {
                        // Only items with a non-empty value in the request detail add a clause;
                        // items without a value are skipped entirely.
                        JsonItem value = RunOption.SelectDetail(Item.ToString(), null, BaseDetail.GetList());
                        if (value != null && !string.IsNullOrEmpty(value.ToString()))
                        {
                            if (!Var.IsNullOrEmpty())
                                Var.Append("and");
                            // The operator defaults to "=". An item's Condition attribute supplies
                            // the operator text that is placed between the field name and the
                            // value.
                            string Condition = "=";
                            if (Item.CheckAttribute(ItemAttribute.Condition))
                            {
                                Condition = Item.GetAttribute(ItemAttribute.Condition);
                            }

                            if (Code.IsDateTime(Item.FieldType))
                            {
                                // For date fields, single quotes in the value are doubled, so
                                // O'Neil becomes 'O''Neil'.
                                Var.Append("(" + Item.FieldName + Condition + "'" + value.ToString().Replace("'", "''") + "')");
                            }
                            else if (Code.IsNumber(Item.FieldType))
                            {
                                decimal Number;
                                // Numbers are parsed with the invariant culture and
                                // NumberStyles.Number and written back out the same way, so
                                // "1,250.5" becomes 1250.5. A value that cannot be parsed adds
                                // (1=0), so the filter matches no rows instead of being dropped.
                                if (decimal.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out Number))
                                    Var.Append("(" + Item.FieldName + Condition + Number.ToString(CultureInfo.InvariantCulture) + ")");
                                else
                                    Var.Append("(1=0)");
                            }
                            else
                            {
                                // For text fields, an explicit Condition quotes the value through
                                // Code.Quote with an N prefix. Without one, a substring match is
                                // used: field Name with value ab gives (Name like N'%ab%').
                                if (Item.CheckAttribute(ItemAttribute.Condition))
                                {
                                    Var.Append("(" + Item.FieldName + Condition + "N" + Code.Quote(value.ToString(), "'") + ")");
                                }
                                else
                                {
                                    Var.Append("(" + Item.FieldName + " like N'%" + value.ToString().Replace("'", "''") + "%')");
                                }
                            }

                            Url.Append("&" + Item.FieldName + "=" + value.ToString());
                        }
                    }
                }

                // ======================= پارامتر های استخراج اطلاعات =========================
                int Page = 0;
                // Page stays 0 when it is absent. When it is not numeric, int.TryParse also leaves
                // it at 0.
                JsonItem BasePage = RunOption.SelectDetail("Page", null, BaseDetail.GetList());
                if (BasePage != null)
                {
                    int.TryParse(BasePage.ToString(), out Page);
                }
                string OrderBy = "";
                JsonItem BaseOrderBy = RunOption.SelectDetail("OrderBy", null, BaseDetail.GetList());
                // OrderBy is taken only when it is an optional leading minus followed by word
                // characters, dots or brackets. "-Price" gives " Order by Price desc" and
                // "[t].Name" gives " Order by [t].Name"; any other text leaves OrderBy empty.
                if (BaseOrderBy != null && Regex.IsMatch(BaseOrderBy.ToString(), @"^-?[\w\.\[\]]+$"))
                {
                    if (BaseOrderBy.ToString().StartsWith("-"))
                        OrderBy = " Order by " + BaseOrderBy.ToString().Substring(1) + " desc";
                    else
                        OrderBy = " Order by " + BaseOrderBy.ToString();
                }

                // ======================= استخراج اطلاعات =========================
                AdvData Row = null;
                // Row stays null when the object has no query; the chart and grid steps below must
                // accept that.
                string Query = RunOption.Object.ObjectQuery;
                if (!string.IsNullOrEmpty(Query))
                {
                    // Any query containing "exec " in any case is compiled for shortcodes and run
                    // directly through ExecSQL. It gets no item filter, no paging and no ordering.
                    if (Query.ToLower().IndexOf("exec ") > -1)
                    {
                        Query = ShortCodes.Compile(User, RunOption, Query, null, BaseDetail.GetList());
                        using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
                        {
                            Row = User.Query(RunOption).ExecSQL(User, RunOption, SqlOption, Query);
                        }
                    }
                    else
                    {
                        if (Query.ToLower().IndexOf("select ") == -1)
                        {
                            // A query with no "select " is treated as a table name. "Products"
                            // with OrderBy "-Price" becomes "Select top 100 * from Products where
                            // (Deleted=0)  Order by Price desc". OrderBy is applied only on this
                            // path.
                            Query = "Select top 100 * from " + Query + " where (Deleted=0) " + OrderBy;
                        }

                        // The whole query is lowercased before shortcode compilation, including
                        // any literals it contains.
                        Query = ShortCodes.Compile(User, RunOption, Query.ToLower(), null, BaseDetail.GetList());
                        if (!Var.IsNullOrEmpty())
                        {
                            // AddFilter merges the collected item clauses into the query text.
                            Query = ObjectControl.AddFilter(Query, Var.ToString());
                        }

                        // اجرای فرمان دستوری مورد نظر
                        using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
                        {
                            // Paging uses the requested Page and Application.MaxRowCount as the
                            // page size.
                            using (SqlPaging SqlPaging = new SqlPaging(Page, Application.MaxRowCount))
                            {
                                Row = UltraData.Compile(User, RunOption, SqlOption, SqlPaging, Query, null, BaseDetail.GetList());
                            }
                        }
                    }
                }
                Var = new ActionResult(ResultType.Result200);

                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                {
                    foreach (AdvObjectItem Item in RunOption.Object.Items)
                    {
                        // Items located in "search", compared without regard to case, get an empty
                        // choice with a blank title and a blank value.
                        if (string.Equals(Item.GetAttribute(ItemAttribute.Location), "search", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.AddAttribute(ItemAttribute.EmptyOption, true);
                            Item.AddAttribute(ItemAttribute.EmptyTitle, "");
                            Item.AddAttribute(ItemAttribute.EmptyValue, "");
                        }
                    }
                }

                // An empty ObjectValue selects the chart path. Otherwise ObjectValue is used as a
                // grid template over the same rows.
                if (RunOption.Object.ObjectValue.Length == 0)
                {
                    using (JsonList JsonList = new JsonArray())
                    {
                        // Each row adds one entry whose value comes from item 1 and whose _Title
                        // comes from item 0. With items [Month, Total], the row (Jan, 40) gives
                        // "40" titled "Jan". With fewer than two items or no rows, the chart gets
                        // an empty list.
                        if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 1 && Row != null)
                        {
                            while (Row.Read())
                            {
                                JsonList.Append("", Row[RunOption.Object.Items[1].ItemName].ToString()).AddAttribute("_Title", Row[RunOption.Object.Items[0].ItemName].ToString());
                            }
                        }
                        using (AdvObjectItem Chart = new AdvObjectItem("Chart", ComponentType.Chart))
                        {
                            // The list count is passed along with the list when converting to
                            // chart data.
                            Chart.Data = JsonCompiler.ToData(User, RunOption, JsonList, JsonList.Count);
                            Chart.Title = new AdvObjectPart(RunOption.Object.ObjectTitle);
                            switch (Type.ToLower())
                            {
                                case "line":
                                    Chart.AddAttribute(ItemAttribute._ChartType, HtmlChartType.Line.ToString());
                                    break;
                                case "bar":
                                    Chart.AddAttribute(ItemAttribute._ChartType, HtmlChartType.Bar.ToString());
                                    break;
                                case "pie":
                                    Chart.AddAttribute(ItemAttribute._ChartType, HtmlChartType.Pie.ToString());
                                    break;
                                case "radar":
                                    Chart.AddAttribute(ItemAttribute._ChartType, HtmlChartType.Radar.ToString());
                                    break;
                                case "polar":
                                    Chart.AddAttribute(ItemAttribute._ChartType, HtmlChartType.Polar.ToString());
                                    break;
                                case "doughnut":
                                    Chart.AddAttribute(ItemAttribute._ChartType, HtmlChartType.Doughnut.ToString());
                                    break;
                            }
                            AllItem.Append(ElementCompiler.Compile(User, RunOption, Chart, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }
                }
                else
                {
                    // The grid takes ObjectValue as its template and the object's column and row
                    // counts; the two trailing zeros are passed as given.
                    using (Ultra Grid = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount, 0, 0))
                    {
                        using (ActionResult Result1 = Grid.Compile(User, RunOption, Row, null, BaseDetail.GetList()))
                        {
                            AllItem.Append(Result1);
                        }
                    }
                }

                // OnExit runs after the body is built but before it is attached to the header and
                // shown.
                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
                {
                    ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList());
                }

                Out.Append(AllItem);
                return UltraPage.Show(User, RunOption, Object, Out, BaseDetail);
            }
        }

        /// <summary>
        /// Resolves the action type under the object's "/setting/" url and always returns a 200
        /// result.
        /// </summary>
        public static ActionResult Setting(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/"));
            return new ActionResult(ResultType.Result200);
        }
    }
}
