/*
 * Registers the stored procedure SpSelectUserLog as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectUserLogModel : DataModel
{
    public SpSelectUserLogModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectUserLog";
    }
}
