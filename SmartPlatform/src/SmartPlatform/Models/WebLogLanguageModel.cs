/*
 * Declares the dbo.WebLogLanguages table as a model: an integer id field with ItemIdentity set to
 * 1, then a language name as an nvarchar of length 25.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SmartPlatform.Models;

#region WebLanguages
    /// <summary>
    /// WebLanguages Model (Data Table Model)
    /// </summary>
    public class WebLogLanguageModel : PlatformModel
    {
        public WebLogLanguageModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "WebLogLanguages";
            Add("WebLogLanguageId",	        FieldType.Integer,	false).ItemIdentity = 1;
            Add("LanguageName",		        FieldType.nvarchar,	25, true);
        }
    }
    #endregion
