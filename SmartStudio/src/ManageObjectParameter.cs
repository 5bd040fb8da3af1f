/*
 * Serves the admin pages that list, add, edit and delete the parameters of one object, all under
 * one base URL. Draw checks the Edit role and reads the action segment. It then dispatches to the
 * list page, the bare grid, the entry form or the save handler, or, when ObjectParameterId parses
 * as an int, to edit or delete. Show wraps Search's grid in a page with navigation buttons. Save
 * and the confirmed Delete reply with scripts that renew the notice, reload the list and close the
 * dialog. Delete takes two requests: the first renders a confirmation form, and its hidden fields
 * route the second back here.
 */
using System;
using System.Data;


internal static class ManageObjectParameter
{
    /// <summary>
    /// Root of every URL built here and the prefix passed to Code.GetActionType, so changing it
    /// moves both the links and the action names Draw matches.
    /// </summary>
    static string BaseUrl = "/admin/object/parameter/";
    /// <summary>
    /// Actions that need no parameter id are tried first. Edit and delete are reached only with a
    /// parsable ObjectParameterId, so "/edit/" with a missing or non-numeric id, or any unknown
    /// action, ends in the invalid-request note.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        int ObjectParameterId;

        // Every action here, including show and save, needs the Edit role; a denial is logged
        // under the "SaveObject" source.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "SaveObject", User.Title(Titles.Security), User.Message(Messages.MessageAccessDenied));

        // An empty action means the bare base URL and yields the full list page, while "show"
        // returns only Search's grid body.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case ""         : return Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "show"     : return Search(User, RunOption, BaseDetail, ObjectId);
            case "insert"   : return Enter(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "save"     : return Save(User, RunOption, BaseDetail, ObjectId);
        }

