/*
 * Serves the platform settings admin page: Draw reads an action type from the request parameters
 * and either saves the posted values or renders the settings form. The form is one page tree whose
 * fields take their current values from Application.AppSettings. The tree is compiled with the
 * request parameters and shown inside a page with a Back link. Saving walks the posted parameters
 * and writes those whose names begin with "app" through ApplicationSettingHandler. It then reports
 * how many saves succeeded and failed, plus a notice to restart the web server.
 */
using System.Text.Json.Nodes;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;



[PlatformCompatible(PlatformType.Application)]
public static class ManagePlatformSetting
{
    /// <summary>
    /// Shared by every step of the page: action-type detection, the form's post target, the page
    /// URL passed to ShowPage, and the parent URL used for the Back link.
    /// </summary>
    private static string BaseUrl = "/admin/platform/setting/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action type is worked out from the request parameter list relative to BaseUrl, so a
        // post back to this page's own URL is what selects saving.
        string ActType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        // "save" and "savebase" both lead to the same save routine; any other value, including an
        // empty one, falls through to showing the form.
        if (ActType == "save") { return SaveBaseSettings(User, RunOption, BaseDetail); }
        if (ActType == "savebase") { return SaveBaseSettings(User, RunOption, BaseDetail); }
        
        return ShowSetting(User, RunOption, BaseDetail);
    }
    
    private static ActionResult SaveBaseSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // S counts successful saves and E counts failed ones; parameters skipped by the name
        // filter add to neither.
        int S = 0;
        int E = 0;

        for (int i = 0; i < BaseDetail.Count; i++)
        {
            // The user's ActionCount is set back to zero before each parameter is looked at, so
            // every SaveSetting call sees a zero count whatever earlier iterations did.
            User.ActionCount = 0;

            // Case-insensitive prefix test: "AppHost" and "appMode" pass, while names such as
            // "CheckRequest" or "SecurityType" are skipped without being saved or counted.
            if (BaseDetail[i].Name.StartsWith("app", StringComparison.OrdinalIgnoreCase))
            {
                // The parameter name is used as the setting key and its string form as the value,
                // one call per matching parameter.
                SqlResult R = ApplicationSettingHandler.SaveSetting(User, RunOption, BaseDetail[i].Name, BaseDetail[i].ToString(), true);

                // Any result other than ResultType.Success is counted as an error, so one bad
                // value does not stop the remaining parameters from being saved.
                if (R.ResultType == ResultType.Success)
                {
                    S++;
                }
                else
                {
                    E++;
                }
            }
        }

        // The reply is the saved-record message followed by two notices. With five parameters,
        // three of them starting with "app" and one of those failing, the first notice reads "Save
        // 2 Error 1". The second notice asks for a web server restart.
        return new ActionResult(
            User.Message(Messages.RECORD_SAVE) +
            JavaScript.ShowNotice(LogType.SUCCESS, User.Title(Titles.SETTINGS), "Save " + S.ToString() + " Error " + E.ToString(), "") +
            JavaScript.ShowNotice(LogType.INFORM, User.Message(Messages.SAVE_SUCCESS), User.Message(Messages.RESTART_WEB_SERVER), "")
        );
    }

    private static ActionResult ShowSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // BaseForm is disposed when the using block ends, which is why the page is compiled and
        // returned from inside it at the end of this method.
        using (AdvObjectItem BaseForm = new AdvObjectItem("Page", ComponentType.Page))
        {
            // Each container gets a fresh AdvObjectItems collection before any child is added
            // through it; the same pattern repeats for the form and the page links.
            BaseForm.Items = new AdvObjectItems();

            // Base
            AdvObjectItem TF1 = BaseForm.Items.Add("Form", ComponentType.Form);
            TF1.Items = new AdvObjectItems();
            // The form posts back to BaseUrl, so a submit returns through Draw, where the action
            // type decides whether to save.
            TF1.Action = User.CreateUrl(RunOption, BaseUrl);
            TF1.Class.Append(PlatformClass.Form);

            // Each field follows one pattern: an item name that becomes the field name, a title,
            // the current value read as a string from AppSettings, and compact list layout.
            AdvObjectItem PL2 = TF1.Items.Add("CheckRequest", ComponentType.Checkbox);
            PL2.Title = new AdvObjectPart("CheckRequest");
            PL2.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.CHECK_REQUEST));
            PL2.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL3 = TF1.Items.Add("CheckMethod", ComponentType.Checkbox);
            PL3.Title = new AdvObjectPart("CheckMethod");
            PL3.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.CHECK_METHOD));
            PL3.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL4 = TF1.Items.Add("CheckSecure", ComponentType.Checkbox);
            PL4.Title = new AdvObjectPart("CheckSecure");
            PL4.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.CHECK_SECURE));
            PL4.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL5 = TF1.Items.Add("CheckBusiness", ComponentType.Checkbox);
            PL5.Title = new AdvObjectPart("CheckBusiness");
            PL5.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.CHECK_BUSINESS));
            PL5.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL6 = TF1.Items.Add("ResponseCompress", ComponentType.Checkbox);
            PL6.Title = new AdvObjectPart("ResponseCompress");
            PL6.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.RESPONSE_COMPRESS));
            PL6.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            // Security

            AdvObjectItem PL22 = TF1.Items.Add("SecurityConnection", ComponentType.Dropdown);
            PL22.Title = new AdvObjectPart("SecurityConnection");
            // Dropdown options come from Code.ToData on an enum type, and the stored setting
            // string is set as the selected value.
            PL22.Data = Code.ToData(User, RunOption, typeof(HashingOption));
            PL22.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.SECURITY_CONNECTION));
            PL22.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL23 = TF1.Items.Add("SecurityProtocol", ComponentType.Dropdown);
            PL23.Title = new AdvObjectPart("SecurityProtocol");
            PL23.Data = Code.ToData(User, RunOption, typeof(SecurityProtocol));
            PL23.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.SECURITY_PROTOCOL));
            PL23.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL24 = TF1.Items.Add("SecurityType", ComponentType.Dropdown);
            PL24.Title = new AdvObjectPart("SecurityType");
            PL24.Data = Code.ToData(User, RunOption, typeof(SecurityType));
            PL24.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.SECURITY_TYPE));
            PL24.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            // SecurityLevel is a dropdown whose Value comes from AppSettings; no Data is assigned
            // to it here, unlike the three dropdowns above.
            AdvObjectItem P25 = TF1.Items.Add("SecurityLevel", ComponentType.Dropdown);
            P25.Title = new AdvObjectPart("SecurityLevel");
            P25.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.SECURITY_LEVEL));
            P25.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            // Cache and Log

            AdvObjectItem PL7 = TF1.Items.Add("RequestSaveLog", ComponentType.Dropdown);
            PL7.Title = new AdvObjectPart("RequestSaveLog");
            PL7.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.REQUEST_SAVE_LOG));
            PL7.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL8 = TF1.Items.Add("ResponseCaching", ComponentType.Checkbox);
            PL8.Title = new AdvObjectPart("ResponseCaching");
            PL8.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.RESPONSE_CACHING));
            PL8.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);


            // Service

            AdvObjectItem PL9 = TF1.Items.Add("AppHost", ComponentType.TextBox);
            PL9.Title = new AdvObjectPart("AppHost");
            PL9.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_HOST));
            // Text and dropdown fields in this section also carry the "sp-html" class on top of
            // the form-level PlatformClass.Form.
            PL9.Class.Append("sp-html");
            PL9.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLB = TF1.Items.Add("AppVirtualHost", ComponentType.TextBox);
            PLB.Title = new AdvObjectPart("AppVirtualHost");
            PLB.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_VIRTUAL));
            PLB.Class.Append("sp-html");
            PLB.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLA = TF1.Items.Add("AppType", ComponentType.Dropdown);
            PLA.Title = new AdvObjectPart("AppType");
            PLA.Data = Code.ToData(User, RunOption, typeof(ApplicationType));
            PLA.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_TYPE));
            PLA.Class.Append("sp-html");
            PLA.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLC = TF1.Items.Add("AppMode", ComponentType.Dropdown);
            PLC.Title = new AdvObjectPart("AppMode");
            PLC.Data = Code.ToData(User, RunOption, typeof(ApplicationMode));
            PLC.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_MODE));
            PLC.Class.Append("sp-html");
            PLC.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLD = TF1.Items.Add("AppPlugins", ComponentType.TextBox);
            PLD.Title = new AdvObjectPart("AppPlugins");
            PLD.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_PLUGINS));
            PLD.Class.Append("sp-html");
            PLD.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLK = TF1.Items.Add("Languages", ComponentType.TextBox);
            PLK.Title = new AdvObjectPart("Languages");
            PLK.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_LANGUAGES));
            PLK.Class.Append("sp-html");
            PLK.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLE = TF1.Items.Add("ProgramName", ComponentType.TextBox);
            PLE.Title = new AdvObjectPart("ProgramName");
            PLE.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_PGMNAME));
            PLE.Class.Append("sp-html");
            PLE.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLF = TF1.Items.Add("ApplicationCode", ComponentType.TextBox);
            PLF.Title = new AdvObjectPart("ApplicationCode");
            PLF.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APPNAME));
            PLF.Class.Append("sp-html");
            PLF.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLG = TF1.Items.Add("PlatformCode", ComponentType.TextBox);
            PLG.Title = new AdvObjectPart("PlatformCode");
            PLG.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.SYSNAME));
            PLG.Class.Append("sp-html");
            PLG.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLH = TF1.Items.Add("RegKey", ComponentType.TextBox);
            PLH.Title = new AdvObjectPart("RegKey");
            PLH.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.PRODUCT_KEY));
            PLH.Class.Append("sp-html");
            PLH.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PLI = TF1.Items.Add("UnlockKey", ComponentType.TextBox);
            PLI.Title = new AdvObjectPart("UnlockKey");
            PLI.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.BASE_KEY));
            PLI.Class.Append("sp-html");
            PLI.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            // PublicKey is rendered as a Download component holding the stored key value, and gets
            // no compact list attribute.
            AdvObjectItem PLJ = TF1.Items.Add("PublicKey", ComponentType.Download);
            PLJ.Title = new AdvObjectPart("PublicKey");
            PLJ.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.PUBLIC_KEY));
            PLJ.Class.Append("sp-html");

            // AppPrograms and AppBusinesses also get no ListMode attribute, unlike most other
            // fields.
            AdvObjectItem TD10 = TF1.Items.Add("AppPrograms", ComponentType.TextBox);
            TD10.Title = new AdvObjectPart("AppPrograms");
            TD10.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_PGMPROCESS));
            TD10.Class.Append("sp-html");

            AdvObjectItem PL11 = TF1.Items.Add("AppBusinesses", ComponentType.TextBox);
            PL11.Title = new AdvObjectPart("AppBusinesses");
            PL11.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_PGMPROCESSBUSINESS));
            PL11.Class.Append("sp-html");

            AdvObjectItem PL12 = TF1.Items.Add("AppOnBrowse", ComponentType.TextBox);
            PL12.Title = new AdvObjectPart("AppOnBrowse");
            PL12.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_READVIEWER));
            PL12.Class.Append("sp-html");
            PL12.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL13 = TF1.Items.Add("AppShowThemes", ComponentType.TextBox);
            PL13.Title = new AdvObjectPart("AppShowThemes");
            PL13.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_ALLOWTHEMES));
            PL13.Class.Append("sp-html");
            PL13.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            AdvObjectItem PL14 = TF1.Items.Add("AppUpload", ComponentType.TextBox);
            PL14.Title = new AdvObjectPart("AppUpload");
            PL14.Value = new ActionResult(Application.AppSettings.GetString(PlatformSettingBase.APP_WRITEUPLOAD));
            PL14.Class.Append("sp-html");
            PL14.AddAttribute(ItemAttribute.ListMode, ListStructure.Compact);

            // The page-link box lives in its own using block, so it too must be consumed by
            // ShowPage before that block ends.
            using (AdvObjectItem TP1 = new AdvObjectItem("PageLinks", ComponentType.PageLinkBox))
            {
                TP1.Items = new AdvObjectItems();
                AdvObjectItem TP2 = TP1.Items.Add("Back", ComponentType.Button, HtmlButtonType.Provide);
                // Back points to the parent of BaseUrl, computed by UltraUrl.ParentUrl.
                TP2.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                TP2.Title = new AdvObjectPart(User.Title(Titles.BACK));
                TP2.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The form tree is compiled with the run's DrawOption and the request parameter
                // list, then ShowPage wraps it with the settings title, the "Advance" argument and
                // the page links.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.NAME_SETTINGS), ElementCompiler.Compile(User, RunOption, BaseForm, RunOption.DrawOption, BaseDetail.GetList()), "", "Advance", "", TP1, BaseDetail);
            }
        }
    }
}
