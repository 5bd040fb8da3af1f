/// <summary>
/// Declares the dbo.ApplicationClasses table to PlatformModel. The constructor sets the model kind,
/// schema and name, then declares an integer identity key, a GUID code, name, title and note text,
/// and version and deleted fields.
/// </summary>
internal class ApplicationClassModel : PlatformModel
    {
    /// <summary>
    /// Every field is declared here at construction, so each new instance carries the whole field
    /// list.
    /// </summary>
    public ApplicationClassModel()
        {
        // Classe

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ApplicationClasses";

        // Add returns the new field, so ItemIdentity is set on it in the same statement. The key
        // is the only field passed false as the last argument.
        Add("ApplicationClassId", FieldType.Integer, false)   .ItemIdentity = (int)IdentityType.TableId;
        Add("ClassCode", FieldType.Guid, true);
        Add("ClassName", FieldType.Text, 50, true);
        Add("ClassTitle", FieldType.Text, 50, true);
        Add("ClassNote", FieldType.Text, 500, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        }
    }
