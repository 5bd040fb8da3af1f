// Stand-in for Microsoft SQL Server (not the real server): runs a batch statement by statement.
// Procedural T-SQL (DECLARE, SET, IF/ELSE, WHILE, BEGIN/END, RETURN, TRY/CATCH, PRINT, RAISERROR,
// EXEC of procedures and of strings, table variables as temp tables) is interpreted here; queries
// and DML go through the Translator to SQLite. Procedures and scalar functions run by
// interpreting their stored text.
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn.Engine;

public sealed class Arg
{
    public string Name;
    public object Value;
    public ColumnInfo Type;
    public bool IsDefault;
}

public sealed partial class Session
{
    enum Flow { Next, Break, Continue, Return }

    public readonly HashSet<string> IdentityInsert = new HashSet<string>();

    /// <summary>Parses T-SQL (error 102 on bad syntax).</summary>
    public static TSqlScript Parse(string Sql)
    {
        var Parser = new TSql160Parser(true);
        var Script = (TSqlScript)Parser.Parse(new StringReader(Sql), out IList<ParseError> Errors);
        if (Errors.Count > 0)
        {
            ParseError E = Errors[0];
            string Text = E.Message.StartsWith("Incorrect syntax", StringComparison.Ordinal) ? E.Message : "Incorrect syntax near '" + Near(Sql, E.Offset) + "'. " + E.Message;
            // Every parse error is reported as number 102 here. SQL Server gives other numbers for
            // some of them, such as 156 for incorrect syntax near a keyword.
            throw new SqlError(102, Text) { Line = E.Line };
        }
        return Script;
    }

    static string Near(string Sql, int Offset)
    {
        if (Offset >= Sql.Length) return "";
        int End = Offset;
        while (End < Sql.Length && !char.IsWhiteSpace(Sql[End])) End++;
        return Sql[Offset..Math.Min(End, Offset + 40)];
    }

    /// <summary>Runs a whole text (its GO-separated batches too) in a frame.</summary>
    void RunText(string Sql, Frame F)
    {
        TSqlScript Script = Parse(Sql);
        Frame Saved = Frame;
        Frame = F;
        try
        {
            // All batches run in the same frame F, so a variable declared before a GO is still
            // visible after it. In SQL Server, each batch starts with no variables.
            for (int B = 0; B < Script.Batches.Count; B++)
            {
                F.Text = BatchText(Sql, Script, B);
                Run(Script.Batches[B].Statements);
            }
        }
        finally
        {
            DropFrameTables(F);
            Frame = Saved;
        }
    }

    /// <summary>The text of one batch as sent (from after the previous GO to the next GO).</summary>
    static string BatchText(string Sql, TSqlScript Script, int Index)
    {
        if (Script.Batches.Count == 1) return Sql;
        var Gos = Script.ScriptTokenStream.Where(T => T.TokenType == TSqlTokenType.Go).Select(T => T.Offset).ToList();
        int Start = 0;
        if (Index > 0 && Index - 1 < Gos.Count)
        {
            Start = Gos[Index - 1] + 2;
            int Nl = Sql.IndexOf('\n', Start);
            Start = Nl >= 0 ? Nl + 1 : Sql.Length;
        }
        int End = Index < Gos.Count ? Gos.FindIndex(G => G > Start) is int I && I >= 0 ? Gos[I] : Sql.Length : Sql.Length;
        TSqlBatch Batch = Script.Batches[Index];
        if (Batch.StartOffset < Start || Batch.StartOffset > End) return Sql.Substring(Batch.StartOffset, Batch.FragmentLength);
        return Sql[Start..End];
    }

    void DropFrameTables(Frame F)
    {
        foreach (DbObject T in F.Tables)
            try { Exec("DROP TABLE IF EXISTS " + T.SqlName); } catch (SqlError) { }
        F.Tables.Clear();
    }

    Flow Run(IList<TSqlStatement> Statements)
    {
        foreach (TSqlStatement St in Statements)
        {
            Flow R;
            try
            {
                R = Statement(St);
                Db.Load(Conn);
            }
            catch (SqlError E)
            {
                if (E.Line <= 1) E.Line = St.StartLine;
                if (E.Procedure == "") E.Procedure = Frame.Procedure;
                throw;
            }
            if (R != Flow.Next) return R;
        }
        return Flow.Next;
    }

