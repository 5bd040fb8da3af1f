/*
 * Renders a button group component as HTML markup. Draw either hands the item to one of the base
 * class's deferred-loading renderers or calls DrawWeb. DrawWeb reads the Type attribute and sends
 * NoContainer items straight to NoContainer and all others to Platform. Platform can wrap the
 * NoContainer output in an outer container tag. NoContainer fills one tag from the item's
 * children, its data or its value, and every method that creates a tag disposes it in a finally
 * block. DrawList routes by draw position, and both report entry points return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;


public class HtmlButtons : ComponentElement
{
    #region Constructor

    /// <summary>
    /// Sets the descriptor fields kept by the base class: identity and name from
    /// ComponentType.Buttons, the two type names that DrawWeb parses the Type attribute against,
    /// and the attributes offered for editing.
    /// </summary>
    public HtmlButtons()
    {
        _Id = (int)ComponentType.Buttons;
        _Name = ComponentType.Buttons.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/buttons.png";

        _Types = new[] { HtmlButtonsType.Buttons.ToString(), HtmlButtonsType.NoContainer.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    #endregion

    #region Methods

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // When IsLoading is true, ItemLoading picks a base-class renderer for deferred loading. An
        // unlisted mode, or no loading at all, renders in place with the sp-f-buttons base class.
        if (Item.IsLoading(DrawOption))
        {
            switch (Item.ItemLoading)
            {
                case DrawLoading.None:
                    return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After:
                    return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous:
                    return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual:
                    return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default:
                    return DrawWeb(User, RunOption, Item, "sp-f-buttons", DrawOption, DataRow, BaseDetail);
            }
        }
        else
        {
            return DrawWeb(User, RunOption, Item, "sp-f-buttons", DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// BaseClass is the class put on the inner tag: Draw passes sp-f-buttons and DrawList passes
    /// sp-g-buttons.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, string BaseClass, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlButtonsType pType = HtmlButtonsType.Buttons;
        // ToEnum is given Buttons as its fallback, so only a Type value that parses as NoContainer
        // skips Platform and its container check.
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            pType = Code.ToEnum<HtmlButtonsType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlButtonsType.Buttons);
        }


        if (pType == HtmlButtonsType.NoContainer)
        {
            return NoContainer(User, RunOption, Item, BaseClass, DrawOption, DataRow, BaseDetail);
        }
        else
        {
            return Platform(User, RunOption, Item, BaseClass, DrawOption, DataRow, BaseDetail);
        }
    }

    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, string BaseClass, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The tag is created before the try so the finally disposes it on every exit, including
        // the early Compile return below.
        var div = new HtmlTag(Item.Id.ToString(), "buttons", "");
        try
        {
            // The inner id is the item's compiled name; Platform prefixes the same name with "div"
            // for its wrapper, so the two ids differ.
            div.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            div.Class.Append(BaseClass);
            // Class and style text go through ShortCodes.Compile with the current row and detail,
            // so the same item can produce different classes per row.
            if (!Item.Class.IsNullOrEmpty()) div.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty()) div.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));

            // With data, the children are split using the set {83}: the Except result becomes the
            // main item list for Compile, and the Where result is passed as a separate argument.
            // In this branch the result comes from Compile with sp-buttons, not from the tag
            // prepared above.
            if (Item.HasData())
            {
                AdvObjectItems tItems = new AdvObjectItems();
                foreach (var pItem in Item.GetItems().Except(new int[] { 83 }))
                {
                    tItems.Add(pItem);
                }
                return Compile(User, RunOption, Item, tItems, Item.GetItems().Where(new int[] { 83 }), "sp-buttons", DrawOption, DataRow, BaseDetail);
            }
            else if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                // Without data but with children, each child that passes CheckVisible is rendered
                // in order and appended. In report drawing each child goes through ParserWebList,
                // otherwise through ParserObject.
                DrawType pAction;
                foreach (var pItem in Item.GetItems())
                {
                    if (pItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        pAction = DrawOption.Type;
                        if (pAction == DrawType.Report)
                        {
                            div.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, pItem, DrawOption, DataRow, BaseDetail));
                        }
                        else
                        {
                            div.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, pItem, DrawOption, DataRow, BaseDetail));
                        }
                    }
                }
            }
            else
            {
                // With no children at all, the item's own computed value becomes the tag's
                // content.
                div.InnerHtml.Append(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            if (div != null) div.Dispose();
        }
    }

    /// <summary>
    /// When DrawOption.IsContainer holds, the NoContainer output is wrapped in an app-buttons tag
    /// with sp-d-buttons, any compiled ClassContainer classes and data-parent="0". Otherwise
    /// NoContainer's result is returned unchanged.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, string BaseClass, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            HtmlTag div;
            div = new HtmlTag(Item.Id.ToString(), "app-buttons", "");
            try
            {
                div.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                div.Class.Append("sp-d-buttons");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    div.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }

                div.InnerHtml.Append(NoContainer(User, RunOption, Item, BaseClass, DrawOption, DataRow, BaseDetail));
                div.AddAttribute("data-parent", "0");
                return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                if (div != null) div.Dispose();
            }
        }
        else
        {
            return NoContainer(User, RunOption, Item, BaseClass, DrawOption, DataRow, BaseDetail);
        }
    }

    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Write and List positions use the base list drawing. Cell and Group cancel output with
        // ResultType.Cancel. Any other position renders the full buttons with the sp-g-buttons
        // class.
        switch (DrawOption.Position)
        {
            case DrawPosition.Write:
            case DrawPosition.List:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Cell:
            case DrawPosition.Group:
                return new ActionResult(ResultType.Cancel);
            default:
                return DrawWeb(User, RunOption, Item, "sp-g-buttons", DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Buttons add nothing to reports: this method and DrawReportList both return null instead of a
    /// result.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return null;
    }

    public override ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return null;
    }

    #endregion

    #region Options

    /// <summary>
    /// The only option is ClassContainer, which Platform reads, with an empty default.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray tArray = new JsonArray();
        tArray.Add("ClassContainer", "ClassContainer:=;");
        return tArray;
    }

    /// <summary>
    /// Sets the disposed flag once, then calls the base class with true on every call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }

    #endregion
}
