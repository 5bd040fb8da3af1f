/// <summary>
/// Declares the dbo.ApplicationIcons table: an integer identity key, icon source, size and type
/// text, a GUID code, and version and deleted fields.
/// </summary>
internal class ApplicationIconModel : PlatformModel
    {
    public ApplicationIconModel()
        {
        // Modello dati

        ModelName = "ApplicationIcons";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("ApplicationIconId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        // IconSource allows 150 characters, three times the 50 given to IconSize and IconType.
        Add("IconSource", FieldType.Text, 150, true);
        Add("IconSize", FieldType.Text, 50, true);
        Add("IconType", FieldType.Text, 50, true);
        Add("IconCode", FieldType.Guid, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        }
    }
