/*
 * Registers the stored procedure SpInsertTaskLogs as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpInsertTaskLogsModel : DataModel
{
    public SpInsertTaskLogsModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpInsertTaskLogs";
    }
}
