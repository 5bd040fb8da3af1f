/*
 * Handles a page object that covers profile registration and initial user data. The constructor
 * registers the object type and its subtype names, and Draw serves each request. Draw wraps the
 * request's object in RunOption.Object, reads its ObjectStructure as a profile subtype, and hands
 * Register, RegisterPage, OneTimePassword and Attach pages to their own static Show handlers. Any
 * other subtype runs the object's SQL through ShowInitial and returns JSON. UltraObjectRegister
 * renders the sign-up form and also serves its "check" and "save" actions. Saving runs in a fixed
 * order: validate, check for duplicates, create the user, store profile data, run the send event,
 * then log the new user in.
 */
using System;
using System.Data;

/// <summary>
/// Profile object type: it draws the registration-related subtypes through their handlers and
/// answers every other subtype itself by running the object's query.
/// </summary>
internal class UltraObjectProfile : UltraObject
{
    /// <summary>
    /// Runs once per instance: it registers this object type with Draw as its page callback, then
    /// adds each subtype name it responds to.
    /// </summary>
    public UltraObjectProfile()
    {


        // The returned registration collects the subtype entries added below.
        var profile = Application.Objects.Add(UltraObjectType.Profile, new BaseOnPage(Draw), "649D7063-EE73-43EF-826C-1A98A290658F", 7);

        // Each subtype entry is added with an empty second value; the first entry also has an
        // empty name.
        profile.Add("", "");
        profile.Add(UltraObjectProfileType.Register, "");
        profile.Add(UltraObjectProfileType.RegisterPage, "");
        profile.Add(UltraObjectProfileType.OneTimePassword, "");
        profile.Add(UltraObjectProfileType.Attach, "");
        profile.Add(UltraObjectProfileType.AttachPage, "");
        profile.Add(UltraObjectProfileType.Initial, "");

    }
    /// <summary>
    /// Entry point for every request to this object type. It picks the handler from the object's
    /// stored structure and always returns the handler's result.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Storing the object on RunOption lets every handler below read it as RunOption.Object;
        // the using block disposes it once the chosen handler has returned.
        using (var Object = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
        {
            if (RunOption.Object == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType._204, Titles.Object, Messages.ErrorEmptyData, Suggestions.PleaseControlData);
            }
            // An empty ObjectStructure is treated as a Register page.
            var _ProfileType = UltraObjectProfileType.Register;
            if (!string.IsNullOrEmpty(RunOption.Object.ObjectStructure))
            {
                // Register is passed as the fallback value, so a structure string that does not
                // parse also ends up as Register.
                _ProfileType = Code.ToEnum(RunOption.Object.ObjectStructure, UltraObjectProfileType.Register);
            }

            // The selected subtype is passed on, so shared handlers can tell the page variant from
            // the plain variant (for example RegisterPage from Register).
            switch (_ProfileType)
            {
                case UltraObjectProfileType.RegisterPage:
                case UltraObjectProfileType.Register:
                    return UltraObjectRegister.Show(User, RunOption, this, BaseDetail, _ProfileType);
                case UltraObjectProfileType.OneTimePassword:
                    return UltraObjectOneTime.Show(User, RunOption, this, BaseDetail, _ProfileType);
                case UltraObjectProfileType.Attach:
                case UltraObjectProfileType.AttachPage:
                    return UltraObjectAttach.Show(User, RunOption, this, BaseDetail, _ProfileType);
                // Initial, and any subtype not listed above, produces JSON from the object's query
                // rather than an HTML page.
                default:
                    return ShowInitial(User, RunOption, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Renders a generic form or handler page for the current object. A usable action cache is
    /// served first, so the page is only rebuilt when there is no cache hit.
    /// </summary>
    private ActionResult EnterProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Caching is skipped entirely when no action item is set or the action is marked NonCache.
        if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NonCache)
        {
            CacheItem _CacheItem = ObjectHandler.GetActionCache(User, RunOption, BaseDetail);
            if (_CacheItem != null && !_CacheItem.IsNullOrEmpty())
            {
                // The cached header replaces the page header only when this object shows a header
                // and the cache actually holds one.
                if (RunOption.IsShowHeader(RunOption.ActionItem.Object))
                {
                    if (_CacheItem.Header != null)
                    {
                        RunOption.Page.Header = new AdvPageHeader(_CacheItem.Header);
                    }
                }
                // A cache hit returns the cached text directly and never runs the page header or
                // compile steps.
                return new ActionResult(_CacheItem.ToString());
            }
        }

        // The page header is built first, and the body is appended to the same result, so header
        // markup always comes before the form.
        using (ActionResult _PageValue = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
        {

            // Without an ObjectValue, the object's own items are drawn as an insert form that
            // posts back to this object's URL.
            if (RunOption.Object.ObjectValue.IsNullOrEmpty())
            {
                using (var Object = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.ObjectForm))
                {
                    Object.Items = RunOption.Object.Items;
                    Object.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));
                    using (var _DrawOption = new DrawOption(DrawType.InnerHtml))
                    {
                        // The "Insert" event is passed to the element compiler with the inner-HTML
                        // draw option.
                        _DrawOption.Event = "Insert";
                        _PageValue.Append(ElementCompiler.Compile(User, RunOption, Object, _DrawOption, BaseDetail.GetList()));
                    }
                }
            }
            else
            {
                {
                    // With an ObjectValue, the object's query and value are compiled by the shared
                    // handler instead.
                    _PageValue.Append(UltraObjectHandler.Compile(
                        User,
                        RunOption,
                        BaseDetail.GetList(),
                        RunOption.Object.ObjectQuery,
                        RunOption.Object.ObjectValue
                    ));
                }
            }

            return UltraPage.Show(User, RunOption, this, _PageValue, BaseDetail);
        }
    }
    /// <summary>
    /// Runs the object's query and returns a JSON object holding Result ("Ok" or "Error"), Message
    /// and, on success, one entry per result column.
    /// </summary>
    private ActionResult ShowInitial(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using var _View = new JsonArray();
        // Shortcodes in ObjectQuery are expanded against the request details before the query
        // runs; an empty expansion counts as a missing query.
        var sqlQuery = ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, BaseDetail.GetList());
        if (!string.IsNullOrEmpty(sqlQuery))
        {
            // یک مرتبه خروجی قبل از ورود اجرا شود
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter))
            {
                // The OnEnter output is thrown away. Unlike OnExit and OnError, whose output
                // becomes the JSON Message, only the side effects of OnEnter matter here.
                ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList(), true);

            }

            using (var SqlOption = new SqlOption(SqlSource.Program))
            {
                // The query runs against the program's data source through the current user's
                // connection.
                using (AdvData _Data = User.Query(RunOption).ExecSQL(User, RunOption, SqlOption, sqlQuery))
                {
                    // Only the first row is read, and any further rows are ignored.
                    if (_Data.Read())
                    {
                        int _ProgramId = RunOption.Object.ProgramId;
                        _View.Add("Result", "Ok");
                        if (_Data.Columns != null)
                        {
                            // The user's initials store is created on first use, so the Add below
                            // always has a target.
                            if (User.Initials == null) { User.Initials = new UserInitials(); }
                            // The whole row is stored under the current business id and this
                            // object's ProgramId, which keeps values apart when several programs
                            // or businesses load initials for the same user.
                            User.Initials.Add(User.Business(RunOption).BusinessId, _ProgramId, new JsonObject(_Data.RowToDetail()));
                            // Each column value is turned into a string, so the JSON entries are
                            // all text; for example, a column Age holding 30 becomes "Age":"30".
                            foreach (string column in _Data.Columns)
                            {
                                _View.Add(column, _Data[column].ToString());
                            }
                        }
                        // When an OnExit event is configured, its output is logged as well as
                        // returned in Message; otherwise Message is an empty string.
                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
                        {
                            string Out = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false).ToString();
                            Application.Savelog(User, RunOption, LogType.Execute, ResultType.Info, "", "", Out);
                            _View.Add("Message", Out);
                        }
                        else
                        {
                            _View.Add("Message", "");
                        }
                    }
                    else
                    {
                        // When no row comes back, the error is logged together with the expanded
                        // query to help trace it, and the JSON is returned right away.
                        _View.Add("Result", "Error");
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Info, Titles.Login, Messages.ErrorEmptyData, Application.Message(Messages.ErrorNotFindData) + ":" + sqlQuery);
                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError))
                        {
                            string Out = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList(), false).ToString();
                            Application.Savelog(User, RunOption, LogType.Execute, ResultType.Info, "", "", Out);
                            _View.Add("Message", Out);
                        }
                        else
                        {
                            _View.Add("Message", User.Message(Messages.ErrorNotFindData));
                        }
                        // Message holds either the OnError output or the localized not-found text.
                        return new ActionResult(DetailCompiler.SaveToJson(_View));

                    }
                }
            }
        }
        else
        {
            // An empty query skips OnEnter and the database call and produces the same
            // Error-shaped JSON.
            _View.Add("Result", "Error");
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Info, Application.Title(Titles.Login), Application.Message(Messages.EmptyQuery), Application.Message(Messages.EmptyQuery) + ":" + sqlQuery);
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError))
            {
                string Out = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList(), false).ToString();
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Info, "", "", Out);
                _View.Add("Message", Out);
            }
            else
            {

                _View.Add("Message", User.Message(Messages.EmptyQuery));
            }
            return new ActionResult(DetailCompiler.SaveToJson(_View));
        }
        // Reached only after a row was read, so the JSON carries "Ok", the column values and
        // Message.
        return new ActionResult(DetailCompiler.SaveToJson(_View));
    }

    /// <summary>
    /// The flag is only ever set here, and the base disposal always runs with true, whatever value
    /// the caller passed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

}
/// <summary>
/// Registration subtype: it renders the sign-up form and serves the "check" and "save" actions that
/// the form and the client post back.
/// </summary>
internal static class UltraObjectRegister
{
    /// <summary>
    /// Validates the configuration, lets the shared loader resolve the requested action, and then
    /// checks, saves or renders the form. A failed "check" falls through to the final return, which
    /// reports CheckMessage.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail, UltraObjectProfileType ProfileType)
    {

        // The title is resolved once so it can be used in the configuration error notes below.
        var Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList());

