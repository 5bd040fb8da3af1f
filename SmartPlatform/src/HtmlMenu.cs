/*
 * Builds the HTML for a menu element in one of six layouts chosen by the Type attribute: main,
 * side, pop-down button, pop-down link, content and hover. Draw first makes sure a lazily loaded
 * item has a loading URL, then either hands off to the inherited loaders or calls DrawWeb, which
 * dispatches to the layout methods. The two pop-down layouts place a trigger in front of the side
 * menu and point it at the side menu's id. The side and main layouts may pass their markup or
 * child collections to base.Compile rather than drawing them directly. In lists, a menu is drawn
 * per data row under a row-indexed name; in reports, it draws nothing.
 */
#pragma warning disable CS0219

using System;
/// <summary>
/// Menu
/// </summary>
public class HtmlMenu : ComponentElement
{
    /// <summary>
    /// Registers the component as a page-level Collection with six menu types and the Class, Style
    /// and Disable attributes.
    /// </summary>
    public HtmlMenu()
    {
        _Id = (int)ComponentType.Menu;
        _Name = ComponentType.Menu.ToString();
        _Category = ComponentCategory.Page;
        _Model = ComponentModel.Collection;
        _Icon = "/themes/base/images/elements/menu.png";
        _Types = new string[] { HtmlMenuType.MainMenu.ToString(), HtmlMenuType.SideMenu.ToString(), HtmlMenuType.PopDownButton.ToString(), HtmlMenuType.PopDownLink.ToString(), HtmlMenuType.ContentMenu.ToString(), HtmlMenuType.HoverMenu.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    #region Draw
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            // For any loading mode other than No, an empty ItemLoadingUrl is filled from
            // UltraObjectHandler.GetItemUrl. Because the value is stored on Item, later draws of
            // the same item reuse that URL.
            if (Item.ItemLoading != DrawLoading.No)
            {
                if (String.IsNullOrEmpty(Item.ItemLoadingUrl))
                    Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            switch (Item.ItemLoading)
            {
                case DrawLoading.After:
                    return this.After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous:
                    return this.Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual:
                    return this.Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// The Type attribute defaults to SideMenu. SideMenu, an unlisted value or an unparseable value
    /// all fall out of the switch to SideMenu.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlMenuType htmlMenuType = HtmlMenuType.SideMenu;
        if (Item.CheckAttribute(ItemAttribute.Type))
            htmlMenuType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlMenuType.SideMenu);
        switch (htmlMenuType)
        {
            case HtmlMenuType.MainMenu:
                return this.MainMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlMenuType.PopDownButton:
                return this.PopDownButton(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlMenuType.PopDownLink:
                return this.LinkMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlMenuType.HoverMenu:
                return this.HoverMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlMenuType.ContentMenu:
                return this.ContentMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return this.SideMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    #endregion

    #region Type
    /// <summary>
    /// Draws a button that toggles the side menu rendered beside it. The button's ultra-target is
    /// the item name, which is the same value SideMenu assigns as the menu tag's id. The button
    /// shows the item's title, or "..." when no title is set.
    /// </summary>
    public ActionResult PopDownButton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string varName = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using (HtmlTag objDiv = new HtmlTag(Item.Id.ToString(), "app-menu"))
        {
            objDiv.Id = "div" + varName;
            objDiv.Class.Append("sp-d-menu");
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                objDiv.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));

            HtmlTag objA = objDiv.Add(Item.Id.ToString(), "button");
            objA.AddAttribute("type", "button");
            objA.AddAttribute("ultra-role", "menu");
            objA.AddAttribute("ultra-target", varName);
            String Title = "...";
            if (Item.Title != null && !Item.Title.IsNullOrEmpty())
            {
                Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            }
            objA.InnerHtml.Append(Title);
            objDiv.InnerHtml.Append(this.SideMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail));

            objDiv.AddAttribute("data-parent", "0");
            return new(objDiv.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Works the same as PopDownButton but uses an anchor as the trigger and sets no type attribute
    /// on it.
    /// </summary>
    public ActionResult LinkMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string varName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        using (HtmlTag objDiv = new HtmlTag(Item.Id.ToString(), "app-menu"))
        {
            objDiv.Id = "div" + varName;
            objDiv.Class.Append("sp-d-menu");
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                objDiv.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));

            HtmlTag objA = objDiv.Add(Item.Id.ToString(), "a");
            objA.AddAttribute("ultra-role", "menu");
            objA.AddAttribute("ultra-target", varName);
            String Title = "...";
            if (Item.Title != null && !Item.Title.IsNullOrEmpty())
            {
                Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            }
            objA.InnerHtml.Append(Title);
            objDiv.InnerHtml.Append(this.SideMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail));

            objDiv.AddAttribute("data-parent", "0");
            return new(objDiv.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Draws the menu differently depending on whether the item has data. With data, the children
    /// selected by Except with 83 become the item collection for base.Compile, the Where result
    /// with the same value is passed alongside it, and sp-menus is the class; the menu tag built
    /// above is not used on this path. Without data, a menu tag classed sp-menu sp-menu-side is
    /// drawn, and each visible child is wrapped by DrawSide inside div.sp-menu-items. An item with
    /// no children yields an empty menu tag.
    /// </summary>
    private ActionResult SideMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag objMenu = new HtmlTag(Item.Id.ToString(), "menu"))
        {
            // This id is what the pop-down triggers name in ultra-target.
            objMenu.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            objMenu.Class.Append("sp-menu");
            objMenu.Class.Append("sp-menu-side");

            if (Item.HasData())
            {
                using (AdvObjectItems Items = new AdvObjectItems())
                {
                    foreach (ObjectItem myItemChild in Item.GetItems().Except(new int[] { 83 }))
                    {
                        Items.Add(myItemChild);
                    }

                    return base.Compile(User, RunOption, Item, Items, Item.GetItems().Where(new int[] { 83 }), "sp-menus", DrawOption, DataRow, BaseDetail);
                }
            }
            else
            {
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    HtmlTag objList = objMenu.Add(Item.Id.ToString(), "div");
                    // The item list div is given the same id as the enclosing menu tag.
                    objList.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                    objList.Class.Append("sp-menu-items");

                    if (Item.HasData())
                    {
                        using (AdvObjectItems Items = new AdvObjectItems())
                        {
                            AdvObjectItem objItem = Items.Add(Item.Id.ToString(), ComponentType.Division);
                            objItem.Class.Append("sp-menu-item");
                            objItem.Items = new AdvObjectItems(Item.GetItems().Except(new int[] { 83 }));
                            objItem.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                            return base.Compile(User, RunOption, Item, Items, Item.GetItems().Where(new int[] { 83 }), "", DrawOption, DataRow, BaseDetail);
                        }
                    }
                    else
                    {
                        foreach (ObjectItem myItemChild in Item.GetItems())
                        {
                            if (myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                            {
                                objList.Add(this.DrawSide(User, RunOption, myItemChild, DrawOption, DataRow, BaseDetail));
                            }
                        }
                    }
                }
                return new(objMenu.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
    }

    /// <summary>
    /// Wraps one child in a div.sp-menu-item filled by ElementCompiler.ParserObject, and returns
    /// the tag undrawn for the caller to attach.
    /// </summary>
    HtmlTag DrawSide(AdvUser User, RunOption RunOption, ObjectItem Child, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTag objItemHtml = new HtmlTag(Child.Id.ToString(), "div");
        objItemHtml.Class.Append("sp-menu-item");
        objItemHtml.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, Child, DrawOption, DataRow, BaseDetail));
        return objItemHtml;
    }

    /// <summary>
    /// Renders the visible children as li.sp-popup-item entries in a ul.sp-popup-items list; a menu
    /// without children yields an empty list.
    /// </summary>
    public ActionResult ContentMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag objList = new HtmlTag(Item.Id.ToString(), "ul"))
        {
            objList.Class.Append("sp-popup-items");
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (ObjectItem myItemChild in Item.GetItems())
                {
                    if (myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        objList.Add(this.DrawContent(User, RunOption, myItemChild, DrawOption, "sp-popup-item", DataRow, BaseDetail));
                    }
                }
            }
            return new(objList.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// The caller supplies the li class, which lets ContentMenu and HoverMenu share this method.
    /// The child is rendered with ElementCompiler.Compile rather than ParserObject.
    /// </summary>
    HtmlTag DrawContent(AdvUser User, RunOption RunOption, ObjectItem Child, DrawOption DrawOption, String Class, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlTag objItemHtml = new HtmlTag(Child.Id.ToString(), "li");
        objItemHtml.Class.Append(Class);
        objItemHtml.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, Child, DrawOption, DataRow, BaseDetail));
        return objItemHtml;
    }

