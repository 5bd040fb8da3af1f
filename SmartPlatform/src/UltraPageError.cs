/*
 * Turns an ActionMessage describing a failed request into an error response, in one of several
 * forms: full HTML, page, frame, notification section, or plain text or JSON. For the HTML, page
 * and frame forms, CheckObject first decides whether the platform has a custom error object for
 * the message's status group. If it does, GetParams builds the template values and ShowObject
 * opens that object. Otherwise ShowPlatform compiles a built-in ErrorPage element. GetParams
 * rewrites Message.Note as a side effect, so code reading the note afterwards sees the text chosen
 * for the error case.
 */
using System.Text;
using System.Web;

internal static class UltraPageError
{
    public static ActionResult ShowErrorHtml(AdvUser User, RunOption RunOption, ActionMessage Message)

    {
        // When localization yields an empty title, the message's log title is used for the HTML
        // wrapper instead.
        string Title = User.Title(Message.Title);

        if (string.IsNullOrEmpty(Title))
            Title = Message.LogTitle;

        // A custom platform error object takes precedence. The built-in ErrorPage element with the
        // ErrorHtml layout is used only when CheckObject returns false.
        if (CheckObject(User, RunOption, Message))
        {
            // The parameter list is disposed when this block exits, after ShowObject has returned.
            using (var Param = GetParams(User, RunOption, Message))
            {
                return UltraPage.ShowHtml(User, RunOption, Title, ShowObject(User, RunOption, Message.ResultType, Param));
            }
        }
        else
            return UltraPage.ShowHtml(User, RunOption, Title, ShowPlatform(User, RunOption, Message, HtmlErrorPageType.ErrorHtml));
    }

    public static ActionResult ShowErrorPage(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        try
        {
            if (CheckObject(User, RunOption, Message))
            {
                using (var Param = GetParams(User, RunOption, Message))
                {
                    return ShowObject(User, RunOption, Message.ResultType, Param);
                }
            }
            else
                return ShowPlatform(User, RunOption, Message, HtmlErrorPageType.ErrorPage);
        }
        catch (Exception ex)
        {
            // Any exception from either branch becomes a plain result carrying the exception
            // message under the message's own result type. This includes exceptions thrown while
            // building parameters.
            return new ActionResult(Message.ResultType, ex.Message);
        }
    }

    public static ActionResult ShowErrorFrame(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        // Makes the same choice as ShowErrorPage, but without exception handling, and uses the
        // ErrorFrame layout for the built-in page.
        if (CheckObject(User, RunOption, Message))
        {
            using (var Param = GetParams(User, RunOption, Message))
            {
                return ShowObject(User, RunOption, Message.ResultType, Param);
            }
        }
        else
            return ShowPlatform(User, RunOption, Message, HtmlErrorPageType.ErrorFrame);
    }

    public static ActionResult ShowErrorSection(AdvUser User, RunOption RunOption, ActionMessage Message)

