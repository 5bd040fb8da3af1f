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
            // LogTypeName feeds WebLogsInfo through its left join.
            Add("WebLogTypeId",	        (FieldType)1,		false).ItemIdentity = 1;
            Add("LogTypeName",		    (FieldType)9,	    50, true);
        }
    }
#endregion