    Translator NewTranslator() => new Translator(this);

    /// <summary>A scalar expression's value, and its type.</summary>
    public (object Value, ColumnInfo Type) Eval(ScalarExpression E)
    {
        if (E is StringLiteral Sl) return (Sl.Value, Types.Make(Sl.IsNational ? SqlType.NVarChar : SqlType.VarChar, Math.Max(1, Sl.Value.Length)));
        // An integer literal that fits a long is typed int even when it is beyond the int range.
        // SQL Server types such a literal, for example 3000000000, as numeric.
        if (E is IntegerLiteral Il && long.TryParse(Il.Value, out long L)) return (L, Types.Make(SqlType.Int));
        if (E is NullLiteral) return (null, null);
        if (E is VariableReference Vr) { Variable V = Var(Vr.Name); return (V.Value, V.Type); }
        Compiled C = NewTranslator().Scalar(E);
        ResultSet Rs = Query(C);
        object Raw = Rs.Rows.Count > 0 ? Rs.Rows[0][0] : null;
        return (Types.ToStorage(Raw), C.Columns[0] ?? Rs.Columns[0]);
    }

    bool Test(BooleanExpression B)
    {
        Compiled C = NewTranslator().Predicate(B);
        using var Cmd = Conn.CreateCommand();
        Cmd.CommandText = C.Sql;
        Cmd.Parameters.AddRange(C.Args);
        return Guard(() => Convert.ToInt64(Cmd.ExecuteScalar())) == 1;
    }

    void Assign(Variable V, object Value, ColumnInfo From)
    {
        V.Value = Types.Convert(Value, V.Type, From);
    }

    void Count(long N)
    {
        RowCount = N;
        if (!NoCount) Out.Add(new RowCount { Count = N });
    }

