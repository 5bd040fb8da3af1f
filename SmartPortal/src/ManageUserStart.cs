/*
 * Serves an admin page for one user's start records: it lists them in a grid, shows a form for a
 * new record, and saves posted values. Draw is the entry point. It asks Code.GetActionType which
 * action the request names and hands off to InsertStart, EditStart, DeleteStart or SaveStart; for
 * an empty action it wraps ShowStart in a page with Back and Reset links. ShowStart adds Back and
 * Insert buttons around the grid that Search builds, and InsertStart shows the form that FormStart
 * builds for a new GroupStart. Each route builds its URLs from the shared BaseUrl, and the UserId
 * given to Draw is passed unchanged to every handler.
 */
using System;
using System.Linq;

public static class ManageUserStart
{
    /// <summary>
    /// Root path for every URL on this page. Action paths such as /insert/ and /edit/ are appended
    /// to it, and UltraUrl.ParentUrl derives the Back target from it, so changing it moves every
    /// link at once.
    /// </summary>
    static string BaseUrl = "/admin/user/start/";

    /// <summary>
    /// Routes one request by its action name. An exact match on insert, edit, delete or save goes
    /// to that handler. An empty name renders the listing page. Any other name, including reset,
    /// gets the access-denied message.
    /// </summary>
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 UserId)
    {

        // The switch compares exact strings, so an action name that differs only in case falls
        // through to the default branch.
        switch(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {

            case "insert": return InsertStart(User, RunOption, BaseDetail, UserId);
            case "edit": return EditStart(User, RunOption, BaseDetail, UserId);
            case "delete": return DeleteStart(User, RunOption, BaseDetail, UserId);
            case "save": return SaveStart(User, RunOption, BaseDetail, UserId);

            // The default label sits before case "" but C# matches labels by value, not position,
            // so the empty-string case is still reached.
            default: return new ActionResult(User.Message(Messages.AccessDenied));

            // An empty action means no sub-path was requested, so the listing page is built with
            // its own link bar.
            case "":

                //Menu Link
                using(var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageGroup))
                {

                    PageLinks.Items = new AdvObjectItems();

                    // Back
                    var Back = PageLinks.Items.Add("", ComponentType.Button);
                    // Unlike the other buttons, this one wraps the raw parent path in an
                    // ActionResult instead of building it through User.CreateUrl.
                    Back.Action = new ActionResult(UltraUrl.ParentUrl(BaseUrl));
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // Reset
                    var Reset = PageLinks.Items.Add("Reset", ComponentType.Button);
                    // The reset URL carries the current UserId in its query string, so the reset
                    // request stays tied to the same user.
                    Reset.Action = User.CreateUrl(RunOption, BaseUrl, "/reset/?UserId=" + UserId.ToString());
                    Reset.Title = new AdvObjectPart(User.Title(Titles.Reset));
                    Reset.Image = new AdvObjectImage("Reset.png");
                    Reset.AddAttribute(ItemAttribute.WidthType, Ultra_Type.percent);
                    // The page content is whatever ShowStart returns. Because the return is inside
                    // the using block, PageLinks is disposed right after ShowPage returns.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.User), ShowStart(User, RunOption, BaseDetail, UserId), "Program", "", "", "", PageLinks, BaseDetail);
                }


        }


    }

    /// <summary>
    /// Builds the listing view. It adds a button bar with Back and Insert, titles the view with the
    /// start label joined by a colon to the business title for UserId, and passes the grid from
    /// Search as the body. Draw calls it for the empty action, so it is also the body of the outer
    /// page.
    /// </summary>
    internal static ActionResult ShowStart(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 UserId)
    {

        using(var Tags = new AdvObjectItem("PageLinks", ComponentType.PageGroup))
        {

            Tags.Items = new AdvObjectItems();

            // Back

            var Back = Tags.Items.Add("Back", ComponentType.Button, HtmlButtonType.button);
            // The Back target depends on where the user came from. When the posted _Source is
            // detail (compared ignoring case, so Detail also matches), it returns to the parent's
            // /detail/ view. Otherwise it returns to the parent list. Both targets keep the
            // UserId.
            if(string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
            {

                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "/detail/?UserId=" + UserId.ToString());

            }

            else
            {

                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "?UserId=" + UserId.ToString());

            }

            Back.Title = new AdvObjectPart(User.Language.GetString("Back"));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            // New 

            var Insert = Tags.Items.Add("Insert", ComponentType.Button, HtmlButtonType.button);
            // Insert opens the insert route for the same UserId. The width and height attributes
            // set the size of the window that shows the new-record form.
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?UserId=" + UserId.ToString());
            Insert.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            Insert.AddAttribute(ItemAttribute.WidthType, Ultra_Type.Int32.ToString());
            Insert.AddAttribute(ItemAttribute.Width, "0.8");
            Insert.AddAttribute(ItemAttribute.Height, "0.6");
            // SetAccess applies the Insert role to this button, so whether the user can use it
            // depends on that role check.
            Insert.SetAccess(User, RunOption, AccessRole.Insert);

            // With a start title of Start and a business title of Sales, the page title becomes
            // Start:Sales.
            var Title = User.Title(Titles.Start) + ":" + Code.GetBusinessTitle(UserId);

            // The body is the compiled grid from Search. The layout name passed here is Start,
            // while Draw passes Program.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, Search(User, RunOption, BaseDetail, UserId), "Start", "", "", Tags, BaseDetail);

        }

    }

    /// <summary>
    /// Builds the grid of saved start rows; each column name must match a field name in the rows
    /// returned by UserStartHandler.Load so the grid can bind its values.
    /// </summary>
    static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 UserId)
    {

        // The grid is placed in a Division container, which is the item that ElementCompiler
        // compiles at the end of the method.
        using(var Page = new AdvObjectItem("Page", ComponentType.Division))
        {

            Page.Items = new AdvObjectItems();

            // Grid
            var Grid = Page.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();

            // Eval               
            Grid.Data = UserStartHandler.Load(User, RunOption, UserId);
            // The grid keeps BaseUrl as an attribute, so its per-row actions resolve against the
            // same page root.
            Grid.AddAttribute(ItemAttribute.Url, BaseUrl);

            // Row          
            var Row = Grid.Items.Add("Row", ComponentType.Text);
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The Row column takes its value from the bracketed expression instead of a data
            // field. It is also the only Text column here that leaves ItemIsCompiled unchanged.
            Row.Value = new ActionResult("[inc(_Index)]");
            Row.ItemWidth = 35M;

            //Application Class

            var ApplicationClassId = Grid.Items.Add("ApplicationClassId", ComponentType.SelectLabel);
            ApplicationClassId.Title = new AdvObjectPart(User.Title(Titles.ApplicationClass));
            // This select label maps the row's ApplicationClassId to a ClassName taken from the
            // application's class list. A row whose id has no match in that list has nothing to
            // map to.
            ApplicationClassId.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            ApplicationClassId.AddAttribute(ItemAttribute.Text, "ClassName");
            ApplicationClassId.AddAttribute(ItemAttribute.Value, "ApplicationClassId");
            ApplicationClassId.ItemWidth = 70;

            // Login
            var StartLogin = Grid.Items.Add("StartLogin", ComponentType.Text);
            StartLogin.Title = new AdvObjectPart(User.Title(Titles.StartLogin));
            StartLogin.ItemWidth = 70;
            // ItemIsCompiled is cleared on every free-text column in this grid: login, action and
            // the four page-source columns.
            StartLogin.ItemIsCompiled = false;

            // Action
            var StartAction = Grid.Items.Add("StartAction", ComponentType.Text);
            StartAction.Title = new AdvObjectPart(User.Title(Titles.StartAction));
            StartAction.ItemWidth = 70;
            StartAction.ItemIsCompiled = false;

            //Program

            var StartProgram = Grid.Items.Add("StartProgram", ComponentType.SelectLabel);
            StartProgram.Title = new AdvObjectPart(User.Title(Titles.StartProgram));
            // Both program columns use the same program list. It is filtered with DisableAsNone
            // and NoErrors and shows ProgramName. The form in FormStart filters with Messages and
            // shows ProgramTitle instead.
            StartProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.DisableAsNone, ProgramVisible.NoErrors));
            StartProgram.AddAttribute(ItemAttribute.Text, "ProgramName");
            StartProgram.AddAttribute(ItemAttribute.Value, "ProgramId");
            StartProgram.ItemWidth = 70;

            //Application Program

            var StartAppProgram = Grid.Items.Add("StartAppProgram", ComponentType.SelectLabel);
            StartAppProgram.Title = new AdvObjectPart(User.Title(Titles.StartAppProgram));
            StartAppProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.DisableAsNone, ProgramVisible.NoErrors));
            StartAppProgram.AddAttribute(ItemAttribute.Text, "ProgramName");
            StartAppProgram.AddAttribute(ItemAttribute.Value, "ProgramId");
            StartAppProgram.ItemWidth = 70;

            // Program Page Source           
            var StartProgramPage = Grid.Items.Add("StartProgramPage", ComponentType.Text);
            StartProgramPage.Title = new AdvObjectPart(User.Title(Titles.StartProgramPage));
            StartProgramPage.ItemWidth = 70;
            StartProgramPage.ItemIsCompiled = false;

            // Application Program Page Source           
            var StartAppProgramPage = Grid.Items.Add("StartAppProgramPage", ComponentType.Text);
            StartAppProgramPage.Title = new AdvObjectPart(User.Title(Titles.StartAppProgramPage));
            StartAppProgramPage.ItemWidth = 70;
            StartAppProgramPage.ItemIsCompiled = false;

            //Business

            var StartBusiness = Grid.Items.Add("StartBusiness", ComponentType.SelectLabel);
            StartBusiness.Title = new AdvObjectPart(User.Title(Titles.StartBusiness));
            // The business and application-business columns both read Application.Businesses and
            // show BusinessName keyed by BusinessId.
            StartBusiness.Data = Application.Businesses.ToData(User, RunOption);
            StartBusiness.AddAttribute(ItemAttribute.Text, "BusinessName");
            StartBusiness.AddAttribute(ItemAttribute.Value, "BusinessId");
            StartBusiness.ItemWidth = 70;

            // Application Business
            var StartAppBusiness = Grid.Items.Add("StartAppBusiness", ComponentType.SelectLabel);
            StartAppBusiness.Title = new AdvObjectPart(User.Title(Titles.StartAppBusiness));
            StartAppBusiness.Data = Application.Businesses.ToData(User, RunOption);
            StartAppBusiness.AddAttribute(ItemAttribute.Text, "BusinessName");
            StartAppBusiness.AddAttribute(ItemAttribute.Value, "BusinessId");
            StartAppBusiness.ItemWidth = 70;

            // Business Page Source           
            var StartBusinessPage = Grid.Items.Add("StartBusinessPage", ComponentType.Text);
            StartBusinessPage.Title = new AdvObjectPart(User.Title(Titles.StartBusinessPage));
            StartBusinessPage.ItemWidth = 70;
            StartBusinessPage.ItemIsCompiled = false;

            // Application Business Page Source           
            var StartAppBusinessPage = Grid.Items.Add("StartAppBusinessPage", ComponentType.Text);
            StartAppBusinessPage.Title = new AdvObjectPart(User.Title(Titles.StartAppBusinessPage));
            StartAppBusinessPage.ItemWidth = 70;
            StartAppBusinessPage.ItemIsCompiled = false;

            //Security
            var StartSecurity = Grid.Items.Add("StartSecurity", ComponentType.SelectLabel, HtmlSelectLabelType.description);
            StartSecurity.Title = new AdvObjectPart(User.Title(Titles.Security));
            StartSecurity.ItemWidth = 70;
            // The security column turns the stored value into a description using the UserSecurity
            // enum's data list.
            StartSecurity.Data = Code.ToData(User, RunOption, typeof(UserSecurity));

            // Actions
            var Actions = Grid.Items.Add("Actions", ComponentType.Action);
            Actions.ItemWidth = 70;
            Actions.Title = new AdvObjectPart(User.Title(Titles.Actions));

            // Flow[Actions]

            Actions.Items = new AdvObjectItems();

            // Edit
            var Edit = Actions.Items.Add("edit", ComponentType.Button, HtmlButtonType.button);
            Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Edit.ItemWidth = 35M;
            // The bracketed check expression puts each row's ApplicationStartId into the URL as an
            // int. Draw sends the edit route to EditStart, which only shows a permission warning.
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationStartId=[check(ApplicationStartId,int)]");
            Edit.AddAttribute(ItemAttribute.WidthType, Ultra_Type.Int32);
            Edit.AddAttribute(ItemAttribute.Width, 0.8);
            Edit.AddAttribute(ItemAttribute.Height, 0.8);
            // Edit and Delete each apply their own access role, so a user may see one without the
            // other.
            Edit.SetAccess(User, RunOption, AccessRole.Edit);


            // Delete
            var Delete = Actions.Items.Add("delete", ComponentType.Button, HtmlButtonType.button);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.ItemWidth = 35M;
            // Delete follows the same pattern as Edit. Draw sends the delete route to DeleteStart,
            // which also only shows a permission warning.
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationStartId=[check(ApplicationStartId,int)]");
            Delete.AddAttribute(ItemAttribute.WidthType, Ultra_Type.Int32);
            Delete.AddAttribute(ItemAttribute.Width, 0.8);
            Delete.AddAttribute(ItemAttribute.Height, 0.8);
            Delete.SetAccess(User, RunOption, AccessRole.Delete);

            // An empty Division named divFormGlobal is added to the action set of the grid. The
            // Referrer attribute of the form buttons in FormStart names the same identifier.
            var DivFormGlobal = Actions.Items.Add("divFormGlobal", ComponentType.Division);
   
            // Compiles the whole container and passes the request's parameter list, so parameters
            // from the request are available while the grid is compiled.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            
        }

    }

    /// <summary>
    /// Builds the entry form for one GroupStart, pre-filled from its fields. InsertStart is the
    /// only caller shown, and it passes a newly constructed GroupStart. The form posts to BaseUrl,
    /// and its Save button sends the /save/ action that Draw routes to SaveStart.
    /// </summary>
    static ActionResult FormStart(AdvUser User, RunOption RunOption, GroupStart Start)
    {

        using(var Form = new AdvObjectItem("Form", ComponentType.Form))
        {

            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.control);

            //Application Class
            var GroupId = Form.Items.Add("GroupId", ComponentType.SelectBox);
            GroupId.Title = new AdvObjectPart(User.Title(Titles.Group));

            // The group is pre-selected only when GroupId is positive. For example, GroupId 5
            // gives the value 5 and a locked box, while GroupId 0 leaves the box empty and
            // editable.
            if(Start.GroupId > 0)
            {

                GroupId.Value = new ActionResult(Start.GroupId.ToString());
                // Inside this branch GroupId is always above zero, so this comparison always makes
                // the box read-only. An existing group therefore cannot be changed here.
                GroupId.ItemIsReadOnly = Start.GroupId != 0;

            }

            // Despite the GroupId name, the choices come from the application class list, stored
            // as ApplicationClassId and shown as ClassName. Because the box is required, a new
            // record cannot be submitted without a choice.
            GroupId.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            GroupId.AddAttribute(ItemAttribute.Text, "ClassName");
            GroupId.AddAttribute(ItemAttribute.Value, "ApplicationClassId");
            GroupId.AddAttribute(ItemAttribute.Columns, 6);
            GroupId.ItemIsRequired = true;

            // Start Login
            var StartLogin = Form.Items.Add("StartLogin", ComponentType.TextBox);
            StartLogin.Title = new AdvObjectPart(User.Title(Titles.StartLogin));
            StartLogin.Value = new ActionResult(Start.StartLogin);
            StartLogin.ItemIsCompiled = false;
            StartLogin.AddAttribute(ItemAttribute.Columns, 6);

            // Start Url

            var StartStart = Form.Items.Add("StartStart", ComponentType.TextBox);
            // FieldName is set to StartStart here, while the value shown comes from
            // Start.StartAction and the grid column is named StartAction. Code that reads the
            // posted form has to look for StartStart.
            StartStart.FieldName = "StartStart";
            StartStart.Title = new AdvObjectPart(User.Title(Titles.StartAction));
            StartStart.Value = new ActionResult(Start.StartAction);
            StartStart.ItemIsCompiled = false;
            StartStart.AddAttribute(ItemAttribute.Columns, 6);

            // Program
            var Program = Form.Items.Add("StartProgram", ComponentType.SelectBox);
            Program.Title = new AdvObjectPart(User.Title(Titles.StartProgram));
            // Numeric ids are turned into strings so the select box can match them against the
            // ProgramId values in its list.
            Program.Value = new ActionResult(Start.StartProgram.ToString());
            Program.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.DisableAsNone, ProgramVisible.Messages));
            Program.AddAttribute(ItemAttribute.Text, "ProgramTitle");
            Program.AddAttribute(ItemAttribute.Value, "ProgramId");
            // AddBlank adds an empty choice, so a program does not have to be picked. The same
            // applies to the application program and both business boxes.
            Program.AddAttribute(ItemAttribute.AddBlank, true);
            Program.AddAttribute(ItemAttribute.Columns, 6);

            // Program
            var AppProgram = Form.Items.Add("StartAppProgram", ComponentType.SelectBox);
            AppProgram.Title = new AdvObjectPart(User.Title(Titles.StartAppProgram));
            AppProgram.Value = new ActionResult(Start.StartAppProgram.ToString());
            AppProgram.AddAttribute(ItemAttribute.Columns, 6);
            AppProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.DisableAsNone, ProgramVisible.Messages));
            AppProgram.AddAttribute(ItemAttribute.Text, "ProgramTitle");
            AppProgram.AddAttribute(ItemAttribute.Value, "ProgramId");
            AppProgram.AddAttribute(ItemAttribute.AddBlank, true);

            // Program Page
            var StartProgramPage = Form.Items.Add("StartProgramPage", ComponentType.TextBox);
            StartProgramPage.Title = new AdvObjectPart(User.Title(Titles.StartProgramPage));
            StartProgramPage.Value = new ActionResult(Start.StartProgramPage);
            StartProgramPage.ItemIsCompiled = false;
            StartProgramPage.AddAttribute(ItemAttribute.Columns, 6);

            // Application Program Page
            var StartAppProgramPage = Form.Items.Add("StartAppProgramPage", ComponentType.TextBox);
            StartAppProgramPage.Title = new AdvObjectPart(User.Title(Titles.StartAppProgramPage));
            StartAppProgramPage.Value = new ActionResult(Start.StartAppProgramPage);
            StartAppProgramPage.ItemIsCompiled = false;
            StartAppProgramPage.AddAttribute(ItemAttribute.Columns, 6);

            // Business
            var Business = Form.Items.Add("StartBusiness", ComponentType.SelectBox);
            Business.Title = new AdvObjectPart(User.Title(Titles.StartBusiness));
            Business.Value = new ActionResult(Start.StartBusiness.ToString());
            Business.AddAttribute(ItemAttribute.Columns, 6);
            Business.Data = Application.Businesses.ToData(User, RunOption);
            Business.AddAttribute(ItemAttribute.Text, "BusinessTitle");
            Business.AddAttribute(ItemAttribute.Value, "BusinessId");
            Business.AddAttribute(ItemAttribute.AddBlank, true);

            // App Business
            var AppBusiness = Form.Items.Add("StartAppBusiness", ComponentType.SelectBox);
            AppBusiness.Title = new AdvObjectPart(User.Title(Titles.StartAppBusiness));
            AppBusiness.Value = new ActionResult(Start.StartAppBusiness.ToString());
            AppBusiness.AddAttribute(ItemAttribute.Columns, 6);
            AppBusiness.Data = Application.Businesses.ToData(User, RunOption);
            AppBusiness.AddAttribute(ItemAttribute.Text, "BusinessTitle");
            AppBusiness.AddAttribute(ItemAttribute.Value, "BusinessId");
            AppBusiness.AddAttribute(ItemAttribute.AddBlank, true);

            // Business Page
            var StartBusinessPage = Form.Items.Add("StartBusinessPage", ComponentType.TextBox);
            StartBusinessPage.Title = new AdvObjectPart(User.Title(Titles.StartBusinessPage));
            StartBusinessPage.Value = new ActionResult(Start.StartBusinessPage);
            StartBusinessPage.ItemIsCompiled = false;
            StartBusinessPage.AddAttribute(ItemAttribute.Columns, 6);

            // Application Business Page
            var StartAppBusinessPage = Form.Items.Add("StartAppBusinessPage", ComponentType.TextBox);
            StartAppBusinessPage.Title = new AdvObjectPart(User.Title(Titles.StartAppBusinessPage));
            StartAppBusinessPage.Value = new ActionResult(Start.StartAppBusinessPage);
            StartAppBusinessPage.ItemIsCompiled = false;
            StartAppBusinessPage.AddAttribute(ItemAttribute.Columns, 6);

            // Start Key  
            var StartKeyActive = Form.Items.Add("StartKeyActive", ComponentType.TextBox);
            StartKeyActive.Title = new AdvObjectPart(User.Title(Titles.StartKeyActive));
            // StartKeyActive and StartKeyTime are not strings, so they are shown as text through
            // ToString and edited as plain text boxes.
            StartKeyActive.Value = new ActionResult(Start.StartKeyActive.ToString());
            StartKeyActive.ItemIsCompiled = false;
            StartKeyActive.AddAttribute(ItemAttribute.Columns, 6);

            // Start Key  
            var StartKeyTime = Form.Items.Add("StartKeyTime", ComponentType.TextBox);
            StartKeyTime.Title = new AdvObjectPart(User.Title(Titles.StartKeyTime));
            StartKeyTime.Value = new ActionResult(Start.StartKeyTime.ToString());
            StartKeyTime.ItemIsCompiled = false;
            StartKeyTime.AddAttribute(ItemAttribute.Columns, 6);

            // Start Service
            var StartService = Form.Items.Add("StartService", ComponentType.TextBox);
            StartService.Title = new AdvObjectPart(User.Title(Titles.StartService));
            StartService.Value = new ActionResult(Start.StartService);
            StartService.ItemIsCompiled = false;
            StartService.AddAttribute(ItemAttribute.Columns, 6);

            // Start Begin
            var StartBegin = Form.Items.Add("StartBegin", ComponentType.TextBox);
            StartBegin.Title = new AdvObjectPart(User.Title(Titles.StartBegin));
            StartBegin.Value = new ActionResult(Start.StartBegin);
            StartBegin.ItemIsCompiled = false;
            StartBegin.AddAttribute(ItemAttribute.Columns, 6);

            // Start Note
            var StartNotification = Form.Items.Add("StartNotification", ComponentType.TextBox);
            StartNotification.Title = new AdvObjectPart(User.Title(Titles.StartNotification));
            StartNotification.Value = new ActionResult(Start.StartNotification);
            StartNotification.ItemIsCompiled = false;
            StartNotification.AddAttribute(ItemAttribute.Columns, 6);

            // Security
            var Security = Form.Items.Add("StartSecurity", ComponentType.SelectBox);
            Security.Title = new AdvObjectPart(User.Title(Titles.Security));
            // The enum is cast to Int32 before ToString, so the box gets the number and not the
            // member name. For example, a member with value 2 is sent as "2".
            Security.Value = new ActionResult(((Int32)Start.StartSecurity).ToString());
            Security.AddAttribute(ItemAttribute.Columns, 6);
            Security.Data = Code.ToData(User, RunOption, typeof(UserSecurity));

            // Flow[Buttons]
            var Buttons = Form.Items.Add("Buttons", ComponentType.Action);
            Buttons.Items = new AdvObjectItems();

            // Save
            var Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            // The Save action is the relative path /save/, which is resolved against the form's
            // BaseUrl action. The confirm class goes with it, and Delete below is set up the same
            // way with /delete/.
            Save.Action = new ActionResult("/save/");
            Save.Class.Append(PlatformClass.confirm);
            Save.Class.Append(PlatformClass.save);
            // Referrer names the divFormGlobal division added to the form just below.
            Save.AddAttribute(ItemAttribute.Referrer, "divFormGlobal");
            Save.AddAttribute(ItemAttribute.WidthType, Ultra_Type.percent);

            // Delete
            var Delete = Buttons.Items.Add("Delete", ComponentType.Button, HtmlButtonType.submit);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Action = new ActionResult("/delete/");
            Delete.Class.Append(PlatformClass.confirm);
            Delete.Class.Append(PlatformClass.delete);
            Delete.AddAttribute(ItemAttribute.Referrer, "divFormGlobal");
            Delete.AddAttribute(ItemAttribute.WidthType, Ultra_Type.percent);
            // The section division is added after the buttons. It is the element the buttons'
            // Referrer attribute points to.
            var DivFormGlobal = Form.Items.Add("divFormGlobal", ComponentType.Division);
            DivFormGlobal.AddAttribute(ItemAttribute.DivisionType, HtmlDivisionType.section.ToString());

            // The form is compiled with an empty JsonObject, so no request parameters are
            // available to it, unlike the grid in Search.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, null, new JsonObject());

        }

    }

    /// <summary>
    /// Saves one start record from posted values and chooses the reply by caller and result. For a
    /// caller that sent Output it returns only the id, and for everyone else it returns a notice.
    /// </summary>
    static ActionResult SaveStart(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 UserId)
    {

        // GroupStart is built straight from the posted parameter list, so its fields come from the
        // names posted by the form.
        using(var Start = new GroupStart(BaseDetail.GetList()))
        {

            // Save gets the UserId from the route and the BranchId of the current user's business,
            // so the record is stored under the editor's branch.
            var Result = UserStartHandler.Save(User, RunOption, UserId, User.Business(RunOption).BranchId, Start);

            // When Output is present the raw ResultId is returned whatever its value. For example,
            // a result id of 12 returns the text 12, and a failed save returns its id too, with no
            // failure message.
            if(BaseDetail["Output"] != null)
            {

                return new ActionResult(Result.ResultId.ToString());

            }
            else if(Result.ResultId > 0)
            {

                // A positive ResultId counts as success, so the user sees the save-completed
                // notice.
                return JavaScript.ShowNotice(User, LogType.Notice, Titles.UserStart, Messages.SaveCompleted);

            }

            // For zero or a negative id, a critical notice is built from the Result and the
            // save-failed message is appended to it.
            return

                   JavaScript.ShowNotice(User, RunOption, LogType.Critical, Titles.ApplicationStart, Result).

                        Append(User.Message(Messages.SaveFailed));

        }

    }

    /// <summary>
    /// Ignores its arguments and always returns a permission warning, so the delete buttons on the
    /// grid and the form only reach this message.
    /// </summary>
    static ActionResult DeleteStart(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 UserId)
    {

        using(var Message = new ActionMessage(ResultType.Permission))
        {

            Message.Note = User.Message(Messages.Permissions);
            return UltraPage.ShowWarning(User, RunOption, Message);

        }

    }

    /// <summary>
    /// Like DeleteStart, this always returns a permission warning, so the per-row Edit button never
    /// opens a form.
    /// </summary>
    static ActionResult EditStart(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 UserId)
    {

        using(var Message = new ActionMessage(ResultType.Permission))
        {

            Message.Note = User.Message(Messages.Permissions);
            return UltraPage.ShowWarning(User, RunOption, Message);

        }

    }

    /// <summary>
    /// Shows the new-record page. It has a Back link to the listing and a body built by FormStart
    /// from a new GroupStart. If that new GroupStart has GroupId 0 or less, the group box starts
    /// empty and editable.
    /// </summary>
    static ActionResult InsertStart(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 UserId)
    {

        using(var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageGroup))
        {

            PageLinks.Items = new AdvObjectItems();

            // Back
            var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.button);
            Back.Action = User.CreateUrl(RunOption, BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The page title is the New label and the layout name is Role. The form reaches
            // ShowPage already compiled by FormStart.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.New), FormStart(User, RunOption, new GroupStart()), "Role", "", "", "", PageLinks, BaseDetail);

        }

    }

}
