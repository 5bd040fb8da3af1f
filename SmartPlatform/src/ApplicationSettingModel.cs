/// <summary>
/// Declares the dbo.ApplicationSettings table: an identity key, a setting name and value as text,
/// an integer type, a GUID code, and version and deleted fields.
/// </summary>
internal class ApplicationSettingModel : PlatformModel
    {
    public ApplicationSettingModel()
        {
        // Modello dati

        ModelName = "ApplicationSettings";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("ApplicationSettingId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("SettingName", FieldType.Text, 50, true);
        // SettingValue is capped at 500 characters, while ParameterValue on ApplicationParameters
        // passes -1.
        Add("SettingValue", FieldType.Text, 500, true);
        Add("SettingType", FieldType.Integer, true);
        Add("SettingCode", FieldType.Guid, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        }
    }
