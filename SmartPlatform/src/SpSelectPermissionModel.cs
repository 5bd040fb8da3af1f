/*
 * Registers the stored procedure SpSelectPermission as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectPermissionModel : DataModel
{
    public SpSelectPermissionModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectPermission";
    }
}
