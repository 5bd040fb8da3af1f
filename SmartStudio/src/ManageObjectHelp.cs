/*
 * Serves the admin screens for managing the help entries attached to one object, under the
 * /admin/object/help/ URL. Draw reads the action from the request and sends it to the matching
 * page builder or handler. Actions that work on a single entry (edit, delete, detail) only run
 * once ObjectHelpId parses as an integer. Page builders assemble a tree of AdvObjectItem nodes and
 * turn it into output with ElementCompiler.Compile or UltraPage.ShowPage. Save and delete return
 * JavaScript notices that also refresh the help list.
 */
using System;
using Smart;

public static class ManageObjectHelp
{
    /// <summary>
    /// Dispatches in two stages. The actions "", insert, show, save and change need only the object
    /// and program ids. Any other action reaches the second switch, and only when ObjectHelpId is
    /// present and numeric. For example, "edit" with ObjectHelpId=7 calls EditHelp with 7. "edit"
    /// without an id shows the invalid-URL note. An unknown action with a valid id gets the
    /// UrlNotValid message.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        int ObjectHelpId;
        // The action name is resolved against BaseUrl. This works even though BaseUrl is declared
        // further down, because static field initializers run before any static method of the
        // class is called.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);
            case "insert":
                return InsertHelp(User, RunOption, BaseDetail, ProgramId, ObjectId);
            case "show":
                return ShowHelp(User, RunOption, BaseDetail, ProgramId, ObjectId);
            case "save":
                return SaveHelp(User, RunOption, BaseDetail, ObjectId);
            case "change":
                return ChangeType(User, RunOption, BaseDetail, ObjectId);
        }
        if (!BaseDetail.IsNullOrEmpty("ObjectHelpId") && int.TryParse(BaseDetail["ObjectHelpId"].ToString(), out ObjectHelpId))
        {
            // The action is resolved a second time with the same inputs, so the outer and inner
            // switches see the same value.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit":
                    return EditHelp(User, RunOption, BaseDetail, ProgramId, ObjectHelpId);
                case "delete":
                    return DeleteHelp(User, RunOption, BaseDetail, ObjectId, ObjectHelpId);
                case "detail":
                    return DetailHelp(User, RunOption, BaseDetail, ObjectId, ObjectHelpId);
                default:
                    return new ActionResult(User.Message(Messages.UrlNotValid));
            }
        }
        else
        {
            // Reached when no first-stage action matched and ObjectHelpId is missing or not an
            // integer.
            return UltraPage.ShowNote(User, RunOption, ResultType.InvalidUrl, Titles.Invalid, Messages.ChooseMenuItem, new Enum[] { Suggestions.ChooseMenu }, "", "");
        }
    }
    /// <summary>
    /// Builds the full help page. The card list from ShowHelp sits in the divHelpList element, and
    /// a link bar holds Back and Insert buttons. ShowPage then wraps the compiled list together
    /// with that link bar.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvObjectItem ObjectList = new AdvObjectItem("Page", ComponentType.Element))
        {
            ObjectList.Items = new AdvObjectItems();
            AdvObjectItem ItemElement = ObjectList.Items.Add("divHelpList", ComponentType.Element);
            ItemElement.Value = ShowHelp(User, RunOption, BaseDetail, ProgramId, ObjectId);
            using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem ButtonBack = Page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                // Back goes to the object's advanced settings page, not to a help URL.
                ButtonBack.Action = User.CreateUrl(RunOption, "/admin/object/advance/?objectId=" + ObjectId.ToString());
                ButtonBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                ButtonBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The ButtonBack variable is reused for the second button. From here on it is the
                // Insert button, which opens in a studio form at 0.8 of the height and width.
                ButtonBack = Page.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                ButtonBack.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
                ButtonBack.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                ButtonBack.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                ButtonBack.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.StudioForm);
                ButtonBack.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
                ButtonBack.AddAttribute(ItemAttribute.Ultra_Width, 0.8);

                return UltraPage.ShowPage(User, RunOption, BaseUrl, "EnterHelp", ElementCompiler.Compile(User, RunOption, ObjectList, RunOption.DrawOption, BaseDetail.GetList()), "", "EnterHelp", "", Page, BaseDetail);
            }
        }
    }
    private static string BaseUrl = "/admin/object/help/";
    /// <summary>
    /// Builds the card grid of help entries for ObjectId, plus one extra card for adding a new
    /// entry, and compiles it. Show calls it to fill the page body, and Draw calls it directly for
    /// the "show" action.
    /// </summary>
    private static ActionResult ShowHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvObjectItem ObjectList = new AdvObjectItem("Page", ComponentType.Element))
        {
            ObjectList.Items = new AdvObjectItems();

            AdvObjectItem Items = ObjectList.Items.Add("HelpList", ComponentType.Element, HtmlDivisionType.Division);
            Items.Items = new AdvObjectItems();
            AdvObjectItem Section = Items.Items.Add("Section", ComponentType.Section, HtmlSectionType.Section);
            Section.Items = new AdvObjectItems();
            // The help rows loaded for this object are attached to the section as its data. The
            // card defined below is built once, with bracketed field names in place of values.
            Section.Data = ObjectHelpHandler.Loads(User, RunOption, ObjectId.ToString());

            AdvObjectItem Container = Section.Items.Add("Container", ComponentType.Element, HtmlCardType.Container);
            Container.Items = new AdvObjectItems();
            Container.Class.Append("sp-c-3");

            AdvObjectItem Card = Container.Items.Add("Card", ComponentType.Card, HtmlCardType.Card);
            Card.Image = User.CreateIcon(RunOption, "/object/business.png");
            // The bracketed names such as [ProgramId] and [ObjectHelpId] stay literal in this
            // method. They match the help field names that DetailHelp and the edit and delete
            // links use.
            Card.AddAttribute(ItemAttribute.Ultra_Url, UltraUrl.Combine(BaseUrl, "/detail/?ProgramId=[ProgramId]&ObjectHelpId=[ObjectHelpId]"));
            Card.Image = User.CreateIcon(RunOption, "/object/[HelpImage]");
            Card.Title = new AdvObjectPart();
            Card.Title.Items = new AdvObjectItems();

            ObjectItem Part = Card.Title.Items.Add("Label", ComponentType.Label);
            Part.Value = new ActionResult("[HelpTitle]");

            Card.Footer = new AdvObjectPart();
            Card.Footer.Items = new AdvObjectItems();

            ObjectItem Link = Card.Footer.Items.Add("Edit", ComponentType.LinkBox, HtmlLinkBoxType.Left);
            // This URL mixes fixed values from the method arguments (ProgramId, ObjectId) with the
            // [ObjectHelpId] placeholder. EditHelp and DeleteHelp later need that id to pass
            // Draw's second stage.
            Link.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&ObjectHelpId=[ObjectHelpId]");
            Link.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Link.Class.Append(PlatformClass.Warning);
            Link.Class.Append("sp-btn-edit");

            // Edit and Delete both target divHelpDetail and open as studio forms covering 0.8 of
            // height and width.
            Link.AddAttribute(ItemAttribute.Target, "divHelpDetail");
            Link.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.StudioForm);

            Link.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            Link.AddAttribute(ItemAttribute.Ultra_Width, 0.8);

            Link = Card.Footer.Items.Add("Delete", ComponentType.LinkBox, HtmlLinkBoxType.Left);
            Link.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&ObjectHelpId=[ObjectHelpId]");
            Link.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Link.Class.Append(PlatformClass.Warning);
            Link.Class.Append("sp-btn-delete");

            Link.AddAttribute(ItemAttribute.Target, "divHelpDetail");
            Link.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.StudioForm);

            Link.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            Link.AddAttribute(ItemAttribute.Ultra_Width, 0.8);

            // The insert container is added to ObjectList, not to Section, so it sits outside the
            // section that carries the loaded help data.
            AdvObjectItem InsertContainer = ObjectList.Items.Add("Container", ComponentType.Element, HtmlCardType.Container);
            InsertContainer.Items = new AdvObjectItems();
            InsertContainer.Class.Append("sp-c-3");


            AdvObjectItem InsertCard = InsertContainer.Items.Add("Card", ComponentType.Card, HtmlCardType.Card);
            InsertCard.Image = User.CreateIcon(RunOption, "/object/insert.png");
            // The card and its footer link both point at the insert action for the same ProgramId
            // and ObjectId.
            InsertCard.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString());
            InsertCard.Title = new AdvObjectPart();
            InsertCard.Title.Items = new AdvObjectItems();

            ObjectItem InsertPart = InsertCard.Title.Items.Add("Label", ComponentType.Label);
            InsertPart.Value = new ActionResult(User.Title(Titles.InsertHelp));

            InsertCard.Footer = new AdvObjectPart();
            InsertCard.Footer.Items = new AdvObjectItems();

            ObjectItem InsertLink = InsertCard.Footer.Items.Add("Insert", ComponentType.LinkBox, HtmlButtonType.Button);
            InsertLink.Title = new AdvObjectPart(User.Title(Titles.InsertProgram));
            InsertLink.Image = User.CreateIcon(RunOption, "/object/insert.png");
            InsertLink.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString());
            InsertLink.Class.Append(PlatformClass.Warning);
            InsertLink.Class.Append("sp-btn-insert");

            InsertLink.AddAttribute(ItemAttribute.Target, "divHelpDetail");
            InsertLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.StudioForm);

            InsertLink.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            InsertLink.AddAttribute(ItemAttribute.Ultra_Width, 0.8);

            // The request parameters are handed to the compiler along with the item tree.
            return ElementCompiler.Compile(User, RunOption, ObjectList, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Saves one help entry built from the posted fields. ObjectId is assigned after construction,
    /// so the route's object id replaces any ObjectId that came from the posted fields.
    /// </summary>
    private static ActionResult SaveHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (AdvObjectHelp Data = new AdvObjectHelp(BaseDetail.GetList()))
        {
            Data.ObjectId = ObjectId;

            using (SqlResult Script = ObjectHelpHandler.SaveObjectHelp(User, RunOption, Data))
            {
                if (Script.ResultType == ResultType.Success)
                {
                    // On success, the notice is followed by a call to the client-side
                    // ShowObjectHelp() function.
                    return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.SaveSucceed), User.Message(Messages.SaveSucceed), "").Append(JavaScript.ShowScript("ShowObjectHelp();"));
                }
                else
                {
                    // On failure, the message is looked up from the result type, and the handler's
                    // Note text is shown as detail.
                    return JavaScript.ShowNotice(LogType.Error, User.Message(Code.Message(Script.ResultType)), Script.Note, "");
                }
            }
        }
    }
    /// <summary>
    /// Shows the form for a new help entry. The form is prefilled from the request, with ObjectId
    /// fixed to the route value and HelpType set to Standard.
    /// </summary>
    private static ActionResult InsertHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvObjectItem Page = ObjectBase.ShowPageLinks(User, RunOption, "help", ProgramId, ObjectId, 0))
        {
            string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);

            ObjectItem Back = Page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            // Back returns to this object's help list through the "" action of Draw.
            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId.ToString());
            Back.Image = User.CreateIcon(RunOption, "/object/Back.png");
            Back.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Url);

            using (AdvObjectHelp Detail = new AdvObjectHelp(BaseDetail.GetList()))
            {
                Detail.ObjectId = ObjectId;
                Detail.HelpType = AdvObjectHelpType.Standard;
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectHelp " + ObjectName, FormObjectHelp.Show(User, RunOption, Detail), "help", "", "", Page, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Rebuilds the type-dependent part of the help form. HelpType can arrive as a number or as an
    /// enum name. The number is tried first, then the name. A missing value, or one that neither
    /// matches, gives Component. For example, HelpType=2 goes through the integer overload, and
    /// HelpType=Standard goes through the string overload.
    /// </summary>
    private static ActionResult ChangeType(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        AdvObjectHelpType ObjectHelpType = AdvObjectHelpType.Component;
        if (!BaseDetail.IsNullOrEmpty("HelpType"))
        {
            int OptionType;
            if (int.TryParse(BaseDetail["HelpType"].ToString(), out OptionType))
                ObjectHelpType = Code.ToEnum<AdvObjectHelpType>(OptionType, AdvObjectHelpType.Component);
            else
                ObjectHelpType = Code.ToEnum<AdvObjectHelpType>(BaseDetail["HelpType"].ToString(), AdvObjectHelpType.Component);
        }

        // HelpNote is passed through unchanged, or as an empty string when absent, so the form can
        // keep the text already entered.
        string Note = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("HelpNote"))
            Note = BaseDetail["HelpNote"].ToString();

        return FormObjectHelp.Change(User, RunOption, ObjectHelpType, Note);
    }
    /// <summary>
    /// Deletes a help entry in two requests. The first shows a confirmation form. The second, with
    /// Confirm set to true, performs the delete.
    /// </summary>
    private static ActionResult DeleteHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectHelpId)
    {
        // The Delete role is checked before anything is loaded or shown, so an unauthorized user
        // never sees even the confirmation form.
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.AccessDenied, "DeleteObject", User.Title(Titles.Save), User.Message(Messages.CannotDelete));

        // A missing Confirm value, or one that CheckBoolean treats as false, falls to the else
        // branch and shows the confirmation form again.
        if (BaseDetail["Confirm"] != null && Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
        {
            using (JsonList Detail = ObjectHelpHandler.Load(User, RunOption, ObjectHelpId).ToDetailByRead())
            {
                // The record is reloaded to make sure it still exists. If no row comes back, the
                // method stops with an EmptyData warning and nothing is deleted.
                if (Detail.Count == 0)
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.EmptyData, "DeletePermission", "Error", "Cannot find Permission");

                SqlResult Script = ObjectHelpHandler.Delete(User, RunOption, ObjectHelpId);
                if (Script.ResultType == ResultType.Success)
                {
                    // When the caller passes ReturnURL, the bare string "1" is returned instead of
                    // notice script.
                    if (BaseDetail["ReturnURL"] != null)
                        return new ActionResult("1");

                    // Otherwise the object's notices are refreshed and the page is sent back to
                    // this object's help list.
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, "").Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId.ToString(), ""));
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.Updated), User.Message(Code.Message(Script.ResultType)), "");
                }
            }
        }
        else
        {
            using (AdvObjectHelp Detail = ObjectHelpHandler.Open(User, RunOption, ObjectHelpId))
            {
                return FormObjectHelp.Delete(User, RunOption, Detail);
            }
        }
    }
    /// <summary>
    /// Renders a read-only view of one help entry: title, image and note. If Open returns null, the
    /// page is compiled with no items.
    /// </summary>
    private static ActionResult DetailHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectHelpId)
    {
        using (AdvObjectItem ObjectList = new AdvObjectItem("Page", ComponentType.Element))
        {
            ObjectList.Items = new AdvObjectItems();

            using (AdvObjectHelp Detail = ObjectHelpHandler.Open(User, RunOption, ObjectHelpId))
            {
                if (Detail != null)
                {
                    AdvObjectItem Part = ObjectList.Items.Add("HelpTitle", ComponentType.Label);
                    Part.Title = new AdvObjectPart(User.Title(Titles.HelpTitle));
                    Part.Value = new ActionResult(Detail.HelpTitle.ToString());
                    // The title and image are marked with Ultra_Compile 6.
                    Part.AddAttribute(ItemAttribute.Ultra_Compile, 6);

                    Part = ObjectList.Items.Add("HelpImage", ComponentType.Image);
                    Part.Title = new AdvObjectPart(User.Title(Titles.Image));
                    Part.Value = new ActionResult(Detail.HelpImage.ToString());
                    Part.AddAttribute(ItemAttribute.Ultra_Compile, 6);

                    Part = ObjectList.Items.Add("HelpNote", ComponentType.Label);
                    Part.Title = new AdvObjectPart(User.Title(Titles.Note));
                    Part.Value = new ActionResult(Detail.HelpNote.ToString());
                    // The note is flagged as not compiled.
                    Part.ItemIsCompiled = false;
                }
            }

            // An empty JsonObject is passed, so no request values reach the compiler for this
            // view.
            return ElementCompiler.Compile(User, RunOption, ObjectList, RunOption.DrawOption, new JsonObject());
        }
    }
    /// <summary>
    /// Shows the edit form for an existing help entry. The object id comes from the stored record,
    /// not the request, so the page links and Back button follow the object the entry actually
    /// belongs to.
    /// </summary>
    private static ActionResult EditHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectHelpId)
    {
        using (AdvObjectHelp Detail = ObjectHelpHandler.Open(User, RunOption, ObjectHelpId))
        {
            try
            {
                if (Detail != null)
                {
                    using (AdvObjectItem Page = ObjectBase.ShowPageLinks(User, RunOption, "help", ProgramId, Detail.ObjectId, 0))
                    {
                        string ObjectName = ObjectHandler.GetName(User, RunOption, Detail.ObjectId);

                        ObjectItem Back = Page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + Detail.ObjectId.ToString());
                        Back.Image = User.CreateIcon(RunOption, "/object/Back.png");
                        Back.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Url);

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectHelp " + ObjectName, FormObjectHelp.Show(User, RunOption, Detail), "help", "", "", Page, BaseDetail);
                    }
                }

                // Reached when Open returns null. The user gets a NotFound warning instead of a
                // form.
                return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.NotFound), User.Message(Messages.NoData), "");
            }
            catch (Exception Ex)
            {
                // The exception text goes only to the log, with result type AccessDenied. The user
                // sees a generic error notice. The try block sits inside the using, so it covers
                // the rendering but not the Open call.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.AccessDenied, "EditHelp", User.Message(Messages.Exception), Ex.Message);
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Errors), User.Message(Messages.Exception), "");
            }
        }
    }
}
