/*
 * Keeps a collection of UserGroup objects with lookups by id, name and code. It can fold a flat
 * list into a tree by moving each group under its parent, and it exports the groups to AdvData
 * rows or Json. Groups added through Add are new UserGroup instances built from the argument, and
 * the collection disposes its list on Dispose. GroupStart and GroupPolicy are small typed wrappers
 * over BaseStart and BasePolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DormeRo
{
    [ClassProperty(Name = "UserGroups")]
    public class UserGroups : Disposable
    {
        public Business Parent { get; private set; }
        /// <summary>
        /// Owned list, set to null on Dispose. After that, Count is 0 and every lookup returns null
        /// because of the null checks.
        /// </summary>
        private DisposableList<UserGroup> Items = new DisposableList<UserGroup>();
        public UserGroups(){}
        public UserGroups(UserGroups Base) 
        {
            Parent = Parent;
            if (Base != null && Base.Count > 0)
                foreach (UserGroup Item in Base)
                    Add(new UserGroup(Item));
        }
        public int Count
        {
            get
            {
                if (Items != null)
                    return Items.Count;
                return 0;
            }
        }
        /// <summary>
        /// Searches only this level, not nested Groups, and returns the first match when ids
        /// repeat.
        /// </summary>
        public UserGroup this[long GroupId]
        {
            get
            {
                if (Items != null && Items.Count > 0)
                    return Items.Find(x => x != null && x.GroupId == GroupId);
                return null;
            }
        }
        /// <summary>
        /// The name match ignores case; a null or empty name returns null without searching.
        /// </summary>
        public UserGroup this[string GroupName]
        {
            get
            {
                if (!string.IsNullOrEmpty(GroupName) && Items != null && Items.Count > 0)
                    return Items.Find(x => x != null && string.Equals(x.GroupName, GroupName, StringComparison.OrdinalIgnoreCase));
                return null;
            }
        }
        /// <summary>
        /// Any index at or beyond Count gives null instead of an exception.
        /// </summary>
        public UserGroup GetIndex(int Index)
        {
            if (Index < Count) return Items[Index];
            return null;
        }
        public UserGroup GetByCode(string GroupCode) 
        {
            if (!string.IsNullOrEmpty(GroupCode) && Items != null && Items.Count > 0)
                return Items.Find(x => x != null && string.Equals(x.GroupCode, GroupCode, StringComparison.OrdinalIgnoreCase));
            return null;
        }
        public IEnumerator<UserGroup> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();
            return Enumerable.Empty<UserGroup>().GetEnumerator();
        }
        /// <summary>
        /// Stores a new UserGroup built from Base, not Base itself, and returns that stored
        /// instance; a null argument adds nothing.
        /// </summary>
        public UserGroup Add(UserGroup Base)
        {
            if (Base != null)
            {
                if (Items == null) Items = new DisposableList<UserGroup>();
                UserGroup Item = new UserGroup(Base);
                Items.Add(Item);
                return Item;
            }
            return null;
        }

        public UserGroup Add(AdvData Data)
        {
            if (Data != null)
            {
                UserGroup Item = new UserGroup(Data.RowToDetail());
                Items.Add(Item);
                return Item;
            }
            return null;
        }
        public void Clear(){ if (Items != null) Items.Clear(); }
        /// <summary>
        /// Depth-first search: this level first, then each child's Groups in list order, recursing
        /// through their own FindGroup.
        /// </summary>
        private UserGroup FindGroup(long GroupId)
        {
            UserGroup Found = this[GroupId];
            if (Found != null || Items == null) return Found;
            foreach (UserGroup Item in Items)
                if (Item != null && Item.Groups != null && (Found = Item.Groups.FindGroup(GroupId)) != null) return Found;
            return null;
        }
        /// <summary>
        /// Moves every group whose ParentId names a group found anywhere in the tree into that
        /// parent's Groups, turning a flat list into a hierarchy. Groups with ParentId 0 or an
        /// unknown parent stay at this level.
        /// </summary>
        public bool Renew() 
        {
            int Index = 0;
            while (Index < Items.Count)
            {
                if (Items[Index].ParentId != 0)
                {
                    UserGroup ParentUserGroup = FindGroup(Items[Index].ParentId);
                    if (ParentUserGroup != null)
                    {
                        if (ParentUserGroup.Groups == null) ParentUserGroup.Groups = new UserGroups();
                        ParentUserGroup.Groups.Add(Items[Index]);
                        // Removing shifts the next item into the current slot, which is why Index
                        // advances only when nothing was moved. For [A with id 1 and parent 0, B
                        // with id 2 and parent 1], A stays at slot 0, B goes under A, and the
                        // count drops to 1.
                        Items.Remove(Items[Index]);
                    }
                    else Index = Index + 1;
                }
                else Index = Index + 1;
            }
            return false;
        }
        /// <summary>
        /// Exports either this level (ParentId 0) or the children of the top-level group with that
        /// id, as rows numbered from 0. A missing parent, or one without children, yields an empty
        /// table marked Success. Exceptions are logged and reported as ErrorConvert with -1.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption, int ParentId = 0, bool SubGroup = true)
        {
            int Index = 0;
            AdvData Data = new AdvData();
            try
            {
                UserGroups UserGroups = null;
                if (ParentId != 0)
                {
                    UserGroup ParentUserGroup = this[ParentId];
                    if (ParentUserGroup != null && ParentUserGroup.Groups != null) UserGroups = ParentUserGroup.Groups;
                }
                else UserGroups = this;
                if (UserGroups != null && UserGroups.Count > 0)
                    foreach (UserGroup UserGroup in UserGroups)
                    {
                        Data.Table.Add(UserGroup.ToData(User, RunOption, Index, true));
                        Index = Index + 1;
                    }
                Data.SqlResult.ResultType = ResultType.Success;
            }
            catch(Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.SystemError, ResultType.None, string.Empty, Application.Message(Messages.ErrorConvertData, null), ex.Message);
                Data.SqlResult = new SqlResult(ResultType.ErrorConvert, -1, ex.Message);
            }
            return Data;
        }
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                    if (Items != null) { Items.Dispose(); Items = null; }
                disposed = true;
            }
            base.Dispose(true);
        }
        /// <summary>
        /// Each group is added with an empty key and type Single.
        /// </summary>
        public override Json ToJson()
        {
            Json Data = new Json();
            foreach (UserGroup Group in Items)
                Data.Add(string.Empty, Group.ToJson()).Type = DataType.Single;
            return Data;
        }
    }
    /// <summary>
    /// Start record for a group; GroupId and UserStartId are left out of JSON output.
    /// </summary>
    [ClassProperty(Name = "GroupStart")]
    public class GroupStart : BaseStart
    {
        [JsonIgnore]
        public int UserStartId { get;set; }
        [JsonIgnore]
        public int GroupId { get; set; }
        public GroupStart(){ }
        public GroupStart(int GroupId) { this.GroupId = GroupId; }
        /// <summary>
        /// A null list leaves both ids at zero.
        /// </summary>
        public GroupStart(JsonList Base)
        {
            if (Base != null) Load(Base);
        }
        public GroupStart(GroupStart Base)
        {
            Copy(Base);
        }
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
                disposed = true;
            base.Dispose(true);
        }
    }
    [ClassProperty(Name = "GroupPolicy")]
    public class GroupPolicy : BasePolicy
    {
        public GroupPolicy() : base() { }
    }
}
