/*
 * Caches boards, so each one is read from Boards and BoardItems once and is then served from
 * memory, and finds boards by board id or by owner. Load checks GetById first. On a miss it builds
 * a Dashboard from the row, calls its Load to build the item tree, and only then adds it.
 * GetByUser relies on the GroupId that the Dashboard row constructor fills from the GroupId or the
 * UserId column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeRa
{
    /// <summary>
    /// Cache of loaded boards, searched by board id or by owner.
    /// </summary>
    public class DashboardList: AdvBase
    {
        /// <summary>
        /// Created together with the list and set to null only by Dispose.
        /// </summary>
        private DisposeList<Dashboard> Items = new DisposeList<Dashboard>();
        public DashboardList() { }
        /// <summary>
        /// Each board is deep-copied with its item tree, so boards in the new list can be changed
        /// without touching the source.
        /// </summary>
        public DashboardList(DashboardList Base)
        {
            if (Base != null && Base.Count > 0)
            {
                foreach (Dashboard Obj in Base)
                {
                    this.Add(new Dashboard(Obj));
                }
            }
        }
        public int Count
        {
            get
            {
                if (this.Items != null)
                {
                    return this.Items.Count;
                }
                else
                {
                    return 0;
                }
            }
        }
        public Dashboard this[int Index]
        {
            get
            {
                if (Index >= 0 && Index < this.Items.Count)
                {
                    return this.Items[Index];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Index >= 0 && Index < this.Items.Count)
                {
                    this.Items[Index] = value;
                }
            }
        }
        public Dashboard GetById(int BoardId)
        {
            // Returns the first board with a matching id, or null, and skips null entries.
            return this.Items.Find(x => x != null && x.BoardId == BoardId);
        }
        /// <summary>
        /// The user's own board comes first. Failing that, a board whose GroupId equals the parent
        /// user's id is used.
        /// </summary>
        public Dashboard GetByUser(AdvUser User)
        {
            // Example: user 7 with parent 2, and cached boards with GroupId 2 then 7, gets the
            // board with GroupId 7 even though the other one comes first.
            Dashboard Temp = this.Items.Find(x => x != null && x.GroupId == User.UserId);
            if (Temp == null)
            {
                Temp = this.Items.Find(x => x != null && x.GroupId == User.ParentId);
            }
            return Temp;
        }
        public IEnumerator<Dashboard> GetEnumerator()
        {
            if (this.Items != null)
            {
                return this.Items.GetEnumerator();
            }
            else
            {
                return Enumerable.Empty<Dashboard>().GetEnumerator();
            }
        }
        /// <summary>
        /// A null board is not stored and null is returned. Nothing stops the same board from being
        /// added twice.
        /// </summary>
        public Dashboard Add(Dashboard Base)
        {
            if (Base != null)
            {
                this.Items.Add(Base);
                return Base;
            }
            else
            {
                return null;
            }
        }
        public void Remove(Dashboard Base)
        {
            if (Base != null)
            {
                this.Items.Remove(Base);
            }
        }
        public void Clear()
        {
            this.Items.Clear();
        }
        /// <summary>
        /// Returns a cached board, or reads it and its items from the database and caches it. A
        /// missing or deleted board returns null and is not cached.
        /// </summary>
        public Dashboard Load(AdvUser User, RunOption RunOption, int BoardId)
        {
            // A cached board is returned as it is, without rereading the database. Remove or Clear
            // is needed to force a fresh read.
            Dashboard Temp = this.GetById(BoardId);
            if (Temp == null)
            {
                using (SqlOption Option = new SqlOption())
                {
                    using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption,
                        Option, "Select top 1 * from Boards where (Deleted=0)and(BoardId=" + BoardId.ToString() + ")"))
                    {
                        if (Data.Read())
                        {
                            Temp = new Dashboard(new DetailList(Data.RowToDetail()));
                            // The item tree is built before the board is cached, so any board
                            // found later by GetById already has its items.
                            Temp.Load(User, RunOption);
                            this.Add(Temp);
                        }
                    }
                }
            }
            return Temp;
        }
        private bool disposed;
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing && this.Items != null)
                {
                    this.Items.Dispose();
                    this.Items = null;
                }
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
    }

}
