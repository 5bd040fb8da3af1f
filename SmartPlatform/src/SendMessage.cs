/*
 * Serves the admin messaging screens and the platform's message notification badge. Initial
 * registers two entry points: ManageMessage and NotificatioMessage. ManageMessage reads the
 * sub-action from the request and sends it to one private handler per verb (show, visite, insert,
 * save, delete, getdata, view), or builds the message grid itself when no verb is given. All
 * handlers share the UserMessages table. Unread messages are rows that are active, not deleted and
 * have MessageShow=0; visiting a message sets MessageShow, and deleting only sets the Deleted
 * flag. Ids from the request pass through ToNumber before they are put into SQL text.
 */
using System;
using System.Linq;

internal static class SendMessage
{

    /// <summary>
    /// Root path for the access-denied pages returned by InsertMessage, SaveMessage and
    /// DeleteMessage. The other handlers write "/admin/message/" literally instead of using this
    /// field.
    /// </summary>
    static string BaseUrl = "/admin/message/";
    /// <summary>
    /// Registers both actions with Application. The returned ActionItem is reused, so only the
    /// first registration gets a title key and a category after it is added.
    /// </summary>
    public static void Initial()
    {
        ActionItem F;
        // The admin-themed manager is mounted at /admin/message/ with Normal security and the
        // message.png icon.
        F = Application.Add("platform.ManageMessage", "ManageMessage", ManageMessage, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Tools, ActionType.Platform }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/message/", "message.png");
        F.ActTitle = new AdvObjectPart("language.ManageMessage");
        F.ActionCategory = ActionCategory.Environment;
        // The notification endpoint uses High security and no theme, because it returns a bare
        // JSON object rather than a page.
        F = Application.Add("platform.NotificationMessage", "NotificationMessage", NotificatioMessage, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Notification }, SecurityType.High, ThemesType.NoneThemes, "/platform/Notification/Message/", "");
    }
    //-----------------------------------------------------------------------------------
    static string ToNumber(object Value)
    {
        long Number;
        // Turns any value into the decimal text of a long, and falls back to "0" when the value is
        // null or does not parse. For example, "007" gives "7", " 42" gives "42" because the
        // default integer parse accepts surrounding spaces, and "12abc" or "" give "0". Callers
        // therefore always get a numeric literal they can append to SQL.
        return Value != null && long.TryParse(Value.ToString(), out Number) ? Number.ToString() : "0";
    }
    //-----------------------------------------------------------------------------------
    //1398.07.03
    public static ActionResult ManageMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult F;
        // GetActionType takes the verb from the request relative to /admin/message/. The switch
        // then compares that verb against lower-case labels, and an empty verb means the list
        // page.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/message/");
        switch (ActionType)
        {
            case "show":
            case "showmessage":
                return ShowMessage(User, RunOption, BaseDetail);
            case "visite":
                return VisiteMessage(User, RunOption, BaseDetail);
            case "insert":
                return InsertMessage(User, RunOption, BaseDetail);
            case "save":
                return SaveMessage(User, RunOption, BaseDetail);
            case "delete":
                return DeleteMessage(User, RunOption, BaseDetail);
            case "getdata":
                return GetDataMessage(User, RunOption, BaseDetail);
            case "view":
                return ViewMessage(User, RunOption, BaseDetail);
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            // The empty-verb case builds the list page. It comes after default only in source
            // order, because C# matches case labels regardless of where they appear.
            case "":
                F = new ActionResult(ResultType.Success);

                string WebQuery = "";
                // Non-admins are limited to their own rows. Admins get no extra filter and see
                // every user's messages.
                if (User.IsAdminGroup == false) WebQuery = "and(UserId=" + User.UserId + ")";
                using (AdvObjectItems Items = new AdvObjectItems())
                {
                    AdvObjectItem I;
                    //------
                    I = Items.Add("Row", ComponentType.Label);
                    I.Title = new AdvObjectPart(User.Title(Titles.Row));
                    // The Row column has no data field behind it. Its value is the [inc(_Index)]
                    // expression, which numbers the rows as the grid renders them.
                    I.Value = new ActionResult("[inc(_Index)]");
                    I.Width = 35;
                    //------
                    I = Items.Add("MessageTitle", ComponentType.Label);
                    I.Title = new AdvObjectPart(User.Title(Titles.Title));
                    I.Width = 100;
                    //------
                    I = Items.Add("MessageText", ComponentType.Label);
                    I.Title = new AdvObjectPart(User.Title(Titles.Text));
                    I.Width = 450;
                    //------
                    I = Items.Add("MessageDate", ComponentType.Label);
                    I.Title = new AdvObjectPart(User.Title(Titles.Date));
                    I.Width = 100;
                    //-----
                    I = Items.Add("MessageTime", ComponentType.Label);
                    I.Title = new AdvObjectPart(User.Title(Titles.Time));
                    I.Width = 100;
                    //------
                    I = Items.Add("MessageShow", ComponentType.CheckBox);
                    I.Title = new AdvObjectPart(User.Title(Titles.Ticket));
                    I.Width = 50;
                    //------
                    I = Items.Add("MessageActive", ComponentType.CheckBox);
                    I.Title = new AdvObjectPart(User.Title(Titles.Active));
                    I.Width = 50;

                    // Only admins get the View button. Its URL keeps [UserMessageId] as a template
                    // token, so each grid row links to its own message, and it opens as a dialog
                    // at 80% of the width and height.
                    if (User.IsAdminGroup)
                    {
                        //------ 
                        I = Items.Add("view", ComponentType.Button, HtmlButtonType.Ultra);
                        I.Width = 50;
                        I.Action = User.CreateUrl(RunOption, "/admin/message/view/?UserMessageId=[UserMessageId]");
                        I.Title = new AdvObjectPart(User.Title(Titles.View));
                        I.Image = new AdvObjectImage("view.png");
                        I.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        I.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                        I.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
                    }

                    //------
                    I = Items.Add("Ticket", ComponentType.Button, HtmlButtonType.Ultra);
                    I.Width = 50;
                    // Every user gets the Ticket button. It calls the visite verb, which marks the
                    // row as shown and so removes it from the unread count and the popup list.
                    I.Action = User.CreateUrl(RunOption, "/admin/message/visite/?ShowMessage=True&UserMessageId=[UserMessageId]");
                    I.Title = new AdvObjectPart(User.Title(Titles.Ticket));
                    I.Image = new AdvObjectImage("Detail.png");
                    I.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                    I.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                    I.AddAttribute(ItemAttribute.Ultra_Height, 0.8);

                    // The Delete button is admin-only. It opens the first, unconfirmed step of
                    // DeleteMessage in a smaller dialog (90% by 60%).
                    if (User.IsAdminGroup)
                    {
                        //------ 
                        I = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                        I.Width = 50;
                        I.Action = User.CreateUrl(RunOption, "/admin/message/delete/?ShowMessage=True&UserMessageId=[UserMessageId]");
                        I.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        I.Image = new AdvObjectImage("Delete.png");
                        I.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        I.AddAttribute(ItemAttribute.Ultra_Width, 0.9);
                        I.AddAttribute(ItemAttribute.Ultra_Height, 0.6);
                    }

                    //-----        
                    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        // The grid's paging size comes from Application.MaxRowCount, but the query
                        // below only ever returns the newest 20 rows.
                        Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                        Grid.Items = Items;
                        //-------
                        using (SqlOption Option = new SqlOption())
                        {
                            // The Grid.Data property is assigned and used as the using resource in
                            // one step, so the reader is disposed as soon as the grid has been
                            // compiled into F. Rows with Deleted=1 never show here.
                            using (AdvData AData = Grid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 20 * from UserMessages where (Deleted=0)" + WebQuery + " Order by UserMessageId desc"))
                            {//این قسمت اطلاعات ازمنبع بانک اطلاعاتی خوانده شده درصفحه وب نشان داده میشود
                                F.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail));
                            }
                        }

                    }
                }
                //-------------        
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    // The toolbar has three buttons: Back to the application list, Insert for
                    // everyone, and GetData for admins only. All three are added under the same
                    // item name, "Back".
                    Links.Items = new AdvObjectItems();
                    //----------
                    AdvObjectItem Link = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Link.Action = User.CreateUrl(RunOption, "/admin/application/");
                    Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Link.Image = new AdvObjectImage("Back.png");
                    //----------
                    Link = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Link.Action = User.CreateUrl(RunOption, "/admin/message/insert/");
                    Link.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Link.Image = new AdvObjectImage("Insert.png");
                    //----------
                    if (User.IsAdminGroup == true)
                    {
                        // GetData pulls the support site's RSS feed. See GetDataMessage for the
                        // setting it needs.
                        Link = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Link.Action = User.CreateUrl(RunOption, "/admin/message/GetData/");
                        Link.Title = new AdvObjectPart(User.Title(Titles.GetData));
                        Link.Image = new AdvObjectImage("GetData.png");
                    }
                    //----------
                    return UltraPage.ShowPage(User, RunOption, "/admin/message/", User.Title(Titles.ManageMessage), F, "Message", "", "", Links, BaseDetail);
                }
        }
    }


    //1398.07.03
    static ActionResult VisiteMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (SqlOption Option = new SqlOption())
        {
            // Marks one message as seen. A missing or non-numeric UserMessageId becomes 0 through
            // ToNumber.
            User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update UserMessages set MessageShow = 1 where UserMessageId=" + ToNumber(BaseDetail["UserMessageId"]));
        }
        // The success notice is returned without checking how many rows the update touched.
        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
    }
    //1398.07.03
    static ActionResult ShowMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // When MessageType is absent it defaults to 0. When it is present, a non-numeric value
        // also ends up as 0 through ToNumber.
        string tmpMessageType = BaseDetail["MessageType"] == null ? "0" : ToNumber(BaseDetail["MessageType"]);
        string WebQuery = "(MessageType = " + tmpMessageType + ")";
        // For non-admins the owner filter replaces the type filter rather than adding to it, so
        // MessageType has no effect for them. The same rule is repeated in NotificatioMessage so
        // the badge count matches this list.
        if (User.IsAdminGroup == false) WebQuery = "(UserId=" + User.UserId + ")";
        using (SqlOption Option = new SqlOption())
        {
            // WebQuery always starts with "(", so joining it directly after "and" gives valid SQL
            // such as "...(Deleted=0)and(UserId=5)". Only unread, active, non-deleted rows are
            // listed, newest first.
            using (AdvData AData = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from UserMessages where (MessageActive=1)and(MessageShow=0)and(Deleted=0)and" + WebQuery + " Order by UserMessageId desc"))
            {

                ActionResult F = new ActionResult("<Table border='0'>");
                while (AData.Read())
                {
                    // Title and text are HTML-encoded before they go into the table markup. Date
                    // and time are written as stored, with localized labels placed in front.
                    F.Append("<tr><td style='font-weight: bold;'>" + System.Net.WebUtility.HtmlEncode(AData["MessageTitle"].ToString()) + "</td></tr>");
                    F.Append("<tr><td style='font-size:smaller;'>" + System.Net.WebUtility.HtmlEncode(AData["MessageText"].ToString()) + "</td></tr>");
                    // A bold title row, a smaller text row and a date/time row are appended for
                    // each message, so one message takes three table rows.
                    F.Append("<tr><td>" + User.Title(Titles.Date) + ":" + AData["MessageDate"].ToString() + " " + User.Title(Titles.Time) + ":" + AData["MessageTime"].ToString() + "</td></tr>");
                }
                F.Append("</Table>");
                // The markup is wrapped in a Page with a single Division so that ElementCompiler
                // renders it as a complete dialog page.
                if (!F.IsNullOrEmpty())
                {
                    using (AdvObjectItem Dialog = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        Dialog.Items = new AdvObjectItems();
                        AdvObjectItem Division = Dialog.Items.Add("Div", ComponentType.Division);
                        Division.Value = F;
                        return ElementCompiler.Compile(User, RunOption, Dialog, RunOption.DrawOption, null, BaseDetail);
                    }
                }
                else
                    return F;
            }
        }
    }
    //مخصوص مدیران سایت
    static ActionResult ViewMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // This guard blocks non-admins even if they reach the view verb directly, since the grid
        // only shows them no View button.
        if (User.IsAdminGroup == false) return new ActionResult("Can Not View Message");
        using (AdvObjectItem Home = new AdvObjectItem("Page", ComponentType.Page))
        {
            Home.Items = new AdvObjectItems();
            //-------------
            string tmpUserId = "";
            using (SqlOption Option = new SqlOption())
            {
                // The first query loads the message and records its owner's UserId. tmpUserId
                // stays empty when no row matches.
                using (AdvData AData = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from UserMessages  where UserMessageId=" + ToNumber(BaseDetail["UserMessageId"])))
                {
                    if (AData.Read())
                    {
                        tmpUserId = AData["UserId"].ToString();
                        AdvObjectItem I = Home.Items.Add("MessageTitle", ComponentType.Label);
                        I.Value= new ActionResult(AData["MessageTitle"].ToString());
                        I = Home.Items.Add("MessageText", ComponentType.Label);
                        I.Value= new ActionResult(AData["MessageText"].ToString());
                        I = Home.Items.Add("MessageDate", ComponentType.Label);
                        I.Value= new ActionResult(AData["MessageDate"].ToString());
                    }
                }
            }
            // The owner lookup runs only when the message was found. An unknown id gives a Page
            // with no items instead of an error.
            if (!string.IsNullOrEmpty(tmpUserId))
            {
                using (SqlOption Option = new SqlOption())
                {
                    // tmpUserId comes from the database's UserId column, not from the request. The
                    // owner's last name, email and mobile are shown under the message.
                    using (AdvData AData = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Users where UserId=" + tmpUserId))
                    {
                        if (AData.Read())
                        {
                            AdvObjectItem I = Home.Items.Add("LastName", ComponentType.Label);
                            I.Value= new ActionResult(AData["LastName"].ToString());
                            I = Home.Items.Add("UserEmail", ComponentType.Label);
                            I.Value = new ActionResult(AData["UserEmail"].ToString());
                            I = Home.Items.Add("UserMobile", ComponentType.Label);
                            I.Value = new ActionResult(AData["UserMobile"].ToString());
                        }
                    }
                }
            }
            //----------------
            return ElementCompiler.Compile(User, RunOption, Home, RunOption.DrawOption, null, BaseDetail);
        }
    }
    //--------1398.07.27
    static ActionResult NotificatioMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // ActionType is lower-cased here, so "Setting" and "SETTING" both take the settings
        // branch.
        string ActionType = BaseDetail["ActionType"] == null ? "" : BaseDetail["ActionType"].ToString().ToLower();
        using (DetailList Noti = new DetailList())
        {
            // The settings reply describes the badge's ranges rather than a count. Each range has
            // min, max, title and img entries.
            if (ActionType == "setting")
            {
                DetailList Messages = Noti.Add("Messages", "").Detail = new DetailList();
                DetailList tmpD = Messages.Add("NormalRange", "").Detail = new DetailList();
                tmpD.Add("min", "0");
                tmpD.Add("max", "0");
                tmpD.Add("title", "");
                tmpD.Add("img", "");
                tmpD = Messages.Add("WarningRange", "").Detail = new DetailList();
                tmpD.Add("min", "0");
                tmpD.Add("max", "0");
                tmpD.Add("title", "");
                tmpD.Add("img", "");
                tmpD = Messages.Add("ErrorRange", "").Detail = new DetailList();
                // ErrorRange starts at 1 and has "*" as its upper bound, so any positive unread
                // count falls into it. NormalRange and WarningRange are both 0 to 0.
                tmpD.Add("min", "1");
                tmpD.Add("max", "*");
                tmpD.Add("title", "");
                tmpD.Add("img", "");
            }
            else
            {
                // The filter is built the same way as in ShowMessage: MessageType for admins, the
                // user's own rows for everyone else.
                string tmpMessageType = BaseDetail["MessageType"] == null ? "0" : ToNumber(BaseDetail["MessageType"]);
                string WebQuery = "(MessageType = " + tmpMessageType + ")";
                if (User.IsAdminGroup == false) WebQuery = "(UserId=" + User.UserId + ")";
                using (SqlOption Option = new SqlOption())
                {
                    // ExecSQLScaler reads the Acount column from the count query. Its Result is
                    // converted to a string and sent as the badge Count.
                    string Count = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select count(*) as Acount from UserMessages  where (MessageActive=1)and(MessageShow=0)and(Deleted=0)and" + WebQuery, "Acount").Result.ToString();
                    // The counting branch fills a fixed set of entries. Link points the badge at
                    // the manager page, and Detail points it at the notification log's detail
                    // action.
                    Noti.Add("Name", "MsgLog");
                    Noti.Add("Title", "Message");
                    Noti.Add("Count", Count);
                    Noti.Add("Image", User.GetIcon(RunOption, "/Images/Notification/message.png"));
                    Noti.Add("Privaty", "0");
                    Noti.Add("Link", "/admin/message/");
                    Noti.Add("Detail", "/User/NotificationLog/Detail/");
                }
            }
            // Both branches end up as one JSON object made from the Noti list.
            return new ActionResult(Noti.SaveToJson(DetailType.Object));
        }
    }
    //-----------------------------------------------------------------------------------
    //1397.12.29
    static ActionResult InsertMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Users without insert rights get the standard access page instead of the form.
        // SaveMessage repeats the same check because the save verb can be called directly.
        if (RunOption.Access.CanInsert == false)
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        else
        {
            using (AdvObjectItem Form = new AdvObjectItem("Page", ComponentType.Division))
            {
                Form.Items = new AdvObjectItems();
                //------------------------
                AdvObjectItem I = Form.Items.Add("Form", ComponentType.Form);
                I.Items = new AdvObjectItems();
                //----------------------
                I.Action = User.CreateUrl(RunOption, "/admin/message/");
                AdvObjectItem J = I.Items.Add("MessageTitle", ComponentType.TextBox);
                J.Title = new AdvObjectPart(User.Title(Titles.Title));
                //--------------------
                J = I.Items.Add("MessageText", ComponentType.TextBox);
                J.Title = new AdvObjectPart(User.Title(Titles.Text));
                //-------------------
                J = I.Items.Add("Send", ComponentType.Button, HtmlButtonType.Form);
                J.Title = new AdvObjectPart(User.Title(Titles.Send));
                // The Send button calls the save verb in Run mode and shows the reply in the
                // divSendEmail division added below, so the form stays on screen after saving.
                J.Action = new ActionResult("/save/");
                J.Class.Append("sp-btn-send");
                J.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                J.AddAttribute(ItemAttribute.Ultra_Target, "divSendEmail");
                //-----------------
                AdvObjectItem K = I.Items.Add("divSendEmail", ComponentType.Division);
                //-------------
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Links.Items = new AdvObjectItems();
                    AdvObjectItem Link = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Link.Action = User.CreateUrl(RunOption, "/admin/message/");
                    Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Link.Image = new AdvObjectImage("Back.png");
                    // The form is compiled first, and the resulting markup is placed into the
                    // themed page together with the Back toolbar.
                    return UltraPage.ShowPage(User, RunOption, "/admin/message/insert/", User.Title(Titles.Insert), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, null, BaseDetail), "Message", "", "", Links, BaseDetail);
                }
            }
        }
    }
    //1397.12.29
    static ActionResult SaveMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanInsert == false)
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);
        else
        {
            using (DetailList Record = new DetailList())
            {
                // The sender is always the current user and is never taken from the request. The
                // manager grid filters non-admins by this same UserId.
                Record.Add("UserId", User.UserId.ToString());
                //--------------
                Record.Add("Message", "0", FieldType.Integer);
                // Both MessageTitle and MessageText must be in the request, because their values
                // are read without a null check.
                Record.Add("MessageTitle", BaseDetail["MessageTitle"].ToString());
                Record.Add("MessageText", BaseDetail["MessageText"].ToString());
                // New messages start as active and unseen (MessageShow=false). That makes them
                // count at once in the notification badge and appear in the popup list.
                Record.Add("MessageActive", "true", FieldType.Boolean);
                Record.Add("MessageShow", "false", FieldType.Boolean);
                // The date is produced in the Gregorian calendar for the user's time zone. The
                // time comes from the server clock via DateTime.Now, formatted as HH:mm:ss in the
                // user's calendar type.
                Record.Add("MessageDate", AdvDate.ToString(User.Zone, CalendarType.Gregorian), FieldType.DateTime);
                Record.Add("MessageTime", AdvDate.TimeToString(User.CalendarType, System.DateTime.Now, "HH:mm:ss"));

                using (SqlOption Option = new SqlOption())
                {
                    // ProInsert writes the Record list into UserMessages. The success message is
                    // returned right after the call returns.
                    User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "UserMessages", Record, "");

                    //--------
                    return new ActionResult(User.Message(Messages.SuccessSave));
                }
            }
        }
    }
    //اسفند 1397
    static ActionResult DeleteMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Deleting is a two-request flow. The first request, with no Confirm, shows the message
        // and a Delete button. The second request, with Confirm=True, soft-deletes the row.
        if (RunOption.Access.CanDelete == false)
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotDeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);
        else
        {
            using (SqlOption Option = new SqlOption())
            {
                if (BaseDetail["Confirm"] != null)
                {
                    // The check is an exact, case-sensitive comparison with "True". Any other
                    // Confirm value, such as "true" or "False", returns the user-cancel message
                    // and changes nothing.
                    if (BaseDetail["Confirm"].ToString() == "True")
                    {
                        // The row is kept and only flagged Deleted=1. The grid, the popup list and
                        // the badge count all filter on Deleted=0, so the message disappears
                        // everywhere.
                        User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update UserMessages Set Deleted = 1 where UserMessageId=" + ToNumber(BaseDetail["UserMessageId"]));
                        // The returned script reloads the manager into divMain and closes the
                        // dialog, so the grid no longer shows the deleted row.
                        return new ActionResult(User.Message(Messages.SuccessSave) + "<script type='text/javascript'>ShowPage('/admin/message/','divMain');CloseDialog();</script>");
                    }
                    else
                        return new ActionResult(User.Message(Messages.UserCancel));
                }
                else
                {
                    // The id is normalized once here and reused for the row lookup.
                    string tmpUserMessageId = ToNumber(BaseDetail["UserMessageId"]);
                    using (AdvData FRow = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from UserMessages where UserMessageId=" + tmpUserMessageId))
                    {
                        using (DetailList Row = FRow.ToRowDetail())
                        {
                            using (AdvObjectItem Form = new AdvObjectItem("Page", ComponentType.Division))
                            {
                                Form.Items = new AdvObjectItems();
                                //-------------------------------
                                AdvObjectItem I = Form.Items.Add("Form", ComponentType.Page);
                                I.Items = new AdvObjectItems();
                                //----------------------
                                I.Action = User.CreateUrl(RunOption, "/admin/message/");
                                AdvObjectItem J = I.Items.Add("MessageTitle", ComponentType.TextBox);
                                J.Title = new AdvObjectPart(User.Title(Titles.Title));
                                //--------------------
                                J = I.Items.Add("MessageText", ComponentType.TextBox);
                                J.Title = new AdvObjectPart(User.Title(Titles.Text));
                                //-------------------
                                AdvObjectItem K = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                                K.Title = new AdvObjectPart(User.Title(Titles.Delete));
                                K.Class.Append("sp-btn-delete");
                                // The confirm URL keeps the [UserMessageId] token and adds
                                // Confirm=True. Its Run-mode result goes into the divDeleteMessage
                                // division added just after.
                                K.Action = User.CreateUrl(RunOption, "/admin/message/delete/?Confirm=True&UserMessageId=[UserMessageId]");
                                K.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                K.AddAttribute(ItemAttribute.Ultra_Target, "divDeleteMessage");
                                //-----------------
                                AdvObjectItem L = Form.Items.Add("divDeleteMessage", ComponentType.Division);
                                //------------
                                return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, null, BaseDetail);
                            }
                        }
                    }
                }
            }
        }
    }
    //-------------1398.08.14
    static ActionResult GetDataMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string TmpSite;
        // Without the AppSupportSite setting there is no feed address, so an error log page is
        // returned instead.
        if (!Application.Settings.IsNullOrEmpty("AppSupportSite"))
        {
            TmpSite = Application.Settings["AppSupportSite"].ToString().ToLower();
        }
        else
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "GetDataMessage", "Can Not Set AppSupportSite", "");

        // The setting is lower-cased and used as a host name. The feed is always requested over
        // plain http with the fixed CmsNews query.
        string urlAddress = "http://" + TmpSite + "/platform/rss/?CmsNews=smartportal";
        //-------------------           
        DetailList Detail = new DetailList();
        Detail.Add("RssUrl", urlAddress);

        var reader = new System.Xml.XmlTextReader(urlAddress);
        // DTDs are ignored and no resolver is set, so the XmlTextReader neither processes DTDs nor
        // fetches external resources while it parses the feed.
        reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
        reader.XmlResolver = null;

        // bItem is true only between an item's start and end tags, so channel-level title and link
        // elements are ignored. bSkip tells the loop that the reader is already on an unread node.
        bool bItem = false;
        bool bSkip = false;
        RssItem item = new RssItem();
        // BaseDetail is cleared so the table below lists only feed items and none of the request's
        // parameters.
        BaseDetail.Clear();
        // ReadElementContentAsString leaves the reader on the node after the end tag. For example,
        // after reading <title>A</title><link>B</link>, the reader already sits on <link>. Calling
        // Read again would step past it and lose the link, so bSkip makes the loop look at the
        // current node first.
        while (bSkip || reader.Read())
        {
            bSkip = false;
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // A new RssItem is created at each item start, so fields from the previous item
                // never carry over to one that lacks them.
                if (reader.Name == "item")
                {
                    item = new RssItem();
                    bItem = true;
                }
                else
                    if (reader.Name == "title" & bItem) { item.title = reader.ReadElementContentAsString(); bSkip = true; }
                else
                    if (reader.Name == "link" & bItem) { item.link = reader.ReadElementContentAsString(); bSkip = true; }
                else
                    if (reader.Name == "description" & bItem) { item.description = reader.ReadElementContentAsString(); bSkip = true; }
                else
                    if (reader.Name == "pubDate" & bItem) { item.pubDate = reader.ReadElementContentAsString(); bSkip = true; }
                else
                    if (reader.Name == "author" & bItem) { item.author = reader.ReadElementContentAsString(); bSkip = true; }
            }
            else
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "item" & bItem)
            {
                // At an item's end tag, one entry is added with the title as its name, the link as
                // its value and the description. pubDate and author are stored as attributes. An
                // item with no title still gets an entry, with a null name.
                bItem = false;
                DetailItem Item = BaseDetail.Add(item.title, item.link, item.description, FieldType.nvarchar);
                Item.AddAttribute("pubDate", item.pubDate);
                Item.AddAttribute("author", item.author);
            }
        }
        using (AdvObjectItem Items = new AdvObjectItem("table", ComponentType.Table))
        {
            //----------این بخش جهت ایجاد گرید و نمایش اطلاعات وب استفاده میشود
            return ElementCompiler.Compile(User, RunOption, Items, RunOption.DrawOption, BaseDetail);
        }
    }
    //--------------1398.07.08
    public class RssItem
    {
        /// <summary>
        /// Holds one RSS item while it is parsed. Each property stays null unless that element
        /// appears inside the current item.
        /// </summary>
        public string title { get; set; }
        public string pubDate { get; set; }
        public string author { get; set; }
        public string link { get; set; }
        public string description { get; set; }
    }
}
