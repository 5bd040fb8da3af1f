/*
 * Serves the admin pages that set a business program's database connection, either for one program
 * or for a whole business at once. Draw first sends users without a secure session to
 * AccountSecure with a redirect back here. It then routes by the action that Code.GetActionType
 * reads against BaseUrl: reset and saveall need only BusinessId, while save and the default view
 * also need a numeric BusinessProgramId. Show and Reset build the same page through
 * ConnectionForm, differing only in the prefill data and the URL the Save button carries ("/save/"
 * or "/saveall/"). SaveConnection and SaveAllConnection check edit access and the required fields,
 * pass the type, version and connection text to BusinessProgramHandler, and turn its SqlResult
 * into a JavaScript notice.
 */
using SmartPlatform;
using System;
using System.Collections.Generic;

public static class ManageBusinessProgramConnection
{
    /// <summary>
    /// Form actions, the secure-session redirect, the page address and the parent link for Back are
    /// all built from this path, and Code.GetActionType reads the action segment against it.
    /// </summary>
    private static string BaseUrl = "/admin/business/program/connection/";

    /// <summary>
    /// BusinessId comes from the caller, while BusinessProgramId is read from BaseDetail and is
    /// only required on the save and default paths.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        if (!User.IsSecure)
        {
            // Builds the return address for after the secure step: BusinessId 5 and
            // BusinessProgramId 12 give "/?BusinessId=5&BusinessProgramId=12", which is then
            // combined with BaseUrl.
            System.Text.StringBuilder returnUrl = new System.Text.StringBuilder("/?BusinessId=" + BusinessId.ToString());
            if (!BaseDetail.IsNullOrEmpty("BusinessProgramId"))
                returnUrl.Append("&BusinessProgramId=" + BaseDetail["BusinessProgramId"].ToString());
            // The "redirect" entry carries the combined return URL along with a "/reset/" address
            // for the same business, and AccountSecure receives both through BaseDetail.
            BaseDetail.Add("redirect", UltraUrl.Combine(BaseUrl, returnUrl.ToString()), "/reset/?BusinessId=" + BusinessId.ToString());
            return AccountSecure.Draw(User, RunOption, BaseDetail);
        }

        // reset and saveall act on the business as a whole, so they are dispatched before
        // BusinessProgramId is checked.
        string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (action == "reset")
            return Reset(User, RunOption, BaseDetail, BusinessId);
        else if (action == "saveall")
            return SaveAllConnection(User, RunOption, BaseDetail, BusinessId);