        // All three login options must be present before anything is rendered. The logged detail
        // names them so the missing one can be found.
        if (!ObjectCompiler.CheckOption(RunOption, new string[] { "_LoginType", "_LoginGroup", "_LoginField" }))
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Normal, Titles.Parameter, Messages.ErrorNotEnoughParam, "Check _LoginType|_LoginGroup|_LoginField");
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, Title, User.Message(Messages.ErrorNotEnoughParam));
        }

        // Items must be set, even though they may be empty; an empty list later selects the
        // built-in form.
        if (RunOption.Object.Items == null)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Normal, Titles.Parameter, Messages.ErrorNotEnoughParam, "Check Items");
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, Title, User.Message(Messages.ErrorNotEnoughParam));
        }

        // The login type is lowercased, so "Email" becomes "email". A type of "mobile|email" stays
        // as it is and is split up later in CheckProfile.
        string _LoginType = "email"; if (RunOption.CheckAttribute(ObjectAttribute._LoginType)) { _LoginType = RunOption.GetAttribute(ObjectAttribute._LoginType).ToLower(); }
        string _LoginGroup = ""; if (RunOption.CheckAttribute(ObjectAttribute._LoginGroup)) { _LoginGroup = RunOption.GetAttribute(ObjectAttribute._LoginGroup); }
        // _LoginField is the item whose FieldName becomes the profile table column; it stays null
        // when the named item is not found in Items.
        AdvObjectItem _LoginField = null; if (RunOption.CheckAttribute(ObjectAttribute._LoginField)) { _LoginField = RunOption.Object.Items.lookupName(RunOption.GetAttribute(ObjectAttribute._LoginField)); }


        // "check" and "save" are registered as base actions before LoadAndAction runs, so the
        // loader can resolve requests for them into _LoadAction.
        Object.BaseActions.Add("check", false);
        Object.BaseActions.Add("save", false);
        // A non-null result means the loader has already answered the request, and it is returned
        // unchanged.
        var _ResultLoadAndAction = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out string _LoadAction);
        if (_ResultLoadAndAction != null)
        {
            return _ResultLoadAndAction;
        }
        ActionMessage CheckMessage;
        switch (_LoadAction)
        {
            case "check":
                // A successful check answers with the plain text "OK". A failed one breaks out to
                // the final return, which carries the message set by CheckProfile.
                if (CheckProfile(User, RunOption, BaseDetail, _LoginType, out CheckMessage))
                {
                    return new ActionResult("OK");
                }
                break;
            // Save requests, such as the form's "/save/" button, run the whole registration chain
            // and return its result.
            case "save":
                return SaveProfile(User, RunOption, BaseDetail, _LoginType, _LoginField, _LoginGroup);

            default:


                // Any other action renders the page: the header first, then one of three bodies
                // chosen by ObjectValue, the item count and the subtype.
                using (ActionResult _PageValue = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
                {
                    if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                    {
                        if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                        {
                            // Register wraps the configured items in a form that posts to this
                            // object's URL. RegisterPage wraps them in a plain division without a
                            // form action.
                            if (ProfileType == UltraObjectProfileType.Register)
                            {
                                using (var _FormDetail = new JsonArray())
                                {
                                    using (var _Yek = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.ObjectForm))
                                    {
                                        _Yek.Items = RunOption.Object.Items;
                                        _Yek.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));
                                        // The resolved action name is written into the shared draw
                                        // option, so the compiled items can react to it.
                                        RunOption.DrawOption.Event = _LoadAction;
                                        _PageValue.Append(ElementCompiler.Compile(User, RunOption, _Yek, RunOption.DrawOption, _FormDetail));
                                    }
                                }
                            }
                            else
                            {
                                using (var _FormDetail = new JsonArray())
                                {
                                    using (var _Yek = new AdvObjectItem(RunOption.Object.ObjectName, ComponentType.Division))
                                    {
                                        _Yek.Items = RunOption.Object.Items;
                                        RunOption.DrawOption.Event = _LoadAction;
                                        _PageValue.Append(ElementCompiler.Compile(User, RunOption, _Yek, RunOption.DrawOption, _FormDetail));
                                    }
                                }
                            }

                        }
                        else
                        {
                            {
                                // With no configured items, the built-in layout from FormProfile
                                // is used instead.
                                _PageValue.Append(FormProfile(User, RunOption, BaseDetail, _LoginType));
                            }
                        }
                    }
                    else
                    {
                        {
                            _PageValue.Append(UltraObjectHandler.Compile(
                                User,
                                RunOption,
                                BaseDetail.GetList(),
                                RunOption.Object.ObjectQuery,
                                RunOption.Object.ObjectValue
                            ));
                        }
                    }
                    return UltraPage.Show(User, RunOption, Object, _PageValue, BaseDetail);
                }
        }
        // Reached only from a failed "check", where CheckProfile has set CheckMessage.
        return new ActionResult(CheckMessage.ResultType, CheckMessage.Note.ToString());
    }
    /// <summary>
    /// Builds the default sign-up markup as nested divisions: an outer login box, a container, a
    /// header with logo and titles, and a body holding the form. Login type "email" gives email and
    /// password fields; any other type gives mobile and captcha fields.
    /// </summary>
    public static ActionResult FormProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail, string _LoginType)
    {
        using var Object = new AdvObjectItem("Login", ComponentType.Division);
        Object.Items = new AdvObjectItems();
        // A Class attribute on the object is appended after the fixed "sp-login" class, and
        // ClassContainer is copied onto the outer division.
        Object.Class.Append("sp-login");


        if (RunOption.CheckAttribute(ObjectAttribute.Class))
        {

            Object.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
        }

        if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
        {

            Object.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));
        }
        var container = Object.Items.Add("Container", ComponentType.Division);
        container.Items = new AdvObjectItems();
        container.Class.Append("sp-login-container");

        var header = container.Items.Add("login-header", ComponentType.Division);
        header.Items = new AdvObjectItems();
        header.Class.Append("sp-login-header");
        // The business logo is shown only when it passes the image check; the business title and
        // login title are always shown.
        if (ValidationCompiler.IsValidImage(User, RunOption, User.Business(RunOption).BusinessLogo))
        {
            var logo = header.Items.AddByDivision("BusinessLogo", ComponentType.Picture, "sp-login-logo");
            logo.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
            logo.Image = new AdvObjectImage(User.Business(RunOption).BusinessLogo);
        }


        var BusinessTitle = header.Items.AddByDivision("BusinessTitle", ComponentType.Label, "sp-login-row sp-center");
        BusinessTitle.Class.Append("sp-font-bold sp-white");
        BusinessTitle.Value = new ActionResult(User.Business(RunOption).BusinessTitle);

        var LoginTitle = header.Items.AddByDivision("LoginTitle", ComponentType.Label, "sp-login-row sp-center");
        LoginTitle.Class.Append("sp-font-bold sp-white");
        LoginTitle.Value = new ActionResult(User.Title(Titles.Login));

        var Body = container.Items.AddByDivision("Body", ComponentType.Division, "sp-login-body");

        Body.Items = new AdvObjectItems();

        var __GUID = Code.GetGuid();
        var form = Body.Items.Add("form", ComponentType.Form);
        form.Items = new AdvObjectItems();
        // The form posts back to this object's URL, where Show receives the submitted values.
        form.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));
        form.Class.Append("sp-f-flat");

        // Only an exact "email" (ignoring case) picks this branch. Both password fields are
        // required, but the shown save path does not compare Password with ConfirmPassword.
        if (string.Equals(_LoginType, "email", StringComparison.OrdinalIgnoreCase))
        {
            var Email = form.Items.Add("Email", ComponentType.TextBox);
            Email.AddAttribute(ItemAttribute.Type, HtmlTextType.Email.ToString());
            Email.Title = new AdvObjectPart(User.Title(Titles.Email));
            Email.ItemIsRequired = true;

            var Password = form.Items.Add("Password", ComponentType.TextBox);
            Password.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
            Password.Title = new AdvObjectPart(User.Title(Titles.Password));
            Password.ItemIsRequired = true;

            var ConfirmPassword = form.Items.Add("ConfirmPassword", ComponentType.TextBox);
            ConfirmPassword.AddAttribute(ItemAttribute.Type, HtmlTextType.Password.ToString());
            ConfirmPassword.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            ConfirmPassword.ItemIsRequired = true;
        }
        else
        {
            // Every other login type, including "mobile|email", gets the mobile and captcha
            // layout.
            var Mobile = form.Items.Add("Mobile", ComponentType.TextBox);
            Mobile.AddAttribute(ItemAttribute.Type, HtmlTextType.Tel.ToString());
            Mobile.Title = new AdvObjectPart(User.Title(Titles.Mobile));
            Mobile.ItemIsRequired = true;

            var Captcha = form.Items.Add("Captcha", ComponentType.Captcha);
            Captcha.AddAttribute(ItemAttribute.Type, HtmlTextType.Tel.ToString());
            Captcha.Title = new AdvObjectPart(User.Title(Titles.Captcha));
            Captcha.ItemIsRequired = true;
        }
        // The terms checkbox is required in both layouts.
        var ConfirmTerms = form.Items.Add("ConfirmTerms", ComponentType.CheckBox);
        ConfirmTerms.Title = new AdvObjectPart(User.Title(Titles.ConfirmPermission));
        ConfirmTerms.ItemIsRequired = true;

        var Register = form.Items.Add("Register", ComponentType.Button, HtmlButtonType.Form);
        Register.Title = new AdvObjectPart(User.Title(Titles.Register));
        // The button runs the "save" action, which Show sends to SaveProfile.
        Register.Action = new ActionResult("/save/");
        Register.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        // The response goes into a message division named from the object; for example, ObjectName
        // "Signup" targets "divSignupMessage", and the division is added right after the button.
        Register.AddAttribute(ItemAttribute.Ultra_Target, "div" + RunOption.Object.ObjectName + "Message");
        form.Items.Add("div" + RunOption.Object.ObjectName + "Message", ComponentType.Division);

        return ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, BaseDetail.GetList());
    }
    /// <summary>
    /// Checks the submitted login value by format and then by the optional OnCheck event. It
    /// returns true with an Ok message, or false with a message for the caller to show.
    /// </summary>
    public static bool CheckProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail, string _LoginType, out ActionMessage Message)
    {
        // The detail is looked up under the login type's own name, so type "email" reads the
        // submitted "email" value.
        var _JsonItem = RunOption.SelectDetail(_LoginType, null, BaseDetail.GetList());
        if (_JsonItem == null || string.IsNullOrEmpty(_JsonItem.ToString()))
        {
            // A missing or empty value fails before any format check is made.
            Message = new ActionMessage(ResultType._400, Messages.IsRequired, "primary Field is required");
            return false;
        }

        if (string.Equals(_LoginType, "mobile|email", StringComparison.OrdinalIgnoreCase))
        {
            if (_JsonItem.ToString().Contains("@"))
            {
                _LoginType = "email";
            }
            else
            {
                _LoginType = "mobile";
            }
        }

        if (string.Equals(_LoginType, "email", StringComparison.OrdinalIgnoreCase))
        {
            // On a failed format check, Message is whatever the validator set, and that message is
            // returned unchanged.
            if (UserHandler.ValidateEmail(User, RunOption, _JsonItem.ToString(), out Message))
            {
                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnCheck))
                {
                    using var _Detail = new JsonArray();
                    _Detail.Add("Email", _JsonItem.ToString());
                    // OnCheck receives only the value under "Email". Any reply other than "ok",
                    // after trimming and ignoring case, rejects the value and is returned as the
                    // message detail.
                    var continueMessage = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnCheck, null, _Detail, false).ToString().ToLower();
                    if (string.Equals(continueMessage.Trim(), "ok", StringComparison.OrdinalIgnoreCase))
                    {
                        Message = new ActionMessage(ResultType.Ok, Messages.Succussed);
                        return true;
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType._400, Messages.ErrorValidateEmail, continueMessage);
                        return false;
                    }
                }
                else
                {
                    Message = new ActionMessage(ResultType.Ok, Messages.Succussed);
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            // The mobile branch mirrors the email branch: format validation first, then the
            // optional OnCheck with the value under "Mobile".
            if (UserHandler.ValidateMobile(User, RunOption, _JsonItem.ToString(), out Message))
            {
                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnCheck))
                {
                    using var _Detail = new JsonArray();
                    _Detail.Add("Mobile", _JsonItem.ToString());
                    var continueMessage = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnCheck, null, _Detail, false).ToString().Trim();

                    if (string.Equals(continueMessage.Trim(), "ok", StringComparison.OrdinalIgnoreCase))
                    {
                        Message = new ActionMessage(ResultType.Ok, Messages.Succussed);
                        return true;
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType._400, Messages.ErrorValidateEmail, continueMessage);
                        return false;
                    }
                }
                else
                {
                    Message = new ActionMessage(ResultType.Ok, Messages.Succussed);
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

    }
    /// <summary>
    /// Runs registration in order: check the value, check for duplicates, create the user, store
    /// profile data, run the send event and log in. It records each stage into Logs, which are
    /// saved only in debug mode.
    /// </summary>
    static ActionResult SaveProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail, string _LoginType, AdvObjectItem _LoginField, string _LoginGroup)
    {
        // OK starts as a plain Ok result, and each stage either replaces it or appends its message
        // to it.
        var OK = new ActionResult(ResultType.Ok);
        using (var Logs = new JsonArray())
        {
            Logs.Add("Start", DateTime.Now.ToString());
            // The && makes CheckData run only after CheckProfile passes, and Message ends up
            // holding the message of the first check that failed.
            if (CheckProfile(User, RunOption, BaseDetail, _LoginType, out ActionMessage Message)
                && CheckData(User, RunOption, BaseDetail, _LoginField, _LoginType, out Message))
            {
                long UserId = SaveUser(User, RunOption, BaseDetail, out Message);
                // SaveUser signals failure with -1, so any other id counts as a created user.
                if (UserId != -1)
                {
                    var _Details = new JsonArray(BaseDetail.GetList());
                    // The new id is added under "UserId" into a copy of the request details.
                    // SaveData and the later events read it from there, so this must happen before
                    // they run.
                    _Details.AddReplace("UserId", UserId.ToString());

                    try
                    {
                        // A configured OnSave event replaces the built-in SaveData insert
                        // entirely.
                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnSave))
                        {
                            OK = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnSave, null, _Details, false);
                        }
                        else
                        {
                            OK = SaveData(User, RunOption, _Details, _LoginType, _LoginField);
                        }
                        Logs.Add("onsave", OK.ToString());
                        if (OK.ResultType == ResultType.Ok)
                        {
                            // The send step runs only when saving succeeded, and the login step
                            // only when both saving and sending succeeded.
                            OK = _SendProfile(User, RunOption, _Details);
                            Logs.Add("onsend", OK.ToString());
                        }
                        if (OK.ResultType == ResultType.Ok)
                        {
                            // The login output is appended to the successful result rather than
                            // replacing it.
                            OK.Append(_LoginProfile(User, RunOption, _Details));
                            Logs.Add("login", "UserId:" + User.UserId);
                        }
                    }
                    finally
                    {
                        // The copied details are disposed even when one of the events throws.
                        _Details.Dispose();
                    }
                }
                else
                {
                    Logs.Add("SaveUser", "UserId:" + UserId);
                    OK.Append(User.Message(Message.Message));
                }
            }
            else
            {
                Logs.Add("CheckProfile", User.Message(Message.Message));
                OK.Append(User.Message(Message.Message));
            }

            if (RunOption.DebugMode != DebugMode.None)
            {
                Application.Savelog(User, RunOption, LogType.Ok, ResultType.Normal, Titles.CheckProfile, Messages.CheckProfile, "Result:" + OK?.ToString() + DetailCompiler.SaveToJson(Logs));
            }
            return OK;
        }
    }

    /// <summary>
    /// Builds a UserInfo from the submitted details and the object's login options, then registers
    /// it. It returns the new user id, or -1 when the group cannot be resolved.
    /// </summary>
    public static long SaveUser(AdvUser User, RunOption RunOption, Parameters BaseDetail, out ActionMessage Message)
    {
        string _LoginType = "email"; if (RunOption.CheckAttribute(ObjectAttribute._LoginType)) { _LoginType = RunOption.GetAttribute(ObjectAttribute._LoginType).ToLower(); }
        // Group defaults to "user" and is lowercased; _LoginActive defaults to true unless the
        // attribute says otherwise.
        string _LoginGroup = "user"; if (RunOption.CheckAttribute(ObjectAttribute._LoginGroup)) { _LoginGroup = RunOption.GetAttribute(ObjectAttribute._LoginGroup).ToLower(); }
        bool _LoginActive = true; if (RunOption.CheckAttribute(ObjectAttribute._LoginActive)) { _LoginActive = Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._LoginActive)); }


        // A numeric group is used directly, so "5" gives id 5. A name such as "user" is passed to
        // CheckGroupName, and that result must parse as an integer, otherwise registration stops
        // with -1.
        if (!(int.TryParse(_LoginGroup, out int groupId) || int.TryParse(GroupHandler.CheckGroupName(User, RunOption, _LoginGroup), out groupId)))
        {
            Message = new ActionMessage(ResultType._400, Messages.ErrorFindGroup, "Group is not Valid");
            return -1;
        }

        string _Username = "";
        string _Password = "";
        string _FirstName = "";
        string _LastName = "";
        string _Email = "";
        string _Mobile = "";

        // The username is the submitted Email or Mobile value, depending on the login type; any
        // type other than "email" uses Mobile.
        if (string.Equals(_LoginType, "email", StringComparison.OrdinalIgnoreCase))
        {
            var _JsonItem = RunOption.SelectDetail("Email", null, BaseDetail.GetList());
            if (_JsonItem != null)
            {
                _Username = _JsonItem.ToString();
            }
        }
        else
        {
            var _JsonItem = RunOption.SelectDetail("Mobile", null, BaseDetail.GetList());
            if (_JsonItem != null)
            {
                _Username = _JsonItem.ToString();
            }
        }
        // A request without a Password detail registers the user as inactive.
        var _PasswordJson = RunOption.SelectDetail("Password", null, BaseDetail.GetList());
        if (_PasswordJson != null)
        {
            _Password = _PasswordJson.ToString();
        }
        else { _LoginActive = false; }

        var _FirstNameJson = RunOption.SelectDetail("FirstName", null, BaseDetail.GetList());
        if (_FirstNameJson != null)
        {
            _FirstName = _FirstNameJson.ToString();
        }

        // LastName falls back to the username when none is submitted.
        _LastName = _Username;
        var _LastNameJson = RunOption.SelectDetail("LastName", null, BaseDetail.GetList());
        if (_LastNameJson != null)
        {
            _LastName = _LastNameJson.ToString();
        }
        var _EmailJson = RunOption.SelectDetail("Email", null, BaseDetail.GetList());
        if (_EmailJson != null)
        {
            _Email = _EmailJson.ToString();
        }
        var _MobileJson = RunOption.SelectDetail("Mobile", null, BaseDetail.GetList());
        if (_MobileJson != null)
        {
            _Mobile = _MobileJson.ToString();
        }

        using (var user = new UserInfo())
        {
            user.ParentId = groupId;
            user.UserName = _Username;
            user.FirstName = _FirstName;
            user.LastName = _LastName;
            user.UserEmail = _Email;
            user.UserMobile = _Mobile;
            user.UserActive = _LoginActive;
            // The returned id and Message come straight from UserHandler.RegisterUser.
            return UserHandler.RegisterUser(User, RunOption, user, _Password, out Message);
        }
    }
    /// <summary>
    /// Stores the login value for the new user by calling ProInsert on the object's query. It needs
    /// _LoginField to be set and "UserId" to be present in BaseDetail.
    /// </summary>
    public static ActionResult SaveData(AdvUser User, RunOption RunOption, JsonList BaseDetail, string _LoginType, AdvObjectItem _LoginField)
    {
        var _JsonItem = RunOption.SelectDetail(_LoginType, null, BaseDetail);
        if (_JsonItem == null || string.IsNullOrEmpty(_JsonItem.ToString()))
        {
            // A missing login value fails with a localized IsRequired message and inserts nothing.
            return new ActionResult(ResultType.Failed, User.Message(Messages.IsRequired));
        }

        using (var SqlOption = new SqlOption(SqlSource.Program))
        {
            using (var _Parameters = new JsonArray())
            {
                // The column name comes from the login field item, and the row is inserted with
                // the new UserId as a number and Delete as false.
                _Parameters.Add(_LoginField.FieldName, _JsonItem.ToString());
                _Parameters.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Number);
                _Parameters.Add("Delete", false, FieldType.Bit);
                SqlResult ResultProcedure = User.Query(RunOption).ProInsert(User, RunOption, SqlOption, RunOption.Object.ObjectQuery, _Parameters, "");
                if (ResultProcedure.ResultType == ResultType.Ok)
                {
                    return new ActionResult(ResultType.Ok);
                }
                else
                {
                    // On failure only the procedure's result type is passed back, with no message
                    // text.
                    return new ActionResult(ResultProcedure.ResultType);
                }
            }
        }



    }

    /// <summary>
    /// Rejects a login value that already belongs to a row that is not deleted. It returns true
    /// only when the lookup runs cleanly and finds nothing.
    /// </summary>
    public static bool CheckData(AdvUser User, RunOption RunOption, Parameters BaseDetail, AdvObjectItem _LoginField, string _LoginType, out ActionMessage Message)
    {
        var _JsonItem = RunOption.SelectDetail(_LoginType, null, BaseDetail.GetList());
        if (_JsonItem == null || string.IsNullOrEmpty(_JsonItem.ToString()))
        {
            Message = new ActionMessage(ResultType._400, Messages.IsRequired, "Primary Content is not valid");
            return false;
        }
        using (var _SqlOption = new SqlOption(SqlSource.Program))
        {
            // The object's query is used as the table name, and the value is quoted as an
            // N-prefixed literal and matched against the login field's column.
            using (var _Data = User.Query(RunOption).ExecSQL(User, RunOption, _SqlOption, "Select top 1 * from " + RunOption.Object.ObjectQuery + " where (" + _LoginField.FieldName + "=N" + Code.Quote(_JsonItem.ToString(), "'") + ")and(Deleted=0)"))
            {
                if (_Data != null)
                {
                    // A failed query is reported as a parse error rather than as a duplicate.
                    if (_Data.SqlResult.ResultType != ResultType.Ok)
                    {
                        Message = new ActionMessage(ResultType._400, Messages.ErrorInParser);
                        return false;
                    }
                    else if (!_Data.Empty())
                    {
                        // Any matching row counts as already taken.
                        Message = new ActionMessage(ResultType._400, Messages.ErrorExistMobile);
                        return false;
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType._400, Messages.Succussed);
                        return true;
                    }
                }
                else
                {
                    Message = new ActionMessage(ResultType._400, Messages.ErrorBadData);
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Runs the optional OnSend event. Its text is reduced to a plain "OK" or "ERROR" result.
    /// </summary>
    private static ActionResult _SendProfile(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        string OK = "OK";
        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnSend))
        {
            OK = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnSend, null, BaseDetail, false).ToString();
        }
        // Any output containing "error" in any case counts as failure; for example, "Send Error:
        // timeout" gives "ERROR", and with no event configured the result is "OK".
        if (OK.Contains("error", StringComparison.OrdinalIgnoreCase))
        {
            return new ActionResult("ERROR");
        }
        return new ActionResult("OK");
    }
    /// <summary>
    /// Logs the new user in with the submitted credentials. The username comes from Email or
    /// Mobile, and the credentials are checked by the SpCheckUser procedure.
    /// </summary>
    private static ActionResult _LoginProfile(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // The login type is read again from the attributes, so the chosen username field matches
        // the one SaveUser used.
        string _LoginType = "email"; if (RunOption.CheckAttribute(ObjectAttribute._LoginType)) { _LoginType = RunOption.GetAttribute(ObjectAttribute._LoginType).ToLower(); }

        string _Username = "";
        string _Password = "";

        if (string.Equals(_LoginType, "email", StringComparison.OrdinalIgnoreCase))
        {
            var _JsonItem = RunOption.SelectDetail("Email", null, BaseDetail);
            if (_JsonItem != null)
            {
                _Username = _JsonItem.ToString();
            }
        }
        else
        {
            var _JsonItem = RunOption.SelectDetail("Mobile", null, BaseDetail);
            if (_JsonItem != null)
            {
                _Username = _JsonItem.ToString();
            }
        }
        // The password is looked up under the lowercase key "password".
        var _PasswordJson = RunOption.SelectDetail("password", null, BaseDetail);
        if (_PasswordJson != null)
        {
            _Password = _PasswordJson.ToString();
        }

        // When either credential is missing, the result is "Error" and no database call is made.
        if (string.IsNullOrEmpty(_Username) || string.IsNullOrEmpty(_Password)) { return new ActionResult("Error"); }

        using (JsonList Parametrs = new JsonArray())
        {
            Parametrs.Add("UserName", _Username);
            Parametrs.Add("UserPass", _Password);


            using (var SqlOption = new SqlOption(SqlSource.Program))
            {
                // The procedure runs on the business's own query connection, and its first row
                // becomes the detail handed to UserHandler.Login together with the request
                // details.
                using (var data = User.Business(RunOption).Query().ExecPro(User: User, RunOption: RunOption, SqlOption, "SpCheckUser", Parametrs))
                {
                    return UserHandler.Login(User, RunOption, data.ToDetailByRead(), "", BaseDetail);


                }
            }
        }
    }

}
