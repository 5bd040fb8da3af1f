/*
 * Serves the admin pages for the rules attached to one object, under its own base URL. Draw checks
 * the Edit role and reads the action segment. It dispatches to the list page, the bare grid, the
 * entry form or the save handler, or, with a numeric ObjectRuleId, to edit or delete. The two Show
 * overloads nest: the page overload wraps the grid overload, and "show" also returns the grid
 * alone. Delete takes two requests, and the first renders a confirmation form whose hidden fields
 * route the second back here.
 */
using System;


internal static class ManageObjectRule
{
    /// <summary>
    /// Root of the URLs built here and the prefix Code.GetActionType reads the action from.
    /// </summary>
    static String BaseUrl = "/admin/object/rule/";
    /// <summary>
    /// Id-free actions are tried first. Edit and delete run only when ObjectRuleId parses as an
    /// int, and anything else ends in the invalid-request note. The Edit-role check below covers
    /// every action dispatched here, delete included.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        int ObjectRuleId;

        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, User.Title(Titles.ObjectRule), User.Title(Titles.Security), User.Message(Messages.MessageAccessDenied));

        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case ""         : return Show(User, RunOption, BaseDetail, ProgramId, ObjectId);
            // The overloads differ only by the ProgramId argument: "" builds the whole page, while
            // "show" returns just the grid.
            case "show"     : return Show(User, RunOption, BaseDetail, ObjectId);
            case "insert"   : return Insert(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "save"     : return Save(User, RunOption, BaseDetail, ObjectId);
        }

        if (!BaseDetail.IsNullOrEmpty("ObjectRuleId") && int.TryParse(BaseDetail["ObjectRuleId"].ToString(), out ObjectRuleId))
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit"     : return Edit(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId, ObjectRuleId);
                case "delete"   : return Delete(User, RunOption, StudioType, BaseDetail, ObjectId, ObjectRuleId);
                default         : return new ActionResult(User.Message(Messages.MessageSecurityRole));
            }
        }

        return UltraPage.ShowNote(User, RunOption, ResultType.Invalid, Titles.Object, Messages.MessageRequestInvalid, new Enum[] { Suggestions.Denied }, "", "");
    }

    /// <summary>
    /// Builds the list page from the page links, an Insert button that loads the entry form into
    /// the body, and the rule grid as content.
    /// </summary>
    static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (var Items = ObjectBase.ShowPageLinks(User, RunOption, "rule", ProgramId, ObjectId))
        {
            var item = Items.Items.Add("Insert", ComponentType.HtmlButton, HtmlButtonType.Default);
            item.Title = new AdvObjectPart(User.Title(Titles.Insert));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId);
            item.AddAttribute(ItemAttribute.Method, Ultra_Type.Body);
            item.Image = User.CreateIcon(RunOption, "/object/Insert.png");

            String sObect = ObjectHandler.GetName(User, RunOption, ObjectId);
            // The header title is set before ShowPage, so "Rule " plus the object's name appears
            // in both the header and the page.
            RunOption.Page.Header.SetTitle("Rule " + sObect);
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "Rule " + sObect,  Show(User, RunOption, BaseDetail, ObjectId), "ManageObject", "", "", Items, BaseDetail);
        }
    }

    /// <summary>
    /// Renders the object's rules as a grid. Unlike the parameter list, there is no empty-data
    /// branch, and Data goes to the grid as loaded.
    /// </summary>
    static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (var Data = ObjectRuleHandler.Loads(User, RunOption, ObjectId.ToString()))
        {
            using (AdvObjectItems Items = new AdvObjectItems())
            {
                var item = Items.Add("RuleName", ComponentType.String);
                item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                item.ItemWidth = 120.0M;

                item = Items.Add("RuleType", ComponentType.List_Drop);
                item.Title = new AdvObjectPart(User.Language.GetString("Type"));
                // The type column is a drop list whose options come from the AdvObjectRuleType
                // enum through Code.ToData.
                item.Data = Code.ToData(User, RunOption, typeof(AdvObjectRuleType));
                item.ItemWidth = 120.0M;

                item = Items.Add("RuleTitle", ComponentType.String);
                item.Title = new AdvObjectPart(User.Language.GetString("title"));
                item.ItemWidth = 120.0M;

                item = Items.Add("RuleNote", ComponentType.String);
                item.Title = new AdvObjectPart(User.Language.GetString("Note"));
                item.ItemWidth = 240.0M;

                item = Items.Add("Edit", ComponentType.HtmlButton, HtmlButtonType.Default);
                item.ItemWidth = 35.0M;
                // ObjectId and ObjectRuleId are both written as tokens rather than values, so the
                // link follows each row's data instead of the ObjectId passed in. Draw needs
                // ObjectRuleId to route to Edit.
                item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]&ObjectRuleId=[ObjectRuleId]");
                item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                item.Image = User.CreateIcon(RunOption, "/object/edit.png");
                item.AddAttribute(ItemAttribute.Method, Ultra_Type.AddRule);

                item = Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Default);
                item.ItemWidth = 35.0M;
                item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=[ObjectId]&ObjectRuleId=[ObjectRuleId]");
                item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                item.AddAttribute(ItemAttribute.Method, Ultra_Type.AddRule);
                item.AddAttribute(ItemAttribute.ViewWidth, 0.5);
                item.AddAttribute(ItemAttribute.ViewHeight, 0.5);

                // The outer using owns the column list and hands it to the grid as its Items; the
                // grid's RowCount attribute is Application.MaxRowCount.
                using (var Items1 = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Items1.AddAttribute(ItemAttribute.RowCount, Application.MaxRowCount);
                    Items1.Items = Items;
                    Items1.Data = Data;
                    return ElementCompiler.Compile(User, RunOption, Items1, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
    }

    /// <summary>
    /// The rule is built entirely from the posted values. The route's ObjectId is not written into
    /// it and is used only for the notice and the reload.
    /// </summary>
    static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (AdvObjectRule Data = new AdvObjectRule(BaseDetail.GetList()))
        {
            SqlResult SqlResult = ObjectRuleHandler.SaveObjectRule(User, RunOption, Data);
            if (SqlResult.ResultType != ResultType.Success)
                return new ActionResult(SqlResult.Note + JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.MessageSaveFailed), SqlResult.Note, "")?.ToString());
            // A Success with ResultId 0 still returns the not-complete message and notice rather
            // than the save-done reply.
            if (SqlResult.ResultId <= 0)
                return new ActionResult(User.Message(Messages.MessageNotComplete) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Rule), User.Message(Messages.MessageNotComplete), "")?.ToString());

            // The notice is renewed first, and then the refreshed list is shown in the "divMain"
            // element.
            return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.MessageSaveDone)).Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId, "divMain"));
        }
    }

    /// <summary>
    /// Shows the blank rule form seeded from the request values, with a Back button to the list.
    /// </summary>
    static ActionResult Insert(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (var Items = ObjectBase.ShowPageLinks(User, RunOption, "filter", ProgramId, ObjectId))
        {
            String sObject = ObjectHandler.GetName(User, RunOption, ObjectId);
            var item = Items.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Default);
            item.Title = new AdvObjectPart(User.Title(Titles.Back));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
            item.Image = User.CreateIcon(RunOption, "/object/Back.png");
            item.AddAttribute(ItemAttribute.Method, Ultra_Type.Body);

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectRule " + sObject, FormObjectRule.Show(User, RunOption, StudioType, BaseDetail.GetList(), ObjectId), "Rule", "", "", Items, BaseDetail);
        }
    }

    /// <summary>
    /// Loads one rule and shows it in the same form Insert uses, filled from the loaded row.
    /// </summary>
    static ActionResult Edit(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId, int ObjectRuleId)
    {
        using (var Data = ObjectRuleHandler.Load(User, RunOption, ObjectRuleId))
        {
            try
            {
                using (var Items = ObjectBase.ShowPageLinks(User, RunOption, "filter", ProgramId, ObjectId))
                {
                    String sObject = ObjectHandler.GetName(User, RunOption, ObjectId);
                    var item = Items.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Default);
                    item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    item.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
                    item.Image = User.CreateIcon(RunOption, "/object/Back.png");
                    item.AddAttribute(ItemAttribute.Method, Ultra_Type.Body);

                    // Data.Read() runs inside the argument list. With no row, the body becomes a
                    // warning notice instead of the form, and the page is still drawn around it.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectRule " + sObject, !Data.Read() ? JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.MessageSaveFailed), User.Message(Messages.MessageItemNotFound), "") : FormObjectRule.Show(User, RunOption, StudioType, Data.RowToDetail(), ObjectId), "Rule", "", "", Items, BaseDetail);
                }
            }
            catch(Exception Ex)
            {
                // Any exception while building the page is logged under "EditObjectOption" with
                // its message and answered with an item-not-found notice.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "EditObjectOption", User.Message(Messages.MessageRuntime), Ex.Message);
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Rule), User.Message(Messages.MessageItemNotFound), "");
            }
        }
    }

    /// <summary>
    /// Without Confirm this renders the confirmation form; with a truthy Confirm it deletes, and
    /// with any other value it cancels.
    /// </summary>
    static ActionResult Delete(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId, int ObjectRuleId)
    {
        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult SqlResult = ObjectRuleHandler.DeleteObjectRule(User, RunOption, ObjectRuleId);
                // On success the notice is renewed, the list reloads and the dialog closes, in
                // that order; a failure shows a delete-error notice without the result detail.
                if (SqlResult.ResultType == ResultType.Success)
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.MessageDeleteDone)).Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId, "")).Append(JavaScript.CloseDialog("-1"));
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Rule), User.Message(Messages.MessageDeleteError), "");
            }
            else
                return new ActionResult(User.Message(Messages.MessageSaveCancel));
        }
        else
        {
            // The form posts back to BaseUrl with hidden Confirm "true", ObjectId and
            // ObjectRuleId, and the hidden ObjectRuleId lets Draw route the repost to Delete.
            using (var Items = new AdvObjectItem("Page", ComponentType.Page))
            {
                Items.Items = new AdvObjectItems();

                var item = Items.Items.Add("Form", ComponentType.Data);
                item.Items = new AdvObjectItems();
                item.Action = new ActionResult(BaseUrl);

                var sub = item.Items.Add("Confirm", ComponentType.HiddenField);
                sub.Value = new ActionResult("true");

                sub = item.Items.Add("ObjectId", ComponentType.HiddenField);
                sub.Value = new ActionResult(ObjectId.ToString());

                sub = item.Items.Add("ObjectRuleId", ComponentType.HiddenField);
                sub.Value = new ActionResult(ObjectRuleId.ToString());

                // The submit button posts to "/delete/" and targets the element named Message,
                // which is the empty page item added after the form.
                sub = item.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Submit);
                sub.Title = new AdvObjectPart(User.Title(Titles.Delete));
                sub.Action = new ActionResult("/delete/");
                sub.Class.Append(PlatformClass.Warning);
                sub.Class.Append(PlatformClass.Denied);
                sub.AddAttribute(ItemAttribute.Method, Ultra_Type.Post);
                sub.AddAttribute(ItemAttribute.Target, "Message");

                var message = Items.Items.Add("Message", ComponentType.Page);

                return ElementCompiler.Compile(User, RunOption, Items, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}
