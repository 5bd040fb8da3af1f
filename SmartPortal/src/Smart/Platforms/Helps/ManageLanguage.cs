
/*
 * Builds the admin language-management screens and runs their commands. Show reads the action type
 * from the request and routes it to the insert form, save, delete or refresh handlers, or hands
 * word, message, title and suggestion editing to other classes. With no command it draws an
 * overview page of links. The insert and delete forms post back to BaseUrl with a "/save/" or
 * "/delete/" action, and both end in SaveLanguage. SaveLanguage rewrites the Languages setting as
 * a comma-separated list of names, then reloads the languages through RefreshLanguage. The only
 * shared state is BaseUrl, which registers the action and prefixes every link built here.
 */
namespace Smart.Platforms.Helps
{
    static class ManageLanguage
    {
        #region Private
        /// <summary>
        /// Root path of this action: it registers the action in Initial, and every link here is
        /// built from it plus a suffix such as "/insert/", "/refresh/" or "/words/", so changing it
        /// moves all of these pages together.
        /// </summary>
        private static string BaseUrl = "/admin/language/";

        public static void Initial()
        {
            ActionItem v;

            // Registers Show as the handler for BaseUrl with base security and the admin themes,
            // marked as a systemic, base, protected, platform-level action with the language icon.
            v=Application.Add("Platform.ManageLanguage" , "ManageLanguage" , Show , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform}, SecurityType.Base, ThemesType.AdminThemes, BaseUrl,"Language.png");
            v.ActTitle=new AdvObjectPart("language.ManageLanguage");

        }

        private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // GetActionType resolves the command from the request parameters relative to BaseUrl.
            // The result is matched against lowercase literals, and an empty result falls through
            // so the overview page is drawn.
            var _ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (_ActionType)
            {
                case "insert": return InsertLanguage(User, RunOption, BaseDetail);
                case "save": return SaveLanguage(User, RunOption, BaseDetail, true);
                case "delete": return DeleteLanguage(User, RunOption, BaseDetail);
                case "refresh": return RefreshLanguage(User, RunOption, BaseDetail);
                //-------------------------------------Manage
                case "words": return ManageLanguageWord.WordLanguage(User, RunOption, BaseDetail);
                case "message": return ManageLanguageMessage.Draw(User, RunOption, BaseDetail);
                case "title": return ManageLanguageTitle.Draw(User, RunOption, BaseDetail);
                case "suggestion": return ManageLanguageSuggestion.Draw(User, RunOption, BaseDetail);
                // No command was given, so leave the switch and build the overview page below.
                case "": break;
                // Any other command returns an unknown-command message instead of a page.
                default: return new ActionResult(User.Message(Messages.UnknownCommand));
            }


