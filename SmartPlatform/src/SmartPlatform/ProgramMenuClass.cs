/*
 * A menu tied to one application class, holding ProgramMenuClassItem entries read from JSON or
 * taken from another menu. It is rendered as data rows, or as JSON that carries the class id ahead
 * of the items. Conversion errors in ToData are logged and reported as ErrorOperation instead of
 * being thrown.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;

namespace SmartPlatform
{
	public class ProgramMenuClass : BaseMenu
	{
		[JsonIgnore]
		public int ProgramMenuClassId { get; set; }
		[JsonIgnore]
		public ApplicationClass ApplicationClass { get; set; }

		public ProgramMenuClass()
		{
		}

		/// <summary>
		/// Items from Base are added as the same instances, and this constructor leaves
		/// ApplicationClass unset.
		/// </summary>
		public ProgramMenuClass(BaseMenu Base)
		{
			if (Base != null && Base.Items != null)
			{
				foreach (BaseMenuItem item in Base.Items)
				{
					Items.Add(item);
				}
			}
		}

		public ProgramMenuClass(JsonList Base)
		{
			if (Base != null)
			{
				foreach (JsonItem item in Base)
				{
					// Only entries with child items become ProgramMenuClassItem objects, and each
					// one resolves its own class from its ApplicationClassId.
					if (item != null && item.Items != null)
					{
						Items.Add(new ProgramMenuClassItem(item.Items));
					}
				}
			}
		}

		public override int Count
		{
			get { return Items != null ? Items.Count : 0; }
		}

		public ProgramMenuClassItem Add(ProgramMenuClassItem Base)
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
					// Each entry is cast to ProgramMenuClassItem, so an entry of another type
					// throws and ends in the catch.
					foreach (ProgramMenuClassItem item in Items)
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
			if (this.ApplicationClass != null)
			{
				// Without an ApplicationClass, the JSON carries no ApplicationClassId key at all.
				json.Add("ApplicationClassId", this.ApplicationClass.ApplicationClassId);
			}
            if (Items != null)
            {
				JsonItem JI = json.Add("Items", "");
				JI.Items = new JsonArray();
                JI.Type = DataType.Json;
                foreach (ProgramMenuClassItem item in Items)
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

		/// <summary>
		/// Both Equals overloads return an AdvCompare of this menu and Other instead of a bool, and
		/// neither overrides object.Equals.
		/// </summary>
		public AdvCompare Equals(ProgramMenu Other)
		{
			return new AdvCompare(this, Other);
		}

		public AdvCompare Equals(ProgramMenuClass Other)
		{
			return new AdvCompare(this, Other);
		}
	}
}
