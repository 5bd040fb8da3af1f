/*
 * Builds a user's tasks from parsed JSON and turns tasks and their items into AdvData tables.
 * UserTask lets the base task read the JSON first, then adds its own ids, looks up its program by
 * TaskCode and takes its Count and enumeration from a UserTaskItems list. UserTaskItems turns each
 * JSON child that has its own children into a UserTaskItem, which fills itself through Load.
 * UserTasks keeps whole tasks in the order they were added. Each ToData numbers rows from zero
 * and, on an exception, logs it and marks the result as an error with -1. Each collection disposes
 * the list it holds when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace TaldeVio.SmartPlatform.Classes
{
    /// <summary>
    /// A task whose Count and enumeration come from its Items list.
    /// </summary>
    public class UserTask : BaseTask
    {
        public Int32 UserTaskId {get;set;}
        public Int32 UserId { get; set; }
        public ProgramInfo Program { get; set; }
        /// <summary>
        /// Count checks Items for null because Items is a public field that callers can reassign.
        /// </summary>
        public override Int32 Count
        {
            get
            {
                if (Items != null)
                {
                    return Items.Count;
                }
                return 0;
            }
        }


        /// <summary>
        /// Starts as an empty list so Count and enumeration work on a task built with the
        /// parameterless constructor.
        /// </summary>
        public UserTaskItems Items = new UserTaskItems();

        public UserTask()
        { }

        /// <summary>
        /// The base constructor runs first, so TaskCode is already set when Program is looked up.
        /// Ids that are missing or not integers stay 0.
        /// </summary>
        public UserTask(AdvUser User, RunOption RunOption, JsonList Base) : base(Base)
        {
            if (Base != null)
            {
                if (!Base.IsNull("UserTaskId"))
                {
                    if (Int32.TryParse(Base["UserTaskId"].ToString(), out Int32 _UserTaskId))
                    {
                        UserTaskId = _UserTaskId;
                    }
                }

                if (!Base.IsNull("UserId"))
                {
                    if (Int32.TryParse(Base["UserId"].ToString(), out Int32 _UserId))
                    {
                        UserId = _UserId;
                    }
                }

                // Program stays null when there is no TaskCode.
                if (TaskCode != null)
                {
                    // The program list is fetched from the user for this RunOption each time a
                    // task is built from JSON.
                    Program = User.Programs(RunOption).GetByCode(TaskCode);
                }

                // The empty list is kept unless an Items node with children is present.
                if (Base["Items"] != null && Base["Items"].Items != null)
                {
                    // The children of the Items node are passed, not the node itself, so each
                    // child with its own children becomes one UserTaskItem.
                    Items = new UserTaskItems(Base["Items"].Items);
                }
            }
        }
        public override String ToString()
        {
            return TaskName;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing && (Items != null))
                {
                    // Items is disposed but not set to null, so the field still refers to the
                    // disposed list afterwards.
                    Items.Dispose();
                }
                disposed = true;
            }
            // The disposed flag is set before this call, so a second Dispose skips the list and
            // only reaches the base again.
            base.Dispose(true);
        }

        public override IEnumerator<BaseTaskItem> GetEnumerator()
        {
            // Items are yielded as BaseTaskItem in the order they were added.
            return Items.GetEnumerator();
        }
    }

    public class UserTaskItem : BaseTaskItem
    {
        /// <summary>
        /// JsonIgnore leaves this id out when System.Text.Json serializes or deserializes the item.
        /// </summary>
        [JsonIgnore]
        public Int32 UserTaskItemId { get; set; }

        /// <summary>
        /// A null Base leaves every property at its default.
        /// </summary>
        public UserTaskItem(JsonList Base)
        {
            if (Base != null)
            {
                this.Load(Base);
            }
        }

        public override AdvDataRow ToData(Int32 Index)
        {
           // The index comes from the caller, so the numbering is decided by UserTaskItems.ToData.
           return new AdvDataRow(this, Index);
        }

        public override String ToString()
        {
            return ItemName;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                // The only field declared here is an integer id, so disposing the item just sets
                // the flag and calls the base.
                disposed = true;
            }
            base.Dispose(true);
        }
    }

    public class UserTaskItems : BaseTaskItems
    {
        public DisposableList<UserTaskItem> Items = new DisposableList<UserTaskItem>();

        public UserTaskItems()
        { }

        /// <summary>
        /// Skips null entries and entries without child items.
        /// </summary>
        public UserTaskItems(JsonList Base)
        {
            if (Base != null)
            {
                foreach (JsonItem _Item in Base)
                {
                    if (_Item != null && _Item.Items != null)
                    {
                        Add(new UserTaskItem(_Item.Items));
                    }
                }
            }
        }

        public override Int32 Count
        {
            get
            {
                return Items.Count;
            }
        }

        /// <summary>
        /// Returns null when Index is at or past the end.
        /// </summary>
        public UserTaskItem this[Int32 Index]
        {
            get
            {
                // With three items, an Index of 2 returns the last one and an Index of 3 returns
                // null.
                if (Items != null && Index < Items.Count)
                {
                    return Items[Index];
                }
                return null;
            }
        }

        /// <summary>
        /// Null is ignored. There is no duplicate check, and the argument is returned as given.
        /// </summary>
        public UserTaskItem Add(UserTaskItem Base)
        {
            if (Base != null)
            {
                Items.Add(Base);
            }
            return Base;
        }

        public override IEnumerator<BaseTaskItem> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.GetEnumerator();
            }
            // An empty sequence is returned when Items is null, so enumeration never sees a null
            // list.
            return Enumerable.Empty<UserTaskItem>().GetEnumerator();
        }

        /// <summary>
        /// Row indexes are zero-based in list order. On failure, rows built so far are kept and the
        /// result carries -1.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData _AdvData = new AdvData();

            try
            {
                if (Items != null && Items.Count > 0)
                {
                    Int32 _Index = 0;
                    // _Index++ passes the value before it is increased. With items A and B, the
                    // rows get indexes 0 and 1.
                    foreach (UserTaskItem _Item in Items)
                    {
                        _AdvData.Table.Add(_Item.ToData(_Index++));
                    }
                }
                // Success is set only after every row has been added, so an exception in any row
                // skips it.
                _AdvData.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception _Exception)
            {
                // This log uses the business title and passes the message constant directly.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Business, Messages.ErrorInCreateData, _Exception.Message);
                _AdvData.SqlResult = new SqlResult(ResultType.Error, -1, _Exception.Message);
            }
            return _AdvData;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing && (Items != null))
                {
                    Items.Dispose();
                }
                disposed = true;
            }
            base.Dispose(true);
        }
    }

    /// <summary>
    /// Holds the user's tasks in insertion order.
    /// </summary>
    public class UserTasks : BaseTasks
    {
        /// <summary>
        /// The list is private, so Add is the only way to add tasks, and Add never stores null.
        /// </summary>
        private DisposableList<UserTask> Items = new DisposableList<UserTask>();

        public UserTasks()
        {
        }

        public override Int32 Count
		{
			get
			{
                return Items.Count;
			}
        }
				

        public UserTask Add(UserTask Base)
        {
            if (Base != null)
            {
                Items.Add(Base);
            }
            // The argument is returned even when it is null, so a caller can pass it straight
            // through.
            return Base;
        }

        public override IEnumerator<BaseTask> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.GetEnumerator();
            }
            return Enumerable.Empty<BaseTask>().GetEnumerator();
        }

        /// <summary>
        /// Each row is built from the task itself with a zero-based index.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData _AdvData = new AdvData();

            try
            {
                Int32 _Index = 0;
                // Enumerating this goes through GetEnumerator above, which returns an empty
                // sequence if the list is null.
                foreach (BaseTask _BaseTask in this)
                {
                    // The row is built from the task object itself. The first task gets index 0.
                    _AdvData.Table.Add(new AdvDataRow(_BaseTask, _Index++));
                }

                _AdvData.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception _Exception)
            {
                // This log uses an empty title and gets its message text through
                // Application.Message, unlike UserTaskItems.ToData.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", Application.Message(Messages.ErrorConvertData), _Exception.Message);
                // Rows added before the exception stay in the table alongside the error result.
                _AdvData.SqlResult = new SqlResult(ResultType.Error, -1, _Exception.Message);
            }
            return _AdvData;
        }
        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing && (Items != null))
                {
                    Items.Dispose();
                }
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
