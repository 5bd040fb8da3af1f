/*
 * Keeps named parameters of an object. AdvObjectParameter carries one value with its type, and its
 * two ids are JsonIgnore so they never reach JSON output. AdvObjectParameters stores them in a
 * dictionary keyed by ParameterName, ignoring case, and ToData turns them into a row table for
 * callers. Both Add overloads that take an object, and Join, keep the first parameter stored under
 * a name. Add by name and value, and the copy constructor, throw on a duplicate name instead.
 */
using System.Text.Json.Serialization;
using System.Collections.Generic;
using System.Linq;
namespace SmartFramework.Sys.Common.AdvObject
{
    /// <summary>
    /// A named, typed parameter of an object.
    /// </summary>
    public class AdvObjectParameter : Disposable
    {
        #region Field

        [JsonIgnore]
        public int ObjectParameterId { get; set; }

        [JsonIgnore]
        public int ObjectId { get; set; }

        /// <summary>
        /// Rule defaults to 0, while the string properties have no default and stay null until they
        /// are set, copied or loaded.
        /// </summary>
        [Equal]
        public int Rule { get; set; } = 0;

        [Equal]
        public string ParameterCode { get; set; }

        [Equal]
        public string ParameterName { get; set; }

        [Equal]
        public string ParameterValue { get; set; }

        [Equal]
        public FieldType ParameterType { get; set; }

        #endregion Field

        #region New/Free

        /// <summary>
        /// Only the name, value and type are set here. ObjectParameterId, ObjectId, Rule and
        /// ParameterCode keep their defaults.
        /// </summary>
        public AdvObjectParameter(string name, string value, FieldType fieldType)
        {
            ParameterName = name;
            ParameterValue = value;
            ParameterType = fieldType;
        }

        /// <summary>
        /// A null Base leaves every property at its default instead of throwing.
        /// </summary>
        public AdvObjectParameter(AdvObjectParameter Base)
        {
            if (Base != null)
            {
                Copy(Base);
            }
        }

        /// <summary>
        /// Fills the properties from the list through Load. A null list gives a parameter with a
        /// null name, which the collection cannot use as a key.
        /// </summary>
        public AdvObjectParameter(JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
            }
        }

        #endregion New/Free

        #region String

        public override string ToString()
        {
            // Returns null when no name was set.
            return ParameterName;
        }

        #endregion String

        #region Data

        public override AdvDataRow ToData(int Index)
        {
            return new AdvDataRow(this, Index);
        }

        #endregion Data

        #region Dispose

        /// <summary>
        /// Holds no disposable members, so only the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            // The base call runs on every Dispose call, including repeated ones after the flag is
            // already set.
            base.Dispose(true);
        }

        #endregion Dispose
    }

    /// <summary>
    /// Parameters keyed by name, ignoring case.
    /// </summary>
    public class AdvObjectParameters : Disposable
    {
        #region Field

        /// <summary>
        /// Keys ignore case, so adding "Width" after "width" finds the existing entry. A null
        /// ParameterName cannot be used as a key, and the dictionary throws ArgumentNullException.
        /// </summary>
        private Dictionary<string, AdvObjectParameter> Items = new(StringComparer.OrdinalIgnoreCase);

        #endregion Field

        #region New/Free

        public AdvObjectParameters()
        {
        }

        /// <summary>
        /// The source's parameter instances are shared, not copied, and a duplicate name in the
        /// source throws.
        /// </summary>
        public AdvObjectParameters(AdvObjectParameters Base)
        {
            if (Base != null && Base.Count > 0)
            {
                foreach (AdvObjectParameter AdvObjectParameter in Base)
                {
                    Items.Add(AdvObjectParameter.ParameterName, AdvObjectParameter);
                }
            }
        }

        #endregion New/Free

        #region Data

        /// <summary>
        /// Reports 0 after Dispose has set Items to null.
        /// </summary>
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

        public AdvObjectParameter this[string name]
        {
            get
            {
                // Lower-casing is redundant with the case-insensitive comparer but harmless. A
                // null name throws here.
                name = name.ToLower();
                if (Items.ContainsKey(name))
                {
                    return Items[name.ToLower()];
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Values come in the dictionary's own order, which ToData also uses for row indexes. After
        /// Dispose the enumeration is empty.
        /// </summary>
        public IEnumerator<AdvObjectParameter> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.Values.GetEnumerator();
            }

            return Enumerable.Empty<AdvObjectParameter>().GetEnumerator();
        }

        /// <summary>
        /// Returns the argument even when a parameter of that name already exists, so the returned
        /// object may not be the stored one.
        /// </summary>
        public AdvObjectParameter Add(AdvObjectParameter Base)
        {
            if (Base != null)
            {
                // A parameter whose ParameterName is null makes ContainsKey throw
                // ArgumentNullException.
                if (!Items.ContainsKey(Base.ParameterName))
                {
                    Items.Add(Base.ParameterName, Base);
                }
                return Base;
            }
            else
                return null;
        }

        /// <summary>
        /// Same as Add but returns nothing; an existing parameter of the same name is kept.
        /// </summary>
        public void Join(AdvObjectParameter Base)
        {
            if (Base != null)
            {
                if (!Items.ContainsKey(Base.ParameterName))
                {
                    Items.Add(Base.ParameterName, Base);
                }
            }
        }

        /// <summary>
        /// Unlike the other overloads, a duplicate name throws ArgumentException from the
        /// dictionary.
        /// </summary>
        public AdvObjectParameter Add(string Name, string Value, FieldType FieldType)
        {
            AdvObjectParameter Base = new(Name, Value, FieldType);
            Items.Add(Base.ParameterName, Base);
            return Base;
        }

        /// <summary>
        /// Each parameter becomes one row indexed in enumeration order. For example, three
        /// parameters give rows 0, 1 and 2. An exception is logged and stored in SqlResult as
        /// ErrorProgram with -1, not thrown, so callers must check SqlResult.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new();
            try
            {
                if (Items != null && Items.Count > 0)
                {
                    int Index = 0;
                    foreach (AdvObjectParameter ObjectParameter in Items.Values)
                    {
                        Data.Table.Add(ObjectParameter.ToData(Index++));
                    }
                }
                // Zero parameters still report Success, with an empty table.
                Data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception ex)
            {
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
                        // Clear drops the entries without disposing the parameters. The copy
                        // constructor shares instances between collections, so disposing them here
                        // would affect the other collection.
                        Items.Clear();
                    }
                    // After this, Count returns 0 and enumeration yields nothing. Lookups and adds
                    // are not guarded against the null field.
                    Items = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion Dispose
    }
}
