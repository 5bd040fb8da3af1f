/*
 * Registers the stored procedure SpSelectUser as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectUserModel : DataModel
{
    public SpSelectUserModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectUser";
    }
}
