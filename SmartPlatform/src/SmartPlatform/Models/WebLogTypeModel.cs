/*
 * Declares the dbo.WebLogTypes table as a model: an id field with ItemIdentity set to 1 and a log
 * type name of length 50.
 */
namespace SmartPlatform.Models;

#region WeblogTypes
    /// <summary>
    /// WeblogTypes Model (Data Table Model)
    /// </summary>
    public class WebLogTypeModel : PlatformModel
    {
        public WebLogTypeModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "WebLogTypes";
            Add("WebLogTypeId",	        FieldType.Integer,		false).ItemIdentity = 1;
            Add("LogTypeName",		    FieldType.nvarchar,	    50, true);
        }
    }
#endregion
