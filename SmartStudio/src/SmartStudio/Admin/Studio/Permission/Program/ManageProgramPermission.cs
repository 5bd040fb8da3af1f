/*
 * Serves the admin studio pages that manage the permissions of one program. Draw settles which
 * program is meant, reads an action name from the request and hands off to a private handler.
 * Those handlers render a landing page, a grid, insert, edit and delete forms, a rule switch
 * group, an analysis grid, an attach form, JSON search results, JSON exports or an insert script.
 * The set, item and constitution actions go to other classes. Pages are trees of AdvObjectItem
 * compiled by ElementCompiler and wrapped by UltraPage.ShowPage with a Back link. Save and delete
 * reply with JavaScript notices and refresh the permission data of the user's current program.
 */
using System;


  /// <summary>
  /// Stateless apart from the static BaseUrl field at the end, which every handler uses both for
  /// routing and for building links.
  /// </summary>
  public static class ManageProgramPermission
   {
     /// <summary>
     /// Entry point for every request under BaseUrl. Draw resolves the program first, so every
     /// action, including save, setting, rule and select, fails with RecordNotFound when no program
     /// matches, even though those handlers never receive SelectProgram.
     /// </summary>
     public static ActionResult Draw(AdvUser User, RunOption RunOption,Parameters BaseDetail)
      {
       // Starts from the user's current program. A request value replaces it only when it parses
       // as an integer: "12" selects program 12, while "abc" or a missing value keeps the current
       // one. The failed TryParse leaves ProgramId untouched because the assignment sits inside
       // the if.
       int ProgramId = User.Program(RunOption).ProgramId;
       if ((BaseDetail["ProgramId"] != null)&& (int.TryParse(BaseDetail["ProgramId"].ToString(), out int ParamProgramId)))
        ProgramId = ParamProgramId;
       // Looks the chosen id up again for this user. A null result means that program is not
       // reachable, and the request stops here.
       ProgramBase SelectProgram = User.Program(RunOption,ProgramId);
       if (SelectProgram == null)
        return UltraPage.ShowNote(User,RunOption,ResultType.Error,User.Title(Titles.Permission),User.Message(Messages.RecordNotFound));
       // The action name comes from Code.GetActionType, which is given the request list and
       // BaseUrl. The empty string means no action, which renders the landing page. These cases
       // need no permission id. "set", "item" and "constitution" hand the whole request to their
       // own Draw methods.
       switch (Code.GetActionType(User,RunOption, BaseDetail.GetList(),BaseUrl))
        {
         case "": return Show(User, RunOption, BaseDetail, SelectProgram);
         case "list": return PermissionSearch(User, RunOption, BaseDetail, SelectProgram);
         case "insert": return EnterPermission(User, RunOption, BaseDetail, SelectProgram);
         case "save": return SavePermission(User, RunOption, BaseDetail);
         case "setting": return SettingPermission(User, RunOption, BaseDetail);
         case "rule": return ShowRule(User, RunOption, BaseDetail);
         case "analyze": return ShowAnalyze(User, RunOption, BaseDetail, SelectProgram);
         case "attach": return AttachPermission(User, RunOption, BaseDetail, SelectProgram);
         case "select": return SelectPermission(User, RunOption, BaseDetail);
         // ExportAll gets the resolved integer ProgramId rather than the program object, so the
         // request override from above applies here too.
         case "exportall": return ExportAll(User, RunOption, BaseDetail, ProgramId);
         case "set": return ManageProgramPermissionSet.Draw(User, RunOption, BaseDetail);
         case "item":return ManageProgramPermissionItem.Draw(User, RunOption, BaseDetail);
         case "constitution":return ManageProgramConstitution.Draw(User, RunOption, BaseDetail);
        }
       // Reached only when the action matched none of the cases above. These four actions need
       // ProgramPermissionId to be present and to parse as an integer. If it is missing or not
       // numeric, the request falls through to the warning at the end.
       if ((!BaseDetail.IsNullOrEmpty("ProgramPermissionId"))&&(int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out int ProgramPermissionId)))
        {
         // The action name is computed a second time here. A valid id combined with an unknown
         // action gives the generic Error message, not the warning.
         switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(),BaseUrl))
          {
           case "edit": return EditPermission(User, RunOption, BaseDetail, SelectProgram, ProgramPermissionId);
           case "delete": return DeletePermission(User, RunOption, BaseDetail, ProgramPermissionId);
           case "export": return Export(User, RunOption, BaseDetail, ProgramPermissionId);
           case "script": return Script(User, RunOption, BaseDetail, ProgramPermissionId);
           default: return new ActionResult(User.Message(Messages.Error));
          }
        }
       // Final fallback for a missing or non-numeric ProgramPermissionId. Unlike the other
       // notices, it passes Titles.Access and Messages.InvalidRequest directly, with a
       // CheckParameters suggestion.
       return UltraPage.ShowNote(User,RunOption,ResultType.Warning,Titles.Access,Messages.InvalidRequest,new Enum[]{Suggestions.CheckParameters},"","");
      }

     /// <summary>
     /// Landing page. Under a genre card with the program title, it shows three labelled sections:
     /// list and insert, permission sets, and analysis. Each holds buttons whose URLs are BaseUrl
     /// plus the matching action segment that Draw routes.
     /// </summary>
     private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
      {
       using AdvObjectItem R=new("Page", ComponentType.DivBox);
        {
         R.Items = new AdvObjectItems();
         AdvObjectItem OGenre = R.Items.Add("Title",ComponentType.Card, HtmlCardType.Genre);
         OGenre.Items = new AdvObjectItems();
         AdvObjectItem OGenreTitle = OGenre.Items.Add("Title");
         OGenreTitle.Title = new AdvObjectPart(SelectProgram.ProgramTitle);
         AdvObjectItem OLabel = R.Items.Add("Split", LayoutElementType.Label);
         OLabel.Items = new AdvObjectItems();
         AdvObjectItem OLabelTitle = OLabel.Items.Add("Title");
         OLabelTitle.Title = new AdvObjectPart(User.Title( Titles.Permission));
         OLabelTitle.Value =new("Permission and Set Object Permission");
         AdvObjectItem OButtonsSetting = OLabel.Items.Add("Buttons", ComponentType.Buttons);
         OButtonsSetting.Items = new AdvObjectItems();
         AdvObjectItem OListSetting = OButtonsSetting.Items.Add("List", SystemElementType.Action);
         // "/List/" differs in case from the "list" case in Draw, so the routing relies on how
         // Code.GetActionType treats case.
         OListSetting.Action = User.CreateUrl(RunOption,BaseUrl, "/List/");
         OListSetting.Title = new AdvObjectPart(User.Title( Titles.List));
         OListSetting.Image = User.CreateIcon(RunOption,"/object/List.png");
         OListSetting.AddAttribute(ItemAttribute.Type, Ultra_Type.Design.ToString());
         OListSetting = OButtonsSetting.Items.Add("Insert", SystemElementType.Action);
         OListSetting.Action = User.CreateUrl(RunOption,BaseUrl, "/insert/");
         OListSetting.Title = new AdvObjectPart(User.Title( Titles.Insert));
         OListSetting.Image = User.CreateIcon(RunOption,"/object/Insert.png");
         OListSetting.AddAttribute(ItemAttribute.Type, Ultra_Type.Design.ToString());
         
        
        
         AdvObjectItem OLabelPermissionSet = R.Items.Add("Split", LayoutElementType.Label);
         OLabelPermissionSet.Items = new AdvObjectItems();
         AdvObjectItem OLabelPermissionSetTitle = OLabelPermissionSet.Items.Add("Title");
         OLabelPermissionSetTitle.Title = new AdvObjectPart(User.Title( Titles.PermissionSets));
         OLabelPermissionSetTitle.Value = new ActionResult("Permission Set");
         AdvObjectItem OButtonsPermissionSet = OLabelPermissionSet.Items.Add("Buttons", ComponentType.Buttons);
         OButtonsPermissionSet.Items = new AdvObjectItems();
         OListSetting = OButtonsPermissionSet.Items.Add("Set", SystemElementType.Action);
         OListSetting.Action = User.CreateUrl(RunOption,BaseUrl, "/set/");
         OListSetting.Title = new AdvObjectPart(User.Title( Titles.PermissionSets));
         OListSetting.Image = User.CreateIcon(RunOption,"/object/Set.png");
         OListSetting.AddAttribute(ItemAttribute.Type, Ultra_Type.Design.ToString());
         
         AdvObjectItem OLabelSpace = R.Items.Add("Split", LayoutElementType.Label);
         OLabelSpace.Items = new AdvObjectItems();
         AdvObjectItem OLabelTitleSpace = OLabelSpace.Items.Add("Title");
         OLabelTitleSpace.Title = new AdvObjectPart(User.Title( Titles.PermissionSets));
         OLabelTitleSpace.Value =new("Analyze Permission");
         AdvObjectItem OButtonsAnalyze = OLabelSpace.Items.Add("Buttons", ComponentType.Buttons);
         OButtonsAnalyze.Items = new AdvObjectItems();
         OListSetting = OButtonsAnalyze.Items.Add("analyze", SystemElementType.Action);
         OListSetting.Action = User.CreateUrl(RunOption,BaseUrl, "/analyze/");
         OListSetting.Title = new AdvObjectPart(User.Title( Titles.Analyze));
         OListSetting.Image = User.CreateIcon(RunOption,"/object/analyze.png");
         OListSetting.AddAttribute(ItemAttribute.Type, Ultra_Type.Design.ToString());


         using AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ActionList);
          {
           OLinks.Items = new AdvObjectItems();
           AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button,HtmlButtonType.Normal);
           // Back leads to the parent of BaseUrl, leaving the permission area, whereas the other
           // pages' Back links return to BaseUrl itself.
           OBack.Action =User.CreateUrl(RunOption,UltraUrl.ParentUrl(BaseUrl));
           OBack.Title= new AdvObjectPart(User.Title( Titles.Back));
           OBack.Image =  User.CreateIcon(RunOption,"/object/Back.png");
         
           // BaseUrl + "/setting/" is handed to ShowPage here; that segment is the one Draw routes
           // to SettingPermission.
           return UltraPage.ShowPage(User,RunOption,BaseUrl,User.Title(Titles.Permission),ElementCompiler.Compile(User,RunOption, R, RunOption.DrawOption, BaseDetail.GetList()),"Permission",BaseUrl+"/setting/","",OLinks,BaseDetail);
          }
        }
      }
     /// <summary>
     /// Lists every permission of the selected program in a grid. The grid is compiled into D
     /// inside the column scope, then wrapped in a page with Back and Insert links. An empty list
     /// still produces a full page whose body is the ListIsEmpty note.
     /// </summary>
     private static ActionResult PermissionSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
      {
       ActionResult D;
       using (AdvObjectItems OColumns = new AdvObjectItems())
        {
         AdvObjectItem OColumnRow = OColumns.Add("Row");
         OColumnRow.Title = new AdvObjectPart(User.Title(Titles.Row));
         // "[inc(_Index)]" is a template that the grid compiler expands per row, giving a running
         // row number rather than a data field.
         OColumnRow.Value = new ActionResult("[inc(_Index)]");
         OColumnRow.ItemMinWidth = 50;
         OColumnRow.ItemWidth = 35;
         OColumnRow.Class.Append(PlatformClass.Center);
         OColumnRow = OColumns.Add("PermissionActive",ComponentType.CheckBox);
         OColumnRow.Title = new AdvObjectPart(User.Title( Titles.Active));
         OColumnRow.ItemMinWidth = 50;
         OColumnRow.ItemWidth = 35;
         OColumnRow = OColumns.Add("PermissionName");
         OColumnRow.Title = new AdvObjectPart(User.Title( Titles.Name));
         OColumnRow.ItemMinWidth =100;
         OColumnRow.ItemWidth = 150;
         OColumnRow = OColumns.Add("PermissionTitle");
         OColumnRow.Title = new AdvObjectPart(User.Title( Titles.Title));
         OColumnRow.ItemMinWidth =100;
         OColumnRow.ItemWidth = 150;
         OColumnRow = OColumns.Add("PermissionNote");
         OColumnRow.Title = new AdvObjectPart(User.Title( Titles.Note));
         OColumnRow.ItemMinWidth =200;
         OColumnRow.ItemWidth = 250;
         OColumnRow = OColumns.Add("Detail", ComponentType.Button, HtmlButtonType.Normal);
         OColumnRow.ItemMinWidth = 35;
         OColumnRow.ItemWidth = 35;
         // Bracketed tokens such as [ProgramPermissionId] stay literal in the URL and are replaced
         // by each row's value when the grid renders. The Detail button therefore opens the item
         // page of that row's permission.
         OColumnRow.Action = User.CreateUrl(RunOption,BaseUrl, "/item/?ProgramPermissionId=[ProgramPermissionId]");
         OColumnRow.Title = new AdvObjectPart(User.Title( Titles.Detail));
         OColumnRow.Image = User.CreateIcon(RunOption,"/object/Detail.png");
         OColumnRow.AddAttribute(ItemAttribute.Type, Ultra_Type.Normal);
         OColumnRow.AddAttribute(ItemAttribute.Width, 0.8);
         OColumnRow.AddAttribute(ItemAttribute.Height ,0.8);
         
         OColumnRow = OColumns.Add("Edit", ComponentType.Button, HtmlButtonType.Normal);
         OColumnRow.ItemMinWidth = 35;
         OColumnRow.ItemWidth = 35;
         OColumnRow.Action = User.CreateUrl(RunOption,BaseUrl, "/edit/?ProgramPermissionId=[ProgramPermissionId]");
         OColumnRow.Title = new AdvObjectPart(User.Title( Titles.Edit));
         OColumnRow.Image = User.CreateIcon(RunOption,"/object/Edit.png");
         OColumnRow.AddAttribute(ItemAttribute.Type, Ultra_Type.Normal);
         OColumnRow.AddAttribute(ItemAttribute.Width, 0.8);
         OColumnRow.AddAttribute(ItemAttribute.Height ,0.8);
         // The Edit button is tied to the Edit access role through SetAccess, so whether it
         // appears depends on the user's rights. The delete button below is tied to HardDelete,
         // the same role DeletePermission checks on the server.
         OColumnRow.SetAccess(User,RunOption,AccessRole.Edit);
         
         // Column keys here are "Delete.png", "Export.png" and "Script.png" rather than plain
         // names. Only the Action URLs decide which handler each button reaches.
         OColumnRow = OColumns.Add("Delete.png", ComponentType.Button, HtmlButtonType.Normal);
         OColumnRow.ItemMinWidth = 35;
         OColumnRow.ItemWidth = 35;
         OColumnRow.Action = User.CreateUrl(RunOption,BaseUrl, "/delete/?ProgramPermissionId=[ProgramPermissionId]");
         OColumnRow.Title = new AdvObjectPart(User.Title( Titles.Delete));
         OColumnRow.Image = User.CreateIcon(RunOption,"/object/Delete.png");
         OColumnRow.AddAttribute(ItemAttribute.Type, Ultra_Type.Normal);
         OColumnRow.AddAttribute(ItemAttribute.Width, 0.8);
         OColumnRow.AddAttribute(ItemAttribute.Height ,0.8);
         OColumnRow.SetAccess(User,RunOption,AccessRole.HardDelete);

         OColumnRow = OColumns.Add("Export.png", ComponentType.Button, HtmlButtonType.Normal);
         OColumnRow.ItemMinWidth = 35;
         OColumnRow.ItemWidth = 35;
         OColumnRow.Action = User.CreateUrl(RunOption,BaseUrl, "/Export/?ProgramPermissionId=[ProgramPermissionId]");
         OColumnRow.Title = new AdvObjectPart(User.Title(Titles.Export));
         OColumnRow.Image = User.CreateIcon(RunOption, "/object/Export.png");
         OColumnRow.AddAttribute(ItemAttribute.Type, Ultra_Type.Normal);
         OColumnRow.AddAttribute(ItemAttribute.Width, 0.8);
         OColumnRow.AddAttribute(ItemAttribute.Height, 0.8);

         OColumnRow = OColumns.Add("Script.png", ComponentType.Button, HtmlButtonType.Normal);
         OColumnRow.ItemMinWidth = 35;
         OColumnRow.ItemWidth = 35;
         OColumnRow.Action = User.CreateUrl(RunOption,BaseUrl, "/Script/?ProgramPermissionId=[ProgramPermissionId]");
         OColumnRow.Title = new AdvObjectPart(User.Title(Titles.Script));
         OColumnRow.Image = User.CreateIcon(RunOption, "/object/Delete.png");
         OColumnRow.AddAttribute(ItemAttribute.Type, Ultra_Type.Normal);
         OColumnRow.AddAttribute(ItemAttribute.Width, 0.8);
         OColumnRow.AddAttribute(ItemAttribute.Height, 0.8);

         // Page defaults to 0. A missing or non-numeric value also yields 0, because TryParse
         // writes 0 on failure.
         int Page = 0;
         if (BaseDetail["Page"] != null) int.TryParse(BaseDetail["Page"].ToString(), out Page);
         using AdvData Result = ProgramPermissionHandler.Loads(User, RunOption, SelectProgram.ProgramId);
         if (!Result.Empty())
          { 
           using AdvObjectItem GridData = new("Grid", ComponentType.Grid);
            {
             // Drag-and-drop reordering raises an event posted to BaseUrl + "/List/", the same
             // list action that rendered this grid.
             GridData.AddAttribute(ItemAttribute.DragDrop,true);
             GridData.AddEvent(ItemEvent.DragDrop,BaseUrl+"/List/");
             GridData.AddAttribute(ItemAttribute.PageRows, Application.MaxRowCount);
             // Row numbering continues across pages. With MaxRowCount 50 and Page 3 the first row
             // is numbered after an offset of 100. Page 0 or 1 adds no offset.
             if (Page>1) GridData.AddAttribute(ItemAttribute.RowNumberStart,  Application.MaxRowCount*(Page - 1));
             // Clicking a row opens the same item URL as the Detail button.
             GridData.AddEvent(ItemEvent.Click,BaseUrl+"/item/?ProgramPermissionId=[ProgramPermissionId]");
             GridData.Items = OColumns;
             GridData.Data = Result;
             D=ElementCompiler.Compile(User,RunOption,GridData, RunOption.DrawOption,BaseDetail.GetList());
            }
          }
         else D = UltraPage.ShowNote(User,RunOption,ResultType.Error,User.Title(Titles.Permission),User.Message(Messages.ListIsEmpty));
        }

       using AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ActionList);       {
         OLinks.Items = new AdvObjectItems();
         AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button,HtmlButtonType.Normal);
         OBack.Action = new ActionResult(BaseUrl);
         OBack.Title= new AdvObjectPart(User.Title( Titles.Back));
         OBack.Image =User.CreateIcon(RunOption,"/object/Back.png");
         OBack=OLinks.Items.Add("Insert", ComponentType.Button,HtmlButtonType.Normal);
         OBack.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
         OBack.Title= new AdvObjectPart(User.Title( Titles.Insert));
         OBack.Image =User.CreateIcon(RunOption,"/object/Insert.png");
         OBack.AddAttribute(ItemAttribute.Type, Ultra_Type.Normal);
         OBack.AddAttribute(ItemAttribute.Width, 0.8);
         OBack.AddAttribute(ItemAttribute.Height ,0.8);
         return UltraPage.ShowPage(User,RunOption,BaseUrl+"/list/",User.Title(Titles.Permission),D,"Permission","","",OLinks,BaseDetail);
        }
      }
     /// <summary>
     /// Renders the shared settings page registered under the key "Access" through
     /// Application.SettingPages, framed with a Back link to BaseUrl. This is the target of the
     /// "/setting/" link passed in Show.
     /// </summary>
     public static ActionResult SettingPermission(AdvUser User, RunOption RunOption, Parameters BaseDetail)
      {
       ActionResult ADesign=Application.SettingPages.ShowPage(User,RunOption,BaseDetail,"Access");
       using AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ActionList);
        {
         OLinks.Items = new AdvObjectItems();
         AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button,HtmlButtonType.Normal);
         OBack.Action = new ActionResult(BaseUrl);
         OBack.Title= new AdvObjectPart(User.Title( Titles.Back));
         OBack.Image =  User.CreateIcon(RunOption,"/object/Back.png");
         return UltraPage.ShowPage(User,RunOption,BaseUrl+"/setting/",User.Title(Titles.Access),ADesign,"","","",OLinks,BaseDetail);
        }
      }
     /// <summary>
     /// Builds the insert/edit form shared by EnterPermission and EditPermission. Every field takes
     /// its initial value from BaseDetail. For insert these are the request values; for edit they
     /// are the stored record turned into Parameters. Fields that are absent are left blank or
     /// given the defaults below.
     /// </summary>
     private static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail ,ProgramBase SelectProgram)
      {
       using AdvObjectItem OBase = new AdvObjectItem("Page", ComponentType.DivBox);
        {
         OBase.Items = new AdvObjectItems();
         AdvObjectItem OForm = OBase.Items.Add("Form", ComponentType.Form);
         OForm.Items = new AdvObjectItems();
         OForm.Action = new ActionResult(BaseUrl);
         OForm.Class.Append(PlatformClass.Animation__FadeIn);
         AdvObjectItem OElement = OForm.Items.Add("ProgramPermissionId", ComponentType.HiddenField);
         // Empty on insert. On edit it carries the record id back to the save action, which
         // requires the parameter either way.
         if (BaseDetail["ProgramPermissionId"] != null) OElement.Value = new ActionResult(BaseDetail["ProgramPermissionId"].ToString());
         OElement = OForm.Items.Add("ProgramId", ComponentType.HiddenField);
         OElement.ItemIsRequired = true;
         // ProgramId falls back to the selected program, so a new permission is attached to the
         // program Draw resolved.
         if (BaseDetail["ProgramId"] != null) OElement.Value = new(BaseDetail["ProgramId"].ToString());
         else OElement.Value = new(SelectProgram.ProgramId.ToString());
         OElement = OForm.Items.Add("PermissionSetId", ComponentType.DropDownList);
         OElement.Title = new AdvObjectPart(User.Title( Titles.PermissionSets));
         OElement.ItemIsRequired = true;
         if (BaseDetail["PermissionSetId"] != null) OElement.Value = new(BaseDetail["PermissionSetId"].ToString());
         // The SqlOption scope covers only the next statement, so only the permission-set lookup
         // runs against the Base source.
         using (new SqlOption(SqlSource.Base))
          OElement.Data = ProgramPermissionSetHandler.Loads(User,RunOption,SelectProgram.ProgramId);
         // The options use ProgramPermissionSetId as the key and SetTitle as the label, but the
         // field posts under the name PermissionSetId.
         OElement.AddAttribute(ItemAttribute.OptionKey, "ProgramPermissionSetId");
         OElement.AddAttribute(ItemAttribute.OptionValue, "SetTitle");
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("PermissionActive", ComponentType.CheckBox);
         OElement.Title = new AdvObjectPart(User.Title( Titles.Active));
         if (BaseDetail["PermissionActive"] != null) OElement.Value = new(BaseDetail["PermissionActive"].ToString());
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("PermissionName", ComponentType.Text);
         OElement.Title = new AdvObjectPart(User.Title( Titles.Name));
         OElement.ItemIsRequired = true;
         // ItemIsCompiled = false keeps user text such as names and notes from being treated as a
         // template by the element compiler.
         OElement.ItemIsCompiled = false;
         if (BaseDetail["PermissionName"] != null) OElement.Value = new(BaseDetail["PermissionName"].ToString());
         OElement.Class.Append("sp-html");
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement.AddAttribute(ItemAttribute.LangEditor,"English");
         OElement = OForm.Items.Add("PermissionTitle", ComponentType.Text);
         OElement.Title = new AdvObjectPart(User.Title( Titles.Title));
         OElement.ItemIsRequired = true;
         OElement.ItemIsCompiled = false;
         if (BaseDetail["PermissionTitle"] != null) OElement.Value = new(BaseDetail["PermissionTitle"].ToString());
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("PermissionCode", ComponentType.Text);
         OElement.Title = new AdvObjectPart(User.Title( Titles.Code));
         // An existing code is shown read-only. Without one, a new GUID from Code.GetGuid is
         // proposed, so a permission's code is set when the permission is created and cannot be
         // changed through this form.
         if (BaseDetail["PermissionCode"] != null)
          {
           OElement.Value = new(BaseDetail["PermissionCode"].ToString());
           OElement.ItemIsReadOnly=true;
          }
         else OElement.Value = new(Code.GetGuid());
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("PermissionOrder", ComponentType.Text);
         OElement.Title = new AdvObjectPart(User.Title( Titles.OrderInList));
         if (BaseDetail["PermissionOrder"] != null) OElement.Value = new(BaseDetail["PermissionOrder"].ToString());
         else OElement.Value=new(ProgramPermissionHandler.GetOrder(User,RunOption,SelectProgram.ProgramId).ToString());
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("StartDate", ComponentType.Date);
         OElement.Title = new AdvObjectPart(User.Title( Titles.StartDate));
         if (BaseDetail["StartDate"] != null) OElement.Value = new(BaseDetail["StartDate"].ToString());
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("EndDate", ComponentType.Date);
         OElement.Title = new AdvObjectPart(User.Title( Titles.EndDate));
         if (BaseDetail["EndDate"] != null) OElement.Value = new(BaseDetail["EndDate"].ToString());
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("PermissionNote", ComponentType.TextArea);
         OElement.Title = new AdvObjectPart(User.Title( Titles.Note));
         if (BaseDetail["PermissionNote"] != null) OElement.Value = new(BaseDetail["PermissionNote"].ToString());
         OElement.ItemIsCompiled = false;
         AdvObjectItem OSave = OForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
         OSave.Title = new AdvObjectPart(User.Title(Titles.Save));
         // The submit posts to "/save/", which Draw routes to SavePermission. The JavaScript it
         // returns is placed into the divMessage box added after the button.
         OSave.Action = new("/save/");
         OSave.Class.Append(PlatformClass.Run);
         OSave.Class.Append("sp-btn-save");
         OSave.AddAttribute(ItemAttribute.Type, Ultra_Type.Post);
         OSave.AddAttribute(ItemAttribute.UpdateTarget, "divMessage");
         AdvObjectItem OMessage = OForm.Items.Add("divMessage", ComponentType.DivBox);
         return ElementCompiler.Compile(User,RunOption,OBase, RunOption.DrawOption, BaseDetail.GetList());
        }
      }
     /// <summary>
     /// Insert page. Detail receives the raw request, so a new form starts from any values already
     /// in the query and otherwise from Detail's defaults.
     /// </summary>
     private static ActionResult EnterPermission(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
      {
       using AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ActionList);
        {
         OLinks.Items = new AdvObjectItems();
         AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button,HtmlButtonType.Normal);
         OBack.Action = new ActionResult(BaseUrl);
         OBack.Title= new AdvObjectPart(User.Title( Titles.Back));
         OBack.Image = User.CreateIcon(RunOption,"/object/Back.png");
         return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.NewPermission), Detail(User, RunOption, BaseDetail, SelectProgram), "Permission", "", "", OLinks, BaseDetail);
        }
      }
     /// <summary>
     /// Edit page. The first row read from the store becomes the form's Parameters, so values come
     /// from the stored record and not from the request. A missing record gives a RecordNotExist
     /// note inside the same page frame.
     /// </summary>
     private static ActionResult EditPermission(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram,int ProgramPermissionId)
      {
       using AdvData Result = ProgramPermissionHandler.Load(User, RunOption, ProgramPermissionId);
       ActionResult ADesign;
       if (Result.Read()) ADesign = Detail(User, RunOption, new(Result.RowToDetail()), SelectProgram);
       else ADesign= UltraPage.ShowNote(User, RunOption, ResultType.Error,User.Title(Titles.Permission), User.Message(Messages.RecordNotExist));
       using AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ActionList);
        {
         OLinks.Items = new AdvObjectItems();
         AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button,HtmlButtonType.Normal);
         OBack.Action = new ActionResult(BaseUrl);
         OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
         OBack.Image = User.CreateIcon(RunOption, "/object/Back.png");
         // The page title is the localized Edit word followed by the numeric id, for example "Edit
         // 42".
         string Title = User.Title(Titles.Edit) + " " + ProgramPermissionId.ToString();
         return UltraPage.ShowPage(User,RunOption,BaseUrl+"/edit/",Title,ADesign,"Permission","","",OLinks,BaseDetail);
        }
      }


     /// <summary>
     /// Confirmation form for deletion. Items added without a component type display the record's
     /// values, and the only inputs posted are the hidden fields. The hidden Confirm = "true" is
     /// what makes the next post actually delete.
     /// </summary>
     private static ActionResult DetailDelete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
      {
       using AdvObjectItem OBase=new AdvObjectItem("Page", ComponentType.DivBox);
        {
         OBase.Items = new AdvObjectItems();
         AdvObjectItem OForm = OBase.Items.Add("Form", ComponentType.Form);
         OForm.Items = new AdvObjectItems();
         OForm.Action = new ActionResult(BaseUrl);
         OForm.Class.Append(PlatformClass.Animation__FadeIn);
         AdvObjectItem OElement = OForm.Items.Add("ProgramPermissionId", ComponentType.HiddenField);
         if (BaseDetail["ProgramPermissionId"] != null) OElement.Value= new (BaseDetail["ProgramPermissionId"].ToString());
         OElement = OForm.Items.Add("ProgramId", ComponentType.HiddenField);
         if (BaseDetail["ProgramId"] != null) OElement.Value= new (BaseDetail["ProgramId"].ToString());
         OElement = OForm.Items.Add("Confirm", ComponentType.HiddenField);
         OElement.Value = new("true");
         OElement = OForm.Items.Add("PermissionActive");
         OElement.Title = new AdvObjectPart(User.Title( Titles.Active));
         if (BaseDetail["PermissionActive"] != null) OElement.Value= new (BaseDetail["PermissionActive"].ToString());
         OElement = OForm.Items.Add("PermissionOrder");
         OElement.Title = new AdvObjectPart(User.Title( Titles.OrderInList));
         if (BaseDetail["PermissionOrder"] != null) OElement.Value= new (BaseDetail["PermissionOrder"].ToString());
         OElement = OForm.Items.Add("PermissionName");
         OElement.Title = new AdvObjectPart(User.Title( Titles.Name));
         if (BaseDetail["PermissionName"] != null) OElement.Value= new (BaseDetail["PermissionName"].ToString());
         OElement.ItemIsCompiled = false;
         OElement = OForm.Items.Add("PermissionTitle");
         OElement.Title = new AdvObjectPart(User.Title( Titles.Title));
         if (BaseDetail["PermissionTitle"] != null) OElement.Value= new (BaseDetail["PermissionTitle"].ToString());
         OElement.ItemIsCompiled = false;
         OElement.Items = new AdvObjectItems();
         AdvObjectItem OButtonSelectLanguage = OElement.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Normal);
         OButtonSelectLanguage.Title = new AdvObjectPart("Lang");
         // The language picker URL passes Result=PermissionTitle, naming this field as the target
         // of the chosen value.
         OButtonSelectLanguage.Action =User.CreateUrl(RunOption,"/admin/studio/design/wizard/Language/?Result=PermissionTitle");
         OButtonSelectLanguage.AddAttribute(ItemAttribute.Type, Ultra_Type.Normal);
         OButtonSelectLanguage.AddAttribute(ItemAttribute.Width, 0.8);
         OButtonSelectLanguage.AddAttribute(ItemAttribute.Height, 0.8);
         OElement = OForm.Items.Add("StartDate");
         OElement.Title = new AdvObjectPart(User.Title( Titles.StartDate));
         if (BaseDetail["StartDate"] != null) OElement.Value= new (BaseDetail["StartDate"].ToString());
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("EndDate");
         OElement.Title = new AdvObjectPart(User.Title( Titles.EndDate));
         if (BaseDetail["EndDate"] != null) OElement.Value = new(BaseDetail["EndDate"].ToString());
         OElement.AddAttribute(ItemAttribute.Column, 6);
         OElement = OForm.Items.Add("PermissionNote");
         OElement.Title = new AdvObjectPart(User.Title( Titles.Note));
         if (BaseDetail["PermissionNote"] != null) OElement.Value= new (BaseDetail["PermissionNote"].ToString());
         OElement = OForm.Items.Add("PermissionSet");
         OElement.Title = new AdvObjectPart(User.Title( Titles.PermissionSets));
         if (BaseDetail["PermissionSet"] != null) OElement.Value = new(BaseDetail["PermissionSet"].ToString());
         AdvObjectItem ODelete = OForm.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
         ODelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
         // Posts to "/Delete/" with Confirm set. DeletePermission then finds Confirm present and
         // skips straight to deleting.
         ODelete.Action = new("/Delete/");
         ODelete.Class.Append(PlatformClass.Run);
         ODelete.Class.Append("sp-btn-delete");
         ODelete.AddAttribute(ItemAttribute.Type, Ultra_Type.Post);
         ODelete.AddAttribute(ItemAttribute.UpdateTarget, "divMessage");
         AdvObjectItem OMessage = OForm.Items.Add("divMessage", ComponentType.DivBox);
         return ElementCompiler.Compile(User,RunOption,OBase, RunOption.DrawOption, BaseDetail.GetList());
        }
      }
     /// <summary>
     /// Two-step delete. The first request, without Confirm, shows DetailDelete. The post from that
     /// form carries Confirm and performs the delete. Both steps first pass the HardDelete access
     /// check and the attached-object check.
     /// </summary>
     private static ActionResult DeletePermission(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramPermissionId)
      {
       if (!RunOption.CheckAccess(User,AccessRole.HardDelete))
        return UltraPage.ShowNote(User,RunOption,ResultType.Error,User.Title(Titles.Permission),User.Message(Messages.AccessDenyForDeleteRecord));
       using (new SqlOption(SqlSource.Base))
        {
         // Any permission item row for this id blocks deletion. Read() returning true on the first
         // row is enough, so even the confirmation page is refused while objects remain attached.
         AdvData Result = ProgramPermissionItemHandler.Loads(User, RunOption, ProgramPermissionId);
         if (Result.Read())
          {
           return UltraPage.ShowNote(User, RunOption, ResultType.Error,User.Title(Titles.Delete), "Can not Delete Permission because Exist Object");
          }
         if (BaseDetail["Confirm"] == null)
          {
           using JsonList Record = ProgramPermissionHandler.Load(User, RunOption, ProgramPermissionId).ToDetailByRead();
           // An empty record list means the id does not exist, which is logged and reported as
           // NotFound.
           if (Record.Count==0) return Application.ShowProlog(User,RunOption,LogType.Warning,ResultType.NotFound,"DeletePermission","Error","Cannot find Permission");
           ActionResult ADesign =DetailDelete(User, RunOption, new Parameters(Record));
           using AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ActionList);
            {
             OLinks.Items = new AdvObjectItems();
             AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button,HtmlButtonType.Normal);
             OBack.Action = new ActionResult(BaseUrl);
             OBack.Title = new AdvObjectPart(User.Title(Titles.Back));
             OBack.Image = User.CreateIcon(RunOption, "/object/Back.png");
             // The confirmation title uses the stored PermissionName, for example "Delete
             // Editors".
             string Title = User.Title(Titles.Delete) + " " + Record["PermissionName"].ToString();
             return UltraPage.ShowPage(User, RunOption, BaseUrl + "/delete/", Title, ADesign, "Program", "", "", OLinks, BaseDetail);
            }
          }
         SqlResult PermissionDelete = ProgramPermissionHandler.Delete(User, RunOption, ProgramPermissionId);
         if (PermissionDelete.ResultType == ResultType.Successful)
          {
           ((ProgramInfo)User.Program(RunOption)).InitialPermission(User,RunOption);
           return JavaScript.ShowNotice(LogType.Information,User.Message(Messages.RecordDeletedHeader), User.Message(Messages.RecordDeleted))
            .Append(JavaScript.ShowPage(BaseUrl));
          }
         // On failure, the message comes from mapping the SqlResult's ResultType through
         // Code.Message.
         return JavaScript.ShowNotice(LogType.Error,User.Title(Titles.Error), User.Message(Code.Message(PermissionDelete.ResultType)));
        }
      }
     /// <summary>
     /// Handles the post from the Detail form for both insert and edit, since both post the same
     /// four required names. A missing name returns a warning whose text ends with
     /// ResultMessage.Note.
     /// </summary>
     private static ActionResult SavePermission(AdvUser User, RunOption RunOption,Parameters BaseDetail)
      {
       if (!Application.CheckParam(BaseDetail.GetList(), new[] { "PermissionName", "PermissionTitle", "ProgramId", "ProgramPermissionId" }, out ActionMessage ResultMessage))
        return JavaScript.ShowNotice(LogType.Warning,User.Title( Titles.Parameter), User.Message(Messages.NotEnoughPassingParameter)+ResultMessage.Note);
       // The posted list is wrapped in a new object built with the user and run options before
       // ProgramPermissionHandler.Save stores it.
       SqlResult Result = ProgramPermissionHandler.Save(User, RunOption, new(User,RunOption, BaseDetail.GetList()));
       if (Result.ResultType == ResultType.Successful)
        {
         ((ProgramInfo)User.Program(RunOption)).InitialPermission(User,RunOption);
         return JavaScript.ShowNotice(LogType.Update,User.Title( Titles.Update), User.Message(Messages.RecordDeletedHeader))
          .Append(JavaScript.ShowPage(BaseUrl+"/List/"));
        }
       return JavaScript.ShowNotice(LogType.Error,User.Message(Code.Message( Result.ResultType)), Result.Note);
      }
     /// <summary>
     /// Returns a switch group of an object's rules with their current CanUse state. It needs
     /// ObjectId in the request because the value is read without a null check. When the object has
     /// no rules, it returns a bare Successful result with no markup.
     /// </summary>
     private static ActionResult ShowRule(AdvUser User, RunOption RunOption, Parameters BaseDetail)
      {
       string ObjectId = BaseDetail["ObjectId"].ToString();
       using SqlOption OResult = new SqlOption(SqlSource.Base);
        {
         using AdvData Result = ObjectRuleHandler.Loads(User, RunOption, ObjectId);
         if (Result.Count>0)
          {
           foreach (AdvDataRow ORow in Result)
            {
             // A non-numeric ObjectRuleId becomes 0, and that 0 is then used in the lookup below.
             long.TryParse(ORow["ObjectRuleId"].ToString(), out long ObjectRuleId);
             // Runs one scalar query per rule row against UserRules within the Base SqlOption
             // opened above, reading the CanUse column.
             string SelectedValue = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,OResult,
               "Select CanUse From UserRules where (ObjectRuleId=" + ObjectRuleId + ")", "CanUse").Result.ToString();
             // The scalar text is normalized case-insensitively for the checkbox: "True" becomes
             // "1", "false" becomes "0", and any other text, such as an empty result, becomes ""
             // so the switch has no preset state.
             if (SelectedValue.ToLower() == "true") SelectedValue = "1";
             else if (SelectedValue.ToLower() == "false") SelectedValue = "0";
             else SelectedValue = "";
             ORow.Add("CanUse",SelectedValue);
            }
           using AdvObjectItem ODesign = new AdvObjectItem("Rule", ComponentType.CheckBoxGroup);
            {
             ODesign.Items = new AdvObjectItems();
             ODesign.Data =Result;
             // Each switch is named from the row's GroupId and ObjectRuleId, for example
             // "Rule_3_17", and is bound to the CanUse column added above.
             AdvObjectItem ORule = ODesign.Items.AddByDivision("Rule_[GroupId]_[ObjectRuleId]", ComponentType.CheckBox,"sp-c-2");
             ORule.AddAttribute(ItemAttribute.SubType, HtmlCheckBoxType.Switch.ToString());
             ORule.Class.Append("sp-c-2 sp-center sp-p-2 sp-border sp-m-2 sp-bg-white");
             ORule.ItemMode = InputMode.Part;
             ORule.FieldName = "CanUse";
             return ElementCompiler.Compile(User, RunOption,ODesign, RunOption.DrawOption, BaseDetail.GetList());
            }
          }
         return new(ResultType.Successful);
        }
      }
     /// <summary>
     /// Lists the objects of the selected program that have no permission item yet, so an
     /// administrator can see which objects still need one. Each row links to the object editor and
     /// to the attach form.
     /// </summary>
     private static ActionResult ShowAnalyze(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
      {
       using AdvSql OSql = new AdvSql(User, RunOption, SqlSource.Base, "Objects", BaseDetail.GetList());
        {
         // The condition excludes any ObjectId already present in ProgramPermissionItems for this
         // program. The trailing Deleted=0 applies to Objects, as do the two field filters
         // appended after it.
         OSql.AppendQuery("(ObjectId not in (Select ObjectId from ProgramPermissionItems where ProgramId= "+ SelectProgram.ProgramId+")and(Deleted=0))", "and");
         OSql.Append("ProgramId", SelectProgram.ProgramId, FieldType.Integer);
         OSql.Append("Deleted",false,FieldType.Boolean);
         using AdvObjectItem OGrid = new AdvObjectItem("Grid",ComponentType.Grid);
          {
           OGrid.Items = new AdvObjectItems();
           // Executes with the paging that AdvSql derived from the request list, so this grid
           // follows the request's paging values.
           OGrid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, OSql.SqlOption, OSql.SqlPaging,OSql.Create());
           AdvObjectItem OGridColumn = OGrid.Items.Add("Row");
           OGridColumn.Title = new AdvObjectPart(User.Title( Titles.Row));
           OGridColumn.Value = new ActionResult("[inc(_Index)]");
           OGridColumn.ItemWidth = 35;
           OGridColumn.Class.Append(PlatformClass.Center);
           OGridColumn = OGrid.Items.Add("ObjectId");
           OGridColumn.Title = new AdvObjectPart(User.Title( Titles.Id));
           OGridColumn = OGrid.Items.Add("ObjectName");
           OGridColumn.Title = new AdvObjectPart(User.Title( Titles.ObjectName));
           OGridColumn.ItemIsCompiled = false;
           OGridColumn = OGrid.Items.Add("ObjectTitle");
           OGridColumn.Title = new AdvObjectPart(User.Title( Titles.Title));
           OGridColumn.ItemIsCompiled = false;
           OGridColumn = OGrid.Items.Add("ObjectUrl");
           OGridColumn.Title = new AdvObjectPart(User.Title( Titles.Url));
           OGridColumn.ItemIsCompiled = false;
           OGridColumn = OGrid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Normal);
           OGridColumn.Title = new AdvObjectPart(User.Title( Titles.Edit));
           // The edit link leaves this area for the admin object editor, passing both ObjectId and
           // ProgramId from the row.
           OGridColumn.Action =User.CreateUrl(RunOption,"/admin/object/edit/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
           OGridColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Admin);
           OGridColumn = OGrid.Items.Add("permission", ComponentType.Button, HtmlButtonType.Normal);
           OGridColumn.Title = new AdvObjectPart(User.Title( Titles.Permission));
           // Opens AttachPermission with the row's ObjectId filled in, the first step toward
           // linking the object to a permission.
           OGridColumn.Action = User.CreateUrl(RunOption,BaseUrl,"/attach/?ObjectId=[ObjectId]");
           OGridColumn.AddAttribute(ItemAttribute.Type, Ultra_Type.Normal);
           OGridColumn.AddAttribute(ItemAttribute.Width, 0.8);
           OGridColumn.AddAttribute(ItemAttribute.Height ,0.7);
           using AdvObjectItem OLinks = new AdvObjectItem("PageLinks", ComponentType.ActionList);
            {
             OLinks.Items = new AdvObjectItems();
             AdvObjectItem OBack = OLinks.Items.Add("Back", ComponentType.Button,HtmlButtonType.Normal);
             OBack.Action = new ActionResult(BaseUrl);
             OBack.Title= new AdvObjectPart(User.Title( Titles.Back));
             OBack.Image = User.CreateIcon(RunOption,"/object/Back.png");
             return UltraPage.ShowPage(User,RunOption,BaseUrl+"/analyze/",User.Title( Titles.Analyze),ElementCompiler.Compile(User,RunOption,OGrid, RunOption.DrawOption, BaseDetail.GetList()),"Program","","",OLinks,BaseDetail);
            }
          }
        }
      }
     /// <summary>
     /// Form that links one object to a permission with view, edit, delete and insert flags. The
     /// form's action is BaseUrl + "/item/", which Draw hands to ManageProgramPermissionItem, so
     /// the save that follows is processed outside this class.
     /// </summary>
     private static ActionResult AttachPermission(AdvUser User, RunOption RunOption,Parameters BaseDetail,ProgramBase SelectProgram)
      {
       using AdvObjectItem OBase=new AdvObjectItem("Page", ComponentType.DivBox);
        {
         OBase.Items = new AdvObjectItems();
         AdvObjectItem OForm = OBase.Items.Add("Form", ComponentType.Form);
         OForm.Items = new AdvObjectItems();
         OForm.Action = User.CreateUrl(RunOption,BaseUrl, "/item/");
         OForm.Class.Append(PlatformClass.Animation__FadeIn);
         AdvObjectItem OElement = OForm.Items.Add("ProgramPermissionItemId", ComponentType.HiddenField);
         if (BaseDetail["ProgramPermissionItemId"] != null)
          OElement.Value = new ActionResult(BaseDetail["ProgramPermissionItemId"].ToString());
         // ObjectId normally arrives from the analysis grid's link. The field is marked required
         // because the link is meaningless without it.
         OElement = OForm.Items.Add("ObjectId", ComponentType.HiddenField);
         if (BaseDetail["ObjectId"] != null)
          OElement.Value = new ActionResult(BaseDetail["ObjectId"].ToString());
         OElement.ItemIsRequired = true;
         OElement = OForm.Items.Add("ProgramId", ComponentType.HiddenField);
         if (BaseDetail["ProgramId"] != null)
          OElement.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
         else
          OElement.Value = new ActionResult(SelectProgram.ProgramId.ToString());
         OElement.ItemIsRequired = true;
         OElement = OForm.Items.Add("PermissionActive", ComponentType.CheckBox);
         OElement.Title = new AdvObjectPart( User.Title( Titles.Active));
         if (BaseDetail["PermissionActive"] != null) OElement.Value = new ActionResult(BaseDetail["PermissionActive"].ToString());
         // The permission picker is a filter dropdown whose suggestions come from BaseUrl +
         // "/select/", which SelectPermission answers with JSON.
         OElement = OForm.Items.Add("ProgramPermissionId", ComponentType.DropDownFilter);
         OElement.Title = new AdvObjectPart(User.Title( Titles.AttachedPermissions));
         OElement.Action = User.CreateUrl(RunOption,BaseUrl,"/select/");
         if (BaseDetail["ProgramPermissionId"] != null) OElement.Value = new ActionResult(BaseDetail["ProgramPermissionId"].ToString());
         OElement.ItemIsRequired = true;
         OElement = OForm.Items.Add("CanView", ComponentType.CheckBox);
         OElement.Title = new AdvObjectPart(User.Title( Titles.CanView));
         if (BaseDetail["CanView"] != null) OElement.Value = new(BaseDetail["CanView"].ToString());
         OElement = OForm.Items.Add("CanEdit", ComponentType.CheckBox);
         OElement.Title = new AdvObjectPart(User.Title( Titles.CanEdit));
         if (BaseDetail["CanEdit"] != null) OElement.Value = new ActionResult(BaseDetail["CanEdit"].ToString());
         OElement = OForm.Items.Add("CanDelete", ComponentType.CheckBox);
         OElement.Title = new AdvObjectPart(User.Title( Titles.CanDelete));
         if (BaseDetail["CanDelete"] != null) OElement.Value = new ActionResult(BaseDetail["CanDelete"].ToString());
         OElement = OForm.Items.Add("CanInsert", ComponentType.CheckBox);
         OElement.Title = new AdvObjectPart(User.Title( Titles.CanInsert));
         if (BaseDetail["CanInsert"] != null) OElement.Value = new ActionResult(BaseDetail["CanInsert"].ToString());
         // An empty DivBox named PermissionRule is placed in the form; this method fills nothing
         // into it.
         OElement= OForm.Items.Add("PermissionRule", ComponentType.DivBox);
         AdvObjectItem OSave= OForm.Items.Add("Save",ComponentType.Button,HtmlButtonType.Submit);
         OSave.Title= new AdvObjectPart(User.Title( Titles.Save));
         OSave.Action= new ("/save/");
         OSave.Class.Append("sp-btn-save");
         OSave.AddAttribute(ItemAttribute.Type, Ultra_Type.Post);
         OSave.AddAttribute(ItemAttribute.UpdateTarget, "divMessage");
         AdvObjectItem OMessage = OForm.Items.Add("divMessage", ComponentType.DivBox);
         return ElementCompiler.Compile(User,RunOption,OBase, RunOption.DrawOption, BaseDetail.GetList());
        }
      }
     /// <summary>
     /// Answers the permission picker with a JSON array. Themes are switched off for this response.
     /// It always returns a JSON array: "[]" when there is no filter or no match.
     /// </summary>
     private static ActionResult SelectPermission(AdvUser User, RunOption RunOption, Parameters BaseDetail)
      {
       RunOption.Page.ShowThemes = false;
       string Filter = "";
       // A title filter takes precedence. Only when PermissionTitle is null does the id serve as
       // the filter, which lets the picker resolve an already stored value.
       if (!BaseDetail.IsNull("PermissionTitle")) Filter = BaseDetail["PermissionTitle"].ToString();
       else if (!BaseDetail.IsNull("ProgramPermissionId")) Filter = BaseDetail["ProgramPermissionId"].ToString();
       if (!string.IsNullOrEmpty(Filter))
        {
         using AdvData Result = ProgramPermissionHandler.Search(User,RunOption,Filter);
         if (!Result.Empty())
          {
           using JsonList OCondition = new JsonObject();
           OCondition.Add("id", "ProgramPermissionId");
           OCondition.Add("value", "PermissionTitle");
           // Maps each row for the picker: id from ProgramPermissionId, value from
           // PermissionTitle, and a label joining title and name with a dash, for example
           // "Editors-EditorsRole".
           OCondition.Add("label", "[PermissionTitle]-[PermissionName]");
           return new(JsonCompiler.ToJson(User, RunOption, Result, OCondition).ToString());
          }
         return new ActionResult("[]");
        }
       return new ActionResult("[]");
      }

     /// <summary>
     /// Exports one permission as JSON of the form {"Permissions":[{...}]}. This is the same shape
     /// ExportAll uses, so a single export and a full export are structured alike. Messages from
     /// SaveToJson are discarded.
     /// </summary>
     private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramPermissionId)
      {
       using ProgramPermission OPermission =ProgramPermissionHandler.Open(User, RunOption, ProgramPermissionId);
        {
         using Json OJson = new Json();
          {
           JsonItem OPermissions = OJson.Add("Permissions", "");
           OPermissions.Type = DataType.Array;
           OPermissions.Items = new JsonArray();
           JsonItem OItem = OPermissions.Items.Add("","");
           OItem.Type = DataType.Object;
           OItem.Items = ProgramPermissionHandler.SaveToJson(User,RunOption, OPermission, out ActionMessage _).ToArray();
           
           if (OJson != null) return BaseStudio.ShowJson(User, RunOption, OJson.ToString(), Titles.Permission, BaseUrl, BaseUrl,BaseDetail.GetList());
           return Application.ShowProlog(User,RunOption,LogType.Warning,ResultType.None,"ExportPermission","Can not Find Object","");
          }
        }
      }
     /// <summary>
     /// Exports every permission of the program into the same Permissions array, one object per
     /// permission in the order Opens returns them. A program without permissions yields an empty
     /// array.
     /// </summary>
     private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail,int ProgramId)
      {
       using ProgramPermissions OPermissions =ProgramPermissionHandler.Opens(User, RunOption, ProgramId);
        {
         using Json OJson = new Json();
          {
           JsonItem OJsonPermissions = OJson.Add("Permissions", "");
           OJsonPermissions.Type = DataType.Array;
           OJsonPermissions.Items = new JsonArray();
           foreach (ProgramPermission OPermission in OPermissions)
            {
             JsonItem OItem = OJsonPermissions.Items.Add("","");
             OItem.Type = DataType.Object;
             OItem.Items = ProgramPermissionHandler.SaveToJson(User,RunOption, OPermission, out ActionMessage _).ToArray();
            }
           if (OJson != null) return BaseStudio.ShowJson(User, RunOption, OJson.ToString(), Titles.Permission, BaseUrl, BaseUrl,BaseDetail.GetList());
           return Application.ShowProlog(User,RunOption,LogType.Warning,ResultType.None,"ExportPermission","Can not Find Object","");
          }
        }
      }
     /// <summary>
     /// Produces an insert script for one stored permission. The parameters built from its fields,
     /// with Deleted forced to false, are passed to DataBaseScript.ProInsert for the
     /// ProgramPermissions table.
     /// </summary>
     private static ActionResult Script(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramPermissionId)
      {
       using ProgramPermission OPermission = ProgramPermissionHandler.Open(User, RunOption, ProgramPermissionId);
        {
         using Parameters BaseParameter=new Parameters();
          {
           // PermissionCode is carried into the script while the numeric id is not.
           // ProgramPermissionId is passed only as the key column name, so the script relies on
           // the code rather than the id to identify the permission.
           string PermissionCode = OPermission.PermissionCode;
           BaseParameter.Add("ProgramId", OPermission.ProgramId, FieldType.Integer);
           BaseParameter.Add("PermissionSetId", OPermission.PermissionSetId, FieldType.Integer);
           BaseParameter.Add("PermissionCode", PermissionCode, FieldType.String);
           BaseParameter.Add("PermissionActive",OPermission.PermissionActive, FieldType.Boolean);
           BaseParameter.Add("PermissionName",OPermission.PermissionName, FieldType.String);
           BaseParameter.Add("PermissionTitle", OPermission.PermissionTitle, FieldType.String);
           BaseParameter.Add("PermissionNote",  OPermission.PermissionNote, FieldType.String);
           BaseParameter.Add("PermissionOrder", OPermission.Order, FieldType.Integer);
           BaseParameter.Add("Deleted",false,FieldType.Boolean);
           // The generated command is shown through the same JSON viewer used by the exports.
           ActionResult ACommand = DataBaseScript.ProInsert(User, RunOption, "ProgramPermissions",BaseParameter,"ProgramPermissionId");
           if (ACommand != null) return BaseStudio.ShowJson(User, RunOption, ACommand.ToString(), Titles.Permission, BaseUrl, BaseUrl,BaseDetail.GetList());
           return Application.ShowProlog(User,RunOption,LogType.Warning,ResultType.None,"ExportPermission","Can not Find Object","");
          }
        }
      }
     /// <summary>
     /// Root path of this area. CreateUrl appends action segments to it, Draw passes it to
     /// Code.GetActionType, and the list, edit and delete pages are registered under it plus their
     /// segment.
     /// </summary>
     private static string BaseUrl = "/admin/studio/permission/program/";
    }
