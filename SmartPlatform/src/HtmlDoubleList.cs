/*
 * Renders a two-panel list picker. The outer container holds a left panel filled from the item's
 * children and options, a middle column of four icon links, an empty right panel, and a hidden
 * input carrying the item's current value. Draw builds that structure and calls CompileList for
 * the left panel. CompileList draws one li from the item itself and hands it, with the compiled
 * Option children, to the inherited Compile.
 */
using System.Linq;

public class HtmlDoubleList : ComponentElement
{
    //-------------------------------------------------
    public HtmlDoubleList()
    {
        // Registration metadata: the component identifies as the DoubleList type, sits in the page
        // category, offers only the Normal type and accepts only the Class attribute.
        _Id = (int)ComponentType.DoubleList;
        _Name = ComponentType.DoubleList.ToString();
        _Category = ComponentCategory.Page;
        _Types = new string[] { HtmlDoubleListType.Normal.ToString() };
        _Icon = "/themes/base/images/elements/DoubleList.png";
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class };
    }

    //-------------------------------------------------
    //- Compile HTML
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption,
                                        AdvDataRow DataRow, JsonList BaseDetail)
    {
		using HtmlTag doubleTag = new HtmlTag(Item.Id.ToString(), "double");
        {
            doubleTag.Class.Append("sp-double");
            doubleTag.AddAttribute("ultra-role", "double");

            //-- Start doubleleft
            HtmlTag doubleleftTag = doubleTag.Add(Item.Id.ToString(), "double-left");
            // The left panel id is "div" plus the item's resolved name, so an item named "roles"
            // gives "divroles".
            doubleleftTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
            doubleleftTag.Class.Append("sp-double-left");

            //- Add Class of component
            if (!Item.Class.IsNullOrEmpty())
            {
                // Class may hold short codes, so it is compiled against the current row and base
                // detail before being appended; the right panel receives the same compiled class.
                doubleleftTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }

            doubleleftTag.InnerHtml = CompileList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            
            //-- End doubleleft

            //-- Middle
            HtmlTag middelTag = doubleTag.Add(Item.Id.ToString(), "double-middel");
            middelTag.Class.Append("sp-double-middel");

            //- Select
            HtmlTagA selectTag = middelTag.AddTagA("", "");
            // Each of the four links gets a localized title and a distinct ultra-role naming its
            // action. Its icon is resolved for the user and run option, with the arrow direction
            // matching the action.
            selectTag.Title = User.Title(Titles.Select);
            selectTag.AddAttribute("ultra-role", "double-select");

            HtmlTagImg selectimgTag = selectTag.AddImage("");
            selectimgTag.Source = User.GetIcon(RunOption, "/object/right.png");
            selectimgTag.Class.Append("sp-icon");

            //- DeSelect
            HtmlTagA deselectTag = middelTag.AddTagA("", "");
            deselectTag.Title = User.Title(Titles.DeSelect);
            deselectTag.AddAttribute("ultra-role", "double-deselect");

            HtmlTagImg deselectimgTag = deselectTag.AddImage("");
            deselectimgTag.Source = User.GetIcon(RunOption, "/object/left.png");
            deselectimgTag.Class.Append("sp-icon");

            //- SelectALl
            HtmlTagA selectallTag = middelTag.AddTagA("", "");
            selectallTag.Title = User.Title(Titles.SelectAll);
            selectallTag.AddAttribute("ultra-role", "double-selectall");

            HtmlTagImg selectimgallTag = selectallTag.AddImage("");
            selectimgallTag.Source = User.GetIcon(RunOption, "/object/rightdouble.png");
            selectimgallTag.Class.Append("sp-icon");

            //- DeSelectALl
            HtmlTagA deselectallTag = middelTag.AddTagA("", "");
            deselectallTag.Title = User.Title(Titles.DeSelectAll);
            deselectallTag.AddAttribute("ultra-role", "double-deselectall");

            HtmlTagImg deselectimgallTag = deselectallTag.AddImage("");
            deselectimgallTag.Source = User.GetIcon(RunOption, "/object/leftdouble.png");
            deselectimgallTag.Class.Append("sp-icon");

            //-- End middle

            //-- right
            HtmlTag doublerightTag = doubleTag.Add(Item.Id.ToString(), "double-right");
            // The right panel's id is derived exactly like the left one, but no inner content is
            // set for it here.
            doublerightTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
            doublerightTag.Class.Append("sp-double-right");

            //- Add Class of component
            if (!Item.Class.IsNullOrEmpty())
            {
                doublerightTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            //-- end  right

            //- Value
            HtmlTagSingle inputTag = doubleTag.AddSingle(Item.Id.ToString(), "input", "hidden");
            // The hidden input's id is the bare item name without the "div" prefix. The item's
            // current value is placed in its InnerHtml.
            inputTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);

            inputTag.InnerHtml = new ActionResult(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));

            //- Attributes
            if (Item.CheckAttribute(ItemAttribute.Attributes))
            {
                // Custom attributes configured on the item travel on the hidden input as
                // ultra-attributes, only when the Attributes attribute is present.
                inputTag.AddAttribute("ultra-attributes", Item.GetAttribute(ItemAttribute.Attributes));
            }

            // The using declaration disposes the container only after this return value has been
            // produced.
            return DrawAppend(User, RunOption, doubleTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// One li is drawn from the item itself. That markup and the markup of the item's Option
    /// children go to the inherited Compile, whose result becomes the ul's content.
    /// </summary>
    public ActionResult CompileList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using HtmlTag doubleTag = new HtmlTag(Item.Id.ToString(), "ul");
        {
            doubleTag.Class.Append("sp-double-list");

            HtmlTag liTag = new HtmlTag(Item.Id.ToString(), "li");
            liTag.Class.Append("sp-double-item");

            //- Set Value
            if (Item.CheckAttribute(ItemAttribute.Ultra_Value))
            {
                liTag.AddAttribute("ultra-value", Item.GetAttribute(ItemAttribute.Ultra_Value));
            }
            else
            {
                // Without an explicit Ultra_Value attribute, the li's ultra-value falls back to
                // the item's name.
                liTag.AddAttribute("ultra-value", Item.ItemName.ToString());
            }

            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                //- Add childrent normally
                foreach (ObjectItem Child in Item.GetItems())
                {
                    // Every child, Option children included, gets its own div; a child whose
                    // visibility rule evaluates false still leaves an empty div.
                    HtmlTag divTag = liTag.Add(Item.Id.ToString(), "div");

                    //- Check visible
                    if (string.IsNullOrEmpty(Child.ItemVisible) || Child.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        divTag.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, Child, DrawOption, DataRow, BaseDetail));
                    }
                }
            }
            else
            {
                // An item with no children shows its raw Value as the li's content.
                liTag.InnerHtml.Append(Item.Value);
            }

            //- Compile options
            ObjectItems optionItems = Item.GetItems()?.Where(new int[] { (int)ComponentType.Option });

			doubleTag.InnerHtml = Compile(User, RunOption, Item, liTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), ElementCompiler.ParserObjects(User, RunOption, optionItems, DrawOption, DataRow, BaseDetail), DataRow, BaseDetail);

			return new ActionResult(doubleTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    public override JsonList Options() => new JsonArray();

    /// <summary>
    /// Sets the flag at most once and always forwards true to the base, whatever the disposing
    /// argument.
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
