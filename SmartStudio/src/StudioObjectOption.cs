/*
 * Serves the admin screens for an object's options, under /admin/object/option/. Draw first checks
 * the Save right and loads the object's type name. It stores a flag and the type name in the
 * request parameters, then routes the action to a page builder or handler. Insert and Load share
 * one pattern: OptionStructure chooses between an item editor, an empty success result and a
 * script form, and FormObjectOptionDetail.Show wraps the choice. Show and Edit produce full pages
 * around Load's output, and Save and Delete answer with notices that re-run the search into
 * SearchResult.
 */
using System;
using Smart;

public static class StudioObjectOption
{
    /// <summary>
    /// The Save right is checked only when RunOption is not null. Every action, including delete
    /// and read-only ones such as search, goes through this check.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        int ObjectOptionId;
        if (RunOption != null && !RunOption.CheckAccess(User, AccessRole.Save))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.AccessDenied, "SaveObject", User.Title(Titles.Save), User.Message(Messages.CannotSave));

        // ObjectTypeName
        string ObjectTypeName = "";
        string ObjectName = "";
        // Only the first row of the loaded object is read. If there is no row, ObjectTypeName and
        // ObjectName stay empty.
        using (AdvData dt = ObjectHandler.LoadObject(User, RunOption, ObjectId))
        {
            if (dt.Read())
            {
                ObjectTypeName = dt["ObjectTypeName"].ToString();
                ObjectName = dt["ObjectName"].ToString();
            }
        }
        // The match ignores case. For the types list, page, form and profile, _IsAppend=true is
        // added to the parameters. Any other type, or an empty one, gets no flag.
        switch (ObjectTypeName.ToLower())
        {
            case "list":
                BaseDetail.Add("_IsAppend", "true");
                break;
            case "page":
                BaseDetail.Add("_IsAppend", "true");
                break;
            case "form":
                BaseDetail.Add("_IsAppend", "true");
                break;
            case "profile":
                BaseDetail.Add("_IsAppend", "true");
                break;
        }
        // ObjectTypeName is added to the parameters for every request, whether or not it matched
        // above.
        BaseDetail.Add("ObjectTypeName", ObjectTypeName);
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "insert":
                return Insert(User, RunOption, StudioType, BaseDetail, ObjectId);
            case "load":
                return Load(User, RunOption, StudioType, BaseDetail, ObjectId);
            case "save":
                return Save(User, RunOption, BaseDetail, ObjectId);
            case "show":
                return FormObjectOption.Show(User, RunOption, BaseDetail.GetList(), ObjectId);
            case "search":
                return FormObjectOption.Search(User, RunOption, BaseDetail.GetList(), ObjectId);
        }
        // The edit, delete and item actions need a numeric ObjectOptionId. Without one, the
        // invalid-URL note is shown.
        if (!BaseDetail.IsNullOrEmpty("ObjectOptionId") && int.TryParse(BaseDetail["ObjectOptionId"].ToString(), out ObjectOptionId))
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit":
                    return Edit(User, RunOption, StudioType, BaseDetail, ObjectId, ObjectOptionId);
                case "delete":
                    return Delete(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);
                case "item":
                    return ObjectOptionItem.Draw(User, RunOption, StudioType, BaseDetail, ObjectId, ObjectOptionId);
                default:
                    return new ActionResult(User.Message(Messages.UrlNotValid));
            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.InvalidUrl, Titles.Invalid, Messages.ChooseMenuItem, new Enum[] { Suggestions.ChooseMenu }, "", "");
        }
    }
    /// <summary>
    /// Builds the full option page. The page links use the "option" section, and Load's output
    /// becomes the script part of FormObjectOption.Show.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvObjectItem Page = ObjectBase.ShowPageLinks(User, RunOption, "option", ProgramId, ObjectId, 0))
        {
            string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);
            // Load receives a new Parameters object built from BaseDetail, not BaseDetail itself.
            ActionResult script = Load(User, RunOption, StudioType, new Parameters(BaseDetail), ObjectId);
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("Option") + " " + ObjectName, FormObjectOption.Show(User, RunOption, script, BaseDetail.GetList(), ObjectId), "ManageObject", "", "", Page, BaseDetail);
        }
    }
    /// <summary>
    /// Saves an option built from the posted fields, with ObjectId forced to the route value. A
    /// failed result returns a warning that shows the handler's Note. A Success result whose
    /// ResultId is 0 or below is still treated as an error. Otherwise the notices are refreshed and
    /// the search is re-run into the SearchResult element.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (AdvObjectOption Data = new AdvObjectOption(User, RunOption, BaseDetail.GetList()))
        {
            Data.ObjectId = ObjectId;
            SqlResult Script = ObjectOptionHandler.Save(User, RunOption, Data);
            if (Script.ResultType != ResultType.Success)
                return new ActionResult(Script.Note + JavaScript.ShowNotice(LogType.Warning, User.Message(Code.Message(Script.ResultType)), Script.Note, ""));
            if (Script.ResultId <= 0)
                return new ActionResult(User.Message(Code.Message(Script.ResultType)) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Errors), User.Message(Code.Message(Script.ResultType)), ""));

            return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.SaveSucceed)).Append(JavaScript.ShowRun(UltraUrl.Combine(BaseUrl, "/search/?ObjectId=" + ObjectId.ToString()), "SearchResult"));
        }
    }
    /// <summary>
    /// Opens an existing option for editing. Load gets parameters built from the stored option row,
    /// not from the request, so the keys it reads (ObjectOptionId, OptionStructure) are looked up
    /// among the stored fields.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        try
        {
            using (JsonList OldDetail = ObjectOptionHandler.Load(User, RunOption, ObjectOptionId).ToDetailByRead())
            {
                // A direct URL visit gets a full page with a Back button to the parent of BaseUrl.
                // Any other request type gets only Load's fragment.
                if (RunOption.ActType == ActType.Url)
                {
                    // url ==> Page
                    using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.Links))
                    {
                        Page.Items = new AdvObjectItems();
                        AdvObjectItem Back = Page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                        ActionResult script = Load(User, RunOption, StudioType, new Parameters(OldDetail), ObjectId);
                        return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl), "ComponentItemEvent", FormObjectOption.Show(User, RunOption, script, BaseDetail.GetList(), ObjectId), "", "", "", Page, BaseDetail);
                    }
                }
                else
                {
                    return Load(User, RunOption, StudioType, new Parameters(OldDetail), ObjectId);
                }
            }
        }
        catch (Exception Ex)
        {
            // The error is logged under EditObjectOption, and the user sees a generic notice.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.AccessDenied, "EditObjectOption", User.Message(Messages.Exception), Ex.Message);
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Errors), User.Message(Messages.Exception), "");
        }
    }
    /// <summary>
    /// Handles three cases. Confirm is absent: a confirmation form is shown. Confirm is false: only
    /// a Canceled message is returned. Confirm is true: the option is deleted.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.AccessDenied, "DeleteObject", User.Title(Titles.Save), User.Message(Messages.CannotDelete));

        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult Script = ObjectOptionHandler.Delete(User, RunOption, ObjectOptionId);
                if (Script.ResultType == ResultType.Success)
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.DeleteSucceed)).Append(JavaScript.ShowRun(UltraUrl.Combine(BaseUrl, "/search/?ObjectId=" + ObjectId.ToString()), "SearchResult")).Append(JavaScript.CloseDialog("-1"));
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Errors), User.Message(Code.Message(Script.ResultType)), "");
            }
            else
                return new ActionResult(User.Message(Messages.Canceled));
        }
        else
        {
            // The confirmation form posts back with hidden Confirm=True, ObjectId and
            // ObjectOptionId. These are the fields this method and Draw's second stage need on the
            // return trip.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Element))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem From = Page.Items.Add("From", ComponentType.From);
                From.Items = new AdvObjectItems();
                From.Action = new ActionResult(BaseUrl);

                AdvObjectItem ItemConfirm = From.Items.Add("Confirm", ComponentType.HiddenPart);
                ItemConfirm.Value = new ActionResult("True");

                AdvObjectItem ItemProgramId = From.Items.Add("ObjectId", ComponentType.HiddenPart);
                ItemProgramId.Value = new ActionResult(ObjectId.ToString());

                AdvObjectItem ItemDomainId = From.Items.Add("ObjectOptionId", ComponentType.HiddenPart);
                ItemDomainId.Value = new ActionResult(ObjectOptionId.ToString());

                AdvObjectItem ItemButton = From.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                ItemButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
                ItemButton.Action = new ActionResult("/Delete/");
                ItemButton.Class.Append(PlatformClass.Warning);
                ItemButton.Class.Append(PlatformClass.Primary);
                ItemButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Form);
                // The submit button writes its response into the Message element added at the end
                // of the form.
                ItemButton.AddAttribute(ItemAttribute.Target, "Message");

                AdvObjectItem Message = From.Items.Add("Message", ComponentType.Element);

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
            }
        }
    }
    /// <summary>
    /// Builds the detail view for a new option, always passing -1 as the option id. OptionStructure
    /// "1" uses the item editor, "2" uses an empty success result, and any other value, including a
    /// missing one, uses the script form.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId)
    {
        string OptionStructure = "";
        if (BaseDetail["OptionStructure"] != null)
            OptionStructure = BaseDetail["OptionStructure"].ToString();
        ActionResult ObjectOption;
        switch (OptionStructure.ToLower())
        {
            case "1":
                ObjectOption = ObjectOptionItem.Draw(User, RunOption, StudioType, BaseDetail, ObjectId, -1);
                break;
            case "2":
                ObjectOption = new ActionResult(ResultType.Success);
                break;
            default:
                ObjectOption = FormObjectOptionScript.Draw(User, RunOption, BaseDetail, ObjectId, -1);
                break;
        }
        return FormObjectOptionDetail.Show(User, RunOption, BaseDetail, ObjectOption, ObjectId);
    }
    /// <summary>
    /// Works like Insert, but reads the option id from ObjectOptionId in the parameters. A missing
    /// or non-numeric value, such as "abc", leaves it at -1, the same id Insert uses for a new
    /// option.
    /// </summary>
    public static ActionResult Load(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId)
    {
        int ObjectOptionId = -1;
        int Option;
        if (!BaseDetail.IsNullOrEmpty("ObjectOptionId") && int.TryParse(BaseDetail["ObjectOptionId"].ToString(), out Option))
            ObjectOptionId = Option;
        string OptionStructure = "";
        if (BaseDetail["OptionStructure"] != null)
            OptionStructure = BaseDetail["OptionStructure"].ToString();
        ActionResult ObjectOption;
        switch (OptionStructure.ToLower())
        {
            case "1":
                ObjectOption = ObjectOptionItem.Draw(User, RunOption, StudioType, BaseDetail, ObjectId, ObjectOptionId);
                break;
            case "2":
                ObjectOption = new ActionResult(ResultType.Success);
                break;
            default:
                ObjectOption = FormObjectOptionScript.Draw(User, RunOption, BaseDetail, ObjectId, ObjectOptionId);
                break;
        }
        return FormObjectOptionDetail.Show(User, RunOption, BaseDetail, ObjectOption, ObjectId);
    }
    private static string BaseUrl = "/admin/object/option/";
}
