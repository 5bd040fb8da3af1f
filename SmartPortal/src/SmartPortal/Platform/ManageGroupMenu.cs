/*
 * Handles the admin pages under the group menu path, where a user group's menus are listed, viewed
 * by menu type, edited, inserted, saved and deleted. Draw works out the program id and the
 * platform, asks Code.GetActionType for the action, and hands the request to one of the private
 * builders. When the user has no current program, the program id comes from a "ProgramId" request
 * parameter. If there is no such parameter, Draw returns a program picker or a warning instead.
 * Every link built here carries ProgramId, GroupId and Platform through CreateUrl, so the next
 * request can rebuild the same context. The static BaseUrl is the only field, and every method
 * reads it.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using SmartPlatform;

using System.Data;


namespace SmartPortal.Platform
{
    public static class ManageGroupMenu
    {
        /// <summary>
        /// Root path for every link, form action and page path built here. The menu-type views
        /// append a type segment to it, and the top-level pages send their Back button to
        /// UltraUrl.ParentUrl of it.
        /// </summary>
        static string BaseUrl = "/admin/group/menu/";

        /// <summary>
        /// Returns whatever the chosen branch produces: a full page, a JavaScript notice, or a
        /// plain message result. Group supplies the GroupId used in every URL and in saved records.
        /// BaseDetail holds the request parameters.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UserGroup Group, Parameters BaseDetail)
        {
            // A zero program id means the user has no current program for this run. The block
            // below then tries the request parameters instead.
            int programid = User.Program(RunOption).ProgramId;

            if (programid == 0)
            {
                // Without a ProgramId parameter, the View and main act types get a program picker.
                // Its links carry the GroupId, so picking a program comes back here with a
                // ProgramId. Every other act type only gets a warning notice asking for a program.
                if (BaseDetail.IsNullOrEmpty("ProgramId"))
                {
                    if (RunOption.ActType == ActType.View || RunOption.ActType == ActType.main)
                    {
                        using (AdvObjectItem back = new AdvObjectItem("PageLinks", ComponentType.members))
                        {
                            back.Items = new AdvObjectItems();
                            AdvObjectItem goback = back.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                            goback.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                            goback.Title = new AdvObjectPart(User.Title(Titles.GoBack));
                            goback.Image = User.CreateIcon(RunOption, "/object/back.png");

                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Menu), global::Platform.SelectProgram(User, RunOption, BaseUrl + "/?GroupId=" + Group.GroupId, BaseDetail.GetList()), "Menu", "", "", back, BaseDetail);
                        }
                    }
                    else
                    {
                        return JavaScript.ShowNotice(User, LogType.WARN, Titles.MenuManagement, Messages.SelectProgram, "", "");
                    }
                }
                else
                {
                    int id;
                    // If ProgramId is present but does not parse as an int, programid stays 0 and
                    // dispatch goes on with program 0.
                    if (int.TryParse(BaseDetail["ProgramId"].ToString(), out id))
                    {
                        programid = id;
                    }
                }
            }

            // Platform starts as Web. "Platform", the name written by CreateUrl into links, is
            // checked first. "MenuPlatform", the hidden field posted by FormMenu, is checked
            // second. Both are converted with Code.ToEnum, with Web passed as the fallback value.
            PlatformType platformType = PlatformType.Web;

            if (BaseDetail["Platform"] != null && int.TryParse(BaseDetail["Platform"].ToString(), out int platform))
            {
                platformType = Code.ToEnum(platform, PlatformType.Web);
            }
            else if (BaseDetail["MenuPlatform"] != null && int.TryParse(BaseDetail["MenuPlatform"].ToString(), out int menuPlatform))
            {
                platformType = Code.ToEnum(menuPlatform, PlatformType.Web);
            }

            // An empty action opens the overview. "insert" and "save" need no menu id, and the
            // four menu-type names open the per-type view. Every other action needs a UserMenuId.
            string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

            switch (action)
            {
                case "":
                    return ShowMenu(User, RunOption, BaseDetail, Group, programid, platformType);

                case "insert":
                    return InsertMenu(User, RunOption, BaseDetail, Group, programid, platformType);

                case "save":
                    return SaveMenu(User, RunOption, BaseDetail, Group, programid, platformType);

                // "main", "quick", "profile" and "application" all fall through to Show. Show
                // calls GetActionType again and maps the result to a MenuType through ToMenuType.
                case "main":

                case "quick":

                case "profile":

                case "application":

                    return Show(User, RunOption, BaseDetail, Group, programid, platformType);

                default:
                    // The remaining actions work on one existing menu row, so they need a
                    // UserMenuId that parses as an int. If it is missing or not numeric, a warning
                    // is logged through ShowProlog and FillInCurrect is returned.
                    if (BaseDetail["UserMenuId"] != null && int.TryParse(BaseDetail["UserMenuId"].ToString(), out int MenuId))
                    {
                        // GetActionType is called again with the same inputs. Only "edit" and
                        // "delete" are accepted here, and any other action gets ActionInvalid.
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case "edit":
                                return EditMenu(User, RunOption, BaseDetail, Group, programid, platformType, MenuId);

                            case "delete":
                                return DeleteMenu(User, RunOption, BaseDetail, Group, programid, platformType, MenuId);

                            default:
                                return new ActionResult(User.Message(Messages.ActionInvalid));
                        }
                    }
                    else
                    {
                        Application.ShowProlog(User, RunOption, LogType.WARN, ResultType.Invalid, Titles.DataBase, Messages.FillInCurrect, "UserMenuId");

                        return new ActionResult(User.Message(Messages.FillInCurrect));
                    }
            }
        }

        #region menu

        /// <summary>
        /// Builds the query string that keeps the context across requests. The platform is written
        /// as its integer value. For example, program 3, group 12 and a platform whose value is 1
        /// give "?ProgramId=3&amp;GroupId=12&amp;Platform=1". Draw reads these three values back.
        /// </summary>
        private static string CreateUrl(int ProgramId, long GroupId, PlatformType Platform)
        {
            return "?ProgramId=" + ProgramId + "&GroupId=" + GroupId + "&Platform=" + ((int)Platform).ToString();
        }

        /// <summary>
        /// Lower-cases the action before matching, so "Application" and "application" map alike.
        /// Anything not recognised, "quick" included, becomes QuickMenu. Only four values can come
        /// out, and each has a case in Show.
        /// </summary>
        private static MenuType ToMenuType(string Action)
        {
            switch (Action.ToLower())
            {
                case "main": return MenuType.MainMenu;
                case "profile": return MenuType.ProfileMenu;
                case "application": return MenuType.ApplicationMenu;
                default: return MenuType.QuickMenu;
            }
        }

        /// <summary>
        /// Does the reverse of ToMenuType, turning a menu type back into its path segment.
        /// DeleteMenu uses it to return to the list the deleted row came from. Any value other than
        /// the three named types gives "quick".
        /// </summary>
        private static string MenuPath(MenuType Menu)
        {
            switch (Menu)
            {
                case MenuType.MainMenu: return "main";
                case MenuType.ProfileMenu: return "profile";
                case MenuType.ApplicationMenu: return "application";
                default: return "quick";
            }
        }

        /// <summary>
        /// Loads the group's menu rows for the program, platform and menu type, then picks a layout
        /// for that type. The result is wrapped in a page with three buttons: Back, a suggest-menu
        /// wizard and a reset.
        /// </summary>
        private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserGroup Group, int ProgramId, PlatformType Platform)
        {
            using (AdvObjectItem BackLinks = new AdvObjectItem("PageLinks", ComponentType.members))
            {
                MenuType Menu = ToMenuType(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl));

                using (AdvData Data = UserMenuHandler.LoadMenu(User, RunOption, ProgramId, Group.GroupId, 0, Platform, Menu))
                {
                    // This starting value is always replaced, because ToMenuType yields only the
                    // four types handled by the switch below.
                    ActionResult MenuResult = new ActionResult(ResultType.Normal);

                    switch (Menu)
                    {
                        case MenuType.QuickMenu:
                            MenuResult = QuickMenu(User, RunOption, Platform, ProgramId, Group.GroupId, Data, BaseDetail);
                            break;

                        case MenuType.MainMenu:
                            MenuResult = MainMenu(User, RunOption, Platform, ProgramId, Group.GroupId, Data, BaseDetail);
                            break;

                        case MenuType.ProfileMenu:
                            MenuResult = ProfileMenu(User, RunOption, Platform, ProgramId, Group.GroupId, Data, BaseDetail);
                            break;

                        case MenuType.ApplicationMenu:
                            MenuResult = ApplicationMenu(User, RunOption, Platform, ProgramId, Group.GroupId, Data, BaseDetail);
                            break;
                    }

                    BackLinks.Items = new AdvObjectItems();
                    AdvObjectItem goback = BackLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    // Back goes to the overview with the same program, group and platform query,
                    // so the user returns to the same context.
                    goback.Action = User.CreateUrl(RunOption, BaseUrl + CreateUrl(ProgramId, Group.GroupId, Platform));
                    goback.Title = new AdvObjectPart(User.Title(Titles.GoBack));
                    goback.Image = User.CreateIcon(RunOption, "/object/back.png");

                    AdvObjectItem newrec = BackLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    // The wizard link, and the reset link below it, put the enum name in the path
                    // (such as "MainMenu") rather than the lower-case segment. Both open in a
                    // dialog.
                    newrec.Action = User.CreateUrl(RunOption, BaseUrl, "/wizard/" + Menu.ToString() + "/" + CreateUrl(ProgramId, Group.GroupId, Platform));
                    newrec.Title = new AdvObjectPart(User.Title(Titles.SuggestMenu));
                    newrec.Image = new AdvObjectImage("wizard.png");
                    newrec.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Dialog);

                    AdvObjectItem reset = BackLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    reset.Action = User.CreateUrl(RunOption, BaseUrl, "/reset/" + Menu.ToString() + "/" + CreateUrl(ProgramId, Group.GroupId, Platform));
                    reset.Title = new AdvObjectPart(User.Title(Titles.Reset));
                    reset.Image = new AdvObjectImage("Reset.png");
                    reset.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Dialog);

                    // The page path is BaseUrl plus the enum name plus "/". The title key is the
                    // upper-cased enum name followed by "Menu". For example, MainMenu gives the
                    // key "MAINMENUMenu".
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + Menu.ToString() + "/", User.Language.GetString((Menu.ToString().ToUpperInvariant()) + "Menu"), MenuResult, "Menu", "", "", BackLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Draws the quick menu as a flat, single-layer list. MenuUrl adds the integer MenuType, so
        /// links from the list keep the type. DeleteQuery is handed to MenuCompiler with a literal
        /// [UserMenuId] token.
        /// </summary>
        private static ActionResult QuickMenu(AdvUser User, RunOption RunOption, PlatformType PlatformId, int ProgramId, long GroupId, AdvData Data, Parameters BaseDetail)
        {
            string MenuUrl = CreateUrl(ProgramId, GroupId, PlatformId) + "&MenuType=" + ((int)MenuType.QuickMenu).ToString();
            string DeleteQuery = "&UserMenuId=[UserMenuId]";

            return MenuCompiler.DrawOneLayer(User, RunOption, BaseUrl, MenuUrl, DeleteQuery, Data, BaseDetail.GetList());
        }

        /// <summary>
        /// Draws the main menu as a nested list through DrawMultiLayer. "UserMenuId" is passed as
        /// the column name that DrawMultiLayer receives for building the layers.
        /// </summary>
        private static ActionResult MainMenu(AdvUser User, RunOption RunOption, PlatformType PlatformId, int ProgramId, long GroupId, AdvData Data, Parameters BaseDetail)
        {
            string MenuUrl = CreateUrl(ProgramId, GroupId, PlatformId) + "&MenuType=" + ((int)MenuType.MainMenu).ToString();
            string DeleteQuery = "&UserMenuId=[UserMenuId]";

            return MenuCompiler.DrawMultiLayer(User, RunOption, BaseUrl, MenuUrl, DeleteQuery, Data, "UserMenuId", BaseDetail.GetList());
        }

        /// <summary>
        /// Draws the profile menu the same way as the quick menu, as a single-layer list. Only the
        /// MenuType value in the link differs.
        /// </summary>
        private static ActionResult ProfileMenu(AdvUser User, RunOption RunOption, PlatformType PlatformId, int ProgramId, long GroupId, AdvData Data, Parameters BaseDetail)
        {
            string MenuUrl = CreateUrl(ProgramId, GroupId, PlatformId) + "&MenuType=" + ((int)MenuType.ProfileMenu).ToString();
            string DeleteQuery = "&UserMenuId=[UserMenuId]";

            return MenuCompiler.DrawOneLayer(User, RunOption, BaseUrl, MenuUrl, DeleteQuery, Data, BaseDetail.GetList());
        }

        /// <summary>
        /// Draws the application menu through DrawTwoLayer. Apart from the MenuType value, it gets
        /// the same URL and delete query as the other menu types.
        /// </summary>
        private static ActionResult ApplicationMenu(AdvUser User, RunOption RunOption, PlatformType PlatformId, int ProgramId, long GroupId, AdvData Data, Parameters BaseDetail)
        {
            string MenuUrl = CreateUrl(ProgramId, GroupId, PlatformId) + "&MenuType=" + ((int)MenuType.ApplicationMenu).ToString();
            string DeleteQuery = "&UserMenuId=[UserMenuId]";

            return MenuCompiler.DrawTwoLayer(User, RunOption, BaseUrl, MenuUrl, DeleteQuery, Data, BaseDetail.GetList());
        }

        /// <summary>
        /// Builds the edit form for one menu item. EditMenu uses it for a stored record and
        /// InsertMenu uses it for a new, mostly blank one. Hidden fields post back the ids, so
        /// SaveMenu can rebuild a UserMenuItem from the request. Submit posts "/Save/" in a dialog,
        /// and the reply is bound to divMenuMessage.
        /// </summary>
        private static ActionResult FormMenu(AdvUser User, RunOption RunOption, UserMenuItem Menu)
        {
            using (AdvObjectItem pagecontent = new AdvObjectItem("Page", ComponentType.Html))
            {
                pagecontent.Items = new AdvObjectItems();

                AdvObjectItem box = pagecontent.Items.Add("Form", ComponentType.Form);
                box.Items = new AdvObjectItems();

                box.Action = User.CreateUrl(RunOption, BaseUrl);
                box.Class.Append(PlatformClass.Form);

                // The posted UserMenuId tells SaveMenu which row the form is for. A new item posts
                // whatever value a fresh UserMenuItem holds.
                AdvObjectItem usermenuid = box.Items.Add("UserMenuId", ComponentType.Hidden);
                usermenuid.Value = new ActionResult(Menu.UserMenuId.ToString());

                AdvObjectItem groupid = box.Items.Add("GroupId", ComponentType.Hidden);
                // The GroupId field is filled from Menu.UserId, because SaveMenu and InsertMenu
                // store the group id in UserId.
                groupid.Value = new ActionResult(Menu.UserId.ToString());

                AdvObjectItem programid = box.Items.Add("ProgramId", ComponentType.Hidden);
                programid.Value = new ActionResult(Menu.ProgramId.ToString());

                AdvObjectItem parentid = box.Items.Add("ParentId", ComponentType.Hidden);
                parentid.Value = new ActionResult(Menu.ParentId.ToString());

                // Draw falls back to this posted value to pick the platform when no "Platform"
                // parameter comes with the save.
                AdvObjectItem MenuplatformId = box.Items.Add("MenuPlatform", ComponentType.Hidden);
                MenuplatformId.Value = new ActionResult(Menu.MenuPlatform.ToString());

                AdvObjectItem MenutypeId = box.Items.Add("MenuType", ComponentType.Hidden);
                MenutypeId.Value = new ActionResult(Menu.MenuType.ToString());

                AdvObjectItem title = box.Items.Add("MenuTitle", ComponentType.Text);
                title.Title = new AdvObjectPart(User.Title(Titles.Title));
                title.Value = new ActionResult(Menu.MenuTitle);
                title.ItemIsCompiled = false;
                // The title and MenuValue fields are the only ones marked as required in this
                // form.
                title.ItemIsRequired = true;
                title.AddAttribute(ItemAttribute.Style, 6);

                AdvObjectItem order = box.Items.Add("MenuOrder", ComponentType.Text, HtmlTextType.Int);
                order.Title = new AdvObjectPart(User.Title(Titles.OrderId));
                order.Value = new ActionResult(Menu.MenuOrder.ToString());
                order.AddAttribute(ItemAttribute.Style, 6);

                AdvObjectItem code = box.Items.Add("MenuCode", ComponentType.Text);
                code.Title = new AdvObjectPart(User.Title(Titles.Code));
                code.Value = new ActionResult(Menu.MenuCode);
                code.AddAttribute(ItemAttribute.Style, 6);

                AdvObjectItem MenuValue = box.Items.Add("MenuValue", ComponentType.Value);
                MenuValue.Title = new AdvObjectPart(User.Title(Titles.Option));
                MenuValue.Value = new ActionResult(Menu.MenuValue);
                MenuValue.Class.Append("sp-html");
                MenuValue.ItemIsCompiled = false;
                MenuValue.ItemIsRequired = true;

                AdvObjectItem MenuImg = box.Items.Add("MenuImg", ComponentType.Url);
                MenuImg.Title = new AdvObjectPart(User.Title(Titles.Image));
                MenuImg.Value = new ActionResult(Menu.MenuImg);
                MenuImg.AddAttribute(ItemAttribute.HelpId, true.ToString());
                MenuImg.ItemIsCompiled = false;

                AdvObjectItem MenuIcon = box.Items.Add("MenuIcon", ComponentType.Value);
                MenuIcon.Title = new AdvObjectPart(User.Title(Titles.Icon));
                MenuIcon.Value = new ActionResult(Menu.MenuIcon);
                MenuIcon.Class.Append("sp-html");
                MenuIcon.ItemIsCompiled = false;

                AdvObjectItem MenuOption = box.Items.Add("MenuOption", ComponentType.Value);
                MenuOption.Title = new AdvObjectPart(User.Title(Titles.Description));
                MenuOption.Value = new ActionResult(Menu.MenuOption);
                MenuOption.Class.Append("sp-html");
                MenuOption.ItemIsCompiled = false;
                MenuOption.Note = new AdvObjectPart();
                MenuOption.Note.Items = new AdvObjectItems();
                MenuOption.AddAttribute(ItemAttribute.ALang, "sp-ltr");

                // Each label below writes a bracketed token into the MenuOption field when
                // clicked. For example, "Width" sets "[ultra-width:=0.7]" and "dialog" sets
                // "[ultra-type:=dialog]". The first four labels attach the click script through
                // the OClick attribute, and the last three attach it through Ultra.
                ObjectItem page = MenuOption.Note.Items.Add("Label");

                page.Value = new ActionResult("Page");
                page.AddAttribute(ItemAttribute.OClick, "click(set('MenuOption','[ultra-type:=page]'));");
                page.AddAttribute(ItemAttribute.Style, 3);

                page = MenuOption.Note.Items.Add("Label");

                page.Value = new ActionResult("Run");
                page.AddAttribute(ItemAttribute.OClick, "click(set('MenuOption','[ultra-type:=run]'));");
                page.AddAttribute(ItemAttribute.Style, 3);

                page = MenuOption.Note.Items.Add("Label");

                page.Value = new ActionResult("_Blank");
                page.AddAttribute(ItemAttribute.OClick, "click(set('MenuOption','[ultra-type:=_Blank]'));");
                page.AddAttribute(ItemAttribute.Style, 3);

                page = MenuOption.Note.Items.Add("Label");

                page.Value = new ActionResult("_self");
                page.AddAttribute(ItemAttribute.OClick, "click(set('MenuOption','[ultra-type:=_self]'));");
                page.AddAttribute(ItemAttribute.Style, 3);

                page = MenuOption.Note.Items.Add("Label");
                page.Value = new ActionResult("dialog");
                page.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-type:=dialog]'));");
                page.AddAttribute(ItemAttribute.Style, 3);

                page = MenuOption.Note.Items.Add("Label");
                page.Value = new ActionResult("Width");
                page.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-width:=0.7]'));");
                page.AddAttribute(ItemAttribute.Style, 3);

                page = MenuOption.Note.Items.Add("Label");
                page.Value = new ActionResult("Height");
                page.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-height:=0.6]'));");
                page.AddAttribute(ItemAttribute.Style, 3);


                AdvObjectItem MenuVisible = box.Items.Add("MenuVisible", ComponentType.Value);
                MenuVisible.Title = new AdvObjectPart(User.Title(Titles.Visible));
                MenuVisible.Value = new ActionResult(Menu.MenuVisible);
                MenuVisible.Class.Append("sp-html");
                MenuVisible.ItemIsCompiled = false;

                // The Save button posts the form to "/Save/", which Draw sends to SaveMenu. The
                // dialog's reply is bound to divMenuMessage.
                AdvObjectItem submit = box.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Submit);
                submit.Action = new ActionResult("/Save/");
                submit.Title = new AdvObjectPart(User.Title(Titles.Save));
                submit.Class.Append(PlatformClass.Button);
                submit.Class.Append(PlatformClass.Save);
                submit.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Dialog);
                submit.AddAttribute(ItemAttribute.BindId, "divMenuMessage");

                AdvObjectItem menuMessage = box.Items.Add("divMenuMessage", ComponentType.Html);
                // Only the form box is compiled, with an empty JsonObject as data. The outer
                // pagecontent item is disposed when the using block ends.
                return ElementCompiler.Compile(User, RunOption, box, RunOption.DrawOption, new JsonObject());
            }
        }

        /// <summary>
        /// Works in two requests. The first request has no Confirm and gets a confirmation form.
        /// That form posts Confirm=true, ProgramId and UserMenuId back through the "/delete/"
        /// action. On the second request a true Confirm deletes the row, and any other Confirm text
        /// gives a cancel notice. An id with no stored row gives NoInformation.
        /// </summary>
        private static ActionResult DeleteMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserGroup Group, int ProgramId, PlatformType Platform, int UserMenuId)
        {
            using (UserMenu Data = new UserMenu())
            {
                using (UserMenuItem Menu = UserMenuHandler.Open(User, RunOption, UserMenuId))
                {
                    if (Menu == null)
                    {
                        return JavaScript.ShowNotice(LogType.ERROR, User.Title(Titles.NoInformationTitle), User.Message(Messages.NoInformation), "");
                    }

                    // Builds the query for the list page that the browser returns to after a
                    // successful delete. Menu.MenuType is appended with ToString.
                    string MenuUrl = CreateUrl(ProgramId, Group.GroupId, Platform) + "&MenuType=" + Menu.MenuType.ToString();

                    if (BaseDetail["Confirm"] != null)
                    {
                        // Code.CheckBoolean reads the posted Confirm text. The confirmation form
                        // below always posts "true".
                        if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                        {
                            SqlResult Result = UserMenuHandler.DeleteMenu(User, RunOption, Menu);

                            if (Result.ResultType == ResultType.Normal)
                            {
                                // After a successful delete, the browser is sent back to the list
                                // for that menu type. For example, the path might be BaseUrl +
                                // "main/?ProgramId=…&MenuType=…".
                                return JavaScript.ShowNotice(LogType.GOOD, User.Title(Titles.SuccessTitle), User.Message(Messages.DeleteSuccess), "").Append(JavaScript.ShowPage(BaseUrl + MenuPath(Menu.MenuType) + "/" + MenuUrl, ""));
                            }
                            else
                            {
                                // The error notice is built from the SqlResult, so the failure
                                // details from UserMenuHandler.DeleteMenu are passed on to the
                                // user.
                                return JavaScript.ShowNotice(User, RunOption, LogType.ERROR, Titles.NoInformationTitle, Result);
                            }
                        }
                        else
                        {
                            return JavaScript.ShowNotice(LogType.INFO, User.Message(Messages.ChooseOption), User.Title(Titles.Cancel), "");
                        }
                    }
                    else
                    {
                        using (AdvObjectItem pagecontent = new AdvObjectItem("Page", ComponentType.Html))
                        {
                            pagecontent.Items = new AdvObjectItems();

                            AdvObjectItem box = pagecontent.Items.Add("Form", ComponentType.Form);
                            box.Items = new AdvObjectItems();

                            box.Action = User.CreateUrl(RunOption, BaseUrl);

                            // Confirm is set to "true" here, so submitting this form takes the
                            // delete branch above.
                            AdvObjectItem confirm = box.Items.Add("Confirm", ComponentType.Hidden);
                            confirm.Value = new ActionResult("true");

                            AdvObjectItem programid = box.Items.Add("ProgramId", ComponentType.Hidden);
                            programid.Value = new ActionResult(ProgramId.ToString());

                            AdvObjectItem usermenuid = box.Items.Add("UserMenuId", ComponentType.Hidden);
                            usermenuid.Value = new ActionResult(UserMenuId.ToString());

                            AdvObjectItem submit = box.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                            submit.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            // The "/delete/" action, together with the posted UserMenuId, brings
                            // the request back to this method through Draw's edit/delete switch.
                            submit.Action = new ActionResult("/delete/");
                            submit.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Dialog);
                            // Ties the dialog's response to the "Message" element added just
                            // below, so the result notice appears in it.
                            submit.AddAttribute(ItemAttribute.BindId, "Message");

                            AdvObjectItem Message = pagecontent.Items.Add("Message", ComponentType.Html);

                            // Compiles the whole page, form and message area together, with the
                            // request parameters as data.
                            return ElementCompiler.Compile(User, RunOption, pagecontent, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the stored menu item and shows it in FormMenu. The page's Back link returns to the
        /// overview for the same program, group and platform. An id with no stored row gives a
        /// NoInformation notice instead.
        /// </summary>
        private static ActionResult EditMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserGroup Group, int ProgramId, PlatformType Platform, int UserMenuId)
        {
            using (UserMenuItem Menu = UserMenuHandler.Open(User, RunOption, UserMenuId))
            {
                if (Menu == null)
                {
                    return JavaScript.ShowNotice(LogType.ERROR, User.Title(Titles.NoInformationTitle), User.Message(Messages.NoInformation), "");
                }

                using (AdvObjectItem BackLinks = new AdvObjectItem("PageLinks", ComponentType.members))
                {
                    BackLinks.Items = new AdvObjectItems();
                    AdvObjectItem goback = BackLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    goback.Action = User.CreateUrl(RunOption, BaseUrl, CreateUrl(ProgramId, Group.GroupId, Platform));
                    goback.Title = new AdvObjectPart(User.Title(Titles.GoBack));
                    goback.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.MenuManagement), FormMenu(User, RunOption, Menu), "", "", "", BackLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Builds a UserMenuItem straight from the posted parameters, then replaces UserId with the
        /// group id before saving. The cast narrows the long GroupId to int.
        /// </summary>
        private static ActionResult SaveMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserGroup Group, int ProgramId, PlatformType Platform)
        {
            using (UserMenuItem Menu = new UserMenuItem(BaseDetail.GetList()))
            {
                Menu.UserId = (int)Group.GroupId;

                SqlResult Result = UserMenuHandler.SaveMenuItem(User, RunOption, Menu);

                // If an "Output" parameter is present, the raw ResultId is returned as text and no
                // notice is shown. The value is kept in the local named MerchantId.
                if (BaseDetail["Output"] != null)
                {
                    long MerchantId = Result.ResultId;
                    return new ActionResult(MerchantId.ToString());
                }
                else
                {
                    // A ResultId above zero counts as success. Zero or a negative value gives the
                    // error notice built from the result, with the Wrong message appended.
                    if (Result.ResultId > 0)
                    {
                        return JavaScript.ShowNotice(User, LogType.GOOD, Titles.SuccessTitle, Messages.SaveSuccess, "", "");
                    }
                    else
                    {
                        return JavaScript.ShowNotice(User, RunOption, LogType.ERROR, Titles.NoInformationTitle, Result).Append(User.Message(Messages.Wrong));
                    }
                }
            }
        }

        /// <summary>
        /// Opens the form for a new item. The item is prefilled with the group, program and
        /// platform, so the hidden fields carry them into SaveMenu. Its other fields keep the
        /// values a new UserMenuItem starts with. Back goes to BaseUrl without a query string.
        /// </summary>
        private static ActionResult InsertMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserGroup Group, int ProgramId, PlatformType Platform)
        {
            using (AdvObjectItem BackLinks = new AdvObjectItem("PageLinks", ComponentType.members))
            {
                BackLinks.Items = new AdvObjectItems();
                AdvObjectItem goback = BackLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                goback.Action = User.CreateUrl(RunOption, BaseUrl);
                goback.Title = new AdvObjectPart(User.Title(Titles.GoBack));
                goback.Image = User.CreateIcon(RunOption, "/object/back.png");

                using (UserMenuItem Menu = new UserMenuItem())
                {
                    // UserId carries the group id here, the same way as in SaveMenu and FormMenu.
                    Menu.UserId = (int)Group.GroupId;
                    Menu.ProgramId = ProgramId;
                    Menu.MenuPlatform = Platform;

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.NewMenu), FormMenu(User, RunOption, Menu), "Role", "", "", "", BackLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Builds the overview page, with one row for each PlatformType value. Each row has four
        /// links, to the quick, main, profile and application views. Every link carries that row's
        /// platform in its query, so choosing a row sets the platform for the next request.
        /// </summary>
        private static ActionResult ShowMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, UserGroup Group, int ProgramId, PlatformType Platform)
        {
            using (AdvObjectItem pagecontent = new AdvObjectItem("Page", ComponentType.Html))
            {
                pagecontent.Items = new AdvObjectItems();

                // Enum.GetValues returns every declared PlatformType value, so adding a value to
                // the enum adds a row here without other changes.
                foreach (PlatformType item in Enum.GetValues(typeof(PlatformType)))
                {
                    AdvObjectItem displayRow = pagecontent.Items.Add("Board", LayoutElementType.Row);
                    displayRow.Items = new AdvObjectItems();

                    AdvObjectItem displayTitle = displayRow.Items.Add("Title", ComponentType.Wrap);
                    displayTitle.Title = new AdvObjectPart(User.Language.GetString(item.ToString()));

                    AdvObjectItem displayTools = displayRow.Items.Add("Buttons", ComponentType.Buttons);
                    displayTools.Items = new AdvObjectItems();

                    AdvObjectItem displayTool = displayTools.Items.Add("QuickView", SystemElementType.Tools);
                    displayTool.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
                    // The four links below differ only in their path segment and title. Each
                    // segment is one that Draw maps to Show.
                    displayTool.Action = User.CreateUrl(RunOption, BaseUrl, "/quick/" + CreateUrl(ProgramId, Group.GroupId, item));
                    displayTool.Title = new AdvObjectPart(User.Title(Titles.QuickMenu));

                    displayTool = displayTools.Items.Add("MainMenu", SystemElementType.Tools);
                    displayTool.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
                    displayTool.Action = User.CreateUrl(RunOption, BaseUrl, "/main/" + CreateUrl(ProgramId, Group.GroupId, item));
                    displayTool.Title = new AdvObjectPart(User.Title(Titles.MainMenu));

                    displayTool = displayTools.Items.Add("ProfileMenu", SystemElementType.Tools);
                    displayTool.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
                    displayTool.Action = User.CreateUrl(RunOption, BaseUrl, "/profile/" + CreateUrl(ProgramId, Group.GroupId, item));
                    displayTool.Title = new AdvObjectPart(User.Title(Titles.ProfileMenu));

                    displayTool = displayTools.Items.Add("ApplicationMenu", SystemElementType.Tools);
                    displayTool.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
                    displayTool.Action = User.CreateUrl(RunOption, BaseUrl, "/Application/" + CreateUrl(ProgramId, Group.GroupId, item));
                    displayTool.Title = new AdvObjectPart(User.Title(Titles.ApplicationMenu));

                    // Each row ends with a Board titled Menus that starts with an empty item list.
                    displayTool = displayTools.Items.Add("Board", ComponentType.Board);
                    displayTool.Title = new AdvObjectPart(User.Title(Titles.Menus));
                    displayTool.Items = new AdvObjectItems();
                }

                using (AdvObjectItem BackLinks = new AdvObjectItem("PageLinks", ComponentType.members))
                {
                    BackLinks.Items = new AdvObjectItems();
                    AdvObjectItem goback = BackLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    goback.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    goback.Title = new AdvObjectPart(User.Title(Titles.GoBack));
                    goback.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The rows are compiled with null data and the request parameters. The page is
                    // titled NewMenu and has a Back button to the parent of BaseUrl.
                    return UltraPage.ShowPage(User, RunOption,
                        BaseUrl, User.Title(Titles.NewMenu),
                        ElementCompiler.Compile(User, RunOption, pagecontent, RunOption.DrawOption, null, BaseDetail.GetList()),
                        "",
                        "", "", BackLinks, BaseDetail);
                }
            }
        }

        #endregion
    }
}
