/*
 * Draws a tab list component. It has a header strip with one clickable header per tab child, and a
 * body holding each tab's content; the link variants instead have one shared body that tab clicks
 * load into. Draw either routes through the inherited loading modes or calls DrawWeb, which maps
 * the item's Type attribute to NoContainer, TabList, SelectNoContainer or Select. TabList and
 * Select optionally wrap their inner renderer in an app-tab container. NoContainer decides the
 * active tab once, then uses that choice both to mark the active header and to set _Active on the
 * matching child before its body is drawn.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Web;
namespace SmartPlatform
{
    //<NameSpace="SmartPlatform" Library="TabList" Title="TabList"/>
    public class HtmlTabList : ComponentElement
    {
        //<Object Title="TabList" Member="HtmlTabList" Desc="Creat TabList" Param="" Return="ActionResult"/>
        public HtmlTabList() : base()
        {
            // Registry id for this component; Draw takes as its tabs the children that HtmlTab draws (id 26, and the types drawn as it, e.g. TabPage), and titled Page and Section items.
            _Id = 24;
            _Name = ComponentType.TabList.ToString();
            _Category = ComponentCategory.Page;
            _Icon = "/themes/base/images/elements/TabList.png";
            _Types = new string[] { HtmlTabListType.TabList.ToString(), HtmlTabListType.TabLink.ToString(), HtmlTabListType.NoContainer.ToString(), HtmlTabListType.LinkNoContainer.ToString() };
            _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
            // _ReadOnlyAttribute names the HTML attribute written for the read-only state.
            // NoContainer passes it to AddAttribute along with the declared attributes.
            _ReadOnlyAttribute = "disabled";
        }

        //<Object Title="Draw" Member="Draw" Desc="DrawView" Param="User|RunOption|Item|DrawOption|DataRow|BaseDetail" Return="ActionResult"/>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Item.IsLoading(DrawOption))
            {
                // Only non-default loading modes need a load URL. One is computed here only when
                // none is set yet, so an existing URL is kept.
                if (Item.ItemLoading != DrawLoading._default && string.IsNullOrEmpty(Item.ItemLoadingUrl))
                    Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                // An unlisted loading value falls through to DrawWeb, as do items that are not
                // loading at all.
                switch (Item.ItemLoading)
                {
                    case DrawLoading.None:
                        return this.None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawLoading.After:
                        return this.After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawLoading.Continuous:
                        return this.Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    case DrawLoading.Manual:
                        return this.Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    default:
                        return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                }
            }
            else
            {
                return this.DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }

        /// <summary>
        /// A child drawn as a tab: an item that HtmlTab draws, or a titled Page or Section item (the
        /// IranTax console's and the web log summary's tabs), whose body HtmlTab draws too.
        /// </summary>
        internal static bool IsTab(ObjectItem Item)
        {
            // && binds tighter than ||. HtmlTab children therefore always count, while HtmlPage
            // and HtmlSection children count only when HasTitle is true.
            return Elements.getById(Item.ElementId) is HtmlTab || Elements.getById(Item.ElementId) is HtmlPage or HtmlSection && Item.HasTitle();
        }

        //<Object Title="DrawWeb" Member="DrawWeb" Desc="DrawWeb" Param="User|RunOption|Item|DrawOption|DataRow|BaseDetail" Return="ActionResult"/>
        public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            HtmlTabListType TabListType = HtmlTabListType.TabList;
            // A missing or unmapped Type leaves TabList, which also catches any value not named in
            // the switch.
            if (Item.CheckAttribute(ItemAttribute.Type))
                TabListType = Code.ToEnum<HtmlTabListType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTabListType.TabList);
            switch (TabListType)
            {
                // NoContainer and LinkNoContainer share one renderer, which uses the passed type
                // to choose between per-tab bodies and one shared link body. TabLink reaches the
                // same renderer through TabList.
                case HtmlTabListType.NoContainer: return this.NoContainer(User, RunOption, Item, DrawOption, DataRow, TabListType, BaseDetail);
                case HtmlTabListType.LinkNoContainer: return this.NoContainer(User, RunOption, Item, DrawOption, DataRow, TabListType, BaseDetail);
                case HtmlTabListType.TabLink: return this.TabList(User, RunOption, Item, DrawOption, DataRow, TabListType, BaseDetail);
                case HtmlTabListType.SelectNoContainer: return this.SelectNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case HtmlTabListType.Select: return this.Select(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return this.TabList(User, RunOption, Item, DrawOption, DataRow, TabListType, BaseDetail);
            }
        }

        //<Object Title="NoContainer" Member="NoContainer" Desc="NoContainer" Param="User|RunOption|Item|DrawOption|DataRow|TabListType|BaseDetail" Return="ActionResult"/>
        public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, HtmlTabListType TabListType, JsonList BaseDetail)
        {
            // The tag's Id, set next from the item name, is reused below for the shared body id
            // and the link targets, so it must be assigned before the header loop.
            HtmlTag HtmlTag = new HtmlTag(Item.Id.ToString(), "tab");
            try
            {
                HtmlTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                HtmlTag.Class.Append("sp-tab");
                if (!Item.Class.IsNullOrEmpty())
                    HtmlTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                if (!Item.Style.IsNullOrEmpty())
                    HtmlTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                // Applies the component's declared attributes, using disabled as the read-only
                // attribute, and marks the element with the tablist role.
                HtmlTag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, this._ReadOnlyAttribute);
                HtmlTag.AddAttribute("ultra-role", "tablist");
                HtmlTag HtmlTagHeader = new HtmlTag(Item.Id.ToString(), "div");
                HtmlTagHeader.Class.Append("sp-tab-header");

                // Active tab selection, with later rules winning: first the first tab child in
                // item order, then the page anchor if it names a child, then a parseable
                // SelectIndex that resolves to a child. Example: with tabs General and Details,
                // anchor Details and no SelectIndex, Details is active. Adding a SelectIndex that
                // resolves to General makes General active.
                string CheckTabActive = "";
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    foreach (ObjectItem CheckItem in Item.GetItems())
                    {
                        if (string.IsNullOrEmpty(CheckTabActive) && IsTab(CheckItem))
                            CheckTabActive = CheckItem.ItemName;
                    }
                    if (!string.IsNullOrEmpty(RunOption.Page.Anchor(BaseDetail)) && Item.GetItems()[RunOption.Page.Anchor(BaseDetail)] != null)
                        CheckTabActive = RunOption.Page.Anchor(BaseDetail);
                    int CheckTabIndex;
                    if (Item.CheckAttribute(ItemAttribute.SelectIndex) && int.TryParse(Item.GetAttribute(ItemAttribute.SelectIndex), out CheckTabIndex))
                    {
                        ObjectItem CheckItem = Item.GetItems().GetByIndex(CheckTabIndex);
                        if (CheckItem != null)
                            CheckTabActive = CheckItem.ItemName;
                    }
                    // Headers are built only for visible children, in item order. Tabs get a
                    // clickable tab-header whose id is divHeader plus the child's name.
                    foreach (ObjectItem CheckItem in Item.GetItems())
                    {
                        if (CheckItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                        {
                            if (IsTab(CheckItem))
                            {
                                HtmlTag HtmlTagItemHeader = HtmlTagHeader.Add(Item.Id.ToString(), "tab-header");
                                HtmlTagItemHeader.Id = "divHeader" + CheckItem.ItemName;
                                HtmlTagItemHeader.Class.Append("sp-tab-item");
                                if (CheckItem.CheckAttribute(ItemAttribute.ClassTitle))
                                    HtmlTagItemHeader.Class.Append(CheckItem.GetAttribute(ItemAttribute.ClassTitle));
                                // Names compare case-insensitively. A child with an empty ItemName
                                // is never marked active.
                                if (!string.IsNullOrEmpty(CheckItem.ItemName) && string.Equals(CheckTabActive, CheckItem.ItemName, StringComparison.OrdinalIgnoreCase))
                                    HtmlTagItemHeader.Class.Append("sp-tab-active");
                                string UltraAction = User.GetUrl(RunOption, CheckItem.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail));
                                using (HtmlUltra HtmlUltra = new HtmlUltra(RunOption, CheckItem, UltraAction))
                                {
                                    // Link variants send every tab's content into the one shared
                                    // body div, whose id is the list id plus body. Other variants
                                    // target the child's own ItemName. An Ultra-Target attribute
                                    // on the child, read below, replaces either choice.
                                    if (TabListType == HtmlTabListType.TabLink || TabListType == HtmlTabListType.LinkNoContainer)
                                        HtmlUltra.Target = HtmlTag.Id + "body";
                                    else
                                        HtmlUltra.Target = CheckItem.ItemName;
                                    if (CheckItem.CheckAttribute(ItemAttribute.Ultra_Param))
                                        HtmlUltra.Param = CheckItem.GetAttribute(ItemAttribute.Ultra_Param);
                                    if (CheckItem.CheckAttribute(ItemAttribute.Ultra_Target))
                                        HtmlUltra.Target = CheckItem.GetAttribute(ItemAttribute.Ultra_Target);
                                    if (CheckItem.CheckAttribute(ItemAttribute.Ultra_Success))
                                        HtmlUltra.Success = CheckItem.GetAttribute(ItemAttribute.Ultra_Success);
                                    if (CheckItem.CheckAttribute(ItemAttribute.Ultra_Error))
                                        HtmlUltra.Error = CheckItem.GetAttribute(ItemAttribute.Ultra_Error);
                                    // Every header is a role-based refresh action in the Ultra
                                    // model. A child whose Type attribute is form, in any letter
                                    // case, switches the model to Form.
                                    HtmlUltra.Role = "tab";
                                    HtmlUltra.UltraBase = Ultra_Base.Role;
                                    HtmlUltra.UltraType = Ultra_Type.Refresh;
                                    HtmlUltra.UltraModel = Ultra_Model.Ultra;
                                    if (CheckItem.CheckAttribute(ItemAttribute.Type) && string.Equals(CheckItem.GetAttribute(ItemAttribute.Type), "form", StringComparison.OrdinalIgnoreCase))
                                        HtmlUltra.UltraModel = Ultra_Model.Form;
                                    HtmlTagItemHeader.Ultra = HtmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                                }
                                HtmlTagItemHeader.InnerHtml.Append(CheckItem.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }
                            else
                            {
                                // Visible children that are not tabs are parsed inline into the
                                // header strip under their own id, with no click action.
                                HtmlTag HtmlTagItemHeader = HtmlTagHeader.Add(CheckItem.Id.ToString(), "div");
                                HtmlTagItemHeader.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, CheckItem, DrawOption, DataRow, BaseDetail));
                            }
                        }
                    }
                }
                // Items classed sp-tab-left or sp-tab-right get their header wrapped in an
                // sp-tab-rotate div. Any other class puts the header directly in the list.
                if (Item.Class.Contains("sp-tab-left") || Item.Class.Contains("sp-tab-right"))
                {
                    HtmlTag HtmlTagRotate = new HtmlTag(Item.Id.ToString(), "div");
                    HtmlTagRotate.Class.Append("sp-tab-rotate");
                    HtmlTagRotate.Add(HtmlTagHeader);
                    HtmlTag.Add(HtmlTagRotate);
                }
                else
                    HtmlTag.Add(HtmlTagHeader);
                HtmlTag HtmlTagBody = HtmlTag.Add(Item.Id.ToString(), "div");
                HtmlTagBody.Class.Append("sp-tab-body");

                // Link variants render only an empty body div, with id list id plus body, for the
                // header actions to fill. No tab bodies are drawn here.
                if (TabListType == HtmlTabListType.TabLink || TabListType == HtmlTabListType.LinkNoContainer)
                    HtmlTagBody.Add(HtmlTag.Id + "body", "div");
                else
                {
                    if (Item.GetItems() != null && Item.GetItems().Count > 0)
                    {
                        foreach (ObjectItem CheckItem in Item.GetItems())
                        {
                            if (CheckItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail) && IsTab(CheckItem))
                            {
                                // _Active is cleared before it is set, so a child marked active by
                                // an earlier draw of the same item object does not keep the flag.
                                // Only children whose name matches CheckTabActive get it.
                                if (CheckItem.CheckAttribute(ItemAttribute._Active))
                                    CheckItem.RemoveAttribute(ItemAttribute._Active);
                                if (!string.IsNullOrEmpty(CheckItem.ItemName) && string.Equals(CheckTabActive, CheckItem.ItemName, StringComparison.OrdinalIgnoreCase))
                                    CheckItem.AddAttribute(ItemAttribute._Active, "true");
                                // Titled Page and Section children are drawn through the Tab
                                // component, looked up by ComponentType.Tab, so they get a tab
                                // body. HtmlTab children are parsed as themselves.
                                HtmlTagBody.InnerHtml.Append(Elements.getById(CheckItem.ElementId) is not HtmlTab ? Elements.getById((int)ComponentType.Tab).Draw(User, RunOption, CheckItem, DrawOption, DataRow, BaseDetail) : ElementCompiler.ParserObject(User, RunOption, CheckItem, DrawOption, DataRow, BaseDetail));
                            }
                        }
                    }
                }
                return new ActionResult(HtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                if (HtmlTag != null)
                    HtmlTag.Dispose();
            }
        }

        //<Object Title="TabList" Member="TabList" Desc="TabList" Param="User|RunOption|Item|DrawOption|DataRow|TabListType|BaseDetail" Return="ActionResult"/>
        public ActionResult TabList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, HtmlTabListType TabListType, JsonList BaseDetail)
        {
            // In a container context, the NoContainer markup is wrapped in an app-tab element with
            // id div plus the item name, the sp-d-tab class, optional ClassContainer classes and
            // data-parent 0. Otherwise it is returned bare.
            if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
            {
                using (HtmlTag HtmlTag = new HtmlTag(Item.Id.ToString(), "app-tab"))
                {
                    HtmlTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                    HtmlTag.Class.Append("sp-d-tab");
                    if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                        HtmlTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                    HtmlTag.InnerHtml.Append(this.NoContainer(User, RunOption, Item, DrawOption, DataRow, TabListType, BaseDetail));
                    HtmlTag.AddAttribute("data-parent", "0");
                    return new ActionResult(HtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return this.NoContainer(User, RunOption, Item, DrawOption, DataRow, TabListType, BaseDetail);
            }
        }

        //<Object Title="SelectNoContainer" Member="SelectNoContainer" Desc="SelectNoContainer" Param="User|RunOption|Item|DrawOption|DataRow|BaseDetail" Return="ActionResult"/>
        public ActionResult SelectNoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Emits only the tab-select element carrying the item's name and classes. No child
            // items are drawn into it here.
            HtmlTag HtmlTag = new HtmlTag(Item.Id.ToString(), "tab-select");
            try
            {
                HtmlTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                HtmlTag.Class.Append("sp-tab-select");
                if (!Item.Class.IsNullOrEmpty())
                    HtmlTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                return new ActionResult(HtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            finally
            {
                if (HtmlTag != null)
                    HtmlTag.Dispose();
            }
        }

        //<Object Title="Select" Member="Select" Desc="Select" Param="User|RunOption|Item|DrawOption|DataRow|BaseDetail" Return="ActionResult"/>
        public ActionResult Select(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Same wrapping as TabList, but around SelectNoContainer's markup.
            if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
            {
                using (HtmlTag HtmlTag = new HtmlTag(Item.Id.ToString(), "app-tab"))
                {
                    HtmlTag.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                    HtmlTag.Class.Append("sp-d-tab");
                    if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                        HtmlTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                    HtmlTag.InnerHtml.Append(this.SelectNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                    HtmlTag.AddAttribute("data-parent", "0");
                    return new ActionResult(HtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return this.SelectNoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }

        //<Type Library="SmartForm" ClassName="HtmlTabList" Name="DrawForm" Syntax="public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)" Desc="Draw Form" SyntaxType="SyntaxType.Server"/>
        public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Form drawing is identical to the normal draw, including the loading-mode dispatch.
            return this.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

        //<Object Title="Options" Member="Options" Desc="Options" Param="" Return="JsonList"/>
        public override JsonList Options()
        {
            // The five names mirror the per-tab attributes NoContainer reads from each child:
            // ClassTitle, plus the Ultra param, target, success and error overrides.
            JsonArray Options = new JsonArray();
            Options.Add("ClassTitle", "ClassTitle:=;");
            Options.Add("Ultra-Param", "Ultra-Param:=;");
            Options.Add("Ultra-Target", "Ultra-Target:=;");
            Options.Add("Ultra-Success", "Ultra-Success:=;");
            Options.Add("Ultra-Error", "Ultra-Error:=;");
            return Options;
        }

        //<Type Library="SmartForm" ClassName="HtmlTabList" Name="Dispose(bool disposing)" Syntax="protected override void Dispose(bool disposing)" Desc="Dispose" SyntaxType="SyntaxType.Server"/> 
        protected override void Dispose(bool disposing)
        {
            // Marks this instance disposed, then passes true to the base Dispose whatever the
            // disposing argument was.
            if (!this.disposed)
            {
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
}
