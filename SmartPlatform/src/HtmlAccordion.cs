/// <summary>
/// Renders an accordion component as HTML. Draw checks whether the item uses deferred loading and
/// either hands off to the inherited loading modes or falls through to DrawWeb. DrawWeb reads the
/// item's Type attribute to choose between a wrapped accordion and the bare "accordion" tag.
/// DrawAccordion wraps NoContainer's output in an "app-accordion" element only when the draw option
/// reports a container. NoContainer builds the header/body pair, either as item definitions
/// compiled with Compile or as literal div tags. The list, report, form and page entry points route
/// into Draw or DrawWeb according to draw position and visibility.
/// </summary>
public class HtmlAccordion : ComponentElement
{
    public HtmlAccordion()
    {
        _Id = (int)ComponentType.Accordion;
        _Name = ComponentType.Accordion.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/accordion.png";

        // These are the Type values offered for this component; DrawWeb parses the chosen value
        // back into HtmlAccordionType.
        _Types = new string[] { HtmlAccordionType.Accordion.ToString(), HtmlAccordionType.NoContainer.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        // NoContainer passes this to Tag.AddAttribute as the read-only attribute name.
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Only items that report loading for this draw option go through the loading switch; all
        // others are drawn inline by DrawWeb.
        if (Item.IsLoading(DrawOption))
        {
            // The loading URL is computed only when a loading mode is set and no URL is stored
            // yet; it is written back to the item, so later draws reuse it.
            if (Item.ItemLoading != DrawLoading.None && Code.IsEmpty(Item.ItemLoadingUrl))
            {
                Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            // Dynamic maps to None(...), and any other value, including DrawLoading.None, falls
            // back to DrawWeb.
            switch (Item.ItemLoading)
            {
                case DrawLoading.Dynamic: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Accordion is used when the Type attribute is absent, and it is also the fallback value
        // passed to ToEnum.
        HtmlAccordionType HtmlType = HtmlAccordionType.Accordion;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            HtmlType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlAccordionType.Accordion);
        }

        // NoContainer emits the accordion tag without the outer "app-accordion" wrapper.
        if (HtmlType == HtmlAccordionType.NoContainer)
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return DrawAccordion(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawAccordion(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // If the draw option does not report a container, the result is the same as for the
        // NoContainer type.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (HtmlTag HtmlConainer = new HtmlTag(Item.Id.ToString(), "app-accordion", ""))
            {
                // Prefixing "div" keeps the wrapper id distinct from the inner tag, whose id is
                // the bare item name.
                HtmlConainer.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                HtmlConainer.Class.Append("sp-d-accordion");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    // The ClassContainer value can contain short codes, so it is compiled against
                    // the current row before it is appended.
                    HtmlConainer.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }
                HtmlConainer.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                HtmlConainer.AddAttribute("data-parent", "0");
                return new ActionResult(HtmlConainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "accordion", ""))
        {
            // Name is reused as the tag id and as the base of the body id and toggle target, which
            // keeps the header linked to its body.
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Tag.Id = Name;
            Tag.Class.Append("sp-accordion");
            if (!Code.IsEmpty(Item.Class))
            {
                Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (!Code.IsEmpty(Item.Style))
            {
                Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            }
            // Applies the component's allowed attributes (class, style, readonly, disable), using
            // "disabled" as the read-only attribute.
            Tag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);

            // With data, the header/body pair is built as item definitions and run through
            // Compile. Without data, literal div tags are written directly.
            if (Item.HasData())
            {
                using (AdvObjectItems containerItems = new AdvObjectItems())
                {
                    AdvObjectItem AccordionItem = containerItems.Add(Item.Id.ToString(), ComponentType.Division);
                    AccordionItem.Class.Append("sp-accordion-item");

                    AccordionItem.Items = new AdvObjectItems();
                    AdvObjectItem HeaderItem = AccordionItem.Items.Add(Item.Id.ToString(), ComponentType.Division);
                    HeaderItem.Class.Append("sp-accordion-header");
                    // The header's value is the item's title, wrapped in an ActionResult.
                    HeaderItem.Value = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    HeaderItem.AddAttribute(ItemAttribute.Ultra_Role, "toggle");
                    // The target string matches the body item's name on the next Add exactly,
                    // including the [_Index] suffix. For example, Name "acc1" gives
                    // "acc1body[_Index]" for both.
                    HeaderItem.AddAttribute(ItemAttribute.Ultra_Target, $"{Name}body[_Index]");

                    // The header takes the parent item's id; the body name is used for the toggle
                    // target.
                    AdvObjectItem BodyItem = AccordionItem.Items.Add($"{Name}body[_Index]", ComponentType.Division);
                    BodyItem.Class.Append("sp-accordion-body");
                    // Bodies start with sp-none in both branches.
                    BodyItem.Class.Append("sp-none");
                    // The accordion item's own child items become the body's children.
                    BodyItem.Items = new AdvObjectItems(Item.GetItems());

                    // Only the generated accordion-item tree is compiled here. The original
                    // children are reached through BodyItem.Items.
                    Tag.InnerHtml.Append(Compile(User, RunOption, Item, containerItems, null, "", DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                HtmlTag HeaderTag = Tag.Add(Item.Id.ToString(), "div");
                HeaderTag.Class.Append("sp-accordion-header");
                HeaderTag.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                // Attribute names are written literally here, while the data branch uses
                // ItemAttribute.Ultra_Role and Ultra_Target.
                HeaderTag.AddAttribute("ultra-role", "toggle");
                // For Name "acc1", the target is "acc1body", which matches BodyTag.Id set below.
                HeaderTag.AddAttribute("ultra-target", $"{Name}body");

                HtmlTag BodyTag = Tag.Add(Item.Id.ToString(), "div");
                BodyTag.Id = $"{Name}body";
                BodyTag.Class.Append("sp-accordion-body");
                BodyTag.Class.Append("sp-none");
                // Child items take precedence. Item.Value is used only when GetItems() is null or
                // empty.
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    BodyTag.AddText(ElementCompiler.Compiles(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
                }
                else
                {
                    BodyTag.AddText(Item.Value);
                }
            }


            return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        DrawPosition DrawPosition = DrawOption.Position;
        // Table and Page positions use the base list drawing. Toolbar and None return a bare
        // success with no markup. Any other position falls through to the visibility check.
        if (DrawPosition == DrawPosition.Table || DrawPosition == DrawPosition.Page)
        {
            return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        else if (DrawPosition == DrawPosition.Toolbar || DrawPosition == DrawPosition.None)
        {
            return new ActionResult(ResultType.Success);
        }
        // An empty ItemVisible means the item is always shown; otherwise CheckVisible decides.
        if (Code.IsEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        // Hidden items yield an empty result, not an error.
        return new ActionResult(Code.Empty());
    }
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Reports apply the same visibility rule as lists, without the position check.
        if (Code.IsEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return new ActionResult(Code.Empty());
    }
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Forms skip the loading switch and go straight to DrawWeb, whereas DrawPage goes through
        // Draw.
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public override JsonList Options()
    {
        JsonArray Result = new JsonArray();
        // Declares the ClassContainer option, which DrawAccordion appends to the wrapper's class.
        Result.Add(ItemAttribute.ClassContainer.ToString(), "ClassContainer:=;");
        return Result;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }

        // The disposed flag is set once, and base.Dispose is called with true whatever the
        // disposing argument is.
        base.Dispose(true);
    }
}
