/// <summary>
/// Declares the dbo.ApplicationParameters table: an identity key, a GUID code, an integer type, a
/// name and a value, and version and deleted fields.
/// </summary>
internal class ApplicationParameterModel : PlatformModel
    {
    public ApplicationParameterModel()
        {
        // Modello dati

        ModelName = "ApplicationParameters";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("ApplicationParameterId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("ParameterCode", FieldType.Guid, true);
        Add("ParameterType", FieldType.Integer, true);
        Add("ParameterName", FieldType.Text, 50, true);
        // ParameterValue passes -1 as its length, unlike the 50 given to ParameterName.
        Add("ParameterValue", FieldType.Text, -1, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        }
    }
