/*
 * Registers the platform's administration actions for search, restart, refresh and application
 * management, and draws the pages behind them. Initial must run first. It binds each handler to a
 * key, a URL prefix, a security level and a theme through Application.Add. Each handler then
 * branches on the sub-action that Code.GetActionType returns for its prefix. Every page is built
 * as a tree of AdvObjectItem nodes and rendered by ElementCompiler.Compile, usually wrapped by
 * UltraPage.ShowPage with a toolbar. Lookup pages build SQL text from request values, and refresh
 * hands checkbox flags to Application.Refresh and answers with a script that marks cards finished.
 */
using System;
using System.Text;

/// <summary>
/// Static class with no instance state. The only shared value is BaseUrl, used both when
/// registering the manage action and when resolving its sub-actions.
/// </summary>
public static class ShowApplication
{

  /// <summary>
  /// Initial
  /// </summary>
  public static void Initial()
  {
    // Search is registered Hidden and at High security, drawn with admin themes under
    // /admin/search/. Its handler is ShowSearch, which fans the keyword out to every action tagged
    // ActionType.Search.
    ActionItem R = Application.Add("platform.Search", "Search", ShowSearch,
        new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden },
        SecurityType.High, ThemesType.AdminThemes, "/admin/search/", "");
    R.ActTitle = new AdvObjectPart("language.Search");


