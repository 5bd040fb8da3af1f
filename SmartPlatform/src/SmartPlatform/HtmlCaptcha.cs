/*
 * Registers the captcha form component and draws it by reading the item's Type attribute and
 * handing the whole draw to one of four captcha renderers. A missing or unrecognised type falls
 * back to the image captcha. The renderer's result is turned into a string and passed to the base
 * component's DrawAppend along with the item and draw context.
 */
using System;
using System.Data;
using System.DirectoryServices.ActiveDirectory;
using System.Net.NetworkInformation;

//<NameSpace="SmartPlatform" Library="Components"/>
namespace SmartPlatform
{
    //<Object Library="Components" Title="Captcha" Member="Captcha" Desc="Captcha" Param="" Return="ActionResult"/>
    public class HtmlCaptcha : ComponentElement
    {
        //<Object Title="Captcha" Member="HtmlCaptcha:=Captcha" Desc="Creat Captcha" Param="" Return="ActionResult"/>
        public HtmlCaptcha() : base()
        {
            // These are the fixed registry id, name, category and icon. _Types lists the four
            // values the Type attribute may take, which are the same four Draw switches on.
            _Id = 11;
            _Name = ComponentType.Captcha.ToString();
            _Category = ComponentCategory.Form;
            _Icon = "/themes/base/images/elements/Captcha.png";
            _Types = new string[] { HtmlCaptchaType.Captcha.ToString(), HtmlCaptchaType.reCaptcha.ToString(), HtmlCaptchaType.MathCaptcha.ToString(), HtmlCaptchaType.PuzzleCaptcha.ToString() };
            _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Readonly, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex, ComponentAttribute.Placeholder };
        }

        //<Object Title="Draw" Member="Draw" Desc="DrawView" Param="User|RunOption|Item|DrawOption|DataRow|BaseDetail" Return="ActionResult"/>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            HtmlCaptchaType CaptchaType = HtmlCaptchaType.Captcha;
            // Without a Type attribute, or when ToEnum cannot map the value, CaptchaType stays
            // Captcha.
            if (Item.CheckAttribute(ItemAttribute.Type))
                CaptchaType = Code.ToEnum<HtmlCaptchaType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlCaptchaType.Captcha);
            ActionResult HtmlCaptcha;
            switch (CaptchaType)
            {
                case HtmlCaptchaType.reCaptcha:
                    HtmlCaptcha = AdvreCaptcha.ShowCaptcha(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    break;
                case HtmlCaptchaType.MathCaptcha:
                    HtmlCaptcha = AdvMathCaptcha.ShowCaptcha(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    break;
                case HtmlCaptchaType.PuzzleCaptcha:
                    HtmlCaptcha = AdvPuzzleCaptcha.ShowCaptcha(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    break;
                // Captcha and any other value go to the image captcha renderer in AdvCaptcha,
                // which emits the image, refresh link and input markup.
                default:
                    HtmlCaptcha = AdvCaptcha.ShowCaptcha(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    break;
            }
            // The renderer's ActionResult is flattened to a string, so DrawAppend receives it as
            // markup text together with the item and draw options.
            return DrawAppend(User, RunOption, HtmlCaptcha.ToString(), Item, DrawOption, DataRow, BaseDetail);
        }

        //<Object Title="Options" Member="Options" Desc="Options" Param="" Return="JsonList"/>
        public override JsonList Options()
        {
            // This component has no options of its own, and a new empty array is returned on each
            // call.
            return new JsonArray();
        }

        //<Type Library="SmartForm" ClassName="HtmlCaptcha" Name="Dispose(bool disposing)" Syntax="protected override void Dispose(bool disposing)" Desc="Dispose" SyntaxType="SyntaxType.Server"/> 
        protected override void Dispose(bool disposing)
        {
            // Marks this instance disposed, then passes true to the base Dispose whatever the
            // disposing argument was.
            if (!this.disposed)
            {
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
}
