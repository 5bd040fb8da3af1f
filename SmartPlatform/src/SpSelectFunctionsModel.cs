/*
 * Registers the stored procedure SpSelectFunctions as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectFunctionsModel : DataModel
{
    public SpSelectFunctionsModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectFunctions";
    }
}
