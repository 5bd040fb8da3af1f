/*
 * Serves a slider puzzle captcha built from one background picture. ShowCaptcha renders the
 * container markup. Draw with type "1" streams the picture with a 50 by 50 white hole at x, y, and
 * any other type streams the matching 50 by 50 piece cut from the untouched picture. The piece
 * position is read from the session values CaptchaX and CaptchaY rather than from the call, so
 * hole and piece line up only when the x and y given for type "1" are the ones stored there.
 * CheckCaptcha does not look at positions at all: it passes only on the session value Captcha.
 */
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.AspNetCore.Http;
using System;

namespace SmartPlatform
{
    /// <summary>
    /// Advanced Puzzle Captcha
    /// </summary>
    public static class AdvPuzzleCaptcha
    {
        /// <summary>
        /// Folder of the background picture. Both Draw and CropImage append /PuzzleCaptcha.jpg to
        /// it and map the result through Files.MapPath.
        /// </summary>
        private static string CaptchaPath = "/themes/base/Images/Captcha/";
        /// <summary>
        /// Show Captcha
        /// </summary>
        /// <param name="User">Current</param>
        /// <param name="RunOption"></param>
        /// <param name="Item">Section</param>
        /// <param name="DrawOption"></param>
        /// <param name="DataRow"></param>
        /// <param name="BaseDetail">Parameters</param>
        /// <returns></returns>
        public static ActionResult ShowCaptcha(AdvUser User,
            RunOption RunOption,
            ObjectItem Item,
            DrawOption DrawOption,
            AdvDataRow DataRow,
            JsonList BaseDetail)
        {
            // Wrapper that is rendered once and disposed in finally, even if building the tree
            // throws.
            HtmlTag Result = new HtmlTag(Item.Id.ToString(), "div", string.Empty);
            try
            {
                // A self-closing link tag pulls in the slider captcha stylesheet ahead of the
                // markup.
                var CaptchaScriptCss = Result.AddSingle(Item.Id.ToString(), "link", "");
                CaptchaScriptCss.AddAttribute("href", "/themes/base/css/slidercaptcha.css");
                CaptchaScriptCss.AddAttribute("rel", "stylesheet");

                var DivContainer = Result.Add(Item.Id.ToString(), "div");
                DivContainer.Class.Append("container-fluid");

                var DivRow = DivContainer.Add(Item.Id.ToString(), "div");
                DivRow.Class.Append("sp-c");

                var DivCol = DivRow.Add(Item.Id.ToString(), "div");
                DivCol.Class.Append("sp-c-12");

                // Card with id divCaptcha and the sp-slider-captcha classes. Its body holds an
                // empty div with id captcha, and nothing is drawn inside that div here.
                var DivCaptcha = DivCol.Add(Item.Id.ToString(), "div");
                DivCaptcha.Id = "divCaptcha";
                DivCaptcha.Class.Append("sp-slider-captcha sp-card");
                var DivCardBody = DivCaptcha.Add(Item.Id.ToString(), "div");
                DivCardBody.Class.Append("card-body");

                DivCardBody.Add(Item.Id.ToString(), "div").Id = "captcha";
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

        /// <summary>
        /// Passes only when the session value Captcha exists and Code.CheckBoolean accepts it.
        /// Otherwise Message carries the ErrorCaptcha text and the result is false.
        /// </summary>
        public static bool CheckCaptcha(AdvUser User,
            RunOption RunOption,
            string CaptchaName,
            Parameters BaseDetail,
            out ActionMessage Message)
        {
            if (RunOption.Page.Context.Session.GetString("Captcha") != null && Code.CheckBoolean(RunOption.Page.Context.Session.GetString("Captcha")))
            {
                Message = new ActionMessage(ResultType.OK);
                return true;
            }
            Message = new ActionMessage(ResultType.ErrorUserField, Messages.ErrorCaptcha, User.Message(Messages.ErrorCaptcha));
            return false;
        }
        /// <summary>
        /// Draw slider picture verification code
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="type"></param>
        public static void Draw(AdvUser User,
            RunOption RunOption,
            JsonList BaseDetail,
            int x,
            int y,
            string type)
        {
            // The picture is loaded from disk on every call and changed only in memory, so the
            // file on disk never gets a hole.
            using (Bitmap Source = new Bitmap(User.Program(RunOption).Files.MapPath(User, CaptchaPath + "/PuzzleCaptcha.jpg")))
            {
                Graphics g = Graphics.FromImage(Source);
                // The hole and the piece share this fixed 50 by 50 size.
                int _width = 50;
                int _height = 50;
                if (type == "1")
                {
                    // The time the holed picture was served is stored in the session as
                    // CaptchaDate.
                    RunOption.Page.Context.Session.SetString("CaptchaDate", DateTime.Now.ToString());
                    Pen pen = new Pen(new SolidBrush(Color.White), 1);
                    // Paints the hole: a solid white 50 by 50 square with its top-left corner at
                    // x, y. For example, x = 100 and y = 40 cover pixels 100..149 across and
                    // 40..89 down.
                    g.FillRectangle(new SolidBrush(Color.White), x, y, _width, _height);
                    // The content type and the body both follow the Standard-or-page split: the
                    // HTTP response and WriteBody under Standard, RunOption.Page otherwise.
                    if (Application.ApplicationRoot == ApplicationRoot.Standard)
                    {
                        RunOption.Page.Context.Response.ContentType = "image/jpeg";
                    }
                    else
                    {
                        RunOption.Page.ContentType = "image/jpeg";
                    }
                    using (MemoryStream ms = new MemoryStream())
                    {
                        Source.Save(ms, ImageFormat.Jpeg);
                        if (Application.ApplicationRoot == ApplicationRoot.Standard)
                        {
                            Application.WriteBody(User, RunOption, ms.GetBuffer());
                        }
                        else
                        {
                            RunOption.Page.Stream = new MemoryStream();
                            ms.WriteTo(RunOption.Page.Stream);
                        }
                    }
                    g.Dispose();
                }
                else
                {
                    // The parameters are overwritten from the session. A missing or non-numeric
                    // value makes TryParse set 0, so the piece is then cut from the top-left
                    // corner.
                    int.TryParse(RunOption.Page.Context.Session.GetString("CaptchaX"), out x);
                    int.TryParse(RunOption.Page.Context.Session.GetString("CaptchaY"), out y);
                    CropImage(User, RunOption, Source, x, y, _width, _height);
                }
            }
        }
        /// <summary>
        /// Crop Image
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="source"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        public static void CropImage(
            AdvUser User,
            RunOption RunOption,
            Bitmap source,
            int x,
            int y,
            int _width,
            int _height)
        {
            // The picture is read from disk again here. The 50 by 50 source rectangle at x, y is
            // drawn at 0, 0 of a new bitmap, which gives exactly the area Draw whitens for the
            // same x and y.
            using (Bitmap Source1 = new Bitmap(User.Program(RunOption).Files.MapPath(User, CaptchaPath + "/PuzzleCaptcha.jpg")))
            {
                using (Bitmap Crop = new Bitmap(_width, _height))
                {
                    using (Graphics g = Graphics.FromImage(Crop))
                    {
                        g.DrawImage(Source1, 0, 0, new Rectangle(x, y, _width, _height), GraphicsUnit.Pixel);
                        g.Flush();
                    }
                    if (Application.ApplicationRoot == ApplicationRoot.Standard)
                    {
                        RunOption.Page.Context.Response.ContentType = "image/jpeg";
                    }
                    else
                    {
                        RunOption.Page.ContentType = "image/jpeg";
                    }
                    // The piece is encoded as JPEG and sent through WriteBody under Standard, or
                    // copied into a fresh RunOption.Page.Stream otherwise.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        Crop.Save(ms, ImageFormat.Jpeg);
                        if (Application.ApplicationRoot == ApplicationRoot.Standard)
                        {
                            Application.WriteBody(User, RunOption, ms.GetBuffer());
                        }
                        else
                        {
                            RunOption.Page.Stream = new MemoryStream();
                            ms.WriteTo(RunOption.Page.Stream);
                        }
                    }
                }
            }
        }
    }
}
