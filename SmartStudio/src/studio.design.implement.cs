/*
 * Registers an admin design action and routes each request under its base URL to a designer
 * handler chosen by an action key; when no key matches, it renders a page of tiles linking back
 * into the same base URL. Initial registers ManageDesign with Application under BaseUrl. Tile
 * clicks then re-enter ManageDesign with a path segment that the switch resolves.
 */
using System;

internal static class StudioDesign
{
    public static void Initial()
    {
        Application.Add("studio.ManageDesign", "ManageDesign", ManageDesign, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "design.png");
    }
    /// <summary>
    /// Shared by registration, routing and every link this class builds, so changing it moves the
    /// tile links and the route together.
    /// </summary>
    static string BaseUrl = "/admin/studio/design/";

    private static ActionResult ManageDesign(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        StudioType StudioType = StudioType.Classic;

        // Classic is used when the parameter is absent and is also passed to Code.ToEnum as its
        // fallback; only the web handler receives this value.
        if (BaseDetail["StudioType"] != null) StudioType = Code.ToEnum<StudioType>(BaseDetail["StudioType"].ToString(), StudioType.Classic);

        // The key comes from Code.GetActionType, given the user, options, parameter list and
        // BaseUrl; the switch compares it exactly, and any unmatched value, null included, reaches
        // the default branch.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "web": return DesignWebObject.BaseRoute(User, RunOption, StudioType, BaseDetail);
            case "webservice": return DesignWebService.ServiceStudio(User, RunOption, BaseDetail);
            case "app": return DesignAppObject.BaseRoute(User, RunOption, BaseDetail);
            case "frame": return DesignFrameObject.Draw(User, RunOption, BaseDetail);
            case "wizard": return DesignWizard.Show(User, RunOption, BaseDetail);
            case "api": return DesignApi.Draw(User, RunOption, BaseDetail);
            default: return SelectPlatform(User, RunOption, BaseDetail);
        }
    }
    //---------------------------------------------------
    private static ActionResult SelectPlatform(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The using blocks dispose this layout and the footer after ShowPage has returned, because
        // the return sits inside both blocks.
        using (AdvObjectItem Object = new AdvObjectItem("Layout", LayoutElementType.Columns2))
        {
            // Both collections are assigned before any Add call on them.
            Object.Items = new AdvObjectItems();
            Object.Title.Items = new AdvObjectItems();
            //-------------------------------------------------------------------------------------------------

            var Title = Object.Title.Items.Add("Title", ComponentType.Html);
            Title.Title = new AdvObjectPart("Create New Component");

            var Note = Object.Title.Items.Add("Note", ComponentType.Html);
            Note.Title = new AdvObjectPart("Create Your Component From Scratch");
            //--------------------------------------
            //start navigation:
            AdvObjectItem Button = Object.Items.Add("WebSite", ComponentType.Statusbox);
            // Each tile's Action is BaseUrl plus a segment, so a click comes back through
            // ManageDesign, where the switch picks the handler; wizard and api have no tile here.
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/web/");
            Button.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/workflow-1.png");
            Button.Title = new AdvObjectPart(User.Title(Titles.EnWebSite));

            Button = Object.Items.Add("webservice", ComponentType.Statusbox);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/webservice/");
            Button.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/page-1.png");
            Button.Title = new AdvObjectPart(User.Title(Titles.CnWebService));

            Button = Object.Items.Add("app", ComponentType.Statusbox);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/app/");
            Button.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/report-1.png");
            Button.Title = new AdvObjectPart(User.Title(Titles.CnApp));

            Button = Object.Items.Add("Frame", ComponentType.Statusbox);
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Frame/");
            Button.Image = User.CreateIcon(RunOption, "/object//plugins/smartstudio/files/images/studio/form-1.png");
            Button.Title = new AdvObjectPart(User.Title(Titles.CnFrame));

            // The footer is built apart from the layout and passed to ShowPage on its own rather
            // than added to Object.Items.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Footer))
            {
                PageLinks.Items = new AdvObjectItems();

                Button = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Button.Action = User.CreateUrl(RunOption, "/admin/studio/");
                Button.Title = new AdvObjectPart(User.Title(Titles.EnBack));
                Button.Image = User.CreateIcon(RunOption, "/object/back.png");

                // The layout is compiled with the current DrawOption and parameter list, then
                // handed to ShowPage with the page key "EnterStudio".
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "EnterStudio", ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);

            }
        }
    }
}
