/*
 * Draws the editor form component as a textarea whose data attributes choose the client-side
 * editor, and registers its type names and supported attributes. Draw builds the tag and adds the
 * edit action only for writable items. It then fills the body with the item's value, escaped so it
 * cannot close the textarea, and passes the rendered tag to DrawAppend. The tag is disposed in
 * finally once its markup has been drawn.
 */
using System;
using System.Linq;
namespace SmartPlatform.Controls.Content
{
    public class HtmlEditor : ComponentElement
    {
        public HtmlEditor()
        {
            _Id = 13;
            _Name = ComponentType.Editor.ToString();
            _Category = ComponentCategory.Form;
            _Icon = "/themes/base/images/elements/Editor.png";
            // Type names accepted by the Type attribute. Draw lowercases whatever is set, so
            // "Html" reaches the page as "html".
            _Types = new string[] {
                HtmlEditorType.Editor.ToString(),
                HtmlEditorType.sql.ToString(),
                HtmlEditorType.js.ToString(),
                HtmlEditorType.css.ToString(),
                HtmlEditorType.Ultra.ToString(),
                HtmlEditorType.Html.ToString(),
                HtmlEditorType.json.ToString(),
            };
            _Attributes = new ComponentAttribute[] {
                ComponentAttribute.Class,
                ComponentAttribute.Readonly,
                ComponentAttribute.Disable,
                ComponentAttribute.Required,
                ComponentAttribute.TabIndex,
                ComponentAttribute.DataIndex,
                ComponentAttribute.Placeholder
            };
        }
        public override ActionResult Draw(
            AdvUser User,
            RunOption RunOption,
            ObjectItem Item,
            DrawOption DrawOption,
            AdvDataRow DataRow,
            JsonList BaseDetail)
        {
            HtmlTag ElementTag = new HtmlTag(Item.Id.ToString(), "textarea", string.Empty);
            try
            {
                ElementTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                ElementTag.Class.Append("sp-f-textarea");
                if (!Item.Class.IsNullOrEmpty())
                {
                    ElementTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                }
                if (!Item.Style.IsNullOrEmpty())
                {
                    ElementTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                }
                // Without a Type attribute the editor type is ultra. The value Editor, in any
                // letter case, sets data-editor=true; every other value goes into data-html.
                string editortype = "ultra";
                if (Item.CheckAttribute(ItemAttribute.Type))
                {
                    editortype = Item.GetAttribute(ItemAttribute.Type).ToLower();
                }
                if (string.Equals(editortype, HtmlEditorType.Editor.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    ElementTag.AddAttribute("data-editor", "true");
                }
                else
                {
                    ElementTag.AddAttribute("data-html", editortype);
                }
                ElementTag.AddAttribute("data-Type", "editor");

                // The Ultra action is attached only when the item is not read-only. ActionEditor
                // builds it from the UltraRole result and the item's own Ultra text, which is
                // empty when none is set.
                if (!Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
                {
                    string actionText = string.Empty;
                    if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty())
                    {
                        actionText = Item.Ultra.ToString();
                    }
                    ElementTag.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "", true), actionText, DataRow, BaseDetail);
                }
                ElementTag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
                ElementTag.InnerHtml.Append(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
                // Ampersands are escaped before the textarea check. In the other order, the &lt;
                // inserted next would itself become &amp;lt;.
                if (((BaseResult)ElementTag.InnerHtml).Contains("&"))
                {
                    ((BaseResult)ElementTag.InnerHtml).Replace("&", "&amp;");
                }
                // Any "<" that starts a closing textarea tag, in any letter case, becomes &lt;.
                // For example, "a</TextArea>b" becomes "a&lt;/TextArea>b", so stored content
                // cannot end the element early.
                if (((BaseResult)ElementTag.InnerHtml).Contains("</textarea", StringComparison.OrdinalIgnoreCase))
                {
                    ElementTag.InnerHtml = new ActionResult(System.Text.RegularExpressions.Regex.Replace(ElementTag.InnerHtml.ToString(), "<(?=/textarea)", "&lt;", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                }
                return DrawAppend(User, RunOption, ElementTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
            }
            finally
            {
                if (ElementTag != null)
                {
                    ElementTag.Dispose();
                }
            }
        }
        public override JsonList Options()
        {
            return ObjectHandler.BaseOptions();
        }
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