    Flow Statement(TSqlStatement St)
    {
        switch (St)
        {
            case SelectStatement Sel: RunSelect(Sel); return Flow.Next;
            case InsertStatement Ins:
                if (Ins.InsertSpecification.InsertSource is ExecuteInsertSource Ex) { InsertExec(Ins.InsertSpecification, Ex); return Flow.Next; }
                Count(NonQuery(NewTranslator().Insert(Ins)));
                return Flow.Next;
            case UpdateStatement Up: Count(NonQuery(NewTranslator().Update(Up))); return Flow.Next;
            case DeleteStatement De: Count(NonQuery(NewTranslator().Delete(De))); return Flow.Next;
            case DeclareVariableStatement Dv:
                foreach (DeclareVariableElement D in Dv.Declarations)
                {
                    var V = new Variable { Name = D.VariableName.Value, Type = Types.FromReference(D.DataType) };
                    Frame.Vars[V.Name] = V;
                    if (D.Value != null) { var (Val, T) = Eval(D.Value); Assign(V, Val, T); }
                }
                return Flow.Next;
            case DeclareTableVariableStatement Dt:
                {
                    string Name = Dt.Body.VariableName.Value;
                    DbObject T = TableFromDefinition(Dt.Body.Definition, "", Name);
                    T.SqlNameOverride = "temp." + DbObject.Q(Name + "#" + ++TempCounter);
                    CreateSqliteTable(T, T.SqlNameOverride);
                    Frame.Tables.Add(T);
                    Frame.Vars[Name] = new Variable { Name = Name, Table = T, Type = Types.Make(SqlType.SqlVariant) };
                    return Flow.Next;
                }
            case SetVariableStatement Sv:
                {
                    Variable V = Var(Sv.Variable.Name);
                    if (Sv.FunctionCallExists || Sv.CursorDefinition != null) throw SqlError.NotSupported("SET with a method call or a cursor");
                    var (Val, T) = Eval(Sv.AssignmentKind == AssignmentKind.Equals ? Sv.Expression : new BinaryExpression
                    {
                        FirstExpression = new VariableReference { Name = V.Name },
                        SecondExpression = Sv.Expression,
                        BinaryExpressionType = Sv.AssignmentKind switch
                        {
                            AssignmentKind.AddEquals => BinaryExpressionType.Add, AssignmentKind.SubtractEquals => BinaryExpressionType.Subtract,
                            AssignmentKind.MultiplyEquals => BinaryExpressionType.Multiply, AssignmentKind.DivideEquals => BinaryExpressionType.Divide,
                            _ => BinaryExpressionType.Modulo
                        }
                    });
                    Assign(V, Val, T);
                    RowCount = 1;
                    return Flow.Next;
                }
            case IfStatement If:
                if (Test(If.Predicate)) return Statement(If.ThenStatement);
                return If.ElseStatement != null ? Statement(If.ElseStatement) : Flow.Next;
            case WhileStatement W:
                while (Test(W.Predicate))
                {
                    Flow R = Statement(W.Statement);
                    if (R == Flow.Break) break;
                    if (R == Flow.Return) return R;
                }
                return Flow.Next;
            case BeginEndBlockStatement Be: return Run(Be.StatementList.Statements);
            case BreakStatement: return Flow.Break;
            case ContinueStatement: return Flow.Continue;
            case ReturnStatement Ret:
                Frame.ReturnValue = Ret.Expression != null ? Eval(Ret.Expression) : null;
                return Flow.Return;
            case TryCatchStatement Tc:
                try { return Run(Tc.TryStatements.Statements); }
                catch (SqlError E)
                {
                    SqlError Saved = CaughtError;
                    CaughtError = E;
                    try { return Run(Tc.CatchStatements.Statements); }
                    finally { CaughtError = Saved; }
                }
            case PrintStatement P:
                {
                    var (Val, T) = Eval(P.Expression);
                    Info(Val == null ? "" : (string)Types.Convert(Val, Types.Make(SqlType.NVarChar, -1), T));
                    return Flow.Next;
                }
            case RaiseErrorStatement Re:
                {
                    string Text = Format(Re.FirstParameter, Re.OptionalParameters);
                    long Severity = Convert.ToInt64(Eval(Re.SecondParameter).Value ?? 16L);
                    // Severities above 16 are cut to 16, the state argument is ignored, and the
                    // error number is always 50000, even when the message is a numeric id. SQL
                    // Server keeps the higher severity and raises a numeric id with that number
                    // and its sys.messages text.
                    if (Severity <= 10) { Info(Text, 50000); return Flow.Next; }
                    throw new SqlError(50000, Text, (byte)Math.Min(Severity, 16));
                }
            case ThrowStatement Th:
                if (Th.ErrorNumber == null)
                    throw CaughtError ?? new SqlError(10704, "To rethrow an error, a THROW statement must be used inside a CATCH block.");
                // The number is not checked against the 50000 minimum that SQL Server enforces for
                // THROW, and the state argument is ignored.
                throw new SqlError((int)Convert.ToInt64(Eval(Th.ErrorNumber).Value), Convert.ToString(Eval(Th.Message).Value), 16);
            case ExecuteStatement Es: Execute(Es.ExecuteSpecification); return Flow.Next;
            case PredicateSetStatement Ps:
                if ((Ps.Options & SetOptions.NoCount) != 0) NoCount = Ps.IsOn;
                return Flow.Next;
            case SetIdentityInsertStatement Si:
                {
                    DbObject T = ResolveObject(Si.Table.DatabaseIdentifier?.Value, Si.Table.SchemaIdentifier?.Value, Si.Table.BaseIdentifier.Value, true);
                    if (Si.IsOn) IdentityInsert.Add(T.SqlName); else IdentityInsert.Remove(T.SqlName);
                    return Flow.Next;
                }
            // These SET statements are accepted and change nothing here. In SQL Server they alter
            // session settings such as the isolation level or the text size.
            case SetCommandStatement: case SetTransactionIsolationLevelStatement: case SetOnOffStatement:
            case SetTextSizeStatement: case SetErrorLevelStatement:
                return Flow.Next;
            case SetRowCountStatement Rc when Rc.NumberRows is IntegerLiteral { Value: "0" }: return Flow.Next;
            case BeginTransactionStatement: case CommitTransactionStatement:
                // Each statement commits as it runs: a transaction that only commits changes nothing.
                return Flow.Next;
            case UseStatement U: SwitchTo(Engine.Get(U.DatabaseName.Value, false)); return Flow.Next;
            default:
                return Ddl(St);
        }
    }

