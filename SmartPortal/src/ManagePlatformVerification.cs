/*
 * Shows a platform verification page holding a single Verify button. When the request's action
 * type is "verify", it runs PlatformVerificaion.Verify instead of drawing the page. The
 * verification result, or any exception it throws, is turned into a short plain-text ActionResult
 * rather than a full page.
 */
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;


[PlatformCompatible(PlatformType.Application)]
public static class ManagePlatformVerification
{
    private static string BaseUrl = "/admin/platform/verification/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action type comes from the request parameters relative to BaseUrl; only "verify"
        // changes the path, and anything else draws the page.
        string ActType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        if (ActType == "verify") { return VerifyPlatform(User, RunOption, BaseDetail); }
        
        using (AdvObjectItem BaseForm = new AdvObjectItem("Page", ComponentType.ActionBox))
        {
            BaseForm.Items = new AdvObjectItems();
            AdvObjectItem Block = BaseForm.Items.Add("Update", LayoutElementType.Block);

            Block.Items = new AdvObjectItems();

            AdvObjectItem BlockTitle = Block.Items.Add("Title", ComponentType.Label);
            BlockTitle.Title = new AdvObjectPart(User.Language.GetString("PlatformVerification"));
            BlockTitle.Value = new ActionResult("PlatformVerification");

            AdvObjectItem Buttons = Block.Items.Add("Buttons", ComponentType.ButtonGroup);
            Buttons.Items = new AdvObjectItems();

            AdvObjectItem VerifyButton = Buttons.Items.Add("Verify", SystemElementType.Button);
            // The button's URL is built from BaseUrl plus "/verify/", which is the request that
            // reaches VerifyPlatform through Draw.
            VerifyButton.Action = User.CreateUrl(RunOption, BaseUrl, "/verify/");
            VerifyButton.Title = new AdvObjectPart(User.Language.GetString("VerifyPlatform"));
            VerifyButton.Image = User.CreateIcon(RunOption, "/object/Verify.png");
            VerifyButton.AddAttribute(ItemAttribute.Display, Ultra_Model.Module.ToString());

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinkBox))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Provide);
                BackButton.Action = new ActionResult(Application.DefaultAdminUrl + "/platform/");
                BackButton.Title = new AdvObjectPart(User.Title(Titles.BACK));
                BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                // The page reuses the tools title and the "Platform.png" argument with the same
                // ShowPage layout as the tools page.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.NAME_TOOLS), ElementCompiler.Compile(User, RunOption, BaseForm, RunOption.DrawOption, null, BaseDetail.GetList()), "Platform.png", BaseUrl, "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Returns one of three plain messages: success, failure with the task's message, or an
    /// exception's message.
    /// </summary>
    private static ActionResult VerifyPlatform(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            TaskResult R = PlatformVerificaion.Verify(User, RunOption);

            // Only TaskStatus.RanToCompletion counts as success; every other status, such as
            // Faulted or Canceled, is reported as a failure with R.Message appended.
            if (R.TaskStatus != TaskStatus.RanToCompletion) { return new ActionResult("Verification failed: " + R.Message); }
            else
            {
                return new ActionResult("Platform verification completed successfully.");
            }
        }
        catch (Exception Error)
        { 
            return new ActionResult("Error during verification: " + Error.Message);
        }
    }
}
