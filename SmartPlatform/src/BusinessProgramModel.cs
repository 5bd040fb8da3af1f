/// <summary>
/// Declares the dbo.BusinessPrograms table, linking a BusinessId to a ProgramId. It holds a GUID
/// code, active and visible switches, a connection string of up to 1000 characters, 10-character
/// data type and version texts, and an order.
/// </summary>
internal class BusinessProgramModel : PlatformModel
    {
    public BusinessProgramModel()
        {
        // Applicazioni del Cliente

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessPrograms";

        Add("BusinessProgramId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("ProgramId", FieldType.Integer, true);
        Add("ProgramCode", FieldType.Guid, true);
        // ProgramActive and ProgramVisible are separate switches, so nothing here ties one to the
        // other.
        Add("ProgramActive", FieldType.Switch, true);
        Add("ProgramVisible", FieldType.Switch, true);
        Add("ProgramConnection", FieldType.Text, 1000, true);
        Add("ProgramDataType", FieldType.Text, 10, true);
        Add("ProgramDataVersion", FieldType.Text, 10, true);
        Add("ProgramOrder", FieldType.Integer, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
