/// <summary>
/// Declares the dbo.BusinessParameters table: the ApplicationParameters fields with BusinessId
/// added after the identity key.
/// </summary>
internal class BusinessParameterModel : PlatformModel
    {
    public BusinessParameterModel()
        {

        // Modello dati

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessParameters";

        // Struttura Campi

        Add("BusinessParameterId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("ParameterCode", FieldType.Guid, true);
        Add("ParameterType", FieldType.Integer, true);
        Add("ParameterName", FieldType.Text, 50, true);
        // ParameterValue passes -1 as its length, as on ApplicationParameters, while ParameterName
        // stays at 50.
        Add("ParameterValue", FieldType.Text, -1, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
