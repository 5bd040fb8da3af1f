/*
 * Draws a caption and its value as two labelled divs inside a labelvalue tag, both resolved
 * against the current row. When the item sets a column count, or is drawn as an element with a
 * container class, the pair is wrapped in an app-group whose classes carry those settings.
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

class HtmlLabelValue : ComponentElement
{
    public HtmlLabelValue()
    {
        _Id = (int)ComponentType.LabelValue;
        _Name = ComponentType.LabelValue.ToString();
        _Category = ComponentCategory.Global;
        // Horizontal and Vertical are listed as types, but Draw builds the same markup for both.
        _Types = new string[] { HtmlLabelValueType.Horizontal.ToString(), HtmlLabelValueType.Vertical.ToString() };
        _Icon = "/themes/base/images/elements/LabelValue.png";
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag EscapeContainer = new HtmlTag(Item.Id.ToString(), "labelvalue", ""))
        {
            EscapeContainer.Class.Append("sp-r");

            // Title and value each sit in a label inside their own div, sp-title and sp-value,
            // under the sp-r container.
            HtmlTag escapetitle = EscapeContainer.Add(Item.Id.ToString(), "div");
            escapetitle.Class.Append("sp-title");
            HtmlTag title = escapetitle.Add(Item.Id.ToString(), "label");
            title.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

            HtmlTag escapevalue = EscapeContainer.Add(Item.Id.ToString(), "div");
            escapevalue.Class.Append("sp-value");
            HtmlTag value = escapevalue.Add(Item.Id.ToString(), "label");
            value.InnerHtml.Append(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));

            // A ColCount always adds the wrapper; a ClassContainer adds it only when
            // DrawOption.Type is Element.
            if ((DrawOption.Type == DrawType.Element && Item.CheckAttribute(ItemAttribute.ClassContainer)) || Item.CheckAttribute(ItemAttribute.ColCount))
            {
                using (HtmlTag EscapeDiv = new HtmlTag(Item.Id.ToString(), "app-group", ""))
                {
                    // The wrapper's id is div plus the resolved name, e.g. a name of Total gives
                    // divTotal.
                    EscapeDiv.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                    if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                    {
                        EscapeDiv.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                    }
                    if (Item.CheckAttribute(ItemAttribute.ColCount))
                    {
                        // The column count is compiled before use, so a count of 3 gives the class
                        // sp-c-3.
                        EscapeDiv.Class.Append("sp-c-" + ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ColCount), DataRow, BaseDetail));
                    }
                    // The inner pair is drawn first and appended as the wrapper's content, so only
                    // the wrapper's markup is returned.
                    EscapeDiv.InnerHtml.Append(EscapeContainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    return new ActionResult(EscapeDiv.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }

            }
            return new ActionResult(EscapeContainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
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