    #endregion

    #region Main Menu
    /// <summary>
    /// Builds a template list: ul.sp-menu-main, then a SECTION and a DATA block, then
    /// li.sp-menu-item holding the top entry, then a SECTION named Detail with a ul.sp-menu-sub of
    /// sub-items. When the item has children, the visible ones are rendered both in the top entry
    /// and again in the Detail sub-list. When it has none, both levels get links that carry the
    /// literal tokens [MenuValue] and [MenuTitle] instead of values. The drawn markup is then
    /// passed to base.Compile together with the item, an OK result and the row.
    /// </summary>
    public ActionResult MainMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag objList = new HtmlTag(Item.Id.ToString(), "ul"))
        {
            objList.Class.Append("sp-menu-main");

            HtmlTag objData = objList.AddUltra("SECTION").AddUltra("DATA");
            HtmlTag objItemLi = objData.Add(Item.Id.ToString(), "li");
            objItemLi.Class.Append("sp-menu-item");

            HtmlTag objCurrent;

            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                objCurrent = objItemLi.Add(Item.Id.ToString(), "div");

                foreach (ObjectItem myItemChild in Item.GetItems())
                {
                    // Unlike the other layouts, a child with an empty ItemVisible is shown without
                    // calling CheckVisible.
                    if (String.IsNullOrEmpty(myItemChild.ItemVisible) || myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        objCurrent.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, myItemChild, DrawOption, DataRow, BaseDetail));
                    }
                }
            }
            else
            {
                objCurrent = objItemLi.Add(Item.Id.ToString(), "a");
                objCurrent.AddAttribute("href", "[MenuValue]");
                objCurrent.AddAttribute("ultra-action", "[MenuValue]");
                objCurrent.AddAttribute("title", "[MenuTitle]");
                objCurrent.InnerHtml.Append("[MenuTitle]");
            }

            HtmlTagUltra Ultra = objCurrent.AddUltra("SECTION");
            Ultra.AddAttribute("Name", "Detail");
            //Detail loader
            HtmlTag objList1 = Ultra.Add(Item.Id.ToString(), "ul");
            objList1.Class.Append("sp-menu-sub");
            HtmlTag objData1 = objList1.AddUltra("DATA");
            HtmlTag objItemLi1 = objData1.Add(Item.Id.ToString(), "li");
            objItemLi1.Class.Append("sp-menu-sub");
            //SubMenu
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                HtmlTag objDetail = objItemLi1.Add(Item.Id.ToString(), "div");
                foreach (ObjectItem myItemChild in Item.GetItems())
                {
                    if (String.IsNullOrEmpty(myItemChild.ItemVisible) || myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        objDetail.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, myItemChild, DrawOption, DataRow, BaseDetail));
                    }
                }
            }
            else
            {
                HtmlTagA objDetail = objItemLi1.AddTagA("", "[MenuValue]");
                objDetail.Class.Append("sp-link");
                objDetail.Title = "[MenuTitle]";
                objDetail.AddAttribute("ultra-action", "[MenuValue]");
                objDetail.AddAttribute("title", "[MenuTitle]");
                objDetail.InnerHtml.Append("[MenuTitle]");
            }
            // The markup is drawn here, with the placeholder tokens still in it, before it goes to
            // base.Compile.
            return base.Compile(User, RunOption, Item, objList.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), new ActionResult(ResultType.OK), DataRow, BaseDetail);
        }
    }
    #endregion

    #region Hover Menu

    /// <summary>
    /// Works like ContentMenu but with a ul.sp-menu-hover list whose entries are classed
    /// sp-menu-item.
    /// </summary>
    public ActionResult HoverMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag objList = new HtmlTag(Item.Id.ToString(), "ul"))
        {
            objList.Class.Append("sp-menu-hover");
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (ObjectItem myItemChild in Item.GetItems())
                {
                    if (myItemChild.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        objList.Add(this.DrawContent(User, RunOption, myItemChild, DrawOption, "sp-menu-item", DataRow, BaseDetail));
                    }
                }
            }
            return new(objList.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    #endregion

    #region List

    /// <summary>
    /// Header and Body positions use the base list drawing, and Sum and DataList give an empty OK
    /// result. In any other position a visible menu is drawn for the current row, and a hidden one
    /// returns Code.Empty().
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.Header:
            case DrawPosition.Body:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Sum:
            case DrawPosition.DataList:
                return new(ResultType.OK);
        }
        if (Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            using (ObjectItem objNewItem = new AdvObjectItem(Item))
            {
                // The row index is appended to the name on the new AdvObjectItem built from Item,
                // so each row's menu gets its own name and element ids; for example, "mnuRow" at
                // index 3 becomes "mnuRow3".
                objNewItem.ItemName = objNewItem.ItemName + DataRow.Index;
                ActionResult objrst = this.Draw(User, RunOption, objNewItem, DrawOption, DataRow, BaseDetail);
                // The drawn result is passed through ShortCodes.Compile again against the same row
                // before it is returned.
                return ShortCodes.Compile(User, RunOption, objrst, DataRow, BaseDetail, 0, false);
            }
        }
        else
        {
            return new(Code.Empty());
        }
    }

    #endregion

    #region Report

    /// <summary>
    /// Menus contribute nothing to reports: this method and DrawReportList both return null.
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

    #region Code
    /// <summary>
    /// Declares the ClassContainer option that the pop-down wrappers read.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray opts = new JsonArray();
        opts.Add("ClassContainer", "ClassContainer:=;");
        return opts;
    }
    #endregion
    /// <summary>
    /// Sets the disposed flag on the first call, and base.Dispose runs on every call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }
}
