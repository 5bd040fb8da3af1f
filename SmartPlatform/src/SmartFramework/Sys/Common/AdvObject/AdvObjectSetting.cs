/*
 * Models an object's settings as single records and as an ordered collection, and converts both to
 * export forms. A setting is filled in one of three ways: by copying another setting, by loading a
 * JsonList, or by parsing raw strings. GetDetailList, ToJson and ToData turn a setting back into
 * JSON or a data row. AdvObjectSettings owns a DisposableList of settings, looks them up by
 * position or by name, and builds an AdvData table by calling each setting's ToData with a running
 * index. Once the collection is disposed its list is null. After that, Count reads 0 and
 * enumeration is empty, while Add and the name lookup throw.
 */
using System.Collections.Generic;
using System.Linq;
namespace SmartFramework.Sys.Common.AdvObject
{
    /// <summary>
    /// A titled setting value of an object. String fields default to empty so exported lists never
    /// contain nulls.
    /// </summary>
    public class AdvObjectSetting : Disposable
    {
        #region Field

        public int ObjectSettingId { get; set; }

        public int ObjectId { get; set; }

        public string SettingCode { get; set; } = "";

        public string SettingName { get; set; } = "";

        public string SettingTitle { get; set; } = "";

        public string SettingValue { get; set; } = "";

        public string SettingNote { get; set; } = "";

        public int SettingType { get; set; }

        public bool SettingDefault { get; set; }

        public int SettingRule { get; set; }

        #endregion Field

        #region New/Free

        /// <summary>
        /// A null Base leaves every field at its initial value: ids and numbers are 0, strings are
        /// empty and SettingDefault is false.
        /// </summary>
        public AdvObjectSetting(AdvObjectSetting Base)
        {
            if (Base != null)
            {
                Copy(Base);
            }
        }

        /// <summary>
        /// A null list gives the same initial values as a null Base in the copy constructor;
        /// otherwise Load is handed the list.
        /// </summary>
        public AdvObjectSetting(JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
            }
        }

        /// <summary>
        /// Builds a setting from raw text. Numbers that do not parse leave the field at 0 instead
        /// of failing, e.g. Type "abc" gives SettingType 0.
        /// </summary>
        public AdvObjectSetting(string Id, string ObjectId, string Type, string Name, string Title, string Value, string Note, string Default, string Rule)
        {
            if (int.TryParse(Id, out int IntId))
            {
                ObjectSettingId = IntId;
            }
            if (int.TryParse(ObjectId, out int IntObjectId))
            {
                this.ObjectId = IntObjectId;
            }
            if (int.TryParse(Type, out int IntType))
            {
                SettingType = IntType;
            }
            if (int.TryParse(Rule, out int IntRule))
            {
                SettingRule = IntRule;
            }
            // SettingCode is not among the arguments, so it keeps its empty default here.
            SettingName = Name;
            SettingTitle = Title;
            SettingValue = Value;
            SettingNote = Note;
            SettingDefault = Code.CheckBoolean(Default);
        }

        #endregion New/Free

        #region Data

        /// <summary>
        /// Id 0 is written as an empty string, marking a setting that has not been saved yet.
        /// </summary>
        public static JsonList GetDetailList(AdvObjectSetting ObjectSettings)
        {
            // ObjectSettingId, ObjectId and SettingType are written as strings, while
            // SettingDefault and SettingRule keep their bool and int types. A null argument throws
            // as soon as its fields are read.
            JsonArray array = new()
            {
                { "ObjectSettingId", ObjectSettings.ObjectSettingId == 0 ? "" : ObjectSettings.ObjectSettingId.ToString() },
                { "ObjectId", ObjectSettings.ObjectId.ToString() },
                { "SettingType", ObjectSettings.SettingType.ToString() },
                { "SettingCode", ObjectSettings.SettingCode },
                { "SettingName", ObjectSettings.SettingName },
                { "SettingTitle", ObjectSettings.SettingTitle },
                { "SettingValue", ObjectSettings.SettingValue },
                { "SettingNote", ObjectSettings.SettingNote },
                { "SettingDefault", ObjectSettings.SettingDefault },
                { "SettingRule", ObjectSettings.SettingRule }
            };
            return array;
        }

