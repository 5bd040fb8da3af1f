/*
 * Handles the event list of one object: showing it, opening the insert or edit form, and
 * confirming and performing a delete. Draw is the single entry point; it reads the action from the
 * request and routes to the other methods. Edit and delete are reached only when the request also
 * carries a numeric ObjectEventId. Show wraps Search in a page with Back and Insert links, and
 * Edit loads one event row and hands it to Insert, so the same form opens prefilled. Delete runs
 * in two requests: the first renders a confirmation form, the second carries Confirm and removes
 * the event.
 */
using System;

internal static class ManageObjectEvents
{
    /// <summary>
    /// Base path for the links built here; Draw also passes it to Code.GetActionType when reading
    /// the action.
    /// </summary>
    private static string BaseUrl = "/admin/object/event/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        int ObjectEventId;
        // action
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            // An empty action returns the full list page, while "show" returns only the grid from
            // Search, without page links.
            case "":
                return ManageObjectEvents.Show(User, RunOption, BaseDetail, ObjectId);
            case "show":
                return ManageObjectEvents.Search(User, RunOption, BaseDetail, ObjectId);
            case "insert":
                return ManageObjectEvents.Insert(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "save":
                return ManageObjectEvents.Save(User, RunOption, BaseDetail, ObjectId);
            default:
                // The id must be present and parse as an int; "12a" or an empty value skips both
                // edit and delete and returns the ObjectEventNotEntered note. A valid id with any
                // action other than edit or delete returns ActionIsNotCorrect.
                if (!BaseDetail.IsNullOrEmpty("ObjectEventId") && int.TryParse(BaseDetail["ObjectEventId"].ToString(), out ObjectEventId))
                {
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit":
                            return ManageObjectEvents.Edit(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId, ObjectEventId);
                        case "delete":
                            return ManageObjectEvents.Delete(User, RunOption, BaseDetail, ObjectId, ObjectEventId);
                        default:
                            return new ActionResult(User.Message(Messages.ActionIsNotCorrect));
                    }
                }
                else
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.InternalError, Titles.Error, Messages.ObjectEventNotEntered, [Suggestions.ObjectEventSaveError]);
                }
        }
    }

    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        // PageLinks
        using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.LinkDiv))
        {
            PageLinks.Items = new AdvObjectItems();
            //
            AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.LinkButton);
            // Show has no ProgramId argument, so the Back link takes the program from RunOption.
            ItemBack.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectId=" + ObjectId + "&ProgramId=" + RunOption.ProgramId);
            ItemBack.Title = new AdvObjectPart(User.Language.GetString("Back"));
            ItemBack.Image = new(User.GetIcon(RunOption, "/object/back.png"));
            //
            AdvObjectItem ItemInsert = PageLinks.Items.Add("Insert", ComponentType.LinkButton);
            ItemInsert.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId);
            ItemInsert.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            ItemInsert.Image = new(User.GetIcon(RunOption, "/object/Insert.png"));
            // Insert opens as a dialog sized by the ratios 0.7 wide and 0.8 high, the same sizes
            // the grid's Edit link uses.
            ItemInsert.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Dialog);
            ItemInsert.AddAttribute(ItemAttribute.HeightRatio, 0.8);
            ItemInsert.AddAttribute(ItemAttribute.WidthRatio, 0.7);
            //
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("Event"), ManageObjectEvents.Search(User, RunOption, BaseDetail, ObjectId), "ManageObject", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Returns either a compiled grid of the object's events or, when ObjectEventHandler.Loads
    /// yields no rows, a NothingExists note. Both Show and the "show" action use this result
    /// directly.
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (SqlOption SqlOption = new(SqlSource.General))
        {
            using (AdvData AdvData = ObjectEventHandler.Loads(User, RunOption, ObjectId))
            {
                if (AdvData.Empty() == false)
                {
                    using (AdvObjectItem Page = new("Grid", ComponentType.Grid))
                    {
                        Page.Items = new AdvObjectItems();
                        Page.Data = AdvData;
                        //
                        AdvObjectItem ItemContent = Page.Items.Add("Row", ComponentType.DataString);
                        // Row number from the [inc(_index)] expression, not from a stored field.
                        ItemContent.Value = new("[inc(_index)]");
                        ItemContent.Title = new AdvObjectPart(User.Title(Titles.NOId));
                        ItemContent.ItemWidth = 35;
                        ItemContent.Class.Append(PlatformClass.NOTNull);
                        //
                        ItemContent = Page.Items.Add("EventName", ComponentType.DataString);
                        ItemContent.FieldName = "EventName";
                        ItemContent.Title = new AdvObjectPart(User.Title(Titles.Event));
                        ItemContent.ItemWidth = 100;
                        //
                        ItemContent = Page.Items.Add("EventMessage", ComponentType.DataString);
                        ItemContent.FieldName = "EventMessage";
                        ItemContent.Title = new AdvObjectPart(User.Title(Titles.Item));
                        ItemContent.ItemWidth = 100;
                        //
                        ItemContent = Page.Items.Add("EventType", ComponentType.DataString);
                        ItemContent.FieldName = "EventType";
                        ItemContent.Title = new AdvObjectPart(User.Title(Titles.Type));
                        ItemContent.ItemWidth = 50;
                        //
                        ItemContent = Page.Items.Add("Edit", ComponentType.LinkButton);
                        ItemContent.ItemWidth = 35;
                        // The Edit and Delete links carry the page's ObjectId and the row's
                        // [ObjectEventId] token, which Draw needs to reach its edit and delete
                        // branches. The Delete dialog is sized 0.5 by 0.5.
                        ItemContent.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId + "&ObjectEventId=[ObjectEventId]");
                        ItemContent.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                        ItemContent.Image = new(User.GetIcon(RunOption, "/object/edit.png"));
                        ItemContent.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Dialog);
                        ItemContent.AddAttribute(ItemAttribute.HeightRatio, 0.8);
                        ItemContent.AddAttribute(ItemAttribute.WidthRatio, 0.7);
                        //
                        ItemContent = Page.Items.Add("Delete", ComponentType.LinkButton);
                        ItemContent.ItemWidth = 35;
                        ItemContent.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId + "&ObjectEventId=[ObjectEventId]");
                        ItemContent.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        ItemContent.Image = new(User.GetIcon(RunOption, "/object/Delete.png"));
                        ItemContent.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Dialog);
                        ItemContent.AddAttribute(ItemAttribute.HeightRatio, 0.5);
                        ItemContent.AddAttribute(ItemAttribute.WidthRatio, 0.5);
                        //
                        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                else
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.NothingExists, "Event", User.Message(Messages.ObjectEventNotExist));
                }
            }
        }
    }

    /// <summary>
    /// Serves both a new event and an edit, because FormClassicEvent.Show receives BaseDetail
    /// unchanged and that decides what the form shows. The links from ObjectBase.ShowPageLinks get
    /// an extra Back link to this object's event list.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "event", ProgramId, ObjectId))
        {
            // The object's name is used only in the page title "ObjectEvent <name>".
            string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);
            //
            AdvObjectItem ItemButton = PageLinks.Items.Add("Back", ComponentType.LinkButton);
            ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            ItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
            ItemButton.Image = new(User.GetIcon(RunOption, "/object/Back.png"));
            ItemButton.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Null);
            //
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectEvent " + ObjectName, FormClassicEvent.Show(User, RunOption, StudioType, BaseDetail, ObjectId), "event", "", "", PageLinks, BaseDetail);
        }
    }

    public static ActionResult Edit(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId, int ObjectEventId)
    {
        // The design-role check runs only when RunOption is not null; a user without access gets
        // the AccessDenied prolog instead of the form.
        if (RunOption != null)
        {
            if (RunOption.CheckAccess(User, AccessRole.Design) == false)
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Blank, "SaveObject", User.Title(Titles.AccessDenied), User.Message(Messages.YouDontHaveAccessToSave));
            }
        }
        //
        using (SqlOption SqlOption = new(SqlSource.General))
        {
            using (AdvData AdvData = ObjectEventHandler.Load(User, RunOption, ObjectEventId))
            {
                // Only the first loaded row is used. Its fields become a new Parameters passed to
                // Insert in place of the request's BaseDetail, so the form opens prefilled from
                // the stored event.
                if (AdvData.Read())
                {
                    return ManageObjectEvents.Insert(User, RunOption, StudioType, new(AdvData.RowToDetail()), ProgramId, ObjectId);
                }
                else
                {
                    // When no row matches the id, the result is a warning page with an empty link
                    // bar.
                    using (AdvObjectItem PageLinks = new ("PageLinks", ComponentType.LinkDiv))
                    {
                        return UltraPage.ShowWarning(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/edit/"), "", Titles.EventTitle, Messages.EventNotExist, [Suggestions.EventWrongAddress], "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Moves a delete request through three states. With no Confirm value, it renders the
    /// confirmation form; with a Confirm value accepted by Code.CheckBoolean, it deletes; with any
    /// other Confirm value, it returns the canceled message. The design-role check runs before all
    /// three, so a user without access reaches neither the form nor the delete.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectEventId)
    {
        if (RunOption.CheckAccess(User, AccessRole.Design) == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Blank, "DeleteObject", User.Title(Titles.AccessDenied), User.Message(Messages.YouDontHaveAccessToDelete));
        }
        else if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult DeleteObjectEvent = ObjectEventHandler.DeleteObjectEvent(User, RunOption, ObjectEventId);
                if (DeleteObjectEvent.ResultType == ResultType.Success)
                {
                    // When ReturnURL is present, the reply is the bare text "1" instead of the
                    // notice and list script.
                    if (BaseDetail["ReturnURL"] != null)
                    {
                        return new("1");
                    }
                    // Otherwise, the notice from BaseStudio.RenewNotice is followed by a script
                    // that shows the event list for the same object.
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.DeletedSuccessfully))
                        .Append(JavaScript.ShowPage(BaseUrl + "?ObjectId=" + ObjectId));
                }
                else
                {
                    // On failure, the notice text is the message that Code.Message maps from the
                    // delete's result type.
                    return JavaScript.ShowNotice(LogType.General, User.Message(Messages.Attention), User.Message(Code.Message(DeleteObjectEvent.ResultType)));
                }
            }
            else
            {
                return new(User.Message(Messages.ActionIsCanceledByUser));
            }
        }
        else
        {
            using (AdvObjectItem Page = new("Page", ComponentType.MessageDiv))
            {
                Page.Items = new AdvObjectItems();
                //From
                AdvObjectItem ItemStructure = Page.Items.Add("From", ComponentType.Form);
                ItemStructure.Items = new AdvObjectItems();
                ItemStructure.Action = new(BaseUrl);
                //
                AdvObjectItem ItemOption = ItemStructure.Items.Add("Confirm", ComponentType.HiddenBox);
                ItemOption.Value = new("True");
                ItemOption = ItemStructure.Items.Add("ObjectId", ComponentType.HiddenBox);
                ItemOption.Value = new(ObjectId.ToString());
                ItemOption = ItemStructure.Items.Add("ObjectEventId", ComponentType.HiddenBox);
                ItemOption.Value = new(ObjectEventId.ToString());
                // Submitting posts to BaseUrl + "/Delete/" and aims the reply at the Message area
                // added below.
                ItemOption = ItemStructure.Items.Add("Delete", ComponentType.LinkButton, HtmlButtonType.Submit);
                ItemOption.Title = new AdvObjectPart(User.Title(Titles.Delete));
                ItemOption.Action = new(BaseUrl + "/Delete/");
                ItemOption.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Code);
                ItemOption.AddAttribute(ItemAttribute.ButtonTargetPage, "Message");
                //
                AdvObjectItem ItemMessage = ItemStructure.Items.Add("Message", ComponentType.MessageDiv);
                //
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}
