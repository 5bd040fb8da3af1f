/*
 * Describes database tables in memory and builds the fixed descriptions of the platform's own
 * tables. A DataModel holds three name-keyed collections of DataModelItem: columns in Items, plus
 * Indexes and Triggers. When an item goes through a DataModel add method, that method records the
 * item's position in its collection, and it drops any later item whose name is already present,
 * keeping the first. Models are filled from a detail record (merged with stored items loaded by
 * id), from a TableItem, or column by column as the internal subclasses do in their constructors.
 * Models can be written out as Json or as AdvData rows, and DataModels groups several models by
 * name.
 */
using System;
using System.IO;
using System.Linq;
namespace SmartPlatform
{
    /// <summary>
    /// The exception that is thrown when there is a SQL Parser error.
    /// </summary>
    [Serializable]
    public class SqlParseException : Exception
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public SqlParseException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlParseException"/> class.
        /// </summary>
        /// <param name="message">Error message</param>
        public SqlParseException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlParseException"/> class.
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="exception">Parent Exception</param>
        public SqlParseException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlParseException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected SqlParseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The exception adds no fields of its own, so the base call writes all of its
            // serialized state.
            base.GetObjectData(info, context);
        }
    }

    /// <summary>
    /// Disposable description of one table-like object. Count reports the number of columns and
    /// falls back to 0 once disposal has set Items to null.
    /// </summary>
    public class DataModel : Disposable
    {
        /// <summary>
        /// Zero means the model has no stored id. The detail constructor loads stored items only
        /// when this ends up above 0.
        /// </summary>
        public int DataModelId { get; set; } = 0;
        public DataModelType ModelType { get; set; }
        public string ModelCode { get; set; }
        public string ModelHash { get; set; }
        /// <summary>
        /// Stays dbo unless a detail record or a TableItem supplies another schema.
        /// </summary>
        public string ModelSchema { get; set; } = "dbo";
        public string ModelName { get; set; }
        public string ModelTitle { get; set; }
        public string ModelScript { get; set; }
        /// <summary>
        /// ModelTop and ModelLeft are read by the detail constructor and declared as columns by
        /// DataModelsModel, but ToJson does not write them.
        /// </summary>
        public int ModelTop { get; set; } = 0;
        public int ModelLeft { get; set; } = 0;
        public int Count { get { if (Items != null) { return Items.Count; } return 0; } }
        /// <summary>
        /// Columns keyed by name. Indexes and Triggers use the same collection type, so every name
        /// lookup in all three ignores letter case.
        /// </summary>
        public DataModelItems Items { get; set; } = new DataModelItems();
        public DataModelItems Indexes { get; set; } = new DataModelItems();
        public DataModelItems Triggers { get; set; } = new DataModelItems();
        public DataModel() { }
        /// <summary>
        /// Sets only the id and the name. No items are loaded, even for a positive Id.
        /// </summary>
        public DataModel(int Id, string ModelName)
        {
            this.DataModelId = Id;
            this.ModelName = ModelName;
        }
        /// <summary>
        /// Each model field is read only when its key is present and not null, and numbers that
        /// fail int.TryParse are skipped, so those properties keep their initial values. When the
        /// resulting DataModelId is positive, stored items are loaded first. The Items, Indexes and
        /// Triggers lists of the detail record are then merged in. A null DataDetail leaves a model
        /// with empty collections and the dbo schema.
        /// </summary>
        public DataModel(AdvUser User, RunOption RunOption, DetailList DataDetail)
        {
            if (DataDetail != null)
            {
                int N;
                if (DataDetail["DataModelId"] != null)
                {
                    if (int.TryParse(DataDetail["DataModelId"].ToString(), out N))
                    {
                        this.DataModelId = N;
                    }
                }
                int MT, MW, MH;
                // ModelTypeId takes precedence. ModelType is consulted only when ModelTypeId is
                // missing or not a number, and Code.ToEnum is handed Table as its fallback in both
                // branches.
                if (DataDetail["ModelTypeId"] != null && int.TryParse(DataDetail["ModelTypeId"].ToString(), out MT))
                {
                    this.ModelType = (DataModelType)Code.ToEnum<DataModelType>(MT, DataModelType.Table);
                }
                else
                {
                    if (DataDetail["ModelType"] != null)
                    {
                        if (int.TryParse(DataDetail["ModelType"].ToString(), out MT))
                        {
                            this.ModelType = (DataModelType)Code.ToEnum<DataModelType>(MT, DataModelType.Table);
                        }
                    }
                }
                if (DataDetail["ModelCode"] != null)
                {
                    this.ModelCode = DataDetail["ModelCode"].ToString();
                }
                if (DataDetail["ModelName"] != null)
                {
                    this.ModelName = DataDetail["ModelName"].ToString();
                }
                if (DataDetail["ModelSchema"] != null)
                {
                    this.ModelSchema = DataDetail["ModelSchema"].ToString();
                }
                if (DataDetail["ModelTitle"] != null)
                {
                    this.ModelTitle = DataDetail["ModelTitle"].ToString();
                }
                if (DataDetail["ModelScript"] != null)
                {
                    this.ModelScript = DataDetail["ModelScript"].ToString();
                }
                if (DataDetail["ModelHash"] != null)
                {
                    this.ModelHash = DataDetail["ModelHash"].ToString();
                }
                if (DataDetail["ModelTop"] != null)
                {
                    if (int.TryParse(DataDetail["ModelTop"].ToString(), out MW))
                    {
                        this.ModelTop = MW;
                    }
                }
                if (DataDetail["ModelLeft"] != null)
                {
                    if (int.TryParse(DataDetail["ModelLeft"].ToString(), out MH))
                    {
                        this.ModelLeft = MH;
                    }
                }
                // Stored items are added before the detail lists. Because the add methods skip
                // names already present, a stored item wins over a detail item with the same name
                // in any letter case.
                if (this.DataModelId > 0)
                {
                    // The using block disposes the reader whether the loop finishes or throws.
                    using (AdvData Source = DataModelControl.LoadModel(User, RunOption, DataModelId))
                    {
                        while (Source.Read())
                        {
                            DataModelItem Model = new DataModelItem(Source.RowToDetail());
                            // Each stored row is routed by its ItemKind. Index rows go to Indexes,
                            // Trigger rows go to Triggers, and every other kind, Column included,
                            // becomes a column.
                            switch (Model.ItemKind)
                            {
                                case DataModelKind.Index:
                                    this.AddIndex(Model);
                                    break;
                                case DataModelKind.Trigger:
                                    this.AddTrigger(Model);
                                    break;
                                default:
                                    this.Add(Model);
                                    break;
                            }
                        }
                    }
                }
                //Load Items
                if (!DataDetail.IsNull("Items") && DataDetail["Items"].Detail != null)
                {
                    if (DataDetail["Items"].Detail != null)
                    {
                        foreach (DetailItem Detail in DataDetail["Items"].Detail)
                        {
                            // An entry whose nested Detail is null is skipped instead of producing
                            // an empty item.
                            if (Detail.Detail != null)
                            {
                                DataModelItem Model = new DataModelItem(Detail.Detail);
                                this.Add(Model);
                            }
                        }
                    }
                }
                // Index entries take the same path as columns but go through AddIndex, which
                // stores them under a lower-cased key.
                if (!DataDetail.IsNull("Indexes") && DataDetail["Indexes"].Detail != null)
                {
                    if (DataDetail["Indexes"].Detail != null)
                    {
                        foreach (DetailItem Detail in DataDetail["Indexes"].Detail)
                        {
                            if (Detail.Detail != null)
                            {
                                DataModelItem Model = new DataModelItem(Detail.Detail);
                                this.AddIndex(Model);
                            }
                        }
                    }
                }
                // Trigger entries are handled like the index entries, through AddTrigger.
                if (!DataDetail.IsNull("Triggers") && DataDetail["Triggers"].Detail != null)
                {
                    if (DataDetail["Triggers"].Detail != null)
                    {
                        foreach (DetailItem Detail in DataDetail["Triggers"].Detail)
                        {
                            if (Detail.Detail != null)
                            {
                                DataModelItem Model = new DataModelItem(Detail.Detail);
                                this.AddTrigger(Model);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fields of the TableItem become Column items and its indexes become Index items, in the
        /// TableItem's order. Triggers are not copied, and DataModelId, ModelCode and ModelTitle
        /// keep their initial values.
        /// </summary>
        public DataModel(TableItem Base)
        {
            this.ModelSchema = Base.TableSchema;
            this.ModelName = Base.TableName;
            this.ModelScript = Base.TableScript;
            if (Base.Fields != null && Base.Fields.Count > 0)
            {
                foreach (FieldItem Item in Base.Fields)
                {
                    this.Add(new DataModelItem(Item, DataModelKind.Column));
                }
            }
            if (Base.Indexes != null && Base.Indexes.Count > 0)
            {
                foreach (IndexItem Item in Base.Indexes)
                {
                    this.AddIndex(new DataModelItem(Item, DataModelKind.Index));
                }
            }
        }
        /// <summary>
        /// Matching ignores case. Returns null instead of throwing when no column has that name.
        /// </summary>
        public DataModelItem this[string Name]
        {
            get
            {
                if (Items.ContainsKey(Name))
                {
                    return Items[Name];
                }
                return null;
            }
        }
        /// <summary>
        /// Index is set to the current column count before the name check, so successive new
        /// columns get 0, 1, 2 and so on. When the name is already taken in any letter case, the
        /// item is not stored but the same instance is still returned. A null argument is returned
        /// as null.
        /// </summary>
        public DataModelItem Add(DataModelItem Base)
        {
            if (Base != null)
            {
                Base.Index = Items.Count;
                if (!Items.ContainsKey(Base.ItemName))
                {
                    Items.Add(Base.ItemName, Base);
                }
            }
            return Base;
        }
        /// <summary>
        /// Recreates Indexes if disposal left it null. The item is stored under its lower-cased
        /// name; since the collection compares names ignoring case, the check on the original name
        /// and the lowered key refer to the same entry.
        /// </summary>
        internal void AddIndex(DataModelItem Base)
        {
            if (Indexes == null)
            {
                Indexes = new DataModelItems();
            }
            if (Base != null)
            {
                Base.Index = Indexes.Count;
                if (!Indexes.ContainsKey(Base.ItemName))
                {
                    Indexes.Add(Base.ItemName.ToLower(), Base);
                }
            }
        }
        /// <summary>
        /// Works like AddIndex, but on the Triggers collection.
        /// </summary>
        internal void AddTrigger(DataModelItem Base)
        {
            if (Triggers == null)
            {
                Triggers = new DataModelItems();
            }
            if (Base != null)
            {
                Base.Index = Triggers.Count;
                if (!Triggers.ContainsKey(Base.ItemName))
                {
                    Triggers.Add(Base.ItemName.ToLower(), Base);
                }
            }
        }
        /// <summary>
        /// Creates and appends a column unless the name is taken; then the existing column is
        /// returned unchanged. For example, a second Add of Deleted with another type returns the
        /// first Deleted item with its original type.
        /// </summary>
        public DataModelItem Add(string FieldName, FieldType FieldType, bool IsNull)
        {
            if (Items != null)
            {
                if (!Items.ContainsKey(FieldName))
                {
                    DataModelItem Model = new DataModelItem(FieldName, FieldType, IsNull);
                    Model.Index = Items.Count;
                    Items.Add(FieldName, Model);
                    return Model;
                }
            }
            return Items[FieldName];
        }
        /// <summary>
        /// Same as the three-argument overload, but it also records ItemLength. The built-in models
        /// pass lengths such as 64 or 250, and -1 for some text and binary columns; the value is
        /// stored exactly as given.
        /// </summary>
        public DataModelItem Add(string FieldName, FieldType FieldType, int ItemLength, bool IsNull)
        {
            if (Items != null)
            {
                if (!Items.ContainsKey(FieldName))
                {
                    // The IsNull argument is handed to the constructor, which stores it in
                    // ItemIsNull.
                    DataModelItem Model = new DataModelItem(FieldName, FieldType, IsNull);
                    // The length is set after construction because the constructor takes only
                    // name, type and nullability.
                    Model.ItemLength = ItemLength;
                    Model.Index = Items.Count;
                    Items.Add(FieldName, Model);
                    return Model;
                }
            }
            return Items[FieldName];
        }
        /// <summary>
        /// Produces one row per column through DataModelItems.ToData. Indexes and triggers are not
        /// included in the result.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            return this.Items.ToData(User, RunOption);
        }
        /// <summary>
        /// Builds a Json document with four entries. Model holds the model-level fields from ToJson
        /// as an object. Items, Indexes and Triggers are arrays holding one object per item, each
        /// built by the item's ToJson. An empty collection still produces its array entry, with no
        /// elements.
        /// </summary>
        public Json SaveToJson()
        {
            Json jSon = new Json();
            JsonItem Model = jSon.Add("Model", "");
            Model.Type = DataType.Object;
            Model.Items = this.ToJson().ToArray();
            //Items
            JsonItem Items = jSon.Add("Items", "");
            Items.Type = DataType.Array;
            Items.Items = new JsonArray();
            foreach (DataModelItem Item in this.Items)
            {
                JsonItem Detail = Items.Items.Add("", Item.ToJson());
                Detail.Type = DataType.Object;
            }
            // Indexes
            JsonItem Indexes = jSon.Add("Indexes", "");
            Indexes.Type = DataType.Array;
            Indexes.Items = new JsonArray();
            foreach (DataModelItem Item in this.Indexes)
            {
                JsonItem Detail = Indexes.Items.Add("", Item.ToJson());
                Detail.Type = DataType.Object;
            }
            // Triggers
            JsonItem Triggers = jSon.Add("Triggers", "");
            Triggers.Type = DataType.Array;
            Triggers.Items = new JsonArray();
            foreach (DataModelItem Item in this.Triggers)
            {
                JsonItem Detail = Triggers.Items.Add("", Item.ToJson());
                Detail.Type = DataType.Object;
            }
            return jSon;
        }
        /// <summary>
        /// Writes only the descriptive fields; DataModelId, ModelHash, ModelTop and ModelLeft are
        /// left out. ModelType is written as its integer value, which is the form the detail
        /// constructor parses with int.TryParse.
        /// </summary>
        public override Json ToJson()
        {
            Json jSon = new Json();
            jSon.Add("ModelCode", ModelCode);
            jSon.Add("ModelType", (int)ModelType);
            jSon.Add("ModelSchema", ModelSchema);
            jSon.Add("ModelName", ModelName);
            jSon.Add("ModelTitle", ModelTitle);
            jSon.Add("ModelScript", ModelScript);
            return jSon;
        }
        public override string ToString()
        {
            return this.ModelName;
        }
        //Dispose program
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes any later call skip straight to the base call. When
            // disposing, each collection is cleared and then released, after which Count reports
            // 0.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                        Items.Clear();
                    Items = null;
                    if (Indexes != null)
                        Indexes.Clear();
                    Indexes = null;
                    if (Triggers != null)
                        Triggers.Clear();
                    Triggers = null;
                }
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
    /// <summary>
    /// One column, index or trigger of a model, distinguished by ItemKind. Index holds its position
    /// within the collection it was added to.
    /// </summary>
    public class DataModelItem : Disposable
    {
        /// <summary>
        /// Set by the DataModel add methods, not by any constructor. ToDataRow writes it as the
        /// Index column.
        /// </summary>
        public int Index { get; set; } = 0;
        public int DataModelItemId { get; set; } = 0;
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemTitle { get; set; }
        public string ItemScript { get; set; }
        public DataModelKind ItemKind { get; set; }
        public FieldType ItemType { get; set; }
        /// <summary>
        /// The built-in models set this to 1 on most of their key columns; it stays 0 otherwise.
        /// </summary>
        public int ItemIdentity { get; set; } = 0;
        public bool ItemPrimary { get; set; } = false;
        public bool ItemActive { get; set; } = false;
        public int ItemLength { get; set; } = 0;
        public int ItemScale { get; set; } = 0;
        /// <summary>
        /// Starts as true, so a detail record without ItemIsNull yields a nullable item.
        /// </summary>
        public bool ItemIsNull { get; set; } = true;
        public string ItemDefault { set; get; }
        public int ItemOrder { set; get; }
        public string ItemCollation { set; get; }
        /// <summary>
        /// IsNull is stored in ItemIsNull.
        /// </summary>
        public DataModelItem(string ItemName, FieldType ItemType, bool IsNull)
        {
            this.ItemName = ItemName;
            this.ItemType = ItemType;
            this.ItemIsNull = IsNull;
        }
        /// <summary>
        /// Reads each known key only when present. Integer fields keep their initial values when
        /// the text does not parse; for example, an ItemLength of abc leaves 0. ItemActive,
        /// ItemPrimary and ItemScript are not read here.
        /// </summary>
        public DataModelItem(JsonList DataDetail)
        {
            int N;
            if (DataDetail["DataModelItemId"] != null)
            {
                if (int.TryParse(DataDetail["DataModelItemId"].ToString(), out N))
                {
                    this.DataModelItemId = N;
                }
            }
            if (DataDetail["ItemCode"] != null)
            {
                this.ItemCode = DataDetail["ItemCode"].ToString();
            }
            if (DataDetail["ItemName"] != null)
            {
                this.ItemName = DataDetail["ItemName"].ToString();
            }
            if (DataDetail["ItemTitle"] != null)
            {
                this.ItemTitle = DataDetail["ItemTitle"].ToString();
            }
            int K, T, L, I, S;
            // Column is handed to Code.ToEnum as the fallback. A non-numeric ItemKind leaves the
            // property unchanged.
            if (DataDetail["ItemKind"] != null)
            {
                if (int.TryParse(DataDetail["ItemKind"].ToString(), out K))
                {
                    this.ItemKind = (DataModelKind)Code.ToEnum<DataModelKind>(K, DataModelKind.Column);
                }
            }
            // ItemType accepts either a number or a name. A number goes through Code.ToEnum with
            // nvarchar as the fallback. Text such as varbinary or Varbinary is matched to an enum
            // name with case ignored, and text matching no name leaves ItemType unchanged.
            if (DataDetail["ItemType"] != null)
            {
                if (int.TryParse(DataDetail["ItemType"].ToString(), out T))
                {
                    this.ItemType = (FieldType)Code.ToEnum<FieldType>(T, FieldType.nvarchar);
                }
                else
                {
                    FieldType FT;
                    if (Enum.TryParse<FieldType>(DataDetail["ItemType"].ToString(), true, out FT))
                    {
                        this.ItemType = FT;
                    }
                }
            }
            if (DataDetail["ItemLength"] != null)
            {
                if (int.TryParse(DataDetail["ItemLength"].ToString(), out L))
                {
                    this.ItemLength = L;
                }
            }
            if (DataDetail["ItemIdentity"] != null)
            {
                if (int.TryParse(DataDetail["ItemIdentity"].ToString(), out I))
                {
                    this.ItemIdentity = I;
                }
            }
            if (DataDetail["ItemScale"] != null)
            {
                if (int.TryParse(DataDetail["ItemScale"].ToString(), out S))
                {
                    this.ItemScale = S;
                }
            }
            if (DataDetail["ItemIsNull"] != null)
            {
                // The value's ToString text is turned into the flag by Code.CheckBoolean.
                this.ItemIsNull = Code.CheckBoolean(DataDetail["ItemIsNull"].ToString());
            }
            int O;
            if (DataDetail["ItemOrder"] != null)
            {
                if (int.TryParse(DataDetail["ItemOrder"].ToString(), out O))
                {
                    ItemOrder = O;
                }
            }
            // A missing default becomes an empty string, not null. ItemCollation, by contrast,
            // stays null when its key is absent.
            if (DataDetail["ItemDefault"] != null)
            {
                this.ItemDefault = DataDetail["ItemDefault"].ToString();
            }
            else
            {
                ItemDefault = string.Empty;
            }
            if (DataDetail["ItemCollation"] != null)
            {
                this.ItemCollation = DataDetail["ItemCollation"].ToString();
            }
        }
        /// <summary>
        /// Copies the field description one to one. ItemTitle, ItemCode and ItemIdentity are not
        /// taken from the field and keep their initial values.
        /// </summary>
        public DataModelItem(FieldItem Base, DataModelKind ModelKind)
        {
            this.ItemName = Base.FieldName;
            this.ItemType = Base.FieldType;
            this.ItemKind = ModelKind;
            this.ItemLength = Base.FieldLength;
            this.ItemScale = Base.FieldScale;
            this.ItemIsNull = Base.FieldIsNull;
            this.ItemOrder = Base.FieldOrder;
            this.ItemDefault = Base.FieldDefault;
            this.ItemCollation = Base.FieldCollation;
        }
        /// <summary>
        /// Copies only the index name and the kind. Type, length, nullability and the other column
        /// properties keep their initial values.
        /// </summary>
        public DataModelItem(IndexItem Base, DataModelKind ModelKind)
        {
            this.ItemName = Base.IndexName;
            this.ItemKind = ModelKind;
        }
        /// <summary>
        /// Builds the row shape used by DataModelItems.ToData. The stored id goes under the key Id,
        /// and ItemType is written as its enum name.
        /// </summary>
        public AdvDataRow ToDataRow()
        {
            AdvDataRow Detail = new AdvDataRow();
            Detail.Add("Index", Index);
            Detail.Add("Id", this.DataModelItemId);
            Detail.Add("ItemName", this.ItemName);
            Detail.Add("ItemTitle", this.ItemTitle);
            Detail.Add("ItemType", this.ItemType.ToString());
            Detail.Add("ItemIsNull", this.ItemIsNull);
            Detail.Add("ItemIdentity", this.ItemIdentity);
            Detail.Add("ItemLength", this.ItemLength);
            Detail.Add("ItemScale", this.ItemScale);
            return Detail;
        }
        /// <summary>
        /// Leaves out DataModelItemId, ItemKind, ItemOrder, ItemDefault and ItemCollation, so these
        /// are not part of the Json output.
        /// </summary>
        public override Json ToJson()
        {
            Json jSon = new Json();
            jSon.Add("ItemCode", ItemCode);
            jSon.Add("ItemName", ItemName);
            jSon.Add("ItemTitle", ItemTitle);
            // ItemType is written as a name; the detail constructor reads it back either as a
            // number or as a name such as "nvarchar".
            jSon.Add("ItemType", ItemType.ToString());
            jSon.Add("ItemIsNull", ItemIsNull);
            jSon.Add("ItemIdentity", ItemIdentity);
            jSon.Add("ItemLength", ItemLength);
            jSon.Add("ItemScale", ItemScale);
            return jSon;
        }
        public override string ToString()
        {
            return this.ItemName;
        }
        //Dispose program
        protected override void Dispose(bool disposing)
        {
            // The item owns no collections, so disposal only sets the flag before the base call.
            if (!this.disposed)
            {
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
    /// <summary>
    /// Name-keyed collection of items backed by a case-insensitive dictionary. Its public
    /// GetEnumerator lets foreach walk the items directly, as SaveToJson does.
    /// </summary>
    public class DataModelItems : Disposable
    {
        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public DataModelItem this[string Name]
        {
            get
            {
                if (Items.ContainsKey(Name))
                {
                    return Items[Name];
                }
                return null;
            }
        }
        public int Count { get { return Items.Count; } }
        /// <summary>
        /// A name already present in any letter case is ignored, and the first item stays. The
        /// item's Index is not touched here; the DataModel add methods set it.
        /// </summary>
        public void Add(string itemName, DataModelItem @base)
        {
            if (!this.Items.ContainsKey(itemName))
            {
                this.Items.Add(itemName, @base);
            }
        }
        public bool ContainsKey(string name)
        {
            return this.Items.ContainsKey(name);
        }
        /// <summary>
        /// After disposal the dictionary is null, and an empty enumerator is returned, so a foreach
        /// over a disposed collection runs zero times.
        /// </summary>
        public System.Collections.Generic.IEnumerator<DataModelItem> GetEnumerator()
        {
            if (Items != null)
            {
                return this.Items.Values.GetEnumerator();
            }
            return Enumerable.Empty<DataModelItem>().GetEnumerator();
        }
        public void Clear()
        {
            this.Items.Clear();
        }
        /// <summary>
        /// Adds one row per item, built by ToDataRow, and marks the result as Success. With no
        /// items the table is empty but the result is still Success.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new AdvData();
            foreach (DataModelItem Item in Items.Values)
                Data.Table.Add(Item.ToDataRow());
            Data.SqlResult.ResultType = ResultType.Success;
            return Data;
        }
        //Dispose program
        protected override void Dispose(bool disposing)
        {
            // Releases the dictionary reference; unlike DataModel's own disposal, it does not
            // clear the dictionary first.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.Items != null)
                    {
                        this.Items = null;
                    }
                }
                this.disposed = true;
            }
            base.Dispose(true);
        }

        /// <summary>
        /// With OrdinalIgnoreCase, FileName and filename are the same key, so the second one is
        /// rejected by Add.
        /// </summary>
        private DisposableDictionary<string, DataModelItem> Items = new DisposableDictionary<string, DataModelItem>(StringComparer.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Collection of DataModel objects keyed by ModelName with case ignored, offering lookup by
    /// name or by DataModelId.
    /// </summary>
    public class DataModels : Disposable
    {
        /// <summary>
        /// Program Id
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int ProgramId { get; private set; } = 0;
        public int Count { get { if (Items != null) { return Items.Count; } return 0; } }
        public DataModels() { }
        /// <summary>
        /// Stores the program id. For a nonzero id it calls ProgramModelHandler.Load with 0 as the
        /// following argument and an out MaxAge; a zero id skips the call.
        /// </summary>
        public DataModels(AdvUser User, RunOption RunOption, int ProgramId)
        {
            this.ProgramId = ProgramId;
            if (ProgramId != 0)
            {
                int MaxAge;
                ProgramModelHandler.Load(User, RunOption, ProgramId, 0, out MaxAge);
            }
        }
        /// <summary>
        /// Recreates the dictionary if disposal left it null. A model whose ModelName is already
        /// present is not added, and the first one stays.
        /// </summary>
        public void Add(DataModel DataModel)
        {
            if (Items == null)
            {
                Items = new DisposableDictionary<string, DataModel>();
            }
            if (!Items.ContainsKey(DataModel.ModelName))
            {
                Items.Add(DataModel.ModelName, DataModel);
            }
        }
        /// <summary>
        /// Returns null when the name is unknown, and also after disposal has set the dictionary to
        /// null.
        /// </summary>
        public DataModel this[string ModelName]
        {
            get
            {
                if (Items != null && Items.ContainsKey(ModelName))
                {
                    return Items[ModelName];
                }
                return null;
            }
        }
        private DisposableDictionary<string, DataModel> Items = new DisposableDictionary<string, DataModel>(StringComparer.OrdinalIgnoreCase);
        public System.Collections.Generic.IEnumerator<DataModel> GetEnumerator()
        {
            if (Items != null)
                return this.Items.Values.GetEnumerator();

            return Enumerable.Empty<DataModel>().GetEnumerator();
        }
        /// <summary>
        /// Get Program Model By ModelId
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public DataModel GetById(int Id)
        {
            // Scans the models in dictionary order and returns the first one whose DataModelId
            // matches. With Id 0 that is the first model never given a stored id; with no match or
            // no models it returns null.
            if (Items != null && Items.Count > 0)
            {
                foreach (var p in Items.Values)
                {
                    if (p.DataModelId == Id)
                    {
                        return p;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Rows are numbered from 0 in enumeration order, so three models produce rows with indexes
        /// 0, 1 and 2.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new AdvData();
            int Index = 0;
            foreach (DataModel Model in Items.Values)
                Data.Table.Add(new AdvDataRow(Model, Index++));
            Data.SqlResult.ResultType = ResultType.Success;
            return Data;
        }
        //Dispose program
        protected override void Dispose(bool disposing)
        {
            // Clears and drops the dictionary; afterwards Count reports 0, and both the indexer
            // and GetById return null.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                    {
                        Items.Clear();
                    }
                    Items = null;
                }
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
    /// <summary>
    /// Holds a name, title, action and url as public fields, each starting as an empty string. It
    /// owns nothing that needs releasing.
    /// </summary>
    public class AdvInitialItem : Disposable
    {
        public string Name = "";
        public string Title = "";
        public string Url = "";
        public string Action = "";
        public AdvInitialItem() { }
        /// <summary>
        /// The parameter order is Name, Title, Action, Url, which differs from the order in which
        /// the fields are declared.
        /// </summary>
        public AdvInitialItem(string Name, string Title, string Action, string Url)
        {
            this.Name = Name;
            this.Title = Title;
            this.Action = Action;
            this.Url = Url;
        }
        //Dispose program
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
    /// <summary>
    /// Built-in description of the Functions table. Each built-in subclass fills its columns in its
    /// constructor through the Add overloads, so a column's Index follows the order of the calls.
    /// </summary>
    internal class FunctionModel : DataModel
    {
        public FunctionModel()
        {
            this.ModelName = "Functions";
            this.ModelType = DataModelType.Table;
            // The key column is non-nullable and marked with ItemIdentity 1; every other column
            // here is nullable.
            DataModelItem ID = Add("FunctionId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("FunctionCode", FieldType.nvarchar, 64, true);
            Add("FunctionName", FieldType.nvarchar, 50, true);
            Add("FunctionTitle", FieldType.nvarchar, 50, true);
            // FunctionValue and FunctionNote take the same -1 length.
            Add("FunctionValue", FieldType.nvarchar, -1, true);
            Add("FunctionNote", FieldType.nvarchar, -1, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// Describes the Files table. ModelType is not set here, unlike in FunctionModel.
    /// </summary>
    internal class FileModel : DataModel
    {
        public FileModel()
        {
            this.ModelName = "Files";
            DataModelItem ID = Add("FileId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("FileCode", FieldType.nvarchar, 64, true);
            Add("FileName", FieldType.nvarchar, 150, true);
            Add("FileAddress", FieldType.nvarchar, 250, true);
            // FileStream is the only Varbinary column among the built-in models shown.
            Add("FileStream", FieldType.Varbinary, -1, true);
            Add("FileType", FieldType.nvarchar, 50, true);
            Add("FileSize", FieldType.Integer, true);
            Add("FileCreation", FieldType.DateTime, true);
            Add("FileLastWrite", FieldType.DateTime, true);
            Add("FileLastAccess", FieldType.DateTime, true);
            Add("FileIsDirectory", FieldType.Boolean, true);
            Add("FileIsOffline", FieldType.Boolean, true);
            Add("FileIsHidden", FieldType.Boolean, true);
            Add("FileIsReadonly", FieldType.Boolean, true);
            Add("FileIsArchive", FieldType.Boolean, true);
            Add("FileIsSystem", FieldType.Boolean, true);
            Add("FileIsTemporary", FieldType.Boolean, true);
            Add("SaveDate", FieldType.DateTime, true);
            Add("UserId", FieldType.Integer, true);
            Add("WebLogId", FieldType.Integer, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// The RestrictId key is non-nullable, but its ItemIdentity is never set and stays 0.
    /// </summary>
    internal class RestrictModel : DataModel
    {
        public RestrictModel()
        {
            this.ModelName = "Restricts";
            DataModelItem ID = Add("RestrictId", FieldType.Integer, false);
            Add("RestrictIPAddress", FieldType.nvarchar, 40, true);
            Add("Deleted", FieldType.Boolean, true);
            Add("BusinessId", FieldType.Integer, true);
        }
    }
    /// <summary>
    /// Describes the Rewritings table, with an identity key and nullable columns for type, name,
    /// url and value.
    /// </summary>
    internal class RewritingModel : DataModel
    {
        public RewritingModel()
        {
            this.ModelName = "Rewritings";
            DataModelItem ID = Add("RewritingId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("RewritingType", FieldType.Integer, true);
            Add("RewritingName", FieldType.nvarchar, 50, true);
            Add("RewritingUrl", FieldType.nvarchar, 250, true);
            Add("RewritingValue", FieldType.nvarchar, 250, true);
            Add("Deleted", FieldType.Boolean, true);
            Add("BusinessId", FieldType.Integer, true);
        }
    }
    /// <summary>
    /// Public model for BoardItems that sets type and schema explicitly. Every column, BoardItemId
    /// included, is nullable, and none is marked as identity. ItemWidth and ItemHeight are text
    /// columns of length 5.
    /// </summary>
    public class BoardItemModel : DataModel
    {
        public BoardItemModel()
        {
            this.ModelType = DataModelType.Table;
            this.ModelSchema = "dbo";
            this.ModelName = "BoardItems";
            Add("BoardItemId", FieldType.Integer, true);
            Add("BoardId", FieldType.Integer, true);
            Add("ParentId", FieldType.Integer, true);
            Add("ItemCode", FieldType.nvarchar, 64, true);
            Add("ItemType", FieldType.Integer, true);
            Add("ItemActive", FieldType.Boolean, true);
            Add("ItemTitle", FieldType.nvarchar, 150, true);
            Add("ItemImg", FieldType.nvarchar, 250, true);
            Add("ItemName", FieldType.nvarchar, 50, true);
            Add("ItemWidth", FieldType.nvarchar, 5, true);
            Add("ItemHeight", FieldType.nvarchar, 5, true);
            Add("ItemStyle", FieldType.nvarchar, 250, true);
            Add("ItemValue", FieldType.nvarchar, -1, true);
            Add("ItemClass", FieldType.nvarchar, 100, true);
            Add("ItemFooter", FieldType.nvarchar, 150, true);
            Add("ItemLoading", FieldType.Integer, true);
            Add("ItemEvent", FieldType.Integer, true);
            Add("ItemOrder", FieldType.Integer, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// Describes the table of model items. ItemLength, ItemScale and ItemOrder are declared as
    /// nvarchar here, while DataModelItem holds them as integers; its detail constructor reads each
    /// of them through ToString and int.TryParse.
    /// </summary>
    internal class DataModelItemsModel : DataModel
    {
        public DataModelItemsModel()
        {
            this.ModelName = "DataModelItems";
            // DataModelItemId is non-nullable but not marked as identity.
            Add("DataModelItemId", FieldType.Integer, false);
            Add("ModelId", FieldType.Integer, true);
            Add("ItemKind", FieldType.Integer, true);
            Add("ItemPrimary", FieldType.Boolean, true);
            Add("ItemActive", FieldType.Boolean, true);
            Add("ItemType", FieldType.nvarchar, 50, true);
            Add("ItemName", FieldType.nvarchar, 50, true);
            Add("ItemTitle", FieldType.nvarchar, 50, true);
            Add("ItemScript", FieldType.nvarchar, -1, true);
            Add("ItemCode", FieldType.nvarchar, 64, true);
            Add("ItemIdentity", FieldType.Integer, true);
            Add("ItemIsNull", FieldType.Boolean, true);
            Add("ItemLength", FieldType.nvarchar, 4, true);
            Add("ItemScale", FieldType.nvarchar, 4, true);
            Add("ItemDefault", FieldType.nvarchar, 50, true);
            Add("ItemOrder", FieldType.nvarchar, 50, true);
            Add("ItemCollation", FieldType.nvarchar, 50, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// Has two integer ids. DataTableId is the identity column, and DataModelId is a separate
    /// non-nullable column. ModelTypeId matches the key that the DataModel detail constructor reads
    /// before ModelType.
    /// </summary>
    internal class DataModelsModel : DataModel
    {
        public DataModelsModel()
        {
            this.ModelName = "DataModels";
            DataModelItem ItemId = Add("DataTableId", FieldType.Integer, false);
            ItemId.ItemIdentity = 1;
            Add("DataModelId", FieldType.Integer, false);
            Add("ProgramId", FieldType.Integer, true);
            Add("ModelTypeId", FieldType.Integer, true);
            Add("ModelCode", FieldType.nvarchar, 64, true);
            Add("ModelSchema", FieldType.nvarchar, 15, true);
            Add("ModelName", FieldType.nvarchar, 50, true);
            Add("ModelTitle", FieldType.nvarchar, 50, true);
            Add("ModelTop", FieldType.Integer, true);
            Add("ModelLeft", FieldType.Integer, true);
            Add("ModelScript", FieldType.nvarchar, -1, true);
            Add("ModelHash", FieldType.nvarchar, 64, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// Describes the DataModelTypes table. Its key is non-nullable, and its ItemIdentity is left at
    /// 0.
    /// </summary>
    internal class DataModelTypesModel : DataModel
    {
        public DataModelTypesModel()
        {
            this.ModelName = "DataModelTypes";
            DataModelItem ID = Add("DataModelTypeId", FieldType.Integer, false);
            Add("TypeName", FieldType.nvarchar, 50, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// Only the name is set, so this model has no columns and Count is 0.
    /// </summary>
    internal class DocumentModel : DataModel
    {
        public DocumentModel()
        {
            this.ModelName = "Documents";
        }
    }
    /// <summary>
    /// Describes the Permissions table, with an identity key plus program, set, date and business
    /// columns.
    /// </summary>
    internal class PermissionModel : DataModel
    {
        public PermissionModel()
        {
            this.ModelName = "Permissions";
            DataModelItem ID = Add("PermissionId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("ProgramId", FieldType.Integer, true);
            Add("PermissionSetId", FieldType.Integer, true);
            Add("PermissionActive", FieldType.Boolean, true);
            Add("PermissionName", FieldType.nvarchar, 150, true);
            Add("PermissionOrder", FieldType.Integer, true);
            Add("PermissionNote", FieldType.nvarchar, 500, true);
            Add("StartDate", FieldType.DateTime, true);
            Add("EndDate", FieldType.DateTime, true);
            Add("SaveDate", FieldType.DateTime, true);
            Add("Deleted", FieldType.Boolean, true);
            Add("BusinessId", FieldType.Integer, true);
        }
    }
    /// <summary>
    /// Each permission item holds one boolean flag per action: view, insert, edit and delete.
    /// </summary>
    internal class PermissionItemModel : DataModel
    {
        public PermissionItemModel()
        {
            this.ModelName = "PermissionItems";
            DataModelItem ID = Add("PermissionItemId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("PermissionId", FieldType.Integer, true);
            Add("ObjectId", FieldType.Integer, true);
            Add("CanView", FieldType.Boolean, true);
            Add("CanInsert", FieldType.Boolean, true);
            Add("CanEdit", FieldType.Boolean, true);
            Add("CanDelete", FieldType.Boolean, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// Like DocumentModel, this sets only the name and has no columns.
    /// </summary>
    internal class PermissionRuleModel : DataModel
    {
        public PermissionRuleModel()
        {
            this.ModelName = "PermissionRules";
        }
    }
    /// <summary>
    /// Describes the PermissionSets table, whose ParentId column sits next to the set's name,
    /// title, order and active flag.
    /// </summary>
    internal class PermissionSetModel : DataModel
    {
        public PermissionSetModel()
        {
            this.ModelName = "PermissionSets";
            DataModelItem ID = Add("PermissionSetId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("ProgramId", FieldType.Integer, true);
            Add("ParentId", FieldType.Integer, true);
            Add("SetName", FieldType.nvarchar, 50, true);
            Add("SetTitle", FieldType.nvarchar, 50, true);
            Add("SetActive", FieldType.Boolean, true);
            Add("SetOrder", FieldType.Integer, true);
            Add("Deleted", FieldType.Boolean, true);
            Add("BusinessId", FieldType.Integer, true);
        }
    }
    /// <summary>
    /// Public model. ProgramContentId is non-nullable but not marked as identity. ContentCode is
    /// added last, after Deleted, so its Index is 6.
    /// </summary>
    public class ProgramContentsModel : DataModel
    {
        public ProgramContentsModel()
        {
            this.ModelName = "ProgramContents";
            Add("ProgramContentId", FieldType.Integer, false);
            Add("ProgramId", FieldType.Integer, true);
            Add("ContentType", FieldType.Integer, true);
            Add("ContentName", FieldType.nvarchar, 150, true);
            Add("ContentText", FieldType.nvarchar, -1, true);
            Add("Deleted", FieldType.Boolean, true);
            Add("ContentCode", FieldType.nvarchar, 64, true);
        }
    }
    /// <summary>
    /// Describes the ProgramDefaults table. Most default columns are nvarchar of length 100, and
    /// the four menu columns take 150.
    /// </summary>
    internal class ProgramDefaultsModel : DataModel
    {
        public ProgramDefaultsModel()
        {
            this.ModelName = "ProgramDefaults";
            DataModelItem ID = Add("ProgramDefaultId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("BusinessId", FieldType.Integer, true);
            Add("ProgramId", FieldType.Integer, true);
            Add("UserId", FieldType.Integer, true);
            Add("DefaultThemes", FieldType.nvarchar, 100, true);
            Add("DefaultDirectory", FieldType.nvarchar, 100, true);
            Add("DefaultPage", FieldType.nvarchar, 100, true);
            Add("DefaultObject", FieldType.nvarchar, 100, true);
            Add("DefaultBrowse", FieldType.nvarchar, 100, true);
            Add("DefaultAlert", FieldType.nvarchar, 100, true);
            Add("DefaultLogin", FieldType.nvarchar, 100, true);
            Add("DefaultService", FieldType.nvarchar, 100, true);
            Add("DefaultBegin", FieldType.nvarchar, 100, true);
            Add("DefaultNotification", FieldType.nvarchar, 100, true);
            Add("DefaultSecurity", FieldType.nvarchar, 100, true);
            Add("DefaultQuickMenu", FieldType.nvarchar, 150, true);
            Add("DefaultMainMenu", FieldType.nvarchar, 150, true);
            Add("DefaultProfileMenu", FieldType.nvarchar, 150, true);
            Add("DefaultPlatformMenu", FieldType.nvarchar, 150, true);
            Add("DefaultComplete", FieldType.nvarchar, 100, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// Describes the SettingPages table, with an identity key and nullable columns for program,
    /// type, category, name, section, title and url.
    /// </summary>
    internal class SettingPageModel : DataModel
    {
        public SettingPageModel()
        {
            this.ModelName = "SettingPages";
            DataModelItem ID = Add("SettingPageId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("ProgramId", FieldType.Integer, true);
            Add("SettingType", FieldType.Integer, true);
            Add("SettingCategory", FieldType.Integer, true);
            Add("SettingName", FieldType.nvarchar, 50, true);
            Add("SettingSection", FieldType.nvarchar, 50, true);
            Add("SettingTitle", FieldType.nvarchar, 50, true);
            Add("SettingUrl", FieldType.nvarchar, 250, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }
    /// <summary>
    /// Each setting page item refers back to its page through SettingPageId and keeps its data in a
    /// -1 length text column.
    /// </summary>
    internal class SettingPageItemModel : DataModel
    {
        public SettingPageItemModel()
        {
            this.ModelName = "SettingPageItems";
            DataModelItem ID = Add("SettingPageItemId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("SettingPageId", FieldType.Integer, true);
            Add("ItemTypeId", FieldType.Integer, true);
            Add("ItemName", FieldType.nvarchar, 50, true);
            Add("ItemTitle", FieldType.nvarchar, 50, true);
            Add("ItemData", FieldType.nvarchar, -1, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }

    /// <summary>
    /// Describes the Tasks table. OccurTime uses the Time field type and OccurDay is text of length
    /// 15, next to the start, end and last date columns.
    /// </summary>
    internal class TaskModel : DataModel
    {
        public TaskModel()
        {
            this.ModelName = "Tasks";
            DataModelItem ID = Add("TaskId", FieldType.Integer, false);
            ID.ItemIdentity = 1;
            Add("BusinessId", FieldType.Integer, true);
            Add("ProgramId", FieldType.Integer, true);
            Add("TaskName", FieldType.nvarchar, 50, true);
            Add("TaskAction", FieldType.nvarchar, 50, true);
            Add("TaskType", FieldType.Integer, true);
            Add("OccurDay", FieldType.nvarchar, 15, true);
            Add("OccurTime", FieldType.Time, true);
            Add("StartDate", FieldType.DateTime, true);
            Add("EndDate", FieldType.DateTime, true);
            Add("LastDate", FieldType.DateTime, true);
            Add("Deleted", FieldType.Boolean, true);
        }
    }

}
