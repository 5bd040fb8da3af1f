/*
 * Draws a link whose text is taken in order from child items, the item's value, the row's field or
 * the title, and wraps it in an anchor carrying the item's action, classes, style and attributes.
 * A link left without text that has an image or an icon type is handed to the Icon component, so
 * it renders as a clickable icon. DrawList decides by output: exports and grid heads use the base
 * drawing, print and email drop the link, and other positions draw it when visible.
 */
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.DirectoryServices;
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

class HtmlLinkLabel : ComponentElement
{
    public HtmlLinkLabel()
    {
        _Id = (int)ComponentType.Link;
        _Name = ComponentType.Link.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Link.png";
        _Types = new string[] { HtmlLinkType.Label.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ActionResult Value;
        // Children win: when present they are parsed as elements and their combined output becomes
        // the link's text.
        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            Value = ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail);
        }
        else if (Item.Value != null && !Item.Value.IsNullOrEmpty())
        {
            // A value is compiled with UltraCompiler against the row and becomes the text.
            Value = UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail);
        }
        // A grid's link column with no value shows its row's field (the web log's dates).
        else if (DataRow != null && DataRow.ContainsKey(Item.GetFieldName(User, RunOption, DataRow, BaseDetail)))
        {
            Value = new ActionResult(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        else
        {
            // Reached when there are no children, no value and no field. The title is compiled
            // without a null check.
            Value = UltraCompiler.Compile(User, RunOption, Item.Title.ToString(), DataRow, BaseDetail);
        }
        // A link with no text that shows an image or a font icon (the media manager's buttons) is
        // that icon, drawn with its action and titled by its name.
        if (Value.IsNullOrEmpty() && (Item.Image != null && !Item.Image.IsNullOrEmpty() || Enum.TryParse<HtmlIconType>(Item.GetAttribute(ItemAttribute.Type), true, out _)))
        {
            // Enum.TryParse ignores case and also accepts a numeric string, so a Type of font or
            // Font sends the item to the Icon component, whose Draw then picks the shape. Setting
            // Title to the item's name changes the item itself, so the icon and anything that
            // later reads Item.Title see that name.
            Item.Title = new AdvObjectPart(Item.ItemName);
            // The Icon component is looked up by its ComponentType id and draws this same item,
            // action included.
            return SmartPlatform.Elements.getById((int)ComponentType.Icon).Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        if (!Value.IsNullOrEmpty())
        {
            using (HtmlTagA EscapeLink = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
            {
                // The anchor's first class is sp-Link, with a capital L.
                EscapeLink.Class.Append("sp-Link");
                // A link typed as a button (HtmlButtonType.Button or Submit, as a form's Save) sends its
                // form's fields, as HtmlButton's Form model does.
                if (Item.CheckAttribute(ItemAttribute.Type) && Code.ToEnum(Item.GetAttribute(ItemAttribute.Type), HtmlButtonType.None) is HtmlButtonType.Button or HtmlButtonType.Submit)
                    EscapeLink.UltraLink.UltraModel = Ultra_Model.Form;
                if (Item.CheckAttribute(ItemAttribute.ClassLink))
                {
                    EscapeLink.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                }
                // Classes stack in order: sp-Link, the ClassLink attribute, then the compiled item
                // class.
                if (!Item.Class.IsNullOrEmpty())
                {
                    EscapeLink.Class.Append(ShortCodes.Compile(User,RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                }
                if (!Item.Style.IsNullOrEmpty())
                {
                    EscapeLink.Style.Append(ShortCodes.Compile(User,RunOption, Item.Style.ToString(), DataRow, BaseDetail));
        
                }
                if (Item.Title != null && !Item.Title.IsNullOrEmpty())
                {
                    EscapeLink.Title = ShortCodes.Compile(User, RunOption, Item.Title.ToString(), DataRow, BaseDetail);
                }
                if (Item.Attributes != null)
                {
                    // Attributes other than ClassContainer are copied, compiled against the row
                    // only when ItemIsCompiled is set.
                    foreach (JsonItem attr in Item.Attributes)
                    {
                        if (!string.Equals(attr.Name, ItemAttribute.ClassContainer.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            if (Item.ItemIsCompiled)
                            {
                                EscapeLink.AddAttribute(attr.Name, ShortCodes.Compile(User, RunOption, attr.Value.ToString(), DataRow, BaseDetail));
                            }
                            else
                            {
                                EscapeLink.AddAttribute(attr.Name, attr.Value.ToString());
                            }
                        }
                    }
                }
                // The resolved text is assigned as the anchor's inner HTML, so the link shows it.
                EscapeLink.InnerHtml = Value;
                return new ActionResult(EscapeLink.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        // Reached only with empty text and no image or icon type, so the empty result is returned
        // without an anchor.
        return Value;
    }
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Print and email get no content at all; positions not listed fall through to the
        // visibility check and Draw.
        switch (DrawOption.Position)
        {
            case DrawPosition.Excel:
            case DrawPosition.Pdf:
            // A grid's head shows a link column's title, not a link of no row.
            case DrawPosition.Title:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Print:
            case DrawPosition.Email:
                return new ActionResult(ResultType.NoContent);
        }
        if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        else
        {
            return new ActionResult(Code.Empty());
        }
    }
    public override JsonList Options()
    {
        // Returns null: this component lists no options.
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
