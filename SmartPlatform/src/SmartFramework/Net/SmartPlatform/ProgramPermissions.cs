/*
 * Models program permissions and their per-object items, and carries them between JSON, data rows
 * and the database by code rather than by id. ProgramPermission holds a permission's fields. Its
 * ToJson writes the permission set's SetCode, and its JSON constructor turns that code back into
 * PermissionSetId. ProgramPermissionItem links to its permission and object in the same way,
 * through PermissionCode and ObjectCode, and also holds the view, insert, edit and delete flags.
 * ProgramPermissionItems owns a disposable list of items and converts them into an AdvData table
 * with numbered rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace SmartFramework.Net.SmartPlatform
{
    public class ProgramPermission : Disposable, ICompare<ProgramPermission>
    {
        [JsonIgnore]
        public int ProgramPermissionId { get; set; }

        [JsonIgnore]
        public int ProgramId { get; set; }

        [JsonIgnore]
        public int PermissionSetId { get; set; }

		[Equal]
		public string PermissionCode { get; private set; }

		[Equal]
        public string PermissionName { get; set; }

        [Equal]
        public string PermissionTitle { get; set; }

        [Equal]
        public string PermissionNote { get; set; }

		/// <summary>
		/// The default of true means a new permission counts as active unless loading or a caller
		/// sets it otherwise.
		/// </summary>
		[Equal]
		public bool PermissionActive { get; set; } = true;
		[Equal]
		public DateTime StartDate { get; set; }

		[Equal]
		public DateTime EndDate { get; set; }

		[Equal]
		public int Order { get; set; }

		/// <summary>
		/// JsonIgnore keeps both policy collections out of System.Text.Json output.
		/// </summary>
		[JsonIgnore, LoadIgnore]
		public ProgramPolicies Policies { get; set; }

		[JsonIgnore, LoadIgnore]
		public UserPolicies UserPolicies { get; set; }

		/// <summary>
		/// Sets only the id. The strings stay null, the dates stay at DateTime.MinValue and
		/// PermissionActive stays true.
		/// </summary>
		public ProgramPermission(int ProgramPermissionId)
        {
            this.ProgramPermissionId = ProgramPermissionId;
        }
        /// <summary>
        /// A null Base gives an object with only the default values. A Base that has no SetCode
        /// leaves PermissionSetId at zero.
        /// </summary>
        public ProgramPermission(AdvUser User, RunOption RunOption, JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
                // The permission set is resolved from its code; when the code is not found, the
                // handler's value is stored and its message is dropped.
                if (Base["SetCode"] != null)
					PermissionSetId = ProgramPermissionSetHandler.GetByCode(User, RunOption, Base["SetCode"].ToString(), out ActionMessage me);
            }
		}

        /// <summary>
        /// Returns PermissionName, which may be null when no name was loaded.
        /// </summary>
        public override string ToString()
        {
            return PermissionName;
        }
        public AdvDataRow ToDataRow(AdvUser User)
        {
			// The row always carries the three ids and the name, title and note. The program
			// columns are added only when the program is found.
			AdvDataRow data = new AdvDataRow();
			data.Add("ProgramPermissionId", ProgramPermissionId);
			data.Add("ProgramId", ProgramId);
			data.Add("PermissionSetId", PermissionSetId);
			// The program name and title appear only when the program is known; otherwise both
			// columns are left out.
			ProgramInfo programInfo = Application.Programs[ProgramId];
			if (programInfo != null)
			{
				data.Add("ProgramName", programInfo.ProgramName);
				// Language-key titles are translated for the user, and plain titles are shown as
				// written.
				if (Code.IsLanguageTitle(programInfo.ProgramTitle))
					data.Add("ProgramTitle", User.Language.GetString(programInfo.ProgramTitle));
                else
					data.Add("ProgramTitle", programInfo.ProgramTitle);
			}
			data.Add("PermissionName", PermissionName);
			data.Add("PermissionTitle", PermissionTitle);
			data.Add("PermissionNote", PermissionNote);
			return data;
		}
		public Json ToJson(AdvUser User, RunOption RunOption)
        {
            // Ids are left out of the JSON, so the permission set is written by its code and can
            // be resolved again on load.
            Json json = base.ToJson();
            // When the set id cannot be opened, SetCode is left out, so loading that JSON back
            // leaves PermissionSetId at zero.
            ProgramPermissionSet set = ProgramPermissionSetHandler.Open(User, RunOption, PermissionSetId);
            if (set != null)
                json.Add("SetCode", set.SetCode);
            return json;
		}
		/// <summary>
		/// The class holds nothing of its own to release, so it only marks itself disposed before
		/// calling base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
		/// <summary>
		/// This method takes a ProgramPermission and returns an AdvCompare, so it is an overload
		/// and does not replace object.Equals(object).
		/// </summary>
		public AdvCompare Equals(ProgramPermission Other) { return new AdvCompare(this, Other); }
	}
    public class ProgramPermissionItem : Disposable
    {
        [JsonIgnore]
        public int ProgramPermissionItemId { get; set; }

        [JsonIgnore]
        public int ProgramPermissionId { get; internal set; }

        [JsonIgnore]
        public int ObjectId { get; internal set; }
        public string ItemCode { get; internal set; }
        public bool CanView { get; internal set; }
        public bool CanInsert { get; internal set; }
        public bool CanEdit { get; internal set; }
        public bool CanDelete { get; internal set; }

		/// <summary>
		/// A null Base leaves all four flags false and both link ids at zero.
		/// </summary>
		public ProgramPermissionItem(AdvUser User, RunOption RunOption, JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
                // Related records are linked by code, because ids stored in JSON would not carry
                // across databases.
                if (!Base.IsNull("PermissionCode"))
                    ProgramPermissionId = ProgramPermissionHandler.GetByCode(User, RunOption, Base["PermissionCode"].ToString(), out ActionMessage me);
                // As with PermissionCode, the handler's message is dropped and its returned id is
                // stored as it is.
                if (!Base.IsNull("ObjectCode"))
                    ObjectId = ObjectHandler.GetByCode(User, RunOption, Base["ObjectCode"].ToString(), out ActionMessage me2);
            }
        }
        public override AdvDataRow ToData(int Index)
        {
            return new AdvDataRow(this, Index);
        }
		public Json ToJson(AdvUser User, RunOption RunOption)
		{
			// The JSON is built field by field instead of from base.ToJson(), so
			// ProgramPermissionItemId and the raw ids never appear in it. For example, an item
			// with ProgramPermissionId 0 and ObjectId 5 writes ObjectCode, ItemCode and the four
			// flags.
			Json json = new Json();
            // A zero id means no link, and then that code is left out of the JSON.
            if (ProgramPermissionId > 0)
                json.Add("PermissionCode", ProgramPermissionHandler.GetCode(User, RunOption, ProgramPermissionId));
            if (ObjectId > 0)
				json.Add("ObjectCode", ObjectHandler.GetCode(User, RunOption, ObjectId));
			json.Add("ItemCode", ItemCode);
			json.Add("CanView", CanView);
			json.Add("CanInsert", CanInsert);
			json.Add("CanEdit", CanEdit);
			json.Add("CanDelete", CanDelete);
			return json;
		}
	}
    public class ProgramPermissionItems : Disposable
    {
        /// <summary>
        /// The collection owns this list and disposes it in Dispose.
        /// </summary>
        private DisposableList<ProgramPermissionItem> Items = new DisposableList<ProgramPermissionItem>();

        public int Count
        {
            get
            {
                return Items.Count;
            }
        }
        /// <summary>
        /// Returns the same item it was given, so a caller can add an item and keep using it in one
        /// step.
        /// </summary>
        public ProgramPermissionItem Add(ProgramPermissionItem permission)
        {
            Items.Add(permission);
            return permission;
        }
        public void Clear()
        {
            Items.Clear();
        }

        public List<ProgramPermissionItem> GetItems()
        {
            // Returns the inner list itself, so changes made by callers alter this collection.
            return Items;
        }

        /// <summary>
        /// This public GetEnumerator is what lets foreach run over the collection. After Dispose
        /// sets Items to null, it yields nothing.
        /// </summary>
        public IEnumerator<ProgramPermissionItem> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();
            else
                return Enumerable.Empty<ProgramPermissionItem>().GetEnumerator();
        }

        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData data = new AdvData();
            try
            {
                // For items [a, null, b], a becomes row 0 and b becomes row 1.
                int index = 0;
                foreach (ProgramPermissionItem item in this)
                {
                    // Null entries are skipped without taking a row number, so the numbering stays
                    // continuous.
                    if (item != null)
                        data.Table.Add(item.ToData(index++));
                }
                data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception e)
            {
                // A failure is logged and recorded as Unsuccess with -1 and the exception message.
                // The table is still returned, holding whatever rows were added before the
                // failure.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Empty, Titles.Permission, Messages.ErrorConvertData, e.Message);
                data.SqlResult = new SqlResult(ResultType.Unsuccess, -1, e.Message);
            }
            return data;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                    if (Items != null)
                    {
                        Items.Dispose();
                        // Setting Items to null after disposal is what makes GetEnumerator take
                        // its empty path.
                        Items = null;
                    }
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
