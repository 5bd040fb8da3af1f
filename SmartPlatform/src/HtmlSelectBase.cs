/*
 * Generates HTML for selection lists built from JSON items. CreateLi renders one li per item and
 * calls itself for each child, producing nested ul elements. Checkbox ids follow the path of
 * indexes, and active or checked states are compared against the selected value passed as Base.
 * The two CreateAttribute overloads build the extra attribute text placed on each li, either from
 * the item's own attributes or by compiling short codes. SelectIndex, CheckValue and
 * CheckMultiValue resolve a configured index or stored value back to item names and display
 * titles.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;

public abstract class HtmlSelectBase : ComponentElement
{
	//-------------------------------------------------


	public string CreateAttribute(AdvUser User, RunOption RunOption, string[] Attributes, JsonItem Detail, AdvDataRow DataRow, JsonList BaseDetail)
	{
        //- Create all attribute
        ActionResult strType = new ActionResult();

		// A null or empty list gives an empty string. Otherwise each name yields a leading space
		// and name="value", so data-x holding a&b becomes data-x="a&amp;b".
		if (Attributes != null && Attributes.Length > 0)
		{
			foreach (string Attribute in Attributes)
			{
				string Value = Attribute;

				// Plain names are looked up in the item's attributes and HTML-encoded, and a
				// missing one gives an empty value. Short-code names are compiled inside a clean
				// wrapper against the item's attributes rather than BaseDetail.
				if (!Code.CheckShortCode(Attribute))
				{
                    if (Detail.Attributes != null && Detail.Attributes[Attribute] != null)
                    {
						Value = WebUtility.HtmlEncode(Detail.Attributes[Attribute].ToString());
					}
                    else {
                        Value = string.Empty;
                    }
					
				}
				else
				{
					Value = ShortCodes.Compile(User, RunOption, "[clean(" + Attribute + ")]", DataRow, Detail.Attributes);
				}
				strType.Append(" " + Attribute + "=\"" + Value + "\"");
			}
		}

		return strType.ToString();
	}


	/// <summary>
	/// Every name is compiled as a short code inside a clean wrapper against BaseDetail, with no
	/// item lookup.
	/// </summary>
	public string CreateAttribute(AdvUser User, RunOption RunOption, string[] Attributes, AdvDataRow DataRow, JsonList BaseDetail)
	{
        //- Create all attribute
        ActionResult strType = new ActionResult();

		if (Attributes != null && Attributes.Length > 0)
		{
			foreach (string Attribute in Attributes)
			{
				string Value = ShortCodes.Compile(User, RunOption, "[clean(" + Attribute + ")]", DataRow, BaseDetail);
				strType.Append(" " + Attribute + "=\"" + Value + "\"");
			}
		}

		return strType.ToString();
	}

    //- Create li
    public ActionResult CreateLi(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption,
                                    JsonItem Detail, string Sub, int Index, string Base, string[] Attributes,
                                    string BaseClass, bool Multiple, AdvDataRow DataRow, JsonList BaseDetail)
    {
        #region HtmlTag
        //- <li ultra-node="check" class="base-item">

        //<li><i class="sp-treeview-collapse" ultra-role="toggle" ultra-target="~ul"></i>
        // <img src="" ultra-role="toggle" ultra-target="~ul">
        // <label ultra-role="toggle" ultra-target="~ul">Label</label>
        // <input type="checkbox">
        // <ul class="sp-none">
        // <li></li>
        // </ul>
        //</li>

        #endregion

        string data = Detail.ToString();
		// The label text is the item's string form; ultra-title uses Title when set and otherwise
		// that same text.
		string title = Detail.ToString();

		if (!string.IsNullOrEmpty(Detail.Title))
		{
			title = Detail.Title;
		}
        string name = Detail.Name;
		string icon = Detail.Attribute("Icon");

        //- nested class
        HtmlClass baseclass = new HtmlClass(BaseClass + "-item");

        // An item is active unless its Active attribute is present and not a true boolean.
        bool isActive = true;
        if (!string.IsNullOrEmpty(Detail.Attribute("Active")))
        {
            isActive = Code.CheckBoolean(Detail.Attribute("Active"));
        }

        //- Parent li
        bool isSelectable_Parent = false;
		string role = "node";
        // An Items list or a true IsParent attribute makes a parent. Only an Items list also adds
        // the collapse icon and child ul further down.
        if ((Detail.Items != null) || Code.CheckBoolean(Detail.Attribute(ItemAttribute.IsParent.ToString())))
        {
		    //- parent
		    role = "parent";

            isSelectable_Parent = Code.CheckBoolean(Detail.Attribute("IsSelectParent"));

			//- nested item
			baseclass.Append(BaseClass + "-nested");

			// A parent with no children is marked disabled unless IsSelectParent lets it be
			// selected itself.
			if (!Detail.HasChild() && !isSelectable_Parent)
			{
				//- disable parent
				baseclass.Append(BaseClass + "-disable");
			}

        }

        if (isActive)
        {
            // An active item with a Selectable attribute stays active only for "all" in any case,
            // or a value CheckBoolean accepts.
            string Selectable = Detail.Attribute(ItemAttribute.Selectable.ToString());

            if (!string.IsNullOrEmpty(Selectable))
            {
                isActive = string.Equals(Selectable, "all", StringComparison.OrdinalIgnoreCase) || Code.CheckBoolean(Selectable);
			}
        }

        // Inactivity replaces the parent role. An inactive parent therefore takes the simple label
        // branch below, and a childless one gets the disable class twice.
        if (!isActive)
        {
            //- Non selectable
            role = "disable";
            baseclass.Append(BaseClass + "-disable");
        }

        //- create li
        using HtmlTag tag = new(Item.Id.ToString(), "li");
        {
            tag.Class.Append(baseclass.ToString());
            tag.AddAttribute("ultra-value", name);
            tag.AddAttribute("ultra-title", title);
			
            // A selectable parent reports itself as an ordinary node even though it was styled as
            // nested.
            if (isSelectable_Parent)
            {
                //- Selectable parent
                tag.AddAttribute("ultra-node", "node");
            }
            else
            {
                tag.AddAttribute("ultra-node", role);
            }

            tag.Attribute = CreateAttribute(User, RunOption, Attributes, Detail, DataRow, BaseDetail);

			// Only a whole-value, case-insensitive match with Base sets the active class, so a
			// Base of "a,b" marks neither a nor b active here.
			if (name != null && string.Equals(name, Base, StringComparison.OrdinalIgnoreCase))
            {
				tag.Class.Append(BaseClass + "-active");
                tag.AddAttribute("ultra-select", "true");
            }

            //- Parent
            if (Detail.Items != null)
            {
                //- This icon
                HtmlTag iTag = tag.Add(Item.Id.ToString(), "i");
                iTag.Class.Append(BaseClass + "-collapse");
				iTag.AddAttribute("ultra-role", "toggle");
                iTag.AddAttribute("ultra-target", "~ul");
                iTag.AddAttribute("ultra-value", name);
			}

			if (Multiple)
            {
                //- Input
                HtmlTag inputTag = tag.AddSingle(Item.Id.ToString(), "input", "checkbox");
                inputTag.AddAttribute("ultra-node", "check");
                inputTag.AddAttribute("ultra-value", name);
                // Ids chain the index path: with Sub "s" and Index 2 the box is s_2, its children
                // s_2_0 and s_2_1, a grandchild s_2_1_0. Labels point at them through for.
                inputTag.Id = Sub + "_" + Index.ToString();

				// A box is checked when name equals Base, or any comma-separated piece of it,
				// ignoring case. Pieces are not trimmed, so "a, b" matches " b" but not "b".
				if (string.Equals(name, Base, StringComparison.OrdinalIgnoreCase))
                {
                    inputTag.AddAttribute("checked", "checked");
                }
                else if (Base.Split(',').Any(v => string.Equals(v, name, StringComparison.OrdinalIgnoreCase)))
                    {
                        inputTag.AddAttribute("checked", "checked");
                    }
            }

            //- Start label section
            if (string.Equals(role, "parent", StringComparison.OrdinalIgnoreCase))
            {
                //- Icon with link
                if (ValidationCompiler.IsValidImage(User, RunOption, icon))
                {
                    HtmlTagImg imgTag = tag.AddImage(Item.Id.ToString());
                    imgTag.Source = icon;
					imgTag.AddAttribute("ultra-role", "toggle");
					imgTag.AddAttribute("ultra-target", "~ul");
                    imgTag.AddAttribute("ultra-value", name);
                    imgTag.Title = User.Title(Titles.Select);
				}

                //- With label
                HtmlTag lTag = tag.Add(Item.Id.ToString(), "label");

                // Only a parent that cannot itself be selected toggles its child list from the
                // label.
                if (!isSelectable_Parent)
                {
                    lTag.AddAttribute("ultra-role", "toggle");
                    lTag.AddAttribute("ultra-target", "~ul");
                }

				if (Multiple)
                {
                    lTag.AddAttribute("for", Sub + "_" + Index.ToString());
                }

                lTag.AddAttribute("ultra-value", name);
                lTag.InnerHtml.Append(data);
            }
            else
            {
                //- Icon simple
                if (ValidationCompiler.IsValidImage(User, RunOption, icon))
                {
                    // Unlike the parent branch, this icon has no toggle role.
                    HtmlTagImg imgTag_simple = tag.AddImage("");
                    imgTag_simple.AddAttribute("ultra-value", name);
                    imgTag_simple.Source = icon;
                    imgTag_simple.Title = User.Title(Titles.Select);
                }

				//- With label
				HtmlTag lTag = tag.Add(Item.Id.ToString(), "label");
                lTag.AddAttribute("ultra-value", name);
                lTag.InnerHtml.Append(data);

                if (Multiple)
                {
                    lTag.AddAttribute("for", Sub + "_" + Index.ToString());
                }
            }

            //- Children
            if (Detail.Items != null)
            {
                // Children start hidden by sp-none, are numbered from 0, and inherit Base,
                // Attributes, BaseClass and Multiple unchanged.
                HtmlTag uTag = tag.Add(Item.Id.ToString(), "ul");
				uTag.Class.Append("sp-none");
                uTag.AddAttribute("ultra-node", "parent");
                uTag.AddAttribute("label", Detail.ToString());
				int i = 0;
                string newSub = Sub + "_" + Index.ToString();
                foreach (JsonItem Child in Detail.Items)
                {
                    uTag.InnerHtml.Append(this.CreateLi(User, RunOption, Item, DrawOption, Child, newSub, i++, Base, Attributes, BaseClass, Multiple, DataRow, BaseDetail));
                }
            }

			return new ActionResult(tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    //- Get select index
    protected string SelectIndex(AdvUser User, RunOption RunOption, ObjectItem Item, AdvDataRow DataRow, JsonList BaseDetail, JsonList Data)
    {
        // The configured index may be a short code; anything not parsing as an integer after
        // compiling yields an empty string.
        string Index = Item.GetAttribute(ItemAttribute.SelectIndex);

        //- Compile
        if (Code.CheckShortCode(Index))
        {
            Index = ShortCodes.Compile(User, RunOption, Index, DataRow, BaseDetail);
        }

        if (int.TryParse(Index, out int Idx))
        {
            return SelectIndex(Data, Idx);
        }
        return string.Empty;
    }

    //- Get select value
    private string SelectIndex(JsonList Data, int Index)
    {
        // The same index is reused at every level. For index 1, if Data[1] has children the search
        // continues in Data[1].Items[1], down to an item without children, whose name is returned.
        if (Data != null && Data[Index] != null)
        {
            if (Data[Index].Items != null)
            {
                return SelectIndex(Data[Index].Items, Index);
            }

            return Data[Index].Name;
        }
        return string.Empty;
    }

    //- Get title
	protected string CheckValue(JsonList Data, string Value, out string Title)
    {
        // Returns the matched item's name with its string form as Title, or empty strings for both
        // when nothing matches.
        JsonItem Exist = Data.Lookup(Value);

        if (Exist != null)
        {
			Title = Exist.ToString();
			return Exist.Name;
		}

		Title = "";
		return string.Empty;
	}

	//- Get all
	protected string CheckMultiValue(JsonList Data, string MultiValue, out string MultiTitle)
	{
        MultiTitle = string.Empty;
		// Unmatched pieces are dropped, so "a,x,b" with no x gives names "a,b" and their titles
		// joined by "|".
		string[] Values = MultiValue.Split(",");
        StringBuilder Multi = new StringBuilder();

		foreach (string Value in Values)
        {
            JsonItem Exist = Data.Lookup(Value);

            if (Exist != null)
            {
                if (Multi.Length > 0)
                {
                    Multi.Append(",");
                    MultiTitle += "|";
				}

                MultiTitle += Exist.ToString();

                Multi.Append(Exist.Name);
            }
        }

		return Multi.ToString();
	}
}
