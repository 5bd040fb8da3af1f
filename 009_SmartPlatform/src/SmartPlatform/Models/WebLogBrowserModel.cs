using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SmartPlatform.Models;

#region WebLogBrowsers
    /// <summary>
    /// WebLogBrowsers Model (Data Table Model)
    /// </summary>
    public class WebLogBrowserModel : PlatformModel
    {
        public WebLogBrowserModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "WebLogBrowsers";
            // Name and version are each limited to 25 characters.
            Add("WebLogBrowserId",	(FieldType)1,		false).ItemIdentity = 1;
            Add("BrowserName",		(FieldType)9,	    25,    true);
            Add("BrowserVersion",	(FieldType)9,	    25,   true);
        }
    }
	#endregion
