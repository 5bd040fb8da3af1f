
/// <summary>
/// Registers the studio's admin data-model section and serves its pages. Initial adds one action
/// whose handler, _DataModel, routes each request by action name: table, view, script, history and
/// wizard go to their own Show methods, diagram goes to the local Diagram handler, and anything
/// else gets a menu page of link buttons. Diagram routes a second time under the diagram path. It
/// returns either a full diagram page, raw HTML fragments (view, table list, model data) or a save
/// endpoint that stores a table's position. The template handlers share one pattern: load an .htm
/// file from the cached file store, compile it as Ultra against data (the user's programs or one
/// program's model), then either wrap it with UltraPage.ShowPage or return it bare.
/// </summary>
internal static class StudioDataModel {
  public static void Initial() {
    // BaseUrl is declared below, but it is a static field initializer, so it is already set when
    // Initial runs and the registration gets the full path; _DataModel is bound here as the
    // handler for this action.
    Application.Add("studio.ManageDataModel", "ManageDataModel", _DataModel, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Model.png");
  }
  /// <summary>
  /// Shared prefix with a trailing slash, used for the top-level dispatch and the diagram page's
  /// links; most menu links repeat the same path as literals, so changing it means changing those
  /// literals too.
  /// </summary>
  static string BaseUrl = "/admin/studio/datamodel/";

  static ActionResult _DataModel(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
    // The action name comes from Code.GetActionType given the request's parameter list and
    // BaseUrl; named sections receive the same three arguments, and any other value, including an
    // empty one, falls to the menu page below.
    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
      case "table": return DataTable.Show(User, RunOption, BaseDetail);
      case "view": return DataView.Show(User, RunOption, BaseDetail);
      case "script": return DataScript.Show(User, RunOption, BaseDetail);
      case "history": return DataHistory.Show(User, RunOption, BaseDetail);
      case "wizard": return DataWizard.Show(User, RunOption, BaseDetail);
      case "diagram": return Diagram(User, RunOption, BaseDetail);
      default: {
          // The menu is four cells, each holding a Title list and a Buttons action group of links:
          // Synchronize points to the wizard pages, Manual to the direct editors, Relations to the
          // Relation page and Reports to the diagram.
          using (AdvObjectItem Content = new AdvObjectItem("Page", ComponentType.List)) {
            Content.Items = new AdvObjectItems();
            AdvObjectItem Sync = Content.Items.Add("Synchronize", LayoutElementType.Cell);
            Sync.Items = new AdvObjectItems();
            AdvObjectItem SyncTitle = Sync.Items.Add("Title", ComponentType.List);
            SyncTitle.Title = new AdvObjectPart("Synchronize");
            SyncTitle.Value = new ActionResult("Check DataBase and Synchronize Data Model");
            AdvObjectItem SyncButtons = Sync.Items.Add("Buttons", ComponentType.Action);
            SyncButtons.Items = new AdvObjectItems();
            AdvObjectItem CheckM = SyncButtons.Items.Add("table", SystemElementType.Link);
            CheckM.Title = new AdvObjectPart(User.Title(Titles.Model));
            // This link is built from BaseUrl plus a relative part through the two-argument
            // CreateUrl, while the sibling links pass one absolute literal.
            CheckM.Action = User.CreateUrl(RunOption, BaseUrl, "/wizard/table/");
            CheckM.AddAttribute(ItemAttribute.ButtonType, HtmlButtonType.Normal.ToString());
            CheckM = SyncButtons.Items.Add("view", SystemElementType.Link);
            CheckM.Title = new AdvObjectPart(User.Title(Titles.View));
            CheckM.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/wizard/view/");
            CheckM.AddAttribute(ItemAttribute.ButtonType, HtmlButtonType.Normal.ToString());
            CheckM = SyncButtons.Items.Add("script", SystemElementType.Link);
            CheckM.Title = new AdvObjectPart(User.Title(Titles.Script));
            CheckM.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/wizard/script/");
            CheckM.AddAttribute(ItemAttribute.ButtonType, HtmlButtonType.Normal.ToString());
            AdvObjectItem Manual = Content.Items.Add("Manual", LayoutElementType.Cell);
            Manual.Items = new AdvObjectItems();
            AdvObjectItem ManualTitle = Manual.Items.Add("Title", ComponentType.List);
            ManualTitle.Title = new AdvObjectPart("Manual");
            ManualTitle.Value = new ActionResult("Control Manual Data base");
            AdvObjectItem ManualButtons = Manual.Items.Add("Buttons", ComponentType.Action);
            ManualButtons.Items = new AdvObjectItems();
            AdvObjectItem Manuals = ManualButtons.Items.Add("table", SystemElementType.Link);
            Manuals.Title = new AdvObjectPart(User.Title(Titles.Model));
            Manuals.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/table/");
            Manuals.AddAttribute(ItemAttribute.ButtonType, HtmlButtonType.Normal.ToString());
            Manuals = ManualButtons.Items.Add("view", SystemElementType.Link);
            Manuals.Title = new AdvObjectPart(User.Title(Titles.View));
            Manuals.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/view/");
            Manuals.AddAttribute(ItemAttribute.ButtonType, HtmlButtonType.Normal.ToString());
            Manuals = ManualButtons.Items.Add("script", SystemElementType.Link);
            Manuals.Title = new AdvObjectPart(User.Title(Titles.Script));
            Manuals.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/script/");
            Manuals.AddAttribute(ItemAttribute.ButtonType, HtmlButtonType.Normal.ToString());
            AdvObjectItem Rela = Content.Items.Add("Relations", LayoutElementType.Cell);
            Rela.Items = new AdvObjectItems();
            AdvObjectItem RelaTitle = Rela.Items.Add("Title", ComponentType.List);
            RelaTitle.Title = new AdvObjectPart("Relations");
            RelaTitle.Value = new ActionResult("Control Repletion Data base");
            AdvObjectItem RelaButtons = Rela.Items.Add("Buttons", ComponentType.Action);
            RelaButtons.Items = new AdvObjectItems();
            AdvObjectItem RelaButton = RelaButtons.Items.Add("table", SystemElementType.Link);
            RelaButton.Title = new AdvObjectPart(User.Title(Titles.Model));
            RelaButton.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/Relation/");
            RelaButton.AddAttribute(ItemAttribute.ButtonType, HtmlButtonType.Normal.ToString());
            AdvObjectItem Report = Content.Items.Add("Reports", LayoutElementType.Cell);
            Report.Items = new AdvObjectItems();
            AdvObjectItem ReportTitle = Report.Items.Add("Title", ComponentType.List);
            ReportTitle.Title = new AdvObjectPart(User.Title(Titles.Report));
            ReportTitle.Value = new ActionResult("Control Report Data base");
            AdvObjectItem ReportButtons = Report.Items.Add("Buttons", ComponentType.Action);
            ReportButtons.Items = new AdvObjectItems();
            AdvObjectItem ReportButton = ReportButtons.Items.Add("diagram", SystemElementType.Link);
            ReportButton.Title = new AdvObjectPart(User.Title(Titles.Diagram));
            ReportButton.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/diagram/");
            ReportButton.AddAttribute(ItemAttribute.ButtonType, HtmlButtonType.Normal.ToString());
            // Links and Content are disposed as the return leaves the using blocks, which happens
            // after ShowPage has built its result from them.
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
              Links.Items = new AdvObjectItems();
              // A BackUrl parameter, when present, replaces the default back target /admin/studio/
              // and is used as given through ToString; the diagram page's Model link, for example,
              // sends BackUrl=/admin/studio/datamodel/diagram/.
              if (BaseDetail["BackUrl"] != null) {
                AdvObjectItem Done = Links.Items.Add("Back", ComponentType.Link, HtmlButtonType.Normal);
                Done.Action = new ActionResult(BaseDetail["BackUrl"].ToString());
                Done.Title = new AdvObjectPart(User.Title(Titles.Back));
                Done.Image = User.CreateIcon(RunOption, "/object/back.png");
              }
              else {
                AdvObjectItem Done = Links.Items.Add("Back", ComponentType.Link, HtmlButtonType.Normal);
                Done.Action = User.CreateUrl(RunOption, "/admin/studio/");
                Done.Title = new AdvObjectPart(User.Title(Titles.Back));
                Done.Image = User.CreateIcon(RunOption, "/object/back.png");
              }
              // Content is compiled to markup by ElementCompiler first, and only that output and
              // Links are handed to ShowPage under the page name DataModel.
              return UltraPage.ShowPage(User, RunOption, "/admin/studio/datamodel/", "DataModel", ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail.GetList()), "Report.png", "", "", Links, BaseDetail);
            }
          }
        }
    }
  }


  static ActionResult Diagram(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
    // Unlike _DataModel, this dispatch takes its base from Application.DefaultAdminUrl rather than
    // BaseUrl.
    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultAdminUrl + "studio/datamodel/diagram/")) {
      case "show":
        // show returns the model fragment only when RunOption.ActType is non-zero; with zero, the
        // break falls through to the full diagram page, the same as an unknown action.
        if (RunOption.ActType != 0) return ShowDiagram(User, RunOption, BaseDetail);
        break;
      case "view": return ViewDiagram(User, RunOption, BaseDetail);
      case "tables": return TableDiagram(User, RunOption, BaseDetail);
      case "save": return SaveDiagram(User, RunOption, BaseDetail);
    }
    using (AdvObjectItem Content = new AdvObjectItem("Page", ComponentType.List)) {
      Content.Items = new AdvObjectItems();
    }
    ActionMessage Message;
    // The template is read through the file store with ActionCache.Cache; Message is filled but
    // not checked here.
    ActionResult Source = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/DataModel/Diagram/Diagram.htm", ActionCache.Cache, out Message);
    // Shortcodes are expanded before the text is parsed as Ultra, so the Ultra compiler sees the
    // expanded markup.
    Source = ShortCodes.Compile(User, RunOption, Source, null, BaseDetail.GetList());
    using (Ultra Item = new Ultra(Source.ToString())) {
      ProgramList Programs = User.Programs(RunOption);
      // When the user has no program list, the template is still compiled, against an empty
      // AdvData, so the page renders with empty data sections instead of failing.
      if (Programs != null) {
        using (AdvData Probs = Programs.ToData(User, RunOption, ProgramChoice.All, ProgramVisible.All)) {
          Source = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Item, Probs, null, BaseDetail.GetList()));
        }
      }
      else {
        Source = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Item, new AdvData(), null, BaseDetail.GetList()));
      }
    }
    using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
      Links.Items = new AdvObjectItems();
      AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Link, HtmlButtonType.Normal);
      Back.Action = User.CreateUrl(RunOption, BaseUrl);
      Back.Title = new AdvObjectPart(User.Title(Titles.Back));
      Back.Image = User.CreateIcon(RunOption, "/object/back.png");
      Back = Links.Items.Add("Model", ComponentType.Link, HtmlButtonType.Normal);
      // The Model link carries the diagram URL as BackUrl so that a page reading BackUrl can offer
      // a way back here.
      Back.Action = User.CreateUrl(RunOption, BaseUrl + "tables/?BackUrl=" + BaseUrl + "diagram/");
      Back.Title = new AdvObjectPart(User.Language.GetString("Models"));
      Back.Image = User.CreateIcon(RunOption, "/object/Table.png");
      return UltraPage.ShowPage(User, RunOption, BaseUrl + "diagram/", "CreateDiagram", Source, "Diagram.png", "", "", Links, BaseDetail);
    }
  }
  /// <summary>
  /// Same load, expand and compile steps as Diagram but with View.htm, and the compiled fragment is
  /// returned bare, with no page frame or links.
  /// </summary>
  static ActionResult ViewDiagram(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
    using (AdvObjectItem Content = new AdvObjectItem("Page", ComponentType.List)) {
      Content.Items = new AdvObjectItems();
      ActionMessage Message;
      ActionResult Source = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/DataModel/View.htm", ActionCache.Cache, out Message);
      Source = ShortCodes.Compile(User, RunOption, Source, null, BaseDetail.GetList());
      using (Ultra Item = new Ultra(Source.ToString())) {
        ProgramList Programs = User.Programs(RunOption);
        if (Programs != null) {
          using (AdvData Probs = Programs.ToData(User, RunOption, ProgramChoice.All, ProgramVisible.All)) {
            Source = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Item, Probs, null, BaseDetail.GetList()));
          }
        }
        else {
          Source = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Item, new AdvData(), null, BaseDetail.GetList()));
        }
      }
      return Source;
    }
  }
  static ActionResult ShowDiagram(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
    // The program id defaults to the current program and is replaced by the Source parameter when
    // one is sent; int.TryParse writes 0 on failure, so Source=abc loads program 0, not the
    // current one.
    int Problem = User.Program(RunOption).ProgramId;
    if (BaseDetail["Source"] != null) {
      int.TryParse(BaseDetail["Source"].ToString(), out Problem);
    }
    using (AdvObjectItem Content = new AdvObjectItem("Page", ComponentType.List)) {
      Content.Items = new AdvObjectItems();
    }
    ActionMessage Message;
    // Unlike Diagram and ViewDiagram, there is no ShortCodes pass here, so Show.htm is compiled
    // against the model data as read; Source is disposed after the result is built.
    using (ActionResult Source = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/DataModel/Diagram/Show.htm", ActionCache.Cache, out Message)) {
      using (Ultra Item = new Ultra(Source.ToString())) {
        int Done = 0;
        // The model of program Problem is loaded with 0 as the second argument and converted to
        // AdvData for the compiler; the Done output is not used.
        using (AdvData Items = ProgramModelHandler.Load(User, RunOption, Problem, 0, out Done).ToData(User, RunOption)) {
          return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Item, Items, null, BaseDetail.GetList()));
        }
      }
    }
  }

  /// <summary>
  /// Returns a bare HTML list of one program's tables for the diagram page, choosing the program
  /// the same way ShowDiagram does.
  /// </summary>
  static ActionResult TableDiagram(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
    int Problem = User.Program(RunOption).ProgramId;
    if (BaseDetail["Source"] != null) {
      int.TryParse(BaseDetail["Source"].ToString(), out Problem);
    }
    string Source = "<ul class='html' id='Tables' onchange='ChangeTable();' style='width: 100 %;'>";
    // The [DATA] block repeats once per row of the loaded model, filling [TableId] and
    // [TableTitle]; a model with two tables gives two li elements inside the single ul.
    Source += "[SECTION][DATA]<li value='[TableId]' ultra-drag=''>[TableTitle]</li>[/DATA][/SECTION]</ul>";
    using (Ultra Tables = new Ultra(Source)) {
      int Done = 0;
      using (AdvData Table = ProgramModelHandler.Load(User, RunOption, Problem, 0, out Done).ToData(User, RunOption)) {
        return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Tables, Table, null, BaseDetail.GetList()));
      }
    }
  }
  /// <summary>
  /// Stores a table's position on the diagram and answers with a JavaScript notice rather than a
  /// page.
  /// </summary>
  static ActionResult SaveDiagram(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
    ActionMessage Message;
    // All three parameters are required; if any is missing, the reply is an error notice with the
    // RequireParameter text followed by Message.Note, and nothing is written.
    if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "TableId", "TableTop", "TableLeft" }, out Message)) {
      return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.RequireParameter) + Message.Note.ToString(), "");
    }
    using (JsonList Types = new JsonArray()) {
      // Values are passed as strings with field types attached: the id as Number, and top and left
      // as Currency rather than Number.
      Types.Add("TableId", BaseDetail["TableId"].ToString(), FieldType.Number);
      Types.Add("TableTop", BaseDetail["TableTop"].ToString(), FieldType.Currency);
      Types.Add("TableLeft", BaseDetail["TableLeft"].ToString(), FieldType.Currency);
      using (SqlOption Option = new SqlOption(SqlSource.Default)) {
        // This update is made with LogSave turned off on its SqlOption.
        Option.LogSave = false;
        // Updates the Tables row whose TableId matches; TableId is in the field list both as the
        // key and as a value.
        SqlResult Backs = Application.Query.ProUpdate(User, RunOption, Option, "Tables", Types, "TableId");
        // Success gives a background PostSave notice; any other result gives a warning titled from
        // Code.Message of the result type, with Backs.Note as its text.
        if (Backs.ResultType == ResultType.Success) {
          return JavaScript.ShowNotice(LogType.Background, User.Title(Titles.Message), User.Message(Messages.PostSave), "");
        }
        else {
          return JavaScript.ShowNotice(LogType.Warning, User.Message(Code.Message(Backs.ResultType)), Backs.Note, "");
        }
      }
    }
  }

  static class DataModelPage {
    /// <summary>
    /// A single static slot, so whatever is assigned here is shared by every request and user.
    /// </summary>
    public static BaseOnPage Page;
  }
}
