/*
 * Serves an object page that either replays a cached response or runs a load-and-action step, then
 * answers the check and save actions or renders a form. Show is the entry point: it consults the
 * action cache, registers the two actions on the object so LoadAndAction can report them, and only
 * builds a page when no action produced a result. ShowPage and ShowForm render in the same order:
 * page header first, then the compiled object value, the configured items, or the built-in default
 * form. UltraPage.Show then wraps the result. ShowDefault builds that default form, whose Save
 * button posts to the save action.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;

using Microsoft.Data.SqlClient;

using System.Net.Mail;
using System.Web;
using Microsoft.AspNetCore.Http;

internal static class UltraObjectAttach
{
    public static ActionResult Show(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail, UltraObjectProfileType ProfileType)
    {
        // The cache is consulted only when an action item exists and its cache mode is not None; a
        // missing or empty cache entry falls through to normal processing.
        if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
        {
            CacheItem Current = ObjectHandler.GetActionCache(User, RunOption, BaseDetail);
            if (Current != null && !Current.IsNullOrEmpty())
            {
                // The cached header is restored onto the page only when this run shows a header,
                // so a replayed response keeps the header it was stored with.
                if (RunOption.IsShowHeader(RunOption.ActionItem.Object))
                {
                    if (Current.Header != null) RunOption.Page.Header = new AdvPageHeader(Current.Header);
                }
                return new ActionResult(Current.ToString());
            }
        }

        // Registering these names before LoadAndAction lets it report them through Action.
        Object.BaseActions.Add("check", false);
        Object.BaseActions.Add("save", false);

        // A non-null result means LoadAndAction already produced the response, so it is returned
        // unchanged; otherwise Action names the requested action, if any.
        ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out string Action);
        if (Result != null)
            return Result;

        switch (Action)
        {
            case "check":
                {
                    // The check action answers with the plain text OK on success, or with the
                    // message CheckProfile sets.
                    if (CheckProfile(User, RunOption, BaseDetail, out string Message))
                        return new ActionResult("OK");

                    return new ActionResult(Message);
                }
            case "save":
                {
                    return SaveProfile(User, RunOption, BaseDetail);
                }
        }

        // Only the Attach profile type goes to ShowForm; every other type, including values not
        // listed here, falls through to ShowPage.
        switch (ProfileType)
        {
            case UltraObjectProfileType.Attach: return ShowForm(User, RunOption, Object, BaseDetail, Action);
        }

        return ShowPage(User, RunOption, Object, BaseDetail, Action);
    }
    public static ActionResult ShowPage(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail, string ActionName)
    {
        ActionResult ActionResult = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());

        // A non-empty ObjectValue is compiled with ObjectQuery and takes precedence. Otherwise
        // configured Items are drawn as an object form, and with neither the default form is used.
        if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
        {
            ActionResult.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
        }
        else
        {
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            {
                using (JsonList TabItemList = new JsonArray())
                {
                    using (AdvObjectItem FormOption = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.ObjectForm))
                    {
                        FormOption.Items = RunOption.Object.Items;
                        // The form posts back to this object's URL, built through User.CreateUrl.
                        FormOption.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));

                        // A DrawOption is built from RunOption.DrawOption with Event set to the
                        // action name, and the element compiler receives it together with the
                        // form.
                        using (DrawOption DrawOption = new DrawOption(RunOption.DrawOption))
                        {
                            DrawOption.Event = ActionName;

                            ActionResult.Append(ElementCompiler.Compile(User, RunOption, FormOption, DrawOption, TabItemList));
                        }
                    }
                }
            }
            else
            {
                ActionResult.Append(ShowDefault(User, RunOption, BaseDetail));
            }
        }

        return UltraPage.Show(User, RunOption, Object, ActionResult, BaseDetail);
    }
    /// <summary>
    /// Follows the same precedence as ShowPage: object value first, then configured items, then the
    /// default form.
    /// </summary>
    public static ActionResult ShowForm(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail, string ActionName)
    {
        ActionResult ActionResult = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());

        if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
        {
            ActionResult.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
        }
        else
        {
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            {
                using (JsonList TabItemList = new JsonArray())
                {
                    using (AdvObjectItem FormOption = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.ObjectForm))
                    {
                        FormOption.Items = RunOption.Object.Items;
                        FormOption.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));

                        using (DrawOption DrawOption = new DrawOption(RunOption.DrawOption))
                        {
                            DrawOption.Event = ActionName;

                            ActionResult.Append(ElementCompiler.Compile(User, RunOption, FormOption, DrawOption, TabItemList));
                        }
                    }
                }
            }
            else
            {
                ActionResult.Append(ShowDefault(User, RunOption, BaseDetail));
            }
        }

        return UltraPage.Show(User, RunOption, Object, ActionResult, BaseDetail);
    }
    /// <summary>
    /// Builds a flat form with eight user-field text boxes titled through User.Title, followed by a
    /// Save button and a message division.
    /// </summary>
    public static ActionResult ShowDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("form", ComponentType.Form))
        {
            Item.Items = new AdvObjectItems();
            Item.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));

            Item.Class.Append(PlatformClass.sp_f_flat);
            Item.Items.Add("UserName", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.UserName));
            Item.Items.Add("UserPass", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Password));
            Item.Items.Add("FirstName", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.FirstName));
            Item.Items.Add("LastName", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.LastName));
            Item.Items.Add("UserActive", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Active));
            Item.Items.Add("UserEmail", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Email));
            Item.Items.Add("UserImg", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Image));
            Item.Items.Add("UserMobile", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Mobile));

            AdvObjectItem Save = Item.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Save.Title = new AdvObjectPart(User.Title(Titles.Register));
            // The button runs /save/ and writes its response into the division named div plus the
            // object name plus Message. For an object named Profile the target is
            // divProfileMessage, so the division added below must build the id the same way.
            Save.Action = new ActionResult("/save/");
            Save.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Save.AddAttribute(ItemAttribute.Ultra_Target, "div" + RunOption.Object.ObjectName + "Message");

            Item.Items.Add("div" + RunOption.Object.ObjectName + "Message", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    public static bool CheckProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail, out string Message)
    {
        Message = "";
        return true;
    }
    private static ActionResult SaveProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult ActionResult = new ActionResult(ResultType.Success);

        using (JsonList Parameters = new JsonArray())
        {

        }
        return ActionResult;
    }
}
