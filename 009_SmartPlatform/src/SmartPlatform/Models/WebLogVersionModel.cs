using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SmartPlatform.Models;

#region WebLogVersions
    /// <summary>
    /// WebLogVersions Model (Data Table Model)
    /// </summary>
    public class WebLogVersionModel : PlatformModel
    {
        public WebLogVersionModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "WebLogVersions";
            // VersionName is what WebLogsInfo shows for WebLogs.WebLogVersionId.
            Add("WebLogVersionId",	        (FieldType)1,	false).ItemIdentity = 1;
            Add("VersionName",		        (FieldType)9,	25, true);
        }
    }
	#endregion
