/*
 * Handles loading a platform object and answering one request for it. LoadAndAction runs first: it
 * refreshes variables, runs OnLoad and picks an action type. It then returns finished output, or
 * returns null so the caller renders, possibly with ActionName set. Its dispatch leads to Platform
 * for item rendering or to Setting, which reaches SaveSetting or ClearSetting. Compile parses the
 * object's template once and caches the result on RunOption.Object.
 */
using System;

public static class UltraObjectControl
{
    /// <summary>
    /// A null return lets the caller continue with its own rendering; a non-null string is output
    /// to send as is. ActionName is set only when the action type is one of UltraObject.BaseAction,
    /// leaving that action to the caller.
    /// </summary>
    public static string LoadAndAction(AdvUser User, RunOption RunOption, UltraObject UltraObject, DetailList BaseDetail, out string ActionName)
    {
        ActionName = "";
        // Without a loaded object nothing else can run, so the load error message is returned at
        // once.
        if (RunOption.Object == null)
            return User.Message(Messages.ErrorInLoadObject);
        if (UltraObject.IsUpdateVariable)        //load & Update Variables
            Code.UpdateVariables(User, RunOption, RunOption.Object.Items, null, BaseDetail);

        if (UltraObject.IsOnLoad && RunOption.CheckEvent(ObjectEvent.OnLoad))
        {
            string _Result = ObjectControl.RunAction(User, RunOption, ObjectEvent.OnLoad, BaseDetail, true).ToString();
            // OnLoad counts as successful only when its output contains "ok" in any casing; any
            // other output is logged as a warning.
            if (!_Result.Contains("ok", StringComparison.OrdinalIgnoreCase))
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotAccess,
                    Application.Title(Titles.LoadObject), Application.Message(Messages.ErrorInLoadObject), _Result);
                // A configured OnLoadError handler replaces the default error page, and its output
                // ends the call.
                if (RunOption.CheckEvent(ObjectEvent.OnLoadError))
                {
                    return ObjectControl.RunAction(User, RunOption, ObjectEvent.OnLoadError, BaseDetail, false).ToString();
                }
                // Without that handler an error note is drawn into the page, and execution carries
                // on to the action-type step below.
                var ___Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail);
                using (ActionResult _ActionResult = UltraPage.ShowNote(User, RunOption, ResultType.Error, ___Title, User.Message(Messages.WarningAccessPage), "", "", ""))
                {
                    UltraPage.ShowPage(User, RunOption, RunOption.Object.ObjectUrl, ___Title, _ActionResult, RunOption.Object.ObjectImg, "", "", null, BaseDetail);
                }
            }
        }

        // An empty action type falls through to the filter form or the OnEnter event.
        var _ActionType = ObjectControl.RunActionType(User, RunOption, UltraObject.BaseAction, BaseDetail, true);

        if (UltraObject.IsUserSetting && RunOption.Object.IsLoadUserSetting)     //load Setting
        {
            RunOption.Object.LoadUserSetting(User, RunOption, BaseDetail);
        }

        if (!string.IsNullOrEmpty(_ActionType))
        {
            switch (_ActionType)
            {
                case "platform":
                    return Platform(User, RunOption, BaseDetail).ToString();
                case "event":
                    return Platform(User, RunOption, BaseDetail).ToString();
                case "setting":
                    return Setting(User, RunOption, BaseDetail).ToString();
                default:
                    // A base action is only named back to the caller. Any other type is run as an
                    // object action and its output returned.
                    if ((UltraObject.BaseAction != null) && (Array.IndexOf(UltraObject.BaseAction, _ActionType) != -1))
                    {
                        ActionName = _ActionType;
                        return null;
                    }
                    else
                    {
                        return ObjectControl.RunAction(User, RunOption, _ActionType, BaseDetail, false).ToString();
                    }
            }
        }
        else if (UltraObject.IsFilter && RunOption.CheckAttribute(ObjectAttribute._Filter) && 
            BaseDetail["_Filter"] == null && RunOption.GetAttribute(ObjectAttribute._Filter) != RunOption.Object.ObjectName)
        {
            // Shown only while no _Filter value has been posted and the filter attribute does not
            // name this object itself.
            return ObjectControl.ShowFilter(User, RunOption, BaseDetail).ToString();            //show filter form
        }
        else if (UltraObject.IsOnEnter && RunOption.CheckEvent(ObjectEvent.OnEnter))
        {
            // OnEnter's result is discarded, and the method still returns null.
            ObjectControl.RunAction(User, RunOption, ObjectEvent.OnEnter, BaseDetail, true);
        }


        // Every BaseDetail entry goes to RunOption.ReplaceVariable before returning; a null or
        // empty list skips this.
        if (BaseDetail != null && BaseDetail.Count > 0)
            foreach (var ____Detail in BaseDetail)
                RunOption.ReplaceVariable(____Detail);

        return null;
    }


    /// <summary>
    /// The parsed items are stored on RunOption.Object the first time. Later calls reuse them and
    /// no longer read ObjectValue.
    /// </summary>
    public static ActionResult Compile(AdvUser User, RunOption RunOption, DetailList BaseDetail, string ObjectQuery, ActionResult ObjectValue)
    {
        using (DetailList _Detail = new DetailList(BaseDetail))
        {
            if (RunOption.Object.UltraItems == null)
            {
                Ultra _Ultra = new Ultra(ObjectValue.ToString(), RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount);
                _Ultra.Paging = RunOption.Object.Paging;
                _Ultra.OnDetail = new BaseOnDetail(UltraCompiler.OnBaseDetail);
                RunOption.Object.UltraItems = UltraCompiler.ParserCode(User, RunOption, _Ultra, null, ObjectValue.ToString(), RunOption.Object.QuerySource);
            }

            using (Ultra _Ultra = new Ultra(RunOption.Object.UltraItems, RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount,
                RunOption.Object.PagingCount, RunOption.Object.MaxDataCount))
            {
                // Paging links use the current page path when there is one. Otherwise they use
                // DefaultPlatformUrl followed directly by the object name, with no separator
                // added.
                if (!String.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
                    _Ultra.Paging.PagingUrl = RunOption.Page.Path(RunOption).ToString();
                else _Ultra.Paging.PagingUrl = Application.DefaultPlatformUrl + RunOption.Object.ObjectName;

                return _Ultra.Compile(User, RunOption, ObjectQuery, null, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Routes the object's "/setting/" path. "save" and "clear" change the stored settings;
    /// anything else renders ListSetting.htm filled with the object's items.
    /// </summary>
    public static ActionResult Setting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string _ActionType = Code.GetActionType(User, RunOption, BaseDetail, RunOption.Object.ObjectUrl.ToLower() + "/setting/");
        switch (_ActionType)
        {
            case "save":
                return SaveSetting(User, RunOption, BaseDetail);
            case "clear":
                return ClearSetting(User, RunOption, BaseDetail);
            default:
                BaseDetail.AddReplace("ObjectUrl", RunOption.Object.ObjectUrl.ToLower(), FieldType.nvarchar);

                ActionResult _ActionResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/Object/ListSetting.htm",
                    ActionCache.None, out ActionMessage _ActionMessage);
                using (Ultra _Ultra = new Ultra(_ActionResult.ToString(), RunOption.Object, 1, 1))
                {
                    return _Ultra.Compile(User, RunOption, RunOption.Object.Items.ToData(User, RunOption), null, BaseDetail);
                }
        }
    }

    /// <summary>
    /// Gathers per-item fields named prefix plus item name and saves them all as one JSON document
    /// under the "Show" setting.
    /// </summary>
    public static ActionResult SaveSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList _Detail = new DetailList())
        {
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            {
                foreach (AdvObjectItem item in RunOption.Object.Items)
                {
                    using (DetailList _Detail2 = new DetailList())
                    {
                        var _Name = item.ItemName;
                        // A field that was not posted is left out of the item's entry rather than
                        // stored empty.
                        if (BaseDetail["Hidden_" + _Name] != null)
                        {
                            // Hidden and OrderBy become true only for "true" in any casing, so "1"
                            // or "yes" give false.
                            _Detail2.Add("Hidden", BaseDetail["Hidden_" + _Name].ToString().ToLower() == "true");
                        }
                        if (BaseDetail["Default_" + _Name] != null)
                        {
                            _Detail2.Add("Default", BaseDetail["Default_" + _Name].ToString());
                        }
                        if (BaseDetail["Width_" + _Name] != null)
                        {
                            _Detail2.Add("Width", BaseDetail["Width_" + _Name].ToString());
                        }
                        if (BaseDetail["Order_" + _Name] != null)
                        {
                            _Detail2.Add("Order", BaseDetail["Order_" + _Name].ToString());
                        }
                        if (BaseDetail["OrderBy_" + _Name] != null)
                        {
                            _Detail2.Add("OrderBy", BaseDetail["OrderBy_" + _Name].ToString().ToLower() == "true");
                        }
                        // With Hidden_Price=True and Width_Price=120 posted, item Price gets
                        // Hidden true and Width "120". An item with no fields posted still gets an
                        // empty entry.
                        _Detail.Add(_Name, DetailCompiler.SaveToJson(_Detail2, DetailType.Object, '"'), FieldType.binary);
                    }
                }
            }
            SqlResult _Result = RunOption.Object.SaveUserSetting(User, RunOption, "Show", DetailCompiler.SaveToJson(_Detail, DetailType.Object, '"'));

            // On success the client gets a notice, the dialog closes and the page reloads.
            if (_Result.ResultType == ResultType.Success)
            {
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").
                        Append(JavaScript.CloseDialog("")).Append(JavaScript.Reload());
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
            }

        }
    }

    /// <summary>
    /// A failure shows the message returned by ClearUserSetting rather than the generic save error.
    /// </summary>
    public static ActionResult ClearSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        SqlResult _Result = RunOption.Object.ClearUserSetting(User, RunOption);

        if (_Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").
                    Append(JavaScript.CloseDialog("")).Append(JavaScript.Reload());
        }
        else
        {
            return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, _Result.Message, "", "");
        }
    }

    /// <summary>
    /// Finds the item to draw, first by numeric _TargetId and otherwise by name from the request
    /// path. It then runs an event on that item or compiles it.
    /// </summary>
    public static ActionResult Platform(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        RunOption.ThemesType = ThemesType.NoneThemes; // platform does not load a theme
        // Any doubled slash is collapsed, so "/orders/" joined to a part starting with "/" meets
        // at a single "/".
        var _ObjectPlat = (RunOption.Object.ObjectUrl.ToLower() + Application.DefaultPlatformUrl).Replace("//", "/");
        using (DrawOption _DrawOption = new DrawOption(DrawType.Web))
        {
            if (!BaseDetail.IsNullOrEmpty("_TargetId") && int.TryParse(BaseDetail["_TargetId"].ToString(), out var _TargetId))
            {
                _DrawOption.Container = RunOption.Object.Items.GetById(_TargetId);
            }

            if (_DrawOption.Container == null && RunOption.Object.Items != null)
            {
                var _Event = Code.GetActionType(User, RunOption, BaseDetail, _ObjectPlat).ToLower();
                // The segment "item" means the item name comes from the posted Name field instead.
                if (_Event == "item" && BaseDetail["Name"] != null) _Event = BaseDetail["Name"].ToString();
                _DrawOption.Container = RunOption.Object.Items[_Event];
            }

            if (_DrawOption.Container != null)
            {
                _DrawOption.Event = "";

                // No event is read when the request path is exactly the item's own path. Otherwise
                // Code.GetActionType reads one from below that path.
                if (RunOption.Page.Path(RunOption).ToLower() != _ObjectPlat + "/" + _DrawOption.Container.ItemName + "/")
                    _DrawOption.Event = Code.GetActionType(User, RunOption, BaseDetail, _ObjectPlat + "/" + _DrawOption.Container.ItemName + "/").ToLower();

                if (!string.IsNullOrEmpty(_DrawOption.Event))
                {
                    return ElementCompiler.EventItem(User, RunOption, _DrawOption.Container, _DrawOption, null, BaseDetail);
                }
                else
                {
                    return ElementCompiler.Compile(User, RunOption, _DrawOption.Container, _DrawOption, BaseDetail);
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.ErrorFindItem));
            }
        }
    }

    public static ActionResult Event(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(User.Message(Messages.ErrorFindItem));
    }

    /// <summary>
    /// Inside a dialog with _Level 2 the target is "divDialog2Main"; otherwise it is
    /// JavaScript.SectionMain.
    /// </summary>
    public static string DefaultDivision(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.ActType == ActType.Dialog && BaseDetail["_Level"] != null)
        {
            return "divDialog" + BaseDetail["_Level"].ToString() + "Main";
        }
        else
        {
            return JavaScript.SectionMain;
        }
    }
}
