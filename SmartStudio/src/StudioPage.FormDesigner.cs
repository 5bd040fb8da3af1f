/*
 * Builds a three-column form-designer page and compiles it into the returned result. The left
 * column lists low-code components, the centre holds the refreshed design object with a toolbar of
 * its parts, and the right column holds an empty properties area. The program id comes from the
 * user unless the request parameters carry a parsable "ProgramId", and it only affects which
 * object parts fill the toolbar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security;
using System.Runtime;

internal static class StudioPage {
	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId) {
				int ProgramId = User.ProgramId;
        int ProgramSecond;
        // A "ProgramId" parameter that is present but not an integer is ignored, so the user's own
        // program id stays in effect.
        if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramSecond))
          ProgramId = ProgramSecond;      
		// The page item is disposed when the using block ends, which is after Compile has built
		// the result from it.
		using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Form)) {
			Page.Items = new AdvObjectItems();
			AdvObjectItem Toolbox = Page.Items.Add("Toolbox", ComponentType.Div);			
			Toolbox.AddAttribute(ItemAttribute.ClassName, "sp-c-2");
      Toolbox.Title = new AdvObjectPart("Toolbox");
      Toolbox.Items = new AdvObjectItems();
      AdvObjectItem ComponentList = Toolbox.Items.Add("List", ComponentType.ObjectProperty);
      ComponentList.Data = Elements.ToData(User, RunOption, new[] { ComponentCategory.LowCode });
      ComponentList.Items = new AdvObjectItems();
      // The children of this data-bound list, Icon and Label, use bracketed placeholders such as
      // [Name] and [Icon] in place of literal text.
      ComponentList.AddAttribute(ItemAttribute.Filter, "[Name]");
      AdvObjectItem Icon = ComponentList.Items.Add("Icon", ComponentType.Image);
      Icon.Image = User.CreateIcon(RunOption, "/object/[Icon]");
      Icon.Title = new AdvObjectPart("[Name]");
      AdvObjectItem Label = ComponentList.Items.Add("Label", ComponentType.Label);
      Label.Value = new ActionResult("[Name]");
      AdvObjectItem Body = Page.Items.Add("Body", ComponentType.Div);
      Body.AddAttribute(ItemAttribute.ClassName, "sp-c-8");
      Body.Title = new AdvObjectPart("Toolbox");
      Body.Value = DesignWebObject.Refresh(User, RunOption, BaseDetail, ObjectId);
      Body.Items = new AdvObjectItems();
      AdvObjectItem Designer = Body.Items.Add("Menu", ComponentType.ToolBar);
      Designer.Data = ObjectBase.ObjectParts(User, RunOption, ProgramId, ObjectId, StudioType.LowCode);
      Designer.Items = new AdvObjectItems();
      // The toolbar entries use placeholders from the object-part data in the same way: [Name],
      // [Action], [Title] and [Image].
      AdvObjectItem Action = Designer.Items.Add("[Name]", SystemElementType.Menu);
      Action.Action = new ActionResult("[Action]");
      Action.Title = new AdvObjectPart("[Title]");
      Action.Image = User.CreateIcon(RunOption, "/object/[Image]");
      Action.AddAttribute(ItemAttribute.IsVisible, "true");
      AdvObjectItem Properties = Page.Items.Add("Properties", ComponentType.Div);
      Properties.AddAttribute(ItemAttribute.ClassName, "sp-c-2");
      Properties.Title = new AdvObjectPart("Properties");
			return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
		}   				
	}

}
