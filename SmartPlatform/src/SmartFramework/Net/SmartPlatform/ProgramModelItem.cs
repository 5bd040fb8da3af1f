using System;
using System.Text.Json.Serialization;

namespace SmartFramework.Net.SmartPlatform
{
	/// <summary>
	/// This class defines a ProgramModelItem record used for maintaining a Layout model's field layout and definition.
	/// It is extended from BaseModelItem class.
	/// </summary>

	public class ProgramModelItem : BaseModelItem
    {
        /// <summary>
        /// ProgramModelItem keeps the value of LayoutModelItem.ProgramModelItemId.
        /// </summary>
		[JsonIgnore]
		public int ProgramModelItemId { get; set; }

		/// <summary>
		/// ProgramModelItem keeps the value of LayoutModelItem.ProgramModelId.
		/// </summary>
		[JsonIgnore]
		public int ProgramModelId { get; set; }

		public string ItemCode { get; set; }

        /// <summary>
        /// ProgramModelItem keeps the value of ItemKind.
        /// </summary>
        public DataModelKind ItemKind { get; set; }

		/// <summary>
		/// ProgramModelItem keeps the value of ItemActive.
		/// </summary>
		public bool ItemActive { get; set; }

		/// <summary>
		/// Initializes an instance of ProgramModelItem class.
		/// </summary>

		public ProgramModelItem()
        {
        }

        /// <summary>
        /// Initializes an instance of ProgramModelItem class from a BaseModelItem instance.
        /// </summary>
        /// <param name="Base">An instance of BaseModelItem class.</param>
        public ProgramModelItem(BaseModelItem Base)
        {
            // A null source leaves every field at its default.
            if (Base != null)
                Copy(Base);
		}

		/// <summary>
		/// Initializes an instance of ProgramModelItem class.
		/// </summary>
		/// <param name="ItemName">An initial value of FieldName.</param>
		/// <param name="ItemType">An initial value of FieldType.</param>
		/// <param name="IsNull">An initial value of IsNull.</param>

		public ProgramModelItem(string ItemName, FieldType ItemType, bool IsNull)
        {
            this.ItemName = ItemName;
            this.FieldType = ItemType;
			ItemIsNull = IsNull;
        }
		public ProgramModelItem(string ItemName, FieldType ItemType, int ItemLength, bool IsNull)
		{
			this.ItemName = ItemName;
			this.FieldType = ItemType;
			this.ItemLength = ItemLength;
			ItemIsNull = IsNull;
		}
        public ProgramModelItem(JsonList Base)
        {
            if (Base != null)
                Load(Base);
		}
        public ProgramModelItem(BaseModelItem Base, DataModelKind ModelKind)
        {
            // Throws on a null source, unlike the single-argument copy constructor.
            ItemName = Base.ItemName;
            FieldType = Base.FieldType;
            ItemLength = Base.ItemLength;
            ItemScale = Base.ItemScale;
            ItemIsNull = Base.ItemIsNull;
            ItemOrder = Base.ItemOrder;
            ItemDefault = Base.ItemDefault;
            ItemCollation = Base.ItemCollation;
            // The kind is set here only; the other constructors leave it at its default value.
            ItemKind = ModelKind;
        }
        public override AdvDataRow ToDataRow(int Index)
        {
	        AdvDataRow base_data = new AdvDataRow(this, Index);
	        // The row carries the database id under the name Id, even though the id is left out of
	        // the JSON.
	        base_data.Add("Id", ProgramModelItemId);
	        return base_data;
        }
        public override Json ToJson()
        {
            return new Json(this);
        }

        /// <summary>
        /// Represents a ProgramModelItem class with type of string.
        /// </summary>
        /// <returns>The name of ProgramModelItem class.</returns>
        public override string ToString()
        {
            return ItemName;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting resources for the ProgramModelItem object.
        /// </summary>
        /// <param name="disposing">True for disposing.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
