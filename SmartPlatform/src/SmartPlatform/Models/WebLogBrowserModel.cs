/*
 * Declares the dbo.WebLogBrowsers table as a model: an integer id field with ItemIdentity set to
 * 1, then a browser name and a browser version, each an nvarchar of length 25.
 */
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
            Add("WebLogBrowserId",	FieldType.Integer,		false).ItemIdentity = 1;
            Add("BrowserName",		FieldType.nvarchar,	    25,    true);
            Add("BrowserVersion",	FieldType.nvarchar,	    25,   true);
        }
    }
	#endregion
