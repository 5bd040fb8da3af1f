/*
 * Models a named option of an object and a case-insensitive collection of such options. An option
 * is filled from JSON, copied from another option, or built from raw ids. Its child items come
 * from JSON or from the database through LoadItems, and ToJson writes them back in the same
 * "Items"/"RuleCode" shape that the JSON constructor reads. The collection keys options by
 * OptionName, keeps the first on Add, swaps on AddReplace, and turns its options into data rows.
 */
using System.Text.Json.Serialization;
using System.Collections.Generic;
using System.Linq;
namespace SmartFramework.Sys.Common.AdvObject
{
    public class AdvObjectOption : Disposable
    {
        #region Field

        [JsonIgnore]
        public int ObjectOptionId { get; set; }

        [JsonIgnore]
        public int ObjectId { get; set; }

        [JsonIgnore]
        public int ObjectDetailId { get; set; }

        [Equal]
        public string OptionName { get; set; } = string.Empty;

        /// <summary>
        /// Rule id, where 0 means none: ToJson writes a RuleCode only when this is above 0, and the
        /// JSON constructor sets it only when RuleCode is present.
        /// </summary>
        [Equal]
        public int OptionRule { get; set; } = 0;

        [Equal]
        public string OptionCode { get; set; }

        [Equal]
        public object OptionValue { get; set; }

        [Equal]
        public string OptionNote { get; set; }

        [Equal]
        public bool OptionDebug { get; set; } = false;

        [Equal]
        public bool OptionLog { get; set; } = false;

        [Equal]
        public bool OptionSecure { get; set; } = false;

        [Equal]
        public ObjectOptionType OptionType { get; set; } = ObjectOptionType.Event;

        [Equal]
        public ObjectOptionStructure OptionStructure { get; set; }

        /// <summary>
        /// Child items; stays null until the JSON constructor finds items, the copy constructor
        /// copies them, or LoadItems finds rows.
        /// </summary>
        [LoadIgnore]
        [JsonIgnore]
        public AdvObjectOptionItems Items { get; set; }

        [LoadIgnore]
        [JsonIgnore]
        public UltraItems UltraItems { get; set; }

        [LoadIgnore]
        [JsonIgnore]
        public global::Sync Sync { get; set; }

        #endregion Field

        #region New/Free

        public AdvObjectOption()
        {
        }

