/*
 * Renders an empty-state block for an item. It either fills the theme's Pages/Note.htm template
 * or, when that file is absent, builds an equivalent tree of division items and hands it to
 * ElementCompiler. The constructor registers the element's id, name, icon, single type and
 * editable attributes. Draw forwards each call to Platform, which makes the template-or-fallback
 * choice. Both paths draw the same item fields: the title, Value compiled through UltraCompiler or
 * else Note as text, an image checked by ValidationCompiler, and the item's children as a button
 * bar.
 */
using System;

using Smart;

using System.Data;
using SmartPortal.Model;

namespace SmartPortal.SystemElements
{
    public class HtmlEmptyState : SystemElement
    {
        /// <summary>
        /// Registers the element's catalogue data; _ReadOnlyAttribute is set to "disabled", the
        /// same value the other system elements here use.
        /// </summary>
        public HtmlEmptyState() : base()
        {
            this._Id = 115;
            this._Name = SystemElementType.EmptyState.ToString();
            this._Category = ComponentCategory.Global;
            this._Icon = "/themes/base/images/elements/NotePage.png";
            this._Types = new string[] { HtmlEmptyStateType.Normal.ToString() };
            this._Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
            this._ReadOnlyAttribute = "disabled";
        }
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail).ToEnum(HtmlEmptyStateType.Normal);
            }
            // All rendering happens in Platform; Draw adds no markup of its own.
            return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Chooses the rendering path by whether the current theme has Pages/Note.htm. The theme
        /// path is rebuilt from User.Themes for both the existence check and the open.
        /// </summary>
        public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Application.Files.Exists(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Note.htm"))
            {
                ActionMessage Result1;
                // The template is opened with ActionCache.Full_Memory and disposed when the using
                // block ends, after ShortCodes.Compile has produced the result.
                using (ActionResult Content = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Note.htm", ActionCache.Full_Memory, out Result1))
                {
                    // Options carries the placeholder values for the template: Page_Title,
                    // Page_Note, Page_Image, Page_Background and Page_button.
                    using (JsonList Options = new JsonArray())
                    {
                        Options.Add("Page_Title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                        // Value wins over Note. Value is compiled with the row and BaseDetail,
                        // while Note is used as plain text. If both are missing, Page_Note is not
                        // added at all, unlike the other keys.
                        if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                        {
                            Options.Add("Page_Note", UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail, 0, false).ToString());
                        }
                        else if (Item.Note != null)
                        {
                            Options.Add("Page_Note", Item.Note.ToString());
                        }
                        // An image that fails IsValidImage falls back to the user's icon for
                        // Unknown.svg, so Page_Image is always set.
                        if (Item.Image != null && ValidationCompiler.IsValidImage(User, RunOption, Item.Image.ToString()))
                        {
                            Options.Add("Page_Image", Item.Image.ToString());
                        }
                        else
                        {
                            Options.Add("Page_Image", User.GetIcon(RunOption, "/Images/Large/Unknown.svg"));
                        }
                        // The background placeholder is always blank for this element.
                        Options.Add("Page_Background", "");
                        // Child items are wrapped in a temporary Buttons component with class
                        // sp-note-buttons and compiled to an HTML string, because the template
                        // takes strings. With no children the key is set to an empty string, so
                        // the placeholder still has a value.
                        if (Item.GetItems() != null && Item.GetItems().Count > 0)
                        {
                            using (AdvObjectItem Buttons = new AdvObjectItem("Buttons", ComponentType.Buttons))
                            {
                                Buttons.Class.Append("sp-note-buttons");
                                Buttons.Items = new AdvObjectItems(Item.GetItems());
                                Options.Add("Page_button", ElementCompiler.Compile(User, RunOption, Buttons, DrawOption, BaseDetail).ToString());
                            }
                        }
                        else
                        {
                            Options.Add("Page_button", "");
                        }
                        return ShortCodes.Compile(User, RunOption, Content, DataRow, Options);
                    }
                }
            }
            else
            {
                // This fallback runs when the theme has no note template. It builds a note
                // division holding a Title division and a Content division, each given the
                // NoContainer division type.
                using (AdvObjectItem Note = new AdvObjectItem("note", ComponentType.Division))
                {
                    Note.Items = new AdvObjectItems();
                    Note.Class.Append("sp-note");
                    Note.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    AdvObjectItem Title = Note.Items.Add("Title", ComponentType.Division);
                    Title.Value = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    Title.Class.Append("sp-note-title");
                    Title.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    AdvObjectItem Content = Note.Items.Add("Content", ComponentType.Division);
                    Content.Items = new AdvObjectItems();
                    Content.Class.Append("sp-note-content");
                    Content.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    // The picture is added only for a valid image. Unlike the template path there
                    // is no Unknown.svg fallback, so an invalid image leaves the picture out.
                    if (Item.Image != null && ValidationCompiler.IsValidImage(User, RunOption, Item.Image.ToString()))
                    {
                        AdvObjectItem Image = Content.Items.Add("Picture", ComponentType.Picture);
                        Image.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                        Image.Image = Item.Image;
                    }
                    // Text makes the same Value-over-Note choice as the template path; with
                    // neither, Text has no value.
                    AdvObjectItem Text = Content.Items.Add("Text", ComponentType.Division);
                    if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                    {
                        Text.Value = UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail, 0, false);
                    }
                    else if (Item.Note != null)
                    {
                        Text.Value = new ActionResult(Item.Note.ToString());
                    }
                    Text.Class.Append("sp-note-text");
                    Text.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    // Buttons are added last inside Content, after the picture and text, and take
                    // the item's children directly.
                    if (Item.GetItems() != null && Item.GetItems().Count > 0)
                    {
                        AdvObjectItem Buttons = Content.Items.Add("Buttons", ComponentType.Buttons);
                        Buttons.Class.Append("sp-note-buttons");
                        Buttons.Items = new AdvObjectItems(Item.GetItems());
                    }
                    // The whole tree is rendered in one pass, and the using block disposes the
                    // root note item afterwards.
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
