/*
 * Builds the low-code filter list for one object: a page header bar, an Insert button, and a grid
 * whose rows come from ObjectFilterHandler.Loads for ObjectId. Every grid column and row button is
 * added in turn through the same variable R, so the order of the Add calls is the column order.
 * Every link is built under BaseUrl and carries StudioType=LowCode. The item tree is returned
 * through ElementCompiler.Compile, and the using block disposes the root only after that call has
 * produced its result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace ActionsFormLowCodeFilters {
class FormLowCodeFilters {
  /// <summary>
  /// Root path shared by the Insert link and all four row actions; each relative part such as
  /// /edit/ is passed with it to UltraUrl.Combine or User.CreateUrl.
  /// </summary>
  private static string BaseUrl = "/admin/object/filter/";

  internal static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail) {
    using (AdvObjectItem O = new AdvObjectItem("Page", ComponentType.Collection)) {
      O.Items = new AdvObjectItems();
      // PageHeader
      AdvObjectItem PH = O.Items.Add("PageHeader", ComponentType.Collection, HtmlDivisionType.Horizontal);
      // The header gets an empty item collection and no children; it only carries the page-bar
      // class.
      PH.Items = new AdvObjectItems();
      PH.Class.Append(PlatformClass.PageBar);
      // Insert
      AdvObjectItem I = O.Items.Add("Insert", ComponentType.Table, HtmlButtonType.Effect);
      I.Title = new AdvObjectPart(User.Title(Titles.Insert));
      // Insert is the only link that carries ProgramId; the row actions identify their target by
      // ObjectId and the row's filter id instead.
      I.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&StudioType=LowCode"));
      I.Class.Append(PlatformClass.Field);
      I.Class.Append("sp-btn-new");
      I.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Button);
      I.AddAttribute(ItemAttribute.UltraWidth, 0.8D);
      I.AddAttribute(ItemAttribute.UltraHeight, 0.8D);
      // Grid
      AdvObjectItem G = O.Items.Add("Grid", ComponentType.List, HtmlGridType.Filter);
      G.Items = new AdvObjectItems();
      // Grid data is loaded by ObjectId alone; ProgramId plays no part in which filters are
      // listed.
      G.Data = ObjectFilterHandler.Loads(User, RunOption, ObjectId);
      AdvObjectItem R = G.Items.Add("Row", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Title(Titles.No));
      // The row-number column has no field of its own; its value is the expression [inc(_Index)]
      // rather than a data column.
      R.Value = new ActionResult("[inc(_Index)]");
      R.ItemWidth = 35;
      R = G.Items.Add("FilterType", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Type"));
      R.ItemWidth = 100;

      R = G.Items.Add("FilterKind", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Kind"));
      R.ItemWidth = 100;

      R = G.Items.Add("FilterName", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Name"));
      R.ItemWidth = 150;

      R = G.Items.Add("FilterTitle", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Title"));
      R.ItemWidth = 150;

      R = G.Items.Add("FilterValue", ComponentType.TableColumn);
      R.Title = new AdvObjectPart(User.Language.GetString("Value"));
      R.ItemWidth = 300;
      R.Class.Append("sp-left");

      R = G.Items.Add("FilterDefault", ComponentType.CheckBox, HtmlCheckBoxType.Square);
      R.Title = new AdvObjectPart(User.Language.GetString("Default"));
      R.ItemWidth = 35;

      R = G.Items.Add("Filterimage", ComponentType.Image);
      R.Title = new AdvObjectPart(User.Language.GetString("Image"));
      R.ItemHeight = 35;
      R.ItemMinWidth = 25;
      // Edit
      R = G.Items.Add("Edit", ComponentType.Table, HtmlButtonType.Effect);
      R.ItemWidth = 35;
      // The URL keeps the literal token [ObjectFilterId]; this method inserts no row value, only
      // ObjectId, which is the same for every row.
      R.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectFilterId=[ObjectFilterId]&StudioType=LowCode");
      R.Title = new AdvObjectPart(User.Language.GetString("Edit"));
      R.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/edit.png"));
      R.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Button);
      R.AddAttribute(ItemAttribute.UltraWidth, 0.8D);
      R.AddAttribute(ItemAttribute.UltraHeight, 0.8D);
      // Delete
      R = G.Items.Add("Delete", ComponentType.Table, HtmlButtonType.Effect);
      R.ItemWidth = 35;
      // Delete uses a smaller button scale, 0.6, than Edit and Insert at 0.8.
      R.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectFilterId=[ObjectFilterId]&StudioType=LowCode");
      R.Title = new AdvObjectPart(User.Title(Titles.Delete));
      R.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
      R.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Button);
      R.AddAttribute(ItemAttribute.UltraWidth, 0.6D);
      R.AddAttribute(ItemAttribute.UltraHeight, 0.6D);
      // up
      R = G.Items.Add("up", ComponentType.Table, HtmlButtonType.Effect);
      R.ItemWidth = 35;
      // Up and down are drawn with the image Ultra type rather than as buttons, and set no width
      // or height scale.
      R.Action = User.CreateUrl(RunOption, BaseUrl, "/up/?ObjectId=" + ObjectId.ToString() + "&ObjectFilterId=[ObjectFilterId]&StudioType=LowCode");
      R.Title = new AdvObjectPart(User.Language.GetString("up"));
      R.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/upOrder.png"));
      R.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Image);
      // down
      R = G.Items.Add("down", ComponentType.Table, HtmlButtonType.Effect);
      R.ItemWidth = 35;
      R.Action = User.CreateUrl(RunOption, BaseUrl, "/down/?ObjectId=" + ObjectId.ToString() + "&ObjectFilterId=[ObjectFilterId]&StudioType=LowCode");
      R.Title = new AdvObjectPart(User.Language.GetString("down"));
      R.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/downOrder.png"));
      R.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Image);
      return ElementCompiler.Compile(User, RunOption, O, RunOption.DrawOption, BaseDetail);
    } // using
  } // Show
} // class FormLowCodeFilters
} // namespace ActionsFormLowCodeFilters
