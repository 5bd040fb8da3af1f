/*
 * Registers an admin SEO module under /admin/seo/ and serves its pages. Draw reads the action
 * segment and hands "setting", "sitemap", "import" and "analyze" to their own methods. The empty
 * action builds a tab bar, a robot-text panel and a site-map panel. Import loads an uploaded
 * comma-separated file into country and range tables, and Analyze loads a target URL with a debug
 * cookie and lists the debug log gathered during the load. Initial must run for the module to be
 * reachable, and it also registers the "SEO" setting page that ShowSetting later opens by the same
 * key.
 */
using System;
using System.IO;


/// <summary>
/// Management of the seo project files
/// </summary>
/// <remarks>
/// To create a site for analyze seo
/// </remarks>
public class ManageSeo
{
/// <summary>
/// Root route of the module; every tab, form and back link is built by appending a sub-path such as
/// "setting/" or "import/" to it.
/// </summary>
private static string BaseUrl = "/admin/seo/";
    /// <summary>
    /// Registers ManageSeo under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Draw is the callback for every request under BaseUrl; the module needs a logged-in user
        // and renders with the admin themes.
        ActionItem itm = Application.Add("platform.ManageSeo", "ManageSeo", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Import }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/seo.png");
        itm.ActTitle = new AdvObjectPart("language.ManageSeo");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Setting;
        // The setting page must exist before ShowSetting asks Application.SettingPages for "SEO",
        // so it is registered here together with the action.
        InitialSeoSetting();
    }
    private static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      //Define the used variable
      ActionResult Result;

      // The returned name selects the branch below; an empty name means the module root itself was
      // requested.
      String ActionName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageSeo.BaseUrl);
      switch (ActionName)
      {
        case "setting":
          return ManageSeo.ShowSetting(User, RunOption, BaseDetail); // return back
        case "sitemap":
          return ManageSeo.ShowSiteMap(User, RunOption, BaseDetail); // return back
        case "import":
          return ManageSeo.Import(User, RunOption, BaseDetail); // return back
        case "analyze":
          return ManageSeo.Analyze(User, RunOption, BaseDetail); // return back
        // Any other name ends here with an error message and gets no page frame or panels.
        default:
          return new ActionResult(User.Message(Messages.ErrorModulUnavailable));
        // Only this case falls out of the switch, so it is the only path that assigns Result
        // before the robot and site-map panels append to it.
        case "":
          //Create the page result
          Result = new ActionResult(ResultType.Property);

          //Create the panel 
          using (AdvObjectItem Panel = new AdvObjectItem("Panel", ComponentType.SwitchGroupPanel))
          {
            Panel.Title = new AdvObjectPart(User.Title(Titles.SEO));

            //Create the image list
            using (AdvObjectItem Buttons = new AdvObjectItem("Buttons", ComponentType.TabGroup))
            {
              //check reverse language
              if (User.Language.IsRightToLeft)
              {
                // Right-to-left languages get the "sp-rtl" class so the tab group can be mirrored.
                Buttons.Class.Append("sp-rtl");
              }
              Buttons.Items = new AdvObjectItems();

              //Main
              AdvObjectItem Tab = Buttons.Items.Add("Sitemap", SystemElementType.TabButton);
              Tab.Title = new AdvObjectPart(User.Title(Titles.SiteMap));
              Tab.Action = User.CreateUrl(RunOption, ManageSeo.BaseUrl + "sitemap/");

              Tab = Buttons.Items.Add("Import", SystemElementType.TabButton);
              Tab.Title = new AdvObjectPart(User.Title(Titles.Import));
              Tab.Action = User.CreateUrl(RunOption, ManageSeo.BaseUrl + "import/");
              
              Tab = Buttons.Items.Add("Analyze", SystemElementType.TabButton);
              Tab.Title = new AdvObjectPart(User.Title(Titles.SiteAnalyze));
              Tab.Action = User.CreateUrl(RunOption, ManageSeo.BaseUrl + "analyze/");
              
              //Setting
              Tab = Buttons.Items.Add("Setting", SystemElementType.TabButton);
              Tab.Title = new AdvObjectPart(User.Title(Titles.Setting));
              Tab.Action = User.CreateUrl(RunOption, ManageSeo.BaseUrl + "setting/");
              

              // The tab group is compiled into the panel's value while Buttons is still inside its
              // using block, before it is disposed.
              Panel.Value = ElementCompiler.Compile(User, RunOption, Buttons, RunOption.DrawOption, BaseDetail.GetList());
            }
            Result.Append(ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()));
          }
          break;
      }
      // The robot panel is always appended after the tab panel on the root page.
      using (AdvObjectItem Panel = new AdvObjectItem("Robot", ComponentType.SwitchGroupPanel))
      {
        Panel.Title = new AdvObjectPart(User.Title(Titles.Robot));

        string AntiCrawling = "";
        // When no robot text is configured the panel still renders, holding an empty sp-html div.
        if (User.Business(RunOption).Option.RobotText != null && !string.IsNullOrEmpty(User.Business(RunOption).Option.RobotText))
        {
          AntiCrawling = "<div>Manual</div><div>" + User.Business(RunOption).Option.RobotText + "</div>";
        }
        Panel.Value = new ActionResult("<div class=\"sp-html\">" + AntiCrawling + "</div>");

        Result.Append(ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()));
      }
      using (AdvObjectItem Panel = new AdvObjectItem("Panel", ComponentType.SwitchGroupPanel))
      {
        Panel.Title = new AdvObjectPart(User.Title(Titles.SiteMap));

        // With a configured site-map object its name is shown; otherwise every Output action is
        // listed instead.
        if(User.Business(RunOption).Option.SiteMap!=null && !string.IsNullOrEmpty(User.Business(RunOption).Option.SiteMap))
        {
          String s = "";
          if (Application.ApplicationMode == ApplicationMode.Debug && User.IsAdminGroup)
          {
              // In debug mode, admin-group users get the name as a link that opens the object
              // editor in a new tab.
              s = "Base Action:<a href=\"/admin/object/edit/?ObjectName=" + User.Business(RunOption).Option.SiteMap + "\" target=\"_blank\">" + User.Business( RunOption).Option.SiteMap + "</a>";
          }
          else
          {
              s = "Base Action:" + User.Business(RunOption).Option.SiteMap;
          }
          Panel.Value = new ActionResult("<div class=\"sp-html\">Actions:" + s + "</div>");
        }
        else
        {
          // Each Output action is followed by "|", so two actions A and B render as
          // "Actions:A|B|".
          ActionResult Actions = new ActionResult(ResultType.Property);
          using (AdvData Acts = Application.Actions.ToData(User, RunOption, ActionType.Output))
          {
            foreach (AdvDataRow Act in Acts)
            {
              if (Application.ApplicationMode == ApplicationMode.Debug && User.IsAdminGroup)
              {
                  // The debug link also passes the action's program id so the editor opens the
                  // right program's object.
                  Actions.Append("<a href=\"/admin/object/edit/?ObjectName=" + Act["ActAction"]?.ToString() + "&ProgramId=" + Act["ActProgram"].ToString() + "\" target=\"_blank\">" + Act["ActAction"]?.ToString() + " </a>|");
              }
              else
              {
                  Actions.Append(Act["ActAction"]?.ToString() + "|");
              }
            }
          }

          Panel.Value = new ActionResult("<div class=\"sp-html\">Actions:" + Actions + "</div>");
        }
        Result.Append(ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()));
      }
      

      
      //Create the Page links
      using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.List))
      {
        Links.Items = new AdvObjectItems();
        // The only page link points to the import sub-page, with the import title and icon.
        AdvObjectItem Link = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);

        Link.Action = User.CreateUrl(RunOption, ManageSeo.BaseUrl + "import/");
        Link.Title = new AdvObjectPart(User.Title(Titles.Import));
        Link.Image = new AdvObjectImage("Import.png");

        // The page is titled with Titles.IP, and the setting sub-route is passed alongside the
        // base URL.
        return UltraPage.ShowPage(User, RunOption, ManageSeo.BaseUrl, User.Title(Titles.IP), Result, "ManageSeo", ManageSeo.BaseUrl+"setting/", "", Links, BaseDetail);
      }
    }

    private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // "SEO" must match the key registered in InitialSeoSetting; the stored fields are drawn by
      // the shared setting-pages component.
      ActionResult Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "SEO");

      //Create the Page links
      using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.List))
      {
        Links.Items = new AdvObjectItems();
        AdvObjectItem Link = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);

        // Back returns to the module root, which Draw handles through the empty action.
        Link.Action = User.CreateUrl(RunOption, ManageSeo.BaseUrl);
        Link.Title = new AdvObjectPart(User.Title(Titles.Back));
        Link.Image = User.CreateIcon(RunOption, "/object/back.png");

        return UltraPage.ShowPage(User, RunOption, ManageSeo.BaseUrl + "setting/", User.Title(Titles.IP), Result, "ManageSeo", "", "", Links, BaseDetail);
      }
    }

    /// <summary>
    /// Initial SEO
    /// </summary>
    public static void InitialSeoSetting()
    {
      // Registers a portal setting page in the Template category holding three fields: site-map
      // object name, site-map URL and robot text.
      ProgramSettingPage Page=Application.SettingPages.Add(SettingType.Portal, ActionCategory.Template, "SEO", "SiteMap", "SiteMap");
      Page.Add("AppSiteMap", Titles.SiteMap, ComponentType.TextBox);
      Page.Add("AppSiteMapUrl", Titles.SiteMapURL, ComponentType.Url);
      Page.Add("AppRobotText", Titles.RobotText, ComponentType.TextBox);
    }

    /// <summary>
    /// Returns whatever the /sitemap.xml route produces, run with the same user, options and
    /// parameters.
    /// </summary>
    private static ActionResult ShowSiteMap(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // The site map as /sitemap.xml builds it (SEO.SiteMap).
      return Application.Run(User, RunOption, "/sitemap.xml", BaseDetail);
    }

    private static ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail )
    {
      string Url = Application.AppHost.ToLower();
      ActionResult Result = new ActionResult( "<OpenSearchDescription xmlns =\"http://a9.com/-/spec/opensearch/1.1/\" >\n" +
                      "<ShortName>" + Url + "</ShortName>\n" +
                      "<Description></Description>\n" +
                      "<Image height=\"16\" width=\"16\" type=\"image/x-icon\">http://" + Url + "/favicons.ico</Image>\n" +
                      "<Url type = \"text/html\" method=\"get\" template=\"http://" + Url + "/Cms/search/?keyword={searchTerms}\"/>\n" +
                      "</OpenSearchDescription>\n"
                  );

      return Result;
    }
    /// <summary>
    /// Import the data from the add ip action to the list
    /// </summary>
    /// <param name="User">The requesting user</param>
    /// <param name="RunOption">The drawing option</param>
    /// <param name="BaseDetail">The requested detail</param>
    /// <returns>The drawing result</returns>
    /// <remarks>Check the file name and starting to import the data</remarks>
    private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      //Check the call type, then return the form to get the file source
      if (BaseDetail["FileName"] == null)
      {
        // Without a FileName parameter the request only gets an upload form, which posts back to
        // this same route.
        using (AdvObjectItem Panel = new AdvObjectItem("Form", ComponentType.Form))
        {
          Panel.Action = User.CreateUrl(RunOption, "/admin/seo/import/");
          Panel.Items = new AdvObjectItems();

          Panel.Class.Append(PlatformClass.Box);

          AdvObjectItem Item = Panel.Items.Add("FileName", ComponentType.File);
          Item.Title = new AdvObjectPart(User.Title(Titles.Import));

          Item = Panel.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
          Item.Title = new AdvObjectPart(User.Title(Titles.All));
          Item.Action = new ActionResult("/Import/");
          // The submit button targets the "divImport" place added below, so the import result is
          // drawn inside the form.
          Item.AddAttribute(ItemAttribute.Target, "divImport");
          Item.AddAttribute(ItemAttribute.Method, Ultra_Type.Post);

          //Main draw place
          Item = Panel.Items.Add("divImport", ComponentType.Place);

          return ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList());
        }
      }

      //Check the import file
      int Index = 0;
      // Index is declared outside the try so the catch can report the line the import stopped at.
      try
      {
        //Open the file
        ActionMessage Message;
        // The file is read from the default files location joined with the submitted name.
        ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultFilesUrl + BaseDetail["FileName"].ToString(), ActionCache.Critical, out Message);

        //Read the import lines
        string[] Lines = Result.ToString().Split('\n');

        //Import the file source
        using (JsonList Countries = SmartPlatform.DataControl.WebCountry.WebCountryHandler.Loads(User, RunOption).ToDetail())
        {
          //Scan the file line by line
          int CountryId=0;
          for (Index = 0; Index < Lines.Length; Index++)
          {
            // Quotes are stripped and fields split on commas; a line needs at least four fields
            // (start, end, tag, country name), e.g. "1,255,XX,Name" gives ["1","255","XX","Name"].
            // A shorter line, including an empty last line, throws and ends the import through the
            // catch, and rows already inserted stay in the database.
            string[] Line = Lines[Index].Trim().Replace("\"", "").Split(',');

            //Check and move the country tag to the Id
            if (Countries[Line[3].Trim()] == null)
            {
              using (JsonList Values = new JsonArray())
              {
                Values.Add("CountryName", Line[3].Trim());
                Values.Add("CountryTag", Line[2].Trim());
                SqlResult Count = SmartPlatform.DataControl.WebCountry.WebCountryHandler.Insert(User, RunOption, Values);
                // If the insert does not succeed, TryParse is skipped and CountryId keeps the
                // previous line's value; if it succeeds but is not an integer, TryParse sets
                // CountryId to 0.
                if (Count.ResultType == ResultType.Success && int.TryParse(Count.ToString(), out CountryId))
                {
                  Countries.Add(Line[3].Trim(), CountryId);
                }
              }
            }
            else
            {
              // An id that does not parse sets CountryId to 0.
              int.TryParse(Countries[Line[3].Trim()].ToString(), out CountryId);
            }

            //Insert the line to the database
            using (JsonList Values = new JsonArray())
            {
              // Both range bounds are stored as long values and the country id as an int.
              Values.Add("StartRange", Line[0], FieldType.Long);
              Values.Add("EndRange", Line[1], FieldType.Long);
              Values.Add("CountryId", CountryId, FieldType.Int);
              SmartPlatform.DataControl.WebRanges.WebRangesHandler.Insert(User, RunOption, Values);
            }
          }
        }

        // Reached only when every line was inserted without an exception.
        return new ActionResult(User.Message(Messages.ComponentFieldImported));
      }
      catch (Exception Ex)
      {
        // The message carries the failing line index and the exception text, e.g. index 42 when
        // the forty-third line is short.
        return new ActionResult(User.Title(Titles.Link) + ":" + Index.ToString() + User.Message(Messages.ComponentFieldImported) + ":" + Ex.Message);
      }
    }


    /// <summary>
    /// Analyze one url or website
    /// </summary>
    /// <param name="User">The requesting user</param>
    /// <param name="RunOption">The drawing option</param>
    /// <param name="BaseDetail">The requested detail</param>
    /// <returns>The drawing result</returns>
    private static ActionResult Analyze(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      ActionResult Result;
      {
        //Open the file
        ActionMessage Message;
        // The Analyze.htm template is always loaded; the analysis output is appended after it.
        Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/seo/Analyze.htm", ActionCache.Critical, out Message);

        //Run the query
        if(BaseDetail["AnalyzeUrl"] != null)
        {
          // The debug level sent to the target defaults to "3" when the request gives none.
          string Debug = BaseDetail["Debug"] == null ? "3" : BaseDetail["Debug"].ToString();
          using (AdvListLog Log = new AdvListLog())
          {
            // Application.DebugLog is pointed at this new log so entries written while the target
            // loads are gathered here and read back below.
            Application.DebugLog = Log;
            //Initial the response stream to monitor the returned html data
            using (StreamWriter Writer = new StreamWriter(Stream.Null))
            {
              string Url = BaseDetail["AnalyzeUrl"].ToString();

              string Prefix = "";
              if (!RunOption.Page.Context.Request.Host.Port.HasValue || RunOption.Page.Context.Request.Host.Port == 80 || RunOption.Page.Context.Request.Host.Port == 443)
                  Prefix = RunOption.Page.Context.Request.Scheme + "://" + RunOption.Page.Context.Request.Host.Host;
              else
                  Prefix = RunOption.Page.Context.Request.Scheme + "://" + RunOption.Page.Context.Request.Host.Value + ":" + RunOption.Page.Context.Request.Host.Port.Value.ToString();

              DateTime Now = DateTime.Now;
              WebResult Html;
              // A relative or malformed URL makes the Uri constructor throw, and nothing in this
              // method catches it.
              Uri Target = new Uri(Url);
              using (AdvWeb Web = new AdvWeb())
              {
                Web.Cookie.Add("cookie.Debug", Debug);
                // The caller's cookies are forwarded only when Logined is "true" and the target
                // host equals the request host, ignoring case, so they never go to another host.
                if (BaseDetail["Logined"]!=null && (BaseDetail["Logined"]).ToString() == "true"
                    && string.Equals(Target.Host, RunOption.Page.Context.Request.Host.Host, StringComparison.OrdinalIgnoreCase))
                {
                  foreach (string Cookie in RunOption.Page.Context.Request.Cookies.Keys)
                      Web.Cookie.Add(Cookie, RunOption.Page.Context.Request.Cookies[Cookie].ToString());
                }
                //Run it recursively
                Html = Web.Load(User, RunOption, Target, "", TimeSpan.FromSeconds(120), BaseDetail.GetList());
              }

              Result.Append("Url" + Url);
              // Elapsed time covers cookie setup and the load, measured from Now taken just
              // before.
              Result.Append("Time:" + (DateTime.Now - Now).TotalSeconds.ToString());
              Result.Append("Length:" + Html.ToString().Length.ToString());
            }

            ActionResult Debugging = new ActionResult("<ul class=\"debug\">");
            // Each log entry becomes a list item holding its title, its text and a text block.
            for(int L=0;L<Application.DebugLog.Count;L++)
            {
              string Text=Application.DebugLog[L].LogText;
              if (string.Equals(Application.DebugLog[L].LogTitle, "action", StringComparison.OrdinalIgnoreCase))
              {
                // Entries titled "action" turn their text into a link that searches for that
                // object.
                Text = "<a href=\"/admin/object/search/?ObjectText=" + Text + "\" target=\"_blank\">" + Text + "</a>";
              }
              Debugging.Append("<li>" + Application.DebugLog[L].LogTitle + ":" + Text);
              // Any "<script" in the log text is rewritten to "<%script" before it is placed in
              // the page.
              Debugging.Append("<div class=\"text\">" + Application.DebugLog[L].LogText.Replace("<script", "<%script") + "</div>");
              Debugging.Append("</li>");
            }
            Debugging.Append("</ul>");

            Result.Append(Debugging);
          }

        }

        // Without an AnalyzeUrl parameter the page shows only the template.
        return UltraPage.ShowPage(User, RunOption, "/seo/analyze/", User.Title(Titles.SiteAnalyze), Result, "", "", "", "", null, BaseDetail);
      }
    }

}
