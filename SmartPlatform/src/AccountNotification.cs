/*
 * Shows the user's notifications in two ways. Draw opens a Notification platform object when one
 * is defined, and otherwise builds a default grid of the user's notifications inside the admin
 * page frame. ShowNotification returns a fragment with two half-width areas. The first holds the
 * notifications rendered through a template, or a marker when the action is missing or not
 * viewable. The second holds the current date and time in the user's zone and calendar.
 */
using System;
using System.Collections.Generic;

internal static class AccountNotification
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A defined Notification object takes over the whole page, so the layout below is only a
        // fallback.
        if (Application.CheckObject(User, RunOption, PlatformObject.Notification))
        {
            return Application.OpenObject(User, RunOption, PlatformObject.Notification, true, BaseDetail.GetList());
        }
        else
        {
            using (AdvObjectItem panel = new AdvObjectItem("Notification", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                panel.Items = new AdvObjectItems();
                {
                    var withBlock = panel.Items.Add("Grid", ComponentType.Grid);
                    withBlock.Items = new AdvObjectItems();
                    // Rows are loaded for the user's id, and Force is shown as an icon checkbox
                    // rather than text.
                    withBlock.Data = UserNotificationHandler.Loads(User, RunOption, (int)User.UserId);
                    withBlock.Items.Add("NotificationTitle", ComponentType.Label).Title = new AdvObjectPart(User.Title(Titles.Title));
                    withBlock.Items.Add("NotificationText", ComponentType.Label).Title = new AdvObjectPart(User.Title(Titles.Text));
                    withBlock.Items.Add("NotificationDate", ComponentType.Label).Title = new AdvObjectPart(User.Title(Titles.Date));
                    withBlock.Items.Add("NotificationForce", ComponentType.CheckBox, HtmlCheckBoxType.Icon).Title = new AdvObjectPart(User.Title(Titles.Force));
                }

                using (AdvObjectItem Menu = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Menu.Items = new AdvObjectItems();
                    {
                        var withBlock1 = Menu.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        withBlock1.Action = new ActionResult("/user/profile/");
                        withBlock1.Title = new AdvObjectPart(User.Title(Titles.Back));
                        withBlock1.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }

                    // Here the panel is compiled as an argument of ShowPage, so it is compiled
                    // after ThemesType is set to AdminThemes.
                    RunOption.ThemesType = ThemesType.AdminThemes;
                    return UltraPage.ShowPage(User, RunOption, "/user/offer/", User.Title(Titles.UserProfile), ElementCompiler.Compile(User, RunOption, panel, RunOption.DrawOption, BaseDetail.GetList()), "ManageUser", "", "", "", Menu, BaseDetail);
                }
            }
        }
    }

    public static FunctionResult ShowNotification(AdvUser User, RunOption RunOption, string ShortCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult ResultValue;
        using (AdvObjectItem panel = new AdvObjectItem("Notification", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            {
                var withBlock = panel;
                withBlock.Items = new AdvObjectItems();
                {
                    var withBlock1 = withBlock.Items.Add("Area", ComponentType.Division, HtmlDivisionType.NoContainer);
                    withBlock1.Class.Append("sp-c-6");
                    {
                        // A null lookup leaves only the NotFind marker in the area. A CanView that
                        // is false or unset leaves the NotAccess marker. Only a viewable action
                        // goes on to load notifications.
                        var withBlock2 = Application.Actions[0, "Notification"];
                        if (withBlock2 is null)
                        {
                            withBlock1.Value = new ActionResult("<!--NotFind-->");
                        }
                        else if (!ProgramAccessHandler.Load(User, RunOption, withBlock2).CanView.GetValueOrDefault())
                        {
                            withBlock1.Value = new ActionResult("<!--NotAccess-->");
                        }
                        else
                        {
                            // Notifications are fetched with the request data only after the
                            // access check passes.
                            using (JsonList Notifications = new AdvNotification().GetData(User, RunOption, BaseDetail))
                            {
                                // A Notification.htm in the current theme replaces the built-in
                                // item template below. Either way, ResultValue ends up holding
                                // template text with bracketed field names.
                                if (Application.Files.Exists(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Notification.htm"))
                                {
                                    ActionMessage FileMessage;
                                    ResultValue = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Notification.htm", ActionCache.Full_Memory, out FileMessage);
                                }
                                else
                                {
                                    // The built-in template is one div with class item. It holds a
                                    // link to [NotificationUrl] around the [NotificationImage]
                                    // picture, then a label with the bold [NotificationCount] and
                                    // the [NotificationTitle]. The bracketed names are left for
                                    // the Ultra compile below to fill from the notification data.
                                    using (var withBlock3 = new HtmlTag("", "div", ""))
                                    {
                                        {
                                            var withBlock4 = withBlock3;
                                            withBlock4.Class.Append("item");
                                            var withBlock5 = withBlock4.AddTagA("", "[NotificationUrl]");
                                            withBlock5.Title = "[NotificationTitle]";
                                            var withBlock6 = withBlock5.AddImage("");
                                            withBlock6.Source = "[NotificationImage]";
                                            withBlock6.Title = "[NotificationTitle]";
                                            HtmlTag withBlock7 = withBlock4.Add("", "label");
                                            var withBlock8 = withBlock7.Add("", "strong");
                                            withBlock8.InnerHtml.Append("[NotificationCount]");
                                            withBlock7.Add("", "span").InnerHtml.Append("[NotificationTitle]");
                                        }

                                        ResultValue = new ActionResult(withBlock3.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                                    }
                                }

                                // Rendering needs a first item that has child Items. Otherwise the
                                // template is never compiled and the area's Value is not set here.
                                if (Notifications[0] is object && Notifications[0].Items is object)
                                {
                                    {
                                        IEnumerator<JsonItem> enumerator = default;
                                        enumerator = Notifications.GetEnumerator();
                                        while (enumerator.MoveNext())
                                        {
                                            var UserListItem = enumerator.Current;
                                            // Each notification's Image value is lowercased in
                                            // place before the list is turned into data, so the
                                            // template sees the lowercased path. Items without
                                            // children or without an Image entry are left
                                            // untouched.
                                            if (UserListItem.Items is object && UserListItem.Items["Image"] is object)
                                            {
                                                UserListItem.Items["Image"].Value = UserListItem.Items["Image"].ToString().ToLower();
                                            }
                                        }
                                    }

                                    using (Ultra outputUltra = new Ultra(ResultValue.ToString(), null, 1, 1))
                                    {
                                        // The JSON list is converted to AdvData using its full
                                        // count, and the template is compiled against all of those
                                        // rows.
                                        using (AdvData DataList = JsonCompiler.ToData(User, RunOption, Notifications, Notifications.Count))
                                            withBlock1.Value = outputUltra.Compile(User, RunOption, DataList, null, BaseDetail);
                                    }
                                }
                            }
                        }
                    }

                    {
                        // The clock part is added whatever happened in the area above. It shows
                        // the server's current time formatted for the user's zone and calendar.
                        var withBlock8 = withBlock.Items.Add("Clock", ComponentType.Division, HtmlDivisionType.NoContainer);
                        withBlock8.Value = new ActionResult(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), System.DateTime.Now, false));
                        withBlock8.Class.Append("sp-c-6");
                    }

                    return new FunctionResult(ElementCompiler.Compile(User, RunOption, panel, RunOption.DrawOption, BaseDetail));
                }
            }
        }
    }
}
