/*
 * Keeps ProgramModel records keyed by model name, compared without regard to case, and turns them
 * into rows of an AdvData table. Models are added directly, copied from any BaseModel, or built
 * from schema, name, script and type, and a name that is already present is not stored again.
 * Count, name lookup and the enumerator all cope with a null store, which Dispose leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace SmartFramework.Net.SmartPlatform
{
	public class ProgramModels : BaseModels
	{
		[JsonIgnore]
		public int ProgramId { get; private set; }

		private DisposableDictionary<string, ProgramModel> Items = new DisposableDictionary<string, ProgramModel>(StringComparer.OrdinalIgnoreCase);

		public ProgramModels() { }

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
		public void Add(ProgramModel DataModel)
		{
			if (Items == null)
				Items = new DisposableDictionary<string, ProgramModel>();
			if (!string.IsNullOrEmpty(DataModel.ModelName))
				if (!Items.ContainsKey(DataModel.ModelName))
					Items.Add(DataModel.ModelName, DataModel);
		}

		/// <summary>
		/// Lookup by position is not supported here, so every index returns null.
		/// </summary>
		public override BaseModel this[int index] => null;
		public override BaseModel this[string ModelName] => Items != null ? Items.ContainsKey(ModelName) ? Items[ModelName] : null : null;
		public override IEnumerator<BaseModel> GetEnumerator()
		{
			if (Items != null)
				return Items.Values.GetEnumerator();
			else
				return Enumerable.Empty<BaseModel>().GetEnumerator();
		}

		/// <summary>
		/// Scans the stored models and returns the first whose ProgramModelId equals Id, or null
		/// when none match or the store is empty.
		/// </summary>
		public ProgramModel GetById(int Id)
		{
			if (Items != null)
				if (Items.Count > 0)
					foreach (ProgramModel item in Items.Values)
					{
						if (item.ProgramModelId == Id)
							return item;
					}
			return null;
		}
		public override AdvData ToData(AdvUser User, RunOption RunOption)
		{
			AdvData data = new AdvData();
			try
			{
				if (Items != null)
					if (Items.Count > 0)
					{
						// Rows are numbered from 0 in the order the dictionary gives its values,
						// and an empty store still ends in Success.
						int index = 0;
						foreach (ProgramModel item in Items.Values)
							data.Table.Add(item.ToData(index++));
					}
				data.SqlResult.ResultType = ResultType.Success;
			}
			catch (Exception e)
			{
				// A failure is logged and the result becomes Unsuccess with -1 and the message,
				// while rows added before the failure stay in the table.
				Application.Savelog(User, RunOption, LogType.Error, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData), e.Message);
				data.SqlResult = new SqlResult(ResultType.Unsuccess, -1, e.Message);
			}
			return data;
		}
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (Items != null)
						Items.Clear();
					Items = null;
				}
				disposed = true;
			}
			base.Dispose(true);
		}
		/// <summary>
		/// Stores a new ProgramModel copied from Base but returns Base itself, not the stored copy.
		/// </summary>
		public override BaseModel Add(BaseModel Base)
		{
			if (Base != null)
			{
				if (!Items.ContainsKey(Base.ModelName))
					Items.Add(Base.ModelName, new ProgramModel(Base));
			}
			return Base;
		}
		/// <summary>
		/// Returns null when the name is already taken and leaves the existing model unchanged.
		/// </summary>
		public override BaseModel Add(string ModelSchema, string ModelName, string ModelScript, DataModelType ModelType)
		{
			if (!Items.ContainsKey(ModelName))
			{
				ProgramModel ProgramModel = new ProgramModel();
				ProgramModel.ModelSchema = ModelSchema;
				ProgramModel.ModelName = ModelName;
				ProgramModel.ModelScript = ModelScript;
				ProgramModel.ModelType = ModelType;
				Items.Add(ModelName, ProgramModel);
				return ProgramModel;
			}
			return null;
		}
		public override void Remove(string ModelName)
		{
			if (Items.ContainsKey(ModelName))
				Items.Remove(ModelName);
		}
		public override void Clear()
		{
			if (Items != null)
				Items.Clear();
		}
	}
}
