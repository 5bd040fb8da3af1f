/*
 * Registers the stored procedure SpSelectFunction as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectFunctionModel : DataModel
{
    public SpSelectFunctionModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectFunction";
    }
}
