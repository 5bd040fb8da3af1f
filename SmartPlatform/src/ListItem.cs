/*
 * Holds an ordered list of named string settings and a task record that is saved to a "Tasks"
 * table. SettingList can be filled by copying another list, from the first row of a data reader or
 * from a DetailList. Lookups by name go through the string indexer, which the Add, AddReplace,
 * Remove and IsNull helpers all rely on. Settings can be exported as a DetailList, as AdvData rows
 * or as a JSON array. TaskItem reads its fields from a DetailList; its Save inserts a new row the
 * first time and updates that row on later calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

public class SettingList : AdvBase
{
    private bool disposed = false;
    /// <summary>
    /// Set to null by Dispose, which is why the members below check for null; after disposal Count
    /// is 0 and enumeration yields nothing.
    /// </summary>
    private DisposeList<SettingItem> Items = new DisposeList<SettingItem>();
    public SettingList() { }
    /// <summary>
    /// Uses Append rather than Add, so duplicate names in Base are copied as they are instead of
    /// being merged.
    /// </summary>
    public SettingList(SettingList Base)
    {
        if (Base != null && Base.Count > 0)
            foreach (SettingItem Node in Base)
                Append(Node);
    }
    /// <summary>
    /// Only the first row is read: each column name becomes a setting name, with that row's value
    /// as its text. With no rows the list stays empty.
    /// </summary>
    public SettingList(AdvData Data)
    {
        if (Data.Read())
            for (int i = 0; i < Data.Columns.Count; i++)
                Add(Data.Columns[i], Data[i].ToString());
    }
    public SettingList(DetailList List)
    {
        for (int i = 0; i < List.Count; i++)
            Add(List[i].DetailName, List[i].ToString());
    }
    public IEnumerator<SettingItem> GetEnumerator()
    {
        return Items == null ? Enumerable.Empty<SettingItem>().GetEnumerator() : (IEnumerator<SettingItem>)Items.GetEnumerator();
    }
    public int Count
    {
        get { return Items == null ? 0 : Items.Count; }
    }
    /// <summary>
    /// An index at or past Count returns null instead of throwing, and a set at such an index is
    /// ignored.
    /// </summary>
    public SettingItem this[int index]
    {
        get
        {
            if (index < Count)
                return Items[index];
            else return null;
        }
        set { if (index < Count) Items[index] = value; }
    }
    /// <summary>
    /// Compares stored names with the lowercased argument, so a stored name matches only if it is
    /// already in that lowercase form. With duplicates, the first match wins.
    /// </summary>
    public SettingItem this[string SettingName]
    {
        get
        {
            return Items == null || Items.Count <= 0
                ? null
                : Items.Find(x => x != null && x.SettingName == SettingName.ToLower());
        }
    }
    /// <summary>
    /// If the name already exists, the existing item is returned and SettingValue is not applied;
    /// use AddReplace to overwrite.
    /// </summary>
    public SettingItem Add(string SettingName, string SettingValue)
    {
        SettingItem section = this[SettingName];
        if (section == null)
        {
            section = new SettingItem(SettingName, SettingValue);
            if (Items != null)
                Items.Add(section);
        }
        return section;
    }
    public SettingItem Add(int SettingId, string SettingName, string SettingValue)
    {
        SettingItem section = this[SettingName];
        if (section == null)
        {
            section = new SettingItem(SettingId, SettingName, SettingValue);
            if (Items != null)
                Items.Add(section);
        }
        return section;
    }
    /// <summary>
    /// Creates the item if the name is missing; otherwise overwrites the id and value of the first
    /// match in place.
    /// </summary>
    public SettingItem AddReplace(int SettingId, string SettingName, string SettingValue)
    {
        SettingItem Section = this[SettingName];
        if (Section == null)
        {
            Section = new SettingItem(SettingId, SettingName, SettingValue);
            if (Items != null)
                Items.Add(Section);
        }
        else
        {
            Section.SettingId = SettingId;
            Section.SettingValue = SettingValue;
        }
        return Section;
    }
    public SettingItem AddReplace(string SettingName, string SettingValue)
    {
        return AddReplace(0, SettingName, SettingValue);
    }
    /// <summary>
    /// Always adds a new item, even when the name already exists, so the list can hold duplicates.
    /// </summary>
    public SettingItem Append(SettingItem Base)
    {
        return Base == null
            ? null
            : Append(Base.SettingId, Base.SettingName, Base.SettingValue);
    }
    private SettingItem Append(string SettingName, string SettingValue)
    {
        SettingItem section = new SettingItem(0, SettingName, SettingValue);
        if (Items != null)
            Items.Add(section);
        return section;
    }
    public SettingItem Append(int SettingId, string SettingName, string SettingValue)
    {
        SettingItem section = new SettingItem(SettingId, SettingName, SettingValue);
        if (Items != null)
            Items.Add(section);
        return section;
    }
    /// <summary>
    /// Removes only the first item with that name.
    /// </summary>
    public void Remove(string SettingName)
    {
        if (Items != null && this[SettingName] != null)
            Items.Remove(this[SettingName]);
    }
    public void Clear()
    {
        Items.Clear();
    }
    public DetailList GetDetail()
    {
        DetailList L = new DetailList();
        foreach (SettingItem S in this)
            L.Add(S.SettingName, S.SettingValue);
        return L;
    }

    /// <summary>
    /// Tests the item's ToString text, not SettingValue directly.
    /// </summary>
    public bool IsNullOrEmpty(string Name)
    {
        return this[Name] == null || string.IsNullOrEmpty(this[Name].ToString());
    }
    public bool IsNullOrWhiteSpace(string Name)
    {
        return this[Name] == null || string.IsNullOrWhiteSpace(this[Name].ToString());
    }
    /// <summary>
    /// Builds one row per setting, with Index counting from 0. Square brackets in names and values
    /// are escaped the same way in both, so "a[b]" becomes "a[%b%]".
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();
        try
        {
            int index = 0;
            foreach (SettingItem Setting in this)
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Index", index.ToString());
                Row.Add("SettingId", Setting.SettingId);
                string Name = Setting.SettingName.Replace("[", "[%").Replace("]", "%]");
                Row.Add("SettingName", Name);
                string Title = User.Language.GetString(Name);
                Row.Add("SettingTitle", Name);
                string Value = Setting.SettingValue.Replace("[", "[%").Replace("]", "%]");
                Row.Add("SettingValue", Value);
                Data.Table.Add(Row);
                index++;
            }
            // Reached only if every row converted.
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            // On failure the error is logged and the result is marked as an error, but any rows
            // added before the exception stay in Data.Table.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "",
                Application.Message(Messages.ErrorConvertData), ex.Message);
            Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return Data;
    }
    /// <summary>
    /// Writes each setting as an object with SettingName and SettingValue, using the same bracket
    /// escaping as ToData, and returns them as a JSON array.
    /// </summary>
    internal string SaveToJson()
    {
        using (DetailList Out = new DetailList())
        {
            foreach (SettingItem Setting in this)
            {
                DetailItem Prm = Out.Append("", "");
                Prm.DetailType = DetailType.Object;
                Prm.Detail = new DetailList();
                string Name = Setting.SettingName.Replace("[", "[%").Replace("]", "%]");
                Prm.Add("SettingName", Name);
                string Value = Setting.SettingValue.Replace("[", "[%").Replace("]", "%]");
                Prm.Add("SettingValue", Value);
            }
            return DetailCompiler.SaveToJson(Out, DetailType.Array);
        }
    }
    /// <summary>
    /// The disposed flag makes repeated calls skip the release of Items; the base class is still
    /// called each time.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            disposed = true;
        }
        base.Dispose(disposing);
    }
}

public class TaskItem : AdvBase
{
    public string TaskName;
    /// <summary>
    /// -1 marks a task that has not been inserted yet; Save relies on this to choose between insert
    /// and update.
    /// </summary>
    public int TaskId = -1;
    public int ProgramId = Code.UserProgram;
    public string TaskAction;
    public string TaskType;
    public string OccurDay;
    public string OccurTime;
    public string StartDate;
    public string EndDate;
    /// <summary>
    /// StartDate and EndDate are not read here, so they keep whatever the caller assigns before
    /// Save.
    /// </summary>
    public TaskItem(DetailList BaseDetail)
    {
        // A value that is not a number leaves the Code.UserProgram default in place.
        if (int.TryParse(BaseDetail["ProgramId"].ToString(), out int ParsedProgramId))
            ProgramId = ParsedProgramId;
        TaskName = BaseDetail["TaskName"].ToString();
        TaskAction = BaseDetail["TaskAction"].ToString();
        TaskType = BaseDetail["TaskType"].ToString();
        OccurDay = BaseDetail["OccurDay"].ToString();
        OccurTime = BaseDetail["OccurTime"].ToString();
    }
    public SqlResult Save(AdvUser User, RunOption RunOption)
    {
        using (DetailList Prm = new DetailList())
        {
            // Save falls back to the user's current program when ProgramId is -1 or the
            // Code.UserProgram default.
            if (ProgramId != -1 && ProgramId != Code.UserProgram)
                Prm.Add("ProgramId", ProgramId, FieldType.Integer);
            else Prm.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Integer);
            Prm.Add("TaskName", TaskName);
            Prm.Add("TaskAction", TaskAction);
            Prm.Add("TaskType", TaskType, FieldType.Integer);
            Prm.Add("OccurDay", OccurDay);
            Prm.Add("OccurTime", OccurTime, FieldType.Time);
            // Start and end dates are parsed in the user's calendar type and rewritten as
            // Gregorian dates in the user's zone; the parse message in Msg is not checked.
            Prm.Add("StartDate", AdvDate.ToString(User.Zone, CalendarType.Gregorian,
                AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), StartDate, out ActionMessage Msg)), FieldType.Date);
            Prm.Add("EndDate", AdvDate.ToString(User.Zone, CalendarType.Gregorian,
                AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), EndDate, out Msg)), FieldType.Date);
            Prm.Add("Deleted", "false", FieldType.Boolean);
            using (SqlOption Opt = new SqlOption())
                if (TaskId == -1)
                {
                    // On insert, LastDate is passed as the SQL expression for one day before the
                    // current date rather than as a literal value.
                    Prm.Add("LastDate", "dateadd(day,-1,getdate())", FieldType.binary);
                    SqlResult result = User.Business(RunOption).Query().ProInsert(User, RunOption, Opt, "Tasks", Prm, "TaskId");
                    // Storing the new key means a second Save on the same object takes the update
                    // branch instead of inserting again.
                    TaskId = (int)result.ResultId;
                    return result;
                }
                else
                {
                    // The update is keyed on TaskId.
                    Prm.Add("TaskId", TaskId.ToString(), FieldType.AutoInc);
                    return User.Business(RunOption).Query().ProUpdate(User, RunOption, Opt, "Tasks", Prm, "TaskId");
                }
        }
    }
}