        // IsNullOrEmpty guards the ToString call, and TryParse turns a value such as "abc" into
        // the invalid-request note instead of an exception.
        if (!BaseDetail.IsNullOrEmpty("ObjectParameterId") && int.TryParse(BaseDetail["ObjectParameterId"].ToString(), out ObjectParameterId))
        {
            // The action is resolved again with the same arguments; once an id is present, only
            // edit and delete are accepted and anything else gets the security-role message.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit": return Edit(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId, ObjectParameterId);
                case "delete": return Delete(User, RunOption, StudioType, BaseDetail, ObjectId, ObjectParameterId);
                default: return new ActionResult(User.Message(Messages.MessageSecurityRole));
            }
        }

        return UltraPage.ShowNote(User, RunOption, ResultType.Invalid, Titles.Object, Messages.MessageRequestInvalid, new Enum[] { Suggestions.Denied }, "", "");
    }

    /// <summary>
    /// Builds the full list page: a navigator with Back and Insert buttons around the grid from
    /// Search.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (var Items = new AdvObjectItem("PageLinks", ComponentType.List_Navigator))
        {
            Items.Items = new AdvObjectItems();

            var item = Items.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Default);
            // Back leads to the object's own edit page, and its program id comes from RunOption
            // rather than from the ProgramId argument.
            item.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectId=" + ObjectId + "&ProgramId=" + RunOption.ProgramId);
            item.Title = new AdvObjectPart(User.Language.GetString("Back"));
            item.Image = User.CreateIcon(RunOption, "/object/back.png");

            item = Items.Items.Add("Insert", ComponentType.HtmlButton, HtmlButtonType.Default);
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId);
            item.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            item.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            // Insert gets the same AddRule method and 0.8 and 0.7 view sizes as the grid's Edit
            // button, so the entry form and the edit form open the same way.
            item.AddAttribute(ItemAttribute.Method, Ultra_Type.AddRule);
            item.AddAttribute(ItemAttribute.ViewWidth, 0.8);
            item.AddAttribute(ItemAttribute.ViewHeight, 0.7);

            // Search runs while the navigator's using block is still open, and its grid or
            // empty-data note becomes the page body.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("Parameter"), Search(User, RunOption, BaseDetail, ObjectId), "ManageObject", "", "", Items, BaseDetail);
        }
    }

    /// <summary>
    /// Renders one object's parameters as a grid, or a note of type Empty when no rows load. Data
    /// stays open until Compile returns because both sit inside its using block.
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (var Data = ObjectParameterHandler.Loads(User, RunOption, ObjectId))
        {
            if (!Data.Empty())
            {
                using (var Items = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Items.Items = new AdvObjectItems();
                    Items.Data = Data;

                    var item = Items.Items.Add("Row", ComponentType.String);
                    // The row-number column takes the template text "[inc(_index)]" as its value
                    // instead of a field from Data.
                    item.Value = new ActionResult("[inc(_index)]");
                    item.ItemWidth = 35.0M;
                    item.Class.Append(PlatformClass.Row);

                    item = Items.Items.Add("ParameterName", ComponentType.String);
                    item.Title = new AdvObjectPart(User.Title(Titles.Name));
                    item.ItemWidth = 100.0M;

                    item = Items.Items.Add("ParameterValue", ComponentType.String);
                    item.Title = new AdvObjectPart(User.Title(Titles.Value));
                    item.ItemWidth = 100.0M;

                    item = Items.Items.Add("ParameterType", ComponentType.String);
                    item.Title = new AdvObjectPart(User.Title(Titles.Type));
                    item.ItemWidth = 50.0M;

                    item = Items.Items.Add("Edit", ComponentType.HtmlButton, HtmlButtonType.Default);
                    item.ItemWidth = 35.0M;
                    // ObjectId is known and concatenated directly, but the parameter id is written
                    // as the token [ObjectParameterId], because one column definition serves every
                    // row of Data. Draw needs that id to route the request to Edit.
                    item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId + "&ObjectParameterId=[ObjectParameterId]");
                    item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                    item.Image = User.CreateIcon(RunOption, "/object/edit.png");
                    item.AddAttribute(ItemAttribute.Method, Ultra_Type.AddRule);
                    item.AddAttribute(ItemAttribute.ViewWidth, 0.8);
                    item.AddAttribute(ItemAttribute.ViewHeight, 0.7);

                    item = Items.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Default);
                    item.ItemWidth = 35.0M;
                    item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId + "&ObjectParameterId=[ObjectParameterId]");
                    item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                    item.AddAttribute(ItemAttribute.Method, Ultra_Type.AddRule);
                    item.AddAttribute(ItemAttribute.ViewWidth, 0.5);
                    item.AddAttribute(ItemAttribute.ViewHeight, 0.5);

                    return ElementCompiler.Compile(User, RunOption, Items, RunOption.DrawOption, BaseDetail.GetList());
                }
            }

            return UltraPage.ShowNote(User, RunOption, ResultType.Empty, "Parameter", User.Message(Messages.MessageDataEmpty), "", "", "");
        }
    }

    /// <summary>
    /// Shows the blank form for a new parameter, seeded from the request's own values, with a Back
    /// button to the same object's list.
    /// </summary>
    public static ActionResult Enter(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (var Items = ObjectBase.ShowPageLinks(User, RunOption, "Parameter", ProgramId, ObjectId))
        {
            String sObject = ObjectHandler.GetName(User, RunOption, ObjectId);
            var item = Items.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Default);
            item.Title = new AdvObjectPart(User.Title(Titles.Back));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
            item.Image = User.CreateIcon(RunOption, "/object/Back.png");
            item.AddAttribute(ItemAttribute.Method, Ultra_Type.Body);

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectParameter " + sObject, FormObjectParameter.Show(User, RunOption, StudioType, BaseDetail.GetList(), ObjectId), "Parameter", "", "", Items, BaseDetail);

        }
    }

    /// <summary>
    /// Loads one parameter by id and shows it in the same form Enter uses, filled from the loaded
    /// row instead of from the request.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId, int ObjectParameterId)
    {
        // Draw has already checked this role; a denial here is logged under "DeleteObject" with
        // the delete-denied message.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "DeleteObject", User.Title(Titles.Security), User.Message(Messages.MessageDeleteDenied));

        using (var Data = ObjectParameterHandler.Load(User, RunOption, ObjectParameterId))
        {
            // This Read positions the reader on the row and selects the branch. The page body
            // below uses the same row to build the form.
            if (Data.Read())
            {
                using (var Items = ObjectBase.ShowPageLinks(User, RunOption, "Parameter", ProgramId, ObjectId))
                {
                    String sObject = ObjectHandler.GetName(User, RunOption, ObjectId);
                    var item = Items.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Default);
                    item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    item.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
                    item.Image = User.CreateIcon(RunOption, "/object/Back.png");
                    item.AddAttribute(ItemAttribute.Method, Ultra_Type.Body);

                    // RowToDetail turns the row the reader is on into the detail values that fill
                    // the form.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectParameter " + sObject, FormObjectParameter.Show(User, RunOption, StudioType, Data.RowToDetail(), ObjectId), "Parameter", "", "", Items, BaseDetail);
                }
            }
            else
            {
                // When no row exists for the id, a warning page points to the edit URL with a
                // TryAgain suggestion and an empty navigator.
                using (var Items = new AdvObjectItem("PageLinks", ComponentType.List_Navigator))
                    return UltraPage.ShowWarning(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/edit/"), "", Titles.Parameter, Messages.MessageDataNotFound, new Enum[] { Suggestions.TryAgain }, "", "", Items, BaseDetail);
            }
        }
    }

    /// <summary>
    /// The parameter is built from the posted values, and then its ObjectId is overwritten with the
    /// route's id, so any ObjectId posted by the form is replaced.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (var Data = new AdvObjectParameter(BaseDetail.GetList()))
        {
            Data.ObjectId = ObjectId;
            SqlResult SqlResult = ObjectParameterHandler.SaveObjectParameter(User, RunOption, Data);
            if (SqlResult.ResultType == ResultType.Success)
            {
                // On success three scripts are chained in order: the object's notice is renewed,
                // the dialog closes, and the object's list page reloads.
                return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.MessageSaveDone)).Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowPage(BaseUrl + "?ObjectId=" + ObjectId));
            }
            else
                return JavaScript.ShowNotice(LogType.Error, User.Message(Code.Message(SqlResult.ResultType)), SqlResult.Note, "");
        }
    }

    /// <summary>
    /// Without a Confirm value this returns the confirmation form; a repost with a truthy Confirm
    /// deletes, and any other Confirm value cancels.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId, int ObjectParameterId)
    {
        // Deleting needs the Delete role in addition to the Edit role Draw already checked.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "DeleteObject", User.Title(Titles.Security), User.Message(Messages.MessageDeleteDenied));

        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult SqlResult = ObjectParameterHandler.DeleteObjectParameter(User, RunOption, ObjectParameterId);
                if (SqlResult.ResultType == ResultType.Success)
                {
                    // When the caller passed ReturnURL, the reply is just "1". Otherwise the
                    // notice is renewed and the list reloads before the dialog closes, which is
                    // the reverse of Save's order.
                    if (BaseDetail["ReturnURL"] != null)
                        return new ActionResult("1");
                    else
                        return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.MessageDeleteDone)).Append(JavaScript.ShowPage(BaseUrl + "?ObjectId=" + ObjectId)).Append(JavaScript.CloseDialog("-1"));
                }
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.MessageDeleteFailed), User.Message(Code.Message(SqlResult.ResultType)), "");
            }
            else
                return new ActionResult(User.Message(Messages.MessageSaveCancel));
        }
        else
        {
            // The confirmation form posts back to BaseUrl. Its hidden ObjectParameterId lets Draw
            // route the repost to Delete again, and its hidden Confirm of "true" is what
            // CheckBoolean then reads.
            using (var Items = new AdvObjectItem("Page", ComponentType.Page))
            {
                Items.Items = new AdvObjectItems();

                var item = Items.Items.Add("Form", ComponentType.Data);
                item.Items = new AdvObjectItems();
                item.Action = new ActionResult(BaseUrl);

                var litem = item.Items.Add("Confirm", ComponentType.HiddenField);
                litem.Value = new ActionResult("true");

                litem = item.Items.Add("ObjectId", ComponentType.HiddenField);
                litem.Value = new ActionResult(ObjectId.ToString());

                litem = item.Items.Add("ObjectParameterId", ComponentType.HiddenField);
                litem.Value = new ActionResult(ObjectParameterId.ToString());

                // The submit button posts to "/delete/" and targets the element named Message,
                // which is the empty page item added after the form.
                litem = item.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Submit);
                litem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                litem.Action = new ActionResult("/delete/");
                litem.Class.Append(PlatformClass.Warning);
                litem.Class.Append(PlatformClass.Denied);
                litem.AddAttribute(ItemAttribute.Method, Ultra_Type.Post);
                litem.AddAttribute(ItemAttribute.Target, "Message");

                var message = Items.Items.Add("Message", ComponentType.Page);

                return ElementCompiler.Compile(User, RunOption, Items, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}
