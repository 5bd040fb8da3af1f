/// <summary>
/// Declares the public dbo.BusinessConnections table. For each business it holds a GUID code, a
/// name, an integer type, a connection string of up to 1000 characters, and data type and version
/// texts.
/// </summary>
public class BusinessConnectionModel : PlatformModel
    {
    public BusinessConnectionModel()
        {

        // Modello dati

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessConnections";

        // Struttura Campi

        Add("BusinessConnectionId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("ConnectionCode", FieldType.Guid, true);
        Add("ConnectionName", FieldType.Text, 50, true);
        Add("ConnectionType", FieldType.Integer, true);
        Add("ConnectionString", FieldType.Text, 1000, true);
        // ConnectionDataType and ConnectionDataVersion have the same 10-character limit as
        // ProgramDataType and ProgramDataVersion on BusinessPrograms.
        Add("ConnectionDataType", FieldType.Text, 10, true);
        Add("ConnectionDataVersion", FieldType.Text, 10, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
