/*
 * Serves the two-factor authentication page for a user and saves its outcome. Draw checks edit
 * access and then dispatches on the action type. The empty action builds a form that either offers
 * to disable an existing second factor or shows a new secret as text and as a QR code, with a
 * field for the app's code. The save and disabletwofactor actions reach SaveTwoFa, which stores
 * the change and redirects to the summary.
 */
using System;
using System.Linq;
using System.Web;

namespace SmartPortal.Web.User
{
    public class ManageUserTwoFactor
    {
        /// <summary>
        /// Used for the form action, the back link and the summary redirect; the user base link is
        /// built under its parent.
        /// </summary>
        private static string BaseUrl = "/admin/user/twofa/";
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Access is checked before the action is read, so a save without Edit rights gets the
            // access page and changes nothing.
            if (!RunOption.CheckAccess(User, AccessRole.Edit))
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.User, Titles.Portal, Messages.User, BaseUrl, BaseUrl, BaseDetail);
            }

            var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (ActionType)
            {
                case "summary":
                    return ManageUserSummary.Draw(User, RunOption, BaseDetail);
                case "save":
                // Enabling and disabling share one handler. The posted SetTwoFactorStatus value,
                // not the action name, decides which path SaveTwoFa takes.
                case "disabletwofactor":
                    return SaveTwoFa(User, RunOption, BaseDetail);
                case "":
                    using (var Page = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        Page.Items = new AdvObjectItems();

                        var Html = Page.Items.Add("Form", ComponentType.Form);
                        Html.Items = new AdvObjectItems();

                        Html.Action = User.CreateUrl(RunOption, BaseUrl);
                        Html.Class.Append(PlatformClass.FormSubmit);
                        Html.AddAttribute(ItemAttribute.Enctype, true);


                        // Carries the edited user's id through the post for SaveTwoFa to parse. It
                        // stays unset when no UserId was passed in.
                        var UserId = Html.Items.Add("UserId", ComponentType.Hidden);
                        UserId.Title = new AdvObjectPart(User.Title(Titles.UserId));
                        if (BaseDetail["UserId"] != null)
                        {
                            UserId.Value = new ActionResult(BaseDetail["UserId"].ToString());
                        }

                        // UserTwoFactorStatus decides which half of the form is built: the disable
                        // option or the setup fields.
                        if (UserHandler.UserTwoFactorStatus(User, RunOption, BaseDetail))
                        {
                            var Existed = Html.Items.Add("Existed", ComponentType.Note);
                            Existed.Title = new AdvObjectPart(User.Title(Titles.TwoFactorExisted));
                            Existed.Value = new ActionResult("احرازهویت هویت دومرحله ای شما قبلا فعال شده است.");

                            var SetTwoFactorStatus = Html.Items.Add("SetTwoFactorStatus", ComponentType.Hidden);
                            SetTwoFactorStatus.Title = new AdvObjectPart(User.Title(Titles.TwoFactorDisable));
                            // False makes SaveTwoFa skip code verification and clear the user's
                            // two-factor flag.
                            SetTwoFactorStatus.Value = new ActionResult("false");

                            var DeleteBtn = Html.Items.Add("DisableTwoFactor", ComponentType.Button, HtmlButtonType.Submit);
                            DeleteBtn.Action = new ActionResult("/disableTwoFactor/");
                            DeleteBtn.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            DeleteBtn.Class.Append(PlatformClass.Submit);
                            DeleteBtn.Class.Append(PlatformClass.Button);
                            DeleteBtn.AddAttribute(ItemAttribute.Target, Ultra_Type.Html);
                            DeleteBtn.AddAttribute(ItemAttribute.Form, "divUserMessage");
                        }
                        else
                        {
                            // A new secret is created on every render and nothing is stored here.
                            // It persists only if the post that carries it back in the Token field
                            // is saved.
                            string Token = SmartPlatform.DataControl.User.UserTokensHandler.TwoFactorManager.CreateSecret(160);

                            // This hidden field returns the secret with the post, and SaveTwoFa
                            // checks the app code against it. The note below shows the same value
                            // as the setup code.
                            var QrCodevVisible = Html.Items.Add("Token", ComponentType.Hidden);
                            QrCodevVisible.Title = new AdvObjectPart(User.Title(Titles.SetupCode));
                            QrCodevVisible.Value = new ActionResult(Token);

                            var ChangeStatus = Html.Items.Add("SetTwoFactorStatus", ComponentType.Hidden);
                            ChangeStatus.Title = new AdvObjectPart(User.Title(Titles.TwoFactorDisable));
                            // True makes SaveTwoFa require and verify the app code before enabling
                            // the factor.
                            ChangeStatus.Value = new ActionResult("true");

                            var setupCode = Html.Items.Add("Token", ComponentType.Note);
                            setupCode.Title = new AdvObjectPart(User.Title(Titles.SetupCode));
                            setupCode.Value = new ActionResult(Token);
                            setupCode.ItemMaxLength = 100;
                            setupCode.AddAttribute(ItemAttribute.ModType, 6);

                            var qrCode = Html.Items.Add("QrCode", ComponentType.Image);
                            qrCode.AddAttribute(ItemAttribute.Type, HtmlPictureType.Base64);
                            // The image is embedded as a data URI built from the label "user" and
                            // the secret.
                            qrCode.Image = new AdvObjectImage(SmartPlatform.DataControl.User.UserTokensHandler.TwoFactorManager.GetQrCodeImageAsDataUri("user", Token));
                            qrCode.Class.Append("sp-c-4");

                            // SaveTwoFa reads this field as GeneratedTokenFromUserApp and verifies
                            // it against the posted Token.
                            var validationCode = Html.Items.Add("GeneratedTokenFromUserApp", ComponentType.Text);
                            validationCode.Title = new AdvObjectPart(User.Title(Titles.UserApp));
                            validationCode.ItemMaxLength = 50;
                            validationCode.AddAttribute(ItemAttribute.ModType, 6);

                            var SaveBtn = Html.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                            SaveBtn.Action = new ActionResult("/save/");
                            SaveBtn.Title = new AdvObjectPart(User.Title(Titles.Save));
                            SaveBtn.Class.Append(PlatformClass.Submit);
                            SaveBtn.Class.Append(PlatformClass.Button);
                            SaveBtn.AddAttribute(ItemAttribute.Target, Ultra_Type.Html);
                            SaveBtn.AddAttribute(ItemAttribute.Form, "divUserMessage");

                        }

                        // Empty panel named by both submit buttons in their Form attribute.
                        var divUserMessage = Html.Items.Add("divUserMessage", ComponentType.Page);

                        using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Links))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            // With a UserId, the links lead to that user's summary and user base
                            // pages. Without one, Back points at this page again.
                            if (BaseDetail["UserId"] != null && BaseDetail["UserId"].ToString() != "")
                            {
                                var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.URL);
                                // For UserId 42 the link is built from BaseUrl and
                                // "/summary/?userId=42".
                                Back.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/?userId=" + BaseDetail["UserId"].ToString());
                                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                                Back.Image = User.CreateIcon(RunOption, "/object/back.png");


                                Back = PageLinks.Items.Add("Base", ComponentType.Button, HtmlButtonType.URL);
                                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/base/?userId=" + BaseDetail["UserId"].ToString());
                                Back.Title = new AdvObjectPart(User.Title(Titles.UserBase));
                                Back.Image = new AdvObjectImage("Base.png");
                            }
                            else
                            {
                                var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.URL);
                                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                            }
                            // The page is shown inside the using block because PageLinks is
                            // disposed when the block ends.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.TwoFactor), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "user", "", "", PageLinks, BaseDetail);
                        }
                    }
            }
            // Any action type not matched above gets the ActNotExist message.
            return new ActionResult(User.Message(Messages.ActNotExist));
        }

        /// <summary>
        /// Applies the posted two-factor change. Missing required fields raise exceptions, and
        /// SetTwoFactorStatus picks enable or disable. Every failure is shown to the page as a
        /// WrongCode notice, whether the code, the token save or the flag update failed. Success
        /// returns a SaveDataOk notice followed by navigation to the user's summary.
        /// </summary>
        private static ActionResult SaveTwoFa(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (BaseDetail["UserId"] == null ? BaseDetail["UserId"]?.ToString() == "" : false)
            {
                throw new Exception("UserId is Empty");
            }
            // The value must be present and non-empty. Convert.ToBoolean then accepts only true or
            // false, ignoring case and surrounding spaces, and throws FormatException for anything
            // else.
            if (BaseDetail["SetTwoFactorStatus"] == null || string.IsNullOrEmpty(BaseDetail["SetTwoFactorStatus"].ToString()))
            {
                throw new Exception("SetTwoFactorStatus is Empty");
            }
            if (Convert.ToBoolean(BaseDetail["SetTwoFactorStatus"].ToString()))
            {
                if (BaseDetail["GeneratedTokenFromUserApp"] == null || string.IsNullOrEmpty(BaseDetail["GeneratedTokenFromUserApp"].ToString()))
                {
                    throw new Exception("GeneratedTokenFromUserApp is Empty");
                }
                // These throws fire only when the parameter is missing; an empty Token string
                // still goes on to VerifyCode.
                string Tokened = BaseDetail["Token"]?.ToString() ?? throw new Exception("Token is Empty");
                string GeneratedToken = BaseDetail["GeneratedTokenFromUserApp"]?.ToString() ?? throw new Exception("GeneratedTokenFromUserApp is Empty");

                // The app code is checked against the secret posted back in the hidden Token
                // field.
                bool IsCodeValid = SmartPlatform.DataControl.User.UserTokensHandler.TwoFactorManager.VerifyCode(Tokened, GeneratedToken);
                if (IsCodeValid == true)
                {
                    // Token data is saved first, and the two-factor flag is set only when that
                    // save succeeds.
                    var SaveTokenResult = SmartPlatform.DataControl.User.UserTokensHandler.Save(User, RunOption, BaseDetail);
                    if (SaveTokenResult.ResultType == ResultType.Success)
                    {
                        // int.Parse throws when UserId is absent or not a whole number, so "42"
                        // works while "abc" ends in an exception.
                        var SaveTwoFactorResult = UserHandler.SetUserTwoFactor(User, RunOption, int.Parse(BaseDetail["UserId"].ToString()), true);
                        if (SaveTwoFactorResult.ResultType == ResultType.Success)
                        {
                            long UserId;
                            // int.Parse has already accepted this value, so TryParse yields the
                            // same id. For UserId "42" the redirect is BaseUrl combined with
                            // "/summary/?UserId=42".
                            long.TryParse(BaseDetail["UserId"].ToString(), out UserId);
                            return JavaScript.ShowNotice(LogType.Access, User.Title(Titles.Edit), User.Message(Messages.SaveDataOk), "").
                                                Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/summary/?UserId=" + UserId.ToString()), ""));
                        };
                    }
                    else
                    {
                        // A failed token save is also reported as a wrong code.
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.WrongCode), User.Message(Messages.WrongCode), "");
                    }
                }
                // Reached when the code does not verify or when SetUserTwoFactor does not succeed.
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.WrongCode), User.Message(Messages.WrongCode), "");
            }
            // Disabling needs no app code: the token data is saved and then the flag is set to
            // false.
            var SaveStatusResult = SmartPlatform.DataControl.User.UserTokensHandler.Save(User, RunOption, BaseDetail);
            if (SaveStatusResult.ResultType == ResultType.Success)
            {
                var SaveTwoFactorResult = UserHandler.SetUserTwoFactor(User, RunOption, int.Parse(BaseDetail["UserId"].ToString()), false);
                if (SaveTwoFactorResult.ResultType == ResultType.Success)
                {
                    long UserId;
                    long.TryParse(BaseDetail["UserId"].ToString(), out UserId);
                    return JavaScript.ShowNotice(LogType.Access, User.Title(Titles.Edit), User.Message(Messages.SaveDataOk), "").
                                        Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/summary/?UserId=" + UserId.ToString()), ""));
                };

            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.WrongCode), User.Message(Messages.WrongCode), "");
            }
            // Reached when clearing the flag fails after a successful token save.
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.WrongCode), User.Message(Messages.WrongCode), "");
        }
    }
}
