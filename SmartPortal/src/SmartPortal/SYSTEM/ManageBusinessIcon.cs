/*
 * Manages the icons stored for one business: it lists them as cards, shows a form to add or edit
 * one, saves the form, and exports one icon as JSON. Draw first requires edit access and shows a
 * warning page otherwise. It then dispatches the actions that need only the business id (blank,
 * save, insert, import). The remaining actions also need a numeric BusinessIconId among the
 * request parameters. Show frames ShowIcon's card list with back and insert links. InsertIcon and
 * EditIcon both build the FormIcon form. Its Save button posts to the save action, which lands in
 * SaveIcon, and on success SaveIcon sends the browser back to the list.
 */
using System;

namespace SmartPortal.SYSTEM
{
    internal static class ManageBusinessIcon
    {
        /// <summary>
        /// The relative routes /save/, /Insert/ and /edit/ used below all hang off this address.
        /// </summary>
        private static string BaseUrl = "/admin/business/Icon/";

        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            // Edit access gates every action, including plain viewing and insert. A user with only
            // create access therefore sees this warning before InsertIcon's own create check is
            // reached.
            if (!RunOption.CheckAccess(User, AccessRole.Edit))
            {
                using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();
                    var _Link_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                    _Link_Back.Action = User.CreateUrl(RunOption, "/admin/business/");
                    _Link_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _Link_Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The warning page and its back link both point to the business admin root
                    // rather than to this page.
                    return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png"
                        , Titles.UnAuthorizeEditAccess, Messages.UnAuthorizeEditAccess, [Suggestions.CheckAccess], "", "", PageLinks, BaseDetail);
                }
            }

            // These actions need only the business id from the caller. Import is the one that
            // ignores it.
            var Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (Action)
            {
                case "":
                    return Show(User, RunOption, BaseDetail, BusinessId);

                case "save":
                    return SaveIcon(User, RunOption, BaseDetail, BusinessId);

                case "insert":
                    return InsertIcon(User, RunOption, BaseDetail, BusinessId);

                case "import":
                    return Import(User, RunOption, BaseDetail);
            }

            // Any action not matched above needs a BusinessIconId that parses as an int. For
            // example, "export" with no id gets the PrimaryNotFound notice, while an unknown
            // action "foo" with BusinessIconId=5 gets the invalid-action message.
            if (!BaseDetail.IsNull("BusinessIconId") && int.TryParse(BaseDetail["BusinessIconId"].ToString(), out int BusinessIconId))
            {
                // The action is computed again from the same parameters, so it equals Action
                // above.
                switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                {
                    case "export": return Export(User, RunOption, BaseDetail, BusinessIconId);
                    case "edit": return EditIcon(User, RunOption, BaseDetail, BusinessId, BusinessIconId);
                    case "delete": return DeleteIcon(User, RunOption, BaseDetail, BusinessId, BusinessIconId);
                }
                return new ActionResult(User.Message(Messages.InvalidAction));
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.System), User.Message(Messages.PrimaryNotFound));
            }
        }

        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();
                var _Link_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                _Link_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                // The back target depends on where the page was opened. With _Source=detail (any
                // case) and BusinessId 7 it is the parent of BaseUrl plus "/Detail/?BusinessId=7".
                // With BusinessId 0 it is the parent of BaseUrl alone. Otherwise it is the
                // business list.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                {
                    _Link_Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/?BusinessId=" + BusinessId.ToString());
                }
                else if (BusinessId == 0) {
                    _Link_Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                }
                else
                {
                    _Link_Back.Action = User.CreateUrl(RunOption, "/admin/business/list/");
                }
                _Link_Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                var _Link_Insert = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Default);
                // The business id travels in the query string of the insert address.
                _Link_Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?businessId=" + BusinessId);
                _Link_Insert.Title = new AdvObjectPart(User.Title(Titles.BaseInsert));
                _Link_Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                // The insert form loads in place (RunType Load) at 0.6 opacity, and the link
                // carries the create-access requirement.
                _Link_Insert.AddAttribute(ItemAttribute.RunType, Ultra_Type.Load.ToString());
                _Link_Insert.AddAttribute(ItemAttribute.LoadOpacity, 0.6);
                _Link_Insert.AddAttribute(ItemAttribute.ActionOpacity, 0.6);
                _Link_Insert.SetAccess(User, RunOption, AccessRole.Create);

                var Title = User.Title(Titles.BusinessIcon) + ":" + Code.GetBusinessTitle(BusinessId);

                // ShowIcon's compiled card list or empty-state page becomes the page body.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ShowIcon(User, RunOption, BaseDetail, BusinessId), "Icon", "", "", PageLinks, BaseDetail);
            }
        }

        public static ActionResult ShowIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            // Section.Data refers to Source, so the compile at the end must run before both using
            // blocks dispose Source and Page.
            using (var Source = BusinessIconHandler.Loads(User, RunOption, BusinessId))
            using (var Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-p-flat");
                // With rows, one GridCard template is repeated per icon. With no rows, a
                // suggestion page with an insert button is shown instead.
                if (!Source.Empty())
                {
                    var Section = Page.Items.Add("Section", ComponentType.Section);
                    Section.Items = new AdvObjectItems();
                    Section.Data = Source;
                    Section.Class.Append("sp-r");

                    var Card = Section.Items.Add("Card", ComponentType.GridCard);
                    // The bracketed names are filled per row from the loaded icon fields.
                    Card.Image = new AdvObjectImage("[IconSource]");
                    Card.Footer = new AdvObjectPart("[IconSize] [IconType]");
                    // The [BusinessIconId] placeholder puts each card's own icon id into its edit
                    // address, which Draw's id-checked branch needs for the edit action.
                    Card.AddAttribute(ItemAttribute.Action, BaseUrl + "/edit/?businessId=" + BusinessId.ToString() + "&BusinessIconId=[BusinessIconId]");
                    Card.AddAttribute(ItemAttribute.Type, HtmlCardType.Float.ToString());
                    Card.AddAttribute(ItemAttribute.RunType, Ultra_Type.Load.ToString());
                    Card.AddAttribute(ItemAttribute.LoadOpacity, 0.6);
                    Card.AddAttribute(ItemAttribute.ActionOpacity, 0.6);
                    Card.AddAttribute(ItemAttribute.ItemClass, "sp-c-2");
                    // Opening a card for editing is tied to edit access.
                    Card.SetAccess(User, RunOption, AccessRole.Edit);
                }
                else
                {
                    // The empty state repeats the insert action of the page links, again tied to
                    // create access.
                    var _SuggestionPage = Page.Items.Add("SuggestionPage", SystemElementType.SuggestionPage);
                    _SuggestionPage.Title = new AdvObjectPart("No Result Found");
                    _SuggestionPage.Note = new AdvObjectPart("Get Start by Create New Icon ");
                    _SuggestionPage.Image = new AdvObjectImage(User.GetIcon(RunOption, "/image/insertIcon.png"));
                    _SuggestionPage.Items = new AdvObjectItems();
                    var _Suggest1_Insert = _SuggestionPage.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Default);
                    _Suggest1_Insert.Title = new AdvObjectPart(User.Title(Titles.BaseInsert));
                    _Suggest1_Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?businessId=" + BusinessId.ToString());
                    _Suggest1_Insert.Class.Append(PlatformClass.Button);
                    _Suggest1_Insert.Class.Append("sp-btn-insert");
                    _Suggest1_Insert.AddAttribute(ItemAttribute.RunType, Ultra_Type.Load.ToString());
                    _Suggest1_Insert.AddAttribute(ItemAttribute.LoadOpacity, 0.6);
                    _Suggest1_Insert.AddAttribute(ItemAttribute.ActionOpacity, 0.6);
                    _Suggest1_Insert.SetAccess(User, RunOption, AccessRole.Create);
                }

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// The insert and edit forms both post here. Every posted field is read into a BusinessIcon
        /// and saved under the given business id.
        /// </summary>
        private static ActionResult SaveIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            var Saved = BusinessIconHandler.Save(User, RunOption, new BusinessIcon(BaseDetail.GetList()), BusinessId);

            if (Saved.ResultType == ResultType.OK)
            {
                // On success it shows a notice and then loads the list at BaseUrl with
                // ?BusinessId=N, so the new or changed icon appears.
                return JavaScript.ShowNotice(User, LogType.Success, Titles.System, Messages.RecordInsert, "", "")
                    .Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?BusinessId=" + BusinessId.ToString()), ""));
            }
            else
            {
                // On any other result type it shows an error notice built from the returned
                // result.
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Update, Saved);
            }
        }

        /// <summary>
        /// Fields are prefilled from BaseDetail only when they are present and non-empty. On insert
        /// BaseDetail holds the request parameters, and on edit it holds the loaded icon record.
        /// BusinessId is always taken from the argument.
        /// </summary>
        private static ActionResult FormIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            using (var Content = new AdvObjectItem("Form", ComponentType.Form))
            {
                Content.Items = new AdvObjectItems();
                Content.Action = User.CreateUrl(RunOption, BaseUrl);
                Content.Class.Append(PlatformClass.FormPanel);

                var _BusinessIconId = Content.Items.Add("BusinessIconId", ComponentType.InputNumber);
                var _BusinessId = Content.Items.Add("BusinessId", ComponentType.InputNumber);
                _BusinessId.Value = new ActionResult(BusinessId.ToString());

                var _IconSource = Content.Items.Add("IconSource", ComponentType.InputText);
                _IconSource.Title = new AdvObjectPart(User.Title(Titles.IconSource));
                if (!BaseDetail.IsNullOrEmpty("IconSource"))
                {
                    _IconSource.Value = new ActionResult(BaseDetail["IconSource"].ToString());
                }
                _IconSource.AddAttribute(ItemAttribute.Type, HtmlImageType.Default.ToString());

                var _IconSize = Content.Items.Add("IconSize", ComponentType.SuggestText);
                _IconSize.Title = new AdvObjectPart(User.Title(Titles.IconSize));
                if (!BaseDetail.IsNullOrEmpty("IconSize"))
                {
                    _IconSize.Value = new ActionResult(BaseDetail["IconSize"].ToString());
                }
                // Each entry pairs the stored value with a display label, and the labels mark the
                // iOS sizes. The list is not used after UltraData.Create builds the suggestion
                // data from it.
                using (JsonList _Data = new JsonArray())
                {
                    _Data.Add("48x48", "48x48");
                    _Data.Add("57x57", "57x57(iOS)");
                    _Data.Add("60x60", "60x60(iOS)");
                    _Data.Add("72x72", "72x72(iOS)");
                    _Data.Add("76x76", "76x76(iOS)");
                    _Data.Add("96x96", "96x96");
                    _Data.Add("114x114", "114x114(iOS)");
                    _Data.Add("120x120", "120x120(iOS)");
                    _Data.Add("144x144", "144x144");
                    _Data.Add("152x152", "152x152(iOS)");
                    _Data.Add("180x180", "180x180(iOS)");
                    _Data.Add("192x192", "192x192");
                    _Data.Add("256x256", "256x256");
                    _Data.Add("384x384", "384x384");
                    _Data.Add("512x512", "512x512");
                    _IconSize.Data = UltraData.Create(User, RunOption, _Data);
                }
                _IconSize.AddAttribute(ItemAttribute.Type, HtmlTextSuggestType.Default.ToString());
                _IconSize.AddAttribute(ItemAttribute.ColumnClassTablet, 6);

                var _IconType = Content.Items.Add("IconType", ComponentType.SuggestText);
                _IconType.Title = new AdvObjectPart(User.Title(Titles.IconType));
                if (!BaseDetail.IsNullOrEmpty("IconType"))
                {
                    _IconType.Value = new ActionResult(BaseDetail["IconType"].ToString());
                }
                using (JsonList _IconTypeItem = new JsonArray())
                {
                    // Only these two MIME types are offered as suggestions.
                    _IconTypeItem.Add("image/png", "image/png");
                    _IconTypeItem.Add("image/webp", "image/webp");
                    _IconType.Data = UltraData.Create(User, RunOption, _IconTypeItem);
                }
                _IconType.AddAttribute(ItemAttribute.Type, HtmlTextSuggestType.Default.ToString());
                _IconType.AddAttribute(ItemAttribute.ColumnClassTablet, 6);

                var Save = Content.Items.Add("Save", ComponentType.Button, HtmlButtonType.Ajax);
                // The save address is relative to the form's BaseUrl action, so it reaches Draw's
                // "save" case and then SaveIcon.
                Save.Action = new ActionResult("/save/");
                Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                Save.Class.Append(PlatformClass.Button);
                Save.Class.Append(PlatformClass.Primary);
                // Submit posts the form fields, and RunCode sends the reply into the divMessage
                // division added below.
                Save.AddAttribute(ItemAttribute.RunType, Ultra_Type.Submit);
                Save.AddAttribute(ItemAttribute.RunCode, "divMessage");

                // This name must match the Save button's RunCode.
                var div = Content.Items.Add("divMessage", ComponentType.Division);
                div.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Default.ToString());

                return ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        public static ActionResult InsertIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Create))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Forbidden
                    , User.Title(Titles.UnAuthorizeCreateAccess), User.Message(Messages.UnAuthorizeCreateAccess), "", "", "");
            }

            // The form output is passed through a second Ultra compile and ShortCodes.ClearCode
            // before it is framed. EditIcon uses FormIcon's output without this step.
            ActionResult Content = FormIcon(User, RunOption, BaseDetail, BusinessId);

            using (SmartPlatform.Ultra _Page = new SmartPlatform.Ultra(Content.ToString()))
            {
                Content = ShortCodes.ClearCode(_Page.Compile(User, RunOption, null, null, BaseDetail.GetList()), false);
            }

            using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();
                var _Link_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                _Link_Back.Action = User.CreateUrl(RunOption, BaseUrl);
                _Link_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                _Link_Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                // The page is registered under BaseUrl plus "/insert/" and titled with the
                // business title.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Business), Content, "Icon", "", "", PageLinks, BaseDetail);
            }
        }

        public static ActionResult EditIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessIconId)
        {
            // Edit access is checked here as well as in Draw.
            if (!RunOption.CheckAccess(User, AccessRole.Edit))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Forbidden
                    , User.Title(Titles.UnAuthorizeEditAccess), User.Message(Messages.UnAuthorizeEditAccess), "", "", "");
            }

            // This value is replaced by the form in every path that reaches ShowPage.
            var Content = new ActionResult(ResultType.OK);

            // The icon is loaded by its id and read into detail fields. An empty detail means no
            // record was found.
            using (var Source = BusinessIconHandler.Load(User, RunOption, BusinessIconId).ToDetailByRead())
            {
                if (Source.Count == 0)
                {
                    // The not-found message names the business id, not the icon id.
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotFount, "EditBusiness", User.Message(Messages.SelectRecord), User.Title(Titles.BaseEditing) + ":" + BusinessId.ToString());
                }
                // The loaded record becomes the BaseDetail for FormIcon, so the form opens with
                // the stored values.
                Content = FormIcon(User, RunOption, new Parameters(Source), BusinessId);
            }

            using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();
                var _Link_Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                _Link_Back.Action = User.CreateUrl(RunOption, BaseUrl);
                _Link_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                _Link_Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", User.Title(Titles.UnAuthorizeEditAccess), Content, "Business", "", "", PageLinks, BaseDetail);
            }
        }

        public static ActionResult DeleteIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessIconId)
        {
            return new ActionResult(ResultType.OK);
        }

        private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessIconId)
        {
            // The icon is loaded by its id in string form and converted to JSON detail by
            // BusinessIconHandler.SaveToJson.
            using (var Source = BusinessIconHandler.LoadById(User, RunOption, BusinessIconId.ToString()))
            {
                ActionMessage Msg;

                using (var Detail = BusinessIconHandler.SaveToJson(User, RunOption, Source, out Msg))
                {
                    var Json = new Json();

                    // The output has the shape {"businessIcon":[{...icon fields...}]} and is shown
                    // as text, not saved to a file.
                    var Items = Json.Add("businessIcon", "");
                    Items.Type = DataType.Array;
                    Items.Items = new JsonArray();

                    var _Items = Items.Items.Add("", "");
                    _Items.Type = DataType.Object;
                    _Items.Items = Detail.ToArray();

                    return PortalPage.ShowJson(User, RunOption, Json.ToString(), Titles.Business, BaseUrl, BaseUrl, BaseDetail);
                }
            }
        }

        private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(User.Message(Messages.WaitForProgrammer));
        }


    }
}