        int businessProgramId;
        // A missing or non-integer BusinessProgramId (for example "abc") ends here with an
        // invalid-input note and never reaches Show or SaveConnection.
        if (BaseDetail["BusinessProgramId"] == null ||
            !int.TryParse(BaseDetail["BusinessProgramId"].ToString(), out businessProgramId))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.UnauthorizedAccess, User.Title(Titles.Error), User.Message(Messages.InputNotValid));
        }
        // The action is read again from the same inputs; only "save" writes, and any other action,
        // including none, shows the edit page for this program.
        action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (action == "save")
            return SaveConnection(User, RunOption, BaseDetail, businessProgramId);
        else
            return Show(User, RunOption, BaseDetail, BusinessId, businessProgramId);
    }

    /// <summary>
    /// Loads the program's stored row and passes it to ConnectionForm, so the page opens with the
    /// saved type, version and connection, and its Save button carries "/save/".
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail,
        int BusinessId, int BusinessProgramId)
    {
        using (JsonList program = BusinessProgramHandler.Load(User, RunOption, BusinessProgramId).ToDetailByRead())
        {
            // An unknown program id gives an empty list, which is reported as an alert through
            // Application.ShowProlog instead of showing a blank form.
            if (program.Count == 0)
            {
                return Application.ShowProlog(User, RunOption, LogType.Alert,
                    ResultType.ObjectNotFound, "EditProgram", User.Title(Titles.Page), User.Message(Messages.DetailsCanNotLoaded));
            }

            ActionResult connectionForm = ConnectionForm(User, RunOption, program, "/save/", BusinessId);

            // Back points to the parent of BaseUrl for the same business; ShowPage is called
            // inside the using blocks, so pageLink and program are disposed only after the page
            // result is produced.
            using (AdvObjectItem pageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                pageLink.Items = new AdvObjectItems();
                AdvObjectItem returnBack = pageLink.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
                returnBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/?BusinessId=" + BusinessId.ToString());
                returnBack.Title = new AdvObjectPart(User.Title(Titles.BackToPrevious));
                returnBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), User.Title(Titles.EditAccount),
                    connectionForm, "Program", "", "", pageLink, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Builds the same page as Show from an empty JsonObject, so only the Connection tab's
    /// BusinessId hidden key is filled, and Save carries "/saveall/", which Draw routes to
    /// SaveAllConnection.
    /// </summary>
    public static ActionResult Reset(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        ActionResult connectionForm = ConnectionForm(User, RunOption, new JsonObject(), "/saveall/", BusinessId);

        using (AdvObjectItem pageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            pageLink.Items = new AdvObjectItems();
            AdvObjectItem returnBack = pageLink.Items.Add("Back", ComponentType.Link, HtmlButtonType.Button);
            returnBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/?BusinessId=" + BusinessId.ToString());
            returnBack.Title = new AdvObjectPart(User.Title(Titles.BackToPrevious));
            returnBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), User.Title(Titles.EditAccount),
                connectionForm, "Program", "", "", pageLink, BaseDetail);
        }
    }

    public static ActionResult SaveConnection(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessProgramId)
    {
        // Edit access is checked before any input is read.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return UltraPage.ShowNote(User, RunOption, ResultType.UnauthorizedAccess, User.Title(Titles.NoAccess), User.Message(Messages.NoSectionAccess));

        ActionMessage rejectParam;
        // BusinessProgramId is required here even though the id argument was already parsed from
        // it in Draw.
        List<string> paramList = new List<string>(new string[]
        {
            "BusinessProgramId",
            "ProgramDataType",
            "ProgramDataVersion",
            "ProgramConnection"
        });
        // On rejection, the note from CheckParam is appended to the invalid-input message so the
        // notice names the offending field.
        if (!Application.CheckParam(BaseDetail.GetList(), paramList.ToArray(), out rejectParam))
        {
            return JavaScript.ShowNotice(LogType.Alert,
                User.Title(Titles.ErrorOntf), User.Message(Messages.InputNotValid) + rejectParam.Note.ToString());
        }

        SqlResult result = BusinessProgramHandler.SaveConnection(User, RunOption, BusinessProgramId,
            BaseDetail["ProgramDataType"].ToString(), BaseDetail["ProgramDataVersion"].ToString(),
            BaseDetail["ProgramConnection"].ToString());

        // Both outcomes answer with a JavaScript notice, and the failure overload receives the
        // whole SqlResult.
        if (result.ResultType == ResultType.Successful)
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.OperationSuccessful, Messages.OperationSuccessful);
        else
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Page, result);
    }

    /// <summary>
    /// Uses the same checks and responses as SaveConnection but is keyed by BusinessId, and
    /// BusinessProgramId is not among the required fields, matching the blank form that Reset
    /// renders.
    /// </summary>
    public static ActionResult SaveAllConnection(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return UltraPage.ShowNote(User, RunOption, ResultType.UnauthorizedAccess, User.Title(Titles.NoAccess), User.Message(Messages.NoSectionAccess));

        ActionMessage rejectParam;
        List<string> paramList = new List<string>(new string[]
        {
            "ProgramDataType",
            "ProgramDataVersion",
            "ProgramConnection"
        });
        if (!Application.CheckParam(BaseDetail.GetList(), paramList.ToArray(), out rejectParam))
        {
            return JavaScript.ShowNotice(LogType.Alert,
                User.Title(Titles.ErrorOntf), User.Message(Messages.InputNotValid) + rejectParam.Note.ToString());
        }

        // The three posted values go to the handler together with BusinessId rather than a program
        // id.
        SqlResult result = BusinessProgramHandler.SaveAllConnection(User, RunOption, BusinessId,
            BaseDetail["ProgramDataType"].ToString(), BaseDetail["ProgramDataVersion"].ToString(),
            BaseDetail["ProgramConnection"].ToString());

        if (result.ResultType == ResultType.Successful)
            return JavaScript.ShowNotice(User, LogType.Successful, Titles.OperationSuccessful, Messages.OperationSuccessful);
        else
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Page, result);
    }

    /// <summary>
    /// Builds a two-tab component tree: a Connection tab whose form saves a connection string, and
    /// a Wizard tab collecting server, database, credentials and pool sizes behind a Generate
    /// button. Each prefill is guarded by a null check on its Data key, so missing keys leave the
    /// field blank. The tree is compiled once at the end, while page is still inside its using
    /// block.
    /// </summary>
    private static ActionResult ConnectionForm(AdvUser User, RunOption RunOption, JsonList Data, string SaveUrl,
        int BusinessId)
    {
        using (AdvObjectItem page = new AdvObjectItem("Page", ComponentType.Division))
        {
            page.Items = new AdvObjectItems();
            AdvObjectItem tab = page.Items.Add("TabList", ComponentType.Tab);
            tab.Items = new AdvObjectItems();

            AdvObjectItem tabPanel = tab.Items.Add("Connection", ComponentType.TabPanel);
            tabPanel.Items = new AdvObjectItems();
            tabPanel.Title = new AdvObjectPart(User.Title(Titles.EditAccount));
            AdvObjectItem form = tabPanel.Items.Add("Form", ComponentType.Form);
            form.Items = new AdvObjectItems();
            // The form posts to BaseUrl, and the Save button's Action carries SaveUrl, the segment
            // Draw matches as "save" or "saveall".
            form.Action = User.CreateUrl(RunOption, BaseUrl);
            form.Class.Append(PlatformClass.Plain);
            
            // BusinessId always comes from the argument, so even Reset's blank form posts it;
            // BusinessProgramId is set only when Data has one.
            AdvObjectItem ioInput = form.Items.Add("BusinessId", ComponentType.HiddenKey);
            ioInput.Value = new ActionResult(BusinessId.ToString());
            ioInput = form.Items.Add("BusinessProgramId", ComponentType.HiddenKey);
            if (Data["BusinessProgramId"] != null) ioInput.Value = new ActionResult(Data["BusinessProgramId"].ToString());

            ioInput = form.Items.Add("ProgramDataType", ComponentType.List);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Drivers));
            // Driver choices come from Application.DataBase, showing the TypeName field and
            // submitting Index, so ProgramDataType holds that index value.
            ioInput.Data = Application.DataBase.ToData(User, RunOption);
            ioInput.AddAttribute(ItemAttribute.DataTextField, "TypeName");
            ioInput.AddAttribute(ItemAttribute.DataValueField, "Index");
            if (Data["ProgramDataType"] != null) ioInput.Value = new ActionResult(Data["ProgramDataType"].ToString());
            ioInput.AddAttribute(ItemAttribute.ItemLength, 6);

            ioInput = form.Items.Add("ProgramDataVersion", ComponentType.List);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Version));
            // The codes SQL10 to SQL12 are the submitted values and the quoted strings only their
            // labels; the JsonArray is disposed once UltraData.Create has built the list data from
            // it.
            using (JsonList versions = new JsonArray())
            {
                versions.Add("SQL10", "SQL Server 2008");
                versions.Add("SQL11", "SQL Server 2012");
                versions.Add("SQL12", "SQL Server 2014 and Upper");

                ioInput.Data = UltraData.Create(User, RunOption, versions);
            }
            if (Data["ProgramDataVersion"] != null) ioInput.Value = new ActionResult(Data["ProgramDataVersion"].ToString());
            ioInput.AddAttribute(ItemAttribute.ItemLength, "6");

            ioInput = form.Items.Add("ProgramConnection", ComponentType.Text);
            // ItemMaxLength caps the connection text at 250 characters.
            ioInput.ItemMaxLength = 250;
            ioInput.Title = new AdvObjectPart(User.Title(Titles.EditAccount));
            // The stored connection is passed through Application.GetDecryptConnection before it
            // is shown in the field.
            if (Data["ProgramConnection"] != null) ioInput.Value = new ActionResult(Application.GetDecryptConnection(Data["ProgramConnection"].ToString()));
            ioInput.Class.Append("sp-ltr");

            ioInput = form.Items.Add("Save", ComponentType.Link, HtmlButtonType.Submit);
            ioInput.Action = new ActionResult(SaveUrl);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.SaveButton));
            ioInput.Class.Append(PlatformClass.Action);
            ioInput.Class.Append(PlatformClass.Right);
            // FormMessageBox names the divMessage division added below, which is where the notice
            // returned by the save is shown.
            ioInput.AddAttribute(ItemAttribute.FormAction, Ultra_Type.Activity);
            ioInput.AddAttribute(ItemAttribute.FormMessageBox, "divMessage");

            ioInput = form.Items.Add("divMessage", ComponentType.Division);
            ioInput.AddAttribute(ItemAttribute.Tag, HtmlDivisionType.Item.ToString());

            // The Wizard tab repeats the hidden keys and the type and version lists, but its
            // BusinessId is read from Data rather than the argument, so with Reset's empty data it
            // stays blank.
            AdvObjectItem wizardTabPanel = tab.Items.Add("Wizard", ComponentType.TabPanel);
            wizardTabPanel.Items = new AdvObjectItems();
            wizardTabPanel.Title = new AdvObjectPart(User.Title(Titles.Wizard));

            AdvObjectItem wizardForm = wizardTabPanel.Items.Add("Form", ComponentType.Form);
            wizardForm.Items = new AdvObjectItems();
            wizardForm.Action = User.CreateUrl(RunOption, BaseUrl);
            wizardForm.Class.Append("sp-f-flat");

            ioInput = wizardForm.Items.Add("BusinessId", ComponentType.HiddenKey);
            if (Data["BusinessId"] != null) ioInput.Value = new ActionResult(Data["BusinessId"].ToString());
            ioInput = wizardForm.Items.Add("BusinessProgramId", ComponentType.HiddenKey);
            if (Data["BusinessProgramId"] != null) ioInput.Value = new ActionResult(Data["BusinessProgramId"].ToString());

            ioInput = wizardForm.Items.Add("ProgramDataType", ComponentType.List);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Drivers));
            ioInput.Data = Application.DataBase.ToData(User, RunOption);
            ioInput.AddAttribute(ItemAttribute.DataTextField, "TypeName");
            ioInput.AddAttribute(ItemAttribute.DataValueField, "Index");
            if (Data["ProgramDataType"] != null) ioInput.Value = new ActionResult(Data["ProgramDataType"].ToString());
            ioInput.AddAttribute(ItemAttribute.ItemLength, 6);

            ioInput = wizardForm.Items.Add("ProgramDataVersion", ComponentType.List);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Version));
            using (JsonList versions = new JsonArray())
            {
                versions.Add("SQL10", "SQL Server 2008");
                versions.Add("SQL11", "SQL Server 2012");
                versions.Add("SQL12", "SQL Server 2014 and Upper");

                ioInput.Data = UltraData.Create(User, RunOption, versions);
            }
            if (Data["ProgramDataVersion"] != null) ioInput.Value = new ActionResult(Data["ProgramDataVersion"].ToString());
            ioInput.AddAttribute(ItemAttribute.ItemLength, "6");

            // The server, database, user, password and pool-size inputs have no prefill and always
            // start empty.
            ioInput = wizardForm.Items.Add("DataSource", ComponentType.Input);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Server));

            ioInput = wizardForm.Items.Add("Database", ComponentType.Input);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Database));

            ioInput = wizardForm.Items.Add("UserId", ComponentType.Input);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Username));

            // The Password text type renders a masked input.
            ioInput = wizardForm.Items.Add("Password", ComponentType.Input, HtmlTextType.Password);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Password));

            ioInput = wizardForm.Items.Add("MaxPoolSize", ComponentType.Input);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.MaximumConnections));

            ioInput = wizardForm.Items.Add("MinPoolSize", ComponentType.Input);
            ioInput.Title = new AdvObjectPart(User.Title(Titles.MinimumConnectionsSize));

            // Generate carries "/generate/" and shows its notice in the second divMessage, the one
            // inside the wizard form.
            ioInput = wizardForm.Items.Add("Generate", ComponentType.Link, HtmlButtonType.Submit);
            ioInput.Action = new ActionResult("/generate/");
            ioInput.Title = new AdvObjectPart(User.Title(Titles.Generate));
            ioInput.Class.Append(PlatformClass.Action);
            ioInput.Class.Append(PlatformClass.Right);
            ioInput.AddAttribute(ItemAttribute.FormAction, Ultra_Type.Activity);
            ioInput.AddAttribute(ItemAttribute.FormMessageBox, "divMessage");

            ioInput = wizardForm.Items.Add("divMessage", ComponentType.Division);
            ioInput.AddAttribute(ItemAttribute.Tag, HtmlDivisionType.Item.ToString());

            // Compiles the whole tree with RunOption.DrawOption and an empty JsonObject into a
            // single ActionResult, which Show and Reset pass to UltraPage.ShowPage.
            return ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, new JsonObject());
        }
    }
}
