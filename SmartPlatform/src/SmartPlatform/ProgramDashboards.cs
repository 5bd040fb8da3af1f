/*
 * Keeps a program's dashboards in a list and chooses the one to show a user. GetByUser matches a
 * board's application class against the user's own class for one platform, or against the user's
 * group class when the user has no class. Dispose releases the list and sets it to null, after
 * which Count reads 0 and enumeration is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform
{
	public class ProgramDashboards : BaseDashboards
	{
		public DisposableList<ProgramDashboard> Items = new DisposableList<ProgramDashboard>();

		public ProgramDashboards()
		{
		}

		/// <summary>
		/// Each board is rebuilt with new ProgramDashboard(item), so the copy shares no board
		/// instances with Base. A null or empty Base gives an empty collection.
		/// </summary>
		public ProgramDashboards(ProgramDashboards Base)
		{
			if (Base != null && Base.Count > 0)
			{
				foreach (ProgramDashboard item in Base)
				{
					Add(new ProgramDashboard(item));
				}
			}
		}

		public ProgramDashboard GetById(int ProgramBoardId)
		{
			if (Items != null)
			{
				return Items.Find(q => q.ProgramBoardId == ProgramBoardId);
			}
			return null;
		}

		/// <summary>
		/// The user's own class wins; the group class is consulted only when the user has no class.
		/// Returns the default board of the class and type, else the first match, or null.
		/// </summary>
		public ProgramDashboard GetByUser(AdvUser User, RunOption RunOption, PlatformType Platform)
		{
			if (Items != null)
			{
				// When the user has a class, the group is never consulted. A class with no board
				// for the platform therefore yields null, even if the group class has one.
				if (User.UserClasses != null)
				{
					// Example: for class 5 with boards A then B on the platform, B is returned if
					// it is the default. If neither is the default, A is returned because it comes
					// first in list order.
					return Items.Find(q => q.ApplicationClass != null && q.ApplicationClass.ApplicationClassId == User.UserClasses.ApplicationClassId && q.BoardType == Platform && q.BoardDefault)
						?? Items.Find(q => q.ApplicationClass != null && q.ApplicationClass.ApplicationClassId == User.UserClasses.ApplicationClassId && q.BoardType == Platform);
				}
				else
				{
					UserGroup Group = User.GetGroup(RunOption);
					if (Group.GroupClass != null)
					{
						return Items.Find(q => q.ApplicationClass != null && q.ApplicationClass.ApplicationClassId == Group.GroupClass.ApplicationClassId && q.BoardType == Platform && q.BoardDefault)
							?? Items.Find(q => q.ApplicationClass != null && q.ApplicationClass.ApplicationClassId == Group.GroupClass.ApplicationClassId && q.BoardType == Platform);
					}
				}
				return null;
			}
			return null;
		}

		public int Count
		{
			get { return (Items != null) ? Items.Count : 0; }
		}

		public ProgramDashboard this[int Index]
		{
			// Out-of-range reads return null and out-of-range writes are ignored instead of
			// throwing.
			get => (Index >= 0 && Index < Items.Count) ? Items[Index] : null;
			set
			{
				if (Index >= 0 && Index < Items.Count)
				{
					Items[Index] = value;
				}
			}
		}

		public IEnumerator<BaseDashboard> GetEnumerator()
		{
			if (Items != null)
			{
				return Items.GetEnumerator();
			}
			return Enumerable.Empty<BaseDashboard>().GetEnumerator();
		}

		public ProgramDashboard Add(ProgramDashboard Base)
		{
			if (Base != null)
			{
				Items.Add(Base);
				return Base;
			}
			return null;
		}

		public void Remove(ProgramDashboard Base)
		{
			if (Base != null)
			{
				Items.Remove(Base);
			}
		}

		public void Clear()
		{
			Items?.Clear();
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
