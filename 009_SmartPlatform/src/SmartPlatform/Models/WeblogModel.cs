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
            // WebLogId is the identity key; the lookup ids point to the browser, version, type and
            // language tables.
            Add("WebLogId",	            (FieldType)1,		false).ItemIdentity = 1;
            Add("WebLogTypeId",	        (FieldType)1,		true);
            // The column name is spelled WebLogBrowerId, and views or queries have to use that
            // exact spelling.
            Add("WebLogBrowerId",	    (FieldType)1,		true);
            Add("WebLogVersionId",	    (FieldType)1,		true);
            Add("WebLogLanguageId",	    (FieldType)1,		true);
            Add("LogDate",	            (FieldType)7,		true);
            // UrlHost and UserHostAddress are capped at 25 characters and UrlReferrer at 100;
            // longer values will not fit.
            Add("UrlHost",			    (FieldType)9,	    25,    true);
            Add("UrlReferrer",		    (FieldType)9,	    100,   true);
            Add("UserHostAddress",	    (FieldType)9,	    25,   true);
            Add("IsMobileDevice",	    (FieldType)3,		true);
            Add("IsCrawler",	        (FieldType)3,		true);
            Add("BusinessId",		    (FieldType)1,		true);
        }
    }
#endregion
