/*
 * Serves the admin pages that list, add, edit, delete and export a business's sign-in provider
 * settings: provider name, client ID, client secret and redirect URL. Draw reads the action
 * segment of the request under BaseUrl and hands off to one method per page. List, insert, save
 * and export-all need only the business id, while export, edit and delete also need a numeric
 * BusinessAuthorizationId from the request. Pages are built as AdvObjectItem trees and compiled
 * through ElementCompiler, and records are read and written through BusinessAuthorizationHandler.
 * After a successful save for a nonzero business, or any successful delete, InitialAuthorization
 * runs again for that business.
 */
using Smart;
using System;

public static class ManageBusinessAuthorization
{
    /// <summary>
    /// Every link, form action and routed action in this class is built from this address, and Draw
    /// and Delete read the action segment relative to it.
    /// </summary>
    static string BaseUrl = Application.DefaultAdminUrl + "/business/Authorization/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // An empty action means the bare BaseUrl was requested, which shows the list; for example
        // BaseUrl + "save/" gives "save". The four cases in this switch need no record id.
        var Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (Action)
        {
            case "":
                return Show(User, RunOption, BaseDetail, BusinessId);
            case "insert":
                return Insert(User, RunOption, BaseDetail, BusinessId);
            case "save":
                return Save(User, RunOption, BaseDetail, BusinessId);
            case "exportall":
                return ExportAll(User, RunOption, BaseDetail, BusinessId);
        }

