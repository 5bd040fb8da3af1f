/*
 * Renders the design view of a business object as HTML. Each saved item of SelectObject is matched
 * by ItemName to an item of BaseObject. A matched item becomes a positioned container that has
 * move, resize and select roles and a change action, with an edit button in a hover area. An item
 * with no match becomes an Error placeholder. The finished tag tree is drawn once with the
 * caller's run and draw options and returned as an ActionResult.
 */
using System;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using System.DirectoryServices;

internal static class BusinessObjectCompiler
{
    internal static ActionResult Design(AdvUser User, RunOption RunOption, AdvObject BaseObject, BusinessObject SelectObject, Parameters BaseDetail)
    {
        // The using block disposes the container, so Draw has to run inside the block, before the
        // return leaves it.
        using (var Contenaire = new HtmlTag("", "div", ""))
        {
            Contenaire.Class.Append("sp-canvas");
            Contenaire.Style.Append("Width:230mm;Height:270mm;align-items: center;justify-content: center;margin: auto;");

            if (SelectObject.Items != null)
            {
                foreach (var InitItem in SelectObject.Items)
                {
                    var Item = BaseObject.Items[InitItem.ItemName];

                    if (Item != null)
                    {
                        // The position comes from the saved item. For example, ItemLeft 12.5 and
                        // ItemTop 40 give "left:12.5px;top:40px;". The floats use the current
                        // culture's number formatting.
                        string StyleCss = "left:" + InitItem.ItemLeft.ToString() + "px;top:" + InitItem.ItemTop.ToString() + "px;";

                        StyleCss += "display: flex;width: 100px;";

                        var Div = Contenaire.Add("", "Container");
                        Div.Class.Append("sp-relative sp-flex");
                        Div.Style.Append(StyleCss);
                        Div.AddAttribute("ultra-role", Code.AttributeToString(Ultra_Role.resizeable) +","+ Code.AttributeToString(Ultra_Role.moveable) + "," + Code.AttributeToString(Ultra_Role.selectable));
                        // The change URL carries both ids. For example, object 3 and item 17 give
                        // ObjectUrl + "/change/?BusinessObjectId=3&BusinessObjectItemId=17".
                        Div.AddAttribute("ultra-action", RunOption.Object.ObjectUrl + "/change/?" + "BusinessObjectId=" + SelectObject.BusinessObjectId.ToString() + "&BusinessObjectItemId=" + InitItem.BusinessObjectItemId.ToString());
                        Div.AddAttribute("ultra-type", Ultra_Type.Run);

                        var design = Div.Add("Design" + Item.Id.ToString(), "design");
                        design.Class.Append("sp-design");
                        design.Class.Append(Item.Class.ToString());

                        if (Item != null)
                        {
                            // ElementId picks the body. With 0, ItemDefault is appended as inner
                            // HTML. With 12, the trimmed ItemDefault becomes the image source. Any
                            // other value shows the text NotSupport.
                            if (Item.ElementId == 0) // input
                            {
                                HtmlTag body = design.Add("body", "design-body");
                                body.Class.Append("sp-design-body");
                                body.InnerHtml.Append(Item.ItemDefault);
                            }
                            else if (Item.ElementId == 12) // img
                            {
                                HtmlTag body = design.Add("img", "img");
                                body.Class.Append("sp-design-body");
                                body.AddAttribute("src", Code.Trim(Item.ItemDefault));
                            }
                            else
                            { 
                                design.Add("body", "div").InnerHtml.Append("NotSupport");
                            }
                        }

                        // Div Hover
                        var hover = design.Add("hover", "design-hover");
                        hover.Class.Append("sp-design-hover");

                        // The hover button points at the edit action for the same object and item
                        // ids. It uses ultra-type quick and ultra-width 0.3.
                        var titre = hover.Add("button", "button");
                        titre.AddAttribute("type", "button");
                        titre.AddAttribute("ultra-action", RunOption.Object.ObjectUrl + "/edit/?" + "BusinessObjectId=" + SelectObject.BusinessObjectId.ToString() + "&BusinessObjectItemId=" + InitItem.BusinessObjectItemId.ToString());
                        titre.AddAttribute("ultra-type", "quick");
                        titre.AddAttribute("ultra-width", "0.3");
                        titre.InnerHtml.Append("...");

                    }
                    else
                    {
                        // Every unmatched item is placed at left 0, top 0, so several missing
                        // items stack on the same spot.
                        string StyleCss = "left:0px;top:0px;";

                        StyleCss += "display: flex;width: 100px;";

                        var Div = Contenaire.Add("", "div");
                        Div.Class.Append("sp-relative sp-flex");
                        Div.Style.Append(StyleCss);
                        Div.InnerHtml.Append("Error");
                    }
                }
            }

            // BaseDetail must not be null, since its list is passed to Draw.
            return new ActionResult(Contenaire.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
        }
    }
}
