/*
 * Defines the WebLogsInfo view as a model whose ModelScript holds the T-SQL that creates it. The
 * view returns every WebLogs column plus the log type name and version name looked up from
 * WebLogTypes and WebLogVersions.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models;

#region WebLogsInfo
    /// <summary>
    /// WebLogsInfo Model (View Model)
	/// </summary>
    internal class WebLogsInfoModel : PlatformModel
    {
        public WebLogsInfoModel()
        {
            ModelType = DataModelType.View;
            ModelSchema = "dbo";
            ModelName = "WebLogsInfo";
            var sb=new StringBuilder();
            
            sb.AppendLine("CREATE VIEW [dbo].[WebLogsInfo]");
            sb.AppendLine("AS");
            sb.AppendLine("SELECT        dbo.WebLogs.*, dbo.WebLogTypes.LogTypeName, dbo.WebLogVersions.VersionName");
            // Both joins are outer, so a log row whose type or version id is NULL or unmatched
            // still appears, with NULL in LogTypeName or VersionName. The browser and language ids
            // come only as raw columns from WebLogs.*.
            sb.AppendLine("FROM            dbo.WebLogs LEFT OUTER JOIN");
            sb.AppendLine("                         dbo.WebLogVersions ON dbo.WebLogs.WebLogVersionId = dbo.WebLogVersions.WebLogVersionId LEFT OUTER JOIN");
            sb.AppendLine("                         dbo.WebLogTypes ON dbo.WebLogs.WebLogTypeId = dbo.WebLogTypes.WebLogTypeId");
            sb.AppendLine("");
            this.ModelScript = sb.ToString();

        }
    }
#endregion
