/*
 * Registers the stored procedure SpInsertEmailLog as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpInsertEmailLogModel : DataModel
{
    public SpInsertEmailLogModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpInsertEmailLog";
    }
}
