/*
 * Provides SQL Server data access on Microsoft.Data.SqlClient: running queries and stored
 * procedures, inserting, updating and soft-deleting one row built from JSON field lists, and
 * reading catalog data such as schemas, tables, procedures, columns and indexes. Most operations
 * open a new connection through GetConnection, run one command and collect the server's info
 * messages in a StringBuilder local to that call. Failures are saved through SaveError and
 * returned as result objects carrying the event id. ExecuteReader turns result sets into AdvData
 * tables for the reading methods. The catalog and row-editing methods build SQL text and send it
 * through ExecSQL, RunSQL or ExecSQLScaler, so they share that error and debug handling.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using System.Data;
using System.Data.Common;
using System.Numerics;
using System.Text;

/// <summary>
/// Implements AdvQueryBase for SQL Server. Each instance is bound to one connection string, set in
/// the constructor and not changed afterwards, and no connection is kept open between calls; a
/// connection lives only inside the method that opened it.
/// </summary>
public class AdvQuerySQL : AdvQueryBase
{
    /// <summary>
    /// Parsed connection settings. This stays null when the constructor got an empty string or one
    /// that failed to parse. GetConnection and IsConnected both test for null before doing
    /// anything, so a null here makes most operations report that no connection could be opened.
    /// </summary>
    private SqlConnectionStringBuilder ConnectString;
    /// <summary>
    /// Result of the last probe by IsConnected, starting as default(ConnectionType). A new probe
    /// runs only while it equals Unknown or when the caller passes ReConnect; otherwise the stored
    /// value is returned unchanged.
    /// </summary>
    private ConnectionType ConnectionType;

    /// <summary>
    /// Turns the stored connection string into a builder by decrypting it, expanding short codes,
    /// parsing it and then forcing encryption. Failures are written to the log rather than thrown,
    /// so the constructor itself does not fail; a bad string shows up later as a null connection
    /// and an ErrorMissing result.
    /// </summary>
    public AdvQuerySQL(AdvUser User, RunOption RunOption, string ConnectionString, String DataVersion)
    {
        // An empty DataVersion is treated as "SQL10", which makes the paging ExecSQL use the
        // ROW_NUMBER rewrite rather than OFFSET/FETCH.
        if (string.IsNullOrEmpty(DataVersion))
        {
            this.DataVersion = "SQL10";
        }
        else
        {
            this.DataVersion = DataVersion;
        }
        if (!string.IsNullOrEmpty(ConnectionString))
        {
            // Decryption runs first, so that the short-code check and the parser below both see
            // the plain connection text.
            ConnectionString = Application.GetDecryptConnection(ConnectionString);
            // When the decrypted text contains short codes, they are compiled for this user and
            // run option, with an empty JSON object as the data, before the text is parsed.
            if (Code.CheckShortCode(ConnectionString))
            {
                ConnectionString = ShortCodes.Compile(User, RunOption, ConnectionString, null, new JsonObject());
            }
            try
            {
                ConnectString = new SqlConnectionStringBuilder(ConnectionString);
                // Encrypt is set after parsing, so it overrides any Encrypt value written in the
                // stored string, and the server must support encrypted connections for Open to
                // succeed.
                ConnectString.Encrypt = SqlConnectionEncryptOption.Mandatory;
            }
            catch (Exception e)
            {
                // A parse error leaves ConnectString null. Only the exception message is logged,
                // and the caller of the constructor is not told.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Fail, "", "", e.Message);
            }
        }
        else
        {
            // An empty string is logged with the platform's standard message and also leaves
            // ConnectString null.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Fail, "", "", Application.Message(Messages.ErrorConnectionStringEmpty));
        }
    }
    /// <summary>
    /// Opens a new connection for one caller, who then owns it and must dispose it. The result is
    /// null when there is no builder or when opening fails, and in that second case the reason is
    /// appended to SqlNote.
    /// </summary>
    public override SqlConnection GetConnection(StringBuilder SqlNote)
    {
        if (ConnectString != null)
        {

            try
            {
                SqlConnection Connection = new SqlConnection(ConnectString.ConnectionString); ;
                // Info and print messages from the server on this connection are appended to the
                // caller's SqlNote as "line: message" entries, one per error in the event. This is
                // how the methods below return server warnings and PRINT output in their notes.
                Connection.InfoMessage += new SqlInfoMessageEventHandler((sender, e) =>
                {
                    if (e.Errors != null)
                    {
                        foreach (SqlError Err in e.Errors)
                        {
                            // Each entry ends with a CR-LF pair, so several messages read as
                            // separate lines in the note.
                            SqlNote.Append(Err.LineNumber.ToString() + ": " + Err.Message + "\r\n");
                        }
                    }
                    else
                    {
                        SqlNote.Append(e.Message);
                    }
                });

                // The SET command runs on the session that was just opened, so each later command
                // on this connection executes with ARITHABORT ON. The command object is disposed
                // at the end of the block, but the connection stays open and is returned.
                using (SqlCommand Command = Connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "SET ARITHABORT ON;";
                    Connection.Open();
                    Command.ExecuteNonQuery();
                    return Connection;
                }
            }
            catch (Exception e)
            {
                // The failure text goes both into the caller's note and into the application log.
                // The caller itself only sees null.
                SqlNote.Append(e.Message);
                Application.ApplicationLog.Append(LogType.Error, "", e.Message);
                return null;
            }
        }
        return null;
    }
    /// <summary>
    /// Reports whether the database can be reached and keeps the answer in ConnectionType. Without
    /// a builder it returns Disconnect and does not probe. Otherwise a probe runs only when the
    /// stored state is Unknown or ReConnect is true, and the stored value is returned in every
    /// case.
    /// </summary>
    public override ConnectionType IsConnected(AdvUser User, RunOption RunOption, bool ReConnect)
    {
        if (ConnectString == null)
        {
            return ConnectionType.Disconnect;
        }
        if (this.ConnectionType == ConnectionType.Unknown | ReConnect)
        {
            StringBuilder SqlNote = new StringBuilder();
            try
            {
                // The probe opens a connection and disposes it straight away. A null connection
                // means GetConnection has already failed and written the reason into SqlNote.
                using (SqlConnection Connection = GetConnection(SqlNote))
                {
                    if (Connection != null)
                    {
                        try
                        {
                            this.ConnectionType = ConnectionType.Connect;
                        }
                        catch (SqlException e)
                        {
                            this.ConnectionType = ConnectionType.Disconnect;
                            if (OnError != null)
                            {
                                OnError("Connection Error", SqlNote.ToString() + e.Message);
                            }
                        }
                    }
                    else
                    {
                        // A connection that could not be opened is stored as Disconnect, so later
                        // calls without ReConnect return Disconnect without probing again.
                        this.ConnectionType = ConnectionType.Disconnect;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception that escapes the probe is stored as Error, a state separate from
                // Disconnect, and is logged together with any notes gathered so far.
                this.ConnectionType = ConnectionType.Error;
                Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorIsConnected, "", SqlNote.ToString(), e.Message);
            }

        }
        return (ConnectionType);
    }
    /// <summary>
    /// Runs one SQL text and reads all of its result sets into an AdvData. The steps are: optional
    /// debug console, count the call on the user, reject empty SQL, open a connection, bind
    /// parameters from SqlOption, read, close, and record the outcome on the console.
    /// </summary>
    public override AdvData ExecSQL(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlString)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        // A console entry is created only in debug mode and only for SQL that comes from a
        // program. The catalog queries below that pass SqlSource.Platform therefore never create
        // one.
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlQuery, "ExecSQL", RunOption.SaveToJson(User), SqlString);
        }
        if (User != null)
        {
            // DataCount goes up once for each call made for the user, including calls that go on
            // to fail.
            User.DataCount++;
        }

        // Null or empty SQL is saved through SaveError and returned as ErrorMissing with the event
        // id, and the database is not contacted.
        if (string.IsNullOrEmpty(SqlString))
        {
            long EventId = SaveError(User, RunOption, Application.Message(Messages.EmptyQuery), "", SqlString, 0, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), User.Message(Messages.EmptyQuery));
            }
            return new AdvData(ResultType.ErrorMissing, EventId, User.Message(Messages.EmptyQuery));
        }
        try
        {
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {
                    using (SqlCommand Command = new SqlCommand(SqlString, Connection))
                    {

                        // SqlOption.SetParameters receives the command before it runs, so any
                        // parameters it adds are bound to this SQL text.
                        Command.CommandTimeout = SqlOption.TimeOut;
                        SqlOption.SetParameters(Command);
                        // No paging is passed here, so ExecuteReader does no count handling.
                        // ExecuteReader catches its own errors and returns an AdvData marked
                        // ErrorMissing rather than throwing, so that result also passes through
                        // this line.
                        AdvData Data = ExecuteReader(User, RunOption, SqlOption, null, Command);
                        Connection.Close();
                        if (Console != null)
                        {
                            // The console records the result type together with the table count
                            // and row count of what was read.
                            Application.SaveConsole(User, RunOption, Console, Data.SqlResult.ResultType, RunOption.SaveToJson(User), "Tables:" + Data.Tables.Count + "Count:" + Data.Count);
                        }
                        return Data;
                    }
                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote.ToString());
                    }
                    // EventId -1 shows that SaveError was not called on this path; the note
                    // carries the reason recorded by GetConnection.
                    return new AdvData(ResultType.ErrorMissing, -1, SqlNote.ToString());
                }
            }
        }
        catch (SqlException Err)
        {
            // A SqlException keeps the server's error number for SaveError, while other exceptions
            // are saved with 0. Both paths return ErrorMissing, with the collected server notes
            // placed before the message.
            int ErrorNumber = Err.Number;
            long EventId = SaveError(User, RunOption, Err.Message, Err.StackTrace, SqlString, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + Err.Message);
            }
            return new AdvData(ResultType.ErrorMissing, EventId, SqlNote + Err.Message);

        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, SqlString, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new AdvData(ResultType.ErrorMissing, EventId, SqlNote + e.Message);

        }
    }

    /// <summary>
    /// Reads every result set from an open command into the tables of one AdvData, each table
    /// limited by SqlOption.MaxCount. When SqlPaging is given, it also sets the total row count of
    /// the page. The paging ExecSQL and the paging ExecPro pass SqlPaging; the other callers pass
    /// null.
    /// </summary>
    private AdvData ExecuteReader(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, SqlCommand SelectCommand)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvData Data = new AdvData(SqlOption.MaxCount);
        try
        {
            using (SqlDataReader Reader = SelectCommand.ExecuteReader())
            {
                // The loop runs until NextResult reports no further set. The reader checks only
                // guard the start of the loop, and the using block closes the reader afterwards.
                bool hasMoreResults = true;
                int TableIndex = 0;
                while (Reader != null && !Reader.IsClosed && hasMoreResults)
                {
                    if (Reader.HasRows)
                    {
                        // Table 0 has to exist in a new AdvData already, because only the tables
                        // after it are added below, one after each successful NextResult.
                        AdvDataTable Table = Data.Tables[TableIndex];
                        while (Reader.Read())
                        {
                            AdvDataRow NewRow = new AdvDataRow();
                            for (int Index = 0; Index < Reader.FieldCount; Index++)
                            {
                                // Columns are added in ordinal order, under the names the query
                                // gave them.
                                NewRow.Add(Reader.GetName(Index), Reader[Index]);
                            }
                            Table.Add(NewRow);
                        }
                        if (SqlPaging != null)
                        {
                            // The total comes from a _DataCount column on the table's row. The
                            // OFFSET rewrite in the paging ExecSQL adds that column with count(1)
                            // over(), and a procedure can return it itself.
                            if (!Table.Empty() && Table.Row != null && Table.Row["_DataCount"] != null)
                            {
                                // A _DataCount value that is not an integer is ignored, and no
                                // total is set from it.
                                if (int.TryParse(Table.Row["_DataCount"].ToString(), out int DataCount))
                                {
                                    // A _TableIndex column lets a separate count set point at an
                                    // earlier table. For example, a procedure that returns its
                                    // rows and then a one-row set with _DataCount 120 and
                                    // _TableIndex 0 sets the total of table 0 to 120.
                                    if (Table.Columns.Contains("_TableIndex") && int.TryParse(Table.Row["_TableIndex"].ToString(), out int TableIndexx))
                                    {
                                        if (Data.Tables[TableIndexx] != null)
                                        {
                                            // SetDataCount receives the total, the page size and
                                            // the page number back in one-based form, because the
                                            // caller made PageIndex zero-based before the query
                                            // ran.
                                            Data.Tables[TableIndexx].SetDataCount(DataCount, SqlPaging.PagingCount, SqlPaging.PageIndex + 1);
                                        }
                                    }
                                    else
                                    {
                                        Table.SetDataCount(DataCount, SqlPaging.PagingCount, SqlPaging.PageIndex + 1);
                                    }
                                }
                            }
                            else if (TableIndex == 0 && SqlPaging.DataCount > 0)
                            {
                                Table.SetDataCount(SqlPaging.DataCount, SqlPaging.PagingCount, SqlPaging.PageIndex + 1);
                            }
                        }
                    }
                    // A new table is added for each further result set, even when that set has no
                    // rows, so table positions match result set positions. Sets of 5, 0 and 2 rows
                    // give three tables, and the middle one is empty.
                    hasMoreResults = Reader.NextResult();
                    if (hasMoreResults)
                    {
                        TableIndex++;
                        Data.Tables.Add(new AdvDataTable(TableIndex, SqlOption.MaxCount));
                    }
                }
            }
            // OK is set only after every result set has been read.
            Data.SqlResult.ResultType = ResultType.OK;
            return Data;
        }
        catch (Exception e)
        {
            // Rows read before an exception are dropped, because a new error AdvData takes the
            // place of the one being filled. The command text is saved with the error, and a
            // SqlException's number is kept.
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, Data.SqlResult.Note + e.Message, e.StackTrace, SelectCommand.CommandText, ErrorNumber, SqlOption);
            return new AdvData(ResultType.ErrorMissing, EventId, Data.SqlResult.Note + SqlNote + e.Message);
        }
    }
    /// <summary>
    /// Paging form of ExecSQL. It changes the page index to zero-based, may rewrite a plain SELECT
    /// into a paged statement, and then runs the SQL as the other ExecSQL does, passing SqlPaging
    /// to ExecuteReader so the total reaches the table. With a null SqlPaging nothing runs, and
    /// "Paging Is not Set" is returned.
    /// </summary>
    public override AdvData ExecSQL(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string SqlString)
    {
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlQuery, "ExecSQLPaging", RunOption.SaveToJson(User), SqlString);
        }
        if (SqlPaging != null)
        {
            // The page number that comes in is one-based and is changed in place to zero-based: 1
            // becomes 0 and 3 becomes 2, while 0 and negative numbers end at 0, so 0 and 1 both
            // mean the first page. After the call, the caller's SqlPaging holds the zero-based
            // value.
            if (SqlPaging.PageIndex < 0)
            {
                SqlPaging.PageIndex = 0;
            }
            if (SqlPaging.PageIndex > 0)
            {
                SqlPaging.PageIndex = SqlPaging.PageIndex - 1;
            }
            // With PagingCount 0 the query is not rewritten. It runs unchanged, and only
            // ExecuteReader's count handling uses SqlPaging.
            if (SqlPaging.PagingCount != 0)
            {
                using (SqlParser DataParser = new SqlParser(SqlString))
                {

                    // Only statements that the parser reads as a SELECT without its own top part
                    // are rewritten; other statements run as given.
                    if (DataParser.SqlCode == SqlCode.Select && string.IsNullOrEmpty(DataParser.TopQuery))
                    {
                        // Version "SQL10" pages with ROW_NUMBER. Any other DataVersion uses
                        // OFFSET/FETCH, which SQL Server supports only from the 2012 release on.
                        if (string.Equals(DataVersion, "SQL10", StringComparison.OrdinalIgnoreCase))
                        {
                            // The total is counted by putting "Select count(1)as ACount" before
                            // the parser's FROM part. This count is skipped when the select list
                            // contains "top".
                            if (!DataParser.SelectTag.Contains("top", StringComparison.OrdinalIgnoreCase))
                            {
                                SqlResult resultOnly = ExecSQLScaler(User, RunOption, SqlOption, "Select count(1)as ACount " + DataParser.FormTag, "ACount");
                                if (resultOnly.ResultType == ResultType.OK)
                                {
                                    // A count that succeeds becomes DataCount. If the count fails,
                                    // DataCount keeps the value the caller set.
                                    SqlPaging.DataCount = (int)resultOnly.ResultId;
                                }
                            }
                            if (SqlPaging.DataCount != 0)
                            {
                                // A page past the end is moved back to the last page. With
                                // DataCount 45 and PagingCount 10, page index 7 gives 80 > 45, so
                                // PageIndex becomes (45-1)/10 = 4, the page holding rows 41 to 45.
                                // A PageIndex of 4 also meets the test, because 50 > 45, and stays
                                // 4.
                                if ((SqlPaging.PageIndex + 1) * SqlPaging.PagingCount > SqlPaging.DataCount)
                                {
                                    SqlPaging.PageIndex = (SqlPaging.DataCount - 1) / SqlPaging.PagingCount;
                                }
                            }

                            // The SQL10 rewrite needs an order-by. Without one, the whole result
                            // is returned, and the count found above is still applied to table 0.
                            if (!string.IsNullOrEmpty(DataParser.OrderBy))
                            {
                                // With PageIndex 4 and PagingCount 10, the filter reads
                                // "TblData._Row between 41 and 50". OrderBy has to be a full
                                // order-by clause, because it is placed inside OVER(...) and again
                                // after the where. The result rows also carry the added _Row
                                // column.
                                SqlString = "select " + DataParser.TopQuery + " * From (select ROW_NUMBER() OVER (" +
                                    DataParser.OrderBy + ") as _Row," +
                                    DataParser.SelectTag + " " + DataParser.FormTag + ") TblData where (TblData._Row between " +
                                    (SqlPaging.PageIndex * SqlPaging.PagingCount + 1).ToString() + " and " +
                                    ((SqlPaging.PageIndex + 1) * SqlPaging.PagingCount).ToString() + ")" + DataParser.OrderBy;
                            }
                        }
                        else
                        {
                            // OFFSET needs an order-by, so a query without one runs unchanged in
                            // this branch.
                            if (!string.IsNullOrEmpty(DataParser.OrderBy) && !DataParser.TopQuery.Contains("top"))
                            {
                                // count(1) over() gives each returned row the total from before
                                // OFFSET is applied, and ExecuteReader reads it back from
                                // _DataCount. With PageIndex 2 and PagingCount 20, this adds
                                // "OFFSET 40 ROWS FETCH NEXT 20 ROWS ONLY", which returns rows 41
                                // to 60. This branch does not move the page back, so a page past
                                // the end returns no rows and no total.
                                SqlString = "select " + DataParser.TopQuery + " " + DataParser.SelectTag +
                                    ",_DataCount = count(1) over() " + DataParser.FormTag + " " +
                                    DataParser.OrderBy + " OFFSET " + (SqlPaging.PageIndex * SqlPaging.PagingCount).ToString() +
                                    " ROWS FETCH NEXT " + SqlPaging.PagingCount.ToString() + " ROWS ONLY";
                            }
                        }
                    }
                }
            }

            if (User != null)
            {
                User.DataCount++;
            }
            // The empty check comes after the rewrite. It applies to the text that will actually
            // run, and it adds an event to the log before returning ErrorMissing.
            if (string.IsNullOrEmpty(SqlString))
            {
                long EventId = SaveError(User, RunOption, Application.Message(Messages.EmptyQuery), "", SqlString, 0, SqlOption);
                if (Console != null)
                {
                    Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), User.Message(Messages.EmptyQuery));
                }

                return new AdvData(ResultType.ErrorMissing, EventId, User.Message(Messages.EmptyQuery));
            }
            StringBuilder SqlNote = new StringBuilder();
            try
            {
                using (SqlConnection Connection = GetConnection(SqlNote))
                {
                    if (Connection != null)
                    {
                        using (SqlCommand Command = new SqlCommand(SqlString, Connection))
                        {
                            Command.CommandTimeout = SqlOption.TimeOut;
                            SqlOption.SetParameters(Command);
                            // SqlPaging is passed on here, so ExecuteReader can set the total and
                            // the one-based page number on the table.
                            AdvData Data = ExecuteReader(User, RunOption, SqlOption, SqlPaging, Command);

                            Connection.Close();
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, Data.SqlResult.ResultType, RunOption.SaveToJson(User), "Tables:" + Data.Tables.Count + "Count:" + Data.Count);
                            }
                            return Data;
                        }
                    }
                    else
                    {
                        if (Console != null)
                        {
                            // A connection that could not be opened is reported as ErrorMissing
                            // with EventId -1, and the note ends with a fixed text after
                            // GetConnection's reason.
                            Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + "cannot connection ");
                        }
                        return new AdvData(ResultType.ErrorMissing, -1, SqlNote + "cannot connection ");
                    }
                }
            }
            catch (SqlException Err)
            {
                int ErrorNumber = 0;
                ErrorNumber = Err.Number;
                // The text saved with the error is the SQL after the rewrite, not the text the
                // caller passed in.
                long EventId = SaveError(User, RunOption, Err.Message, Err.StackTrace, SqlString, ErrorNumber, SqlOption);
                if (Console != null)
                {
                    Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + Err.Message);
                }
                return new AdvData(ResultType.ErrorMissing, EventId, SqlNote + Err.Message);

            }
            catch (Exception e)
            {
                int ErrorNumber = 0;
                if (e is SqlException)
                {
                    ErrorNumber = ((SqlException)e).Number;
                }
                long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, SqlString, ErrorNumber, SqlOption);
                if (Console != null)
                {
                    Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
                }
                return new AdvData(ResultType.ErrorMissing, EventId, SqlNote + e.Message);

            }
        }
        // This point is reached only when SqlPaging is null.
        return new AdvData(ResultType.ErrorMissing, -1, "Paging Is not Set");
    }

    /// <summary>
    /// Adds one typed parameter to the command for each item in Detail, named after the item,
    /// choosing the SQL type from FieldType and parsing the text form of the item's value. A null
    /// or empty Detail adds nothing and succeeds. The first item that cannot be converted stops the
    /// loop, sets Message, logs a warning unless LogMode is NoSave, and returns false.
    /// </summary>
    private bool Convert(AdvUser User, RunOption RunOption, SqlCommand Command, JsonList Detail, LogMode LogMode, out string Message)
    {
        if (Detail != null && Detail.Count > 0)
        {
            foreach (JsonItem Item in Detail)
            {
                switch (Item.FieldType)
                {
                    case FieldType.Number:
                        if (Item.ToString() == null || string.Equals(Item.ToString(), "null", StringComparison.OrdinalIgnoreCase))
                        {
                            // For Number, a null value or the text "null" in any letter case gives
                            // a parameter whose Value is C# null. The Binary case below sets
                            // DBNull.Value instead.
                            Command.Parameters.Add(Item.Name, SqlDbType.Int).Value = null;
                        }
                        else
                        if (int.TryParse(Item.ToString(), out int FiledValue))
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.Int).Value = FiledValue;
                        }
                        else
                        {
                            Message = "Convert" + Item.Name + " To int" + Item.Value?.ToString();
                            if (LogMode != LogMode.NoSave)
                            {
                                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", "Cannot Convert To Int", Message);
                            }
                            // Returning false leaves the parameters already added on the command.
                            // The callers then drop the command without running it.
                            return false;
                        }
                        break;
                    case FieldType.Real:
                        if (Item.ToString() == null || string.Equals(Item.ToString(), "null", StringComparison.OrdinalIgnoreCase))
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.Int).Value = null;
                        }
                        else
                        if (float.TryParse(Item.ToString(), out float FiledValue))
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.Float).Value = FiledValue;
                        }
                        else
                        {
                            Message = "Convert" + Item.Name + " To Single" + Item.Value?.ToString();
                            if (LogMode != LogMode.NoSave)
                            {
                                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", "Cannot Convert To Decimal", Message);
                            }

                            return false;
                        }
                        break;
                    case FieldType.Date:
                        // Date tests Item.Value for null, where the other cases test the text form
                        // of the value.
                        if (Item.Value == null || string.Equals(Item.ToString(), "null", StringComparison.OrdinalIgnoreCase))
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.Date).Value = null;
                        }
                        else
                        if (DateTime.TryParse(Item.ToString(), out DateTime FiledValue))
                        {
                            // SqlDbType.Date sends only the date part, so any time of day in the
                            // parsed value is dropped.
                            Command.Parameters.Add(Item.Name, SqlDbType.Date).Value = FiledValue;

                        }
                        else
                        {
                            Message = "Convert " + Item.Name + " To DateTime " + Item.Value?.ToString();
                            if (LogMode != LogMode.NoSave)
                            {
                                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", "Cannot Convert To Todate", Message);
                            }

                            return false;
                        }
                        break;
                    case FieldType.DateTime:
                        if (Item.ToString() == null || string.Equals(Item.ToString(), "null", StringComparison.OrdinalIgnoreCase))
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.DateTime).Value = null;
                        }
                        else
                        if (DateTime.TryParse(Item.ToString(), out DateTime FiledValue))
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.DateTime).Value = FiledValue;
                        }
                        else
                        {
                            Message = Item.Name + " To DateTime" + Item.Value?.ToString();
                            if (LogMode != LogMode.NoSave)
                            {
                                Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", "Cannot Convert to dateTime", Message);
                            }
                            return false;
                        }
                        break;
                    case FieldType.Binary:
                        // Binary accepts only a byte array. A null value sends DBNull.Value, while
                        // any other value, such as a Base64 string, fails the conversion.
                        if (Item.Value == null)
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.VarBinary).Value = System.DBNull.Value;
                        }
                        else
                        {
                            if (Item.Value is byte[] BytesValue)
                            {
                                Command.Parameters.Add(Item.Name, SqlDbType.VarBinary).Value = BytesValue;
                            }
                            else
                            {
                                Message = "Convert " + Item.Name + " To Binary " + Item.Value?.ToString();
                                if (LogMode != LogMode.NoSave)
                                {
                                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", "Cannot Convert To Binary", Message);
                                }

                                return false;
                            }
                        }
                        break;
                    default:
                        // Field types without a case of their own are sent as NVarChar, carrying
                        // the raw Value without any conversion.
                        if (Item.ToString() == null || string.Equals(Item.ToString(), "null", StringComparison.OrdinalIgnoreCase))
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.NVarChar).Value = null;
                        }
                        else
                        {
                            Command.Parameters.Add(Item.Name, SqlDbType.NVarChar).Value = Item.Value;
                        }
                        break;
                }
            }
        }
        // Message is set to empty only on success; each failure path sets it before returning.
        Message = "";
        return true;
    }

    /// <summary>
    /// Runs a stored procedure named ProName, with parameters built from Detail, and reads all of
    /// its result sets into an AdvData through ExecuteReader. It uses the same connection, console
    /// and error handling as ExecSQL.
    /// </summary>
    public override AdvData ExecPro(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ProName, JsonList Detail)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;

        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlPro, ProName, RunOption.SaveToJson(User), Detail.ToString());
        }
        try
        {
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {

                    using (SqlCommand Command = new SqlCommand(ProName, Connection))
                    {
                        Command.CommandTimeout = SqlOption.TimeOut;
                        // Because the CommandType is StoredProcedure, ProName is sent as the
                        // procedure name, and the parameters are matched to the procedure's
                        // parameters by name.
                        Command.CommandType = CommandType.StoredProcedure;
                        if (Convert(User, RunOption, Command, Detail, SqlOption.LogMode, out string Message))
                        {
                            AdvData Data = ExecuteReader(User, RunOption, SqlOption, null, Command);
                            Connection.Close();
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, Data.SqlResult.ResultType, RunOption.SaveToJson(User), "Tables:" + Data.Tables.Count + "Count:" + Data.Count);
                            }
                            return Data;
                        }
                        // When Convert fails, the procedure does not run. SaveError gets the
                        // procedure name followed by the Detail text, and the caller receives
                        // ErrorMissing with Convert's message.
                        long EventId = SaveError(User, RunOption, Message, "", ProName + Detail.ToString(), 0, SqlOption);
                        if (Console != null)
                        {
                            Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), Message);
                        }
                        return new AdvData(ResultType.ErrorMissing, EventId, Message);
                    }
                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + "cannot connection ");
                    }
                    return new AdvData(ResultType.ErrorMissing, -1, SqlNote + "cannot connection ");
                }
            }
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            // The error is saved with the server notes placed before the message and with the
            // SqlException number when there is one.
            long EventId = SaveError(User, RunOption, SqlNote + e.Message, e.StackTrace, ProName + Detail.ToString(), ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new AdvData(ResultType.ErrorMissing, EventId, SqlNote + e.Message);

        }

    }

    /// <summary>
    /// Paging form of ExecPro. It changes the page index to zero-based exactly as the paging
    /// ExecSQL does, but SqlPaging must not be null and no SQL is rewritten. The procedure has to
    /// do its own paging and return _DataCount, and optionally _TableIndex, for ExecuteReader to
    /// set totals; otherwise only a DataCount already in SqlPaging is applied to table 0.
    /// </summary>
    public override AdvData ExecPro(AdvUser User, RunOption RunOption, SqlOption SqlOption, SqlPaging SqlPaging, string ProName, JsonList Detail)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlPro, ProName, RunOption.SaveToJson(User), Detail.ToString());
        }
        if (SqlPaging.PageIndex < 0)
        {
            SqlPaging.PageIndex = 0;
        }
        if (SqlPaging.PageIndex > 0)
        {
            SqlPaging.PageIndex = SqlPaging.PageIndex - 1;
        }
        try
        {
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {
                    using (SqlCommand Command = new SqlCommand(ProName, Connection))
                    {
                        Command.CommandTimeout = SqlOption.TimeOut;
                        Command.CommandType = CommandType.StoredProcedure;
                        if (Convert(User, RunOption, Command, Detail, SqlOption.LogMode, out string Message))
                        {
                            AdvData Data = ExecuteReader(User, RunOption, SqlOption, SqlPaging, Command);
                            Connection.Close();
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, Data.SqlResult.ResultType, RunOption.SaveToJson(User), "Tables:" + Data.Tables.Count + "Count:" + Data.Count);
                            }
                            return Data;
                        }
                        long EventId = SaveError(User, RunOption, Message, "", ProName + Detail.ToString(), 0, SqlOption);
                        if (Console != null)
                        {
                            Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), Message);
                        }
                        return new AdvData(ResultType.ErrorMissing, EventId, Message);
                    }
                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + "cannot connection ");
                    }
                    return new AdvData(ResultType.ErrorMissing, -1, SqlNote + "cannot connection ");
                }
            }
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, SqlNote + e.Message, e.StackTrace, ProName + Detail.ToString(), ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new AdvData(ResultType.ErrorMissing, EventId, SqlNote + e.Message);

        }

    }

    /// <summary>
    /// Runs a stored procedure and returns only the first row of its first result set. Later rows
    /// and result sets are not read. The outcome goes out through SqlResult, and the returned row
    /// is null on every failure path.
    /// </summary>
    public override AdvDataRow ExecProRow(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ProName, JsonList checkList, out SqlResult SqlResult)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlPro, ProName, RunOption.SaveToJson(User), checkList.ToString());
        }
        try
        {
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {

                    using (SqlCommand Command = new SqlCommand(ProName, Connection))
                    {
                        Command.CommandTimeout = SqlOption.TimeOut;
                        Command.CommandType = CommandType.StoredProcedure;
                        if (Convert(User, RunOption, Command, checkList, SqlOption.LogMode, out string Message))
                        {

                            AdvDataRow EventRow = new AdvDataRow();
                            using (SqlDataReader result = Command.ExecuteReader())
                            {
                                if (result != null && !result.IsClosed)
                                {
                                    // When the procedure returns no row, an empty AdvDataRow comes
                                    // back with OK, so callers have to check whether the row holds
                                    // any fields.
                                    if (result.Read())
                                    {
                                        for (int Index = 0; Index < result.FieldCount; Index++)
                                        {
                                            EventRow.Add(result.GetName(Index), result[Index]);
                                        }
                                    }

                                }
                                // No Close call is made on this path; the using block disposes the
                                // connection when the method returns.
                                SqlResult = new SqlResult(ResultType.OK, "");
                                return EventRow;
                            }
                        }
                        else
                        {
                            long EventId = SaveError(User, RunOption, Message, "", ProName + checkList.ToString(), 0, SqlOption);
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), Message);
                            }
                            // When Convert fails, the failure is saved through SaveError and
                            // returned as ErrorMissing with the new event id.
                            SqlResult = new SqlResult(ResultType.ErrorMissing, EventId, Message);
                            return null;
                        }
                    }
                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + "cannot connection ");
                    }
                    SqlResult = new SqlResult(ResultType.ErrorMissing, -1, SqlNote + "cannot connection ");
                    return null;
                }
            }
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, SqlNote + e.Message, e.StackTrace, ProName + checkList.ToString(), ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            SqlResult = new SqlResult(ResultType.ErrorMissing, EventId, SqlNote + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Runs a stored procedure through ExecuteScalar, which returns the first column of the first
    /// row of the first result set.
    /// </summary>
    public override SqlResult ExecProScaler(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ProName, JsonList Detail)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlPro, ProName, RunOption.SaveToJson(User), Detail.ToString());
        }
        try
        {
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {
                    using (SqlCommand Command = new SqlCommand(ProName, Connection))
                    {
                        Command.CommandType = CommandType.StoredProcedure;
                        Command.CommandTimeout = SqlOption.TimeOut;
                        if (Convert(User, RunOption, Command, Detail, SqlOption.LogMode, out string Message))
                        {
                            object obj = Command.ExecuteScalar();
                            Connection.Close();
                            // ExecuteScalar returns null when there is no row, which is reported
                            // as OKNoData. A SQL NULL value comes back as DBNull.Value, which is
                            // not null, so it is reported as OK with DBNull as the result.
                            if (obj != null)
                            {
                                if (Console != null)
                                {
                                    Application.SaveConsole(User, RunOption, Console, ResultType.OK, RunOption.SaveToJson(User), SqlNote.ToString());
                                }
                                return new SqlResult(ResultType.OK, obj, SqlNote.ToString());
                            }
                            else
                            {
                                if (Console != null)
                                {
                                    Application.SaveConsole(User, RunOption, Console, ResultType.OKNoData, RunOption.SaveToJson(User), "Object is Null" + SqlNote);
                                }
                                return new SqlResult(ResultType.OKNoData, "", "Object is Null" + SqlNote);
                            }
                        }
                        else
                        {
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorInput, RunOption.SaveToJson(User), Message);
                            }
                            // A Convert failure here is ErrorInput and is not passed to SaveError;
                            // only the warning that Convert itself logs records it.
                            return new SqlResult(ResultType.ErrorInput, string.Empty, Message);
                        }
                    }
                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), "Connection Can not Open");
                    }
                    // This message does not include GetConnection's reason from SqlNote.
                    return new SqlResult(ResultType.ErrorMissing, string.Empty, "Connection Can not Open");
                }
            }
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, ProName, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            // The error result keeps an empty value along with the event id and the notes.
            return new SqlResult(ResultType.ErrorMissing, string.Empty, EventId, SqlNote + e.Message);
        }
    }

    /// <summary>
    /// Runs a stored procedure for its effect and returns the count from ExecuteNonQuery.
    /// </summary>
    public override SqlResult RunPro(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ProName, JsonList Detail)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlPro, ProName, RunOption.SaveToJson(User), Detail.ToString());
        }
        try
        {
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {
                    using (SqlCommand Command = new SqlCommand(ProName, Connection))
                    {
                        Command.CommandTimeout = SqlOption.TimeOut;
                        Command.CommandType = CommandType.StoredProcedure;
                        if (Convert(User, RunOption, Command, Detail, SqlOption.LogMode, out string Message))
                        {
                            // ExecuteNonQuery counts the rows affected by the procedure's
                            // statements, and it gives -1 when the procedure runs with SET NOCOUNT
                            // ON.
                            int Data = Command.ExecuteNonQuery();
                            Connection.Close();
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, ResultType.OK, RunOption.SaveToJson(User), SqlNote.ToString());
                            }
                            return new SqlResult(ResultType.OK, Data, SqlNote.ToString());
                        }
                        else
                        {
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorInput, RunOption.SaveToJson(User), Message);
                            }
                            // Invalid input is returned as ErrorInput with -1, without a SaveError
                            // event.
                            return new SqlResult(ResultType.ErrorInput, -1, Message);
                        }
                    }
                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.OKNoData, RunOption.SaveToJson(User), SqlNote.ToString());
                    }
                    // A connection that could not be opened is reported here as OKNoData with
                    // result -1, and GetConnection's reason is in the note.
                    return new SqlResult(ResultType.OKNoData, -1, SqlNote.ToString());
                }
            }
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, ProName, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            // The error note here holds only the exception message, without the server notes.
            return new SqlResult(ResultType.ErrorMissing, -1, EventId, e.Message);

        }
    }

    /// <summary>
    /// Runs one SQL statement or batch that is not a query and returns the affected row count as
    /// the result.
    /// </summary>
    public override SqlResult RunSQL(AdvUser User, RunOption RunOption, SqlOption SqlOption, string SqlString)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlQuery, "RunSQL", RunOption.SaveToJson(User), SqlString);
        }
        if (User != null)
        {
            User.DataCount++;
        }
        try
        {
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {
                    int num = -1;
                    using (SqlCommand sqlCommand = new SqlCommand(SqlString, Connection))
                    {
                        sqlCommand.CommandTimeout = SqlOption.TimeOut;
                        SqlOption.SetParameters(sqlCommand);
                        // The count is the number of rows changed by INSERT, UPDATE and DELETE
                        // statements; ProInsert, ProUpdate and ProDelete pass it on as their
                        // result.
                        num = sqlCommand.ExecuteNonQuery();
                    }
                    Connection.Close();
                    // -1 is what SQL Server gives for a statement that counts no rows (DDL, SET);
                    // a failing statement throws.
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.OK, RunOption.SaveToJson(User), SqlNote.ToString());
                    }
                    // An OK result does not mean that any row changed; a count of 0 also comes
                    // back as OK.
                    return new SqlResult(ResultType.OK, num, SqlNote.ToString());
                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote.ToString());
                    }
                    return new SqlResult(ResultType.ErrorMissing, -1, SqlNote.ToString());
                }
            }
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, SqlString, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new SqlResult(ResultType.ErrorMissing, -1, EventId, SqlNote + e.Message);
        }
    }

    /// <summary>
    /// Runs several SQL texts one after another on a single connection, giving each one SqlOption's
    /// parameters and its own command. Results are stored under their position as strings, so three
    /// statements fill the keys "0", "1" and "2". The first exception stops the remaining
    /// statements.
    /// </summary>
    public override SqlResults RunSQLs(AdvUser User, RunOption RunOption, SqlOption SqlOption, string[] SqlString)
    {
        SqlResults SqlResults = new SqlResults();
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlQuery, "RunSQL", RunOption.SaveToJson(User), string.Join("\r\n", SqlString));
        }
        if (User != null)
        {
            User.DataCount++;
        }
        try
        {
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {
                    int Index = 0;
                    foreach (string Sql in SqlString)
                    {
                        using (SqlCommand Command = new SqlCommand(Sql, Connection))
                        {
                            Command.CommandTimeout = SqlOption.TimeOut;
                            // SetParameters is called again for each statement, so each statement
                            // receives the same parameter set from SqlOption.
                            SqlOption.SetParameters(Command);
                            Int32 Data = Command.ExecuteNonQuery();
                            // -1: a statement that counts no rows, as in RunSQL.
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, ResultType.OK, RunOption.SaveToJson(User), SqlNote.ToString());
                            }
                            // The notes in SqlNote build up across statements, so each later entry
                            // also holds the messages from the statements before it.
                            SqlResults.Add((Index++).ToString(), new SqlResult(ResultType.OK, Data, SqlNote.ToString()));
                        }
                    }
                    Connection.Close();

                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote.ToString());
                    }
                    // A connection that could not be opened gives a single entry under "0", with
                    // GetConnection's reason in the note.
                    SqlResults.Add("0", new SqlResult(ResultType.ErrorMissing, -1, SqlNote.ToString()));
                }
            }
        }
        catch (Exception e)
        {
            // No transaction is opened here, so under SQL Server's default autocommit the
            // statements that ran before the failure stay applied. Their results stay in
            // SqlResults, and the error entry is added under key "0".
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, string.Join("\r\n", SqlString), ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            SqlResults.Add("0", new SqlResult(ResultType.ErrorMissing, -1, EventId, SqlNote + e.Message));
        }
        return SqlResults;

    }
    /// <summary>
    /// Runs one statement that is not a query on a connection the caller owns; this method does not
    /// open, close or dispose it, so the connection must already be open. Server messages go to the
    /// SqlNote of the GetConnection call that created the connection, not to the local note.
    /// </summary>
    public override SqlResult Run(AdvUser User, RunOption RunOption, SqlConnection Connection, SqlOption SqlOption, string SqlString)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlQuery, "Run", RunOption.SaveToJson(User), SqlString);
        }
        if (User != null)
        {
            User.DataCount++;
        }
        try
        {
            if (Connection != null)
            {
                int num = -1;
                using (SqlCommand sqlCommand = new SqlCommand(SqlString, Connection))
                {
                    sqlCommand.CommandTimeout = SqlOption.TimeOut;
                    SqlOption.SetParameters(sqlCommand);
                    num = sqlCommand.ExecuteNonQuery();
                }
                // -1: a statement that counts no rows (DDL, SELECT) ran; a failed one throws.
                if (num == -1)
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.None, RunOption.SaveToJson(User), SqlNote.ToString());
                    }
                    return new SqlResult(ResultType.None, num, SqlNote.ToString());
                }
                else
                {
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.OK, RunOption.SaveToJson(User), SqlNote.ToString());
                    }
                    return new SqlResult(ResultType.OK, num, SqlNote.ToString());
                }
            }
            else
            {
                if (Console != null)
                {
                    Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote.ToString());
                }
                // A null connection is returned as ErrorMissing with -1; SaveError is not called.
                return new SqlResult(ResultType.ErrorMissing, -1, SqlNote.ToString());
            }
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, SqlString, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new SqlResult(ResultType.ErrorMissing, -1, EventId, SqlNote + e.Message);
        }
    }

    /// <summary>
    /// Inserts one row into TableName from the items in Detail. Each value is checked and formatted
    /// by CheckField and placed straight into the INSERT text. With FiledCon set, the identity of
    /// the new row is also read back; without it, the affected row count is returned.
    /// </summary>
    public override SqlResult ProInsert(AdvUser User, RunOption RunOption, SqlOption SqlOption, string TableName, JsonList Detail, string FiledCon)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlInsert, TableName, RunOption.SaveToJson(User), DetailCompiler.SaveToJson(Detail, DataType.Sql, '"'));
        }
        try
        {
            ActionResult itemName = new ActionResult(ResultType.OK);
            ActionResult ItemValue = new ActionResult(ResultType.OK);
            string Value = "";
            if (Detail != null && Detail.Count > 0)
            {
                foreach (JsonItem Item in Detail)
                {
                    // An identity key (Autoinc, or NA as SaveUser gives a new user's UserId) is left out.
                    if (Item.FieldType != FieldType.Autoinc && Item.FieldType != FieldType.NA)
                    {
                        // CheckField validates the item and returns the SQL text to insert in
                        // Value. A failure stops the method with ErrorInput, and nothing reaches
                        // the database.
                        if (!CheckField(User, RunOption, Item, out Value))
                        {
                            string Message = Application.Message(Messages.CheckField) + ":" + Item.Name + " :" + Value + "(" + Item.FieldType + ")";
                            long EventMID = Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", Message, TableName);
                            if (Console != null)
                            {
                                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorInput, RunOption.SaveToJson(User), Message);
                            }
                            return new SqlResult(ResultType.ErrorInput, -1, EventMID, Message);
                        }
                        // A null Value leaves the column out of both lists, so the table's default
                        // value, or NULL, is used for it.
                        if (Value != null)
                        {
                            if (!itemName.IsNullOrEmpty())
                            {
                                itemName.Append(",");
                            }
                            // Column names are bracketed by QuoteName, while TableName goes into
                            // the statement exactly as given.
                            itemName.Append(QuoteName(Item.Name));
                            if (!ItemValue.IsNullOrEmpty())
                            {
                                ItemValue.Append(",");
                            }
                            ItemValue.Append(Value);
                        }
                    }
                }
            }
            // With an Autoinc Id and the items Name and Age, the text is "insert into T
            // ([Name],[Age])Values(a,b)", where a and b are the texts from CheckField. An empty
            // Detail gives empty lists, which SQL Server rejects, and that error is returned
            // through RunSQL's result.
            var SqlExe = "insert into " + TableName + " (" + itemName + ")Values(" + ItemValue + ")";
            SqlResult result;
            if (!string.IsNullOrEmpty(FiledCon))
            {
                // The insert and the select run as one batch, so @@IDENTITY refers to this insert.
                // It holds the last identity created in the session, which includes one created by
                // a trigger, and isnull turns "no identity" into 0.
                result = ExecSQLScaler(User, RunOption, SqlOption, SqlExe + "  Select isnull(@@IDENTITY,0) as Id", "Id");
            }
            else
            {
                result = RunSQL(User, RunOption, SqlOption, SqlExe);
            }
            if (SqlOption.LogSave && (result.ResultType == ResultType.OK))
            {
                // The database log is written only after an OK result. It receives FiledCon and
                // the ResultId, which is the new identity or the affected count.
                Application.SaveDbLog(User, RunOption, UserLogType.InsertData, TableName, FiledCon.ToString(), result.ResultId);
            }
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, result.ResultType, RunOption.SaveToJson(User), result.Note);
            }
            return result;
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, TableName, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new SqlResult(ResultType.ErrorMissing, -1, EventId, e.Message);

        }
    }

    /// <summary>
    /// Updates the single row whose FiledCon column equals that item's value in Detail, setting
    /// every other item in Detail. Each value comes from CheckField and is placed in the text. With
    /// no key value, nothing runs and ErrorInput is returned.
    /// </summary>
    public override SqlResult ProUpdate(AdvUser User, RunOption RunOption, SqlOption SqlOption, string TableName, JsonList Detail, string FiledCon)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlUpdate, TableName, RunOption.SaveToJson(User), DetailCompiler.SaveToJson(Detail, DataType.Sql, '"'));
        }
        try
        {
            ActionResult ItemName = new ActionResult(ResultType.OK);
            string Value = "";
            string FiledValue = "";
            if (Detail != null && Detail.Count > 0)
            {
                foreach (JsonItem Item in Detail)
                {
                    if (!CheckField(User, RunOption, Item, out Value))
                    {
                        string Message = Application.Message(Messages.CheckField) + ":" + Item.Name + ":" + Value;
                        long EventMID = Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", Message, TableName);
                        // On this path the failure is logged as a warning only, and no console
                        // entry is written.
                        return new SqlResult(ResultType.ErrorInput, -1, EventMID, Message);
                    }
                    else
                    {
                        // The key item is found by comparing names in upper case, so "id" and "ID"
                        // match. The key is not added to the SET list, and its value becomes the
                        // WHERE value.
                        if (Item.Name.ToUpper() != FiledCon.ToUpper())
                        {
                            if (!ItemName.IsNullOrEmpty())
                            {
                                ItemName.Append(",");
                            }
                            ItemName.Append(QuoteName(Item.Name) + "=" + Value);
                        }
                        else
                        {
                            FiledValue = Value;
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(FiledValue))
            {
                // top(1) changes at most one row, even when the key is not unique. With FiledCon
                // "Id", and Id=5 and Name giving n, the text is "Update top(1) T SET [Name]=n
                // where [Id]=5".
                SqlResult Result = RunSQL(User, RunOption, SqlOption, "Update top(1) " + TableName + " SET " + ItemName + " where " + QuoteName(FiledCon) + "=" + FiledValue);
                if (SqlOption.LogSave && (Result.ResultType == ResultType.OK))
                {
                    // This log records the key's value text, where ProInsert records the column
                    // name.
                    Application.SaveDbLog(User, RunOption, UserLogType.UpdateData, TableName, FiledValue, Result.ResultId);
                }
                if (Console != null)
                {
                    Application.SaveConsole(User, RunOption, Console, Result.ResultType, RunOption.SaveToJson(User), Result.Note);
                }
                return Result;
            }
            else
            {
                string Message = "Can Not Base Field Value in Detail";
                {
                    long EventMID = Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", Message, "Update" + TableName);
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorInput, RunOption.SaveToJson(User), Message);
                    }
                    return new SqlResult(ResultType.ErrorInput, -1, EventMID, Message);
                }
            }
        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            if (e is SqlException)
            {
                ErrorNumber = ((SqlException)e).Number;
            }
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, TableName, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new SqlResult(ResultType.ErrorMissing, -1, EventId, e.Message);

        }
    }

    /// <summary>
    /// Soft-deletes one row by setting its Deleted column to 1, with the row found through the
    /// FiledCon item of Detail.
    /// </summary>
    public override SqlResult ProDelete(AdvUser User, RunOption RunOption, SqlOption SqlOption, string TableName, JsonList Detail, string FiledCon)
    {
        StringBuilder SqlNote = new StringBuilder();
        AdvConsoleItem Console = null;
        if (RunOption.IsDebugMode() && SqlOption.SqlSource == SqlSource.Program)
        {
            Console = Application.CreateConsole(User, RunOption, DebugType.SqlDelete, TableName, RunOption.SaveToJson(User), DetailCompiler.SaveToJson(Detail, DataType.Sql, '"'));
        }
        try
        {
            string FiledValue = "";
            // Only the FiledCon item is read from Detail; any other items are ignored.
            JsonItem DetailItem = Detail[FiledCon];
            if (DetailItem != null)
            {
                if (!CheckField(User, RunOption, DetailItem, out string Value))
                {
                    string Message = Application.Message(Messages.CheckField) + ":" + DetailItem.Name + ":" + Value;
                    long EventMID = Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", Message, TableName);
                    if (Console != null)
                    {
                        Application.SaveConsole(User, RunOption, Console, ResultType.ErrorInput, RunOption.SaveToJson(User), Message);
                    }
                    return new SqlResult(ResultType.ErrorInput, -1, EventMID, Message);
                }
                else
                {
                    FiledValue = QuoteName(DetailItem.Name) + "=" + Value;
                }
            }
            if (!string.IsNullOrEmpty(FiledValue))
            {
                // The table must have a Deleted column, and top(1) limits the update to one row.
                // With FiledCon "Id" and value 7, the text is "Update top(1) T set Deleted = 1
                // Where [Id]=7".
                SqlResult Result = RunSQL(User, RunOption, SqlOption, "Update top(1) " + TableName + " set Deleted = 1 Where " + FiledValue);
                if (SqlOption.LogSave && (Result.ResultType == ResultType.OK))
                {
                    // This log records the key column's name, not its value.
                    Application.SaveDbLog(User, RunOption, UserLogType.DeleteData, TableName, FiledCon, Result.ResultId);
                }
                if (Console != null)
                {
                    Application.SaveConsole(User, RunOption, Console, Result.ResultType, RunOption.SaveToJson(User), Result.Note);
                }
                return Result;
            }
            else
            {
                // When the key item is missing, only a warning is logged; no console entry is
                // written and nothing runs.
                string Message = "Can Not Base Field Value in Detail";
                long EventMID = Application.Savelog(User, RunOption, LogType.Warning, ResultType.Fail, "", Message, TableName);
                return new SqlResult(ResultType.ErrorInput, -1, EventMID, Message);
            }

        }
        catch (SqlException e)
        {
            int ErrorNumber = e.Number;
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, TableName, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new SqlResult(ResultType.ErrorMissing, -1, EventId, e.Message);


        }
        catch (Exception e)
        {
            int ErrorNumber = 0;
            long EventId = SaveError(User, RunOption, e.Message, e.StackTrace, TableName, ErrorNumber, SqlOption);
            if (Console != null)
            {
                Application.SaveConsole(User, RunOption, Console, ResultType.ErrorMissing, RunOption.SaveToJson(User), SqlNote + e.Message);
            }
            return new SqlResult(ResultType.ErrorMissing, -1, EventId, e.Message);

        }
    }
    /// <summary>
    /// Puts a name in square brackets and doubles any closing bracket inside it, so "a]b" becomes
    /// "[a]]b]" and the name stays one identifier. A null name gives "[]".
    /// </summary>
    private static string QuoteName(string Name)
    {
        return "[" + (Name ?? string.Empty).Replace("]", "]]") + "]";
    }

    /// <summary>
    /// Lists the database schemas from sys.Schemas. The query is built by AdvSql with a platform
    /// source, and the caller's SqlOption is not used.
    /// </summary>
    public override ProgramModels Schemas(AdvUser User, RunOption RunOption, SqlOption SqlOption)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "sys.Schemas"))
        {
            Sql.Output = "name";
            using (AdvData Data = ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                ProgramModels Models = new ProgramModels();
                while (Data.Read())
                {
                    // Each schema is added with an empty owner, its name and an empty definition.
                    Models.Add("", Data["name"].ToString(), "", DataModelType.Schema);
                }
                return Models;
            }
        }
    }

    /// <summary>
    /// Lists tables from sys.tables, with an optional filter on the name and on the schema. The
    /// program's DatabaseSetting supplies the name prefix and the default schema, and the models
    /// are returned in schema, then name, order.
    /// </summary>
    public override ProgramModels Tables(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TableName)
    {
        DatabaseSetting setting = DefaultSetting(User, RunOption, SqlOption);
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "sys.tables"))
        {
            Sql.Output = "name,OBJECT_SCHEMA_NAME(object_id) as [schema],OBJECT_DEFINITION(object_id) as definition";
            Sql.OrderBy = "[schema],name";
            // A name other than "*" is matched exactly, ignoring case. "*" applies no name filter,
            // and an empty name applies the prefix filter below, so with BeforeTableName "crm_"
            // only tables whose names start with "crm_" are listed.
            if (!string.IsNullOrEmpty(TableName))
            {
                if (!string.Equals(TableName, "*", StringComparison.OrdinalIgnoreCase))
                {
                    Sql.Append("lower(name)", TableName.ToLower(), FieldType.Memo, "=");
                }
            }
            else if (!string.IsNullOrEmpty(setting.BeforeTableName))
            {
                Sql.AppendQuery("(lower(name) like '" + setting.BeforeTableName + "%')", "and");
            }
            // An empty schema falls back to the setting's default schema, and "*" lists every
            // schema.
            if (string.IsNullOrEmpty(Schema))
            {
                Schema = setting.DefaultSchema;
            }
            if (!string.IsNullOrEmpty(Schema) && !string.Equals(Schema, "*", StringComparison.OrdinalIgnoreCase))
            {
                Sql.Append("lower(OBJECT_SCHEMA_NAME(object_id))", Schema.ToLower(), FieldType.Memo, "=");
            }
            using (AdvData Data = ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                ProgramModels Models = new ProgramModels();
                while (Data.Read())
                {
                    // OBJECT_DEFINITION gives NULL for tables, because tables are not SQL modules.
                    Models.Add(Data["schema"].ToString(), Data["name"].ToString(), Data["definition"].ToString(), DataModelType.Table);
                }
                return Models;
            }
        }
    }

    /// <summary>
    /// Returns the database setting of the program named by SqlOption.ProgramId. When the user has
    /// no such program, it returns a new setting with default values.
    /// </summary>
    private DatabaseSetting DefaultSetting(AdvUser User, RunOption RunOption, SqlOption SqlOption)
    {
        if (SqlOption.ProgramId != 0)
        {
            DatabaseSetting setting = new DatabaseSetting();
            setting = new DatabaseSetting();
            ProgramBase Program = User.Program(RunOption, SqlOption.ProgramId);
            if (Program != null)
            {
                setting = Program.DatabaseSetting;
            }
            return setting;
        }
        // Program 0 is the platform's own database: the platform program's setting (dbo, no prefixes).
        return new DatabaseSetting("", "dbo", "", "", "", "");
    }
    /// <summary>
    /// Lists views from sys.views, applying the same name, prefix and schema rules as Tables. For
    /// views, OBJECT_DEFINITION returns the view's source text.
    /// </summary>
    public override ProgramModels Views(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string ViewName)
    {
        DatabaseSetting setting = DefaultSetting(User, RunOption, SqlOption);
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "sys.views"))
        {
            Sql.Output = "name,OBJECT_SCHEMA_NAME(object_id) as [schema],OBJECT_DEFINITION(object_id) definition";
            Sql.OrderBy = "[schema],name";
            if (!string.IsNullOrEmpty(ViewName))
            {
                if (!string.Equals(ViewName, "*", StringComparison.OrdinalIgnoreCase))
                {
                    Sql.Append("lower(name)", ViewName.ToLower(), FieldType.Memo, "=");
                }
            }
            else if (!string.IsNullOrEmpty(setting.BeforeTableName))
            {
                // The prefix is lower-cased here, to match the lower-cased name it is compared
                // with.
                Sql.AppendQuery("lower(name) like '" + setting.BeforeTableName.ToLower() + "%'", "and");
            }
            if (string.IsNullOrEmpty(Schema))
            {
                Schema = setting.DefaultSchema;
            }
            if (!string.IsNullOrEmpty(Schema) && !string.Equals(Schema, "*", StringComparison.OrdinalIgnoreCase))
            {
                Sql.Append("lower(OBJECT_SCHEMA_NAME(object_id))", Schema.ToLower(), FieldType.Memo, "=");
            }
            using (AdvData Data = ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                ProgramModels Models = new ProgramModels();
                while (Data.Read())
                {
                    Models.Add(Data["schema"].ToString(), Data["name"].ToString(), Data["definition"].ToString(), DataModelType.View);
                }
                return Models;
            }
        }
    }

    /// <summary>
    /// Returns the stored source text of a view, procedure, function or trigger from
    /// sys.sql_modules. The name goes through object_id, so a schema-qualified name such as "dbo.X"
    /// works; the returned setting is not used.
    /// </summary>
    public override string ScriptHelper(AdvUser User, RunOption RunOption, SqlOption SqlOption, string ScriptName)
    {
        DefaultSetting(User, RunOption, SqlOption);
        return ExecSQLScaler(User, RunOption, SqlOption,
            "SELECT definition FROM sys.sql_modules where object_id = object_id(" + Code.Quote(ScriptName, "'") + ");", "definition").Result.ToString();
    }
    /// <summary>
    /// Lists stored procedures (type 'P' in SysObjects), with their schema and source text, sorted
    /// by schema and then name.
    /// </summary>
    public override ProgramModels Procedures(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string ProcedureName)
    {
        DatabaseSetting setting = DefaultSetting(User, RunOption, SqlOption);

        StringBuilder xWhere = new StringBuilder();
        if (!string.IsNullOrEmpty(ProcedureName))
        {
            if (!string.Equals(ProcedureName, "*", StringComparison.OrdinalIgnoreCase))
            {
                // An explicit name is added with "and" on top of the fixed prefix condition in the
                // main query, so it is found only if it also starts with BeforeStoreName. With
                // prefix "app_", asking for "Report" finds nothing.
                xWhere.Append("and(lower(name)=" + Code.Quote(ProcedureName.ToLower(), "'") + ")");
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(setting.BeforeStoreName))
            {
                xWhere.Append("and(lower(name) like '" + setting.BeforeStoreName.ToLower() + "%')");
            }
        }
        if (string.IsNullOrEmpty(Schema))
        {
            Schema = setting.DefaultSchema;
        }
        if (!string.IsNullOrEmpty(Schema) && !string.Equals(Schema, "*", StringComparison.OrdinalIgnoreCase))
        {
            xWhere.Append("and(lower(OBJECT_SCHEMA_NAME(id))=" + Code.Quote(Schema.ToLower(), "'") + ")");
        }
        // With an empty BeforeStoreName, the LIKE pattern is just '%', which matches every
        // procedure.
        using (AdvData Data = ExecSQL(User, RunOption, SqlOption,
                "Select type,name,OBJECT_SCHEMA_NAME(id) as [schema],OBJECT_DEFINITION(id) as definition FROM SysObjects " +
                "where (type in ('P')) and (lower(name) like '" + setting.BeforeStoreName.ToLower() + "%')" + xWhere.ToString() + " order by [schema],name"))
        {
            ProgramModels Models = new ProgramModels();
            while (Data.Read())
            {
                Models.Add(Data["schema"].ToString(), Data["name"].ToString(), Data["definition"].ToString(), DataModelType.StoreProcedure);
            }
            return Models;
        }
    }

    /// <summary>
    /// Lists user functions by their SysObjects types: FN for scalar, IF for inline table-valued,
    /// TF for table-valued, and FT for CLR table-valued. The name and schema rules are the same as
    /// in Procedures, but the prefix comes from BeforeFunctionName.
    /// </summary>
    public override ProgramModels Functions(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string FunctionName)
    {
        DatabaseSetting setting = DefaultSetting(User, RunOption, SqlOption);
        StringBuilder xWhere = new StringBuilder();
        if (!string.IsNullOrEmpty(FunctionName))
        {
            if (!string.Equals(FunctionName, "*", StringComparison.OrdinalIgnoreCase))
            {
                xWhere.Append("and(lower(name)=" + Code.Quote(FunctionName.ToLower(), "'") + ")");
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(setting.BeforeStoreName))
            {
                xWhere.Append("and(lower(name) like '" + setting.BeforeFunctionName.ToLower() + "%')");
            }
        }
        if (string.IsNullOrEmpty(Schema))
        {
            Schema = setting.DefaultSchema;
        }
        if (!string.IsNullOrEmpty(Schema) && !string.Equals(Schema, "*", StringComparison.OrdinalIgnoreCase))
        {
            xWhere.Append("and(lower(OBJECT_SCHEMA_NAME(id))=" + Code.Quote(Schema.ToLower(), "'") + ")");
        }

        using (AdvData Data = ExecSQL(User, RunOption, SqlOption,
                "Select type, name,OBJECT_SCHEMA_NAME(id) as [schema],OBJECT_DEFINITION(id) as definition FROM SysObjects " +
                "where (type in ('FN','IF','TF','FT')) and (lower(name) like '" + setting.BeforeFunctionName.ToLower() + "%')" + xWhere.ToString() + " order by [schema],name"))
        {
            ProgramModels Models = new ProgramModels();
            while (Data.Read())
            {
                Models.Add(Data["schema"].ToString(), Data["name"].ToString(), Data["definition"].ToString(), DataModelType.Function);
            }
            return Models;
        }
    }
    /// <summary>
    /// Builds a filter on sys.triggers from the trigger name and schema and runs it through
    /// ExecSQL. It returns a ProgramModelItems collection.
    /// </summary>
    public override ProgramModelItems Triggers(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TriggerName)
    {
        DatabaseSetting setting = DefaultSetting(User, RunOption, SqlOption);
        StringBuilder xWhere = new StringBuilder();
        if (!string.IsNullOrEmpty(TriggerName))
        {
            if (!string.Equals(TriggerName, "*", StringComparison.OrdinalIgnoreCase))
            {
                // The name filter opens the WHERE clause, and the schema condition is then added
                // with "and".
                xWhere.Append("where(lower(name)=" + Code.Quote(TriggerName.ToLower(), "'") + ")");
            }
        }
        if (string.IsNullOrEmpty(Schema))
        {
            Schema = setting.DefaultSchema;
        }
        if (!string.IsNullOrEmpty(Schema) && !string.Equals(Schema, "*", StringComparison.OrdinalIgnoreCase))
        {
            xWhere.Append("and(lower(OBJECT_SCHEMA_NAME(object_id))=" + Code.Quote(Schema.ToLower(), "'") + ")");
        }
        using (AdvData Data = ExecSQL(User, RunOption, SqlOption, "Select type,name,OBJECT_DEFINITION(object_id) as definition from sys.triggers " + xWhere.ToString() + " order by [schema],name"))
        {
            ProgramModelItems Models = new ProgramModelItems();

            while (Data.Read())
            {
            }
            return Models;
        }
    }

    /// <summary>
    /// Describes the columns either of a query or of a table. When Code.CheckQuery accepts
    /// TableName, that text runs as a query and its result columns are described; otherwise the
    /// text is a table name looked up in information_schema.columns.
    /// </summary>
    public override ProgramModelItems Fields(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TableName)
    {
        ProgramModelItems Fields = new ProgramModelItems();
        if (Code.CheckQuery(TableName))
        {
            StringBuilder SqlNote = new StringBuilder();
            using (SqlConnection Connection = GetConnection(SqlNote))
            {
                if (Connection != null)
                {
                    // In this branch the command does not go through ExecSQL, so no debug console,
                    // DataCount or SaveError applies, and exceptions reach the caller.
                    using (SqlCommand Command = new SqlCommand(TableName, Connection))
                    {
                        // CloseConnection closes the connection when the reader is disposed.
                        // GetSchemaTable returns one row for each result column.
                        using (SqlDataReader reader = Command.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            using (DataTable schemaTable = reader.GetSchemaTable())
                            {
                                if (schemaTable.Rows != null && schemaTable.Rows.Count > 0)
                                {
                                    foreach (DataRow row in schemaTable.Rows)
                                    {
                                        BaseModelItem Item = new BaseModelItem();
                                        Item.ItemName = row["ColumnName"].ToString();
                                        // Here DataType holds the .NET type name, such as
                                        // "System.Int32", while the table branch passes SQL type
                                        // names such as "int" to StrToFieldType.
                                        Item.FieldType = Code.StrToFieldType(row["DataType"].ToString());
                                        if (int.TryParse(row["ColumnSize"].ToString(), out int ilength))
                                        {
                                            Item.ItemLength = ilength;
                                        }
                                        if (int.TryParse(row["NumericScale"].ToString(), out int iscale))
                                        {
                                            Item.ItemScale = iscale;
                                        }
                                        // Collation and default are not read in this branch and
                                        // are left empty.
                                        Item.ItemIsNull = Code.CheckBoolean(row["AllowDBNull"].ToString());
                                        Item.ItemCollation = "";
                                        Item.ItemDefault = "";
                                        Fields.Add(Item);
                                    }
                                }
                                Connection.Close();
                                return Fields;
                            }
                        }
                    }
                }
                // A connection that could not be opened gives an empty list.
                return Fields;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(Schema))
            {
                // With no schema given, "sales.Orders" is split at its first dot into schema
                // "sales" and table "Orders", and a name without a dot uses "dbo". When a schema
                // is given, TableName is used as it is.
                Schema = "dbo";
                if (TableName.Contains('.'))
                {
                    Schema = TableName.Substring(0, TableName.IndexOf('.'));
                    TableName = TableName.Substring(TableName.IndexOf('.') + 1);
                }
            }
            // Table and schema are matched ignoring case, and the columns come back in their
            // position in the table.
            using (AdvData Data = ExecSQL(User, RunOption, SqlOption, "Select * from information_schema.columns where (Lower(Table_Name)=" + Code.Quote(TableName.ToLower(), "'") + ")and(Lower(Table_Schema)=" + Code.Quote(Schema.ToLower(), "'") + ") order by ORDINAL_POSITION"))
            {
                while (Data.Read())
                {
                    ProgramModelItem Item = new ProgramModelItem();
                    Item.ItemName = Data["COLUMN_NAME"].ToString();
                    Item.FieldType = Code.StrToFieldType(Data["DATA_TYPE"].ToString());
                    string Type = Data["DATA_TYPE"].ToString().ToLower();
                    // For numeric and decimal, the length is the precision, so decimal(18,2) gives
                    // a length of 18 and a scale of 2.
                    if (Type == "numeric" || Type == "decimal")
                    {
                        if (int.TryParse(Data["NUMERIC_PRECISION"].ToString(), out int ilength))
                        {
                            Item.ItemLength = ilength;
                        }
                        if (int.TryParse(Data["NUMERIC_SCALE"].ToString(), out int iscale))
                        {
                            Item.ItemScale = iscale;
                        }
                    }
                    else
                    {
                        // CHARACTER_MAXIMUM_LENGTH is NULL for types that are not character types,
                        // so TryParse fails and the length is left unchanged. For the max types it
                        // is -1.
                        if (int.TryParse(Data["CHARACTER_MAXIMUM_LENGTH"].ToString(), out int ilength))
                        {
                            Item.ItemLength = ilength;
                        }
                        Item.ItemScale = 0;
                    }
                    Item.ItemIsNull = string.Equals(Data["IS_NULLABLE"].ToString(), "yes", StringComparison.OrdinalIgnoreCase);
                    Item.ItemCollation = Data["COLLATION_NAME"].ToString();
                    // COLUMN_DEFAULT is the default as the server stores it, for example "((0))".
                    Item.ItemDefault = Data["COLUMN_DEFAULT"].ToString();
                    Item.ItemPosition = Data["ORDINAL_POSITION"].ToString();
                    Fields.Add(Item);
                }
                return Fields;
            }
        }


    }

    /// <summary>
    /// Describes one column of a table with the same mapping as the table branch of Fields, and
    /// returns null when the column is not found. The schema is chosen as in Fields, and the column
    /// name is matched ignoring case.
    /// </summary>
    public override ProgramModelItem Field(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TableName, string ColumnName)
    {
        if (string.IsNullOrEmpty(Schema))
        {
            Schema = "dbo";
            if (TableName.Contains('.'))
            {
                Schema = TableName.Substring(0, TableName.IndexOf('.'));
                TableName = TableName.Substring(TableName.IndexOf('.') + 1);
            }
        }
        using (AdvData Data = ExecSQL(User, RunOption, SqlOption, "Select top 1 * from information_schema.columns where (lower(Table_Name)=" + Code.Quote(TableName.ToLower(), "'") + ")and(lower(Table_Schema)=" + Code.Quote(Schema.ToLower(), "'") + ")and(lower(COLUMN_NAME)=" + Code.Quote(ColumnName.ToLower(), "'") + ")"))
        {
            if (Data.Read())
            {
                ProgramModelItem Item = new ProgramModelItem();
                Item.ItemName = Data["COLUMN_NAME"].ToString();
                Item.FieldType = Code.StrToFieldType(Data["DATA_TYPE"].ToString());
                string Type = Data["DATA_TYPE"].ToString().ToLower();
                if (Type == "numeric" || Type == "decimal")
                {
                    if (int.TryParse(Data["NUMERIC_PRECISION"].ToString(), out int ilength))
                    {
                        Item.ItemLength = ilength;
                    }
                    if (int.TryParse(Data["NUMERIC_SCALE"].ToString(), out int iscale))
                    {
                        Item.ItemScale = iscale;
                    }
                }
                else
                {
                    if (int.TryParse(Data["CHARACTER_MAXIMUM_LENGTH"].ToString(), out int ilength))
                    {
                        Item.ItemLength = ilength;
                    }
                    Item.ItemScale = 0;
                }
                Item.ItemIsNull = string.Equals(Data["IS_NULLABLE"].ToString(), "yes", StringComparison.OrdinalIgnoreCase);
                Item.ItemCollation = Data["COLLATION_NAME"].ToString();
                Item.ItemDefault = Data["COLUMN_DEFAULT"].ToString();
                Item.ItemPosition = Data["ORDINAL_POSITION"].ToString();
                return Item;
            }
            return null;
        }
    }
    /// <summary>
    /// Lists the indexes of one table from sys.indexes, each one with its columns from IndexRow. An
    /// empty schema means "dbo".
    /// </summary>
    public override ProgramModelItems Indexes(AdvUser User, RunOption RunOption, SqlOption SqlOption, string Schema, string TableName)
    {
        ProgramModelItems Indexs = new ProgramModelItems();

        if (string.IsNullOrEmpty(Schema))
        {
            Schema = "dbo";
        }
        // OBJECT_ID resolves "schema.table"; an unknown table gives NULL there, and so no rows.
        using (AdvData Data = ExecSQL(User, RunOption, SqlOption, "Select * from sys.indexes where object_id = OBJECT_ID(" + Code.Quote(Schema + "." + TableName, "'") + ")"))
        {
            if (Data != null && Data.Count > 0)
            {
                // A table without a clustered index also has a HEAP row in sys.indexes, with
                // index_id 0 and a NULL name. That row is listed as well.
                foreach (AdvDataRow Row in Data)
                {
                    BaseModelItem Item = new BaseModelItem();
                    Item.ItemName = Row["NAME"].ToString();
                    Item.ItemType = Row["type_desc"].ToString();
                    Item.Items = IndexRow(User, RunOption, Row["object_id"].ToString(), Row["index_id"].ToString());
                    Indexs.Add(Item);
                }
            }
            return Indexs;
        }
    }


    /// <summary>
    /// Returns the column names of one index by joining sys.index_columns to sys.columns on
    /// object_id and column_id. The ids are placed in the text as the caller passes them, and the
    /// query has no ORDER BY, so the server decides the column order.
    /// </summary>
    public ProgramModelItems IndexRow(AdvUser User, RunOption RunOption, string object_id, string index_id)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = ExecSQL(User, RunOption, Option, "Select * From sys.index_columns INNER JOIN sys.columns ON sys.index_columns.object_id = sys.columns.object_id and sys.index_columns.column_id = sys.columns.column_id where (sys.index_columns.object_id=" + object_id + ")and(index_id=" + index_id + ")"))
            {
                ProgramModelItems Rows = new ProgramModelItems();
                while (Data.Read())
                {
                    // Each column becomes an item that carries only its name; the other attributes
                    // are fixed values.
                    Rows.Add(1, Data["Name"].ToString(), FieldType.Memo, 0, 0, false, "", "", false, 0, "");
                }
                return Rows;
            }
        }
    }

    /// <summary>
    /// Returns the source text of a schema-qualified object through OBJECT_DEFINITION, or the
    /// ErrorFindObject message when no row can be read.
    /// </summary>
    public string Structure(AdvUser User, RunOption RunOption, string SchemaName, string ObjectName)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Single quotes in the name are doubled so that it stays inside the N'...' literal.
            using (AdvData Data = ExecSQL(User, RunOption, Option, "SELECT OBJECT_DEFINITION (OBJECT_ID(N'" + (SchemaName + "." + ObjectName).Replace("'", "''") + "')) as Name"))
            {
                // A SELECT with no FROM returns one row, so an unknown object still produces a
                // row; its value is NULL.
                if (Data.Read())
                {
                    return Data["Name"].ToString();
                }
                else
                {
                    return User.Message(Messages.ErrorFindObject);
                }
            }
        }
    }


}
