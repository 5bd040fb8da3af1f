/*
 * Registers the stored procedure SpSelectPrograms as a data model with no fields.
 */
using System.Data.SqlClient;

internal class SpSelectProgramsModel : DataModel
{
    public SpSelectProgramsModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectPrograms";
    }
}
