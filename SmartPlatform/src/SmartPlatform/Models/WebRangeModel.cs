/*
 * Declares the dbo.WebRanges table as a model. Each row holds an integer CountryId and a
 * StartRange/EndRange pair stored as BigInt, plus a Deleted flag, after an id field with
 * ItemIdentity set to 1.
 */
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
            Add("WebRangeId",	    FieldType.Integer,		false).ItemIdentity = 1;
            Add("CountryId",		FieldType.Integer,	    true);
            // Both bounds are BigInt, so values above the Integer range fit in them.
            Add("StartRange",	    FieldType.BigInt,	    true);
            Add("EndRange",		    FieldType.BigInt,	    true);
            Add("Deleted",			FieldType.Boolean,		true);
        }
    }
#endregion