        public override Json ToJson()
        {
            return new Json(this);
        }

        public override AdvDataRow ToData(int Index)
        {
            return new AdvDataRow(this, Index);
        }

        #endregion Data

        #region Dispose

        /// <summary>
        /// A setting has no list to release, so it only marks itself disposed. True is passed to
        /// the base however it was called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion Dispose
    }

    /// <summary>
    /// Settings kept in insertion order. Duplicate names are allowed; the name lookup returns the
    /// first match.
    /// </summary>
    public class AdvObjectSettings : Disposable
    {
        #region Field

        /// <summary>
        /// Created with the instance and set to null by Dispose. The null checks in Count,
        /// GetEnumerator and ToData therefore guard the disposed state.
        /// </summary>
        private DisposableList<AdvObjectSetting> Items = new DisposableList<AdvObjectSetting>();

        #endregion Field

        #region New/Free

        public AdvObjectSettings()
        {
        }

        /// <summary>
        /// The source's setting instances are added, not copied, so both lists hold the same
        /// objects and disposing either list disposes them.
        /// </summary>
        public AdvObjectSettings(AdvObjectSettings Base)
        {
            if (Base != null && Base.Count > 0)
            {
                foreach (AdvObjectSetting AdvObjectSetting in Base)
                {
                    Items.Add(AdvObjectSetting);
                }
            }
        }

        #endregion New/Free

        #region Data

        public int Count
        {
            get
            {
                if (Items != null)
                {
                    return Items.Count;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// A negative index is not caught by this check and throws from the list. An index past the
        /// end returns null on read and is ignored on write.
        /// </summary>
        public AdvObjectSetting this[int index]
        {
            get
            {
                // After disposal Count is 0, so every non-negative index reads null and every
                // write is dropped.
                if (index < Count)
                {
                    return Items[index];
                }
                else
                    return null;
            }
            set
            {
                if (index < Count)
                {
                    Items[index] = value;
                }
            }
        }

        public AdvObjectSetting this[string name]
        {
            get
            {
                // The match is ordinal and case-insensitive, so "color" finds a setting named
                // "Color". Null entries and null names are skipped, and a null name argument
                // matches nothing.
                return Items.Find(x => x != null && x.SettingName != null && String.Equals(x.SettingName, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// The copy constructor's foreach runs through this method. A disposed source yields no
        /// items instead of throwing.
        /// </summary>
        public IEnumerator<AdvObjectSetting> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.GetEnumerator();
            }

            return Enumerable.Empty<AdvObjectSetting>().GetEnumerator();
        }

        public AdvObjectSetting Add(AdvObjectSetting Base)
        {
            // A null setting is stored as is. The name lookup skips it, but ToData later fails on
            // it and reports ErrorProgram.
            Items.Add(Base);
            return Base;
        }

        public AdvObjectSetting Add(string Id, string ObjectId, string Type, string Name, string Title, string Value, string Note, string Default, string Rule)
        {
            // Parsing follows the raw-text constructor, so unparsable numbers become 0. The new
            // instance is then owned by this list.
            AdvObjectSetting Base = new(Id, ObjectId, Type, Name, Title, Value, Note, Default, Rule);
            Items.Add(Base);
            return Base;
        }

        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new();
            try
            {
                // An empty or disposed collection still reports Success, with an empty table.
                if (Items != null && Items.Count > 0)
                {
                    int Index = 0;
                    foreach (AdvObjectSetting ObjectSetting in Items)
                    {
                        // Index is post-incremented, so three settings give rows with indexes 0, 1
                        // and 2.
                        Data.Table.Add(ObjectSetting.ToData(Index++));
                    }
                }
                Data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the table; only SqlResult is replaced,
                // with ErrorProgram and code -1.
                Application.Savelog(User, RunOption, LogType.Program, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData), ex.Message);
                Data.SqlResult = new SqlResult(ResultType.ErrorProgram, -1, ex.Message);
            }
            return Data;
        }

        #endregion Data

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                    {
                        Items.Dispose();
                        // Nulling the list makes later Count and enumeration calls behave as if
                        // the collection were empty, and a second Dispose call skips this block.
                        Items = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion Dispose
    }
}
