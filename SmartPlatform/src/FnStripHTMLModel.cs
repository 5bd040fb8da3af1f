/*
 * Registers the database function StripHTML as a data model with no fields.
 */
using System.Data.SqlClient;

internal class FnStripHTMLModel : DataModel
{
    public FnStripHTMLModel()
    {
        ModelType = DataModelType.Function;
        ModelName = "StripHTML";
    }
}
