/*
 * Describes the dbo.WeblogStatus table as a platform model. The constructor marks it as a Table,
 * sets its schema and name, and adds its columns in order, starting with an identity key.
 */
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
            Add("WeblogStatusId",	FieldType.Integer,		false).ItemIdentity = 1;
            Add("LogDate",			FieldType.DateTime,		true);
            Add("LogCount",			FieldType.Integer,		true);
            Add("UserCount",	    FieldType.Integer,		true);
            // The column is spelled RefferCount, and queries must use that exact spelling.
            Add("RefferCount",	    FieldType.Integer,		true);
            // Each source has its own integer column, so adding a new source means adding a new
            // column, not a row.
            Add("GoogleCount",		FieldType.Integer,		true);
            Add("YahooCount",	    FieldType.Integer,		true);
            Add("BingCount",	    FieldType.Integer,		true);
            Add("SocialCount",		FieldType.Integer,		true);
            Add("Deleted",			FieldType.Boolean,		true);
        }
    }
#endregion