    string Format(ScalarExpression Message, IList<ScalarExpression> Args)
    {
        var (Val, _) = Eval(Message);
        string Text = Val is long N ? "Error " + N : Convert.ToString(Val);
        var Values = Args.Select(A => Eval(A).Value).ToList();
        int Next = 0;
        // Each printf-style placeholder becomes the invariant-culture text of the next argument.
        // The width, precision, flags and the octal or hex forms that SQL Server applies are
        // ignored. A placeholder with no argument left gives (null), as it does in SQL Server.
        return System.Text.RegularExpressions.Regex.Replace(Text, "%[-+ 0#]*[0-9*]*(?:\\.[0-9*]+)?[hl]?[dDiIoOsSuUxX]", M =>
            Next < Values.Count ? Convert.ToString(Values[Next++], System.Globalization.CultureInfo.InvariantCulture) : "(null)");
    }

    void RunSelect(SelectStatement Sel)
    {
        if (Sel.Into != null) { SelectInto(Sel); return; }
        Compiled C = NewTranslator().Select(Sel);
        ResultSet Rs = Query(C);
        RowCount = Rs.Rows.Count;
        if (C.AssignTo != null)
        {
            if (Rs.Rows.Count == 0) return;
            object[] Last = Rs.Rows[^1];
            for (int I = 0; I < C.AssignTo.Count; I++) Assign(Var(C.AssignTo[I]), Types.ToStorage(Last[I]), Rs.Columns[I]);
            return;
        }
        Out.Add(Rs);
    }

    void SelectInto(SelectStatement Sel)
    {
        SchemaObjectName Name = Sel.Into;
        var Tr = NewTranslator();
        var Qe = Sel.QueryExpression;
        Compiled C = Tr.QueryOnly(Qe, Sel.WithCtesAndXmlNamespaces);
        ResultSet Probe = Query(new Compiled { Sql = "SELECT * FROM (" + C.Sql + ") LIMIT 0", Args = C.Args.Select(P => new SqliteParameter(P.ParameterName, P.Value)).ToList(), Columns = C.Columns });
        // The database part of the INTO name is ignored and a missing schema becomes dbo. SQL
        // Server uses the named database and the caller's default schema.
        var T = new DbObject { Schema = Name.SchemaIdentifier?.Value ?? "dbo", Name = Name.BaseIdentifier.Value, Type = "U" };
        foreach (ColumnInfo Col in Probe.Columns)
        {
            ColumnInfo Copy = Types.Copy(Col);
            if (Copy.IsIdentity && T.Identity != null) Copy.IsIdentity = false;
            if (string.IsNullOrEmpty(Copy.Name)) throw new SqlError(1038, "An object or column name is missing or empty.");
            T.Columns.Add(Copy);
        }
        if (T.Identity != null) T.Indexes.Clear();
        CreateTable(T);
        var Ins = new Compiled { Sql = "INSERT INTO " + T.SqlName + " SELECT * FROM (" + C.Sql + ")", Args = C.Args };
        Count(NonQuery(Ins));
    }

    void InsertExec(InsertSpecification Spec, ExecuteInsertSource Ex)
    {
        var Tr = NewTranslator();
        DbObject T = Tr.InsertTarget(Spec);
        var Cols = Translator.InsertColumns(T, Spec);
        var Saved = Out;
        Out = new List<EngineOutput>();
        try { Execute(Ex.Execute); }
        finally { (Out, Saved) = (Saved, Out); }
        long N = 0;
        foreach (ResultSet Rs in Saved.OfType<ResultSet>())
            foreach (object[] Row in Rs.Rows)
            {
                if (Row.Length != Cols.Count) throw new SqlError(213, "Column name or number of supplied values does not match table definition.");
                N += NonQuery(new Translator(this).InsertRow(T, Cols, Rs.Columns, Row.Select(Types.ToStorage).ToArray()));
            }
        Out.AddRange(Saved.OfType<Message>());
        Count(N);
    }

    // ===================== EXEC and procedures =====================

