/*
 * Registers the stored procedure SpSelectRestrict as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectRestrictModel : DataModel
{
    public SpSelectRestrictModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectRestrict";
    }
}
