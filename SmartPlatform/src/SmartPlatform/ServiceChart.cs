/*
 * Builds a chart response for a configured object and returns it as a JSON object. It loads the
 * object definition into RunOption.Object and lets a requested item action answer first. Otherwise
 * it turns request values into a SQL filter and runs either an "exec" command or a paged select.
 * The first two item columns of each row become label/value pairs, which are compiled into a Chart
 * element. The result holds the title, chart type, chart action and that chart markup.
 * RunOption.Object is shared state for every helper called here and is disposed when the method
 * returns.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SmartPlatform
{
    public static class ServiceChart  {

        /// <summary>
        /// Initialize object
        /// </summary>
		public static void Initial() {
	        // Registers _ServiceChart as the handler for the service key "platform.ServiceChart",
	        // tagged with the Systemic, Base and Object action types.
	        Application.AddService("platform.ServiceChart", "ServiceChart", _ServiceChart, new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Object});
		}
    
        /// <summary>
        /// Build the chart object
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        public static ActionResult _ServiceChart(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // Every compiler call below reads the definition through RunOption.Object, so it is
            // assigned before anything else runs. The using disposes it on every return path.
            using (RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList())) {
                if (RunOption.Object == null) {
                    return UltraPage.ShowNote(User, RunOption, ResultType.DataError, Titles.Object, Messages.ErrorEmptyData, new Enum[] {Suggestions.PleaseControlData});
                }

                // When the request resolves to an item action, that action's result is returned
                // instead of a chart.
                String ItemAction = ObjectCompiler.RunActionType(User, RunOption, null, BaseDetail.GetList(), true);
                if (!string.IsNullOrEmpty(ItemAction)) {
                    return ObjectCompiler.RunAction(User, RunOption, ItemAction, null, BaseDetail.GetList(), false);
                }

                string ItemValue = RunOption.Object.ObjectValue.ToString();
                string ItemQuery = RunOption.Object.ObjectQuery;
                // Falls back to the image name "ShowObject" when the definition has none.
                if (string.IsNullOrEmpty(RunOption.Object.ObjectImg)) {
                    RunOption.Object.ObjectImg = "ShowObject";
                }

                // WhereItem gathers the SQL condition fragments; WhereParam gathers the same
                // values as "&Field=value" pairs.
                ActionResult WhereItem = new ActionResult(ResultType.Success);
                ActionResult WhereParam = new ActionResult(ResultType.Success);
                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0) {
                    //  Create Where Condition
                    foreach (AdvObjectItem OI in RunOption.Object.Items) {
                        // Only items with a non-empty request value add a condition, and every
                        // condition after the first is joined with "and".
                        if (!BaseDetail.IsNullOrEmpty(OI.ToString())) {
                            if (!WhereItem.IsNullOrEmpty()) {
                                WhereItem.Append("and");
                            }

                            // The operator defaults to "=". A Condition attribute on the item, for
                            // example ">=", replaces it for every field type.
                            string Condition = "=";
                            if (!string.IsNullOrEmpty(OI.GetAttribute(ItemAttribute.Condition))) {
                                Condition = OI.GetAttribute(ItemAttribute.Condition);
                            }

                            string ItemName = OI.GetFieldName(User, RunOption, null, BaseDetail.GetList());
                            if (Code.IsDateTime(OI.FieldType)) {
                                WhereItem.Append("(" + ItemName + Condition + Code.Quote(BaseDetail[OI.ToString()].ToString(), "'") + ")");
                            } else if (Code.IsNumber(OI.FieldType)) {
                                string NumberValue = BaseDetail[OI.ToString()].ToString();
                                // Numbers are trimmed and parsed with the invariant culture. With
                                // Condition ">=", " 12.50 " gives "(Price>=12.50)" unquoted, while
                                // "abc" fails to parse and is emitted as a quoted literal instead.
                                if (decimal.TryParse(NumberValue.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal Number)) {
                                    WhereItem.Append("(" + ItemName + Condition + Number.ToString(CultureInfo.InvariantCulture) + ")");
                                } else {
                                    WhereItem.Append("(" + ItemName + Condition + Code.Quote(NumberValue, "'") + ")");
                                }
                            }else if (!string.IsNullOrEmpty(OI.GetAttribute(ItemAttribute.Condition))) {
                                // A text field with an explicit condition is compared against an
                                // N-prefixed quoted literal.
                                WhereItem.Append("(" + ItemName + Condition + "N" + Code.Quote(BaseDetail[OI.ToString()].ToString(), "'") + ")");
                            }else {
                                // Otherwise text is matched as a contains search. Single quotes
                                // are doubled, so O'Neil becomes like N'%O''Neil%'.
                                WhereItem.Append("(" + ItemName + " like N'%" + BaseDetail[OI.ToString()].ToString().Replace("'", "''") + "%')");
                            }
                            WhereParam.Append("&" + OI.FieldName + "=" + BaseDetail[OI.ToString()].ToString());
                        }
                    }
                }

                //  Order By

                string OrderBy = "";
                // OrderBy is used only when it is an optional "-" followed by word characters,
                // dots or brackets. A leading "-" means descending, so "-Name" gives " Order by
                // Name desc".
                if (BaseDetail["OrderBy"] != null && Regex.IsMatch(BaseDetail["OrderBy"].ToString(), @"^-?[\w\.\[\]]+$")) {
                    if (BaseDetail["OrderBy"].ToString().StartsWith("-")) {
                        OrderBy = " Order by " + BaseDetail["OrderBy"].ToString().Substring(1) + " desc";
                    } else {
                        OrderBy = " Order by " + BaseDetail["OrderBy"].ToString();
                    }
                }

                AdvData TableData = null;

                // A query containing "exec " is compiled for short codes and run as-is. This
                // branch applies no filter, paging or OrderBy.
                if (ItemQuery.IndexOf("exec ", StringComparison.OrdinalIgnoreCase) > -1) {
                    ItemQuery= ShortCodes.Compile(User, RunOption, ItemQuery, null, BaseDetail.GetList());
                    using (SqlOption option = new SqlOption(SqlSource.Program)) {
                        TableData = User.Query(RunOption).ExecSQL(User, RunOption, option, ItemQuery);
                    }
                } else {
                    // A bare table name is expanded to a select of non-deleted rows. For example,
                    // "Orders" becomes "Select top 100 * from Orders where  (Deleted = 0)  Order
                    // by ...". OrderBy is only ever added here, never to a query that already
                    // contains a select.
                    if (ItemQuery.IndexOf("select ", StringComparison.OrdinalIgnoreCase) == -1) {
                        ItemQuery = "Select top 100 * from " + ItemQuery + " where " + " (Deleted = 0) " + OrderBy;
                    }
                    ItemQuery = ShortCodes.Compile(User, RunOption, ItemQuery, null, BaseDetail.GetList());

                    if (!WhereItem.IsNullOrEmpty()) {
                        // The filter is added after short-code compilation, so request values
                        // inside WhereItem are not themselves expanded as short codes.
                        ItemQuery = ObjectControl.AddFilter(ItemQuery, WhereItem.ToString());
                    }
                    using (SqlOption option = new SqlOption(SqlSource.Program)) {
                        // The page index comes from the request and the page size from
                        // Application.MaxRowCount.
                        using (SqlPaging Page = new SqlPaging(Code.GetPageIndex(BaseDetail.GetList()), Application.MaxRowCount)) {
                            TableData = UltraData.Compile(User, RunOption, option, Page, ItemQuery, null, BaseDetail.GetList());
                        }
                    }
                }

                string Fields = "";
                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0) {
                    foreach (AdvObjectItem OI in RunOption.Object.Items) {
                        // Items located in "search" get an empty first option whose title and
                        // value are both empty.
                        if (string.Equals(OI.GetAttribute(ItemAttribute.Location), "search", StringComparison.OrdinalIgnoreCase)) {
                            //  Search
                            OI.AddAttribute(ItemAttribute.EmptyOption, true);
                            OI.AddAttribute(ItemAttribute.EmptyTitle, "");
                            OI.AddAttribute(ItemAttribute.EmptyValue, "");
                            Fields += "Fields += '&" + OI.Value + "=' + _('" + OI.Value + "').value;";
                        }
                    }
                }

                // Set Query Data
                string ChartValue;
                using (JsonList json = new JsonArray()) {
                    // At least two items are needed. Item 1's column supplies each value and item
                    // 0's column its _Title label. With fewer items or no data, the chart receives
                    // an empty array.
                    if (RunOption.Object.Items.Count > 1 && TableData != null) {
                        while (TableData.Read()) {
                            json.Append("", TableData[RunOption.Object.Items[1].FieldName].ToString()).AddAttribute("_Title", TableData[RunOption.Object.Items[0].FieldName].ToString());
                        }
                    }
                    // A temporary Chart element carries the object title and the JSON data. Only
                    // its compiled string outlives the using.
                    using (AdvObjectItem item = new AdvObjectItem("Chart", ComponentType.Chart)) {
                        item.Items = new AdvObjectItems();
                        item.Title = new AdvObjectPart(RunOption.Object.ObjectTitle);
                        item.Data = JsonCompiler.ToData(User, RunOption, json, json.Count);
                        ChartValue = ElementCompiler.Compile(User, RunOption, item, RunOption.DrawOption, BaseDetail.GetList()).ToString();
                    }
                }

                UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
                // OnExit runs after the page header and its result is discarded, so it contributes
                // only side effects.
                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit)) {
                    ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false);
                }
                using (Parameters Menus=new Parameters( )) {

                    Menus.Add("ItemTitle", RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
                    // The chart type defaults to "Bar" and gets "Chart" appended, so a ChartType
                    // attribute of "Line" yields "LineChart".
                    string ChartType = "Bar";
                    if (RunOption.CheckAttribute(ObjectAttribute.ChartType)) {
                        ChartType = RunOption.GetAttribute(ObjectAttribute.ChartType);
                    }
                    Menus.Add("ItemType", ChartType + "Chart");

                    string ChartAction = "";
                    if (RunOption.CheckAttribute(ObjectAttribute.ChartAction)) {
                        ChartAction = RunOption.GetAttribute(ObjectAttribute.ChartAction);
                    }
                    Menus.Add("ItemAction", ChartAction);
                    Menus.Add("ItemValue", ChartValue);

                    // The object menu with ids 1 and 2 is created and then disposed right after
                    // the JSON is serialized.
                    using (ObjectHandler.CreateObjectMenu(User,RunOption,BaseDetail.GetList(), new int[] { 1, 2 }))
                    { 
                        return new ActionResult(DetailCompiler.SaveToJson(Menus, DataType.Object));
                    }
                }
            }
        }
    }
}
