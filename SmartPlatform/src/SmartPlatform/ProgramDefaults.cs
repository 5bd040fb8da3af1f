/*
 * Collects program defaults keyed by application class id, holding at most one per class and
 * keeping the first one added. ToData turns them into rows numbered from 0. It reports the outcome
 * in the returned SqlResult instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform
{
	public class ProgramDefaults : Disposable
	{
		private DisposableDictionary<int, ProgramDefault> Items = new DisposableDictionary<int, ProgramDefault>();

		public ProgramDefaults()
		{
		}

		/// <summary>
		/// The copy holds the same ProgramDefault instances as Base, not new ones, keyed again by
		/// their class id.
		/// </summary>
		public ProgramDefaults(ProgramDefaults Base)
		{
			if (Base != null && Base.Items != null && Base.Items.Count > 0)
			{
				foreach (ProgramDefault item in Base)
				{
					if (Items != null && !Items.ContainsKey(item.ApplicationClass.ApplicationClassId))
					{
						Items.Add(item.ApplicationClass.ApplicationClassId, item);
					}
				}
			}
		}

		public int Count
		{
			get { return Items != null ? Items.Count : 0; }
		}

		public ProgramDefault Add(ProgramDefault Item)
		{
			// An item with no class, or whose class is already present, is not stored but is still
			// returned. Callers cannot tell from the return value whether it was added.
			if (Item.ApplicationClass != null && !Items.ContainsKey(Item.ApplicationClass.ApplicationClassId))
			{
				Items.Add(Item.ApplicationClass.ApplicationClassId, Item);
			}
			return Item;
		}

		public ProgramDefault this[int ApplicationClassId]
		{
			get => Items != null && Items.ContainsKey(ApplicationClassId) ? Items[ApplicationClassId] : null;
		}

		internal ProgramDefault GetByIndex(int Index)
		{
			if (Items != null && Index >= 0 && Index < Items.Count)
			{
				// Position follows the dictionary's key enumeration order, not a sorted order of
				// class ids.
				int Key = Items.Keys.ElementAt(Index);
				return Items.ContainsKey(Key) ? Items[Key] : null;
			}
			return null;
		}

		public IEnumerator<ProgramDefault> GetEnumerator()
		{
			if (Items != null)
			{
				return Items.Values.GetEnumerator();
			}
			return Enumerable.Empty<ProgramDefault>().GetEnumerator();
		}

		public AdvData ToData(AdvUser User, RunOption RunOption)
		{
			AdvData Data = new AdvData();
			try
			{
				if( Items != null && Items.Count > 0)
				{
					int Index = 0;
					foreach (ProgramDefault item in this)
					{
						if(item != null)
						{
							// Index advances only for non-null items, so row numbers stay
							// consecutive; for example, items A, null, B give rows 0 and 1.
							Data.Table.Add(item.ToData(Index++));
						}
					}
				}
				Data.SqlResult.ResultType = ResultType.Success;
			}
			catch (Exception ex)
			{
				Application.Savelog(User, RunOption, LogType.Exception, ResultType.Any, "", Application.Message(Messages.ErrorConvertData), ex.Message);
				// A failure is logged and the result is replaced with ErrorOperation and -1, while
				// rows already added stay in Table.
				Data.SqlResult = new SqlResult(ResultType.ErrorOperation, -1, ex.Message);
			}
			return Data;
		}

		public void Clear()
		{
			if( Items != null && Items.Count > 0)
			{
				Items.Clear();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (Items != null)
					{
						Items?.Clear();
						Items = null;
					}
				}
				disposed = true;
			}
			base.Dispose(true);
		}
	}
}
