/*
 * Registers the worker admin action and routes its sub-pages. Initial adds the action to
 * Application, and each request then enters Draw, which picks a handler from the sub-action under
 * "/admin/worker/". An empty sub-action goes to Show, "Upgarde" goes to Upgarde, and "log" goes to
 * log. Any other value returns an invalid-action message. Show and Upgarde compile a WebPage with
 * no child items, and log returns a bare successful result.
 */
using Microsoft.AspNetCore.Mvc;
using SmartPlatform;
using SmartPlatform.Compiler;

public static class ManageWorker
{
    private static string BaseUrl = "/admin/worker/";
    /// <summary>
    /// Registers ManageWorker under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registered as a View action that requires login and uses the admin theme, with Draw as
        // its handler and BaseUrl as its route.
        ActionItem itm = Application.Add("platform.ManageWorker", "ManageWorker", Draw, new ActionType[] { ActionType.View }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/worker.png");
        itm.ActTitle = new AdvObjectPart("language.ManageWorker");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.System;
    }
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters Parameters)
    {
        // The sub-action string is matched case by case, so it has to equal "Upgarde" exactly to
        // reach that handler.
        string ActionType = Code.GetActionType(User, RunOption, Parameters.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "":
                return Show(User, RunOption, Parameters);
            case "Upgarde":
                return Upgarde(User, RunOption, Parameters);
            case "log":
                return log(User, RunOption, Parameters);
            default:
                return new ActionResult(User.Message(Messages.InValidAction));
        }
    }
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters Parameters)
    {
        using (var ItemBox = new AdvObjectItem("Page", ComponentType.WebPage))
        {
            // Items is set to an empty collection before compiling, whereas Upgarde leaves it
            // unset.
            ItemBox.Items = new AdvObjectItems();


            return ElementCompiler.Compile(User, RunOption, ItemBox, RunOption.DrawOption, Parameters.GetList());
        }


    }
    public static ActionResult Upgarde(AdvUser User, RunOption RunOption, Parameters Parameters)
    {
        using (var ItemBox = new AdvObjectItem("Page", ComponentType.WebPage))
        {

            return ElementCompiler.Compile(User, RunOption, ItemBox, RunOption.DrawOption, Parameters.GetList());
        }
    }
    public static ActionResult log(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Returns a successful result with no content.
        return new ActionResult(ResultType.Successful);
    }
}
