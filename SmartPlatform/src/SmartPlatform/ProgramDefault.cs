/*
 * Describes a program default tied to an application class, filled from JSON or copied from
 * another instance. It is written out either as a data row carrying the class id or as JSON
 * carrying the class code.
 */
using System;
using System.Text.Json.Serialization;

namespace SmartPlatform
{
	public class ProgramDefault : BaseDefault
	{
		[JsonIgnore]
		public int ProgramDefaultId { get; set; }
		[JsonIgnore]
		public int ProgramId { get; set; }
		/// <summary>
		/// Excluded from Load, so the JSON constructor resolves it separately from the
		/// ApplicationClassId key through Application.ApplicationInfo.Classes.
		/// </summary>
		[JsonIgnore]
		[LoadIgnore]
		public ApplicationClass ApplicationClass { get; set; }

		public ProgramDefault()
		{
		}

		public ProgramDefault(JsonList Base)
		{
			if (Base != null)
			{
				Load(Base);
				// A missing or non-numeric ApplicationClassId leaves ApplicationClass null, and
				// ToData then adds no ApplicationClassId column.
				if (Base["ApplicationClassId"] != null && int.TryParse(Base["ApplicationClassId"].ToString(), out var ApplicationClassId))
				{
					ApplicationClass = Application.ApplicationInfo.Classes[ApplicationClassId];
				}
			}
		}

		public ProgramDefault(ProgramDefault Base)
		{
			if (Base != null)
			{
				Copy(Base);
				ApplicationClass = Base.ApplicationClass;
			}
		}

		public override AdvDataRow ToData(int Index)
		{
			AdvDataRow Data = new AdvDataRow(this, Index);
			if (ApplicationClass != null)
			{
				Data.Add("ApplicationClassId", ApplicationClass.ApplicationClassId);
			}
			return Data;
		}

        public override Json ToJson()
        {
			Json json = new Json(this);
			if(ApplicationClass != null)
			{
                json.Add("ClassCode", ApplicationClass.ClassCode);
            }
			return json;
        }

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
