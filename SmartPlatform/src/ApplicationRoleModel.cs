/// <summary>
/// Declares the dbo.ApplicationRoles table: an identity key, a GUID code, name, title and note
/// text, and version and deleted fields.
/// </summary>
internal class ApplicationRoleModel : PlatformModel
    {
    public ApplicationRoleModel()
        {
        // Modello dati

        ModelName = "ApplicationRoles";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("ApplicationRoleId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("RoleCode", FieldType.Guid, true);
        Add("RoleName", FieldType.Text, 50, true);
        Add("RoleTitle", FieldType.Text, 50, true);
        // RoleNote takes up to 500 characters, ten times the 50 of RoleName and RoleTitle.
        Add("RoleNote", FieldType.Text, 500, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        }
    }
