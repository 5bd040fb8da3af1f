/*
 * Registers the stored procedure SpSelectRewriting as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectRewritingModel : DataModel
{
    public SpSelectRewritingModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectRewriting";
    }
}
