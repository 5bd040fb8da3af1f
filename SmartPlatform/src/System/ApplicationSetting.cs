/*
 * Represents one named setting value, built either from a DetailList row or from a name and value
 * pair. The name-and-value constructors store the name in lower case, which matches how
 * ApplicationSettings lowercases keys on lookup.
 */
using Newtonsoft.Json;
using System;
namespace System
{
    public class ApplicationSetting: BaseSetting
    {
        #region Properties

        /// <summary>
        /// Excluded from Newtonsoft JSON output.
        /// </summary>
        [JsonIgnore]
        public int ApplicationSettingId { get; set; }

        #endregion

        #region Constructors

        public ApplicationSetting(DetailList Base)
        {
            if (Base != null)
            {
                int InValidation;
                // The id is set only when the entry is present, non-empty and parses as an
                // integer; otherwise it stays 0.
                if (!Base.IsNullOrEmpty("ApplicationSettingId") && int.TryParse(Base["ApplicationSettingId"].ToString(), out InValidation)) this.ApplicationSettingId = InValidation;
                if (!Base.IsNull("SettingCode")) this.SettingCode = Base["SettingCode"].ToString();
                if (!Base.IsNull("SettingName")) this.SettingName = Base["SettingName"].ToString();
                if (!Base.IsNull("SettingValue")) this.SettingValue = Base["SettingValue"].ToString();
            }
        }
        public ApplicationSetting(string SettingName, string SettingValue)
        {
            this.SettingId = 0;
            this.SettingName = SettingName.ToLower();
            this.SettingValue = SettingValue;
        }
        public ApplicationSetting(int SettingId, string SettingName, string SettingValue)
        {
            this.SettingId = SettingId;
            this.SettingName = SettingName.ToLower();
            this.SettingValue = SettingValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The value alone is the string form, which ApplicationSettings.GetString relies on.
        /// </summary>
        public override string ToString() => SettingValue;

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion
    }
}
