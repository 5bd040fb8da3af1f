/*
 * Serves the admin screens for an object's fields, called details here: a searchable grid, a tree,
 * a design view, add and edit forms, save, delete, reordering and moving a field under another
 * parent. Draw checks the Insert right, reads ObjectId, ParentId and DetailLocation from the
 * request, picks the action from the url under BaseUrl and hands the call to one handler. Each
 * handler builds an AdvObjectItem tree that ElementCompiler turns into output. The buttons and
 * forms in that output point back to BaseUrl with ObjectId, ParentId and DetailLocation in the
 * query, so each click enters Draw again. Saves answer with script that renews the notice, reloads
 * the list into a container named divDetailObject-ObjectId-ParentId (or the one given as
 * _ParentPage) and often closes the dialog.
 */
using System;


/// <summary>
/// All members are static. The only shared state is the BaseUrl string, so nothing is kept from one
/// request to the next and each call works only from its arguments.
/// </summary>
public static class ManageObjectItem {
    
    /// <summary>
    /// Root of every action url built here, and the base passed to Code.GetActionType when picking
    /// the action. The grid checkbox scripts in ShowObjectDetail spell out the same path as a
    /// literal, so a change here must also be made there.
    /// </summary>
    private static String BaseUrl = "/admin/object/detail/";

