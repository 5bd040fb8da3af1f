/*
 * Registers a database-function data model named TimeToStrModel that declares no fields.
 */
using System.Data.SqlClient;

internal class FnTimeToStrModel : DataModel
{
    public FnTimeToStrModel()
    {
        ModelType = DataModelType.Function;
        ModelName = "TimeToStrModel";
    }
}
