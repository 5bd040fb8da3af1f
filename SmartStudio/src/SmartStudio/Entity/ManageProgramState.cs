/*
 * Lists, adds, edits and deletes the states of the current user's program. Draw routes on the
 * action from the request. The list, the insert form and save need no id, while edit and delete
 * need an integer ProgramStateId. Insert and edit share one form built by FromState, filled from
 * the request for an insert and from a stored row for an edit, and that form posts to save. Delete
 * first draws a confirmation form whose hidden Confirm field brings the request back to perform
 * the delete. The list and delete take the program from User.ProgramId.
 */
using SmartPlatform.Services;
using System;
using System.Data;

    static class ManageProgramState
    {
        /// <summary>
        /// Route prefix given to Code.GetActionType to find the action, and the base for the form
        /// actions and links.
        /// </summary>
        public static string BaseUrl = "/admin/studio/state/";

        /* Default action */
        public static ActionResult Draw(AdvUser User,
                                        RunOption RunOption,
                                        Parameters BaseDetail)
        {
            int ProgramStateId = 0;
            // The program is the user's current one, not a request value; Delete puts it into its
            // confirmation form.
            int ProgramId = User.ProgramId;
            bool CheckAccess;

            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                // An empty action and show both draw the bare grid, with no page frame or Insert
                // link added.
                case "": 
                case "show": return ShowStates(User, RunOption, BaseDetail);
                case "insert": return InsertState(User, RunOption, BaseDetail);
                case "save": return SaveState(User, RunOption, BaseDetail);
            }

            // Example: ProgramStateId=8 lets edit load record 8. A missing or non-numeric id ends
            // at the BadRequest note below.
            CheckAccess = false;
            if (!BaseDetail.IsNullOrEmpty("ProgramStateId"))
                CheckAccess = int.TryParse(BaseDetail["ProgramStateId"].ToString(), out ProgramStateId);

            if (CheckAccess)
            {
                switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                {
                    // Edit and delete are the only actions that need the id; any other action name
                    // with a valid id gets the Operation message.
                    case "edit": return EditState(User, RunOption, BaseDetail, ProgramStateId);
                    case "delete": return Delete(User, RunOption, BaseDetail, ProgramId, ProgramStateId);
                    default: return new ActionResult(User.Message(Messages.Operation));
                }
            }

            return UltraPage.ShowNote(User, RunOption, ResultType.BadRequest, Titles.Page,
                                      Messages.Blocked, new Enum[] { Suggestions.Check }, string.Empty, string.Empty);
        }

        // Show the States
        private static ActionResult ShowStates(AdvUser User,
                                               RunOption RunOption,
                                               Parameters BaseDetail)
        {
            int ProgramId = User.ProgramId;

            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                Grid.Items = new AdvObjectItems();
                // The grid shows at most Application.MaxRowCount rows.
                Grid.AddAttribute(ItemAttribute.MaximumRowCount, Application.MaxRowCount);

                // Rows come from ProgramStateHandler.Loads for the user's program, and the grid is
                // compiled whether or not any row was returned.
                Grid.Data = ProgramStateHandler.Loads(User, RunOption, ProgramId);

                AdvObjectItem Item;

                Item = Grid.Items.Add("Row", ComponentType.Index);
                Item.Title = new AdvObjectPart(User.Title(Titles.No));
                // The row number comes from the inc(_Index) expression, not from a data field.
                Item.Value = new ActionResult("[inc(_Index)]");
                Item.ItemWidth = 35;

                Item = Grid.Items.Add("StateCode", ComponentType.Index);
                Item.Title = new AdvObjectPart(User.Language.GetString("Code"));
                Item.ItemWidth = 150;

                Item = Grid.Items.Add("StateName", ComponentType.Index);
                Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                Item.ItemWidth = 150;
                // StateName has ItemIsCompiled set to false both here and in FromState.
                Item.ItemIsCompiled = false;

                Item = Grid.Items.Add("StateValue", ComponentType.Index);
                Item.Title = new AdvObjectPart(User.Language.GetString("Value"));
                Item.ItemWidth = 150;

                Item = Grid.Items.Add("StateIsActive", ComponentType.Index);
                Item.Title = new AdvObjectPart(User.Language.GetString("Active"));
                Item.ItemWidth = 80;

                // Delete splitter
                Item = Grid.Items.Add("Delete", ComponentType.Button);
                // The per-row links keep the bracketed [ProgramStateId] token, so no row id is
                // concatenated in code; delete opens the confirmation form first.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramStateId=[ProgramStateId]");
                Item.ItemWidth = 50;
                Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.LeftBottom);
                Item.AddAttribute(ItemAttribute.FloatingHight, 0.6);
                Item.AddAttribute(ItemAttribute.FloatingWidth, 0.6);

                Item = Grid.Items.Add("Edit", ComponentType.Button);
                Item.ItemWidth = 50;
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramStateId=[ProgramStateId]");
                Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.LeftBottom);

                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        // InsertState
        private static ActionResult InsertState(AdvUser User,
                                                RunOption RunOption,
                                                Parameters BaseDetail)
        {
            // The insert page wraps FromState's form, built from the request's values, with a Back
            // link to the list.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem Item;

                // _back
                Item = PageLinks.Items.Add("Back", ComponentType.Button);
                Item.Action = new ActionResult(BaseUrl);
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageState", FromState(User, RunOption, BaseDetail.GetList()), "State.png", string.Empty, string.Empty, PageLinks, BaseDetail);
            }
        }

        // Form state
        private static ActionResult FromState(AdvUser User,
                                              RunOption RunOption,
                                              JsonList BaseDetail)
        {
            // Serves both insert and edit. Each field takes a value only when its key is non-empty
            // in BaseDetail, so an insert with no values gives a blank form, and an edit shows the
            // stored row.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.center))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(BaseUrl);
                Form.Class.Append(PlatformClass.Dialog);

                AdvObjectItem Item;

                // The hidden ProgramStateId stays empty on insert, carries the record id on edit,
                // and is posted to save with the other fields.
                Item = Form.Items.Add("ProgramStateId", ComponentType.Hidden);
                if (!BaseDetail.IsNullOrEmpty("ProgramStateId"))
                    Item.Value = new ActionResult(BaseDetail["ProgramStateId"].ToString());

                // StateCode and StateName are required; StateValue below is not.
                Item = Form.Items.Add("StateCode", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Code));
                Item.ItemIsRequired = true;
                if (!BaseDetail.IsNullOrEmpty("StateCode"))
                    Item.Value = new ActionResult(BaseDetail["StateCode"].ToString());
                Item.AddAttribute(ItemAttribute.Minimum, 6);

                Item = Form.Items.Add("StateName", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                Item.ItemIsRequired = true;
                if (!BaseDetail.IsNullOrEmpty("StateName"))
                    Item.Value = new ActionResult(BaseDetail["StateName"].ToString());
                Item.AddAttribute(ItemAttribute.Minimum, 6);
                Item.ItemIsCompiled = false;
                Item.Class.Append("sp-html");
                Item.AddAttribute(ItemAttribute.Value_Type, "English");

                Item = Form.Items.Add("StateValue", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Value));
                if (!BaseDetail.IsNullOrEmpty("StateValue"))
                    Item.Value = new ActionResult(BaseDetail["StateValue"].ToString());
                Item.AddAttribute(ItemAttribute.Minimum, 6);

                // save splitter
                Item = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                Item.Title = new AdvObjectPart(User.Title(Titles.Save));
                Item.Action = new ActionResult("/Save/");
                Item.Class.Append(PlatformClass.Button);
                Item.Class.Append("sp-btn-save");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Submit);
                Item.AddAttribute(ItemAttribute.ResultPlacementId, "divMessage");

                // Message splitter
                AdvObjectItem MessageItem = Form.Items.Add("divMessage", ComponentType.Page);

                // BaseDetail is passed on to Compile as well as being used for the field values.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
            }
        }

        // save the State form
        private static ActionResult SaveState(AdvUser User,
                                              RunOption RunOption,
                                              Parameters BaseDetail)
        {
            // The whole posted list becomes a ProgramState for ProgramStateHandler.Save, and the
            // form's hidden ProgramStateId travels with it.
            SqlResult Result = ProgramStateHandler.Save(User, RunOption, new ProgramState(BaseDetail.GetList()));

            if (Result.ResultType == ResultType.Successful)
            {
                // On success a notice is followed by ShowPage, which reloads the list at BaseUrl
                // as resolved through User.GetUrl.
                return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Permissions),
                           User.Message(Messages.SaveSuccess), string.Empty).Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl), string.Empty)
                );
            }
            // Otherwise a warning shows the message for the result type.
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), User.Message(Code.Message(Result.ResultType)), string.Empty);
        }

        // Edit the State form
        private static ActionResult EditState(AdvUser User,
                                              RunOption RunOption,
                                              Parameters BaseDetail,
                                              int ProgramStateId)
        {
            // The row is loaded by ProgramStateId only and read inside the using block, so
            // FromState gets its values before Data is disposed.
            using (AdvData Data = ProgramStateHandler.Load(User, RunOption, ProgramStateId))
            {
                ActionResult Result;

                // A missing row replaces the form with an InvalidRecord note, but the page and its
                // Back link are still drawn.
                if (Data.Read())
                    Result = FromState(User, RunOption, Data.RowToDetail());
                else
                    Result = UltraPage.ShowNote(User, RunOption, ResultType.BadRequest, Titles.Invalid,
                                                Messages.InvalidRecord, new Enum[] { Suggestions.Check }, string.Empty, string.Empty);

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Item;

                    // _back
                    Item = PageLinks.Items.Add("Back", ComponentType.Button);
                    Item.Action = new ActionResult(BaseUrl);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageState", Result, "State.png", string.Empty, string.Empty, PageLinks, BaseDetail);
                }
            }
        }

        // Delete the State object
        private static ActionResult Delete(AdvUser User,
                                           RunOption RunOption,
                                           Parameters BaseDetail,
                                           int ProgramId,
                                           int ProgramStateId)
        {
            using (SqlOption SQLOption = new SqlOption(SqlSource.Default))
            {
                // Without Confirm, the confirmation form below is drawn. With it, CheckBoolean
                // decides between deleting and returning Canceled.
                if (BaseDetail["Confirm"] != null)
                {
                    if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                    {
                        // Deletion is by ProgramStateId alone; the ProgramId argument only goes
                        // into the confirmation form.
                        SqlResult Result = ProgramStateHandler.Delete(User, RunOption, ProgramStateId);

                        // Success shows the SaveSuccess message and reloads the list from BaseUrl.
                        if (Result.ResultType == ResultType.Successful)
                            return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.Permissions), 
                                       User.Message(Messages.SaveSuccess), string.Empty).Append(JavaScript.ShowPage(BaseUrl, string.Empty)
                            );
                        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), 
                                                     User.Message(Code.Message(Result.ResultType)), string.Empty);
                    }
                    return new ActionResult(User.Message(Messages.Canceled));
                }

                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                {
                    Page.Items = new AdvObjectItems();

                    AdvObjectItem Form = Page.Items.Add("From", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = new ActionResult(BaseUrl);

                    AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Hidden);
                    // Confirm carries True, so the resubmitted form passes CheckBoolean.
                    Confirm.Value = new ActionResult("True");

                    AdvObjectItem ProgramIdItem = Form.Items.Add("ProgramId", ComponentType.Hidden);
                    ProgramIdItem.Value = new ActionResult(ProgramId.ToString());

                    AdvObjectItem ProgramStateIdItem = Form.Items.Add("ProgramStateId", ComponentType.Hidden);
                    ProgramStateIdItem.Value = new ActionResult(ProgramStateId.ToString());

                    AdvObjectItem Button = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit); // Delete button
                    Button.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    // The button's /Delete/ action, together with the hidden ProgramStateId, lets
                    // Draw route the second pass back here.
                    Button.Action = new ActionResult("/Delete/");
                    Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Submit);
                    Button.AddAttribute(ItemAttribute.ResultPlacementId, "Message");

                    // _message
                    AdvObjectItem MessageItem = Form.Items.Add("Message", ComponentType.Page);

                    // Compiled with an empty JsonObject instead of the request values.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
                }
            }
        }
    }
