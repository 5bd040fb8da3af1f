/*
 * Renders a captcha string as a distorted JPEG written to the page output, builds the HTML widget
 * that shows a captcha image beside an input box, and produces new captcha codes. Draw reads
 * colours and size from BaseDetail, shrinks the font until the text fits, warps the glyph outline
 * on Windows and scatters noise dots. It then writes the image either through
 * Application.WriteBody or into RunOption.Page.Stream, depending on Application.ApplicationRoot.
 * Generate picks a numeric or alphanumeric code, with application settings overriding BaseDetail,
 * and CreateSalt supplies the alphanumeric form. ShowCaptcha only emits markup whose image source
 * points at the captcha URL and calls neither Draw nor Generate.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
namespace SmartPlatform
{
    //<NameSpace="SmartPlatform" Library="Components" Title="Captcha"/>
    public static class AdvCaptcha
    {
        //<Object Title="Draw" Member="Draw" Desc="Draw" Param="User|RunOption|BaseDetail|text" Return="void"/>
        public static void Draw(AdvUser User, RunOption RunOption, JsonList BaseDetail, string text)
        {
            // Only the upper end of width and height is capped. The defaults below are 120 by 60.
            const int maxWidth = 1024;
            const int maxHeight = 1024;
            int width = 120;
            int height = 60;
            int fontsize = 40;
            Color background = Color.White;
            Color placeholder = Color.SkyBlue;
            // Colours are accepted with or without a leading '#': any '#' is stripped and one is
            // prefixed, so both 'fff' and '#fff' reach ColorTranslator.FromHtml as '#fff'.
            if (BaseDetail["background"] != null)
                background = ColorTranslator.FromHtml("#" + BaseDetail["background"].ToString().Replace("#", ""));
            if (BaseDetail["color"] != null)
                placeholder = ColorTranslator.FromHtml("#" + BaseDetail["color"].ToString().Replace("#", ""));
            if (BaseDetail["width"] != null)
                int.TryParse(BaseDetail["width"].ToString(), out width);
            if (BaseDetail["height"] != null)
                int.TryParse(BaseDetail["height"].ToString(), out height);
            // Clamping runs after parsing, so a requested width of 5000 becomes 1024. Values are
            // only lowered here, never raised.
            if (width > maxWidth)
                width = maxWidth;
            if (height > maxHeight)
                height = maxHeight;
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                var rectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                var hatchBrush = new HatchBrush(HatchStyle.SmallConfetti, Color.LightGray, background);
                Font font = null;
                try
                {
                    // The background is light grey confetti over the chosen background colour,
                    // covering the whole bitmap before any text is drawn.
                    graphics.FillRectangle(hatchBrush, rectangle);
                    SizeF size;
                    // The size starts at height minus 10 and drops by 8 before each measure. A
                    // 60-high image tries 42pt first, then 34, 26 and so on, until the measured
                    // text is no wider than the bitmap. The last font created is the one used
                    // below.
                    float fontSize = rectangle.Height - 10;
                    do
                    {
                        fontSize = fontSize - 8f;
                        font = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Bold);
                        size = graphics.MeasureString(text, font);
                    } while (size.Width > rectangle.Width);
                    // The text becomes an outline path centred in the rectangle at the size that
                    // fit, so it can be warped and filled like a shape.
                    var path = new GraphicsPath();
                    var stringForamt = new StringFormat();
                    stringForamt.Alignment = StringAlignment.Center;
                    stringForamt.LineAlignment = StringAlignment.Center;
                    path.AddString(text, font.FontFamily, (int)font.Style, fontSize, rectangle, stringForamt);
                    // Each warp destination corner moves inward by up to a quarter of the image.
                    // For width 120, R.Next(120)/4 lies between 0 and 29.75, so in a 120 by 60
                    // image the top-left corner lands somewhere in the top-left 30 by 15 area.
                    float v = 4F;
                    Random R = new Random();
                    PointF[] pointF = {
                new PointF(R.Next(rectangle.Width)/v,R.Next(rectangle.Height)/v),
                new PointF(rectangle.Width-R.Next(rectangle.Width)/v,R.Next(rectangle.Height)/v),
                new PointF(R.Next(rectangle.Width)/v,rectangle.Height-R.Next(rectangle.Height)/v),
                new PointF(rectangle.Width-R.Next(rectangle.Width)/v,rectangle.Height-R.Next(rectangle.Height)/v)
            };
                    Matrix matrix = new Matrix();
                    matrix.Translate(0f, 0f);
                    // libgdiplus (off Windows) does not implement Warp and empties the path: there
                    // the text stays unwarped.
                    if (System.OperatingSystem.IsWindows())
                        path.Warp(pointF, rectangle, matrix, WarpMode.Perspective, 0f);
                    // The same Percent10 brush in the placeholder colour fills both the text path
                    // and the noise dots, so the dots share the text's colour.
                    hatchBrush = new HatchBrush(HatchStyle.Percent10, Color.Black, placeholder);
                    graphics.FillPath(hatchBrush, path);
                    // Noise is one dot per 30 pixels, so 120 by 60 gives 240 ellipses. Dot size is
                    // R.Next(m/50), where m is the larger side: for 120 that is 0 or 1 pixel. When
                    // both sides are under 50, m/50 is zero and every dot has size 0.
                    int m = Math.Max(rectangle.Width, rectangle.Height);
                    for (int i = 0; i < (int)(rectangle.Width * rectangle.Height / 30F); i++)
                    {
                        int x = R.Next(rectangle.Width);
                        int y = R.Next(rectangle.Height);
                        int w = R.Next(m / 50);
                        int h = R.Next(m / 50);
                        graphics.FillEllipse(hatchBrush, x, y, w, h);
                    }
                    // The content type is set before the body is written: on the response for the
                    // Net root, and on the page otherwise.
                    if (Application.ApplicationRoot == ApplicationRoot.Net)
                        RunOption.Page.Context.Response.ContentType = "image/jpeg";
                    else
                        RunOption.Page.ContentType = "image/jpeg";
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Encoding into a memory stream first lets the same bytes go to either
                        // output target.
                        bitmap.Save(ms, ImageFormat.Jpeg);
                        if (Application.ApplicationRoot == ApplicationRoot.Net)
                            Application.WriteBody(User, RunOption, ms.GetBuffer());
                        else
                        {
                            // Outside the Net root, a fresh stream replaces RunOption.Page.Stream
                            // and WriteTo copies the whole encoded JPEG into it.
                            RunOption.Page.Stream = new MemoryStream();
                            ms.WriteTo(RunOption.Page.Stream);
                        }
                        return;
                    }
                }
                finally
                {
                    // This releases the last font created by the fit loop, the current brush and
                    // the Graphics object. The bitmap itself is released by the enclosing using
                    // block.
                    font.Dispose(); font = null;
                    hatchBrush.Dispose(); hatchBrush = null;
                    graphics.Dispose(); graphics = null;
                }
            }

        }

        /// <summary>
        /// Builds a string of size characters, each drawn independently and uniformly from 26
        /// capital letters and 10 digits by the cryptographic RandomNumberGenerator. Size 4 yields
        /// one of 36^4 = 1,679,616 codes.
        /// </summary>
        private static string CreateSalt(int size)
        {
            return new string(
                    Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", size)
                              .Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
        }

        //<Object Title="ShowCaptcha" Member="ShowCaptcha" Desc="Show Captcha" Param="User|RunOption|Item|DrawOption|DataRow|BaseDetail" Return="ActionResult"/>
        public static ActionResult ShowCaptcha(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // The widget is built as one tag tree under this outer div and rendered to a string by
            // Draw before the finally block disposes it.
            HtmlTag HtmlTag = new HtmlTag(Item.Id.ToString(), "div");
            try
            {
                // Two sp-c-6 columns follow: the captcha image with its refresh link and icon,
                // then the key icon, the text input and the note.
                HtmlTag.Class.Append("sp-r");
                HtmlTag HtmlTagCaptcha = HtmlTag.Add(Item.Id.ToString(), "div");
                HtmlTagCaptcha.Class.Append("sp-c-6");
                HtmlTagImg img = HtmlTagCaptcha.AddImage(Item.Id.ToString());
                img.Style.Append("width:80px;height:32px;");
                img.Id = "imgCaptcha";
                img.Source = "/user/Captcha/?rand=[rand(8)]&type=num";
                // The ultra-role, ultra-target and ultra-type attributes on both the image and the
                // link below name imgCaptcha, the id set above, so both elements refer to the same
                // image with the num type.
                img.AddAttribute("ultra-role", "captcha");
                img.AddAttribute("ultra-target", "imgCaptcha");
                img.AddAttribute("ultra-type", "num");
                img.Title = User.Title(Titles.Captcha);
                HtmlTagA a = img.AddTagA(Item.Id.ToString(), "javascript:void(0)");
                a.Class.Append("sp-link");
                a.AddAttribute("ultra-role", "captcha");
                a.AddAttribute("ultra-target", "imgCaptcha");
                a.AddAttribute("ultra-type", "num");
                a.Title = User.Title(Titles.Refresh);
                HtmlTagImg Refresh = HtmlTagCaptcha.AddImage(Item.Id.ToString());
                Refresh.Source = User.GetIcon(RunOption, "/Images/refresh.png");
                Refresh.Style.Append("max-height:30px;max-width:30px;");
                Refresh.Title = User.Title(Titles.Refesh);
                HtmlTag HtmlTagText = HtmlTag.Add(Item.Id.ToString(), "div");
                HtmlTagText.Class.Append("sp-c-6");
                HtmlTagText.Add(Item.Id.ToString(), "i").Class.Append("fa fa-key icon");
                HtmlTagSingle HtmlText = HtmlTagText.AddSingle(Item.Id.ToString(), "input", "text");
                // The input is named Captcha, limited to 10 characters, marked data-required and
                // kept out of autocomplete. The CaptchaNote div holds the captcha title and starts
                // with the sp-none class.
                HtmlText.Id = "Captcha";
                HtmlText.AddAttribute("name", "Captcha");
                HtmlText.AddAttribute("placeholder", "Captcha");
                HtmlText.AddAttribute("maxlength", "10");
                HtmlText.AddAttribute("data-required", "");
                HtmlText.AddAttribute("autocomplete", "off");
                HtmlTag HtmlTagNote = HtmlTagText.Add(Item.Id.ToString(), "div");
                HtmlTagNote.Id = "CaptchaNote";
                HtmlTagNote.Class.Append("sp-none");
                HtmlTagNote.InnerHtml.Append(User.Title(Titles.Captcha));
                return new ActionResult(HtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                if (HtmlTag != null)
                    HtmlTag.Dispose();
            }
        }
        //<Object Title="Generate" Member="Generate" Desc="Generate" Param="User|BaseDetail" Return="string"/>
        public static string Generate(AdvUser User, JsonList BaseDetail)
        {
            // Type precedence: BaseDetail's type comes first, then the AppCaptchaType setting
            // overrides it when present. Both values are lowercased.
            string type = "text";
            if (BaseDetail["type"] != null)
                type = BaseDetail["type"].ToString().ToLower();
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppCaptchaType))
                type = Application.Settings.Get(SettingBase.AppCaptchaType).ToString().ToLower();
            // A non-numeric AppCaptchaLength makes TryParse write 0, which the floor below raises
            // to 4, so codes are never shorter than four characters.
            int length = 4;
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppCaptchaLength))
                int.TryParse(Application.Settings.Get(SettingBase.AppCaptchaLength).ToString(), out length);
            if (length < 4)
                length = 4;
            string generateCaptcha = "";
            DateTime captchaDate;
            // A code stored on the user less than 5 seconds ago is returned again instead of a new
            // one, so requests arriving in quick succession see the same code. A missing or
            // unparseable CaptchaDate skips reuse. Generate itself does not store the code it
            // returns.
            if (User.HasSettings("Captcha") && User.HasSettings("CaptchaDate") && DateTime.TryParse(User.GetSettings("CaptchaDate"), out captchaDate))
            {
                if ((DateTime.Now - captchaDate).TotalSeconds < 5)
                    generateCaptcha = User.GetSettings("Captcha");
            }
            if (string.IsNullOrEmpty(generateCaptcha))
            {
                // A numeric code has exactly length digits. For length 4 the call is
                // GetInt32(1000, 9999), whose exclusive upper bound gives 1000 to 9998. Any other
                // type, including the default text, uses CreateSalt.
                if (string.Equals(type, "number", StringComparison.OrdinalIgnoreCase) || string.Equals(type, "num", StringComparison.OrdinalIgnoreCase))
                    generateCaptcha = RandomNumberGenerator.GetInt32(Convert.ToInt32(Math.Pow(10, length - 1)), Convert.ToInt32(Math.Pow(10, length) - 1)).ToString();
                else
                    generateCaptcha = CreateSalt(length);
            }
            return generateCaptcha;
        }
    }
}
