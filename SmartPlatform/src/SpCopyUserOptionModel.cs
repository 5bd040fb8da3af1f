/*
 * Registers the stored procedure SpCopyUserOption as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpCopyUserOptionModel : DataModel
{
    public SpCopyUserOptionModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpCopyUserOption";
    }
}
