// Stand-in for Microsoft SQL Server (not the real server): one client connection. PRELOGIN, the TLS
// handshake inside PRELOGIN packets (the whole connection stays encrypted afterwards, as with
// ENCRYPT_ON), LOGIN7, then SQL batches and RPC calls handed to the engine's session, and their
// outputs written back as TDS tokens.
// No sign-in service is rebuilt: any user name and password are accepted, and the user name is only
// passed on to the engine. Feature extensions of LOGIN7 are ignored (none is acknowledged).
// Transactions, MARS, bulk copy and output parameters are not served.
using System.Buffers.Binary;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading.Channels;
using SqlServerStandIn.Engine;

namespace SqlServerStandIn.Tds;

internal sealed class TdsConnection
{
    private const byte TokenDone = 0xFD, TokenDoneProc = 0xFE, TokenDoneInProc = 0xFF;
    private const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    private const int CommandSelect = 0xC1, CommandInsert = 0xC3;
    private static readonly IReadOnlyList<Parameter> NoParameters = new Parameter[0];

    private readonly TcpClient Client;
    private readonly IEngine Engine;
    private readonly ushort Spid;
    private readonly CancellationToken Stopping;
    private readonly string ServerName = Environment.MachineName.ToUpperInvariant();
    private Stream Stream;
    private int PacketSize = 4096;
    private ISession Session;
    private int AttentionsReceived;
    private int AttentionsRead;
    private int AttentionsAnswered;

    public TdsConnection(TcpClient Client, IEngine Engine, ushort Spid, CancellationToken Stopping)
    {
        this.Client = Client;
        this.Engine = Engine;
        this.Spid = Spid;
        this.Stopping = Stopping;
    }

    public void Close() => Client.Dispose();

    public async Task RunAsync()
    {
        try
        {
            Client.NoDelay = true;
            Stream = Client.GetStream();
            if (await PreLoginAsync() && await LoginAsync())
            {
                await ServeAsync();
            }
        }
        catch (Exception Error) when (Error is IOException || Error is SocketException || Error is ObjectDisposedException
            || Error is OperationCanceledException || Error is AuthenticationException || Error is InvalidDataException)
        {
            // the client went away or spoke something else
        }
        finally
        {
            Session?.Dispose();
            Client.Dispose();
        }
    }

    // ---- PRELOGIN and TLS ----

