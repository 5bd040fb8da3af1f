/*
 * Builds the low-code actions page: one buttons section whose data comes from
 * ObjectBase.ObjectParts for the given program and object. It is laid out as a horizontal division
 * of icon buttons, and the finished tree is handed to ElementCompiler.Compile with the run's draw
 * options.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ActionsFormLowCodeActions {
static class FormLowCodeActions {
  internal static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail) {
    using (AdvObjectItem O = new AdvObjectItem("Page", ComponentType.Collection)) {
      O.Items = new AdvObjectItems();
      AdvObjectItem B = O.Items.Add("Buttons", ComponentType.Button, HtmlButtonsType.State);
      B.Data = ObjectBase.ObjectParts(User, RunOption, ProgramId, ObjectId, StudioType.LowCode);
      B.Items = new AdvObjectItems();
      B.Class.Append("sp-section");
      AdvObjectItem DV = B.Items.Add("", ComponentType.Collection, HtmlDivisionType.Horizontal);
      DV.Items = new AdvObjectItems();
      DV.AddAttribute(ItemAttribute.ItemCount, 4);
      DV.Class.Append("sp-c-3");
      // One button is defined as a template. Its name, action, title, image and Ultra attributes
      // are literal bracketed tokens, not values read here, and the action always ends with
      // StudioType=LowCode.
      AdvObjectItem BU = DV.Items.Add("[Name]", ComponentType.Table, HtmlButtonType.Effect);
      BU.Action = new ActionResult("[Action]?StudioType=LowCode");
      BU.Title = new AdvObjectPart("[Title]");
      BU.Image = User.CreateIcon(RunOption, "/object/[Image]");
      BU.Class.Append(PlatformClass.Field);
      BU.Class.Append("sp-btn-icon");
      BU.AddAttribute(ItemAttribute.UltraType, "[Ultra_Type]");
      BU.AddAttribute(ItemAttribute.UltraWidth, "[Ultra_Width]");
      BU.AddAttribute(ItemAttribute.UltraHeight, "[Ultra_Height]");
      return ElementCompiler.Compile(User, RunOption, O, RunOption.DrawOption, BaseDetail);
    } // using
  } // Show
} // class FormLowCodeActions
} // namespace ActionsFormLowCodeActions
