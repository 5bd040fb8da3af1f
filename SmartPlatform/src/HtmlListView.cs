/*
 * Renders a list as a ul of li items, optionally inside an app-listview container. Draw first
 * checks whether the item loads lazily and, if so, hands off to After, Continuous or Manual by
 * loading style; otherwise DrawWeb chooses between the bare list and the wrapped one. NoContainer
 * builds the items. A data-bound list wraps all child elements in one li, compiles the item's
 * value, or builds a template li from bracketed field names and passes it with the item to
 * Compile. A static list gives each visible child its own li.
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
using System.IO;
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

public class HtmlListView : ComponentElement
{
    public HtmlListView()
    {
        _Id = (int)ComponentType.ListView;
        _Name = ComponentType.ListView.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/listView.png";
        // Four types are listed, but DrawWeb only tests for NoContainer, so each of these takes
        // the same Platform path.
        _Types = new string[] { HtmlListViewType.Text_Image.ToString(),
            HtmlListViewType.Image_Text.ToString(),
            HtmlListViewType.Big_Image.ToString(),
            HtmlListViewType.Medias_List.ToString()};
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Disable, ComponentAttribute.Required };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Lazy loading applies only when IsLoading says so for this DrawOption; a loading style
        // with no case of its own still draws at once through DrawWeb.
        if (Item.IsLoading(DrawOption))
        {
            switch (Item.ItemLoading)
            {
                case DrawLoading.Web:
                    return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Scrolling:
                    return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.ClickMore:
                    return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default:
                    return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Text_Image is both the default and the ToEnum fallback, so an unreadable Type never
        // reaches the NoContainer branch.
        HtmlListViewType Type = HtmlListViewType.Text_Image;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            Type = Code.ToEnum<HtmlListViewType>(Item.GetAttribute(User,RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlListViewType.Text_Image);
        }
        if (Type == HtmlListViewType.NoContainer)
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // DrawOption.IsContainer decides whether the wrapper is drawn; without it the ul is
        // returned alone, as with the NoContainer type.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (HtmlTag Container = new HtmlTag(Item.Id.ToString(), "app-listview", ""))
            {
                Container.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                Container.Class.Append("sp-d-listview");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    Container.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }
                if (Item.CheckAttribute(ItemAttribute.ColCount))
                {
                    // Unlike ClassContainer, the column count is appended as stored, without
                    // shortcode compilation, e.g. 4 gives sp-c-4.
                    Container.Class.Append("sp-c-" + Item.GetAttribute(ItemAttribute.ColCount));
                }
                Container.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                // The wrapper always carries data-parent 0.
                Container.AddAttribute("data-parent", "0");
                return new ActionResult(Container.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag EscapeControl = new HtmlTag(Item.Id.ToString(), "ul", ""))
        {
            EscapeControl.Class.Append("sp-list");
            if (!Item.Class.IsNullOrEmpty())
            {
                EscapeControl.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            // The drag setting is kept as raw attribute text, e.g. an Ultra_Drag of x gives
            // ultra-drag="x", and is set on each li built below.
            string ultraparam = "";
            if (Item.CheckAttribute(ItemAttribute.Ultra_Drag))
            {
                ultraparam = "ultra-drag=\"" + Item.GetAttribute(ItemAttribute.Ultra_Drag) + "\"";
            }
            //Write <li>
            ActionResult ListItems = new ActionResult(ResultType.NoContent);
            // A list with Data or a non-empty Action is data-bound and its items go through
            // Compile; otherwise it is a fixed detail list whose items are appended as drawn.
            if (Item.Data != null || !Item.Action.IsNullOrEmpty())
            {
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    // All visible children go into one li, not one each, and every child's
                    // ClassContainer is added to that same li, hidden children included; children
                    // are parsed with DrawLi, a DrawOption built from the current one.
                    using (DrawOption DrawLi = new DrawOption(DrawOption))
                    {
                        using (HtmlTag Li = new HtmlTag(Item.Id.ToString(), "li", ""))
                        {
                            Li.Class.Append("sp-list-item");
                            Li.Attribute = ultraparam;
                            foreach (ObjectItem ListItem in Item.GetItems())
                            {
                                if (ListItem.CheckAttribute(ItemAttribute.ClassContainer))
                                {
                                    Li.Class.Append(ListItem.GetAttribute(ItemAttribute.ClassContainer));
                                }
                                if (string.IsNullOrEmpty(ListItem.ItemVisible) || ListItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                                {
                                    Li.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, ListItem, DrawLi, DataRow, BaseDetail));
                                }
                            }
                            ListItems.Append(Li.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }
                    }
                }
                else if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                {
                    // A value is compiled with UltraCompiler against the row and appended in place
                    // of any li.
                    ListItems.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
                }
                else
                {
                    // Without children or value, a template li is built from field names with
                    // defaults Value and Title, e.g. a Title attribute of Name makes the label
                    // text [Name] while ultra-value stays [Value].
                    string valueField = "Value";
                    if (Item.CheckAttribute(ItemAttribute.Value))
                    {
                        valueField = Item.GetAttribute(ItemAttribute.Value);
                    }
                    string titleField = "Title";
                    if (Item.CheckAttribute(ItemAttribute.Title))
                    {
                        titleField = Item.GetAttribute(ItemAttribute.Title);
                    }
                    string iconField = "";
                    if (Item.CheckAttribute(ItemAttribute.Icon))
                    {
                        iconField = Item.GetAttribute(User, RunOption, ItemAttribute.Icon, DataRow, BaseDetail);
                    }
                    using (HtmlTag EscapeLi = new HtmlTag(Item.Id.ToString(), "li", ""))
                    {
                        EscapeLi.Class.Append("sp-list-item");
                        EscapeLi.AddAttribute("ultra-value", "[" + valueField + "]");
                        EscapeLi.Attribute = ultraparam;
                        // The li gets an ultra built from the item's Action, an empty string when
                        // Action is null, only when the item has an ultra or a non-empty Action.
                        if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                        {
                            using (HtmlUltra ultra = new HtmlUltra(RunOption, Item, Item.Action != null ? Item.Action.ToString() : ""))
                            {
                                EscapeLi.Ultra = ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                            }
                        }
                        // An icon is added only when the Icon attribute resolves to a non-empty
                        // field name; its source asks the image shortcode for size 64 and its
                        // title reuses the title field.
                        if (!string.IsNullOrEmpty(iconField))
                        {
                            HtmlTagImg Icon = new HtmlTagImg(Item.Id.ToString());
                            Icon.Source = "[image('" + iconField + "',64)]";
                            Icon.Class.Append("sp-icon");
                            Icon.Title = "[" + titleField + "]";
                            EscapeLi.Add(Icon);
                        }
                        ///Write Title
                        EscapeLi.Add(Item.Id.ToString(), "label").InnerHtml.Append("[" + titleField + "]");
                        ListItems.Append(EscapeLi.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }
                // The built markup goes to Compile together with an empty ActionResult as its
                // second result, and Compile's output becomes the ul's content.
                EscapeControl.InnerHtml.Append(Compile(User, RunOption, Item, ListItems, new ActionResult(ResultType.NoContent), DataRow, BaseDetail));
            }
            else//Write Detail
            {
                // Each visible child gets its own li here, with the child's ClassContainer
                // compiled against the row; CheckVisible runs for every child, with no shortcut
                // for an empty ItemVisible.
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    foreach (ObjectItem ListItem in Item.GetItems())
                    {
                        if (ListItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                        {
                            using (HtmlTag Li = new HtmlTag(Item.Id.ToString(), "li", ""))
                            {
                                Li.Class.Append("sp-list-item");
                                if (ListItem.CheckAttribute(ItemAttribute.ClassContainer))
                                {
                                    Li.Class.Append(ListItem.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, DataRow, BaseDetail));
                                }
                                Li.Attribute = ultraparam;
                                Li.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, ListItem, DrawOption, DataRow, BaseDetail));
                                ListItems.Append(Li.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }
                        }
                    }
                }
                else if (Item.Value != null)
                {
                    // Any non-null Value is compiled, even an empty one, and the items are
                    // appended directly, with no Compile step.
                    ListItems.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
                }
                EscapeControl.InnerHtml.Append(ListItems);
            }
            return new ActionResult(EscapeControl.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Lists one option, Ultra-Drag.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray Options = new JsonArray();
        Options.Add("Ultra-Drag", "Ultra_-Drag:=");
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
