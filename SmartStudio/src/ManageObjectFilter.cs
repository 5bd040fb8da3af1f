/*
 * Manages the list of filters attached to one object in the studio. It lists them in a grid, opens
 * insert and edit forms, saves, deletes after a confirmation step, and moves a filter up or down.
 * Draw reads the action from the request against BaseUrl and routes to one handler, and actions on
 * a single filter first need an integer ObjectFilterId. The page handlers wrap their content in
 * the object's filter tab links, under a title built from the object's name. Handlers that change
 * data answer with notices and scripts that reload the list or refresh the grid.
 */
using System;

internal static class ManageObjectFilter
{
    /// <summary>
    /// Prefix for action detection in Draw and for every link built in this class, so routes and
    /// generated URLs change together.
    /// </summary>
    private static string BaseUrl = "/admin/object/filter/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        int ObjectFilterId;
        // action
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            // An empty action opens the full list page, while "show" returns only the compiled
            // grid without the page frame.
            case "":
                return ManageObjectFilter.Show(User, RunOption, BaseDetail, ProgramId, ObjectId);
            case "show":
                return ManageObjectFilter.Search(User, RunOption, BaseDetail, ObjectId);
            case "insert":
                return ManageObjectFilter.Insert(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "save":
                return ManageObjectFilter.Save(User, RunOption, StudioType, BaseDetail, ObjectId);
            default:
                // Edit, delete, up and down need the filter id, e.g. ObjectFilterId=12; a missing,
                // empty or non-numeric value such as "x" ends in an error note before the second
                // switch is reached.
                if (!BaseDetail.IsNullOrEmpty("ObjectFilterId") && int.TryParse(BaseDetail["ObjectFilterId"].ToString(), out ObjectFilterId))
                {
                    // The action is read again and matched against the per-filter handlers; any
                    // other action name with a valid id yields an ActionIsNotCorrect message.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit":
                            return ManageObjectFilter.EditObjectFilter(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId, ObjectFilterId);
                        case "delete":
                            return ManageObjectFilter.DeleteObjectFilter(User, RunOption, BaseDetail, ObjectId, ObjectFilterId);
                        // Up and down share one handler, which reads the action once more to
                        // choose the direction.
                        case "up":
                        case "down":
                            return ManageObjectFilter.SaveOrderObjectFilter(User, RunOption, BaseDetail, ObjectId, ObjectFilterId);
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

    /// <summary>
    /// Builds the full list page from the object's filter tab links plus an Insert button, with the
    /// Search grid as its body.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "filter", ProgramId, ObjectId))
        {
            string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);
            AdvObjectItem ItemButton = PageLinks.Items.Add("Insert", ComponentType.LinkButton);
            ItemButton.Title = new AdvObjectPart(User.Title(Titles.Insert));
            // The insert URL carries both ProgramId and ObjectId, so the insert page can build the
            // same tab links for the same object.
            ItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ProgramId=" + ProgramId + "&ObjectId=" + ObjectId);
            ItemButton.Image = new(User.GetIcon(RunOption, "/object/insert.png"));
            ItemButton.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Null);
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectFilter " + ObjectName, ManageObjectFilter.Search(User, RunOption, BaseDetail, ObjectId), "Filter", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Builds and compiles the grid of this object's filters as loaded by
    /// ObjectFilterHandler.Loads; it is the body of the list page and also the refreshed grid
    /// returned after a reorder.
    /// </summary>
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (AdvObjectItem Page = new("Grid", ComponentType.Grid))
        {
            // The number of rows is capped by the application-wide MaxRowCount.
            Page.AddAttribute(ItemAttribute.MaxRowCount, Application.MaxRowCount);
            Page.Items = new AdvObjectItems();
            Page.Data = ObjectFilterHandler.Loads(User, RunOption, ObjectId);
            //
            AdvObjectItem ItemContent = Page.Items.Add("Row", ComponentType.DataString);
            ItemContent.Title = new AdvObjectPart(User.Title(Titles.NOId));
            // The row number column shows the [inc(_Index)] expression rather than a data field.
            ItemContent.Value = new("[inc(_Index)]");
            ItemContent.ItemWidth = 35;
            ItemContent.Class.Append(PlatformClass.NOTNull);
            //
            ItemContent = Page.Items.Add("FilterType", ComponentType.HTMLCombo);
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("Type"));
            ItemContent.ItemWidth = 100;
            //
            ItemContent = Page.Items.Add("FilterKind", ComponentType.HTMLCombo);
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("Kind"));
            // Kind options come from the FilterKind enum through Code.ToData; the Type combo gets
            // no data here.
            ItemContent.Data = Code.ToData(User, RunOption, typeof(FilterKind));
            ItemContent.ItemWidth = 100;
            //
            ItemContent = Page.Items.Add("FilterName", ComponentType.DataString);
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("Name"));
            ItemContent.ItemWidth = 150;
            //
            ItemContent = Page.Items.Add("FilterTitle", ComponentType.DataString);
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("Title"));
            ItemContent.ItemWidth = 150;
            //
            ItemContent = Page.Items.Add("FilterValue", ComponentType.DataString);
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("Value"));
            ItemContent.ItemWidth = 300;
            //
            ItemContent = Page.Items.Add("FilterDefault", ComponentType.HTMLCheckBox, HtmlCheckBoxType.OptionCombo);
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("Default"));
            ItemContent.ItemWidth = 35;
            //
            ItemContent = Page.Items.Add("Filterimage", ComponentType.Image);
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("Image"));
            ItemContent.ItemHeight = 35;
            ItemContent.ItemMinWidth = 25;
            //
            ItemContent = Page.Items.Add("Edit", ComponentType.LinkButton);
            ItemContent.ItemWidth = 35;
            // [ObjectFilterId] stays in the URL as a token, so each row's edit, delete, up and
            // down links name that row's filter, while ObjectId is fixed for the whole grid.
            ItemContent.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId + "&ObjectFilterId=[ObjectFilterId]");
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            ItemContent.Image = new(User.GetIcon(RunOption, "/object/edit.png"));
            //
            ItemContent = Page.Items.Add("Delete", ComponentType.LinkButton);
            ItemContent.ItemWidth = 35;
            ItemContent.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId + "&ObjectFilterId=[ObjectFilterId]");
            ItemContent.Title = new AdvObjectPart(User.Title(Titles.Delete));
            ItemContent.Image = new(User.GetIcon(RunOption, "/object/Delete.png"));
            // Delete opens in a dialog at half the height and half the width.
            ItemContent.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Dialog);
            ItemContent.AddAttribute(ItemAttribute.HeightRatio, 0.5);
            ItemContent.AddAttribute(ItemAttribute.WidthRatio, 0.5);
            //
            ItemContent = Page.Items.Add("up", ComponentType.LinkButton);
            ItemContent.ItemWidth = 35;
            // Up and down both go back through Draw, which sends them to SaveOrderObjectFilter.
            ItemContent.Action = User.CreateUrl(RunOption, BaseUrl, "/up/?ObjectId=" + ObjectId + "&ObjectFilterId=[ObjectFilterId]");
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("up"));
            ItemContent.Image = new(User.GetIcon(RunOption, "/object/upOrder.png"));
            ItemContent.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Code);
            //
            ItemContent = Page.Items.Add("down", ComponentType.LinkButton);
            ItemContent.ItemWidth = 35;
            ItemContent.Action = User.CreateUrl(RunOption, BaseUrl, "/down/?ObjectId=" + ObjectId + "&ObjectFilterId=[ObjectFilterId]");
            ItemContent.Title = new AdvObjectPart(User.Language.GetString("down"));
            ItemContent.Image = new(User.GetIcon(RunOption, "/object/downOrder.png"));
            ItemContent.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Code);
            //
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds an AdvObjectFilter from the posted list and stores it through
    /// ObjectFilterHandler.SaveObjectFilter.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId)
    {
        using (AdvObjectFilter AdvObjectFilter = new(User, RunOption, BaseDetail.GetList()))
        {
            // Assigned after construction, so the filter is saved under the ObjectId argument
            // whatever the posted list held.
            AdvObjectFilter.ObjectId = ObjectId;
            SqlResult SaveObjectFilter = ObjectFilterHandler.SaveObjectFilter(User, RunOption, AdvObjectFilter);
            if (SaveObjectFilter.ResultType == ResultType.Success)
            {
                // On success three scripts are chained: a renewal notice for the object, a reload
                // of this object's list page, then closing the dialog.
                return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.YourChangesSaved))
                    .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId, ""))
                    .Append(JavaScript.CloseDialog("-1"));
            }
            else
            {
                // On failure the notice shows the Note text of the SqlResult.
                return JavaScript.ShowNotice(LogType.General, User.Title(Titles.Save), SaveObjectFilter.Note);
            }
        }
    }

    /// <summary>
    /// Moves one filter by changing only its own FilterOrder by one; no other row of ObjectFilters
    /// is updated.
    /// </summary>
    private static ActionResult SaveOrderObjectFilter(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectFilterId)
    {
        using (SqlOption SqlOption = new(SqlSource.General))
        {
            using (AdvData AdvData = ObjectFilterHandler.Load(User, RunOption, ObjectFilterId))
            {
                int FilterOrder = 0;
                // If the row is not found or FilterOrder is not an integer, the order starts from
                // 0, so the stored value becomes 1 or -1.
                if (AdvData.Read())
                {
                    if (!int.TryParse(AdvData["FilterOrder"].ToString(), out FilterOrder))
                    {
                        FilterOrder = 0;
                    }
                }
                //
                if (string.Equals(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl), "down", StringComparison.OrdinalIgnoreCase) == true)
                {
                    // Only "down", in any letter case, increments; every other action, including
                    // "up", decrements, so FilterOrder 3 becomes 4 on down and 2 on up.
                    FilterOrder++;
                }
                else
                {
                    FilterOrder--;
                }
                //
                using (JsonList SaveParameters = new JsonArray())
                {
                    // ObjectFilterId is added as an Identity field and passed to ProUpdate as the
                    // key column name, with FilterOrder as the value to set.
                    SaveParameters.Add("ObjectFilterId", ObjectFilterId, FieldType.Identity);
                    SaveParameters.Add("FilterOrder", FilterOrder);
                    SqlResult ProUpdate = Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectFilters", SaveParameters, "ObjectFilterId");
                    if (ProUpdate.ResultType == ResultType.Success)
                    {
                        // Success returns a notice followed by a freshly compiled grid, not the
                        // full page.
                        return JavaScript.ShowNotice(LogType.Update, User.Message(Messages.YourChangesSaved), User.Message(Messages.YourChangesSaved))
                            .Append(Search(User, RunOption, BaseDetail, ObjectId));
                    }
                    else
                    {
                        return JavaScript.ShowNotice(User, LogType.General, Titles.Save, Messages.DataNotSaved);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Renders the empty filter form inside the object's tab page with a Back link to the list; the
    /// form receives the raw request list.
    /// </summary>
    private static ActionResult Insert(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "filter", ProgramId, ObjectId))
        {
            string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);
            //
            AdvObjectItem ItemButton = PageLinks.Items.Add("Back", ComponentType.LinkButton);
            ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            ItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
            ItemButton.Image = new(User.GetIcon(RunOption, "/object/Back.png"));
            ItemButton.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Null);
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectFilter " + ObjectName, FormClassicFilter.Show(User, RunOption, StudioType, BaseDetail.GetList(), ObjectId), "Filter", "", "", PageLinks, BaseDetail);
        }
    }

    private static ActionResult EditObjectFilter(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId, int ObjectFilterId)
    {
        using (AdvData AdvData = ObjectFilterHandler.Load(User, RunOption, ObjectFilterId))
        {
            try
            {
                using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "filter", ProgramId, ObjectId))
                {
                    string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);
                    //
                    AdvObjectItem ItemButton = PageLinks.Items.Add("Back", ComponentType.LinkButton);
                    ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                    ItemButton.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
                    ItemButton.Image = new(User.GetIcon(RunOption, "/object/Back.png"));
                    ItemButton.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Null);
                    ActionResult EditShow;
                    // If the row exists, its columns become the detail that prefills the form;
                    // otherwise the body is a not-found notice, still inside the normal page
                    // frame.
                    if (AdvData.Read())
                    {
                        EditShow = FormClassicFilter.Show(User, RunOption, StudioType, AdvData.RowToDetail(), ObjectId);
                    }
                    else
                    {
                        EditShow = JavaScript.ShowNotice(LogType.Error, User.Message(Messages.Error), User.Message(Messages.ObjectOptionNotExist));
                    }
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectFilter " + ObjectName, EditShow, "Filter", "", "", PageLinks, BaseDetail);
                }
            }
            catch (Exception e)
            {
                // Any exception while building the page is logged with its message and answered
                // with a notice instead of the page.
                Application.Savelog(User, RunOption, LogType.General, ResultType.Blank, "EditObjectOption", User.Message(Messages.ErrorWhileEditObjectField), e.Message);
                return JavaScript.ShowNotice(LogType.General, User.Title(Titles.Save), User.Message(Messages.ErrorWhileEditObjectField));
            }
        }
    }

    private static ActionResult DeleteObjectFilter(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectFilterId)
    {
        // The Design role is checked before Confirm is read, so a user without it can neither see
        // the confirmation nor run the delete.
        if (RunOption.CheckAccess(User, AccessRole.Design) == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Blank, "DeleteObject", User.Title(Titles.AccessDenied), User.Message(Messages.YouDontHaveAccessToDelete));
        }
        else if (BaseDetail["Confirm"] != null)
        {
            // A request that carries Confirm is the second step, and Code.CheckBoolean decides
            // between deleting and reporting cancellation.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult DeleteObjectFilter = ObjectFilterHandler.DeleteObjectFilter(User, RunOption, ObjectFilterId);
                if (DeleteObjectFilter.ResultType == ResultType.Success)
                {
                    // This is the same follow-up as Save: renewal notice, reload of this object's
                    // list, then closing the dialog.
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.DeleteDone))
                        .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId + "", ""))
                        .Append(JavaScript.CloseDialog("-1"));
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.General, User.Title(Titles.Save), User.Message(Messages.DataNotDeleted));
                }
            }
            else
            {
                return new(User.Message(Messages.ActionIsCanceledByUser));
            }
        }
        else
        {
            // Without Confirm, the first step renders a confirmation message whose form posts
            // Confirm=true, ObjectId and ObjectFilterId back to BaseUrl.
            using (AdvObjectItem Page = new("Page", ComponentType.MessageDiv))
            {
                Page.Items = new AdvObjectItems();
                //Form
                AdvObjectItem ItemStructure = Page.Items.Add("Form", ComponentType.Form);
                ItemStructure.Items = new AdvObjectItems();
                ItemStructure.Action = new(BaseUrl);
                //
                AdvObjectItem ItemOption = ItemStructure.Items.Add("Confirm", ComponentType.HiddenBox);
                ItemOption.Value = new("true");
                ItemOption = ItemStructure.Items.Add("ObjectId", ComponentType.HiddenBox);
                ItemOption.Value = new(ObjectId.ToString());
                ItemOption = ItemStructure.Items.Add("ObjectFilterId", ComponentType.HiddenBox);
                ItemOption.Value = new(ObjectFilterId.ToString());
                ItemOption = ItemStructure.Items.Add("Delete", ComponentType.LinkButton, HtmlButtonType.Submit);
                ItemOption.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // The submit button uses the /delete/ action, and its target page is the Message
                // division added after the form.
                ItemOption.Action = new("/delete/");
                ItemOption.Class.Append(PlatformClass.DesignColor);
                ItemOption.Class.Append(PlatformClass.DesignButton);
                ItemOption.AddAttribute(ItemAttribute.Visibility, Ultra_Type.Code);
                ItemOption.AddAttribute(ItemAttribute.ButtonTargetPage, "Message");
                //
                AdvObjectItem ItemMessage = Page.Items.Add("Message", ComponentType.MessageDiv);
                //
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}