            // The page is built as a tree of AdvObjectItems with three frames (languages, texts,
            // control), each headed by a PageTitle, and compiled in one step at the end. The using
            // blocks dispose the tree once ShowPage has produced its result.
            using (var _Obj = new AdvObjectItem("Page", ComponentType.Page))
            {
                _Obj.Items = new AdvObjectItems();
                var _OLanguages = _Obj.Items.Add("Languages", LayoutElementType.Frame);
                _OLanguages.Items = new AdvObjectItems();
                var _OLanguages_Title = _OLanguages.Items.Add("Title", ComponentType.PageTitle);
                _OLanguages_Title.Title = new AdvObjectPart(User.Title(Titles.Languages));
                _OLanguages_Title.Value = new ActionResult("Transfer Words Add New Language");
                _OLanguages_Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/language.png"));

                var _OLanguages_Body = _OLanguages.Items.Add("Body", ComponentType.Page);
                _OLanguages_Body.Items = new AdvObjectItems();
                foreach (var _Item in Application.Languages)//تمام زبانهای سیستم
                {
                    // One link per loaded language opens its word list: the language name goes
                    // into the language query parameter under "/words/", which the switch above
                    // sends to ManageLanguageWord.WordLanguage.
                    var _OLanguage = _OLanguages_Body.Items.Add("Language", SystemElementType.ActionLink);
                    _OLanguage.Title = new AdvObjectPart(_Item.LanguageTitle);
                    _OLanguage.Action = User.CreateUrl(RunOption, BaseUrl, "/words/?language=" + _Item.LanguageName);
                    _OLanguage.Image = User.CreateIcon(RunOption, "/object/Enter.png");
                }
                // After the language links comes one fixed link to the insert form ("/insert/").
                var _OLanguages_Enter = _OLanguages_Body.Items.Add("Enter", SystemElementType.ActionLink);
                _OLanguages_Enter.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                _OLanguages_Enter.Title = new AdvObjectPart(User.Title(Titles.NewLanguage));
                _OLanguages_Enter.Image = User.CreateIcon(RunOption, "/object/Enter.png");

                var _OTexts = _Obj.Items.Add("Texts", LayoutElementType.Frame);
                _OTexts.Items = new AdvObjectItems();
                // The title variable is reused for each frame's heading. Each Add creates a new
                // item, so the earlier frames keep their own titles.
                _OLanguages_Title = _OTexts.Items.Add("Title", ComponentType.PageTitle);
                _OLanguages_Title.Title = new AdvObjectPart(User.Title(Titles.Texts));
                _OLanguages_Title.Value = new ActionResult("Control Translate Titles,Messages and Suggestion");
                _OLanguages_Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/Text.png"));

                var _OButtons = _OTexts.Items.Add("Buttons", ComponentType.ActionLinks);
                _OButtons.Items = new AdvObjectItems();
                var _Message = _OButtons.Items.Add("Message", SystemElementType.ActionLink);
                // These three links open the message, title and suggestion editors, which the
                // switch above hands to their own classes.
                _Message.Action = User.CreateUrl(RunOption, BaseUrl, "/Message/");
                _Message.Title = new AdvObjectPart(User.Title(Titles.Messages));
                _Message.Image = User.CreateIcon(RunOption, "/object/Message.png");

                _Message = _OButtons.Items.Add("Title", SystemElementType.ActionLink);
                _Message.Action = User.CreateUrl(RunOption, BaseUrl, "/Title/");
                _Message.Title = new AdvObjectPart(User.Title(Titles.Titles));
                _Message.Image = User.CreateIcon(RunOption, "/object/Title.png");

                _Message = _OButtons.Items.Add("suggestion", SystemElementType.ActionLink);
                _Message.Action = User.CreateUrl(RunOption, BaseUrl, "/suggestion/");
                _Message.Title = new AdvObjectPart(User.Title(Titles.Suggestions));
                _Message.Image = User.CreateIcon(RunOption, "/object/Suggestion.png");

                var _OControl = _Obj.Items.Add("Control", LayoutElementType.Frame);
                _OControl.Items = new AdvObjectItems();
                _OLanguages_Title = _OControl.Items.Add("Title", ComponentType.PageTitle);
                _OLanguages_Title.Title = new AdvObjectPart(User.Title(Titles.Control));
                _OLanguages_Title.Value = new ActionResult("Control and Report Language Setting");
                _OLanguages_Title.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/Text.png"));

                _OButtons = _OControl.Items.Add("Buttons", ComponentType.ActionLinks);
                _OButtons.Items = new AdvObjectItems();
                _Message = _OButtons.Items.Add("refresh", SystemElementType.ActionLink);
                _Message.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/");
                _Message.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                _Message.Image = User.CreateIcon(RunOption, "/object/Refresh.png");
                // The refresh link is drawn as a button and carries the DoCommand command type,
                // the same attribute the form submit buttons use, so it runs RefreshLanguage as a
                // command.
                _Message.AddAttribute(ItemAttribute.Type, HtmlLinkBoxType.Button.ToString());
                _Message.AddAttribute(ItemAttribute.CommandType, Ultra_Type.DoCommand);


                using (var _OLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    _OLinks.Items = new AdvObjectItems();
                    var _OBack = _OLinks.Items.Add("Back", ComponentType.LinkButton);
                    _OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    // The back link goes to the platform admin page only when the request's
                    // _Source parameter equals "platform" in any letter case. Otherwise, including
                    // when _Source is absent, it goes to the application admin page.
                    if (string.Equals(BaseDetail.Get("_Source"), "platform", System.StringComparison.OrdinalIgnoreCase))
                    {
                        _OBack.Action = User.CreateUrl(RunOption, "/admin/platform/");
                    }
                    else
                    {
                        _OBack.Action = User.CreateUrl(RunOption, "/admin/application/");
                    }
                    _OBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // ShowPage wraps the compiled tree in the admin page with the PageLinks bar.
                    // Returning inside the using blocks means both trees are disposed after the
                    // result is built.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl
                        , User.Title(Titles.Language), ElementCompiler.Compile(User, RunOption, _Obj, RunOption.DrawOption, null, BaseDetail.GetList())
                        , "Language", "", "", _OLinks, BaseDetail);
                }
            }
        }
        #region Add Language
        /// <summary>
        /// Draws a required combo box filled from LanguagePlatform.ToData, which submits each row's
        /// Id and shows its Title. The Save button posts the chosen Id with the "/save/" action, so
        /// SaveLanguage receives a number, not a name.
        /// </summary>
        private static ActionResult InsertLanguage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (var _Obj = new AdvObjectItem("Form", ComponentType.Form))
            {
                _Obj.Items = new AdvObjectItems();
                _Obj.Action = User.CreateUrl(RunOption, BaseUrl);
                _Obj.Class.Append(PlatformClass.Vertical);
                var _OName = _Obj.Items.Add("LanguageName", ComponentType.ComboBox);
                _OName.Title = new AdvObjectPart(User.Title(Titles.Name));
                _OName.ItemIsRequired = true;
                _OName.Data = LanguagePlatform.ToData(User, RunOption);
                _OName.AddAttribute(ItemAttribute.Value, "Id");
                _OName.AddAttribute(ItemAttribute.Title, "Title");

                var _OSave = _Obj.Items.Add("Save", ComponentType.LinkButton, HtmlButtonType.Submit);
                _OSave.Title = new AdvObjectPart(User.Title(Titles.Save));
                _OSave.Action = new ActionResult("/save/");
                _OSave.Class.Append(PlatformClass.Right);
                _OSave.Class.Append(PlatformClass.Blue);
                _OSave.AddAttribute(ItemAttribute.CommandType, Ultra_Type.DoCommand);
                // Command results are written into the DivMessage division added right after the
                // button.
                _OSave.AddAttribute(ItemAttribute.MessageBoard, "DivMessage");
                var _OMessage = _Obj.Items.Add("DivMessage", ComponentType.Page);
                _OMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Message.ToString());

                using (var _OLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    _OLinks.Items = new AdvObjectItems();
                    var _OBack = _OLinks.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Button);
                    _OBack.Action = User.CreateUrl(RunOption, BaseUrl);
                    _OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _OBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, "/admin/language/insert/", User.Title(Titles.NewLanguage), ElementCompiler.Compile(User, RunOption, _Obj, RunOption.DrawOption, BaseDetail.GetList()), "Language", "", "", _OLinks, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Handles both steps of a deletion. If the request carries a LanguageName, that language
        /// is removed through SaveLanguage with Add false. If not, a form is drawn where the name
        /// is typed into a free text box and submitted back with "/delete/".
        /// </summary>
        private static ActionResult DeleteLanguage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (!BaseDetail.IsNullOrEmpty("LanguageName"))
            {
                return SaveLanguage(User, RunOption, BaseDetail, false);
            }
            using (var _Obj = new AdvObjectItem("Form", ComponentType.Form))
            {
                _Obj.Items = new AdvObjectItems();
                _Obj.Action = User.CreateUrl(RunOption, BaseUrl);
                _Obj.Class.Append(PlatformClass.Vertical);
                var _OName = _Obj.Items.Add("LanguageName", ComponentType.TextBox);
                _OName.Title = new AdvObjectPart(User.Title(Titles.Name));
                _OName.ItemIsRequired = true;

                var _OSave = _Obj.Items.Add("Delete", ComponentType.LinkButton, HtmlButtonType.Submit);
                _OSave.Title = new AdvObjectPart(User.Title(Titles.Delete));
                _OSave.Action = new ActionResult("/delete/");
                _OSave.Class.Append(PlatformClass.Right);
                _OSave.Class.Append(PlatformClass.Red);
                _OSave.AddAttribute(ItemAttribute.CommandType, Ultra_Type.DoCommand);
                _OSave.AddAttribute(ItemAttribute.MessageBoard, "DivMessage");
                var _OMessage = _Obj.Items.Add("DivMessage", ComponentType.Page);

                using (var _OLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    _OLinks.Items = new AdvObjectItems();
                    var _OBack = _OLinks.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Button);
                    _OBack.Action = User.CreateUrl(RunOption, BaseUrl);
                    _OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _OBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, "/admin/language/delete/", User.Title(Titles.NewLanguage), ElementCompiler.Compile(User, RunOption, _Obj, RunOption.DrawOption, BaseDetail.GetList()), "Language", "", "", _OLinks, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Adds (the chosen language's id) or removes (its name) a language in the Languages
        /// setting, which names the languages the start loads, and loads them again.
        /// </summary>
        private static ActionResult SaveLanguage(AdvUser User, RunOption RunOption, Parameters BaseDetail, bool Add)
        {
            // When adding, the incoming value is the language Id chosen in the insert combo box
            // and is turned into a name here; when deleting, it already is the name.
            string Name = BaseDetail.Get("LanguageName");
            if (Add)
            {
                // A non-numeric value, or an Id with no matching language, yields null, and the
                // next check rejects it.
                Name = int.TryParse(Name, out int LanguageId) ? LanguagePlatform.GetById(LanguageId)?.LanguageName : null;
            }
            // Rejects an empty name and both no-op cases. Adding a language that is already loaded
            // gives true == true. Removing one that is not loaded gives false == false. Either way
            // the input-unavailable warning is returned and nothing is saved.
            if (string.IsNullOrEmpty(Name) || (Application.Languages[Name] != null) == Add)
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Language), User.Message(Messages.InputDataUnavailable), "");
            }
            // Rebuilds the full list from the loaded languages and skips the target name, ignoring
            // case. A removal therefore drops that name. An add appends it at the end once, so it
            // is never listed twice.
            var Names = new System.Collections.Generic.List<string>();
            foreach (Language Item in Application.Languages)
            {
                if (!string.Equals(Item.LanguageName, Name, System.StringComparison.OrdinalIgnoreCase))
                {
                    Names.Add(Item.LanguageName);
                }
            }
            if (Add)
            {
                Names.Add(Name);
            }
            // Stores the names as one comma-separated Languages setting: with A and B loaded,
            // adding C saves "A,B,C" and removing B saves "A". The languages are reloaded from
            // this setting only afterwards, in RefreshLanguage.
            ApplicationSettingHandler.SaveSetting(User, RunOption, PlatformSettingBase.Languages.ToString(), string.Join(",", Names), false);
            return RefreshLanguage(User, RunOption, BaseDetail);
        }
        /// <summary>
        /// Reached by the refresh command and after every save. It re-runs
        /// ApplicationInitial.InitialLanguages and reports the outcome as a notice: an Error status
        /// gives the cannot-refresh message, and any other status gives the refresh-done message.
        /// </summary>
        private static ActionResult RefreshLanguage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            var _Result = ApplicationInitial.InitialLanguages(User, RunOption);
            if (_Result.Status == InitialStatus.Error)
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.CanNotRefreshTheLanguages), "");
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Message, User.Title(Titles.YourOperation), User.Message(Messages.RefreshIsDone), "");
            }
        }
        #endregion



        #endregion
    }
}
