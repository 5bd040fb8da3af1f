/// <summary>
/// Handles requests for the events attached to one component item. It picks a handler from the
/// request's action type and builds each screen as a tree of AdvObjectItem nodes, which
/// ElementCompiler turns into the result. Show wraps Search in a page that has a Back link. Search
/// places the event list from ShowEvents on the left of a toggle and the entry form from Enter in a
/// tab panel on the right. Links in the list lead back through Draw to Edit, which refills Enter
/// from the stored row, or to Delete. Save and a successful Delete both reload the page and close
/// the dialog.
/// </summary>
internal static class ComponentEvents
{
    static string BaseUrl = "/admin/studio/component/item/event/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId, int ObjectElementItemId)
    {
        // Assigned only in the default branch, once the posted event id parses; Edit and Delete
        // cannot be reached without it.
        int ObjectElementEventId;
        // The action is resolved against the user-prefixed form of BaseUrl. An empty action gives
        // the full page, "show" gives only the Search body, "enter" gives a blank form and "save"
        // persists the posted form.
        switch (Code.GetActionType(User, RunOption, ((JsonList)BaseDetail.GetList()), User.GetUrl(RunOption, BaseUrl)))
        {
            case "":
                return Show(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId);
            case "show":
                return Search(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId);
            case "enter":
                return Enter(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId);
            case "save":
                return Save(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId);
            default:
                // Any other action needs an event id that is present and parses as an int; for
                // example ObjectElementEventId="abc" fails TryParse and falls to the "command not
                // given" note.
                if ((BaseDetail.IsNullOrEmpty("ObjectElementEventId") == false) && Int32.TryParse(BaseDetail["ObjectElementEventId"].ToString(), out ObjectElementEventId))
                {
                    // Edit and delete are matched here, only after the event id is known.
                    switch (Code.GetActionType(User, RunOption, ((JsonList)BaseDetail.GetList()), BaseUrl))
                    {
                        case "edit":
                            return Edit(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId, ObjectElementEventId);
                        case "delete":
                            return Delete(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId, ObjectElementEventId);
                        default:
                            // A valid event id with an unknown action returns only the plain
                            // "command not found" message.
                            return new ActionResult(User.Message(Messages.CommandNotFound));
                    }
                }
                else
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.Notice, Titles.Command, Messages.CommandIsNotGiven, [Suggestions.DebugBusiness], "", "");
                }
        }
    }

    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId, int ObjectElementItemId)
    {
        // This node is only the bar of page links handed to ShowPage; the main content comes from
        // Search.
        using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.UserInterface))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Back = Page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
            // The Back target is the parent of BaseUrl, one level up from the event screens.
            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            // Show renders the same Search body that the "show" action returns bare; Show only
            // adds the page frame and the Back link.
            return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl), "ComponentItemEvent", Search(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId), "", "", "", Page, BaseDetail);
        }
    }

    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId, int ObjectElementItemId)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Box, HtmlDivisionType.Normal))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append(PlatformClass.tab_panel);
            // The toggle splits the screen into a left pane for the existing events and a right
            // pane for the form.
            AdvObjectItem Toggle = Page.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.Left);
            Toggle.Items = new AdvObjectItems();
            AdvObjectItem ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.Box, HtmlDivisionType.Normal);
            ToggleLeft.Items = new AdvObjectItems();
            AdvObjectItem ShowOptions = ToggleLeft.Items.Add("EventOther", ComponentType.Box);
            // The event list is compiled on its own by ShowEvents, and its result is stored as
            // this box's value.
            ShowOptions.Value = ShowEvents(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId);
            AdvObjectItem ToggleRight = Toggle.Items.Add("ToggleRight", ComponentType.Box);
            ToggleRight.Items = new AdvObjectItems();
            AdvObjectItem Tabpanel = ToggleRight.Items.Add("EventValue", SystemElementType.TabPanel);
            Tabpanel.Title = new AdvObjectPart(User.Title(Titles.Event));
            Tabpanel.Items = new AdvObjectItems();
            // Enter receives the current request values, so fields the request already carries
            // appear in the form; on a first visit it is effectively a form for a new event.
            Tabpanel.Value = Enter(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    public static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId, int ObjectElementItemId)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Box))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            // The form posts to BaseUrl, and Draw dispatches the post by its action; the Save
            // button below supplies "/Save/", which reaches Save.
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.sp_f_frame);
            Form.AddAttribute(ItemAttribute.Target, "divMessage");
            AdvObjectItem ObjectElementEventId = Form.Items.Add("ObjectElementEventId", ComponentType.Hidden);
            // The hidden event id is filled only when the details carry one, as they do when Edit
            // passes a loaded row; for a new event it stays empty.
            if (BaseDetail["ObjectElementEventId"] != null)
            {
                ObjectElementEventId.Value = new ActionResult(BaseDetail["ObjectElementEventId"].ToString());
            }
            AdvObjectItem ObjectElementItemId1 = Form.Items.Add("ObjectElementItemId", ComponentType.Hidden);
            // The element and item ids always come from the method arguments, so they travel with
            // every post, whether new or edited.
            ObjectElementItemId1.Value = new ActionResult(ObjectElementItemId.ToString());
            AdvObjectItem ObjectElementId1 = Form.Items.Add("ObjectElementId", ComponentType.Hidden);
            ObjectElementId1.Value = new ActionResult(ObjectElementId.ToString());
            AdvObjectItem EventType = Form.Items.Add("EventType", ComponentType.List);
            EventType.Title = new AdvObjectPart(User.Title(Titles.Type));
            if (BaseDetail["EventType"] != null)
            {
                EventType.Value = new ActionResult(BaseDetail["EventType"].ToString());
            }
            // The type and structure choices are generated from the ObjectOptionType and
            // ObjectOptionStructure enums, not from stored data.
            EventType.Data = UltraData.Create(User, RunOption, typeof(ObjectOptionType));
            EventType.AddAttribute(ItemAttribute.Size, 4);
            AdvObjectItem EventStructure = Form.Items.Add("EventStructure", ComponentType.List);
            EventStructure.Title = new AdvObjectPart(User.Title(Titles.Structure));
            if (BaseDetail["EventStructure"] != null)
            {
                EventStructure.Value = new ActionResult(BaseDetail["EventStructure"].ToString());
            }
            EventStructure.Data = UltraData.Create(User, RunOption, typeof(ObjectOptionStructure));
            EventStructure.AddAttribute(ItemAttribute.Size, 4);
            AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.HButtonPanel);
            Buttons.Items = new AdvObjectItems();
            Buttons.AddAttribute(ItemAttribute.Size, 4);
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Class.Append(PlatformClass.sp_bt);
            Save.Class.Append("sp-btn-save");
            // Submitting posts the whole form, and the result is written into divMessage, which is
            // declared further down in the same form.
            Save.Action = new ActionResult("/Save/");
            Save.AddAttribute(ItemAttribute.Target, "divMessage");
            Save.AddAttribute(ItemAttribute.Complete, Ultra_Type.One);
            Save.Title = new AdvObjectPart("[Language.Save]");
            Save.AddAttribute(ItemAttribute.Size, 4);
            AdvObjectItem New = Buttons.Items.Add("new", ComponentType.Button, HtmlButtonType.Normal);
            New.Title = new AdvObjectPart("[Language.New]");
            New.Class.Append(PlatformClass.sp_bt);
            New.Class.Append("sp-btn-new");
            // The New button reloads a blank Enter form into divEventValue. The bracketed names in
            // its query are written literally and are not filled by this method.
            New.Action = User.CreateUrl(RunOption, BaseUrl, "/Enter/?ObjectElementId=[ObjectElementId]&ObjectElementItemId=[ObjectElementItemId]");
            New.AddAttribute(ItemAttribute.Target, "divEventValue");
            New.AddAttribute(ItemAttribute.Complete, Ultra_Type.One);
            AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Box);
            AdvObjectItem txtEventName = Form.Items.Add("EventName", ComponentType.Text);
            txtEventName.Class.Append("sp-html");
            txtEventName.Value = new ActionResult(BaseDetail.Get("EventName"));
            txtEventName.Title = new AdvObjectPart(User.Title(Titles.Name));
            txtEventName.AddAttribute(ItemAttribute.Size, 4);
            txtEventName.Items = new AdvObjectItems();
            AdvObjectItem SelectFile = txtEventName.Items.Add("EventButton", ComponentType.Button, HtmlButtonType.Normal);
            SelectFile.Title = new AdvObjectPart("...");
            SelectFile.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/name/?Result=OptionName");
            SelectFile.AddAttribute(ItemAttribute.Complete, Ultra_Type.Two);
            SelectFile.AddAttribute(ItemAttribute.SizeX, 0.6);
            SelectFile.AddAttribute(ItemAttribute.SizeY, 0.6);
            AdvObjectItem EventRule = Form.Items.Add("EventRule", ComponentType.List);
            EventRule.Value = new ActionResult(BaseDetail.Get("EventRule"));
            // The rule choices are loaded for the current program and this element, so different
            // elements offer different rules.
            EventRule.Data = ObjectRuleHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId, ObjectElementId);
            EventRule.AddAttribute(ItemAttribute.Size, 4);
            AdvObjectItem EventCode = Form.Items.Add("EventCode", ComponentType.Text);
            EventCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            EventCode.Class.Append("sp-html");
            // A missing or empty EventCode is prefilled with a value from Code.GetGuid, so a new
            // event starts with a code while an edited one keeps its stored code.
            if (!BaseDetail.IsNullOrEmpty("EventCode"))
            {
                EventCode.Value = new ActionResult(BaseDetail.Get("EventCode"));
            }
            else
            {
                EventCode.Value = new ActionResult(Code.GetGuid(0));
            }
            EventCode.AddAttribute(ItemAttribute.Size, 4);
            EventCode.Items = new AdvObjectItems();
            AdvObjectItem CodeGen = EventCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Normal);
            CodeGen.Title = new AdvObjectPart("...");
            // The "..." button asks the platform guid page for a new value and sends its result
            // into the EventCode field, replacing the code in place.
            CodeGen.Action = new ActionResult("/platform/guid/?result=OptionCode");
            CodeGen.AddAttribute(ItemAttribute.Complete, Ultra_Type.One);
            CodeGen.AddAttribute(ItemAttribute.Target, "EventCode");
            AdvObjectItem EventDebug = Form.Items.Add("EventDebug", ComponentType.CheckBox);
            EventDebug.Value = new ActionResult(BaseDetail.Get("EventDebug"));
            EventDebug.Title = new AdvObjectPart(User.Title(Titles.DebugMode));
            EventDebug.AddAttribute(ItemAttribute.Size, 4);
            AdvObjectItem EventSecure = Form.Items.Add("EventSecure", ComponentType.CheckBox);
            EventSecure.Value = new ActionResult(BaseDetail.Get("EventSecure"));
            EventSecure.Title = new AdvObjectPart(User.Title(Titles.EventSecure));
            EventSecure.AddAttribute(ItemAttribute.Size, 4);
            AdvObjectItem EventLog = Form.Items.Add("EventLog", ComponentType.CheckBox);
            EventLog.Value = new ActionResult(BaseDetail.Get("EventLog"));
            EventLog.Title = new AdvObjectPart(User.Title(Titles.Log));
            EventLog.AddAttribute(ItemAttribute.Size, 4);
            AdvObjectItem EventNote = Form.Items.Add("EventNote", ComponentType.Text);
            EventNote.Title = new AdvObjectPart(User.Title(Titles.Note));
            EventNote.Class.Append("sp-html");
            EventNote.Value = new ActionResult(BaseDetail.Get("EventNote"));
            // The note and the event body are both flagged as not compiled, unlike the other
            // fields in this form.
            EventNote.ItemIsCompiled = false;
            AdvObjectItem EventValue;
            // The body uses the HTML editor only when a business exists and its option enables
            // HtmlEditor; a null business or a disabled option both give a plain multi-line box.
            EventValue = User.Business(RunOption) == null || !User.Business(RunOption).Option.HtmlEditor ? Form.Items.Add("EventValue", ComponentType.TextMulti) : Form.Items.Add("EventValue", ComponentType.HtmlEditor, HtmlEditorType.Event);
            EventValue.Value = new ActionResult(BaseDetail.Get("EventValue"));
            EventValue.Class.Append("sp-html");
            EventValue.Class.Append("sp-ht-5");
            EventValue.ItemIsCompiled = false;

            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    static ActionResult ShowEvents(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId, int ObjectElementItemId)
    {
        // Events are loaded by item id alone, and the data is disposed together with the page when
        // the method returns.
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        using (AdvData Data = ObjectElementEventHandler.Loads(
                        User, RunOption, ObjectElementItemId
        ))
        using (AdvObjectItem Page = new AdvObjectItem("SearchResult", ComponentType.Box))
        {
            Page.Class.Append("sp-r sp-html [ShowClass]");
            Page.Items = new AdvObjectItems();
            AdvObjectItem Partial = Page.Items.Add("Section", ComponentType.DferedContent);
            Partial.Items = new AdvObjectItems();
            // The deferred section is bound to the loaded rows, and its Link child carries
            // bracketed names such as [EventName]; only the element and item ids are fixed when
            // the link is built.
            Partial.Data = Data;
            Partial.AddAttribute(default(ItemAttribute), HtmlSectionType.Normal.ToString());
            AdvObjectItem Link = Partial.Items.Add("Link", SystemElementType.OptionMenu);
            Link.Image = User.CreateIcon(RunOption, "/images/Option/other.png");
            Link.Title = new AdvObjectPart("[EventName]");
            Link.Items = new AdvObjectItems();
            // For element 5 and item 9 the action is
            // "/edit/?ObjectElementId=5&ObjectElementItemId=9&ObjectElementEventId=[ObjectElementEventId]";
            // Draw routes it to Edit once the event id parses, and the form loads into
            // divEventValue.
            Link.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=" + ObjectElementItemId.ToString() + "&ObjectElementEventId=[ObjectElementEventId]");
            Link.AddAttribute(ItemAttribute.Complete, Ultra_Type.One);
            Link.AddAttribute(ItemAttribute.Target, "divEventValue");
            // Delete sits in the option menu of each link, with the same ids in its query, and it
            // reaches Delete through Draw's default branch.
            AdvObjectItem Delete = Link.Items.Add("delete", ComponentType.Link);
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=" + ObjectElementItemId.ToString() + "&ObjectElementEventId=[ObjectElementEventId]");
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Image = User.CreateIcon(RunOption, "/object/delete.png");
            Delete.AddAttribute(ItemAttribute.Complete, Ultra_Type.Two);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId, int ObjectElementItemId, int ObjectElementEventId)
    {
        // The stored event is read by its id and turned into a JsonList of field values; the
        // request's own BaseDetail plays no part in the form that results.
        using (JsonList Detial = ObjectElementEventHandler.Load(
            User, RunOption, ObjectElementEventId
        ).ToDetailByRead())
        {
            // An empty result, meaning no stored row, gives an IO error notice. Otherwise the row
            // is wrapped as Parameters and fed to Enter, so editing uses the same form as
            // creating, only prefilled.
            if (Detial.Count > 0)
            {
                return Enter(User, RunOption, new Parameters(Detial), ObjectElementId, ObjectElementItemId);
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Errors, User.Message(Messages.Error), User.Message(Messages.IOError), "");
            }
        }
    }

    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId, int ObjectElementItemId)
    {
        // The entity is built from the posted values, then the element and item ids are
        // overwritten with the method arguments, so those two posted hidden fields do not decide
        // where the event is stored.
        using (ObjectElementEvent Data = new ObjectElementEvent(User, RunOption, BaseDetail.GetList()))
        {
            Data.ObjectElementId = ObjectElementId;
            Data.ObjectElementItemId = ObjectElementItemId;
            SqlResult Save = ObjectElementEventHandler.Save(
                User, RunOption, Data
            );
            // There are three outcomes: a failed save shows its note text and an error notice; a
            // successful save with ResultId 0 or less shows the NoConnection message; only a
            // positive ResultId refreshes the screen.
            if (Save.ResultType != ResultType.Successful)
            {
                // If ShowNotice returns null, the ?. operator yields null, which concatenates as
                // an empty string, so only Save.Note is returned.
                return new ActionResult(Save.Note + JavaScript.ShowNotice(LogType.Errors, User.Message(Messages.Error), Save.Note, "")?.ToString());
            }
            else if (Save.ResultId <= 0)
            {
                return new ActionResult(User.Message(Messages.NoConnection) + JavaScript.ShowNotice(LogType.SuccessInfo, User.Title(Titles.Successful), User.Message(Messages.NoConnection), "")?.ToString());
            }
            else
                return
                    BaseStudio.RenewNotice(User, RunOption, ObjectElementId, User.Message(Messages.Saved)).
                        Append(JavaScript.ShowPage(BaseUrl + "/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=" + ObjectElementItemId.ToString(), "")).
                        Append(JavaScript.CloseDialog("-1"));
        }
    }

    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectElementId, int ObjectElementItemId, int ObjectElementEventId)
    {
        // Without Save access nothing else runs, and the attempt is logged as a security warning
        // under "DeleteObject".
        if (RunOption.CheckAccess(User, AccessRole.Save) == false)
        {
            return Application.ShowProlog(User, RunOption, LogType.Errors, ResultType.SecurityWarning, "DeleteObject", User.Title(Titles.Result), User.Message(Messages.Prohibited));
        }
        else if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                using (ObjectElementEvent Data = new ObjectElementEvent(User, RunOption, BaseDetail.GetList()))
                {
                    // As in Save, the element and item ids come from the method arguments, not
                    // from the posted fields.
                    Data.ObjectElementId = ObjectElementId;
                    Data.ObjectElementItemId = ObjectElementItemId;
                    SqlResult Delete = ObjectElementEventHandler.Delete(
                        User, RunOption, Data
                    );
                    if (Delete.ResultType == ResultType.Successful)
                    {
                        // When a ReturnURL is posted, the bare text "1" is returned; otherwise the
                        // same refresh chain as Save runs, with an empty notice text.
                        if (BaseDetail["ReturnURL"] != null)
                        {
                            return new ActionResult("1");
                        }
                        else
                        {
                            return BaseStudio.RenewNotice(User, RunOption, ObjectElementId, "").
                                Append(JavaScript.ShowPage(BaseUrl + "/?ObjectElementId=" + ObjectElementId.ToString() + "&ObjectElementItemId=" + ObjectElementItemId.ToString(), "")).
                                Append(JavaScript.CloseDialog("-1"));
                        }
                    }
                    else
                    {
                        // A failed delete is reported with the SuccessInfo log type under a
                        // Warning title, and its text is derived from the result type through
                        // Code.Message.
                        return JavaScript.ShowNotice(LogType.SuccessInfo, User.Message(Messages.Warning), User.Message(Code.Message(Delete.ResultType)), "");
                    }
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.NoDelete));
            }
        }
        else
        {
            // The confirmation form posts Confirm=True back to BaseUrl with the element, item and
            // event ids.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Box))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Form = Page.Items.Add("From", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(BaseUrl);
                AdvObjectItem ObjectElementId1 = Form.Items.Add("ObjectElementId", ComponentType.Hidden);
                ObjectElementId1.Value = new ActionResult(ObjectElementId.ToString());
                AdvObjectItem ObjectElementItemId1 = Form.Items.Add("ObjectElementItemId", ComponentType.Hidden);
                ObjectElementItemId1.Value = new ActionResult(ObjectElementItemId.ToString());
                AdvObjectItem ObjectElementItemId2 = Form.Items.Add("ObjectElementEventId", ComponentType.Hidden);
                ObjectElementItemId2.Value = new ActionResult(ObjectElementEventId.ToString());
                AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Hidden);
                Confirm.Value = new ActionResult("True");
                // Pressing this button posts "/Delete/" with Confirm=True, so the next pass enters
                // the confirmed branch, and its reply is written into the Message box below.
                AdvObjectItem Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Delete.Action = new ActionResult("/Delete/");
                Delete.Class.Append(PlatformClass.sp_bt);
                Delete.Class.Append(PlatformClass.sp_deletebutton);
                Delete.AddAttribute(ItemAttribute.Complete, Ultra_Type.One);
                Delete.AddAttribute(ItemAttribute.Target, "Message");
                AdvObjectItem Message = Form.Items.Add("Message", ComponentType.Box);
                // The form is compiled with an empty JsonObject, so only the values set above are
                // used and no request values feed it.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
            }
        }
    }
}
