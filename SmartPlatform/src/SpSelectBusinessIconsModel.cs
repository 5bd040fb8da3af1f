/*
 * Registers the stored procedure SpSelectBusinessIcons as a data model that declares no fields.
 */
using System.Data.SqlClient;

internal class SpSelectBusinessIconsModel : DataModel
{
    public SpSelectBusinessIconsModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectBusinessIcons";
    }
}
