/// <summary>
/// Declares the dbo.BusinessBackupTypes table: an identity key named BackupTypeId rather than after
/// the table, a 50-character type name, and version and deleted fields.
/// </summary>
internal class BusinessBackupTypeModel : PlatformModel
    {
    public BusinessBackupTypeModel()
        {

        // Modello dati

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessBackupTypes";

        // Struttura Campi

        Add("BackupTypeId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("TypeName", FieldType.Text, 50, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
