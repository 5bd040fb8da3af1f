/*
 * Serves the admin pages for user notifications under /admin/user/notification/. Draw resolves an
 * action keyword from the request and sends it to one of several builders: a search list, an
 * insert form, a save handler, or a nested settings dispatcher. With no keyword it builds the
 * default tabbed page. Each builder assembles a tree of AdvObjectItem nodes and hands it to
 * ElementCompiler.Compile, and UltraPage.ShowPage wraps full pages with a title and a link bar.
 * BaseUrl is the shared root for every generated link and for keyword resolution, so changing it
 * moves all routes together, while save replies come back as JavaScript notices instead of pages.
 */
using SmartFramework;
using System;

public static class ManageUserNotification {
    /// <summary>
    /// Root path shared by every CreateUrl call and by both GetActionType calls;
    /// SettingNotification resolves its own keywords against this root combined with /setting/.
    /// </summary>
    private static string BaseUrl = "/admin/user/notification/";
    /// <summary>
    /// Entry point: search, insert, save and setting go to their builders, an empty keyword or show
    /// builds the tab page, and any other keyword yields the WrongSetting message. The default
    /// label sits above the empty and show labels, which C# allows because label order does not
    /// affect matching.
    /// </summary>
    public static ActionResult Draw(AdvUser User,
                                    RunOption RunOption,
                                    Parameters BaseDetail) {
        // The keyword comes from the request parameter list matched against BaseUrl, and every
        // branch below depends on it.
        string c = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (c) {
            case "search":
                return SearchNotification(User, RunOption, BaseDetail);
            case "insert":
                return InsertNotification(User, RunOption, BaseDetail);
            case "save":
                return SaveNotification(User, RunOption, BaseDetail);
            case "setting":
                return SettingNotification(User, RunOption, BaseDetail);
            default:
                return new ActionResult(User.Message(Messages.WrongSetting));
            case "":
            case "show":
                // Builds the default page: a header, a tab list of four reader tabs and, in a
                // separate tree, a link bar. Item is disposed only when the using ends, after
                // ShowPage has already produced the result.
                using (AdvObjectItem Item = new AdvObjectItem("Page",
                                                             ComponentType.Content)) {
                    // A node's Items collection must be assigned before any Add on it; every
                    // container in this file follows that order.
                    Item.Items = new AdvObjectItems();
                    AdvObjectItem itemHeader = Item.Items.Add("header",
                                                                ComponentType.Content);
                    itemHeader.Value = new ActionResult(" Ready, set, get notified!");
                    AdvObjectItem itemTabList = Item.Items.Add("tablist",
                                                               ComponentType.Label);
                    itemTabList.Title = new AdvObjectPart(User.Title(Titles.No));
                    itemTabList.Items = new AdvObjectItems();
                    itemTabList.ElementId = 24;
                    AdvObjectItem itemAll = itemTabList.Items.Add("ALL",
                                                                    ComponentType.Reader);
                    itemAll.Title = new AdvObjectPart(User.Title(Titles.All));
                    // The ALL tab points at the plain /search/ route with no Type value, while the
                    // later tabs append a Type query value to the same route.
                    itemAll.Action = User.CreateUrl(RunOption, BaseUrl, "/search/");
                    // Only the ALL tab is filled up front with rendered SearchNotification output;
                    // the other three tabs carry just an Action URL.
                    itemAll.Value = SearchNotification(User, RunOption, BaseDetail);
                    // itemAll is reused as the handle for each later tab; each Add creates a new
                    // node, so earlier tabs stay in the list.
                    itemAll = itemTabList.Items.Add("UnRead", ComponentType.Reader);
                    itemAll.Title = new AdvObjectPart(User.Title(Titles.UnRead));
                    itemAll.Action = User.CreateUrl(RunOption,
                                                      BaseUrl,
                                                      "/search/?Type=unread");
                    itemAll = itemTabList.Items.Add("Mentioned", ComponentType.Reader);
                    itemAll.Title = new AdvObjectPart(User.Title(Titles.MentionSettings));
                    itemAll.Action = User.CreateUrl(RunOption,
                                                   BaseUrl,
                                                   "/search/?Type=mentioned");
                    itemAll = itemTabList.Items.Add("Assigned", ComponentType.Reader);
                    itemAll.Title = new AdvObjectPart(User.Title(Titles.AssignedNotifications));
                    itemAll.Action = User.CreateUrl(RunOption,
                                                   BaseUrl,
                                                   "/search/?Type=Assigned");
                    // The link bar is its own tree, passed to ShowPage as a separate argument
                    // instead of being compiled into the page body.
                    using (AdvObjectItem itemLink = new AdvObjectItem("PageLinks",
                                                                ComponentType.Links)) {
                        itemLink.Items = new AdvObjectItems();
                        AdvObjectItem itemBack1 = itemLink.Items.Add("Back",
                                                                    ComponentType.Button,
                                                                    HtmlButtonType.Button);
                        // This Back button leaves the module, pointing at /admin/application/
                        // instead of BaseUrl.
                        itemBack1.Action = User.CreateUrl(RunOption,
                                                        "/admin/application/");
                        itemBack1.Title = new AdvObjectPart(User.Title(Titles.Back));
                        itemBack1.Image = User.CreateIcon(RunOption,
                                                        "/object/back.png");
                        AdvObjectItem itemBack2 = itemLink.Items.Add("Users",
                                                                ComponentType.Button,
                                                                HtmlButtonType.Button);
                        itemBack2.Action = User.CreateUrl(RunOption,
                                                        BaseUrl,
                                                        "/user/");
                        itemBack2.Title = new AdvObjectPart(User.Title(Titles.Users));
                        itemBack2.Image = new AdvObjectImage("User.png");
                        // The third button also uses the key Back, but it links to the insert form
                        // with the Insert title and icon.
                        AdvObjectItem itemBack3 = itemLink.Items.Add("Back",
                                                                    ComponentType.Button,
                                                                    HtmlButtonType.Button);
                        itemBack3.Action = User.CreateUrl(RunOption,
                                                         BaseUrl,
                                                         "/insert/");
                        itemBack3.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        itemBack3.Image = new AdvObjectImage("Insert.png");
                        // ShowPage receives the compiled body, the notification list title, the
                        // key Notification, the settings URL built from BaseUrl plus /setting/,
                        // and the link bar. The return happens inside both usings, so Item and
                        // itemLink are still live while they are used.
                        return UltraPage.ShowPage(User,
                                                    RunOption,
                                                    BaseUrl,
                                                    User.Title(Titles.JupNotificationList),
                                                    ElementCompiler.Compile(User,
                                                                 RunOption,
                                                                 Item,
                                                                 RunOption.DrawOption,
                                                                 BaseDetail.GetList()),
                                                    "Notification",
                                                    UltraUrl.Combine(BaseUrl, "/setting/"),
                                                    "",
                                                    itemLink,
                                                    BaseDetail);
                    }
                }
        }
    }
    /// <summary>
    /// Builds the notification list for the current user. Rows from UserNotificationHandler.Loads
    /// are bound to the outer Section, and the nested Division, Picture and Right items form a
    /// layout whose bracketed tokens name fields of those rows. Nothing in BaseDetail is read to
    /// filter the rows, so the ALL tab and every search request get the same set.
    /// </summary>
    private static ActionResult SearchNotification(AdvUser User,
                                                  RunOption RunOption,
                                                  Parameters BaseDetail) {
        // result
        using (AdvObjectItem ItemResult = new AdvObjectItem("Section",
                                                      ComponentType.Section)) {
            ItemResult.Items = new AdvObjectItems();
            // The user id is cast to int before being handed to the loader.
            ItemResult.Data = UserNotificationHandler.Loads(User, RunOption, (int)User.UserId);
            // division / portlet
            AdvObjectItem itemPortlet = ItemResult.Items.Add("Division",
                                                             ComponentType.Content);
            itemPortlet.Items = new AdvObjectItems();
            // Styling classes only, appended to the portlet wrapper.
            itemPortlet.Class.Append("sp-portlet sp-portlet-light");
            // division
            AdvObjectItem itemDivision = itemPortlet.Items.Add("Division",
                                                               ComponentType.Content);
            itemDivision.Items = new AdvObjectItems();
            AdvObjectItem itemPicture = itemDivision.Items.Add("Picture",
                                                               ComponentType.Picture);
            // The picture value is a template expression over the NotificationImage field,
            // carrying a fallback theme image path for rows without one.
            itemPicture.Value = new ActionResult("[Default(NotificationImage,image,'/themes/base/images/notification.png')]");
            itemPicture.AddAttribute(ItemAttribute.PictureType,
                                    HtmlPictureType.Photo);
            // The picture spans 3 columns and the right container 6; each label inside the right
            // container spans 12 of that container's width.
            itemPicture.AddAttribute(ItemAttribute.ColumnSpan, 3);
            // right conatiner
            AdvObjectItem itemRight = itemDivision.Items.Add("Right",
                                                             ComponentType.Content);
            itemRight.Items = new AdvObjectItems();
            itemRight.AddAttribute(ItemAttribute.ColumnSpan, 6);
            AdvObjectItem itemTitle = itemRight.Items.Add("Title",
                                                          ComponentType.Label);
            itemTitle.Value = new ActionResult("[NotificationTitle]");
            itemTitle.AddAttribute(ItemAttribute.ColumnSpan, 12);
            // itemTitle is reused as the handle for each label; the key Text is added twice, once
            // for the text and once for the date.
            itemTitle = itemRight.Items.Add("Text",
                                            ComponentType.Label);
            itemTitle.Value = new ActionResult("[NotificationText]");
            itemTitle.AddAttribute(ItemAttribute.ColumnSpan, 12);
            itemTitle = itemRight.Items.Add("Text",
                                            ComponentType.Label);
            // NotificationDate is passed through the date template function instead of being
            // printed as its raw field.
            itemTitle.Value = new ActionResult("[date(NotificationDate)]");
            itemTitle.AddAttribute(ItemAttribute.ColumnSpan, 12);
            itemTitle = itemRight.Items.Add("Type",
                                            ComponentType.Label);
            itemTitle.Value = new ActionResult("[NotificationType]");
            itemTitle.AddAttribute(ItemAttribute.ColumnSpan, 12);
            // Compiled without ShowPage, so the same result can be embedded in the ALL tab or
            // returned alone for a search request.
            return ElementCompiler.Compile(User,
                                RunOption,
                                ItemResult,
                                RunOption.DrawOption,
                                BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Shows the form for a new notification, and callers without Insert access get the ShowAccess
    /// page instead. The form's Save button posts to /save/, which Draw routes to SaveNotification.
    /// </summary>
    private static ActionResult InsertNotification(AdvUser User,
                                                  RunOption RunOption,
                                                  Parameters BaseDetail) {
        // permission
        if (!RunOption.CheckAccess(User, AccessRole.Insert)) {
            return UltraPage.ShowAccess(User,
                                     RunOption,
                                     PlatformObject.UserNotification,
                                     Titles.Access,
                                     Messages.NoAccess,
                                     BaseUrl,
                                     BaseUrl + "/insert/",
                                     BaseDetail);
        }
        // result
        ActionResult Result = new ActionResult(ResultType.Ok);
        using (AdvObjectItem ItemForm = new AdvObjectItem("Form",
                                            ComponentType.Form)) {
            ItemForm.Items = new AdvObjectItems();
            // The form itself posts to BaseUrl, so keyword resolution in Draw decides which
            // handler runs.
            ItemForm.Action = User.CreateUrl(RunOption, BaseUrl);
            ItemForm.Class.Append(PlatformClass.New);
            // NotificationType
            AdvObjectItem itemNotificationType = ItemForm.Items.Add("NotificationType",
                                                                ComponentType.Select);
            itemNotificationType.Title = new AdvObjectPart(User.Title(Titles.Type));
            // Select options are generated by UltraData.Create from the NotificationType enum
            // type.
            itemNotificationType.Data = UltraData.Create(User,
                                                    RunOption,
                                                    typeof(NotificationType));
            // NotificationTitle
            AdvObjectItem itemNotificationTitle = ItemForm.Items.Add("NotificationTitle",
                                            ComponentType.Text);
            // Length caps: title 100, text 500 and image value 150.
            itemNotificationTitle.ItemMaxLength = 100;
            itemNotificationTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            // NotificationText
            AdvObjectItem itemNotificationText = ItemForm.Items.Add("NotificationText",
                                                ComponentType.TextArea);
            itemNotificationText.ItemMaxLength = 500;
            itemNotificationText.Title = new AdvObjectPart(User.Title(Titles.Text));
            // NotificationImage
            AdvObjectItem itemNotificationImage = ItemForm.Items.Add("NotificationImage",
                                                ComponentType.FileUpload);
            itemNotificationImage.ItemMaxLength = 150;
            itemNotificationImage.Title = new AdvObjectPart(User.Title(Titles.Text));
            // Marks the image field with the Upload picture type.
            itemNotificationImage.AddAttribute(ItemAttribute.PictureType, "Upload");
            // buttonsubmit
            AdvObjectItem itemButtonSubmit = ItemForm.Items.Add("Save",
                                                                ComponentType.Button,
                                                                HtmlButtonType.Submit);
            itemButtonSubmit.Title = new AdvObjectPart(User.Title(Titles.Save));
            // The relative /save/ action is submitted with UltraType Submit, and its reply is
            // aimed at divMessage.
            itemButtonSubmit.Action = new ActionResult("/save/");
            itemButtonSubmit.Class.Append(PlatformClass.Primary);
            itemButtonSubmit.Class.Append(PlatformClass.FloatRight);
            itemButtonSubmit.AddAttribute(ItemAttribute.Target, "divMessage");
            itemButtonSubmit.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Submit);
            // message
            AdvObjectItem itemMessage = ItemForm.Items.Add("Message",
                                                            ComponentType.Content);
            Result.Append(ElementCompiler.Compile(User,
                                      RunOption,
                                      ItemForm,
                                      RunOption.DrawOption,
                                      BaseDetail.GetList()));
        }
        // Link bar with a single Back button to BaseUrl. The page URL given to ShowPage is BaseUrl
        // combined with /insert/, and the settings and extra arguments are empty strings.
        using (AdvObjectItem ItemButtonLinks = new AdvObjectItem("PageLinks",
                                                    ComponentType.Links)) {
            ItemButtonLinks.Items = new AdvObjectItems();
            AdvObjectItem itemBack = ItemButtonLinks.Items.Add("Back",
                                                        ComponentType.Button,
                                                        HtmlButtonType.Button);
            itemBack.Action = User.CreateUrl(RunOption, BaseUrl);
            itemBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            itemBack.Image = User.CreateIcon(RunOption,
                                          "/object/back.png");
            return UltraPage.ShowPage(User,
                                      RunOption,
                                      UltraUrl.Combine(BaseUrl, "/insert/"),
                                      User.Title(Titles.Insert),
                                      Result,
                                      "Notification",
                                      "",
                                      "",
                                      ItemButtonLinks,
                                      BaseDetail);
        }
    }
    /// <summary>
    /// Saves the posted notification and answers with a JavaScript notice. Access is checked
    /// against the Insert role, the same role the form requires. On Ok the notice is Saved/OK
    /// logged as Management; otherwise the SqlResult itself goes into an Error notice titled
    /// Saving.
    /// </summary>
    private static ActionResult SaveNotification(AdvUser User,
                                            RunOption RunOption,
                                            Parameters BaseDetail) {
        // permission
        if (!RunOption.CheckAccess(User, AccessRole.Insert)) {
            return JavaScript.ShowNotice(User,
                                          LogType.Error,
                                          Titles.Access,
                                          Messages.NoAccess);
        }
        // AdvNotification is built from the whole posted parameter list and disposed once the save
        // and notice are done.
        using (AdvNotification Notification = new AdvNotification(BaseDetail.GetList())) {
            // save
            SqlResult objResult = UserNotificationHandler.Save(User, RunOption, Notification);
            if (objResult.ResultType == ResultType.Ok) {
                return JavaScript.ShowNotice(User,
                                              LogType.Management,
                                              Titles.Saved,
                                              Messages.OK);
            } else {
                return JavaScript.ShowNotice(User,
                                            RunOption,
                                            LogType.Error,
                                            Titles.Saving,
                                            objResult);
            }
        }
    }
    /// <summary>
    /// Second-level dispatcher for the settings area, resolving keywords against BaseUrl plus
    /// /setting/. show, edit, delete and save go to their handlers, and any other keyword compiles
    /// the option grid inside a Page item.
    /// </summary>
    private static ActionResult SettingNotification(AdvUser User,
                                                  RunOption RunOption,
                                                  Parameters BaseDetail) {
        string c = Code.GetActionType(User,
                                      RunOption,
                                      BaseDetail.GetList(),
                                      UltraUrl.Combine(BaseUrl, "/setting/"));
        switch (c) {
            case "show":
                return ShowOptionNotification(User, RunOption, BaseDetail);
            case "edit":
                return EditOptionNotification(User, RunOption, BaseDetail);
            case "delete":
                return DeleteOptionNotification(User, RunOption, BaseDetail);
            case "save":
                return SaveOptionNotification(User, RunOption, BaseDetail);
            default:
                using (AdvObjectItem Item = new AdvObjectItem("Page",
                                     ComponentType.Content)) {
                    // The grid is set as the Page item's Value, so it is compiled once by
                    // ShowOptionNotification and then again as part of the page.
                    Item.Value = ShowOptionNotification(User, RunOption, BaseDetail);
                    return ElementCompiler.Compile(User,
                            RunOption,
                            Item,
                            RunOption.DrawOption,
                            BaseDetail.GetList());
                }
        }
    }
    /// <summary>
    /// Builds a grid of object options with six columns, loading rows through ObjectOptionHandler
    /// for the ObjectId parameter. An absent or empty ObjectId gives v = "0" and a load for id 0,
    /// and ObjectId "12" loads id 12. A value such as "abc" passes the null and empty test, so
    /// int.Parse throws FormatException.
    /// </summary>
    private static ActionResult ShowOptionNotification(AdvUser User,
                                            RunOption RunOption,
                                            Parameters BaseDetail) {
        using (AdvObjectItems Columns = new AdvObjectItems()) {
            AdvObjectItem itemNo = Columns.Add("Row", ComponentType.Label);
            itemNo.Title = new AdvObjectPart(User.Title(Titles.No));
            // The row number column is computed from the _Index token, with the width fixed at 35.
            itemNo.Value = new ActionResult("[inc(_Index)]");
            itemNo.ItemWidth = 35;
            // option type
            AdvObjectItem itemOptionType = Columns.Add("OptionType",
                                               ComponentType.Label);
            itemOptionType.Title = new AdvObjectPart(User.Title(Titles.Type));
            itemOptionType.ItemWidth = 100;
            // option name
            AdvObjectItem itemOptionName = Columns.Add("OptionName",
                                               ComponentType.Label);
            itemOptionName.Title = new AdvObjectPart(User.Title(Titles.Title));
            itemOptionName.ItemWidth = 300;
            // option value
            AdvObjectItem itemOptionValue = Columns.Add("OptionValue",
                                                       ComponentType.Label);
            itemOptionValue.Title = new AdvObjectPart(User.Title(Titles.Value));
            itemOptionValue.ItemWidth = 300;
            // edit
            AdvObjectItem itemEdit = Columns.Add("Edit",
                                                  ComponentType.Button,
                                                  HtmlButtonType.Button);
            itemEdit.ItemWidth = 50;
            // The Edit and Delete buttons link outside BaseUrl to the EnterOption pages, carrying
            // each row's ObjectOptionId token in the query. SetAccess ties each button to the Edit
            // or Delete role.
            itemEdit.Action = User.CreateUrl(RunOption, "/admin/Object/EnterOption/Edit/?ObjectOptionId=[ObjectOptionId]");
            itemEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            itemEdit.Image = new AdvObjectImage("Edit.png");
            itemEdit.SetAccess(User, RunOption, AccessRole.Edit);
            // delete
            AdvObjectItem itemDelete = Columns.Add("Delete",
                                          ComponentType.Button,
                                          HtmlButtonType.Button);
            itemDelete.ItemWidth = 50;
            itemDelete.Action = User.CreateUrl(RunOption, "/admin/Object/EnterOption/Delete/?ObjectOptionId=[ObjectOptionId]");
            itemDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            itemDelete.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            itemDelete.SetAccess(User, RunOption, AccessRole.Delete);
            string v = BaseDetail["ObjectId"] != null &&
                    !string.IsNullOrEmpty(BaseDetail["ObjectId"].ToString()) ?
                    BaseDetail["ObjectId"].ToString() : "0";
            // Compile runs inside all three usings, so Columns, Data and Item are live while the
            // grid renders; Item.Items and Item.Data point at objects owned by the outer usings.
            using (AdvData Data = ObjectOptionHandler.Loads(User, RunOption, int.Parse(v))) {
                using (AdvObjectItem Item = new AdvObjectItem("Grid",
                                                            ComponentType.Grid)) {
                    // Row count is capped at Application.MaxRowCount.
                    Item.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                    Item.Items = Columns;
                    Item.Data = Data;
                    return ElementCompiler.Compile(User,
                                        RunOption,
                                        Item,
                                        RunOption.DrawOption,
                                        BaseDetail.GetList());
                }
            }
        }
    }
    /// <summary>
    /// Returns an Ok result without reading its arguments.
    /// </summary>
    private static ActionResult EditOptionNotification(AdvUser User,
                                          RunOption RunOption,
                                          Parameters BaseDetail) {
        return new ActionResult(ResultType.Ok);
    }
    /// <summary>
    /// Throws ArgumentNullException for a null RunOption; otherwise returns Ok without touching any
    /// stored option.
    /// </summary>
    private static ActionResult DeleteOptionNotification(AdvUser User,
                                          RunOption RunOption,
                                          Parameters BaseDetail) {
        if (RunOption == null) {
            throw new ArgumentNullException("RunOption");
        }
        return new ActionResult(ResultType.Ok);
    }
    /// <summary>
    /// Returns an Ok result without reading its arguments.
    /// </summary>
    private static ActionResult SaveOptionNotification(AdvUser User,
                                          RunOption RunOption,
                                          Parameters BaseDetail) {
        return new ActionResult(ResultType.Ok);
    }
}
