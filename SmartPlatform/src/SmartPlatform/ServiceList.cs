/*
 * Runs an object's SQL query and renders the rows through an Ultra template, returning them as a
 * JSON list page. After RunOption.Object is built, a requested action type can take over the
 * response. Otherwise OnEnter fires, the query is executed with its short codes expanded, and the
 * rows are compiled using the object value as the template, after which OnExit fires. A menu of
 * buttons is then collected, and the page is serialized with its type, title, an empty filter,
 * optional help/boarding URLs, Items and Buttons. The object is disposed in the finally block.
 */
using System;
using System.Web;

using static System.Runtime.InteropServices.JavaScript.JSType;

namespace SmartPlatform;

public static class ServiceList
{
    public static void Initial()
    {
        // Adds _ServiceList to Application.ServiceObjects under UltraObjectType.ServiceList,
        // together with a fixed GUID string.
        Application.ServiceObjects.Add(UltraObjectType.ServiceList, _ServiceList, "9E9355D2-0362-4B5A-B3FB-0CABBF7B44D3", 4);
    }
    public static ActionResult _ServiceList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The instance is kept in a local as well as in RunOption.Object, so the finally block
        // disposes the same instance.
        AdvObject ObjectValue = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
        try
        {
            if (RunOption.Object == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Incomplete, Titles.Object, Messages.ErrorEmptyData, [Suggestions.PleaseControlData]);
            }
            // A non-empty action type returns that action's result directly, skipping the query,
            // both events and the menu.
            string ActionType = ObjectCompiler.RunActionType(User, RunOption, null, BaseDetail.GetList(), true);
            if (!string.IsNullOrEmpty(ActionType))
            {
                return ObjectCompiler.RunAction(User, RunOption, ActionType, null, BaseDetail.GetList(), false);
            }
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter))
            {
                ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList(), true);
            }

            // This is replaced by the Ultra compile result below, and its string form becomes the
            // Items entry.
            ActionResult BlockObject = new ActionResult(ResultType.Result);
            if (RunOption.Object.ObjectValue.Length == 0)
            {
                using (JsonList JsonData = new JsonArray())
                {
                    using (JsonList JsonDetail = new JsonArray())
                    {
                        if (RunOption.Object.Items != null
                            && RunOption.Object.Items.Count > 0)
                        {
                            foreach (AdvObjectItem Item in RunOption.Object.Items)
                            {
                                JsonDetail.Add(Item.Title.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()), "");
                            }
                        }
                    }
                }
            }
            // Short codes in ObjectQuery are expanded with the request parameters before the text
            // is executed as SQL under SqlSource.Program.
            string SqlQuery = ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, BaseDetail.GetList());
            using (SqlOption Sql = new SqlOption(SqlSource.Program))
            {
                using (AdvData Data = User.Query(RunOption).ExecSQL(User, RunOption, Sql, SqlQuery))
                {
                    // The object's value string is the template that the reader applies to the
                    // query data.
                    using (Ultra UltraReader = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object, 1, 1, 0, 0))
                    {
                        BlockObject = UltraReader.Compile(User, RunOption, Data, null, BaseDetail.GetList());
                    }
                }
            }
            // OnExit runs after the rows are compiled but before the menu and JSON are built, and
            // its result is discarded.
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
            {
                ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false);
            }
            //more menu
            JsonList JsonExtra = new JsonArray();
            // Each child of the menu item becomes one button, with Title, Image and Action added
            // only when set and a fixed Color of 008080.
            using (AdvObjectItem ItemMenu = ObjectHandler.CreateObjectMenu(User, RunOption, BaseDetail.GetList(), [1, 2]))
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
                        Buttons.Add("Color", "008080");

                        // Appends an unnamed entry to JsonExtra and sets its children from this
                        // button's fields.
                        JsonExtra.Append("", "").Items = new JsonArray(Buttons);
                    }
                }
            }
            using (Parameters PageParameters = new Parameters())
            {
                string PageTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList());
                PageParameters.Add("PageType", "ServiceList");
                PageParameters.Add("PageTitle", PageTitle);
                PageParameters.Add("PageFilter", "");
                // PageHelp and PageBoarding are present only when an action item exists and the
                // matching type isn't None, so clients must treat both as optional.
                if (RunOption.ActionItem != null && RunOption.ActionItem.ActHelpType != HelpType.None)
                {
                    PageParameters.Add("PageHelp", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/help/"));
                }
                if (RunOption.ActionItem != null && RunOption.ActionItem.ActBoardingType != BoardingType.None)
                {
                    PageParameters.Add("PageBoarding", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/boarding/"));
                }
                // The compiled block string is added under Items with FieldType.Array.
                PageParameters.Add("Items", BlockObject.ToString(), FieldType.Array);

                // Buttons starts as an empty item and is then switched to an array whose children
                // are the collected menu entries.
                JsonItem ExtraType = PageParameters.Add("Buttons", "");
                ExtraType.Type = DataType.Array;
                ExtraType.Items = new JsonArray(JsonExtra);
                return new ActionResult(DetailCompiler.SaveToJson(PageParameters, DataType.Json, '\"'));
            }
        }
        finally
        {
            if (ObjectValue != null)
            {
                ObjectValue.Dispose();
            }
        }
    }
}
