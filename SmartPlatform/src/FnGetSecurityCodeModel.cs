/*
 * Registers the database function GetSecurityCode as a data model with no fields.
 */
using System.Data.SqlClient;

internal class FnGetSecurityCodeModel : DataModel
{
    public FnGetSecurityCodeModel()
    {
        ModelType = DataModelType.Function;
        ModelName = "GetSecurityCode";
    }
}
