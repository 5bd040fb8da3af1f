/*
 * Serves the test entries attached to one object in the admin studio. Draw requires the Manage
 * role and then routes on the action taken from the request. Listing, the insert form and save
 * need only ObjectId, while edit and delete also need an integer ObjectTestId. The list page wraps
 * the grid from Search with Back and Insert links. Insert and Edit wrap the form from
 * FormObjectTest. Save and Delete write through ObjectTestHandler and answer with scripts that
 * reload the list. Delete is a two-step exchange: it first draws a confirmation form, and that
 * form's hidden Confirm field brings the request back to perform the delete.
 */
using SmartPlatform.Services;
using System;
using System.Data;

    static class ManageObjectTest
    {
        /// <summary>
        /// Route prefix for this page. Draw passes it to Code.GetActionType with the request values
        /// to get the action name, and the list, insert, edit and delete links below are built from
        /// it.
        /// </summary>
        private static string BaseUrl = "/admin/object/Test/";

        // default action.
        public static ActionResult Draw(AdvUser User,
                                        RunOption RunOption,
                                        StudioType StudioType,
                                        Parameters BaseDetail,
                                        int ProgramId,
                                        int ObjectId)
        {
            int ObjectTestId = 0;
            bool CheckAccess;

            // The Manage role is checked before any routing, so even the plain list needs it. Edit
            // repeats the same check, and Delete adds the Delete role on top.
            if (!RunOption.CheckAccess(User, AccessRole.Manage))
                return Application.ShowProlog(User, RunOption, LogType.Modeler, ResultType.Unauthorized,
                                              "SaveObject", User.Title(Titles.Permissions),
                                              User.Message(Messages.AccessRole));

            // These actions need no record id. An empty action draws the full page through Show,
            // with Back and Insert links around the grid. The show action returns only the grid
            // from Search, without the page frame.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "": return Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
                case "show": return Search(User, RunOption, BaseDetail, ObjectId);
                case "insert": return Insert(User, RunOption, BaseDetail, ProgramId, ObjectId);
                case "save": return Save(User, RunOption, BaseDetail, ObjectId);
            }

            // CheckAccess here only records whether ObjectTestId was present and parsed as an int;
            // permissions were settled above.
            CheckAccess = false;
            // Example: ObjectTestId=17 gives ObjectTestId 17 and CheckAccess true.
            // ObjectTestId=abc, or a missing key, leaves CheckAccess false and ends at the
            // BadRequest note below.
            if (!BaseDetail.IsNullOrEmpty("ObjectTestId"))
                CheckAccess = int.TryParse(BaseDetail["ObjectTestId"].ToString(), out ObjectTestId);

            if (CheckAccess)
            {
                // The action is read a second time with the same arguments. With a valid id, only
                // edit and delete do any work; any other action name gets the Operation message
                // instead of the BadRequest note.
                switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                {
                    case "edit": return Edit(User, RunOption, BaseDetail, ProgramId, ObjectId, ObjectTestId);
                    case "delete": return Delete(User, RunOption, BaseDetail, ObjectId, ObjectTestId);
                    default: return new ActionResult(User.Message(Messages.Operation));
                }
            }
            // Reached when the action matched nothing above and ObjectTestId was missing, empty or
            // not an integer, for example delete without an id.
            return UltraPage.ShowNote(User, RunOption, ResultType.BadRequest, Titles.Page,
                                      Messages.Blocked, new Enum[] { Suggestions.Check }, string.Empty, string.Empty);
        }

        // show ObjectTest
        public static ActionResult Show(AdvUser User,
                                        RunOption RunOption,
                                        StudioType StudioType,
                                        Parameters BaseDetail,
                                        int ProgramId,
                                        int ObjectId)
        {
            // ShowPage is called inside this block, before PageLinks is disposed on return.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem Item;

                // _back
                Item = PageLinks.Items.Add("Back", ComponentType.Button);
                // Back returns to the object's edit page and takes the program id from
                // RunOption.ProgramId rather than from the ProgramId argument.
                Item.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectId=" + ObjectId.ToString() + "&ProgramId=" + RunOption.ProgramId.ToString());
                Item.Title = new AdvObjectPart(User.Language.GetString("Back"));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");

                // New ObjectTest
                Item = PageLinks.Items.Add("Insert", ComponentType.Button);
                // The Insert link carries only ObjectId, which is enough because Draw routes
                // insert before it looks for an ObjectTestId.
                Item.Action = User.CreateUrl(RunOption, BaseUrl + "insert/?ObjectId=" + ObjectId.ToString());
                Item.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                Item.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.LeftBottom);
                Item.AddAttribute(ItemAttribute.FloatingHight, 0.8);
                Item.AddAttribute(ItemAttribute.FloatingWidth, 0.7);

                // The page body is whatever Search returns, so when the object has no tests the
                // page shows the NotFound note in place of the grid.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("Test"),
                                          Search(User, RunOption, BaseDetail, ObjectId), "ManageObject", string.Empty, string.Empty, PageLinks, BaseDetail);
            }
        }


        // Search
        public static ActionResult Search(AdvUser User,
                                          RunOption RunOption,
                                          Parameters BaseDetail,
                                          int ObjectId)
        {
            // Loads the test rows for ObjectId. Data stays open until the grid is compiled below,
            // because Grid.Data refers to it.
            using (AdvData Data = ObjectTestHandler.Loads(User, RunOption, ObjectId))
            {
                // An empty result skips the grid entirely and falls through to the NotFound note.
                if (!Data.Empty())
                {
                    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        Grid.Items = new AdvObjectItems();
                        Grid.Data = Data;

                        AdvObjectItem Item;

                        Item = Grid.Items.Add("Row", ComponentType.Index);
                        // The Row column has no data field of its own; its value is the bracketed
                        // inc(_index) expression.
                        Item.Value = new ActionResult("[inc(_index)]");
                        Item.ItemWidth = 35;
                        Item.Class.Append(PlatformClass.Center);

                        Item = Grid.Items.Add("TestName", ComponentType.Index);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        Item.ItemWidth = 100;

                        Item = Grid.Items.Add("TestValue", ComponentType.Index);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                        Item.ItemWidth = 100;

                        // TestType is drawn as a Label, and its lookup data is built by
                        // Code.ToData from the FieldType enum.
                        Item = Grid.Items.Add("TestType", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Format));
                        Item.Data = Code.ToData(User, RunOption, typeof(FieldType));
                        Item.ItemWidth = 50;

                        // _edit
                        Item = Grid.Items.Add("Edit", ComponentType.Button);
                        Item.ItemWidth = 35;
                        // No row id is concatenated here. The link keeps the bracketed
                        // [ObjectTestId] token, which names the row field to use, while ObjectId
                        // is the same for every row.
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectTestId=[ObjectTestId]");
                        Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                        Item.Image = User.CreateIcon(RunOption, "/object/edit.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.LeftBottom);
                        Item.AddAttribute(ItemAttribute.FloatingHight, 0.8);
                        Item.AddAttribute(ItemAttribute.FloatingWidth, 0.7);

                        // _delete
                        Item = Grid.Items.Add("Delete", ComponentType.Button);
                        Item.ItemWidth = 35;
                        // This link leads to the confirmation form in Delete rather than deleting
                        // directly, since it carries no Confirm value.
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectTestId=[ObjectTestId]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.LeftBottom);
                        Item.AddAttribute(ItemAttribute.FloatingHight, 0.5);
                        Item.AddAttribute(ItemAttribute.FloatingWidth, 0.5);

                        // Compile runs before both using blocks close, while Data is still open.
                        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                // Show also embeds this note in its page when there is nothing to list.
                return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, "Test",
                                          User.Message(Messages.Empty), string.Empty, string.Empty, string.Empty);
            }
        }

        // Insert
        public static ActionResult Insert(AdvUser User,
                                          RunOption RunOption,
                                          Parameters BaseDetail,
                                          int ProgramId,
                                          int ObjectId)
        {
            // ShowPageLinks supplies the object's standard link set, and the Back link below is
            // appended to its Items.
            using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "test", ProgramId, ObjectId, 0))
            {
                string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);

                AdvObjectItem Item;

                // _back
                Item = PageLinks.Items.Add("Back", ComponentType.Button);
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString());
                Item.Image = User.CreateIcon(RunOption, "/object/Back.png");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.CenterBottom);

                // The form is filled from the request's own values, whereas Edit passes a row
                // loaded from storage.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectTest " + ObjectName, FormObjectTest.Show(User, RunOption, BaseDetail, ObjectId), "Test", string.Empty, string.Empty, PageLinks, BaseDetail);
            }
        }

        // Edit
        public static ActionResult Edit(AdvUser User,
                                        RunOption RunOption,
                                        Parameters BaseDetail,
                                        int ProgramId,
                                        int ObjectId,
                                        int ObjectTestId)
        {
            // Edit checks Manage itself, so a call that does not come through Draw is still
            // refused.
            if (!RunOption.CheckAccess(User, AccessRole.Manage))
                return Application.ShowProlog(User, RunOption, LogType.Modeler, ResultType.Unauthorized,
                                              "DeleteObject", User.Title(Titles.Permissions),
                                              User.Message(Messages.AccessDenied));

            // The row is loaded by ObjectTestId alone; ObjectId from the request feeds the links,
            // the title and the form.
            using (AdvData Data = ObjectTestHandler.Load(User, RunOption, ObjectTestId))
            {
                using (AdvObjectItem PageLinks = ObjectBase.ShowPageLinks(User, RunOption, "Test", ProgramId, ObjectId, 0))
                {
                    string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);

                    AdvObjectItem Item;

                    // _back
                    Item = PageLinks.Items.Add("Back", ComponentType.Button);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString());
                    Item.Image = User.CreateIcon(RunOption, "/object/Back.png");
                    Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.CenterBottom);

                    ActionResult Result;

                    // A found row becomes the form's initial values through RowToDetail. If no row
                    // exists, a LoadFailed notice takes the form's place, but the page, title and
                    // Back link are still drawn.
                    if (Data.Read())
                        Result = FormObjectTest.Show(User, RunOption, new Parameters(Data.RowToDetail()), ObjectId);
                    else
                        Result = JavaScript.ShowNotice(LogType.Modeler, User.Message(Messages.LoadFailed),
                                    User.Message(Messages.NotFound), string.Empty);

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectTest " + ObjectName, Result,
                                              "Test", string.Empty, string.Empty, PageLinks, BaseDetail);
                }
            }
        }

        // save
        public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
        {
            // The posted values build the AdvObjectTest record passed to SaveObjectTest, and that
            // record is disposed after the response is built.
            using (AdvObjectTest Page = new AdvObjectTest(BaseDetail.GetList()))
            {
                // ObjectId comes from the routed argument and replaces whatever the constructor
                // took from the posted values.
                Page.ObjectId = ObjectId;
                SqlResult Result = ObjectTestHandler.SaveObjectTest(User, RunOption, Page);

                // On success three scripts are chained in order: the notice from
                // BaseStudio.RenewNotice, CloseDialog("-1"), and ShowPage reloading the list for
                // this ObjectId.
                if (Result.ResultType == ResultType.Successful)
                {
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.SaveSuccess))
                                     .Append(JavaScript.CloseDialog("-1"))
                                     .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId.ToString(), string.Empty)
                    );
                }
                // Any other result type shows a warning with that type's message, and the
                // handler's Note as the detail.
                return JavaScript.ShowNotice(LogType.Warning, User.Message(Code.Message(Result.ResultType)), Result.Note, string.Empty);
            }
        }

        // Delete
        public static ActionResult Delete(AdvUser User,
                                          RunOption RunOption,
                                          Parameters BaseDetail,
                                          int ObjectId,
                                          int ObjectTestId)
        {
            // Delete requires the Delete role; when reached through Draw, the caller must also
            // hold Manage.
            if(!RunOption.CheckAccess(User, AccessRole.Delete))
                return Application.ShowProlog(User, RunOption, LogType.Modeler, ResultType.Unauthorized,
                                              "DeleteObject", User.Title(Titles.Permissions),
                                              User.Message(Messages.AccessDenied));

            // Without a Confirm value, this method draws the confirmation form below. With one, it
            // either deletes or cancels.
            if (BaseDetail["Confirm"] != null)
            {
                // Any Confirm value that CheckBoolean rejects returns the Canceled message and
                // deletes nothing.
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                {
                    using (AdvObjectTest Page = new AdvObjectTest(BaseDetail.GetList()))
                    {
                        // Only ObjectTestId decides which row is removed; ObjectId is used for the
                        // notice and the reloaded list.
                        SqlResult Result = ObjectTestHandler.DeleteObjectTest(User, RunOption, ObjectTestId);

                        if (Result.ResultType == ResultType.Successful)
                        {
                            // Only the presence of ReturnURL is tested, not its value. Such
                            // callers get the plain text 1 instead of the refresh scripts.
                            if (BaseDetail["ReturnURL"] != null)
                                return new ActionResult("1");

                            return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.DeleteSuccess))
                                            .Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId.ToString(), string.Empty))
                                            .Append(JavaScript.CloseDialog("-1"));
                        }
                        // A failure shows a generic UnsuccessfulOperation warning, with the result
                        // type's message as the detail.
                        return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.UnsuccessfulOperation),
                                                     User.Message(Code.Message(Result.ResultType)), string.Empty);
                    }
                }
                return new ActionResult(User.Message(Messages.Canceled));
            }

            // pages
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                // The form posts to BaseUrl, and the button's action is /delete/. The hidden
                // fields supply the ObjectId, ObjectTestId and Confirm values that Draw and this
                // method read on the second pass.
                Form.Action = new ActionResult(BaseUrl);

                // Confirm is set to true here, so on the second pass the CheckBoolean test
                // succeeds and the delete runs.
                AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Hidden);
                Confirm.Value = new ActionResult("true");

                AdvObjectItem ObjectIdItem = Form.Items.Add("ObjectId", ComponentType.Hidden);
                ObjectIdItem.Value = new ActionResult(ObjectId.ToString());

                AdvObjectItem ObjectTestIdItem = Form.Items.Add("ObjectTestId", ComponentType.Hidden);
                ObjectTestIdItem.Value = new ActionResult(ObjectTestId.ToString());

                AdvObjectItem Button = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                Button.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Button.Action = new ActionResult("/delete/");
                Button.Class.Append(PlatformClass.Button);
                Button.Class.Append(PlatformClass.SP_Btn_Delete);
                Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Submit);
                // The submit result is placed in the Message element, which is added to the page
                // beside the form.
                Button.AddAttribute(ItemAttribute.ResultPlacementId, "Message");

                // _Message
                AdvObjectItem MessageItem = Page.Items.Add("Message", ComponentType.Page);

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
