/*
 * Holds user settings. UserSetting can be copied from another setting, and UserSettingItem holds
 * one named value for a program, with a lowercased name and a source that defaults to Mandatory.
 * Name, value and source carry the Equal attribute, while the two ids are left out of
 * System.Text.Json serialisation.
 */
using System;
using System.Security.Cryptography;
using System.Text.Json.Serialization;

namespace DormeRo
{
    [ClassProperty(Name = "UserSetting")]
    public class UserSetting : BaseSetting
    {
        public UserSetting()
        {
        }
        /// <summary>
        /// Copies Base through Copy; a null Base leaves an empty setting.
        /// </summary>
        public UserSetting(UserSetting Base)
        {
            if (Base != null)
                Copy(Base);
        }

        internal void Add(string v1, string v2)
        {
            
        }

        /// <summary>
        /// Always returns an empty NoContent result.
        /// </summary>
        internal AdvData ToData(AdvUser user, RunOption runOption)
        {
            return new AdvData(ResultType.NoContent, -1, ""); 
        }
    }

    [ClassProperty(Name = "UserSetting")]
    public class UserSettingItem : Disposable
    {
        [JsonIgnore]
        public int UserSettingId { get; set; }
        [JsonIgnore]
        public int ProgramId { get; set; }
        [Equal]
        public string SettingName { get; set; }
        [Equal]
        public object SettingValue { get; set; }
        [Equal]
        public SettingSource SettingSource { get; set; } = SettingSource.Mandatory;

        /// <summary>
        /// Sets UserSettingId to 0 for a setting that has no stored id yet; the next constructor
        /// takes an existing id instead. Both lowercase the name, so "Theme" and "theme" give the
        /// same SettingName.
        /// </summary>
        public UserSettingItem(int ProgramId, string SettingName, object SettingValue)
        {
            this.UserSettingId = 0;
            this.ProgramId = ProgramId;
            // ToLower throws on a null name, so callers must always supply one.
            this.SettingName = SettingName.ToLower();
            this.SettingValue = SettingValue;
        }
        public UserSettingItem(int ProgramId, int UserSettingId, string SettingName, object SettingValue)
        {
            this.UserSettingId = UserSettingId;
            this.ProgramId = ProgramId;
            this.SettingName = SettingName.ToLower();
            this.SettingValue = SettingValue;
        }
        /// <summary>
        /// With a null Base nothing is copied and the defaults remain, including SettingSource
        /// Mandatory.
        /// </summary>
        public UserSettingItem(UserSettingItem Base)
        { if (Base != null) Copy(Base); }
        /// <summary>
        /// Returns null when no value is set, so callers must not assume a string.
        /// </summary>
        public override string ToString()
        {
            if (SettingValue!=null)
                return SettingValue.ToString();
            return null;
        }
        /// <summary>
        /// Builds the JSON from this item's own properties through the Json constructor.
        /// </summary>
        public override Json ToJson()
        {
            return new Json(this);
        }
        /// <summary>
        /// Only marks the item disposed, since it owns no child objects; base.Dispose runs on every
        /// call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