    // Restart is the only one of the four registered with ThemesType.UserThemes rather than
    // AdminThemes, and it is not Hidden.
    R = Application.Add("platform.RestartApplication", "RestartApplication", RestartApplication,
        new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform },
        SecurityType.High, ThemesType.UserThemes, "/admin/restart/", "");
    R.ActTitle = new AdvObjectPart("language.RestartApplication");

    // Refresh is served under /admin/refresh/ with the Refresh.png image. Its handler dispatches
    // further on the quick and run sub-actions.
    R = Application.Add("platform.RefreshApplication", "RefreshApplication", Refresh,
        new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform },
        SecurityType.High, ThemesType.AdminThemes, "/admin/refresh/", "Refresh.png");
    R.ActTitle = new AdvObjectPart("language.RefreshApplication");

    // Manage is the only action registered with SecurityType.Base instead of High. Its URL comes
    // from BaseUrl, which is declared further down. As a static field initializer it is assigned
    // before any static method of the class runs, so it is set by the time Initial reads it.
    R = Application.Add("platform.ManageApplication", "ManageApplication", ManageApplication,
                new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden },
                SecurityType.Base, ThemesType.AdminThemes, BaseUrl, "application.png");
    R.ActTitle = new AdvObjectPart("language.ManageApplication");

  }

  /// <summary>
  /// URL prefix of the manage action. GetActionType uses it to split out the status, search, tools,
  /// action and setting branches.
  /// </summary>
  private static string BaseUrl = "/admin/application/";

  /// <summary>
  /// ManageApplication
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  /// <returns></returns>
  private static ActionResult ManageApplication(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // The sub-action is resolved relative to BaseUrl. ShowStatus repeats the same call with the
    // longer prefix /admin/application/status/ to detect its own clear sub-action.
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
    switch (ActionType)
    {
      case "status":
        return ShowStatus(User, RunOption, BaseDetail);
      case "search":
        return SearchObject(User, RunOption, BaseDetail);
      case "tools":
        return ApplicationTools.Draw(User, RunOption, BaseDetail);
      case "action":
        return ShowAction(User, RunOption, BaseDetail);
      case "setting":
        return ShowApplicationSetting.Draw(User, RunOption, BaseDetail);

      // An empty sub-action means the bare manage URL. The platform program is handed to the
      // action at /admin/platform/, and any other non-zero program id gets the account view. Only
      // program id 0, when it differs from the platform id, breaks out of the switch and reaches
      // the dashboard drawn below.
      case "":
        if (User.Program(RunOption).ProgramId == Platform.PlatformId)
        {
          return Application.Run(User, RunOption, "/admin/platform/", BaseDetail);
        }
        else
        {
          if (User.Program(RunOption).ProgramId != 0)
          {
            return AccountApplication.Draw(User, RunOption, BaseDetail);
          }
        }
        break;
      default:
        // Any sub-action name not listed above ends here with the not-found error message. No page
        // tree is built.
        return new ActionResult(User.Message(Messages.ErrorNotFindAction));
    }
    // The dashboard tree is a sp-main division holding one centred wrapper. The wrapper contains
    // the logo block, the initialisation board and a board of eight link cards. The using block
    // disposes the tree after Compile has produced the result.
    using (AdvObjectItem Result = new AdvObjectItem("Main", ComponentType.Division))
    {
      Result.Items = new AdvObjectItems();
      Result.Class.Append("sp-main");
      AdvObjectItem Wrapper = Result.Items.Add("Wrapper", ComponentType.Division);
      Wrapper.Class.Append("sp-w-10 sp-m-auto sp-pt-5 sp-pb-5");
      Wrapper.Items = new AdvObjectItems();
      // The NoContainer type is set as an attribute on the wrapper division.
      Wrapper.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
      AdvObjectItem Logo = Wrapper.Items.AddByDivision("Logo", ComponentType.Division, "sp-center sp-mb-4");
      Logo.Items = new AdvObjectItems();
      Logo.Class.Append("sp-logotype");
      AdvObjectItem Text = Logo.Items.Add("text", ComponentType.LinkLabel);
      Text.Class.Append("text");
      Text.Items = new AdvObjectItems();
      // The logo text carries an Ultra_Action link to /admin/platform/advance/, and its Title is
      // the platform version string.
      Text.AddAttribute(ItemAttribute.Ultra_Action, "/admin/platform/advance/");
      Text.Title = new AdvObjectPart(Platform.PlatformVersion);

      AdvObjectItem TitleLabel = Text.Items.Add("ApplicationTitle", ComponentType.Label);
      TitleLabel.AddAttribute(ItemAttribute.Type, HtmlLabelType.Span.ToString());
      TitleLabel.Class.Append("sp-font-bold");
      TitleLabel.Class.Append("sp-font-exxlarge");
      // The heading shows the configured application title. When that is null or empty, it falls
      // back to the user's localised Application title.
      if (!string.IsNullOrEmpty(Application.ApplicationTitle))
      {
        TitleLabel.Value = new ActionResult(Application.ApplicationTitle);
      }
      else
      {
        TitleLabel.Value = new ActionResult(User.Title(Titles.Application));
      }

      AdvObjectItem slogon = Logo.Items.Add("slogon", ComponentType.Division);
      slogon.Class.Append("sp-slogon");
      // The slogan division is always added. It only gets a value when a slogan is configured, so
      // otherwise it stays empty.
      if (!string.IsNullOrEmpty(Application.ApplicationSlogon))
      {
        slogon.Value = new ActionResult(Application.ApplicationSlogon);
      }

      AdvObjectItem Messages = Wrapper.Items.Add("board", ComponentType.Board);
      // The first board's content is whatever AdvInitial.InitialPlatform returns for this user and
      // request.
      Messages.Value = AdvInitial.InitialPlatform(User, RunOption, BaseDetail);

      // Every card below follows one pattern. It sets a footer, a value text, an icon and a strong
      // label, and the icon and label carry the same Ultra_Action URL. Changing a card's target
      // therefore means editing both attribute lines.
      AdvObjectItem MessagesTab = Wrapper.Items.Add("board", ComponentType.Board);
      MessagesTab.Items = new AdvObjectItems();
      // A single background class is shared by all eight cards so they look alike.
      string cardclass = "sp-bg-context70";
      AdvObjectItem Application0 = MessagesTab.Items.AddByDivision("Application", ComponentType.Card, "sp-c-3");
      Application0.ItemName = "Application";
      // This footer uses the raw ApplicationTitle. It does not get the localised fallback used by
      // the heading above, so it is empty when no title is configured.
      Application0.Footer = new AdvObjectPart(Application.ApplicationTitle);
      Application0.Class.Append(cardclass);
      Application0.Value = new ActionResult(User.Title(Titles.Application));
      Application0.Items = new AdvObjectItems();
      AdvObjectItem icon1 = Application0.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
      icon1.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
      icon1.Class.Append("fa-suitcase fa-4x");
      // The application card's URLs pass _source=platform, while the other seven cards pass
      // _source=application.
      icon1.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/Application/setting/?_source=platform"));
      AdvObjectItem label1 = Application0.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
      label1.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
      label1.Value = new ActionResult(User.Title(Titles.Application));
      label1.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/Application/setting/?_source=platform"));
      // The tools card links to /admin/application/Tools/, which GetActionType routes back into
      // this class's tools branch.
      AdvObjectItem Tools = MessagesTab.Items.AddByDivision("Tools", ComponentType.Card, "sp-c-3");
      Tools.ItemName = "Tools";
      Tools.Footer = new AdvObjectPart(User.Title(Titles.Tools));
      Tools.Class.Append(cardclass);
      Tools.Value = new ActionResult(User.Title(Titles.Tools));
      Tools.Items = new AdvObjectItems();
      AdvObjectItem icon2 = Tools.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
      icon2.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
      icon2.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/application/Tools/?_source=application"));
      icon2.Class.Append("fa-wrench fa-4x");
      AdvObjectItem label2 = Tools.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
      label2.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
      label2.Value = new ActionResult(User.Title(Titles.Tools));
      label2.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/application/Tools/?_source=application"));
      // The studio card links to /admin/studio/.
      AdvObjectItem studio = MessagesTab.Items.AddByDivision("studio", ComponentType.Card, "sp-c-3");
      studio.ItemName = "Studio";
      studio.Footer = new AdvObjectPart(User.Title(Titles.Studio));
      studio.Class.Append(cardclass);
      studio.Value = new ActionResult(User.Title(Titles.Studio));
      studio.Items = new AdvObjectItems();
      AdvObjectItem icon3 = studio.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
      icon3.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
      icon3.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/studio/?_source=application"));
      icon3.Class.Append("fa-university fa-4x");
      AdvObjectItem label3 = studio.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
      label3.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
      label3.Value = new ActionResult(User.Title(Titles.Studio));
      label3.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/studio/?_source=application"));
      // The users card links to /admin/User/.
      AdvObjectItem Users = MessagesTab.Items.AddByDivision("User", ComponentType.Card, "sp-c-3");
      Users.ItemName = "User";
      Users.Footer = new AdvObjectPart(User.Title(Titles.Users));
      Users.Class.Append(cardclass);
      Users.Value = new ActionResult(User.Title(Titles.Users));
      Users.Items = new AdvObjectItems();
      AdvObjectItem icon4 = Users.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
      icon4.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
      icon4.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/User/?_source=application"));
      icon4.Class.Append("fa-users fa-4x");
      AdvObjectItem label4 = Users.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
      label4.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
      label4.Value = new ActionResult(User.Title(Titles.Users));
      label4.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/User/?_source=application"));
      // The log card links to /admin/ProLog/.
      AdvObjectItem Log = MessagesTab.Items.AddByDivision("Log", ComponentType.Card, "sp-c-3");
      Log.ItemName = "Log";
      Log.Footer = new AdvObjectPart(User.Title(Titles.Log));
      Log.Class.Append(cardclass);
      Log.Value = new ActionResult(User.Title(Titles.Log));
      Log.Items = new AdvObjectItems();
      AdvObjectItem icon5 = Log.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
      icon5.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
      icon5.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/ProLog/?_source=application"));
      icon5.Class.Append("fa-tags fa-4x");
      AdvObjectItem label5 = Log.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
      label5.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
      label5.Value = new ActionResult(User.Title(Titles.Log));
      label5.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/ProLog/?_source=application"));
      // The settings card links to /admin/Setting/.
      AdvObjectItem Setting = MessagesTab.Items.AddByDivision("Setting", ComponentType.Card, "sp-c-3");
      Setting.ItemName = "Setting";
      Setting.Footer = new AdvObjectPart(User.Title(Titles.Setting));
      Setting.Class.Append(cardclass);
      Setting.Value = new ActionResult(User.Title(Titles.Setting));
      Setting.Items = new AdvObjectItems();
      AdvObjectItem icon6 = Setting.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
      icon6.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
      icon6.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/Setting/?_source=application"));
      icon6.Class.Append("fa-cogs fa-4x");
      AdvObjectItem label6 = Setting.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
      label6.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
      label6.Value = new ActionResult(User.Title(Titles.Setting));
      label6.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/Setting/?_source=application"));
      // The status card links to /admin/Application/Status/, the status branch of this same
      // action, which is drawn by ShowStatus.
      AdvObjectItem Status = MessagesTab.Items.AddByDivision("Status", ComponentType.Card, "sp-c-3");
      Status.ItemName = "Status";
      Status.Footer = new AdvObjectPart(User.Title(Titles.Status));
      Status.Class.Append(cardclass);
      Status.Value = new ActionResult(User.Title(Titles.Status));
      Status.Items = new AdvObjectItems();
      AdvObjectItem icon7 = Status.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
      icon7.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
      icon7.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/Application/Status/?_source=application"));
      icon7.Class.Append("fa-check-square fa-4x");
      AdvObjectItem label7 = Status.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
      label7.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
      label7.Value = new ActionResult(User.Title(Titles.Status));
      label7.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/Application/Status/?_source=application"));
      // The advance card links to /admin/Advance/.
      AdvObjectItem Advance = MessagesTab.Items.AddByDivision("Advance", ComponentType.Card, "sp-c-3");
      Advance.ItemName = "Advance";
      Advance.Footer = new AdvObjectPart(User.Title(Titles.Advance));
      Advance.Class.Append(cardclass);
      Advance.Value = new ActionResult(User.Title(Titles.Advance));
      Advance.Items = new AdvObjectItems();
      AdvObjectItem icon8 = Advance.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
      icon8.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
      icon8.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/Advance/?_source=application"));
      icon8.Class.Append("fa-list fa-4x");
      AdvObjectItem label8 = Advance.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
      label8.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
      label8.Value = new ActionResult(User.Title(Titles.Advance));
      label8.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, "/admin/Advance/?_source=application"));


      // The whole tree is compiled with the request's DrawOption, and the compiled result is what
      // the action returns.
      return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail);
    }
  }

  /// <summary>
  /// ShowStatus
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  private static ActionResult ShowStatus(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    ActionResult R;
    // The clear sub-action short-circuits to ClearStatus before any page is built.
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/application/status/");
    if (ActionType == "clear")
    {
      return ClearStatus(User, RunOption, BaseDetail);
    }
    R = new ActionResult(ResultType.Success);
    // The using statements below scope a ClientLog and an AdvData instance that are created but
    // never named. They are disposed only after the page has been returned from inside them.
    using (new ClientLog())
    {
      using (AdvObjectItem Tab = new AdvObjectItem("TabList", ComponentType.TabList))
      {
        Tab.Items = new AdvObjectItems();
        // The Summary tab is filled by Summary. The next three tabs show the initial, task and
        // application logs, each converted with ToData and rendered through ClientLog.ShowLog.
        AdvObjectItem SummaryTab = Tab.Items.Add("Summary", ComponentType.Tab);
        SummaryTab.Title = new AdvObjectPart(User.Title(Titles.Summary));
        SummaryTab.Value = Summary(User, RunOption, BaseDetail);
        AdvObjectItem InitialLogTab = Tab.Items.Add("InitialLog", ComponentType.Tab);
        InitialLogTab.Title = new AdvObjectPart(User.Title(Titles.Initial));
        InitialLogTab.Value = ClientLog.ShowLog(User, RunOption, Application.InitialLog.ToData(User, RunOption), BaseDetail);
        AdvObjectItem TasksTab = Tab.Items.Add("Tasks", ComponentType.Tab);
        TasksTab.Title = new AdvObjectPart(User.Title(Titles.Tasks));
        TasksTab.Value = ClientLog.ShowLog(User, RunOption, Application.TaskLog.ToData(User, RunOption), BaseDetail);
        AdvObjectItem LogTab = Tab.Items.Add("Log", ComponentType.Tab);
        LogTab.Title = new AdvObjectPart(User.Title(Titles.Log));
        LogTab.Value = ClientLog.ShowLog(User, RunOption, Application.ApplicationLog.ToData(User, RunOption), BaseDetail);

        using (new AdvData())
        {
          // Key gathers every group of the user's business whose start key is active. It appends
          // the group name and, when StartKeyTime is non-zero, that time in brackets. For example,
          // group A with time 0 and group B with time 5 give "-A-B(5)".
          ActionResult Key = new ActionResult(ResultType.Success);
          foreach (UserGroup g in User.Business(RunOption).Groups)
          {
            if (g.GroupStart != null && g.GroupStart.StartKeyActive)
            {
              Key.Append("-" + g.GroupName);
              if (g.GroupStart.StartKeyTime != 0)
              {
                Key.Append("(" + g.GroupStart.StartKeyTime.ToString() + ")");
              }
            }
            // This Add runs on every pass of the loop, whether or not the group matched. Each call
            // passes the text built so far.
            BaseDetail.Add("GroupKeyActive", Key.ToString());
          }

          using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
          {
            Toolbar.Items = new AdvObjectItems();
            // The first toolbar button returns to the manage page.
            AdvObjectItem Button = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Button.Action = User.CreateUrl(RunOption, "/admin/application/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Back));
            Button.Image = new AdvObjectImage("application.png");

            // The second toolbar button points at the clear sub-action, which empties the
            // application log.
            Button = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Button.Action = User.CreateUrl(RunOption, "/admin/application/status/clear/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Back));
            Button.Image = new AdvObjectImage("Clear.png");

            // The tab list is compiled first, and its result becomes the body of the page shown
            // under /admin/application/status/ with the Status title.
            return UltraPage.ShowPage(User, RunOption, "/admin/application/status/", User.Title(Titles.Status), ElementCompiler.Compile(User, RunOption, Tab, RunOption.DrawOption, BaseDetail), "Status", "", "", Toolbar, BaseDetail);
          }
        }
      }
    }
  }

  /// <summary>
  /// Builds the status summary as portlets of label and value rows covering platform, web site,
  /// program, server and the current user. The rows read Application-wide settings and counts plus
  /// data about the current user.
  /// </summary>
  private static ActionResult Summary(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    using (AdvObjectItem Block = new AdvObjectItem("Page", ComponentType.Division))
    {
      Block.Items = new AdvObjectItems();
      // Any exception while reading a value abandons the whole summary. The exception message is
      // returned as the tab's content instead of the block.
      try
      {

        AdvObjectItem Portlet = Block.Items.Add("Platform", ComponentType.Portlet);
        Portlet.Items = new AdvObjectItems();
        Portlet.Title = new AdvObjectPart(User.Title(Titles.Platform));

        AdvObjectItem Label = Portlet.Items.Add("PlatformVersion", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("PlatformVersion"));
        Label.Value = new ActionResult(Platform.PlatformVersion);

        Label = Portlet.Items.Add("DataBaseVersion", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("DataBaseVersion"));
        Label.Value = new ActionResult(Application.DataBaseVersion.ToString());

        Label = Portlet.Items.Add("ApplicationMode", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ApplicationMode"));
        Label.Value = new ActionResult(Application.ApplicationMode.ToString());

        Label = Portlet.Items.Add("ApplicationStatus", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ApplicationStatus"));
        Label.Value = new ActionResult(Application.ApplicationStatus.ToString());

        Label = Portlet.Items.Add("Domain", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("Domain"));
        Label.Value = new ActionResult(Application.Active.ToString());

        Portlet = Block.Items.Add("WebSite", ComponentType.Portlet);
        Portlet.Items = new AdvObjectItems();
        Portlet.Title = new AdvObjectPart(User.Title(Titles.WebSite));

        Label = Portlet.Items.Add("host", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("host"));
        Label.Value = new ActionResult(Application.AppHost.ToString());

        Label = Portlet.Items.Add("ApplicationType", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ApplicationType"));
        Label.Value = new ActionResult(Application.ApplicationType.ToString());

        Label = Portlet.Items.Add("UserActive", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("PlatformDate"));
        Label.Value = new ActionResult(Application.UserActive.ToString());

        Label = Portlet.Items.Add("OnBrowse", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("OnBrowse"));
        Label.Value = new ActionResult(Application.OnBrowse.ToString());

        Label = Portlet.Items.Add("SecurityConnection", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("SecurityConnection"));
        Label.Value = new ActionResult(Application.SecurityConnection.ToString());

        Label = Portlet.Items.Add("CompressData", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("CompressData"));
        Label.Value = new ActionResult(Application.ResponseCompress.ToString());

        Portlet = Block.Items.Add("Program", ComponentType.Portlet);
        Portlet.Items = new AdvObjectItems();
        Portlet.Title = new AdvObjectPart(User.Title(Titles.Program));

        Label = Portlet.Items.Add("ProgramTitle", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ProgramTitle"));
        // The program title is itself treated as a language key and translated for the user.
        Label.Value = new ActionResult(User.Language.GetString(User.Business(RunOption).Program(User, RunOption).ProgramTitle));

        Label = Portlet.Items.Add("plugins", ComponentType.LabelValue);
        // The plugins and languages rows carry action URLs to their setting pages. The other rows
        // carry no link.
        Label.Action = User.CreateUrl(RunOption, "/admin/setting/plugin/");
        Label.Title = new AdvObjectPart(User.Language.GetString("plugins"));
        Label.Value = new ActionResult(Application.Plugins.ToString());

        Label = Portlet.Items.Add("Languages", ComponentType.LabelValue);
        Label.Action = User.CreateUrl(RunOption, "/admin/language/setting/");
        Label.Title = new AdvObjectPart(User.Language.GetString("Languages"));
        Label.Value = new ActionResult(Application.Languages.ToString());

        Label = Portlet.Items.Add("SettingCount", ComponentType.LabelValue);
        // SettingCount gets an explicitly empty action.
        Label.Action = new ActionResult("");
        Label.Title = new AdvObjectPart(User.Language.GetString("SettingCount"));
        Label.Value = new ActionResult(Application.Settings.Count.ToString());

        Label = Portlet.Items.Add("ActionCount", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ActionCount"));
        Label.Value = new ActionResult(Application.Actions.Count.ToString());

        Label = Portlet.Items.Add("ServiceCount", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ServiceCount"));
        Label.Value = new ActionResult(Application.WebServices.Count.ToString());

        Label = Portlet.Items.Add("LoginType", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("LoginType"));
        Label.Value = new ActionResult(Application.LoginType.ToString());

        Label = Portlet.Items.Add("Zone", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("Zone"));
        Label.Value = new ActionResult(Application.Zone.DisplayName);

        Label = Portlet.Items.Add("Country", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("Country"));
        Label.Value = new ActionResult(Application.Country.DisplayName);

        Label = Portlet.Items.Add("Currency", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("Currency"));
        Label.Value = new ActionResult(Application.Currency.DisplayName);

        Label = Portlet.Items.Add("CalendarType", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("CalendarType"));
        Label.Value = new ActionResult(Application.CalendarType.ToString());
        Label = Portlet.Items.Add("SessionCount", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("SessionCount"));
        Label.Value = new ActionResult(Application.SessionCount.ToString());

        Label = Portlet.Items.Add("Language", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("Language"));
        Label.Value = new ActionResult(Application.Language.DisplayName);

        Portlet = Block.Items.Add("Program", ComponentType.Portlet);
        Portlet.Items = new AdvObjectItems();
        Portlet.Title = new AdvObjectPart(User.Title(Titles.Server));

        Label = Portlet.Items.Add("getDate", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ServerDate"));
        Label.Value = new ActionResult(DateTime.Now.ToString());

        Label = Portlet.Items.Add("netVersion", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("netVersion"));
        Label.Value = new ActionResult(Platform.PlatformVersion);

        Portlet = Block.Items.Add("Users", ComponentType.Portlet);
        Portlet.Items = new AdvObjectItems();
        Portlet.Title = new AdvObjectPart(User.Title(Titles.Users));

        Label = Portlet.Items.Add("Users", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("Users"));
        // The Users row is added with an empty value.
        Label.Value = new ActionResult("");

        Label = Portlet.Items.Add("WebLogId", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("WebLogId"));
        Label.Value = new ActionResult(User.WebLogId.ToString());

        Label = Portlet.Items.Add("UserKey", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("UserKey"));
        Label.Value = new ActionResult(UserControl.UserKey(User, RunOption));

        Label = Portlet.Items.Add("ActiveGroup", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ActiveGroup"));
        // ActiveGroup starts empty and collects the title of each of the user's groups, each
        // followed by a comma. Groups titled Admins and Editors give "Admins,Editors,".
        Label.Value = new ActionResult(ResultType.Success);
        // The group collection is disposed as soon as the titles have been copied.
        using (AdvGroups Groups = UserControl.GetGroups(User, RunOption))
        {
          foreach (AdvGroup gg in Groups)
          {
            Label.Value.Append(gg.GroupTitle + ",");
          }
        }

        Label = Portlet.Items.Add("UserId", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("UserId"));
        Label.Value = new ActionResult(User.UserId.ToString());

        Label = Portlet.Items.Add("ParentName", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("ParentName"));
        Label.Value = new ActionResult(User.ParentName.ToString());

        Label = Portlet.Items.Add("Themes", ComponentType.LabelValue);
        Label.Title = new AdvObjectPart(User.Language.GetString("Themes"));
        Label.Value = new ActionResult(User.Themes(RunOption, ThemesType.UserThemes));

      }
      catch (Exception ex)
      {
        return new ActionResult(ex.Message);
      }
      // This Compile call passes an extra null argument before BaseDetail, unlike the other
      // Compile calls in this class.
      return ElementCompiler.Compile(User, RunOption, Block, RunOption.DrawOption, null, BaseDetail);
    }
  }

  /// <summary>
  /// Empties only ApplicationLog. InitialLog and TaskLog are kept. It then forces a garbage
  /// collection and returns the plain text OK rather than redrawing the status page.
  /// </summary>
  private static ActionResult ClearStatus(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    Application.ApplicationLog.Clear();
    GC.Collect();
    return new ActionResult("OK");
  }



  /// <summary>
  /// SearchObject
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  /// <returns></returns>
  private static ActionResult SearchObject(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {

    using ActionResult H = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "Pages/PopupMenu.htm", ActionCache.Full_Memory, out ActionMessage Message);
    // Sql collects one AND clause per search word. It stays empty when the Text value is null or
    // empty, and the query then just takes the first ten matching rows.
    ActionResult Sql = new ActionResult(ResultType.Success);
    if (!BaseDetail.IsNullOrEmpty("Text"))
    {
      // Spaces are turned into plus signs so that both separators split words. For example, "foo
      // bar+baz" gives foo, bar and baz.
      string[] Words = BaseDetail["Text"].ToString().Replace(" ", "+").Split('+');
      for (int i = 0; i < Words.Length; i++)
      {
        // Single quotes are doubled, so O'Neil becomes O''Neil, and each word is wrapped as
        // N'%word%'. An empty word from two adjacent separators becomes N'%%', which matches any
        // value.
        string w = "N'%" + Words[i].Replace("'", "''") + "%'";
        // Every word must match at least one of name, title or URL, because the per-word clauses
        // are joined by AND.
        Sql.Append("and((ObjectName like " + w + ")or(ObjectTitle like " + w + ")or(ObjectUrl like " + w + "))");
      }
    }
    // Themes are switched off so the popup template output is returned without the surrounding
    // themed page.
    RunOption.Page.ShowThemes = false;
    // The base query is restricted to the current program and to rows not marked deleted, and caps
    // the result at ten rows. The word clauses are appended directly after it.
    ActionResult R = new ActionResult("Select top 10 ObjectName,ObjectTitle,ObjectUrl from Objects where (programId=" + User.Program(RunOption).ProgramId.ToString() + ")and(Deleted=0)");
    using SqlOption SqlOption = new SqlOption();
    using AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, R.ToString() + Sql.ToString());
    using Ultra Parser = new Ultra(H.ToString(), null, 1, 1, 0, 0);
    // The PopupMenu.htm template, loaded from the user's current theme folder, is compiled against
    // the query rows to produce the popup markup.
    return Parser.Compile(User, RunOption, Data, null, BaseDetail);
  }

  /// <summary>
  /// ShowAction
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  /// <returns></returns>
  private static ActionResult ShowAction(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    using SqlOption SqlOption = new SqlOption();
    using AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select ObjectTitle,ObjectName,ObjectImg from Objects where (ObjectType>0)and(Deleted=0)and(ObjectHidden=0)and(ObjectId in (Select ObjectId From UserAccessInfo where (UserId=" + User.ParentId.ToString() + ")and(canview=1))) order by ObjectOrder");
    using AdvObjectItem ButtonBar = new AdvObjectItem("Division", ComponentType.Buttons);
    // A right-to-left language adds the sp-rtl class so the buttons follow that direction.
    if (User.Language.IsRightToLeft)
    {
      ButtonBar.Class.Append("sp-rtl");
    }
    ButtonBar.Items = new AdvObjectItems();
    // Each row becomes one LinkIcon button. Its name and action are both the object name, and its
    // title and image come from the same row. Order follows ObjectOrder from the query, which
    // keeps only visible, non-deleted objects with ObjectType above zero that the user's parent
    // account may view.
    while (Data.Read())
    {
      AdvObjectItem ObjectButton = ButtonBar.Items.Add(Data["ObjectName"].ToString(), SystemElementType.LinkIcon);

      ObjectButton.Title = new AdvObjectPart(Data["ObjectTitle"].ToString());
      ObjectButton.Action = new ActionResult(Data["ObjectName"].ToString());

      ObjectButton.Image = new AdvObjectImage(Data["ObjectImg"].ToString());
    }
    return ElementCompiler.Compile(User, RunOption, ButtonBar, RunOption.DrawOption, BaseDetail);
  }

  /// <summary>
  /// Restart
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  /// <returns></returns>
  private static ActionResult RestartApplication(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // Writes a restart entry with the user id and local IP address. LocalIpAddress may be null, in
    // which case only the prefix is logged. Any failure is swallowed, and this includes a null
    // User, so the redirect below is always produced.
    try
    {
      Application.Savelog(User, RunOption, LogType.Information, ResultType.UnKnown, "restart", "restart", "UserId:" + User.UserId.ToString() + " Ip:" + RunOption.Page.Context.Connection.LocalIpAddress?.ToString());
    }
    catch (Exception)
    {

    }
    ActionResult R = new ActionResult(ResultType.Success);
    if (User != null)
    {
      // The referer is the request path in lower case with restart/ removed. For example,
      // /Admin/Restart/ becomes /admin/, and the query text is also removed when one is present.
      string Referer = RunOption.Page.Context.Request.Path.ToString().ToLower().Replace("restart/", "");
      if (!string.IsNullOrEmpty(RunOption.Page.Context.Request.Query.ToString()))
      {
        Referer = Referer.Replace(RunOption.Page.Context.Request.Query.ToString(), "");
      }
      // All slashes are stripped before redirecting, so /admin/ is passed on as admin.
      R.Append(UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Referer.ToLower().Replace("/", ""), BaseDetail));
    }
    else
    {
      // Without a user, the redirect goes to the site root.
      R.Append(UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, "/", BaseDetail));
    }
    // While the application is not in the Run state, the redirect page is rendered without themes.
    if (Application.ApplicationStatus != ApplicationState.Run)
    {
      RunOption.Page.ShowThemes = false;
    }
    return R;
  }

  /// <summary>
  /// Refresh
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  /// <returns></returns>
  private static ActionResult Refresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // The quick and run sub-actions perform the refresh. Anything else draws the selection form.
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/refresh/");
    switch (ActionType)
    {
      case "quick":
        return QuickRefresh(User, RunOption, BaseDetail);
      case "run":
        return RunRefresh(User, RunOption, BaseDetail);
      default: {
        using AdvObjectItem Page = new AdvObjectItem("Form", ComponentType.Form);
        Page.Items = new AdvObjectItems();
        // The form posts back to /admin/refresh/. Its button's action is /run/ with Ultra_Type Run
        // and target divResult, so the run output is aimed at the divResult division next to the
        // button.
        Page.Action = User.CreateUrl(RunOption, "/admin/refresh/");
        AdvObjectItem Toolbars0 = Page.Items.Add("Header", ComponentType.Division);
        Toolbars0.Items = new AdvObjectItems();
        AdvObjectItem Button = Toolbars0.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Form);
        Button.Title = new AdvObjectPart(User.Title(Titles.Refresh));
        Button.Action = new ActionResult("/run/");
        Button.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        Button.AddAttribute(ItemAttribute.Ultra_Target, "divResult");
        AdvObjectItem MessagesDivResult = Toolbars0.Items.Add("divResult", ComponentType.Division);

        AdvObjectItem Board1 = Page.Items.Add("Board", ComponentType.Board);
        Board1.Items = new AdvObjectItems();

        // Each card shows a count and holds a checkbox in its title. The checkboxes are named
        // IsProgram, IsSetting and so on, all starting checked with "true", and these names are
        // exactly the keys RunRefresh reads.
        AdvObjectItem CardProgram = Board1.Items.AddByDivision("CardProgram", ComponentType.Card, "sp-c-2");
        CardProgram.Footer = new AdvObjectPart(User.Title(Titles.Program));
        CardProgram.Value = new ActionResult(User.Business(RunOption).Programs.Count.ToString());
        CardProgram.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/program.png"));
        CardProgram.Title.Items = new AdvObjectItems();
        AdvObjectItem IsProgram = CardProgram.Title.Items.Add("IsProgram", ComponentType.CheckBox);
        IsProgram.Value = new ActionResult("true");

        AdvObjectItem CardSetting = Board1.Items.AddByDivision("CardSetting", ComponentType.Card, "sp-c-2");
        CardSetting.Footer = new AdvObjectPart(User.Title(Titles.Setting));
        CardSetting.Value = new ActionResult(Application.Settings.Count.ToString());
        CardSetting.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/setting.png"));
        CardSetting.Title.Items = new AdvObjectItems();
        AdvObjectItem IsSetting = CardSetting.Title.Items.Add("IsSetting", ComponentType.CheckBox);
        IsSetting.Value = new ActionResult("true");

        AdvObjectItem CardDefault = Board1.Items.AddByDivision("CardDefault", ComponentType.Card, "sp-c-2");
        CardDefault.Footer = new AdvObjectPart(User.Title(Titles.Default));
        // This card shows Application.Settings.Count, the same figure as the settings card.
        CardDefault.Value = new ActionResult(Application.Settings.Count.ToString());
        CardDefault.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/default.png"));
        CardDefault.Title.Items = new AdvObjectItems();
        AdvObjectItem IsDefault = CardDefault.Title.Items.Add("IsDefault", ComponentType.CheckBox);
        IsDefault.Value = new ActionResult("true");

        AdvObjectItem CardCache = Board1.Items.AddByDivision("CardCache", ComponentType.Card, "sp-c-2");
        CardCache.Footer = new AdvObjectPart(User.Title(Titles.Cache));
        CardCache.Value = new ActionResult(Application.CachingCount.ToString());
        CardCache.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/cache.png"));
        CardCache.Title.Items = new AdvObjectItems();
        AdvObjectItem IsCache = CardCache.Title.Items.Add("IsCache", ComponentType.CheckBox);
        IsCache.Value = new ActionResult("true");

        AdvObjectItem CardObject = Board1.Items.AddByDivision("CardObject", ComponentType.Card, "sp-c-2");
        CardObject.Footer = new AdvObjectPart(User.Title(Titles.Object));
        CardObject.Value = new ActionResult(Application.Actions.Count.ToString());
        CardObject.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/object.png"));
        CardObject.Title.Items = new AdvObjectItems();
        AdvObjectItem IsObject = CardObject.Title.Items.Add("IsObject", ComponentType.CheckBox);
        IsObject.Value = new ActionResult("true");

        AdvObjectItem CardService = Board1.Items.AddByDivision("CardService", ComponentType.Card, "sp-c-2");
        CardService.Footer = new AdvObjectPart(User.Title(Titles.Service));
        CardService.Value = new ActionResult(Application.WebServices.Count.ToString());
        CardService.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/service.png"));
        CardService.Title.Items = new AdvObjectItems();
        AdvObjectItem IsService = CardService.Title.Items.Add("IsService", ComponentType.CheckBox);
        IsService.Value = new ActionResult("true");

        AdvObjectItem CardDashboard = Board1.Items.AddByDivision("CardDashboard", ComponentType.Card, "sp-c-2");
        CardDashboard.Footer = new AdvObjectPart(User.Title(Titles.Dashboard));
        CardDashboard.Value = new ActionResult(User.Program(RunOption).Dashboards.Count.ToString());
        CardDashboard.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/dashboard.png"));
        CardDashboard.Title.Items = new AdvObjectItems();
        AdvObjectItem IsDashboard = CardDashboard.Title.Items.Add("IsDashboard", ComponentType.CheckBox);
        IsDashboard.Value = new ActionResult("true");

        // The block card, and therefore its IsBlock checkbox, exists only when
        // Application.UserBlock is not null.
        if (Application.UserBlock != null)
        {
          AdvObjectItem CardBlock = Board1.Items.AddByDivision("CardBlock", ComponentType.Card, "sp-c-2");
          CardBlock.Footer = new AdvObjectPart(User.Title(Titles.UserBlock));
          CardBlock.Value = new ActionResult(Application.UserBlock.Count.ToString());
          CardBlock.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/block.png"));
          CardBlock.Title.Items = new AdvObjectItems();
          AdvObjectItem IsBlock = CardBlock.Title.Items.Add("IsBlock", ComponentType.CheckBox);
          IsBlock.Value = new ActionResult("true");
        }

        using AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar);
        Toolbar.Items = new AdvObjectItems();
        // The back button returns to platform settings for program id 0 or below, and to the
        // manage page for any positive program id.
        string Referer = "/admin/platform/setting/";
        if (User.Program(RunOption).ProgramId > 0)
        {
          Referer = "/admin/application/";
        }
        AdvObjectItem Button0 = Toolbar.Items.Add("object", ComponentType.Button, HtmlButtonType.Ultra);
        Button0.Action = new ActionResult(Referer);
        Button0.Title = new AdvObjectPart(User.Title(Titles.Back));
        Button0.Image = new AdvObjectImage("Back.png");

        // The compiled form is shown as the body of the refresh page, with the back toolbar.
        return UltraPage.ShowPage(User, RunOption, "/admin/refresh/", User.Title(Titles.Refresh), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "", "", "", Toolbar, BaseDetail);
      }
    }
  }

  /// <summary>
  /// Runs a refresh without the form by building its own flag list. IsProgram and IsSetting are not
  /// added, so RunRefresh reads them as false. IsOption is not one of the keys RunRefresh reads.
  /// </summary>
  private static ActionResult QuickRefresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    using DetailList MyBaseDetail = new DetailList();
    MyBaseDetail.Add("IsOption", "True");
    MyBaseDetail.Add("IsDefault", "True");
    MyBaseDetail.Add("IsCache", "True");
    MyBaseDetail.Add("IsObject", "True");
    MyBaseDetail.Add("IsService", "True");
    MyBaseDetail.Add("IsDashboard", "True");
    MyBaseDetail.Add("IsBlock", "True");
    // Success is judged by searching the returned script for the text finished. Every statement
    // RunRefresh appends contains sp-card-finished, so this holds when at least one flag is still
    // true after Application.Refresh.
    if (RunRefresh(User, RunOption, MyBaseDetail).Contains("finished"))
    {
      return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), "Refresh", "");
    }
    else
    {
      return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Result), User.Message(Messages.Refresh), "");
    }
  }

  /// <summary>
  /// Turns request values into eight refresh flags, lets Application.Refresh act on them, then
  /// returns a script that marks the finished cards.
  /// </summary>
  private static ActionResult RunRefresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // A flag is true only when its key exists and Code.CheckBoolean accepts the value. A missing
    // key yields false.
    bool IsProgram = BaseDetail["IsProgram"] != null && Code.CheckBoolean(BaseDetail["IsProgram"].ToString());
    bool IsSetting = BaseDetail["IsSetting"] != null && Code.CheckBoolean(BaseDetail["IsSetting"].ToString());
    bool IsDefault = BaseDetail["IsDefault"] != null && Code.CheckBoolean(BaseDetail["IsDefault"].ToString());
    bool IsCache = BaseDetail["IsCache"] != null && Code.CheckBoolean(BaseDetail["IsCache"].ToString());
    bool IsObject = BaseDetail["IsObject"] != null && Code.CheckBoolean(BaseDetail["IsObject"].ToString());
    bool IsService = BaseDetail["IsService"] != null && Code.CheckBoolean(BaseDetail["IsService"].ToString());
    bool IsDashboard = BaseDetail["IsDashboard"] != null && Code.CheckBoolean(BaseDetail["IsDashboard"].ToString());
    bool IsBlock = BaseDetail["IsBlock"] != null && Code.CheckBoolean(BaseDetail["IsBlock"].ToString());
    // The flags are passed by reference, so Application.Refresh can change them. The checks below
    // use the values as they stand after the call.
    Application.Refresh(User, RunOption, ref IsProgram, ref IsSetting, ref IsDefault, ref IsCache, ref IsObject, ref IsService, ref IsDashboard, ref IsBlock);
    ActionResult script = new ActionResult(ResultType.Success);
    // Each true flag appends one statement setting the class of the element with id div plus the
    // flag name to sp-card sp-card-finished. For example, IsCache and IsObject both true give two
    // statements. If none are true, the script is empty.
    if (IsProgram)
    {
      script.Append("_('divIsProgram').className='sp-card sp-card-finished';");
    }
    if (IsSetting)
    {
      script.Append("_('divIsSetting').className='sp-card sp-card-finished';");
    }
    if (IsDefault)
    {
      script.Append("_('divIsDefault').className='sp-card sp-card-finished';");
    }
    if (IsCache)
    {
      script.Append("_('divIsCache').className='sp-card sp-card-finished';");
    }
    if (IsObject)
    {
      script.Append("_('divIsObject').className='sp-card sp-card-finished';");
    }
    if (IsService)
    {
      script.Append("_('divIsService').className='sp-card sp-card-finished';");
    }
    if (IsDashboard)
    {
      script.Append("_('divIsDashboard').className='sp-card sp-card-finished';");
    }
    if (IsBlock)
    {
      script.Append("_('divIsBlock').className='sp-card sp-card-finished';");
    }
    // The accumulated statements are returned as a single script.
    return JavaScript.ShowScript(script.ToString());
  }

  /// <summary>
  /// ShowSerach
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  /// <returns></returns>
  private static ActionResult ShowSearch(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // The keyword is taken from the keyword value and, when that is missing or empty, from the
    // text value. If both are absent, no search runs and only the form is drawn.
    string Keyword = "";
    if (BaseDetail["keyword"] != null)
    {
      Keyword = BaseDetail["keyword"].ToString();
    }
    if (string.IsNullOrEmpty(Keyword) && BaseDetail["text"] != null)
    {
      Keyword = BaseDetail["text"].ToString();
    }
    ActionResult SearchMessages = new ActionResult(ResultType.Success);
    if (!string.IsNullOrEmpty(Keyword))
    {
      using DetailList StorageName = new DetailList();
      // Only actions whose ActType array contains ActionType.Search are queried. Actions with a
      // null ActType are skipped.
      foreach (ActionItem a in Application.Actions)
      {
        if (a.ActType != null && Array.IndexOf(a.ActType, ActionType.Search) > -1)
        {
          try
          {
            // StorageName is cleared and reused for each action so that no values carry over from
            // the previous one. ActionType is forwarded only when the request has one.
            StorageName.Clear();
            if (BaseDetail["ActionType"] != null)
            {
              StorageName.Add("ActionType", BaseDetail["ActionType"].ToString());
            }
            StorageName.Add("ObjectName", a.ActAction);
            StorageName.Add("text", Keyword);
            // Each search action's output is appended in the order of Application.Actions and ends
            // up in a single result block.
            SearchMessages.Append(a.ActRun(User, RunOption, StorageName));
          }
          catch (Exception ex)
          {
            // A failing search action is logged under its own action name and skipped. The
            // remaining actions still run.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, a.ActAction, "Error Get Serach", ex.Message);
          }
        }
      }
    }
    using AdvObjectItem Page = new AdvObjectItem("Form", ComponentType.Form);
    Page.Items = new AdvObjectItems();
    // The search form posts to /admin/, and its text box is pre-filled with the keyword used for
    // this request.
    Page.Action = User.CreateUrl(RunOption, "/admin/");

    AdvObjectItem Toolbars0 = Page.Items.Add("Text", ComponentType.TextBox);
    Toolbars0.Title = new AdvObjectPart(User.Title(Titles.Text));
    Toolbars0.Value = new ActionResult(Keyword);


    // The search button posts to /search/ and targets divSearch, the same division that holds the
    // results below.
    AdvObjectItem Button = Page.Items.Add("search", ComponentType.Button, HtmlButtonType.Form);
    Button.Title = new AdvObjectPart(User.Title(Titles.Search));
    Button.Action = new ActionResult("/search/");
    Button.Class.Append("sp-btn-search");
    Button.AddAttribute(ItemAttribute.Ultra_Target, "divSearch");

    AdvObjectItem MessagesDivResult = Page.Items.Add("divSearch", ComponentType.Division);
    // On first load, or with an empty keyword, SearchMessages is an empty success result, so
    // divSearch starts empty.
    MessagesDivResult.Value = SearchMessages;

    using AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar);
    Toolbar.Items = new AdvObjectItems();
    AdvObjectItem Button0 = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
    Button0.Action = User.CreateUrl(RunOption, "/admin/application/");
    Button0.Title = new AdvObjectPart(User.Title(Titles.Back));
    Button0.Image = new AdvObjectImage("Back.png");
    // The form is compiled and shown as the search page under /admin/search/, with a back button
    // to the manage page.
    return UltraPage.ShowPage(User, RunOption, "/admin/search/", User.Title(Titles.Search), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "", "Search", "", Toolbar, BaseDetail);

  }
}
