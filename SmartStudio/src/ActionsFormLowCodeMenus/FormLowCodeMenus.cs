/*
 * Builds the low-code menu list for one object in the same shape as the filter list: a header bar,
 * an Insert button, and a grid whose rows come from ObjectMenuHandler.Loads for ObjectId. Columns
 * and row buttons are appended one after another through the shared variable R, so their order on
 * screen follows the order of the Add calls. Links sit under BaseUrl with StudioType=LowCode, and
 * the method returns the result of ElementCompiler.Compile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace ActionsFormLowCodeMenus {
class FormLowCodeMenus {
  /// <summary>
  /// Root path for the menu Insert link and the row actions; each relative path such as /delete/ is
  /// joined onto it.
  /// </summary>
  private static string BaseUrl = "/admin/object/menu/";

  internal static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail) {
    using (AdvObjectItem O = new AdvObjectItem("Page", ComponentType.Collection)) {
      O.Items = new AdvObjectItems();
      // PageHeader
      AdvObjectItem PH = O.Items.Add("PageHeader", ComponentType.Collection, HtmlDivisionType.Horizontal);
      PH.Items = new AdvObjectItems();
      // Unlike the filter page, this header carries both the main-title and page-bar classes,
      // still with no child items.
      PH.Class.Append(PlatformClass.MainTitle);
      PH.Class.Append(PlatformClass.PageBar);
      // Insert
      AdvObjectItem I = O.Items.Add("Insert", ComponentType.Table, HtmlButtonType.Effect);
      I.Title = new AdvObjectPart(User.Title(Titles.Insert));
      // Only Insert carries ProgramId; it is built with UltraUrl.Combine directly, while the row
      // actions go through User.CreateUrl.
      I.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&StudioType=LowCode"));
      I.Class.Append(PlatformClass.Field);
      I.Class.Append("sp-btn-new");
      I.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Button);
      I.AddAttribute(ItemAttribute.UltraWidth, 0.8D);
      I.AddAttribute(ItemAttribute.UltraHeight, 0.8D);
      // Grid
      AdvObjectItem G = O.Items.Add("Grid", ComponentType.List, HtmlGridType.Filter);
      G.Items = new AdvObjectItems();
      // Which menus appear depends only on ObjectId.
      G.Data = ObjectMenuHandler.Loads(User, RunOption, ObjectId);
      AdvObjectItem R = G.Items.Add("Row", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Title(Titles.No));
      R.Value = new ActionResult("[inc(_Index)]");
      R.ItemWidth = 35;
      // The row-number column, valued by the expression [inc(_Index)], also carries the page-bar
      // class.
      R.Class.Append(PlatformClass.PageBar);

      R = G.Items.Add("MenuType", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Type"));
      R.ItemWidth = 100;

      R = G.Items.Add("MenuKind", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Kind"));
      R.ItemWidth = 100;

      R = G.Items.Add("MenuName", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Name"));
      R.ItemWidth = 150;
      // Name and Value are left-aligned with sp-left; the other text columns keep the default
      // alignment.
      R.Class.Append("sp-left");

      R = G.Items.Add("MenuTitle", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Title"));
      R.ItemWidth = 150;

      R = G.Items.Add("MenuValue", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Value"));
      R.ItemWidth = 300;
      R.Class.Append("sp-left");

      R = G.Items.Add("Menuimage", ComponentType.Image);
      R.Title = new AdvObjectPart(User.Language.GetString("Image"));
      R.ItemHeight = 35;
      R.ItemMinWidth = 25;
      // Edit
      R = G.Items.Add("Edit", ComponentType.Table, HtmlButtonType.Effect);
      R.ItemWidth = 35;
      // The link holds ObjectId and the literal token [ObjectMenuId]; this method inserts no
      // per-row value.
      R.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]&StudioType=LowCode");
      R.Title = new AdvObjectPart(User.Language.GetString("Edit"));
      // Icons here come from User.CreateIcon, whereas the filter page wraps User.GetIcon in an
      // AdvObjectImage.
      R.Image = User.CreateIcon(RunOption, "/object/edit.png");
      R.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Button);
      R.AddAttribute(ItemAttribute.UltraWidth, 0.8D);
      R.AddAttribute(ItemAttribute.UltraHeight, 0.8D);
      // Delete
      R = G.Items.Add("Delete", ComponentType.Table, HtmlButtonType.Effect);
      R.ItemWidth = 35;
      R.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]&StudioType=LowCode");
      R.Title = new AdvObjectPart(User.Title(Titles.Delete));
      R.Image = User.CreateIcon(RunOption, "/object/Delete.png");
      R.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Button);
      // Delete is scaled to 0.5, smaller than the 0.8 of Edit and Insert.
      R.AddAttribute(ItemAttribute.UltraWidth, 0.5D);
      R.AddAttribute(ItemAttribute.UltraHeight, 0.5D);
      // up
      R = G.Items.Add("up", ComponentType.Table, HtmlButtonType.Effect);
      R.ItemWidth = 35;
      // Up and down use the image Ultra type and set no width or height scale.
      R.Action = User.CreateUrl(RunOption, BaseUrl, "/up/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]&StudioType=LowCode");
      R.Title = new AdvObjectPart(User.Language.GetString("up"));
      R.Image = User.CreateIcon(RunOption, "/object/upOrder.png");
      R.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Image);
      // down
      R = G.Items.Add("down", ComponentType.Table, HtmlButtonType.Effect);
      R.ItemWidth = 35;
      R.Action = User.CreateUrl(RunOption, BaseUrl, "/down/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]&StudioType=LowCode");
      R.Title = new AdvObjectPart(User.Language.GetString("down"));
      R.Image = User.CreateIcon(RunOption, "/object/downOrder.png");
      R.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Image);
      return ElementCompiler.Compile(User, RunOption, O, RunOption.DrawOption, BaseDetail);
    } // using
  } // Show
} // class FormLowCodeMenus
} // namespace ActionsFormLowCodeMenus
