/*
 * Keeps an ordered list of ApplicationSetting entries addressed by position or by name, where name
 * lookup lowercases the query and returns the first match. Entries come in under three policies:
 * Add keeps an existing entry untouched, AddReplace overwrites its id and value, and Append always
 * adds, so an appended duplicate is hidden behind the earlier entry. The collection can be loaded
 * from another collection, a data reader row or a DetailList. It can be exported as an AdvData
 * table, a JSON array or a DetailList, or compared with another collection. After disposal, Count,
 * enumeration and lookups return zero, empty or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public class ApplicationSettings: BaseSettings, ICompare<ApplicationSettings>
    {
        #region Properties

        DisposableList<ApplicationSetting> Items = new DisposableList<ApplicationSetting>();
        #endregion

        #region Constructors

        public ApplicationSettings() { }
        public ApplicationSettings(ApplicationSettings Base)
        {
            // Copies through Append, so each entry is a new ApplicationSetting with the same id,
            // name and value, and duplicate names in the source are kept.
            if (Base != null && Base.Count > 0)
            {
                foreach (ApplicationSetting Item in Base)
                    this.Append(Item);
            }
        }
        public ApplicationSettings(AdvData Data)
        {
            // Only the first row is read, and each column name becomes a setting name with that
            // column's value. Add skips names already present, so when two column names differ
            // only by case the first one wins.
            if (Data.Read())
            {
                for (int i = 0; i < Data.Columns.Count; i++)
                    this.Add(Data.Columns[i], Data[i].ToString());
            }
        }
        public ApplicationSettings(DetailList List)
        {
            // Each detail's name and string value become a setting, again through Add, so repeated
            // names keep the first value.
            for (int i = 0; i < List.Count; i++)
                this.Add(List[i].DetailName, List[i].ToString());
        }

        #endregion

        #region Method

        public override IEnumerator<ApplicationSetting> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();
            return Enumerable.Empty<ApplicationSetting>().GetEnumerator();
        }
        public override int Count
        {
            get
            {
                if (Items != null)
                    return Items.Count;
                else
                    return 0;
            }
        }
        public ApplicationSetting this[int index]
        {
            get
            {
                // Indexes at or past Count yield null on read and are ignored on write.
                if (index < this.Count)
                    return this.Items[index];
                return null;
            }
            set
            {
                if(index < this.Count)
                    this.Items[index] = value;
            }
        }
        public ApplicationSetting this[string SettingName]
        {
            get
            {
                if (Items != null && Items.Count > 0)
                    return this.Items.Find(x => x != null && x.SettingName == SettingName.ToLower());
                return null;
            }
        }
        /// <summary>
        /// Adds the given object as is, without a name check or lowercasing.
        /// </summary>
        public ApplicationSetting Add(ApplicationSetting Base)
        {
            if(Items != null)
                Items.Add(Base);
            return Base;
        }
        public ApplicationSetting Add(string SettingName, string SettingValue)
        {
            var InValidation = this[SettingName];
            // An existing entry is returned unchanged. Example: with theme=dark stored,
            // Add("Theme", "light") returns the dark entry.
            if (InValidation == null)
            {
                InValidation = new ApplicationSetting(SettingName, SettingValue);
                if (Items != null)
                    Items.Add(InValidation);
            }
            return InValidation;
        }
        public ApplicationSetting Add(int SettingId, string SettingName, string SettingValue)
        {
            var InValidation = this[SettingName];
            if (InValidation == null)
            {
                InValidation = new ApplicationSetting(SettingId, SettingName, SettingValue);
                if (Items != null)
                    Items.Add(InValidation);
            }
            return InValidation;
        }
        public ApplicationSetting AddReplace(int SettingId, string SettingName, string SettingValue)
        {
            var InValidation = this[SettingName];
            if (InValidation == null)
            {
                InValidation = new ApplicationSetting(SettingId, SettingName, SettingValue);
                if (Items != null)
                    Items.Add(InValidation);
            }
            else
            {
                // Updating in place keeps the entry's position in the list.
                InValidation.SettingId = SettingId;
                InValidation.SettingValue = SettingValue;
            }
            return InValidation;
        }
        /// <summary>
        /// Passes id 0, so an existing entry's SettingId is reset to 0.
        /// </summary>
        public ApplicationSetting AddReplace(string SettingName, string SettingValue) => this.AddReplace(0, SettingName, SettingValue);
        public ApplicationSetting Append(ApplicationSetting Base)
        {
            if (Base != null)
                return Append(Base.SettingId, Base.SettingName, Base.SettingValue);
            return null;
        }
        /// <summary>
        /// Always adds a new entry with id 0, even when the name already exists.
        /// </summary>
        ApplicationSetting Append(string SettingName, string SettingValue)
        {
            ApplicationSetting Item = new ApplicationSetting(0, SettingName, SettingValue);
            if (Items != null)
                Items.Add(Item);
            return Item;
        }
        public ApplicationSetting Append(int SettingId, string SettingName, string SettingValue)
        {
            ApplicationSetting Item = new ApplicationSetting(SettingId, SettingName, SettingValue);
            if(Items != null)
                Items.Add(Item);
            return Item;
        }
        public void Remove(string SettingName)
        {
            // Removes only the first entry with this name, so a later duplicate then becomes
            // visible to lookups.
            if(this.Items != null && this[SettingName] != null)
                this.Items.Remove(this[SettingName]);
        }
        public void Clear() => Items.Clear();

        /// <summary>
        /// Produces one detail per entry, mapping name to value, in list order.
        /// </summary>
        public DetailList GetDetail()
        {
            DetailList Result = new DetailList();
            foreach (ApplicationSetting setting in this)
                Result.Add(setting.SettingName, setting.SettingValue);
            return Result;
        }
        public bool IsNull(string Name) => this[Name] == null;
        public bool IsNull(SettingBase Name) => this[Name.ToString()] == null;
        public bool IsNull(PlatformSettingBase Name) => this[Name.ToString()] == null;
        /// <summary>
        /// True when the setting is missing or its value is empty.
        /// </summary>
        public override bool IsNullOrEmpty(string Name) => this[Name] == null || string.IsNullOrEmpty(this[Name].ToString());
        public bool IsNullOrEmpty(SettingBase Name) => this[Name.ToString()] == null || string.IsNullOrEmpty(this[Name.ToString()].ToString());
        public bool IsNullOrEmpty(PlatformSettingBase Name) => this[Name.ToString()] == null || string.IsNullOrEmpty(this[Name.ToString()].ToString());
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Result = new AdvData();
            try
            {
                int Row = 0;
                foreach (ApplicationSetting setting in this)
                {
                    AdvDataRow Data = new AdvDataRow();
                    Data.Add("Index", Row.ToString());
                    Data.Add("SettingId", setting.SettingId);
                    // Each '[' becomes '[%' and each ']' becomes '%]'. Example: "a[b]" becomes
                    // "a[%b%]". The escaped name is also the key passed to User.Language.GetString
                    // for the title.
                    string SettingName = setting.SettingName.Replace("[", "[%").Replace("]", "%]");
                    Data.Add("SettingName", SettingName);
                    string Title = User.Language.GetString(SettingName);
                    Data.Add("SettingTitle", Title);
                    string SettingValue = setting.SettingValue.Replace("[", "[%").Replace("]", "%]");
                    Data.Add("SettingValue", SettingValue);
                    Result.Table.Add(Data);
                    Row++;
                }
                // Success is set only after every row has been built.
                Result.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception Exception)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.None, string.Empty, Application.Message(Messages.ErrorConvertData, null), Exception.Message);
                // Rows added before the failure stay in Table; only SqlResult is replaced, with an
                // Error result carrying -1 and the exception text.
                Result.SqlResult = new SqlResult(ResultType.Error, -1, Exception.Message);
            }
            return Result;
        }

        internal string SaveToJson()
        {
            using (DetailList Items = new DetailList())
            {
                foreach (ApplicationSetting setting in this)
                {
                    // Each setting becomes an unnamed object item holding SettingName and
                    // SettingValue, escaped the same way as in ToData.
                    DetailItem Item = Items.Append(string.Empty, string.Empty);
                    Item.DetailType = DetailType.Object;
                    Item.Detail = new DetailList();
                    string SettingName = setting.SettingName.Replace("[", "[%").Replace("]", "%]");
                    Item.Add("SettingName", SettingName);
                    string SettingValue = setting.SettingValue.Replace("[", "[%").Replace("]", "%]");
                    Item.Add("SettingValue", SettingValue);
                }                
                // The list is serialized as an array, with (char)34, the double-quote character,
                // passed to the compiler. The temporary list is disposed when the using block
                // ends.
                return DetailCompiler.SaveToJson(Items, DetailType.Array, (char)34);
            }
        }
        public ApplicationSetting Get(PlatformSettingBase SettingBase) => this[SettingBase.ToString()];
        public ApplicationSetting Get(SettingBase SettingBase) => this[SettingBase.ToString()];
        /// <summary>
        /// Returns the setting's value, or an empty string when the name is missing; the enum is
        /// looked up by its ToString name.
        /// </summary>
        public string GetString(SettingBase SettingBase)
        {
            if (this[SettingBase.ToString()] != null)
                return this[SettingBase.ToString()].ToString();
            return string.Empty;
        }
        public string GetString(PlatformSettingBase SettingBase)
        {
            if (this[SettingBase.ToString()] != null)
                return this[SettingBase.ToString()].ToString();
            return string.Empty;
        }
        public string GetString(string SettingBase)
        {
            if (this[SettingBase] != null)
                return this[SettingBase].ToString();
            return string.Empty;
        }

        /// <summary>
        /// The first pass pairs each own entry with the same-named entry in Other, or records it as
        /// Extra if Other lacks it. The second pass records entries found only in Other as Deficit.
        /// Example: this {a, b} against Other {b, c} gives a compare for b, Extra a and Deficit c.
        /// </summary>
        public AdvCompare Equals(ApplicationSettings Other)
        {
            AdvCompare Result = new AdvCompare();
            foreach (ApplicationSetting Item in this.Items)
            {
                ApplicationSetting Find = Other[Item.SettingName];
                if (Find != null)
                    Result.Append(new AdvCompare(Item, Find));
                else
                    Result.Extra(new AdvCompareItem(Item.SettingName, Item, null));
            }
            foreach (ApplicationSetting Item in Other.Items)
            {
                ApplicationSetting Find = this[Item.SettingName];
                if (Find == null)
                    Result.Deficit(new AdvCompareItem(Item.SettingName, Item, null));
            }
            return Result;
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if(this.Items != null)
                    {
                        // Disposes the list and drops the reference, which makes Count 0 and
                        // enumeration empty afterward.
                        this.Items.Dispose();
                        this.Items = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }
}
