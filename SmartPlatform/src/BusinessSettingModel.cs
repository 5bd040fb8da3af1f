/// <summary>
/// Settings per business and program.
/// </summary>
internal class BusinessSettingModel : PlatformModel
    {
    public BusinessSettingModel()
        {
        // Impostazioni Applicazioni

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessSettings";

        // The key is the only non-nullable column and carries the identity marker, so the database
        // fills it on insert.
        Add("BusinessSettingId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        // Business and program are plain nullable integers with no declared index, so a setting
        // may name a business without a program.
        Add("ProgramId", FieldType.Integer, true);
        Add("SettingCode", FieldType.Guid, true);
        Add("SettingName", FieldType.Text, 50, true);
        // Values are limited to 500 characters.
        Add("SettingValue", FieldType.Text, 500, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
