/*
 * Registers the stored procedure SpSelectSettings as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectSettingsModel : DataModel
{
    public SpSelectSettingsModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectSettings";
    }
}