    void Execute(ExecuteSpecification Spec)
    {
        switch (Spec.ExecutableEntity)
        {
            case ExecutableStringList Sl:
                {
                    var Sb = new StringBuilder();
                    foreach (ValueExpression V in Sl.Strings) Sb.Append(Convert.ToString(Eval(V).Value));
                    if (Sl.Parameters.Count > 0) throw SqlError.NotSupported("EXEC(...) with parameters");
                    RunText(Sb.ToString(), new Frame { Procedure = Frame.Procedure });
                    return;
                }
            case ExecutableProcedureReference Pr:
                {
                    // EXEC @variable is refused, though SQL Server runs the procedure whose name
                    // the variable holds.
                    if (Pr.ProcedureReference.ProcedureVariable != null) throw SqlError.NotSupported("EXEC @variable");
                    SchemaObjectName Name = Pr.ProcedureReference.ProcedureReference.Name;
                    var Parts = new List<string> { Name.SchemaIdentifier?.Value, Name.BaseIdentifier.Value };
                    if (Parts[0] == null) Parts.RemoveAt(0);
                    var Args = new List<Arg>();
                    foreach (ExecuteParameter P in Pr.Parameters)
                    {
                        // OUTPUT parameters are refused here, though SQL Server passes their
                        // values back to the caller.
                        if (P.IsOutput) throw SqlError.NotSupported("OUTPUT parameters");
                        var A = new Arg { Name = P.Variable?.Name };
                        if (P.ParameterValue is DefaultLiteral || P.ParameterValue is IdentifierLiteral { Value: var Iv } && string.Equals(Iv, "default", StringComparison.OrdinalIgnoreCase)) A.IsDefault = true;
                        else if (P.ParameterValue is ColumnReferenceExpression Cr && Cr.MultiPartIdentifier?.Count == 1)
                            (A.Value, A.Type) = (Cr.MultiPartIdentifier.Identifiers[0].Value, Types.Make(SqlType.NVarChar, 128));
                        else if (P.ParameterValue is IdentifierLiteral Il) (A.Value, A.Type) = (Il.Value, Types.Make(SqlType.NVarChar, 128));
                        else (A.Value, A.Type) = Eval(P.ParameterValue);
                        Args.Add(A);
                    }
                    int Status = RunProcedure(Parts, Args, false);
                    if (Spec.Variable != null) Assign(Var(Spec.Variable.Name), (long)Status, Types.Make(SqlType.Int));
                    return;
                }
            default:
                throw SqlError.NotSupported("this EXEC form");
        }
    }

