using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace SmartFramework.Net.SmartPlatform
{
    /// <summary>
    /// This class defines a collection of ProgramModelItem class.
    /// It manages a collection of ProgramModelItems contexts.
    /// It is extended from BaseModelItems class.
    /// </summary>
    public class ProgramModelItems : BaseModelItems
    {
        /// <summary>
        /// ProgramModelItems keeps the value of Items.Count.
        /// </summary>
		[JsonIgnore]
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

        /// <summary>
        /// Gets a ProgramModelItem object located at the index in the collection.
        /// </summary>
        /// <param name="Name">The index of the item.</param>
        /// <returns>A ProgramModelItem object.</returns>

        public override BaseModelItem this[string Name] => Items != null ? Items.ContainsKey(Name) ? Items[Name] : null : null;

        /// <summary>
        /// ProgramModelItems keeps the value of Items.
        /// </summary>

        public DisposableDictionary<string, ProgramModelItem> Items = new DisposableDictionary<string, ProgramModelItem>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Initializes an instance of ProgramModelItems class.
        /// </summary>

        public ProgramModelItems()
        {
        }

        /// <summary>
        /// Creates an instance of ProgramModelItem class from the specified item and appends it to the collection.
        /// </summary>
        /// <param name="Base">The item to copy.</param>

        public override BaseModelItem Add(BaseModelItem Base)
        {
            // Returns null both for a null item and for a duplicate name, so callers cannot tell
            // the two apart.
            if (Base != null)
                if (!Items.ContainsKey(Base.ItemName))
                {
                    ProgramModelItem item = new ProgramModelItem(Base);
                    Items.Add(Base.ItemName, item);
                    return item;
                }
            return null;
        }
        public void Add(ProgramModelItem Base)
        {
            if (Base != null)
                if (Items != null)
                    if (!Items.ContainsKey(Base.ItemName))
                        Items.Add(Base.ItemName, Base);
        }
        /// <summary>
        /// The given key is used instead of the item's own name, which lets callers store index and
        /// trigger keys in lower case.
        /// </summary>
        public void Add(string itemName, ProgramModelItem Base)
        {
	        if (Base != null)
		        if (Items != null)
			        if (!Items.ContainsKey(itemName))
				        Items.Add(itemName, Base);
        }
        public bool ContainsKey(string name)
        {
            return Items != null && Items.ContainsKey(name);
        }

        public override IEnumerator<BaseModelItem> GetEnumerator()
        {
            if (Items != null)
                return Items.Values.GetEnumerator();
            else
                return Enumerable.Empty<BaseModelItem>().GetEnumerator();
        }

        public override void Clear()
        {
	        // Clear keeps the dictionary and only empties it.
	        if (Items != null)
                Items.Clear();
	        else
		        Items = null;
        }

        public override AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData data = new AdvData();
            try
            {
                int index = 0;
                // Rows are numbered from 0 in dictionary order, so the row order follows the
                // insertion order of this collection.
                foreach (ProgramModelItem item in Items.Values)
                    data.Table.Add(item.ToData(index++));
                data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception e)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData), e.Message);
                data.SqlResult = new SqlResult(ResultType.Unsuccess, -1, e.Message);
            }
            return data;
        }

        public override void Remove(string ItemName)
        {
            if (Items != null)
                if (Items.ContainsKey(ItemName))
                    Items.Remove(ItemName);
        }
        public override bool End(BaseModelItem Item)
        {
            // Compares names ignoring case; Last throws when the collection is empty.
            return Items != null ? Items.Values.Last().ItemName.Equals(Item.ItemName, StringComparison.OrdinalIgnoreCase) : false;
        }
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
                }
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
