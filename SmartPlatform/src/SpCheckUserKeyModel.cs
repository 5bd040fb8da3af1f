/*
 * Registers the stored procedure SpCheckUserKey as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpCheckUserKeyModel : DataModel
{
    public SpCheckUserKeyModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpCheckUserKey";
    }
}