    /// <summary>A procedure call by name (RPC or EXEC): system procedures first, then the catalog.</summary>
    int RunProcedure(List<string> Name, List<Arg> Args, bool Rpc)
    {
        string Base = Name[^1];
        if (Base.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) && SystemProcedure(Base.ToLowerInvariant(), Args)) return 0;
        string Schema = Name.Count > 1 && Name[^2] != "" ? Name[^2] : null;
        DbObject P = Db.Find(Schema, Base, O => O.Type == "P")
            ?? throw new SqlError(2812, "Could not find stored procedure '" + string.Join(".", Name) + "'.");
        return CallProcedure(P, Args, Rpc);
    }

    public object Module(DbObject O)
    {
        if (O.Parsed != null) return O.Parsed;
        TSqlScript Script = Parse(O.Definition);
        object Body = Script.Batches.SelectMany(B => B.Statements).Select<TSqlStatement, object>(S => S switch
        {
            ProcedureStatementBody P => P,
            FunctionStatementBody F => F,
            _ => null
        }).FirstOrDefault(B => B != null) ?? throw new SqlError(50000, "The text of '" + O.Name + "' holds no procedure or function.");
        Db.CacheParsed(O, Body);
        return Body;
    }

    /// <summary>Binds the arguments to the declared parameters: by name, then by position, then defaults.</summary>
    Frame Bind(DbObject O, IList<ProcedureParameter> Declared, List<Arg> Args, bool Rpc)
    {
        var F = new Frame { Procedure = O.Name, Text = O.Definition };
        var Positional = Args.Where(A => A.Name == null).ToList();
        if (Positional.Count > Declared.Count)
            throw new SqlError(8144, "Procedure or function " + O.Name + " has too many arguments specified.");
        foreach (Arg A in Args.Where(A => A.Name != null))
            if (!Declared.Any(P => string.Equals(P.VariableName.Value, A.Name, StringComparison.OrdinalIgnoreCase)))
                throw new SqlError(8145, A.Name + " is not a parameter for procedure " + O.Name + ".");
        for (int I = 0; I < Declared.Count; I++)
        {
            ProcedureParameter P = Declared[I];
            // Table-valued (READONLY) parameters are refused, though SQL Server accepts them.
            if (P.Modifier == ParameterModifier.ReadOnly) throw SqlError.NotSupported("table-valued parameters");
            var V = new Variable { Name = P.VariableName.Value, Type = Types.FromReference(P.DataType) };
            Arg A = I < Positional.Count ? Positional[I] : Args.FirstOrDefault(X => string.Equals(X.Name, P.VariableName.Value, StringComparison.OrdinalIgnoreCase));
            if (A == null || A.IsDefault)
            {
                if (P.Value == null)
                    throw new SqlError(201, "Procedure or function '" + O.Name + "' expects parameter '" + P.VariableName.Value + "', which was not supplied.");
                var (Val, T) = Eval(P.Value);
                Assign(V, Val, T);
            }
            else
            {
                try { Assign(V, A.Value, A.Type); }
                catch (SqlError E) when (Rpc && E.Number is 245 or 241 or 8114 or 8169)
                {
                    throw new SqlError(8114, "Error converting data type " + (A.Type != null ? Types.BaseName(A.Type.Type) : "nvarchar") + " to " + Types.BaseName(V.Type.Type) + ".");
                }
            }
            F.Vars[V.Name] = V;
        }
        return F;
    }

    int CallProcedure(DbObject O, List<Arg> Args, bool Rpc)
    {
        if (Module(O) is not ProcedureStatementBody Body) throw new SqlError(2809, "The request for procedure '" + O.Name + "' failed because '" + O.Name + "' is a function object.");
        Frame F = Bind(O, Body.Parameters, Args, Rpc);
        Frame Saved = Frame;
        bool SavedNoCount = NoCount;
        Frame = F;
        try
        {
            if (Body.StatementList != null) Run(Body.StatementList.Statements);
            return F.ReturnValue is ValueTuple<object, ColumnInfo> R && R.Item1 != null ? (int)Convert.ToInt64(Types.Convert(R.Item1, Types.Make(SqlType.Int), R.Item2)) : 0;
        }
        finally
        {
            DropFrameTables(F);
            Frame = Saved;
            NoCount = SavedNoCount;
        }
    }

    public ColumnInfo FunctionReturnType(DbObject Fn) =>
        Module(Fn) is FunctionStatementBody { ReturnType: ScalarFunctionReturnType R } ? Types.FromReference(R.DataType) : null;

    /// <summary>dbo.Fn(...) from inside a query: the function's text runs with its arguments.</summary>
    public object CallFunction(string Name, object[] Values)
    {
        var P = ParseName(Name);
        DbObject O = Db.Find(P[0], P[1], X => X.Type == "FN") ?? throw new SqlError(4121, "Cannot find the user-defined function \"" + Name + "\".");
        if (Module(O) is not FunctionStatementBody { ReturnType: ScalarFunctionReturnType R } Body)
            throw SqlError.NotSupported("the table-valued function " + Name + " in an expression");
        Frame F = Bind(O, Body.Parameters, Values.Select(V => new Arg { Value = V }).ToList(), false);
        Frame Saved = Frame;
        var SavedOut = Out;
        long SavedCount = RowCount;
        Frame = F;
        Out = new List<EngineOutput>();
        try
        {
            // The function body runs whatever statements it holds, and any messages it produces
            // are discarded. SQL Server rejects side-effecting statements such as PRINT or table
            // changes when the function is created.
            if (Body.StatementList != null) Run(Body.StatementList.Statements);
            if (F.ReturnValue is not ValueTuple<object, ColumnInfo> V) return null;
            return Types.Convert(V.Item1, Types.FromReference(R.DataType), V.Item2);
        }
        finally
        {
            DropFrameTables(F);
            Frame = Saved;
            Out = SavedOut;
            RowCount = SavedCount;
        }
    }
}