    {
        // Renders only a compact error notification. The localized message is the title, and the
        // note becomes the body only when it is non-empty.
        using (AdvObjectItem Item = new AdvObjectItem("LabelError", SystemElementType.Notification, HtmlNotificationType.Error))
        {
            Item.Title = new AdvObjectPart(User.Message(Message.Message));

            if (!string.IsNullOrEmpty(Message.Note))
            {
                Item.Value = new ActionResult(Message.Note);
            }

            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, new JsonObject());
        }
    }

    internal static ActionResult ShowErrorText(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        // JSON output carries the unlocalized message key under "message" and the note under
        // "Text". Other output types get only the localized message.
        if (RunOption.OutputType == OutputType.Json)
        {
            using (JsonObject JsonObject = new JsonObject())
            {
                JsonObject.Add("message", Message.Message);
                JsonObject.Add("Text", Message.Note);

                return new ActionResult(ResultType.InformationWindow, JsonObject.ToString());
            }
        }
        else
        {
            return new ActionResult(ResultType.InformationWindow, User.Message(Message.Message));
        }
    }

    public static JsonList GetParams(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        // Callers wrap the returned list in using, so they own it and dispose it.
        JsonList ParamList = new JsonObject();

        // ActionName stays empty when RunOption is null.
        string ActionName = "";

        if (RunOption != null)
            ActionName = RunOption.ActionName;

        // Starts from the user program code and switches to the program resolved for this request
        // when there is one. This id is used below to look up actions.
        int ProgramId = Code.UserProgram;

        if (User.Program(RunOption) != null)
            ProgramId = User.Program(RunOption).ProgramId;

        string ErrorImage = "/pages/error/error.png";
        string ErrorName = "";
        string ErrorOffer = "";
        string ErrorTitle = "CanNotShow";

        // Each case sets the error name from an application-level message, the title from
        // user-level text, and usually the image and Message.Note. Cases that leave the image
        // alone keep /pages/error/error.png, and cases that leave the note alone keep the caller's
        // note.
        switch (Message.ResultType)
        {
            case ResultType.NotLogin:
                ErrorName = Application.Message(Messages.ErrorNotAuthority);
                ErrorTitle = User.Message(Messages.ErrorNotAuthority);
                // This replaces any note the caller supplied.
                Message.Note = User.Title(Titles.ReasonError) + ":<br/>" + User.Message(Messages.TimeOutSession);

                if (RunOption.Page.Context != null)
                {
                    // The query string is lowercased and every "act=" is removed. If "&path="
                    // follows, only the text after it is kept (6 characters are skipped). For
                    // example, "act=home&path=/shop/cart" becomes "home&path=/shop/cart" and then
                    // "/shop/cart", which becomes the encoded redirect value of the login link.
                    string Path = RunOption.Page.Context.Request.QueryString.ToString().ToLower().Replace("act=", String.Empty);

                    if (Path.Contains("&path="))
                        Path = Path.Substring(Path.IndexOf("&path=") + 6);

                    ErrorOffer = "<a href=\"/admin/?redirect=" + HttpUtility.HtmlEncode(Path) + "\">" + User.Title(Titles.Login) + "</a>";
                }

                ErrorImage = "/pages/error/NotLogin.png";

                break;

            case ResultType.NotAccess:
                ErrorName = "Access denied";
                ErrorTitle = User.Title(Titles.NotAccess);
                Message.Note = User.Message(Messages.ErrorFindPage);

                ErrorImage = "/pages/error/NotAccess.png";

                break;

            case ResultType.NotAccessInCode:
                ErrorName = "Forbidden.";
                ErrorTitle = User.Title(Titles.NotAccess);
                Message.Note = User.Message(Messages.ReasonError) + "<br />" + User.Message(Messages.NotActiveUser) + "<br />" + User.Message(Messages.TimeOutSession);

                ErrorImage = "/pages/error/NotAccess.png";
                break;

            case ResultType.NotAccessInProgram:
                ErrorName = Application.Message(Messages.ErrorNotFindAccess);
                ErrorTitle = User.Message(Messages.ErrorNotFindAccess);
                Message.Note = User.Message(Messages.ErrorNotFindAccess);

                // Only members of the admin group get a quick-fix link. Other users see only the
                // message.
                if (User.IsAdminGroup)
                {
                    // A URL-style action name is first resolved to its registered action. If no
                    // action matches, the name is cleared and no link is offered.
                    if (ActionName.StartsWith('/'))
                    {
                        ActionItem ActionItem = Application.Actions.CheckUrl(ProgramId, ActionName);

                        if (ActionItem != null)
                        {
                            ActionName = ActionItem.ActAction;
                        }
                        else
                        {
                            ActionName = "";
                        }
                    }

                    if (!string.IsNullOrEmpty(ActionName))
                    {
                        ActionItem ActionItem = Application.Actions[ProgramId, ActionName];

                        if (ActionItem != null)
                        {
                            // Actions whose types include Base are checked with program id 0
                            // instead of the current program.
                            if (ActionItem.ActType != null && Array.IndexOf(ActionItem.ActType, ActionType.Base) != -1)
                            {
                                ProgramId = 0;
                            }

                            ActionMessage ActionMessage = null;

                            // A zero id from GetId produces a Quick Insert link, and any other id
                            // produces Quick Access. An action missing from the registry also gets
                            // Quick Access.
                            if (ObjectHandler.GetId(User, RunOption, ProgramId, ActionName, out ActionMessage) == 0)
                            {
                                ErrorOffer = "<a href=\"/admin/object/quickSave/?ObjectName=" + HttpUtility.HtmlEncode(ActionName) + "\">Quick Insert</a>";
                            }
                            else
                            {
                                ErrorOffer = "<a href=\"/admin/access/quick/?ObjectName=" + HttpUtility.HtmlEncode(ActionName) + "\">Quick Access</a>";
                            }
                        }
                        else
                        {
                            ErrorOffer = "<a href=\"/admin/access/quick/?ObjectName=" + HttpUtility.HtmlEncode(ActionName) + "\">Quick Access</a>";
                        }
                    }
                }

                ErrorImage = "/pages/error/NotAccess.png";

                break;

            case ResultType.FaildActType:
                ErrorName = Application.Message(Messages.ErrorNotFindAction);
                ErrorTitle = User.Message(Messages.ErrorNotFindAction);
                Message.Note = User.Message(Messages.ErrorNotFindAction);

                // Admins get the HTML-encoded action name appended to the note.
                if (User != null && User.IsAdminGroup)
                {
                    Message.Note += HttpUtility.HtmlEncode(ActionName);
                }

                // Outside Run mode the encoded name is appended as well. This check is independent
                // of the admin check above.
                if (Application.ApplicationMode != ApplicationMode.Run)
                {
                    Message.Note += HttpUtility.HtmlEncode(ActionName);
                }

                ErrorImage = "/pages/error/NotFound.png";

                break;

            case ResultType.NotFindAction:
                ErrorName = Application.Message(Messages.ErrorFindPage);
                ErrorTitle = User.Message(Messages.ErrorFindPage);
                Message.Note = User.Message(Messages.ErrorFindPage);

                ErrorImage = "/pages/error/NotFound.png";
                break;

            // The not-enough-param and stop-loop cases leave the note and the image as they were.
            case ResultType.NotEnoughParam:
                ErrorName = Application.Message(Messages.ErrorNotEnoughParam);
                ErrorTitle = User.Message(Messages.ErrorNotEnoughParam);
                break;

            case ResultType.StopLoop:
                ErrorName = Application.Message(Messages.ErrorStopLoop);
                ErrorTitle = User.Message(Messages.ErrorStopLoop);
                break;

            case ResultType.ServerError:
                ErrorName = Application.Message(Messages.ErrorInternalServer);
                ErrorTitle = User.Message(Messages.ErrorInternalServer);

                // Server errors keep a note supplied by the caller and fall back to "System Error"
                // only when that note is null or empty.
                if (String.IsNullOrEmpty(Message.Note))
                {
                    Message.Note = "System Error";
                }

                break;

            default:
                ErrorName = Application.Message(Messages.ErrorApplicationServer);

                // Result types not listed above prefer the message's log title over the generic
                // localized title.
                if (!string.IsNullOrEmpty(Message.LogTitle))

                {
                    ErrorTitle = Message.LogTitle;
                }
                else
                {
                    ErrorTitle = User.Message(Messages.ErrorApplicationServer);
                }

                if (String.IsNullOrEmpty(Message.Note))
                {
                    Message.Note = "System Error";
                }

                break;
        }

        // These keys are the values handed to the platform error object. ErrorText carries the
        // note as rewritten above.
        ParamList.Add("ErrorDate", DateTime.Now.ToString());
        ParamList.Add("ErrorImage", ErrorImage);
        ParamList.Add("ErrorTitle", ErrorTitle);
        ParamList.Add("ErrorType", Message.ResultType.ToString());
        ParamList.Add("ErrorName", ErrorName);

        // A null action name is sent as an empty string.
        if (ActionName != null)
        {
            ParamList.Add("ActionName", ActionName);
        }
        else
        {
            ParamList.Add("ActionName", "");
        }

        // A new Random yields a value from 0 to 99, which is added under "rand".
        Random rand = new Random();
        int randomNumber = rand.Next(100);

        ParamList.Add("ErrorText", Message.Note);
        ParamList.Add("ErrorOffer", ErrorOffer);
        ParamList.Add("rand", randomNumber.ToString());

        // ProgramTitle is added only while the application is running and a user, business and
        // program are all present.
        if (Application.ApplicationState == ApplicationState.Run && User != null)
        {
            if (User.Business(RunOption) != null && User.Program(RunOption) != null)
            {
                ParamList.Add("ProgramTitle", User.Language.GetString(User.Program(RunOption).ProgramTitle));
            }
        }

        var BeginProgram = User.Begin(RunOption);

        if (BeginProgram != null)
        {
            // The begin title is passed with its "[Title]" placeholder removed.
            ParamList.Add("ApplicationTitle", BeginProgram.BeginTitle.Replace("[Title]", ""));
        }

        ParamList.Add("ApplicationVersion", Application.ApplicationVersion);

        return ParamList;
    }

    public static bool CheckObject(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        // Custom error objects are considered only when the application root is Platform.
        // Otherwise the built-in page is used.
        if (Application.ApplicationRoot == ApplicationRoot.Platform)
        {
            PlatformObject PlatformObject = PlatformObject.Error500;

            // Integer division by ten groups result type values. Any value from 4030 to 4039, for
            // instance, maps to case 403 and Error403. Values outside the four listed groups keep
            // Error500.
            switch ((int)Message.ResultType / 10)
            {
                case 400:
                    PlatformObject = PlatformObject.Error400;
                    break;
                case 403:
                    PlatformObject = PlatformObject.Error403;
                    break;
                case 404:
                    PlatformObject = PlatformObject.Error404;
                    break;
                case 405:
                    PlatformObject = PlatformObject.Error405;
                    break;
            }

            // Returns true only if Application.CheckObject confirms the chosen object for this
            // user and request.
            return Application.CheckObject(User, RunOption, PlatformObject);
        }
        else
            return false;
    }

    public static ActionResult ShowObject(AdvUser User, RunOption RunOption, ResultType ResultType, JsonList Params)
    {
        PlatformObject PlatformObject = PlatformObject.Error500;

        // Uses the same grouping as CheckObject, so for the same result type the object opened
        // here is the one CheckObject tested.
        switch ((int)ResultType / 10)
        {
            case 400:
                PlatformObject = PlatformObject.Error400;
                break;
            case 403:
                PlatformObject = PlatformObject.Error403;
                break;
            case 404:
                PlatformObject = PlatformObject.Error404;
                break;
            case 405:
                PlatformObject = PlatformObject.Error405;
                break;
        }

        return Application.OpenObject(User, RunOption, PlatformObject, true, Params);
    }

    public static ActionResult ShowPlatform(AdvUser User, RunOption RunOption, ActionMessage Message, HtmlErrorPageType HtmlErrorPageType)
    {
        // Builds the built-in error element: the localized title, the localized message as its
        // value, the rendered suggestions as its note and the raw note as its footer.
        using (AdvObjectItem AdvObjectItem = new AdvObjectItem("ErrorPage", SystemElementType.ErrorPage, HtmlErrorPageType))
        {
            AdvObjectItem.Title = new AdvObjectPart(User.Title(Message.Title));
            AdvObjectItem.Value = new ActionResult(User.Message(Message.Message));

            if (Message.Suggestions != null)
            {
                AdvObjectItem.Note = new AdvObjectPart(UltraPage.CreateSuggestion(User, RunOption, Message.Suggestions).ToString());
            }

            if (Message.Note != null)
            {
                AdvObjectItem.Footer = new AdvObjectPart(Message.Note.ToString());
            }

            AdvObjectItem.ItemIsCompiled = false;

            // The image follows the result type. Login, access and not-found cases get their own
            // pictures, and every other type gets Error.png.
            switch (Message.ResultType)
            {
                case ResultType.NotLogin:
                    AdvObjectItem.Image = new AdvObjectImage("/pages/error/NotLogin.png"); break;
                case ResultType.NotAccess:
                    AdvObjectItem.Image = new AdvObjectImage("/pages/error/NotAccess.png"); break;
                case ResultType.NotAccessInCode:
                    AdvObjectItem.Image = new AdvObjectImage("/pages/error/NotAccess.png"); break;
                case ResultType.NotAccessInProgram:
                    AdvObjectItem.Image = new AdvObjectImage("/pages/error/NotAccess.png"); break;
                case ResultType.FaildActType:
                case ResultType.NotFindAction:
                case ResultType.NotEnoughParam:
                    AdvObjectItem.Image = new AdvObjectImage("/pages/error/NotFound.png"); break;
                default:
                    AdvObjectItem.Image = new AdvObjectImage("/pages/error/Error.png"); break;
            }

            // The page header is rewritten from the message before compiling. The URL, title and
            // append text are set, and the setting and alert are cleared.
            RunOption.Page.Header.Url = Message.Page_Url;
            RunOption.Page.Header.SetTitle(User.Title(Message.Title));

            // An empty page image leaves the existing header image unchanged.
            if (!String.IsNullOrEmpty(Message.Page_Image))
            {
                RunOption.Page.Header.Image = Message.Page_Image;
            }

            RunOption.Page.Header.Setting = "";
            RunOption.Page.Header.Append = Message.Page_Append;
            RunOption.Page.Header.Alert = "";

            // The as-cast leaves Links null when Page_Link is not an AdvObjectItem.
            RunOption.Links = Message.Page_Link as AdvObjectItem;

            return ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, null, null);
        }
    }
}
