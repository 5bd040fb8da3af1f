/*
 * Lets the user switch to another group, or shows a chooser when no group is named. A named group
 * is looked up in the user's groups and its default program is resolved; User.SetBegin then makes
 * both current before a redirect page is returned. Failures are reported as a page note for page
 * and desktop requests, as a bare message for other requests, and as a logged prolog when the
 * group itself can't be found. ShowGroups renders the chooser from a theme template when one
 * exists, or else builds a layout of its own.
 */
using System;
using System.Data;



namespace SmartPlatform
{
    internal static class AccountGroup
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The action word, read relative to the group address, is taken as the group name. An
            // empty name means none was chosen and leads to the chooser.
            string GroupName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/group/"));
            if (!string.IsNullOrEmpty(GroupName))
            {
                // In debug mode each attempt is logged with the requested name, before it is known
                // whether the group exists.
                if (RunOption.IsDebugMode())
                {
                    Application.Savelog(User, RunOption,  LogType.Change,  ResultType.OK, "", "Change Group", GroupName);
                }

                UserGroups Groups = User.Groups(RunOption);
                if (Groups != null)
                {

                    UserGroup SelectGroup = Groups[GroupName];
                    if (SelectGroup != null)
                    {
                        ActionMessage ActionMessage;
                        // The default program is resolved for the chosen group, with the user's
                        // current ProgramId passed in. A null result carries its reason in
                        // ActionMessage.
                        ProgramBase DefaultProgram = UserHandler.GetDefaultProgram(User, RunOption, SelectGroup,User.ProgramId, out ActionMessage);
                        if (DefaultProgram == null)
                        {
                            // ActType None and DesktopApp get a full error note; other act types
                            // get only the message text.
                            if (RunOption.ActType == ActType.None || RunOption.ActType == ActType.DesktopApp)
                            {
                                return UltraPage.ShowNote(User, RunOption,  ResultType.Error, Titles.SetGroup, ActionMessage.Message, Suggestions.PleaseControlData);
                            }
                            else
                            {
                                return new ActionResult(User.Message(ActionMessage.Message));
                            }
                        }
                        // SetBegin applies the program and the group together, and only on success
                        // does the user get the redirect page.
                        if (User.SetBegin(RunOption, DefaultProgram, SelectGroup, out ActionMessage NewActionMessage))
                        {
                            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, "", BaseDetail);
                        }
                        else
                        {
                            if (RunOption.ActType == ActType.None || RunOption.ActType == ActType.DesktopApp)
                            {
                                return UltraPage.ShowNote(User, RunOption,  ResultType.Error, Titles.SetGroup, NewActionMessage.Message, Suggestions.PleaseControlData);
                            }
                            else
                            {
                                return new ActionResult(User.Message(NewActionMessage.Message));
                            }
                        }


                    }
                    else
                    {
                        // An unknown group name and a missing group list give the same logged
                        // result. The log detail holds the user id and the requested name, e.g.
                        // "Can not Set User Group UserId:5 Select Group:sales".
                        return Application.ShowProlog(User, RunOption, LogType.Change, ResultType.ErrorLogin, Application.Title(Titles.Group), User.Message(Messages.ErrorInGetUserGroup), "Can not Set User Group UserId:" + User.UserId + " Select Group:" + GroupName);
                    }
                }
                else
                {
                    return Application.ShowProlog(User, RunOption,  LogType.Change, ResultType.ErrorLogin, Application.Title(Titles.Group), User.Message(Messages.ErrorInGetUserGroup), "Can not Set User Group UserId:" + User.UserId + " Select Group:" + GroupName);
                }
            }
            else
            {
                return new ActionResult(ShowGroups(User, RunOption, "",null, BaseDetail.GetList()));
            }
        }
        /// <summary>
        /// Renders the group chooser, either from the theme's UserGroup.htm filled with User.Groups
        /// or from the layout built below.
        /// </summary>
        public static FunctionResult ShowGroups(AdvUser User, RunOption RunOption, string ShortCode, AdvDataRow DataRow, JsonList BaseDetail)
        {
            string FileName = User.Themes(RunOption, RunOption.ThemesType) + "/Pages/UserGroup.htm";
            if (Application.Files.Exists(User, RunOption, FileName))
            {
                using (ActionResult File = Application.OpenFile(User, RunOption, PlatformObject.UserGroup, FileName, BaseDetail))
                {
                    using (Ultra Compiler = new Ultra(File.ToString(), null))
                    {
                        using (AdvData Data = User.Groups(RunOption).ToData(User, RunOption))
                        {

                            return new FunctionResult(Compiler.Compile(User, RunOption, Data, null, BaseDetail));
                        }
                    }
                }
            }
            else
            {
                // The fallback layout has a banner row with profile and clock at 6 of 12 columns
                // each, then a footer whose selector lists the groups.
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-r");
                    // Right-to-left languages add sp-rtl next to sp-r.
                    if(User.Language.IsRightToLeft)
                    {
                        Page.Class.Append("sp-rtl");
                    }
                    AdvObjectItem Banner = Page.Items.Add("Banner", ComponentType.Banner);
                    Banner.Items = new AdvObjectItems();
                    Banner.AddAttribute(ItemAttribute.ColCount, "12");
                    Banner.AddAttribute(ItemAttribute.ClassContainer, "sp-py-12 sp-bg-context");

                    Banner.Items.Add("Profile", SystemElementType.Profile).AddAttribute(ItemAttribute.ColCount, "6");
                    Banner.Items.Add("Clock", ComponentType.Clock).AddAttribute(ItemAttribute.ColCount, "6");

                    AdvObjectItem Footer = Page.Items.Add("Footer", ComponentType.Banner);
                    Footer.Items = new AdvObjectItems();
                    Footer.AddAttribute(ItemAttribute.ColCount, "12");
                    Footer.AddAttribute(ItemAttribute.ClassContainer, "sp-px-12 sp-auto");


                    AdvObjectItem Selector = Footer.Items.Add("Selector", ComponentType.Section);
                    Selector.Items = new AdvObjectItems();
                    Selector.Class.Append("sp-smart-menu");
                    // The selector's rows come from UserHandler.GetGroups, whereas the template
                    // path uses User.Groups.
                    Selector.Data = UserHandler.GetGroups(User, RunOption).ToData(User, RunOption);
                    AdvObjectItem Item = Selector.Items.Add("Item", ComponentType.Division);
                    Item.Items = new AdvObjectItems();
                    Item.Class.Append("sp-smart-menu-item");
                    Item.Action = new ActionResult("/user/group/[GroupName]/");
                    Item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                    AdvObjectItem Icon = Item.Items.AddByDivision("Icon", ComponentType.Icon, "sp-smart-menu-detail");
                    Icon.Image = new AdvObjectImage("[image(GroupLogo)]");
                    Icon.Title = new AdvObjectPart("[GroupTitle]");
                    Icon.Action = new ActionResult("/user/group/[GroupName]/");
                    Icon.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                    Icon.Class.Append("sp-icon-xlarge");

                    AdvObjectItem Label = Item.Items.AddByDivision("Label", ComponentType.Label, "sp-smart-menu-detail");
                    Label.Title = new AdvObjectPart("[GroupTitle]");
                    Label.Value =new ActionResult("[GroupTitle]");
                    Label.Action = new ActionResult("/user/group/[GroupName]/");
                    Label.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self.ToString());
                    // The header and PlatformThemes are set on RunOption before compiling, so
                    // ElementCompiler sees them. This branch switches to platform themes, while
                    // the template path keeps the current ones.
                    RunOption.Page.Header.SetTitle(User.Title(Titles.SelectBusiness));
                    RunOption.Page.Header.Url = ("/user/group/");
                    RunOption.ThemesType = ThemesType.PlatformThemes;

                    return new FunctionResult(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, DataRow,BaseDetail));
                }
            }
        }
    }
}
