/*
 * Renders a note page for an item. It prefers the theme's Pages/Note.htm template filled through
 * ShortCodes, and otherwise builds a division tree for ElementCompiler. Draw does all the work
 * with no type switch. It shares the template and image fallback with the empty-state element, but
 * takes Value as plain text without compiling and adds no buttons. It also supplies a theme
 * background image from /images/blob/default.png to both paths.
 */
using System;

using Smart;

using System.Data;
using SmartPortal.Model;

namespace SmartPortal.SystemElements
{
    internal class HtmlNotePage : SystemElement
    {
        public HtmlNotePage() : base()
        {
            this._Id = 109;
            this._Name = SystemElementType.NotePage.ToString();
            this._Category = ComponentCategory.Global;
            this._Icon = "/themes/base/images/elements/NotePage.png";
            this._Types = new string[] { HtmlNotePageType.Normal.ToString() };
            this._Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
            this._ReadOnlyAttribute = "disabled";
        }
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // The background path is computed once up front because both paths use it, either as
            // the Page_Background placeholder or as an inline CSS background.
            string Background = User.Themes(RunOption, RunOption.ThemesType) + "/images/blob/default.png";

            if (Application.Files.Exists(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Note.htm"))
            {
                ActionMessage Result1;
                using (ActionResult Content = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Note.htm", ActionCache.Full_Memory, out Result1))
                {
                    using (JsonList Options = new JsonArray())
                    {
                        Options.Add("Page_Title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

                        // Page_Note is always set: to Value's text, or to an empty string when
                        // Value is null.
                        if (Item.Value != null)
                        {
                            Options.Add("Page_Note", Item.Value.ToString());
                        }
                        else
                        {
                            Options.Add("Page_Note", string.Empty);
                        }

                        if (Item.Image != null && ValidationCompiler.IsValidImage(User, RunOption, Item.Image.ToString()))
                        {
                            Options.Add("Page_Image", Item.Image.ToString());
                        }
                        else
                        {
                            Options.Add("Page_Image", User.GetIcon(RunOption, "/Images/Large/Unknown.svg"));
                        }
                        Options.Add("Page_Background", Background);
                        // Page_button is always empty because this element draws no buttons.
                        Options.Add("Page_button", "");
                        return ShortCodes.Compile(User, RunOption, Content, DataRow, Options);
                    }
                }
            }
            else
            {
                using (AdvObjectItem Note = new AdvObjectItem("note", ComponentType.Division))
                {
                    Note.Items = new AdvObjectItems();
                    Note.Class.Append("sp-note");
                    AdvObjectItem Content = Note.Items.Add("Content", ComponentType.Division);
                    Content.Items = new AdvObjectItems();
                    Content.Class.Append("sp-note-content");
                    // The background is applied as an inline style on the content division, in the
                    // form background-image:url(path);.
                    Content.Style.Append("background-image:url(" + Background + ");");

                    // The picture comes first inside Content, before the title, and is left out
                    // when the image is missing or invalid.
                    if (Item.Image != null && ValidationCompiler.IsValidImage(User, RunOption, Item.Image.ToString()))
                    {
                        AdvObjectItem Image = Content.Items.Add("Picture", ComponentType.Picture);
                        Image.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                        Image.Image = Item.Image;
                    }
                    AdvObjectItem Title = Content.Items.Add("Title", ComponentType.Division);
                    Title.Value = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    Title.Class.Append("sp-note-title");
                    AdvObjectItem Text = Content.Items.Add("Text", ComponentType.Division);
                    if (Item.Value != null)
                    {
                        // Value is assigned directly rather than compiled; with a null Value the
                        // Text division has no value.
                        Text.Value = Item.Value;
                    }
                    Text.Class.Append("sp-note-text");
                    return ElementCompiler.ParserObject(User, RunOption, Note, DrawOption, DataRow, BaseDetail);
                }
            }
        }
        public override JsonList Options()
        {
            return null;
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
