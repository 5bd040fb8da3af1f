/*
 * Builds the edit form for one ProgramModel as an element tree and compiles it into the page
 * result. A Page division holds a form that posts to BaseUrl. The form carries the model's two ids
 * as hidden fields, a type select and text fields for the model's other values. It also holds a
 * generator button nested under ModelCode, Save and Refresh buttons, and an empty divObjectFilter
 * division that both buttons write into. The whole tree lives in one using block, so it is
 * disposed only after compilation has returned.
 */
using System;
using Smart;
using Microsoft.Data.SqlClient;


internal static class FormModel {

	/// <summary>
	/// Model must not be null, since its members are read straight into the field values with no
	/// checks.
	/// </summary>
	public static ActionResult Show(AdvUser User, RunOption RunOption, string BaseUrl, ProgramModel Model) {

		using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division)) {
			Page.Items = new AdvObjectItems();

			AdvObjectItem FormItem = Page.Items.Add("Form", ComponentType.Form);
			FormItem.Items = new AdvObjectItems();
			FormItem.Action = new ActionResult(BaseUrl);
			FormItem.Class.Append(PlatformClass.Form);

			// The hidden ids go back with the form on submit, so the saved record is the one that
			// was shown.
			AdvObjectItem ProgramModelIdItem = FormItem.Items.Add("ProgramModelId", ComponentType.Hidden);
			ProgramModelIdItem.Value = new ActionResult(Model.ProgramModelId.ToString());

			AdvObjectItem ProgramIdItem = FormItem.Items.Add("ProgramId", ComponentType.Hidden);
			ProgramIdItem.Value = new ActionResult(Model.ProgramId.ToString());

			AdvObjectItem ModelTypeIdItem = FormItem.Items.Add("ModelTypeId", ComponentType.Select);
			// The select's value is the enum's underlying integer as text: a ModelType whose
			// underlying value is 2 is sent as "2", not as its name.
			ModelTypeIdItem.Value = new ActionResult(((int)Model.ModelType).ToString());
			ModelTypeIdItem.Data = Code.ToData(User, RunOption, typeof(DataModelType));
			ModelTypeIdItem.Title = new AdvObjectPart(User.Title(Titles.ModelType));
			// Every visible field gets the same Column value of 6.
			ModelTypeIdItem.AddAttribute(ItemAttribute.Column, 6);

			AdvObjectItem ModelCodeItem = FormItem.Items.Add("ModelCode", ComponentType.Text);
			ModelCodeItem.Title = new AdvObjectPart(User.Title(Titles.ModelCode));
			ModelCodeItem.Value = new ActionResult(Model.ModelCode);
			ModelCodeItem.AddAttribute(ItemAttribute.Column, 6);
			// ModelCode gets its own child list only so the CodeGen button can sit inside it.
			ModelCodeItem.Items = new AdvObjectItems();

			AdvObjectItem CodeGenItem = ModelCodeItem.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Button);
			CodeGenItem.Title = new AdvObjectPart("...");
			CodeGenItem.Action = new ActionResult("/platform/guid/?result=ModelCode");
			CodeGenItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Replace);
			// The button's Target names the ModelCode item, and its query string also says
			// result=ModelCode. Renaming the field means changing both.
			CodeGenItem.AddAttribute(ItemAttribute.Target, "ModelCode");

			AdvObjectItem ModelSchemaItem = FormItem.Items.Add("ModelSchema", ComponentType.Text);
			ModelSchemaItem.Title = new AdvObjectPart(User.Title(Titles.ModelSchema));
			ModelSchemaItem.Value = new ActionResult(Model.ModelSchema);
			ModelSchemaItem.AddAttribute(ItemAttribute.Column, 6);

			AdvObjectItem ModelNameItem = FormItem.Items.Add("ModelName", ComponentType.Text);
			ModelNameItem.Title = new AdvObjectPart(User.Title(Titles.ModelName));
			ModelNameItem.Value = new ActionResult(Model.ModelName);
			ModelNameItem.AddAttribute(ItemAttribute.Column, 6);

			AdvObjectItem ModelTitleItem = FormItem.Items.Add("ModelTitle", ComponentType.Text);
			ModelTitleItem.Title = new AdvObjectPart(User.Title(Titles.ModelTitle));
			ModelTitleItem.Value = new ActionResult(Model.ModelTitle);
			ModelTitleItem.AddAttribute(ItemAttribute.Column, 6);

			AdvObjectItem ModelTopItem = FormItem.Items.Add("ModelTop", ComponentType.Text);
			ModelTopItem.Title = new AdvObjectPart(User.Title(Titles.ModelTop));
			// ModelTop and ModelLeft are numbers shown through ToString in the current culture, so
			// they arrive as plain text fields.
			ModelTopItem.Value = new ActionResult(Model.ModelTop.ToString());
			ModelTopItem.AddAttribute(ItemAttribute.Column, 6);

			AdvObjectItem ModelLeftItem = FormItem.Items.Add("ModelLeft", ComponentType.Text);
			ModelLeftItem.Title = new AdvObjectPart(User.Title(Titles.ModelLeft));
			ModelLeftItem.Value = new ActionResult(Model.ModelLeft.ToString());
			ModelLeftItem.AddAttribute(ItemAttribute.Column, 6);

			// Save is the only submit-type button, so it is the one that sends the form. Its
			// response replaces divObjectFilter rather than the whole page.
			AdvObjectItem SaveItem = FormItem.Items.Add("save", ComponentType.Button, HtmlButtonType.Submit);
			SaveItem.Title = new AdvObjectPart(User.Title(Titles.Save));
			SaveItem.Action = new ActionResult("/save/");
			SaveItem.Class.Append(PlatformClass.Button);
			SaveItem.Class.Append("sp-btn-save");
			SaveItem.AddAttribute(ItemAttribute.Target, "divObjectFilter");
			SaveItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Replace);

			AdvObjectItem RefreshItem = FormItem.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Button);
			RefreshItem.Title = new AdvObjectPart(User.Title(Titles.Refresh));
			// Unlike Save, Refresh is a plain button whose URL comes from User.CreateUrl. The
			// [ObjectId] token is kept in that template as written.
			RefreshItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ObjectId=[ObjectId]");
			RefreshItem.Class.Append(PlatformClass.Button);
			RefreshItem.Class.Append("sp-btn-refresh");
			RefreshItem.AddAttribute(ItemAttribute.Target, "divObjectFilter");
			RefreshItem.AddAttribute(ItemAttribute.Type, Ultra_Type.Replace);

			// Added last and left empty. Its name must stay divObjectFilter because both Save and
			// Refresh target it.
			FormItem.Items.Add("divObjectFilter", ComponentType.Division, HtmlDivisionType.Container);

			// Compile runs inside the using block, so Page is still alive while it is read and is
			// disposed afterwards.
			return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonArray());
		}
	}
}
