/// <summary>
/// Declares the dbo.BusinessIcons table: the ApplicationIcons fields with a BusinessId added after
/// the identity key.
/// </summary>
internal class BusinessIconModel : PlatformModel
    {
    public BusinessIconModel()
        {
        // Icone della principali

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessIcons";

        // Struttura Campi

        Add("BusinessIconId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        // BusinessId is the only field beyond those of ApplicationIcons. The lengths match there:
        // 150 for the source and 50 for size and type.
        Add("BusinessId", FieldType.Integer, true);
        Add("IconSource", FieldType.Text, 150, true);
        Add("IconSize", FieldType.Text, 50, true);
        Add("IconType", FieldType.Text, 50, true);
        Add("IconCode", FieldType.Guid, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
