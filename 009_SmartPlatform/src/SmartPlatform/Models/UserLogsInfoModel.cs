using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SmartPlatform.Models;

#region UserLogsInfo
	/// <summary>
	/// UserLogsInfo Model (View Model)
	/// </summary>
    public class UserLogsInfoModel : PlatformModel
    {
        public UserLogsInfoModel()
        {
            // No ModelScript is set here, unlike the other view models, so this model carries no
            // creation script of its own.
            ModelType = DataModelType.View;
            ModelSchema = "logs";
            ModelName = "UserLogsInfo";
        }
    }
#endregion
