/*
 * Holds one program's descriptive fields plus the collections that hang off it (menus, elements,
 * settings, permissions, dashboards and more), and fills those collections either from the data
 * handlers or from a JSON tree. The JsonList constructor maps a row or JSON object onto the header
 * fields. InitialBase then runs each database loader in a fixed order, with per-loader flags so a
 * failed step can be retried. Load rebuilds the same collections from JSON instead.
 * InitialDefaultSetting turns loaded settings into number separators, and ToJson writes back only
 * the header fields.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text.Json;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

/// <summary>
/// Program record keyed by ProgramId; the collections below start empty or null and are filled by
/// the Initial loaders or by Load.
/// </summary>
public class ProgramInfo : Disposable
{
    /// <summary>
    /// Excluded from System.Text.Json output, and ToJson omits it as well, so serialized programs
    /// carry no id.
    /// </summary>
    [JsonIgnore]
    public int ProgramId { get; set; }
    [Equal] public string ProgramName { get; set; }
    [Equal] public string ProgramCode { get; set; }
    [Equal] public string ProgramTitle { get; set; }
    [Equal] public bool ProgramSystemic { get; set; }
    [Equal] public bool ProgramActive { get; set; }
    [Equal] public bool ProgramVisible { get; set; }
    /// <summary>
    /// Default icon path, replaced only when the source supplies ProgramIcon or Icon.
    /// </summary>
    [Equal] public string ProgramIcon { get; set; } = "/themes/base/images/white/program.png";
    [Equal] public string ProgramNote { get; set; }
    [Equal] public string ProgramUrl { get; set; }
    /// <summary>
    /// Kept as text; the JsonList constructor stores it lower-cased.
    /// </summary>
    [Equal] public string ProgramSyncDate { get; set; }
    [Equal] public int ProgramOrder { get; set; }
    [JsonIgnore] public  AdvVersion ProgramVersion { get; set; }
    [JsonIgnore] public  AdvVersion ProgramEdition { get; set; }
    [Equal] public ProgramSource ProgramSource { get; set; }
    [Equal] public FileSystemType ProgramFile { get; set; }
    /// <summary>
    /// Starts as the schema named Default until a ProgramSchema or Schema value is resolved through
    /// Schemas.GetSchema.
    /// </summary>
    [JsonIgnore] public SchemaItem ProgramSchema { get; set; } = new SchemaItem("Default");
    /// <summary>
    /// A public field, not a property; InitialDefaultSetting overwrites its decimal and group
    /// separators from the loaded settings.
    /// </summary>
    [LoadIgnore] public NumberFormat NumberFormat = new NumberFormat("Default", "", ".", ",");
    [LoadIgnore] public ObjectElements Elements { get; set; }
    [LoadIgnore] public ProgramDefaults Defaults { get; set; } = new ProgramDefaults();
    [LoadIgnore] public ProgramSettings Settings { get; set; } = new ProgramSettings();
    [LoadIgnore] public ReportSetting ReportSetting { get; set; } = new ReportSetting();
    [LoadIgnore] public ProgramSettingPages SettingPages { get; set; } = new ProgramSettingPages();
    [LoadIgnore] public ProgramDashboards Dashboards { get; set; } = new ProgramDashboards();
    [LoadIgnore] public ProgramPermissionSets PermissionSets { get; set; } = new ProgramPermissionSets();
    [LoadIgnore] public ProgramPermissions Permissions { get; set; } = new ProgramPermissions();
    [LoadIgnore] public ProgramParameters Parameters { get; set; } = new ProgramParameters();
    /// <summary>
    /// Unlike the collections above, these have no initializer and stay null until a loader or Load
    /// assigns them.
    /// </summary>
    [LoadIgnore] public ProgramInitials Initials { get; set; }
    [LoadIgnore] public AdvObjectCategories ObjectCategories { get; set; }
    [LoadIgnore] public AdvObjectTags ObjectTags { get; set; }

    /// <summary>
    /// Menus and MenuClasses also start null and are created by the first InitialMenu,
    /// InitialClassMenu or Load that reaches them.
    /// </summary>
    [LoadIgnore] public ProgramMenus Menus { get; set; }
    [LoadIgnore] public ProgramMenuClasses MenuClasses { get; set; }

    /// <summary>
    /// Progress flags for InitialBase: IsInitial marks that a run started, and each other flag
    /// turns true once its loader succeeds, so later runs skip that loader.
    /// </summary>
    [JsonIgnore] public bool IsInitial { get; private set; } = false;
    [JsonIgnore] public bool IsInitialDefault { get; private set; } = false;
    [JsonIgnore] public bool IsInitialMenu { get; private set; } = false;
    [JsonIgnore] public bool IsInitialClassMenu { get; private set; } = false;
    [JsonIgnore] public bool IsInitialElement { get; private set; } = false;
    [JsonIgnore] public bool IsInitialSettingPage { get; private set; } = false;
    [JsonIgnore] public bool IsInitialSetting { get; private set; } = false;
    [JsonIgnore] public bool IsInitialPermission { get; private set; } = false;
    [JsonIgnore] public bool IsInitialParameter { get; private set; } = false;
    [JsonIgnore] public bool IsInitialObjectCategory { get; private set; } = false;
    [JsonIgnore] public bool IsInitialObjectTag { get; private set; } = false;
    [JsonIgnore] public bool IsInitialBoard { get; private set; } = false;

    public ProgramInfo() { }

    public ProgramInfo(int ProgramId, string ProgramName, string ProgramTitle) {
        this.ProgramId = ProgramId;
        this.ProgramName = ProgramName;
        this.ProgramTitle = ProgramTitle;
    }

    /// <summary>
    /// Reads each header field from either its Program-prefixed key or the short key, with the
    /// prefixed one winning when both are present; fields absent under both keys keep their initial
    /// values.
    /// </summary>
    public ProgramInfo(JsonList Base) {
        int iTemp;
        // Id and order are set only when the value parses as an integer, e.g. "12" gives 12 while
        // "12a" leaves 0.
        if (!Base.IsNull("ProgramId") && int.TryParse(Base["ProgramId"].ToString(), out iTemp)) ProgramId = iTemp;
        if (!Base.IsNull("ProgramCode")) ProgramCode = Base["ProgramCode"].ToString();
        else if (!Base.IsNull("Code")) ProgramCode = Base["Code"].ToString();
        if (!Base.IsNull("ProgramName")) ProgramName = Base["ProgramName"].ToString();
        else if (!Base.IsNull("Name")) ProgramName = Base["Name"].ToString();
        if (!Base.IsNull("ProgramTitle")) ProgramTitle = Base["ProgramTitle"].ToString();
        else if (!Base.IsNull("Title")) ProgramTitle = Base["Title"].ToString();
        if (!Base.IsNull("ProgramOrder") && int.TryParse(Base["ProgramOrder"].ToString(), out iTemp)) ProgramOrder = iTemp;
        if (!Base.IsNull("ProgramIcon")) ProgramIcon = Base["ProgramIcon"].ToString();
        else if (!Base.IsNull("Icon")) ProgramIcon = Base["Icon"].ToString();
        if (Base["ProgramNote"] != null) ProgramNote = Base["ProgramNote"].ToString();
        else if (Base["Note"] != null) ProgramNote = Base["Note"].ToString();
        // Active and Visible go through Code.CheckBoolean on the text form of the value.
        if (Base["ProgramActive"] != null) ProgramActive = Code.CheckBoolean(Base["ProgramActive"].ToString());
        else if (Base["Active"] != null) ProgramActive = Code.CheckBoolean(Base["Active"].ToString());
        if (Base["ProgramVisible"] != null) ProgramVisible = Code.CheckBoolean(Base["ProgramVisible"].ToString());
        else if (Base["Visible"] != null) ProgramVisible = Code.CheckBoolean(Base["Visible"].ToString());
        // Schema text is resolved to a SchemaItem, replacing the Default schema.
        if (Base["ProgramSchema"] != null) ProgramSchema = Schemas.GetSchema(Base["ProgramSchema"].ToString());
        else if (Base["Schema"] != null) ProgramSchema = Schemas.GetSchema(Base["Schema"].ToString());
        if (Base["ProgramVersion"] != null) ProgramVersion = new AdvVersion(Base["ProgramVersion"].ToString());
        else if (Base["Version"] != null) ProgramVersion = new AdvVersion(Base["Version"].ToString());
        if (Base["ProgramEdition"] != null) ProgramEdition = new AdvVersion(Base["ProgramEdition"].ToString());
        else if (Base["Edition"] != null) ProgramEdition = new AdvVersion(Base["Edition"].ToString());
        if (Base["ProgramUrl"] != null) ProgramUrl = Base["ProgramUrl"].ToString();
        else if (Base["Url"] != null) ProgramUrl = Base["Url"].ToString();
        // File type is converted with Code.ToEnum, with default(FileSystemType) passed as its
        // second argument.
        if (!Base.IsNull("ProgramFile")) ProgramFile = Code.ToEnum<FileSystemType>(Base["ProgramFile"].ToString(), default(FileSystemType));
        else if (!Base.IsNull("File")) ProgramFile = Code.ToEnum<FileSystemType>(Base["File"].ToString(), default(FileSystemType));
        if (Base["ProgramSyncDate"] != null) ProgramSyncDate = Base["ProgramSyncDate"].ToString().ToLower();
    }

    /// <summary>
    /// Runs the database loaders in a fixed order, skipping any whose flag is already true. Each
    /// loader catches, logs and returns false by itself, so a failing step leaves its flag false
    /// for the next call while the steps after it still run, and the method still returns true.
    /// InitialDefault's result is not stored in IsInitialDefault, so defaults reload on every call.
    /// </summary>
    public bool InitialBase(AdvUser User, RunOption RunOption) {
        try
        {
            // Set before any loader runs, so it is true even if a step fails.
            IsInitial = true;
            if (!IsInitialDefault) InitialDefault(User, RunOption);
            if (!IsInitialMenu) IsInitialMenu = InitialMenu(User, RunOption);
            if (!IsInitialClassMenu) IsInitialClassMenu = InitialClassMenu(User, RunOption);
            if (!IsInitialElement) IsInitialElement = InitialElement(User, RunOption);
            if (!IsInitialBoard) IsInitialBoard = InitialBoard(User, RunOption);
            if (!IsInitialSettingPage) IsInitialSettingPage = InitialSettingPage(User, RunOption);
            // Settings and parameters receive the current ProgramId explicitly.
            if (!IsInitialSetting) IsInitialSetting = InitialSetting(User, RunOption, ProgramId);
            if (!IsInitialPermission) IsInitialPermission = InitialPermission(User, RunOption);
            if (!IsInitialParameter) IsInitialParameter = InitialParameter(User, RunOption, ProgramId);
            if (!IsInitialObjectCategory) IsInitialObjectCategory = InitialObjectCategory(User, RunOption);
            if (!IsInitialObjectTag) IsInitialObjectTag = InitialObjectTag(User, RunOption);
            return true;
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Refills Parameters with the rows the parameter handler returns for this instance; an
    /// existing collection is cleared and reused rather than replaced.
    /// </summary>
    private bool InitialParameter(AdvUser User, RunOption RunOption, int programId)
    {
        try
        {
            // The handler receives this instance; the using block disposes the reader on both
            // return and exception.
            using (AdvData data = ProgramParameterHandler.Loads(User, RunOption, this))
            {
                if (Parameters == null) Parameters = new ProgramParameters();
                else Parameters.Clear();
                while (data.Read()) Parameters.Add(new ProgramParameter(data.RowToDetail()));
                return true;
            }
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Assigns whatever the category handler returns, replacing the previous collection outright
    /// rather than clearing it.
    /// </summary>
    public bool InitialObjectCategory(AdvUser User, RunOption RunOption) {
        try {
            ObjectCategories = ObjectCategoryHandler.Loads(User, RunOption, ProgramId);
            return true;
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Rebuilds ObjectTags from this program's tag rows, creating the collection on first use.
    /// </summary>
    public bool InitialObjectTag(AdvUser User, RunOption RunOption)
    {
        try
        {
            using (AdvData data = ObjectTagHandler.Loads(User, RunOption, ProgramId))
            {
                if (ObjectTags == null) ObjectTags = new AdvObjectTags();
                else ObjectTags.Clear();
                while (data.Read()) ObjectTags.Add(new AdvObjectTag(data.RowToDetail()));
                return true;
            }
        }
        catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Rebuilds Permissions; each permission is built from the user and run option as well as the
    /// row.
    /// </summary>
    public bool InitialPermission(AdvUser User, RunOption RunOption) {
        try {
            using (AdvData data = ProgramPermissionHandler.Loads(User, RunOption, ProgramId))
            {
                if (Permissions == null) Permissions = new ProgramPermissions();
                else Permissions.Clear();
                while (data.Read()) Permissions.Add(new ProgramPermission(User, RunOption, data.RowToDetail()));
                return true;
            }
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Loads the setting pages, then opens a second reader for each page's items keyed by
    /// ProgramSettingPageId, so there is one item query per page.
    /// </summary>
    public bool InitialSettingPage(AdvUser User, RunOption RunOption) {
        try {
            using (AdvData data = ProgramSettingPageHandler.Loads(User, RunOption, ProgramId)) {
                if (SettingPages == null) SettingPages = new ProgramSettingPages();
                else SettingPages.Clear();
                while (data.Read())
                {
                    ProgramSettingPage program = SettingPages.Add(new ProgramSettingPage(data.RowToDetail()));
                    using (AdvData data2 = ProgramSettingPageItemHandler.Loads(User, RunOption, program.ProgramSettingPageId)) {
                        // Each page gets a fresh items collection, discarding whatever its
                        // constructor held.
                        program.Items = new ProgramSettingPageItems();
                        while (data2.Read()) program.Items.Add(new ProgramSettingPageItem(data2.RowToDetail()));
                    }
                }
                return true;
            }
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Builds Settings in two passes: every setting-page item of the program is added with id 0,
    /// its ItemName and its ItemDefault, then each saved setting row goes through AddReplace with
    /// its own id, name and value. The parameter shadows the ProgramId property and is what both
    /// handlers receive.
    /// </summary>
    public bool InitialSetting(AdvUser User, RunOption RunOption, int ProgramId) {
        try
        {
            if (Settings == null) Settings = new ProgramSettings();
            else Settings.Clear();
            using (AdvData data = ProgramSettingPageItemHandler.LoadByProgram(User, RunOption, ProgramId)) {
                while (data.Read()) Settings.Add(0, data["ItemName"].ToString(), data["ItemDefault"].ToString());
            }
            using (AdvData data = ProgramSettingHandler.Loads(User, RunOption, ProgramId)) {
                while (data.Read()) {
                    int iTemp;
                    // Saved rows whose ProgramSettingId is not an integer are skipped, leaving
                    // only the item defaults for them.
                    if (int.TryParse(data["ProgramSettingId"].ToString(), out iTemp)) Settings.AddReplace(iTemp, data["SettingName"].ToString(), data["SettingValue"].ToString());
                }
                return true;
            }
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Rebuilds Dashboards; a dashboard's own Load runs only when its row's ProgramBoardId parses
    /// as an integer, and the parsed value is used only for that check.
    /// </summary>
    public bool InitialBoard(AdvUser User, RunOption RunOption) {
        try {
            using (AdvData data = ProgramDashboardHandler.Loads(User, RunOption, ProgramId)) {
                if (Dashboards == null) Dashboards = new ProgramDashboards();
                else Dashboards.Clear();
                while (data.Read())
                {
                    int iTemp;
                    ProgramDashboard program = Dashboards.Add(new ProgramDashboard(data.RowToDetail()));
                    if (int.TryParse(data["ProgramBoardId"].ToString(), out iTemp)) program.Load(User, RunOption);
                }
            }
            return true;
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }    

    /// <summary>
    /// Fills Menus by asking the menu handler for every PlatformType and MenuType pair, passing 0
    /// as the fourth argument; for example, two platforms and three menu types mean six handler
    /// calls. Pairs with no menu or an empty one are left out.
    /// </summary>
    public bool InitialMenu(AdvUser User, RunOption RunOption) {
        try
        {
            if (Menus == null) Menus = new ProgramMenus();
            else Menus.Clear();
            foreach (PlatformType platform in Enum.GetValues(typeof(PlatformType))) {
                foreach (MenuType type in Enum.GetValues(typeof(MenuType))) {
                    ProgramMenu menu = ProgramMenuHandler.Loads(User, RunOption, ProgramId, 0, platform, type);
                    if (menu != null && menu.Count > 0) Menus.Add(platform, type, menu);
                }
            }
            return true;
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Follows the InitialMenu pattern with a third loop over Application.ApplicationInfo.Classes,
    /// so the handler runs platforms × menu types × classes times; only non-empty class menus are
    /// stored, under platform, type and class id.
    /// </summary>
    public bool InitialClassMenu(AdvUser User, RunOption RunOption) {
        try {
            if (MenuClasses == null) MenuClasses = new ProgramMenuClasses();
            else MenuClasses.Clear();
            foreach (PlatformType platform in Enum.GetValues(typeof(PlatformType))) {
                foreach (MenuType type in Enum.GetValues(typeof(MenuType))) {
                    foreach (ApplicationClass item in Application.ApplicationInfo.Classes) {
                        ProgramMenuClass menu = ProgramMenuCLassHandler.Loads(User, RunOption, ProgramId, platform, type, item.ApplicationClassId, 0);
                        if (menu != null && menu.Count > 0) MenuClasses.Add(platform, type, item.ApplicationClassId, menu);
                    }
                }
            }
            return true;
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Rebuilds Elements, loading each element's items when its ObjectElementId is non-zero, and
    /// after all rows are read adds one HtmlComponent per element to the shared
    /// SmartPlatform.Elements collection. Only this instance's Elements is cleared beforehand.
    /// </summary>
    public bool InitialElement(AdvUser User, RunOption RunOption) {
        try
        {
            using (AdvData data = ObjectElementHandler.Loads(User, RunOption, ProgramId)) {
                if (Elements == null) Elements = new ObjectElements();
                else Elements.Clear();
                while (data.Read()) {
                    AdvObjectElement item = Elements.Add(new AdvObjectElement(data.RowToDetail()));
                    // Elements with id 0 keep whatever Items their constructor set.
                    if (item.ObjectElementId != 0) item.Items = ObjectElementItemHandler.LoadItems(User, RunOption, item.ObjectElementId);
                }
                foreach (AdvObjectElement item in Elements) global::SmartPlatform.Elements.Add(new HtmlComponent(User, RunOption, item));
            }
            return true;
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Returns false without touching Defaults when the handler yields no rows, so an earlier set
    /// survives an empty result.
    /// </summary>
    public bool InitialDefault(AdvUser User, RunOption RunOption) {
        try {
            using (AdvData data = ProgramDefaultHandler.Loads(User, RunOption, ProgramId)) {
                if (data.Empty()) return false;
                if (Defaults == null) Defaults = new ProgramDefaults();
                else Defaults.Clear();
                while (data.Read()) Defaults.Add(new ProgramDefault(data.RowToDetail()));
                return true;
            }
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Copies the decimal and grouping symbols from Settings into NumberFormat; each one changes
    /// only if that setting exists, otherwise the separators given at construction remain. Because
    /// it reads Settings, it reflects saved values only after InitialSetting has run.
    /// </summary>
    public bool InitialDefaultSetting(AdvUser User, RunOption RunOption) {
        try
        {
            if (Settings != null) {
                ProgramSetting setting = Settings.Get(SettingBase.AppDecimalSymbol);
                if (setting != null) NumberFormat.Format.NumberDecimalSeparator = setting.SettingValue;
                setting = Settings.Get(SettingBase.AppGroupingSymbol);
                if (setting != null) NumberFormat.Format.NumberGroupSeparator = setting.SettingValue;
            }
            return true;
        } catch (Exception exception) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Passes straight through to ProgramHandler.GetObject for one page of this program's objects,
    /// with ObjectCount receiving the count the handler reports.
    /// </summary>
    public AdvObjects Objects(AdvUser User, RunOption RunOption, int PageIndex, out int ObjectCount) {
        return ProgramHandler.GetObject(User, RunOption, ProgramId, PageIndex, out ObjectCount);
    }

    /// <summary>
    /// Rebuilds collections from a JSON tree instead of the database. A section is replaced only
    /// when its key is present with child items; missing sections keep their current contents, and
    /// entries without child items are skipped. A null Base does nothing. Settings are not read
    /// here, and dashboards are not followed by their own Load as they are in InitialBoard.
    /// </summary>
    public void Load(AdvUser User, RunOption RunOption, JsonList Base)
    {
        if (Base != null ) {
            if (!Base.IsNull("Elements") && Base["Elements"].Items != null) {
                if (Elements == null) Elements = new ObjectElements();
                else Elements.Clear();
                foreach (JsonItem list in Base["Elements"].Items) {
                    if (list.Items != null) {
                        AdvObjectElement item = Elements.Add(new AdvObjectElement(list.Items));
                        // Element items come from the nested Items node when it has children;
                        // otherwise the element keeps what its constructor set.
                        if (list.Items["Items"] != null && list.Items["Items"].Items != null) item.Items = new ObjectElementItems(User, RunOption, list.Items["Items"].Items);
                    }
                }                
            }
            if (!Base.IsNull("Defaults") && Base["Defaults"].Items != null)  {
                if (Defaults == null) Defaults = new ProgramDefaults();
                else Defaults.Clear();
                foreach (JsonItem list in Base["Defaults"].Items) {
                    if (list.Items != null) Defaults.Add(new ProgramDefault(list.Items));
                }                
            }
            if (!Base.IsNull("SettingPages") && Base["SettingPages"].Items != null) {
                if (SettingPages == null) SettingPages = new ProgramSettingPages();
                else SettingPages.Clear();
                foreach (JsonItem list in Base["SettingPages"].Items) {
                    if (list.Items != null) SettingPages.Add(new ProgramSettingPage(list.Items));
                }
            }
            if (!Base.IsNull("Dashboards") && Base["Dashboards"].Items != null) {
                if (Dashboards == null) Dashboards = new ProgramDashboards();
                else Dashboards.Clear();
                foreach (JsonItem list in Base["Dashboards"].Items) {
                    if (list.Items != null) Dashboards.Add(new ProgramDashboard(list.Items));
                }
            }
            if (!Base.IsNull("Permissions") && Base["Permissions"].Items != null) {
                if (Permissions == null) Permissions = new ProgramPermissions();
                else Permissions.Clear();
                foreach (JsonItem list in Base["Permissions"].Items) {
                    if (list.Items != null) Permissions.Add(new ProgramPermission(User, RunOption, list.Items));
                }
            }
            if (!Base.IsNull("Parameters") && Base["Parameters"].Items != null) {
                if (Parameters == null) Parameters = new ProgramParameters();
                else Parameters.Clear();
                foreach (JsonItem list in Base["Parameters"].Items) {
                    if (list.Items != null) Parameters.Add(new ProgramParameter(list.Items));
                }
            }
            if (!Base.IsNull("ObjectCategories") && Base["ObjectCategories"].Items != null) {
                if (ObjectCategories == null) ObjectCategories = new AdvObjectCategories();
                else ObjectCategories.Clear();
                foreach (JsonItem list in Base["ObjectCategories"].Items) {
                    if (list.Items != null) ObjectCategories.Add(new AdvObjectCategory(list.Items));
                }
            }
            if (!Base.IsNull("ObjectTags") && Base["ObjectTags"].Items != null) {
                if (ObjectTags == null) ObjectTags = new AdvObjectTags();
                else ObjectTags.Clear();
                foreach (JsonItem list in Base["ObjectTags"].Items) {
                    if (list.Items != null) ObjectTags.Add(new AdvObjectTag(list.Items));
                }
            }            
            if (!Base.IsNull("Menus") && Base["Menus"].Items != null) {
                if (Menus == null) Menus = new ProgramMenus();
                else Menus.Clear();
                foreach (JsonItem list in Base["Menus"].Items) {
                    if (list.Items != null) {
                        ProgramMenu menu = new ProgramMenu(list.Items);
                        // Menus are keyed by the platform and menu type read from each menu
                        // itself, not by position in the list.
                        Menus.Add(menu.PlatformType, menu.MenuType, menu);
                    }
                }
            }
            if (!Base.IsNull("ClassMenus") && Base["ClassMenus"].Items != null)
            {
                if (MenuClasses == null) MenuClasses = new ProgramMenuClasses();
                else MenuClasses.Clear();
                foreach (JsonItem list in Base["ClassMenus"].Items) {
                    if (list.Items != null) {
                        ProgramMenuClass menu = new ProgramMenuClass(list.Items);
                        // Class menus are keyed by the class id on the menu's ApplicationClass,
                        // which is dereferenced here, so an entry without one throws.
                        MenuClasses.Add(menu.PlatformType, menu.MenuType, menu.ApplicationClass.ApplicationClassId, menu);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes only the header fields, trimming the text ones; versions are added only when set and
    /// non-empty, while the id, note, sync date, systemic flag and all collections are left out.
    /// </summary>
    public override Json ToJson() {
        Json json = new Json();
        json.Add("ProgramCode", Code.Trim(ProgramCode));
        json.Add("ProgramName", Code.Trim(ProgramName));
        json.Add("ProgramTitle", Code.Trim(ProgramTitle));
        json.Add("ProgramIcon", Code.Trim(ProgramIcon));
        json.Add("ProgramSchema", ProgramSchema);
        json.Add("ProgramUrl", ProgramUrl);
        json.Add("ProgramFile", ProgramFile.ToString());
        if (ProgramVersion != null && !ProgramVersion.IsEmpty()) json.Add("ProgramVersion", ProgramVersion);
        if (ProgramEdition != null && !ProgramEdition.IsEmpty()) json.Add("ProgramEdition", ProgramEdition);
        json.Add("ProgramActive", ProgramActive);
        json.Add("ProgramVisible", ProgramVisible);
        json.Add("ProgramOrder", ProgramOrder);
        return json;
    }

    /// <summary>
    /// Copies Base onto this instance through the inherited Copy; a null Base changes nothing and
    /// returns false.
    /// </summary>
    public bool Update(ProgramInfo Base) {
        if (Base != null)
        {
            Copy(Base);
            return true;
        }
        return false;
    }

    public override string ToString() {
        return ProgramName;
    }

    /// <summary>
    /// Marks the instance disposed and hands disposal to the base class with true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed) disposed = true;
        base.Dispose(true);
    }
}
