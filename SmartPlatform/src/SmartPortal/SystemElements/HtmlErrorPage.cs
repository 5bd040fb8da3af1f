/*
 * Renders an error display in one of three layouts, chosen by the item's Type attribute. ErrorHtml
 * builds a tree of division items for ElementCompiler, while ErrorPage and ErrorFrame assemble raw
 * HtmlTag trees and draw them directly. Each layout reads the item's Title, Value, Note or Footer.
 * ErrorHtml also reads ErrorCode, ErrorName and ErrorOffer from BaseDetail, along with the user's
 * current program, business and the application version. ErrorHtml and ErrorPage stamp the current
 * date in the user's zone and calendar. The three layout methods are public and take the same
 * arguments as Draw.
 */
using System;
using System.Text;

using Smart;

using System.Data;
using SmartPortal.Model;

namespace SmartPortal.SystemElements
{
    public class HtmlErrorPage : SystemElement
    {
        public HtmlErrorPage() : base()
        {
            this._Id = 107;
            this._Name = SystemElementType.ErrorPage.ToString();
            this._Category = ComponentCategory.Global;
            this._Icon = "/themes/base/images/elements/ErrorPage.png";
            // The three names in _Types match the cases that Draw chooses between.
            this._Types = new string[] { HtmlErrorPageType.ErrorPage.ToString(), HtmlErrorPageType.ErrorHtml.ToString(), HtmlErrorPageType.ErrorFrame.ToString() };
            this._Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
            this._ReadOnlyAttribute = "disabled";
        }
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // ErrorPage is used when no Type attribute exists and is passed to ToEnum as its
            // fallback. It is also the switch's default branch, so any type other than ErrorHtml
            // or ErrorFrame draws the full page.
            var Type = HtmlErrorPageType.ErrorPage;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                Type = Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail).ToEnum(HtmlErrorPageType.ErrorPage);
            }
            switch (Type)
            {
                case HtmlErrorPageType.ErrorHtml: return ErrorHtml(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case HtmlErrorPageType.ErrorFrame: return ErrorFrame(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return ErrorPage(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        /// <summary>
        /// Builds the error as nested division items. The page root holds rows for the image, the
        /// title, an optional text and an optional footer, followed by a Detail block of
        /// label:value lines.
        /// </summary>
        public ActionResult ErrorHtml(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (AdvObjectItem Error = new AdvObjectItem("Page", ComponentType.Division))
            {
                Error.Items = new AdvObjectItems();
                Error.Class.Append("sp-error");
                Error.Class.Append("sp-error-page");

                // Every visible row is added with AddByDivision and sp-error-row, and the cells
                // inside the rows get sp-error-cell.
                AdvObjectItem Image = Error.Items.AddByDivision("Image", ComponentType.Division, "sp-error-row");
                Image.Class.Append("sp-error-cell");
                Image.Items = new AdvObjectItems();
                AdvObjectItem Picture = Image.Items.Add("Image", ComponentType.Picture);
                Picture.Class.Append("sp-error-image");
                Picture.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                // A custom image path is resolved through User.GetIcon, the same way as the
                // default /pages/error/error.png.
                if (Item.Image != null && !Item.Image.IsNullOrEmpty())
                {
                    Picture.Value = new ActionResult(User.GetIcon(RunOption, Item.Image.ToString()));
                }
                else
                {
                    Picture.Value = new ActionResult(User.GetIcon(RunOption, "/pages/error/error.png"));
                }

                AdvObjectItem Title = Error.Items.AddByDivision("Title", ComponentType.Division, "sp-error-row");
                Title.Class.Append("sp-error-title sp-error-cell");
                // Without a title, the user's localised ErrorInCompilePage message is shown, so
                // the title row always has text.
                if (Item.Title != null && !Item.Title.IsNullOrEmpty())
                {
                    Title.Value = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                else
                {
                    Title.Value = new ActionResult(User.Message(Messages.ErrorInCompilePage));
                }
                // Value is assigned as-is without compiling, and the row is skipped entirely when
                // Value is empty.
                if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                {
                    AdvObjectItem Text = Error.Items.AddByDivision("Text", ComponentType.Division, "sp-error-row");
                    Text.Class.Append("sp-error-cell");
                    Text.Value = Item.Value;
                }
                // The footer row is named Value but holds Footer, which is rendered with the row
                // and BaseDetail.
                if (Item.Footer != null && !Item.Footer.IsNullOrEmpty())
                {
                    AdvObjectItem Footer = Error.Items.AddByDivision("Value", ComponentType.Division, "sp-error-row");
                    Footer.Class.Append("sp-error-cell");
                    Footer.Value = new ActionResult(Item.Footer.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                AdvObjectItem Detail = Error.Items.Add("Detail", ComponentType.Division);
                Detail.Items = new AdvObjectItems();
                // Each BaseDetail key produces a row only when it is present and non-empty, shaped
                // as localised label, colon, value. For example, an ErrorCode of 500 gives the
                // ErrorCode title followed by ":500".
                if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("ErrorCode"))
                {
                    AdvObjectItem ErrorCode = Detail.Items.AddByDivision("Code", ComponentType.Division, "sp-error-row");
                    ErrorCode.Class.Append("sp-error-cell");
                    ErrorCode.Value = new ActionResult(User.Title(Titles.ErrorCode) + ":" + BaseDetail["ErrorCode"].ToString());
                }
                if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("ErrorName"))
                {
                    AdvObjectItem ErrorName = Detail.Items.AddByDivision("Name", ComponentType.Division, "sp-error-row");
                    ErrorName.Class.Append("sp-error-cell");
                    ErrorName.Value = new ActionResult(User.Title(Titles.Error) + ":" + BaseDetail["ErrorName"].ToString());
                }
                if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("ErrorOffer"))
                {
                    AdvObjectItem ErrorOffer = Detail.Items.AddByDivision("Offer", ComponentType.Division, "sp-error-row");
                    ErrorOffer.Class.Append("sp-error-cell");
                    ErrorOffer.Value = new ActionResult(User.Title(Titles.Offer) + ":" + BaseDetail["ErrorOffer"].ToString());
                }
                // The program and business rows depend on the user's current context for this
                // RunOption. Each lookup is called twice, once for the null test and once for the
                // title.
                if (User.Program(RunOption) != null)
                {
                    AdvObjectItem Program = Detail.Items.AddByDivision("Program", ComponentType.Division, "sp-error-row");
                    Program.Class.Append("sp-error-cell");
                    // Here the whole label:title string is passed through User.Language.GetString,
                    // whereas the business row below concatenates without it.
                    Program.Value = new ActionResult(User.Language.GetString(User.Title(Titles.Program) + ":" + User.Program(RunOption).ProgramTitle));
                }
                if (User.Business(RunOption) != null)
                {
                    AdvObjectItem Business = Detail.Items.AddByDivision("Business", ComponentType.Division, "sp-error-row");
                    Business.Class.Append("sp-error-cell");
                    Business.Value = new ActionResult(User.Title(Titles.Business) + ":" + User.Business(RunOption).BusinessTitle);
                }
                // The version row is always present, taken from Application.ApplicationVersion.
                AdvObjectItem Version = Detail.Items.AddByDivision("Application", ComponentType.Division, "sp-error-row");
                Version.Class.Append("sp-error-cell");
                Version.Value = new ActionResult(User.Title(Titles.Version) + ":" + Application.ApplicationVersion);
                // A Note with child items is copied into the Suggestion row as items; otherwise
                // its text becomes the row value. This row gets no sp-error-cell class.
                if (Item.Note != null)
                {
                    AdvObjectItem Suggestion = Detail.Items.AddByDivision("Suggestion", ComponentType.Division, "sp-error-row");
                    if (Item.Note.Items != null)
                    {
                        Suggestion.Items = new AdvObjectItems(Item.Note.Items);
                    }
                    else
                    {
                        Suggestion.Value = new ActionResult(Item.Note.ToString());
                    }
                }
                AdvObjectItem Date = Detail.Items.AddByDivision("Date", ComponentType.Division, "sp-error-row");
                Date.Class.Append("sp-error-cell");
                // DateTime.Now is formatted with the user's zone and calendar type, so the shown
                // date follows the user's settings.
                Date.Value = new ActionResult(User.Title(Titles.Date) + ":" + AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now));
                // Parsing uses RunOption.DrawOption rather than the DrawOption argument, while
                // DataRow and BaseDetail are passed through.
                return ElementCompiler.ParserObject(User, RunOption, Error, RunOption.DrawOption, DataRow, BaseDetail);
            }
        }
        /// <summary>
        /// Builds a full body element by hand: a centred bordered box with a logo column and a text
        /// column, then a date row. Every tag receives Item.Id as its first constructor argument.
        /// </summary>
        public ActionResult ErrorPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "body", ""))
            {
                Tag.Class.Append("sp-wt-12");
                // sp-rtl is added when the user's language reads right to left.
                if (User != null && User.Language.IsRightToLeft)
                {
                    Tag.Class.Append("sp-rtl");
                }
                HtmlTag Content = new HtmlTag(Item.Id.ToString(), "div", "");
                Content.Class.Append("sp-w-6 sp-m-auto sp-p-2");
                Tag.Add(Content);
                Content.Add(Item.Id.ToString(), "div");
                Content.Class.Append("sp-border sp-border-dashed sp-p-3 sp-rp-2");

                HtmlTag Row = Content.Add(Item.Id.ToString(), "div");
                Row.Class.Append("sp-r");

                // Column1 first holds the three-unit logo column and is then reused for the
                // nine-unit text column.
                HtmlTag Column1 = Row.Add(Item.Id.ToString(), "div");
                Column1.Class.Append("sp-c-3");

                HtmlTag LogoBox = Column1.Add(Item.Id.ToString(), "div");
                LogoBox.Class.Append("sp-content sp-center");

                HtmlTag Logo = LogoBox.Add(Item.Id.ToString(), "img");
                Logo.AddAttribute("src", User.GetIcon(RunOption, "/images/work.png"));
                Logo.AddAttribute("alt", "SmartPortal Worker");

                Column1 = Row.Add(Item.Id.ToString(), "div");
                Column1.Class.Append("sp-c-9");
                HtmlTag Header = Column1.Add(Item.Id.ToString(), "div");

                // The heading wraps the localised Sorry title and a period in strong, coloured
                // orangered inline.
                HtmlTag Head1 = Header.Add(Item.Id.ToString(), "h1");
                Head1.InnerHtml = new ActionResult("<strong>" + User.Title(Titles.Sorry) + ".</strong>");
                Head1.Style.Append("color:orangered");

                Header = Column1.Add(Item.Id.ToString(), "div");
                Header.Class.Append("sp-lh-4");
                HtmlTag HeaderValue = Header.Add(Item.Id.ToString(), "div");
                HeaderValue.Add(Item.Id.ToString(), "h2").InnerHtml.Append(User.Message(Messages.HappenWrong));

                HtmlTag Head2 = HeaderValue.Add(Item.Id.ToString(), "h2");
                // Title and Value are appended as raw text with no compiling, unlike the GetTitle
                // calls in ErrorHtml and ErrorFrame. The h2 and h3 tags are added even when they
                // stay empty.
                if (Item.Title != null)
                {
                    Head2.InnerHtml.Append(Item.Title.ToString());
                }

                HtmlTag Head3 = HeaderValue.Add(Item.Id.ToString(), "h3");
                if (Item.Value != null)
                {
                    Head3.InnerHtml.Append(Item.Value.ToString());
                }

                Header = Header.Add(Item.Id.ToString(), "div");
                Header.Class.Append("sp-pl-2");

                Header = Column1.Add(Item.Id.ToString(), "div");
                Header.Class.Append("sp-text");
                Header.Add(Item.Id.ToString(), "div").Add(Item.Id.ToString(), "h2").InnerHtml.Append(User.Title(Titles.Suggestion));

                Header = Header.Add(Item.Id.ToString(), "div");
                Header.Style.Append("padding-left:10px;");
                // With no Note, two default suggestions are written, each with a localised label:
                // a link to the site root and a link to /platform/restart/.
                if (Item.Note != null && !Item.Note.IsNullOrEmpty())
                {
                    Header.InnerHtml.Append(Item.Note.ToString());
                }
                else
                {
                    Header.InnerHtml.Append("<div><span style=\"color:#2ea295;\">&#10148;</span><a href=\"/\">" + User.Title(Titles.HomePage) + "</a></div>");
                    Header.InnerHtml.Append("<div><span style=\"color:#2ea295;\">&#10148;</span><a href=\"/platform/restart/\">" + User.Title(Titles.Retry) + "</a></div>");
                }

                // The Note heading and the Footer text block appear only when Footer is non-empty.
                if (Item.Footer != null && !Item.Footer.IsNullOrEmpty())
                {
                    Column1.Add(Item.Id.ToString(), "div").Add(Item.Id.ToString(), "h2").InnerHtml.Append(User.Title(Titles.Note));

                    Header = Column1.Add(Item.Id.ToString(), "div");
                    Header.Style.Append("padding-left:10px;");
                    Header.InnerHtml.Append(Item.Footer.ToString());
                }

                // Box2 is a full-width centred row holding the current date in the user's zone and
                // calendar.
                HtmlTag Box2 = Content.Add(Item.Id.ToString(), "div");
                Box2.Class.Append("sp-r");
                Box2.Class.Append("sp-center");
                Box2.Class.Append("sp-mt-2");
                HtmlTag Colbox2 = Box2.Add(Item.Id.ToString(), "div");
                Colbox2.Class.Append("sp-c-12");
                Colbox2.InnerHtml = new ActionResult(User.Title(Titles.Date) + ":" + AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now));

                // The page is drawn with a null DataRow and with RunOption.DrawOption, so nothing
                // in these tags is resolved against the current row.
                return new ActionResult(Tag.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
            }
        }
        /// <summary>
        /// Builds a compact layout: a centred div holding a dashed box with the title as h1, an
        /// optional footer h2 and an optional suggestion block.
        /// </summary>
        public ActionResult ErrorFrame(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", ""))
            {
                Tag.Class.Append("sp-wp-8");
                Tag.Class.Append("sp-m-auto");
                Tag.Class.Append("sp-center");
                HtmlTag Content = Tag.Add(Item.Id.ToString(), "div");
                Content.Class.Append("sp-b sp-b-dashed");
                Content.Class.Append("sp-p-11 sp-r sp-rp-4 sp-wp-6");
                Content.Class.Append("sp-b-2");
                HtmlTag Head = Content.Add(Item.Id.ToString(), "div");
                Head.Class.Append("sp-c-12");
                // Unlike ErrorPage, the title and footer are resolved with GetTitle and GetFooter
                // using the row and BaseDetail.
                Head.Add(Item.Id.ToString(), "h1").InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                // The footer div is added even when Footer is null, which leaves an empty column.
                HtmlTag Footer = Content.Add(Item.Id.ToString(), "div");
                Footer.Class.Append("sp-c-12");
                if (Item.Footer != null)
                {
                    Footer.Add(Item.Id.ToString(), "h2").InnerHtml.Append(Item.GetFooter(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                // The suggestion heading and text are added together, only when Note has content.
                if (Item.Note != null && !Item.Note.IsNullOrEmpty())
                {
                    HtmlTag Note1 = Content.Add(Item.Id.ToString(), "div");
                    Note1.Class.Append("sp-c-12");
                    Note1.Add(Item.Id.ToString(), "h2").InnerHtml.Append(User.Title(Titles.Suggestion));
                    HtmlTag Note = Content.Add(Item.Id.ToString(), "div");
                    Note.Class.Append("sp-c-12");
                    Note.Add(Item.Id.ToString(), "div").InnerHtml.Append(Item.Note.ToString());
                }
                // Like ErrorPage, this layout is drawn with RunOption.DrawOption and no data row.
                return new ActionResult(Tag.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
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
