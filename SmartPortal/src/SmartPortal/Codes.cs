// Microsoft Library
using System;

// Smart Library
using SmartPlatform;

namespace SmartPortal
{
  /// <summary>
  /// Serves the install wizard page: it routes one action segment to a task handler and otherwise
  /// renders the full page with its status, steps, buttons and console log.
  /// </summary>
  public class DefaultInstall
  {
    /// <summary>
    /// The action is read against the base "/" so that "/run/" gives "run". Run, reset and console
    /// go to the shared PortalPage handlers and import goes to InstallImport. Any other value,
    /// including an empty one, falls to the default branch and renders the page.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/");

      switch (Action)
      {
        case "run":

          return RunTask(User, RunOption, BaseDetail);

        case "reset":

          return ResetTask(User, RunOption, BaseDetail);

        case "console":

          return ConsoleTask(User, RunOption, BaseDetail);

        case "import":

          return App_Code.Install.InstallImport.Draw(User, RunOption, BaseDetail);

        default:

          // Application.Tasks is static and shared by the install, upgrade and verification pages,
          // and it is filled only while it is null. Whichever page draws first decides the task
          // list. If the upgrade page ran first, this page shows the upgrade tasks instead of
          // these six. The tasks are added in the order they are meant to run.
          if (Application.Tasks == null)
          {
            Application.Tasks = new ApplicationTasks();

            Application.Tasks.Add(new ApplicationTask
            {
              TaskName = "InstallSetting", TaskTitle = "Language.Setting", TaskType = TaskType.Command, TaskAction = "ReadData"
            });
            Application.Tasks.Add(new ApplicationTask
            {
              TaskName = "InstallPlatform", TaskTitle = "Language.InstallPlatform", TaskType = TaskType.Command, TaskAction = "ReadData"
            });
            Application.Tasks.Add(new ApplicationTask
            {
              TaskName = "SetApplication", TaskTitle = "Language.GetApplication", TaskType = TaskType.Command, TaskAction = "Readiness"
            });
            Application.Tasks.Add(new ApplicationTask
            {
              TaskName = "InstallApplication", TaskTitle = "Language.InstallApplication", TaskType = TaskType.Command, TaskAction = "ReadData"
            });
            Application.Tasks.Add(new ApplicationTask
            {
              TaskName = "SetProgram", TaskTitle = "Language.SetProgram", TaskType = TaskType.Command, TaskAction = "Readiness"
            });
            Application.Tasks.Add(new ApplicationTask
            {
              TaskName = "InstallProgram", TaskTitle = "Language.InstallProgram", TaskType = TaskType.Command, TaskAction = "ReadData"
            });
          }

          // A header with no URL gets "/" so that button actions have a base to resolve against; a
          // null header is left as it is.
          if (RunOption.Page.Header != null && string.IsNullOrEmpty(RunOption.Page.Header.Url))
            RunOption.Page.Header.Url = "/";

          // In Production the page is marked private for caching, so shared caches should not
          // reuse it between users.
          if (Application.ApplicationMode == ApplicationMode.Production)
            RunOption.Page.CacheType = CacheType.Private;

          // The root holds five children in display order: Header, Status, Steps, Buttons and
          // Console. The using block disposes the tree only after ElementCompiler has produced the
          // result.
          using (var root = new AdvObjectItem("Page", ComponentType.Division))
          {
            root.Items = new AdvObjectItems();

            var head = root.Items.Add("Header", ComponentType.Division);
            head.Items = new AdvObjectItems();
            head.Class.Append("sp-center");

            head.Class.Append("sp-mx-2");
            head.Class.Append("sp-header");
            head.Class.Append("sp-rp-3");

            var title = head.Items.Add("Header", ComponentType.Value, HtmlLabelType.SpanText);
            title.Value = new ActionResult(User.Title(Titles.Install));

            var status = root.Items.Add("Status", ComponentType.Area);
            status.Title = new AdvObjectPart(User.Title(Titles.Status));
            // The status area holds the already compiled output of ShowStatus, not a subtree.
            status.Value = ShowStatus(User, RunOption, BaseDetail);

            // The Steps division gets no value here, unlike the upgrade and verification pages,
            // which fill it from PortalPage.ShowStep.
            var steps = root.Items.Add("Steps", ComponentType.Division);

            var btn = root.Items.Add("Buttons", ComponentType.Division);
            btn.Items = new AdvObjectItems();
            btn.Class.Append("sp-mx-2");

            btn.Class.Append("sp-b");
            btn.Class.Append("sp-p-2");
            btn.Class.Append("sp-rp-4");

            // The Guideline value "Steps" matches the name of the Steps division above. The
            // Console and Import buttons instead name the Console division.
            var run = btn.Items.Add("Run", ComponentType.Button);
            run.Value = new ActionResult(User.Title(Titles.DoTask));
            run.Action = new ActionResult("/run/");
            run.Class.Append(PlatformClass.Run);
            run.Class.Append("sp-btn-run");
            run.AddAttribute(ItemAttribute.Guideline, "Steps");
            run.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

            var reset = btn.Items.Add("Reset", ComponentType.Button);
            reset.Value = new ActionResult(User.Title(Titles.Reset));
            reset.Action = new ActionResult("/Reset/");
            reset.Class.Append(PlatformClass.Run);
            reset.Class.Append("sp-btn-reset");
            reset.AddAttribute(ItemAttribute.Guideline, "Steps");
            reset.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

            var console = btn.Items.Add("ConsoleLog", ComponentType.Button);
            console.Value = new ActionResult(User.Title(Titles.ConsoleLog));
            console.Action = new ActionResult("/console/");
            console.Class.Append(PlatformClass.Run);
            console.Class.Append("sp-btn-console");
            console.AddAttribute(ItemAttribute.Guideline, "Console");
            console.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

            // Import is the only button here given Ultra_Type.Install instead of Ultra_Type.Block.
            var import = btn.Items.Add("Import", ComponentType.Button);
            import.Value = new ActionResult(User.Title(Titles.Import));
            import.Action = new ActionResult("/Import/");
            import.Class.Append(PlatformClass.Run);
            import.Class.Append("sp-btn-import");
            import.AddAttribute(ItemAttribute.Guideline, "Console");
            import.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Install);

            var console_body = root.Items.Add("Console", ComponentType.Division);
            console_body.Items = new AdvObjectItems();
            console_body.Class.Append("sp-mx-2");

            console_body.Class.Append("sp-b");
            console_body.Class.Append("sp-p-2");
            console_body.Class.Append("sp-rp-4");

            // The console starts as empty text. It then gets one line for each shared task that
            // has a Result, in task order. Tasks that have not run yet, with a null Result, add
            // nothing.
            var form = console_body.Items.Add("Console", ComponentType.Text);
            form.Value = new ActionResult("");

            if (Application.Tasks != null)
              foreach (var task in Application.Tasks)
              {
                if (task.Result != null)
                  form.Value.AppendLine(task.Result.ToString());
              }

            // The theme must be set before ShowHtml, which renders with the current RunOption.
            RunOption.ThemesType = ThemesType.Install;
            return UltraPage.ShowHtml(User, RunOption, "", ElementCompiler.Compile(User, RunOption, root, RunOption.DrawOption, BaseDetail.GetList()));
          }
      }
    }

    // ------------------------------------------------------------

    public static ActionResult ShowStatus(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // Builds a small status table. When the query connection succeeds it shows server name,
      // database name and a count row; otherwise it shows one Server row that says not connected.
      using (var root = new AdvObjectItem("Status", ComponentType.Table))
      {
        root.Items = new AdvObjectItems();
        root.Class.Append("sp-p-flat");

        // A null Application.Query is treated the same as any connection result other than
        // Success, so the not-connected branch also covers a missing query object.
        if (Application.Query != null && Application.Query.IsConnected(User, RunOption, false) == ConnectionType.Success)
        {
          var name = root.Items.Add("Server", ComponentType.Value);
          name.Title = new AdvObjectPart(User.Title(Titles.ServerName));
          SqlResult server_name = BusinessHandler.ServerName(User, RunOption);
          // Each row is added before its value is known. If the SqlResult or its Result is null,
          // the row keeps only its title and is not removed.
          if (server_name != null && server_name.Result != null)
            name.Value.Append(server_name.Result.ToString());

          var title = root.Items.Add("DataBase", ComponentType.Value);
          title.Title = new AdvObjectPart(User.Title(Titles.Database));
          SqlResult database_name = BusinessHandler.DatabaseName(User, RunOption);
          if (database_name != null && database_name.Result != null)
            title.Value = new ActionResult(database_name.Result.ToString());

          var count = root.Items.Add("BusinessCount", ComponentType.Value);
          count.Title = new AdvObjectPart(User.Title(Titles.Count));
          // The count row comes from BusinessHandler.CountByNumber with the argument 1 and follows
          // the same null rule as the rows above.
          SqlResult count_business = BusinessHandler.CountByNumber(User, RunOption, 1);
          if (count_business != null && count_business.Result != null)
            count.Value = new ActionResult(count_business.Result.ToString());
        }
        else
        {
          var server = root.Items.Add("Server", ComponentType.Value);
          server.Title = new AdvObjectPart(User.Title(Titles.ServerName));
          server.Value = new ActionResult(User.Title(Titles.NotConnect));
        }

        // The table is compiled here and returned as an ActionResult, which callers place straight
        // into a Status area.
        return ElementCompiler.Compile(User, RunOption, root, RunOption.DrawOption, BaseDetail.GetList());
      }
    }

    // ------------------------------------------------------------

    public static ActionResult RunTask(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // This is a thin pass-through, so run, reset and console behave the same on the install,
      // upgrade and verification pages.
      return PortalPage.RunTask(User, RunOption, BaseDetail);
    }

    // ------------------------------------------------------------

    public static ActionResult ResetTask(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      return PortalPage.ResetTask(User, RunOption, BaseDetail);
    }

    // ------------------------------------------------------------

    public static ActionResult ConsoleTask(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      return PortalPage.ConsoleTask(User, RunOption, BaseDetail);
    }
  }
  
  /// <summary>
  /// Renders a page that is an empty division, compiled with the current draw options.
  /// </summary>
  public static class InstallSetting
  {
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      using (var root = new AdvObjectItem("Page", ComponentType.Division))
      {
        root.Items = new AdvObjectItems();
        return ElementCompiler.Compile(User, RunOption, root, RunOption.DrawOption, BaseDetail.GetList());
      }
    }
  }
  
  /// <summary>
  /// Handles user actions under DefaultUserUrl, where only the first path segment counts.
  /// </summary>
  public class InstallUser
  {
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // The action is read against DefaultUserUrl and cut at the first '/'. For example,
      // "logout/now" becomes "logout". An action with no '/' is kept whole.
      string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultUserUrl);
      if (Action.Contains('/'))
        Action = Action.Substring(0, Action.IndexOf('/'));

      switch (Action)
      {
        case "logoff":
        case "logout":

          return LogOut(User, RunOption, BaseDetail);

        case "error":

          return Error(User, RunOption, BaseDetail);

        default:

          // An unknown action returns a bare Successful result with no page content.
          return new ActionResult(ResultType.Successful);
      }
    }

    // ------------------------------------------------------------

    private static ActionResult Error(AdvUser user, RunOption runOption, Parameters baseDetail)
    {
      // Returns an ActionResult holding the text "Error"; none of its parameters are read.
      return new ActionResult("Error");
    }

    // ------------------------------------------------------------

    static ActionResult LogOut(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // The logout happens before the redirect target is chosen, so the session ends even if
      // building the redirect page fails.
      UserHandler.Logout(User, RunOption);

      string template;

      // A "redirect" parameter wins over the default AppVirtualHost. A missing parameter, or a
      // null BaseDetail, uses AppVirtualHost.
      if (BaseDetail != null && BaseDetail["redirect"] != null)
      {
        template = BaseDetail["redirect"].ToString();
        // A target is used as given only when it starts with one '/' followed by anything other
        // than '/' or '\'. Otherwise DefaultPlatformUrl is put in front. For example, "/home"
        // stays "/home", while "//host/x" and "home" become DefaultPlatformUrl + "//host/x" and
        // DefaultPlatformUrl + "home".
        if (!template.StartsWith('/') || template.StartsWith("//") || template.StartsWith("/\\"))
          template = Application.DefaultPlatformUrl + template;
      }
      else
        template = Application.AppVirtualHost;

      // The logout response is cached privately so a shared cache does not replay it to another
      // user.
      RunOption.Page.CacheType = CacheType.Private;
      // The header URL points at the logout address under DefaultUserUrl. Unlike Draw, this step
      // reads Header without a null check.
      RunOption.Page.Header.Url = UltraUrl.Combine(Application.DefaultUserUrl, "/logout/");
      // Shows the logout title and the three-second redirect message, then sends the user to the
      // chosen target.
      return UltraPage.ShowRedirect(User, RunOption, Titles.LogOut, Messages.RedirectToAfter3Seconds, template, BaseDetail);
    }
  }

  /// <summary>
  /// Provides the upgrade page, which is registered as a login-protected admin action, and its task
  /// runner.
  /// </summary>
  public static class DefaultUpgrade
  {
    /// <summary>
    /// Registers the upgrade runner under /admin/upgrade/, the address the repository page links to.
    /// </summary>
    public static void Initial()
    {
      // Registers Draw as a View action that needs a login, under the admin theme, with an icon
      // path.
      ActionItem itm = Application.Add("platform.ManageUpgrade", "ManageUpgrade", Draw, new ActionType[] { ActionType.View }, SecurityType.Login, ThemesType.AdminThemes, "/admin/upgrade/", "/object/upgrade.png");
      itm.ActTitle = new AdvObjectPart("language.ManageUpgrade");
      itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
      itm.ActionCategory = ActionCategory.Platform;
    }

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters Params)
    {
      // The path is read here but not used later in this method.
      string previous_path = RunOption.Page.Path(RunOption);

      if (RunOption.Page.Header != null && string.IsNullOrEmpty(RunOption.Page.Header.Url))
        RunOption.Page.Header.Url = "/";

      if (Application.ApplicationMode == ApplicationMode.Production)
        RunOption.Page.CacheType = CacheType.Private;

      // This is the same shared list as on the install page and is filled only while it is null.
      // Here it holds three tasks in order: read data, readiness and backup.
      if (Application.Tasks == null)
      {
        Application.Tasks = new ApplicationTasks();

        Application.Tasks.Add(new ApplicationTask
        {
          TaskName = "ReadData", TaskTitle = "Language.ReadData", TaskType = TaskType.Command, TaskAction = "ReadData"
        });
        Application.Tasks.Add(new ApplicationTask
        {
          TaskName = "Readiness", TaskTitle = "Language.Readiness", TaskType = TaskType.Command, TaskAction = "Readiness"
        });
        Application.Tasks.Add(new ApplicationTask
        {
          TaskName = "Backup", TaskTitle = "Language.CreateBackup", TaskType = TaskType.Command, TaskAction = "Backup"
        });
      }

      // The page answers every address in Upgrade mode and /admin/upgrade/ in Run mode.
      string Action = Code.GetActionType(User, RunOption, Params.GetList(), RunOption.ActionItem?.ActUrl ?? "/");
      // Upgrade has no import or ignore action; those values fall to the default page.
      switch (Action)
      {
        case "run":
          return PortalPage.RunTask(User, RunOption, Params);

        case "reset":
          return PortalPage.ResetTask(User, RunOption, Params);

        case "console":
          return PortalPage.ConsoleTask(User, RunOption, Params);

        default:

          // Status and steps both come from PortalPage. The null argument to ShowStep is passed
          // through as given.
          ActionResult Status = PortalPage.ShowStatus(User, RunOption, Params);
          ActionResult Tasks = PortalPage.ShowStep(User, RunOption, null, Params);
          return ShowStep(User, RunOption, Titles.Upgrade, Status, Tasks, Params);
      }
    }

    // ------------------------------------------------------------
    
    public static ActionResult ShowStep(AdvUser User, RunOption RunOption, Titles Title, ActionResult Status, ActionResult TaskResult, Parameters BaseDetail)
    {
      // Lays out Header, Status, Steps, Buttons and Console like the install page, but the title
      // comes from the caller and Steps can hold a prepared result.
      using (var root = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Division))
      {
        root.Items = new AdvObjectItems();
        root.Class.Append("sp-page");
        root.Class.Append("sp-w-12");

        var head = root.Items.Add("Header", ComponentType.Division, HtmlDivisionType.Division);
        head.Items = new AdvObjectItems();
        head.Class.Append("sp-center");
        head.Class.Append("sp-mx-2");
        head.Class.Append("sp-header");
        head.Class.Append("sp-rp-3");

        var title = head.Items.Add("Header", ComponentType.Value, HtmlLabelType.SpanText);
        title.Value = new ActionResult(User.Title(Title));

        var status = root.Items.Add("Status", ComponentType.Area);
        status.Title = new AdvObjectPart(User.Title(Titles.Status));
        status.Value = Status;

        var steps = root.Items.Add("Steps", ComponentType.Division, HtmlDivisionType.Division);

        // A null TaskResult leaves the Steps division without a value, and it is still added to
        // the tree.
        if (TaskResult != null)
          steps.Value = TaskResult;

        var btn = root.Items.Add("Buttons", ComponentType.Division, HtmlDivisionType.Division);
        btn.Items = new AdvObjectItems();
        btn.Class.Append("sp-mx-2");

        btn.Class.Append("sp-b");
        btn.Class.Append("sp-p-2");
        btn.Class.Append("sp-rp-4");

        var run = btn.Items.Add("Run", ComponentType.Button);
        run.Value = new ActionResult(User.Title(Titles.DoTask));
        run.Action = new ActionResult("/run/");
        run.Class.Append(PlatformClass.Run);
        // The run button here uses the class sp-btn-execute instead of the install page's
        // sp-btn-run.
        run.Class.Append("sp-btn-execute");
        run.AddAttribute(ItemAttribute.Guideline, "Steps");
        run.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

        var reset = btn.Items.Add("Reset", ComponentType.Button);
        reset.Value = new ActionResult(User.Title(Titles.Reset));
        reset.Action = new ActionResult("/Reset/");
        reset.Class.Append(PlatformClass.Run);
        reset.Class.Append("sp-btn-reset");
        reset.AddAttribute(ItemAttribute.Guideline, "Steps");
        reset.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

        var console = btn.Items.Add("ConsoleLog", ComponentType.Button);
        console.Value = new ActionResult(User.Title(Titles.ConsoleLog));
        console.Action = new ActionResult("/console/");
        console.Class.Append(PlatformClass.Run);
        console.Class.Append("sp-btn-console");
        console.AddAttribute(ItemAttribute.Guideline, "Console");
        console.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

        var console_body = root.Items.Add("Console", ComponentType.Division, HtmlDivisionType.Division);
        console_body.Items = new AdvObjectItems();
        console_body.Class.Append("sp-mx-2");

        console_body.Class.Append("sp-b");
        console_body.Class.Append("sp-p-2");
        console_body.Class.Append("sp-rp-4");

        var form = console_body.Items.Add("Console", ComponentType.Text);
        form.Value = new ActionResult("");

        // Like the install page, each finished task adds one line to the console, and tasks
        // without a Result are skipped.
        if (Application.Tasks != null)
          foreach (var task in Application.Tasks)
          {
            if (task.Result != null)
              form.Value.AppendLine(task.Result.ToString());
          }

        // The upgrade page uses the Install theme and passes an empty page title to ShowHtml.
        RunOption.ThemesType = ThemesType.Install;
        return UltraPage.ShowHtml(User, RunOption, "", ElementCompiler.Compile(User, RunOption, root, RunOption.DrawOption, BaseDetail.GetList()));
      }
    }

    // ------------------------------------------------------------
  }

  /// <summary>
  /// Provides the repair page. It adds ignore and restart actions to the run, reset and console
  /// set.
  /// </summary>
  public static class DefaultVerification
  {
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters Params)
    {
      string previous_path = RunOption.Page.Path(RunOption);

      // If the current path begins with DefaultUserUrl, compared without regard to case,
      // VerificationUser.Draw runs first, for example to log out. Its result is not returned, and
      // the repair page below is still built.
      if (previous_path.StartsWith(Application.DefaultUserUrl, StringComparison.OrdinalIgnoreCase))
        VerificationUser.Draw(User, RunOption, Params);

      if (RunOption.Page.Header != null && string.IsNullOrEmpty(RunOption.Page.Header.Url))
        RunOption.Page.Header.Url = "/";

      if (Application.ApplicationMode == ApplicationMode.Production)
        RunOption.Page.CacheType = CacheType.Private;

      // Actions are read against the base "/", unlike the upgrade page, which uses its registered
      // URL.
      string Action = Code.GetActionType(User, RunOption, Params.GetList(), "/");
      switch (Action)
      {
        case "run":
          return PortalPage.RunTask(User, RunOption, Params);

        case "reset":
          return PortalPage.ResetTask(User, RunOption, Params);

        // Ignore is offered only on this page and is handled by PortalPage.IgnoreTask.
        case "ignore":
          return PortalPage.IgnoreTask(User, RunOption, Params);

        case "console":
          return PortalPage.ConsoleTask(User, RunOption, Params);

        // Restart goes through the Application.OnRestart hook, not through PortalPage.
        case "restart":
          return Restart(User, RunOption, Params);

        default:

          // Status and steps are built by PortalPage, the same as on the upgrade page, under the
          // Repair title.
          ActionResult Status = PortalPage.ShowStatus(User, RunOption, Params);
          ActionResult Tasks = PortalPage.ShowStep(User, RunOption, null, Params);
          return ShowStep(User, RunOption, Titles.Repair, Status, Tasks, Params);
      }
    }

    // ------------------------------------------------------------

    public static ActionResult ShowStep(AdvUser User, RunOption RunOption, Titles Title, ActionResult Status, ActionResult TaskResult, Parameters BaseDetail)
    {
      // Uses the same layout as the upgrade page, with two more buttons, Ignore and Restart,
      // placed between Run and Console.
      using (var root = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Division))
      {
        root.Items = new AdvObjectItems();
        root.Class.Append("sp-page");
        root.Class.Append("sp-w-12");

        var head = root.Items.Add("Header", ComponentType.Division, HtmlDivisionType.Division);
        head.Items = new AdvObjectItems();
        head.Class.Append("sp-center");
        head.Class.Append("sp-mx-2");
        head.Class.Append("sp-header");
        head.Class.Append("sp-rp-3");

        var title = head.Items.Add("Header", ComponentType.Value, HtmlLabelType.SpanText);
        title.Value = new ActionResult(User.Title(Title));

        var status = root.Items.Add("Status", ComponentType.Area);
        status.Title = new AdvObjectPart(User.Title(Titles.Status));
        status.Value = Status;

        var steps = root.Items.Add("Steps", ComponentType.Division, HtmlDivisionType.Division);

        if (TaskResult != null)
          steps.Value = TaskResult;

        var btn = root.Items.Add("Buttons", ComponentType.Division, HtmlDivisionType.Division);
        btn.Items = new AdvObjectItems();
        btn.Class.Append("sp-mx-2");

        btn.Class.Append("sp-b");
        btn.Class.Append("sp-p-2");
        btn.Class.Append("sp-rp-4");

        var run = btn.Items.Add("Run", ComponentType.Button);
        run.Value = new ActionResult(User.Title(Titles.DoTask));
        run.Action = new ActionResult("/run/");
        run.Class.Append(PlatformClass.Run);
        run.Class.Append("sp-btn-execute");
        run.AddAttribute(ItemAttribute.Guideline, "Steps");
        run.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

        // The Ignore button targets the Steps division, so its result replaces the step list.
        var ignore = btn.Items.Add("Ignore", ComponentType.Button);
        ignore.Value = new ActionResult(User.Title(Titles.Ignore));
        ignore.Action = new ActionResult("/Ignore/");
        ignore.Class.Append(PlatformClass.Run);
        ignore.Class.Append("sp-btn-ignore");
        ignore.AddAttribute(ItemAttribute.Guideline, "Steps");
        ignore.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

        var reset = btn.Items.Add("Reset", ComponentType.Button);
        reset.Value = new ActionResult(User.Title(Titles.Reset));
        reset.Action = new ActionResult("/Reset/");
        reset.Class.Append(PlatformClass.Run);
        reset.Class.Append("sp-btn-reset");
        reset.AddAttribute(ItemAttribute.Guideline, "Steps");
        reset.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

        // The Restart button also targets Steps and sends "/Restart/", which Draw routes to
        // Restart.
        var restart = btn.Items.Add("Restart", ComponentType.Button);
        restart.Value = new ActionResult(User.Title(Titles.Restart));
        restart.Action = new ActionResult("/Restart/");
        restart.Class.Append(PlatformClass.Run);
        restart.Class.Append("sp-btn-restart");
        restart.AddAttribute(ItemAttribute.Guideline, "Steps");
        restart.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

        var console = btn.Items.Add("ConsoleLog", ComponentType.Button);
        console.Value = new ActionResult(User.Title(Titles.ConsoleLog));
        console.Action = new ActionResult("/console/");
        console.Class.Append(PlatformClass.Run);
        console.Class.Append("sp-btn-console");
        console.AddAttribute(ItemAttribute.Guideline, "Console");
        console.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Block);

        var console_body = root.Items.Add("Console", ComponentType.Division, HtmlDivisionType.Division);
        console_body.Items = new AdvObjectItems();
        console_body.Class.Append("sp-mx-2");

        console_body.Class.Append("sp-b");
        console_body.Class.Append("sp-p-2");
        console_body.Class.Append("sp-rp-4");

        var form = console_body.Items.Add("Console", ComponentType.Text);
        form.Value = new ActionResult("");

        // Like the other pages, each task with a Result adds one line to the console text.
        if (Application.Tasks != null)
          foreach (var task in Application.Tasks)
          {
            if (task.Result != null)
              form.Value.AppendLine(task.Result.ToString());
          }

        // Unlike the upgrade page, this page uses the White theme and passes the localized title
        // to ShowHtml.
        RunOption.ThemesType = ThemesType.White;
        return UltraPage.ShowHtml(User, RunOption, User.Title(Title), ElementCompiler.Compile(User, RunOption, root, RunOption.DrawOption, BaseDetail.GetList()));
      }
    }

    // ------------------------------------------------------------

    public static ActionResult Restart(AdvUser User, RunOption RunOption, Parameters Params)
    {
      // OnRestart is set by HostedService when it is built. Without it, this method returns
      // NotDefined with a message and nothing restarts.
      if (Application.OnRestart != null)
        return Application.OnRestart(User, RunOption, Params);

      return new ActionResult(ResultType.NotDefined, "Restart function is not defined.");
    }
  }

  /// <summary>
  /// Handles the same logout and error actions as InstallUser, and is called from the repair page.
  /// </summary>
  public class VerificationUser
  {
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // The action is cut at the first '/'. For example, "logoff/x" becomes "logoff", which is
      // handled the same as "logout".
      string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultUserUrl);
      if (Action.Contains('/'))
        Action = Action.Substring(0, Action.IndexOf('/'));

      switch (Action)
      {
        case "logoff":
        case "logout":

          return LogOut(User, RunOption, BaseDetail);

        case "error":

          return Error(User, RunOption, BaseDetail);

        default:

          // An unknown action returns a bare Successful result. DefaultVerification ignores this
          // result either way.
          return new ActionResult(ResultType.Successful);
      }
    }

    // ------------------------------------------------------------

    private static ActionResult Error(AdvUser user, RunOption runOption, Parameters baseDetail)
    {
      return new ActionResult("Error");
    }

    // ------------------------------------------------------------

    static ActionResult LogOut(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // The logout runs before the redirect target is chosen, the same as in InstallUser.LogOut.
      UserHandler.Logout(User, RunOption);

      string template;

      if (BaseDetail != null && BaseDetail["redirect"] != null)
      {
        template = BaseDetail["redirect"].ToString();
        // Only a path starting with one '/' followed by anything other than '/' or '\' is kept as
        // is. For example, "/\x" becomes DefaultPlatformUrl + "/\x".
        if (!template.StartsWith('/') || template.StartsWith("//") || template.StartsWith("/\\"))
          template = Application.DefaultPlatformUrl + template;
      }
      else
        template = Application.AppVirtualHost;

      RunOption.Page.CacheType = CacheType.Private;
      // The header points at the logout address under DefaultUserUrl and assumes Header is not
      // null.
      RunOption.Page.Header.Url = UltraUrl.Combine(Application.DefaultUserUrl, "/logout/");
      return UltraPage.ShowRedirect(User, RunOption, Titles.LogOut, Messages.RedirectToAfter3Seconds, template, BaseDetail);
    }
  }
}
