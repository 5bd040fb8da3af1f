// Stand-in for Microsoft SQL Server (not the real server): INSERT, UPDATE and DELETE translated to
// SQLite. Values written to a column convert to its type (SQL Server's implicit conversions and
// errors), missing columns take their DEFAULT, rowversion columns take the next database-wide
// value, UPDATE/DELETE TOP(n) work on rowid, and UPDATE ... FROM runs through a rowid join. A view
// is changed as SQL Server changes an updatable view: the rows of its one base table that the
// statement's columns come from, through the view's FROM and WHERE.
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn.Engine;

public sealed partial class Translator
{
    DbObject Target(TableReference R)
    {
        DbObject O = R switch
        {
            NamedTableReference N => S.ResolveObject(N.SchemaObject.DatabaseIdentifier?.Value, N.SchemaObject.SchemaIdentifier?.Value, N.SchemaObject.BaseIdentifier.Value, true),
            VariableTableReference V => S.TableVariable(V.Variable.Name),
            _ => throw SqlError.NotSupported("this DML target " + R.GetType().Name)
        };
        // Every view is refused here, so INSERT ... EXEC into a view fails, while SQL Server
        // accepts an updatable view as the target. Top-level INSERT, UPDATE and DELETE reach views
        // through ViewOf and OpenView instead.
        if (O.Type != "U") throw SqlError.NotSupported("changing rows through the view '" + O.Name + "'");
        return O;
    }

    /// <summary>The view a DML statement names (no FROM clause of its own), else null.</summary>
    DbObject ViewOf(TableReference R) => R is NamedTableReference N
        && S.ResolveObject(N.SchemaObject.DatabaseIdentifier?.Value, N.SchemaObject.SchemaIdentifier?.Value, N.SchemaObject.BaseIdentifier.Value, true) is DbObject O
        && O.Type == "V" ? O : null;

    /// <summary>The view's column names changed by the statement, mapped to their base columns (SetValue, Insert).</summary>
    Dictionary<string, string> ViewColumns;

