/*
 * Renders a simple arithmetic captcha block, builds a question with its numeric answer, paints the
 * question as a distorted JPEG and checks a submitted answer. ShowCaptcha emits an image pointing
 * at /user/Captcha/math/ next to a text input named Captcha. Generate returns the question text
 * and passes the answer out through res. Generate reuses the question held in the user setting
 * Captcha while its CaptchaDate is under five seconds old, so quick repeat requests see the same
 * text. CheckCaptcha passes only when the session value CaptchaRes holds the expected answer, and
 * nothing in this class writes that value, so whatever serves the image must store it there.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Web;
using System.IO;
using System.Data;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Data.Odbc;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace SmartPlatform
{
    /// <summary>
    /// Advanced Captcha
    /// </summary>
    public static class AdvMathCaptcha
    {
        /// <summary>
        /// Upper bounds for a width or height requested through BaseDetail. A larger, zero,
        /// negative or non-numeric value leaves Draw at its 120 by 60 default.
        /// </summary>
        private const int MaxCaptchaWidth = 800;
        private const int MaxCaptchaHeight = 400;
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
            // Root wrapper for the whole block. Every child below is created with the item id, and
            // the tree is rendered once by Result.Draw and then disposed in the finally block,
            // even if building it throws.
            HtmlTag Result = new HtmlTag(Item.Id.ToString(), "div", string.Empty);
            try
            {
                // Left half-width column holding the captcha image, a refresh link and a refresh
                // icon.
                var DivCaptcha = Result.Add(Item.Id.ToString(), "div");
                DivCaptcha.Class.Append("sp-c-6");

                HtmlTagImg ImgCaptcha = DivCaptcha.AddImage(Item.Id.ToString());
                ImgCaptcha.Style.Append("width:80px;height:32px;");
                ImgCaptcha.Id = "imgCaptcha";
                ImgCaptcha.Source = "/user/Captcha/math/?rand=[rand(8)]&type=num";
                // The image and the link both carry the same ultra-role, ultra-target and
                // ultra-type values. Here ultra-target names the Id set just above, which ties
                // both elements to this image; type=num in the source matches ultra-type.
                ImgCaptcha.AddAttribute("ultra-role", "captcha");
                ImgCaptcha.AddAttribute("ultra-target", "imgCaptcha");
                ImgCaptcha.AddAttribute("ultra-type", "num");
                ImgCaptcha.Title = "Captcha";

                HtmlTagA TagA = ImgCaptcha.AddTagA(Item.Id.ToString(), "javascript:void(0)");
                TagA.AddAttribute("ultra-role", "captcha");
                TagA.AddAttribute("ultra-target", "imgCaptcha");
                TagA.AddAttribute("ultra-type", "num");
                TagA.Title = User.Title(Titles.Refresh);

                // ImgCaptcha is reused for a second image, the refresh icon resolved through
                // User.GetIcon. The captcha image built above is already attached to DivCaptcha,
                // so reassigning the variable does not replace it.
                ImgCaptcha = DivCaptcha.AddImage(Item.Id.ToString());
                ImgCaptcha.Source = User.GetIcon(RunOption, "/Images/refresh.png");
                ImgCaptcha.Style.Append("max-height:30px;max-width:30px;");

                // Right half-width column holding the key icon, the answer input and a hidden
                // note.
                var DivKey = Result.Add(Item.Id.ToString(), "div");
                DivKey.Class.Append("sp-c-6");

                DivKey.Add(Item.Id.ToString(), "i").Class.Append("fa fa-key icon");
                var CaptchaTxt = DivKey.AddSingle(Item.Id.ToString(), "input", "text");
                CaptchaTxt.Id = "Captcha";
                CaptchaTxt.AddAttribute("name", "Captcha");
                CaptchaTxt.AddAttribute("placeholder", "Captcha");
                // The input accepts up to 10 characters. That is more than any answer needs, since
                // Generate's operands are at most 7 and 7 * 7 = 49.
                CaptchaTxt.AddAttribute("maxlength", "10");
                CaptchaTxt.AddAttribute("data-required", "");
                // Autocomplete is off so the browser does not offer an earlier answer.
                CaptchaTxt.AddAttribute("autocomplete", "off");

                HtmlTag DivMessage = DivKey.Add(Item.Id.ToString(), "div");
                DivMessage.Id = "CaptchaNote";
                // The note starts hidden through the sp-none class and holds the captcha title
                // text.
                DivMessage.Class.Append("sp-none");
                DivMessage.InnerHtml.Append(User.Title(Titles.Captcha));
                // The rendered markup is captured into the ActionResult before the finally block
                // disposes Result.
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
        /// Generate Captcha
        /// </summary>
        /// <param name="User"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        public static string Generate(AdvUser User,
            JsonList BaseDetail,
            out int res)
        {
            string ret = "";
            DateTime LastDate;
            // Reuse window: when both user settings exist and CaptchaDate parses, a question
            // stamped less than five seconds ago is returned unchanged. For example, one stamped
            // at 10:00:00 is reused at 10:00:04 but not at 10:00:05. An unparseable date or a
            // missing setting falls through to a new question.
            if (User.HasSettings("Captcha") && User.HasSettings("CaptchaDate") && DateTime.TryParse(User.GetSettings("CaptchaDate"), out LastDate))
            {
                TimeSpan result = (DateTime.Now - LastDate);
                if (result.TotalSeconds < 5)
                {
                    ret = User.GetSettings("Captcha");
                }
            }
            res = 0;
            // A fresh question is built only when nothing was reused, because ret is still empty
            // only in that case.
            if (string.IsNullOrEmpty(ret))
            {
                // GetInt32 excludes its upper bound. Math.Pow(1d, 1) is 1 and Math.Pow(9d, 1) - 1
                // is 8, so each operand is drawn from 1 to 7 by the cryptographic generator.
                int r1 = RandomNumberGenerator.GetInt32(Convert.ToInt32(Math.Pow(1d, 1)), Convert.ToInt32(Math.Pow(9d, 1) - 1));
                int r2 = RandomNumberGenerator.GetInt32(Convert.ToInt32(Math.Pow(1d, 1)), Convert.ToInt32(Math.Pow(9d, 1) - 1));
                var op = RandomNumberGenerator.GetInt32(Convert.ToInt32(Math.Pow(1d, 1)), Convert.ToInt32(Math.Pow(4d, 1) - 1));
                switch (op)
                {
                    case 1:
                        // For subtraction the larger operand goes first so the answer is never
                        // negative. For example, r1 = 3 and r2 = 6 give "6 - 3" with res 3, and
                        // equal operands give 0.
                        if (r2 > r1)
                        {
                            ret = r2.ToString() + " - " + r1.ToString();
                            res = r2 - r1;
                        }
                        else
                        {
                            ret = r1.ToString() + " - " + r2.ToString();
                            res = (r1 - r2);
                        }
                        break;
                    case 2:
                        // Multiplication keeps the draw order; the largest possible answer is 7 *
                        // 7 = 49.
                        ret = r1.ToString() + " * " + r2.ToString();
                        res = r1 * r2;
                        break;
                    case 3:
                        if (r2 > r1)
                        {
                            ret = r2.ToString() + " / " + r1.ToString();
                            res = r2 - r1;
                        }
                        else
                        {
                            ret = r1.ToString() + " / " + r2.ToString();
                            res = (r1 - r2);
                        }
                        break;
                    default:
                        ret = r1.ToString() + " + " + r2.ToString();
                        res = r1 + r2;
                        break;
                }
            }
            // Only the display text is returned; the numeric answer leaves through res.
            return ret;
        }
        /// <summary>
        /// draw picture verification code
        /// </summary>
        /// <param name="RunOption"></param>
        /// <param name="text">drawing text</param>  
        /// <returns></returns>  
        public static void Draw(AdvUser User,
            RunOption RunOption,
            JsonList BaseDetail,
            string text)
        {
            // Defaults are a 120 by 60 canvas, a white background and sky blue text. The
            // BaseDetail keys background, color, width and height override them.
            int WidthCaptcha = 120;
            int HightCaptcir = 60;
            int FontSize = 40;
            System.Drawing.Color BackColor = System.Drawing.Color.White;
            System.Drawing.Color TextColor = System.Drawing.Color.SkyBlue;
            // Colors work with or without a leading #, because the # is stripped and then re-added
            // before ColorTranslator.FromHtml. So "ff0000" and "#ff0000" both give red.
            if (BaseDetail["background"] != null)
            {
                BackColor = System.Drawing.ColorTranslator.FromHtml("#" + BaseDetail["background"].ToString().Replace("#", ""));
            }
            if (BaseDetail["color"] != null)
            {
                TextColor = System.Drawing.ColorTranslator.FromHtml("#" + BaseDetail["color"].ToString().Replace("#", ""));
            }
            if (BaseDetail["width"] != null)
            {
                // A requested width is used only when it parses and lies in 1..MaxCaptchaWidth.
                // For example, "1000" or "abc" keeps 120; height follows the same rule with
                // MaxCaptchaHeight.
                if (int.TryParse(BaseDetail["width"].ToString(), out int RequestedWidth) && RequestedWidth > 0 && RequestedWidth <= MaxCaptchaWidth)
                {
                    WidthCaptcha = RequestedWidth;
                }
            }
            if (BaseDetail["height"] != null)
            {
                if (int.TryParse(BaseDetail["height"].ToString(), out int RequestedHeight) && RequestedHeight > 0 && RequestedHeight <= MaxCaptchaHeight)
                {
                    HightCaptcir = RequestedHeight;
                }
            }
            // The canvas is 32-bit ARGB, and the using block disposes the bitmap after it has been
            // encoded.
            using (Bitmap bmp = new Bitmap(WidthCaptcha, HightCaptcir, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                Graphics graph = Graphics.FromImage(bmp);
                graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Rectangle r = new Rectangle(0, 0, WidthCaptcha, HightCaptcir);

                // Background: a light gray confetti hatch over BackColor, covering the whole
                // rectangle.
                HatchBrush hb = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.SmallConfetti, System.Drawing.Color.LightGray, BackColor);
                graph.FillRectangle(hb, r);

                // Shrinks the font in steps of 8, starting from the image height minus 10, until
                // the measured text fits the width. With a height of 60 the first try is 42, then
                // 34, then 26, and so on.
                float fontSize = r.Height - 10, fW;
                System.Drawing.Font font;
                SizeF fSize;
                do
                {
                    fontSize -= 8;
                    font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, fontSize, System.Drawing.FontStyle.Bold);
                    fSize = graph.MeasureString(text, font);
                    fW = fSize.Width;
                }
                while (fW > r.Width);

                // Centers the text both horizontally and vertically inside r when it is turned
                // into a path.
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

                gp.AddString(text, font.FontFamily, (int)font.Style, FontSize, r, format);

                // Warp targets: each corner of r is pulled inward by up to a quarter of the width
                // and height. For example, with a width of 120 the top-left x lands between 0 and
                // 29.75. The points are listed as top-left, top-right, bottom-left, bottom-right.
                float wf = 4;
                Random rd = new Random();
                PointF[] pnts = new PointF[]{
                    new PointF(rd.Next(r.Width)/wf,rd.Next(r.Height)/wf),
                    new PointF(r.Width - rd.Next(r.Width)/wf,rd.Next(r.Height)/wf),
                    new PointF(rd.Next(r.Width)/wf,r.Height- rd.Next(r.Height)/wf),
                    new PointF(r.Width- rd.Next(r.Width)/wf,r.Height- rd.Next(r.Height)/wf)};

                Matrix mtrx = new Matrix();
                mtrx.Translate(0, 0);
                // libgdiplus (off Windows) does not implement Warp and empties the path: there the
                // text stays unwarped.
                if (System.OperatingSystem.IsWindows())
                    gp.Warp(pnts, r, mtrx, System.Drawing.Drawing2D.WarpMode.Perspective, 0f);

                // Text brush: a sparse black hatch over TextColor. The same brush also paints the
                // noise dots below.
                hb = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent10, System.Drawing.Color.Black, TextColor);

                graph.FillPath(hb, gp);

                // Noise: one dot per 30 pixels of area, each at most max/50 - 1 pixels wide and
                // high. At 120 by 60 that is 120 * 60 / 30 = 240 dots, each sized 0 or 1 pixel,
                // because 120 / 50 is 2.
                int max = Math.Max(r.Width, r.Height);
                for (int i = 0; i < (int)(r.Width * r.Height / 30f); i++)
                {
                    int x = rd.Next(r.Width);
                    int y = rd.Next(r.Height);
                    int w = rd.Next(max / 50);
                    int h = rd.Next(max / 50);
                    graph.FillEllipse(hb, x, y, w, h);
                }

                // The content type goes on the HTTP response under the Standard application root
                // and on RunOption.Page otherwise; writing the body below follows the same split.
                if (Application.ApplicationRoot == ApplicationRoot.Standard)
                {
                    RunOption.Page.Context.Response.ContentType = "image/jpeg";
                }
                else
                {
                    RunOption.Page.ContentType = "image/jpeg";
                }

                // Under Standard the encoded bytes go out through Application.WriteBody. Otherwise
                // a fresh RunOption.Page.Stream receives a copy of the written bytes, because ms
                // is disposed when this block ends.
                using (MemoryStream ms = new MemoryStream())
                {
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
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
                // The drawing objects are released before the bitmap's using block closes.
                font.Dispose();
                hb.Dispose();
                graph.Dispose();
            }
        }
        /// <summary>
        /// Reads the typed answer from BaseDetail[CaptchaName] and passes when it equals the
        /// session value CaptchaRes, ignoring case; for example, "12" matches "12". Every failure
        /// path writes a Secure log entry before returning false.
        /// </summary>
        public static bool CheckCaptcha(AdvUser User,
            RunOption RunOption,
            string CaptchaName,
            JsonList BaseDetail,
            out ActionMessage Message)
        {
            string CaptchaText = "";
            string Base = "";
            // A missing field yields the ErrorFindCaptcha text. A field that is present but wrong
            // yields the ErrorCaptcha text instead.
            if (BaseDetail[CaptchaName] != null && BaseDetail[CaptchaName].ToString() != null)
            {
                CaptchaText = BaseDetail[CaptchaName].ToString();
                // A missing HTTP context or a missing session answer is treated the same as a
                // wrong answer.
                if (RunOption.Page.Context != null && RunOption.Page.Context.Session.GetString("CaptchaRes") != null && Equals(RunOption.Page.Context.Session.GetString("CaptchaRes").ToLower(), CaptchaText.ToLower()))
                {
                    Message = new ActionMessage(ResultType.OK);
                    User.RemoveSettings("CaptchaRes");
                    return true;
                }
                else
                {
                    Message = new ActionMessage(ResultType.ErrorUserField, Messages.ErrorFindCaptcha, User.Message(Messages.ErrorCaptcha));
                    if (User.HasSettings("CaptchaRes"))
                    {
                        // The user's stored CaptchaRes, if any, is read only so it can be written
                        // to the log line.
                        Base = User.GetSettings("CaptchaRes");
                    }
                }
            }
            else
            {
                Message = new ActionMessage(ResultType.ErrorUserField, Messages.ErrorFindCaptcha, User.Message(Messages.ErrorFindCaptcha));
            }
            // Only failures reach this point, since the success branch returns early. The entry
            // records the message, the typed text and the stored value.
            Application.Savelog(User,
                RunOption,
                LogType.Secure,
                ResultType.ErrorUsers,
                Titles.Captcha,
                Messages.ErrorFindCaptcha,
                Message?.ToString() + "Captcha:" + CaptchaText + " Base" + Base);
            return false;
        }
    }
}
