/// <summary>
/// Declares the public dbo.BusinessDefaults table of default values per business and language. Its
/// first block repeats the BusinessBegins fields with a Default prefix, from name and title through
/// the meta texts and the thirteen tag switches. A second block keyed by ApplicationClassId holds
/// further text defaults for themes, directory, menus, pages, login, security and key settings. A
/// GUID code and version, save date and deleted fields close the list.
/// </summary>
public class BusinessDefaultModel : PlatformModel
    {
    public BusinessDefaultModel()
        {
        // Valori e descrizioni di Default

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessDefaults";

        // The identity key is the only field passed false as the last argument; every other Add
        // here passes true.
        Add("BusinessDefaultId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        // This model makes no AddIndex call, so BusinessId and LanguageId are declared without an
        // index here.
        Add("BusinessId", FieldType.Integer, true);
        Add("LanguageId", FieldType.Integer, true);
        Add("LanguageActive", FieldType.Switch, true);
        Add("DefaultName", FieldType.Text, 100, true);
        Add("DefaultTitle", FieldType.Text, 100, true);
        Add("DefaultProgram", FieldType.Integer, true);
        Add("DefaultThemes", FieldType.Text, 20, true);
        Add("DefaultPage", FieldType.Text, 100, true);
        Add("DefaultGenerator", FieldType.Text, 100, true);
        Add("DefaultDescription", FieldType.Text, 1000, true);
        Add("DefaultKeywords", FieldType.Text, 1000, true);
        Add("DefaultStatistics", FieldType.Text, 1000, true);
        // DefaultRobots, DefaultEditor and DefaultAccess are capped at 20 characters, the same as
        // the Begin fields they mirror on BusinessBegins.
        Add("DefaultRobots", FieldType.Text, 20, true);
        Add("DefaultEditor", FieldType.Text, 20, true);
        Add("DefaultAccess", FieldType.Text, 20, true);
        Add("IsViewPortTag", FieldType.Switch, true);
        Add("IsCompatibleEdge", FieldType.Switch, true);
        Add("IsBaseTag", FieldType.Switch, true);
        Add("IsCanonicalTag", FieldType.Switch, true);
        Add("IsShortLinkTag", FieldType.Switch, true);
        Add("IsKeywordTag", FieldType.Switch, true);
        Add("IsLanguageTag", FieldType.Switch, true);
        Add("IsRssTag", FieldType.Switch, true);
        Add("IsCompatibleHTML5", FieldType.Switch, true);
        Add("IsSearchTag", FieldType.Switch, true);
        Add("IsOpenGraphTag", FieldType.Switch, true);
        Add("IsTwitterTag", FieldType.Switch, true);
        Add("IsGooglePlusTag", FieldType.Switch, true);
        // The defaults of one application class, the fields of BusinessDefault (BaseDefault) that
        // the defaults page (/admin/business/default/) saves, as ProgramDefaults keeps them.
        Add("ApplicationClassId", FieldType.Integer, true);
        Add("DefaultAppThemes", FieldType.Text, 100, true);
        Add("DefaultDirectory", FieldType.Text, 100, true);
        Add("DefaultObject", FieldType.Text, 100, true);
        Add("DefaultBrowse", FieldType.Text, 100, true);
        Add("DefaultAlert", FieldType.Text, 100, true);
        Add("DefaultService", FieldType.Text, 100, true);
        Add("DefaultWebApp", FieldType.Text, 100, true);
        Add("DefaultLogin", FieldType.Text, 100, true);
        Add("DefaultBegin", FieldType.Text, 100, true);
        Add("DefaultNotification", FieldType.Text, 100, true);
        // The four menu defaults take 150 characters, while the other application class defaults
        // take 100.
        Add("DefaultQuickMenu", FieldType.Text, 150, true);
        Add("DefaultMainMenu", FieldType.Text, 150, true);
        Add("DefaultProfileMenu", FieldType.Text, 150, true);
        Add("DefaultApplicationMenu", FieldType.Text, 150, true);
        Add("DefaultSecurityThirdParty", FieldType.Text, 100, true);
        Add("DefaultSecurity", FieldType.Text, 100, true);
        Add("DefaultComplete", FieldType.Text, 100, true);
        // DefaultKeyActive and DefaultKeyTime are text here, whereas StartKeyActive is a Switch
        // and StartKeyTime an Integer on ApplicationStarts and BusinessStarts. A value moved
        // between them needs converting.
        Add("DefaultKeyActive", FieldType.Text, 100, true);
        Add("DefaultKeyTime", FieldType.Text, 100, true);
        // DefaultSelectProgram and DefaultSelectBusiness are text of 100 characters, while
        // StartProgram and StartBusiness on the start tables are Integer.
        Add("DefaultSelectProgram", FieldType.Text, 100, true);
        Add("DefaultSelectBusiness", FieldType.Text, 100, true);
        Add("DefaultCode", FieldType.Guid, true);
        Add("Version", FieldType.Version, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
