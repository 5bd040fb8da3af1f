/*
 * Declares the dbo.WebLogVersions table as a model: an integer id field with ItemIdentity set to
 * 1, then a version name as an nvarchar of length 25.
 */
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
            Add("WebLogVersionId",	        FieldType.Integer,	false).ItemIdentity = 1;
            Add("VersionName",		        FieldType.nvarchar,	25, true);
        }
    }
	#endregion
