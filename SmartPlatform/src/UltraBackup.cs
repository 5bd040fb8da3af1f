/*
 * Collects the database connections that one backup run will process and folds their outcomes into
 * one user-facing result. A caller adds connections by name and connection string, and fills in
 * each connection's database name, file address and Result as the work proceeds. It then calls
 * Result to turn the collected outcomes into a success or error message.
 */
using System.Collections.Generic;
using System.Linq;
public class UltraConnection
{
    /// <summary>
    /// نام
    /// </summary>
	public string Name { get; set; }

    /// <summary>
    /// خود کانکشن است
    /// </summary>
    public string Connection { get; set; }

    /// <summary>
    /// نام دیتابیس
    /// </summary>
    public string DataBaseName { get; set; }

    /// <summary>
    /// آدرس بک آپ
    /// </summary>
    public string DataBaseAddress { get; set; }

    public SqlResult Result { get; internal set; }
}

public class UltraConnections
{
    /// <summary>
    /// Kept in insertion order, so Result inspects connections in the order they were added.
    /// </summary>
    private List<UltraConnection> Items = new List<UltraConnection>();

    public int Count
    {
        get { return Items.Count; }
    }

    public bool ContainsValue(string Connection)
    {
        foreach (UltraConnection Item in Items)
        {
            // The comparison is ordinal and ignores case, so connection strings that differ only
            // in letter case count as the same one.
            if (string.Equals(Item.Connection, Connection, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    public UltraConnection Add(string Name, string Connection)
    {
        UltraConnection UltraConnection = new UltraConnection();

        UltraConnection.Name = Name;
        UltraConnection.Connection = Connection;

        Items.Add(UltraConnection);

        return UltraConnection;
    }

    public IEnumerator<UltraConnection> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<UltraConnection>().GetEnumerator();
        }
    }

    internal FunctionResult Result(AdvUser User)
    {
        foreach (UltraConnection Item in Items)
        {
            // A connection whose Result is still null is skipped. The first non-successful one
            // ends the loop, and its Note is appended to the ErrorInBackup text.
            if (Item.Result != null && Item.Result.ResultType != ResultType.Successfull)
            {
                return new FunctionResult(ResultType.InformationWindow, User.Message(Messages.ErrorInBackup) + Item.Result.Note);
            }
        }

        return new FunctionResult(User.Message(Messages.BackupSuccess));
    }
}
