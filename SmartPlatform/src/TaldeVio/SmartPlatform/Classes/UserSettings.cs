/*
 * Keeps a list of setting items keyed by a program id and a name matched ordinally ignoring case,
 * with program id 0 used wherever none is given. The list can be filled by copying another
 * instance, from AdvData columns, from JsonList items, or by parsing a JSON string of
 * ProgramId/SettingName/SettingValue objects. The keyed Add overloads keep the first entry for a
 * key and return it, and AddReplace overwrites its value. Output goes to a JSON object, table rows
 * or a JSON array string. Disposing drops the list, after which lookups give null, Count is 0 and
 * adds store nothing.
 */
using TaldeVio.SmartPlatform.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TaldeVio.SmartPlatform.Classes
{
    public class UserSettings : Disposable
    {
        /// <summary>
        /// Owned by this instance and disposed in Dispose; members guard against null because
        /// Dispose sets it to null.
        /// </summary>
        private DisposableList<UserSettingItem> Items = new DisposableList<UserSettingItem>();

        public UserSettings()
        { }

        /// <summary>
        /// A null or empty Base yields empty settings. Each source item goes through the
        /// UserSettingItem constructor, so this list holds new item objects, and
        /// Add(UserSettingItem) appends them with no duplicate check.
        /// </summary>
        public UserSettings(UserSettings Base)
        {
            if (Base != null && Base.Count > 0)
            {
                foreach (UserSettingItem _Item in Base)
                {
                    this.Add(new UserSettingItem(_Item));
                }
            }
        }

        /// <summary>
        /// Adds one program-0 setting per column, named by the column and valued by the text of the
        /// entry at the same index. A repeated column name keeps its first value.
        /// </summary>
        public UserSettings(AdvData Data)
        {
            for (int _Index = 0; _Index < Data.Columns.Count; _Index++)
            {
                this.Add(Data.Columns[_Index], Data[_Index].ToString());
            }
        }

        /// <summary>
        /// Uses each item's Name and its ToString text as a program-0 setting; an item whose name
        /// matches an earlier one is ignored.
        /// </summary>
        public UserSettings(JsonList List)
        {
            foreach (JsonItem _JsonItem in List)
            {
                this.Add(_JsonItem.Name, _JsonItem.ToString());
            }
        }

        /// <summary>
        /// Parses Value with the user's number format for RunOption; a null or empty parse result
        /// leaves the settings empty, and elements without child items are skipped.
        /// </summary>
        public UserSettings(AdvUser User, RunOption RunOption, String Value)
        {
            using (JsonList _JsonSettings = JsonParser.Parser(Value, User.NumberFormat(RunOption), out ActionMessage _ActionMessage))
            {
                if (_JsonSettings != null && _JsonSettings.Count > 0)
                {
                    foreach (JsonItem _JsonItem in _JsonSettings)
                    {
                        if (_JsonItem.Items != null)
                        {
                            // ProgramId defaults to 0 when it is absent or not an integer: "12"
                            // gives 12, "x" gives 0.
                            int _ProgramId = 0;
                            if (!_JsonItem.Items.IsNullOrEmpty("ProgramId"))
                            {
                                if (int.TryParse(_JsonItem.Items["ProgramId"].ToString(), out int _ProgId))
                                {
                                    _ProgramId = _ProgId;
                                }
                            }
                            // Name and value must both be present; the keyed Add keeps the first
                            // entry when a name repeats under the same program.
                            if (!_JsonItem.Items.IsNullOrEmpty("SettingName") && !_JsonItem.Items.IsNullOrEmpty("SettingValue"))
                            {
                                Add(_ProgramId, _JsonItem.Items["SettingName"].ToString(), _JsonItem.Items["SettingValue"].ToString());
                            }
                        }
                    }
                }
            }
        }

        public IEnumerator<UserSettingItem> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.GetEnumerator();
            }
            return Enumerable.Empty<UserSettingItem>().GetEnumerator();
        }

        public Int32 Count
        {
            get
            {
                if (Items != null)
                    return Items.Count;
                return 0;
            }
        }

        /// <summary>
        /// Matches by name alone, so when the same name exists under several programs the first one
        /// added is returned. A null SettingName throws.
        /// </summary>
        public UserSettingItem this[String SettingName]
        {
            get
            {
                if (Items != null && Items.Count > 0)
                {
                    return Items.Find(x => x != null && String.Equals(x.SettingName, SettingName.ToLower(), StringComparison.OrdinalIgnoreCase));
                }
                return null;
            }
        }

        /// <summary>
        /// Compares the name ordinally, ignoring case. A null SettingName throws.
        /// </summary>
        public UserSettingItem this[Int32 ProgramId, String SettingName]
        {
            get
            {
                if (Items != null && Items.Count > 0)
                {
                    return Items.Find(x => x != null && x.ProgramId == ProgramId && String.Equals(x.SettingName, SettingName.ToLower(), StringComparison.OrdinalIgnoreCase));
                }
                return null;
            }
            set
            {
                if (Items != null)
                {
                    _ = this[ProgramId, SettingName.ToLower()];
                }
            }
        }

        /// <summary>
        /// Appends the item as is, with no check for an existing key, and always returns null.
        /// </summary>
        public UserSettingItem Add(UserSettingItem Base)
        {
            if (Base != null)
            {
                if (Items != null)
                {
                    Items.Add(Base);
                }
            }
            return null;
        }

        /// <summary>
        /// Stored under program 0. If that name already exists, the existing item is returned and
        /// SettingValue is ignored. After disposal the new item is returned but not stored.
        /// </summary>
        public UserSettingItem Add(String SettingName, Object SettingValue)
        {
            UserSettingItem _UserSettingItem = this[0, SettingName];
            if (_UserSettingItem == null)
            {
                _UserSettingItem = new UserSettingItem(0, SettingName, SettingValue);
                if (Items != null)
                {
                    Items.Add(_UserSettingItem);
                }
            }
            return _UserSettingItem;
        }

        /// <summary>
        /// SettingId is used only when a new item is created; an existing match keeps its own id
        /// and value.
        /// </summary>
        public UserSettingItem Add(Int32 ProgramId, Int32 SettingId, String SettingName, Object SettingValue)
        {
            UserSettingItem _UserSettingItem = this[ProgramId, SettingName];
            if (_UserSettingItem == null)
            {
                _UserSettingItem = new UserSettingItem(ProgramId, SettingId, SettingName, SettingValue);
                if (Items != null)
                {
                    Items.Add(_UserSettingItem);
                }
            }
            return _UserSettingItem;
        }

        public UserSettingItem Add(Int32 ProgramId, String SettingName, Object SettingValue)
        {
            UserSettingItem _UserSettingItem = this[ProgramId, SettingName];
            if (_UserSettingItem == null)
            {
                _UserSettingItem = new UserSettingItem(ProgramId, SettingName, SettingValue);
                if (Items != null)
                {
                    Items.Add(_UserSettingItem);
                }
            }
            return _UserSettingItem;
        }

        /// <summary>
        /// Unlike Add, an existing match has its value overwritten in place, so the returned item
        /// is the stored one in both cases.
        /// </summary>
        public UserSettingItem AddReplace(Int32 ProgramId, String SettingName, Object SettingValue)
        {
            UserSettingItem _UserSettingItem = this[ProgramId, SettingName];
            if (_UserSettingItem == null)
            {
                _UserSettingItem = new UserSettingItem(ProgramId, SettingName, SettingValue);
                if (Items != null)
                {
                    Items.Add(_UserSettingItem);
                }
            }
            else
            {
                _UserSettingItem.SettingValue = SettingValue;
            }
            return _UserSettingItem;
        }

        /// <summary>
        /// Removes only the first matching item; a missing key does nothing.
        /// </summary>
        public void Remove(Int32 ProgramId, String settingName)
        {
            UserSettingItem _UserSettingItem = this[ProgramId, settingName];
            if (_UserSettingItem != null)
            {
                Items.Remove(_UserSettingItem);
            }
        }

        /// <summary>
        /// Looks only under program 0, so a name stored under another program stays in place.
        /// </summary>
        public void Remove(String settingName)
        {
            UserSettingItem _UserSettingItem = this[0, settingName];
            if (_UserSettingItem != null)
            {
                Items.Remove(_UserSettingItem);
            }
        }

        /// <summary>
        /// True when no item exists for the key; the item's value is not examined.
        /// </summary>
        public Boolean IsNullOrEmpty(Int32 ProgramId, String settingName)
        {
            return (this[ProgramId, settingName] == null);
        }

        public void Clear()
        {
            if (Items != null)
            {
                Items.Clear();
            }
        }

        /// <summary>
        /// Builds a JSON object of name/value pairs using names and values as stored, with program
        /// ids omitted; the caller owns the returned list.
        /// </summary>
        public JsonList GetDetail()
        {
            JsonList _JsonSettings = new JsonObject();
            foreach (UserSettingItem _Item in this)
            {
                _JsonSettings.Add(_Item.SettingName, _Item.SettingValue);
            }
            return _JsonSettings;
        }

        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData _AdvData = new AdvData();

            try
            {
                // Index is the row's 0-based position in enumeration order, written as text.
                Int32 _Index = 0;

                foreach (UserSettingItem _Item in this)
                {

                    AdvDataRow _Row = new AdvDataRow();

                    _Row.Add("Index", _Index.ToString());

                    _Row.Add("UserSettingId", _Item.UserSettingId);
                    _Row.Add("ProgramId", _Item.ProgramId);
                    // Brackets are rewritten, so a name like a[b] becomes a[%b%]; the title lookup
                    // uses the raw name.
                    _Row.Add("SettingName", _Item.SettingName.Replace("[", "[%").Replace("]", "%]"));
                    _Row.Add("SettingTitle", User.Language.GetString(_Item.SettingName));

                    if (_Item.SettingValue != null)
                    {
                        _Row.Add("SettingValue", _Item.SettingValue.ToString().Replace("[", "[%").Replace("]", "%]"));
                    }
                    else
                    {
                        _Row.Add("SettingValue", null);
                    }
                    _AdvData.Table.Add(_Row);
                    _Index++;
                }
                // Reached only when every row was built. On an exception, the rows already added
                // stay in the table and SqlResult carries the error with -1.
                _AdvData.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception _Exception)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", Application.Message(Messages.ErrorConvertData), _Exception.Message);
                _AdvData.SqlResult = new SqlResult(ResultType.Error, -1, _Exception.Message);
            }
            return _AdvData;
        }

        public String SaveToJson()
        {
            using (JsonList _JsonSettingData = new JsonArray())
            {
                foreach (UserSettingItem _Item in this)
                {
                    // Each element is an unnamed object holding SettingName and SettingValue, both
                    // bracket-escaped as in ToData; ProgramId and UserSettingId are not written.
                    JsonItem _JsonItem = _JsonSettingData.Append("", "");
                    _JsonItem.Type = DataType.Object;
                    _JsonItem.Items = new JsonArray();
                    String _SettingName = _Item.SettingName.Replace("[", "[%").Replace("]", "%]");
                    _JsonItem.Items.Add("SettingName", _SettingName);
                    String _SettingValue = null;
                    if (_Item.SettingValue != null)
                    {
                        _SettingValue = _Item.SettingValue.ToString().Replace("[", "[%").Replace("]", "%]");
                    }
                    _JsonItem.Items.Add("SettingValue", _SettingValue);
                }
                return DetailCompiler.SaveToJson(_JsonSettingData, DataType.Array, '"');
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                // The list is released only on an explicit dispose, and setting it to null sends
                // later calls down their null branches.
                if (disposing && (Items != null))
                {
                    Items.Dispose();
                    Items = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
