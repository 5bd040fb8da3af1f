/// <summary>
/// Exposes a business's application settings as typed properties. Each value is read from
/// Parent.Settings on first access and cached in a private member. Strings fall back to an empty
/// string. Booleans go through Code.CheckBoolean, integers through int.TryParse, and the verify
/// type through Code.ToEnum. Most properties cache even their fallback, so this instance does not
/// see a later change in Settings. Several getters cache only a value actually read, and
/// ActiveDirectoryCheck never caches. Parent must not be null when any property is read.
/// </summary>
public class BusinessOption : Disposable
{
    #region Span Private Property"

    private readonly Business Parent;

    /// <summary>
    /// These two caches are private auto-properties rather than fields, but they follow the same
    /// rule: null means not loaded yet.
    /// </summary>
    private string AppRobotText { get; set; }
    private string AppSiteMapUrl { get; set; }

    /// <summary>
    /// For string caches, null means not loaded. After the first read they hold the setting text or
    /// "", so they never return to null.
    /// </summary>
    private string AppSiteMap;
    private string AppOnUpload;
    /// <summary>
    /// Nullable booleans use HasValue as the loaded marker, so a cached false can be told apart
    /// from not loaded.
    /// </summary>
    private bool? AppTaskActive;
    private bool? AppTaskAccurate;
    /// <summary>
    /// -1 marks an integer cache as not loaded. A stored setting of "-1" parses back to -1, so that
    /// setting is read again from Settings on every access.
    /// </summary>
    private int AppTaskTime = -1;
    private bool? AppThreadActive;
    private int AppThreadTime = -1;
    private string AppThreadAction;
    private bool? AppShowOtherLanguage;
    private bool? AppHtmlEditor;
    private string AppSupportEmail;
    private string AppCaptchaPattern;
    private int AppActiveDirectoryGroup = -1;
    private string AppGroupDisableAction;
    private string AppUserDisableAction;

    private bool? AppWebServiceActiveLog;
    private string AppWebServiceOnUpgrade;
    private bool? AppIsSaveWebLog;
    private bool? AppIsSaveHistory;
    private bool? AppUserRecoveryEmail;
    private bool? AppUserRecoveryMobile;
    /// <summary>
    /// Same HasValue marker as the booleans, applied to the enum value.
    /// </summary>
    private UserVerifyType? AppUserVerifyType;
    private string AppThemesLoading;
    #endregion
    #region Span Constructor"

    public BusinessOption(Business Parent)
    {
        // Parent is kept for its Settings, which every getter reads on first access. It is
        // readonly, so the settings source cannot change after construction.
        this.Parent = Parent;
    }