    /// <summary>
    /// Entry point for every request under BaseUrl. ProgramId reaches only Show, where it goes to
    /// ObjectBase.ShowPageLinks. Every other handler gets the ObjectId argument, the parsed
    /// ParentId, the parsed location and the request parameters.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId
        ) {

        // Insert is the single gate for all actions, the read-only views included. A user without
        // it gets an Info log entry and an access-denied prolog, and no handler runs. Delete
        // checks its own right again further on.
        if (!RunOption.CheckAccess(User, AccessRole.Insert)) return Application.ShowProlog(User, RunOption, LogType.Info, ResultType.InvalidAccess, "EditObject", User.Title(Titles.Authentication), User.Message(Messages.AccessDenied));

        // When a detail id is given, ObjectId is replaced with the object that owns that detail.
        // This keeps later steps on the detail's real object.
        if (!BaseDetail.IsNullOrEmpty("ObjectDetailId") && int.TryParse(BaseDetail["ObjectDetailId"].ToString(), out int BaseObjectDetailId)) BaseDetail.AddReplace("ObjectId", ObjectItemHandler.GetObjectId(User, RunOption, BaseObjectDetailId));

        // Starts at 0 so that the list, the insert defaults and the container name all fall back
        // to the top level when ParentId is absent.
        int BaseParentId = 0;
        // A missing or unparsable ParentId leaves 0, which stands for the top level.
        if (!BaseDetail.IsNullOrEmpty("ParentId")) int.TryParse(BaseDetail["ParentId"].ToString(), out BaseParentId);
        // None is the starting value and is also the fallback given to Code.ToEnum when the number
        // does not match a DrawPosition.
        DrawPosition BaseDetailLocation = DrawPosition.None;
        // An unparsable DetailLocation keeps DrawPosition.None.
        if (!BaseDetail.IsNullOrEmpty("DetailLocation") && int.TryParse(BaseDetail["DetailLocation"].ToString(), out int TempDetailLocation)) BaseDetailLocation = Code.ToEnum<DrawPosition>(TempDetailLocation, DrawPosition.None);

        // Actions with no detail id go here. An empty action draws the full tabbed page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
            case "":
                return Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId, BaseParentId, BaseDetailLocation);
            // The list tab's reload url and the search form both post to this action, so a search
            // redraws only the grid and not the whole tabbed page.
            case "show":
                return ShowObjectDetail(User, RunOption, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);
            // Loaded on demand by the TreeTab url that Show builds.
            case "tree":
                return TreeObjectDetail(User, RunOption, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);
            // Loaded on demand by the DesignTab url that Show builds.
            case "design":
                return DesignObjectDetail(User, RunOption, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);
            // Edit and insert share one handler. It tells them apart by whether ObjectDetailId is
            // present, not by the action name, so an insert url that carries an ObjectDetailId
            // opens that field for editing.
            case "edit":
            case "insert":
                return EnterObjectDetail(User, RunOption, StudioType, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);
            // Save takes the raw JsonList, not the Parameters wrapper. It covers both the full
            // form post and the SpecialSave quick updates from the grid.
            case "save":
                return SaveObjectDetail(User, RunOption, StudioType, BaseDetail.GetList(), ObjectId, BaseParentId, BaseDetailLocation);
            // Renumbers DetailOrder for every sibling group of the object, not only for the level
            // being viewed.
            case "order":
                return OrderObjectDetail(User, RunOption, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);
            // Transfer has its own second-level action (a form, or save), which TransferDetail
            // reads from the part of the url after /transfer/.
            case "transfer":
                return TransferDetail(User, RunOption, StudioType, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);
            // Handed to ObjectBase with only the request values. No ObjectId or level is passed.
            case "type":
                return ObjectBase.DetailType(User, RunOption, BaseDetail);

            // Copy, import and export live in sibling classes and get the same level arguments as
            // the local handlers.
            case "copy":
                return ManageObjectItemCopy.CopyDetail(User, RunOption, StudioType, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);
            case "import":
                return ManageObjectItemTransfer.Import(User, RunOption, StudioType, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);

            case "export":
                return ManageObjectItemTransfer.Export(User, RunOption, StudioType, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation);

            // Returns option hints for a DetailType, used to fill the DetailOption field of the
            // edit form.
            case "option":
                return OptionDetail(User, RunOption, BaseDetail, ObjectId);
        }

        // Delete and event need a numeric ObjectDetailId, so they are resolved only after the
        // id-free actions above. Without a parsable id the request falls through to the not-found
        // note.
        if (!BaseDetail.IsNullOrEmpty("ObjectDetailId") && int.TryParse(BaseDetail["ObjectDetailId"].ToString(), out int BaseObjectDetailIdS)) {
            // The action is worked out again from the same inputs. Delete and event can only match
            // here because the first switch has no case for them.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
                case "delete":
                    // The id parsed just above is passed as an int, so Delete needs no parsing of
                    // its own. Delete reads Confirm from the raw list.
                    return Delete(User, RunOption, StudioType, BaseDetail.GetList(), ObjectId, BaseParentId, BaseDetailLocation, BaseObjectDetailIdS);
                case "event":
                    // Event handling is delegated with the parsed detail id and the current level.
                    return ManageObjectItemEvent.Draw(User, RunOption, BaseDetail, ObjectId, BaseParentId, BaseDetailLocation, BaseObjectDetailIdS);

            }

            // A detail id was given but the action is not known.
            return new ActionResult(User.Message(Messages.InvalidData));

        } else return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.Object, Messages.BaseObjectNotFound, new Enum[] { Suggestions.EnterData }, "", "");

    }

    /// <summary>
    /// Builds the full management page. At the top level it is a three-tab control with only the
    /// list tab filled now. Below the top level it is just the list. In both cases a command bar is
    /// added, and UltraPage.ShowPage wraps the result with the object name in the title.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId, int ParentId, DrawPosition Position) {

        string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);
        // The tab tree is disposed when the block ends, so Out is compiled from it inside the
        // block, before the command bar is built.
        using (AdvObjectItem MainObjectItem = new AdvObjectItem("TabList", ComponentType.DrawItemList)) {
            ActionResult Out;
            // The tabs appear only at the top level. Child levels draw only the list, since they
            // open inside a dialog.
            if (ParentId == 0) {
                MainObjectItem.Items = new AdvObjectItems();
                AdvObjectItem DetailItem = MainObjectItem.Items.Add("ListTab", ComponentType.DrawItemPage);
                DetailItem.Title = new AdvObjectPart(User.Title(Titles.DetailObject));
                // The list tab's Action is its reload url. It points at the show action with the
                // same ObjectId, ParentId and location, so redrawing the tab keeps the level.
                DetailItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString());

                // Only the list tab is filled now. The tree and design tabs load from their Action
                // urls.
                DetailItem.Value = ShowObjectDetail(User, RunOption, BaseDetail, ObjectId, ParentId, Position);
                // The tree tab gets only a title and a url. Its content comes from
                // TreeObjectDetail when the tab is opened.
                DetailItem = MainObjectItem.Items.Add("TreeTab", ComponentType.DrawItemPage);
                DetailItem.Title = new AdvObjectPart(User.Title(Titles.TreeObject));
                DetailItem.Action = User.CreateUrl(RunOption, BaseUrl, "/tree/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString());
                DetailItem = MainObjectItem.Items.Add("DesignTab", ComponentType.DrawItemPage);
                DetailItem.Title = new AdvObjectPart(User.Title(Titles.DesignObject));
                DetailItem.Action = User.CreateUrl(RunOption, BaseUrl, "/design/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString());
                // The tab control is compiled with the request values, after the list tab's Value
                // has already been drawn.
                Out = ElementCompiler.Compile(User, RunOption, MainObjectItem, RunOption.DrawOption, BaseDetail.GetList());
            } else Out = ShowObjectDetail(User, RunOption, BaseDetail, ObjectId, ParentId, Position);

            // The command buttons share the same ObjectId, ParentId and location as the list, so
            // inserts and pastes land at the level being viewed.
            using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "detail", ProgramId, ObjectId, ParentId)) {

                // The key is "Back", but the title, icon and url make this the Insert button. It
                // opens EnterObjectDetail with no ObjectDetailId in a PlatformMessage dialog sized
                // 0.8 by 0.7.
                AdvObjectItem NewItem = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.None);
                NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString());
                NewItem.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                NewItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
                NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
                NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.8);
                NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);

                // Import goes through the "import" case of Draw to ManageObjectItemTransfer.Import
                // at the current level.
                NewItem = PageLinks.Items.Add("Import", ComponentType.Button, HtmlButtonType.None);
                NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Import/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString());
                NewItem.Title = new AdvObjectPart(User.Language.GetString("Import"));
                NewItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Import.png"));
                NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
                NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.8);
                NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);


                // Paste goes to the copy action, where ManageObjectItemCopy handles the Paste
                // step. Its reply is drawn into the divScript zone instead of a dialog.
                NewItem = PageLinks.Items.Add("Paste", ComponentType.Button, HtmlButtonType.None);
                NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Copy/Paste/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString());
                NewItem.Title = new AdvObjectPart(User.Language.GetString("Paste"));
                NewItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Paste.png"));
                NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.Zone);
                NewItem.AddAttribute(ItemAttribute.Container, "divScript");

                // Order opens OrderObjectDetail in a dialog. That renumbers all levels of the
                // object and then reloads the list at the top level.
                NewItem = PageLinks.Items.Add("Order", ComponentType.Button, HtmlButtonType.None);
                NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Order/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString());
                NewItem.Title = new AdvObjectPart(User.Language.GetString("Order"));
                NewItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Order.png"));
                NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
                NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.8);
                NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);

                // The wizard url is built without BaseUrl, so that request is not routed through
                // Draw.
                NewItem = PageLinks.Items.Add("wizard", ComponentType.Button, HtmlButtonType.None);
                NewItem.Action = User.CreateUrl(RunOption, "/admin/object/wizard/detail/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString());
                NewItem.Title = new AdvObjectPart(User.Language.GetString("wizard"));
                NewItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/wizard.png"));
                NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
                NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.8);
                NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);

                // The object name is looked up again here for the page title. The Out compiled
                // above becomes the page body, and PageLinks the command bar.
                return UltraPage.ShowPage(User, RunOption, "ManageObject", "Edit Detail " + ObjectHandler.GetName(User, RunOption, ObjectId), Out, "", "", "", PageLinks, BaseDetail);

            }
        }
    }



  
    /// <summary>
    /// Builds the add or edit form for one field. Both branches fill a JsonList and pass it to
    /// FormObjectItem.Show with the same BaseUrl, the "Detail" name and the ObjectDetailId and
    /// ObjectId key names, so inserts and edits post in the same shape.
    /// </summary>
    private static ActionResult EnterObjectDetail(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId, int ParentId, DrawPosition Position) {
        ActionResult Out;
        // With no ObjectDetailId this is an insert. The form is seeded with defaults: a visible,
        // editable, optional string field that is compiled.
        if (BaseDetail["ObjectDetailId"] == null) {
            using (JsonList NewDetail = new JsonArray()) {
                // ObjectId comes from the argument, so the new field always belongs to the object
                // being viewed.
                NewDetail.Add("ObjectId", ObjectId);
                // The new field goes under the requested parent, or at the top level when none is
                // given.
                if (BaseDetail["ParentId"] != null) NewDetail.Add("ParentId", BaseDetail["ParentId"].ToString()); else NewDetail.Add("ParentId", "0");
                NewDetail.Add("DetailIsHidden", false);
                NewDetail.Add("DetailIsReadOnly", false);
                NewDetail.Add("DetailIsRequired", false);
                // These numeric defaults are written as they stand. The form shows them as the
                // starting choices for matter and type.
                NewDetail.Add("DetailMatter", 1);
                NewDetail.Add("FieldType", "string");
                NewDetail.Add("DetailType", 1);
                NewDetail.Add("DetailIsCompiled", true);
                Out = FormObjectItem.Show(User, RunOption, StudioType, NewDetail, ObjectId, BaseUrl, "Detail", "ObjectDetailId", "ObjectId");
            }
        } else {
            // The stored field is loaded by its id string and turned into form values by
            // ToDetailByRead. The list is disposed once the form has been drawn.
            using (JsonList NewDetail = ObjectItemHandler.Load(User, RunOption, BaseDetail["ObjectDetailId"].ToString()).ToDetailByRead()) {
                // EditorType and ItemDataIndex are not columns of their own. They are read back
                // from the option attribute text so the form can show them.
                string Options = NewDetail["DetailOption"].ToString();
                if (!string.IsNullOrEmpty(Options)) {
                    using (JsonList DetailOption = Code.ParserAttribute(Options)) {
                        // These are the same Type and data-index keys that OnDrawRow reads and
                        // that SaveObjectDetail writes, so an edited field shows its current
                        // editor type and data index.
                        if (DetailOption["Type"] != null) NewDetail.Add("EditorType", DetailOption["Type"].ToString());
                        if (DetailOption["data-index"] != null) NewDetail.Add("ItemDataIndex", DetailOption["data-index"].ToString());
                    }
                }
                Out = FormObjectItem.Show(User, RunOption, StudioType, NewDetail, ObjectId, BaseUrl, "Detail", "ObjectDetailId", "ObjectId");
            }
        }

        // Only a full HTML request gets the page frame and Back link. Other request types get the
        // bare form.
        if (RunOption.ActType == ActType.Html) {
            // The command bar has only a Back button.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.DrawItemCommand)) {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem NewItem = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.None);
                // Back returns to the list for the object without ParentId, so it always lands at
                // the top level.
                NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString());
                NewItem.Title = new AdvObjectPart(User.Language.GetString("Back"));
                NewItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Back.png"));


                // The field form becomes the page body, and the Back button the command bar.
                return UltraPage.ShowPage(User, RunOption, "ManageObject", "Edit Detail", Out, "", "", "", PageLinks, BaseDetail);
            }
        } else return Out;
    }

    /// <summary>
    /// Removes one field in two requests. The first shows a small confirm form. That form posts
    /// Confirm=True with the same ids back to BaseUrl, and Draw routes it here again through the
    /// delete case.
    /// </summary>
    public static ActionResult Delete(AdvUser User
        , RunOption RunOption
        , StudioType StudioType
        , JsonList BaseDetail
        , int ObjectId, int ParentId
        , DrawPosition Position
        , int ObjectDetailId) {

        // Delete checks its own right because Draw only checks Insert.
        if (!RunOption.CheckAccess(User, AccessRole.Delete)) return Application.ShowProlog(User, RunOption, LogType.Info, ResultType.InvalidAccess, "DeleteObject", User.Title(Titles.Authentication), User.Message(Messages.AccessDenied));

        // On the first call there is no Confirm value, so a form is shown. That form posts
        // Confirm=True back here.
        if (BaseDetail["Confirm"] != null) {
            // A Confirm that does not read as true cancels the delete without touching data.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString())) {
                // The delete uses the id that Draw parsed, never a value read again from
                // BaseDetail.
                SqlResult Result = ObjectItemHandler.DeleteObjectDetail(User, RunOption, ObjectDetailId);
                if (Result.ResultType == ResultType.Success) {
                    // Callers that pass ReturnURL get only "1" and handle the refresh themselves.
                    if (BaseDetail["ReturnURL"] != null) return new ActionResult("1");
                    else return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.Deleted))
                        .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&Position=" + ((int)Position).ToString(), ""))
                        .Append(JavaScript.CloseDialog("-1"));
                } else return JavaScript.ShowNotice(LogType.Alert, User.Message(Messages.Error), User.Message(Code.Message(((AdvResult)Result).ResultType)), "");

            } else return new ActionResult(User.Message(Messages.CancelOperation));
        } else {
            // The confirm form carries ObjectId, ObjectDetailId, ParentId, Position and Confirm as
            // hidden fields, so the second request has everything the delete and the list reload
            // need.
            using (AdvObjectItem DeleteObjectItem = new AdvObjectItem("Page", ComponentType.Page)) {
                DeleteObjectItem.Items = new AdvObjectItems();
                AdvObjectItem FormObjectItem = DeleteObjectItem.Items.Add("From", ComponentType.Form);
                FormObjectItem.Items = new AdvObjectItems();
                FormObjectItem.Action = new ActionResult(BaseUrl);
                AdvObjectItem NewItem = FormObjectItem.Items.Add("ObjectId", ComponentType.Hidden);
                NewItem.Value = new ActionResult(ObjectId.ToString());
                NewItem = FormObjectItem.Items.Add("ObjectDetailId", ComponentType.Hidden);
                NewItem.Value = new ActionResult(ObjectDetailId.ToString());
                NewItem = FormObjectItem.Items.Add("ParentId", ComponentType.Hidden);
                NewItem.Value = new ActionResult(ParentId.ToString());
                NewItem = FormObjectItem.Items.Add("Position", ComponentType.Hidden);
                NewItem.Value = new ActionResult(((int)Position).ToString());
                NewItem = FormObjectItem.Items.Add("Confirm", ComponentType.Hidden);
                NewItem.Value = new ActionResult("True");
                // The submit button's "/Delete/" action, read against the form's BaseUrl action,
                // brings the post back to the delete case. Its reply goes into the Message zone
                // below.
                NewItem = FormObjectItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                NewItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                NewItem.Action = new ActionResult("/Delete/");
                NewItem.Class.Append(PlatformClass.btn);
                NewItem.Class.Append(PlatformClass.btn_outline_primary);
                NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.Zone);
                NewItem.AddAttribute(ItemAttribute.Container, "Message");
                // Empty zone that receives the delete result, named by the button's Container
                // attribute.
                NewItem = FormObjectItem.Items.Add("Message", ComponentType.Page);
                // Compiled against a new empty JsonObject instead of the request values.
                return ElementCompiler.Compile(User, RunOption, DeleteObjectItem, RunOption.DrawOption, new JsonObject());

            }
        }

    }
    /// <summary>
    /// Draws the field list for one level: a search form above a paged grid, with per-row buttons
    /// for edit, child level, delete, order, transfer, copy, export and event. Show uses it for the
    /// list tab, and the show action calls it directly.
    /// </summary>
    public static ActionResult ShowObjectDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail
        , int ObjectId, int ParentId, DrawPosition Position) {

        using (AdvObjectItem MainObjectItem = new AdvObjectItem("Page", ComponentType.Page)) {
            MainObjectItem.Items = new AdvObjectItems();
            AdvObjectItem SearchItem = MainObjectItem.Items.Add("Search", ComponentType.Form);
            SearchItem.Items = new AdvObjectItems();
            // The form posts to the show action and draws into the ListTab zone, so a search
            // replaces only the list tab's content.
            SearchItem.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/show/"));
            SearchItem.Class.Append(PlatformClass.sp_form);
            SearchItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.Zone);
            SearchItem.AddAttribute(ItemAttribute.Container, "ListTab");
            AdvObjectItem NewItem = SearchItem.Items.Add("ObjectId", ComponentType.Hidden);
            NewItem.Value = new ActionResult(ObjectId.ToString());
            NewItem = SearchItem.Items.Add("ParentId", ComponentType.Hidden);
            NewItem.Value = new ActionResult(ParentId.ToString());
            NewItem = SearchItem.Items.Add("Text", ComponentType.Textbox);
            NewItem.Title = new AdvObjectPart(User.Title(Titles.Search));
            // The searched text is kept in the box after a search. The same Text value also
            // reaches ObjectItemHandler.Loads in the request list.
            if (!BaseDetail.IsNullOrEmpty("Text")) NewItem.Value = new ActionResult(BaseDetail["Text"].ToString());
            NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.Zone);
            NewItem.AddAttribute(ItemAttribute.Container, "ListTab");
            NewItem.AddAttribute(ItemAttribute.Strong, 8);
            NewItem = SearchItem.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            NewItem.Title = new AdvObjectPart(User.Title(Titles.Search));
            NewItem.Action = new ActionResult("/");
            NewItem.Class.Append(PlatformClass.btn);
            NewItem.Class.Append("sp-btn-search");
            NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.Zone);
            NewItem.AddAttribute(ItemAttribute.Container, "ListTab");
            NewItem.AddAttribute(ItemAttribute.Strong, 4);



            AdvObjectItem MainItem = MainObjectItem.Items.Add("Grid", ComponentType.Grid, HtmlGridType.ObjectItems);
            MainItem.Items = new AdvObjectItems();
            // The rows are filtered by parent, location and the request values, such as the search
            // text and the sort.
            MainItem.Data = ObjectItemHandler.Loads(User, RunOption, ObjectId, ParentId, Position, BaseDetail.GetList());
            // Sorting reloads the show action with ObjectId and ParentId. The column and direction
            // are carried by the grid.
            MainItem.AddEvent(ItemEvent.OnSort, BaseUrl + "/show/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString());
            MainItem.AddAttribute(ItemAttribute.Paging, true);
            // Each page holds at most Application.MaxRowCount rows.
            MainItem.AddAttribute(ItemAttribute.RecordsPerPage, Application.MaxRowCount);
            // Each row passes through OnDrawRow, which fills the EditorType column from the stored
            // options.
            MainItem.AddEvent(ItemEvent.OnDrawRow, (BaseOnDrawRow)OnDrawRow);


            AdvObjectItem GridItem = MainItem.Items.Add("Row", ComponentType.Custom);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Row));
            GridItem.Value = new ActionResult("[inc(_Index)]");
            GridItem.ItemWidth = 35;
            GridItem.Class.Append(PlatformClass.sp_txt_center);
            GridItem = MainItem.Items.Add("DetailIsRequired", ComponentType.Checkbox);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.IsRequired));
            // The [ObjectDetailId] and [DetailIsRequired] placeholders are filled per row. The
            // save call then toggles the flag through SpecialSave.
            GridItem.AddEvent(ItemEvent.OnChange, "ShowRun('/admin/object/detail/Save/?SpecialSave=True&ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString() + "&DetailIsRequired=[DetailIsRequired]','divScript');return false");
            GridItem.ItemWidth = 35;
            GridItem = MainItem.Items.Add("DetailIsHidden", ComponentType.Checkbox);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.IsHidden));
            // Works like the required checkbox. The flip from the sent value to the stored one
            // happens in SaveObjectDetail's DetailIsHidden branch.
            GridItem.AddEvent(ItemEvent.OnChange, "ShowRun('/admin/object/detail/Save/?SpecialSave=True&ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString() + "&DetailIsHidden=[DetailIsHidden]','divScript');return false");
            GridItem.ItemWidth = 35;
            GridItem = MainItem.Items.Add("DetailCount", ComponentType.Custom);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.DetailCount));
            GridItem.ItemWidth = 35;
            GridItem.Class.Append(PlatformClass.sp_txt_center);
            GridItem = MainItem.Items.Add("DetailName", ComponentType.Custom);
            GridItem.ItemWidth = 150;
            // Clicking the name opens the edit form for that row in a dialog. The [ObjectDetailId]
            // placeholder is filled per row.
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectDetailId=[ObjectDetailId]&ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Language.GetString("DetailName"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.8);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            GridItem.ItemIsCompiled = true;
            GridItem.Items = new AdvObjectItems();
            AdvObjectItem CopyName = GridItem.Items.Add("CopyName", ComponentType.CustomLink);
            CopyName.Title = new AdvObjectPart(User.Title(Titles.Copy));
            CopyName.Image = User.CreateIcon(RunOption, "/object/copy.png");
            // The copy link on the name appears only for users with Create or Update rights, and
            // it carries the row's DetailName as its value.
            CopyName.AddAttribute(ItemAttribute.Permissions, Ultra_Role.Create | Ultra_Role.Update);
            CopyName.AddAttribute(ItemAttribute.PrimaryValue, "[DetailName]");

            GridItem = MainItem.Items.Add("DetailTitle", ComponentType.Custom, HtmlLabelType.None);
            GridItem.ItemWidth = 150;
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectDetailId=[ObjectDetailId]&ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Language.GetString("DetailTitle"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.8);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            GridItem.ItemIsCompiled = true;
            GridItem = MainItem.Items.Add("FieldName", ComponentType.Custom);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.FieldName));
            GridItem.ItemWidth = 150;
            GridItem.Items = new AdvObjectItems();
            // A second copy link, which carries the row's FieldName.
            AdvObjectItem CopyField = GridItem.Items.Add("CopyField", ComponentType.CustomLink);
            CopyField.Title = new AdvObjectPart(User.Title(Titles.Copy));
            CopyField.Image = User.CreateIcon(RunOption, "/object/copy.png");
            CopyField.AddAttribute(ItemAttribute.Permissions, Ultra_Role.Create | Ultra_Role.Update);
            CopyField.AddAttribute(ItemAttribute.PrimaryValue, "[FieldName]");
            GridItem = MainItem.Items.Add("DetailType", ComponentType.Select);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.DetailType));
            // The type select maps each row's stored DetailType to a name, matching on Id and
            // showing Name. The list comes from Elements.ToData.
            GridItem.Data = Elements.ToData(User, RunOption, new ComponentCategory[0]);
            GridItem.AddAttribute(ItemAttribute.DataValueField, "Id");
            GridItem.AddAttribute(ItemAttribute.DataKeyField, "Name");
            GridItem.ItemWidth = 50;
            GridItem = MainItem.Items.Add("FieldType", ComponentType.Custom);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.FieldType));
            GridItem.ItemWidth = 50;
            // There is no EditorType column in the data. OnDrawRow fills it for each row from the
            // DetailOption text.
            GridItem = MainItem.Items.Add("EditorType", ComponentType.Custom);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.EditorType));
            GridItem.ItemWidth = 50;
            GridItem = MainItem.Items.Add("DetailMatter", ComponentType.Select);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.DetailMatter));
            // The matter, location and loading selects list the members of the InputMatter,
            // DrawPosition and DrawLoading enums through Code.ToData, so stored numbers show as
            // names.
            GridItem.Data = Code.ToData(User, RunOption, typeof(InputMatter));
            GridItem.AddAttribute(ItemAttribute.DataValueField, "Id");
            GridItem.AddAttribute(ItemAttribute.DataKeyField, "Name");
            GridItem.ItemWidth = 50;
            GridItem = MainItem.Items.Add("DetailLocation", ComponentType.Select);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.DetailLocation));
            GridItem.Data = Code.ToData(User, RunOption, typeof(DrawPosition));
            GridItem.AddAttribute(ItemAttribute.DataValueField, "Id");
            GridItem.AddAttribute(ItemAttribute.DataKeyField, "Name");
            GridItem.ItemWidth = 50;
            GridItem = MainItem.Items.Add("DetailLoading", ComponentType.Select);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.DetailLoading));
            GridItem.Data = Code.ToData(User, RunOption, typeof(DrawLoading));
            GridItem.AddAttribute(ItemAttribute.DataValueField, "Id");
            GridItem.AddAttribute(ItemAttribute.DataKeyField, "Name");
            GridItem.ItemWidth = 50;
            GridItem = MainItem.Items.Add("DetailWidth", ComponentType.Custom);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Width));
            GridItem.ItemWidth = 35;
            GridItem.Class.Append(PlatformClass.sp_txt_center);
            GridItem = MainItem.Items.Add("DetailOrder", ComponentType.Custom);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Order));
            GridItem.ItemWidth = 35;
            GridItem.Class.Append(PlatformClass.sp_txt_center);
            GridItem = MainItem.Items.Add("Detail", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            // The child level uses this row's id as ParentId, which opens its nested fields.
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=[ObjectId]&ParentId=[ObjectDetailId]");
            GridItem.Title = new AdvObjectPart(User.Title(Titles.DetailObject));
            GridItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Detail.png"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            GridItem = MainItem.Items.Add("Edit", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            // Opens the first step of Delete in a smaller dialog sized 0.5 by 0.5. No Confirm is
            // sent, so the confirm form is shown.
            GridItem = MainItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.5);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.5);
            GridItem = MainItem.Items.Add("Up", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            // Up and Down send SpecialSave with Order, which moves DetailOrder by one step. They
            // draw into a zone rather than a dialog.
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Save/?SpecialSave=true&Order=Up&ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Language.GetString("Up"));
            GridItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/UpOrder.png"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.Zone);

            GridItem = MainItem.Items.Add("Down", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Save/?SpecialSave=true&Order=Down&ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Language.GetString("Down"));
            GridItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/DownOrder.png"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.Zone);
            GridItem = MainItem.Items.Add("transfer", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            // Opens TransferDetail's form for moving this row under another parent.
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/transfer/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Language.GetString("transfer"));
            GridItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/transfer.png"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            GridItem = MainItem.Items.Add("copy", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Copy));
            GridItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/copy.png"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            GridItem = MainItem.Items.Add("Export", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=" + ParentId.ToString());
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Export));
            GridItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Export.png"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            GridItem = MainItem.Items.Add("Event", ComponentType.Button, HtmlButtonType.None);
            GridItem.ItemWidth = 35;
            // The event url carries ObjectDetailId but no ParentId. The second switch in Draw
            // needs only the id.
            GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/event/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]");
            GridItem.Title = new AdvObjectPart(User.Language.GetString("Event"));
            GridItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Event.png"));
            GridItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            GridItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            GridItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            // The default container name links the list to ObjectId and ParentId. A given
            // _ParentPage overrides it so that refreshes hit the page that opened it.
            string container = "divDetailObject-" + ObjectId.ToString() + "-" + ParentId.ToString();
            if (!BaseDetail.IsNullOrEmpty("_ParentPage")) container = BaseDetail["_ParentPage"].ToString();
            // The chosen name is set on the request's page header, so this response and later
            // reloads point at the same zone.
            RunOption.Page.Header.Container = container;
            // An empty result is reported one of two ways: a failed query is logged and shown as
            // an error, and a successful query with no rows shows an add-data note.
            if (!MainItem.Data.Empty()) {
                return ElementCompiler.Compile(User, RunOption, MainObjectItem, RunOption.DrawOption, BaseDetail.GetList());
            } else {
                // The SqlResult on the empty data tells a failed query apart from a query that
                // found no rows.
                if (MainItem.Data.SqlResult.ResultType != ResultType.Success) {
                    // The request values are saved as JSON with the log entry, and the returned
                    // LogId is shown on the error page so the entry can be found.
                    long LogId = Application.Savelog(User, RunOption, LogType.Alert, ResultType.Error, Titles.DetailObject, Messages.ErrorDraw, RunOption.SaveToJson(User, BaseDetail.GetList()));
                    return UltraPage.ShowError(User, RunOption, LogId, Titles.DetailObject, Messages.ErrorDraw, Suggestions.EnterData);
                } else return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.DesignObject, Messages.NotFoundRecord, new Enum[] { Suggestions.AddData }, "", "");
            }

        }
    }
    /// <summary>
    /// Grid row callback registered as OnDrawRow. It returns the values used to draw one row, with
    /// EditorType added from the row's DetailOption.
    /// </summary>
    private static JsonList OnDrawRow(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The row is laid over a copy of the base values, so row fields win on a clash.
        JsonList NewDetail = new JsonArray(BaseDetail);
        // A null or empty row leaves only the base values, and EditorType is still set below.
        if (DataRow != null && DataRow.Count > 0) NewDetail.Append(DataRow.ToDetailList());
        // Starts empty, so a row with no DetailOption, or with options but no Type, shows an empty
        // EditorType.
        String Option = "";
        if (!NewDetail.IsNullOrEmpty("DetailOption")) {
            JsonList Notes = Code.ParserAttribute(NewDetail["DetailOption"].ToString());
            if (Notes["Type"] != null) Option = Notes["Type"].ToString();
        }
        // Options whose type is a short code show the fixed marker __COMPLEX__ instead of the raw
        // text. The save step ignores this marker.
        if (Code.CheckShortCode(Option)) NewDetail.Add("EditorType", "__COMPLEX__"); else NewDetail.Add("EditorType", Option);
        return NewDetail;
    }



    /// <summary>
    /// Draws every field of the object as one tree, with an insert button above it. Each node has
    /// an icon link and a label that open the edit form, plus a context menu. Unlike the list, it
    /// does not filter by ParentId.
    /// </summary>
    private static ActionResult TreeObjectDetail(AdvUser User, RunOption RunOption
        , Parameters BaseDetail
        , int ObjectId, int ParentId, DrawPosition Position
        ) {
        using (AdvObjectItem MainObjectItem = new AdvObjectItem("Page", ComponentType.Page)) {
            MainObjectItem.Items = new AdvObjectItems();

            AdvObjectItem NewItem = MainObjectItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.None);
            // The top button always inserts at the top level, whatever branch is selected.
            NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=" + ObjectId.ToString() + "&ParentId=0");
            NewItem.Title = new AdvObjectPart(User.Title(Titles.NewDetail));
            NewItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);

            AdvObjectItem MainTree = MainObjectItem.Items.Add("Tree", ComponentType.DrawItemTree);
            MainTree.Items = new AdvObjectItems();
            // All fields of the object are loaded at once. The tree is built by linking each row's
            // ParentId to ObjectDetailId.
            MainTree.Data = ObjectItemHandler.Loads(User, RunOption, ObjectId);

            MainTree.AddAttribute(ItemAttribute.RelationalField, "ParentId");
            MainTree.AddAttribute(ItemAttribute.DataValueField, "ObjectDetailId");
            // Node text is the field's name and title joined by a dash, for example "Price-Unit
            // price".
            MainTree.AddAttribute(ItemAttribute.DataKeyField, "[DetailName]-[DetailTitle]");
            AdvObjectItem TreeImage = MainTree.Items.Add("Image", ComponentType.CustomLink);
            TreeImage.Title = new AdvObjectPart("[DetailName]-[DetailTitle]");
            // The node icon is picked per row from the row's DetailType.
            TreeImage.Value = new ActionResult("[element(icon,[DetailType])]");
            // Source=Tree marks requests made from the tree. SaveObjectDetail then replies with
            // only the notice, and SaveTransferDetail reloads the list at the new parent.
            TreeImage.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&Source=Tree"));
            TreeImage.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage.ToString());
            TreeImage.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            TreeImage.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            TreeImage.AddAttribute(ItemAttribute.Type, HtmlButtonType.None.ToString());
            AdvObjectItem TreeLabel = MainTree.Items.Add("Label", ComponentType.Custom);
            TreeLabel.Title = new AdvObjectPart("[DetailName]-[DetailTitle]");
            TreeLabel.Value = new ActionResult("[DetailName]-[DetailTitle]");
            TreeLabel.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&Source=Tree"));
            TreeLabel.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage.ToString());
            TreeLabel.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            TreeLabel.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            TreeLabel.AddAttribute(ItemAttribute.Type, HtmlButtonType.None.ToString());
            AdvObjectItem LinkItem = MainTree.Items.Add("Menu", ComponentType.ContextMenu);
            LinkItem.AddAttribute(ItemAttribute.Type, HtmlMenuType.ContextMenu.ToString());
            LinkItem.Items = new AdvObjectItems();
            NewItem = LinkItem.Items.Add("Detail", ComponentType.Button, HtmlButtonType.None);
            // Opens the child list of this node, using the node's id as ParentId.
            NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=[ObjectId]&ParentId=[ObjectDetailId]&Source=Tree");
            NewItem.Title = new AdvObjectPart(User.Title(Titles.DetailObject));
            NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            NewItem = LinkItem.Items.Add("Insert", ComponentType.Button, HtmlButtonType.None);
            // Uses the node's own ParentId, so the new field becomes a sibling of the node, not a
            // child.
            NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=[ObjectId]&ParentId=[ParentId]&Source=Tree");
            NewItem.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            NewItem = LinkItem.Items.Add("transfer", ComponentType.Button, HtmlButtonType.None);
            NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/transfer/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&Source=Tree");
            NewItem.Title = new AdvObjectPart(User.Language.GetString("transfer"));
            NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            NewItem = LinkItem.Items.Add("copy", ComponentType.Button, HtmlButtonType.None);
            NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/copy/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&Source=Tree");
            NewItem.Title = new AdvObjectPart(User.Title(Titles.Copy));
            NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);
            NewItem = LinkItem.Items.Add("Event", ComponentType.Button, HtmlButtonType.None);
            NewItem.Action = User.CreateUrl(RunOption, BaseUrl, "/event/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&Source=Tree");
            NewItem.Title = new AdvObjectPart(User.Language.GetString("Event"));
            NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.PlatformMessage);
            NewItem.AddAttribute(ItemAttribute.DialogWidth, 0.9);
            NewItem.AddAttribute(ItemAttribute.DialogHeight, 0.7);


            return ElementCompiler.Compile(User, RunOption, MainObjectItem, RunOption.DrawOption, BaseDetail.GetList());

        }




    }

    #region Design

    /// <summary>
    /// Opens the object and compiles its item tree in design mode with the SelectObject design
    /// type. ParentId and Position do not affect this view.
    /// </summary>
    private static ActionResult DesignObjectDetail(AdvUser User
        , RunOption RunOption
        , Parameters BaseDetail
        , int ObjectId, int ParentId, DrawPosition Position
        ) {

        using (AdvObjectItem MainObjectItem = new AdvObjectItem("Design", SystemElementType.Design)) {

            // The object is opened by id with two false flags and disposed once the design has
            // been compiled.
            using (AdvObject BaseObject = ObjectHandler.Open(User, RunOption, ObjectId, false, false)) {

                // The design view draws the object's own item tree.
                MainObjectItem.Items = BaseObject.Items;

                // The design mode is set on a separate DrawOption built from the request's, so
                // RunOption.DrawOption itself is not assigned here.
                using (DrawOption BaseDrawOption = new DrawOption(RunOption.DrawOption)) {

                    BaseDrawOption.DesignType = DesignType.SelectObject;
                    return ElementCompiler.Compile(User, RunOption, MainObjectItem, BaseDrawOption, BaseDetail.GetList());

                }
            }
        }

    }
    #endregion

    #region Save

    /// <summary>
    /// Writes a field. The SpecialSave path does one small update from a grid button. The full path
    /// builds an AdvObjectItem from the form, fixes its option attributes and saves it. The reply
    /// then depends on Source, Next, ReturnURL and Close.
    /// </summary>
    public static ActionResult SaveObjectDetail(AdvUser User
        , RunOption RunOption
        , StudioType StudioType
        , JsonList BaseDetail
        , int ObjectId, int ParentId, DrawPosition Position
        ) {
        // Same container rule as the list, so the refresh after a save replaces the right zone.
        string Container = "divDetailObject-" + ObjectId.ToString() + "-" + ParentId.ToString();
        if (!BaseDetail.IsNullOrEmpty("_ParentPage")) Container = BaseDetail["_ParentPage"].ToString();

        // SpecialSave is the quick path from grid buttons. It changes one flag or the order and
        // never saves the full form.
        if (BaseDetail["SpecialSave"] != null) {

            if (BaseDetail["DetailIsRequired"] != null) {
                // The default "1" is what gets stored when the sent value is anything other than
                // "true", including "false" or an empty text.
                string IsRequired = "1";
                // The grid checkbox sends the row's current value, so this flips it: a field now
                // marked required ("true") is written as 0, and any other value is written as 1.
                if (BaseDetail["DetailIsRequired"].ToString().ToLower() == "true") IsRequired = "0";

                using (SqlOption BaseOption = new SqlOption(SqlSource.SqlServer)) {

                    // An unparsable ObjectDetailId skips the update, but the list still reloads as
                    // if it had saved.
                    if (int.TryParse(BaseDetail["ObjectDetailId"].ToString(), out int RequiredDetailId))
                        Application.Query.ExecSQL(User, RunOption, BaseOption, "update ObjectDetails Set DetailIsRequired = " + IsRequired + " where ObjectDetailId=" + RequiredDetailId.ToString());
                }
                return BaseStudio.RenewNotice(User, RunOption, ObjectId, "")
                    .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString(), Container));

            } else if (BaseDetail["Order"] != null) {

                using (SqlOption BaseOption = new SqlOption(SqlSource.SqlServer)) {
                    // An unparsable id leaves 0, which the select below will not find, so the
                    // order starts at 0.
                    int.TryParse(BaseDetail["ObjectDetailId"].ToString(), out int OrderDetailId);
                    using (AdvData OldData = Application.Query.ExecSQL(User, RunOption, BaseOption, "Select DetailOrder from ObjectDetails where (ObjectDetailId=" + OrderDetailId.ToString() + ")and(deleted=0)")) {
                        int TempOrder = 0;
                        // A missing or deleted row, or an order that does not parse, counts as 0,
                        // so Up on such a row stores -1.
                        if (OldData.Read()) if (!int.TryParse(OldData["DetailOrder"].ToString(), out TempOrder)) TempOrder = 0;
                        // Down raises DetailOrder by one and Up lowers it by one. Any other Order
                        // value keeps the old number. Example: order 3 with Up becomes 2. This can
                        // tie with a neighbour, and the Order action renumbers rows to undo ties.
                        if (BaseDetail["Order"].ToString().ToLower() == "down") TempOrder++; else if (BaseDetail["Order"].ToString().ToLower() == "up") TempOrder--;
                        using (JsonList NewDetail = new JsonArray()) {
                            // The id is marked as the primary key and also named as the key
                            // column, so ProUpdate changes only that row's DetailOrder.
                            NewDetail.Add("ObjectDetailId", BaseDetail["ObjectDetailId"].ToString(), FieldType.PrimaryKey);
                            NewDetail.Add("DetailOrder", TempOrder);
                            SqlResult Result = Application.Query.ProUpdate(User, RunOption, BaseOption, "ObjectDetails", NewDetail, "ObjectDetailId");

                            if (Result.ResultType == ResultType.Success)
                                return BaseStudio.RenewNotice(User, RunOption, ObjectId, "")
                                    .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString(), Container))
                                    .Append(JavaScript.CloseDialog("-1"));
                            else return JavaScript.ShowNotice(User, LogType.Alert, Titles.Detail, Messages.FailSave);

                        }
                    }
                }
            }
            else if (BaseDetail["DetailIsHidden"] != null) {

                using (SqlOption BaseOption = new SqlOption(SqlSource.SqlServer)) {
                    using (JsonList NewDetail = new JsonArray()) {
                        string IsHidden = "1";
                        // The same flip as the required flag: a current "true" stores 0, and
                        // anything else stores 1.
                        if (BaseDetail["DetailIsHidden"].ToString().ToLower() == "true") IsHidden = "0";
                        NewDetail.Add("ObjectDetailId", BaseDetail["ObjectDetailId"].ToString(), FieldType.PrimaryKey);
                        // The flipped value is stored as a Bool field through ProUpdate, unlike
                        // the required flag, which uses raw SQL.
                        NewDetail.Add("DetailIsHidden", IsHidden, FieldType.Bool);
                        SqlResult Result = Application.Query.ProUpdate(User, RunOption, BaseOption, "ObjectDetails", NewDetail, "ObjectDetailId");

                        if (Result.ResultType == ResultType.Success)
                            return BaseStudio.RenewNotice(User, RunOption, ObjectId, "")
                                .Append(JavaScript.ShowPage(BaseUrl + "/?objectid=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString(), Container));


                        else return JavaScript.ShowNotice(User, LogType.Alert, Titles.Detail, Messages.FailSave);
                    }

                }
            }
            // A SpecialSave with none of the known flags is rejected.
            return JavaScript.ShowNotice(LogType.ErrorService, User.Title(Titles.Authentication), User.Message(Messages.InvalidData));
        } else {


            using
                (AdvObjectItem DetailObjectItem = new AdvObjectItem(User, RunOption, BaseDetail, "Detail"))
            {
                // EditorType is written back into the Type attribute. Empty values and the
                // __COMPLEX__ marker are skipped, so a complex type built elsewhere is kept.
                if (BaseDetail["EditorType"] != null && BaseDetail["EditorType"].ToString() != "" && !String.Equals(BaseDetail["EditorType"].ToString(), "__COMPLEX__", StringComparison.OrdinalIgnoreCase)) {
                    // An existing Type attribute is overwritten in place. If there is none, one is
                    // added, so the option text never holds two Type entries.
                    if (DetailObjectItem.Attributes != null && DetailObjectItem.Attributes["Type"] != null) DetailObjectItem.Attributes["Type"].Value = BaseDetail["EditorType"].ToString();
                    else DetailObjectItem.AddAttribute(ItemAttribute.Type, BaseDetail["EditorType"].ToString());
                }
                // DetailDataIndex is stored as the data-index attribute that EnterObjectDetail
                // reads back as ItemDataIndex.
                if (BaseDetail["DetailDataIndex"] != null && BaseDetail["DetailDataIndex"].ToString() != "") {
                    if (DetailObjectItem.Attributes != null && DetailObjectItem.Attributes["DetailDataIndex"] != null) DetailObjectItem.Attributes["data-index"].Value = BaseDetail["DetailDataIndex"].ToString();
                    else DetailObjectItem.AddAttribute(ItemAttribute.DataIndex, BaseDetail["DetailDataIndex"].ToString());
                }
                // Saves into the ObjectDetails table, keyed by ObjectDetailId and linked by
                // ObjectId. ResultId is the saved row's id.
                SqlResult Result = ObjectItemHandler.SaveObjectItem(User, RunOption, DetailObjectItem, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");

                // A failed save returns the note both as text and as a notice.
                if (Result.ResultType != ResultType.Success)
                    return new ActionResult(Result.Note + JavaScript.ShowNotice(LogType.Alert, User.Title(Titles.Detail), Result.Note));
                // A successful result still needs a positive id, otherwise it counts as a failed
                // save.
                if (Result.ResultId <= 0)
                    return new ActionResult(User.Message(Messages.FailSave) + JavaScript.ShowNotice(LogType.Alert, User.Title(Titles.Detail), User.Message(Messages.FailSave)));
                // The renewed notice is turned into text once and reused by every reply below.
                string Save = BaseStudio.RenewNotice(User, RunOption, ObjectId, "").ToString();
                // Saves from the tree, which have a Source value, only renew the notice and leave
                // paging to the caller.
                if (!BaseDetail.IsNullOrEmpty("Source")) return new ActionResult(Save);

                // Next applies only without ReturnURL. A true value opens the next field for
                // editing, and a false value opens a new insert form.
                if (BaseDetail["Next"] != null && BaseDetail["ReturnURL"] == null) {
                    // With Next true, the id that follows the saved one comes from
                    // ObjectItemHandler.NextId, and that field's edit dialog opens with the same
                    // container.
                    if (Code.CheckBoolean(BaseDetail["Next"].ToString())) {

                        using (SqlOption BaseOption = new SqlOption(SqlSource.SqlServer)) {
                            AdvSql Sql = new AdvSql(SqlSource.SqlServer);
                            string Id = ObjectItemHandler.NextId(User, RunOption, BaseDetail["ObjectDetailId"].ToString());
                            // When there is no next id, this branch does nothing more and falls
                            // through to the normal return below.
                            if (!string.IsNullOrEmpty(Id)) return new ActionResult(User.Message(Messages.Saved) + Save + JavaScript.CloseDialog("-1").ToString() + JavaScript.ShowDialog(BaseUrl + "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=" + Id + "&DetailLocation=" + ((int)Position).ToString() + "&_ParentPage=" + Container, "", "0.8", "0.7").ToString());
                        }
                    } else
                        return new ActionResult(User.Message(Messages.Saved) + Save + JavaScript.CloseDialog("-1").ToString() + JavaScript.ShowDialog(BaseUrl + "/insert/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString(), "", "0.8", "0.7").ToString() + "&_ParentPage=" + Container);
                }


                // ReturnURL callers get only a refresh script. It refreshes the container instead
                // of the whole page when isContainer is set.
                if (BaseDetail["ReturnURL"] != null) {
                    string ScriptRefresh = "refresh();";
                    // Any non-empty isContainer refreshes only the container instead of the whole
                    // page.
                    if (BaseDetail["isContainer"] != null && BaseDetail["isContainer"].ToString() != "") ScriptRefresh = "refreshContainer();";
                    return JavaScript.ShowScript(ScriptRefresh);
                } else {
                    // The list reload url comes from Studio.GetUrl for the studio type and "Item",
                    // not from BaseUrl, so the path follows the studio in use.
                    ActionResult Out = new ActionResult(User.Message(Messages.Saved) + Save);
                    Out.Append(JavaScript.ShowPage(Studio.GetUrl(StudioType, "Item") + "/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + ParentId.ToString() + "&DetailLocation=" + ((int)Position).ToString(), Container));
                    // The dialog closes only when Close reads as true. Otherwise it stays open
                    // after the list refresh.
                    if (!BaseDetail.IsNullOrEmpty("Close") && Code.CheckBoolean(BaseDetail["Close"].ToString())) Out.Append(JavaScript.CloseDialog("-1"));
                    return new ActionResult(Out.ToString());
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Renumbers DetailOrder for every field of the object, one sibling group per ParentId. It then
    /// renews the notice and reloads the list at the top level.
    /// </summary>
    private static ActionResult OrderObjectDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ParentId, DrawPosition Position) {

        using (SqlOption BaseOption = new SqlOption(SqlSource.SqlServer)) {
            // Each distinct ParentId is handled as its own sibling group, so order numbers restart
            // at 0 under every parent.
            using (AdvData DetailId = Application.Query.ExecSQL(User, RunOption, BaseOption, "Select ParentId from ObjectDetails where (ObjectId=" + ObjectId.ToString() + ")and(deleted=0) Group By ParentId")) {
                while (DetailId.Read()) {
                    // A ParentId that does not parse counts as 0, the top-level group.
                    int.TryParse(DetailId["ParentId"].ToString(), out int GroupParentId);
                    // Sorting by ObjectDetailId as the second key keeps rows that share a
                    // DetailOrder in a stable order when they are renumbered.
                    using (AdvData OrderSQL = Application.Query.ExecSQL(User, RunOption, BaseOption, "Select ObjectDetailId from ObjectDetails where (ObjectId=" + ObjectId.ToString() + ")and(ParentId=" + GroupParentId.ToString() + ")and(deleted=0) order by DetailOrder,ObjectDetailId")) {
                        // Siblings are renumbered 0, 1, 2 and so on in their current order.
                        // Example: orders 5, 5, 9 become 0, 1, 2.
                        int OrderIndex = 0;
                        while (OrderSQL.Read()) {
                            // One update per row, and only for a row that is not deleted. The rows
                            // already read in this group are not read again.
                            Application.Query.RunSQL(User, RunOption, BaseOption, "Update top(1) ObjectDetails set DetailOrder=" + OrderIndex.ToString() + "where (ObjectDetailId=" + OrderSQL["ObjectDetailId"].ToString() + ")and(Deleted=0)");
                            OrderIndex++;
                        }
                    }
                }
                // The reload url carries only ObjectId, so the list comes back at the top level
                // whatever level started the order.
                return BaseStudio.RenewNotice(User, RunOption, ObjectId, "Object ordered")
                    .Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString()), ""));
            }
        }
    }





    /// <summary>
    /// Second-level router for moving a field. "save" under /transfer/ stores the new parent, and
    /// any other value draws the form that picks it.
    /// </summary>
    private static ActionResult TransferDetail(AdvUser User, RunOption RunOption, StudioType StudioType
        , Parameters BaseDetail
        , int ObjectId, int ParentId, DrawPosition Position
        ) {

        // The action is read against the /transfer/ url, so a post to /transfer/save/ reaches the
        // save case.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), User.GetUrl(RunOption, BaseUrl, "/transfer/"))) {
            case "save":
                return SaveTransferDetail(User, RunOption, BaseDetail, ObjectId, ParentId, Position);

            default:


                using (AdvObjectItem MainObjectItem = new AdvObjectItem("Form", ComponentType.Form)) {
                    MainObjectItem.Items = new AdvObjectItems();
                    MainObjectItem.Action = User.CreateUrl(RunOption, BaseUrl, "/transfer/");
                    MainObjectItem.Class.Append(PlatformClass.sp_form);

                    AdvObjectItem NewItem = MainObjectItem.Items.Add("ObjectId", ComponentType.Hidden);
                    NewItem.ItemIsRequired = true;
                    NewItem.Value = new ActionResult(ObjectId.ToString());

                    NewItem = MainObjectItem.Items.Add("ObjectDetailId", ComponentType.Hidden);
                    NewItem.ItemIsRequired = true;
                    // Without an ObjectDetailId in the request, the hidden id stays empty even
                    // though it is marked required.
                    if (BaseDetail["ObjectDetailId"] != null) NewItem.Value = new ActionResult(BaseDetail["ObjectDetailId"].ToString());

                    NewItem = MainObjectItem.Items.Add("ParentId", ComponentType.DrawItemSelect, HtmlListBoxType.None);
                    NewItem.ItemIsRequired = true;
                    // Each choice shows as the name with the title in brackets, and the value is
                    // the field's ObjectDetailId, which becomes the new ParentId.
                    NewItem.AddAttribute(ItemAttribute.DataKeyField, "[DetailName]([DetailTitle])");
                    NewItem.AddAttribute(ItemAttribute.DataValueField, "ObjectDetailId");
                    // The target list holds every field of the object. Row 0 is then added as the
                    // root choice.
                    NewItem.Data = ObjectItemHandler.Loads(User, RunOption, ObjectId.ToString());
                    AdvDataRow root = new AdvDataRow();
                    // An ObjectDetailId of 0 means top level, matching the ParentId default used
                    // elsewhere.
                    root.Add("ObjectDetailId", "0");
                    root.Add("DetailTitle", "_Root_");
                    // Inserted at index 0 so the root choice is listed first, ahead of all fields.
                    NewItem.Data.Table.Insert(0, root);

                    NewItem = MainObjectItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                    NewItem.Title = new AdvObjectPart(User.Title(Titles.Save));
                    // The save button posts to /save/ under the form's /transfer/ action. Its
                    // reply is drawn into the divTransferDetail zone below.
                    NewItem.Action = new ActionResult("/save/");
                    NewItem.Class.Append(PlatformClass.btn);
                    NewItem.Class.Append("sp-btn-save");
                    NewItem.AddAttribute(ItemAttribute.Container, "divTransferDetail");
                    NewItem.AddAttribute(ItemAttribute.DrawTarget, Ultra_Type.Zone);
                    AdvObjectItem MainPage = MainObjectItem.Items.Add("divTransferDetail", ComponentType.Page);




                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.DrawItemCommand)) {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem MainItem = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.None);
                        // Back goes to the parent url of BaseUrl, not to the field list.
                        MainItem.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        MainItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                        MainItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/transfer/", "TransferDetail", ElementCompiler.Compile(User, RunOption, MainObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);



                    }
                }
        }
    }
    /// <summary>
    /// Stores the chosen ParentId on the field. The reply then depends on whether the move started
    /// from the tree.
    /// </summary>
    public static ActionResult SaveTransferDetail(AdvUser User, RunOption RunOption
        , Parameters BaseDetail
        , int ObjectId, int ParentId, DrawPosition Position) {
        using (JsonList DetailToOutput = new JsonArray()) {
            // Only ParentId changes, which moves the field and its subtree under the new parent.
            // DetailOrder is kept as it was.
            DetailToOutput.Add("ObjectDetailId", BaseDetail["ObjectDetailId"].ToString());
            DetailToOutput.Add("ParentId", BaseDetail["ParentId"].ToString());
            using (SqlOption BaseOption = new SqlOption(SqlSource.SqlServer)) {
                // Only the two values are sent to ProUpdate for the ObjectDetails row matched by
                // ObjectDetailId.
                SqlResult Result = Application.Query.ProUpdate(User, RunOption, BaseOption, "ObjectDetails", DetailToOutput, "ObjectDetailId");
                if (Result.ResultType == ResultType.Success) {
                    // A transfer started from the tree reloads the list at the new parent. Other
                    // transfers only show a notice.
                    if (!BaseDetail.IsNullOrEmpty("Source")) {
                        return BaseStudio.RenewNotice(User, RunOption, ObjectId, "Transfer Details")
                            .Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString() + "&ParentId=" + BaseDetail["ParentId"].ToString() + "&DetailLocation=" + ((int)Position).ToString()), ""))
                            .Append(JavaScript.CloseDialog("-1"));
                    }
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, "Transfer Details")
                        .Append(JavaScript.ShowNotice(LogType.Info, User.Title(Titles.Authentication), "Transfer Details"))
                        .Append(JavaScript.CloseDialog("-1"));
                }

                // A failed update leaves the dialog open and shows only an alert.
                return JavaScript.ShowNotice(LogType.Alert, User.Title(Titles.Authentication), User.Message(Messages.FailSave));
            }
        }


    }


    /// <summary>
    /// Builds clickable option hints for the element with the given DetailType. Any exception is
    /// logged and turned into a compile-error message.
    /// </summary>
    public static ActionResult OptionDetail(AdvUser User, RunOption RunOption
        , Parameters BaseDetail
        , int ObjectId) {
        try {
            string SourceField = "DetailOption";
            // Without a numeric DetailType there is no element to ask for options.
            if (!BaseDetail.IsNullOrEmpty("DetailType") && int.TryParse(BaseDetail["DetailType"].ToString(), out int E)) {

                // A DetailType that matches no element gives the InvalidObject message instead of
                // hints.
                Element BaseElement = Elements.getById(E);
                if (BaseElement != null) {
                    ActionResult Out = new ActionResult(ResultType.Success);
                    JsonList Options = BaseElement.Options();
                    // An element with no options returns an empty success.
                    if (Options != null) {
                        using (AdvObjectItem FormObjectItem = new AdvObjectItem("Note", ComponentType.Page)) {
                            FormObjectItem.Items = new AdvObjectItems();
                            // Each option becomes a clickable hint that appends its value to the
                            // DetailOption field, followed by a " | " separator.
                            foreach (JsonItem E2 in Options) {
                                AdvObjectItem NewItem = FormObjectItem.Items.Add(E2.Name, ComponentType.Custom);
                                NewItem.Value = new ActionResult(E2.Name);
                                if (E2.Title != null) NewItem.Title = new AdvObjectPart(E2.Title.ToString());
                                // The click script appends the option's value to the DetailOption
                                // field. The value goes through Code.UltraUrl before it is put
                                // into the script.
                                NewItem.Ultra = new HtmlUltra("click(Append('" + SourceField + "','" + Code.UltraUrl(E2.Value.ToString()) + "'));");
                                // The separator item reuses the option's name as its key.
                                NewItem = FormObjectItem.Items.Add(E2.Name, ComponentType.Custom);
                                NewItem.Value = new ActionResult(" | ");
                            }
                            Out.Append(ElementCompiler.Compile(User, RunOption, FormObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }
                    return Out;
                }
                return new ActionResult(User.Message(Messages.InvalidObject));
            }
            return new ActionResult(User.Message(Messages.BaseObjectNotFound));
        } catch (Exception ex) {
            // The log gets an empty title, "Compile" as the message and the exception text. The
            // caller gets only the generic ErrorCompile message.
            Application.Savelog(User, RunOption, LogType.Alert, ResultType.Error, "", "Compile", ex.Message);
            return new ActionResult(User.Message(Messages.ErrorCompile));        }
    }


}
