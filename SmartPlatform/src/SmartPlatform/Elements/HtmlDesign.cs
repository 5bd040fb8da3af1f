/*
 * Renders a design-time container for child elements in one of seven layouts, chosen by the item's
 * Type attribute. Draw resolves the layout and hands a derived DrawOption to the matching method.
 * Each layout builds an HtmlTag box named after the item and renders the item's children through
 * ElementCompiler.ParserObjects. Most layouts also add drop zones or an icon bar. Those controls
 * get their URLs by replacing "[Action]" in the item's action template with Insert, Edit, Delete,
 * Up or down. When the item has an ultra or an action, the menu-style layouts build an ultra
 * string with HtmlUltra and attach it to the body wrapper.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Xml.Serialization;
using System.IO;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Imaging;
using SmartPlatform.Ultras;
using SmartPlatform.Objects;

namespace SmartPlatform
{
    #region Nested classes to support running as "scripts"

    internal class HtmlDesign : SystemElement
    {
        public HtmlDesign()
        {
            // Registers the element as id 114 under the Design name. The seven layout names in
            // _Types match the cases handled by the switch in Draw.
            _Id = 114; _Name = SystemElementType.Design.ToString(); _Category = ComponentCategory.Global; _Types = new string[] { HtmlDesignType.DesignBox.ToString(), HtmlDesignType.TopBottomBox.ToString(), HtmlDesignType.TopBox.ToString(), HtmlDesignType.BottomBox.ToString(), HtmlDesignType.TopMenu.ToString(), HtmlDesignType.BottomMenu.ToString(), HtmlDesignType.ButtonMenu.ToString() }; _Icon = "/themes/base/images/elements/Design.png";
            _Attributes = new ComponentAttribute[]
            {
                  ComponentAttribute.Class
                , ComponentAttribute.Style
                , ComponentAttribute.Readonly
                , ComponentAttribute.Disable
            };
            // Names disabled as the attribute this element uses for its read-only state.
            _ReadOnlyAttribute = "disabled";
        }
        /// <summary>
        /// Picks the layout and delegates to it, so every layout method receives a DrawOption whose
        /// DesignType is None.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            HtmlDesignType ItemDesignType = HtmlDesignType.DesignBox;
            // An item without a Type attribute keeps DesignBox. Otherwise the attribute is
            // resolved against the row and converted with DesignBox passed as the default.
            if (Item.CheckAttribute(ItemAttribute.Type)) { ItemDesignType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlDesignType.DesignBox); }
            // DesignType is set on a new DrawOption built from the caller's, not on the caller's
            // own instance. That option is disposed when the chosen layout returns.
            using (DrawOption nDrawOption = new DrawOption(DrawOption))
            {
                nDrawOption.DesignType = DesignType.None;
                // Any value not listed here, DesignBox included, falls through to the default
                // case.
                switch (ItemDesignType)
                {
                    case HtmlDesignType.TopBottomBox: return TopBottom(User, RunOption, Item, nDrawOption, ItemDesignType, DataRow, BaseDetail);
                    case HtmlDesignType.TopBox: return TopBox(User, RunOption, Item, nDrawOption, ItemDesignType, DataRow, BaseDetail);
                    case HtmlDesignType.BottomBox: return BottomBox(User, RunOption, Item, nDrawOption, ItemDesignType, DataRow, BaseDetail);
                    case HtmlDesignType.TopMenu: return TopMenu(User, RunOption, Item, nDrawOption, ItemDesignType, DataRow, BaseDetail);
                    case HtmlDesignType.BottomMenu: return BottomMenu(User, RunOption, Item, nDrawOption, ItemDesignType, DataRow, BaseDetail);
                    case HtmlDesignType.ButtonMenu: return ButtonMenu(User, RunOption, Item, nDrawOption, ItemDesignType, DataRow, BaseDetail);
                    default: return DesignBox(User, RunOption, Item, nDrawOption, ItemDesignType, DataRow, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Draws a single drop header followed by the rendered children. Item Class and Style are
        /// both applied.
        /// </summary>
        public ActionResult DesignBox(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlDesignType DesignType, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Box = new HtmlTag(Item.Id.ToString(), "design", DesignType.ToString()))
            {
                // The box id is the item's name as resolved for this row and BaseDetail.
                Box.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                Box.Class.Append("sp-design");
                Box.Class.Append("sp-design-box");
                // Class and Style text goes through ShortCodes.Compile with the current row, so
                // the placeholders they contain can differ per row.
                if (!Item.Class.IsNullOrEmpty()) { Box.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
                if (!Item.Style.IsNullOrEmpty()) { Box.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail)); }
                HtmlTag DesignBox = Box.Add("DesignBox", "div");
                DesignBox.Class.Append("sp-design-header sp-b-2 sp-w-12 sp-hn-1 sp-center");
                DesignBox.InnerHtml = new ActionResult(User.Title(Titles.DragAndDrop));
                // The drop target is the item's action template with the placeholder swapped. For
                // example, "/obj/[Action]/" becomes "/obj/Insert/". Dropping onto the header is
                // then run as a Run-type ultra.
                DesignBox.AddAttribute("ultra-drop", Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail).Replace("[Action]", "Insert"));
                DesignBox.AddAttribute("ultra-type", Ultra_Type.Run.ToString().ToLower());
                // Children are parsed only when GetItems returns a non-empty list. A null or empty
                // list leaves just the header.
                if (Item.GetItems() != null && Item.GetItems().Count > 0) { Box.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail)); }
                // The markup is drawn before the using block disposes the box, and then wrapped in
                // an ActionResult.
                return new ActionResult(Box.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        /// <summary>
        /// Draws a header holding the edit/delete/up/down icon bar, followed by a body holding the
        /// children. The item's Class is appended before the fixed classes, and no Style is applied
        /// here.
        /// </summary>
        public ActionResult TopBox(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlDesignType DesignType, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Box = new HtmlTag(Item.Id.ToString(), "design", DesignType.ToString()))
            {
                Box.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                if (!Item.Class.IsNullOrEmpty()) { Box.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
                Box.Class.Append("sp-design");
                Box.Class.Append("sp-design-top");
                // Header and body are both keyed by the item id and added in this order, so the
                // menu renders above the children.
                HtmlTag Header = Box.Add(Item.Id.ToString(), "div");
                Header.Class.Append("sp-design-header");
                Header.Class.Append("sp-wn-1");
                Header.InnerHtml.Append(DrawMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                HtmlTag Body = Box.Add(Item.Id.ToString(), "div");
                Body.Class.Append("sp-design-body");
                // The body wrapper is always present; it simply stays empty when the item has no
                // children.
                if (Item.GetItems() != null && Item.GetItems().Count > 0) { Body.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail)); }
                return new ActionResult(Box.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        /// <summary>
        /// Mirror of TopBox: the children come first and a footer with the icon bar comes last.
        /// Both Class and Style are applied.
        /// </summary>
        public ActionResult BottomBox(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlDesignType DesignType, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Box = new HtmlTag(Item.Id.ToString(), "design", DesignType.ToString()))
            {
                Box.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                Box.Class.Append("sp-design");
                Box.Class.Append("sp-design-bottom");
                if (!Item.Class.IsNullOrEmpty()) { Box.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
                if (!Item.Style.IsNullOrEmpty()) { Box.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail)); }
                // The body div is added before the footer even when there are no children, so the
                // footer always renders last.
                HtmlTag Body = Box.Add(Item.Id.ToString(), "div");
                if (Item.GetItems() != null && Item.GetItems().Count > 0) { Body.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail)); }
                HtmlTag Footer = Box.Add(Item.Id.ToString(), "div");
                Footer.Class.Append("sp-design-footer");
                // The footer text starts with the raw item id, followed by the icon bar markup.
                Footer.InnerHtml.Append(Item.Id.ToString());
                Footer.InnerHtml.Append(DrawMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                return new ActionResult(Box.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        /// <summary>
        /// Menu layout with the icon bar in a top hover strip. Unlike the other layouts, the outer
        /// tag name comes from the item's ItemName in lower case rather than "design".
        /// </summary>
        public ActionResult TopMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlDesignType DesignType, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (DrawOption nDrawOption = new DrawOption(DrawOption))
            {
                nDrawOption.IsDesign = true;
                using (HtmlTag Box = new HtmlTag(Item.Id.ToString(), Item.ItemName.ToLower(), DesignType.ToString()))
                {
                    Box.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                    Box.Class.Append("sp-design");
                    Box.Class.Append("sp-design-menu");
                    string Ultra = string.Empty;
                    // An ultra is built only when the item has one or carries a non-empty action.
                    // Otherwise Ultra stays an empty string and the body gets no behaviour.
                    if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                    {
                        using (HtmlUltra BodyUltra = new HtmlUltra(RunOption, Item, string.Empty))
                        {
                            // The model is set to Ultra before Create, so the returned string is
                            // produced in that model.
                            BodyUltra.UltraModel = Ultra_Model.Ultra;
                            Ultra = BodyUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }
                    }
                    // The body wrapper exists only when there are children. A childless menu
                    // renders as just the hover strip.
                    if (Item.GetItems() != null && Item.GetItems().Count > 0)
                    {
                        HtmlTag Body = Box.Add(Item.Id.ToString(), "design-body");
                        Body.Class.Append("sp-design-body");
                        Body.Ultra = Ultra;
                        Body.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
                    }
                    // The hover strip is always added, and after the body, so its markup follows
                    // the children.
                    HtmlTag Hover = Box.Add(Item.Id.ToString(), "design-hover");
                    Hover.Class.Append("sp-design-hover sp-design-top");
                    // Assigning InnerHtml replaces the strip's content rather than appending to
                    // it.
                    Hover.InnerHtml = DrawMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    return new ActionResult(Box.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
        }
        /// <summary>
        /// Same structure as TopMenu, but the outer tag name is fixed as "design" and the hover
        /// strip carries sp-design-bottom instead of sp-design-top.
        /// </summary>
        public ActionResult BottomMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlDesignType DesignType, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Box = new HtmlTag(Item.Id.ToString(), "design", DesignType.ToString()))
            {
                Box.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                Box.Class.Append("sp-design");
                Box.Class.Append("sp-design-menu");
                string Ultra = string.Empty;
                if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                {
                    using (HtmlUltra BodyUltra = new HtmlUltra(RunOption, Item, string.Empty))
                    {
                        BodyUltra.UltraModel = Ultra_Model.Ultra;
                        Ultra = BodyUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                    }
                }
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    HtmlTag Body = Box.Add(Item.Id.ToString(), "design-body");
                    Body.Class.Append("sp-design-body");
                    Body.Ultra = Ultra;
                    Body.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
                }
                HtmlTag Hover = Box.Add(Item.Id.ToString(), "design-hover");
                Hover.Class.Append("sp-design-hover sp-design-bottom");
                Hover.InnerHtml = DrawMenu(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                return new ActionResult(Box.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        /// <summary>
        /// Builds a temporary item tree and compiles it with ParserObject into one icon bar. The
        /// tree is a container-less centered division holding four icon children in display order:
        /// Edit, Delete, Up, Down. Each icon's action is the item's action template with "[Action]"
        /// replaced by its own verb.
        /// </summary>
        private ActionResult DrawMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // The container id is the item id plus "Hover"; for example, item id 7 gives "7Hover".
            AdvObjectItem nHover = new AdvObjectItem(Item.Id.ToString() + "Hover", ComponentType.Division, HtmlDivisionType.NoContainer);
            nHover.Items = new AdvObjectItems();
            nHover.Class.Append("sp-center");

            //编辑-图片按钮
            AdvObjectItem nEdit = nHover.Items.Add("Edit", ComponentType.Icon);
            nEdit.Action = new ActionResult(Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail).Replace("[Action]", "Edit"));
            nEdit.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/edit.png"));
            // Edit opens its target as a dialog.
            nEdit.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            nEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));

            //删除-图片按钮
            AdvObjectItem nDelete = nHover.Items.Add("Delete", ComponentType.Icon);
            nDelete.Action = new ActionResult(Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail).Replace("[Action]", "Delete"));
            nDelete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/Delete.png"));
            // Delete is a Run-type ultra, so its action executes directly instead of opening a
            // dialog.
            nDelete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            nDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));

            //上移-图片按钮
            AdvObjectItem nUp = nHover.Items.Add("UpOrder", ComponentType.Icon);
            nUp.Action = new ActionResult(Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail).Replace("[Action]", "Up"));
            nUp.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/UpArrow.png"));
            // Up and Down are also dialog-type ultras, like Edit.
            nUp.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            nUp.Title = new AdvObjectPart(User.Title(Titles.Up));

            //下移-图片按钮
            AdvObjectItem nDown = nHover.Items.Add("DownOrder", ComponentType.Icon);
            // The substituted verb here is lowercase "down", while the other verbs are
            // capitalized.
            nDown.Action = new ActionResult(Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail).Replace("[Action]", "down"));
            nDown.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/DownArrow.png"));
            nDown.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
            nDown.Title = new AdvObjectPart(User.Title(Titles.Down));

            return ElementCompiler.ParserObject(User, RunOption, nHover, DrawOption, DataRow, BaseDetail);
        }
        /// <summary>
        /// Wraps the children between two identical drag-and-drop zones, one above and one below.
        /// Both zones post the same Insert action.
        /// </summary>
        public ActionResult TopBottom(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlDesignType DesignType, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (DrawOption nDrawOption = new DrawOption(DrawOption))
            {
                nDrawOption.IsDesign = true;
                using (HtmlTag Box = new HtmlTag(Item.Id.ToString(), "design", DesignType.ToString()))
                {
                    Box.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                    if (!Item.Class.IsNullOrEmpty()) { Box.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
                    Box.Class.Append("sp-design");
                    // The ultra string is built under the same condition as in the menu layouts
                    // and goes only on the body wrapper.
                    string Ultra = string.Empty;
                    if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                    {
                        using (HtmlUltra BodyUltra = new HtmlUltra(RunOption, Item, string.Empty))
                        {
                            BodyUltra.UltraModel = Ultra_Model.Ultra;
                            Ultra = BodyUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }
                    }
                    // Upper drop zone, styled and wired the same way as the DesignBox header.
                    HtmlTag LeftBox = Box.Add("UpDesign", "div");
                    LeftBox.Class.Append("sp-design-header sp-b-2 sp-w-12 sp-hn-1 sp-center");
                    LeftBox.InnerHtml = new ActionResult(User.Title(Titles.DragAndDrop));
                    LeftBox.AddAttribute("ultra-drop", Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail).Replace("[Action]", "Insert"));
                    LeftBox.AddAttribute("ultra-type", Ultra_Type.Run.ToString().ToLower());
                    // The body between the zones appears only when there are children. Without
                    // children the two zones sit next to each other.
                    if (Item.GetItems() != null && Item.GetItems().Count > 0)
                    {
                        HtmlTag Body = Box.Add(Item.Id.ToString(), "design-body");
                        Body.Class.Append("sp-design-body");
                        Body.Ultra = Ultra;
                        Body.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
                    }
                    // Lower drop zone, with the same Insert target as the upper one but footer
                    // styling.
                    HtmlTag CenterBox = Box.Add("DownDesign", "div");
                    CenterBox.Class.Append("sp-design-footer sp-b-2 sp-w-12 sp-hn-1 sp-center");
                    CenterBox.InnerHtml = new ActionResult(User.Title(Titles.DragAndDrop));
                    CenterBox.AddAttribute("ultra-drop", Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail).Replace("[Action]", "Insert"));
                    CenterBox.AddAttribute("ultra-type", Ultra_Type.Run.ToString().ToLower());
                    return new ActionResult(Box.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
        }

        /// <summary>
        /// The bare variant: no id, classes, drop zones or icon bar. Only the body wrapper with the
        /// ultra and the children is drawn, so an item with no children renders as an empty tag.
        /// </summary>
        public ActionResult ButtonMenu(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlDesignType DesignType, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Box = new HtmlTag(Item.Id.ToString(), "design", DesignType.ToString()))
            {
                string Ultra = string.Empty;
                if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                {
                    using (HtmlUltra BodyUltra = new HtmlUltra(RunOption, Item, string.Empty))
                    {
                        BodyUltra.UltraModel = Ultra_Model.Ultra;
                        Ultra = BodyUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                    }
                }
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    HtmlTag Body = Box.Add(Item.Id.ToString(), "design-body");
                    Body.Class.Append("sp-design-body");
                    Body.Ultra = Ultra;
                    Body.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
                }
                return new ActionResult(Box.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        /// <summary>
        /// Returns null, so this element exposes no configurable options.
        /// </summary>
        public override JsonList Options()
        {
            return null;
        }
        /// <summary>
        /// Marks the instance disposed once; base disposal runs on every call, always with true.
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
    #endregion
}
