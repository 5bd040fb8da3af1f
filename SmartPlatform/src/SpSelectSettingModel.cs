/*
 * Registers the stored procedure SpSelectSetting as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectSettingModel : DataModel
{
    public SpSelectSettingModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectSetting";
    }
}
