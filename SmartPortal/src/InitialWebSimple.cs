/*
 * Seeds a fixed table of application settings with default values and shows it as a page where
 * each setting's stored value sits beside its default. On save it writes every default back
 * through ApplicationSettingHandler. Initial rebuilds the shared static Items table and must run
 * before Draw or Save reads it. Draw calls it first on every request, then either hands off to
 * Save for the "save" action or builds the page. Each setting travels as its enum name and its
 * default's ToString text, so true is stored as "True" and AccessType.None as "None".
 */
using System.Collections.Generic;

public static class InitialWebSimple
{
    /// <summary>
    /// Root address of this page. The Save button and the Back link are built from it, and
    /// Code.GetActionType is given it to find the requested action.
    /// </summary>
    private static string BaseUrl = "/admin/application/initial/simplesite/";
    /// <summary>
    /// Default value for each setting, keyed by setting. It is static, so every caller shares the
    /// one table that Initial refills.
    /// </summary>
    private static Dictionary<SettingBase, object> Items = new Dictionary<SettingBase, object>();
    public static void Initial()
    {
        // Clearing first lets Initial run on every request. Dictionary.Add throws
        // ArgumentException on a key already present, so a second fill without this would fail at
        // GeneralApplication.
        InitialWebSimple.Items.Clear();
        // Switches the application structure to IndexHome as a side effect of filling the table,
        // so merely viewing the page sets it; Save sets the same value again.
        Application.ApplicationStructure = ApplicationStructure.IndexHome;
        InitialWebSimple.Items.Add(SettingBase.GeneralApplication, true);
        InitialWebSimple.Items.Add(SettingBase.ApplicationRun, false);
        InitialWebSimple.Items.Add(SettingBase.DefaultClaimsPrincipal, false);
        InitialWebSimple.Items.Add(SettingBase.ClaimsPrincipalHttpRequest, true);
        InitialWebSimple.Items.Add(SettingBase.ShowDetailException, false);
        InitialWebSimple.Items.Add(SettingBase.PageLoadLock, false);
        InitialWebSimple.Items.Add(SettingBase.ShowSystemActionCount, false);
        InitialWebSimple.Items.Add(SettingBase.EnableAllAction, true);
        // Defaults taken from Application fields are read when Initial runs, so they follow
        // whatever those fields hold at that moment.
        InitialWebSimple.Items.Add(SettingBase.AppDefaultImageUrl, Application.DefaultImageUrl);
        InitialWebSimple.Items.Add(SettingBase.Organization, "");
        InitialWebSimple.Items.Add(SettingBase.OrganizationUrl, "");
        InitialWebSimple.Items.Add(SettingBase.ApplicationLanguagePath, "/applang/");
        InitialWebSimple.Items.Add(SettingBase.AppMaxActionRun, Application.MaxActionRun);
        InitialWebSimple.Items.Add(SettingBase.AppMaxDataCount, Application.MaxDataCount);
        InitialWebSimple.Items.Add(SettingBase.AppMaxRowCount, Application.MaxRowCount);
        InitialWebSimple.Items.Add(SettingBase.LanguageConfigReset, true);
        InitialWebSimple.Items.Add(SettingBase.TabPath, true);
        InitialWebSimple.Items.Add(SettingBase.SiteCssPath, false);
        InitialWebSimple.Items.Add(SettingBase.UserConfigReset, false);
        InitialWebSimple.Items.Add(SettingBase.UsernamePassword, true);
        InitialWebSimple.Items.Add(SettingBase.TwoLayerLogin, false);
        InitialWebSimple.Items.Add(SettingBase.ChangePasswordDay, 30);
        InitialWebSimple.Items.Add(SettingBase.StrongPasswordMinimum, 6);
        InitialWebSimple.Items.Add(SettingBase.StrongPasswordLevel, 3);
        InitialWebSimple.Items.Add(SettingBase.StrongPasswordMaximum, 8);
        InitialWebSimple.Items.Add(SettingBase.AppAccessType, AccessType.None);
        // The header and policy entries are whole text values, and Save writes them exactly as
        // they stand.
        InitialWebSimple.Items.Add(SettingBase.HeaderCrossScripting, "X-XSS-Protection: 1; mode=block");
        InitialWebSimple.Items.Add(SettingBase.HeaderFrame, "X-Frame-Options: SAMEORIGIN");
        InitialWebSimple.Items.Add(SettingBase.HeaderContentType, "X-Content-Type-Options: nosniff");
        InitialWebSimple.Items.Add(SettingBase.ContentSecurityPolicyEnabled, "Enable Content-Security-Policy");
        InitialWebSimple.Items.Add(SettingBase.ContentSecurityPolicy, "default-src https: data: 'unsafe-inline' 'unsafe-eval'");
        InitialWebSimple.Items.Add(SettingBase.ContentSecurityPolicyReportOnly, "");
        InitialWebSimple.Items.Add(SettingBase.ContentSecurityPolicyReportUri, "");
        InitialWebSimple.Items.Add(SettingBase.ContentSecurityPolicyReportTo, "");
        InitialWebSimple.Items.Add(SettingBase.StsMaxAgeSeconds, "max-age=31536000; includeSubDomains");
        InitialWebSimple.Items.Add(SettingBase.AppReferrerPolicy, "no-referrer-when-downgrade");
        InitialWebSimple.Items.Add(SettingBase.AppPermissionsPolicy, "battery=(), camera=(), geolocation=(), microphone=()");
    }
    /// <summary>
    /// Page entry point: fills Items, routes the "save" action to Save, and otherwise renders one
    /// cell per setting, a Save button, a message panel and a Back link.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        InitialWebSimple.Initial();
        string action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (action == "save")
        {
            return InitialWebSimple.Save(User, RunOption, BaseDetail);
        }
        using (AdvObjectItem page = new AdvObjectItem("Page", ComponentType.Page))
        {
            page.Items = new AdvObjectItems();
            page.Class.Append("sp-p-flat");
            AdvObjectItem item;
            // One cell per setting, built by ReportItem from the current stored value and the
            // default.
            foreach (var items in InitialWebSimple.Items.Keys)
            {
                page.Items.Add(InitialWebSimple.ReportItem(User, RunOption, items, InitialWebSimple.Items[items]));
            }
            // The Save button targets BaseUrl plus /Save/. Its ResultId names the divMessageSave
            // panel added just below it.
            item = page.Items.Add("Save", ComponentType.Button, HtmlButtonType.Default);
            item.Title = new AdvObjectPart(User.Title(Titles.Save));
            item.Action = User.CreateUrl(RunOption, BaseUrl, "/Save/");
            item.Class.Append(PlatformClass.button);
            item.AddAttribute(ItemAttribute.ResultId, "divMessageSave");
            item.AddAttribute(ItemAttribute.Disable, Ultra_Type.Write);
            item.AddAttribute(ItemAttribute.ElementWidth, 12);
            item = page.Items.Add("divMessageSave", ComponentType.Panel);
            item.AddAttribute(ItemAttribute.ElementWidth, 12);
            using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLink))
            {
                pageLinks.Items = new AdvObjectItems();
                AdvObjectItem itembackToSite = pageLinks.Items.Add(
                    "Back", ComponentType.Button, HtmlButtonType.Default);
                // Back goes to the parent address of BaseUrl, as UltraUrl.ParentUrl computes it.
                itembackToSite.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(InitialWebSimple.BaseUrl));
                itembackToSite.Title = new AdvObjectPart(User.Language.GetString("Back"));
                itembackToSite.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(
                    User, RunOption, BaseUrl, User.Title(Titles.InitialApplication),
                    ElementCompiler.Compile(
                        User, RunOption, page,
                        RunOption.DrawOption, BaseDetail.GetList()),
                    "Initial", "", "", pageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Save action: writes all defaults through the overload below and answers with a Successful
    /// ActionResult.
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        InitialWebSimple.Save(User, RunOption);
        return new ActionResult(ResultType.Successful);
    }
    /// <summary>
    /// Overwrites each setting in Items with its default, one ApplicationSettingSave per key. Items
    /// must already be filled by Initial; when the table is empty, nothing is written.
    /// </summary>
    public static SqlResults Save(AdvUser User, RunOption RunOption)
    {
        SqlResults result = new SqlResults();
        Application.ApplicationStructure = ApplicationStructure.IndexHome;
        foreach (SettingBase setting in InitialWebSimple.Items.Keys)
        {
            {
                InitialWebSimple.ApplicationSettingSave(User, RunOption, setting, InitialWebSimple.Items[setting]);
            }
        }
        return result;
    }
    private static SqlResult PlatformSettingSave(AdvUser User, RunOption RunOption, PlatformSettingBase Setting, object Value)
    {
        using (ApplicationSetting appsetting = new ApplicationSetting(Setting.ToString(), Value.ToString()))
        {
            return ApplicationSettingHandler.Save(User, RunOption, appsetting);
        }
    }
    /// <summary>
    /// Wraps one setting as an ApplicationSetting, named by the enum's text with Value.ToString()
    /// as its value, saves it and disposes the wrapper. A null Value would throw
    /// NullReferenceException at ToString.
    /// </summary>
    private static SqlResult ApplicationSettingSave(AdvUser User, RunOption RunOption, SettingBase Setting, object Value)
    {
        using (ApplicationSetting appsetting = new ApplicationSetting(Setting.ToString(), Value.ToString()))
        {
            return ApplicationSettingHandler.Save(User, RunOption, appsetting);
        }
    }
    /// <summary>
    /// Builds the cell for one setting. The title is the enum name, and the value is the stored
    /// setting when Application.Settings has one; otherwise it is left unset. The note shows the
    /// default, e.g. "DefaultValue:30" for ChangePasswordDay.
    /// </summary>
    private static AdvObjectItem ReportItem(AdvUser User, RunOption RunOption, SettingBase Setting, object DefaultValue)
    {
        AdvObjectItem item = new AdvObjectItem(Setting.ToString(), ComponentType.Cell);
        item.Title = new AdvObjectPart(Setting.ToString());
        ApplicationSetting ast = Application.Settings.Get(Setting);
        if (ast != null)
        {
            item.Value = new ActionResult(ast.SettingValue);
        }
        item.Note = new AdvObjectPart("DefaultValue:" + DefaultValue.ToString());
        item.AddAttribute(ItemAttribute.ElementWidth, 4);
        return item;
    }

}
