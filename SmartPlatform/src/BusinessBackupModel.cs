/// <summary>
/// Declares the public dbo.BusinessBackups table. Each row holds business, program and user ids, a
/// GUID code, an integer type and status, a name, address, date and size, and version and deleted
/// fields, followed by a non-clustered index on BusinessId.
/// </summary>
public class BusinessBackupModel : PlatformModel
    {
    public BusinessBackupModel()
        {

        // Modello dati

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessBackups";

        // Struttura Campi

        Add("BusinessBackupId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("ProgramId", FieldType.Integer, true);
        Add("UserId", FieldType.Integer, true);
        Add("BackupCode", FieldType.Guid, true);
        // BackupType is an Integer, the same type as the BackupTypeId key of BusinessBackupTypes.
        Add("BackupType", FieldType.Integer, true);
        Add("BackupName", FieldType.Text, 50, true);
        Add("BackupAddress", FieldType.Text, 150, true);
        Add("BackupDate", FieldType.DateTime, true);
        Add("BackupStatus", FieldType.Integer, true);
        // BackupSize is declared as Currency, not Integer.
        Add("BackupSize", FieldType.Currency, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        // The name follows IX_<ModelName>_<field>. The last argument is false, as on the
        // ApplicationPolicies index.
        AddIndex("BusinessId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_BusinessBackups_BusinessId";
        }
    }
