/*
 * Serves the admin pages for the events attached to an object option item. One entry point reads
 * the action from the request URL and routes it to a list, an entry form, a save, an edit or a
 * two-step delete. Show puts both halves on one page: the Search list goes in the EventOther panel
 * and the Enter form in the EventValue panel. Edit reuses Enter by passing it the stored record as
 * parameters, so the form's field names must match the record's keys. Save and Delete run the
 * search URL again into EventOther so the list refreshes after a change.
 */
using System;

using SmartPlatform;
using SmartPlatform.Objects;
using SmartPlatform.Security;


using Microsoft.SqlServer.TransactSql.ScriptDom;

    class ObjectOptionEvent
    {
        /// <summary>
        /// Route prefix shared by every URL this class builds and by the action lookups in Draw.
        /// Changing it moves the edit, delete, search, enter and save links together.
        /// </summary>
        static string BaseUrl = "/admin/object/option/item/event/";

        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId)
        {
            int EventId;
            // The action is taken from the request against the user's form of BaseUrl. An empty
            // action (the bare route) renders the full page. The four named actions here need no
            // event id.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), User.GetUrl(RunOption, BaseUrl)))
            {
                case "":
                    return Show(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);
                case "search":
                    return Search(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);
                case "enter":
                    return Enter(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);
                case "save":
                    return Save(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);
                default:
                    // Edit and delete act on one event, so they are reached only when
                    // ObjectOptionEventId is present and parses as an int. A value such as "abc"
                    // falls through to the unavailable-item note instead.
                    if (!BaseDetail.IsNullOrEmpty("ObjectOptionEventId") && int.TryParse(BaseDetail["ObjectOptionEventId"].ToString(), out EventId))
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case "edit":
                                return Edit(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId, EventId);
                            case "delete":
                                return Delete(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId, EventId);
                            default:
                                // Any other action with a valid id, such as a mistyped segment,
                                // returns a plain not-found message rather than a page.
                                return new ActionResult(User.Message(Messages.NotFindAnyItem));
                        }
                    else
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.InformationAccess, Titles.ItemLink,
                                                    Messages.UnAvailableDataItem, new Enum[] { Suggestions.InCorrigible }, "", "");
                    }
            }
        }

        /// <summary>
        /// Builds the two-panel page. The left toggle side holds the event list and the right side
        /// holds the entry form. Both are rendered now and embedded as values, so the first
        /// response is complete without further requests.
        /// </summary>
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Container, HtmlDivisionType.DivisionBox))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append(PlatformClass.Clear);

                AdvObjectItem Toggle = Page.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.ToggleIcon);
                Toggle.Items = new AdvObjectItems();

                AdvObjectItem ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.Container, HtmlDivisionType.DivisionBox);
                ToggleLeft.Items = new AdvObjectItems();

                AdvObjectItem EventOther = ToggleLeft.Items.Add("EventOther", SystemElementType.Result);
                EventOther.Title = new AdvObjectPart(User.Title(Titles.Options));
                // The panel name EventOther is the target that Save and Delete pass to ShowRun to
                // reload this list after a change.
                EventOther.Value = Search(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);

                AdvObjectItem ToggleRight = Toggle.Items.Add("ToggleRight", ComponentType.Container);
                ToggleRight.Items = new AdvObjectItems();

                AdvObjectItem EventValue = ToggleRight.Items.Add("EventValue", ComponentType.Container);
                EventValue.Items = new AdvObjectItems();
                // Renders a form from the current request parameters, so a plain visit shows an
                // empty form. The New button and the list's edit links use the divEventValue
                // target for their responses.
                EventValue.Value = Enter(User, RunOption, BaseDetail, ObjectId, ObjectOptionId, ObjectOptionItemId);

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    // Back points one level above BaseUrl, leaving the event screen for its parent
                    // page.
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    Back.Title = new AdvObjectPart(User.Title(Titles.Return));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // PageLinks is passed to ShowPage separately from the compiled Page, so the
                    // Back button is handed over apart from the body. It is disposed only after
                    // ShowPage returns.
                    return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl), "ComponentItemEvent",
                                                                               ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()),
                                                                               "", "", "", PageLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Builds the create/edit form and returns only its compiled markup. This lets it serve
        /// both as a panel inside Show and as the full response for the enter action and for Edit.
        /// Every input takes its first value from BaseDetail. That is the raw request for a new
        /// event and the loaded record when called from Edit.
        /// </summary>
        public static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Container))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                // The form posts back to BaseUrl and writes server replies into divMessage, which
                // is declared further down inside the same form.
                Form.Action = new ActionResult(BaseUrl);
                Form.Class.Append(PlatformClass.Form);
                Form.AddAttribute(ItemAttribute.Div, "divMessage");

                // The event id is filled only when one is supplied. A new event posts this field
                // empty, while an edited one carries its id back so the event can be identified.
                AdvObjectItem ObjectOptionEventId = Form.Items.Add("ObjectOptionEventId", ComponentType.Hidden);
                if (BaseDetail["ObjectOptionEventId"] != null)
                    ObjectOptionEventId.Value = new ActionResult(BaseDetail["ObjectOptionEventId"].ToString());

                // The three parent ids come from the method arguments, not from BaseDetail. An
                // edited record therefore keeps the option context of the current URL.
                AdvObjectItem ObjectOptionItemId_HI = Form.Items.Add("ObjectOptionItemId", ComponentType.Hidden);
                ObjectOptionItemId_HI.Value = new ActionResult(  ObjectOptionItemId.ToString() );

                AdvObjectItem ObjectOptionId_HI = Form.Items.Add("ObjectOptionId", ComponentType.Hidden);
                ObjectOptionId_HI.Value = new ActionResult(ObjectOptionId.ToString());

                AdvObjectItem ObjectId_HI = Form.Items.Add("ObjectId", ComponentType.Hidden);
                ObjectId_HI.Value = new ActionResult(ObjectId.ToString());

                AdvObjectItem EventType = Form.Items.Add("EventType", ComponentType.Combo);
                EventType.Title = new AdvObjectPart(User.Title(Titles.OptionType));
                if (BaseDetail["EventType"] != null)
                    EventType.Value = new ActionResult(BaseDetail["EventType"].ToString());
                // Choices are generated from the ObjectOptionType enum. The selection is set only
                // when the request or record provides a value.
                EventType.Data = UltraData.Create(User, RunOption, typeof(ObjectOptionType));
                EventType.AddAttribute(ItemAttribute.Levels, 4);

                AdvObjectItem EventStructure = Form.Items.Add("EventStructure", ComponentType.Combo);
                EventStructure.Title = new AdvObjectPart(User.Title(Titles.EventStructure));
                if (BaseDetail["EventStructure"] != null)
                    EventStructure.Value = new ActionResult(BaseDetail["EventStructure"].ToString());
                EventStructure.Data = UltraData.Create(User, RunOption, typeof(ObjectOptionStructure));
                EventStructure.AddAttribute(ItemAttribute.Levels, 4);

                AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();
                Buttons.AddAttribute(ItemAttribute.Levels, 4);

                AdvObjectItem EventSave = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                EventSave.Class.Append(PlatformClass.Button);
                EventSave.Class.Append("sp-btn-save");
                // The submit button carries /Save/ as its action, the segment that Draw routes to
                // Save.
                EventSave.Action = new ActionResult("/Save/");
                EventSave.AddAttribute(ItemAttribute.Div, "divMessage");
                EventSave.AddAttribute(ItemAttribute.Type, Ultra_Type.Action);
                EventSave.Title = new AdvObjectPart("[Language.Save]");
                EventSave.AddAttribute(ItemAttribute.Levels, 4);

                AdvObjectItem EventNew = Buttons.Items.Add("new", ComponentType.Button, HtmlButtonType.Button);
                EventNew.Title = new AdvObjectPart("[Language.New]");
                EventNew.Class.Append(PlatformClass.Button);
                EventNew.Class.Append("sp-btn-new");
                // New loads the enter action with only the three parent ids, so no event id or
                // field value carries over. The form comes back blank, with a freshly generated
                // code, inside divEventValue.
                EventNew.Action = User.CreateUrl(RunOption,BaseUrl, "/Enter/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ObjectOptionItemId=" + ObjectOptionItemId.ToString() );
                EventNew.AddAttribute(ItemAttribute.Div, "divEventValue");
                EventNew.AddAttribute(ItemAttribute.Type, Ultra_Type.Action);

                AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Container);

                AdvObjectItem EventName = Form.Items.Add("EventName", ComponentType.Text);
                EventName.Class.Append("sp-html");
                EventName.Value = new ActionResult(BaseDetail.Get("EventName"));
                EventName.Title = new AdvObjectPart( User.Title(Titles.Name) );
                EventName.AddAttribute(ItemAttribute.Levels, 4);
                EventName.Items = new AdvObjectItems();

                AdvObjectItem EventButton = EventName.Items.Add("EventButton", ComponentType.Button, HtmlButtonType.Button);
                EventButton.Title = new AdvObjectPart("...");
                // Opens the name wizard as a window with width and height of .6, passing
                // Result=OptionName in its query string.
                EventButton.Action = User.CreateUrl(RunOption,"/admin/studio/design/wizard/name/?Result=OptionName");
                EventButton.AddAttribute(ItemAttribute.Type, Ultra_Type.Window);
                EventButton.AddAttribute(ItemAttribute.Width, .6D);
                EventButton.AddAttribute(ItemAttribute.Height, .6D);

                AdvObjectItem EventRule = Form.Items.Add("EventRule", ComponentType.Combo);
                EventRule.Value = new ActionResult(BaseDetail.Get("EventRule"));
                // Rules are loaded for the current program and this ObjectOptionId, so the list
                // depends on the option in the URL and not on the stored record.
                EventRule.Data = ObjectRuleHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId, ObjectOptionId);
                EventRule.AddAttribute(ItemAttribute.Levels, 4);

                AdvObjectItem EventCode = Form.Items.Add("EventCode", ComponentType.Text);
                EventCode.Title = new AdvObjectPart(User.Title(Titles.Code));
                EventCode.Class.Append("sp-html");
                // An existing code is kept; otherwise a new GUID is generated. Every unsaved form
                // therefore already has a code, and each press of New yields a different one.
                if (!BaseDetail.IsNullOrEmpty("EventCode"))
                    EventCode.Value = new ActionResult(BaseDetail.Get("EventCode"));
                else
                    EventCode.Value = new ActionResult(Code.GetGuid());
                EventCode.AddAttribute(ItemAttribute.Levels, 4);
                EventCode.Items = new AdvObjectItems();

                AdvObjectItem CodeGen = EventCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Button);
                CodeGen.Title = new AdvObjectPart("...");
                // CodeGen requests another GUID from the platform route and sends the response to
                // the EventCode target, the name of the field above.
                CodeGen.Action = new ActionResult("/platform/guid/?result=OptionCode");
                CodeGen.AddAttribute(ItemAttribute.Type, Ultra_Type.Action);
                CodeGen.AddAttribute(ItemAttribute.Div, "EventCode");


                AdvObjectItem EventDebug = Form.Items.Add("EventDebug", ComponentType.CheckBox);
                EventDebug.Value = new ActionResult(BaseDetail.Get("EventDebug"));
                EventDebug.Title = new AdvObjectPart(User.Title(Titles.Debug));
                EventDebug.AddAttribute(ItemAttribute.Levels, 4);

                AdvObjectItem EventSecure = Form.Items.Add("EventSecure", ComponentType.CheckBox);
                EventSecure.Value = new ActionResult(BaseDetail.Get("EventSecure"));
                EventSecure.Title = new AdvObjectPart(User.Title(Titles.Hash));
                EventSecure.AddAttribute(ItemAttribute.Levels, 4);

                AdvObjectItem EventLog = Form.Items.Add("EventLog", ComponentType.CheckBox);
                EventLog.Value = new ActionResult(BaseDetail.Get("EventLog"));
                EventLog.Title = new AdvObjectPart(User.Title(Titles.Log));
                EventLog.AddAttribute(ItemAttribute.Levels, 4);

                AdvObjectItem EventNote = Form.Items.Add("EventNote", ComponentType.Text);
                EventNote.Title = new AdvObjectPart(User.Title(Titles.Note));
                EventNote.Class.Append("sp-html");
                EventNote.Value = new ActionResult(BaseDetail.Get("EventNote"));
                // ItemIsCompiled is set to false only here and on EventValue below, the two
                // free-text fields in this form.
                EventNote.ItemIsCompiled = false;

                AdvObjectItem EventValue = null;
                // The HTML editor is used only when a business context exists and enables it. A
                // null business, or one without the option, gets a plain memo instead.
                if ((User.Business(RunOption) != null) && User.Business(RunOption).Option.HtmlEditor)
                    EventValue = Form.Items.Add("EventValue", ComponentType.Html, HtmlEditorType.Full);
                else
                    EventValue = Form.Items.Add("EventValue", ComponentType.Memo);

                EventValue.Value = new ActionResult(BaseDetail.Get("EventValue"));
                EventValue.Class.Append("sp-html");
                EventValue.Class.Append("sp-ht-5");
                EventValue.ItemIsCompiled = false;

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// Lists the events of one option item as a section bound to the loaded rows. The bracketed
        /// tokens in the title and URLs, such as [EventName] and [ObjectOptionEventId], carry
        /// per-row values into each rendered link. Both Show and Draw's search action call this
        /// method.
        /// </summary>
        static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId)
        {
            using (SqlOption SubOption = new SqlOption(SqlSource.ProgramDatabase))
            using (AdvData Data = ObjectOptionEventHandler.Loads(User, RunOption, ObjectOptionItemId))
            using (AdvObjectItem SearchResult = new AdvObjectItem("SearchResult", ComponentType.Container))
            {
                SearchResult.Class.Append("sp-r sp-html");
                SearchResult.Items = new AdvObjectItems();

                AdvObjectItem Section = SearchResult.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                Section.Data = Data;
                Section.AddAttribute(ItemAttribute.Class, HtmlSectionType.TitleRow.ToString());

                AdvObjectItem Link = Section.Items.Add("Link", SystemElementType.Link);
                Link.Image = User.CreateIcon(RunOption,"/images/Option/other.png");
                Link.Title = new AdvObjectPart("[EventName]");
                Link.Items = new AdvObjectItems();
                // For a row with ObjectOptionEventId 12 under ids 3, 5 and 7, the link becomes
                // .../edit/?ObjectId=3&ObjectOptionId=5&ObjectOptionItemId=7&ObjectOptionEventId=12.
                // That request passes Draw's id check, and the edit form loads into divEventValue.
                Link.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString()  + "&ObjectOptionItemId=" + ObjectOptionItemId.ToString() + "&ObjectOptionEventId=[ObjectOptionEventId]");
                Link.AddAttribute(ItemAttribute.Type, Ultra_Type.Action);
                Link.AddAttribute(ItemAttribute.Div, "divEventValue");

                AdvObjectItem delete = Link.Items.Add("delete", ComponentType.Menu);
                delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ObjectOptionItemId=" + ObjectOptionItemId.ToString() + "&ObjectOptionEventId=[ObjectOptionEventId]");
                delete.Title = new AdvObjectPart(User.Title(Titles.Remove));
                delete.Image = User.CreateIcon(RunOption, "/object/delete.png");
                // Delete opens as a window, because the first delete request returns a
                // confirmation form rather than deleting anything.
                delete.AddAttribute(ItemAttribute.Type, Ultra_Type.Window);


                return ElementCompiler.Compile(User, RunOption, SearchResult, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// Loads one event and, when it is found, renders it through Enter by wrapping the record
        /// in Parameters. If the record has no fields, a bad-request warning is shown instead.
        /// </summary>
        public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId, int ObjectOptionEventId)
        {
            using (JsonList Item = ObjectOptionEventHandler.Load(User, RunOption, ObjectOptionEventId).ToDetailByRead())
                if (Item.Count != 0)
                {
                    return Enter(User, RunOption, new Parameters(Item), ObjectId, ObjectOptionId, ObjectOptionItemId);
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Warning), User.Message(Messages.BadRequest), "");
                }
        }

        public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId)
        {
            // The event is built from every posted field. Its ObjectOptionId is then set to the id
            // from the URL, so the saved event belongs to that option whatever was posted.
            using (AdvObjectOptionEvent ObjectOptionEvent = new AdvObjectOptionEvent(User, RunOption, BaseDetail.GetList()))
            {
                ObjectOptionEvent.ObjectOptionId = ObjectOptionId;
                SqlResult Result = ObjectOptionEventHandler.Save(User, RunOption, ObjectOptionEvent);
                // A failed save shows the handler's Note twice: as inline text and in a warning
                // notice. The null-conditional ToString means a null notice adds nothing to the
                // text rather than throwing.
                if (Result.ResultType == ResultType.Successfull)
                {
                    // A successful save must also report a positive ResultId. Success with 0 or
                    // less is shown as incompatible data, and the list is not refreshed.
                    if( Result.ResultId > 0)
                        return BaseStudio.RenewNotice(User, RunOption, ObjectOptionId, User.Message(Messages.SavedSuccessfully)).Append(JavaScript.ShowRun(UltraUrl.Combine(BaseUrl, "/search/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ObjectOptionItemId=" + ObjectOptionItemId.ToString()), "EventOther"));
                    else
                        return new ActionResult(User.Message(Messages.DataIsNotCompatible) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Warning), User.Message(Messages.DataIsNotCompatible), "")?.ToString());
                }
                else
                    return new ActionResult(Result.Note + JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Warning), Result.Note, "")?.ToString());
            }
        }

        /// <summary>
        /// Deletes in two requests. Without Confirm it returns a small form that posts every id
        /// plus Confirm=True back to BaseUrl with /Delete/. That second request passes Draw's id
        /// check, reaches this method again and performs the delete. Permission is checked first on
        /// both requests.
        /// </summary>
        public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId, int ObjectOptionItemId, int ObjectOptionEventId)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Delete))
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "DeleteObject",
                                      User.Title(Titles.Removing), User.Message(Messages.PermissionToDeleteIsNotAvailable));
            else if (Code.CheckBoolean(BaseDetail.Get("Confirm")))
            {
                // On failure, the alert text is the message mapped from the result's ResultType.
                SqlResult Result = ObjectOptionEventHandler.Delete(User, RunOption, ObjectOptionEventId);
                if (Result.ResultType == ResultType.Successfull)
                {
                    // When the request carries ReturnURL, only "1" is returned. Otherwise the code
                    // chains the notice, a reload of the EventOther list and closing the
                    // confirmation dialog.
                    if (BaseDetail["ReturnURL"] != null)
                        return new ActionResult("1");
                    else
                        return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.DeletedSuccessfully)).Append(JavaScript.ShowRun(UltraUrl.Combine(BaseUrl, "/search/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=" + ObjectOptionId.ToString() + "&ObjectOptionItemId=" + ObjectOptionItemId.ToString()), "EventOther")).Append(JavaScript.CloseDialog("-1"));
                }
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.Alert), User.Message(Code.Message(Result.ResultType)), "");
            }
            else
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Container))
                {
                    Page.Items = new AdvObjectItems();

                    AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);

                    AdvObjectItem ObjectId_HI = Form.Items.Add("ObjectId", ComponentType.Hidden);
                    ObjectId_HI.Value = new ActionResult(ObjectId.ToString());

                    AdvObjectItem ObjectOptionId_HI = Form.Items.Add("ObjectOptionId", ComponentType.Hidden);
                    ObjectOptionId_HI.Value = new ActionResult(ObjectOptionId.ToString());

                    AdvObjectItem ObjectOptionItemId_HI = Form.Items.Add("ObjectOptionItemId", ComponentType.Hidden);
                    ObjectOptionItemId_HI.Value = new ActionResult(ObjectOptionItemId.ToString());

                    AdvObjectItem ObjectOptionEventId_HI = Form.Items.Add("ObjectOptionEventId", ComponentType.Hidden);
                    ObjectOptionEventId_HI.Value = new ActionResult(ObjectOptionEventId.ToString());

                    AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Hidden);
                    // Confirm is posted as the string True, which is what the CheckBoolean test
                    // above reads on the second request.
                    Confirm.Value = new ActionResult("True");

                    AdvObjectItem Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                    Delete.Title = new AdvObjectPart(User.Title(Titles.Remove));
                    Delete.Action = new ActionResult("/Delete/");
                    Delete.Class.Append(PlatformClass.Button);
                    Delete.Class.Append(PlatformClass.Delete);
                    Delete.AddAttribute(ItemAttribute.Type, Ultra_Type.Action);
                    // The delete result is written into the Message container declared just below
                    // the button.
                    Delete.AddAttribute(ItemAttribute.Div, "Message");

                    AdvObjectItem Message = Form.Items.Add("Message", ComponentType.Container);
                    Message.Class.Append(PlatformClass.Generality);

                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
        }
    }