    /// <summary>
    /// Brings a view's FROM clause into scope, with the view as a source whose columns are their expressions there;
    /// gives the FROM and WHERE text, the base source of each column that names a base column, and the base table
    /// that Changed (the view columns the statement writes; null: every base table, DELETE) all come from.
    /// </summary>
    (string From, string Where, Source Base) OpenView(DbObject V, string Alias, List<string> Changed)
    {
        var Body = Session.Parse(V.Definition).Batches.SelectMany(B => B.Statements).OfType<ViewStatementBody>().First();
        // A view with TOP, with a set operator or with no FROM is refused outright as unsupported.
        // SQL Server still allows changes through some such views, for example one that uses TOP.
        if (Body.SelectStatement.QueryExpression is not QuerySpecification Qs || Qs.FromClause == null || Qs.TopRowFilter != null)
            throw SqlError.NotSupported("changing rows through the view '" + V.Name + "' (not one SELECT ... FROM without TOP)");
        // Aggregates in the select list are not tested here. For a view such as SELECT COUNT(*)
        // FROM t without GROUP BY, writing that column gives 4406 instead of SQL Server's 4403,
        // and a DELETE goes through to the base table.
        if (Qs.GroupByClause != null || Qs.HavingClause != null || Qs.UniqueRowFilter == UniqueRowFilter.Distinct)
            throw new SqlError(4403, "Cannot update the view or function '" + V.Name + "' because it contains aggregates, or a DISTINCT or GROUP BY clause, or PIVOT or UNPIVOT operator.");
        int First = Cur.Sources.Count;
        string From = FromClause(Qs.FromClause);
        var Bases = Cur.Sources.Skip(First).ToList();
        string Where = Qs.WhereClause != null ? Bool(Qs.WhereClause.SearchCondition) : null;
        var Exprs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var Plain = new Dictionary<string, (Source Src, ColumnInfo Col)>(StringComparer.OrdinalIgnoreCase);
        int I = 0;
        foreach (SelectElement El in Qs.SelectElements)
        {
            if (El is SelectStarExpression Star)
            {
                var Ids = Star.Qualifier?.Identifiers.Select(Id => Id.Value).ToList();
                foreach (Source Src in Bases.Where(X => Ids == null || X.Matches(Ids)))
                    foreach (ColumnInfo Col in Src.Columns)
                        if (I < V.Columns.Count)
                        {
                            Exprs[V.Columns[I].Name] = Src.SqlAlias + "." + Q(Col.Name);
                            Plain[V.Columns[I++].Name] = (Src, Col);
                        }
            }
            else if (El is SelectScalarExpression Se && I < V.Columns.Count)
            {
                Exprs[V.Columns[I].Name] = Expr(Se.Expression).S;
                if (Se.Expression is ColumnReferenceExpression { ColumnType: ColumnType.Regular } Cr)
                {
                    var Parts = Cr.MultiPartIdentifier.Identifiers.Select(Id => Id.Value).ToList();
                    foreach (Source Src in Bases.Where(X => Parts.Count == 1 || X.Matches(Parts.Take(Parts.Count - 1).ToList())))
                        if (Src.Columns.FirstOrDefault(X => string.Equals(X.Name, Parts[^1], StringComparison.OrdinalIgnoreCase)) is ColumnInfo Col)
                        {
                            Plain[V.Columns[I].Name] = (Src, Col);
                            break;
                        }
                }
                I++;
            }
        }
        Cur.Sources.RemoveRange(First, Cur.Sources.Count - First);
        Cur.Sources.Add(new Source { Alias = Alias ?? V.Name, Schema = V.Schema, Table = V.Name, SqlAlias = Q(Alias ?? V.Name), Columns = V.Columns, Object = V, Exprs = Exprs });
        ViewColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var Targets = new HashSet<Source>();
        foreach (string Name in Changed ?? new List<string>())
        {
            if (V.Column(Name) == null) throw new SqlError(207, "Invalid column name '" + Name + "'.");
            if (!Plain.TryGetValue(Name, out var P))
                throw new SqlError(4406, "Update or insert of view or function '" + Display(V) + "' failed because it contains a derived or constant field.");
            ViewColumns[Name] = P.Col.Name;
            Targets.Add(P.Src);
        }
        if (Changed == null) Targets.UnionWith(Bases);
        if (Targets.Count > 1)
            throw new SqlError(4405, "View or function '" + Display(V) + "' is not updatable because the modification affects multiple base tables.");
        Source Base = Targets.FirstOrDefault() ?? Bases[0];
        // A view built on another view stops here as unsupported. SQL Server follows nested
        // updatable views down to their base table.
        if (Base.Object?.Type != "U") throw SqlError.NotSupported("changing rows through the view '" + V.Name + "' over " + (Base.Object?.Type == "V" ? "another view" : "this source"));
        return (From, Where, Base);
    }

    static string Display(DbObject O) => O.Schema != null && O.Schema != "" ? O.Schema + "." + O.Name : O.Name;

    /// <summary>A value stored into a column: converted to the column's type unless it already has it.</summary>
    string Put(X V, ColumnInfo Col, DbObject O)
    {
        if (V.S == "NULL") return "NULL";
        bool Plain = V.T != null && (V.T.Type == Col.Type && !Types.IsDate(Col.Type) && (Col.Length < 0 || Types.IsNumeric(Col.Type) || V.T.Length > 0 && V.T.Length <= Col.Length)
            || Types.IsString(Col.Type) && Col.Length < 0 && Types.IsString(V.T.Type)
            || Types.IsInteger(Col.Type) && Col.Type != SqlType.Bit && Types.IsInteger(V.T.Type) && Col.Type is SqlType.Int or SqlType.BigInt && V.T.Type != SqlType.BigInt);
        if (Plain && Col.Type == SqlType.Binary) Plain = false;
        return Plain ? V.S : "_put(" + V.S + ", " + Str(Types.Name(Col)) + ", " + Str(V.T != null ? Types.Name(V.T) : "") + ", " + Str(Display(O) + "." + Col.Name) + ")";
    }

