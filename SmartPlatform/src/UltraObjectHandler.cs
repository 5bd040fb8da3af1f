/*
 * Dispatches requests for a platform object and renders its parts. LoadAndAction is the entry
 * point: it checks the loaded object, may run the load event, and resolves an action name from the
 * request. It then routes to Object, Platform, Event, Setting, a compiled action or a filter page,
 * or hands a base action name back to the caller. Compile and CompileData build the object's Ultra
 * layout once, store it on RunOption.Object, point its paging at the current path, and compile it
 * against a query or a data set. The setting methods read and store per-user display options, and
 * GetItemUrl builds a reload URL with filters and the page index; all methods share state through
 * RunOption, which several of them change.
 */
using System;
using System.Web;

/// <summary>
/// An ultra object repository is a manager of objects. Administrators can use the following actions to create objects evrywhere.<br />
/// Ultra object is an important part of the ultra platform. You can create lists, reports and views with paging, filtering and sorting and dynamic, dependent filters.
/// </summary>
public static class UltraObjectHandler
{
    /// <summary>
    /// Returns a finished ActionResult when the request is fully handled here, or null when the
    /// caller should carry on and render the object itself; in the null case ActionName holds the
    /// matched base action name or stays empty.
    /// </summary>
    public static ActionResult LoadAndAction(AdvUser User, RunOption RunOption, UltraObject UltraObject, JsonList BaseDetail, out string ActionName)
    {
        // Set first so that every return path leaves the out parameter empty, including the early
        // error returns; only the base action branch overwrites it.
        ActionName = "";

        // Without a loaded object nothing below can run, because nearly every later step
        // dereferences RunOption.Object.
        if (RunOption.Object == null)
        {
            return new ActionResult(User.Message(Messages.ErrorInLoadObject));
        }

        // Each stage is gated by its own flag on UltraObject, so a caller can switch variable
        // updates, load and enter events, user settings and filters on or off independently.
        if (UltraObject.IsUpdateVariable)
        {
            Code.UpdateVariables(User, RunOption, RunOption.Object.Items, null, BaseDetail);
        }

        if (UltraObject.IsOnLoad)
        {
            if (RunOption.CheckEvent(ObjectEvent.OnLoad))
            {
                // The load event is judged only by its text: any result containing "ok" in any
                // case counts as success (for example "Loaded OK"), and any other text is logged
                // and treated as a failed load.
                var TempActionResultText = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnLoad, null, BaseDetail, true).ToString();
                if (!TempActionResultText.Contains("ok", StringComparison.OrdinalIgnoreCase))
                {
                    // The event's own text is written as the log detail before the code decides
                    // how to answer the failed load.
                    Application.Savelog
                    (
                        User,
                        RunOption,
                        LogType.Warning,
                        ResultType.SQLError,
                        Application.Title(Titles.LoadObject),
                        Application.Message(Messages.ErrorInLoadObject),
                        TempActionResultText
                    );

                    // When an OnLoadError event is defined, its result fully replaces the default
                    // warning page and is returned unchanged.
                    if (RunOption.CheckEvent(ObjectEvent.OnLoadError))
                    {
                        return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnLoadError, null, BaseDetail, false);
                    }
                    else
                    {
                        // The fallback renders the object's title and wraps a warning note in a
                        // full page; the note box is disposed only after ShowPage has built the
                        // page from it.
                        var TempNoteHTML = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail);
                        using (var NoteBox = UltraPage.ShowNote(User, RunOption, ResultType.Warning, TempNoteHTML, User.Message(Messages.WarningAccessPage), "", "", ""))
                        {
                            return UltraPage.ShowPage(User, RunOption, RunOption.Object.ObjectUrl, TempNoteHTML, NoteBox, RunOption.Object.ObjectImg, "", "", null, new Parameters(BaseDetail));
                        }
                    }
                }
            }
        }

        // Resolves the requested action name against the object's base actions; an empty result
        // means the request named no explicit action.
        var TempActionName = ObjectCompiler.RunActionType(User, RunOption, UltraObject.BaseActions, BaseDetail, true);

        // User settings are loaded after the action name is known but before any routing, so every
        // branch below already sees them.
        if (UltraObject.IsUserSetting && RunOption.Object.IsLoadUserSetting)
        {
            UserSettingHandler.LoadUserSetting(User, RunOption, RunOption.Object, BaseDetail);
        }

        // The reserved names are checked first and case-insensitively, so a base action called
        // object, platform, event or setting is never reached.
        if (!string.IsNullOrEmpty(TempActionName))
        {
            if (TempActionName.Equals("object", StringComparison.OrdinalIgnoreCase))
            {
                return Object(User, RunOption, BaseDetail, "/object/");
            }
            if (TempActionName.Equals("platform", StringComparison.OrdinalIgnoreCase))
            {
                return Platform(User, RunOption, BaseDetail);
            }

            if (TempActionName.Equals("event", StringComparison.OrdinalIgnoreCase))
            {
                return Event(User, RunOption, BaseDetail);
            }

            if (TempActionName.Equals("setting", StringComparison.OrdinalIgnoreCase))
            {
                return UltraObject.Setting(User, RunOption, new Parameters(BaseDetail));
            }

            // A matched base action is not run here: the optional enter event fires, the name goes
            // back through ActionName, and null tells the caller to run it.
            if (UltraObject.BaseActions != null && UltraObject.BaseActions.Check(TempActionName))
            {
                if (UltraObject.BaseActions.RunOnEnter(TempActionName))
                {
                    OnEnter(User, RunOption, UltraObject, BaseDetail);
                }
                ActionName = TempActionName;
                return null;
            }

            // Any other non-empty name is run as a compiled object action, and its result is
            // returned as the response.
            return ObjectCompiler.RunAction(User, RunOption, TempActionName, null, BaseDetail, false);
        }
        else if
        (
            UltraObject.IsFilter &&
            RunOption.CheckAttribute(ObjectAttribute._Filter) &&
            BaseDetail["_Filter"] == null &&
            RunOption.GetAttribute(ObjectAttribute._Filter) != RunOption.Object.ObjectName
        )
        {
            // The filter page is shown only when filtering is on, the object has a _Filter
            // attribute, the request carries no _Filter value yet, and that attribute does not
            // name this object itself.
            return ObjectHandler.ShowFilter(User, RunOption, BaseDetail);
        }

        // With no action and no pending filter, the enter event runs and null lets the caller
        // render the object normally.
        OnEnter(User, RunOption, UltraObject, BaseDetail);

        return null;
    }

    /// <summary>
    /// Run the enter event and replace variables from the detail.
    /// </summary>
    private static void OnEnter(AdvUser User, RunOption RunOption, UltraObject UltraObject, JsonList BaseDetail)
    {
        // Both the object-level flag and a defined OnEnter event are required; the event's result
        // is discarded.
        if (UltraObject.IsOnEnter && RunOption.CheckEvent(ObjectEvent.OnEnter))
        {
            ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail, true);
        }

        // After the event has run, each request detail item is applied to RunOption's variables; a
        // null or empty detail skips this step.
        if (BaseDetail != null && BaseDetail.Count > 0)
        {
            foreach (JsonItem TempItem in BaseDetail)
            {
                RunOption.ReplaceVariable(TempItem);
            }
        }
    }

    /// <summary>
    /// Compile Object.
    /// </summary>
    public static ActionResult Compile(AdvUser User, RunOption RunOption, JsonList BaseDetail, string ObjectQuery, BaseResult ObjectValue)
    {
        // The layout is built only on first use and stored through SetUltra, so later calls reuse
        // it and ignore ObjectValue.
        if (RunOption.Object.Ultra == null)
        {
            var TempUltra = new Ultra(RunOption.Object.UltraItems, RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount, RunOption.Object.PagingCount, RunOption.Object.MaxDataCount);
            TempUltra.Paging = RunOption.Object.Paging;
            TempUltra.OnDetail = UltraCompiler.OnBaseDetail;
            // DeepLevel++ passes the current depth to the parser and then raises
            // RunOption.DeepLevel, which stays raised after this call; for example, depth 0 is
            // parsed at 0 and leaves 1.
            TempUltra.Items = UltraCompiler.ParserCode(User, RunOption, TempUltra, null, ObjectValue.ToString(), RunOption.DeepLevel++);

            RunOption.Object.SetUltra(RunOption, TempUltra);
        }

        // This step runs on every call, even with a stored layout: paging links use the current
        // page path, or else the default platform URL followed by the object name.
        if (!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
        {
            RunOption.Object.Ultra.Paging.PagingUrl = RunOption.Page.Path(RunOption).ToString();
        }
        else
        {
            RunOption.Object.Ultra.Paging.PagingUrl = Application.DefaultPlatformUrl + RunOption.Object.ObjectName;
        }

        // The query is compiled against the stored layout together with the request detail.
        return UltraCompiler.CompileQuery(User, RunOption, RunOption.Object.Ultra, ObjectQuery, null, BaseDetail);
    }

    /// <summary>
    /// Compile Object as data.
    /// </summary>
    public static ActionResult CompileData(AdvUser User, RunOption RunOption, JsonList BaseDetail, AdvData Data, ActionResult ObjectValue)
    {
        // The layout is built and stored as in Compile; ObjectValue's text is parsed only when no
        // layout is stored yet.
        if (RunOption.Object.Ultra == null)
        {
            var TempUltra = new Ultra(RunOption.Object.UltraItems, RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount, RunOption.Object.PagingCount, RunOption.Object.MaxDataCount);
            TempUltra.Paging = RunOption.Object.Paging;
            TempUltra.OnDetail = UltraCompiler.OnBaseDetail;
            TempUltra.Items = UltraCompiler.ParserCode(User, RunOption, TempUltra, null, ObjectValue.ToString(), RunOption.DeepLevel++);

            RunOption.Object.SetUltra(RunOption, TempUltra);
        }

        if (!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
        {
            RunOption.Object.Ultra.Paging.PagingUrl = RunOption.Page.Path(RunOption).ToString();
        }
        else
        {
            RunOption.Object.Ultra.Paging.PagingUrl = Application.DefaultPlatformUrl + RunOption.Object.ObjectName;
        }

        // Unlike Compile, the layout is filled from the supplied data set instead of a query.
        return RunOption.Object.Ultra.Compile(User, RunOption, Data, null, BaseDetail);
    }

    /// <summary>
    /// Compile Object Setting.
    /// </summary>
    public static ActionResult Setting(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // The action type is read relative to the lower-cased object URL plus /setting/; save and
        // clear are delegated, and anything else, including an empty type, renders the setting
        // dialog.
        var TempActionType = Code.GetActionType(User, RunOption, BaseDetail, RunOption.Object.ObjectUrl.ToLower() + "/setting/");
        switch (TempActionType)
        {
            case "save":
                return SaveSetting(User, RunOption, BaseDetail);

            case "clear":
                return ClearSetting(User, RunOption, BaseDetail);

            default:
                ActionMessage ActionMessage;
                // ObjectUrl is put into the detail, replacing any earlier value, so the setting
                // template can use it while compiling.
                BaseDetail.AddReplace("ObjectUrl", RunOption.Object.ObjectUrl.ToLower());

                // The dialog template is opened without caching and compiled as a one-column,
                // one-row layout with zero paging and data limits, against data built from the
                // object's items; both are disposed after compiling.
                using (var TempUltra = new Ultra(Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/Object/ListSetting.htm", ActionCache.None, out ActionMessage).ToString(), RunOption.Object, 1, 1, 0, 0))
                {
                    using (var Data = ObjectCompiler.ToData(User, RunOption, RunOption.Object.Items))
                    {
                        return TempUltra.Compile(User, RunOption, Data, null, BaseDetail);
                    }
                }
        }
    }

    /// <summary>
    /// Save Object Setting.
    /// </summary>
    public static ActionResult SaveSetting(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (JsonList JsonList = new JsonArray())
        {
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            {
                // For each object item, posted fields named by a prefix and the item name, for
                // example Hidden_Price or Width_Price, are collected into one JSON detail keyed by
                // that item name; fields that were not posted are left out.
                foreach (AdvObjectItem TempOrderItem in RunOption.Object.Items)
                {
                    using (JsonList JsonDetail = new JsonArray())
                    {
                        string KeyName = TempOrderItem.ItemName;

                        if (BaseDetail["Hidden_" + KeyName] != null)
                        {
                            // Hidden and OrderBy become booleans that are true only for the text
                            // "true" in any case, so values such as 1 or yes are stored as false.
                            JsonDetail.Add("Hidden", BaseDetail["Hidden_" + KeyName].ToString().ToLower().Equals("true", StringComparison.OrdinalIgnoreCase));
                        }
                        if (BaseDetail["Default_" + KeyName] != null)
                        {
                            JsonDetail.Add("Default", BaseDetail["Default_" + KeyName].ToString());
                        }
                        if (BaseDetail["Width_" + KeyName] != null)
                        {
                            JsonDetail.Add("Width", BaseDetail["Width_" + KeyName].ToString());
                        }
                        if (BaseDetail["Order_" + KeyName] != null)
                        {
                            JsonDetail.Add("Order", BaseDetail["Order_" + KeyName].ToString());
                        }
                        if (BaseDetail["OrderBy_" + KeyName] != null)
                        {
                            JsonDetail.Add("OrderBy", BaseDetail["OrderBy_" + KeyName].ToString().ToLower().Equals("true", StringComparison.OrdinalIgnoreCase));
                        }

                        // Each item is serialized and added even when none of its fields were
                        // posted, which leaves an empty detail for it.
                        JsonList.Add(KeyName, DetailCompiler.SaveToJson(JsonDetail, DataType.Container, '"'), FieldType.JsonDetail);
                    }
                }
            }

            // The whole list is stored as the user's Show setting for this object; on success the
            // client gets a notice, the dialog closes and the page reloads.
            if (UserSettingHandler.SaveUserSetting(User, RunOption, RunOption.Object.ObjectId, "Show", DetailCompiler.SaveToJson(JsonList, DataType.Container, '"')).ResultType == ResultType.Success)
            {
                return JavaScript.ShowNotice(LogType.Caution, User.Title(Titles.Result), User.Message(Messages.SuccessSave))
                    .Append(JavaScript.CloseDialog("-1")).Append(JavaScript.Reload());
            }

            // Any other result type from the save gives a generic error notice.
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
        }
    }

    /// <summary>
    /// Clear Object Setting.
    /// </summary>
    public static ActionResult ClearSetting(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // Asks UserSettingHandler to clear this user's stored settings for the object id.
        var TempSetting = UserSettingHandler.Clear(User, RunOption, RunOption.Object.ObjectId);

        if (TempSetting.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Done, User.Title(Titles.Result), User.Message(Messages.SuccessSave))
                .Append(JavaScript.CloseDialog("-1")).Append(JavaScript.Reload());
        }

        // On failure the message comes from the returned result type rather than from a fixed save
        // error.
        return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Code.Message(TempSetting.ResultType));
    }

    /// <summary>
    /// Save Object Preview.
    /// </summary>
    public static ActionResult SavePreview(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (JsonList JsonList = new JsonObject())
        {
            // Only the four report page fields that are not null in the request are copied, so
            // missing ones are left out of the stored preview rather than saved as empty values.
            if (!BaseDetail.IsNull("_ReportPageScale"))
            {
                JsonList.Append("_ReportPageScale", BaseDetail["_ReportPageScale"].ToString());
            }
            if (!BaseDetail.IsNull("_ReportPageSize"))
            {
                JsonList.Append("_ReportPageSize", BaseDetail["_ReportPageSize"].ToString());
            }
            if (!BaseDetail.IsNull("_ReportPageOrientation"))
            {
                JsonList.Append("_ReportPageOrientation", BaseDetail["_ReportPageOrientation"].ToString());
            }
            if (!BaseDetail.IsNull("_ReportPageColor"))
            {
                JsonList.Append("_ReportPageColor", BaseDetail["_ReportPageColor"].ToString());
            }

            // Stored under the preview key, with the same notice, close-dialog and reload flow as
            // SaveSetting.
            if (UserSettingHandler.SaveUserSetting(User, RunOption, RunOption.Object.ObjectId, "preview", DetailCompiler.SaveToJson(JsonList, DataType.Container, '"')).ResultType == ResultType.Success)
            {
                return JavaScript.ShowNotice(LogType.Caution, User.Title(Titles.Result), User.Message(Messages.SuccessSave))
                    .Append(JavaScript.CloseDialog("-1")).Append(JavaScript.Reload());
            }

            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
        }
    }

    /// <summary>
    /// Uses the same item routing as Object, but resolves item paths under /platform/ instead of
    /// /object/.
    /// </summary>
    public static ActionResult Platform(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        return Object(User, RunOption, BaseDetail, "/platform/");
    }

    /// <summary>
    /// Resolves one object item from the request path or target id, then either fires an item event
    /// or compiles the item, rendering without themes.
    /// </summary>
    public static ActionResult Object(AdvUser User, RunOption RunOption, JsonList BaseDetail, string RootUrl)
    {
        RunOption.ThemesType = ThemesType.NoneThemes;

        // Action types below are read relative to this path, for example the object URL plus
        // /object/.
        var ObjectPath = UltraUrl.Combine(RunOption.Object.ObjectUrl, RootUrl);

        using (var DrawOption = new DrawOption(DrawType.Normal))
        {
            var ActionName = "";

            // A numeric _TargetId picks the item by id first; _TargetId 12 looks up item 12 and
            // shows (12) if it is missing, while a non-numeric value is ignored.
            if (!BaseDetail.IsNullOrEmpty("_TargetId") && int.TryParse(BaseDetail["_TargetId"].ToString(), out int TargetId))
            {
                ActionName = TargetId.ToString();
                DrawOption.Container = RunOption.Object.Items?.GetById(TargetId);
            }

            // Without a match by id, the path segment after ObjectPath names the item; the literal
            // segment "item" defers to the posted Name field instead.
            if (DrawOption.Container == null && RunOption.Object.Items != null)
            {
                ActionName = Code.GetActionType(User, RunOption, BaseDetail, ObjectPath);

                if (ActionName.Equals("item", StringComparison.OrdinalIgnoreCase) && BaseDetail["Name"] != null)
                {
                    ActionName = BaseDetail["Name"].ToString();
                }

                DrawOption.Container = RunOption.Object.Items[ActionName];
                // The event is cleared so that a plain item lookup compiles the item unless a
                // further segment sets an event.
                DrawOption.Event = "";

                if (DrawOption.Container != null)
                {
                    var ItemOption = UltraUrl.Combine(ObjectPath, "/" + DrawOption.Container.ItemName + "/");
                    // Event segments are read only when the request path is not exactly the item's
                    // own path.
                    if (!string.Equals(RunOption.Page.Path(RunOption), ItemOption, StringComparison.OrdinalIgnoreCase))
                    {
                        DrawOption.Event = Code.GetActionType(User, RunOption, BaseDetail, ItemOption);
                        // A segment named object looks one level deeper: a further segment becomes
                        // the event name, and when there is none the container is looked up among
                        // the item's child items.
                        if (DrawOption.Event.Equals("object", StringComparison.OrdinalIgnoreCase))
                        {
                            var ActionFile = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(ItemOption, "/object/"));
                            if (string.IsNullOrEmpty(ActionFile))
                            {
                                var ItemItems = DrawOption.Container.GetItems();

                                if (ItemItems != null)
                                {
                                    DrawOption.Container = ItemItems[ActionFile];
                                }
                            }
                            else
                            {
                                DrawOption.Event = ActionFile;
                            }
                        }
                    }
                }
            }

            // An item whose visibility script hides it still returns success with no content,
            // while a missing item gives a not-found message naming the requested id or segment.
            if (DrawOption.Container != null)
            {
                if (DrawOption.Container.CheckVisibleScript(User, RunOption, DrawOption, null, BaseDetail))
                {
                    // A non-empty event fires that event on the item; otherwise the whole item is
                    // compiled.
                    if (!string.IsNullOrEmpty(DrawOption.Event))
                    {
                        return ElementCompiler.EventItem(User, RunOption, DrawOption.Container, DrawOption, null, BaseDetail);
                    }
                    else
                    {
                        return ElementCompiler.Compile(User, RunOption, DrawOption.Container, DrawOption, BaseDetail);
                    }
                }
                return new ActionResult(ResultType.Success);
            }

            return Code.ShowMessage(User, RunOption, User.Message(Messages.ErrorFindItem), "(" + ActionName + ")");
        }
    }

    /// <summary>
    /// Compile Item.
    /// </summary>
    public static ActionResult Event(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        RunOption.ThemesType = ThemesType.NoneThemes;

        // Event paths sit under the object URL plus /event/: the first segment names an option and
        // the next segment names one of its items.
        var ObjectPath = UltraUrl.Combine(RunOption.Object.ObjectUrl, "/event/");

        using (var DrawOption = new DrawOption(DrawType.Normal))
        {
            var ItemName = "";
            var ActionName = "";

            // ActionOption stays null when the object has no options, which leads to the not-found
            // message at the end.
            AdvObjectOption ActionOption = null;

            if (DrawOption.Container == null && RunOption.Object.Options != null)
            {
                ItemName = Code.GetActionType(User, RunOption, BaseDetail, ObjectPath);

                if (ItemName.Equals("item", StringComparison.OrdinalIgnoreCase) && BaseDetail["Name"] != null)
                {
                    ItemName = BaseDetail["Name"].ToString();
                }

                ActionOption = RunOption.Object.Options[ItemName];

                ActionName = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(ObjectPath, "/" + ItemName + "/"));
            }

            // Only options with item structure can be served here; any other option, or an unknown
            // option name, gives the not-found message.
            if (ActionOption != null && ActionOption.OptionStructure == ObjectOptionStructure.Item)
            {
                if (!string.IsNullOrEmpty(ActionName))
                {
                    // A named item is taken from the option's items; without a name, a tag-less
                    // division is built around all of the option's items so the whole option
                    // renders.
                    DrawOption.Container = ActionOption.Items[ActionName];
                }
                else
                {
                    DrawOption.Container = new AdvObjectItem(ItemName, ComponentType.Division, HtmlDivisionType.NoTag);

                    DrawOption.Container.SetItems(ActionOption.Items);
                }

                if (DrawOption.Container != null)
                {
                    if (DrawOption.Container.CheckVisibleScript(User, RunOption, DrawOption, null, BaseDetail))
                    {
                        // The event is set to the option name from the path, and RootUrl to
                        // /Event/ plus the option's own name.
                        DrawOption.Event = ItemName;
                        DrawOption.RootUrl = "/Event/" + ActionOption.OptionName + "/";

                        if (!string.IsNullOrEmpty(DrawOption.Event))
                        {
                            return ElementCompiler.EventItem(User, RunOption, DrawOption.Container, DrawOption, null, BaseDetail);
                        }
                        else
                        {
                            return ElementCompiler.Compile(User, RunOption, DrawOption.Container, DrawOption, BaseDetail);
                        }
                    }
                    return new ActionResult(ResultType.Success);
                }

                return Code.ShowMessage(User, RunOption, User.Message(Messages.ErrorFindItem), "(" + ItemName + ")");
            }

            return Code.ShowMessage(User, RunOption, User.Message(Messages.ErrorFindItem), "(" + ItemName + ")");
        }
    }

    /// <summary>
    /// Get Default DivisionId.
    /// </summary>
    public static string DefaultDivision(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // During a set-value action that carries _Level, the target is that dialog level's main
        // division, so _Level 2 gives divDialog2Main; otherwise the page's main section is used.
        if (RunOption.ActType == ActType.SetValue && BaseDetail["_Level"] != null)
        {
            return "divDialog" + BaseDetail["_Level"].ToString() + "Main";
        }
        return JavaScript.SectionMain;
    }

    /// <summary>
    /// Get Item Url.
    /// </summary>
    public static string GetItemUrl(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Builds a URL that reloads the item from its loading URL plus filter parameters and the
        // page index; conditions are evaluated with a query-position draw option derived from
        // DrawOption.
        using (var QueryOption = new DrawOption(DrawOption, DrawPosition.Query))
        {
            var LodingUrl = Item.GetLodingUrl(RunOption, DrawOption);

            var ObjectItems = new AdvObjectItems();

            if (RunOption.Object != null && RunOption.Object.Items != null)
            {
                // Only object items placed in the query or paging positions supply filter values.
                ObjectItems = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Query, DrawPosition.Paging }, true, true);
            }

            // Filter parameters come from the first source available: conditions built from those
            // items, then the object's fixed condition, and then the raw request detail, joined
            // with ? or & depending on whether the URL already has a query string.
            if (ObjectItems != null && ObjectItems.Count > 0)
            {
                using (var Conditions = new AdvObjectConditions(User, RunOption, ObjectItems, QueryOption, DataRow, BaseDetail))
                {
                    LodingUrl += Conditions.FilterUrl(true);
                }
            }
            else if (RunOption.Object != null && RunOption.Object.Condition != null)
            {
                LodingUrl += RunOption.Object.Condition.FilterUrl(true);
            }
            else if (!LodingUrl.Contains('?'))
            {
                LodingUrl += UltraUrl.Create(BaseDetail, "?");
            }
            else
            {
                LodingUrl += UltraUrl.Create(BaseDetail, "&");
            }

            var PageIndex = Code.GetPageIndex(BaseDetail);

            // A positive page index is appended as Page, so /list?x=1 with page 3 becomes
            // /list?x=1&Page=3; an index of 0 or less adds nothing.
            if (PageIndex > 0)
            {
                if (!LodingUrl.Contains('?'))
                {
                    LodingUrl = LodingUrl + "?Page=" + PageIndex;
                }
                else
                {
                    LodingUrl = LodingUrl + "&Page=" + PageIndex;
                }
            }

            return LodingUrl;
        }
    }
}
