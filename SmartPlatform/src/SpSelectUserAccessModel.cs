/*
 * Registers the stored procedure SpSelectUserAccess as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectUserAccessModel : DataModel
{
    public SpSelectUserAccessModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectUserAccess";
    }
}
