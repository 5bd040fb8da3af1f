/*
 * Names four captcha styles; plain Captcha is zero, the default value.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlCaptchaType
    {
        Captcha,

        reCaptcha,

        MathCaptcha,

        PuzzleCaptcha
    }
}