    /// <summary>A column's DEFAULT as SQL (NULL when it has none).</summary>
    string Default(DbObject O, ColumnInfo Col)
    {
        if (!O.Defaults.TryGetValue(Col.Name, out string Text)) return "NULL";
        var Parser = new TSql160Parser(true);
        ScalarExpression E = Parser.ParseExpression(new StringReader(Text), out var Errors);
        if (Errors.Count > 0) throw new SqlError(102, "Incorrect syntax near '" + Text + "'.");
        var Saved = Cur;
        Cur = new Scope();
        try { return Put(Expr(E), Col, O); }
        finally { Cur = Saved; }
    }

    public string DefaultFor(DbObject O, ColumnInfo Col) => Default(O, Col);

    public Compiled Insert(InsertStatement St)
    {
        InsertSpecification Spec = St.InsertSpecification;
        // OUTPUT and OUTPUT INTO are refused on INSERT, UPDATE and DELETE alike, though SQL Server
        // supports them on all three.
        if (Spec.OutputClause != null || Spec.OutputIntoClause != null) throw SqlError.NotSupported("OUTPUT");
        string With = CteClause(St.WithCtesAndXmlNamespaces);
        DbObject O;
        if (ViewOf(Spec.Target) is DbObject View)
        {
            Cur = new Scope();
            var Named = Spec.Columns.Count > 0 ? Spec.Columns.Select(Cr => Cr.MultiPartIdentifier.Identifiers[^1].Value).ToList() : View.Columns.Select(Col => Col.Name).ToList();
            O = OpenView(View, null, Named).Base.Object;
        }
        else O = Target(Spec.Target);
        C.InsertTarget = O;
        List<ColumnInfo> Cols = Spec.Columns.Count > 0 || ViewColumns != null
            ? (Spec.Columns.Count > 0 ? Spec.Columns.Select(Cr => Cr.MultiPartIdentifier.Identifiers[^1].Value) : ViewColumns.Keys).Select(Name => ViewColumns?[Name] ?? Name).Select(Name => O.Column(Name)
                ?? throw new SqlError(207, "Invalid column name '" + Name + "'.")).ToList()
            : O.Columns.Where(Col => !Col.IsIdentity && Col.Type != SqlType.Timestamp).ToList();
        if (Cols.FirstOrDefault(Col => Col.IsIdentity) is ColumnInfo Id && !S.IdentityInsert.Contains(O.SqlName))
            throw new SqlError(544, "Cannot insert explicit value for identity column in table '" + O.Name + "' when IDENTITY_INSERT is set to OFF.");
        if (Cols.FirstOrDefault(Col => Col.Type == SqlType.Timestamp) is ColumnInfo Ts)
            throw new SqlError(273, "Cannot insert an explicit value into a timestamp column. Use INSERT with a column list to exclude the timestamp column, or insert a DEFAULT into the timestamp column.");
        // Columns left out take their default; rowversion takes the next value.
        var Extra = O.Columns.Where(Col => !Cols.Contains(Col) && (O.Defaults.ContainsKey(Col.Name) || Col.Type == SqlType.Timestamp)).ToList();
        string ExtraValue(ColumnInfo Col) => Col.Type == SqlType.Timestamp ? "_rv()" : Default(O, Col);
        string Names = string.Join(", ", Cols.Concat(Extra).Select(Col => Q(Col.Name)));
        string Head = With + "INSERT INTO " + O.SqlName + (Names.Length > 0 ? " (" + Names + ")" : "");
        Cur = new Scope();
        switch (Spec.InsertSource)
        {
            case ValuesInsertSource V when V.IsDefaultValues:
                C.Sql = Extra.Count == 0 ? With + "INSERT INTO " + O.SqlName + " DEFAULT VALUES" : Head + " VALUES (" + string.Join(", ", Extra.Select(ExtraValue)) + ")";
                break;
            case ValuesInsertSource V:
                {
                    var Rows = new List<string>();
                    foreach (RowValue Row in V.RowValues)
                    {
                        if (Row.ColumnValues.Count != Cols.Count)
                            throw new SqlError(Row.ColumnValues.Count > Cols.Count ? 110 : 109, "There are " + (Row.ColumnValues.Count > Cols.Count ? "fewer" : "more")
                                + " columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
                        Rows.Add("(" + string.Join(", ", Row.ColumnValues.Select((E, I) => E is DefaultLiteral ? Default(O, Cols[I]) : Put(Expr(E), Cols[I], O))
                            .Concat(Extra.Select(ExtraValue))) + ")");
                    }
                    C.Sql = Head + " VALUES " + string.Join(", ", Rows);
                    break;
                }
            case SelectInsertSource Si:
                {
                    string Inner = Query(Si.Select, out var SrcCols, out var SrcNames);
                    if (SrcCols.Count != Cols.Count)
                        throw new SqlError(SrcCols.Count > Cols.Count ? 121 : 120, "The select list for the INSERT statement contains " + (SrcCols.Count > Cols.Count ? "more" : "fewer") + " items than the insert list. The number of SELECT values must match the number of INSERT columns.");
                    bool Unique = SrcNames.Distinct(StringComparer.OrdinalIgnoreCase).Count() == SrcNames.Count;
                    if (Unique)
                        C.Sql = Head + " SELECT " + string.Join(", ", SrcNames.Select((N, I) => Put(new X("_src." + Q(N), SrcCols[I] is ColumnInfo Sc && (int)Sc.Type != -1 ? Sc : null), Cols[I], O))
                            .Concat(Extra.Select(ExtraValue))) + " FROM (" + Inner + ") AS _src";
                    else if (Extra.Count == 0) C.Sql = Head + " " + Inner;
                    else throw SqlError.NotSupported("INSERT ... SELECT with repeated column names into a table with defaults");
                    break;
                }
            default:
                throw SqlError.NotSupported("INSERT ... " + Spec.InsertSource.GetType().Name);
        }
        return C;
    }

    /// <summary>The columns and values INSERT ... EXEC writes: the parameter names carry the rows.</summary>
    public Compiled InsertRow(DbObject O, List<ColumnInfo> Cols, List<ColumnInfo> SrcTypes, object[] Row)
    {
        C.InsertTarget = O;
        var Extra = O.Columns.Where(Col => !Cols.Contains(Col) && (O.Defaults.ContainsKey(Col.Name) || Col.Type == SqlType.Timestamp)).ToList();
        var Values = Row.Select((V, I) => Put(new X(Param(V), SrcTypes[I]), Cols[I], O))
            .Concat(Extra.Select(Col => Col.Type == SqlType.Timestamp ? "_rv()" : Default(O, Col)));
        C.Sql = "INSERT INTO " + O.SqlName + " (" + string.Join(", ", Cols.Concat(Extra).Select(Col => Q(Col.Name))) + ") VALUES (" + string.Join(", ", Values) + ")";
        return C;
    }

    public static List<ColumnInfo> InsertColumns(DbObject O, InsertSpecification Spec) => Spec.Columns.Count > 0
        ? Spec.Columns.Select(Cr => O.Column(Cr.MultiPartIdentifier.Identifiers[^1].Value)
            ?? throw new SqlError(207, "Invalid column name '" + Cr.MultiPartIdentifier.Identifiers[^1].Value + "'.")).ToList()
        : O.Columns.Where(Col => !Col.IsIdentity && Col.Type != SqlType.Timestamp).ToList();

    public DbObject InsertTarget(InsertSpecification Spec) => Target(Spec.Target);

    /// <summary>The target of UPDATE/DELETE: a name or alias of the FROM clause, else the named table.</summary>
    (DbObject Obj, Source Src) DmlTarget(TableReference Tr, FromClause From)
    {
        if (From != null && Tr is NamedTableReference N && N.SchemaObject.SchemaIdentifier == null)
        {
            Source Src = Cur.Sources.FirstOrDefault(X => string.Equals(X.Alias, N.SchemaObject.BaseIdentifier.Value, StringComparison.OrdinalIgnoreCase));
            if (Src?.Object != null && Src.Object.Type == "U") return (Src.Object, Src);
        }
        DbObject O = Target(Tr);
        if (From != null)
        {
            Source Src = Cur.Sources.FirstOrDefault(X => X.Object != null && X.Object.SqlName == O.SqlName);
            if (Src != null) return (O, Src);
            // SQL Server accepts a FROM clause that leaves out the target and joins every target
            // row with it. Here that form is refused.
            throw SqlError.NotSupported("UPDATE/DELETE ... FROM whose FROM clause leaves out the target table");
        }
        return (O, null);
    }

    string SetValue(AssignmentSetClause A, DbObject O, List<string> Assigned)
    {
        // The SET @variable = column = expression form that SQL Server allows inside UPDATE is
        // refused.
        if (A.Variable != null) throw SqlError.NotSupported("SET @variable inside UPDATE");
        string Name = A.Column.MultiPartIdentifier.Identifiers[^1].Value;
        if (ViewColumns != null) Name = ViewColumns[Name];
        ColumnInfo Col = O.Column(Name) ?? throw new SqlError(207, "Invalid column name '" + Name + "'.");
        if (Col.IsIdentity) throw new SqlError(8102, "Cannot update identity column '" + Col.Name + "'.");
        if (Col.Type == SqlType.Timestamp) throw new SqlError(272, "Cannot update a timestamp column.");
        Assigned.Add(Col.Name);
        if (A.NewValue is DefaultLiteral) return Default(O, Col);
        X V = Expr(A.NewValue);
        if (A.AssignmentKind != AssignmentKind.Equals)
        {
            var Op = A.AssignmentKind switch
            {
                AssignmentKind.AddEquals => BinaryExpressionType.Add, AssignmentKind.SubtractEquals => BinaryExpressionType.Subtract,
                AssignmentKind.MultiplyEquals => BinaryExpressionType.Multiply, AssignmentKind.DivideEquals => BinaryExpressionType.Divide,
                AssignmentKind.ModEquals => BinaryExpressionType.Modulo, _ => throw SqlError.NotSupported("this compound assignment")
            };
            V = Arith(Column(A.Column), V, Op);
        }
        return Put(V, Col, O);
    }

    public Compiled Update(UpdateStatement St)
    {
        UpdateSpecification Spec = St.UpdateSpecification;
        if (Spec.OutputClause != null || Spec.OutputIntoClause != null) throw SqlError.NotSupported("OUTPUT");
        // Positioned updates through a cursor are not available, though SQL Server supports them.
        if (Spec.WhereClause?.Cursor != null) throw SqlError.NotSupported("WHERE CURRENT OF");
        string With = CteClause(St.WithCtesAndXmlNamespaces);
        Cur = new Scope();
        string From = Spec.FromClause != null ? FromClause(Spec.FromClause) : null, ViewWhere = null;
        DbObject O;
        Source Src = null;
        if (From == null && ViewOf(Spec.Target) is DbObject View)
        {
            (From, ViewWhere, Src) = OpenView(View, ((NamedTableReference)Spec.Target).Alias?.Value,
                Spec.SetClauses.OfType<AssignmentSetClause>().Where(A => A.Column != null).Select(A => A.Column.MultiPartIdentifier.Identifiers[^1].Value).ToList());
            O = Src.Object;
        }
        else (O, Src) = DmlTarget(Spec.Target, Spec.FromClause);
        if (Src == null)
        {
            Src = new Source { Alias = Spec.Target is NamedTableReference Nt ? Nt.Alias?.Value ?? O.Name : ((VariableTableReference)Spec.Target).Variable.Name, Schema = O.Schema, Table = O.Name, Columns = O.Columns, Object = O };
            Src.SqlAlias = Q(Src.Alias);
            Cur.Sources.Add(Src);
        }
        var Assigned = new List<string>();
        var Sets = new List<string>();
        var Values = new List<string>();
        foreach (SetClause Sc in Spec.SetClauses)
        {
            if (Sc is not AssignmentSetClause A) throw SqlError.NotSupported("this SET clause");
            Values.Add(SetValue(A, O, Assigned));
        }
        string Where = Both(ViewWhere, Spec.WhereClause != null ? Bool(Spec.WhereClause.SearchCondition) : null);
        string Limit = Spec.TopRowFilter != null ? " LIMIT " + Expr(Spec.TopRowFilter.Expression).S : "";
        // TOP ... PERCENT and WITH TIES are refused, though SQL Server runs UPDATE TOP (n)
        // PERCENT.
        if (Spec.TopRowFilter != null && (Spec.TopRowFilter.Percent || Spec.TopRowFilter.WithTies)) throw SqlError.NotSupported("TOP ... PERCENT");
        ColumnInfo Rv = O.Columns.FirstOrDefault(Col => Col.Type == SqlType.Timestamp);
        if (From == null)
        {
            for (int I = 0; I < Assigned.Count; I++) Sets.Add(Q(Assigned[I]) + " = " + Values[I]);
            if (Rv != null) Sets.Add(Q(Rv.Name) + " = _rv()");
            string Filter = Limit == "" ? (Where != null ? " WHERE " + Where : "")
                : " WHERE rowid IN (SELECT rowid FROM " + O.SqlName + " AS " + Src.SqlAlias + (Where != null ? " WHERE " + Where : "") + Limit + ")";
            C.Sql = With + "UPDATE " + O.SqlName + " AS " + Src.SqlAlias + " SET " + string.Join(", ", Sets) + Filter;
        }
        else
        {
            // UPDATE t SET ... FROM <joins>: the new values are computed in a query keyed by the target's rowid.
            for (int I = 0; I < Assigned.Count; I++) Sets.Add(Q(Assigned[I]) + " = _u._v" + I);
            if (Rv != null) Sets.Add(Q(Rv.Name) + " = _rv()");
            C.Sql = With + "UPDATE " + O.SqlName + " SET " + string.Join(", ", Sets) + " FROM (SELECT " + Src.SqlAlias + ".rowid AS _rid"
                + string.Concat(Values.Select((V, I) => ", " + V + " AS _v" + I)) + " FROM " + From + (Where != null ? " WHERE " + Where : "") + Limit
                + ") AS _u WHERE " + O.SqlName + ".rowid = _u._rid";
        }
        return C;
    }

    static string Both(string A, string B) => A == null ? B : B == null ? A : "(" + A + ") AND (" + B + ")";

    public Compiled Delete(DeleteStatement St)
    {
        DeleteSpecification Spec = St.DeleteSpecification;
        if (Spec.OutputClause != null || Spec.OutputIntoClause != null) throw SqlError.NotSupported("OUTPUT");
        if (Spec.WhereClause?.Cursor != null) throw SqlError.NotSupported("WHERE CURRENT OF");
        string With = CteClause(St.WithCtesAndXmlNamespaces);
        Cur = new Scope();
        string From = Spec.FromClause != null ? FromClause(Spec.FromClause) : null, ViewWhere = null;
        DbObject O;
        Source Src = null;
        if (From == null && ViewOf(Spec.Target) is DbObject View)
        {
            (From, ViewWhere, Src) = OpenView(View, ((NamedTableReference)Spec.Target).Alias?.Value, null);
            O = Src.Object;
        }
        else (O, Src) = DmlTarget(Spec.Target, Spec.FromClause);
        if (Src == null)
        {
            Src = new Source { Alias = Spec.Target is NamedTableReference Nt ? Nt.Alias?.Value ?? O.Name : ((VariableTableReference)Spec.Target).Variable.Name, Schema = O.Schema, Table = O.Name, Columns = O.Columns, Object = O };
            Src.SqlAlias = Q(Src.Alias);
            Cur.Sources.Add(Src);
        }
        string Where = Both(ViewWhere, Spec.WhereClause != null ? Bool(Spec.WhereClause.SearchCondition) : null);
        Where = Where != null ? " WHERE " + Where : "";
        // Unlike UPDATE, DELETE does not check TOP for PERCENT. DELETE TOP (n) PERCENT therefore
        // removes n rows here, where SQL Server removes n percent of the rows.
        string Limit = Spec.TopRowFilter != null ? " LIMIT " + Expr(Spec.TopRowFilter.Expression).S : "";
        if (From == null && Limit == "")
            C.Sql = With + "DELETE FROM " + O.SqlName + " AS " + Src.SqlAlias + Where;
        else
            C.Sql = With + "DELETE FROM " + O.SqlName + " WHERE rowid IN (SELECT " + Src.SqlAlias + ".rowid FROM " + (From ?? O.SqlName + " AS " + Src.SqlAlias) + Where + Limit + ")";
        return C;
    }
}
