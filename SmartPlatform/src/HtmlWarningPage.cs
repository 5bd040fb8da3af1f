/*
 * Renders a warning or notice in one of two layouts, chosen by the item's Type attribute.
 * WarningFrame builds an HtmlTag tree directly: a centered box with a warning icon, the title, the
 * item value and an optional note. Every other type goes to WarningPage. WarningPage fills the
 * theme's Pages/Note.htm template through ShortCodes when that file exists. Otherwise it builds an
 * AdvObjectItem tree with the title, text, image and theme background and passes it to
 * ElementCompiler.
 */
using System;
using System.Data;

internal class HtmlWarningPage : SystemElement
{
		
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlWarningPage" /> class.
        /// </summary>
        public HtmlWarningPage()
        {
            _Id = (int)SystemElementType.WarningPage;
            _Name = SystemElementType.WarningPage.ToString();
			_Category=ComponentCategory.Global;
            _Icon = "/themes/base/images/elements/WarningPage.png";
            // The two advertised type names match the two branches in Draw.
            _Types = new string[] { HtmlWarningPageType.WarningPage.ToString(), HtmlWarningPageType.WarningFrame.ToString() };
            _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
            _ReadOnlyAttribute = "disabled";
		}

        /// <summary>
        /// Returns the specified element as an ActionResult.
        /// </summary>
        /// <param name="User">The user.</param> <param name="RunOption">The Run Option.</param> <param name="Item">The Object Item.</param> <param name="DrawOption">The DraOption.</param> <param name="DataRow">The Data Row.</param> <param name="BaseDetail">The JsonList.</param>
        /// <returns>ActionResult</returns>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            var HtmlWarningPageType_ = HtmlWarningPageType.WarningPage;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                // The Type attribute is resolved with the user and row context before conversion,
                // so it can differ between draws. Code.ToEnum receives WarningPage as the default.
                HtmlWarningPageType_ = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlWarningPageType.WarningPage);
            }

            var Result = new ActionResult(ResultType.Success);
            // Any value other than WarningFrame, including WarningPage itself, takes the default
            // branch.
            switch (HtmlWarningPageType_)
            {
                case HtmlWarningPageType.WarningFrame:
                    Result = WarningFrame(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    break;
                default:
                    Result = WarningPage(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    break;
            }

            return Result;
        }

        public ActionResult WarningPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // The background path is built from the theme folder and is used by both the template
            // and the fallback layout.
            var ThemeBackground = User.Themes(RunOption, RunOption.ThemesType) + "/images/blob/default.png";
            if (Application.Files.Exists(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Note.htm"))
            {
                // The template is opened with ActionCache.Full_Memory.
                ActionResult HTMLTemplate = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Note.htm", ActionCache.Full_Memory, out ActionMessage ActionMessage);
                using (JsonList Data = new JsonArray())
                {
                    // These keys are the values the template's short codes can read: title, note
                    // text (an empty string when Value is null), image, background and an empty
                    // Page_button.
                    Data.Add("Page_Title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    Data.Add("Page_Note", Item.Value?.ToString() ?? "");
                    // An image is used only when it is present and accepted by
                    // ValidationCompiler.IsValidImage. Otherwise a theme icon for unknown images
                    // is substituted, so Page_Image is always set.
                    if (Item.Image != null && ValidationCompiler.IsValidImage(User, RunOption, Item.Image.ToString()))
                    {
                        Data.Add("Page_Image", Item.Image.ToString());
                    }
                    else
                    {
                        Data.Add("Page_Image", User.GetIcon(RunOption, "/Images/Large/Unknown.svg"));
                    }

                    Data.Add("Page_Background", ThemeBackground);
                    Data.Add("Page_button", "");
                    // The compiled template is returned from inside the using block, so Data is
                    // disposed only after compilation.
                    return ShortCodes.Compile(User, RunOption, HTMLTemplate, DataRow, Data, 0, false);
                }
            }
            else
            {
                // When the theme has no Note.htm, the page is built as objects instead: a note
                // division containing a content division that carries the background image, an
                // optional picture, a title and a text division.
                using (AdvObjectItem RootElement = new AdvObjectItem("note", ComponentType.Division))
                {
                    RootElement.Items = new AdvObjectItems();
                    RootElement.Class.Append("sp-note");

                    var RootContent = RootElement.Items.Add("Content", ComponentType.Division);
                    RootContent.Items = new AdvObjectItems();
                    RootContent.Class.Append("sp-note-content");
                    RootContent.Style.Append("background-image:url(" + ThemeBackground + ");");

                    // Unlike the template path, a missing or invalid image adds no picture at all.
                    if (Item.Image != null && ValidationCompiler.IsValidImage(User, RunOption, Item.Image.ToString()))
                    {
                        var RootContentPicture = RootContent.Items.Add("Picture", ComponentType.Picture);
                        RootContentPicture.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                        RootContentPicture.Image = Item.Image;
                    }

                    var RootContentTitle = RootContent.Items.Add("Title", ComponentType.Division);
                    RootContentTitle.Value = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    RootContentTitle.Class.Append("sp-note-title");

                    var RootContentText = RootContent.Items.Add("Text", ComponentType.Division);
                    // Item.Value is assigned as it is; a null value is not replaced with an empty
                    // string here.
                    RootContentText.Value = Item.Value;
                    RootContentText.Class.Append("sp-note-text");

                    return ElementCompiler.ParserObject(User, RunOption, RootElement, DrawOption, DataRow, BaseDetail);
                }
            }
        }

        public ActionResult WarningFrame(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Every tag below reuses Item.Id as TagId, so each one carries the same ultra-id in
            // the output.
            using (HtmlTag RootTag = new HtmlTag(Item.Id.ToString(), "div"))
            {
                RootTag.Class.Append("sp-wp-8");
                RootTag.Class.Append("sp-m-auto");
                RootTag.Class.Append("sp-center");

                // The inner box holds the image, title, spacer, value and note rows, in that
                // order.
                HtmlTag HtmlTag = RootTag.Add(Item.Id.ToString(), "div");
                HtmlTag.Class.Append("sp-b");
                HtmlTag.Class.Append("sp-b-2");
                HtmlTag.Class.Append("sp-b-dashed");
                HtmlTag.Class.Append("sp-b-primary");
                HtmlTag.Class.Append("sp-p-11");
                HtmlTag.Class.Append("sp-r");
                HtmlTag.Class.Append("sp-rp-4");
                HtmlTag.Class.Append("sp-wp-6");

                HtmlTag HtmlTagImage = HtmlTag.Add(Item.Id.ToString(), "div");
                HtmlTagImage.Class.Append("sp-c-12 sp-center");
                var HtmlTagImageborder = HtmlTagImage.AddImage(Item.Id.ToString());
                HtmlTagImageborder.Class.Append("sp-logo-large");
                HtmlTagImageborder.Source = User.GetIcon(RunOption, "/images/warning.png");

                HtmlTag HtmlTagTitle = HtmlTag.Add(Item.Id.ToString(), "div");
                HtmlTagTitle.Class.Append("sp-c-12");
                HtmlTagTitle.Add(Item.Id.ToString(), "h1").InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

                HtmlTag HtmlTag_Line = HtmlTag.Add(Item.Id.ToString(), "div");
                HtmlTag_Line.Class.Append("sp-c-12");
                // This h2 is given no content.
                HtmlTag_Line.Add(Item.Id.ToString(), "h2");

                HtmlTag HtmlTag_Text = HtmlTag.Add(Item.Id.ToString(), "div");
                HtmlTag_Text.Class.Append("sp-c-12");
                var HtmlTag_warning = HtmlTag_Text.Add(Item.Id.ToString(), "h2");
                // The value row is always present; its h2 stays empty when Item.Value is null.
                if (Item.Value != null)
                {
                    HtmlTag_warning.InnerHtml.Append(Item.Value);
                }

                // The note row is added only when Note is non-null and not empty.
                if (Item.Note != null && !Item.Note.IsNullOrEmpty())
                {
                    HtmlTag HtmlTagNote = HtmlTag.Add(Item.Id.ToString(), "div");
                    HtmlTagNote.Class.Append("sp-c-12");
                    HtmlTagNote.Add(Item.Id.ToString(), "h2").InnerHtml.Append(Item.Note.ToString());
                }

                // The tree is drawn to a string before the using block disposes it.
                return new ActionResult(RootTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }


        /// <summary>
        /// Returns the element as a JsonList.
        /// </summary>
        /// <returns>JsonList</returns>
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
			// Passes true to the base whatever the disposing argument is.
			base.Dispose(true);
		}

} // End Class
