/// <summary>
/// Declares the dbo.BusinessBegins table of settings per language. It holds name, title, program,
/// theme, page and meta texts, then one switch per head tag option, then the business id, a GUID
/// code, and version, save date and deleted fields. BusinessDefaults carries the same fields under
/// a Default prefix in place of Begin.
/// </summary>
internal class BusinessBeginModel : PlatformModel
    {
    public BusinessBeginModel()
        {
        // Home Page

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessBegins";

        Add("BusinessBeginId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        // LanguageId is paired with a LanguageActive switch in the same row.
        Add("LanguageId", FieldType.Integer, true);
        Add("LanguageActive", FieldType.Switch, true);
        Add("BeginName", FieldType.Text, 100, true);
        Add("BeginTitle", FieldType.Text, 100, true);
        Add("BeginProgram", FieldType.Integer, true);
        // BeginThemes, BeginRobots, BeginEditor and BeginAccess are capped at 20 characters, while
        // the description, keywords and statistics texts take 1000.
        Add("BeginThemes", FieldType.Text, 20, true);
        Add("BeginPage", FieldType.Text, 100, true);
        Add("BeginGenerator", FieldType.Text, 100, true);
        Add("BeginDescription", FieldType.Text, 1000, true);
        Add("BeginKeywords", FieldType.Text, 1000, true);
        Add("BeginStatistics", FieldType.Text, 1000, true);
        Add("BeginRobots", FieldType.Text, 20, true);
        Add("BeginEditor", FieldType.Text, 20, true);
        Add("BeginAccess", FieldType.Text, 20, true);
        // Each of the thirteen fields from IsViewPortTag to IsGooglePlusTag is a separate Switch.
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
        // BusinessId comes after the tag switches here, while most Business models declare it
        // right after the identity key.
        Add("BusinessId", FieldType.Integer, true);
        Add("BeginCode", FieldType.Guid, true);
        Add("Version", FieldType.Version, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
