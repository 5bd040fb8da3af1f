/*
 * Registers the stored procedure SpUpdateOption as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpUpdateOptionModel : DataModel
{
    public SpUpdateOptionModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpUpdateOption";
    }
}
