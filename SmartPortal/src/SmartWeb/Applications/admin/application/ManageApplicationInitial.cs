/*
 * Serves the admin pages for application initial setup. Draw reads the action segment under
 * BaseUrl and routes the request to one of four places: a menu of links, a setting sub-menu that
 * hands off to four other page classes, an object-registration pass, or a report page with no
 * content. Each page is built as a tree of AdvObjectItem components and compiled by
 * ElementCompiler.Compile. Most pages are then wrapped by UltraPage.ShowPage together with a
 * PageLinks bar holding a Back button. BaseUrl is the one piece of state shared by all of them,
 * used both to route requests and to build links.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Routing;
using SmartPlatform;

namespace SmartWeb.Applications.admin.application
{
    public static class ManageApplicationInitial
    {
        /// <summary>
        /// Every method uses this prefix three ways: Code.GetActionType matches requests against
        /// it, menu buttons append segments to it, and UltraUrl.ParentUrl of it gives the Back
        /// target. Changing it moves the routes and the links together.
        /// </summary>
        static string BaseUrl = "/admin/application/initial/";

        internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // A C# switch on a string compares ordinally, so each case label must equal the
            // returned action text exactly, including the capital S in "Show".
            string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

            switch (Action)
            {
                case "Show":
                    // The "Show" action returns only the compiled menu, with no ShowPage wrapper,
                    // title or Back link, unlike the default branch.
                    return Show(User, RunOption, BaseDetail);

                case "object":
                    return InitialObject(User, RunOption, BaseDetail);

                case "setting":
                    return InitialSetting(User, RunOption, BaseDetail);

                case "report":
                    return InitialReport(User, RunOption, BaseDetail);

                // Any action not matched above renders the same menu, but embedded in a full page
                // with a title and a Back link.
                default:
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.GeneralButton);
                        // _Source is compared ignoring case, so a value of "Detail" or "DETAIL"
                        // also sends Back to the parent URL plus "/Detail/". Any other value,
                        // including none, goes to the plain parent URL.
                        if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                        {
                            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
                        }
                        else
                        {
                            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        }
                        Back.Title = new AdvObjectPart(((UserBase)User).Language.GetString("Back"));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                        // The compiled menu from Show is the page body. PageLinks is disposed when
                        // the using block ends, which happens after ShowPage has returned, so
                        // ShowPage must finish with it during the call.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageApplicationInitial), Show(User, RunOption, BaseDetail), "Initial", "", "", PageLinks, BaseDetail);
                    }
            }
        }

        /// <summary>
        /// Builds two vertical sections. The first holds buttons to the object and setting actions.
        /// The second holds report buttons whose links sit under the report prefix, and Draw sends
        /// those to InitialReport. The result is compiled content, not a full page, and callers
        /// decide whether to wrap it.
        /// </summary>
        private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem ActionLayout = Page.Items.Add("ActionLayout", LayoutElementType.VerticalFlexLayout);
                ActionLayout.Items = new AdvObjectItems();

                AdvObjectItem Title = ActionLayout.Items.Add("Title", ComponentType.Label);
                Title.Title = new AdvObjectPart(User.Title(Titles.ApplicationPart));
                Title.Value = new ActionResult("Application initial");

                AdvObjectItem Buttons = ActionLayout.Items.Add("Buttons", ComponentType.Container);
                Buttons.Items = new AdvObjectItems();

                AdvObjectItem button = Buttons.Items.Add("object", SystemElementType.Button);
                button.Action = User.CreateUrl(RunOption, BaseUrl, "/object/");
                button.Title = new AdvObjectPart(User.Title(Titles.ManageApplicationInitialObject));
                button.Image = User.CreateIcon(RunOption, "/object/object.png");

                // The button variable is reassigned to the new item after the first one has been
                // filled in, so each assignment below configures only the setting button.
                button = Buttons.Items.Add("setting", SystemElementType.Button);
                button.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/");
                button.Title = new AdvObjectPart(User.Title(Titles.Setting));
                button.Image = User.CreateIcon(RunOption, "/object/setting.png");


                AdvObjectItem ReportLayout = Page.Items.Add("ReportLayout", LayoutElementType.VerticalFlexLayout);
                ReportLayout.Items = new AdvObjectItems();

                AdvObjectItem ReportTitle = ReportLayout.Items.Add("Title", ComponentType.Label);
                ReportTitle.Title = new AdvObjectPart(User.Title(Titles.ManageReport));
                ReportTitle.Value = new ActionResult("Report Application initial");

                AdvObjectItem ReportButtons = ReportLayout.Items.Add("Buttons", ComponentType.Container);
                ReportButtons.Items = new AdvObjectItems();

                // These use the same item names, titles and icons as the action buttons above, but
                // their links point under "/report/".
                AdvObjectItem Rbutton = ReportButtons.Items.Add("object", SystemElementType.Button);
                Rbutton.Action = User.CreateUrl(RunOption, BaseUrl, "/report/object/");
                Rbutton.Title = new AdvObjectPart(User.Title(Titles.ManageApplicationInitialObject));
                Rbutton.Image = User.CreateIcon(RunOption, "/object/object.png");

                Rbutton = ReportButtons.Items.Add("setting", SystemElementType.Button);
                Rbutton.Action = User.CreateUrl(RunOption, BaseUrl, "/report/setting/");
                Rbutton.Title = new AdvObjectPart(User.Title(Titles.Setting));
                Rbutton.Image = User.CreateIcon(RunOption, "/object/setting.png");

                // Compilation receives the request parameter list, the same one Draw used for
                // routing.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// A second-level dispatcher. The action is resolved against BaseUrl plus "/setting/", and
        /// each of the four named sub-actions is handed to another class's Draw with the same three
        /// arguments unchanged.
        /// </summary>
        private static ActionResult InitialSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/setting/"));

            switch (Action)
            {
                case "simplesite":
                    return InitialWebSimple.Draw(User, RunOption, BaseDetail);

                case "securesite":
                    return InitialWebSecure.Draw(User, RunOption, BaseDetail);

                case "simplesoftware":
                    return InitialSoftwareSimple.Draw(User, RunOption, BaseDetail);

                case "securesoftware":
                    return InitialSoftwareSecure.Draw(User, RunOption, BaseDetail);

                // With no matching sub-action, it shows a menu whose four buttons link back into
                // this same switch.
                default:
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem ActionLayout = Page.Items.Add("ActionLayout", LayoutElementType.VerticalFlexLayout);
                        ActionLayout.Items = new AdvObjectItems();

                        AdvObjectItem Title = ActionLayout.Items.Add("Title", ComponentType.Label);
                        Title.Title = new AdvObjectPart(User.Title(Titles.ApplicationPart));
                        Title.Value = new ActionResult("Application initial");

                        AdvObjectItem Buttons = ActionLayout.Items.Add("Buttons", ComponentType.Container);
                        Buttons.Items = new AdvObjectItems();

                        AdvObjectItem button = Buttons.Items.Add("object", SystemElementType.Button);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/SimpleSite/");
                        // These titles are fixed English strings and are not looked up through
                        // User.Title, unlike the labels elsewhere in this file.
                        button.Title = new AdvObjectPart("Web Site Simple");
                        button.Image = User.CreateIcon(RunOption, "/object/object.png");

                        button = Buttons.Items.Add("object", SystemElementType.Button);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/SecureSite/");
                        button.Title = new AdvObjectPart("Web Site Secure");
                        button.Image = User.CreateIcon(RunOption, "/object/object.png");

                        button = Buttons.Items.Add("setting", SystemElementType.Button);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/SimpleSoftware/");
                        button.Title = new AdvObjectPart("Web Application Simple");
                        button.Image = User.CreateIcon(RunOption, "/object/setting.png");

                        button = Buttons.Items.Add("object", SystemElementType.Button);
                        button.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/SecureSoftware/");
                        button.Title = new AdvObjectPart("Web Application Secure");
                        button.Image = User.CreateIcon(RunOption, "/object/object.png");

                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                        {
                            PageLinks.Items = new AdvObjectItems();

                            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.GeneralButton);
                            // Here Back always targets the parent of BaseUrl. The _Source check
                            // used in Draw is not applied.
                            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                            Back.Title = new AdvObjectPart(((UserBase)User).Language.GetString("Back"));
                            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                            // The title and the "Object" argument are the same ones InitialObject
                            // passes, so this page is labelled like the object page.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageApplicationInitialObject), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Object", "", "", PageLinks, BaseDetail);
                        }
                    }
            }
        }

        /// <summary>
        /// Runs on every request to this action. It registers an object record for each qualifying
        /// action that has none, then lists every qualifying action with its status. A second visit
        /// therefore reports "Exist" for entries created on the first visit, provided those saves
        /// succeeded.
        /// </summary>
        private static ActionResult InitialObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            ActionList List = new ActionList();
            foreach (ActionItem a in Application.Actions)
            {
                // Array.IndexOf returns -1 when the value is absent, so an entry is kept only when
                // its ActType holds both Show and Result. For example, an entry with only {Show}
                // is skipped.
                if ((Array.IndexOf(a.ActType, ActionType.Show) >= 0) && (Array.IndexOf(a.ActType, ActionType.Result) >= 0))
                {
                    // The platform is set on the item returned by List.Add, marking which source
                    // collection it came from. That value later fills the Platform column and
                    // becomes the new object's platform.
                    ActionItem y = List.Add(a);
                    y.Platform = ObjectPlatform.PortalApplication;
                }
            }

            // The same Show-and-Result filter is applied to web services. An action present in
            // more than one collection yields one row per collection.
            foreach (ActionItem a in Application.WebServices)
            {
                if ((Array.IndexOf(a.ActType, ActionType.Show) >= 0) && (Array.IndexOf(a.ActType, ActionType.Result) >= 0))
                {
                    ActionItem y = List.Add(a);
                    y.Platform = ObjectPlatform.WebService;
                }
            }

            foreach (ActionItem a in Application.WebApps)
            {
                if ((Array.IndexOf(a.ActType, ActionType.Show) >= 0) && (Array.IndexOf(a.ActType, ActionType.Result) >= 0))
                {
                    ActionItem y = List.Add(a);
                    y.Platform = ObjectPlatform.WebApplication;
                }
            }

            using (AdvData List2 = new AdvData())
            {
                // Each collected action produces exactly one row, with the keys Name, Platform,
                // Status and Object.
                foreach (ActionItem Lists in List)
                {
                    AdvDataRow Value = new AdvDataRow();
                    Value.Add("Name", Lists.ActName);
                    Value.Add("Platform", Lists.Platform.ToString());

                    ActionMessage str;
                    // The lookup uses the action's program and action name. Any id of zero or less
                    // is treated as not registered.
                    int ActId = ObjectHandler.GetId(User, RunOption, Lists.ActProgram, Lists.ActAction, out str);
                    if (ActId <= 0)
                    {
                        // Builds the new object record from the action's data. Its name is the
                        // action name, not the display name.
                        using (AdvObject OV = new AdvObject())
                        {
                            OV.ProgramId = Platform.PlatformId;
                            OV.ObjectParent = 0; //Parent --> Folder
                            OV.ObjectName = Lists.ActAction;
                            OV.ObjectCode = Code.GetGuid(0, "");
                            OV.ObjectTitle = new AdvObjectPart(Lists.ActTitle);
                            OV.ObjectPlatform = Lists.Platform;

                            OV.ObjectType = -1; //Web Action default
                            OV.ObjectCategory = 0; //Action

                            OV.ObjectModel = 0; //Show default
                            OV.ObjectThemes = 0; // show default
                            // Portal application actions are created hidden. Web services and web
                            // applications leave ObjectHidden at whatever AdvObject sets by
                            // default.
                            if(Lists.Platform == ObjectPlatform.PortalApplication)
                            {
                                OV.ObjectHidden = true;
                            }
                            // Only a Successful result replaces ActId with the new id. On any
                            // other result ActId keeps the lookup's value of zero or less, yet the
                            // row is still marked "New".
                            SqlResult SQr = ObjectHandler.SaveObject(User, RunOption, OV, true);
                            if (SQr.ResultType == ResultType.Successful)
                            {
                                ActId = (int)SQr.ResultId;
                            }
                        }
                        Value.Add("Status", "New");
                    }
                    else
                    {
                        Value.Add("Status", "Exist");
                    }
                    // The Object column shows the found id, the newly created id, or the failed
                    // lookup value.
                    Value.Add("Object", ActId);
                    List2.Table.Add(Value);
                }

                List2.SqlResult = new SqlResult(ResultType.Successful, "");


                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                {
                    Page.Items = new AdvObjectItems();


                    // Each column item is named with the same string as a row key, pairing every
                    // column with the field of that name in List2.
                    AdvObjectItem Table = Page.Items.Add("Name", ComponentType.Table);
                    Table.Items = new AdvObjectItems();
                    Table.Data = List2;

                    AdvObjectItem column = Table.Items.Add("Name", ComponentType.Label);
                    column.Title = new AdvObjectPart(User.Title(Titles.Name));

                    column = Table.Items.Add("Platform", ComponentType.Label);
                    column.Title = new AdvObjectPart(User.Title(Titles.stringPlatform));

                    column = Table.Items.Add("Status", ComponentType.Label);
                    column.Title = new AdvObjectPart(User.Title(Titles.stringStatus));

                    column = Table.Items.Add("Object", ComponentType.Label);
                    column.Title = new AdvObjectPart(User.Title(Titles.ManageApplicationInitialObject));


                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.GeneralButton);
                        // Back leads to the parent of BaseUrl, so it skips the menu this page was
                        // reached from.
                        Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        Back.Title = new AdvObjectPart(((UserBase)User).Language.GetString("Back"));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageApplicationInitialObject), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Object", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Any request routed to "report" lands here, whatever follows the report prefix. The page
        /// has no items, so only the title and the Back link appear.
        /// </summary>
        private static ActionResult InitialReport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();

                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.GeneralButton);
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    Back.Title = new AdvObjectPart(((UserBase)User).Language.GetString("Back"));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // Title and tab argument repeat those of the object page, so this page is
                    // labelled the same.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageApplicationInitialObject), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Object", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }
}
