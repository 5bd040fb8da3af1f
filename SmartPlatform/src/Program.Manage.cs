/*
 * Serves an admin area for creating, listing, editing, refreshing and deleting program records,
 * and registers an interface setting page for number symbols. _ManageProgram is the single entry
 * point: it refuses to run outside Develop or Update mode, reads a task segment from the URL after
 * BaseUrl, and dispatches. Tasks that need no program (menu, list, insert, refresh, advance, save)
 * are handled first. Every other task resolves a ProgramId from the query string or from a program
 * name in the next URL segment, then looks it up in the in-memory Application.Programs collection.
 * Page methods build AdvObjectItem trees, compile them with ElementCompiler and wrap them with
 * UltraPage.ShowPage, while Save, Refresh and the delete confirmations return JavaScript notices
 * and also change Application.Programs or the database.
 */
using Google.Authenticator;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net.Http;

internal static class ProgramManage
{
  /// <summary>
  /// Registers the management action against BaseUrl, sets its localized title, and then adds the
  /// program setting page. BaseUrl is a static field initializer, so it already holds its value
  /// when this method passes it to Application.Add.
  /// </summary>
  public static void Initial()
  {
    // The action is flagged Systemic, Base, Protected, Platform and Hidden, uses the base security
    // level and the platform theme, and is routed at BaseUrl with Program.png as its icon.
    ActionItem Action = Application.Add("platform.ManageProgram", "ManageProgram", _ManageProgram, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Base, ThemesType.PlatformThemes, BaseUrl, "Program.png");
    Action.ActTitle = new AdvObjectPart("language.ManageProgram");

    // The interface setting page is registered here, so it exists as soon as the action does.
    InitialProgramSetting();
  }
  /// <summary>
  /// Request handler for every URL under BaseUrl. It guards on application mode, runs the
  /// program-independent tasks, resolves and checks the selected program, and then runs the
  /// program-bound tasks. Any task that matches neither switch ends in the "action not found"
  /// message.
  /// </summary>
  public static ActionResult _ManageProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // Program management is only available in Develop or Update mode. In any other mode the user
    // gets an error note suggesting a switch to develop mode, and no task runs.
    if (Application.ApplicationMode != ApplicationMode.Develop && Application.ApplicationMode != ApplicationMode.Update)
    {
      return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Program, Messages.WarningNoDevelopMode, Suggestions.ChangeToDevelopMode);
    }

    // Task is the path segment after BaseUrl. For example, a request to BaseUrl + "list/" yields
    // "list" if Code.GetActionType returns it in that form. The switch compares strings exactly
    // and is case-sensitive.
    string Task = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
    switch (Task)
    {
      // An empty task means the bare BaseUrl was requested, which shows the landing menu.
      case "":
        return Main(User, RunOption, BaseDetail);
      case "list":
        return List(User, RunOption, BaseDetail);
      case "insert":
        return Insert(User, RunOption, BaseDetail);
      case "refresh":
        return Refresh(User, RunOption, BaseDetail);
      case "advance":
        return ProgramAdvance.Draw(User, RunOption, BaseDetail);
      case "save":
        return Save(User, RunOption, BaseDetail);
    }

    // The user's current program is the starting value. It survives only when there is no
    // ProgramId parameter and no name segment.
    int ProgramId = Code.UserProgram;
    // An explicit ProgramId in the request wins over the URL name segment. A value that is present
    // but not an integer, such as "abc", stops the request with a warning prolog instead of
    // falling back to the default.
    if (BaseDetail["ProgramId"] != null)
    {
      if (!int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId))
      {
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.SelectProgram, Messages.ErrorFindProgram, RunOption.SaveToJson(User, BaseDetail));
      }
    }
    else
    {
      // With no ProgramId parameter, the segment after the task is read as a program name. For
      // example, BaseUrl + "detail/Sales/" gives "Sales", which ProgramControl.GetProgram looks
      // up. Only the first row's ProgramId is used.
      string ActionName = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + Task + "/");
      if (!string.IsNullOrEmpty(ActionName))
      {
        AdvData Result = ProgramControl.GetProgram(User, RunOption, ActionName);
        // No matching row means the named program does not exist, so the request stops here rather
        // than using the default id.
        if (Result.Read())
        {
          if (!int.TryParse(Result["ProgramId"].ToString(), out ProgramId))
          {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.SelectProgram, Messages.ErrorConvertData, RunOption.SaveToJson(User, BaseDetail));
          }
        }
        else
        {
          return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.SelectProgram, Messages.ErrorFindProgram, RunOption.SaveToJson(User, BaseDetail));
        }
      }
    }

    // -1 is treated as "no program selected". It can come from Code.UserProgram or from a parsed
    // parameter.
    if (ProgramId == -1)
    {
      return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.SelectProgram, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail));
    }
    // The program must be loaded in Application.Programs, not just present in the database. Save
    // and Refresh are the paths in this class that add programs to that collection.
    Program SelectProgram = Application.Programs[ProgramId];
    if (SelectProgram == null)
    {
      return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.SelectProgram, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail));
    }

    // These tasks all receive the resolved SelectProgram, so each of them can assume a non-null
    // program that exists in memory.
    switch (Task)
    {
      case "detail":
        return Detail(User, RunOption, BaseDetail, SelectProgram);
      case "edit":
        return Edit(User, RunOption, BaseDetail, SelectProgram);
      case "delete":
        return Delete(User, RunOption, BaseDetail, SelectProgram);
      case "deleteforce":
        return DeleteForce(User, RunOption, BaseDetail, SelectProgram);
      case "version":
        return Version(User, RunOption, BaseDetail, SelectProgram);
      case "objects":
        return ProgramObject.Objects(User, RunOption, BaseDetail, SelectProgram);
      case "default":
        return ProgramManageDefault.Draw(User, RunOption, BaseDetail, SelectProgram);
      case "menu":
        return ProgramMenu.Draw(User, RunOption, BaseDetail, SelectProgram);
      case "content":
        return ProgramContent.Draw(User, RunOption, BaseDetail, SelectProgram);
      case "access":
        return ProgramAccess.Draw(User, RunOption, BaseDetail, SelectProgram);
    }
    // Reached when the task matches neither switch, for example the "releases" segment built on
    // the detail page unless another route handles it first.
    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
  }
  /// <summary>
  /// Builds the landing page with three labelled sections of link icons: program control (list,
  /// insert), settings (default settings, refresh) and advanced tools. It closes the page with a
  /// Back toolbar.
  /// </summary>
  private static ActionResult Main(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // Result starts as the page header, and the compiled tree is appended to it. ShowPage is
    // called inside the using blocks, so Result and the item trees are disposed only after
    // ShowPage returns.
    using (ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail))
    {
      using (AdvObjectItem AllObject = new("Page", ComponentType.Division))
      {
        AllObject.Items = new();
        AdvObjectItem NoteLayout = AllObject.Items.Add("NoteLayout", LayoutElementType.NoteLayout);
        NoteLayout.Items = new();

        AdvObjectItem Note = NoteLayout.Items.Add("Title", ComponentType.Label);
        Note.Title = new(User.Title(Titles.Control));
        Note.Value = new ActionResult(User.Title(Titles.ProgramControl));

        AdvObjectItem ButtonLayout = NoteLayout.Items.Add("Buttons", ComponentType.Buttons);
        ButtonLayout.Items = new();

        AdvObjectItem ButtonItem;
        ButtonItem = ButtonLayout.Items.Add("List", SystemElementType.LinkIcon);
        ButtonItem.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
        ButtonItem.Title = new(User.Title(Titles.List));
        ButtonItem.Image = new AdvObjectImage("List.png");

        ButtonItem = ButtonLayout.Items.Add("Insert", SystemElementType.LinkIcon);
        ButtonItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
        ButtonItem.Title = new(User.Title(Titles.Insert));
        ButtonItem.Image = new AdvObjectImage("Insert.png");

        AdvObjectItem SettingLayout = AllObject.Items.Add("SettingLayout", LayoutElementType.NoteLayout);
        SettingLayout.Items = new();

        Note = SettingLayout.Items.Add("Title", ComponentType.Label);
        Note.Title = new(User.Title(Titles.Setting));
        Note.Value = new ActionResult(User.Title(Titles.ProgramSetting));

        ButtonLayout = SettingLayout.Items.Add("Buttons", ComponentType.Buttons);
        ButtonLayout.Items = new();

        ButtonItem = ButtonLayout.Items.Add("Setting", SystemElementType.LinkIcon);
        // Id 0 goes through the same resolution as any other id in _ManageProgram. The settings
        // page therefore opens only if Application.Programs[0] returns a program; otherwise the
        // user sees the not-enough-parameters warning.
        ButtonItem.Action = User.CreateUrl(RunOption, BaseUrl, "/default/?ProgramId=0");
        ButtonItem.Title = new(User.Title(Titles.Setting));
        ButtonItem.Image = new AdvObjectImage("Setting.png");

        ButtonItem = ButtonLayout.Items.Add("Refresh", SystemElementType.LinkIcon);
        ButtonItem.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/");
        ButtonItem.Title = new(User.Title(Titles.Refresh));
        ButtonItem.Image = new("Refresh.png");

        AdvObjectItem AdvanceLayout = AllObject.Items.Add("AdvanceLayout", LayoutElementType.NoteLayout);
        AdvanceLayout.Items = new();

        Note = AdvanceLayout.Items.Add("Title", ComponentType.Label);
        Note.Title = new(User.Title(Titles.Base));
        // This section's value is a fixed English string, unlike the other sections, which use
        // User.Title lookups.
        Note.Value = new ActionResult("Advance Business");

        ButtonLayout = AdvanceLayout.Items.Add("Buttons", ComponentType.Buttons);
        ButtonLayout.Items = new();

        ButtonItem = ButtonLayout.Items.Add("Advance", SystemElementType.LinkIcon);
        ButtonItem.Action = User.CreateUrl(RunOption, BaseUrl, "/advance/");
        ButtonItem.Title = new(User.Title(Titles.Advance));
        ButtonItem.Image = new AdvObjectImage("Advance.png");

        // ElementCompiler turns the item tree into output, which is appended after the header
        // already in Result.
        Result.Append(ElementCompiler.Compile(User, RunOption, AllObject, RunOption.DrawOption, null, BaseDetail));

        using (AdvObjectItem MainLinkLayout = new("PageLinks", ComponentType.Toolbar))
        {
          MainLinkLayout.Items = new();
          ButtonItem = MainLinkLayout.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
          // Back leaves BaseUrl for the platform program page, so it does not depend on the task
          // routing above.
          ButtonItem.Action = User.CreateUrl(RunOption, "/admin/program/platform/");
          ButtonItem.Title = new(User.Title(Titles.Back));
          ButtonItem.Image = new AdvObjectImage("Back.png");

          return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), Result, "Program", "", "", MainLinkLayout, BaseDetail);
        }
      }
    }
  }
  /// <summary>
  /// Lists the loaded programs as cards. The rows come from Application.Programs rather than the
  /// database, so the list reflects memory as last changed by Save or Refresh. Titles and icons are
  /// edited in the rows before the rows are bound to a templated card.
  /// </summary>
  private static ActionResult List(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // Get Data
    using (SqlOption SqlOption = new())
    {
      // Each row is rewritten in place during this loop, before SelectAll is attached to the
      // section below.
      using (AdvData SelectAll = Application.Programs.ToData(User, RunOption, false, false))
      {
        while (SelectAll.Read())
        {
          // ProgramTitle is stored as a language key and is replaced by the user's localized text.
          // For example, a key such as "language.X" becomes the translated string for display.
          if (SelectAll["ProgramTitle"] != null)
          {
            SelectAll["ProgramTitle"] = User.Language.GetString(SelectAll["ProgramTitle"].ToString());
          }
          // An icon value that fails image validation is swapped for the default program icon, so
          // every card gets a picture.
          if (!Validation.IsValidImage(User, RunOption, SelectAll["ProgramIcon"].ToString()))
          {
            SelectAll["ProgramIcon"] = User.GetIcon(RunOption, "/object/Program.png");
          }
        }

        using (AdvObjectItem AllObject = new("Page", ComponentType.Division))
        {
          AllObject.Items = new();
          // Right-to-left languages get extra classes on the outer container so the card row flips
          // direction.
          if (User.Language.IsRightToLeft)
          {
            AllObject.Class.Append("sp-r sp-rtl");
          }
          AdvObjectItem Section = AllObject.Items.Add("Section", ComponentType.Section);
          Section.Items = new();
          // The section is bound to the row data, and the card template below is applied per row.
          Section.Data = SelectAll;
          Section.Class.Append("sp-r");

          // The card is a row template in a sp-c-3 division. Bracketed names such as [ProgramIcon]
          // and [ProgramId] refer to columns of the bound rows, so a row with ProgramId 5 links to
          // /detail/?ProgramId=5.
          AdvObjectItem Card = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
          Card.Items = new();
          Card.Image = new AdvObjectImage("[ProgramIcon]");
          Card.AddAttribute(ItemAttribute.Ultra_Action, UltraUrl.Combine(BaseUrl, "/detail/?ProgramId=[ProgramId]"));
          Card.Title.Items = new();


          // This condition section shows an eye icon in its Items and an eye-slash icon in its
          // Footer. The pair is chosen by the row's ProgramVisible value.
          AdvObjectItem ConditionVisible = Card.Title.Items.Add("Visible", ComponentType.Section);
          ConditionVisible.AddAttribute(ItemAttribute.Type, HtmlSectionType.Condition.ToString());
          ConditionVisible.Action = new("[bool(ProgramVisible)]");
          ConditionVisible.Items = new();
          AdvObjectItem Icon = ConditionVisible.Items.Add("VisibleIcon", ComponentType.Icon);
          Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
          Icon.Class.Append("fa fa-eye");
          ConditionVisible.Footer.Items = new();
          Icon = ConditionVisible.Footer.Items.Add("HiddenIcon", ComponentType.Icon);
          Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
          Icon.Class.Append("fa fa-eye-slash");

          // Same pattern for ProgramActive, showing a lightbulb or a slashed lightbulb. Here the
          // condition type is passed to Add instead of being set with AddAttribute.
          AdvObjectItem ConditionActive = Card.Title.Items.Add("Active", ComponentType.Section, HtmlSectionType.Condition);
          ConditionActive.Action = new("[bool(ProgramActive)]");
          ConditionActive.Items = new();
          Icon = ConditionActive.Items.Add("ActiveIcon", ComponentType.Icon);
          Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
          Icon.Class.Append("fa fa-lightbulb");
          ConditionActive.Footer.Items = new();
          Icon = ConditionActive.Footer.Items.Add("InActiveIcon", ComponentType.Icon);
          Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
          Icon.Class.Append("fa fa-lightbulb-slash");

          Card.Footer.Items = new();
          AdvObjectItem Label = Card.Footer.Items.Add("Header", ComponentType.Label);
          Label.Title = new("[ProgramTitle]");
          Label.Value = new("[ProgramId]:[ProgramTitle]");
          // The label shows "id:title". Clicking it opens the same detail page as the card action.
          Label.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ProgramId=[ProgramId]");

          // The hover menu offers per-program shortcuts. Each URL carries [ProgramId] so it
          // resolves to the card's own program.
          AdvObjectItem Menu = Card.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.HoverMenu);
          Menu.Items = new();
          AdvObjectItem MenuIcon;

          MenuIcon = Menu.Items.Add("detail", ComponentType.Icon);
          MenuIcon.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ProgramId=[ProgramId]");
          MenuIcon.Image = new(User.GetIcon(RunOption, "/object/detail.png"));
          MenuIcon.Title = new(User.Title(Titles.Detail));
          MenuIcon.AddAttribute(ItemAttribute.Type, HtmlIconType.Picture.ToString());

          MenuIcon = Menu.Items.Add("Edit", ComponentType.Icon);
          MenuIcon.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?ProgramId=[ProgramId]");
          MenuIcon.Image = new(User.GetIcon(RunOption, "/object/Edit.png"));
          MenuIcon.Title = new(User.Title(Titles.Edit));
          MenuIcon.AddAttribute(ItemAttribute.Type, HtmlIconType.Picture.ToString());

          MenuIcon = Menu.Items.Add("Menu", ComponentType.Icon);
          MenuIcon.Action = User.CreateUrl(RunOption, BaseUrl, "/Menu/?ProgramId=[ProgramId]");
          MenuIcon.Image = new(User.GetIcon(RunOption, "/object/Menu.png"));
          MenuIcon.Title = new(User.Title(Titles.Menu));
          MenuIcon.AddAttribute(ItemAttribute.Type, HtmlIconType.Picture.ToString());

          MenuIcon = Menu.Items.Add("Access", ComponentType.Icon);
          MenuIcon.Action = User.CreateUrl(RunOption, BaseUrl, "/Access/?ProgramId=[ProgramId]");
          MenuIcon.Image = new(User.GetIcon(RunOption, "/object/Access.png"));
          MenuIcon.Title = new(User.Title(Titles.Access));
          MenuIcon.AddAttribute(ItemAttribute.Type, HtmlIconType.Picture.ToString());

          // This icon gets its Picture type through the Add overload rather than an AddAttribute
          // call.
          MenuIcon = Menu.Items.Add("Content", ComponentType.Icon, HtmlIconType.Picture);
          MenuIcon.Action = User.CreateUrl(RunOption, BaseUrl, "/Content/?ProgramId=[ProgramId]");
          MenuIcon.Image = new(User.GetIcon(RunOption, "/object/Content.png"));
          MenuIcon.Title = new(User.Title(Titles.Content));

          MenuIcon = Menu.Items.Add("Objects", ComponentType.Icon);
          MenuIcon.Action = User.CreateUrl(RunOption, BaseUrl, "/Objects/?ProgramId=[ProgramId]");
          MenuIcon.Image = new(User.GetIcon(RunOption, "/object/object.png"));
          MenuIcon.Title = new(User.Title(Titles.Objects));
          MenuIcon.AddAttribute(ItemAttribute.Type, HtmlIconType.Picture.ToString());

          using (AdvObjectItem ListLayout = new("PageLinks", ComponentType.Toolbar))
          {
            ListLayout.Items = new();
            AdvObjectItem Item = ListLayout.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Item.Action = User.CreateUrl(RunOption, "/admin/program/platform/");
            Item.Title = new(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, AllObject, RunOption.DrawOption, null, BaseDetail), "Program", "", "", ListLayout, BaseDetail);
          }
        }
      }
    }
  }
  /// <summary>
  /// Handles form posts from ProgramForm. It checks parameters, decides between insert and edit by
  /// the posted id, checks the matching permission, saves through ProgramControl and then mirrors
  /// the change into Application.Programs. All outcomes return a JavaScript notice, not a page.
  /// </summary>
  private static ActionResult Save(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    ActionMessage Message;
    // ProgramName and ProgramId are checked on their own first. The second check then covers the
    // full field set, and both report the missing names from Message.Note.
    if (!Application.CheckParam(BaseDetail, new string[] { "ProgramName", "ProgramId" }, out Message))
    {
      return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString(), "");
    }
    if (!Application.CheckParam(BaseDetail, new string[] { "ProgramId", "ProgramName", "ProgramCode", "ProgramTitle", "ProgramActive", "ProgramVisible", "ProgramOrder", "ProgramSchema" }, out Message))
    {
      return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString(), "");
    }

    // Get Business Value
    Program SelectProgram = new(BaseDetail);
    // An id of zero or below means a new program. For example, ProgramId 0 requires CanInsert,
    // while ProgramId 7 requires CanEdit, and the denial message matches the case.
    if (SelectProgram.ProgramId <= 0 ? !RunOption.Access.CanInsert : !RunOption.Access.CanEdit)
    {
      return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(SelectProgram.ProgramId <= 0 ? Messages.ErrorInsertAccess : Messages.ErrorEditAccess), "");
    }
    // The database save comes first, and the in-memory collection is touched only when it reports
    // Success.
    SqlResult Result = ProgramControl.Save(User, RunOption, SelectProgram);
    if (Result.ResultType == ResultType.Success)
    {
      if (SelectProgram.ProgramId <= 0)
      {
        // New programs are added to Application.Programs, so they become selectable by id without
        // a Refresh.
        Application.Programs.Add(SelectProgram);
      }
      else
      {
        // For an edit, the loaded instance is updated in place. If the program is not in memory,
        // only the database changes until a Refresh loads it.
        Program Program = Application.Programs[SelectProgram.ProgramId];
        if (Program != null)
        {
          Program.Update(SelectProgram);
        }
      }
      return JavaScript.ShowNotice(User, LogType.Success, Titles.Result, Messages.SuccessSave);
    }
    else
    {
      return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorInSave, Result.ResultMessage);
    }
  }
  /// <summary>
  /// Builds the insert/edit form from a DetailList of field values. Edit passes the stored database
  /// row and Insert passes the request values. A field is prefilled only when its key is present.
  /// </summary>
  private static ActionResult ProgramForm(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    using (AdvObjectItem Page = new("Form", ComponentType.Form))
    {
      Page.Items = new();
      Page.Action = new(BaseUrl);

      // The hidden ProgramId carries the id back to Save. When it is absent (insert), Save sees a
      // non-positive id and takes the insert path.
      AdvObjectItem ProgramId = Page.Items.Add("ProgramId", ComponentType.Hidden);
      ProgramId.FieldType = FieldType.Integer;
      if (BaseDetail["ProgramId"] != null)
      {
        ProgramId.Value = new(BaseDetail["ProgramId"].ToString());
      }

      AdvObjectItem LeftLayout = Page.Items.Add("Left", ComponentType.Frame);
      LeftLayout.Items = new();

      // The left frame gets ColCount 10 and the right frame, which holds the icon, gets 2. Each
      // field in the left frame takes ColCount 6.
      LeftLayout.AddAttribute(ItemAttribute.ColCount, "10");
      AdvObjectItem Field = LeftLayout.Items.Add("ProgramActive", ComponentType.CheckBox);
      Field.Title = new(User.Title(Titles.Active));
      if (BaseDetail["ProgramActive"] != null)
      {
        Field.Value = new(BaseDetail["ProgramActive"].ToString());
      }
      Field.AddAttribute(ItemAttribute.ColCount, "6");


      Field = LeftLayout.Items.Add("ProgramVisible", ComponentType.CheckBox);
      Field.Title = new(User.Title(Titles.ProgramVisible));
      if (BaseDetail["ProgramVisible"] != null)
      {
        Field.Value = new(BaseDetail["ProgramVisible"].ToString());
      }
      Field.AddAttribute(ItemAttribute.ColCount, "6");



      Field = LeftLayout.Items.Add("ProgramCode", ComponentType.TextBox);
      Field.Title = new(User.Title(Titles.SmartCode));
      // ProgramCode is required and limited to 64 characters.
      Field.ItemIsRequired = true;
      Field.ItemMaxLength = 64;
      Field.Class.Append("sp-html");
      if (BaseDetail["ProgramCode"] != null)
      {
        Field.Value = new(BaseDetail["ProgramCode"].ToString());
      }
      Field.AddAttribute(ItemAttribute.ColCount, "6");
      Field.Items = new();
      // The "..." button runs /platform/guid/ and targets the ProgramCode field, so its result is
      // written into that box.
      AdvObjectItem Field1 = Field.Items.Add("guid", ComponentType.Button, HtmlButtonType.Ultra);
      Field1.Title = new("...");
      Field1.Action = new("/platform/guid/");
      Field1.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
      Field1.AddAttribute(ItemAttribute.Ultra_Target, "ProgramCode");


      Field = LeftLayout.Items.Add("ProgramVersion", ComponentType.TextBox);
      Field.Title = new(User.Title(Titles.Version));
      if (BaseDetail["ProgramVersion"] != null)
      {
        Field.Value = new(BaseDetail["ProgramVersion"].ToString());
      }
      Field.AddAttribute(ItemAttribute.ColCount, "6");
      Field = LeftLayout.Items.Add("ProgramEdition", ComponentType.TextBox);
      Field.Title = new(User.Title(Titles.Edition));
      if (BaseDetail["ProgramEdition"] != null)
      {
        Field.Value = new(BaseDetail["ProgramEdition"].ToString());
      }
      Field.AddAttribute(ItemAttribute.ColCount, "6");



      Field = LeftLayout.Items.Add("ProgramOrder", ComponentType.TextBox);
      Field.FieldType = FieldType.Integer;
      Field.Title = new(User.Title(Titles.Order));
      if (BaseDetail["ProgramOrder"] != null)
      {
        Field.Value = new(BaseDetail["ProgramOrder"].ToString());
      }
      Field.AddAttribute(ItemAttribute.ColCount, "6");


      Field = LeftLayout.Items.Add("ProgramName", ComponentType.TextBox);
      Field.Title = new(User.Title(Titles.ProgramName));
      Field.ItemMaxLength = 50;
      Field.Class.Append("sp-html");
      if (BaseDetail["ProgramName"] != null)
      {
        Field.Value = new(BaseDetail["ProgramName"].ToString());
      }
      // The note tells the user that ProgramName expects an English name. The field allows 50
      // characters, the same as ProgramTitle.
      Field.Note = new("English name");
      Field.AddAttribute(ItemAttribute.ColCount, "6");

      Field = LeftLayout.Items.Add("ProgramTitle", ComponentType.TextBox);
      Field.Title = new(User.Language.GetString(User.Title(Titles.ProgramTitle)));
      Field.ItemMaxLength = 50;
      if (BaseDetail["ProgramTitle"] != null)
      {
        Field.Value = new(BaseDetail["ProgramTitle"].ToString());
      }
      Field.AddAttribute(ItemAttribute.ColCount, "6");


      Field = LeftLayout.Items.Add("ProgramFile", ComponentType.Select);
      Field.Title = new(User.Title(Titles.FileSystem));
      if (BaseDetail["ProgramFile"] != null)
      {
        Field.Value = new(BaseDetail["ProgramFile"].ToString());
      }
      // The file-system choice is limited to the two values Windows and Ftp.
      Field.Data = UltraData.Create(User, RunOption, new string[] { "Windows", "Ftp" });
      Field.AddAttribute(ItemAttribute.ColCount, "6");

      Field = LeftLayout.Items.Add("ProgramUrl", ComponentType.TextBox);
      Field.Title = new(User.Title(Titles.Url));
      if (BaseDetail["ProgramUrl"] != null)
      {
        Field.Value = new(BaseDetail["ProgramUrl"].ToString());
      }
      Field.Class.Append("sp-html");
      Field.AddAttribute(ItemAttribute.ColCount, "6");

      Field = LeftLayout.Items.Add("ProgramSchema", ComponentType.Select);
      Field.Title = new(User.Title(Titles.Color));
      if (BaseDetail["ProgramSchema"] != null)
      {
        Field.Value = new(BaseDetail["ProgramSchema"].ToString());
      }
      // Colour schemes come from AdvThemes.Schema. The Title column is shown and the Name column
      // is the submitted value.
      Field.Data = AdvThemes.Schema(User, RunOption);
      Field.AddAttribute(ItemAttribute.Title, "Title");
      Field.AddAttribute(ItemAttribute.Value, "Name");
      Field.AddAttribute(ItemAttribute.ColCount, "6");

      AdvObjectItem RightLayout = Page.Items.Add("Right", ComponentType.Frame);
      RightLayout.Items = new();
      RightLayout.AddAttribute(ItemAttribute.ColCount, "2");
      Field = RightLayout.Items.Add("ProgramIcon", ComponentType.Image);
      Field.Title = new(User.Title(Titles.Icon));
      Field.ItemMaxLength = 150;
      if (BaseDetail["ProgramIcon"] != null)
      {
        Field.Value = new(BaseDetail["ProgramIcon"].ToString());
      }
      // The icon field is an upload image with a 150-character limit on the stored value.
      Field.AddAttribute(ItemAttribute.Type, HtmlImageType.Upload.ToString());


      // The save button posts to the "save" task, and its response is rendered into the divMessage
      // division added below.
      Field = Page.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
      Field.Action = new("/save/");
      Field.Title = new(User.Title(Titles.Save));
      Field.Class.Append("sp-btn-save");
      Field.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
      Field.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");


      Field = Page.Items.Add("divMessage", ComponentType.Division);

      return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
    }
  }
  /// <summary>
  /// Shows the edit form for a resolved program. The form values are reloaded from the database by
  /// id, so they reflect stored data even if the in-memory copy differs.
  /// </summary>
  private static ActionResult Edit(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
  {
    // Without edit permission, the user gets a note and the database is not queried.
    if (RunOption.Access.CanEdit != true)
    {
      return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Program), User.Message(Messages.ErrorEditAccess), "", "", "");
    }
    using (SqlOption SqlOption = new())
    {
      using (AdvData Data = ProgramControl.GetProgram(User, RunOption, SelectProgram.ProgramId))
      {
        // The program exists in memory but has no database row for this id, so editing stops with
        // a warning prolog.
        if (!Data.Read())
        {
          return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "EditProgram", "Error", User.Message(Messages.ErrorFindProgram));
        }

        using (AdvObjectItem MainLinkLayout = new("PageLinks", ComponentType.Toolbar))
        {
          MainLinkLayout.Items = new();
          AdvObjectItem Item = MainLinkLayout.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
          // Source is compared case-insensitively. The detail page sends "Detail", which sends
          // Back to that detail page; any other source goes back to the list.
          if (string.Equals(BaseDetail.Get("Source"), "detail", StringComparison.OrdinalIgnoreCase))
          {
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
          }
          else
          {
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
          }
          Item.Title = new(User.Title(Titles.Back));
          Item.Image = new AdvObjectImage("Back.png");

          // RowToDetail turns the current row into a DetailList so ProgramForm can prefill from it
          // the same way it does from request values.
          return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), User.Title(Titles.Edit) + " " + User.Language.GetString(SelectProgram.ProgramTitle), ProgramForm(User, RunOption, Data.RowToDetail()), "Program", "", "", MainLinkLayout, BaseDetail);
        }
      }
    }
  }
  /// <summary>
  /// Shows an empty insert form. Because the form is built from the request's BaseDetail, query
  /// values such as ProgramName can prefill it.
  /// </summary>
  private static ActionResult Insert(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    if (RunOption.Access.CanInsert != true)
    {
      return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Program), User.Message(Messages.ErrorInsertAccess), "", "", "");
    }
    using (ActionResult Result = ProgramForm(User, RunOption, BaseDetail))
    {
      using (AdvObjectItem MainLinkLayout = new("PageLinks", ComponentType.Toolbar))
      {
        MainLinkLayout.Items = new();
        AdvObjectItem Item = MainLinkLayout.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
        Item.Action = new(BaseUrl);
        Item.Title = new(User.Title(Titles.Back));
        Item.Image = new AdvObjectImage("Back.png");

        return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/insert/"), User.Title(Titles.Insert), Result, "program", "", "", MainLinkLayout, BaseDetail);
      }
    }
  }

  /// <summary>
  /// Builds the read-only summary shown before a delete, with a delete button that calls DeleteUrl
  /// with Confirm=True and the program id. Delete and DeleteForce both use it, and only the URL
  /// differs, so the confirming click returns to the same handler.
  /// </summary>
  private static ActionResult DeleteForm(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram, string DeleteUrl)
  {
    using (DetailList Actions = ProgramControl.GetProgram(User, RunOption, SelectProgram.ProgramId).ToRowDetail())
    {
      // An empty row detail means the database has no row for this id, so the form is not built.
      if (Actions.Count == 0)
      {
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteProgram", "Error", User.Message(Messages.ErrorFindProgram));
      }

      using (AdvObjectItem Page = new("Page", ComponentType.Page))
      {
        Page.Items = new();

        AdvObjectItem Field = Page.Items.Add("Visible", ComponentType.CheckBox);
        Field.FieldName = "ProgramVisible";
        Field.Title = new(User.Title(Titles.ProgramVisible));
        if (Actions["ProgramVisible"] != null)
        {
          Field.Value = new(Actions["ProgramVisible"].ToString());
        }

        Field = Page.Items.Add("Active", ComponentType.CheckBox);
        Field.FieldName = "ProgramActive";
        Field.Title = new(User.Title(Titles.Active));
        if (Actions["ProgramActive"] != null)
        {
          Field.Value = new(Actions["ProgramActive"].ToString());
        }

        Field = Page.Items.Add("SmartCode", ComponentType.Label);
        Field.FieldName = "ProgramCode";
        Field.Title = new(User.Title(Titles.SmartCode));
        if (Actions["ProgramCode"] != null)
        {
          Field.Value = new(Actions["ProgramCode"].ToString());
        }

        Field = Page.Items.Add("Order", ComponentType.Label);
        Field.FieldName = "ProgramOrder";
        Field.Title = new(User.Title(Titles.Order));
        if (Actions["ProgramOrder"] != null)
        {
          Field.Value = new(Actions["ProgramOrder"].ToString());
        }

        Field = Page.Items.Add("Name", ComponentType.Label);
        Field.FieldName = "ProgramName";
        Field.Title = new(User.Title(Titles.Name));
        if (Actions["ProgramName"] != null)
        {
          Field.Value = new(Actions["ProgramName"].ToString());
        }

        Field = Page.Items.Add("Title", ComponentType.Label);
        Field.FieldName = "ProgramTitle";
        Field.Title = new(User.Title(Titles.Title));
        if (Actions["ProgramTitle"] != null)
        {
          Field.Value = new(Actions["ProgramTitle"].ToString());
        }

        Field = Page.Items.Add("Icon", ComponentType.Picture);
        Field.FieldName = "ProgramIcon";
        Field.Title = new(User.Title(Titles.Icon));
        Field.Class.Append("sp-logo-large");
        if (Actions["ProgramIcon"] != null)
        {
          Field.Value = new(Actions["ProgramIcon"].ToString());
        }

        Field = Page.Items.Add("FileSystem", ComponentType.Label);
        Field.FieldName = "ProgramFile";
        Field.Title = new(User.Title(Titles.FileSystem));
        // The file-system label gets the same large-logo class as the icon.
        Field.Class.Append("sp-logo-large");
        if (Actions["ProgramFile"] != null)
        {
          Field.Value = new(Actions["ProgramFile"].ToString());
        }

        Field = Page.Items.Add("Scheme", ComponentType.Label);
        Field.FieldName = "ProgramSchema";
        Field.Title = new(User.Title(Titles.Scheme));
        if (Actions["ProgramSchema"] != null)
        {
          Field.Value = new(Actions["ProgramSchema"].ToString());
        }

        Field = Page.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
        Field.Title = new(User.Title(Titles.Delete));
        Field.Class.Append("sp-btn-delete");
        // Adding Confirm=True is what moves the handler from showing this form to performing the
        // delete. The result is rendered into divDeleteProgram.
        Field.Action = new(DeleteUrl + "/?Confirm=True&ProgramId=" + SelectProgram.ProgramId.ToString());
        Field.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        Field.AddAttribute(ItemAttribute.Ultra_Target, "divDeleteProgram");

        Field = Page.Items.Add("divDeleteProgram", ComponentType.Division);

        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
      }
    }
  }
  /// <summary>
  /// Checks in order: delete permission, not the last loaded program, and no live objects. Each
  /// refusal is logged with Savelog before a note is shown. Then, without Confirm, it shows the
  /// confirmation page; with Confirm, it deletes.
  /// </summary>
  private static ActionResult Delete(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
  {
    if (RunOption.Access.CanDelete != true)
    {
      Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteProgram", "Error", User.Message(Messages.ErrorDeleteAccess));
      return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Program), User.Message(Messages.ErrorDeleteAccess), "", "", "");
    }

    // When Application.Programs holds exactly one program, deletion is refused so the last program
    // stays.
    if (Application.Programs.Count == 1)
    {
      Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteProgram", "Error", User.Message(Messages.ErrorNotDeleteUse));
      return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.DeleteBusiness), User.Message(Messages.ErrorNotDeleteUse));
    }
    using (SqlOption SqlOption = new())
    {
      string Tmp;
      // Counts non-deleted rows in Objects for this program, and the scalar is compared as text.
      // For example, "3" blocks the delete and only "0" lets it continue.
      Tmp = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, $"Select Count(*) as ACount from Objects where (ProgramId={SelectProgram.ProgramId.ToString()})and(Deleted=0)", "ACount").Result.ToString();
      if (Tmp != "0")
      {
        Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteProgram", "Error", "Can not Delete Program because Exist Object");

        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Delete), "Can not Delete Program because Exist Object");
      }

      // Only the presence of Confirm is checked, so any value, including "False", proceeds to
      // deletion.
      if (BaseDetail["Confirm"] == null)
      {
        using (AdvObjectItem MainLinkLayout = new("PageLinks", ComponentType.Toolbar))
        {
          MainLinkLayout.Items = new();
          AdvObjectItem Item = MainLinkLayout.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
          Item.Action = new(BaseUrl);
          Item.Title = new(User.Title(Titles.Back));
          Item.Image = new AdvObjectImage("Back.png");

          return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/delete/"), User.Title(Titles.Delete) + " " + SelectProgram.ProgramName, DeleteForm(User, RunOption, BaseDetail, SelectProgram, UltraUrl.Combine(BaseUrl, "/delete/")), "Program", "", "", MainLinkLayout, BaseDetail);
        }
      }
      else
      {
        SqlResult SqlResult;
        // Deletion goes through BusinessControl.Delete with false. On success the notice is
        // followed by a jump to the list. Application.Programs is not changed here, so Refresh is
        // what drops deleted programs from memory.
        SqlResult = BusinessControl.Delete(User, RunOption, SelectProgram, false);
        if (SqlResult.ResultType == ResultType.Success)
        {
          return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete)).Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/list/")));
        }
        else
        {
          return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete));
        }
      }
    }
  }

  /// <summary>
  /// Administrator-only variant of Delete. It also requires CanDelete but skips the last-program
  /// and object-count checks, then follows the same confirm-then-delete flow and the same
  /// BusinessControl.Delete call.
  /// </summary>
  private static ActionResult DeleteForce(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
  {
    if (!User.IsAdministrator)
    {
      Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteProgram", "Error", User.Message(Messages.ErrorDeleteAccess));
      return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Program), User.Message(Messages.ErrorDeleteAccess), "", "", "");
    }

    if (RunOption.Access.CanDelete != true)
    {
      Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "DeleteProgram", "Error", User.Message(Messages.ErrorDeleteAccess));
      return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Program), User.Message(Messages.ErrorDeleteAccess), "", "", "");
    }

    if (BaseDetail["Confirm"] == null)
    {
      using (AdvObjectItem MainLinkLayout = new("PageLinks", ComponentType.Toolbar))
      {
        MainLinkLayout.Items = new();
        AdvObjectItem Item = MainLinkLayout.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
        Item.Action = new(BaseUrl);
        Item.Title = new(User.Title(Titles.Back));
        Item.Image = new AdvObjectImage("Back.png");

        return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/DeleteForce/"), User.Title(Titles.Delete) + " " + SelectProgram.ProgramName, DeleteForm(User, RunOption, BaseDetail, SelectProgram, UltraUrl.Combine(BaseUrl, "/DeleteForce/")), "Program", "", "", MainLinkLayout, BaseDetail);
      }
    }
    else
    {
      SqlResult SqlResult;
      SqlResult = BusinessControl.Delete(User, RunOption, SelectProgram, false);
      if (SqlResult.ResultType == ResultType.Success)
      {
        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete)).Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/list/")));
      }
      else
      {
        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete));
      }
    }
  }
  /// <summary>
  /// Reloads program state from every row of Programs, ordered by ProgramOrder. Live rows are added
  /// to Application.Programs and rows marked deleted are removed by name. The counts are reported
  /// and the landing page is shown again.
  /// </summary>
  private static ActionResult Refresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    using (SqlOption MySqlOption = new())
    {
      using (AdvData Result = Application.Query.ExecSQL(User, RunOption, MySqlOption, "Select * from Programs order by ProgramOrder"))
      {
        int Saved = 0;
        int Deleted = 0;
        while (Result.Read())
        {
          // The Deleted value's text is lowercased and compared with "false". A boolean false
          // gives "False", then "false", and counts as live; any other text sends the row to
          // removal.
          if (Result["Deleted"].ToString().ToLower() == "false")
          {
            Application.Programs.Add(Result);
            Saved++;
          }
          else
          {
            // Removal is keyed by ProgramName, while the rest of this class looks programs up by
            // id.
            Application.Programs.Remove(Result["ProgramName"].ToString());
            Deleted++;
          }
        }
        // For example, 4 live rows and 1 deleted row give "Total 4 Deleted 1", followed by
        // navigation to BaseUrl.
        return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), "Total " + Saved.ToString() + " Deleted " + Deleted.ToString()).Append(JavaScript.ShowPage(BaseUrl));
      }
    }
  }
  /// <summary>
  /// Shows one program in three portlets: identity fields and icon, management links, and links to
  /// related admin areas. Every link carries this program's id, and many carry Source=Detail so the
  /// target can send the user back here.
  /// </summary>
  private static ActionResult Detail(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
  {
    using (AdvObjectItem AllObject = new("Page", ComponentType.Division))
    {
      AllObject.Items = new();

      AdvObjectItem Board;
      AdvObjectItem Page;
      AdvObjectItem Field;


      Board = AllObject.Items.Add("Board", ComponentType.Portlet);
      Board.Items = new();
      Board.Title = new(User.Title(Titles.Detail));
      Board.Class.Append("sp-c-12");
      AdvObjectItem PageEntry = Board.Items.Add("Body", ComponentType.Division);
      PageEntry.Items = new AdvObjectItems();
      Page = PageEntry.Items.AddByDivision("Body", ComponentType.Page, "sp-c-8");
      Page.Items = new();


      Field = Page.Items.Add("ProgramCode", ComponentType.Label);
      Field.Title = new(User.Title(Titles.Code));
      Field.Value = new(SelectProgram.ProgramCode);

      Field = Page.Items.Add("ProgramName", ComponentType.Label);
      Field.Title = new(User.Title(Titles.Name));
      Field.Value = new(SelectProgram.ProgramName);

      Field = Page.Items.Add("ProgramTitle", ComponentType.Label);
      Field.Title = new(User.Title(Titles.Name));
      // The title is localized from its stored language key, the same as in List.
      Field.Value = new(User.Language.GetString(SelectProgram.ProgramTitle));

      Page = PageEntry.Items.AddByDivision("Right", ComponentType.Page, "sp-c-4");
      Page.Items = new();
      Field = Page.Items.Add("ProgramIcon", ComponentType.Picture);
      Field.Title = new(User.Title(Titles.BusinessLogo));
      Field.Value = new(SelectProgram.ProgramIcon);




      Board = AllObject.Items.Add("Board", ComponentType.Portlet);
      Board.Items = new();

      Board.Title = new(User.Title(Titles.Option));
      Board.Class.Append("sp-c-12");
      AdvObjectItem ButtonsEntry = Board.Items.Add("Buttons", ComponentType.Division);
      if (User.Language.IsRightToLeft)
      {
        ButtonsEntry.Class.Append("sp-rtl");
      }
      ButtonsEntry.Items = new();


      Field = ButtonsEntry.Items.Add("Edit", SystemElementType.LinkIcon);
      Field.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new(User.GetIcon(RunOption, "/object/Edit.png"));
      Field.Title = new(User.Title(Titles.Edit));

      // This item is keyed by the localized Delete title rather than a fixed name.
      Field = ButtonsEntry.Items.Add(User.Title(Titles.Delete), SystemElementType.LinkIcon);
      Field.Title = new(User.Title(Titles.Delete));
      Field.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new AdvObjectImage("Delete.png");

      // The force-delete link is shown only to administrators, which matches the administrator
      // check in DeleteForce.
      if (User.IsAdministrator)
      {
        Field = ButtonsEntry.Items.Add(User.Title(Titles.Delete), SystemElementType.LinkIcon);
        Field.Title = new(User.Title(Titles.DeleteForce));
        Field.Action = User.CreateUrl(RunOption, BaseUrl, "/DeleteForce/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
        Field.Image = new AdvObjectImage("Delete.png");
      }

      Field = ButtonsEntry.Items.Add(User.Title(Titles.Objects), SystemElementType.LinkIcon);
      Field.Title = new(User.Title(Titles.Objects));
      Field.Action = User.CreateUrl(RunOption, BaseUrl, "/Objects/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new AdvObjectImage("object.png");

      Field = ButtonsEntry.Items.Add(User.Title(Titles.Defaults), SystemElementType.LinkIcon);
      Field.Title = new(User.Title(Titles.Defaults));
      Field.Action = User.CreateUrl(RunOption, BaseUrl, "/default/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new AdvObjectImage("Default.png");


      Field = ButtonsEntry.Items.Add(User.Title(Titles.Menu), SystemElementType.LinkIcon);
      Field.Title = new(User.Title(Titles.Menu));
      Field.Action = User.CreateUrl(RunOption, BaseUrl, "/Menu/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new AdvObjectImage("Menu.png");

      Board = AllObject.Items.Add("Board", ComponentType.Portlet);
      Board.Items = new();
      Board.Title = new(User.Title(Titles.Action));
      Board.Class.Append("sp-c-12");
      ButtonsEntry = Board.Items.Add("Buttons", ComponentType.Division);
      if (User.Language.IsRightToLeft)
      {
        ButtonsEntry.Class.Append("sp-rtl");
      }
      ButtonsEntry.Items = new();
      // SetBackUrl builds a suffix pointing back to this program under BaseUrl. It is appended
      // straight after the ProgramId value in the external database links so those pages can
      // return here.
      string BackUrl = Code.SetBackUrl(RunOption, BaseUrl + "?ProgramId=" + SelectProgram.ProgramId.ToString());
      Field = ButtonsEntry.Items.Add("Setting", SystemElementType.LinkIcon);
      Field.Title = new(User.Title(Titles.Setting));
      Field.Action = User.CreateUrl(RunOption, "/admin/studio/database/setting/?ProgramId=" + SelectProgram.ProgramId.ToString() + BackUrl);
      Field.Image = new AdvObjectImage("database.png");

      Field = ButtonsEntry.Items.Add("Database", SystemElementType.LinkIcon);
      Field.Action = User.CreateUrl(RunOption, "/admin/database/?ProgramId=" + SelectProgram.ProgramId.ToString() + BackUrl);
      Field.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Database.png"));
      Field.Title = new(User.Title(Titles.DataBase));

      Field = ButtonsEntry.Items.Add("Restrict", SystemElementType.LinkIcon);
      // The restrict page lives outside BaseUrl and receives Source=Detail instead of the back-URL
      // suffix.
      Field.Action = User.CreateUrl(RunOption, "/admin/User/Restrict/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Restrict.png"));
      Field.Title = new(User.Title(Titles.Restrict));

      Field = ButtonsEntry.Items.Add("version", SystemElementType.LinkIcon);
      Field.Action = User.CreateUrl(RunOption, BaseUrl, "/version/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/version.png"));
      Field.Title = new(User.Title(Titles.Version));


      Field = ButtonsEntry.Items.Add("Release", SystemElementType.LinkIcon);
      Field.Action = User.CreateUrl(RunOption, BaseUrl, "/Releases/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Release.png"));
      Field.Title = new(User.Title(Titles.Release));


      // This item reuses the name "Release" but links to the access task.
      Field = ButtonsEntry.Items.Add("Release", SystemElementType.LinkIcon);
      Field.Action = User.CreateUrl(RunOption, BaseUrl, "/access/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
      Field.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
      Field.Title = new(User.Title(Titles.Access));

      using (ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail))
      {
        using (AdvObjectItem MainLinkLayout = new("PageLinks", ComponentType.Toolbar))
        {
          MainLinkLayout.Items = new();
          AdvObjectItem Item1 = MainLinkLayout.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
          Item1.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
          Item1.Title = new(User.Title(Titles.Back));
          Item1.Image = new AdvObjectImage("Back.png");

          Result.Append(ElementCompiler.Compile(User, RunOption, AllObject, RunOption.DrawOption, null, BaseDetail));
          // The program's own title and icon are used as the page title and page image.
          return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/Detail/"), SelectProgram.ProgramTitle, Result, SelectProgram.ProgramIcon, "", "", MainLinkLayout, BaseDetail);
        }
      }
    }
  }
  /// <summary>
  /// Returns the stored ProgramVersion of the non-deleted row as plain text rather than a full
  /// page, so a caller can insert the value directly.
  /// </summary>
  private static ActionResult Version(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
  {
    using (SqlOption SqlOption = new())
    {
      return new(User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, $"select top 1 ProgramVersion from Programs where (ProgramId={SelectProgram.ProgramId.ToString()})and(Deleted=0)", "ProgramVersion").Result.ToString());
    }
  }
  /// <summary>
  /// Registers a Program-level "Interface" setting page with two selects: the decimal symbol (., /,
  /// , or ') and the grouping symbol (, . or '). Each option's value and label are the same
  /// character, and each select takes ColCount 6.
  /// </summary>
  public static void InitialProgramSetting()
  {
    ProgramSettingPage Page = Application.SettingPages.Add(SettingType.Program, ActionCategory.Control, "Program", "Interface", "Interface");
    ProgramSettingPageItem Item = Page.Add("AppDecimalSymbol", Titles.DecimalSymbol, ComponentType.Select);
    Item.AddData(".", ".");
    Item.AddData("/", "/");
    Item.AddData(",", ",");
    Item.AddData("'", "'");
    Item.AddAttribute(ItemAttribute.ColCount, "6");

    Item = Page.Add("AppGroupingSymbol", Titles.GroupingSymbol, ComponentType.Select);
    Item.AddData(",", ",");
    Item.AddData(".", ".");
    Item.AddData("'", "'");
    Item.AddAttribute(ItemAttribute.ColCount, "6");
  }

  /// <summary>
  /// Shared by action registration, task parsing and every link in this class. It starts and ends
  /// with a slash, so BaseUrl + Task + "/" gives, for example, "/admin/program/setting/edit/".
  /// Changing it moves every route and link together.
  /// </summary>
  private static string BaseUrl = "/admin/program/setting/";
}
