/*
 * Serves the program selection page for signed-in users, and activates a program when the request
 * names one. Draw lowercases the action type taken from the request against /user/program/. The
 * reserved name platform activates program 0. Any other name is looked up in the user's programs;
 * if found, the program is activated and the login is checked before the request goes on to a
 * redirect target or the default app page. With no match, the programs become an AdvData table
 * rendered through a group designer page or a built-in icon menu. Users without a positive UserId
 * are redirected to the web app root.
 */
using System;
using System.Drawing;
using System.Linq;

using Microsoft.Extensions.Primitives;




internal static class AppProgram
    {
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
        if (User.UserId > 0)
            {
            //Start
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, Application.DefaultWebAppUrl + "/user/program/").ToLower();

            if (string.IsNullOrEmpty(ActionType) == false)
                {
                // "platform" is reserved: it skips the program lookup and passes ProgramId 0 to
                // SetProgram, and the admin-only Platform row below links to it.
                if (ActionType == "platform")
                    {              
                    ActionMessage objActionMessage;
                    // Unlike the named-program branch, no CheckLogin step follows a successful
                    // switch here.
                    if (User.SetProgram(RunOption, User.UserId, User.ParentId, 0, out objActionMessage))
                        {
                        if (BaseDetail.IsNullOrEmpty("redirect") == false)
                            {
                            return Application.RunApp(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
                            }
                        else
                            {
                            return UserControl.DefaultAppPage(User, RunOption, BaseDetail);
                            }
                        }
                    else
                        {
                        //Cannot authorize for program !  Please select a program from the list.
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Message(Messages.PleaseSelectProgram), objActionMessage.Note.ToString(), "", "", "");
                        }
                    }
                else
                    {
                    // Any other key must match one of this user's programs; an unknown key is not
                    // an error and drops through to the selection list.
                    ProgramBase objProgramBase = User.Programs(RunOption)[ActionType];
                    if (objProgramBase != null)
                        {
                        ActionMessage objActionMessage;
                        if (User.SetProgram(RunOption, User.UserId, User.ParentId, objProgramBase.ProgramId, out objActionMessage))
                            {
                            // Once the program is set, a login that CheckLogin rejects is sent to
                            // /user/verify/ instead of the redirect target or default page.
                            if (User.CheckLogin() == false)
                                {
                                string loginUrl = Application.DefaultWebAppUrl + "/user/verify/";
                                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, loginUrl, BaseDetail);
                                }
                            else
                                {
                                // A non-empty redirect value is run with the same details;
                                // otherwise the user lands on the default app page.
                                if (BaseDetail.IsNullOrEmpty("redirect") == false)
                                    {
                                    return Application.Run(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
                                    }
                                else
                                    {
                                    return UserControl.DefaultAppPage(User, RunOption, BaseDetail);
                                    }
                                }
                            }
                        else
                            {
                            //Cannot authorize for program !  Please select a program from the list.
                            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Message(Messages.PleaseSelectProgram), objActionMessage.Note.ToString(), "", "", "");
                            }
                        }
                    }
                }



            // A null program collection is logged as a warning under the SelectProgram title and
            // returned as a NotValid result carrying the fetch error text, before any page is
            // built.
            if (User.Programs(RunOption) == null)
                {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "", Application.Title(Titles.SelectProgram), Application.Message(Messages.ErrorInProgramFetch));
                //Error In Program Fetch
                return new ActionResult(User.Message(Messages.ErrorInProgramFetch), ResultType.NotValid);
                }



            // One row per program; the table is disposed once the chosen page has been produced
            // from it.
            using (AdvData Data = User.Programs(RunOption).ToData(User, RunOption))
                {
                // Admins get a Platform row with ProgramId 0 and schema Default; its link ends in
                // /user/program/Platform/, which lowercases to the reserved "platform" key above.
                if (User.IsAdminGroup == true)
                    {
                    AdvDataRow dataRow = new AdvDataRow();
                    dataRow.Add("ProgramId", 0);
                    dataRow.Add("ProgramName", "Platform");
                    dataRow.Add("ProgramTitle", User.Title(Titles.Platform));
                    dataRow.Add("ProgramIcon", User.GetIcon(RunOption, "/object/Platform.png"));
                    dataRow.Add("ProgramSchema", "Default");
                    Data.Table.Add(dataRow);
                    }

                AdvGroup objAdvGroup = User.GetGroup(RunOption);
                // The group's designer page is used only when it is configured, non-empty and
                // accepted by CheckObject; otherwise the built-in menu is built.
                if (objAdvGroup != null && objAdvGroup.Default != null && string.IsNullOrEmpty(objAdvGroup.Default.DefaultAppProgramPage) == false && Application.CheckObject(User, RunOption, objAdvGroup.Default.DefaultAppProgramPage) == true)
                    {
                    using (ActionResult object_DesignResult = Application.OpenObject(User, RunOption, objAdvGroup.Default.DefaultAppProgramPage, false, BaseDetail))
                        {
                        if (object_DesignResult.ResultType == ResultType.Success)
                            {
                            RunOption.Page.Header.SetTitle(User.Title(Titles.SelectProgram));
                            RunOption.Page.Header.Url = Application.DefaultWebAppUrl + "/user/Program/";

                            using (Ultra objUltra = new Ultra(object_DesignResult.ToString()))
                                {
                                return objUltra.ParserHtml(User, RunOption, Data, BaseDetail);
                                }
                            }
                        else
                            {
                            // A designer page that passed the checks but fails to open yields an
                            // error note, with no fallback to the built-in menu.
                            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.SelectProgram, Messages.ErrorInParser, Suggestions.CallWithSupport, "", "");
                            }
                        }
                    }
                else
                    {
                    using (AdvObjectItem pageItem = new AdvObjectItem("Page", ComponentType.Division))
                        {
                        pageItem.Items = new AdvObjectItems();
                        // sp-r and sp-rtl are both added only for right-to-left languages;
                        // left-to-right pages get no class on the outer division.
                        if (User.Language.IsRightToLeft == true)
                            {
                            pageItem.Class.Append("sp-r sp-rtl");
                            }
                        //Banner
                        AdvObjectItem banner = pageItem.Items.Add("Banner", ComponentType.Banner, HtmlBannerType.Banner);
                        banner.Items = new AdvObjectItems();
                        // The 12 banner columns split as 6 for the profile and 6 for the clock.
                        banner.AddAttribute(ItemAttribute.ColCount, "12");
                        banner.AddAttribute(ItemAttribute.ClassContainer, "sp-py-12 sp-bg-context");

                        //Profile
                        AdvObjectItem item = banner.Items.Add("Profile", SystemElementType.Profile);
                        item.AddAttribute(ItemAttribute.ColCount, "6");

                        //Clock
                        AdvObjectItem item1 = banner.Items.Add("Clock",ComponentType.Clock);
                        item1.AddAttribute(ItemAttribute.ColCount, "6");

                        //Footer
                        AdvObjectItem footer = pageItem.Items.Add("Footer", ComponentType.Banner);
                        footer.Items = new AdvObjectItems();
                        footer.AddAttribute(ItemAttribute.ColCount, "12");
                        footer.AddAttribute(ItemAttribute.ClassContainer, "sp-px-12 sp-auto");

                        //Programes
                        AdvObjectItem section = footer.Items.Add("Selector", ComponentType.Section);
                        section.Items = new AdvObjectItems();
                        section.Class.Append("sp-smart-menu");
                        // The section is bound to the program table, and [ProgramName],
                        // [ProgramTitle] and [ProgramIcon] below name its columns; for example,
                        // the admin row supplies the Platform title and a link ending in
                        // /user/program/Platform/.
                        section.Data = Data;

                        //Program
                        AdvObjectItem item2 = section.Items.Add("Item", ComponentType.Division);
                        item2.Items = new AdvObjectItems();
                        item2.Class.Append("sp-smart-menu-item");
                        // The tile, icon and label all link back to this handler with the row's
                        // ProgramName, which becomes the lookup key on the next request.
                        item2.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/program/[ProgramName]/");
                        item2.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                        //Icon
                        AdvObjectItem item2_Image = item2.Items.AddByDivision("Icon",ComponentType.Icon, "sp-smart-menu-detail");
                        // The icon column is used as it stands, whereas the business menu wraps
                        // its logo column in image(...).
                        item2_Image.Image = new AdvObjectImage("[ProgramIcon]");
                        item2_Image.Title = new AdvObjectPart("[ProgramTitle]");
                        item2_Image.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/program/[ProgramName]/");
                        item2_Image.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                        item2_Image.Class.Append("sp-icon-xlarge");

                        //Label
                        AdvObjectItem item2_Title = item2.Items.AddByDivision("Label",ComponentType.Label, "sp-smart-menu-detail");
                        item2_Title.Title = new AdvObjectPart("[ProgramTitle]");
                        item2_Title.Value = new ActionResult("[ProgramTitle]");
                        item2_Title.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/program/[ProgramName]/");
                        item2_Title.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());

                        RunOption.Page.Header.SetTitle(User.Title(Titles.SelectProgram));
                        RunOption.Page.Header.Url = Application.DefaultWebAppUrl + "/user/program/";
                        // The platform theme is set only here; the designer-page branch keeps the
                        // current theme.
                        RunOption.ThemesType = ThemesType.PlatformThemes;

                        return ElementCompiler.Compile(User, RunOption, pageItem, RunOption.DrawOption, null, BaseDetail);
                        }
                    }
                }
            }
        else
            {
            // Requests without a signed-in user get a please-wait redirect to the web app root.
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Application.DefaultWebAppUrl, BaseDetail);
            }
        }
    }