        // Record actions need an integer BusinessAuthorizationId; a missing or non-numeric value
        // skips this block and ends at the invalid-action notice below. The action is read again
        // here from the same request.
        if (!BaseDetail.IsNull("BusinessAuthorizationId") && int.TryParse(BaseDetail["BusinessAuthorizationId"].ToString(), out var BusinessAuthorizationId) )
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "export":
                    return Export(User, RunOption, BaseDetail, BusinessId, BusinessAuthorizationId);
                case "edit":
                    return Edit(User, RunOption, BaseDetail, BusinessId, BusinessAuthorizationId);
                case "delete":
                    return Delete(User, RunOption, BaseDetail, BusinessId, BusinessAuthorizationId);
            }

            // Reached when a valid id was given but the action is none of export, edit or delete.
            return new ActionResult(User.Message(Messages.InvalidConnection));
        }

        // Reached for an unknown action with no usable id, and also for export, edit or delete
        // sent without one.
        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Information),
                                             User.Message(Messages.InvalidAction), "");
    }


    /// <summary>
    /// Builds the list page, with back and insert links above the grid that AuthorizationList
    /// compiles.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (var Root = new AdvObjectItem("PageLinks", ComponentType.ActionLinks))
        {
            Root.Items = new AdvObjectItems();

            var Back = Root.Items.Add("Back", ComponentType.ActionLink);

            // The back target depends on the caller: a _Source of "detail" in any letter case
            // returns to this business's Detail page one level above BaseUrl, a BusinessId of 0
            // returns to that parent page itself, and any other id returns to the business list.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", System.StringComparison.OrdinalIgnoreCase))
            {
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), $"/Detail/?BusinessId={BusinessId}");
            }
            else if (BusinessId == 0)
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            else
                Back.Action = User.CreateUrl(RunOption, "/admin/business/list/");

            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            var Insert = Root.Items.Add("insert", ComponentType.ActionLink);

            // The insert link carries the business id, so Insert can pick its own back target from
            // it.
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, $"/insert/?BusinessId={BusinessId}");
            Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Insert.Image = User.CreateIcon(RunOption, "/object/insert.png");
            Insert.SetAccess(User, RunOption, AccessRole.Add);

            // For example the Authorizations title, a colon, then the title Code.GetBusinessTitle
            // gives for BusinessId.
            var Title = User.Title(Titles.Authorizations) + ":" + Code.GetBusinessTitle(BusinessId);

            return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, AuthorizationList(User, RunOption, BaseDetail, BusinessId), "Authorization", "", "", Root, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the form used by both Edit and Insert. It posts back to BaseUrl, and the Save
    /// button's relative "/save/" action routes the post into Draw's save case.
    /// </summary>
    private static ActionResult Form(AdvUser User, RunOption RunOption, BusinessAuthorization Authorization)
    {
        using (var Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.FormContainer);

            // Keeps the record id in the post; on insert it holds whatever id a new
            // BusinessAuthorization starts with.
            var BusinessAuthorizationId = Form.Items.Add("BusinessAuthorizationId", ComponentType.Hidden);
            BusinessAuthorizationId.Value = new ActionResult(Authorization.BusinessAuthorizationId.ToString());

            // Offers every business as a choice, though Save replaces the posted BusinessId with
            // the one passed into Draw.
            var BusinessId = Form.Items.Add("BusinessId", ComponentType.ListBox);
            BusinessId.Value = new ActionResult(Authorization.BusinessId.ToString());
            BusinessId.Title = new AdvObjectPart(User.Title(Titles.BusinessName));
            BusinessId.Data = Application.Businesses.ToData(User, RunOption);
            BusinessId.AddAttribute(ItemAttribute.Text, "BusinessName");
            BusinessId.AddAttribute(ItemAttribute.Value, "BusinessId");
            BusinessId.ItemIsRequired = true;

            var AuthorizationParentId = Form.Items.Add("AuthorizationParentId", ComponentType.ListBox);
            AuthorizationParentId.Value = new ActionResult(Authorization.AuthorizationParentId.ToString());
            AuthorizationParentId.Title = new AdvObjectPart(User.Title(Titles.AuthorizationParent));
            // Parent choices come from the groups of the business resolved by
            // User.Business(RunOption), not from the business in Authorization.BusinessId.
            AuthorizationParentId.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
            AuthorizationParentId.AddAttribute(ItemAttribute.Text, "GroupTitle");
            AuthorizationParentId.AddAttribute(ItemAttribute.Value, "GroupId");
            AuthorizationParentId.ItemIsRequired = true;

            var AuthorizationProvider = Form.Items.Add("AuthorizationProvider", ComponentType.ListBox);
            AuthorizationProvider.Value = new ActionResult(Authorization.AuthorizationProvider);
            AuthorizationProvider.Title = new AdvObjectPart(User.Title(Titles.AuthorizationProvider));
            AuthorizationProvider.Data = Authorizations.ToData(User, RunOption);
            AuthorizationProvider.AddAttribute(ItemAttribute.Text, "Name");
            // Text and value are both the provider's Name, so the name is what gets posted as the
            // provider.
            AuthorizationProvider.AddAttribute(ItemAttribute.Value, "Name");
            AuthorizationProvider.ItemIsRequired = true;

            var AuthorizationClientID = Form.Items.Add("AuthorizationClientID", ComponentType.TextBox);
            AuthorizationClientID.Title = new AdvObjectPart(User.Title(Titles.AuthorizationClientID));
            AuthorizationClientID.Value = new ActionResult(Authorization.AuthorizationClientID);
            AuthorizationClientID.ItemIsCompiled = false;
            AuthorizationClientID.ItemIsRequired = true;

            var AuthorizationClientSecret = Form.Items.Add("AuthorizationClientSecret", ComponentType.TextBox);
            AuthorizationClientSecret.Title = new AdvObjectPart(User.Title(Titles.AuthorizationClientSecret));
            AuthorizationClientSecret.Value = new ActionResult(Authorization.AuthorizationClientSecret);
            AuthorizationClientSecret.ItemIsCompiled = false;
            AuthorizationClientSecret.ItemIsRequired = true;

            var AuthorizationRedirectURL = Form.Items.Add("AuthorizationRedirectURL", ComponentType.TextBox);
            AuthorizationRedirectURL.Title = new AdvObjectPart(User.Title(Titles.AuthorizationRedirectURL));
            AuthorizationRedirectURL.Value = new ActionResult(Authorization.AuthorizationRedirectURL);
            AuthorizationRedirectURL.ItemIsCompiled = false;
            AuthorizationRedirectURL.ItemIsRequired = true;

            var SaveButton = Form.Items.Add("Save", ComponentType.ActionLink, HtmlButtonType.Submit);
            SaveButton.Title = new AdvObjectPart(User.Title(Titles.Save));
            SaveButton.Action = new ActionResult("/save/");
            SaveButton.Class.Append(PlatformClass.ButtonBlock);
            // WaitingControlName ties the button to the divMessageSave waiting element added just
            // below.
            SaveButton.AddAttribute(ItemAttribute.WaitingControlName, "divMessageSave");
            SaveButton.AddAttribute(ItemAttribute.ElementType, Ultra_Type.Post);
            SaveButton.AddAttribute(ItemAttribute.GridColumns, 12);

            var divMessageSave = Form.Items.Add("divMessageSave", ComponentType.Waiting);
            divMessageSave.AddAttribute(ItemAttribute.GridColumns, 12);

            // Compiled with an empty JsonObject, so unlike the grid in AuthorizationList, the
            // request parameters are not handed to the compiler.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, new JsonObject());
        }
    }

    /// <summary>
    /// Builds the record from the posted fields, then overrides BusinessId with the value passed to
    /// Draw, so the request's business wins over the form's list box.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        var BusinessAuthorization = new BusinessAuthorization(BaseDetail.GetList());
        BusinessAuthorization.BusinessId = BusinessId;

        var Result = BusinessAuthorizationHandler.Save(User, RunOption, BusinessAuthorization);

        if (Result.ResultType == ResultType.Successful)
        {
            // With a business id of 0 the provider setup is not loaded again; for a nonzero id
            // InitialAuthorization runs only after a successful save.
            if (BusinessId != 0)
            {
                User.Business(RunOption, BusinessId).InitialAuthorization(User, RunOption);
            }
            // The success notice is followed by the Reload message.
            return JavaScript.ShowNotice(User, LogType.Show, Titles.Information, Messages.SaveSuccessful, "", "")
                             .Append(User.Message(Messages.Reload));
        }
        else
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.SaveError, Result);
    }

    /// <summary>
    /// Deleting takes three requests: a plain delete request opens a warning popup that loads the
    /// message URL, the message page asks for confirmation with a Yes button, and that button calls
    /// the confirm URL, which removes the record.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessAuthorizationId)
    {
        // The action is read relative to BaseUrl + "/delete/", so a ".../delete/message/" request
        // gives "message" and ".../delete/confirm/" gives "confirm"; anything else opens the
        // popup.
        var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/delete/");

        switch (ActionType)
        {
            case "message":
                return DeleteMessage(User, RunOption, BaseDetail, BusinessId, BusinessAuthorizationId);
            case "confirm":
                return DeleteConfirm(User, RunOption, BaseDetail, BusinessId, BusinessAuthorizationId);
            default:
                // The popup is 800 by 300 and carries both ids in its query, so the message
                // request passes Draw's id check and reaches Delete again.
                return JavaScript.ShowMessage(User, LogType.Warning, BaseUrl + "/delete/message/?BusinessId=" + BusinessId + "&BusinessAuthorizationId=" + BusinessAuthorizationId, "800", "300");
        }
    }

    public static ActionResult DeleteMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessAuthorizationId)
    {
        using (var ButtonYes = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Run, "", "", 0.0F, 0.0F))
        {
            // The Yes button points at the confirm step with the same two ids.
            ButtonYes.Action = BaseUrl + "/delete/confirm/?BusinessId=" + BusinessId + "&BusinessAuthorizationId=" + BusinessAuthorizationId;
            return UltraPage.ShowMessage(User, RunOption, Titles.Delete, Messages.DeleteConfirm, ButtonYes, BaseDetail.GetList());
        }
    }

    public static ActionResult DeleteConfirm(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessAuthorizationId)
    {
        // On failure the notice uses the SaveError title together with the handler's result.
        var Result = BusinessAuthorizationHandler.Delete(User, RunOption, BusinessAuthorizationId);

        if (Result.ResultType == ResultType.Successful)
        {
            // As the save does, the business's sign-in providers are loaded again.
            User.Business(RunOption, BusinessId).InitialAuthorization(User, RunOption);
            return JavaScript.ShowNotice(LogType.Delete, User.Title(Titles.Information),
                                         User.Message(Messages.DeleteSuccessful) + "\n" + User.Message(Messages.Reload), "");
        }
        else
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.SaveError, Result);
    }

    /// <summary>
    /// Loads the record by both business id and record id; a null result shows an operation-failed
    /// note with InternalServerError instead of the form.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessAuthorizationId)
    {
        using (var Authorization = BusinessAuthorizationHandler.Load(User, RunOption, BusinessId, BusinessAuthorizationId))
        {
            if (Authorization != null)
            {
                using (var Root = new AdvObjectItem("PageLinks", ComponentType.ActionLinks))
                {
                    Root.Items = new AdvObjectItems();

                    var Back = Root.Items.Add("Back", ComponentType.ActionLink);

                    // Unlike Show, the back link ignores _Source: an id of 0 goes to the parent
                    // page, any other id goes to the business list.
                    if (BusinessId == 0)
                        Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    else
                        Back.Action = User.CreateUrl(RunOption, "/admin/business/list/");

                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The form is compiled inside both using blocks, before Authorization and Root
                    // are disposed.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Authorizations), Form(User, RunOption, Authorization), "", "", "", Root, BaseDetail);
                }
            }

            return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, User.Title(Titles.Error), User.Message(Messages.OperationFailed), "", "", "");
        }
    }

    /// <summary>
    /// Shows the same form as Edit, filled from a new BusinessAuthorization; submitting it goes
    /// through Draw's save case.
    /// </summary>
    private static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (var Root = new AdvObjectItem("PageLinks", ComponentType.ActionLinks))
        {
            Root.Items = new AdvObjectItems();

            var Back = Root.Items.Add("Back", ComponentType.ActionLink);

            if (BusinessId == 0)
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            else
                Back.Action = User.CreateUrl(RunOption, "/admin/business/list/");

            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            using (var Authorization = new BusinessAuthorization())
            {
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Authorizations), Form(User, RunOption, Authorization), "Authorization", "", "", Root, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Builds and compiles the grid of a business's records; Show embeds its output in the list
    /// page.
    /// </summary>
    public static ActionResult AuthorizationList(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (var Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            Grid.Data = BusinessAuthorizationHandler.Loads(User, RunOption, BusinessId);

            var Index = Grid.Items.Add("Row", ComponentType.KeyValue);
            Index.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The template inc(_Index) gives each row a running number.
            Index.Value = new ActionResult("[inc(_Index)]");
            Index.ItemWidth = 35;

            var AuthorizationProvider = Grid.Items.Add("AuthorizationProvider", ComponentType.KeyValue);
            AuthorizationProvider.Title = new AdvObjectPart(User.Title(Titles.AuthorizationProvider));

            var AuthorizationClientID = Grid.Items.Add("AuthorizationClientID", ComponentType.KeyValue);
            AuthorizationClientID.Title = new AdvObjectPart(User.Title(Titles.AuthorizationClientID));
            AuthorizationClientID.ItemIsCompiled = false;

            var AuthorizationRedirectURL = Grid.Items.Add("AuthorizationRedirectURL", ComponentType.KeyValue);
            AuthorizationRedirectURL.Title = new AdvObjectPart(User.Title(Titles.AuthorizationRedirectURL));
            AuthorizationRedirectURL.ItemIsCompiled = false;

            var Edit = Grid.Items.Add("Edit", ComponentType.ActionLink, HtmlButtonType.Edit);
            Edit.ItemWidth = 30;
            Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            // Bracketed names are filled from each row, so every Edit link carries that row's
            // BusinessId and BusinessAuthorizationId and lands in Draw's id-checked branch.
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessId=[BusinessId]&BusinessAuthorizationId=[BusinessAuthorizationId]");
            Edit.SetAccess(User, RunOption, AccessRole.Edit);

            var Delete = Grid.Items.Add("Delete", ComponentType.ActionLink, HtmlButtonType.Edit);
            Delete.ItemWidth = 30;
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            // The Delete link starts the three-step delete flow through Delete.
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?BusinessId=[BusinessId]&BusinessAuthorizationId=[BusinessAuthorizationId]");
            Delete.SetAccess(User, RunOption, AccessRole.Delete);

            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
        }
    }


    /// <summary>
    /// Exports a single record as JSON shaped as a BusinessAuthorizations list holding one object
    /// of the record's fields, the same shape ExportAll gives for many records.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessAuthorizationId)
    {
        using (var Authorization = BusinessAuthorizationHandler.Load(User, RunOption, BusinessId, BusinessAuthorizationId))
        {
            if (Authorization == null)
                return UltraPage.ShowNote(User, RunOption, ResultType.Warning, Titles.Warning, Messages.ObjectNotFound, new Enum[] { Suggestions.ReviewActionData });

            // SaveToJson returns null on failure and sets Message, which is then shown as an error
            // page.
            var Data = BusinessAuthorizationHandler.SaveToJson(User, RunOption, Authorization, out var Message);

            if (Data == null)
                return UltraPage.ShowError(User, RunOption, Message);

            try
            {
                var Export = new Json();
                var BusinessAuthorizations = Export.Add("BusinessAuthorizations", "");
                BusinessAuthorizations.Type = DataType.List;
                BusinessAuthorizations.Items = new JsonArray();

                var Item = BusinessAuthorizations.Items.Add("", "");
                Item.Type = DataType.Object;
                // Data's items go straight into the list entry here, while ExportAll wraps them in
                // a new JsonObject first.
                Item.Items = Data.ToArray();

                // Export.ToString() is evaluated before the finally block disposes Data.
                return PortalPage.ShowJson(User, RunOption, Export.ToString(), Titles.BusinessName, BaseUrl, BaseUrl, BaseDetail);
            }
            finally
            {
                if (Data != null)
                    Data.Dispose();
            }
        }
    }

    /// <summary>
    /// Opens every record of the business and writes them into one BusinessAuthorizations list. The
    /// first record that fails to serialize ends the export with that error, and the records
    /// already gathered are not shown.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (var Authorizations = BusinessAuthorizationHandler.Opens(User, RunOption, BusinessId))
        {
            var Export = new Json();
            var BusinessAuthorizations = Export.Add("BusinessAuthorizations", "");
            BusinessAuthorizations.Type = DataType.List;
            BusinessAuthorizations.Items = new JsonArray();

            foreach (var Authorization in Authorizations)
            {
                using (var Data = BusinessAuthorizationHandler.SaveToJson(User, RunOption, Authorization, out var Message))
                {
                    if (Data != null)
                    {
                        var Item = BusinessAuthorizations.Items.Add("", "");
                        Item.Type = DataType.Object;
                        // Data's items are placed into a new JsonObject before the using block
                        // disposes Data.
                        Item.Items = new JsonObject(Data.ToArray());
                    }
                    else
                        return UltraPage.ShowError(User, RunOption, Message);
                }
            }

            return PortalPage.ShowJson(User, RunOption, Export.ToString(), Titles.BusinessName, BaseUrl, BaseUrl, BaseDetail);
        }
    }
}
