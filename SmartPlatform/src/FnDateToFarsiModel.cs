/*
 * Registers a stored-procedure data model named FnDateToFarsiModel that declares no fields.
 */
using System.Data.SqlClient;

internal class FnDateToFarsiModel : DataModel
{
    public FnDateToFarsiModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "FnDateToFarsiModel";
    }
}
