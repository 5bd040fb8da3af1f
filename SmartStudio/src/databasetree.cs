/*
 * Serves the studio's database browser. Draw shows a tree of the user's app programs, and each
 * node requests the extend action for its ProgramId. Extend returns four folders: tables, views,
 * procedures and functions. Each folder is a Menu template that wraps its rows in [SECTION
 * NAME='…'] and [DATA] markers, and the DATA block is marked as a foreach loop. During Ultra
 * compilation, BaseOnDetail supplies each section's rows from the program's database query,
 * matched by the section name.
 */
using System;
using Smart;


internal static class DatabaseTree {

	/// <summary>
	/// This route prefix is used both to detect the action type and to build the tree's node URLs,
	/// so the two always agree.
	/// </summary>
	private static string BaseUrl = "/admin/studio/database/tree/";

	public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {

		// Only "extend" takes a different path. Any other value, empty included, falls through to
		// drawing the program tree.
		string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
		switch (ActionType) {
			case "extend": return DatabaseTree.Extend(User, RunOption, BaseDetail);
		}

		AdvObjectItem Tree = new AdvObjectItem("Tree", ComponentType.Tree, HtmlTreeType.Txt);
		Tree.Direction = HtmlDirection.Vertical;
		// Only programs picked by ProgramChoice.App are listed, and ProgramVisible.Both is passed
		// as the visibility filter.
		Tree.Data = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.App, ProgramVisible.Both);
		// These three attributes name the data columns that give each node its label, its id and
		// its icon.
		Tree.AddAttribute(ItemAttribute.Title, "ProgramTitle");
		Tree.AddAttribute(ItemAttribute.Id, "ProgramId");
		Tree.AddAttribute(ItemAttribute.Icon, "ProgramIcon");
		// The ! only silences the nullable warning. No null check is made on the URL.
		Tree.AddAttribute(ItemAttribute.Action, User.GetUrl(RunOption, BaseUrl, "/extend/?ProgramId=[ProgramId]")!);
		Tree.AddAttribute(ItemAttribute.Target, "DataBaseResult");
		// Clicking a node loads the extend result into the DataBaseResult element.
		Tree.AddAttribute(ItemAttribute.Type, Ultra_Type.Refresh);
		return ElementCompiler.Compile(User, RunOption, Tree, RunOption.DrawOption, BaseDetail.GetList());

	}

	public static ActionResult Extend(AdvUser User, RunOption RunOption, Parameters BaseDetail) {

		int ProgramId = ((ProgramInfo)User.Program(RunOption)).ProgramId;

		using (HtmlTagMeta ReturnValue = new HtmlTagMeta("")) {
			// Each Name becomes a section name, and BaseOnDetail matches it after ToLower. For
			// example, "Procedures" reaches the "procedures" case. Renaming a Name means renaming
			// its case label too.
			ReturnValue.Add(DatabaseTree.Menu("Tables", "Tables"));
			ReturnValue.Add(DatabaseTree.Menu("Views", "Views"));
			ReturnValue.Add(DatabaseTree.Menu("Store Procedures", "Procedures"));
			ReturnValue.Add(DatabaseTree.Menu("Functions", "Functions"));

			using (Ultra UltraSection = new Ultra(ReturnValue.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()), null, 1, 1, 0, 0)) {
				// The handler must be set before CompileUltra runs, because the sections are
				// compiled inside that call.
				UltraSection.OnDetail = DatabaseTree.BaseOnDetail;
				return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, UltraSection, new AdvData(), null, BaseDetail.GetList()));
			}
		}
	}

	/// <summary>
	/// Builds one folder entry: an li with a folder icon and a label, then a text wrapper. The
	/// wrapper holds, in this order, the section opening marker, a nested ul, the DATA block and
	/// the two closing markers. The order of the Add calls is the order of the output, so the
	/// closers must be added last.
	/// </summary>
	public static HtmlTag Menu(string Title, string Name) {

		HtmlTag Popup = new HtmlTag("", "li", "");
		Popup.AddAttribute("ultra-role", "popup");
		Popup.Class.Append("sp-tree-item");
		
		HtmlTagImg PopupIcon = Popup.AddImage("");
		PopupIcon.Class.Append("sp-tree-icon");
		PopupIcon.Source = "/plugins/smartstudio/files/images/folder.png";
		PopupIcon.AddAttribute("ultra-role", "tree-collection");	

		HtmlTag LabelTitle = Popup.Add("", "label");
		LabelTitle.InnerHtml = new ActionResult(Title);	

		HtmlTagMeta _section_ = Popup.AddText("");
		// Name is placed between single quotes as the section name that BaseOnDetail switches on.
		HtmlTagMeta SectionName = _section_.AddText($"[SECTION NAME='{Name}']");	
		
		HtmlTag SectionPopup = _section_.Add("", "ul");
		SectionPopup.Class.Append("sp-tree-nested");
		SectionPopup.Class.Append("sp-tree-folder");
	
		//for foreach loop		
		HtmlTagMeta __data__ = _section_.AddText("");
		HtmlTagMeta data_ = __data__.AddText("[DATA]");
		
		// The table-level parts that follow are added to the DATA block, which is the part the
		// foreach comment marks as repeated.
		HtmlTag ItemTable = __data__.Add("", "li");
		ItemTable.AddAttribute("ultra-role", "popup");
		ItemTable.Class.Append("sp-tree-item");

		HtmlTagImg IconExpand = ItemTable.AddImage("");
		IconExpand.Class.Append("sp-tree-icon");
		IconExpand.Source = "/plugins/smartstudio/files/images/plus.png";
		IconExpand.AddAttribute("ultra-role", "tree-collection");
		// The expand icon requests table detail and writes it into the element whose Id is set
		// further down. The ultra-target here and ContainerTabs.Id must read exactly the same:
		// with dbo and Users in the tokens, both read Tabledbo.Users.
		IconExpand.AddAttribute("ultra-action", "/admin/studio/database/detail/?ProgramId=[ProgramId]&table=[schema].[name]");
		IconExpand.AddAttribute("ultra-target", "Table[schema].[name]");
		IconExpand.AddAttribute("ultra-type", "refresh");

		HtmlTagImg IconTable = ItemTable.AddImage("");
		IconTable.Class.Append("sp-tree-icon");
		IconTable.Source = "/plugins/smartstudio/files/images/table.png";
		IconTable.AddAttribute("ultra-role", "tree-collection");
		
		HtmlTag LabelName = ItemTable.Add("", "label");
		LabelName.InnerHtml = new ActionResult("[schema].[name]");	

		HtmlTag ContainerTabs = ItemTable.Add("", "div");
		ContainerTabs.Id = "Table[schema].[name]";
		ContainerTabs.Class.Append("sp-tree-nested");

		// The ul starts with the hidden popup class. Every entry below follows one pattern: a
		// /admin/studio/database/tab/ action carrying ProgramId and Table, the DataBaseResult
		// target, the refresh type, and a [language.X] label token.
		HtmlTag Tabs = ItemTable.Add("", "ul");
		Tabs.Class.Append("sp-popup-menu sp-popup-hidden");
	
		HtmlTag TabShowData = Tabs.Add("", "li");
		TabShowData.AddAttribute("ultra-action", "/admin/studio/database/tab/show/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabShowData.AddAttribute("ultra-target", "DataBaseResult");
		TabShowData.AddAttribute("ultra-type", "refresh");
		TabShowData.InnerHtml = new ActionResult("[language.Show]");
		TabShowData.Class.Append("sp-popup-item");
	
		HtmlTag TabInfoData = Tabs.Add("", "li");
		TabInfoData.AddAttribute("ultra-action", "/admin/studio/database/tab/infotable/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabInfoData.AddAttribute("ultra-target", "DataBaseResult");
		TabInfoData.AddAttribute("ultra-type", "refresh");
		TabInfoData.InnerHtml = new ActionResult("[language.Info]");
		TabInfoData.Class.Append("sp-popup-item");
	
		HtmlTag TabEdit = Tabs.Add("", "li");
		TabEdit.AddAttribute("ultra-action", "/admin/studio/database/tab/Edit/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabEdit.AddAttribute("ultra-target", "DataBaseResult");
		TabEdit.AddAttribute("ultra-type", "refresh");
		TabEdit.InnerHtml = new ActionResult("[language.Edit]");
		TabEdit.Class.Append("sp-popup-item");
	
		HtmlTag TabScriptEditor = Tabs.Add("", "li");
		TabScriptEditor.AddAttribute("ultra-action", "/admin/studio/database/tab/Design/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabScriptEditor.AddAttribute("ultra-target", "DataBaseResult");
		TabScriptEditor.AddAttribute("ultra-type", "refresh");
		TabScriptEditor.InnerHtml = new ActionResult("[language.Design]");
		TabScriptEditor.Class.Append("sp-popup-item");
	
		HtmlTag TabTemplateTable = Tabs.Add("", "li");
		TabTemplateTable.AddAttribute("ultra-action", "/admin/studio/database/tab/Template/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabTemplateTable.AddAttribute("ultra-target", "DataBaseResult");
		TabTemplateTable.AddAttribute("ultra-type", "refresh");
		TabTemplateTable.InnerHtml = new ActionResult("[language.Template]");
		TabTemplateTable.Class.Append("sp-popup-item");
	
		HtmlTag TabExportTable = Tabs.Add("", "li");
		TabExportTable.AddAttribute("ultra-action", "/admin/studio/database/tab/exporttable/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabExportTable.AddAttribute("ultra-target", "DataBaseResult");
		TabExportTable.AddAttribute("ultra-type", "refresh");
		TabExportTable.InnerHtml = new ActionResult("[language.Export]");
		TabExportTable.Class.Append("sp-popup-item");
									
		HtmlTag TabDocument = Tabs.Add("", "li");
		TabDocument.AddAttribute("ultra-action", "/admin/studio/database/tab/Document/edit/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabDocument.AddAttribute("ultra-target", "DataBaseResult");
		TabDocument.AddAttribute("ultra-type", "refresh");
		TabDocument.InnerHtml = new ActionResult("[language.Document]");
		TabDocument.Class.Append("sp-popup-item");
	
		HtmlTag TabRenameData = Tabs.Add("", "li");
		TabRenameData.AddAttribute("ultra-action", "/admin/studio/database/tab/Rename/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabRenameData.AddAttribute("ultra-target", "DataBaseResult");
		TabRenameData.AddAttribute("ultra-type", "refresh");
		TabRenameData.InnerHtml = new ActionResult("[language.Rename]");
		TabRenameData.Class.Append("sp-popup-item");
	
		HtmlTag TabDeleteData = Tabs.Add("", "li");
		TabDeleteData.AddAttribute("ultra-action", "/admin/studio/database/tab/Delete/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabDeleteData.AddAttribute("ultra-target", "DataBaseResult");
		TabDeleteData.AddAttribute("ultra-type", "refresh");
		TabDeleteData.InnerHtml = new ActionResult("[language.Delete]");
		TabDeleteData.Class.Append("sp-popup-item");
	
		HtmlTag TabDependsData = Tabs.Add("", "li");
		TabDependsData.AddAttribute("ultra-action", "/admin/studio/database/tab/Depends/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabDependsData.AddAttribute("ultra-target", "DataBaseResult");
		TabDependsData.AddAttribute("ultra-type", "refresh");
		TabDependsData.InnerHtml = new ActionResult("[language.Depends]");
		TabDependsData.Class.Append("sp-popup-item");
	
		// Despite its name, this entry is the Index tab.
		HtmlTag TabData3 = Tabs.Add("", "li");
		TabData3.AddAttribute("ultra-action", "/admin/studio/database/tab/Index/?ProgramId=[ProgramId]&Table=[schema].[name]");
		TabData3.AddAttribute("ultra-target", "DataBaseResult");
		TabData3.AddAttribute("ultra-type", "refresh");
		TabData3.InnerHtml = new ActionResult("[language.Index]");
		TabData3.Class.Append("sp-popup-item");
		//end of foreach loop
		HtmlTagMeta data_S = _section_.AddText("[/DATA]");
		HtmlTagMeta section_S = _section_.AddText("[/SECTION]");	

		return Popup;

	}

	/// <summary>
	/// Returns the rows for one Ultra section by matching its lowercased name. Unknown names, a
	/// null query result and a missing Table all end in null.
	/// </summary>
	public static AdvData BaseOnDetail(AdvUser User, RunOption RunOption, Ultra UltraSection, AdvDataRow Detail, JsonList BaseDetail) {

		ProgramBase program = User.Program(RunOption);
			
		int ProgramId = User.Program(RunOption)!.ProgramId;
		// TryParse sets ProgramId to 0 when the value is not an integer, for example "abc".
		if (!BaseDetail.IsNullOrEmpty("ProgramId")) int.TryParse(BaseDetail["ProgramId"]!.ToString(), out ProgramId);
		
		// The using disposes SqlOption on every exit, including the early returns inside the
		// switch.
		using (SqlOption SqlOption = new SqlOption(SqlSource.Database)) {
			// The query option takes its id from program, the same object whose Query runs below.
			SqlOption.ProgramId = program.ProgramId;
			
			switch(UltraSection.Name.ToLower()) {
				
				case "tables":
					BaseModels Tables = program.Query(User, RunOption).Tables(User, RunOption, SqlOption, "", "");
					if (Tables != null) return Tables.ToData(User, RunOption);
					break;
							
				case "views":
					BaseModels Views = program.Query(User, RunOption).Views(User, RunOption, SqlOption, "", "");
					if (Views != null) return Views.ToData(User, RunOption);
					break;
							
				case "procedures":
					BaseModels Procedures = program.Query(User, RunOption).Procedures(User, RunOption, SqlOption, "", "");
					if (Procedures != null) return Procedures.ToData(User, RunOption);
					break;
							
				case "functions":
					BaseModels Functions = program.Query(User, RunOption).Functions(User, RunOption, SqlOption, "", "");
					if (Functions != null) return Functions.ToData(User, RunOption);
					break;
							
				// Fields and indexes need a Table entry in BaseDetail. Without one the case breaks
				// and null is returned. None of Menu's four section names reaches these two cases.
				case "fields":
					if (!BaseDetail.IsNullOrEmpty("Table")) {
						BaseModelItems Fields = program.Query(User, RunOption).Fields(User, RunOption, SqlOption, "", BaseDetail["Table"]!.ToString());
						if (Fields != null) return Fields.ToData(User, RunOption);
					}
					break;
					
				case "indexes":
					if (!BaseDetail.IsNullOrEmpty("Table")) {
						BaseModelItems Indexes = program.Query(User, RunOption).Indexes(User, RunOption, SqlOption, "", BaseDetail["Table"]!.ToString());
						if (Indexes != null) return Indexes.ToData(User, RunOption);
					}
					break;
					
				default:
					break;
			}
		}
		
		// Reached when no case returned data.
		return null;
	}
}
