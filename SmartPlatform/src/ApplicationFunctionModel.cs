/// <summary>
/// Declares the dbo.ApplicationFunctions table: an identity key, a GUID code, name and title text,
/// and value and note text. It then maps the older column name ApplicationFuncionId to the current
/// key through an sp_rename script. The old name comes first, exactly as the existing column is
/// spelled, because sp_rename fails when no column has that name.
/// </summary>
internal class ApplicationFunctionModel : PlatformModel
    {
    public ApplicationFunctionModel()
        {
        // Modello dati

        ModelName = "ApplicationFunctions";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("ApplicationFunctionId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("FunctionCode", FieldType.Guid, true);
        Add("FunctionName", FieldType.Text, 50, true);
        Add("FunctionTitle", FieldType.Text, 50, true);
        // FunctionValue and FunctionNote pass -1 as their length, where the other text fields give
        // a fixed size.
        Add("FunctionValue", FieldType.Text, -1, true);
        Add("FunctionNote", FieldType.Text, -1, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        // Campi Migrati

        AddMigration("ApplicationFuncionId", "ApplicationFunctionId").Script = "exec sp_rename 'dbo.ApplicationFunctions.ApplicationFuncionId','ApplicationFunctionId'";

        }
    }