    private async Task<bool> PreLoginAsync()
    {
        TdsMessage Request = await TdsMessage.ReadAsync(Stream, Stopping);
        if (Request == null || Request.Type != TdsMessage.PreLogin)
        {
            return false;
        }
        byte ClientEncryption = 0;
        for (int I = 0; I + 5 <= Request.Data.Length && Request.Data[I] != 0xFF; I += 5)
        {
            int Offset = BinaryPrimitives.ReadUInt16BigEndian(Request.Data.AsSpan(I + 1));
            if (Request.Data[I] == 0x01 && Offset < Request.Data.Length)
            {
                ClientEncryption = Request.Data[Offset];
            }
        }
        // ENCRYPT_ON, unless the client can't encrypt at all (ENCRYPT_NOT_SUP).
        byte Encryption = (byte)(ClientEncryption == 2 ? 2 : 1);
        byte[][] Options =
        {
            new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }, // VERSION 16.0.2000
            new byte[] { Encryption },              // ENCRYPTION
            new byte[] { 0 },                       // INSTOPT: the instance matches
            new byte[0],                            // THREADID
            new byte[] { 0 }                        // MARS off
        };
        var Response = new TdsResponse(Stream, 4096, Spid);
        int DataOffset = Options.Length * 5 + 1;
        for (int I = 0; I < Options.Length; I++)
        {
            Response.Byte(I);
            Response.Byte(DataOffset >> 8);
            Response.Byte(DataOffset);
            Response.Byte(Options[I].Length >> 8);
            Response.Byte(Options[I].Length);
            DataOffset += Options[I].Length;
        }
        Response.Byte(0xFF);
        foreach (byte[] Option in Options)
        {
            Response.Bytes(Option);
        }
        Response.End();
        if (Encryption == 1)
        {
            var Handshake = new HandshakeStream(Stream);
            var Tls = new SslStream(Handshake, false);
            await Tls.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
            {
                ServerCertificate = TdsServer.Certificate.Value,
                ClientCertificateRequired = false,
                EnabledSslProtocols = SslProtocols.Tls12,
                CertificateRevocationCheckMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck
            }, Stopping);
            Handshake.HandshakeDone = true;
            Stream = Tls;
        }
        return true;
    }

    // ---- LOGIN7 ----

    private async Task<bool> LoginAsync()
    {
        TdsMessage Request = await TdsMessage.ReadAsync(Stream, Stopping);
        if (Request == null)
        {
            return false;
        }
        var Response = new TdsResponse(Stream, 4096, Spid);
        if (Request.Type != TdsMessage.Login7 || Request.Data.Length < 94)
        {
            WriteMessage(Response, new Message { Number = 18456, Class = 14, Text = "Login failed: only SQL Server authentication (LOGIN7) is served." });
            WriteDone(Response, TokenDone, DoneError, 0, 0);
            Response.End();
            return false;
        }
        var Reader = new TdsReader(Request.Data);
        // The TDS version the client asks for is not read, and 7.4 is always acknowledged below,
        // whereas SQL Server answers with the version it settles on with the client. The requested
        // packet size is honoured only within 512 to 32767, and anything else falls back to 4096.
        int Asked = BinaryPrimitives.ReadInt32LittleEndian(Request.Data.AsSpan(8));
        PacketSize = Asked >= 512 && Asked <= 32767 ? Asked : 4096;
        string UserName = Reader.LoginString(40);
        string Database = Reader.LoginString(68);
        try
        {
            Session = Engine.OpenSession(Database, UserName);
        }
        catch (Exception Error)
        {
            WriteMessage(Response, new Message
            {
                Number = 4060, Class = 11,
                Text = "Cannot open database \"" + Database + "\" requested by the login. The login failed. " + Error.Message
            });
            WriteDone(Response, TokenDone, DoneError, 0, 0);
            Response.End();
            return false;
        }
        WriteEnvChange(Response, 1, Session.Database, "master");
        // The language is always us_english here, while SQL Server reports the login's default
        // language. The old values of this change and of the packet size change below are fixed as
        // well.
        WriteEnvChange(Response, 2, "us_english", "");
        Response.Byte(0xE3); // ENVCHANGE collation
        Response.UShort(1 + 1 + WireType.Collation.Length + 1);
        Response.Byte(7);
        Response.Byte(WireType.Collation.Length);
        Response.Bytes(WireType.Collation);
        Response.Byte(0);
        WriteEnvChange(Response, 4, PacketSize.ToString(), "4096");
        const string Program = "Microsoft SQL Server";
        Response.Byte(0xAD); // LOGINACK
        Response.UShort(1 + 4 + 1 + Program.Length * 2 + 4);
        Response.Byte(1);
        Response.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
        Response.BVarChar(Program);
        Response.Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
        WriteDone(Response, TokenDone, 0, 0, 0);
        Response.End();
        return true;
    }

    // ---- requests ----

    private async Task ServeAsync()
    {
        var Queue = Channel.CreateUnbounded<TdsMessage>(new UnboundedChannelOptions { SingleReader = true, SingleWriter = true });
        _ = Task.Run(async () =>
        {
            try
            {
                while (true)
                {
                    TdsMessage Message = await TdsMessage.ReadAsync(Stream, Stopping);
                    if (Message == null)
                    {
                        break;
                    }
                    if (Message.Type == TdsMessage.Attention)
                    {
                        Interlocked.Increment(ref AttentionsReceived);
                    }
                    Queue.Writer.TryWrite(Message);
                }
            }
            catch (Exception)
            {
                // closed: the queue ends
            }
            finally
            {
                Queue.Writer.TryComplete();
            }
        });
        await foreach (TdsMessage Message in Queue.Reader.ReadAllAsync(Stopping))
        {
            Handle(Message);
        }
    }

    private bool AttentionPending => Volatile.Read(ref AttentionsReceived) > AttentionsAnswered;

    private void AnswerAttention(TdsResponse Response)
    {
        WriteDone(Response, TokenDone, DoneAttention, 0, 0);
        Response.End();
        AttentionsAnswered++;
    }

    private void Handle(TdsMessage Message)
    {
        var Response = new TdsResponse(Stream, PacketSize, Spid);
        if (Message.Type == TdsMessage.Attention)
        {
            // answered here unless a running request already answered it
            if (++AttentionsRead > AttentionsAnswered)
            {
                AnswerAttention(Response);
            }
            return;
        }
        if (Message.ResetConnection)
        {
            Session.Reset();
            Response.Byte(0xE3); // ENVCHANGE: reset connection acknowledged
            Response.UShort(3);
            Response.Byte(18);
            Response.Byte(0);
            Response.Byte(0);
        }
        if (AttentionPending)
        {
            AnswerAttention(Response);
            return;
        }
        switch (Message.Type)
        {
            case TdsMessage.SqlBatch:
                RunBatch(Response, Message);
                break;
            case TdsMessage.Rpc:
                RunRpc(Response, Message);
                break;
            default:
                WriteMessage(Response, new Message
                {
                    Number = 40000, Class = 16,
                    Text = "The stand-in SQL Server does not serve TDS requests of type 0x" + Message.Type.ToString("X2")
                        + " (transactions, bulk copy and SSPI are not served)."
                });
                WriteDone(Response, TokenDone, DoneError, 0, 0);
                Response.End();
                break;
        }
    }

    private static TdsReader SkipAllHeaders(byte[] Data)
    {
        var Reader = new TdsReader(Data);
        if (Data.Length >= 4)
        {
            int Total = BinaryPrimitives.ReadInt32LittleEndian(Data);
            if (Total >= 4 && Total <= Data.Length)
            {
                Reader.Position = Total;
            }
        }
        return Reader;
    }

    private void RunBatch(TdsResponse Response, TdsMessage Message)
    {
        TdsReader Reader = SkipAllHeaders(Message.Data);
        string Sql = Reader.Unicode((Reader.Length - Reader.Position) / 2);
        var State = new OutputState();
        if (!WriteOutputs(Response, () => Session.ExecuteBatch(Sql, NoParameters), TokenDone, State))
        {
            return;
        }
        if (State.PendingStatus >= 0)
        {
            WriteDone(Response, TokenDone, State.PendingStatus, State.PendingCommand, State.PendingCount);
        }
        else
        {
            WriteDone(Response, TokenDone, 0, 0, 0);
        }
        Response.End();
    }

    private sealed class RpcCall
    {
        public string Name;
        public int ProcedureId;
        public List<Parameter> Parameters = new List<Parameter>();
    }

    private void RunRpc(TdsResponse Response, TdsMessage Message)
    {
        var Calls = new List<RpcCall>();
        try
        {
            TdsReader Reader = SkipAllHeaders(Message.Data);
            while (Reader.More)
            {
                var Call = new RpcCall();
                int NameLength = Reader.UShort();
                if (NameLength == 0xFFFF)
                {
                    Call.ProcedureId = Reader.UShort();
                }
                else
                {
                    Call.Name = Reader.Unicode(NameLength);
                }
                Reader.UShort(); // option flags
                while (Reader.More && Reader.Peek() != 0xFF && Reader.Peek() != 0xFE && Reader.Peek() != 0x80)
                {
                    var Parameter = new Parameter { Name = Reader.BVarChar() };
                    byte Status = Reader.Byte();
                    Parameter.IsDefault = (Status & 0x02) != 0;
                    WireType Type = WireType.ReadTypeInfo(Reader, Parameter.Type);
                    Parameter.Value = Type.ReadValue(Reader);
                    Call.Parameters.Add(Parameter);
                }
                if (Reader.More)
                {
                    Reader.Byte(); // the separator of the next call in the batch
                }
                Calls.Add(Call);
            }
        }
        catch (Exception Error)
        {
            WriteMessage(Response, new Message { Number = 8016, Class = 16, Text = "The incoming RPC request could not be read: " + Error.Message });
            WriteDone(Response, TokenDoneProc, DoneError, 0, 0);
            Response.End();
            return;
        }
        for (int I = 0; I < Calls.Count; I++)
        {
            RpcCall Call = Calls[I];
            var State = new OutputState();
            Func<IEnumerable<EngineOutput>> Run;
            // Of the special procedure ids, only 10 (sp_executesql) is run, and any other id gets
            // error 2812. SQL Server also serves the other ids, such as sp_prepare and sp_execute.
            // The second sp_executesql parameter, the parameter declaration, is skipped without
            // being checked.
            if (Call.ProcedureId == 10 || (Call.Name != null && Call.Name.TrimEnd(']').EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase)))
            {
                string Sql = Call.Parameters.Count > 0 ? Call.Parameters[0].Value as string : null;
                List<Parameter> Values = Call.Parameters.Skip(2).ToList();
                Run = () => Sql == null
                    ? new EngineOutput[] { new Message { Number = 214, Text = "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'." } }
                    : Session.ExecuteBatch(Sql, Values);
            }
            else if (Call.Name == null)
            {
                int Id = Call.ProcedureId;
                Run = () => new EngineOutput[] { new Message { Number = 2812, Text = "Could not find stored procedure with id " + Id + "." } };
            }
            else
            {
                Run = () => Session.ExecuteProcedure(Call.Name, Call.Parameters);
            }
            if (!WriteOutputs(Response, Run, TokenDoneInProc, State))
            {
                return;
            }
            FlushPending(Response, TokenDoneInProc, State);
            Response.Byte(0x79); // RETURNSTATUS
            Response.Int(State.ReturnValue);
            WriteDone(Response, TokenDoneProc, (State.Error ? DoneError : 0) | (I < Calls.Count - 1 ? DoneMore : 0), 0, 0);
        }
        Response.End();
    }

    // ---- engine outputs -> tokens ----

    private sealed class OutputState
    {
        /// <summary>The DONE of the last statement, held back until it is known whether more follows.</summary>
        public int PendingStatus = -1;
        public int PendingCommand;
        public long PendingCount;
        public bool Error;
        /// <summary>A value didn't fit its column: the rest of the batch is dropped, as SQL Server aborts it.</summary>
        public bool Aborted;
        public int ReturnValue;
    }

    private static void FlushPending(TdsResponse Response, byte DoneToken, OutputState State)
    {
        if (State.PendingStatus >= 0)
        {
            WriteDone(Response, DoneToken, State.PendingStatus | DoneMore, State.PendingCommand, State.PendingCount);
            State.PendingStatus = -1;
        }
    }

    /// <summary>Writes what the engine gives; false when an ATTENTION ended the request (already answered).</summary>
    private bool WriteOutputs(TdsResponse Response, Func<IEnumerable<EngineOutput>> Run, byte DoneToken, OutputState State)
    {
        IEnumerator<EngineOutput> Outputs = null;
        try
        {
            while (true)
            {
                if (AttentionPending)
                {
                    AnswerAttention(Response);
                    return false;
                }
                EngineOutput Output;
                bool Failed = false;
                try
                {
                    Outputs ??= Run().GetEnumerator();
                    if (!Outputs.MoveNext())
                    {
                        return true;
                    }
                    Output = Outputs.Current;
                }
                catch (Exception Error)
                {
                    // the engine threw: an error that ends the batch
                    Output = new Message { Number = 50000, Class = 16, Text = Error.Message };
                    Failed = true;
                }
                switch (Output)
                {
                    case ResultSet Set:
                        if (Set.Columns.Count == 0)
                        {
                            break;
                        }
                        FlushPending(Response, DoneToken, State);
                        if (!WriteResultSet(Response, Set, State))
                        {
                            return false;
                        }
                        break;
                    case RowCount Count:
                        FlushPending(Response, DoneToken, State);
                        // Every row count is labelled as an INSERT, while SQL Server sets the
                        // command of the statement that ran, such as UPDATE or DELETE. A client
                        // that reads only the count is unaffected.
                        State.PendingStatus = DoneCount;
                        State.PendingCommand = CommandInsert;
                        State.PendingCount = Count.Count;
                        break;
                    case Message Note:
                        if (Note.IsError)
                        {
                            FlushPending(Response, DoneToken, State);
                            WriteMessage(Response, Note);
                            State.PendingStatus = DoneError;
                            State.PendingCommand = 0;
                            State.PendingCount = 0;
                            State.Error = true;
                        }
                        else
                        {
                            WriteMessage(Response, Note);
                        }
                        break;
                    case DatabaseChanged Change:
                        WriteEnvChange(Response, 1, Change.NewName, Change.OldName);
                        break;
                    case ReturnStatus Return:
                        State.ReturnValue = Return.Value;
                        break;
                }
                if (Failed || State.Aborted)
                {
                    return true;
                }
            }
        }
        finally
        {
            Outputs?.Dispose();
        }
    }

    /// <summary>COLMETADATA and the ROW tokens; a value that doesn't fit its column ends the batch with an error.</summary>
    private bool WriteResultSet(TdsResponse Response, ResultSet Set, OutputState State)
    {
        // A column said NOT NULL that holds a NULL all the same goes out nullable.
        var Nullable = Set.Columns.Select((Column, C) => Column.Nullable || Set.Rows.Any(Row => C >= Row.Length || Row[C] == null)).ToArray();
        var Types = Set.Columns.Select((Column, C) => WireType.ForColumn(Column, Nullable[C])).ToArray();
        Response.Byte(0x81);
        Response.UShort(Set.Columns.Count);
        for (int C = 0; C < Types.Length; C++)
        {
            Types[C].WriteColumn(Response, Set.Columns[C], Nullable[C]);
            Response.BVarChar(Set.Columns[C].Name);
        }
        var Values = new object[Types.Length];
        long Rows = 0;
        foreach (object[] Row in Set.Rows)
        {
            if (AttentionPending)
            {
                AnswerAttention(Response);
                return false;
            }
            for (int C = 0; C < Types.Length; C++)
            {
                object Value = C < Row.Length ? Row[C] : null;
                try
                {
                    Values[C] = Types[C].Convert(Value);
                }
                catch (Exception Error)
                {
                    bool Overflow = Error is OverflowException;
                    WriteMessage(Response, new Message
                    {
                        Number = Overflow ? 8115 : 245, Class = 16,
                        Text = Overflow ? Error.Message : "Conversion failed when converting the value '" + Value + "' to data type "
                            + Set.Columns[C].Type.ToString().ToLowerInvariant() + "."
                    });
                    State.PendingStatus = DoneError;
                    State.PendingCommand = CommandSelect;
                    State.PendingCount = Rows;
                    State.Error = true;
                    State.Aborted = true;
                    return true;
                }
            }
            Response.Byte(0xD1);
            for (int C = 0; C < Types.Length; C++)
            {
                Types[C].WriteValue(Response, Values[C]);
            }
            Rows++;
        }
        State.PendingStatus = 0;
        State.PendingCommand = CommandSelect;
        State.PendingCount = Rows;
        return true;
    }

    private static void WriteDone(TdsResponse Response, byte Token, int Status, int Command, long Count)
    {
        Response.Byte(Token);
        Response.UShort(Status);
        Response.UShort(Command);
        Response.Long(Count);
    }

    private void WriteMessage(TdsResponse Response, Message Note)
    {
        string Text = TdsResponse.Clip(Note.Text, 8000);
        string Server = TdsResponse.Clip(ServerName, 128);
        string Procedure = TdsResponse.Clip(Note.Procedure, 128);
        Response.Byte(Note.IsError ? 0xAA : 0xAB);
        Response.UShort(4 + 1 + 1 + 2 + Text.Length * 2 + 1 + Server.Length * 2 + 1 + Procedure.Length * 2 + 4);
        Response.Int(Note.Number);
        Response.Byte(Note.State);
        Response.Byte(Note.Class);
        Response.UsVarChar(Text);
        Response.BVarChar(Server);
        Response.BVarChar(Procedure);
        Response.Int(Note.Line);
    }

    private static void WriteEnvChange(TdsResponse Response, byte Type, string NewValue, string OldValue)
    {
        NewValue = TdsResponse.Clip(NewValue, 255);
        OldValue = TdsResponse.Clip(OldValue, 255);
        Response.Byte(0xE3);
        Response.UShort(1 + 1 + NewValue.Length * 2 + 1 + OldValue.Length * 2);
        Response.Byte(Type);
        Response.BVarChar(NewValue);
        Response.BVarChar(OldValue);
    }
}
