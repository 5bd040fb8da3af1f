/*
 * Administers a program's menus (quick, main, profile and application) for each platform through
 * one routed entry point. Draw reads the action segment under BaseUrl and the Platform query
 * value, then hands off to a page builder, a CRUD step or an export. Listing pages load menu rows
 * through ProgramMenuHandler and pass them to MenuCompiler. Edits go through FormMenu, whose Save
 * button posts back to the "save" action. Most links this class generates carry ProgramId and
 * Platform in the query string built by CreateUrl, so later requests can rebuild the same context.
 */
using System;
using SmartPlatform;

internal static class ManageProgramMenu
{
    /// <summary>
    /// Route prefix for every action. It is passed to Code.GetActionType to pull out the action
    /// segment, and it is the base of every link and form target built below.
    /// </summary>
    private static string BaseUrl = "/admin/program/menu/";
    /// <summary>
    /// Single entry point. It routes on the action segment that follows BaseUrl. Actions that need
    /// a specific menu record (edit, delete, export) are reached only through the default branch,
    /// and only when ProgramMenuId parses as an int.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // Platform defaults to None when the query has no Platform value, when the value is not an
        // int, or when ToEnum cannot map it. Every handler below receives this value.
        PlatformType Platform = PlatformType.None;
        if ((BaseDetail["Platform"] != null) && int.TryParse(BaseDetail["Platform"].ToString(), out int PlatformId))
        {
            Platform = Code.ToEnum<PlatformType>(PlatformId, PlatformType.None);
        }
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (Action)
        {
            // An empty action means the bare BaseUrl was requested, which opens the platform
            // overview page.
            case "":
                {
                    return Show(User, RunOption, BaseDetail, SelectProgram, Platform);
                }
            // All four menu kinds share one handler. ShowMenu reads the action again to decide
            // which menu type to load.
            case "quick":
            case "main":
            case "profile":
            case "application":
                {
                    return ShowMenu(User, RunOption, BaseDetail, SelectProgram, Platform);
                }
            case "insert":
                {
                    return Insert(User, RunOption, BaseDetail, SelectProgram, Platform);
                }
            case "save":
                {
                    return SaveMenu(User, RunOption, BaseDetail, SelectProgram, Platform);
                }
            case "reset":
                {
                    return ResetMenu(User, RunOption, BaseDetail, SelectProgram, Platform);
                }
            case "view":
                {
                    return ViewMenu(User, RunOption, BaseDetail, SelectProgram, Platform);
                }
            case "exportall":
                {
                    return ExportAll(User, RunOption, BaseDetail);
                }
            default:
                {
                    // With no usable ProgramMenuId, the request is refused with an AuthFail notice
                    // rather than a query error.
                    if ((!BaseDetail.IsNull("ProgramMenuId") && int.TryParse(BaseDetail["ProgramMenuId"].ToString(), out int ProgramMenuId)))
                    {
                        // The action is read again with the same arguments, so it gives the same
                        // segment as Action above. An id-bearing action that is not edit, delete
                        // or export returns the QueryMiss message.
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case "edit":
                                {
                                    return EditMenu(User, RunOption, BaseDetail, SelectProgram, Platform, ProgramMenuId);
                                }
                            case "delete":
                                {
                                    return DeleteMenu(User, RunOption, BaseDetail, SelectProgram, Platform, ProgramMenuId);
                                }
                            case "export":
                                {
                                    return Export(User, RunOption, BaseDetail, ProgramMenuId);
                                }
                            default:
                                {
                                    return new ActionResult(User.Message(Messages.QueryMiss));
                                }
                        }
                    }
                    return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.NoticeMessage), User.Message(Messages.AuthFail), "");
                }
        }
    }

    /// <summary>
    /// Landing page. The platform-by-menu-type link grid from ViewMenu becomes the page body, and
    /// this method adds Back and Reset buttons.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType MenuPlatform)
    {
        ActionResult Result = ViewMenu(User, RunOption, BaseDetail, SelectProgram, MenuPlatform);
        using AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Element);

        PageLinks.Items = new AdvObjectItems();
        AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Ultra, HtmlButtonType.Button);
        // The Back target depends on where the user came from. When _Source is "detail" in any
        // letter case, Back returns to the program detail page by id. Otherwise it returns to the
        // advanced page by program name.
        if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
        {
            Item.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
        }
        else
        {
            Item.Action = User.CreateUrl(RunOption, "/admin/program/advance/" + SelectProgram.ProgramName + "/");
        }
        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
        Item.Image = User.CreateIcon(RunOption, "/object/back.png");

        Item = PageLinks.Items.Add("Reset", ComponentType.Ultra, HtmlButtonType.Button);
        // Reset posts to the "reset" action under BaseUrl and carries the program and platform.
        // For example, ProgramId 12 gives a tail of "/?ProgramId=12&Platform=" followed by the
        // platform's int value.
        Item.Action = User.CreateUrl(RunOption, BaseUrl, UltraUrl.Combine("/Reset/", CreateUrl(SelectProgram.ProgramId, MenuPlatform)));
        Item.Title = new AdvObjectPart(User.Title(Titles.Reset));
        Item.Image = User.CreateIcon(RunOption, "/object/Reset.png");
        // Marked as a submit-type Ultra action, so the reset is sent as a submission rather than
        // followed as a plain link.
        Item.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Submit);

        string ControlTitle = User.Title(Titles.MenuManagement) + ":" + Code.GetProgramTitle(User, SelectProgram);
        return UltraPage.ShowPage(User, RunOption, BaseUrl + SelectProgram.ProgramName + "/", ControlTitle, Result, "", "", "", PageLinks, BaseDetail);
    }

    /// <summary>
    /// Builds the shared query tail; ProgramId 12 with a platform whose value is 2 gives
    /// "/?ProgramId=12&amp;Platform=2". It starts with "/" so it can be appended straight after a
    /// path segment, and the Platform value round-trips through Draw's int parsing.
    /// </summary>
    private static string CreateUrl(int ProgramId, PlatformType Platform)
    {
        return "/?ProgramId=" + ProgramId.ToString() + "&Platform=" + ((int)Platform).ToString();
    }

    /// <summary>
    /// Lists one menu type for one platform. The action segment is lowercased and mapped to
    /// MenuType, and anything unmappable falls back to Quick. The rows are loaded once and handed
    /// to the type-specific drawer.
    /// </summary>
    private static ActionResult ShowMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform)
    {
        ActionResult Result;
        string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl).ToLower();
        MenuType MenuType = Code.ToEnum(Action, MenuType.Quick);
        // The loaded data is disposed at the end of this block. Both the drawer result and the
        // page are built inside the block, while the data is still open.
        using (AdvData Data = ProgramMenuHandler.LoadMenu(User, RunOption, SelectProgram.ProgramId, 0, Platform, MenuType))
        {
            switch (MenuType)
            {
                case MenuType.Quick:
                    {
                        Result = QuickMenu(User, RunOption, SelectProgram.ProgramId, Platform, Data, BaseDetail.GetList());
                        break;
                    }
                case MenuType.Main:
                    {
                        Result = MainMenu(User, RunOption, SelectProgram.ProgramId, Platform, Data, BaseDetail.GetList());
                        break;
                    }
                case MenuType.Profile:
                    {
                        Result = ProfileMenu(User, RunOption, SelectProgram.ProgramId, Platform, Data, BaseDetail.GetList());
                        break;
                    }
                case MenuType.Application:
                    {
                        Result = ApplicationMenu(User, RunOption, SelectProgram.ProgramId, Platform, Data, BaseDetail.GetList());
                        break;
                    }
                default:
                    {
                        // Reached only if ToEnum returns a MenuType with no drawer here. The page
                        // then has an empty OK body.
                        Result = new ActionResult(ResultType.OK);
                        break;
                    }
            }

            using AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Element);

            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Ultra, HtmlButtonType.Button);
            // Back returns to the landing page for the same program and platform. This link is a
            // raw path and is not passed through User.CreateUrl.
            Item.Action = new ActionResult(BaseUrl + CreateUrl(SelectProgram.ProgramId, Platform));
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The page title comes from a language key built from the upper-cased action plus
            // "Menu", so "quick" looks up "QUICKMenu".
            return UltraPage.ShowPage(User, RunOption, BaseUrl + MenuType.ToString() + "/", User.Language.GetString(Action.ToUpperInvariant() + "Menu"), Result, "Menu", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Each menu-type drawer builds CrudUrl, the query that add, edit and delete links need to get
    /// back to this program, platform and menu type. ChildUrl is a row template whose
    /// [ProgramMenuId] placeholder is left for MenuCompiler to fill in for each row.
    /// </summary>
    private static ActionResult QuickMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType PlatformId, AdvData Data, JsonList BaseDetail)
    {
        string CrudUrl = CreateUrl(ProgramId, PlatformId) + "&MenuType=" + ((int)MenuType.Quick).ToString();

        string ChildUrl = "&ProgramMenuId=[ProgramMenuId]";
        return MenuCompiler.DrawOneLayer(User, RunOption, BaseUrl, CrudUrl, ChildUrl, Data, BaseDetail);
    }
    private static ActionResult MainMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType PlatformId, AdvData Data, JsonList BaseDetail)
    {
        string CrudUrl = CreateUrl(ProgramId, PlatformId) + "&MenuType=" + ((int)MenuType.Main).ToString();

        string ChildUrl = "&ProgramMenuId=[ProgramMenuId]";
        // Main menus are drawn as a multi-layer tree, and "ProgramMenuId" is the key column passed
        // to the drawer.
        return MenuCompiler.DrawMultiLayer(User, RunOption, BaseUrl, CrudUrl, ChildUrl, Data, "ProgramMenuId", BaseDetail);
    }
    private static ActionResult ProfileMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType PlatformId, AdvData Data, JsonList BaseDetail)
    {
        string CrudUrl = CreateUrl(ProgramId, PlatformId) + "&MenuType=" + ((int)MenuType.Profile).ToString();

        string ChildUrl = "&ProgramMenuId=[ProgramMenuId]";
        return MenuCompiler.DrawOneLayer(User, RunOption, BaseUrl, CrudUrl, ChildUrl, Data, BaseDetail);

    }
    private static ActionResult ApplicationMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType PlatformId, AdvData Data, JsonList BaseDetail)
    {
        // This query string is built inline rather than through CreateUrl, so it starts with "?"
        // and has no leading "/".
        string CrudUrl = "?ProgramId=" + ProgramId.ToString() + "&Platform=" + ((int)PlatformId).ToString() + "&MenuType=" + ((int)MenuType.Application).ToString();

        string ChildUrl = "&ProgramMenuId=[ProgramMenuId]";
        // Application menus use the two-layer drawer, unlike the one-layer quick and profile
        // menus.
        return MenuCompiler.DrawTwoLayer(User, RunOption, BaseUrl, CrudUrl, ChildUrl, Data, BaseDetail);
    }
    /// <summary>
    /// Fits a detail callback shape: given one menu row, it returns the rows whose parent is that
    /// row's ProgramMenuId. The section and BaseDetail arguments are not read.
    /// </summary>
    private static AdvData OnMenuDetail(AdvUser User, RunOption RunOption, SmartPlatform.Ultra SectionDetail, AdvDataRow Data, JsonList BaseDetail)
    {
        return ProgramMenuHandler.LoadByParent(User, RunOption, Data["ProgramMenuId"].ToString());
    }
    /// <summary>
    /// Opens an empty menu form. The id passed to FormMenu is the selected program's, and the
    /// posted fields seed the form.
    /// </summary>
    private static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform)
    {
        using AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Element);

        PageLinks.Items = new AdvObjectItems();
        AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Ultra, HtmlButtonType.Button);
        Item.Action = User.CreateUrl(RunOption, BaseUrl, CreateUrl(SelectProgram.ProgramId, Platform));
        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
        Item.Image = User.CreateIcon(RunOption, "/object/back.png");
        MenuType MenuType = MenuType.Quick;
        if ((BaseDetail["MenuType"] != null) && int.TryParse(BaseDetail["MenuType"].ToString(), out int TypeId))
        {
            // The MenuType query value is cast directly, so an int that is not a defined MenuType
            // member still passes through as is. If the value is missing or not numeric, the type
            // stays Quick.
            MenuType = (MenuType)TypeId;
        }
        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.MenuManagement), FormMenu(User, RunOption, BaseUrl, Platform, MenuType, SelectProgram.ProgramId, 0, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
    }
    /// <summary>
    /// Opens the form filled from the stored record. The request must carry both ProgramMenuId and
    /// ProgramId, or an error prolog naming the missing parameter is returned.
    /// </summary>
    private static ActionResult EditMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, int ProgramMenuId)
    {
        if (!Application.CheckParam(BaseDetail.GetList(), ["ProgramMenuId", "ProgramId"], out ActionMessage NoteId))
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.MissingParameter, "EditProgramMenu", User.Message(Messages.Failed), NoteId.Note.ToString());
        }
        using JsonList Detail = ProgramMenuHandler.Load(User, RunOption, ProgramMenuId).ToDetailByRead();

        // ProgramId in the form data is taken from the selected program rather than from the
        // stored record.
        Detail.Add("ProgramId", SelectProgram.ProgramId);
        string ParentName = "";
        // ParentName is looked up only when ParentId parses as an int. Otherwise it stays an empty
        // string.
        if (int.TryParse(Detail["ParentId"].ToString(), out int ParentId))
        {
            ParentName = UserHandler.GetName(User, RunOption, ParentId);
        }
        Detail.Add("ParentName", ParentName);

        using AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Element);

        PageLinks.Items = new AdvObjectItems();
        AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Ultra, HtmlButtonType.Button);
        Item.Action = User.CreateUrl(RunOption, BaseUrl, CreateUrl(SelectProgram.ProgramId, Platform));
        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
        Item.Image = User.CreateIcon(RunOption, "/object/back.png");
        MenuType MenuType = MenuType.Quick;
        if ((BaseDetail["MenuType"] != null) && int.TryParse(BaseDetail["MenuType"].ToString(), out int TypeId))
        {
            MenuType = (MenuType)TypeId;
        }
        // Unlike Insert, the form data here is the loaded record (Detail), not the request.
        // FormMenu prefers the record's own MenuPlatform and MenuType over the defaults computed
        // here.
        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.MenuManagement), FormMenu(User, RunOption, BaseUrl, Platform, MenuType, SelectProgram.ProgramId, 0, Detail), "", "", "", PageLinks, BaseDetail);
    }
    /// <summary>
    /// Builds and compiles the add/edit form. Each hidden key field is taken from BaseDetail when
    /// present. Otherwise ProgramId, MenuPlatform and MenuType fall back to the arguments, and
    /// ProgramMenuId and ParentId stay unset, which makes the form an insert.
    /// </summary>
    public static ActionResult FormMenu(AdvUser User, RunOption RunOption, string Url, PlatformType Platform, MenuType MenuType, int ProgramId, int GroupId, JsonList BaseDetail)
    {
        using AdvObjectItem Section = new AdvObjectItem("Form", ComponentType.PortalSection);

        Section.Items = new AdvObjectItems();
        Section.Action = new ActionResult(Url);
        Section.Class.Append(PlatformClass.Form);
        AdvObjectItem Item = Section.Items.Add("ProgramMenuId", ComponentType.Hidden);
        if (BaseDetail["ProgramMenuId"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["ProgramMenuId"].ToString());
        }
        Item = Section.Items.Add("ProgramId", ComponentType.Hidden);
        // ProgramId is the only hidden field whose check treats an empty string as missing. The
        // other fields check for null only.
        if (!BaseDetail.IsNullOrEmpty("ProgramId"))
        {
            Item.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
        }
        else
        {
            Item.Value = new ActionResult(ProgramId.ToString());
        }
        Item = Section.Items.Add("ParentId", ComponentType.Hidden);
        if (BaseDetail["ParentId"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["ParentId"].ToString());
        }
        Item = Section.Items.Add("MenuPlatform", ComponentType.Hidden);
        if (BaseDetail["MenuPlatform"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuPlatform"].ToString());
        }
        else
        {
            Item.Value = new ActionResult(((int)Platform).ToString());
        }
        Item = Section.Items.Add("MenuType", ComponentType.Hidden);
        if (BaseDetail["MenuType"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuType"].ToString());
        }
        else
        {
            Item.Value = new ActionResult(((int)MenuType).ToString());
        }

        Item = Section.Items.Add("MenuTitle", ComponentType.PortalText);
        Item.Title = new AdvObjectPart(User.Title(Titles.Title));
        if (BaseDetail["MenuTitle"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuTitle"].ToString());
        }
        // Title and absolute URL are required fields.
        Item.ItemIsCompiled = false;
        Item.ItemIsRequired = true;
        Item.AddAttribute(ItemAttribute.OneSegment, 6);

        Item = Section.Items.Add("MenuOrder", ComponentType.PortalText, HtmlTextType.Number);
        Item.Title = new AdvObjectPart(User.Title(Titles.Order));
        if (BaseDetail["MenuOrder"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuOrder"].ToString());
        }
        Item.AddAttribute(ItemAttribute.OneSegment, 6);
        Item = Section.Items.Add("MenuCode", ComponentType.PortalText);
        Item.Title = new AdvObjectPart(User.Title(Titles.Number));
        if (BaseDetail["MenuCode"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuCode"].ToString());
        }
        Item.AddAttribute(ItemAttribute.OneSegment, 6);
        Item = Section.Items.Add("MenuValue", ComponentType.PortalHtml);
        Item.Title = new AdvObjectPart(User.Title(Titles.AbsoluteURL));
        if (BaseDetail["MenuValue"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuValue"].ToString());
        }
        Item.Class.Append("sp-html");
        Item.ItemIsCompiled = false;
        Item.ItemIsRequired = true;

        Item = Section.Items.Add("MenuImg", ComponentType.PortalImage);
        Item.Title = new AdvObjectPart(User.Title(Titles.Image));
        if (BaseDetail["MenuImg"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuImg"].ToString());
        }
        Item.AddAttribute(ItemAttribute.Multiple, true.ToString());
        Item.ItemIsCompiled = false;

        Item = Section.Items.Add("MenuIcon", ComponentType.PortalHtml);
        Item.Title = new AdvObjectPart(User.Title(Titles.Icon));
        if (BaseDetail["MenuIcon"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuIcon"].ToString());
        }
        Item.Class.Append("sp-html");
        Item.ItemIsCompiled = false;

        Item = Section.Items.Add("MenuOption", ComponentType.PortalHtml);
        Item.Title = new AdvObjectPart(User.Title(Titles.Option));
        if (BaseDetail["MenuOption"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuOption"].ToString());
        }
        Item.Class.Append("sp-html");
        Item.ItemIsCompiled = false;

        // The option field gets a note row of quick-insert labels. Each label's click writes an
        // ultra-type, ultra-width or ultra-height token into MenuOption.
        Item.Note = new AdvObjectPart();
        Item.Note.Items = new AdvObjectItems();
        Item.AddAttribute(ItemAttribute.ClassName, "sp-ltr");
        ObjectItem Btn = Item.Note.Items.Add("Label", ComponentType.Html, HtmlLabelType.Default);
        Btn.Value = new ActionResult("Page");
        Btn.AddAttribute(ItemAttribute.Event, "click(set('MenuOption','[ultra-type:=page]'));");
        Btn.AddAttribute(ItemAttribute.OneSegment, 3);
        Btn = Item.Note.Items.Add("Label", ComponentType.Html, HtmlLabelType.Default);
        Btn.Value = new ActionResult("Run");
        Btn.AddAttribute(ItemAttribute.Event, "click(set('MenuOption','[ultra-type:=run]'));");
        Btn.AddAttribute(ItemAttribute.OneSegment, 3);
        Btn = Item.Note.Items.Add("Label", ComponentType.Html, HtmlLabelType.Default);
        Btn.Value = new ActionResult("_Blank");
        Btn.AddAttribute(ItemAttribute.Event, "click(set('MenuOption','[ultra-type:=_Blank]'));");
        Btn.AddAttribute(ItemAttribute.OneSegment, 3);
        Btn = Item.Note.Items.Add("Label", ComponentType.Html, HtmlLabelType.Default);
        Btn.Value = new ActionResult("_self");
        Btn.AddAttribute(ItemAttribute.Event, "click(set('MenuOption','[ultra-type:=_self]'));");
        Btn.AddAttribute(ItemAttribute.OneSegment, 3);
        Btn = Item.Note.Items.Add("Label", ComponentType.Html, HtmlLabelType.Default);
        Btn.Value = new ActionResult("dialog");
        // The last three labels attach their click through the Ultra property instead of an Event
        // attribute, but the script they carry has the same shape.
        Btn.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-type:=dialog]'));");
        Btn.AddAttribute(ItemAttribute.OneSegment, 3);
        Btn = Item.Note.Items.Add("Label", ComponentType.Html, HtmlLabelType.Default);
        Btn.Value = new ActionResult("Width");
        Btn.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-width:=0.7]'));");
        Btn.AddAttribute(ItemAttribute.OneSegment, 3);
        Btn = Item.Note.Items.Add("Label", ComponentType.Html, HtmlLabelType.Default);
        Btn.Value = new ActionResult("Height");
        Btn.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-height:=0.6]'));");
        Btn.AddAttribute(ItemAttribute.OneSegment, 3);

        Item = Section.Items.Add("MenuVisible", ComponentType.PortalHtml);
        Item.Title = new AdvObjectPart(User.Title(Titles.Visible));
        if (BaseDetail["MenuVisible"] != null)
        {
            Item.Value = new ActionResult(BaseDetail["MenuVisible"].ToString());
        }
        Item.Class.Append("sp-html");
        Item.ItemIsCompiled = false;

        Item = Section.Items.Add("Submit", ComponentType.Ultra, HtmlButtonType.Submit);
        // Submit posts to "/Save/" relative to the form action, which is the "save" route in Draw.
        // Replies are shown in divMenuMessage, added right after.
        Item.Action = new ActionResult("/Save/");
        Item.Title = new AdvObjectPart(User.Title(Titles.Save));
        Item.Class.Append(PlatformClass.Primary);
        Item.Class.Append(PlatformClass.Left10);
        Item.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Submit);
        Item.AddAttribute(ItemAttribute.MessageId, "divMenuMessage");
        AdvObjectItem Message = Section.Items.Add("divMenuMessage", ComponentType.PortalMessage);

        // These MenuPlatform writes change only the data given to the compiler. The hidden
        // MenuPlatform field above has already taken its value. MenuPlatform ends up as the
        // Platform entry when one exists, and "1" otherwise.
        BaseDetail.Add("MenuPlatform", "1");
        if (BaseDetail["Platform"] != null)
        {
            BaseDetail.Add("MenuPlatform", BaseDetail["Platform"].ToString());
        }
        else
        {
            BaseDetail.Add("MenuPlatform", ("1"));
        }
        return ElementCompiler.Compile(User, RunOption, Section, RunOption.DrawOption, BaseDetail);
    }
    /// <summary>
    /// Two-step delete on the same route. A request without Confirm renders a confirmation form.
    /// Confirm=true deletes the record, and any other Confirm value returns a cancel notice.
    /// </summary>
    private static ActionResult DeleteMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform, int ProgramMenuId)
    {
        using ProgramMenu Crud = new();
        using ProgramMenuItem MenuItem = ProgramMenuHandler.LoadMenu(User, RunOption, ProgramMenuId);

        // A menu id that loads nothing gets a RecordAuthentication warning, before anything is
        // built or deleted.
        if (MenuItem == null)
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Edit), User.Message(Messages.RecordAuthentication), "");
        }

        string Url = CreateUrl(SelectProgram.ProgramId, Platform) + "&MenuType=" + MenuItem.MenuType.ToString();
        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult Result = ProgramMenuHandler.DeleteMenu(User, RunOption, MenuItem);
                if (Result.ResultType == ResultType.OK)
                {
                    // On success, a notice is shown and the browser is sent to the listing for the
                    // deleted item's menu type, with the program and platform query.
                    return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.NoticeMessage), User.Message(Messages.ActionDone), "").Append(JavaScript.ShowPage(BaseUrl + MenuItem.MenuType.ToString() + "/" + Url, ""));
                }
                return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Edit, Result);
            }
            return JavaScript.ShowNotice(LogType.Empty, User.Message(Messages.ActionCancel), User.Title(Titles.Cancel), "");
        }

        using AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.PortalMessage);

        Page.Items = new AdvObjectItems();
        AdvObjectItem Form = Page.Items.Add("Form", ComponentType.PortalSection);
        Form.Items = new AdvObjectItems();
        // The confirmation form posts Confirm=true with ProgramId and ProgramMenuId to "/delete/",
        // so Draw's default branch routes the second request back here with the same id.
        Form.Action = User.CreateUrl(RunOption, BaseUrl);
        AdvObjectItem Hidden = Form.Items.Add("Confirm", ComponentType.Hidden);
        Hidden.Value = new ActionResult("true");
        Hidden = Form.Items.Add("ProgramId", ComponentType.Hidden);
        Hidden.Value = new ActionResult(SelectProgram.ProgramId.ToString());
        Hidden = Form.Items.Add("ProgramMenuId", ComponentType.Hidden);
        Hidden.Value = new ActionResult(ProgramMenuId.ToString());
        AdvObjectItem Btn = Form.Items.Add("Delete", ComponentType.Ultra, HtmlButtonType.Submit);
        Btn.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Btn.Action = new ActionResult("/delete/");
        Btn.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Submit);
        Btn.AddAttribute(ItemAttribute.MessageId, "Message");

        AdvObjectItem Message = Page.Items.Add("Message", ComponentType.PortalMessage);
        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
    }
    /// <summary>
    /// Builds a menu item from all posted fields and saves it. The owning program is always
    /// overwritten with the selected program, whatever ProgramId was posted.
    /// </summary>
    private static ActionResult SaveMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform)
    {
        using ProgramMenuItem Menu = new(BaseDetail.GetList());
        using ProgramMenu Crud = new();

        Menu.ProgramId = SelectProgram.ProgramId;
        SqlResult Result = ProgramMenuHandler.Save(User, RunOption, Menu);
        // When the caller sends Output, only the saved record's ResultId is returned as text, with
        // no notice or navigation.
        if (BaseDetail["Output"] != null)
        {
            long Id = Result.ResultId;
            return new ActionResult(Id.ToString());
        }
        // A positive ResultId counts as success: the edit dialog closes and the listing reloads
        // for the saved item's menu type and platform. A result of zero or less is shown as a
        // warning.
        if (Result.ResultId > 0)
        {
            return JavaScript.ShowNotice(User, LogType.Notice, Titles.NoticeMessage, Messages.ActionOk, "", "").Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowPage(BaseUrl + Menu.MenuType.ToString() + "/" + CreateUrl(SelectProgram.ProgramId, Menu.MenuPlatform), ""));
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Edit, Result);
    }
    /// <summary>
    /// Restores one menu type for the program and platform. The type is read from the segment after
    /// "reset/", with Quick as the fallback.
    /// </summary>
    private static ActionResult ResetMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform)
    {
        MenuType MenuType = Code.ToEnum(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "reset/"), MenuType.Quick);
        SqlResult Result = ProgramMenuHandler.Reset(User, RunOption, SelectProgram.ProgramId, MenuType, Platform);
        if (Result.ResultType == ResultType.OK)
        {
            // After a successful reset, the listing is appended. ShowMenu reads the action against
            // BaseUrl rather than BaseUrl + "reset/", so the menu it redraws is chosen by that
            // read, not by MenuType here.
            return JavaScript.ShowNotice(User, LogType.Notice, Titles.NoticeMessage, Messages.ActionOk, "", "").Append(ShowMenu(User, RunOption, BaseDetail, SelectProgram, Platform));
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Edit, Result);
    }
    /// <summary>
    /// Builds one board for each value of PlatformType, None included. Each board has a localized
    /// label and four links to the quick, main, profile and application listings for that platform.
    /// </summary>
    private static ActionResult ViewMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, PlatformType Platform)
    {
        using AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.PortalMessage);

        Page.Items = new AdvObjectItems();
        foreach (object Item in Enum.GetValues(typeof(PlatformType)))
        {
            AdvObjectItem Board = Page.Items.Add("Board", LayoutElementType.Board);
            Board.Items = new AdvObjectItems();
            AdvObjectItem Label = Board.Items.Add("Label", ComponentType.Html);
            Label.Title = new AdvObjectPart(User.Language.GetString(Item.ToString()));
            AdvObjectItem Buttons = Board.Items.Add("Buttons", ComponentType.LayoutElement);
            Buttons.Items = new AdvObjectItems();
            var Btn = Buttons.Items.Add("QuickView", SystemElementType.LinkButton);
            Btn.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
            Btn.Action = User.CreateUrl(RunOption, BaseUrl, "/quick/" + CreateUrl(SelectProgram.ProgramId, (PlatformType)Item));
            Btn.Title = new AdvObjectPart(User.Title(Titles.QuickMenu));
            Btn = Buttons.Items.Add("MainMenu", SystemElementType.LinkButton);
            Btn.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
            Btn.Action = User.CreateUrl(RunOption, BaseUrl, "/main/" + CreateUrl(SelectProgram.ProgramId, (PlatformType)Item));
            Btn.Title = new AdvObjectPart(User.Title(Titles.MainMenu));
            Btn = Buttons.Items.Add("ProfileMenu", SystemElementType.LinkButton);
            Btn.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
            Btn.Action = User.CreateUrl(RunOption, BaseUrl, "/Profile/" + CreateUrl(SelectProgram.ProgramId, (PlatformType)Item));
            Btn.Title = new AdvObjectPart(User.Title(Titles.ProfileMenu));
            // The fourth button reuses the "QuickView" item name, but it links to the application
            // listing.
            Btn = Buttons.Items.Add("QuickView", SystemElementType.LinkButton);
            Btn.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/QuickView.png"));
            Btn.Action = User.CreateUrl(RunOption, BaseUrl, "/application/" + CreateUrl(SelectProgram.ProgramId, (PlatformType)Item));
            Btn.Title = new AdvObjectPart(User.Title(Titles.ApplicationMenu));
        }

        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
    }
    /// <summary>
    /// Exports one menu record as JSON. The serialized output is placed as an array under a
    /// "ProgramMenus" object, and the result is shown on a JSON page.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramMenuId)
    {
        using ProgramMenu Crud = ProgramMenuHandler.LoadById(User, RunOption, ProgramMenuId.ToString());

        Json Output = ProgramMenuHandler.SaveToJson(User, RunOption, Crud, out ActionMessage Message);

        try
        {
            using Json JOut = new();

            JsonItem JItem = JOut.Add("ProgramMenus", "");
            JItem.Type = DataType.Object;
            JItem.Items = new JsonArray();
            JsonItem JArray = JItem.Items.Add("", "");
            JArray.Type = DataType.Array;
            JArray.Items = Output.ToArray();

            return PortalPage.ShowJson(User, RunOption, JOut.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
        }
        finally
        {
            // The serialized output is disposed in finally, so it is released even if building or
            // showing the wrapper throws.
            Output?.Dispose();
        }
    }
    /// <summary>
    /// Bulk export is not implemented here; it always returns the Unsupported message.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(User.Message(Messages.Unsupported));
    }
}
