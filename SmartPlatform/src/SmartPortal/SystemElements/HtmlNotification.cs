/*
 * Renders a toast notification as a toast tag holding an icon block, a title paragraph, a text
 * paragraph and a button showing ×. The Type attribute, defaulting to Success, picks only the
 * modifier class, so the rest of the markup is the same for every type.
 */
using System;

using Smart;

using System.Data;
using SmartPortal.Model;

namespace SmartPortal.SystemElements
{
    internal class HtmlNotification : SystemElement
    {
        public HtmlNotification() : base()
        {
            this._Id = 117;
            this._Name = SystemElementType.Notification.ToString();
            this._Category = ComponentCategory.Global;
            this._Icon = "/themes/base/images/elements/Notification.png";
            this._Types = new string[] { HtmlNotificationType.Success.ToString(), HtmlNotificationType.Error.ToString(), HtmlNotificationType.Warning.ToString(), HtmlNotificationType.Info.ToString() };
            this._Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
            this._ReadOnlyAttribute = "disabled";
        }
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            HtmlNotificationType Type = HtmlNotificationType.Success;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                Type = Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail).ToEnum(HtmlNotificationType.Success);
            }

            using (HtmlTag Toast = new HtmlTag(Item.Id.ToString(), "toast", ""))
            {
                Toast.Class.Append("sp-toast");
                // The modifier class is the lower-cased enum name, so Warning gives
                // sp-toast-warning.
                Toast.Class.Append("sp-toast-"+ Type.ToString().ToLower());
                HtmlTag Icon = Toast.Add("", "div");
                Icon.Class.Append("sp-toast-icon");
                Icon.Add("", "i").Class.Append("fas fa-check-circle");

                
                HtmlTag Container = Toast.Add("", "div");
                Container.Class.Append("sp-toast-container");
                HtmlTag Title = Container.Add("", "p");
                Title.Class.Append("sp-toast-title");
                // The title is rendered with the row and BaseDetail.
                Title.InnerHtml = new ActionResult(Item.Title.ToString(User,RunOption,DrawOption,DataRow,BaseDetail));
                

                HtmlTag Text = Container.Add("", "p");
                Text.Class.Append("sp-toast-text");
                // Value's text goes through ShortCodes.Compile with the row and BaseDetail before
                // it is placed in the paragraph.
                Text.InnerHtml = new ActionResult(ShortCodes.Compile(User, RunOption, Item.Value.ToString(),DataRow, BaseDetail));


                
                HtmlTag Button = Container.Add("", "button");
                Button.Class.Append("sp-toast-button");
                // &times; is the HTML entity for the multiplication sign, shown as the button's
                // glyph.
                Button.InnerHtml = new ActionResult("&times;");

                return new ActionResult(Toast.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                
            }
            
        }
        public override JsonList Options()
        {
            return new JsonObject();
        }
    }
}
