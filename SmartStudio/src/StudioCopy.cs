/*
 * Copies object definitions from one program in a database reached by a user-entered connection
 * into a chosen program, through a small admin page. The main action shows a connection form.
 * Connect stores the connection type and text in session keys StudioCopy.ConnectionType and
 * StudioCopy.ConnectionText and tests them. Open reads those session values to list base programs
 * and, when a ProgramId is given, that program's objects. Save splits a pipe-separated id list and
 * copies each object through SaveObject, remapping category and type by name, then calls
 * ApplicationInitial.InitialObjects. Connection errors reach the static ErrorMessage through the
 * ConnectError callback.
 */
using Microsoft.Data.SqlClient;
using System.Net.Mail;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
#nullable disable
public static class StudioCopy
{
    /// <summary>
    /// Registers _StudioCopy as the handler for key studio.StudioCopy under BaseUrl with icon
    /// copy.png, flagged Systemic, Base, Protected, Platform and Hidden, and shown with the admin
    /// theme.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.StudioCopy", "StudioCopy", _StudioCopy, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "copy.png");
    }
    /// <summary>
    /// Route prefix given to Code.GetActionType to resolve the sub-actions, and used as the form
    /// action and as the Back target of the open page.
    /// </summary>
    private static string BaseUrl = "/admin/studio/Copy/";
    /// <summary>
    /// Written only by ConnectError and read after a failed IsConnected to build error text; being
    /// static, it holds whatever message was set last by any request.
    /// </summary>
    private static string ErrorMessage = "";
    /// <summary>
    /// Dispatches on the sub-action Code.GetActionType resolves from BaseUrl; any value other than
    /// connect, open, check or save falls through to build the connection form.
    /// </summary>
    private static ActionResult _StudioCopy(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "connect":
                return ConnectProgram(User, RunOption, BaseDetail);
            case "open":
                return OpenProgram(User, RunOption, BaseDetail);
            case "check":
                return CheckObject(User, RunOption, BaseDetail);
            case "save":
                return SaveObjects(User, RunOption, BaseDetail);
        }
        using AdvObjectItem Page = new AdvObjectItem("Page");
        Page.Items = new AdvObjectItems();
        AdvObjectItem Form = Page.Items.Add("Form", ComponentType.FormSending);
        Form.Items = new AdvObjectItems();
        Form.Action = new(BaseUrl);
        AdvObjectItem ConnectionType1 = Form.Items.Add("ConnectionType", ComponentType.Select);
        ConnectionType1.Title = new(User.Title(Titles.Constant));
        ConnectionType1.Value = new(RunOption.Page.Context.Session.GetString("StudioCopy.ConnectionType"));
        AdvObjectItem ConnectionText1 = Form.Items.Add("ConnectionText", ComponentType.Textarea);
        ConnectionText1.Title = new(User.Language.GetString("[language.Connection]/ [language.Url]"));
        ConnectionText1.Value = new(RunOption.Page.Context.Session.GetString("StudioCopy.ConnectionText"));
        // Posts the form as JSON to the connect sub-action and puts the reply in divOpenData; on
        // success that reply is only the script btnOpen.click().
        AdvObjectItem Connect = Form.Items.Add("Connect", ComponentType.HtmlButton, HtmlButtonType.SendJson);
        Connect.Title = new(User.Title(Titles.Connect));
        Connect.Action = new("/connect/");
        Connect.AddAttribute(ItemAttribute.Target, "divOpenData");
        Connect.AddAttribute(ItemAttribute.Type, Ultra_Type.Click);
        // Posts to the open sub-action with the reply shown in divMain; OpenProgram also falls
        // back to the session values when the form omits them.
        AdvObjectItem Open = Form.Items.Add("Open", ComponentType.HtmlButton, HtmlButtonType.SendJson);
        Open.Title = new(User.Title(Titles.Open));
        Open.Action = new("/Open/");
        Open.AddAttribute(ItemAttribute.Target, "divMain");
        Open.AddAttribute(ItemAttribute.Type, Ultra_Type.Open);
        AdvObjectItem ConnectionText2 = Form.Items.Add("ConnectionText", ComponentType.Textarea);
        // PageLinks is passed to ShowPage separately from the compiled page; the return sits
        // inside the using block, so pagelink is disposed only after ShowPage has produced its
        // result.
        using (AdvObjectItem pagelink = new AdvObjectItem("PageLinks"))
        {
            pagelink.Items = new AdvObjectItems();
            AdvObjectItem Back = pagelink.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Location);
            Back.Action = User.CreateUrl(RunOption, "/admin/Object/");
            Back.Title = new(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User,RunOption,BaseUrl, "ObjectCopy", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()),"","","",pagelink,BaseDetail);
        }
    }
    /// <summary>
    /// Assigned as OnError on each AdvQuerySQL here; it ignores Title, keeps Message in the static
    /// ErrorMessage for the caller's later error text, and returns it as a result.
    /// </summary>
    private static ActionResult ConnectError(string Title, string Message)
    {
        ErrorMessage = Message;
        return new(Message);
    }
    /// <summary>
    /// Both fields are required; if either is missing the caller gets a NotPermition prolog naming
    /// ConnectionType,ConnectionText. The values are saved to session before the test, so they are
    /// kept even if connecting fails.
    /// </summary>
    private static ActionResult ConnectProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["ConnectionType"] == null || BaseDetail["ConnectionText"] == null)
        {
            return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Error, "OpenProgram", User.Message(Messages.NotPermition), "ConnectionType,ConnectionText");
        }
        RunOption.Page.Context.Session.SetString("StudioCopy.ConnectionType", BaseDetail["ConnectionType"].ToString());
        RunOption.Page.Context.Session.SetString("StudioCopy.ConnectionText", BaseDetail["ConnectionText"].ToString());
        AdvQuerySQL Query = new(User, RunOption, BaseDetail["ConnectionText"].ToString(), "");
        Query.OnError = ConnectError;
        // A successful test returns only a script that clicks btnOpen; a failure is logged and
        // answered with ErrorMessage plus a "Cannot Connect" notice.
        if (Query.IsConnected(User, RunOption, true) == ConnectionType.Connect)
        {
            return JavaScript.ShowScript("btnOpen.click();");
        }
        Application.Savelog(User, RunOption, LogType.Alert, ResultType.Error, "Connect", "Error in Connection ", ErrorMessage);
        return new(ErrorMessage + JavaScript.ShowNotice(LogType.Alert, "Cannot Connect", "Can not Connect Database", ""));
    }
    /// <summary>
    /// Each field sent with the request overwrites its session value; missing ones keep the stored
    /// value, and the page is refused only if either session value is still empty.
    /// </summary>
    private static ActionResult OpenProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["ConnectionType"] != null)
        {
            RunOption.Page.Context.Session.SetString("StudioCopy.ConnectionType", BaseDetail["ConnectionType"].ToString());
        }
        if (BaseDetail["ConnectionText"] != null)
        {
            RunOption.Page.Context.Session.SetString("StudioCopy.ConnectionText", BaseDetail["ConnectionText"].ToString());
        }
        string ConnectionText = RunOption.Page.Context.Session.GetString("StudioCopy.ConnectionText");
        if (RunOption.Page.Context.Session.GetString("StudioCopy.ConnectionType") == null || ConnectionText == null)
        {
            return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Error, "OpenProgram", User.Message(Messages.NotPermition), "ConnectionType,ConnectionText");
        }
        AdvQuerySQL Query = new(User, RunOption, ConnectionText, "");
        Query.OnError = ConnectError;
        if (Query.IsConnected(User, RunOption, true) == ConnectionType.Connect)
        {
            using SqlOption Option = new(SqlSource.Table);
            using AdvObjectItem Page = new AdvObjectItem("Page");
            Page.Items = new AdvObjectItems();
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.FormSending);
            Form.Items = new AdvObjectItems();
            Form.Class.Append(PlatformClass.Horizontal);
            // Added to the page rather than the form; its options are the non-deleted rows of
            // Programs read from the connected database through Programs, so it is empty when that
            // returns null.
            AdvObjectItem ProgramId = Page.Items.Add("BaseId", ComponentType.Select);
            ProgramId.Title = new AdvObjectPart("Base Program");
            ProgramId.Data = StudioCopy.Programs(User,RunOption,  BaseDetail);
            // Lists every program Application.Programs holds, with no choice or visibility filter.
            AdvObjectItem cbxProgram = Page.Items.Add("Section", ComponentType.StackRow);
            cbxProgram.Title = new(User.Title(Titles.Program));
            cbxProgram.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.All, ProgramVisible.All));
            
            AdvObjectItem Check = Form.Items.Add("Check", ComponentType.HtmlButton, HtmlButtonType.SendJson);
            Check.Title = new(User.Title(Titles.Check));
            Check.Action = new("/Check/");
            Check.AddAttribute(ItemAttribute.Target, "divData");
            Check.AddAttribute(ItemAttribute.Type, Ultra_Type.Click);
            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.SendJson);
            Save.Title = new(User.Title(Titles.Save));
            Save.Action = new("/Save/");
            Save.AddAttribute(ItemAttribute.Target, "divData");
            Save.AddAttribute(ItemAttribute.Type, Ultra_Type.Click);
            AdvObjectItem divData = Form.Items.Add("divData", ComponentType.Label);
            // Objects appear only when ProgramId parses as an integer; for example ProgramId=5
            // appends "and(ProgramId=5)" to the query, listing non-deleted objects with ObjectType
            // above 0 in the connected database.
            if (BaseDetail["ProgramId"] != null && int.TryParse(BaseDetail["ProgramId"].ToString(), out int FilterProgramId))
            {
                string Filter = "and(ProgramId=" + FilterProgramId.ToString() + ")";
                AdvObjectItem Objects = Page.Items.Add("Section", ComponentType.StackRow);
                Objects.Items = new AdvObjectItems();
                Objects.Data = Query.ExecSQL(User, RunOption, Option, "Select * from Objects Where (ObjectType>0)and(Deleted=0)" + Filter);
                    // The name template Object[ObjectId] yields element ids such as Object12,
                    // which SaveObjects later marks with the sp-card-finished class after copying
                    // object 12.
                    AdvObjectItem cbxObject = Objects.Items.Add("Object[ObjectId]", ComponentType.GridIcon);
                    cbxObject.Image = User.CreateIcon(RunOption, "/object/ShowObject.png");
                    cbxObject.Footer = new AdvObjectPart("[ObjectTitle]");
            }
            using AdvObjectItem pagelink1 = new AdvObjectItem("PageLinks");
            pagelink1.Items = new AdvObjectItems();
            AdvObjectItem Back = pagelink1.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Location);
            Back.Action = new(BaseUrl);
            Back.Title = new(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/open/", "OpenProgram", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "","","", pagelink1, BaseDetail);
        }
        // Reached when the session connection text no longer connects; the detail text carries the
        // error captured in ErrorMessage.
        return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Error, "OpenProgram", "Can not Open Database", "Can not Open Database"+ErrorMessage);
    }
    /// <summary>
    /// Opens its own query from the session connection text and returns the non-deleted Programs
    /// rows, or null when the connection test fails.
    /// </summary>
    public static AdvData Programs(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        AdvQuerySQL Query = new(User, RunOption, RunOption.Page.Context.Session.GetString("StudioCopy.ConnectionText"), "");
        Query.OnError = ConnectError;
        if (Query.IsConnected(User, RunOption, true) == ConnectionType.Connect)
        {
            using SqlOption Option = new(SqlSource.Table);
            return Query.ExecSQL(User, RunOption, Option, "Select * from Programs Where (Deleted=0)");
        }
        return null;
    }
    /// <summary>
    /// Answers the check sub-action with a Successful result and reads none of its parameters.
    /// </summary>
    private static ActionResult CheckObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Successful);
    }
    /// <summary>
    /// ObjectList, ProgramId and BaseId must all be present, though the prolog lists only the first
    /// two. ObjectList is pipe-separated: "12|x|15" copies objects 12 and 15 and silently skips
    /// "x".
    /// </summary>
    private static ActionResult SaveObjects(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["ObjectList"] == null ||  BaseDetail["ProgramId"] == null || BaseDetail["BaseId"]==null)
        {
            return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Error, "SaveProgram", User.Message(Messages.NotPermition), "ObjectList,ProgramId");
        }
        AdvQuerySQL Query = new(User, RunOption, RunOption.Page.Context.Session.GetString("StudioCopy.ConnectionText"), "");
        Query.OnError = ConnectError;
        if (Query.IsConnected(User, RunOption, true) == ConnectionType.Connect)
        {

            ActionResult result = new(ResultType.Successful);
            string[] ObjectList = BaseDetail["ObjectList"].ToString().Split('|');
            // If BaseId or ProgramId is not an integer, nothing is copied and the user is asked to
            // select both programs.
            if (int.TryParse(BaseDetail["BaseId"].ToString(), out int BaseId) && int.TryParse(BaseDetail["ProgramId"].ToString(), out int ProgramId))
            {
                for (int i = 0; i < ObjectList.Length; i++)
                {
                    if (int.TryParse(ObjectList[i], out int BaseObjectId))
                    {
                        // Each object adds its own text to the shared result, so a failure does
                        // not stop the loop; successes also carry a script that marks the matching
                        // card finished.
                        if (SaveObject(User, RunOption, Query, BaseId, BaseObjectId, ProgramId, out ActionMessage message))
                        {
                            result.Append(JavaScript.ShowScript("_('Object"+BaseObjectId.ToString()+"').classList.add('sp-card-finished');") + "Success " + BaseObjectId.ToString() + ":" + message.Note);
                        }
                        else
                        {
                            result.Append("Error Object " + BaseObjectId.ToString() + ":" + message.ToString());
                        }
                    }
                }
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorManual, "SaveProgram", "Select Program & Base Program", "", "", "");
            }
            // Runs once after the loop, whatever the individual outcomes, and before the combined
            // result is returned.
            ApplicationInitial.InitialObjects(User, RunOption);
            return result;
        }
        else
        {
            return Application.ShowProlog(User, RunOption, LogType.Alert, ResultType.Error, "SaveProgram", "Can not Open Database", "Can not Open Database" + ErrorMessage);
        }
    }
    /// <summary>
    /// Reads the source object from Query by ObjectId and BaseId, remaps its category and type to
    /// the target program, and saves it through ObjectHandler.SaveObject. Message is always set;
    /// the return value tells the caller which text format to use.
    /// </summary>
    public static bool SaveObject(AdvUser User, RunOption RunOption, AdvQuerySQL Query, int BaseId, int BaseObjectId, int ProgramId, out ActionMessage Message)
    {
            using SqlOption Option = new(SqlSource.Table);

            using JsonList BaseSQL = Query.ExecSQL(User, RunOption, Option, "Select top 1 * from Objects where (ObjectId=" + BaseObjectId.ToString() + ")and(ProgramId=" + BaseId.ToString() + ")and(Deleted=0)").ToDetailByRead();
            using AdvObject Item = ObjectHandler.Load(User, RunOption, BaseSQL, out Message);

            // When Load gives no object, Message is replaced at the end by "Can not find Object".
            if (Item != null)
                {

                    // Matches the source category by CategoryName in the target program; for
                    // example, if "Reports" in base program 3 already exists as id 21 in program
                    // 9, the copy uses 21.
                    int ObjectCategory = 0;
                JsonList JObjectCategory = Query.ExecSQL(User, RunOption, Option, "Select top 1 * from ObjectCategories where (ObjectCategoryId=" + Item.ObjectCategory.ToString() + ")and(ProgramId=" + BaseId.ToString() + ")").ToDetailByRead();
                try
                {
                    if (JObjectCategory["CategoryName"] != null)
                    {
                        string Result = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 ObjectCategoryId from ObjectCategories where (ProgramId=" + ProgramId.ToString() + ")and(CategoryName=" + Code.Quote(JObjectCategory["CategoryName"].ToString()) + ")and(deleted=0)", "ObjectCategoryId").Result.ToString();
                        // No match: the source category row is inserted for the target program,
                        // with its id column removed and ProgramId replaced, and the new id comes
                        // from ProInsert.
                        if (Result == "")
                        {
                            JObjectCategory.Remove("ObjectCategoryId");
                            JObjectCategory["ProgramId"].Value = ProgramId.ToString();
                            Result = Application.Query.ProInsert(User, RunOption, Option, "ObjectCategories", JObjectCategory, "ObjectCategoryId").ToString();
                        }
                        if (!int.TryParse(Result, out ObjectCategory))
                        {
                            ObjectCategory = 0;
                        }
                    }
                } finally
                {
                    // The finally block disposes the category row even if a lookup or insert
                    // throws.
                    JObjectCategory?.Dispose();
                }
            
                // When no category was found or matched, the first non-deleted category of the
                // target program is used, and 0 if there is none.
                if (ObjectCategory == 0)
                    {
                        string Result = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 ObjectCategoryId from ObjectCategories where (ProgramId=" + ProgramId.ToString() + ")and(deleted=0)", "ObjectCategoryId").Result.ToString();
                        if (!int.TryParse(Result, out ObjectCategory))
                        {
                            ObjectCategory = 0;
                        }
                    }

                // The type is matched only by ObjectTypeName through Application.Query, with no
                // program filter; an unknown name or a missing source type leaves 0.
                int ObjectType = 0;
                
                using JsonList JObjectType = Query.ExecSQL(User, RunOption, Option, "Select top 1 * from ObjectTypes where (ObjectTypeId=" + Item.ObjectType.ToString() + ")").ToDetailByRead();
                {
                    if (JObjectType["ObjectTypeName"] != null)
                    {
                        string Result = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 ObjectTypeId from ObjectTypes where (ObjectTypeName=" + Code.Quote(JObjectType["ObjectTypeName"].ToString()) + ")", "ObjectTypeId").Result.ToString();
                        if (!int.TryParse(Result, out ObjectType))
                        {
                            ObjectType = 0;
                        }
                    }
                }

                // Only these four fields are changed on the loaded object; everything else is
                // saved as read from the source row.
                Item.ObjectId = -1;
                Item.ProgramId = ProgramId;
                Item.ObjectCategory = ObjectCategory;
                Item.ObjectType = ObjectType;
                SqlResult Result1 = ObjectHandler.SaveObject(User, RunOption, Item, false);
                // A failed save reports both the SqlResult type and its Note; success reports the
                // ResultId, which SaveObjects shows after "Success id:".
                if (Result1.ResultType != ResultType.Successful)
                {
                    Message = new ActionMessage(ResultType.ErrorManual, Messages.Error, "Error Add Object " + Result1.ResultType.ToString() + " Message:" + Result1.Note);
                    return false;
                }
                Message = new ActionMessage(ResultType.Successful, Messages.Save, "Save Object In " + Result1.ResultId.ToString());
                return true;
            }
        Message = new ActionMessage(ResultType.ErrorManual, Messages.Error, User.Language.GetString("Can not find Object"));
        return false;
    }
}
