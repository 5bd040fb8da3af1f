/*
 * Builds a ServicePage JSON envelope for one object. The object is created and attached to
 * RunOption, and a requested action type takes over the request. Otherwise OnEnter runs and the
 * Items array is built from either the object's element items or its template compiled over query
 * results. After OnExit, menu groups 1 and 2 become a Buttons array, which is joined with the
 * title, help and boarding links into one JSON object. Unlike the HTML service handler, no action
 * cache is read or written here.
 */
using System;
using System.Web;


namespace SmartPlatform;

/// <summary>
/// Renders a simple page: either static element items or template output over query data, plus the
/// object menu as buttons.
/// </summary>
public static class ServicePage
{
    public static void Initial()
    {
        Application.ServiceObjects.Add(UltraObjectType.ServicePage, _ServicePage, "36FBD889-3545-4CA2-ACE2-50651FC050FF", 2);
    }

    /// <summary>
    /// Returns a note, the result of a requested action, or the page JSON, and every path goes
    /// through the finally block that disposes the created object.
    /// </summary>
    public static ActionResult _ServicePage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The chained assignment stores the new object in RunOption.Object, which every later
        // helper reads, and also in a local, so the finally block disposes this object even if a
        // step replaces RunOption.Object.
        AdvObject ObjectValue = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
        try
        {
            if (RunOption.Object == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Incomplete, Titles.Object, Messages.ErrorEmptyData, [Suggestions.PleaseControlData]);
            }
            // A non-empty action type hands the request to that action, so OnEnter, the Items body
            // and OnExit are all skipped.
            string ActionType = ObjectCompiler.RunActionType(User, RunOption, null, BaseDetail.GetList(), true);
            if (!string.IsNullOrEmpty(ActionType))
            {
                return ObjectCompiler.RunAction(User, RunOption, ActionType, null, BaseDetail.GetList(), false);
            }
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter))
            {
                // OnEnter runs before any Items text is built, so whatever it sets on RunOption is
                // in place for the element parser and the template.
                ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList(), true);
            }

            // BlockObject gathers the raw Items text from whichever branch runs below.
            ActionResult BlockObject = new ActionResult(ResultType.Result);
            // An empty template means the page is built from its element items, wrapped in
            // brackets to form a JSON array.
            if (string.IsNullOrEmpty(RunOption.Object.ObjectValue?.ToString()))
            {
                using (DrawOption Draws = new DrawOption(DrawType.Control))
                {
                    BlockObject.Append("[" + DetailCompiler.SaveToJson(ElementCompiler.ParserJsons(User, RunOption, RunOption.Object.Items, Draws, null, BaseDetail.GetList()), DataType.Json, '\"') + "]");
                }
            }
            else
            {
                using (SqlOption Sql = new SqlOption(SqlSource.Program))
                {
                    // Unlike the list handler, the query here is compiled and run by UltraData in
                    // a single call.
                    using (AdvData Data = UltraData.Compile(User, RunOption, Sql, RunOption.Object.ObjectQuery, null, BaseDetail.GetList()))
                    {
                        // The ObjectValue tested for emptiness above is the template text here, so
                        // this branch only runs with a non-empty template.
                        using (Ultra UltraReader = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object, 1, 1, 0, 0))
                        {
                            // Minified output keeps the compiled template compact for embedding as
                            // the Items array.
                            UltraReader.ResultMinify = true;
                            BlockObject.Append(UltraReader.Compile(User, RunOption, Data, null, BaseDetail.GetList()));
                        }
                    }
                }
            }
            // OnExit runs after the Items text is complete and cannot reach BlockObject, so it
            // cannot change Items, though it runs before the title is read.
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
            {
                ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false);
            }
            //more menu
            using (JsonList JsonButtons = new JsonArray())
            {
                // Menu groups 1 and 2 become buttons; items without a title, image or action
                // simply omit that key.
                using (AdvObjectItem ItemMenu = ObjectHandler.CreateObjectMenu(User, RunOption, BaseDetail.GetList(), [1, 2]))
                {
                    // With no menu items, JsonButtons stays empty and Buttons is emitted as an
                    // empty array.
                    if (ItemMenu.Items != null && ItemMenu.Items.Count > 0)
                    {
                        foreach (AdvObjectItem item in ItemMenu.Items)
                        {
                            using (JsonList Buttons = new JsonArray())
                            {
                                if (item.Title != null)
                                    Buttons.Add("Title", item.Title.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
                                if (item.Image != null)
                                    Buttons.Add("Image", item.Image.ToString());
                                if (item.Action != null)
                                    Buttons.Add("Action", item.Action.ToString());
                                // Every button gets the same fixed colour string, whatever the
                                // item.
                                Buttons.Add("Color", "008080");
                                // An unnamed entry is appended and its Items are set from this
                                // button's keys, so each button becomes one object in the array;
                                // this happens before Buttons is disposed at the end of the using
                                // block.
                                JsonButtons.Append("", "").Items = new JsonArray(Buttons);
                            }
                        }
                    }
                }

                using (JsonList PageParameters = new JsonArray())
                {
                    PageParameters.Add("PageType", "ServicePage");
                    // The title is rendered from the object's own ObjectTitle with the current
                    // draw option, not taken from the page header compiler.
                    PageParameters.Add("PageTitle", RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));

                    // PageFilter is always present and always empty in this handler.
                    PageParameters.Add("PageFilter", "");
                    // Help and boarding links are added only when an action item exists and its
                    // type is not None; each is the object URL combined with /help/ or /boarding/.
                    if (RunOption.ActionItem != null && RunOption.ActionItem.ActHelpType != HelpType.None)
                    {
                        PageParameters.Add("PageHelp", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/help/"));
                    }
                    if (RunOption.ActionItem != null && RunOption.ActionItem.ActBoardingType != BoardingType.None)
                    {
                        PageParameters.Add("PageBoarding", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/boarding/"));
                    }
                    // BlockObject is embedded as raw JSON, so both branches above must produce a
                    // valid JSON array.
                    PageParameters.Add("Items", BlockObject.ToString(), FieldType.Array);

                    // Buttons is first added as an empty string, and then its type is switched to
                    // Array and its children are set, so it is serialised as a nested array rather
                    // than as text.
                    JsonItem JsonPanelMenu = PageParameters.Add("Buttons", "");
                    JsonPanelMenu.Type = DataType.Array;
                    JsonPanelMenu.Items = new JsonArray(JsonButtons);
                    // The envelope is serialised before the enclosing using blocks dispose
                    // PageParameters and JsonButtons.
                    return new ActionResult(DetailCompiler.SaveToJson(PageParameters, DataType.Json, '\"'));
                }
            }
        }
        finally
        {
            // Disposal happens on every path, including early returns and exceptions, and
            // RunOption.Object still refers to the disposed object afterwards.
            if (ObjectValue != null)
            {
                ObjectValue.Dispose();
            }
        }
    }
}
