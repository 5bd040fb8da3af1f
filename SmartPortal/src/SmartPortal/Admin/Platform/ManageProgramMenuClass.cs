/*
 * Serves the admin pages that manage one program's menus for one application class and one
 * platform. Draw reads Platform and ApplicationClassId from the request parameters and resolves
 * the class. It then picks a handler by the action word that Code.GetActionType extracts relative
 * to BaseUrl: show, menu list, insert, edit, save, delete, reset or export. Every handler rebuilds
 * the context query string through CreateUrl, so ProgramId, Platform and ApplicationClassId travel
 * with each link, form post and redirect, because Draw needs ApplicationClassId on every call past
 * the class picker. Pages are built as AdvObjectItem trees and then compiled or wrapped by
 * UltraPage.ShowPage, while menu rows come from ProgramMenuCLassHandler.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.Mime;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;


using SmartPlatform;


namespace SmartPortal.Admin.Platform
{
    /// <summary>
    /// Keeps no per-request state: its only field is the route prefix, so each call works from its
    /// arguments alone and calls need no particular order.
    /// </summary>
    static class ManageProgramMenuClass
    {
        // BaseUrl
        static string BaseUrl = "/admin/program/MenuClass/";

        // Draw
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
        {
            // Detail
            PlatformType MenuPlatform = PlatformType.Web;

            // Platform arrives as a number. A missing or non-numeric value keeps Web, and an
            // integer is converted by Code.ToEnum with Web passed as the fallback.
            int TempInt;
            if(BaseDetail["Platform"] != null && int.TryParse(BaseDetail["Platform"].ToString(), out TempInt))
            {
                MenuPlatform = Code.ToEnum<PlatformType>(TempInt, PlatformType.Web);
            }

            // Show
            if(BaseDetail.IsNull("ApplicationClassId"))
            {
                // Without an application class only the class picker can be shown, so no action
                // word is examined and MenuClass is passed as null.
                return Show(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, null);
            }

            // A present but non-numeric ApplicationClassId skips all routing below and ends in the
            // same class-does-not-exist notice as an unknown id.
            if(int.TryParse(BaseDetail["ApplicationClassId"].ToString(), out TempInt))
            {
                // Looks the id up in the application's class table; a null result means no class
                // has that id, which the next check reports.
                ApplicationClass ApplicationClass = Application.ApplicationInfo.Classes[TempInt];
                if(ApplicationClass == null)
                {
                    return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.SelectApplicationClass), User.Message(Messages.ThisApplficationClassIdDoesNotExists), "");
                }

                // Get Action Type
                string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
                
                // Example: an action word of "main" or "mainmenu" goes to ShowMenu, which maps
                // either word to MenuType.MainMenu on its own. An empty word shows the default
                // page for the selected class.
                switch(ActionType)
                {
                    case "": return Show(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, ApplicationClass);
                    case "quick": case "main": case "profile": case "application":
                    case "quickmenu": case "mainmenu": case "profilemenu": case "applicationmenu": return ShowMenu(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, ApplicationClass);

                    // Insert, save, view and reset act on the whole class and need no menu entry
                    // id.
                    case "insert": return Insert(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, ApplicationClass);
                    case "save": return SaveMenu(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, ApplicationClass);
                    case "view": return ViewMenu(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, ApplicationClass);
                    case "reset": return ResetMenu(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, ApplicationClass);

                    // Export-all needs neither class nor entry, but it is only reached after the
                    // class check above has passed.
                    case "exportall": return ExportAll(User, RunOption, BaseDetail);

                    default:
                        // Any other word is treated as an action on a single menu entry, so it
                        // needs a numeric ProgramMenuClassId. Without one, the request ends in the
                        // select-menu notice below rather than the unknown-action message.
                        int ProgramMenuClassId;
                        if(BaseDetail.IsNull("ProgramMenuClassId") == false && int.TryParse(BaseDetail["ProgramMenuClassId"].ToString(), out ProgramMenuClassId))
                        {
                            // Reads the action word again with the same arguments as ActionType.
                            // Edit, delete and export are the only actions offered per entry.
                            switch(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                            {
                                case "edit": return EditMenu(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, ApplicationClass, ProgramMenuClassId);
                                case "delete": return DeleteMenu(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, ApplicationClass, ProgramMenuClassId);

                                case "export": return Export(User, RunOption, BaseDetail, ProgramMenuClassId);

                                // A valid entry id with an unrecognized action word returns only
                                // the localized not-found message.
                                default: return new ActionResult(User.Message(Messages.ThisActionIsNotFined));
                            }
                        }

                        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.SelectMenu), User.Message(Messages.PleaseSelectMenuIdForThisActionFirst), "");
                }
            }

            // Reached only when ApplicationClassId is present but cannot be parsed as an integer.
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.SelectApplicationClass), User.Message(Messages.ThisApplficationClassIdDoesNotExists), "");
        }

        /// <summary>
        /// Default page: the class picker when no class is chosen, otherwise the per-platform menu
        /// links from ViewMenu. Both are wrapped in one toolbar with Back, plus Reset once a class
        /// is selected.
        /// </summary>
        static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType MenuPlatform, ApplicationClass MenuClass)
        {
            // Draw
            ActionResult Results;
            if(BaseDetail.IsNull("ApplicationClassId"))
            {
                // The URL handed to the picker points back to this route with back=menuclass plus
                // ProgramId and the numeric Platform, so the request that follows a pick still
                // carries the program and platform context.
                Results = global::Platform.SelectClass(User, RunOption, BaseUrl + "/?back=menuclass" + "&ProgramId=" + SelectProgram.ProgramId.ToString() + "&Platform=" + ((int)MenuPlatform).ToString(), BaseDetail.GetList());
            }
            else
            {
                Results = ViewMenu(User, RunOption, BaseDetail, SelectProgram, MenuPlatform, MenuClass);
            }
            
            // Tools
            using(AdvObjectItem Buttons = new AdvObjectItem("PageLinks", ComponentType.Buttons))
            {
                Buttons.Items = new AdvObjectItems();
                AdvObjectItem Button = Buttons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                // A _Source of "detail", in any letter case, sends Back to the program detail page
                // by ProgramId. Any other or missing value sends it to the advance page by
                // ProgramName.
                if(string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                {
                    Button.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
                }
                else
                {
                    Button.Action = User.CreateUrl(RunOption, "/admin/program/advance/" + SelectProgram.ProgramName + "/");
                }
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                Button.Image = User.CreateIcon(RunOption, "/object/back.png");

                // Reset needs a class to build its URL, because CreateUrl reads
                // MenuClass.ApplicationClassId, so it is only offered once a class is selected.
                // The link joins /Reset/ with the context query string under BaseUrl.
                if(MenuClass != null)
                {
                    Button = Buttons.Items.Add("Reset", ComponentType.Button, HtmlButtonType.Link);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, UltraUrl.Combine("/Reset/", CreateUrl(SelectProgram.ProgramId, MenuPlatform, MenuClass)));
                    Button.Title = new AdvObjectPart(User.Title(Titles.Reset));
                    Button.Image = User.CreateIcon(RunOption, "/object/Reset.png");
                    Button.AddAttribute(ItemAttribute.Control, Ultra_Type.Loading);
                }

                // return
                string URL = User.Title(Titles.Menu) + ":" + Code.GetProgramTitle(User, SelectProgram);
                // The page is registered under BaseUrl plus the program name, and its title is the
                // Menu title, a colon and the program title.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + SelectProgram.ProgramName + "/", URL, Results, "", "", "", Buttons, BaseDetail);
            }
        }

        /// <summary>
        /// Builds the context query string. For ProgramId 12, a Platform whose numeric value is 2
        /// and class id 7 it returns "/?ProgramId=12&amp;Platform=2&amp;ApplicationClassId=7".
        /// MenuClass must not be null; every caller in this class passes a class already resolved
        /// by Draw or checked for null.
        /// </summary>
        static string CreateUrl(int ProgramId, PlatformType Platform, ApplicationClass MenuClass)
        {
            return "/?ProgramId=" + ProgramId.ToString() + "&Platform=" + ((int)Platform).ToString() + "&ApplicationClassId=" + MenuClass.ApplicationClassId.ToString();
        }

        // ShowMenu
        static ActionResult ShowMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, ApplicationClass MenuClass)
        {
            // Detail
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl).ToLower();
            // The lower-case action ("quick" or "quickmenu", where a save sends back to, ...) names
            // its menu type ("QuickMenu", ...). Anything that does not parse falls back to QuickMenu.
            MenuType MenuType = Code.ToEnum<MenuType>(ActionType.EndsWith("menu") ? ActionType : ActionType + "menu", MenuType.QuickMenu);

            // Get
            using(AdvData Data = ProgramMenuCLassHandler.LoadMenu(User, RunOption, SelectProgram.ProgramId, Platform, MenuType, MenuClass.ApplicationClassId, 0))
            {
                // Default Ok result, kept only if MenuType matches none of the four cases below.
                ActionResult Results = new ActionResult(ResultType.Ok);

                // Quick and profile menus are drawn as one level, the application menu as two
                // levels, and the main menu as a multi-level tree keyed on ProgramMenuClassId.
                switch(MenuType)
                {
                    case MenuType.QuickMenu: Results = QuickMenu(User, RunOption, SelectProgram.ProgramId, Platform, MenuClass, Data, BaseDetail.GetList()); break;
                    case MenuType.MainMenu: Results = MainMenu(User, RunOption, SelectProgram.ProgramId, Platform, MenuClass, Data, BaseDetail.GetList()); break;
                    case MenuType.ProfileMenu: Results = ProfileMenu(User, RunOption, SelectProgram.ProgramId, Platform, MenuClass, Data, BaseDetail.GetList()); break;
                    case MenuType.ApplicationMenu: Results = ApplicationMenu(User, RunOption, SelectProgram.ProgramId, Platform, MenuClass, Data, BaseDetail.GetList()); break;
                }

                // Tools
                using(AdvObjectItem Buttons = new AdvObjectItem("PageLinks", ComponentType.Buttons))
                {
                    Buttons.Items = new AdvObjectItems();
                    AdvObjectItem Button = Buttons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                    // Back returns to the class's default page with the same context query string,
                    // which drops the menu type.
                    Button.Action = new ActionResult(BaseUrl + CreateUrl(SelectProgram.ProgramId, Platform, MenuClass));
                    Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Button.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // return
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + MenuType.ToString() + "/", User.Language.GetString(ActionType.ToUpperInvariant() + "Menu"), Results, "Menu", "", "", Buttons, BaseDetail);
                }
            }
        }

        // QuickMenu
        static ActionResult QuickMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType PlatformId, ApplicationClass MenuClass, AdvData Data, JsonList BaseDetail)
        {
            // Entry links carry the context plus the numeric MenuType. BaseLink appends the entry
            // id through the [ProgramMenuClassId] placeholder, which MenuCompiler receives
            // together with the rows in Data.
            string UrlLink = CreateUrl(ProgramId, PlatformId, MenuClass) + "&MenuType=" + ((int)MenuType.QuickMenu).ToString();
            string BaseLink = "&ProgramMenuClassId=[ProgramMenuClassId]";

            return MenuCompiler.DrawOneLayer(User, RunOption, BaseUrl, UrlLink, BaseLink, Data, BaseDetail);
        }

        // MainMenu
        static ActionResult MainMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType PlatformId, ApplicationClass MenuClass, AdvData Data, JsonList BaseDetail)
        {
            // Same link scheme as the quick menu, but the multi-level drawer is also told that
            // ProgramMenuClassId is the column identifying each row in the tree.
            string UrlLink = CreateUrl(ProgramId, PlatformId, MenuClass) + "&MenuType=" + ((int)MenuType.MainMenu).ToString();
            string BaseLink = "&ProgramMenuClassId=[ProgramMenuClassId]";

            return MenuCompiler.DrawMultiLayer(User, RunOption, BaseUrl, UrlLink, BaseLink, Data, "ProgramMenuClassId", BaseDetail);
        }

        // ProfileMenu
        static ActionResult ProfileMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType PlatformId, ApplicationClass MenuClass, AdvData Data, JsonList BaseDetail)
        {
            // Profile menus use the one-level drawer, the same as quick menus, differing only in
            // the MenuType number carried in the links.
            string UrlLink = CreateUrl(ProgramId, PlatformId, MenuClass) + "&MenuType=" + ((int)MenuType.ProfileMenu).ToString();
            string BaseLink = "&ProgramMenuClassId=[ProgramMenuClassId]";

            return MenuCompiler.DrawOneLayer(User, RunOption, BaseUrl, UrlLink, BaseLink, Data, BaseDetail);
        }

        // ApplicationMenu
        static ActionResult ApplicationMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType PlatformId, ApplicationClass MenuClass, AdvData Data, JsonList BaseDetail)
        {
            // Application menus use the two-level drawer with the same link scheme.
            string UrlLink = CreateUrl(ProgramId, PlatformId, MenuClass) + "&MenuType=" + ((int)MenuType.ApplicationMenu).ToString();
            string BaseLink = "&ProgramMenuClassId=[ProgramMenuClassId]";

            return MenuCompiler.DrawTwoLayer(User, RunOption, BaseUrl, UrlLink, BaseLink, Data, BaseDetail);
        }

        // Other Action
        // OnMenuDetail
        static AdvData OnMenuDetail(AdvUser User, RunOption RunOption, SmartPlatform.Ultra SectionDetail, AdvDataRow Data, JsonList BaseDetail)
        {
            // Loads the entries whose parent is the given row, passing that row's
            // ProgramMenuClassId as text. The row must contain that column.
            return ProgramMenuCLassHandler.LoadByParent(User, RunOption, Data["ProgramMenuClassId"].ToString());
        }

        // Insert
        static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, ApplicationClass MenuClass)
        {
            // Tools
            using(AdvObjectItem Buttons = new AdvObjectItem("PageLinks", ComponentType.Buttons))
            {
                Buttons.Items = new AdvObjectItems();
                AdvObjectItem Button = Buttons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                // Back leads to the class's default page through User.CreateUrl with the context
                // query string.
                Button.Action = User.CreateUrl(RunOption, BaseUrl, CreateUrl(SelectProgram.ProgramId, Platform, MenuClass));
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                Button.Image = User.CreateIcon(RunOption, "/object/back.png");

                // MenuType comes from a numeric MenuType parameter and defaults to QuickMenu. The
                // integer is cast directly, so a number outside the enum gives a value with no
                // named member.
                MenuType MenuType = MenuType.QuickMenu;
                int TempInt;
                if(BaseDetail["MenuType"] != null && int.TryParse(BaseDetail["MenuType"].ToString(), out TempInt))
                {
                    MenuType = (MenuType)TempInt;
                }

                // return
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Menu), FormMenu(User, RunOption, BaseUrl, Platform, MenuType, SelectProgram.ProgramId, MenuClass.ApplicationClassId, BaseDetail.GetList()), "", "", "", Buttons, BaseDetail);
            }
        }

        /// <summary>
        /// Builds and compiles the add/edit form for one menu entry. Each field takes its value
        /// from BaseDetail when present. The context fields ProgramId, Platform, MenuPlatform,
        /// MenuType and ApplicationClassId fall back to the arguments, so the same form serves
        /// Insert, which passes request parameters, and EditMenu, which passes the loaded row.
        /// </summary>
        public static ActionResult FormMenu(AdvUser User, RunOption RunOption, string Url, PlatformType Platform, MenuType MenuType, int ProgramId, int ApplicationClassId, JsonList BaseDetail)
        {
            // Draw
            using(AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                // Form
                Form.Items = new AdvObjectItems();
                // The form posts to Url. The submit button below adds the "/Save/" action, whose
                // "save" word Draw sends to SaveMenu.
                Form.Action = new ActionResult(Url);
                Form.Class.Append(PlatformClass.Board);

                AdvObjectItem UObject;

                // Form ProgramMenuClassId
                UObject = Form.Items.Add("ProgramMenuClassId", ComponentType.Hidden);
                // No fallback here: the field stays empty when absent, as on an insert, and
                // EditMenu's loaded row fills it.
                if (BaseDetail["ProgramMenuClassId"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["ProgramMenuClassId"].ToString());
                }

                // Form ProgramId
                UObject = Form.Items.Add("ProgramId", ComponentType.Hidden);
                // Uses IsNullOrEmpty, unlike the plain null checks on most hidden fields, so an
                // empty ProgramId string also falls back to the argument.
                if (!BaseDetail.IsNullOrEmpty("ProgramId"))
                {
                    UObject.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
                }
                else
                {
                    UObject.Value = new ActionResult(ProgramId.ToString());
                }

                // Form Platform
                UObject = Form.Items.Add("Platform", ComponentType.Hidden);
                // A Platform value in BaseDetail wins over the argument, and is posted exactly as
                // given.
                if (BaseDetail["Platform"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["Platform"].ToString());
                }
                else
                {
                    UObject.Value = new ActionResult(((int)Platform).ToString());
                }

                // Form MenuPlatform
                UObject = Form.Items.Add("MenuPlatform", ComponentType.Hidden);
                // MenuPlatform falls back to the same Platform argument as the Platform field.
                if (BaseDetail["MenuPlatform"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuPlatform"].ToString());
                }
                else
                {
                    UObject.Value = new ActionResult(((int)Platform).ToString());
                }

                // Form MenuType
                UObject = Form.Items.Add("MenuType", ComponentType.Hidden);
                // MenuType posts the caller's value if present, otherwise the number of the
                // MenuType argument, which Insert and EditMenu take from the request.
                if (BaseDetail["MenuType"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuType"].ToString());
                }
                else
                {
                    UObject.Value = new ActionResult(((int)MenuType).ToString());
                }

                // Form ApplicationClassId
                UObject = Form.Items.Add("ApplicationClassId", ComponentType.Hidden);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Category));
                // ApplicationClassId follows the same empty-string rule as ProgramId above.
                if (!BaseDetail.IsNullOrEmpty("ApplicationClassId"))
                {
                    UObject.Value = new ActionResult(BaseDetail["ApplicationClassId"].ToString());
                }
                else
                {
                    UObject.Value = new ActionResult(ApplicationClassId.ToString());
                }

                // Form ParentId
                UObject = Form.Items.Add("ParentId", ComponentType.Hidden);
                // ParentId has no fallback and stays empty when BaseDetail lacks it.
                if (BaseDetail["ParentId"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["ParentId"].ToString());
                }

                // Form MenuTitle
                UObject = Form.Items.Add("MenuTitle", ComponentType.TextBox);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Title));
                if (BaseDetail["MenuTitle"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuTitle"].ToString());
                }
                // Title and value are the only required fields. Title, value, image, icon, option
                // and visibility switch ItemIsCompiled off, while order and code keep the default.
                UObject.ItemIsCompiled = false;
                UObject.ItemIsRequired = true;
                UObject.AddAttribute(ItemAttribute.Size, 6);

                // Form Order
                UObject = Form.Items.Add("MenuOrder", ComponentType.TextBox, HtmlTextType.Number);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Order));
                if (BaseDetail["MenuOrder"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuOrder"].ToString());
                }
                UObject.AddAttribute(ItemAttribute.Size, 6);

                // Form MenuCode
                UObject = Form.Items.Add("MenuCode", ComponentType.TextBox);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Code));
                if (BaseDetail["MenuCode"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuCode"].ToString());
                }
                UObject.AddAttribute(ItemAttribute.Size, 6);

                // Form MenuValue
                UObject = Form.Items.Add("MenuValue", ComponentType.TextArea);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Value));
                if (BaseDetail["MenuValue"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuValue"].ToString());
                }
                // Value, icon, option and visibility share the sp-html class.
                UObject.Class.Append("sp-html");
                UObject.ItemIsCompiled = false;
                UObject.ItemIsRequired = true;

                // Form MenuImg
                UObject = Form.Items.Add("MenuImg", ComponentType.Image);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Image));
                if (BaseDetail["MenuImg"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuImg"].ToString());
                }
                // MultiSelect is given the string "True" produced by bool.ToString.
                UObject.AddAttribute(ItemAttribute.MultiSelect, true.ToString());
                UObject.ItemIsCompiled = false;

                // Form MenuIcon
                UObject = Form.Items.Add("MenuIcon", ComponentType.TextArea);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Icon));
                if (BaseDetail["MenuIcon"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuIcon"].ToString());
                }
                UObject.Class.Append("sp-html");
                UObject.ItemIsCompiled = false;

                // Form MenuOption
                UObject = Form.Items.Add("MenuOption", ComponentType.TextArea);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Option));
                if (BaseDetail["MenuOption"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuOption"].ToString());
                }
                UObject.Class.Append("sp-html");
                UObject.ItemIsCompiled = false;
                // The note under MenuOption holds clickable labels that each write a preset token
                // into the MenuOption box. Page, Run, _Blank and _self set it through an OnClick
                // attribute, while dialog, Width and Height use an HtmlUltra script.
                UObject.Note = new AdvObjectPart();
                UObject.Note.Items = new AdvObjectItems();
                // Adds the sp-ltr class through an attribute rather than the Class list used by
                // the other fields.
                UObject.AddAttribute(ItemAttribute.Class, "sp-ltr");

                ObjectItem LabelOption;
                LabelOption = UObject.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Option);
                LabelOption.Value = new ActionResult("Page");
                LabelOption.AddAttribute(ItemAttribute.OnClick, "click(set('MenuOption','[ultra-type:=page]'));");
                LabelOption.AddAttribute(ItemAttribute.Size, 3);
                LabelOption = UObject.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Option);
                LabelOption.Value = new ActionResult("Run");
                LabelOption.AddAttribute(ItemAttribute.OnClick, "click(set('MenuOption','[ultra-type:=run]'));");
                LabelOption.AddAttribute(ItemAttribute.Size, 3);
                LabelOption = UObject.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Option);
                LabelOption.Value = new ActionResult("_Blank");
                LabelOption.AddAttribute(ItemAttribute.OnClick, "click(set('MenuOption','[ultra-type:=_Blank]'));");
                LabelOption.AddAttribute(ItemAttribute.Size, 3);
                LabelOption = UObject.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Option);
                LabelOption.Value = new ActionResult("_self");
                LabelOption.AddAttribute(ItemAttribute.OnClick, "click(set('MenuOption','[ultra-type:=_self]'));");
                LabelOption.AddAttribute(ItemAttribute.Size, 3);
                LabelOption = UObject.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Option);
                LabelOption.Value = new ActionResult("dialog");
                LabelOption.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-type:=dialog]'));");
                LabelOption.AddAttribute(ItemAttribute.Size, 3);

                // Width and Height insert the fixed preset values 0.7 and 0.6 as ultra-width and
                // ultra-height tokens.
                LabelOption = UObject.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Option);
                LabelOption.Value = new ActionResult("Width");
                LabelOption.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-width:=0.7]'));");
                LabelOption.AddAttribute(ItemAttribute.Size, 3);
                LabelOption = UObject.Note.Items.Add("Label", ComponentType.Label, HtmlLabelType.Option);
                LabelOption.Value = new ActionResult("Height");
                LabelOption.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-height:=0.6]'));");
                LabelOption.AddAttribute(ItemAttribute.Size, 3);

                // Form MenuVisible
                UObject = Form.Items.Add("MenuVisible", ComponentType.TextArea);
                UObject.Title = new AdvObjectPart(User.Title(Titles.Visibility));
                if (BaseDetail["MenuVisible"] != null)
                {
                    UObject.Value = new ActionResult(BaseDetail["MenuVisible"].ToString());
                }
                UObject.Class.Append("sp-html");
                UObject.ItemIsCompiled = false;

                // Form Submit
                UObject = Form.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Submit);
                // The save button shows a loading control and sends its messages to
                // divMenuMessage, the message element added right after it.
                UObject.Action = new ActionResult("/Save/");
                UObject.Title = new AdvObjectPart(User.Title(Titles.Save));
                UObject.Class.Append(PlatformClass.Button);
                UObject.Class.Append(PlatformClass.Default);
                UObject.AddAttribute(ItemAttribute.Control, Ultra_Type.Loading);
                UObject.AddAttribute(ItemAttribute.Message, "divMenuMessage");

                // Form Message
                AdvObjectItem UMessage = Form.Items.Add("divMenuMessage", ComponentType.Message);

                // Compile
                BaseDetail.Add("MenuPlatform", "1");

                // Form Platform
                if (BaseDetail["Platform"] != null)
                {
                    // MenuPlatform is added to BaseDetail before compiling: the Platform parameter
                    // when present, otherwise "1".
                    BaseDetail.Add("MenuPlatform", BaseDetail["Platform"].ToString());
                }
                else
                {
                    BaseDetail.Add("MenuPlatform", "1");
                }

                // Compiles the form tree with the run's DrawOption and the augmented BaseDetail as
                // data.
                return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
            }
        }

        // EditMenu
        static ActionResult EditMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, ApplicationClass MenuClass, int ProgramMenuClassId)
        {
            // Check param
            ActionMessage Message;
            // Both ProgramMenuClassId and ProgramId must be present in the request. If either is
            // missing, an error prolog shows the check's note and nothing is loaded.
            if(!Application.CheckParam(BaseDetail.GetList(), new[] { "ProgramMenuClassId", "ProgramId" }, out Message))
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "EditProgramMenu" , User.Message(Messages.InvalidRequest), Message.Note.ToString());
            }

            // Get
            using(JsonList Detail = ProgramMenuCLassHandler.Load(User, RunOption, ProgramMenuClassId).ToDetailByRead())
            {
                // Detail gets the selected program's ProgramId, so the form's hidden ProgramId
                // matches the route's program.
                Detail.Add("ProgramId", SelectProgram.ProgramId);

                // ParentName
                string ParentName = "";
                int TempInt;
                // A non-numeric ParentId leaves ParentName empty. A numeric one is resolved to a
                // name through UserHandler.GetName.
                if(int.TryParse(Detail["ParentId"].ToString(), out TempInt))
                {
                    ParentName = UserHandler.GetName(User, RunOption, TempInt);
                }
                Detail.Add("ParentName", ParentName);

                // Tools
                using(AdvObjectItem Buttons = new AdvObjectItem("PageLinks", ComponentType.Buttons))
                {
                    Buttons.Items = new AdvObjectItems();
                    AdvObjectItem Button = Buttons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, CreateUrl(SelectProgram.ProgramId, Platform, MenuClass));
                    Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Button.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // As in Insert, the menu type comes from the request's numeric MenuType and
                    // defaults to QuickMenu, not from the loaded row.
                    MenuType MenuType = MenuType.QuickMenu;
                    int TempInt2;
                    if(BaseDetail["MenuType"] != null && int.TryParse(BaseDetail["MenuType"].ToString(), out TempInt2))
                    {
                        MenuType = (MenuType)TempInt2;
                    }

                    // Draw
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Menu), FormMenu(User, RunOption, BaseUrl, Platform, MenuType, SelectProgram.ProgramId, MenuClass.ApplicationClassId, Detail), "", "", "", Buttons, BaseDetail);
                }
            }
        }

        // DeleteMenu
        static ActionResult DeleteMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, ApplicationClass MenuClass, int ProgramMenuClassId)
        {
            // Get
            using(ProgramMenuClassItem Detail = ProgramMenuCLassHandler.LoadMenu(User, RunOption, ProgramMenuClassId))
            {
                // An id with no stored entry ends in a not-exists notice before any confirmation
                // is asked.
                if(Detail == null)
                {
                    return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.SelectApplicationClass), User.Message(Messages.ThisMenuIdDoesNotExist), "");
                }

                // Context query string plus the entry's MenuType. After a delete it forms the
                // redirect together with BaseUrl and the same MenuType text as the route segment.
                string SubParamiter = CreateUrl(SelectProgram.ProgramId, Platform, MenuClass) + "&MenuType=" + Detail.MenuType.ToString();

                // Request
                if(BaseDetail["Confirm"] != null)
                {
                    // True
                    if(Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                    {
                        // Delete
                        SqlResult Result = ProgramMenuCLassHandler.DeleteMenu(User, RunOption, Detail);
                        // On success the info notice is chained with a page load of that menu
                        // type's list, so the user lands back on the list the entry came from.
                        if(Result.ResultType == ResultType.Ok)
                        {
                            // _Return
                            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.SelectMenu), User.Message(Messages.TheDeleteingWasSuccecssfull), "").Append(JavaScript.ShowPage(BaseUrl + Detail.MenuType.ToString() + "/" + SubParamiter, ""));
                        }

                        // A failed delete shows a warning built from the SqlResult.
                        return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.SelectApplicationClass, Result);
                    }

                    // Confirm present but not true deletes nothing and returns a question notice.
                    return JavaScript.ShowNotice(LogType.Question, User.Message(Messages.AreYouSure), User.Title(Titles.Confirm), "");
                }
                
                // Show
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Message))
                {
                    // Without Confirm, a confirmation form is shown. Its hidden fields resend the
                    // context, the entry id and Confirm=true, and its button posts the delete
                    // action, so the second pass goes through the Confirm branch above.
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);
                    AdvObjectItem Temp;
                    Temp = Form.Items.Add("Confirm", ComponentType.Hidden);
                    Temp.Value = new ActionResult("true");
                    Temp = Form.Items.Add("ProgramId", ComponentType.Hidden);
                    Temp.Value = new ActionResult(SelectProgram.ProgramId.ToString());
                    Temp = Form.Items.Add("Platform", ComponentType.Hidden);
                    Temp.Value = new ActionResult(((int)Platform).ToString());
                    Temp = Form.Items.Add("ApplicationClassId", ComponentType.Hidden);
                    Temp.Value = new ActionResult(MenuClass.ApplicationClassId.ToString());

                    Temp = Form.Items.Add("ProgramMenuClassId", ComponentType.Hidden);
                    Temp.Value = new ActionResult(ProgramMenuClassId.ToString());

                    Temp = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                    Temp.Title = new AdvObjectPart(User.Title(Titles.Remove));
                    Temp.Action = new ActionResult("/delete/");
                    Temp.AddAttribute(ItemAttribute.Control, Ultra_Type.Loading);
                    Temp.AddAttribute(ItemAttribute.Message, "Message");

                    // Target element for the delete button's messages, matched by name through the
                    // button's Message attribute.
                    AdvObjectItem Message = Page.Items.Add("Message", ComponentType.Message);

                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }

        // Save
        static ActionResult SaveMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, ApplicationClass MenuClass)
        {
            // New Item
            using(ProgramMenuClassItem Item = new ProgramMenuClassItem(BaseDetail.GetList()))
            {
                // Set Program Id
                Item.ProgramId = SelectProgram.ProgramId;

                // The item is built from the request parameters, but ProgramId is always taken
                // from the selected program before saving.
                SqlResult Result = ProgramMenuCLassHandler.Save(User, RunOption, Item);
                // Any Output parameter returns the raw ResultId as text, whether or not the save
                // succeeded.
                if(BaseDetail["Output"] != null)
                {
                    return new ActionResult(Result.ResultId.ToString());
                }
                else if(Result.ResultId > 0)
                {
                    // A positive ResultId counts as success: the notice is chained with closing
                    // the dialog and reloading the list for the saved item's MenuType. A zero or
                    // negative id falls through to the warning built from Result.
                    return JavaScript.ShowNotice(User, LogType.Information, Titles.SelectMenu, Messages.TheProgramMenuClassSaved, "", "").Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowPage(BaseUrl + Item.MenuType.ToString() + "/" + CreateUrl(SelectProgram.ProgramId, Platform, MenuClass), ""));
                }

                return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.SelectApplicationClass, Result);
            }
        }

        // ResetMenu
        static ActionResult ResetMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, ApplicationClass MenuClass)
        {
            // The action word is read relative to BaseUrl plus "/reset/", so the segment after
            // reset names the menu type. Anything ToEnum cannot convert falls back to QuickMenu.
            MenuType MenuType = Code.ToEnum<MenuType>(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/reset/"), MenuType.QuickMenu);
            // Resets by program, menu type and platform. The class is used only for the page that
            // follows.
            SqlResult Result = ProgramMenuCLassHandler.Reset(User, RunOption, SelectProgram.ProgramId, MenuType, Platform);
            if(Result.ResultType == ResultType.Ok)
            {
                // On success the notice is followed by ShowMenu, which derives its own menu type
                // from the current request's action word.
                return JavaScript.ShowNotice(User, LogType.Information, Titles.SelectMenu, Messages.TheProgramMenuClassSaved, "", "").Append(ShowMenu(User, RunOption, BaseDetail, SelectProgram, Platform, MenuClass));
            }

            // A failed reset shows a warning built from the SqlResult and no menu page.
            return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.SelectApplicationClass, Result);
        }

        // ViewMenu
        static ActionResult ViewMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, ApplicationClass MenuClass)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Message))
            {
                Page.Items = new AdvObjectItems();

                // Adds one board per PlatformType value, each with links to the quick, main,
                // profile and application lists of this class. Each link carries the loop's
                // platform rather than the request's, so one page reaches every platform.
                foreach(object ThisPlatform in Enum.GetValues(typeof(PlatformType)))
                {
                    AdvObjectItem Board = Page.Items.Add("Board", LayoutElementType.Board);
                    Board.Items = new AdvObjectItems();

                    AdvObjectItem LabelObject = Board.Items.Add("Label", ComponentType.Label);
                    LabelObject.Title = new AdvObjectPart(User.Language.GetString(ThisPlatform.ToString()));

                    AdvObjectItem Buttons;
                    AdvObjectItem Button;
                    Buttons = Board.Items.Add("Buttons", ComponentType.Layout);
                    Buttons.Items = new AdvObjectItems();

                    Button = Buttons.Items.Add("QuickView", SystemElementType.Link);
                    // All four links share the QuickView icon and differ only in route segment and
                    // title.
                    Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, "/quick/" + CreateUrl(SelectProgram.ProgramId, (PlatformType)ThisPlatform, MenuClass));
                    Button.Title = new AdvObjectPart(User.Title(Titles.QuickMenu));

                    Button = Buttons.Items.Add("MainMenu", SystemElementType.Link);
                    Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, "/main/" + CreateUrl(SelectProgram.ProgramId, (PlatformType)ThisPlatform, MenuClass));
                    Button.Title = new AdvObjectPart(User.Title(Titles.MainMenu));

                    Button = Buttons.Items.Add("ProfileMenu", SystemElementType.Link);
                    Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Profile/" + CreateUrl(SelectProgram.ProgramId, (PlatformType)ThisPlatform, MenuClass));
                    Button.Title = new AdvObjectPart(User.Title(Titles.ProfileMenu));

                    Button = Buttons.Items.Add("QuickView", SystemElementType.Link);
                    Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, "/application/" + CreateUrl(SelectProgram.ProgramId, (PlatformType)ThisPlatform, MenuClass));
                    Button.Title = new AdvObjectPart(User.Title(Titles.ApplicationMenu));
                }

                // Compiles the page of platform boards with the run's DrawOption and the request
                // parameters.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }

        // Export
        static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramMenuClassId)
        {
            // LoadById
            using(ProgramMenuClass MenuClass = ProgramMenuCLassHandler.LoadById(User, RunOption, ProgramMenuClassId.ToString()))
            {
                ActionMessage Message;
                // SaveToJson turns the loaded entry into JSON, reporting through Message.
                using(Json MenuClassData = ProgramMenuCLassHandler.SaveToJson(User, RunOption, MenuClass, out Message))
                {
                    using(Json SaveData = new Json())
                    {
                        // The output is an object named ProgramMenuClass holding one unnamed
                        // list-of-objects item, whose items are the entry's JSON elements.
                        JsonItem SaveProgramMenuClass = SaveData.Add("ProgramMenuClass", "");
                        SaveProgramMenuClass.Type = DataType.Object;
                        SaveProgramMenuClass.Items = new JsonArray();
                        JsonItem SaveProgramMenuClassValue = SaveProgramMenuClass.Items.Add("", "");
                        SaveProgramMenuClassValue.Type = DataType.ListOfObject;
                        SaveProgramMenuClassValue.Items = MenuClassData.ToArray();

                        // Shows the serialized JSON text under the Export title, with BaseUrl
                        // given for both route arguments.
                        return PortalPage.ShowJson(User, RunOption, SaveData.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
                    }
                }
            }
        }

        // Export All
        static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Returns only the localized message text; no menu data is read or written.
            return new ActionResult(User.Message(Messages.ThisFeatureWillAddedInNextVersion));
        }
    }
}
