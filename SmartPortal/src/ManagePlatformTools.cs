/*
 * Builds the platform tools admin page. For every value of ActionCategory it asks ActionCompiler
 * for the Tools actions in that category. When any exist, it adds a block holding a translated
 * title label and a button group with one button per action. The finished tree is compiled and
 * shown with a Back link to the platform admin root; nothing is saved or changed here.
 */
using System.Text.Json.Nodes;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;



[PlatformCompatible(PlatformType.Application)]
public static class ManagePlatformTools
{
    /// <summary>
    /// Used as the page URL and as the base argument to ShowPage; the tool buttons take their own
    /// URLs from each action.
    /// </summary>
    private static string BaseUrl = "/admin/platform/tools/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem BaseForm = new AdvObjectItem("Page", ComponentType.ActionBox))
        {
            BaseForm.Items = new AdvObjectItems();

            // Walks every declared value of ActionCategory in enum order, so block order on the
            // page follows the enum.
            foreach (ActionCategory ActCat in Enum.GetValues(typeof(ActionCategory)))
            {
                // Each category's list is disposed as soon as its buttons are built.
                using (ActionList ActLst = ActionCompiler.ToList(User, RunOption, ActionType.Tools, ActCat))
                {
                    // Categories with no Tools actions produce no block at all, so an empty
                    // category leaves no empty heading.
                    if (ActLst.Count > 0)
                    {
                        AdvObjectItem Block = BaseForm.Items.Add(ActCat.ToString(), LayoutElementType.Block);
                        Block.Items = new AdvObjectItems();

                        AdvObjectItem BlockTitle = Block.Items.Add("Title", ComponentType.Label);
                        BlockTitle.Title = new AdvObjectPart(User.Language.GetString(ActCat.ToString()));
                        BlockTitle.Value = new ActionResult(ActCat.ToString());

                        AdvObjectItem Buttons = Block.Items.Add("Buttons", ComponentType.ButtonGroup);
                        Buttons.Items = new AdvObjectItems();

                        foreach (ActionItem ActItm in ActLst)
                        {
                            AdvObjectItem Button = Buttons.Items.Add(ActItm.ActName, SystemElementType.Button);
                            // "?_Source=platform" is appended to each action URL, marking the
                            // request as coming from this page.
                            Button.Action = new ActionResult(ActItm.ActUrl + "?_Source=platform");
                            Button.Title = new AdvObjectPart(User.Language.GetString(ActItm.ActTitle.ToString()));
                            Button.Image = new AdvObjectImage(ActItm.ActIcon);
                            // Every button carries the same Display attribute, taken from
                            // Ultra_Model.Module.
                            Button.AddAttribute(ItemAttribute.Display, Ultra_Model.Module.ToString());
                        }
                    }
                }
            }

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinkBox))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Provide);
                // Back goes to the platform admin root under Application.DefaultAdminUrl rather
                // than to a parent derived from BaseUrl.
                BackButton.Action = new ActionResult(Application.DefaultAdminUrl + "/platform/");
                BackButton.Title = new AdvObjectPart(User.Title(Titles.BACK));
                BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                // Compile is called with null before the parameter list, unlike the settings page.
                // The page is shown with "Platform.png" and BaseUrl among the arguments.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.NAME_TOOLS), ElementCompiler.Compile(User, RunOption, BaseForm, RunOption.DrawOption, null, BaseDetail.GetList()), "Platform.png", BaseUrl, "", PageLinks, BaseDetail);
            }
        }
    }
}