        public AdvObjectOption(AdvUser User, RunOption RunOption, JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
                // The rule arrives as a code and is turned into its id; with no RuleCode,
                // OptionRule keeps whatever it already held.
                if (Base["RuleCode"] != null)
                    OptionRule = ObjectRuleHandler.GetByCode(User, RunOption, Base["RuleCode"].ToString());
                if (!Base.IsNull("Items"))
                {
                    JsonItem Item = Base["Items"];
                    if (Item.Items != null)
                    {
                        // Created only once an Items entry with a child list is found; array
                        // entries whose own Items are null are skipped, so a flat value in the
                        // array adds nothing.
                        Items ??= new();
                        foreach (JsonItem JsonItem in Item.Items)
                        {
                            if (JsonItem.Items != null)
                            {
                                Items.Add(new AdvObjectOptionItem(User, RunOption, JsonItem.Items));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy handles the other properties; Items and UltraItems get new collection objects built
        /// from the source's instead of sharing the source's instances.
        /// </summary>
        public AdvObjectOption(AdvObjectOption Base)
        {
            if (Base != null)
            {
                Copy(Base);
                if (Base.Items != null)
                {
                    Items = new AdvObjectOptionItems(Base.Items);
                }
                if (Base.UltraItems != null)
                {
                    UltraItems = new UltraItems(Base.UltraItems);
                }
            }
        }

        /// <summary>
        /// Builds an option from raw ids and ints without any lookup; Items stays null.
        /// </summary>
        public AdvObjectOption(int Id, string Name, object Value, int Type, int Structure, int ObjectId)
        {
            ObjectOptionId = Id;
            this.ObjectId = ObjectId;
            OptionName = Name;
            OptionValue = Value;
            // Code.ToEnum gets Option and Script as its second argument, and the assignment
            // replaces the Event initializer default of OptionType.
            OptionType = Code.ToEnum<ObjectOptionType>(Type, ObjectOptionType.Option);
            OptionStructure = Code.ToEnum<ObjectOptionStructure>(Structure, ObjectOptionStructure.Script);
        }

        #endregion New/Free

        #region Data

        /// <summary>
        /// Replaces Items with the option's stored items, looked up by ObjectOptionId, and returns
        /// true; with no rows it returns false and leaves Items as it was.
        /// </summary>
        public bool LoadItems(AdvUser User, RunOption RunOption)
        {
            using (AdvData Data = ObjectOptionItemHandler.Loads(User, RunOption, ObjectOptionId))
            {
                if (!Data.Empty())
                {
                    Items = new();
                    while (Data.Read())
                    {
                        // Each item's events are fetched right after it is added, using the id
                        // read from its row.
                        AdvObjectOptionItem OptionItem = Items.Add(new AdvObjectOptionItem(User, RunOption, Data.RowToDetail()));
                        OptionItem.Events = ObjectOptionEventHandler.Opens(User, RunOption, OptionItem.ObjectOptionItemId);
                    }
                    // Runs once, after all rows are in, so it works on the complete set.
                    Items.ToTree();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Serializes the option, turning OptionRule back into a RuleCode and each item into an
        /// object in an Items array. If any item fails, the whole result is null and Message is the
        /// one that item's conversion returned; otherwise Message is Success.
        /// </summary>
        public Json ToJson(AdvUser User, RunOption RunOption, ObjectItemType ItemType, out ActionMessage Message)
        {
            Json JsData = new(this);
            if (OptionRule > 0)
            {
                JsData.Add("RuleCode", ObjectRuleHandler.GetCode(User, RunOption, OptionRule));
            }

            if (Items != null && Items.Count > 0)
            {
                JsonItem itemJson = JsData.Add("Items");
                itemJson.Type = DataType.Array;
                itemJson.Items = new JsonArray();

                foreach (ObjectItem ObjectItem in Items)
                {
                    Json JsItem = ObjectItemHandler.ToJson(User, RunOption, ObjectItem, ObjectItemType.Option, "Item", out Message);
                    if (JsItem != null)
                    {
                        JsonItem jsonItem = itemJson.Items.Append("", null);
                        jsonItem.Type = DataType.Object;
                        jsonItem.Items = JsItem.ToArray();
                    }
                    else
                    {
                        // Stops at the first failure; items already appended are dropped along
                        // with JsData.
                        return null;
                    }
                }
            }
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return JsData;
        }

        public override AdvDataRow ToData(int Index)
        {
            return new AdvDataRow(this, Index);
        }

        #endregion Data

        #region String

        public override string ToString()
        {
            if (OptionValue != null)
            {
                return OptionValue.ToString();
            }
            return string.Empty;
        }

        #endregion String

        #region Dispose

        /// <summary>
        /// Releases both child collections and nulls them, and the disposed flag keeps this block
        /// to a single run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                    {
                        Items.Dispose();
                        Items = null;
                    }
                    if (UltraItems != null)
                    {
                        UltraItems.Dispose();
                        UltraItems = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion Dispose
    }

    public class AdvObjectOptions : Disposable, ICompare<AdvObjectOptions>
    {
        #region Field

        /// <summary>
        /// Keys are option names compared with OrdinalIgnoreCase, so "Color" and "color" are one
        /// option. Dispose sets this to null, and the read members below check for that.
        /// </summary>
        private DisposableDictionary<string, AdvObjectOption> Items = new DisposableDictionary<string, AdvObjectOption>(StringComparer.OrdinalIgnoreCase);

        #endregion Field

        #region New/Free

        public AdvObjectOptions()
        {
        }

        /// <summary>
        /// Copies each option through the copy constructor; the source uses the same key comparer,
        /// so no names collide and every source option arrives.
        /// </summary>
        public AdvObjectOptions(AdvObjectOptions Base)
        {
            if (Base != null && Base.Count > 0)
            {
                foreach (AdvObjectOption AdvObjectOption in Base)
                {
                    Add(new AdvObjectOption(AdvObjectOption));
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
        /// Lookup by name is case-insensitive; a missing name or a disposed collection gives null
        /// instead of throwing.
        /// </summary>
        public AdvObjectOption this[string name]
        {
            get
            {
                if (Items != null && Items.ContainsKey(name))
                {
                    return Items[name];
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Uses the enum member's name as the key, so an option named after an ObjectEvent member
        /// is found whatever its case.
        /// </summary>
        public AdvObjectOption this[ObjectEvent Event]
        {
            get
            {
                if (Items != null && Items.ContainsKey(Event.ToString()))
                {
                    return Items[Event.ToString()];
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Yields options in the dictionary's own order; after Dispose it yields nothing.
        /// </summary>
        public IEnumerator<AdvObjectOption> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.Values.GetEnumerator();
            }

            return Enumerable.Empty<AdvObjectOption>().GetEnumerator();
        }

        public bool Contains(string name)
        {
            if (Items != null)
            {
                return Items.ContainsKey(name);
            }
            return false;
        }

        /// <summary>
        /// Keeps the first option of a name. If one exists, that one is returned and Base is not
        /// stored, so the caller still holds the only reference to Base.
        /// </summary>
        public AdvObjectOption Add(AdvObjectOption Base)
        {
            if (!Items.ContainsKey(Base.OptionName))
            {
                Items.Add(Base.OptionName, Base);
                return Base;
            }
            else
                return Items[Base.OptionName];
        }

        /// <summary>
        /// Follows the same first-wins rule; when the name exists, Value and the other arguments
        /// are ignored.
        /// </summary>
        public AdvObjectOption Add(string Name, string Value, int Id = 0, int Type = 0, int Structure = 0, int ObjectId = 0)
        {
            if (!Items.ContainsKey(Name))
            {
                AdvObjectOption Base = new(Id, Name, Value, Type, Structure, ObjectId);
                Items.Add(Name, Base);
                return Base;
            }
            else
                return Items[Name];
        }

        /// <summary>
        /// Last-wins counterpart of Add: any option with this name is taken out, and a new one
        /// built from the arguments takes its place.
        /// </summary>
        public AdvObjectOption AddReplace(string Name, string Value, int Id = 0, int Type = 0, int Structure = 0, int ObjectId = 0)
        {
            if (Items.ContainsKey(Name))
            {
                Items.Remove(Name);
            }
            AdvObjectOption Base = new(Id, Name, Value, Type, Structure, ObjectId);
            Items.Add(Name, Base);
            return Base;
        }

        /// <summary>
        /// Stores Base under its OptionName, dropping any option already held under that name in
        /// any case.
        /// </summary>
        public AdvObjectOption AddReplace(AdvObjectOption Base)
        {
            if (Items.ContainsKey(Base.OptionName))
            {
                Items.Remove(Base.OptionName);
            }
            Items.Add(Base.OptionName, Base);
            return Base;
        }

        public JsonList ToDetailList(AdvUser User, RunOption RunOption, AdvObjectItem ObjectItem)
        {
            return ObjectItemHandler.ToJson(User, RunOption, ObjectItem, ObjectItemType.Option, "Item", "ObjectOptionItemId", "ObjectOptionId");
        }

        /// <summary>
        /// Turns each option into a row, with Index counting from 0 in enumeration order. On an
        /// exception the error is logged, SqlResult becomes ErrorProgram with -1, and Data still
        /// comes back holding any rows added before the failure, so callers must check SqlResult.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new();
            try
            {
                if (Items != null && Items.Count > 0)
                {
                    int Index = 0;
                    foreach (AdvObjectOption ObjectOption in Items.Values)
                    {
                        Data.Table.Add(ObjectOption.ToData(Index++));
                    }
                }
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
                        Items.Dispose();
                    }
                    Items = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion Dispose

        #region Function

        /// <summary>
        /// Returns an AdvCompare rather than a bool, so this is the ICompare member and not an
        /// override of object.Equals.
        /// </summary>
        public AdvCompare Equals(AdvObjectOptions Other)
        {
            return new AdvCompare(this, Other);
        }

        #endregion Function
    }
}
