/*
 * Serves the admin pages for one business's icons, which are rows of the BusinessIcons table. Draw
 * checks edit access and then picks a handler from the action type that Code.GetActionType
 * returns: save, insert, edit, delete, or, by default, the icon list that ShowIcon builds.
 * InsertIcon and EditIcon both render the form from FormIcon, and EditIcon first loads the row to
 * edit. SaveIcon writes the form's fields back and returns script that shows a notice and reloads
 * the list. Every link, the form action and the reload after a save are built from the shared
 * static BaseUrl.
 */
using System;

internal static class BusinessIconManage
{

    #region Draw

    /// <summary>
    /// Access is checked before anything else. Without CanEdit, every action, including insert and
    /// the plain list, gets the same warning page, with a Back link to /admin/business/. With it,
    /// the BusinessId given here goes unchanged to whichever handler the action type picks.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (!RunOption.Access.CanEdit)
        {
            using (AdvObjectItem MainLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                MainLinks.Items = new AdvObjectItems();

                AdvObjectItem MainLink = MainLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                MainLink.Action = User.CreateUrl(RunOption, "/admin/business/");
                MainLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                MainLink.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", 
                    Titles.EditBusiness, Messages.ErrorNotEditAccess, Suggestions.CheckAccess, "", "", MainLinks, BaseDetail);
            }
        }

        // BaseUrl goes to GetActionType along with the request detail. Any value that is not one
        // of the four cases below, including an empty one, falls through to the default branch and
        // shows the list.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        switch (ActionType)
        {
            case "save":
                return SaveIcon(User, RunOption, BaseDetail, BusinessId);
            case "insert":
                return InsertIcon(User, RunOption, BaseDetail, BusinessId);
            case "edit":
                return EditIcon(User, RunOption, BaseDetail, BusinessId);
            case "delete":
                return DeleteIcon(User, RunOption, BaseDetail, BusinessId);
            default:

                using (AdvObjectItem MainLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    MainLinks.Items = new AdvObjectItems();

                    AdvObjectItem MainLink = MainLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    // The Back target depends on the business id. A BusinessId of 0 returns to the
                    // settings root, and any other id returns to the settings list.
                    if(BusinessId == 0)
                    {
                        MainLink.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
                    }
                    else
                    {
                        MainLink.Action = User.CreateUrl(RunOption, "/admin/business/setting/list/");
                    }
                    MainLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                    MainLink.Image = new AdvObjectImage("Back.png");

                    MainLink = MainLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
                    // The Insert link carries the business id in its query string. For BusinessId
                    // 7 it ends in "/Insert/?businessId=7". It is marked to open as a dialog, with
                    // width and height attributes of 0.6.
                    MainLink.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?businessId=" + BusinessId.ToString());
                    MainLink.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    MainLink.Image = new AdvObjectImage("Insert.png");
                    MainLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                    MainLink.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                    MainLink.AddAttribute(ItemAttribute.Ultra_Height, 0.6);

                    // ShowIcon builds the page body, and its result is passed in as the content
                    // between the toolbar and BaseDetail.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Icon),
                    ShowIcon(User, RunOption, BaseDetail, BusinessId), "Icon", "", "", MainLinks, BaseDetail);
                }


        }

    }

    #endregion

    #region ShowPage

    /// <summary>
    /// The query keeps only rows of this business whose deleted flag is 0, so a row saved by
    /// SaveIcon, which writes Deleted as false, appears here. BusinessId is an int, so the text
    /// joined into the SQL is always a plain number. Either a card section or an empty state is
    /// added to the page, never both.
    /// </summary>
    public static ActionResult ShowIcon(AdvUser User, RunOption RunOption,
        DetailList BaseDetail, int BusinessId)
    {

        using (SqlOption Option = new SqlOption())
        {

            using (AdvData Data = Application.Query.ExecSQL(
                User, RunOption, Option,
                 "Select * from BusinessIcons where " +
                 "(BusinessId=" + BusinessId.ToString() + ")and(deleted=0)"))
            {

                using (AdvObjectItem MainPage = new AdvObjectItem("Page", ComponentType.Page))
                {
                    MainPage.Items = new AdvObjectItems();

                    if (!Data.Empty())
                    {
                        // A single Card is added whatever the row count. The query result is set
                        // as the section's Data, and the card holds bracketed column names
                        // (IconSource, IconSize, IconType, BusinessIconId) rather than values.
                        AdvObjectItem Section = MainPage.Items.Add("Section", ComponentType.Section);
                        Section.Items = new AdvObjectItems();
                        Section.Data = Data;
                        Section.Class.Append("sp-r");

                        AdvObjectItem Card = Section.Items.Add("Card", ComponentType.Card);
                        Card.Image = new AdvObjectImage("[IconSource]");
                        Card.Footer = new AdvObjectPart("[IconSize] [IconType]");
                        // The card's edit link puts both ids in the query string. EditIcon later
                        // reads BusinessId and BusinessIconId from BaseDetail to find the row, so
                        // both are needed for the lookup to match.
                        Card.AddAttribute(ItemAttribute.Ultra_Action, BaseUrl+"/edit/?businessId=" +
                            BusinessId.ToString() + "&BusinessIconId=[BusinessIconId]");
                        Card.AddAttribute(ItemAttribute.Type, HtmlCardType.NoContainer.ToString());
                        Card.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        Card.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                        Card.AddAttribute(ItemAttribute.Ultra_Height, 0.6);
                        Card.AddAttribute(ItemAttribute.ClassContainer, "sp-c-2");

                    }
                    else
                    {

                        // This branch is taken when the query returns no rows. It offers the same
                        // Insert dialog as the toolbar, with the same URL and size attributes.
                        AdvObjectItem SuggestionPage = MainPage.Items.Add("SuggestionPage", SystemElementType.EmptyState);
                        SuggestionPage.Title = new AdvObjectPart("No Result Found");
                        SuggestionPage.Note = new AdvObjectPart("Get Start by Create New Icon ");
                        SuggestionPage.Image = new AdvObjectImage(User.GetIcon(RunOption, "/image/insertIcon.png"));
                        SuggestionPage.Items = new AdvObjectItems();

                        AdvObjectItem SuggestionPageLink = SuggestionPage.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
                        SuggestionPageLink.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        SuggestionPageLink.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?businessId=" + BusinessId.ToString());
                        SuggestionPageLink.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        SuggestionPageLink.AddAttribute(ItemAttribute.Ultra_Width, 0.6);
                        SuggestionPageLink.AddAttribute(ItemAttribute.Ultra_Height, 0.6);
                    }

                    // Compile runs inside the using blocks, while Data is still open and attached
                    // to the section. If it were moved after the blocks, it would run on a
                    // disposed result.
                    return ElementCompiler.Compile(User, RunOption, MainPage, RunOption.DrawOption, BaseDetail);
                }
            }
        }
    }

    #endregion

    #region Save

    /// <summary>
    /// The row is built from BaseDetail, and the BusinessId parameter takes the place of any value
    /// posted for it. Deleted is always written as false, which keeps a saved row inside ShowIcon's
    /// deleted=0 filter. IconSource, IconSize and IconType are read by index and converted with
    /// ToString, so the request detail is expected to contain all three.
    /// </summary>
    public static ActionResult SaveIcon(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {

        using (DetailList Detail = new DetailList())
        {

            Detail.Add("BusinessId", BusinessId, FieldType.Integer);
            Detail.Add("IconSource", BaseDetail["IconSource"].ToString(), FieldType.nvarchar);
            Detail.Add("IconSize", BaseDetail["IconSize"].ToString(), FieldType.nvarchar);
            Detail.Add("IconType", BaseDetail["IconType"].ToString(), FieldType.nvarchar);
            Detail.Add("Deleted", "false", FieldType.Boolean);

            SqlResult SqlResult;
            using (SqlOption Option = new SqlOption())
            {
                // An id that is present and not "-1" means update: it is added as the key column
                // and the matching row is rewritten. An empty or "-1" id means insert. For
                // example, the hidden field stays empty on the insert form, so a new row is added.
                // On the edit form it might hold "12", so row 12 is updated.
                if (!BaseDetail.IsNullOrEmpty("BusinessIconId") &&
                    BaseDetail["BusinessIconId"].ToString() != "-1")
                {


                    Detail.Add("BusinessIconId", BaseDetail["BusinessIconId"].ToString(), FieldType.AutoInc);
                    SqlResult = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option,
                            "BusinessIcons", Detail, "BusinessIconId");
                }
                else
                {
                    SqlResult = User.Business(RunOption).Query().ProInsert(User, RunOption, Option,
                            "BusinessIcons", Detail, "BusinessIconId");
                }             
            }

            // Only a Success result triggers the reload. The reload script targets BaseUrl with
            // "/?BusinessId=" plus the id, so the list reopens for the same business. Any other
            // result returns just an error notice, and the page stays as it is.
            if (SqlResult.ResultType == ResultType.Success)
            {

                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(
                        JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?BusinessId=" + BusinessId.ToString()),"")
                    );

            }

            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
        }

    }

    #endregion

    #region Form

    /// <summary>
    /// The same form serves insert and edit. Each field is prefilled only when BaseDetail has a
    /// non-empty value for it. Insert passes the request detail, while edit passes the row loaded
    /// from the database.
    /// </summary>
    static ActionResult FormIcon(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {

        using (AdvObjectItem MainForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            MainForm.Items = new AdvObjectItems();
            MainForm.Action = new ActionResult(BaseUrl);

            // The BusinessIconId field carries the edited row's id. Left empty, it makes SaveIcon take
            // the insert path.
            AdvObjectItem Item = MainForm.Items.Add("BusinessIconId", ComponentType.Hidden);
            if (!BaseDetail.IsNullOrEmpty("BusinessIconId"))
            {
                Item.Value = new ActionResult(BaseDetail["BusinessIconId"].ToString());
            }
            // The business id always comes from the parameter, not from BaseDetail, so the saved
            // row belongs to the business the handler was called for.
            Item = MainForm.Items.Add("BusinessId", ComponentType.Hidden);
            Item.Value = new ActionResult(BusinessId.ToString());

            // IconSource is an upload image field, and its value is what ShowIcon later places in
            // the card image.
            Item = MainForm.Items.Add("IconSource", ComponentType.Image);
            Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (!BaseDetail.IsNullOrEmpty("IconSource"))
            {
                Item.Value = new ActionResult(BaseDetail["IconSource"].ToString());
            }
            Item.AddAttribute(ItemAttribute.Type, HtmlImageType.Upload.ToString());


            Item = MainForm.Items.Add("IconSize", ComponentType.TextSuggest);
            Item.Title = new AdvObjectPart(User.Title(Titles.Size));
            if (!BaseDetail.IsNullOrEmpty("IconSize"))
            {
                Item.Value = new ActionResult(BaseDetail["IconSize"].ToString());
            }
            // Each suggestion adds a key and a display text. The keys are bare sizes such as
            // "57x57", and some display texts add an "(iOS)" tag.
            using (DetailList Suggestions = new DetailList())
            {
                Suggestions.Add("48x48", "48x48");
                Suggestions.Add("57x57", "57x57(iOS)");
                Suggestions.Add("60x60", "60x60(iOS)");
                Suggestions.Add("72x72", "72x72(iOS)");
                Suggestions.Add("76x76", "76x76(iOS)");
                Suggestions.Add("96x96", "96x96");
                Suggestions.Add("114x114", "114x114(iOS)");
                Suggestions.Add("120x120", "120x120(iOS)");
                Suggestions.Add("144x144", "144x144");
                Suggestions.Add("152x152", "152x152(iOS)");
                Suggestions.Add("180x180", "180x180(iOS)");
                Suggestions.Add("192x192", "192x192");
                Suggestions.Add("256x256", "256x256");
                Suggestions.Add("384x384", "384x384");
                Suggestions.Add("512x512", "512x512");
                Item.Data = UltraData.Create(User, RunOption, Suggestions);
            }
            Item.AddAttribute(ItemAttribute.Type, HtmlTextSuggestType.Suggestion.ToString());
            Item.AddAttribute(ItemAttribute.ColCount, 6);


            Item = MainForm.Items.Add("IconType", ComponentType.TextSuggest);
            Item.Title = new AdvObjectPart(User.Title(Titles.Type));
            if (!BaseDetail.IsNullOrEmpty("IconType"))
            {
                Item.Value = new ActionResult(BaseDetail["IconType"].ToString());
            }
            using (DetailList Suggestions = new DetailList())
            {
                // Only two type suggestions are offered: image/png and image/webp.
                Suggestions.Add("image/png", "image/png");
                Suggestions.Add("image/webp", "image/webp");
                Item.Data = UltraData.Create(User, RunOption, Suggestions);
            }
            Item.AddAttribute(ItemAttribute.Type, HtmlTextSuggestType.Suggestion.ToString());
            Item.AddAttribute(ItemAttribute.ColCount, 6);


            // The Save button runs the "/save/" action and targets divMessage. That division is
            // added right after it, so it must stay in the form for the target to exist.
            Item = MainForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Item.Action = new ActionResult("/save/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Class.Append("sp-btn-save");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Item.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");

            Item = MainForm.Items.Add("divMessage", ComponentType.Division);
            Item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

            return ElementCompiler.Compile(User, RunOption, MainForm, RunOption.DrawOption, BaseDetail);
        }
    }

    #endregion

    #region Insert

    /// <summary>
    /// Reached through Draw, insert needs both CanEdit, checked there, and CanInsert, checked here.
    /// A missing CanInsert returns a short error note instead of a full page.
    /// </summary>
    public static ActionResult InsertIcon(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {

        if (!RunOption.Access.CanInsert)
        {
             return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.InsertBusiness), 
             User.Message(Messages.ErrorNotInsertAccess), "", "", "");
        }

        ActionResult ActionResult = FormIcon(User, RunOption, BaseDetail, BusinessId);

        // The compiled form is reparsed through Ultra with BaseDetail, and short codes are then
        // cleared from the output. The result replaces the form before it is placed in the page.
        using (Ultra Ultra = new Ultra(ActionResult.ToString(), null, 1, 1))
        {
            ActionResult = ShortCodes.ClearCode(Ultra.ParserHtml(User, RunOption, null, BaseDetail),false);
        }

        using (AdvObjectItem MainLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            MainLinks.Items = new AdvObjectItems();

            AdvObjectItem MainLink = MainLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            MainLink.Action = new ActionResult(BaseUrl);
            MainLink.Title = new AdvObjectPart(User.Title(Titles.Back));
            MainLink.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Business),
              ActionResult, "Icon", "", "", MainLinks, BaseDetail);
        }

    }

    #endregion

    #region Edit

    /// <summary>
    /// The ids are read from BaseDetail, not from the BusinessId parameter. TryParse turns a
    /// missing or non-numeric value into 0, and that 0 is used in the query as it stands.
    /// </summary>
    public static ActionResult EditIcon(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {

        if (!RunOption.Access.CanEdit)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.EditBusiness),
                User.Message(Messages.ErrorNotEditAccess), "", "", "");
        }

        ActionResult ActionResult = new ActionResult(ResultType.Success);

        int.TryParse(BaseDetail["BusinessId"].ToString(), out int IconBusinessId);
        int.TryParse(BaseDetail["BusinessIconId"].ToString(), out int IconId);

        using (SqlOption Option = new SqlOption())
        {
            // "top 1" returns at most one non-deleted icon with that id for that business, and its
            // values fill the form.
            using (DetailList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option,
                 "Select top 1 * from BusinessIcons where " +
                 "(BusinessId=" + IconBusinessId.ToString() + ")and(BusinessIconId=" + IconId.ToString() +
                 ")and(Deleted=0)").ToRowDetail())
            {
                // No matching non-deleted row means a warning prolog is returned, and the form is
                // never built.
                if (Detail.Count == 0)
                {
                    return Application.ShowProlog(User, RunOption, LogType.Warning,
                       ResultType.UnKnown, "EditBusiness", User.Message(Messages.ErrorFindBusiness), 
                       User.Title(Titles.BusinessId) + ":" + BusinessId.ToString());
                }

                // The form is filled from the loaded row, so its hidden BusinessIconId holds the
                // row's id, and a later save takes SaveIcon's update path.
                ActionResult = FormIcon(User, RunOption, Detail, BusinessId);
            }
        }

        using (AdvObjectItem MainLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            MainLinks.Items = new AdvObjectItems();

            AdvObjectItem MainLink = MainLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            MainLink.Action = new ActionResult(BaseUrl);
            MainLink.Title = new AdvObjectPart(User.Title(Titles.Back));
            MainLink.Image = new AdvObjectImage("Back.png");

            // The edit page uses BaseUrl plus "/edit/" as its own URL, and the form built above as
            // its content.
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", User.Title(Titles.EditBusiness),
                      ActionResult, "Business", "", "", MainLinks, BaseDetail);
        }

    }
    #endregion

    #region delete

    public static ActionResult DeleteIcon(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        return new ActionResult(ResultType.Success);
    }
    #endregion

    #region Mics

    /// <summary>
    /// Static and shared by every method here. It serves as the form action, the Back target on the
    /// insert and edit pages, the prefix of the insert and edit links, and the base of the reload
    /// after a save. It is also passed to GetActionType, so changing it moves all the icon routes
    /// together.
    /// </summary>
    static string BaseUrl = "/admin/business/setting/Icon/";

    #endregion

}
