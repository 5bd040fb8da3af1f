/*
 * Declares the dbo.WebLogs table as a model. Each row stores integer ids for type, browser,
 * version and language, together with the log date, URL host and referrer, host address, mobile
 * and crawler flags, and a BusinessId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SmartPlatform.Models;

#region WebLogs
    /// <summary>
    /// WebLogs Model (Data Table Model)
    /// </summary>
    public class WeblogModel : PlatformModel
    {
        public WeblogModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "WebLogs";
            Add("WebLogId",	            FieldType.Integer,		false).ItemIdentity = 1;
            // The WebLogsInfo view joins WebLogTypeId and WebLogVersionId to WebLogTypes and
            // WebLogVersions by their own id columns. A change to either name here has to be made
            // in that view's script as well.
            Add("WebLogTypeId",	        FieldType.Integer,		true);
            Add("WebLogBrowerId",	    FieldType.Integer,		true);
            Add("WebLogVersionId",	    FieldType.Integer,		true);
            Add("WebLogLanguageId",	    FieldType.Integer,		true);
            Add("LogDate",	            FieldType.DateTime,		true);
            Add("UrlHost",			    FieldType.nvarchar,	    25,    true);
            Add("UrlReferrer",		    FieldType.nvarchar,	    100,   true);
            Add("UserHostAddress",	    FieldType.nvarchar,	    25,   true);
            Add("IsMobileDevice",	    FieldType.Boolean,		true);
            Add("IsCrawler",	        FieldType.Boolean,		true);
            Add("BusinessId",		    FieldType.Integer,		true);
        }
    }
#endregion
