/*
 * Holds program permissions read from data rows, keeps them in an owning collection, and exports
 * them as JSON or as data tables. Each AdvPermission gets its fields from a DetailList. It can
 * also check whether a group may use it by reading the UserPermissions table. AdvPermissions finds
 * entries by "#id" or by name, and filters them by text into an AdvData table. One overload of
 * that export adds a per-group Checked column. Disposing the collection disposes its inner list,
 * and after that enumeration yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A named permission for a program, built from a data row.
/// </summary>
public class AdvPermission : AdvBase
{
    /// <summary>
    /// Readonly, so only the constructors can set it. Checked, ToJson, ToDataRow and the "#" lookup
    /// all use it as the key.
    /// </summary>
    public readonly int PermissionId = 0;
    /// <summary>
    /// Only the row constructor sets this; the id-only constructor leaves it null. Neither ToJson
    /// nor ToDataRow writes it out.
    /// </summary>
    public readonly string PermissionCode;
    public int ProgramId { get; set; }

    public string Name { get; set; }
    public string Title { get; set; }
    public string Note { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Defaults to true, so a row without a PermissionActive column gives an active permission.
    /// Neither export writes it out.
    /// </summary>
    public bool Active { get; set; } = true;

    /// <summary>
    /// Every other member keeps its default: Name stays null, so ToString returns null and a lookup
    /// by name can never match this entry.
    /// </summary>
    public AdvPermission(int PermissionId)
    {
        this.PermissionId = PermissionId;
    }
    /// <summary>
    /// Each member is set only when its column is present and not null, so missing columns keep
    /// their defaults. Most columns carry a "Permission" prefix, but ProgramId does not.
    /// </summary>
    public AdvPermission(DetailList Base)
    {
        if (Base["PermissionId"] != null)
        {
            // A missing or non-numeric PermissionId leaves it at 0.
            int.TryParse(Base["PermissionId"].ToString(), out this.PermissionId);
        }
        if (Base["PermissionCode"] != null)
        {
            this.PermissionCode = Base["PermissionCode"].ToString();
        }

        if (Base["ProgramId"] != null)
        {
            // An unparsable ProgramId keeps 0. ToDataRow then looks up program 0, and that lookup
            // decides whether program columns are added.
            if (int.TryParse(Base["ProgramId"].ToString(), out int Value)) ProgramId = Value;
        }
        if (Base["PermissionActive"] != null)
        {
            this.Active = Code.CheckBoolean(Base["PermissionActive"].ToString());
        }

        if (Base["PermissionName"] != null)
        {
            this.Name = Base["PermissionName"].ToString();
        }
        if (Base["PermissionTitle"] != null)
        {
            this.Title = Base["PermissionTitle"].ToString();
        }
        if (Base["PermissionNote"] != null)
        {
            this.Note = Base["PermissionNote"].ToString();
        }
    }

    #region Method
    /// <summary>
    /// True only when the group has a row for this permission that is not deleted and whose CanUse
    /// is true.
    /// </summary>
    public bool Checked(AdvUser User, RunOption RunOption, int GroupId)
    {
        using (SqlOption SqlOption = new SqlOption())
        {
            // The ids are integers formatted into the SQL text, so the values can't add SQL text
            // of their own.
            using (AdvData SqlData = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from UserPermissions where (Deleted=0)and(PermissionId=" + PermissionId.ToString() + ")and(UserId=" + GroupId.ToString() + ")"))
            {
                // Only the first matching row is read, so any duplicate rows for the same
                // permission and group are ignored.
                if (SqlData.Read())
                {
                    return Code.CheckBoolean(SqlData["CanUse"].ToString());
                }
                else
                {
                    return false;
                }
            }
        }
    }

    public override string ToString()
    {
        // Returns null when the row had no PermissionName.
        return Name;
    }

    /// <summary>
    /// Writes out only PermissionId, ProgramId, Name, Title and Note; Active and PermissionCode are
    /// not included. The JSON is built before the using block disposes the DetailList.
    /// </summary>
    internal string ToJson()
    {
        using (DetailList DetailList = new DetailList())
        {
            DetailList.Add("PermissionId", PermissionId, FieldType.Integer);
            DetailList.Add("ProgramId", ProgramId, FieldType.Integer);
            DetailList.Add("Name", Name);
            DetailList.Add("Title", Title);
            DetailList.Add("Note", Note);

            return DetailCompiler.SaveToJson(DetailList, DetailType.Object);
        }
    }
    /// <summary>
    /// Builds the row that both ToData overloads use. The columns come in a fixed order: the two
    /// ids, the optional program columns, then Name, Title and Note.
    /// </summary>
    internal AdvDataRow ToDataRow(AdvUser User)
    {
        AdvDataRow DataRow = new AdvDataRow();
        DataRow.Add("PermissionId", PermissionId);
        DataRow.Add("ProgramId", ProgramId);
        // ProgramName and ProgramTitle are left out when the program is not loaded.
        ProgramInfo Program = Application.Programs[ProgramId];
        if (Program != null)
        {
            DataRow.Add("ProgramName", Program.ProgramName);
            // A title that is a language key is translated into the user's language.
            if (Code.IsLanguageTitle(Program.ProgramTitle))
            {
                DataRow.Add("ProgramTitle", User.Language.GetString(Program.ProgramTitle));
            }
            else
            {
                DataRow.Add("ProgramTitle", Program.ProgramTitle);
            }
        }
        DataRow.Add("Name", Name);
        DataRow.Add("Title", Title);
        DataRow.Add("Note", Note);

        return DataRow;
    }
    #endregion
}

public class AdvPermissions : AdvBase
{
    /// <summary>
    /// The collection owns this list, and Dispose disposes it. GetItems returns it as a List, so
    /// the caller works on the same instance.
    /// </summary>
    private DisposeList<AdvPermission> Items = new DisposeList<AdvPermission>();

    public int Count { get { return Items.Count; } }

    /// <summary>
    /// Nothing stops duplicates or null entries from being added. Lookups and ToData skip null
    /// entries. The same instance is returned so the call can be chained.
    /// </summary>
    public AdvPermission Add(AdvPermission permission)
    {
        Items.Add(permission);
        return permission;
    }
    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// A name starting with "#" is a lookup by id, e.g. "#12" finds PermissionId 12; anything else
    /// matches Name ignoring case. Names that fail CheckName return null.
    /// </summary>
    public AdvPermission this[string Name]
    {
        get
        {
            // CheckName runs before the "#" test, so an id lookup such as "#12" works only if
            // CheckName accepts the "#" character.
            if (string.IsNullOrEmpty(Name) || !Code.CheckName(Name)) return null;

            if (Count > 0)
            {
                if (Name.StartsWith("#"))
                {
                    // Replace removes every "#", so "#1#2" is read as id 12.
                    if (int.TryParse(Name.Replace("#", string.Empty), out int Index))
                    {
                        // When ids repeat, the first entry in insertion order wins; the same holds
                        // for names.
                        return Items.Find(x => x != null && x.PermissionId == Index);
                    }
                    return null;
                }
                else
                {
                    return Items.Find(x => x != null && x.Name != null && string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase));
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Returns the inner list itself, so changes made by the caller change this collection.
    /// </summary>
    public List<AdvPermission> GetItems()
    {
        return Items;
    }

    /// <summary>
    /// Lets both ToData overloads use foreach over this. After Dispose sets Items to null,
    /// enumeration yields nothing instead of throwing.
    /// </summary>
    public IEnumerator<AdvPermission> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<AdvPermission>().GetEnumerator();
    }

    #region ToData
    /// <summary>
    /// An empty Text lists all permissions; otherwise Title or Name must contain Text, which is
    /// case-sensitive.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption, string Text)
    {
        // Rows are added in the collection's insertion order.
        AdvData Data = new AdvData();
        try
        {
            if (string.IsNullOrEmpty(Text))
            {
                foreach (AdvPermission Item in this)
                {
                    if (Item != null)
                    {
                        Data.Table.Add(Item.ToDataRow(User));
                    }
                }
            }
            else
            {
                foreach (AdvPermission Item in this)
                {
                    if (Item != null)
                    {
                        // The ?. makes a null Title or Name count as no match. A permission that
                        // matches on both is still added only once.
                        if (Item.Title?.Contains(Text) == true || Item.Name?.Contains(Text) == true)
                        {
                            Data.Table.Add(Item.ToDataRow(User));
                        }
                    }
                }
            }

            // Success is set only after every row has been added. If an exception is thrown, the
            // rows added so far stay in Data.Table, and SqlResult is replaced with an error result
            // using -1 and the exception message.
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Permission, Messages.ErrorConvertData, ex.Message);
            Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }

        return Data;
    }
    /// <summary>
    /// Adds a Checked column per row for the group; this runs one query per permission.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption, int GroupId, string Text)
    {
        AdvData Data = new AdvData();
        try
        {
            if (string.IsNullOrEmpty(Text))
            {
                foreach (AdvPermission Item in this)
                {
                    if (Item != null)
                    {
                        AdvDataRow DataRow = Item.ToDataRow(User);
                        // Checked runs a query for each permission, so ten rows mean ten queries.
                        // A failing query ends the loop in the catch below, and the error is
                        // logged.
                        DataRow.Add("Checked", Item.Checked(User, RunOption, GroupId));

                        Data.Table.Add(DataRow);
                    }
                }
            }
            else
            {
                foreach (AdvPermission Item in this)
                {
                    if (Item != null)
                    {
                        // The filter is the same as in the overload without a group. Only the rows
                        // that pass it pay for a query.
                        if (Item.Title?.Contains(Text) == true || Item.Name?.Contains(Text) == true)
                        {
                            AdvDataRow DataRow = Item.ToDataRow(User);
                            DataRow.Add("Checked", Item.Checked(User, RunOption, GroupId));
                            Data.Table.Add(DataRow);
                        }
                    }
                }
            }

            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Permission, Messages.ErrorConvertData, ex.Message);
            Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }

        return Data;
    }
    #endregion

    #region Dispose
    private bool disposed = false;

    /// <summary>
    /// The disposed flag makes a second call skip the list, but base.Dispose still runs on every
    /// call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    // Setting Items to null is what makes GetEnumerator return an empty sequence
                    // after disposal.
                    Items = null;
                }
            }
            disposed = true;
        }

        base.Dispose(disposing);
    }
    #endregion
}
