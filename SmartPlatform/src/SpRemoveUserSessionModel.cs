/*
 * Registers the stored procedure SpRemoveUserSession as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpRemoveUserSessionModel : DataModel
{
    public SpRemoveUserSessionModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpRemoveUserSession";
    }
}
