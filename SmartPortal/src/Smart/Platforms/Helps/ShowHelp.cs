/*
 * Serves platform help through two actions. The help action handles search, object help and
 * onboarding commands. Without a command it falls back, in order, to object help when an ObjectId
 * or ObjectName is given, then to a static .htm page in the user's language folder named by the
 * request path, and finally to an empty help page. The tip action loads a page from the platform
 * tips folder and expands its short codes. Object help and onboarding both resolve an object id,
 * load rows through a handler and draw each row as a heading plus a note inside one div.
 * HasParentSegment guards both file-serving paths.
 */
using System.Web;

namespace Smart.Platforms.Helps
{
    static class ShowHelp
    {
        #region Private
        /// <summary>
        /// Path of the help action. GetActionType uses it, and it is removed from the request path
        /// to get the help file name.
        /// </summary>
        private static string BaseUrl = "/admin/help/";

        public static void Initial()
        {
            ActionItem v;
            // Both actions register with high security on the same "/admin/help/" path; only
            // ShowHelp also carries the Tools action type.
            v=Application.Add("Platform.ShowHelp" , "ShowHelp" , Help , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Tools}, SecurityType.High, ThemesType.AdminThemes, "/admin/help/","help.png");
            v.ActTitle=new AdvObjectPart("language.ShowHelp");
            v=Application.Add("Platform.ShowTip" , "ShowTip" , ShowTip , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Protected}, SecurityType.High, ThemesType.AdminThemes, "/admin/help/","help.png");
            v.ActTitle=new AdvObjectPart("language.ShowTip");
        }
        private static ActionResult Help(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Only "search", "object" and "boarding" are handled here; any other or empty command
            // falls through to the fallbacks below in order.
            var _ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (_ActionType)
            {
                case "search": return SearchHelp(User, RunOption, BaseDetail);
                case "object": return ShowObject(User, RunOption, BaseDetail);
                case "boarding": return ShowBoarding(User, RunOption, BaseDetail);
                default: break;
            }

            #region ObjectHelp
            // Either parameter leads to object help even when no "object" command was given.
            if ((BaseDetail["ObjectId"] != null) || (BaseDetail["ObjectName"] != null))
            {
                return ShowObject(User, RunOption, BaseDetail);
            }
            #endregion

            #region AreaHelp
            if (!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
            {
                // The request path is lowercased and "/admin/help/" is removed to get the file
                // name. For example, "/admin/help/Users/" becomes "users/", then "users", then
                // "users.htm".
                var x = RunOption.Page.Path(RunOption).ToLower().Replace("/admin/help/", "");
                if (!string.IsNullOrEmpty(x))
                {
                    if (x.EndsWith("/")) x = x.Substring(0, x.Length - 1);
                    if (!x.EndsWith(".htm")) x += ".htm";
                    // Any name containing a ".." segment is refused before it is joined into a
                    // file path.
                    if (HasParentSegment(x)) return new ActionResult(User.Message(Messages.UnknownCommand));
                    // The file is read from DefaultPlatformUrl + "/help/" + the user's language
                    // name + "/" + the name, using the default cache policy; the out value is
                    // discarded.
                    return Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/help/" + User.Language.LanguageName + "/" + x, ActionCache.Default, out var _);
                }
            }
            #endregion

            #region Else
            // With no command, object or file name, an empty help page is shown with a back link
            // to the application admin page.
            using (var _Obj = new AdvObjectItem("Page", ComponentType.Page))
            {
                _Obj.Items = new AdvObjectItems();

                using (var _OLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    _OLinks.Items = new AdvObjectItems();
                    var _OBack = _OLinks.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Button);
                    _OBack.Action = User.CreateUrl(RunOption, "/admin/application/");
                    _OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _OBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, "/admin/help/", User.Title(Titles.Help), ElementCompiler.Compile(User, RunOption, _Obj, RunOption.DrawOption, BaseDetail.GetList()), "ShowHelp", "", "", _OLinks, BaseDetail);
                }
            }
            #endregion
        }
        private static ActionResult ShowObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            var _ObjectId = "";
            // ObjectName is looked up within the user's current program. ObjectId is read second,
            // so it wins when both are given.
            if (BaseDetail["ObjectName"] != null) _ObjectId = ObjectHandler.GetId(User, RunOption, User.Program(RunOption).ProgramId, BaseDetail["ObjectName"].ToString(), out var _).ToString();
            if (BaseDetail["ObjectId"] != null) _ObjectId = BaseDetail["ObjectId"].ToString();
            // If no id could be found, a not-allowed note asks for the object qualifier.
            if (string.IsNullOrEmpty(_ObjectId)) return UltraPage.ShowNote(User, RunOption, ResultType.NotAllowed, User.Title(Titles.Help), User.Message(Messages.ObjectQualefierNotSet), "", "", "");
            using (var _Data = ObjectHelpHandler.Loads(User, RunOption, _ObjectId))
            {
                if (_Data.Count > 0)
                {
                    using (var _Obj = new AdvObjectItem("Item", ComponentType.SystemElement))
                    {
                        using (var _Div = new HtmlTag(_Obj.Id.ToString(), "div", ""))
                        {
                            _Div.Class.Append("sp-help");
                            // Admin-group users also get an edit link to the object help editor,
                            // opened in a new tab. Its query names the object the same way the
                            // request did, except that here ObjectName overrides ObjectId.
                            if (User.IsAdminGroup)
                            {
                                var _Command = "";
                                if (BaseDetail["ObjectId"] != null) _Command = "?ObjectId=" + BaseDetail["ObjectId"].ToString();
                                if (BaseDetail["ObjectName"] != null) _Command = "?ObjectName=" + BaseDetail["ObjectName"].ToString();
                                var _OEditHelp = _Div.Add(_Obj.Id.ToString(), "div");
                                _OEditHelp.Class.Append("sp-center");

                                var _OEdit = _OEditHelp.Add(_Obj.Id.ToString(), "div");
                                _OEdit.AddAttribute("href", "/admin/object/help/" + _Command);
                                _OEdit.AddAttribute("target", "_blank");
                                _OEdit.InnerHtml.Append(User.Title(Titles.Edit));
                            }

                            // Each row adds a div holding an h2 with HelpTitle, followed by a div
                            // with HelpNote; both values are appended as inner HTML.
                            while (_Data.Read())
                            {
                                var _OTitle = _Div.Add(_Obj.Id.ToString(), "div");
                                _OTitle.Class.Append("sp-help-title");
                                var _OHeading = _OTitle.Add(_Obj.Id.ToString(), "h2");
                                _OHeading.InnerHtml.Append(_Data["HelpTitle"].ToString());
                                var _OText = _Div.Add(_Obj.Id.ToString(), "div");
                                _OText.Class.Append("sp-help-text");
                                _OText.InnerHtml.Append(_Data["HelpNote"].ToString());
                            }

                            // The finished div is drawn to markup and set as the value of a
                            // Division item, so ElementCompiler can return it as the action
                            // result.
                            using (var _OPage = new AdvObjectItem("Page", ComponentType.Division))
                            {
                                _OPage.Items = new AdvObjectItems();
                                _OPage.Value = new ActionResult(_Div.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
                                return ElementCompiler.Compile(User, RunOption, _OPage, RunOption.DrawOption, BaseDetail.GetList());
                            }
                        }
                    }
                }
            }
            // Reached when the handler returns no rows: a help-not-found note is shown.
            return UltraPage.ShowNote(User, RunOption, ResultType.NotAllowed, User.Title(Titles.Help), User.Message(Messages.HelpIsNotFound), "", "", "");
        }
        /// <summary>
        /// Follows the same steps as ShowObject, but its rows come from ObjectBoardingHandler
        /// filtered by the current user's id, it uses the sp-boarding classes, and with no rows it
        /// returns a plain Ok result instead of a note.
        /// </summary>
        private static ActionResult ShowBoarding(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            var _ObjectId = "";
            if (BaseDetail["ObjectName"] != null) _ObjectId = ObjectHandler.GetId(User, RunOption, User.Program(RunOption).ProgramId, BaseDetail["ObjectName"].ToString(), out var _).ToString();
            if (BaseDetail["ObjectId"] != null) _ObjectId = BaseDetail["ObjectId"].ToString();
            if (string.IsNullOrEmpty(_ObjectId)) return UltraPage.ShowNote(User, RunOption, ResultType.NotAllowed, User.Title(Titles.Help), User.Message(Messages.ObjectQualefierNotSet), "", "", "");
            using (var _Data = ObjectBoardingHandler.Loads(User, RunOption, (int)User.UserId, _ObjectId))
            {
                if (!_Data.Empty())
                {
                    using (var _Obj = new AdvObjectItem("Page", ComponentType.SystemElement))
                    {
                        var _Id = _Obj.Id;
                        using (var _Div = new HtmlTag(_Id.ToString(), "div", ""))
                        {
                            _Div.Class.Append("sp-boarding");
                            if (User.IsAdminGroup)
                            {
                                var _Command = "";
                                if (BaseDetail["ObjectId"] != null) _Command = "?ObjectId=" + BaseDetail["ObjectId"].ToString();
                                if (BaseDetail["ObjectName"] != null) _Command = "?ObjectName=" + BaseDetail["ObjectName"].ToString();
                                var _OEditHelp = _Div.Add(_Obj.Id.ToString(), "div");
                                _OEditHelp.Class.Append("sp-center");

                                var _OEdit = _OEditHelp.Add(_Obj.Id.ToString(), "div");
                                _OEdit.AddAttribute("href", "/admin/object/help/" + _Command);
                                _OEdit.AddAttribute("target", "_blank");
                                _OEdit.InnerHtml.Append(User.Title(Titles.Edit));
                            }

                            while (_Data.Read())
                            {
                                var _OTitle = _Div.Add(_Obj.Id.ToString(), "div");
                                _OTitle.Class.Append("sp-boarding-title");
                                var _OHeading = _OTitle.Add(_Obj.Id.ToString(), "h2");
                                _OHeading.InnerHtml.Append(_Data["HelpTitle"].ToString());
                                var _OText = _Div.Add(_Obj.Id.ToString(), "div");
                                _OText.Class.Append("sp-boarding-text");
                                _OText.InnerHtml.Append(_Data["HelpNote"].ToString());
                            }

                            using (var _OPage = new AdvObjectItem("Page", ComponentType.Division))
                            {
                                _OPage.Items = new AdvObjectItems();
                                _OPage.Value = new ActionResult(_Div.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
                                return ElementCompiler.Compile(User, RunOption, _OPage, RunOption.DrawOption, BaseDetail.GetList());
                            }
                        }
                    }
                }
            }
            return new ActionResult(ResultType.Ok);
        }
        /// <summary>
        /// Searches help by the Text parameter and returns a light-box accordion. Each match gets
        /// an item whose title joins ObjectTitle and HelpTitle with "--", followed by its note: a
        /// match with titles "Users" and "Add" shows "Users--Add", and a null field becomes an
        /// empty string beside the "--". If nothing matches, a single not-found item is shown.
        /// </summary>
        private static ActionResult SearchHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            var _Text = BaseDetail["Text"].ToString();
            using (var _Data = ObjectHelpHandler.Search(User, RunOption, _Text))
            {
                using (var _Obj = new AdvObjectItem("accordion", ComponentType.LightBox))
                {
                    _Obj.Items = new AdvObjectItems();
                    if (_Data.Count > 0)
                    {
                        while (_Data.Read())
                        {
                            var _Item = _Obj.Items.Add("div", ComponentType.Page);
                            _Item.Items = new AdvObjectItems();
                            var _ItemTitle = _Item.Items.Add("h3", ComponentType.TextBox);
                            _ItemTitle.Value = new ActionResult(_Data["ObjectTitle"]?.ToString() + "--" + _Data["HelpTitle"]?.ToString());
                            var _ItemNote = _Item.Items.Add("h3", ComponentType.TextBox);
                            _ItemNote.Value = new ActionResult(_Data["HelpNote"].ToString());
                        }
                    }
                    else
                    {
                        var _Item = _Obj.Items.Add("div", ComponentType.Page);
                        _Item.Items = new AdvObjectItems();
                        var _ItemTitle = _Item.Items.Add("h3", ComponentType.TextBox);
                        _ItemTitle.Value = new ActionResult(User.Title(Titles.NotFound));
                        var _ItemNote = _Item.Items.Add("h3", ComponentType.TextBox);
                        _ItemNote.Value = new ActionResult(User.Message(Messages.NoItemFond));
                    }

                    return ElementCompiler.Compile(User, RunOption, _Obj, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
        /// <summary>
        /// Opens a tip file with no caching. A bare name such as "intro" reads DefaultPlatformUrl +
        /// "/tips/intro/default.htm". A name that contains "/" is appended directly after "/tips",
        /// so "/intro/a.htm" reads "/tips/intro/a.htm".
        /// </summary>
        private static ActionResult ShowTip(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            ActionResult _Result;
            // The ".." check runs before either path is built.
            if (HasParentSegment(BaseDetail["TipName"].ToString())) return new ActionResult(User.Message(Messages.UnknownCommand));
            if (!BaseDetail["TipName"].ToString().Contains("/"))
            {
                _Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/tips/" + BaseDetail["TipName"].ToString() + "/default.htm", ActionCache.NoCache, out var _);
            }
            else
            {
                _Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/tips" + BaseDetail["TipName"].ToString(), ActionCache.NoCache, out var _);
            }
            // Short codes in the loaded file are expanded before the result is placed into the
            // page with a back link to the application admin page.
            _Result = ShortCodes.Compile(User, RunOption, _Result, null, BaseDetail.GetList(), 0, false);
            using (var _OLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                _OLinks.Items = new AdvObjectItems();
                var _OBack = _OLinks.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Button);
                _OBack.Action = User.CreateUrl(RunOption, "/admin/application/");
                _OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                _OBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, Application.DefaultPlatformUrl + "/tips/", User.Title(Titles.Tip), _Result, "tips", "", "", _OLinks, BaseDetail);
            }
        }
        private static ActionResult Boarding(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Ok);
        }
        /// <summary>
        /// Splits on both slash kinds and returns true when any segment, after trimming spaces, is
        /// exactly "..". So "a/ .. /b" returns true, while "a..b" returns false because ".." is not
        /// a segment of its own there.
        /// </summary>
        private static bool HasParentSegment(string path)
        {
            foreach (var _Part in path.Split('/', '\\'))
            {
                if (_Part.Trim() == "..") return true;
            }
            return false;
        }
        #endregion
    }
}
