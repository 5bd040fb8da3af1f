/// <summary>
/// Declares the dbo.ApplicationPermissions table: an identity key, a GUID code, an active switch,
/// names, an order, a note, start and end dates, and a save date. A non-clustered index on
/// PermissionCode follows. Its name follows IX_&lt;ModelName&gt;_&lt;field&gt;, giving
/// IX_ApplicationPermissions_PermissionCode, and that string does not change by itself if the table
/// or field is renamed.
/// </summary>
internal class ApplicationPermissionModel : PlatformModel
    {
    public ApplicationPermissionModel()
        {
        // Modello dati

        ModelName = "ApplicationPermissions";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("ApplicationPermissionId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("PermissionCode", FieldType.Guid, true);
        Add("PermissionActive", FieldType.Switch, true);
        Add("PermissionName", FieldType.Text, 150, true);
        Add("PermissionTitle", FieldType.Text, 150, true);
        Add("PermissionOrder", FieldType.Integer, true);
        Add("PermissionNote", FieldType.Text, 500, true);
        // StartDate and EndDate are two independent DateTime fields; nothing in this model ties
        // EndDate to come after StartDate.
        Add("StartDate", FieldType.DateTime, true);
        Add("EndDate", FieldType.DateTime, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        // Indici

        AddIndex("PermissionCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ApplicationPermissions_PermissionCode";

        }
    }
