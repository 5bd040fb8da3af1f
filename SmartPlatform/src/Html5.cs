/*
 * Parses an HTML fragment into a tree of DetailItem nodes, hands nodes picked by id, class or tag
 * selectors to a callback, and writes the tree back out as markup. The constructor fills Items
 * with Parser. Parser finds each opening tag, takes its content from Code.GetTagBetween, turns the
 * attribute text into attributes through Append, and recurses into content that holds further
 * tags. Selector and Save walk the same Items tree depth first. Parser2 is a separate scan that
 * looks only at div elements.
 */
using System;
using System.Timers;

public class Html5 : Disposable
{
    DetailList Items = new DetailList();
    public ActionResult BaseHtml = new ActionResult(ResultType.Success);
    public Html5(string Html)
    {
        Items = Parser(Html, 0);
    }
    /// <summary>
    /// Builds an item without adding it to any list, so callers append it themselves. The attribute
    /// text is split on single spaces, and tokens without '=' are ignored. For example, parameter `
    /// id="main" class='a'` gives id=main and class=a.
    /// </summary>
    public DetailItem Append(string TagName, string Html, string parameter)
    {
        DetailItem Item = new DetailItem(0, TagName, Html, "", DetailSourceType.Normal, FieldType.nvarchar);
        if (parameter != null)
        {
            string[] attr = parameter.Trim().Split(' ');
            for (int i = 0; i < attr.Length; i++)
            {
                if (attr[i].Contains('='))
                {
                    string value = attr[i].Substring(attr[i].IndexOf('=') + 1);
                    // Surrounding double quotes are stripped only when the value is longer than
                    // two characters, single quotes when it has two or more. Remaining double
                    // quotes become single quotes so Save can wrap values in double quotes.
                    if ((value.Length > 2 && value.StartsWith('\"') && value.EndsWith('\"')) || (value.Length > 1 && value.StartsWith('\'') && value.EndsWith('\'')))
                    {
                        value = value.Substring(1, value.Length - 2);
                    }
                    Item.AddAttribute(attr[i].Substring(0, attr[i].IndexOf('=')), value.Replace("\"", "'"));
                }
            }
        }
        return Item;
    }
    public DetailList Parser(string Html, int Level)
    {
        // Depth guard: past Application.MaxDataCount levels the nested content yields null, so
        // that item's Detail is null.
        if (Level > Application.MaxDataCount)
        {
            return null;
        }
        DetailList details = new DetailList();
        int StartPosition = Html.IndexOf("<", 0);
        while (StartPosition != -1)
        {
            int LocationHalfway = Html.IndexOf(">", StartPosition + 1);
            if (LocationHalfway == -1)
            {
                return details;
            }
            string DetailName;
            string parameter = "";
            // A space inside the tag means attributes follow. The name ends at the first space,
            // and parameter runs from that space up to the next '>', keeping its leading space.
            // For example, `<a href=x>` gives the name a and the parameter ` href=x`.
            if (Html.Substring(StartPosition, (LocationHalfway - StartPosition)).Contains(' '))
            {
                int EndPosition = Html.IndexOf(" ", StartPosition + 1);
                DetailName = Html.Substring(StartPosition + 1, (EndPosition - StartPosition - 1)).Trim();
                if (Html.IndexOf(">", EndPosition + 1) > -1)
                {
                    parameter = Html.Substring(EndPosition, Html.IndexOf(">", EndPosition + 1) - EndPosition);
                }
            }
            else
            {
                DetailName = Html.Substring(StartPosition + 1, (LocationHalfway - StartPosition - 1)).Trim();
            }
            if (StartPosition > 0)
            {
                StartPosition--;
            }
            int NextStartPosition;
            string DetailValue = Code.GetTagBetween(Html, ("<" + DetailName), ("</" + DetailName + ">"), StartPosition, out NextStartPosition);
            // When no end position comes back (-1), the rest of Html becomes this item's value and
            // scanning stops.
            if (NextStartPosition != -1)
            {
                // Drops the first parameter.Length + 1 characters: the attribute text plus one
                // more character, or just one character when the tag has no attributes.
                DetailValue = DetailValue.Substring(parameter.Length + 1);
                // Content that still holds '<' becomes child nodes parsed one level deeper, and
                // the item itself keeps empty text.
                if (DetailValue.Contains("<"))
                {
                    details.Append(Append(DetailName, "", parameter)).Detail = Parser(DetailValue.Trim(), Level + 1);
                }
                else
                {
                    if (string.Equals(DetailName, "div", StringComparison.OrdinalIgnoreCase))
                    {
                        DetailValue = DetailValue.Trim();
                    }
                    details.Append(Append(DetailName, DetailValue, parameter));
                }
                // DetailName.Length + 3 is the length of `</name>`, for example 4 for `</p>`. Html
                // is cut past it and scanning restarts at its first '<'. When the cut would reach
                // the end, Html becomes empty and the loop ends.
                if (NextStartPosition + DetailName.Length + 3 < Html.Length)
                {
                    Html = Html.Substring(NextStartPosition + DetailName.Length + 3);
                }
                else
                {
                    Html = "";
                }
                StartPosition = Html.IndexOf("<", 0);
            }
            else
            {
                if (string.Equals(DetailName, "div", StringComparison.OrdinalIgnoreCase))
                {
                    Html = Html.Trim();
                }
                details.Append(Append(DetailName, Html, parameter));
                StartPosition = -1;
            }
        }
        return details;
    }
    public string Save()
    {
        return Save(Items);
    }
    /// <summary>
    /// Writes each item as an opening tag, its content and a closing tag, recursing into Detail for
    /// children. Attributes with empty values are left out, and the others are trimmed and wrapped
    /// in double quotes. This is why Append turns inner double quotes into single quotes. Every
    /// item gets an explicit closing tag.
    /// </summary>
    public string Save(DetailList Items)
    {
        var attribute = new ActionResult(ResultType.Success);
        if (Items != null && Items.Count > 0)
        {
            var Item = Items;
            foreach (DetailItem i in Item)
            {
                attribute.Append("<" + i.DetailName);
                var attr = new ActionResult(ResultType.Success);
                if (i.Attributes != null)
                {
                    var attributeList = i.Attributes;
                    foreach (string att in attributeList)
                    {
                        if (!string.IsNullOrEmpty(i.Attributes[att].ToString()))
                        {
                            attr.Append(" " + att + "=\"" + i.Attributes[att].ToString().Trim() + "\"");
                        }
                    }
                    attribute.Append(attr.ToString() + ">");
                }
                else
                {
                    attribute.Append(">");
                }
                if (i.Detail != null)
                {
                    attribute.Append(Save(i.Detail));
                }
                else
                {
                    attribute.Append(i.ToString());
                }
                attribute.Append("</" + i.DetailName + ">");
            }
        }
        return attribute.ToString();
    }
    public void Selector(string Parameter, Func<DetailItem, string> selector)
    {
        Selector(Items, Parameter, selector);
    }
    /// <summary>
    /// Parameter is a comma-separated list such as `#main,.note,p`. A `#` token matches the id
    /// attribute, a `.` token matches one of the space-separated class names, and any other token
    /// must equal DetailName exactly. The callback runs once per matching token, so `div,.note` on
    /// `&lt;div class="note"&gt;` calls it twice. Empty tokens are skipped.
    /// </summary>
    public void Selector(DetailList Items, string Parameter, Func<DetailItem, string> selector)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (DetailItem tmp in Items)
            {
                string[] Parameters = Parameter.Split(',');
                for (int i = 0; i < Parameters.Length; i++)
                {
                    if (!string.IsNullOrEmpty(Parameters[i]))
                    {
                        if (Parameters[i].StartsWith("#"))
                        {
                            if (tmp.Attributes != null
                                && tmp.Attribute("id") == Parameters[i].Replace("#", ""))
                            {
                                selector(tmp);
                            }
                        }
                        else if (Parameters[i].StartsWith("."))
                        {
                            if (tmp.Attributes != null
                                && !string.IsNullOrEmpty(tmp.Attribute("class"))
                                && Array.IndexOf(tmp.Attribute("class").Split(' '), Parameters[i].Replace(".", "")) > -1)
                            {
                                selector(tmp);
                            }
                        }
                        else if (tmp.DetailName == Parameters[i])
                        {
                            selector(tmp);
                        }
                    }
                }
                // Children are searched after their parent, giving a parent-first, depth-first
                // order.
                if (tmp.Detail != null)
                {
                    Selector(tmp.Detail, Parameter, selector);
                }
            }
        }
    }
    public DetailList Parser2(string Html)
    {
        DetailList details = new DetailList();
        for (int i = 0; (i < Html.Length) && (Html.IndexOf("<div", i) > -1); i++)
        {
            i = Html.IndexOf("<div", i);
            // The end position is written back into the loop counter, so the next search starts
            // after this div. A result of -1 becomes Html.Length, which ends the loop.
            string DetailValue = Code.GetTagBetween(Html, "<div", "</div>", i, out i);
            if (i == -1)
            {
                i = Html.Length;
            }
            DetailItem item = details.Append("div", ("<div" + DetailValue + "</div>"));
            if (DetailValue.Contains("<div"))
            {
                item.Detail = Parser(DetailValue, 0);
            }
            if (DetailValue.Contains(">"))
            {
                // Attributes come from the text before the first '>'. Tokens without '=',
                // including empty ones left by longer runs of spaces, are skipped, and all quotes
                // are removed from the values.
                string[] attr = DetailValue.Substring(0, DetailValue.IndexOf(">")).Replace("  ", " ").Split(' ');
                for (int j = 0; j < attr.Length; j++)
                {
                    if (attr[j].Contains('='))
                    {
                        string value = attr[j].Substring(attr[j].IndexOf('=') + 1).Replace("\"", "").Replace("'", "");
                        item.AddAttribute(attr[j].Substring(0, attr[j].IndexOf('=')), value);
                    }
                }
            }
        }
        return details;
    }
    /// <summary>
    /// Items are disposed only on the disposing path, and the disposed flag stops a second call
    /// from disposing them again.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing && this.Items != null)
            {
                Items.Dispose();
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
