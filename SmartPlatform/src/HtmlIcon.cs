/*
 * Renders an icon in one of three shapes: a picture drawn as an img (the default), a picture with
 * a caption label in a div, or a font icon drawn as an i tag made of classes. Draw reads the Type
 * attribute and routes to Picture, IconLabel or Font. Each of these resolves its image or classes
 * against the current DataRow and BaseDetail. Each wraps its result in an anchor when the item has
 * an ultra or a non-empty Action. DrawList handles grid cells: on the web it draws the editable
 * form or builds an UltraCondition that picks between a preview img and the no-image picture.
 */
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.DirectoryServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.IdentityModel.Tokens.Jwt;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.Security;
using System.Runtime;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security.Claims;
using System.Web;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Net;
using Microsoft.Net.Http;
using Microsoft.Net.Http.Headers;
using Microsoft.Extensions;
using Microsoft.Extensions.Primitives;

public class HtmlIcon : ComponentElement
{
    /// <summary>
    /// The id is the Icon enum value cast to int and the name is its enum text, so both follow
    /// ComponentType.Icon; disabled is the attribute named for the read-only state.
    /// </summary>
    public HtmlIcon()
    {
        _Id = (int)ComponentType.Icon;
        _Name = ComponentType.Icon.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Icon.png";
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Picture is both the starting value and the fallback passed to ToEnum, so a missing Type
        // attribute, or one ToEnum cannot map, draws an img.
        HtmlIconType IconType = HtmlIconType.Picture;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            IconType = Code.ToEnum<HtmlIconType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlIconType.Picture);
        }
        switch (IconType)
        {
            case HtmlIconType.IconLabel:
                return IconLabel(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            // Div, Fa and Class name a font icon by its classes as Font does (the admin hub's cards).
            case HtmlIconType.Div:
            case HtmlIconType.Fa:
            case HtmlIconType.Class:
            case HtmlIconType.Font:
                return Font(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            default:
                return Picture(User,RunOption, Item, DrawOption, DataRow,BaseDetail);
        }
    }
    private ActionResult Picture(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The item's Image wins; only when it is null or gives an empty string is the item's value
        // used, trimmed, so a row field holding a path can supply the picture.
        string source = string.Empty;
        if (Item.Image != null)
        {
            source = Item.Image.ToString();
        }
        if (string.IsNullOrEmpty(source))
        {
            source = Code.Trim(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        string comment = "";
        // Shortcode text is compiled against the row before validation, so IsValidImage checks the
        // resolved path and not the raw template.
        if (Code.CheckShortCode(source))
        {
            source = ShortCodes.Compile(User,RunOption, source, DataRow, BaseDetail);
        }
        // A source that fails validation is not lost: it is kept in an HTML comment beside the img
        // and the platform's no-image address is shown instead, e.g. a failing source x renders
        // the no-image picture plus <!--source:x-->.
        if (!ValidationCompiler.IsValidImage(User, RunOption, source))
        {
            comment = "<!--source:" + source + "-->";
            source = Application.NoImageAddress;
        }
        // Sizing runs only when a width or height is set, and a zero side is still passed as text,
        // e.g. width 32 and height 0 call CheckImageUrl with "32" and "0".
        if (Item.ItemWidth != 0 || Item.ItemHeight != 0)
        {
            source = Application.CheckImageUrl(User, RunOption, source, Item.ItemWidth.ToString(), Item.ItemHeight.ToString());
        }
        using (HtmlTagImg EscapeImg = new HtmlTagImg(Item.Id.ToString()))
        {
            // The resolved item name replaces whatever Id the tag got from the numeric Item.Id at
            // construction.
            EscapeImg.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            EscapeImg.Source = source;
            EscapeImg.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            // With no class of its own the image gets sp-icon; a configured class, compiled
            // against the row, replaces that default rather than adding to it.
            if (Item.Class.IsNullOrEmpty())
            {
                EscapeImg.Class.Append("sp-icon");
            }
            else
            {
                EscapeImg.Class.Append(ShortCodes.Compile(User,RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            EscapeImg.Comment = comment; //Write source in Comment
            // The icon becomes a link only with an ultra or a non-empty Action; otherwise the bare
            // img is drawn and returned.
            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlTagA Linkicon = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    Linkicon.Class.Append("sp-link");
                    if (Item.CheckAttribute(ItemAttribute.ClassLink))
                    {
                        Linkicon.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                    }
                    // Every item attribute except ClassContainer, matched case-insensitively, is
                    // copied onto the anchor rather than the img; values pass through ShortCodes
                    // only when ItemIsCompiled is set.
                    if (Item.Attributes != null)
                    {
                        foreach (JsonItem attr in Item.Attributes)
                        {
                            if (!string.Equals(attr.Name, ItemAttribute.ClassContainer.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                if (Item.ItemIsCompiled)
                                {
                                    Linkicon.AddAttribute(attr.Name, ShortCodes.Compile(User, RunOption, attr.Value.ToString(), DataRow, BaseDetail));
                                }
                                else
                                {
                                    Linkicon.AddAttribute(attr.Name, attr.Value.ToString());
                                }
                            }
                        }
                    }
                    // The title is set on both the img and the anchor, each by its own GetTitle
                    // call.
                    Linkicon.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    Linkicon.ShowTitle = false;
                    Linkicon.Add(EscapeImg);
                    return new ActionResult(Linkicon.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return new ActionResult(EscapeImg.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
    }
    /// <summary>
    /// Resolves the picture as Picture does, with two differences: the fallback value is not
    /// trimmed, and shortcodes are compiled whenever the text holds both '[' and ']', e.g.
    /// img/[Code].png.
    /// </summary>
    private ActionResult IconLabel(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string source = string.Empty;
        if (Item.Image != null)
        {
            source = Item.Image.ToString();
        }
        if (string.IsNullOrEmpty(source))
        {
            source = Item.GetValue(User,RunOption, DrawOption, DataRow, BaseDetail);
        }
        string comment = "";
        if (source.Contains('[') && source.Contains(']'))
        {
            source = ShortCodes.Compile(User,RunOption, source, DataRow, BaseDetail);
        }
        if (!ValidationCompiler.IsValidImage(User, RunOption, source))
        {
            comment = "<!--source:" + source + "-->";
            source = Application.NoImageAddress;
        }
        if (Item.ItemWidth != 0 || Item.ItemHeight != 0)
        {
            source = Application.CheckImageUrl(User, RunOption, source, Item.ItemWidth.ToString(), Item.ItemHeight.ToString());
        }
        // A div holds the img and a title label; it gets sp-iconlabel unless the item has a class,
        // which then replaces it after compilation.
        using (HtmlTag EscapeDiv = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            if (Item.Class.IsNullOrEmpty())
            {
                EscapeDiv.Class.Append("sp-iconlabel");
            }
            else
            {
                EscapeDiv.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            HtmlTagImg img = EscapeDiv.AddImage(Item.Id.ToString());
            img.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            img.Source = source;
            img.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            // sp-iconlabel-icon is added to the img whatever the item's class is, so the inner
            // parts keep fixed class names.
            img.Class.Append("sp-iconlabel-icon");
            img.Comment = comment; //Write source in Comment
            ///Write Title
            HtmlTag Escapelabel = EscapeDiv.Add(Item.Id.ToString(), "label");
            // The caption label always gets sp-iconlabel-title and shows the same title the img
            // carries.
            Escapelabel.Class.Append("sp-iconlabel-title");
            Escapelabel.InnerHtml = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlTagA EscapeLink = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    EscapeLink.Class.Append("sp-link");
                    if (Item.CheckAttribute(ItemAttribute.ClassLink))
                    {
                        EscapeLink.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                    }
                    // Attribute values here are copied as stored; ItemIsCompiled is not consulted,
                    // unlike in Picture.
                    if (Item.Attributes != null)
                    {
                        foreach (JsonItem attr in Item.Attributes)
                        {
                            if (!string.Equals(attr.Name, ItemAttribute.ClassContainer.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                EscapeLink.AddAttribute(attr.Name, attr.Value.ToString());
                            }
                        }
                    }
                    EscapeLink.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    EscapeLink.ShowTitle = false;
                    // The whole div, image and label together, goes inside the anchor, so the
                    // caption is part of the link.
                    EscapeLink.Add(EscapeDiv);

                    return new ActionResult(EscapeLink.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return new ActionResult(EscapeDiv.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
    }
    /// <summary>
    /// No image source is resolved here; the glyph comes from the classes alone, fa followed by the
    /// item's compiled class, e.g. class fa-home gives fa fa-home.
    /// </summary>
    private ActionResult Font(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag EscapeIcon = new HtmlTag(Item.Id.ToString(), "i", ""))
        {
            EscapeIcon.Class.Append("fa");
            EscapeIcon.Class.Append(ShortCodes.Compile(User,RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            // A non-empty Title goes into both aria-label and title; with no Title neither
            // attribute is written.
            if (Item.Title != null && !Item.Title.IsNullOrEmpty())
            {
                EscapeIcon.AddAttribute("aria-label", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                EscapeIcon.AddAttribute("title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlTagA EscapeLink = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    EscapeLink.Class.Append("sp-link");
                    if (Item.CheckAttribute(ItemAttribute.ClassLink))
                    {
                        EscapeLink.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                    }
                    if (Item.Attributes != null)
                    {
                        foreach (JsonItem attr in Item.Attributes)
                        {
                            if (!string.Equals(attr.Name, ItemAttribute.ClassContainer.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                EscapeLink.AddAttribute(attr.Name, attr.Value.ToString());
                            }
                        }
                    }
                    EscapeLink.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    EscapeLink.ShowTitle = false;
                    EscapeLink.Add(EscapeIcon);

                    return new ActionResult(EscapeLink.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return new ActionResult(EscapeIcon.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
    }
    /// <summary>
    /// Only the web position is handled here; every other position falls back to the base list
    /// drawing.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DrawOption.Position != DrawPosition.Web)
        {
            return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        // An empty ItemVisible counts as visible without evaluating CheckVisible; a hidden cell
        // yields Code.Empty().
        if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            switch (Item.ItemMode)
            {
                // Editable cells draw the full icon as Draw does; every other mode gets the
                // preview condition below.
                case InputMode.Editable:
                    return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default:
                    // The source falls back in order Value, then Image, then the field name
                    // itself; e.g. with both empty and FieldName Photo, src is Photo, the
                    // condition text is check('Photo',image) and the preview source is
                    // [image('Photo',64)].
                    string src = Item.FieldName;
                    if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                    {
                        src = Item.Value.ToString();
                    }
                    else if (Item.Image != null && !Item.Image.IsNullOrEmpty())
                    {
                        src = Item.Image.ToString();
                    }
                    
                    if (Code.CheckShortCode(src))
                    {
                        src = ShortCodes.Compile(User, RunOption, src, DataRow, BaseDetail);
                        // The row's data stays one literal argument in the quotes below.
                        src = Code.UltraLiteral(src);
                    }
                    // The true branch is a preview img and the false branch the no-image img; both
                    // are drawn into ActionResults before the condition itself is drawn.
                    using (UltraCondition ultracond = new UltraCondition("check('" + src + "',image)"))
                    {
                        using (HtmlTagImg img = new HtmlTagImg(Item.Id.ToString()))
                        {
                            img.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                            img.Class.Append("sp-image-preview");
                            img.Class.Append("sp-icon");
                            if (!Item.Class.IsNullOrEmpty())
                            {
                                img.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                            }
                            if (!Item.Style.IsNullOrEmpty())
                            {
                                img.Style.Append(ShortCodes.Compile(User,RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                            }
                            // Source asks the image shortcode for size 64 while Value holds the
                            // unsized image, so the preview carries both; sp-image-preview and
                            // role preview mark it.
                            img.Source = ShortCodes.Compile(User, RunOption, "[image('" + src + "',64)]", DataRow, BaseDetail);
                            img.Value = ShortCodes.Compile(User, RunOption, "[image('" + src + "')]", DataRow, BaseDetail);
                            img.Role = "preview";
                            img.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                            ultracond.TrueValue = new ActionResult(img.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }
                        using (HtmlTagImg img = new HtmlTagImg(Item.Id.ToString()))
                        {
                            img.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                            img.Class.Append("sp-icon");
                            if (!Item.Class.IsNullOrEmpty())
                            {
                                img.Class.Append(ShortCodes.Compile(User,RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                            }
                            if (!Item.Style.IsNullOrEmpty())
                            {
                                img.Style.Append(ShortCodes.Compile(User,RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                            }
                            img.Source = Application.NoImageAddress;
                            img.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                            ultracond.FalseValue = new ActionResult(img.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }
                        // The drawn condition goes through ShortCodes.Compile once more with the
                        // same row, so shortcode text left in its output is resolved.
                        return ShortCodes.Compile(User, RunOption, ultracond.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), DataRow, BaseDetail);
                    }
            }
        }
        else
        {
            return new ActionResult(Code.Empty());
        }
    }
    /// <summary>
    /// Lists one option, ClassContainer.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray Options = new JsonArray();
        Options.Add("ClassContainer", "ClassContainer:=;");
        return Options;
    }
    /// <summary>
    /// Sets the disposed flag on the first call and always forwards to the base with true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