    #endregion Span Constructor"
    #region Span Property"
    /// <summary>
    /// Shared string pattern: the first read stores the setting text, or "" when Settings reports
    /// the key null or empty, and every later read returns that cached text.
    /// </summary>
    public string RobotText
    {
        get
        {
            if (AppRobotText != null)
            {
                return AppRobotText;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppRobotText))
            {
                AppRobotText = Parent.Settings.Get(SettingBase.AppRobotText).ToString();
            }
            else
            {
                AppRobotText = "";
            }
            return AppRobotText;
        }
    }
    /// <summary>
    /// Same string pattern, over AppSiteMapUrl.
    /// </summary>
    public string SiteMapUrl
    {
        get
        {
            if (AppSiteMapUrl != null)
            {
                return AppSiteMapUrl;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppSiteMapUrl))
            {
                AppSiteMapUrl = Parent.Settings.Get(SettingBase.AppSiteMapUrl).ToString();
            }
            else
            {
                AppSiteMapUrl = "";
            }
            return AppSiteMapUrl;
        }
    }
    /// <summary>
    /// Same string pattern, over AppSiteMap.
    /// </summary>
    public string SiteMap
    {
        get
        {
            if (AppSiteMap != null)
            {
                return AppSiteMap;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppSiteMap))
            {
                AppSiteMap = Parent.Settings.Get(SettingBase.AppSiteMap).ToString();
            }
            else
            {
                AppSiteMap = "";
            }
            return AppSiteMap;
        }
    }
    /// <summary>
    /// Same string pattern, over AppOnUpload.
    /// </summary>
    public string OnUpload
    {
        get
        {
            if (AppOnUpload != null)
            {
                return AppOnUpload;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppOnUpload))
            {
                AppOnUpload = Parent.Settings.Get(SettingBase.AppOnUpload).ToString();
            }
            else
            {
                AppOnUpload = "";
            }
            return AppOnUpload;
        }
    }
    /// <summary>
    /// Reads AppTaskActive through Code.CheckBoolean. If the setting is null or empty, false is
    /// cached, so the property stays false for this instance even if the setting is added later.
    /// </summary>
    public bool TaskActive
    {
        get
        {
            if (AppTaskActive.HasValue == true)
            {
                return AppTaskActive.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppTaskActive))
            {
                AppTaskActive = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppTaskActive).ToString());
            }
            else
            {
                AppTaskActive = false;
            }
            return AppTaskActive.Value;
        }
    }
    /// <summary>
    /// Same load-once rule as TaskActive, over AppTaskAccurate, with false cached when the setting
    /// is missing.
    /// </summary>
    public bool TaskAccurate
    {
        get
        {
            if (AppTaskAccurate.HasValue == true)
            {
                return AppTaskAccurate.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppTaskAccurate))
            {
                AppTaskAccurate = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppTaskAccurate).ToString());
            }
            else
            {
                AppTaskAccurate = false;
            }
            return AppTaskAccurate.Value;
        }
    }
    /// <summary>
    /// Falls back to 0 both for a missing setting and for text that is not an integer, such as "5
    /// min".
    /// </summary>
    public int TaskTime
    {
        get
        {
            if (AppTaskTime != -1)
            {
                return AppTaskTime;
            }
            // int.TryParse writes straight into the cache field. "30" makes the field 30 and
            // returns it. "abc" fails and leaves the field 0, and the next line keeps 0 as the
            // cached fallback.
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppTaskTime) && int.TryParse(Parent.Settings.Get(SettingBase.AppTaskTime).ToString(), out AppTaskTime))
            {
                return AppTaskTime;
            }
            AppTaskTime = 0;
            return AppTaskTime;
        }
    }
    /// <summary>
    /// Cached from AppThreadActive, with false cached when the setting is unset.
    /// </summary>
    public bool ThreadActive
    {
        get
        {
            if (AppThreadActive.HasValue == true)
            {
                return AppThreadActive.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppThreadActive))
            {
                AppThreadActive = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppThreadActive).ToString());
            }
            else
            {
                AppThreadActive = false;
            }
            return AppThreadActive.Value;
        }
    }
    /// <summary>
    /// Same parse rule as TaskTime, over AppThreadTime: "60" gives 60, while "" or "x" gives 0, and
    /// 0 is then cached.
    /// </summary>
    public int ThreadTime
    {
        get
        {
            if (AppThreadTime != -1)
            {
                return AppThreadTime;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppThreadTime) && int.TryParse(Parent.Settings.Get(SettingBase.AppThreadTime).ToString(), out AppThreadTime))
            {
                return AppThreadTime;
            }
            AppThreadTime = 0;
            return AppThreadTime;
        }
    }
    /// <summary>
    /// Text of AppThreadAction, cached as "" when unset.
    /// </summary>
    public string ThreadAction
    {
        get
        {
            if (AppThreadAction != null)
            {
                return AppThreadAction;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppThreadAction))
            {
                AppThreadAction = Parent.Settings.Get(SettingBase.AppThreadAction).ToString();
            }
            else
            {
                AppThreadAction = "";
            }
            return AppThreadAction;
        }
    }
    /// <summary>
    /// Cached from AppShowOtherLanguage, with false cached when unset.
    /// </summary>
    public bool ShowOtherLanguage
    {
        get
        {
            if (AppShowOtherLanguage.HasValue == true)
            {
                return AppShowOtherLanguage.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppShowOtherLanguage))
            {
                AppShowOtherLanguage = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppShowOtherLanguage).ToString());
            }
            else
            {
                AppShowOtherLanguage = false;
            }
            return AppShowOtherLanguage.Value;
        }
    }
    /// <summary>
    /// Unlike TaskActive, a missing setting returns false without caching, so each read asks
    /// Settings again until a value exists. Once a value is read, it stays fixed.
    /// </summary>
    public bool HtmlEditor
    {
        get
        {
            if (AppHtmlEditor.HasValue == true)
            {
                return AppHtmlEditor.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppHtmlEditor))
            {
                AppHtmlEditor = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppHtmlEditor).ToString());
                return AppHtmlEditor.Value;
            }
            return false;
        }
    }
    /// <summary>
    /// Same string pattern, over AppSupportEmail.
    /// </summary>
    public string SupportEmail
    {
        get
        {
            if (AppSupportEmail != null)
            {
                return AppSupportEmail;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppSupportEmail))
            {
                AppSupportEmail = Parent.Settings.Get(SettingBase.AppSupportEmail).ToString();
            }
            else
            {
                AppSupportEmail = "";
            }
            return AppSupportEmail;
        }
    }
    /// <summary>
    /// Same string pattern, over AppCaptchaPattern.
    /// </summary>
    public string CaptchaPattern
    {
        get
        {
            if (AppCaptchaPattern != null)
            {
                return AppCaptchaPattern;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppCaptchaPattern))
            {
                AppCaptchaPattern = Parent.Settings.Get(SettingBase.AppCaptchaPattern).ToString();
            }
            else
            {
                AppCaptchaPattern = "";
            }
            return AppCaptchaPattern;
        }
    }
    /// <summary>
    /// Has no cache. Every read asks Settings again and converts with Code.CheckBoolean, so this
    /// property follows changes that the cached properties miss.
    /// </summary>
    public bool ActiveDirectoryCheck
    {
        get
        {
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppActiveDirectoryCheck))
            {
                return Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppActiveDirectoryCheck).ToString());
            }
            return false;
        }
    }
    /// <summary>
    /// Parsed like TaskTime, over AppActiveDirectoryGroup, with 0 cached for a missing or
    /// non-numeric value.
    /// </summary>
    public int ActiveDirectoryGroup
    {
        get
        {
            if (AppActiveDirectoryGroup != -1)
            {
                return AppActiveDirectoryGroup;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppActiveDirectoryGroup) && int.TryParse(Parent.Settings.Get(SettingBase.AppActiveDirectoryGroup).ToString(), out AppActiveDirectoryGroup))
            {
                return AppActiveDirectoryGroup;
            }
            AppActiveDirectoryGroup = 0;
            return AppActiveDirectoryGroup;
        }
    }
    /// <summary>
    /// Same string pattern, over AppGroupDisableAction.
    /// </summary>
    public string GroupDisableAction
    {
        get
        {
            if (AppGroupDisableAction != null)
            {
                return AppGroupDisableAction;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppGroupDisableAction))
            {
                AppGroupDisableAction = Parent.Settings.Get(SettingBase.AppGroupDisableAction).ToString();
            }
            else
            {
                AppGroupDisableAction = "";
            }
            return AppGroupDisableAction;
        }
    }
    /// <summary>
    /// Same string pattern, over the UserDisableAction key.
    /// </summary>
    public string UserDisableAction
    {
        get
        {
            if (AppUserDisableAction != null)
            {
                return AppUserDisableAction;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.UserDisableAction))
            {
                AppUserDisableAction = Parent.Settings.Get(SettingBase.UserDisableAction).ToString();
            }
            else
            {
                AppUserDisableAction = "";
            }
            return AppUserDisableAction;
        }
    }
    /// <summary>
    /// Caches only a value read from Settings. Without the setting it returns false uncached, like
    /// HtmlEditor.
    /// </summary>
    public bool WebServiceActiveLog
    {
        get
        {
            if (AppWebServiceActiveLog.HasValue == true)
            {
                return AppWebServiceActiveLog.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppWebServiceActiveLog))
            {
                AppWebServiceActiveLog = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppWebServiceActiveLog).ToString());
                return AppWebServiceActiveLog.Value;
            }
            return false;
        }
    }
    /// <summary>
    /// Same string pattern, over AppWebServiceOnUpgrade.
    /// </summary>
    public string WebServiceOnUpgrade
    {
        get
        {
            if (AppWebServiceOnUpgrade != null)
            {
                return AppWebServiceOnUpgrade;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppWebServiceOnUpgrade))
            {
                AppWebServiceOnUpgrade = Parent.Settings.Get(SettingBase.AppWebServiceOnUpgrade).ToString();
            }
            else
            {
                AppWebServiceOnUpgrade = "";
            }
            return AppWebServiceOnUpgrade;
        }
    }
    /// <summary>
    /// The only boolean here whose fallback is true: when AppIsSaveWebLog is missing or empty, true
    /// is cached and returned.
    /// </summary>
    public bool IsSaveWebLog
    {
        get
        {
            if (AppIsSaveWebLog.HasValue == true)
            {
                return AppIsSaveWebLog.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppIsSaveWebLog))
            {
                AppIsSaveWebLog = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppIsSaveWebLog).ToString());
            }
            else
            {
                AppIsSaveWebLog = true;
            }
            return AppIsSaveWebLog.Value;
        }
    }
    /// <summary>
    /// Returns false without caching when the setting is unset, like HtmlEditor.
    /// </summary>
    public bool IsSaveHistory
    {
        get
        {
            if (AppIsSaveHistory.HasValue == true)
            {
                return AppIsSaveHistory.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppIsSaveHistory))
            {
                AppIsSaveHistory = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppIsSaveHistory).ToString());
                return AppIsSaveHistory.Value;
            }
            return false;
        }
    }
    /// <summary>
    /// Returns false without caching when the setting is unset, like HtmlEditor.
    /// </summary>
    public bool UserRecoveryEmail
    {
        get
        {
            if (AppUserRecoveryEmail.HasValue == true)
            {
                return AppUserRecoveryEmail.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppUserRecoveryEmail))
            {
                AppUserRecoveryEmail = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppUserRecoveryEmail).ToString());
                return AppUserRecoveryEmail.Value;
            }
            return false;
        }
    }
    /// <summary>
    /// Returns false without caching when the setting is unset, like HtmlEditor.
    /// </summary>
    public bool UserRecoveryMobile
    {
        get
        {
            if (AppUserRecoveryMobile.HasValue == true)
            {
                return AppUserRecoveryMobile.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppUserRecoveryMobile))
            {
                AppUserRecoveryMobile = Code.CheckBoolean(Parent.Settings.Get(SettingBase.AppUserRecoveryMobile).ToString());
                return AppUserRecoveryMobile.Value;
            }
            return false;
        }
    }
    /// <summary>
    /// Converts the setting text with Code.ToEnum, passing UserVerifyType.appkey as the second
    /// argument. A missing setting returns appkey without caching it.
    /// </summary>
    public UserVerifyType UserVerifyType
    {
        get
        {
            if (AppUserVerifyType.HasValue == true)
            {
                return AppUserVerifyType.Value;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppUserVerifyType))
            {
                AppUserVerifyType = Code.ToEnum(Parent.Settings.Get(SettingBase.AppUserVerifyType).ToString(), UserVerifyType.appkey);
                return AppUserVerifyType.Value;
            }
            return UserVerifyType.appkey;
        }
    }
    /// <summary>
    /// Same string pattern, over AppThemesLoading.
    /// </summary>
    public string ThemesLoading
    {
        get
        {
            if (AppThemesLoading != null)
            {
                return AppThemesLoading;
            }
            if (!Parent.Settings.IsNullOrEmpty(SettingBase.AppThemesLoading))
            {
                AppThemesLoading = Parent.Settings.Get(SettingBase.AppThemesLoading).ToString();
            }
            else
            {
                AppThemesLoading = "";
            }
            return AppThemesLoading;
        }
    }
    #endregion
    #region Span Dispose"

    /// <summary>
    /// Releases nothing of its own. It only marks disposed and passes true to the base, and Parent
    /// is not disposed here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        
        base.Dispose(true);
    }

    #endregion Span Dispose"
}
