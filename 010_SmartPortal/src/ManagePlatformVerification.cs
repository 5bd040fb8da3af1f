using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;


[PlatformCompatible(PlatformType.Application)]
public static class ManagePlatformVerification
{
    private static string BaseUrl = "/admin/platform/verification/";

    /// <summary>
    /// Without the "verify" action type, shows one block with a Verify button that points back to
    /// BaseUrl plus "/verify/".
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        if (ActType == "verify") { return VerifyPlatform(User, RunOption, BaseDetail); }
        
        using (AdvObjectItem BaseForm = new AdvObjectItem("Page", ComponentType.ActionBox))
        {
            BaseForm.Items = new AdvObjectItems();
            AdvObjectItem AOI = BaseForm.Items.Add("Update", LayoutElementType.Block);

            AOI.Items = new AdvObjectItems();

            AdvObjectItem AOI1 = AOI.Items.Add("Title", ComponentType.Label);
            AOI1.Title = new AdvObjectPart(User.Language.GetString("PlatformVerification"));
            AOI1.Value = new ActionResult("PlatformVerification");

            AdvObjectItem AOI2 = AOI.Items.Add("Buttons", ComponentType.ButtonGroup);
            AOI2.Items = new AdvObjectItems();

            AdvObjectItem AOI3 = AOI2.Items.Add("Verify", SystemElementType.Button);
            AOI3.Action = User.CreateUrl(RunOption, BaseUrl, "/verify/");
            AOI3.Title = new AdvObjectPart(User.Language.GetString("VerifyPlatform"));
            AOI3.Image = User.CreateIcon(RunOption, "/object/Verify.png");
            AOI3.AddAttribute(ItemAttribute.Display, Ultra_Model.Module.ToString());

            using (AdvObjectItem TP1 = new AdvObjectItem("PageLinks", ComponentType.PageLinkBox))
            {
                TP1.Items = new AdvObjectItems();

                AdvObjectItem TP1I = TP1.Items.Add("Back", ComponentType.Button, HtmlButtonType.Provide);
                TP1I.Action = new ActionResult(Application.DefaultAdminUrl + "/platform/");
                TP1I.Title = new AdvObjectPart(User.Title(Titles.BACK));
                TP1I.Image = User.CreateIcon(RunOption, "/object/back.png");

                // The page title reuses NAME_TOOLS.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.NAME_TOOLS), ElementCompiler.Compile(User, RunOption, BaseForm, RunOption.DrawOption, null, BaseDetail.GetList()), "Platform.png", BaseUrl, "", TP1, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Runs the integrity check and always returns a plain text message, never an exception.
    /// </summary>
    private static ActionResult VerifyPlatform(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            TaskResult R = PlatformVerificaion.Verify(User, RunOption);

            // Any status other than RanToCompletion counts as a failure, and the task's message is
            // included.
            if (R.TaskStatus != TaskStatus.RanToCompletion) { return new ActionResult("Verification failed: " + R.Message); }
            else
            {
                return new ActionResult("Platform verification completed successfully.");
            }
        }
        catch (Exception Error)
        { 
            // Exceptions thrown by the check are turned into an error message.
            return new ActionResult("Error during verification: " + Error.Message);
        }
    }
}
