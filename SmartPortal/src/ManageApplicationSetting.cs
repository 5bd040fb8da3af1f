/*
 * Renders the application settings dashboard: a summary card with the application's title, name
 * and slogan, then four action layouts of link buttons that lead to the edit page and to the admin
 * pages for parameters, value classes, roles, manifest, icon, defaults, access, objects and the
 * settings list. The method changes no data: it reads Application.ApplicationInfo, builds URLs,
 * compiles the element tree and wraps it in a page with a Back link.
 */
using System;
using System.Linq;

public static class ManageApplicationSetting
{
    /// <summary>
    /// Edit's URL is built on BaseUrl itself, while the Base and Object layouts and Back use its
    /// parent, so those pages sit beside this one.
    /// </summary>
    private static String BaseUrl = "/admin/application/setting/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult _Page;
        // Only the bare BaseUrl is served here; any action segment, /edit/ included, gets the
        // UndefinedAction message from this method.
        if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl) != "")
        {
            return new ActionResult(User.Message(Messages.UndefinedAction));
        }

        _Page = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
        using (AdvObjectItem _ObjectItem = new AdvObjectItem("Page", ComponentType.Page))
        {
            _ObjectItem.Items = new AdvObjectItems();
            //  Summary
            AdvObjectItem _Card = _ObjectItem.Items.Add("Summary", ComponentType.Card, HtmlCardType.Shadow);
            _Card.Items = new AdvObjectItems();
            _Card.Class.Append("sp-mx-2"); _Card.Class.Append("sp-rp-2");
            AdvObjectItem _Division = _Card.Items.Add("SummaryWrapper", ComponentType.Container, HtmlDivisionType.Wrapper);
            _Division.Items = new AdvObjectItems();
            AdvObjectItem _DivisionLeft = _Division.Items.Add("SummaryLeft", ComponentType.Container, HtmlDivisionType.Wrapper);
            _DivisionLeft.Items = new AdvObjectItems();
            // The summary sits in a left column, marked sp-c-4, inside the wrapper.
            _DivisionLeft.Class.Append("sp-c-4");
            AdvObjectItem _Page1 = _DivisionLeft.Items.Add("SummaryPage", ComponentType.Page);
            _Page1.Items = new AdvObjectItems();
            AdvObjectItem _Label = _Page1.Items.Add("ApplicationTitle", ComponentType.TitleLabel);
            _Label.Title = new AdvObjectPart(User.Title(Titles.Title));
            // Values are read from Application.ApplicationInfo at render time, so the card shows
            // what is loaded for the running application.
            _Label.Value = new ActionResult(Application.ApplicationInfo.ApplicationTitle);
            _Label = _Page1.Items.Add("ApplicationName", ComponentType.TitleLabel);
            _Label.Title = new AdvObjectPart(User.Title(Titles.Name));
            _Label.Value = new ActionResult(Application.ApplicationInfo.ApplicationName);
            _Label = _Page1.Items.Add("ApplicationSlogon", ComponentType.TitleLabel);
            _Label.Title = new AdvObjectPart(User.Title(Titles.Slogon));
            _Label.Value = new ActionResult(Application.ApplicationInfo.ApplicationSlogon);
            //  ActionLayout   
            AdvObjectItem _Layout = _ObjectItem.Items.Add("ActionLayout", LayoutElementType.Action);
            _Layout.Items = new AdvObjectItems();
            AdvObjectItem _ContainerContent = _Layout.Items.Add("ActionTitle", ComponentType.Label);
            _ContainerContent.Title = new AdvObjectPart(User.Title(Titles.Action));
            // The Value is fixed English text, while the Title is localized through User.Title.
            _ContainerContent.Value = new ActionResult("Application Control");
            AdvObjectItem _Buttons = _Layout.Items.Add("Buttons", ComponentType.Buttons);
            _Buttons.Items = new AdvObjectItems();
            AdvObjectItem _Button = _Buttons.Items.Add("Edit", SystemElementType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Edit));
            _Button.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            // Edit is tied to the SaveObject right; none of the other link buttons on this page
            // calls SetAccess.
            _Button.SetAccess(User, RunOption, AccessRole.SaveObject);
            //  BeginLayout
            _Layout = _ObjectItem.Items.Add("BeginLayout", LayoutElementType.Action);
            _Layout.Items = new AdvObjectItems();
            _ContainerContent = _Layout.Items.Add("Title", ComponentType.Label);
            _ContainerContent.Title = new AdvObjectPart(User.Title(Titles.Start));
            _ContainerContent.Value = new ActionResult("Application Control");
            _Buttons = _Layout.Items.Add("Buttons", ComponentType.Buttons);
            _Buttons.Items = new AdvObjectItems();
            _Button = _Buttons.Items.Add("Parameter", SystemElementType.LinkButton);
            // These three links are built on Application.DefaultAdminUrl rather than BaseUrl, so
            // they follow the configured admin root.
            _Button.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Parameter/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Parameter));
            _Button.Image = User.CreateIcon(RunOption, "/object/Parameter.png");
            _Button = _Buttons.Items.Add("Class", SystemElementType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Class/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.ValueClass));
            _Button.Image = User.CreateIcon(RunOption, "/object/Class.png");
            _Button = _Buttons.Items.Add("Role", SystemElementType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl, "/Application/Role/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Role));
            _Button.Image = User.CreateIcon(RunOption, "/object/Role.png");
            //  BaseLayout
            _Layout = _ObjectItem.Items.Add("BaseLayout", LayoutElementType.Action);
            _Layout.Items = new AdvObjectItems();
            _ContainerContent = _Layout.Items.Add("Title", ComponentType.Label);
            _ContainerContent.Title = new AdvObjectPart(User.Title(Titles.Base));
            _ContainerContent.Value = new ActionResult("Base Application");
            _Buttons = _Layout.Items.Add("Buttons", ComponentType.Buttons);
            _Buttons.Items = new AdvObjectItems();
            _Button = _Buttons.Items.Add("manifest", SystemElementType.LinkButton);
            // The Base links append to the parent of BaseUrl, placing manifest, Icon, Default and
            // Access beside this setting page.
            _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/manifest/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Manifest));
            _Button.Image = User.CreateIcon(RunOption, "/object/manifest.png");
            _Button = _Buttons.Items.Add("Icon", SystemElementType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Icon/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Icon));
            _Button.Image = User.CreateIcon(RunOption, "/object/favicon.png");
            _Button = _Buttons.Items.Add("Default", SystemElementType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Default/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Default));
            _Button.Image = User.CreateIcon(RunOption, "/object/Default.png");
            _Button = _Buttons.Items.Add("Access", SystemElementType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Access/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Access));
            _Button.Image = User.CreateIcon(RunOption, "/object/Access.png");
            //  ObjectLayout
            _Layout = _ObjectItem.Items.Add("ObjectLayout", LayoutElementType.Action);
            _Layout.Items = new AdvObjectItems();
            _ContainerContent = _Layout.Items.Add("Title", ComponentType.Label);
            _ContainerContent.Title = new AdvObjectPart(User.Title(Titles.Objects));
            _ContainerContent.Value = new ActionResult("Reports");
            _Buttons = _Layout.Items.Add("Buttons", ComponentType.Buttons);
            _Buttons.Items = new AdvObjectItems();
            _Button = _Buttons.Items.Add("object", SystemElementType.LinkButton);
            _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/object/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Item));
            _Button.Image = User.CreateIcon(RunOption, "/object/object.png");
            _Button = _Buttons.Items.Add("setting", SystemElementType.LinkButton);
            // This link goes one level deeper than its neighbour, to setting/list/ under the
            // parent.
            _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/setting/list/");
            _Button.Title = new AdvObjectPart(User.Title(Titles.Error));
            _Button.Image = User.CreateIcon(RunOption, "/object/setting.png");
            using (AdvObjectItem _PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks ))
            {
                _PageLinks.Items = new AdvObjectItems();
                _Button = _PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.LinkButton);
                // Back leads to the parent of BaseUrl.
                _Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                _Button.Title = new AdvObjectPart(User.Title(Titles.Backward));
                _Button.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The tree is compiled with the request's fields and placed in the page with
                // Setting as title, passing the string Program where the role page passes Role.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, _ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", _PageLinks, BaseDetail);
            }
        }
    }
}
