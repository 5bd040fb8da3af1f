/*
 * A program menu entry that may hold child entries, copied with its own child collection or loaded
 * from JSON. It is emitted as a data row or as JSON, with the children nested under "Items".
 */
using System.Text.Json.Serialization;
using System.Data;
using System;

namespace SmartPlatform
{
	public class ProgramMenuItem : BaseMenuItem
	{
		[JsonIgnore]
		public int ProgramMenuId { get; set; }

		public ProgramMenuItem(ProgramMenuItem Base)
		{
			if (Base != null)
			{
				Copy(Base);
				if (Base.Items != null)
				{
					// A new BaseMenuItems is built from Base's children, so adding or removing
					// children on the copy leaves Base's collection unchanged.
					Items = new BaseMenuItems(Base.Items);
				}
			}
		}

		public ProgramMenuItem(JsonList Base)
		{
			if (Base != null)
			{
				Load(Base);
			}
		}

        public override AdvDataRow ToDataRow(AdvUser User, RunOption RunOption, int Index)
        {
            AdvDataRow DataRow = new AdvDataRow(this, Index);
            if(Items != null)
            {
				DataRow.Add("Items", Items.ToData(User,RunOption));
            }
            return DataRow;
        }

        public override Json ToJson()
        {
            Json json = new Json(this);
            if (Items != null)
            {
				JsonItem JI = json.Add("Items", null);
                JI.Type = DataType.Array;
                JI.Items = Items.ToJson().ToArray();
            }
            return json;
        }

        protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (Items != null)
					{
						// Children are disposed with this entry, and Items is then set to null, so
						// ToDataRow and ToJson skip them afterward.
						Items.Dispose();
					}
					Items = null;
				}
				disposed = true;
			}
			base.Dispose(true);
		}

		public AdvCompare Equals(ProgramMenuItem Other)
		{
			return new AdvCompare(this, Other);
		}
	}
}
