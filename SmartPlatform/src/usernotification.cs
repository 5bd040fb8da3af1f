/*
 * Builds the admin pages for user notifications and routes each request by the action type read
 * from the URL. Draw is the entry point: it sends search, insert, save and setting to their
 * handlers, and builds the main tabbed page for an empty or "show" action. Each handler fills a
 * tree of AdvObjectItem components and passes it to ElementCompiler.Compile or UltraPage.ShowPage,
 * which produce the ActionResult. The setting branch runs a second dispatch against the setting
 * URL and lists the ObjectOptions rows for the ObjectId in the request. Saving builds an
 * AdvNotification from the request's BaseDetail and answers with a JavaScript notice instead of a
 * page.
 */
using System;
using System.ComponentModel.Design;
using System.Data.Common;
using System.IO;
using System.Net.NetworkInformation;
using SmartPlatform;

public static class UserNotification
{
    /// <summary>
    /// Draw uses this prefix to split the action type from the path, and the access page in
    /// InsertNotification receives it. Other methods write the same path as a literal, so changing
    /// it here does not move those URLs.
    /// </summary>
    private static string BaseUrl = "/admin/user/notification/";
    
    /// <summary>
    /// Any action type outside the listed cases falls through the switch to the not-found message
    /// at the end. The "show" case always returns from inside its using blocks.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        switch (ActionType)
        {
            case "search":
                return SearchNotification(User, RunOption, BaseDetail);
            case "insert":
                return InsertNotification(User, RunOption, BaseDetail);
            case "save":
                return SaveNotification(User, RunOption, BaseDetail);
            case "setting":
                return SettingNotification(User, RunOption, BaseDetail);
            // An empty action type, meaning the bare notification URL, is handled the same way as
            // "show".
            case "":
            case "show":
                using (AdvObjectItem Content = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Content.Items = new AdvObjectItems();
                    AdvObjectItem Header = Content.Items.Add("header", ComponentType.Division);
                    Header.Value = new ActionResult(" Ready, set, get notified!");

                    // The tab list holds four tabs. Only the ALL tab gets rendered content up
                    // front, because its Value is filled by calling SearchNotification. The
                    // UnRead, Mentioned and Assigned tabs set only a Title and an Action URL that
                    // carries a Type query value.
                    AdvObjectItem Divisioninfo = Content.Items.Add("tablist", ComponentType.Label);
                    Divisioninfo.Title = new AdvObjectPart(User.Title(Titles.Row));
                    Divisioninfo.Items = new AdvObjectItems();
                    Divisioninfo.ElementId = 24;

                    
                    AdvObjectItem tabItem = Divisioninfo.Items.Add("ALL", ComponentType.Tab);
                    tabItem.Title = new AdvObjectPart(User.Title(Titles.All));
                    tabItem.Action = User.CreateUrl(RunOption, "/admin/user/notification/search/");
                    tabItem.Value = SearchNotification(User, RunOption, BaseDetail);
                    
                    tabItem = Divisioninfo.Items.Add("UnRead", ComponentType.Tab);
                    tabItem.Title = new AdvObjectPart(User.Title(Titles.UnRead));
                    tabItem.Action = User.CreateUrl(RunOption, "/admin/user/notification/search/?Type=unread");
                    
                    tabItem = Divisioninfo.Items.Add("Mentioned", ComponentType.Tab);
                    tabItem.Title = new AdvObjectPart(User.Title(Titles.Mentioned));
                    tabItem.Action = User.CreateUrl(RunOption, "/admin/user/notification/search/?Type=mentioned");
                    
                    tabItem = Divisioninfo.Items.Add("Assigned", ComponentType.Tab);
                    tabItem.Title = new AdvObjectPart(User.Title(Titles.Assigned));
                    tabItem.Action = User.CreateUrl(RunOption, "/admin/user/notification/search/?Type=Assigned");
                    
                    // The toolbar is passed to ShowPage separately from the compiled content. It
                    // holds three buttons: back to the application page, the users page, and the
                    // insert form.
                    using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        Links.Items = new AdvObjectItems();
                        AdvObjectItem linkItem = Links.Items.Add("Back", ComponentType.Button,
                            HtmlButtonType.Ultra);
                        linkItem.Action = User.CreateUrl(RunOption, "/admin/application/");
                        linkItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                        linkItem.Image = new AdvObjectImage("Back.png");

                        linkItem = Links.Items.Add("Users", ComponentType.Button, HtmlButtonType.Ultra);
                        linkItem.Action = User.CreateUrl(RunOption, "/admin/user/notification/user/");
                        linkItem.Title = new AdvObjectPart(User.Title(Titles.Users));
                        linkItem.Image = new AdvObjectImage("User.png");

                        linkItem = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        linkItem.Action = User.CreateUrl(RunOption, "/admin/user/notification/insert/");
                        linkItem.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        linkItem.Image = new AdvObjectImage("Insert.png");

                        // The arguments include the setting URL, which routes back into Draw's
                        // "setting" case. The return happens inside both using blocks, so Links
                        // and Content are disposed only after ShowPage has built its result.
                        return UltraPage.ShowPage(User, RunOption, "/admin/user/notification/",
                            User.Title(Titles.Notification),
                            ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail),
                            "Notification", "/admin/user/notification/setting/", "", Links, BaseDetail);
                    }
                }
        }

        // This is reached only when the action type matches no case in the switch.
        return new ActionResult(User.Message(Messages.ErrorNotFindAction));
    }

    
    /// <summary>
    /// Builds a section whose Action is a query text for the current user's notifications in the
    /// current program. It is limited to the first 50 rows and excludes rows where Deleted is not
    /// 0. The nested divisions define the layout of each entry.
    /// </summary>
    private static ActionResult SearchNotification(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem Content = new AdvObjectItem("Section", ComponentType.Section))
        {
            Content.Items = new AdvObjectItems();
            Content.Action = new ActionResult(
                "Select top 50 * from Notifications where (UserId=" + User.UserId +
                ")and(ProgramId=" + User.Program(RunOption).ProgramId + ")and(Deleted=0)");

            AdvObjectItem Divisioninfo = Content.Items.Add("Division", ComponentType.Division);
            Divisioninfo.Items = new AdvObjectItems();
            Divisioninfo.Class.Append("sp-portlet sp-portlet-light");
            
            // Divisioninfo is reassigned to the inner division, so the picture and the "Right"
            // column are added inside the outer portlet division, not beside it.
            Divisioninfo = Divisioninfo.Items.Add("Division", ComponentType.Division);
            Divisioninfo.Items = new AdvObjectItems();
            
            
            AdvObjectItem propertysection = Divisioninfo.Items.Add("Picture", ComponentType.Picture);
            // The bracketed values use the same names as the fields on the insert form:
            // NotificationImage, NotificationTitle, NotificationText and NotificationType. The
            // list therefore shows what that form collects. The picture supplies a fallback image
            // path inside its Default expression.
            propertysection.Value = new ActionResult("[Default(NotificationImage,image,'/themes/base/images/notification.png')]");
            propertysection.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
            propertysection.AddAttribute(ItemAttribute.ColCount, 3);
            
            propertysection = Divisioninfo.Items.Add("Right", ComponentType.Division);
            propertysection.Items = new AdvObjectItems();
            propertysection.AddAttribute(ItemAttribute.ColCount, 6);
            
            AdvObjectItem itemsection = propertysection.Items.Add("Title", ComponentType.Label);
            itemsection.Value = new ActionResult("[NotificationTitle]");
            itemsection.AddAttribute(ItemAttribute.ColCount, 12);
            
            itemsection = propertysection.Items.Add("Text", ComponentType.Label);
            itemsection.Value = new ActionResult("[NotificationText]");
            itemsection.AddAttribute(ItemAttribute.ColCount, 12);
            
            itemsection = propertysection.Items.Add("Text", ComponentType.Label);
            itemsection.Value = new ActionResult("[date(NotificationDate)]");
            itemsection.AddAttribute(ItemAttribute.ColCount, 12);
            
            itemsection = propertysection.Items.Add("Type", ComponentType.Label);
            itemsection.Value = new ActionResult("[NotificationType]");
            itemsection.AddAttribute(ItemAttribute.ColCount, 12);
            
            return ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail);
        }
    }
    
    /// <summary>
    /// Users without insert access get the platform access page instead of the form. Otherwise the
    /// compiled form is appended to a success result, and that result is shown inside a page with a
    /// Back toolbar.
    /// </summary>
    private static ActionResult InsertNotification(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Writing the test as != true means access is refused unless CanInsert is exactly true.
        if (RunOption.Access.CanInsert != true)
        {
            string OriginatorUrl = BaseUrl + "/insert/";
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access,
                Messages.ErrorNotInsertAccess, BaseUrl,
                OriginatorUrl, BaseDetail);
        }

        ActionResult Result = new ActionResult(ResultType.Success);

        using (AdvObjectItem Content = new AdvObjectItem("Form", ComponentType.Form))
        {
            Content.Items = new AdvObjectItems();
            Content.Action = User.CreateUrl(RunOption, "/admin/user/notification/");
            Content.Class.Append("sp-f-flat");
            
            // The item names become the form fields that SaveNotification later reads through
            // BaseDetail when it builds the AdvNotification. Renaming one here requires matching
            // changes there.
            AdvObjectItem InputData = Content.Items.Add("NotificationType", ComponentType.Select);
            InputData.Title = new AdvObjectPart(User.Title(Titles.Type));
            // The options for the type select come from the AdvNotificationType type.
            InputData.Data = UltraData.Create(User, RunOption, typeof(AdvNotificationType));

            InputData = Content.Items.Add("NotificationTitle", ComponentType.TextBox);
            InputData.ItemMaxLength = 100;
            InputData.Title = new AdvObjectPart(User.Title(Titles.Title));

            InputData = Content.Items.Add("NotificationText", ComponentType.TextArea);
            InputData.ItemMaxLength = 500;
            InputData.Title = new AdvObjectPart(User.Title(Titles.Text));
            
            InputData = Content.Items.Add("NotificationImage", ComponentType.Image);
            InputData.ItemMaxLength = 150;
            InputData.Title = new AdvObjectPart(User.Title(Titles.Text));
            InputData.AddAttribute(ItemAttribute.Type, "Upload");

            // The Save button runs a relative "/save/" action with Ultra_Type.Run and targets
            // divMessage. The "save" case in Draw leads to SaveNotification, which returns only a
            // JavaScript notice, not a full page.
            InputData = Content.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            InputData.Title = new AdvObjectPart(User.Title(Titles.Save));
            InputData.Action = new ActionResult("/save/");
            InputData.Class.Append("sp-btn-save");
            InputData.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
            InputData.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        
            InputData = Content.Items.Add("Message", ComponentType.Division);

            Result.Append(ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail));
        }
        
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Item = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/user/notification/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage("Back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/user/notification/insert/", User.Title(Titles.Insert), Result,
                "Notification", "", "", Links, BaseDetail);
        }
    }
    /// <summary>
    /// Only a SqlResult whose ResultType is Success produces the success notice. Every other result
    /// type, whatever its cause, produces the generic save-error notice.
    /// </summary>
    private static ActionResult SaveNotification(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvNotification Notification = new AdvNotification(BaseDetail))
        {
            SqlResult SaveResult = Notification.Save(User, RunOption);
            if (SaveResult.ResultType == ResultType.Success)
            {
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result),
                    User.Message(Messages.SuccessSave), "");
            }

            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), 
                User.Message(Messages.ErrorInSave), "");
        }
    }
    
    /// <summary>
    /// The action type is read again, this time relative to the setting URL, to pick a sub-handler.
    /// An action type that matches none of the four cases falls through to the grid from
    /// ShowOptionNotification wrapped in a Page division. The "show" case returns that grid without
    /// the wrapper.
    /// </summary>
    private static ActionResult SettingNotification(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/user/notification/setting/");

        switch (ActionType)
        {
            case "show": return ShowOptionNotification(User, RunOption, BaseDetail);
            case "edit": return EditOptionNotification(User, RunOption, BaseDetail);
            case "delete": return DeleteOptionNotification(User, RunOption, BaseDetail);
            case "save": return SaveOptionNotification(User, RunOption, BaseDetail);
        }

        using (AdvObjectItem Content = new AdvObjectItem("Page", ComponentType.Division))
        {
            Content.Value = ShowOptionNotification(User, RunOption, BaseDetail);
            return ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail);    
        }
        
    }
    
    /// <summary>
    /// Defines grid columns for ObjectOptions rows and fills the grid with the rows for the
    /// ObjectId taken from the request. Paging uses Application.MaxRowCount.
    /// </summary>
    private static ActionResult ShowOptionNotification(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItems Columns = new AdvObjectItems())
        {
            AdvObjectItem Column = Columns.Add("Row", ComponentType.Label);
            Column.Title = new AdvObjectPart(User.Title(Titles.Row));
            Column.Value = new ActionResult("[inc(_Index)]");
            Column.ItemWidth = 35;

            Column = Columns.Add("OptionType", ComponentType.Label);
            Column.Title = new AdvObjectPart(User.Title(Titles.Type));
            Column.ItemWidth = 100;

            Column = Columns.Add("OptionName", ComponentType.Label);
            Column.Title = new AdvObjectPart(User.Title(Titles.Title));
            Column.ItemWidth = 300;

            Column = Columns.Add("OptionValue", ComponentType.Label);
            Column.Title = new AdvObjectPart(User.Title(Titles.Value));
            Column.ItemWidth = 300;

            // The Delete and Edit buttons build per-row URLs under /admin/Object/EnterOption/ from
            // the [ObjectOptionId] placeholder. They do not route to the Delete and Edit handlers
            // in this class. Only the Edit column is restricted by SetAccess, with the CanEdit
            // role.
            Column = Columns.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
            Column.ItemWidth = 50;
            Column.Action =
                User.CreateUrl(RunOption, "/admin/Object/EnterOption/Delete/?ObjectOptionId=[ObjectOptionId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Column.Image = new AdvObjectImage("Delete.png");

            Column = Columns.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
            Column.ItemWidth = 50;
            Column.Action = User.CreateUrl(RunOption, "/admin/Object/EnterOption/Edit/?ObjectOptionId=[ObjectOptionId]");
            Column.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Column.Image = new AdvObjectImage("Edit.png");
            Column.SetAccess(User, RunOption, AccessRole.CanEdit);


            // The ObjectId is normalised in two steps. A missing or empty value becomes "0". The
            // text is then parsed as a long, and only the parsed number's text goes into the
            // query. For example, "42" stays "42", "007" becomes "7", and "7x" or an overflowing
            // value becomes "0", which then selects rows with ObjectId 0.
            string ObjectId = (BaseDetail["ObjectId"] != null && !string.IsNullOrEmpty(BaseDetail["ObjectId"].ToString())
                ? BaseDetail["ObjectId"].ToString()
                : "0");
            ObjectId = long.TryParse(ObjectId, out long ObjectIdNumber) ? ObjectIdNumber.ToString() : "0";
            // The nested using blocks dispose the query options, the returned data and the grid
            // item after Compile has produced its result.
            using (SqlOption SqlOption = new SqlOption())
            {
                using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption,
                           "Select * from ObjectOptions where (ObjectId=" + ObjectId + ")and(Deleted = 0)"))
                {
                    using (AdvObjectItem Content = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        Content.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                        Content.Items = Columns;
                        Content.Data = Data;

                        return ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a success result without reading User, RunOption or BaseDetail.
    /// </summary>
    private static ActionResult EditOptionNotification(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Throws ArgumentNullException when RunOption is null. Otherwise it returns a success result
    /// and reads neither User nor BaseDetail.
    /// </summary>
    private static ActionResult DeleteOptionNotification(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption == null)
            throw new ArgumentNullException(nameof(RunOption));
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Returns a success result without reading any of its arguments. It is reached through the
    /// "save" case of SettingNotification.
    /// </summary>
    private static ActionResult SaveOptionNotification(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
}
