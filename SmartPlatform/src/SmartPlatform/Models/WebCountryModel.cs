/*
 * Declares the dbo.WebCountry table as a model. The constructor marks it as a table and adds an
 * integer id field, then a country name of length 50, a country tag of length 2 and a Deleted
 * flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SmartPlatform.Models;

#region WebCountry
    /// <summary>
    /// WebCountry Model (Data Table Model)
    /// </summary>
    public class WebCountryModel : PlatformModel
    {
        public WebCountryModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "WebCountry";
            // The id is the only field whose ItemIdentity is set to 1.
            Add("WebCountryId", FieldType.Integer,  false).ItemIdentity = 1;
            Add("CountryName",  FieldType.nvarchar,  50, true);
            Add("CountryTag",   FieldType.nvarchar,  2, true);
            Add("Deleted",        FieldType.Boolean,  true);
        }
    }
#endregion
