using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SmartPlatform.Models;

#region WebRange
    /// <summary>
    /// WebRange Model (Data Table Model)
    /// </summary>
    public class WebRangeModel : PlatformModel
    {
        public WebRangeModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "WebRanges";
            Add("WebRangeId",	    (FieldType)1,		false).ItemIdentity = 1;
            Add("CountryId",		(FieldType)1,	    true);
            // Both ends of the range use FieldType 18, and each range belongs to a CountryId.
            Add("StartRange",	    (FieldType)18,	    true);
            Add("EndRange",		    (FieldType)18,	    true);
            Add("Deleted",			(FieldType)3,		true);
        }
    }
#endregion
