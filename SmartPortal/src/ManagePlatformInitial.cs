/*
 * Builds the platform initialisation admin pages. Draw reads the action under BaseUrl. "object"
 * lists the registered actions marked for initialisation, "user" goes to InitialUser, and anything
 * else draws a menu whose buttons lead to those two actions. Both drawn pages compile an
 * AdvObjectItem tree and wrap it with UltraPage.ShowPage together with a Back link.
 */
using System;
using System.Collections.Generic;
using SmartPlatform;


public class ManagePlatformInitial
{
    private static String BaseUrl = "/admin/platform/initial/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        String Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        // Only the exact strings "object" and "user" are routed; every other value, null included,
        // matches no case and falls through to the menu.
        switch (Action)
        {
            case "object":
                return Object(User, RunOption, BaseDetail);

            case "user":
                return InitialUser(User, RunOption, BaseDetail);
        }

        //Platform Control
        using (AdvObjectItem el = new AdvObjectItem("Page", ComponentType.Page))
        {
            el.Items = new AdvObjectItems();

            var _Action = el.Items.Add("ActionLayout", LayoutElementType.ContentPane);
            _Action.Items = new AdvObjectItems();

            var Title = _Action.Items.Add("Title", ComponentType.Label);
            Title.Title = new AdvObjectPart(User.Title(Titles.Program));
            Title.Value = new ActionResult("Initial Platform Actions");

            var Buttons = _Action.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();

            var element = Buttons.Items.Add("object", SystemElementType.Button);
            // The object button adds "/object/" under BaseUrl, the segment the switch above routes
            // to Object.
            element.Action = User.CreateUrl(RunOption, BaseUrl, "/object/");
            element.Title = new AdvObjectPart(User.Title(Titles.Objects));
            element.Image = User.CreateIcon(RunOption, "/object/object.png");

            element = Buttons.Items.Add("User", SystemElementType.Button);
            element.Action = User.CreateUrl(RunOption, BaseUrl, "/User/");
            element.Title = new AdvObjectPart(User.Title(Titles.User));
            element.Image = User.CreateIcon(RunOption, "/object/User.png");

            using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                Page.Items = new AdvObjectItems();

                //Back
                element = Page.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
                element.Action = User.CreateUrl(RunOption, "/admin/program/platform/");
                element.Title = new AdvObjectPart(User.Title(Titles.Back));
                element.Image = User.CreateIcon(RunOption, "/object/back.png");

                // The compiled tree and the Page links are both consumed here, before the using
                // blocks dispose them.
                return UltraPage.ShowPage(User, RunOption, "/admin/platform/setting/", User.Title(Titles.Setting),
                    ElementCompiler.Compile(User, RunOption, el, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", Page, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Lists every entry in Application.Actions whose ActType array contains ActionType.Init, one
    /// label per match, named by ActAction and showing ActName. An action typed Init alongside
    /// other types is listed, and one without Init is skipped. With no matches, the table is drawn
    /// empty.
    /// </summary>
    public static ActionResult Object(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Wrapper = new AdvObjectItem("List", ComponentType.ObjectTable))
        {
            Wrapper.Items = new AdvObjectItems();

            foreach (ActionItem Act in Application.Actions)
            {
                // Array.IndexOf returns -1 only when Init is absent, so Init at any position in
                // the array counts as a match.
                if (Array.IndexOf<ActionType>(Act.ActType, ActionType.Init) != -1)
                {
                    var element = Wrapper.Items.Add(Act.ActAction, ComponentType.Label);
                    element.Value = new ActionResult(Act.ActName);
                }
            }

            using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                Page.Items = new AdvObjectItems();

                //Back
                var element = Page.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Link);
                element.Action = User.CreateUrl(RunOption, "/admin/program/platform/");
                element.Title = new AdvObjectPart(User.Title(Titles.Back));
                element.Image = User.CreateIcon(RunOption, "/object/back.png");

                // Here the ObjectTable itself is compiled, with no Page or ContentPane container
                // around it.
                return UltraPage.ShowPage(User, RunOption, "/admin/platform/setting/", User.Title(Titles.Setting),
                    ElementCompiler.Compile(User, RunOption, Wrapper, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", Page, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Draws nothing: the user action returns a bare _OK result with no page.
    /// </summary>
    public static ActionResult InitialUser(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType._OK);
    }
}
