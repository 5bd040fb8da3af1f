/*
 * Keeps a program's parameters keyed by parameter name, compared without regard to case, and turns
 * them into rows of an AdvData table. Parameters are added as copies or built from a name, value
 * and type. The copy constructor instead takes over the same instances held by another set. A
 * missing name gives null from the indexer and true from IsNull.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

namespace SmartFramework.Net.SmartPlatform
{
    public class ProgramParameters : BaseParameters
    {
        private DisposableDictionary<string, ProgramParameter> Items = new DisposableDictionary<string, ProgramParameter>(StringComparer.OrdinalIgnoreCase);

        public ProgramParameters() { }

        /// <summary>
        /// Adds the objects enumerated from Base rather than copies of them, so both sets share the
        /// same parameter instances.
        /// </summary>
        public ProgramParameters(ProgramParameters Base)
        {
            if (Base != null)
                if (Base.Count > 0)
                    foreach (ProgramParameter item in Base)
                        Items.Add(item.ParameterName, item);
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
        public ProgramParameter this[string name]
        {
            get
            {
                // Lowercasing does not change which entry matches, because the dictionary already
                // ignores case, but a null name throws NullReferenceException here.
                name = name.ToLower();
                return Items.ContainsKey(name) ? Items[name.ToLower()] : null;
            }
        }

        public bool IsNull(string Name)
        {
            // A null or empty name returns true before the indexer runs, so ToLower is never
            // called on null. For example, IsNull("") is true, and IsNull("Mode") is false when
            // "mode" is stored.
            return string.IsNullOrEmpty(Name) || this[Name] == null;
        }

        public override IEnumerator<BaseParameter> GetEnumerator()
        {
            if (Items != null)
                return Items.Values.GetEnumerator();
            else
                return Enumerable.Empty<BaseParameter>().GetEnumerator();
        }
        public ProgramParameter Add(ProgramParameter Base)
        {
            if (Base != null)
            {
                // The stored entry is a copy of Base. When the name already exists nothing is
                // stored, yet the new copy is still returned.
                ProgramParameter item = new ProgramParameter(Base);
                if (!Items.ContainsKey(item.ParameterName))
                    Items.Add(item.ParameterName, item);
                return item;
            }
            return null;
        }
        public ProgramParameter Add(string Name, string Value, FieldType FieldType)
        {
            // Unlike the other Add, this one does not check whether the name is already present.
            ProgramParameter item = new ProgramParameter(Name, Value, FieldType);
            Items.Add(item.ParameterName, item);
            return item;
        }
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData data = new AdvData();
            try
            {
                if (Items != null)
                    if (Items.Count > 0)
                    {
                        // Rows are numbered from 0 and an empty set still reports Success. An
                        // exception is logged and turns the result into Unsuccess with -1 and its
                        // message.
                        int index = 0;
                        foreach (ProgramParameter parameter in Items.Values)
                            data.Table.Add(parameter.ToData(index++));
                    }
                data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception e)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData), e.Message);
                data.SqlResult = new SqlResult(ResultType.Unsuccess, -1, e.Message);
            }
            return data;

        }
        public void Clear()
        {
            if (Items != null)
                Items.Clear();
        }
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                    {
                        Items.Clear();
                    }
                    Items = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
