/*
 * Runs a sign-in page where a user enters a mobile number, receives a one-time code and confirms
 * it. Show checks the login options, lets UltraObjectHandler.LoadAndAction pick an action, and
 * routes send, verify and confirm to SendProfile, VerifyProfile and SaveProfile; with no action it
 * draws the object value, the configured items, or the built-in mobile form. Without an OnSend
 * action, SendProfile keeps the issued code in the session as mobile:code. The verify form posts
 * the mobile back in a hidden field with the typed code, and SaveProfile either logs in an
 * existing user or checks the session code, registers the user and logs them in.
 */
using System;

using System.Drawing.Imaging;

using Microsoft.Data.SqlClient;

using System.Net.Mail;
using System.Web;
using Microsoft.AspNetCore.Http;

internal static class UltraObjectOneTime
{
    internal static ActionResult Show(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail, UltraObjectProfileType profileType)
    {
        string Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList());

        // Stops before any action runs if _LoginType, _LoginGroup or _LoginField fail
        // ObjectCompiler.CheckOption, logging the failure before showing an error note.
        if (!ObjectCompiler.CheckOption(RunOption, new string[] { "_LoginType", "_LoginGroup", "_LoginField" }))
        {
            Application.Savelog(User, RunOption, LogType.Action, ResultType.None, Titles.Parameter, Messages.ErrorNotEnoughParam, "Check _LoginType|_LoginGroup|_LoginField");
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Title, User.Message(Messages.ErrorNotEnoughParam), "", "", "");
        }

        if (RunOption.Object.Items == null)
        {
            Application.Savelog(User, RunOption, LogType.Action, ResultType.None, Titles.Parameter, Messages.ErrorNotEnoughParam, "Check Items");
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Title, User.Message(Messages.ErrorNotEnoughParam), "", "", "");
        }

        if (RunOption.CheckAttribute(ObjectAttribute._LoginType))
        {
            switch (RunOption.GetAttribute(ObjectAttribute._LoginType).ToLower())
            {

            }
        }

        // Registers the three step names so LoadAndAction can hand them back through Action for
        // the switch below.
        Object.BaseActions.Add("send", false);
        Object.BaseActions.Add("verify", false);
        Object.BaseActions.Add("confirm", false);

        // A non-null result means LoadAndAction already produced the response, so it is returned
        // and Action is not used.
        ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out string Action);
        if (Result != null)
            return Result;

        // Any other Action value falls through to draw the page.
        switch (Action)
        {
            case "send":
                return SendProfile(User, RunOption, BaseDetail);
            case "verify":
                return VerifyProfile(User, RunOption, BaseDetail);
            case "confirm":
                return SaveProfile(User, RunOption, BaseDetail);
        }

        using (ActionResult ActionResult = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
        {
            // A configured ObjectValue takes precedence over both the item form and the built-in
            // mobile form.
            if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
            {
                ActionResult.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
            }
            else
            {
                // Items is already known to be non-null here, so an empty list is what leads to
                // the built-in form from StartProfile.
                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                {
                    using (JsonList TabItemList = new JsonArray())
                    {
                        using (AdvObjectItem FormOption = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.ObjectForm))
                        {
                            FormOption.Items = RunOption.Object.Items;
                            FormOption.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));

                            // Passes the current action to the element compiler through the shared
                            // DrawOption.
                            RunOption.DrawOption.Event = Action;
                            ActionResult.Append(ElementCompiler.Compile(User, RunOption, FormOption, RunOption.DrawOption, TabItemList));
                        }
                    }
                }
                else
                {
                    ActionResult.Append(StartProfile(User, RunOption, BaseDetail));
                }
            }

            return UltraPage.Show(User, RunOption, Object, ActionResult, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the first step: a login division holding a form with a Mobile text box and a Send
    /// button.
    /// </summary>
    private static ActionResult StartProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Login", ComponentType.Division))
        {
            Item.Items = new AdvObjectItems();
            Item.Class.Append(PlatformClass.sp_login);

            AdvObjectItem Form = Item.Items.Add("form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(RunOption.Object.GetObjectUrl(RunOption, false));

            Form.Items.Add("Mobile", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Mobile));

            // The Send button posts to the send step and, as a Run item, places the response in
            // divSendResult instead of replacing the page.
            AdvObjectItem Send = Form.Items.Add("Send", ComponentType.Button, HtmlButtonType.Form);
            Send.Title = new AdvObjectPart(User.Title(Titles.Send));
            Send.Action = new ActionResult("/Send/");
            Send.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Send.AddAttribute(ItemAttribute.Ultra_Target, "divSendResult");

            Form.Items.Add("divSendResult", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Handles the send step: validates the posted mobile, issues a code through either the OnSend
    /// action or UserHandler.SendCode, then redirects to the verify step.
    /// </summary>
    private static ActionResult SendProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Mobile = BaseDetail["Mobile"].ToString();

        if (!ValidationCompiler.IsValidMobile(User, RunOption, Mobile))
            return new ActionResult(ResultType.Failed, "Phone Number is not Valid");

        // A configured OnSend action replaces the built-in code sending; any result containing
        // "error" in any letter case aborts with ERROR, and no session code is stored on this
        // path.
        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnSend))
        {
            if (ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnSend, null, BaseDetail.GetList(), false).Contains("error", StringComparison.OrdinalIgnoreCase))
                return new ActionResult("ERROR");

            string url = RunOption.Object.GetObjectUrl(RunOption, false);
            // The mobile is escaped for the query string, so "+1 555" becomes "%2B1%20555".
            url = UltraUrl.Combine(url, "/verify/?Mobile=" + Uri.EscapeDataString(Mobile));

            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, url, BaseDetail);
        }

        SqlResult SqlResult = UserHandler.SendCode(User, RunOption, BaseDetail["Mobile"].ToString());
        // A failed send returns the handler's note and leaves any earlier session code in place.
        if (SqlResult.ResultType != ResultType.Success)
            return new ActionResult(SqlResult.Note);
        // Stores the code for SaveProfile to compare against, for example mobile 0912 with code
        // 4821 gives "0912:4821".
        RunOption.Page.Context.Session.SetString("OneTimeCode", Mobile + ":" + SqlResult.Result);

        string url2 = RunOption.Object.GetObjectUrl(RunOption, false);
        url2 = UltraUrl.Combine(url2, "/verify/?Mobile=" + Uri.EscapeDataString(Mobile));

        return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, url2, BaseDetail);
    }
    
    /// <summary>
    /// Builds the verify step form: the mobile shown as a label, the code to type, and a Confirm
    /// button.
    /// </summary>
    private static ActionResult VerifyProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Login", ComponentType.Division))
        {
            Item.Items = new AdvObjectItems();
            Item.Class.Append(PlatformClass.sp_login);

            AdvObjectItem Form = Item.Items.Add("form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(RunOption.Object.GetObjectUrl(RunOption, false));

            Form.Items.Add("Mobile", ComponentType.Label).Title = new AdvObjectPart(User.Title(Titles.Mobile));
            // The hidden field carries the mobile back on post, so SaveProfile can read
            // BaseDetail["Mobile"] again.
            Form.Items.Add("Mobile", ComponentType.Hidden).Title = new AdvObjectPart(User.Title(Titles.Mobile));
            Form.Items.Add("Code", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Code));

            AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Button, HtmlButtonType.Form);
            Confirm.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            // Confirm posts to the confirm step and shows the response in divConfirmResult.
            Confirm.Action = new ActionResult("/Confirm/");
            Confirm.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Confirm.AddAttribute(ItemAttribute.Ultra_Target, "divConfirmResult");

            Form.Items.Add("divConfirmResult", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Handles the confirm step: checks the login settings and the mobile, then logs in a known
    /// user or registers and logs in a new one.
    /// </summary>
    private static ActionResult SaveProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Mobile = BaseDetail["Mobile"].ToString();
        string Code = BaseDetail["Code"].ToString();
        int loginGroup = 0;
        string _LoginGroup = RunOption.GetAttribute(ObjectAttribute._LoginGroup);
        // _LoginGroup may be a number, as "12" gives group 12, or a group name whose
        // CheckGroupName result must parse as a number; a missing _LoginType also fails here.
        if (!RunOption.CheckAttribute(ObjectAttribute._LoginType) || !(int.TryParse(_LoginGroup, out loginGroup) || int.TryParse(GroupHandler.CheckGroupName(User, RunOption, _LoginGroup), out loginGroup)))
        {
            return new ActionResult("Error");
        }

        if (!ValidationCompiler.IsValidMobile(User, RunOption, Mobile))
            return new ActionResult(ResultType.Failed, "Phone Number is not Valid");

        // An existing user name skips the session check; the mobile and code go straight to
        // User.Login.
        if (UserHandler.CheckUserName(User, RunOption, Mobile).ResultType == ResultType.Success)
            return User.Login(RunOption, Mobile, Code, "", BaseDetail.GetList());

        // The comparison ignores case, and a session without a stored code never matches, so new
        // users must have come through the built-in send path.
        if (!string.Equals(Mobile + ":" + Code, RunOption.Page.Context.Session.GetString("OneTimeCode"), StringComparison.OrdinalIgnoreCase))
            return new ActionResult("Error");

        // New users are only registered when an OnSave action is configured; otherwise control
        // reaches the final Error result.
        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnSave))
        {
            if (ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnSave, null, BaseDetail.GetList(), false).Contains("error", StringComparison.OrdinalIgnoreCase))
                return new ActionResult("ERROR");

            using (UserInfo Info = new UserInfo())
            {
                // The new user is placed under the group resolved above, with the mobile used as
                // user name, first name and mobile number.
                Info.ParentId = loginGroup;
                Info.UserName = Mobile;
                Info.FirstName = Mobile;
                Info.LastName = "";
                Info.UserEmail = "";
                Info.UserMobile = Mobile;
                Info.UserActive = true;

                // A result of zero or less means registration failed, and the handler's message is
                // returned instead of logging in.
                if (UserHandler.RegisterUser(User, RunOption, Info, Code, out ActionMessage ActionMessage) <= 0)
                    return new ActionResult(ActionMessage.ResultType, ActionMessage.Note.ToString());

                return User.Login(RunOption, Mobile, Code, "", BaseDetail.GetList());
            }
        }

        return new ActionResult("Error");
    }
}
