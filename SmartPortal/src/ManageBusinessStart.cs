/*
 * Serves the admin pages for one business's start records. Draw checks the Editor role, reads the
 * action from the request relative to BaseUrl and routes it to one handler. Show wraps the grid
 * from Search in a page with Back and Insert links, while the show action returns the grid alone.
 * Enter and Edit both render the shared FormStart form, with a new record or one opened by id, and
 * that form's Ajax buttons carry the save and delete routes. Export opens one record and returns
 * it as JSON, and every route and link here is built from the static BaseUrl.
 */
using System;
using System.Linq;
using SmartPortal.Model;

public class ManageBusinessStart
{
    /// <summary>
    /// Computed once, when the class is first used, from Application.DefaultAdminUrl. Every route,
    /// link, form action and the grid's edit path in this class are built from it, so changing it
    /// moves all of them together; Show also derives its Back target from this URL's parent.
    /// </summary>
    private static string BaseUrl = Application.DefaultAdminUrl + "business/start/";

    /// <summary>
    /// Entry point for every request under BaseUrl. BusinessId scopes the list page and the insert
    /// page, while the record-level actions take BusinessStartId from the request parameters
    /// instead.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // The Editor check runs before any routing, so even listing, inserting and exporting need
        // at least Editor access; Delete adds a stricter Manager check of its own.
        if (!RunOption.CheckAccess(User, AccessRole.Editor))
            return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.None, "SaveObject", User.Title(Titles.Center), User.Message(Messages.AccessDenied));

        int BusinessStartId;
        // The action name picks the handler. An empty name means the bare base URL, which gets the
        // full page from Show, while show returns only the grid from Search, without the page
        // around it.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "": return Show(User, RunOption, BaseDetail, BusinessId);
            
            case "show": return Search(User, RunOption, BaseDetail, BusinessId);
            case "insert": return Enter(User, RunOption, BaseDetail, BusinessId);
            case "save": return Save(User, RunOption, BaseDetail, BusinessId);
            case "import": return Import(User, RunOption, BaseDetail);
                
            // Any other action is treated as record-level and needs a BusinessStartId parameter
            // that parses as an Int32. For example, action edit with BusinessStartId=5 reaches
            // Edit with 5, while BusinessStartId=abc or a missing value fails the check and falls
            // to the warning note below.
            default:
                if (!BaseDetail.IsNullOrEmpty("BusinessStartId") && Int32.TryParse(BaseDetail["BusinessStartId"].ToString(), out BusinessStartId))
                {
                    // The action is read again with the same arguments and matched against the
                    // record-level names; only edit, delete and export are handled here.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit": return Edit(User, RunOption, BaseDetail, BusinessId, BusinessStartId);
                        case "delete": return Delete(User, RunOption, BaseDetail, BusinessId, BusinessStartId);
                        case "export": return Export(User, RunOption, BaseDetail, BusinessStartId);
                    }
                    // Reached when the id parses but the action is none of the three, such as a
                    // misspelled action name; the reply is a plain message rather than a page.
                    return new ActionResult(User.Message(Messages.UnknownAction));
                }
                else 
                    return UltraPage.ShowNote(User, RunOption, ResultType.Warning, Titles.Error, Messages.UserInput, new Enum[] { Suggestions.ControlAll}, "", "");
        }
    }
    /// <summary>
    /// Builds the full list page for one business: a Links bar with Back and Insert, the page
    /// title, and the grid from Search as the body. Controls is disposed when the using block ends,
    /// after ShowPage has built the result.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (AdvObjectItem Controls = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            Controls.Items = new AdvObjectItems();
        
            AdvObjectItem Back = Controls.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            // The _Source parameter decides where Back returns to. Only the value detail, compared
            // ignoring case, leads to the parent's detail page; any other or absent value leads to
            // the parent list. Both targets keep the BusinessId in the query string.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + @"/detail/?BusinessId=" + BusinessId.ToString());
            else 
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + @"?BusinessId=" + BusinessId.ToString());

            Back.Title = new AdvObjectPart(User.Language.GetString("Back"));
            Back.Image = User.CreateIcon(RunOption, @"/object/back.png");

            // Insert points at the insert route for this business, which Draw sends to Enter.
            AdvObjectItem Insert = Controls.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Link);
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, @"/insert/?BusinessId=" + BusinessId.ToString());
            Insert.Title = new AdvObjectPart(User.Language.GetString("Insert"));
            Insert.Image = User.CreateIcon(RunOption, @"/object/Insert.png");
            Insert.AddAttribute(ItemAttribute.Style, Ultra_Type.All.ToString());
            Insert.AddAttribute(ItemAttribute.Opacity, "0.8");
            Insert.AddAttribute(ItemAttribute.Brightness, "0.6");
            // The button is tied to the Operator role through SetAccess, separately from the
            // Editor check that Draw has already made for the page.
            Insert.SetAccess(User, RunOption, AccessRole.Operator);

            // The title joins the localized UserStart title and the business title with a colon;
            // for example, the titles Start and Main give Start:Main.
            string Title =  User.Title(Titles.UserStart) + ":" + Code.GetBusinessTitle(BusinessId);
            return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, Search(User, RunOption, BaseDetail, BusinessId), "Start", "", "", Controls, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the data grid of start records for one business and compiles it with the request
    /// parameters. Draw returns it directly for the show action and Show embeds it as the page
    /// body, so a change here affects both.
    /// </summary>
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            // Grid
            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.DataGrid);
            Grid.Items = new AdvObjectItems();
            // Rows come from BusinessStartHandler.Loads for the given business. The columns below
            // are named after the same BusinessStart fields that FormStart edits.
            Grid.Data = BusinessStartHandler.Loads(User, RunOption, BusinessId);
            Grid.AddAttribute(ItemAttribute.EditPath, BaseUrl);

            // Grid Row
            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Text);
            Row.Title = new AdvObjectPart(User.Title(Titles.No));
            // The row number is the [inc(_Index)] expression, which the compiler evaluates for
            // each row instead of reading a data field.
            Row.Value = new ActionResult("[inc(_Index)]");
            Row.ItemWidth = 35;
            
            // Grid Row Application Class
            AdvObjectItem ApplicationClassId = Grid.Items.Add("ApplicationClassId", ComponentType.Select);
            ApplicationClassId.Title = new AdvObjectPart(User.Title(Titles.Class));
            ApplicationClassId.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            ApplicationClassId.AddAttribute(ItemAttribute.DataText, "ClassName");
            ApplicationClassId.AddAttribute(ItemAttribute.DataValue, "ApplicationClassId");
            ApplicationClassId.ItemWidth = 70;

            AdvObjectItem StartLogin = Grid.Items.Add("StartLogin", ComponentType.Text);
            StartLogin.Title = new AdvObjectPart( User.Title(Titles.StartLogin));
            StartLogin.ItemWidth = 70;
            // Free-text columns such as this one are marked as not compiled, unlike the row number
            // column, whose value is an expression.
            StartLogin.ItemIsCompiled = false;
            
            AdvObjectItem StartAction = Grid.Items.Add("StartAction", ComponentType.Text);
            StartAction.Title = new AdvObjectPart(User.Title(Titles.StartAction));
            StartAction.ItemWidth = 70;
            StartAction.ItemIsCompiled = false;

            // Both program columns list programs selected with ProgramVisible.Public and show
            // ProgramName. The form lists programs selected with ProgramVisible.Password and shows
            // ProgramTitle, so the grid and the form can draw on different sets.
            AdvObjectItem StartProgram = Grid.Items.Add("StartProgram", ComponentType.Select);
            StartProgram.Title = new AdvObjectPart(User.Title(Titles.StartProgram));
            StartProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.Public));
            StartProgram.AddAttribute(ItemAttribute.DataText, "ProgramName");
            StartProgram.AddAttribute(ItemAttribute.DataValue, "ProgramId");
            StartProgram.ItemWidth = 70;

            AdvObjectItem StartAppProgram = Grid.Items.Add("StartAppProgram", ComponentType.Select);
            StartAppProgram.Title = new AdvObjectPart(User.Title(Titles.StartApplicationProgram));
            StartAppProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.Public));
            StartAppProgram.AddAttribute(ItemAttribute.DataText, "ProgramName");
            StartAppProgram.AddAttribute(ItemAttribute.DataValue, "ProgramId");
            StartAppProgram.ItemWidth = 70;

            AdvObjectItem StartProgramPage = Grid.Items.Add("StartProgramPage", ComponentType.Text);
            StartProgramPage.Title = new AdvObjectPart( User.Title(Titles.StartProgramPage));
            StartProgramPage.ItemWidth = 70;
            StartProgramPage.ItemIsCompiled = false;

            AdvObjectItem StartAppProgramPage = Grid.Items.Add("StartAppProgramPage", ComponentType.Text);
            StartAppProgramPage.Title = new AdvObjectPart( User.Title(Titles.StartApplicationProgramPage));
            StartAppProgramPage.ItemWidth = 70;
            StartAppProgramPage.ItemIsCompiled = false;

            // Both business columns resolve ids against the whole Application.Businesses list and
            // show BusinessName.
            AdvObjectItem StartBusiness = Grid.Items.Add("StartBusiness", ComponentType.Select);
            StartBusiness.Title = new AdvObjectPart(User.Title(Titles.StartCompany));
            StartBusiness.Data = Application.Businesses.ToData(User, RunOption);
            StartBusiness.AddAttribute(ItemAttribute.DataText, "BusinessName");
            StartBusiness.AddAttribute(ItemAttribute.DataValue, "BusinessId");
            StartBusiness.ItemWidth = 70;

            AdvObjectItem StartAppBusiness = Grid.Items.Add("StartAppBusiness", ComponentType.Select);
            StartAppBusiness.Title = new AdvObjectPart(User.Title(Titles.StartApplicationCompany));
            StartAppBusiness.Data = Application.Businesses.ToData(User, RunOption);
            StartAppBusiness.AddAttribute(ItemAttribute.DataText, "BusinessName");
            StartAppBusiness.AddAttribute(ItemAttribute.DataValue, "BusinessId");
            StartAppBusiness.ItemWidth = 70;

            AdvObjectItem StartBusinessPage = Grid.Items.Add("StartBusinessPage", ComponentType.Text);
            StartBusinessPage.Title = new AdvObjectPart(User.Title(Titles.StartCompanyPage));
            StartBusinessPage.ItemWidth = 70;
            StartBusinessPage.ItemIsCompiled = false;

            AdvObjectItem StartAppBusinessPage = Grid.Items.Add("StartAppBusinessPage", ComponentType.Text);
            StartAppBusinessPage.Title = new AdvObjectPart(User.Title(Titles.StartApplicationCompanyPage));
            StartAppBusinessPage.ItemWidth = 70;
            StartAppBusinessPage.ItemIsCompiled = false;

            // The security column's choices are built from the UserSecurity enum by Code.ToData.
            // This is the only select in the grid that is given HtmlSelectLabelType.None.
            AdvObjectItem StartSecurity = Grid.Items.Add("StartSecurity", ComponentType.Select, HtmlSelectLabelType.None);
            StartSecurity.Title = new AdvObjectPart(User.Title(Titles.Security));
            StartSecurity.ItemWidth = 70;
            StartSecurity.Data = Code.ToData(User, RunOption, typeof(UserSecurity));


            // Grid Action
            AdvObjectItem Actions = Grid.Items.Add("Actions", ComponentType.Column);
            Actions.ItemWidth = 70;
            Actions.Title = new AdvObjectPart( User.Title(Titles.Action));
            Actions.Items = new AdvObjectItems();

            AdvObjectItem Edit = Actions.Items.Add("edit", ComponentType.Button, HtmlButtonType.Link);
            Edit.Title = new AdvObjectPart( User.Title(Titles.Edit));
            Edit.ItemWidth = 35;
            // The [check(ApplicationStartId,int)] placeholder is filled from each row when the
            // grid is compiled. The resulting BusinessStartId query value is what Draw parses
            // before it routes to Edit.
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, @"/edit/?BusinessStartId=[check(ApplicationStartId,int)]");
            Edit.AddAttribute(ItemAttribute.Style, Ultra_Type.All);
            Edit.AddAttribute(ItemAttribute.Opacity, 0.8);
            Edit.AddAttribute(ItemAttribute.Brightness, 0.8);
            // Edit needs the Editor role and Delete the Manager role, which is the same role the
            // Delete handler checks for itself.
            Edit.SetAccess(User, RunOption, AccessRole.Editor);

            AdvObjectItem Delete = Actions.Items.Add("delete", ComponentType.Button, HtmlButtonType.Link);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.ItemWidth = 35;
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, @"/delete/?BusinessStartId=[check(ApplicationStartId,int)]");
            Delete.AddAttribute(ItemAttribute.Style, Ultra_Type.All);
            Delete.AddAttribute(ItemAttribute.Opacity, 0.8);
            Delete.AddAttribute(ItemAttribute.Brightness, 0.8);
            Delete.SetAccess(User, RunOption, AccessRole.Manager);
            
            // An empty division named divFormGlobal; the form's Save and Delete buttons name a
            // division with the same name through their Division attribute.
            AdvObjectItem divFormGlobal = Actions.Items.Add("divFormGlobal", ComponentType.Division);

            // The grid is compiled with the request parameters from BaseDetail as the expression
            // context.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Builds the edit form for one BusinessStart and fills each field from Start. Enter passes a
    /// new record and Edit an opened one, so the same form serves both inserting and updating. The
    /// form's action is BaseUrl, and its buttons add the save or delete route.
    /// </summary>
    private static ActionResult FormStart(AdvUser User, RunOption RunOption, BusinessStart Start)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.Form);
            
            // Form ApplicationClassId
            AdvObjectItem ApplicationClassId = Form.Items.Add("ApplicationClassId", ComponentType.DropDown);
            ApplicationClassId.Title = new AdvObjectPart(User.Title(Titles.ApplicationClass));
            // Numeric ids are turned into strings so the dropdown can match them against its
            // DataValue column, here ApplicationClassId. This is the only field marked as
            // required.
            ApplicationClassId.Value = new ActionResult(Start.ApplicationClassId.ToString());
            ApplicationClassId.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            ApplicationClassId.AddAttribute(ItemAttribute.DataText, "ClassName");
            ApplicationClassId.AddAttribute(ItemAttribute.DataValue, "ApplicationClassId");
            ApplicationClassId.AddAttribute(ItemAttribute.Colspan, 6);
            ApplicationClassId.ItemIsRequired = true;


            // Form StartLogin
            AdvObjectItem StartLogin = Form.Items.Add("StartLogin", ComponentType.TextBox);
            StartLogin.Title = new AdvObjectPart( User.Title(Titles.StartLogin));
            StartLogin.Value = new ActionResult(Start.StartLogin);
            StartLogin.ItemIsCompiled = false;
            StartLogin.AddAttribute(ItemAttribute.Colspan, 6);
            
            // Form StartAction
            AdvObjectItem StartAction = Form.Items.Add("StartStart", ComponentType.TextBox);
            StartAction.FieldName = "StartStart";
            StartAction.Title = new AdvObjectPart( User.Title(Titles.StartAction));
            StartAction.Value = new ActionResult(Start.StartAction);
            StartAction.ItemIsCompiled = false;
            StartAction.AddAttribute(ItemAttribute.Colspan, 6);
            
            // Form StartProgram
            AdvObjectItem StartProgram = Form.Items.Add("StartProgram", ComponentType.DropDown);
            StartProgram.Title = new AdvObjectPart(User.Title(Titles.StartProgram));
            StartProgram.Value = new ActionResult(Start.StartProgram.ToString());
            // The program choices here come from programs selected with ProgramVisible.Password
            // and show ProgramTitle. AllowNone adds an empty choice, so a record need not name a
            // start program.
            StartProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.Password));
            StartProgram.AddAttribute(ItemAttribute.DataText, "ProgramTitle");
            StartProgram.AddAttribute(ItemAttribute.DataValue, "ProgramId");
            StartProgram.AddAttribute(ItemAttribute.AllowNone, true);
            StartProgram.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartAppProgram
            AdvObjectItem StartAppProgram = Form.Items.Add("StartAppProgram", ComponentType.DropDown);
            StartAppProgram.Title = new AdvObjectPart( User.Title(Titles.StartApplicationProgram));
            StartAppProgram.Value = new ActionResult(Start.StartAppProgram.ToString());
            StartAppProgram.AddAttribute(ItemAttribute.Colspan, 6);
            StartAppProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.Password));
            StartAppProgram.AddAttribute(ItemAttribute.DataText, "ProgramTitle");
            StartAppProgram.AddAttribute(ItemAttribute.DataValue, "ProgramId");
            StartAppProgram.AddAttribute(ItemAttribute.AllowNone, true);


            // Form StartProgramPage
            AdvObjectItem StartProgramPage = Form.Items.Add("StartProgramPage", ComponentType.TextBox);
            StartProgramPage.Title = new AdvObjectPart( User.Title(Titles.StartProgramPage));
            StartProgramPage.Value = new ActionResult(Start.StartProgramPage);
            StartProgramPage.ItemIsCompiled = false;
            StartProgramPage.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartApplicationProgramPage
            AdvObjectItem StartAppProgramPage = Form.Items.Add("StartAppProgramPage", ComponentType.TextBox);
            StartAppProgramPage.Title = new AdvObjectPart( User.Title(Titles.StartApplicationProgramPage));
            StartAppProgramPage.Value = new ActionResult(Start.StartAppProgramPage);
            StartAppProgramPage.ItemIsCompiled = false;
            StartAppProgramPage.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartBusiness
            AdvObjectItem StartBusiness = Form.Items.Add("StartBusiness", ComponentType.DropDown);
            StartBusiness.Title = new AdvObjectPart(User.Title(Titles.StartCompany));
            StartBusiness.Value = new ActionResult(Start.StartBusiness.ToString());
            StartBusiness.AddAttribute(ItemAttribute.Colspan, 6);
            StartBusiness.Data = Application.Businesses.ToData(User, RunOption);
            StartBusiness.AddAttribute(ItemAttribute.DataText, "BusinessTitle");
            StartBusiness.AddAttribute(ItemAttribute.DataValue, "BusinessId");
            StartBusiness.AddAttribute(ItemAttribute.AllowNone, true);

            // Form StartAppBusiness
            AdvObjectItem StartAppBusiness = Form.Items.Add("StartAppBusiness", ComponentType.DropDown);
            StartAppBusiness.Title = new AdvObjectPart(User.Title(Titles.StartApplicationCompany));
            StartAppBusiness.Value = new ActionResult(Start.StartAppBusiness.ToString());
            StartAppBusiness.AddAttribute(ItemAttribute.Colspan, 6);
            StartAppBusiness.Data = Application.Businesses.ToData(User, RunOption);
            StartAppBusiness.AddAttribute(ItemAttribute.DataText, "BusinessTitle");
            StartAppBusiness.AddAttribute(ItemAttribute.DataValue, "BusinessId");
            StartAppBusiness.AddAttribute(ItemAttribute.AllowNone, true);

            // Form StartBusinessPage
            AdvObjectItem StartBusinessPage = Form.Items.Add("StartBusinessPage", ComponentType.TextBox);
            StartBusinessPage.Title = new AdvObjectPart( User.Title(Titles.StartCompanyPage));
            StartBusinessPage.Value = new ActionResult(Start.StartBusinessPage);
            StartBusinessPage.ItemIsCompiled = false;
            StartBusinessPage.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartApplicationBusinessPage
            AdvObjectItem StartAppBusinessPage = Form.Items.Add("StartAppBusinessPage", ComponentType.TextBox);
            StartAppBusinessPage.Title = new AdvObjectPart( User.Title(Titles.StartApplicationCompanyPage));
            StartAppBusinessPage.Value = new ActionResult(Start.StartAppBusinessPage);
            StartAppBusinessPage.ItemIsCompiled = false;
            StartAppBusinessPage.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartKeyActive
            AdvObjectItem StartKeyActive = Form.Items.Add("StartKeyActive", ComponentType.TextBox);
            StartKeyActive.Title = new AdvObjectPart( User.Title(Titles.StartKeyActive));
            // StartKeyActive and StartKeyTime are shown in plain text boxes through ToString, so
            // the user edits their text form.
            StartKeyActive.Value = new ActionResult(Start.StartKeyActive.ToString());
            StartKeyActive.ItemIsCompiled = false;
            StartKeyActive.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartKeyTime
            AdvObjectItem StartKeyTime = Form.Items.Add("StartKeyTime", ComponentType.TextBox);
            StartKeyTime.Title = new AdvObjectPart( User.Title(Titles.StartKeyTime));
            StartKeyTime.Value = new ActionResult(Start.StartKeyTime.ToString());
            StartKeyTime.ItemIsCompiled = false;
            StartKeyTime.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartService
            AdvObjectItem StartService = Form.Items.Add("StartService", ComponentType.TextBox);
            StartService.Title = new AdvObjectPart( User.Title(Titles.StartService));
            StartService.Value = new ActionResult(Start.StartService);
            StartService.ItemIsCompiled = false;
            StartService.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartBegin
            AdvObjectItem StartBegin = Form.Items.Add("StartBegin", ComponentType.TextBox);
            StartBegin.Title = new AdvObjectPart( User.Title(Titles.StartBegin));
            StartBegin.Value = new ActionResult(Start.StartBegin);
            StartBegin.ItemIsCompiled = false;
            StartBegin.AddAttribute(ItemAttribute.Colspan, 6);

            // Form StartNotification
            AdvObjectItem StartNotification = Form.Items.Add("StartNotification", ComponentType.TextBox);
            StartNotification.Title = new AdvObjectPart( User.Title(Titles.StartNotification));
            StartNotification.Value = new ActionResult(Start.StartNotification);
            StartNotification.ItemIsCompiled = false;
            StartNotification.AddAttribute(ItemAttribute.Colspan, 6);
            
            // Form StartSecurity
            AdvObjectItem StartSecurity = Form.Items.Add("StartSecurity", ComponentType.DropDown);
            StartSecurity.Title = new AdvObjectPart(User.Title(Titles.Security));
            // The enum is cast to int before ToString, so the dropdown receives the enum's number
            // rather than its name.
            StartSecurity.Value = new ActionResult(((int)Start.StartSecurity).ToString());
            StartSecurity.AddAttribute(ItemAttribute.Colspan, 6);
            StartSecurity.Data = Code.ToData(User, RunOption, typeof(UserSecurity));



            // Form Buttons
            AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.Column);
            Buttons.Items = new AdvObjectItems();
            

            // Form Buttons Save
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Button);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/save/");
            Save.Class.Append(PlatformClass.Ajax);
            Save.Class.Append(PlatformClass.Save);
            Save.AddAttribute(ItemAttribute.Division, "divFormGlobal");
            Save.AddAttribute(ItemAttribute.Style, Ultra_Type.Green);


            // Form Buttons Delete
            AdvObjectItem Delete = Buttons.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
            Delete.Title = new AdvObjectPart( User.Title(Titles.Delete));
            Delete.Action = new ActionResult(@"/delete/");
            Delete.Class.Append(PlatformClass.Ajax);
            Delete.Class.Append(PlatformClass.Delete);
            Delete.AddAttribute(ItemAttribute.Division, "divFormGlobal");
            Delete.AddAttribute(ItemAttribute.Style, Ultra_Type.All);
            Delete.AddAttribute(ItemAttribute.Opacity,0.5);
            Delete.AddAttribute(ItemAttribute.Brightness, 0.5);
            
            // divFormGlobal is rendered as a card inside the form, and it is the division that the
            // two buttons name.
            AdvObjectItem divFormGlobal = Form.Items.Add("divFormGlobal", ComponentType.Division);
            divFormGlobal.AddAttribute(ItemAttribute.HtmlType, HtmlDivisionType.Card.ToString());
            
            // The form is compiled with an empty JsonObject, unlike Search, which passes the
            // request parameters.
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, null, new JsonObject());
        }
    }
    /// <summary>
    /// Shows the insert page. FormStart gets a new BusinessStart, so every field starts at that
    /// type's defaults.
    /// </summary>
    public static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (BusinessStart Start = new BusinessStart())
        using (AdvObjectItem Controls = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            Controls.Items = new AdvObjectItems();
        
            AdvObjectItem Back = Controls.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            // Back leads to /admin/application/ through User.CreateUrl, not to BaseUrl or its
            // parent as in Show.
            Back.Action = User.CreateUrl(RunOption, @"/admin/application/");
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, @"/object/back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.UserStart),
             FormStart(User, RunOption, Start), "Start", "", "", "", Controls, BaseDetail);
        }
    }
    /// <summary>
    /// Opens the record by id and shows it in FormStart. When BusinessStartHandler.Open returns
    /// null, the if fails and a NotFound note with the NoData message is returned instead. A using
    /// block over a null reference skips disposal, so the null case does not throw there.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessStartId)
    {
        using (BusinessStart Start = BusinessStartHandler.Open(User, RunOption, BusinessStartId))
        if (Start != null)
        using (AdvObjectItem Controls = new AdvObjectItem("PageLinks", ComponentType.Links))
        {
            Controls.Items = new AdvObjectItems();
        
            AdvObjectItem Back = Controls.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
            Back.Action = User.CreateUrl(RunOption, @"/admin/application/");
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, @"/object/back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.UserStart),
             FormStart(User, RunOption, Start), "Start", "", "", "", Controls, BaseDetail);
        }
        else 
            return UltraPage.ShowNote(User, RunOption, ResultType.NotFound, Titles.Language, Messages.NoData, new Enum[] { Suggestions.ControlAll}, "", "");
    }
    /// <summary>
    /// Checks for the Manager role. A user below Manager gets an Alert entry in the log and an
    /// error page that carries the Access message.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessStartId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Manager))
        {
            Application.Savelog(User, RunOption, LogType.Alert, ResultType.Access, Titles.Start, Messages.Access, User.Message(Messages.Access));
            return UltraPage.ShowError(User, RunOption, Messages.Access, User.Message(Messages.Access), new Enum[] { Suggestions.All });
        }
        return new ActionResult(ResultType.Success);
    }
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Opens one record, converts it with BusinessStartHandler.SaveToJson and returns it as a JSON
    /// document. All three objects are disposed when the using chain ends, after the reply string
    /// has been built.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessStartId)
    {
        using (BusinessStart Start = BusinessStartHandler.Open(User, RunOption, BusinessStartId))
        using (Json JsonScript = BusinessStartHandler.SaveToJson(User, RunOption, Start, out ActionMessage Message))
        using (Json Download = new Json())
        {
            // The download is wrapped as a businessStart object whose single unnamed child is an
            // array holding the items from SaveToJson, so a reader must look one level down inside
            // businessStart to find them.
            JsonItem BusinessStartItem = Download.Add("businessStart", "");
            BusinessStartItem.Type = DataType.Object;
            BusinessStartItem.Items = new JsonArray();

            JsonItem Array = BusinessStartItem.Items.Add("", "");
            Array.Type = DataType.Array;
            Array.Items = JsonScript.ToArray();

            return PortalPage.ShowJson(User, RunOption, Download.ToString(), Titles.UserExport, BaseUrl, BaseUrl, BaseDetail);
        }
    }
    private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(User.Message(Messages.NotImplemented));
    }
}
