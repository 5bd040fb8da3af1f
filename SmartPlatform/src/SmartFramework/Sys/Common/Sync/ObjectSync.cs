/*
 * Describes objects for synchronization. An ObjectSync is a Sync record whose object code, name
 * and hash are views over the base SyncCode, SyncName and SyncHash, plus its JSON and a list of
 * named item entries, each with a SyncType. ObjectSyncs collects these records, finds them by name
 * or code without regard to case, and flattens them into data rows with one fixed column set.
 */
namespace SmartFramework.Sys.Common.Sync
{
    public class ObjectSyncItem : Disposable
    {
        #region Field

        public string ItemName { get; set; }

        public SyncType SyncType { get; set; }

        #endregion Field

        #region New/Free

        public ObjectSyncItem(string ItemName, SyncType ItemType)
        {
            SyncType = ItemType;
            this.ItemName = ItemName;
        }

        #endregion New/Free

        #region Dispose

        /// <summary>
        /// Holds nothing to release; it only marks itself disposed before the base runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion Dispose
    }

    public class ObjectSync : global::Sync
    {
        #region Field

        /// <summary>
        /// Each of these three properties reads and writes the matching base field, so both names
        /// always show the same value.
        /// </summary>
        public string ObjectCode
        {
            get { return SyncCode; }
            set { SyncCode = value; }
        }

        public string ObjectName
        {
            get { return SyncName; }
            set { SyncName = value; }
        }

        public string ObjectHash
        {
            get { return SyncHash; }
            set { SyncHash = value; }
        }

        public string ObjectJson { get; set; }

        /// <summary>
        /// Created on the first Add; until then Count is 0.
        /// </summary>
        private DisposableList<ObjectSyncItem> Items;

        public int Count
        {
            get
            {
                if (Items != null)
                {
                    return Items.Count;
                }
                else
                    return 0;
            }
        }

        #endregion Field

        #region New/Free

        /// <summary>
        /// Name and code go to the base constructor in that order, and the hash is set afterwards
        /// on the base field.
        /// </summary>
        public ObjectSync(string ObjectName, string ObjectCode, string ObjectHash)
            : base(ObjectName, ObjectCode)
        {
            SyncHash = ObjectHash;
        }

        /// <summary>
        /// With a null Base the record keeps whatever the base parameterless constructor set.
        /// </summary>
        public ObjectSync(AdvUser User, RunOption RunOption, JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
            }
        }

        #endregion New/Free

        #region Data

        /// <summary>
        /// Appends without checking the name, so the same item name may be listed more than once.
        /// </summary>
        public ObjectSyncItem Add(string ItemName, SyncType ItemType)
        {
            if (Items == null)
            {
                Items = new DisposableList<ObjectSyncItem>();
            }
            ObjectSyncItem Base = new(ItemName, ItemType);
            Items.Add(Base);
            return Base;
        }

        #endregion Data

        #region String

        public override string ToString()
        {
            return ObjectName;
        }

        #endregion String

        #region Dispose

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

        #endregion Dispose
    }

    public class ObjectSyncs : Syncs
    {
        #region Field

        public int ObjectCount { get; set; }

        #endregion Field

        #region New/Free

        /// <summary>
        /// Appends with no duplicate check, so lookups by name or code return the first match.
        /// </summary>
        public ObjectSync Add(ObjectSync Base)
        {
            Items.Add(Base);
            return Base;
        }

        /// <summary>
        /// The object record with this name, or null.
        /// </summary>
        public ObjectSync this[string ObjectName]
        {
            // Only ObjectSync entries are tested; entries of other Sync types in the shared list
            // are passed over.
            get { return (ObjectSync)Items.Find(x => x is ObjectSync o && string.Equals(o.ObjectName, ObjectName, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>
        /// The object record with this code, or null.
        /// </summary>
        public ObjectSync GetByCode(string ObjectCode)
        {
            return (ObjectSync)Items.Find(x => x is ObjectSync o && string.Equals(o.ObjectCode, ObjectCode, StringComparison.OrdinalIgnoreCase));
        }

        #endregion New/Free

        #region Override

        /// <summary>
        /// Writes one row per record, with Index counting from 0 and eight fixed columns. The
        /// foreach casts each entry to ObjectSync, so an entry of another Sync type throws
        /// InvalidCastException and lands in the catch. The catch logs it and returns the rows made
        /// so far with an ErrorProgram result.
        /// </summary>
        public override AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new();
            int Index = 0;
            try
            {
                foreach (ObjectSync ObjectSync in Items)
                {
                    Data.Table.Add(new AdvDataRow
                    {
                        { "Index", Index++ },
                        { "ObjectCode", ObjectSync.ObjectCode },
                        { "ObjectName", ObjectSync.ObjectName },
                        { "ObjectHash", ObjectSync.ObjectHash },
                        { "ObjectJson", ObjectSync.ObjectJson },
                        { "SyncStatus", ObjectSync.SyncStatus },
                        { "SyncType", ObjectSync.SyncType },
                        { "SaveDate", ObjectSync.SaveDate }
                    });
                }
                Data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Program, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData), ex.Message);
                Data.SqlResult = new SqlResult(ResultType.ErrorProgram, -1, ex.Message);
            }
            return Data;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                    {
                        // Empties the list rather than disposing each record here;
                        // base.Dispose(true) runs after.
                        Items.Clear();
                    }
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion Override
    }
}
