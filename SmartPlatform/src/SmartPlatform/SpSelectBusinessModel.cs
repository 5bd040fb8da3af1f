/*
 * Describes the dbo.SpSelectBusiness stored procedure by type, schema and name, and sets ModelHash
 * to a fixed string.
 */
using EnumsNET;

namespace SmartPlatform
{
    class SpSelectBusinessModel : PlatformModel
    {
        public SpSelectBusinessModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectBusiness";   
            ModelHash = "A18A9ACA2EF3B554487F1922A31C4F9F";
    }
    }
}
