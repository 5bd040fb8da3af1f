/*
 * Adds Google reCAPTCHA to a page and verifies the response token that the browser posts back.
 * ShowCaptcha emits the reCAPTCHA script and a g-recaptcha div carrying the site key. CheckCaptcha
 * sends the token from the form field g-recaptcha-response, together with the secret key, to the
 * siteverify endpoint. It passes only when the returned JSON has a success member that parses as
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Numerics;
using System.Net.Http;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;
using System.Reflection.Metadata.Ecma335;
using System.Data.Common;
using System.Linq.Expressions;
using System.Web;
using System.Drawing.Drawing2D;
namespace SmartPlatform
{
    public static class AdvreCaptcha
    {
        public static ActionResult ShowCaptcha(AdvUser User,
            RunOption RunOption,
            ObjectItem Item,
            DrawOption DrawOption,
            AdvDataRow DataRow,
            JsonList BaseDetail)
        {
            // The wrapper tag is named captcha; it is rendered once and disposed in finally.
            HtmlTag Result = new HtmlTag(Item.Id.ToString(), "captcha", string.Empty);
            try
            {
                var ScriptCaptcha = Result.Add(Item.Id.ToString(), "script");
                ScriptCaptcha.AddAttribute("src", "https://www.google.com/recaptcha/api.js");

                var DivRecaptcha = Result.Add(Item.Id.ToString(), "div");
                DivRecaptcha.Class.Append("sp-login-row");
                var RecaptchaMain = DivRecaptcha.Add(Item.Id.ToString(), "div");
                RecaptchaMain.Class.Append("g-recaptcha");
                RecaptchaMain.AddAttribute("data-sitekey", "YOUR_RECAPTCHA_SITE_KEY");
                return new ActionResult(Result.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                if (Result != null)
                {
                    Result.Dispose();
                }
            }
        }
        public static bool CheckCaptcha(AdvUser User,
            RunOption RunOption,
            Parameters BaseDetail,
            out ActionMessage Message)
        {
            string url = "https://www.google.com/recaptcha/api/siteverify";
            string secretKey = "YOUR_RECAPTCHA_SECRET_KEY";
            // A non-empty AppCaptchaSecretKey application setting replaces the literal secret key.
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppCaptchaSecretKey))
            {
                secretKey = Application.Settings.Get(SettingBase.AppCaptchaSecretKey).ToString();
            }
            // The posted token is URL-escaped into the form body, and a missing field is sent as
            // an empty response.
            string remoteip = (string)RunOption.Page.Context.Request.Form["g-recaptcha-response"];
            string usercontent = "secret=" + secretKey + "&response=" + Uri.EscapeDataString(remoteip ?? string.Empty);
            WebResult Result;
            using (AdvWeb pageLoader = new AdvWeb())
            {
                pageLoader.Method = HttpMethod.Post;
                pageLoader.ContentType = "application/x-www-form-urlencoded";
                // Form-encoded POST with a 120 second timeout; BaseDetail's list is handed to the
                // loader as well.
                Result = pageLoader.Load(User, RunOption, new Uri(url), usercontent, TimeSpan.FromSeconds(120), BaseDetail.GetList());
            }
            using (JsonList List = JsonParser.Parser(Result.ToString(), User.NumberFormat(RunOption), out ActionMessage rmessage))
            {
                bool match = false;
                // Scans the top-level members for success, ignoring case. A missing member, or a
                // value that bool.TryParse rejects, leaves match false; for example, "true" passes
                // and "1" fails.
                foreach (JsonItem i in List)
                {
                    if (string.Equals(i.Name, "success", StringComparison.OrdinalIgnoreCase))
                    {
                        bool.TryParse(i.ToString(), out match);
                        break;
                    }
                }
                // A failed check is written to the Secure log before returning false.
                if (!match)
                {
                    Message = new ActionMessage(ResultType.ErrorUserField, Messages.ErrorFindCaptcha, User.Message(Messages.ErrorFindCaptcha));
                    Application.Savelog(User,
                        RunOption,
                        LogType.Secure,
                        ResultType.ErrorUsers,
                        Titles.Captcha,
                        Messages.ErrorFindCaptcha,
                        Message?.ToString() + "Captcha: reCaptch");
                    return false;
                }
                Message = new ActionMessage(ResultType.OK);
                return true;
            }
        }
    }
}
