/*
 * Serves the message administration pages under /admin/message/ and a notification endpoint that
 * reports message counts as JSON. ManageMessage reads the action type from the request and routes
 * it to the show, visit, insert, save, delete, news or view handler; with an empty action type it
 * renders the message grid and its page links. For non-admin users, the grid, show and
 * notification queries are limited to their own rows by a UserId filter, and the view page and
 * some buttons are gated on IsAdminGroup. Insert, save and delete first check the matching access
 * role. GetDataMessage pulls an RSS feed from the configured support site into a fixed table.
 */
namespace SmartPortal.Manage
{
    internal static class SendMessage
    {
        /// <summary>
        /// Shared base path: the router passes it to Code.GetActionType, and pages use it for form
        /// actions, access-denied links and the notification link.
        /// </summary>
        private static string BaseUrl = "/admin/message/";

        public static void Initial()
        {
            ActionItem F;
            // The management page requires Normal security and admin themes. The notification
            // endpoint requires High security and no themes, and its returned item is not
            // configured further.
            F = Application.Add("platform.ManageMessage", "ManageMessage", ManageMessage, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Tools, ActionType.Platform }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/message/", "message.png");
            F.ActTitle = new AdvObjectPart("language.ManageMessage");
            F.ActionCategory = ActionCategory.Environment;
            F = Application.Add("platform.NotificationMessage", "NotificationMessage", NotificatioMessage, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Notification }, SecurityType.High, ThemesType.NoneThemes, "/platform/Notification/Message/", "");
        }
        public static ActionResult ManageMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // "show" and "showmessage" go to the same handler. Any other value not listed returns
            // AccessDenied. Only the empty string leaves the switch and falls through to build the
            // list page below.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "show":
                case "showmessage":
                    {
                        return ShowMessage(User, RunOption, BaseDetail);
                    }
                case "visite":
                    {
                        return VisiteMessage(User, RunOption, BaseDetail);
                    }
                case "insert":
                    {
                        return InsertMessage(User, RunOption, BaseDetail);
                    }
                case "save":
                    {
                        return SaveMessage(User, RunOption, BaseDetail);
                    }
                case "delete":
                    {
                        return DeleteMessage(User, RunOption, BaseDetail);
                    }
                case "getdata":
                    {
                        return GetDataMessage(User, RunOption, BaseDetail);
                    }
                case "view":
                    {
                        return ViewMessage(User, RunOption, BaseDetail);
                    }
                default:
                    {
                        return new ActionResult(User.Message(Messages.AccessDenied));
                    }
                case "":
                    break;
            }

            ActionResult Result = new(ResultType.Successful);
            using (AdvObjectItems Items = new())
            {
                // Grid columns in display order; each key names the data column the column binds
                // to. The row-number label takes the expression [inc(_Index)] as its value.
                AdvObjectItem Item = Items.Add("Row", ComponentType.Label);
                Item.Title = new(User.Title(Titles.RowNumber));
                Item.Value = new("[inc(_Index)]");
                Item.ItemWidth = 35m;

                Item = Items.Add("MessageTitle", ComponentType.Label);
                Item.Title = new(User.Title(Titles.Title));
                Item.ItemWidth = 100m;

                Item = Items.Add("MessageText", ComponentType.Label);
                Item.Title = new(User.Title(Titles.Body));
                Item.ItemWidth = 450m;

                Item = Items.Add("MessageDate", ComponentType.Label);
                Item.Title = new(User.Title(Titles.Date));
                Item.ItemWidth = 100m;

                Item = Items.Add("MessageTime", ComponentType.Label);
                Item.Title = new(User.Title(Titles.Time));
                Item.ItemWidth = 100m;

                Item = Items.Add("MessageShow", ComponentType.DropDownList);
                Item.Title = new(User.Title(Titles.Seen));
                Item.ItemWidth = 50m;

                Item = Items.Add("MessageActive", ComponentType.DropDownList);
                Item.Title = new(User.Title(Titles.Picture));
                Item.ItemWidth = 50m;

                // View and Delete buttons are added only for admins. The Ticket button, which
                // calls visite with ShowMessage=True, is added for everyone.
                if (User.IsAdminGroup)
                {
                    Item = Items.Add("view", ComponentType.Button, HtmlButtonType.Button);
                    Item.ItemWidth = 50m;
                    // The URL carries the bracketed token [UserMessageId] rather than an id; the
                    // Ticket and Delete URLs use the same token.
                    Item.Action = User.CreateUrl(RunOption, "/admin/message/view/?UserMessageId=[UserMessageId]");
                    Item.Title = new(User.Title(Titles.View));
                    Item.Image = User.CreateIcon(RunOption, "/object/View.png");
                    Item.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Popup.ToString());
                    // Popup height and width are both given as 0.8 here, as for Ticket; the Delete
                    // dialog uses 0.9 by 0.6.
                    Item.AddAttribute(ItemAttribute.DialogHeight, 0.8d);
                    Item.AddAttribute(ItemAttribute.DialogWidth, 0.8d);
                }

                Item = Items.Add("Ticket", ComponentType.Button, HtmlButtonType.Button);
                Item.ItemWidth = 50m;
                Item.Action = User.CreateUrl(RunOption, "/admin/message/visite/?ShowMessage=True&UserMessageId=[UserMessageId]");
                Item.Title = new(User.Title(Titles.Seen));
                Item.Image = User.CreateIcon(RunOption, "/object/Detail.png");
                Item.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Popup.ToString());
                Item.AddAttribute(ItemAttribute.DialogHeight, 0.8d);
                Item.AddAttribute(ItemAttribute.DialogWidth, 0.8d);

                if (User.IsAdminGroup)
                {
                    Item = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                    Item.ItemWidth = 50m;
                    Item.Action = User.CreateUrl(RunOption, "/admin/message/delete/?ShowMessage=True&UserMessageId=[UserMessageId]");
                    Item.Title = new(User.Title(Titles.Delete));
                    Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                    Item.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Popup.ToString());
                    Item.AddAttribute(ItemAttribute.DialogHeight, 0.9d);
                    Item.AddAttribute(ItemAttribute.DialogWidth, 0.6d);
                }

                using (AdvObjectItem Table = new("Grid", ComponentType.Grid))
                {
                    Table.AddAttribute(ItemAttribute.GridViewRowCount, Application.MaxRowCount);
                    Table.Items = Items;
                    string State = "";
                    // Admins get no filter and see every message. Others get and(UserId=<id>), for
                    // example and(UserId=42) for user 42.
                    if (!User.IsAdminGroup)
                        State = "and(UserId=" + User.UserId + ")";
                    // Table.Data is disposed when this block ends, so the grid is compiled inside
                    // it.
                    using (Table.Data = UserMessageHandler.Loads(User, RunOption, State))
                    {
                        Result.Append(ElementCompiler.Compile(User, RunOption, Table, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
            }

            using (AdvObjectItem Item = new("PageLinks", ComponentType.PageLinks))
            {
                Item.Items = new();

                // All page links share the key "Back" and differ only by action, title and icon.
                // The news link to GetData is added only for admins.
                AdvObjectItem LinkItem = Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                LinkItem.Action = User.CreateUrl(RunOption, "/admin/application/");
                LinkItem.Title = new(User.Title(Titles.Back));
                LinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                LinkItem = Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                LinkItem.Action = User.CreateUrl(RunOption, "/admin/message/insert/");
                LinkItem.Title = new(User.Title(Titles.InsertNew));
                LinkItem.Image = User.CreateIcon(RunOption, "/object/Insert.png");

                if (User.IsAdminGroup)
                {
                    LinkItem = Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    LinkItem.Action = User.CreateUrl(RunOption, "/admin/message/GetData/");
                    LinkItem.Title = new(User.Title(Titles.News));
                    LinkItem.Image = User.CreateIcon(RunOption, "/object/GetData.png");
                }

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Messages), Result, "Message", "", "", Item, BaseDetail);
            }
        }

        /// <summary>
        /// Marks a message through UserMessageHandler.Update using the request parameters and
        /// answers with a notice. Only admins see the Note text of a failed update.
        /// </summary>
        private static ActionResult VisiteMessage(in AdvUser User, in RunOption RunOption, in Parameters BaseDetail)
        {

            SqlResult ResultSql = UserMessageHandler.Update(User, RunOption, BaseDetail);
            if (ResultSql.ResultType == ResultType.Successful)
                return JavaScript.ShowNotice(User, LogType.Alert, Titles.Information, Messages.IsSabt, "", "");
            else
            {
                if (User.IsAdminGroup)
                    return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.CanNotSabt, ResultSql.Note, "");
                else
                    return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.CanNotSabt, "", "");
            }
        }

        private static ActionResult ShowMessage(in AdvUser User, in RunOption RunOption, in Parameters BaseDetail)
        {
            // MessageType is normalised through a long parse: a missing or unparsable value
            // becomes 0. So "abc" gives (MessageType = 0), and "7" gives (MessageType = 7).
            string Type = BaseDetail["MessageType"] == null ? "0" : BaseDetail["MessageType"].ToString();
            Type = long.TryParse(Type, out long TypeNumber) ? TypeNumber.ToString() : "0";
            string State = "(MessageType = " + Type + ")";
            // For non-admins the UserId filter replaces the type filter rather than adding to it,
            // so they get all their own messages of any type.
            if (!User.IsAdminGroup)
                State = "(UserId=" + User.UserId + ")";
            using (AdvData Data = UserMessageHandler.Loads(User, RunOption, State))
            {
                // Rows are written as a bare HTML table. Database text is HTML-encoded, while the
                // localized Date and Time titles are inserted as they are.
                ActionResult Result = new("<Table border='0'>");
                while (Data.Read())
                {
                    Result.Append("<tr><td style='font-weight: bold;'>" + System.Net.WebUtility.HtmlEncode(Data["MessageTitle"]?.ToString()) + "</td></tr>");
                    Result.Append("<tr><td style='font-size:smaller;'>" + System.Net.WebUtility.HtmlEncode(Data["MessageText"]?.ToString()) + "</td></tr>");
                    Result.Append("<tr><td>" + User.Title(Titles.Date) + ":" + System.Net.WebUtility.HtmlEncode(Data["MessageDate"]?.ToString()) + " " + User.Title(Titles.Time) + ":" + System.Net.WebUtility.HtmlEncode(Data["MessageTime"]?.ToString()) + "</td></tr>");
                }
                Result.Append("</Table>");
                if (!Result.IsNullOrEmpty())
                {
                    // The table markup becomes the value of a Div inside a flat message component,
                    // and that component is compiled as the response.
                    using (AdvObjectItem Item = new("Page", ComponentType.Message))
                    {
                        Item.Items = new();
                        Item.Class.Append("sp-p-flat");
                        AdvObjectItem newItem = Item.Items.Add("Div", ComponentType.Div);
                        newItem.Value = Result;
                        return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                    }
                }
                else
                    return Result;
            }
        }

        /// <summary>
        /// Shows one message together with its sender's name, email and mobile, for admins only;
        /// others get a plain text refusal.
        /// </summary>
        private static ActionResult ViewMessage(in AdvUser User, in RunOption RunOption, in Parameters BaseDetail)
        {
            if (!User.IsAdminGroup)
                return new("Can Not View Message");

            using (AdvObjectItem Item = new("Page", ComponentType.Message))
            {
                Item.Items = new();
                Item.Class.Append("sp-p-flat");

                AdvObjectItem newItem = null;
                string UserId = "";
                using (AdvData Data = UserMessageHandler.Load(User, RunOption, BaseDetail))
                {
                    if (Data.Read())
                    {
                        UserId = Data["UserId"].ToString();
                        newItem = Item.Items.Add("MessageTitle", ComponentType.Label);
                        newItem.Value = new(Data["MessageTitle"].ToString());
                        newItem = Item.Items.Add("MessageText", ComponentType.Label);
                        newItem.Value = new(Data["MessageText"].ToString());
                        newItem = Item.Items.Add("MessageDate", ComponentType.Label);
                        newItem.Value = new(Data["MessageDate"].ToString());
                    }
                }
                // The user is loaded only when a message row was read and its UserId is non-empty.
                // With no row, the component has no labels and is compiled with no items.
                if (!string.IsNullOrEmpty(UserId))
                {
                    using (AdvData Data = UserHandler.Load(User, RunOption, UserId))
                    {
                        if (Data.Read())
                        {
                            newItem = Item.Items.Add("LastName", ComponentType.Label);
                            newItem.Value = new(Data["LastName"].ToString());
                            newItem = Item.Items.Add("UserEmail", ComponentType.Label);
                            newItem.Value = new(Data["UserEmail"].ToString());
                            newItem = Item.Items.Add("UserMobile", ComponentType.Label);
                            newItem.Value = new(Data["UserMobile"].ToString());
                        }
                    }
                }


                return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// Holds the fields of one RSS item while GetDataMessage parses the feed; the lowercase
        /// property names mirror the element names read there.
        /// </summary>
        public class RssItem
        {
            public string title { get; set; }

            public string pubDate { get; set; }

            public string author { get; set; }

            public string link { get; set; }

            public string description { get; set; }
        }
        /// <summary>
        /// Returns JSON for the notification area. When ActionType is "setting", in any case
        /// because it is lowered here, three ranges are described; any other value returns a card
        /// holding the message count.
        /// </summary>
        private static ActionResult NotificatioMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string ActionType = BaseDetail["ActionType"] == null ? "" : BaseDetail["ActionType"].ToString().ToLower();
            using (Parameters Parameters = new())
            {
                if (ActionType == "setting")
                {
                    JsonList MessageList = new JsonArray();
                    Parameters.Add("Messages", "").Items = MessageList;

                    JsonList Sections = new JsonArray();

                    // The normal and warning ranges are 0 to 0. The error range is the only one
                    // set otherwise, with min 1 and max "*".
                    MessageList.Add("NormalRange", "").Items = Sections;
                    Sections.Add("min", "0");
                    Sections.Add("max", "0");
                    Sections.Add("title", "");
                    Sections.Add("img", "");

                    Sections = new JsonArray();
                    MessageList.Add("WarningRange", "").Items = Sections;
                    Sections.Add("min", "0");
                    Sections.Add("max", "0");
                    Sections.Add("title", "");
                    Sections.Add("img", "");

                    Sections = new JsonArray();
                    MessageList.Add("ErrorRange", "").Items = Sections;
                    Sections.Add("min", "1");
                    Sections.Add("max", "*");
                    Sections.Add("title", "");
                    Sections.Add("img", "");
                }
                else
                {
                    string Type = BaseDetail["MessageType"] == null ? "0" : BaseDetail["MessageType"].ToString();
                    Type = long.TryParse(Type, out long TypeNumber) ? TypeNumber.ToString() : "0";
                    string State = "(MessageType = " + Type + ")";
                    if (!User.IsAdminGroup)
                        State = "(UserId=" + User.UserId + ")";

                    // Uses the same filter as ShowMessage, so a non-admin's count covers all their
                    // messages whatever the MessageType.
                    string Count = UserMessageHandler.Count(User, RunOption, State).Result.ToString();
                    Parameters.Add("Name", "MsgLog");
                    Parameters.Add("Title", "Message");
                    Parameters.Add("Count", Count);
                    Parameters.Add("Image", User.GetIcon(RunOption, "/Images/Notification/message.png"));
                    Parameters.Add("Privaty", "0");
                    Parameters.Add("Link", BaseUrl);
                    Parameters.Add("Detail", "/User/NotificationLog/Detail/");
                }
                // The parameters are serialised as a JSON object using double quotes.
                return new(DetailCompiler.SaveToJson(Parameters, DataType.Object, '"'));
            }
        }
        /// <summary>
        /// Renders the new-message form with title and body fields; without Insert access the
        /// access page is returned instead.
        /// </summary>
        private static ActionResult InsertMessage(in AdvUser User, in RunOption RunOption, in Parameters BaseDetail)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Insert))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.UserMessage, Titles.Message, Messages.AccessDeniedForInsert, BaseUrl, BaseUrl + "/insert/", BaseDetail);
            }

            using (AdvObjectItem Page = new("Page", ComponentType.Div))
            {
                Page.Items = new();
                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new();
                Form.Action = User.CreateUrl(RunOption, BaseUrl);
                Form.Class.Append(PlatformClass.Col12);

                AdvObjectItem newItem = Form.Items.Add("MessageTitle", ComponentType.Text);
                newItem.Title = new(User.Title(Titles.Title));

                newItem = Form.Items.Add("MessageText", ComponentType.Text);
                newItem.Title = new(User.Title(Titles.Body));

                newItem = Form.Items.Add("Send", ComponentType.Button, HtmlButtonType.Submit);
                newItem.Title = new(User.Title(Titles.Confrim));
                // The submit button posts to /save/ and names divSendEmail, added just below, as
                // its dialog target.
                newItem.Action = new("/save/");
                newItem.Class.Append(PlatformClass.Col3);
                newItem.Class.Append(PlatformClass.offset1);
                newItem.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Submit);
                newItem.AddAttribute(ItemAttribute.DialogTarget, "divSendEmail");

                AdvObjectItem Div = Form.Items.Add("divSendEmail", ComponentType.Div);

                using (AdvObjectItem Item = new("PageLinks", ComponentType.PageLinks))
                {
                    Item.Items = new();
                    AdvObjectItem LinkItem = Item.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    LinkItem.Action = User.CreateUrl(RunOption, BaseUrl);
                    LinkItem.Title = new(User.Title(Titles.Back));
                    LinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, "/admin/message/insert/",
                        User.Title(Titles.InsertNew),
                        ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()),
                        "Message", "", "",
                        Item,
                        BaseDetail);
                }
            }
        }

        /// <summary>
        /// Stores the posted message and returns only a localized success or failure message, with
        /// no detail from the SQL result.
        /// </summary>
        private static ActionResult SaveMessage(in AdvUser User, in RunOption RunOption, in Parameters BaseDetail)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Insert))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.UserMessage, Titles.Message, Messages.AccessDeniedForInsert, BaseUrl, BaseUrl + "/insert/", BaseDetail);
            }
            // The outcome of the save decides whether the success or the failure message is
            // returned.
            SqlResult ResultSql = UserMessageHandler.SaveMessage(User, RunOption, BaseDetail);
            if (ResultSql.ResultType != ResultType.Successful)
                return new ActionResult(User.Message(Messages.CanNotSabt));
            return new ActionResult(User.Message(Messages.IsSabt));
        }
        private static ActionResult DeleteMessage(in AdvUser User, in RunOption RunOption, in Parameters BaseDetail)
        {
            if (!RunOption.CheckAccess(User, AccessRole.Delete))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.UserMessage, Titles.Message, Messages.AccessDeniedForDelete, BaseUrl, BaseUrl + "/delete/", BaseDetail);
            }

            // A second request with Confirm=True performs the delete, and any other Confirm value
            // is refused. Without a Confirm parameter, the confirmation page is built below.
            if (BaseDetail["Confirm"] != null)
            {
                if (BaseDetail["Confirm"].ToString() == "True")
                {
                    // The delete's own result is not checked. Success is reported, and the script
                    // reloads the list into divMain and closes the dialog.
                    UserMessageHandler.Delete(User, RunOption, BaseDetail);
                    return new(User.Message(Messages.IsSabt) + "<script type='text/javascript'>ShowPage('/admin/message/','divMain');CloseDialog();</script>");
                }
                else
                    return new ActionResult(User.Message(Messages.CanNotDelete));
            }

            // Without Confirm, UserMessageId must be present, because ToString is called on it
            // directly.
            string Id = BaseDetail["UserMessageId"].ToString();
            using (JsonList Data = UserMessageHandler.Load(User, RunOption, Id).ToDetailByRead())
            {
                using (AdvObjectItem Item = new("Page", ComponentType.Div))
                {
                    Item.Items = new();

                    AdvObjectItem newItem = Item.Items.Add("PageDetail", ComponentType.Message);
                    newItem.Items = new();
                    newItem.Class.Append("sp-p-flat");
                    AdvObjectItem LabelItem = newItem.Items.Add("MessageTitle", ComponentType.Label);
                    LabelItem.Title = new(User.Title(Titles.Title));
                    LabelItem = newItem.Items.Add("MessageText", ComponentType.Label);
                    LabelItem.Title = new(User.Title(Titles.Body));

                    newItem = Item.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                    newItem.Title = new(User.Title(Titles.Delete));
                    newItem.Class.Append(PlatformClass.Col3);
                    newItem.Class.Append(PlatformClass.offset7);
                    // The confirm button calls this handler again with Confirm=True, and its
                    // response goes into divDeleteMessage.
                    newItem.Action = User.CreateUrl(RunOption, "/admin/message/delete/?Confirm=True&UserMessageId=[UserMessageId]");
                    newItem.AddAttribute(ItemAttribute.DialogType, Ultra_Type.Submit);
                    newItem.AddAttribute(ItemAttribute.DialogTarget, "divDeleteMessage");

                    AdvObjectItem Div = Item.Items.Add("divDeleteMessage", ComponentType.Div);
                    return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                }
            }
        }

        /// <summary>
        /// Fetches news from the support site's RSS feed and shows it as a table. If the
        /// AppSupportSite setting is empty, a warning prolog is returned instead.
        /// </summary>
        private static ActionResult GetDataMessage(in AdvUser User, in RunOption RunOption, in Parameters BaseDetail)
        {
            string AppSupportSite;
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppSupportSite))
                AppSupportSite = Application.Settings.Get(SettingBase.AppSupportSite).ToString().ToLower();
            else
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotSetSetting, "GetDataMessage", "Can Not Set AppSupportSite", "");

            // The setting is treated as a bare host: it is lowercased and placed between the http
            // scheme and the feed path.
            AppSupportSite = "http://" + AppSupportSite + "/platform/rss/?CmsNews=smartportal";
            JsonList Param = new JsonArray();
            Param.Add("RssUrl", AppSupportSite);

            System.Xml.XmlTextReader reader = new(AppSupportSite);
            // DTDs are ignored and no resolver is set, so the reader fetches no external DTDs or
            // entities.
            reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
            reader.XmlResolver = null;
            bool In_Rss = false;
            RssItem Rss = new();

            // BaseDetail is emptied and reused to hold the parsed entries, one per item, keyed by
            // title with the link as value.
            BaseDetail.Clear();
            bool Consumed = false;
            // ReadElementContentAsString leaves the reader on the node after the element's end
            // tag. Consumed skips the next Read so that node, for example the following link after
            // a title, is not passed over.
            while (Consumed || reader.Read())
            {
                Consumed = false;
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // Fields are taken only inside an item, so the channel's own title and link
                    // are ignored. Each item starts with a fresh RssItem, so a field missing from
                    // an item stays null.
                    if (reader.Name == "item") { Rss = new RssItem(); In_Rss = true; }
                    else if (reader.Name == "title" & In_Rss) { Rss.title = reader.ReadElementContentAsString(); Consumed = true; }
                    else if (reader.Name == "link" & In_Rss) { Rss.link = reader.ReadElementContentAsString(); Consumed = true; }
                    else if (reader.Name == "description" & In_Rss) { Rss.description = reader.ReadElementContentAsString(); Consumed = true; }
                    else if (reader.Name == "pubDate" & In_Rss) { Rss.pubDate = reader.ReadElementContentAsString(); Consumed = true; }
                    else if (reader.Name == "author" & In_Rss) { Rss.author = reader.ReadElementContentAsString(); Consumed = true; }
                }
                else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    // Each closing item tag adds one entry, with pubDate and author stored as
                    // attributes.
                    if (reader.Name == "item" & In_Rss)
                    {
                        In_Rss = false;
                        JsonItem Item = BaseDetail.Add(Rss.title, Rss.link);
                        Item.AddAttribute("pubDate", Rss.pubDate);
                        Item.AddAttribute("author", Rss.author);
                    }
                }
            }

            // The table is bound to the feed's entries, one row each: its title (a link to the
            // entry), its date and its author.
            using (AdvObjectItem Item = new("table", ComponentType.FixedTable))
            {
                // Rows are copied from the entries into a fresh AdvData; the column names match
                // the item keys defined below.
                Item.Data = new AdvData();
                foreach (JsonItem Entry in BaseDetail)
                {
                    AdvDataRow Row = new AdvDataRow();
                    Row.Add("title", Entry.Name);
                    Row.Add("link", Entry.Value);
                    Row.Add("pubDate", Entry.Attribute("pubDate"));
                    Row.Add("author", Entry.Attribute("author"));
                    Item.Data.Table.Add(Row);
                }
                Item.Items = new AdvObjectItems();
                AdvObjectItem Column = Item.Items.Add("title", ComponentType.Link);
                Column.Title = new AdvObjectPart(User.Title(Titles.Title));
                Column.Action = new ActionResult("[link]");
                Item.Items.Add("pubDate", ComponentType.Label).Title = new AdvObjectPart(User.Title(Titles.Date));
                Item.Items.Add("author", ComponentType.Label).Title = new AdvObjectPart(User.Title(Titles.Author));
                return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}
