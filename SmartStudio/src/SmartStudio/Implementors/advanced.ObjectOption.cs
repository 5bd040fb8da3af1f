/*
 * Builds the editing form for one object option's script and compiles it into the response. A
 * single disposable root holds two rows: a header row with Select, Code and Templates labels, and
 * a row with a hidden wizard panel and a body that holds the code editor. The header items point
 * at the lower row by id: Select opens the wizard panel "divScriptWizard", and Templates fills the
 * editor "OptionValue". When an existing option id is given, its stored value is loaded into the
 * editor before compiling. If that row is missing, a warning notice is returned instead of the
 * form.
 */
using SmartPlatform;
using SmartPlatform.Object;
using System;
using System.Linq;

	class FormObjectOptionItem
	{
	}

	class FormObjectOptionScript{
		/// <summary>
		/// An ObjectOptionId of -1 means a new option, so the editor is left empty and no query
		/// runs. Any other id must match a row that is not deleted, or the method returns a notice
		/// instead of the form.
		/// </summary>
		public static ActionResult Draw( AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectOptionId)
		 {
			// The whole tree hangs under this root and is compiled inside the using block, so the
			// compiled result is produced before the root is disposed.
			using (AdvObjectItem BaseObject = new AdvObjectItem("Page", ComponentType.ObjectPage, HtmlDivisionType.Div))
			{
				BaseObject.Items = new AdvObjectItems();


                AdvObjectItem Wizard = BaseObject.Items.AddByDivision("Wizard", ComponentType.ObjectPage, "sp-c-12");
				Wizard.Items = new AdvObjectItems();
                Wizard.AddAttribute(ItemAttribute.OptionLabel, HtmlDivisionType.Div);

				// The OptionRow attribute names "divScriptWizard", which is the id of the wizard
				// panel added to the second row, so this header item is tied to that panel.
				AdvObjectItem Select = Wizard.Items.AddByDivision("Wizard", ComponentType.None, "sp-c-4 sp-left");
                Select.Value = new ActionResult(User.Title(Titles.Select));
                Select.Title = new AdvObjectPart(User.Title(Titles.Select));
				Select.AddAttribute(ItemAttribute.ToolTip, Ultra_Role.Help);
				Select.AddAttribute(ItemAttribute.OptionRow, "divScriptWizard");
				
				AdvObjectItem Value = Wizard.Items.AddByDivision("Value", ComponentType.None, "sp-c-4 sp-center");
                Value.Value = new ActionResult(User.Title(Titles.Code));
                Value.Title = new AdvObjectPart(User.Title(Titles.Code));

				// Opens the page under /admin/object/template/, the base path that
				// ManageObjectTemplate.Template dispatches on, as a popup sized 0.8 by 0.8. Fill
				// names "OptionValue", the id given to the editor below, as the target.
				AdvObjectItem Template = Wizard.Items.AddByDivision("WizardTemplate", ComponentType.None, "sp-c-4 sp-right");
                Template.Value = new ActionResult(User.Title(Titles.Templates));
                Template.Title = new AdvObjectPart(User.Title(Titles.Templates));
				Template.AddAttribute(ItemAttribute.Action, User.CreateUrl(RunOption, "/admin/object/template/"));
				Template.AddAttribute(ItemAttribute.Fill, "OptionValue");
				Template.AddAttribute(ItemAttribute.Role, Ultra_Type.PopUp);
				Template.AddAttribute(ItemAttribute.Width, 0.8);
				Template.AddAttribute(ItemAttribute.Height, 0.8);

				AdvObjectItem OptionRow = BaseObject.Items.AddByDivision("OptionRow", ComponentType.ObjectPage, "sp-c-12");
				OptionRow.Items = new AdvObjectItems();
                OptionRow.AddAttribute(ItemAttribute.OptionLabel, HtmlDivisionType.Div);
				OptionRow.ItemIsCompiled = false;

				AdvObjectItem WizardDiv = OptionRow.Items.Add("divScriptWizard", ComponentType.ObjectPage, HtmlDivisionType.Div);
				// The wizard panel's content comes from BaseStudio.ShowWizard, built from the same
				// request parameters.
				WizardDiv.Value = BaseStudio.ShowWizard(User, RunOption, BaseDetail.GetList());
				WizardDiv.Class.Append("sp-c-2 sp-none");
				WizardDiv.ItemIsCompiled = false;
				AdvObjectItem BodyDiv = OptionRow.Items.Add("divScriptBody", ComponentType.ObjectPage, HtmlDivisionType.Div);
				BodyDiv.Class.Append("sp-auto sp-border");
                
				BodyDiv.Items = new AdvObjectItems();
				AdvObjectItem valTemplateHTML;
				// Business is checked for null first, so HtmlEditor is only read when a business
				// exists. Either branch names the item "OptionValue", so the Templates Fill target
				// works with both the rich editor and the plain textarea.
				if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
					valTemplateHTML = BodyDiv.Items.Add("OptionValue", ComponentType.RichEditBox, HtmlEditorType.jQuery);
				else
					valTemplateHTML = BodyDiv.Items.Add("OptionValue", ComponentType.TextArea);
				valTemplateHTML.Title = new AdvObjectPart(User.Title(Titles.Code));
				valTemplateHTML.ItemIsCompiled = false;
				valTemplateHTML.Class.Append("sp-ht-3");
				valTemplateHTML.Class.Append("sp-html");

				if (ObjectOptionId != -1)
				{
					// Reads at most one row, matching the id and Deleted=0, from the base SQL
					// source.
					using (SqlOption Option = new SqlOption(SqlSource.BaseSQL))
					using (JsonList Objects = Application.Query.ExecSQL(User, RunOption, Option, "Select top 1 * from ObjectOptions where (ObjectOptionId=" + ObjectOptionId.ToString() + ")and(Deleted=0)").ToDetailByRead())
					{
						// With no matching row the form is dropped and a NoRowMatch warning notice
						// is returned in its place.
						if (Objects.Count > 0)
							valTemplateHTML.Value = new ActionResult(Objects["OptionValue"].ToString());
						else
							return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.NoRowMatch),User.Message(Messages.NoRowToShow),"");

					}
				}

				// Compiles the whole tree with the draw option and request parameters. This is the
				// only normal return.
				return ElementCompiler.Compile(User, RunOption, BaseObject, RunOption.DrawOption, BaseDetail.GetList());
			}
		}
	}
