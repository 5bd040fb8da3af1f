/*
 * A program menu whose entries are ProgramMenuItem objects, loaded from a JSON list or taken from
 * another menu's items. It is turned into nested data rows or nested JSON arrays. ToData reports
 * success as Information and a conversion failure as ErrorOperation in the returned SqlResult.
 */
using System.Text.Json.Serialization;
using System;

namespace SmartPlatform
{
	public class ProgramMenu : BaseMenu
	{
		[JsonIgnore]
		public int ProgramMenuId { get; set; }

		public ProgramMenu()
		{
		}

		/// <summary>
		/// Items are added as the same instances Base holds, so both menus share them.
		/// </summary>
		public ProgramMenu(BaseMenu Base)
		{
			if (Base != null && Base.Items != null)
			{
				foreach (BaseMenuItem item in Base.Items)
				{
					Items.Add(item);
				}
			}
		}

		public ProgramMenu(JsonList Base)
		{
			if (Base != null)
			{
				foreach (JsonItem item in Base)
				{
					// Entries without child items are skipped, so the menu may hold fewer items
					// than the JSON list.
					if (item != null && item.Items != null)
					{
						Items.Add(new ProgramMenuItem(item.Items));
					}
				}
			}
		}

		public override int Count
		{
			get { return Items != null ? Items.Count : 0; }
		}

		public ProgramMenuItem Add(ProgramMenuItem Base)
		{
			Items.Add(Base);
			return Base;
		}

		public override AdvData ToData(AdvUser User, RunOption RunOption)
		{
			AdvData Data = new AdvData();
			try
			{
				if (Items != null && Items.Count > 0)
				{
					int Index = 0;
					// The foreach casts every entry to ProgramMenuItem, so an entry of another
					// BaseMenuItem type throws InvalidCastException, which the catch turns into
					// ErrorOperation.
					foreach (ProgramMenuItem item in Items)
					{
						Data.Table.Add(item.ToDataRow(User, RunOption, Index++));
					}
				}
				Data.SqlResult.ResultType = ResultType.Information;
			}
            catch (Exception ex)
			{
				Application.Savelog(User, RunOption, LogType.Exception, ResultType.Any, Titles.Layout, Messages.ErrorConvertData, ex.Message);
				Data.SqlResult.ResultType = ResultType.ErrorOperation;
				
			}
			return Data;
		}

        public override Json ToJson()
        {
            Json json = new Json(this);
            if (Items != null)
            {
				// Produces an "Items" entry typed Json that holds one unnamed Array entry per menu
				// item, each filled from that item's own JSON.
				JsonItem JI = json.Add("Items", "");
				JI.Items = new JsonArray();
                JI.Type = DataType.Json;
                foreach (ProgramMenuItem item in Items)
                {
					JsonItem d = JI.Items.Add("", "");
                    d.Type = DataType.Array;
					 d.Items = item.ToJson().ToArray();
                }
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
						Items.Dispose();
						Items = null;
					}
				}
				disposed = true;
			}
			base.Dispose(true);
		}

		public AdvCompare Equals(ProgramMenu Other)
		{
			return new AdvCompare(this, Other);
		}
	}
}
