using System.Text.Json.Nodes;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;



[PlatformCompatible(PlatformType.Application)]
public static class ManagePlatformTools
{
    private static string BaseUrl = "/admin/platform/tools/";

    /// <summary>
    /// Lists tool actions grouped by ActionCategory, one block per category, in enum order.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem BaseForm = new AdvObjectItem("Page", ComponentType.ActionBox))
        {
            BaseForm.Items = new AdvObjectItems();

            foreach (ActionCategory ActCat in Enum.GetValues(typeof(ActionCategory)))
            {
                // Each list is disposed after its block is built.
                using (ActionList ActLst = ActionCompiler.ToList(User, RunOption, ActionType.Tools, ActCat))
                {
                    // Categories with no tools are skipped, so no empty blocks appear.
                    if (ActLst.Count > 0)
                    {
                        AdvObjectItem AOI = BaseForm.Items.Add(ActCat.ToString(), LayoutElementType.Block);
                        AOI.Items = new AdvObjectItems();

                        AdvObjectItem AOI1 = AOI.Items.Add("Title", ComponentType.Label);
                        AOI1.Title = new AdvObjectPart(User.Language.GetString(ActCat.ToString()));
                        AOI1.Value = new ActionResult(ActCat.ToString());

                        AdvObjectItem AOI2 = AOI.Items.Add("Buttons", ComponentType.ButtonGroup);
                        AOI2.Items = new AdvObjectItems();

                        foreach (ActionItem ActItm in ActLst)
                        {
                            AdvObjectItem AOI4 = AOI2.Items.Add(ActItm.ActName, SystemElementType.Button);
                            // Every tool link is tagged with _Source=platform. Because the tag is
                            // appended with "?", it assumes ActUrl has no query string of its own.
                            AOI4.Action = new ActionResult(ActItm.ActUrl + "?_Source=platform");
                            AOI4.Title = new AdvObjectPart(User.Language.GetString(ActItm.ActTitle.ToString()));
                            AOI4.Image = new AdvObjectImage(ActItm.ActIcon);
                            AOI4.AddAttribute(ItemAttribute.Display, Ultra_Model.Module.ToString());
                        }
                    }
                }
            }

            using (AdvObjectItem TP1 = new AdvObjectItem("PageLinks", ComponentType.PageLinkBox))
            {
                TP1.Items = new AdvObjectItems();

                AdvObjectItem TP1I = TP1.Items.Add("Back", ComponentType.Button, HtmlButtonType.Provide);
                // Back goes to a fixed path under the admin URL instead of the parent of BaseUrl.
                TP1I.Action = new ActionResult(Application.DefaultAdminUrl + "/platform/");
                TP1I.Title = new AdvObjectPart(User.Title(Titles.BACK));
                TP1I.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.NAME_TOOLS), ElementCompiler.Compile(User, RunOption, BaseForm, RunOption.DrawOption, null, BaseDetail.GetList()), "Platform.png", BaseUrl, "", TP1, BaseDetail);
            }
        }
    }
}
