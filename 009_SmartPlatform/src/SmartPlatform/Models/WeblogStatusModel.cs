using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SmartPlatform.Models;

#region WeblogStatus
    /// <summary>
    /// WeblogStatus Model (Data Table Model)
    /// </summary>
    public class WeblogStatusModel : PlatformModel
    {
        public WeblogStatusModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "WeblogStatus";
            // Each row holds counters for one LogDate; all counters are nullable.
            Add("WeblogStatusId",	(FieldType)1,		false).ItemIdentity = 1;
            Add("LogDate",			(FieldType)7,		true);
            Add("LogCount",			(FieldType)1,		true);
            Add("UserCount",	    (FieldType)1,		true);
            Add("RefferCount",	    (FieldType)1,		true);
            Add("GoogleCount",		(FieldType)1,		true);
            Add("YahooCount",	    (FieldType)1,		true);
            Add("BingCount",	    (FieldType)1,		true);
            Add("SocialCount",		(FieldType)1,		true);
            Add("Deleted",			(FieldType)3,		true);
        }
    }
#endregion
