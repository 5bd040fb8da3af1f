using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SmartFramework.Net.SmartPlatform
{
	/// <summary>
	/// This class defines a Model record used for maintaining a Program's layout defintion.
	/// It is extended from BaseModel class.
	/// </summary>

	public class ProgramModel : BaseModel
    {
        /// <summary>
        /// ProgramModel keeps the value of LayoutModel.ProgramModelId.
        /// </summary>

        [JsonIgnore]
		public int ProgramModelId { get; set; }

		/// <summary>
		/// ProgramModel keeps the value of LayoutModel.ProgramId.
		/// </summary>

		public int ProgramId { get; set; }

		/// <summary>
		/// ProgramModel keeps the value of LayoutModel.ModelTop.
		/// </summary>

		public int ModelTop { get; set; }

		/// <summary>
		/// ProgramModel keeps the value of LayoutModel.ModelLeft.
		/// </summary>

		public int ModelLeft { get; set; }

        /// <summary>
        /// ProgramModel keeps the value of Items.Count.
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
        /// ProgramModel keeps the value of LayoutModel.ProgramModelItems.
        /// </summary>

        public ProgramModelItems Items { get; set; } = new ProgramModelItems();

        /// <summary>
        /// Gets or seets value of Indexes in the Program Model.
        /// </summary>
        public ProgramModelItems Indexes { get; set; }

        /// <summary>
        /// Gets or seets value of Triggers in the Program Model.
        /// </summary>
        public ProgramModelItems Triggers { get; set; }

        /// <summary>
        /// Initializes an instance of ProgramModel class.
        /// </summary>

        public ProgramModel()
        {
        }

        /// <summary>
        /// Initializes an instance of ProgramModel class.
        /// </summary>
        /// <param name="Id">The initial value for ProgramModelId.</param>
        /// <param name="ModelName">The initial value for LayoutModel.ModelName.</param>

        public ProgramModel(int Id, string ModelName)
        {
            ProgramModelId = Id;
            this.ModelName = ModelName;
        }

        /// <summary>
        /// Initializes an instance of ProgramModel class.
        /// It loads values from a JsonList instance.
        /// </summary>
        public ProgramModel(JsonList Base)
        {
            // A null source leaves an empty model with an empty Items collection, while Indexes
            // and Triggers stay null.
            if (Base != null)
            {
                // Load fills the scalar model fields first, and the three arrays are read
                // afterwards into their own collections.
                Load(Base);
                if (!Base.IsNull("Items"))
                    if (Base["Items"].Items != null)
                        foreach (JsonItem item in Base["Items"].Items)
                        {
                            // Array entries that are not JSON objects have no Items and are
                            // skipped rather than failing the whole load.
                            if (item.Items != null)
                                Add(new ProgramModelItem(item.Items));
                        }
                if (!Base.IsNull("Indexes"))
                    if (Base["Indexes"].Items != null)
                        foreach (JsonItem item in Base["Indexes"].Items)
                        {
                            if (item.Items != null)
                                AddIndex(new ProgramModelItem(item.Items));
                        }
                if (!Base.IsNull("Triggers"))
                    if (Base["Triggers"].Items != null)
                        foreach (JsonItem item in Base["Triggers"].Items)
                        {
                            if (item.Items != null)
                                AddTrigger(new ProgramModelItem(item.Items));
                        }
            }
                
        }

        /// <summary>
        /// Initializes an instance of ProgramModel class.
        /// It copy values from other BaseModel instance
        /// </summary>

        public ProgramModel(BaseModel Base)
        {
            // Only columns and indexes are copied from the source model; triggers are not, so the
            // new model's Triggers stays null.
            ModelSchema = Base.ModelSchema;
            ModelName = Base.ModelName;
            ModelScript = Base.ModelScript;
            BaseModelItems BaseItems = Base.GetItems();
            if (BaseItems != null)
                if (BaseItems.Count > 0)
                    foreach (BaseModelItem item in BaseItems)
                        Add(new ProgramModelItem(item, DataModelKind.Column));
            BaseModelItems BaseIndexes = Base.GetIndexes();
            if (BaseIndexes != null)
                if (BaseIndexes.Count > 0)
                    foreach (BaseModelItem item in BaseIndexes)
                        AddIndex(new ProgramModelItem(item, DataModelKind.Index));
        }

        /// <summary>
        /// Gets a ProgramModelItem object located at the index in the collection.
        /// </summary>
        /// <param name="Name">The index of the item.</param>
        /// <returns>A ProgramModelItem object.</returns>

        public BaseModelItem this[string Name] => Items.ContainsKey(Name) ? Items[Name] : null;

        /// <summary>
        /// Appends the specified ProgramModelItem instance to the collection of items for this ProgramModel instance.
        /// </summary>
        /// <param name="Base">A ProgramModelItem instance.</param>

        public ProgramModelItem Add(BaseModelItem Base)
        {
            if (Base != null)
            {
                ProgramModelItem item = new ProgramModelItem(Base);
                // Index is the position the item would take, so a duplicate name still gets a
                // number equal to the current count.
                item.Index = Items.Count;
                // A duplicate name keeps the first item, yet the newly built item is still
                // returned to the caller and is not in the collection.
                if (!Items.ContainsKey(Base.ItemName))
                    Items.Add(Base.ItemName, item);
                return item;
            }
            return null;
        }
        internal ProgramModelItem AddIndex(BaseModelItem Base)
        {
            if (Indexes == null)
                Indexes = new ProgramModelItems();
            if (Base != null)
            {
                ProgramModelItem item = new ProgramModelItem(Base);
                // The position comes from the column count, not the index count, so every index
                // added to a model of five columns gets Index 5.
                item.Index = Items.Count;
                // The key is stored in lower case, but the collection compares ignoring case, so
                // the duplicate check matches either way.
                if (!Indexes.ContainsKey(Base.ItemName))
                    Indexes.Add(Base.ItemName.ToLower(), item);
                return item;
            }
            return null;
        }
        internal ProgramModelItem AddTrigger(BaseModelItem Base)
        {
            if (Triggers == null)
                Triggers = new ProgramModelItems();
            if (Base != null)
            {
                ProgramModelItem item = new ProgramModelItem(Base);
                // As with indexes, the position is taken from the column count rather than the
                // trigger count.
                item.Index = Items.Count;
                if (!Triggers.ContainsKey(Base.ItemName))
                    Triggers.Add(Base.ItemName.ToLower(), item);
                return item;
            }
            return null;
        }

        /// <summary>
        /// Creates an instance of ProgramModelItem class from specified parameters and appends it to the collection of ProgramModelItem.
        /// </summary>
        /// <param name="FieldName">The initial value for ModelItem.FieldName.</param>
        /// <param name="FieldType">The initial value for ModelItem.FieldType.</param>
        /// <param name="IsNull">The initial value for ModelItem.IsNull.</param>

        public BaseModelItem Add(string FieldName, FieldType FieldType, bool IsNull)
        {
            // If Items is null, the lookup below throws instead of returning null.
            if (Items != null)
                if (!Items.ContainsKey(FieldName))
                {
                    ProgramModelItem item = new ProgramModelItem(FieldName, FieldType, IsNull);
                    item.Index = Items.Count;
                    Items.Add(FieldName, item);
                    return item;
                }
            // An existing name returns the stored item unchanged; the new type and nullability are
            // ignored.
            return Items[FieldName];
        }

        /// <summary>
        /// Creates an instance of ProgramModelItem class from specified parameters and appends it to the collection of ProgramModelItem.
        /// </summary>
        /// <param name="FieldName">The initial value for ModelItem.FieldName.</param>
        /// <param name="FieldType">The initial value for ModelItem.FieldType.</param>
        /// <param name="ItemLength">The initial value for ModelItem.FieldSiz.</param>
        /// <param name="IsNull">The initial value for ModelItem.IsNull.</param>

        public BaseModelItem Add(string FieldName, FieldType FieldType, int ItemLength, bool IsNull)
        {
            if (Items != null)
                if (!Items.ContainsKey(FieldName))
                {
                    ProgramModelItem item = new ProgramModelItem(FieldName, FieldType, IsNull);
                    item.ItemLength = ItemLength;
                    item.Index = Items.Count;
                    Items.Add(FieldName, item);
                    return item;
                }
            // An existing name returns the stored item unchanged, so ItemLength is not updated
            // either.
            return Items[FieldName];
        }

        /// <summary>
        /// Converts the value of current ProgramModel object to AdvData object.
        /// </summary>
        /// <returns>A data instance of AdvData.</returns>

        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            return Items.ToData(User, RunOption);
        }

        /// <summary>
        /// Converts the value of current ProgramModel object to Json object.
        /// </summary>
        /// <returns>A data instance of Json.</returns>
        public Json SaveToJson()
        {
	        // The output has four members in this order: Model with the scalar fields, then Items,
	        // Indexes and Triggers as arrays of objects.
	        Json json = new Json();
	        JsonItem model = json.Add("Model", "");
	        model.Type = DataType.List;
	        model.Items = ToJson().ToArray();
			JsonItem jsonItems = json.Add("Items", "");
			jsonItems.Type = DataType.Array;
			jsonItems.Items = new JsonArray();
	        foreach (ProgramModelItem source in Items)
	        {
		        JsonItem item = jsonItems.Items.Add("", source.ToJson());
		        item.Type = DataType.List;
	        }
			JsonItem jsonIndexes = json.Add("Indexes", "");
			jsonIndexes.Type = DataType.Array;
			jsonIndexes.Items = new JsonArray();
	        // Indexes and Triggers are always written, as empty arrays when null, so the loading
	        // constructor reads them back as empty.
	        if (Indexes != null)
	        {
		        foreach (ProgramModelItem index in Indexes)
		        {
			        JsonItem item = jsonIndexes.Items.Add("", index.ToJson());
			        item.Type = DataType.List;
		        }
			}
			JsonItem jsonTriggers = json.Add("Triggers", "");
			jsonTriggers.Type = DataType.Array;
			jsonTriggers.Items = new JsonArray();
	        if (Triggers != null)
	        {
		        foreach (ProgramModelItem trigger in Triggers)
		        {
			        JsonItem item = jsonTriggers.Items.Add("", trigger.ToJson());
			        item.Type = DataType.List;
		        }
	        }
			return json;
        }
		public override Json ToJson()
        {
            return new Json(this);
        }

        /// <summary>
        /// Represents a ProgramModel class with type of string.
        /// </summary>
        /// <returns>The name of ProgramModel class.</returns>
        public override string ToString()
        {
            return ModelName;
        }

        public override BaseModelItems GetIndexes()
        {
            if (Indexes != null)
                return Indexes;
            else
                return null;
        }

        public override BaseModelItems GetItems()
        {
            if (Items != null)
                return Items;
            else
                return null;
        }

        public override BaseModelItems GetTriggers()
        {
            if (Triggers != null)
                return Triggers;
            else
                return null;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting resources for the ProgramModel object.
        /// </summary>
        /// <param name="disposing">True for disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes a second Dispose call skip the cleanup, but the base class is still
            // told to dispose every time.
            if (!disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                    {
                        // Columns are disposed, while indexes and triggers are only cleared and
                        // dropped.
                        Items.Dispose();
                        Items = null;
                    }
                    if (Indexes != null)
                        Indexes.Clear();
                    Indexes = null;
                    if (Triggers != null)
                        Triggers.Clear();
                    Triggers = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        public override void Clear()
        {
            if (Items != null)
                Items.Clear();
        }

        /// <summary>
        /// Replaces the column collection outright instead of merging; the caller's collection
        /// becomes shared with this model.
        /// </summary>
        public void Append(ProgramModelItems ModelItems)
        {
            Items = ModelItems;
        }
        public void AppendIndex(ProgramModelItems ModelItems)
        {
            Indexes = ModelItems;
        }
    }
}
