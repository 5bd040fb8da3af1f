// Stand-in for Microsoft SQL Server (not the real server): turns the ScriptDom tree of a T-SQL
// query or DML statement into SQLite SQL text. It resolves names against the catalog (schemas kept
// in the SQLite table name, unqualified names dbo first), infers each expression's SQL Server type
// (so result sets carry real types and comparisons convert as SQL Server converts), passes variables
// as SQLite parameters, and rewrites what SQLite lacks: TOP, UPDATE TOP, OFFSET/FETCH, string +,
// T-SQL functions (as calls of the C# functions in Functions.cs), STRING_SPLIT, UPDATE ... FROM.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn.Engine;

/// <summary>A translated expression: its SQLite text and its SQL Server type (null when unknown).</summary>
public readonly record struct X(string S, ColumnInfo T);

/// <summary>A table, view, derived table or CTE that a FROM clause brings into scope.</summary>
public sealed class Source
{
    public string Alias, Schema, Table, SqlAlias;
    public List<ColumnInfo> Columns;
    public DbObject Object;
    /// <summary>A view changed by INSERT/UPDATE/DELETE: each column's expression over the view's FROM clause.</summary>
    public Dictionary<string, string> Exprs;

    public bool Matches(IList<string> Prefix)
    {
        string Last = Prefix[^1];
        if (string.Equals(Alias, Last, StringComparison.OrdinalIgnoreCase))
            return Prefix.Count == 1 || Schema == null || string.Equals(Schema, Prefix[^2], StringComparison.OrdinalIgnoreCase);
        return Prefix.Count >= 2 && string.Equals(Table, Last, StringComparison.OrdinalIgnoreCase)
            && string.Equals(Schema, Prefix[^2], StringComparison.OrdinalIgnoreCase);
    }
}

public sealed class Scope
{
    public readonly List<Source> Sources = new List<Source>();
    public Scope Parent;
    /// <summary>Output column names (select aliases) an ORDER BY may use.</summary>
    public List<ColumnInfo> Output;
}

/// <summary>A statement ready for SQLite.</summary>
public sealed class Compiled
{
    public string Sql;
    public List<SqliteParameter> Args = new List<SqliteParameter>();
    public List<ColumnInfo> Columns;
    /// <summary>SELECT @v = ...: the variable each output column goes to.</summary>
    public List<string> AssignTo;
    /// <summary>The table an INSERT writes (for @@IDENTITY).</summary>
    public DbObject InsertTarget;
}

public sealed partial class Translator
{
    readonly Session S;
    readonly Compiled C = new Compiled();
    Scope Cur;
    readonly Dictionary<string, List<ColumnInfo>> Ctes = new Dictionary<string, List<ColumnInfo>>(StringComparer.OrdinalIgnoreCase);
    int Counter;
    /// <summary>A view's text is kept by SQLite: no parameters, literals stay in the text.</summary>
    public bool ForView;

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public Translator(Session S) => this.S = S;

    public static string Q(string Name) => DbObject.Q(Name);
    public static string Str(string V) => "'" + V.Replace("'", "''") + "'";
    static ColumnInfo T(SqlType Type, int Length = 0, byte P = 0, byte Sc = 0) => Types.Make(Type, Length, P, Sc);

    string Param(object Value)
    {
        if (ForView) throw SqlError.NotSupported("variables in a view");
        string Name = "@_" + C.Args.Count;
        C.Args.Add(new SqliteParameter(Name, Value ?? DBNull.Value));
        return Name;
    }

    // ===================== statements =====================

    public Compiled Select(SelectStatement St)
    {
        string With = CteClause(St.WithCtesAndXmlNamespaces);
        C.Sql = With + Query(St.QueryExpression, out var Cols, out _);
        C.Columns = Cols;
        if (St.QueryExpression is QuerySpecification Qs && Qs.SelectElements.Any(E => E is SelectSetVariable))
        {
            if (!Qs.SelectElements.All(E => E is SelectSetVariable))
                throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
            C.AssignTo = Qs.SelectElements.Cast<SelectSetVariable>().Select(E => E.Variable.Name).ToList();
        }
        return C;
    }

    /// <summary>The translated query alone (a view body, INSERT ... SELECT, SELECT INTO).</summary>
    public Compiled QueryOnly(QueryExpression Qe, WithCtesAndXmlNamespaces With = null)
    {
        C.Sql = CteClause(With) + Query(Qe, out var Cols, out _);
        C.Columns = Cols;
        return C;
    }

    /// <summary>A scalar expression evaluated alone (SET, IF, DECLARE, RETURN, EXEC arguments).</summary>
    public Compiled Scalar(ScalarExpression E)
    {
        Cur = new Scope();
        X V = Expr(E);
        C.Sql = "SELECT " + V.S;
        C.Columns = new List<ColumnInfo> { V.T };
        return C;
    }

    public Compiled Predicate(BooleanExpression B)
    {
        Cur = new Scope();
        C.Sql = "SELECT CASE WHEN " + Bool(B) + " THEN 1 ELSE 0 END";
        return C;
    }

    string CteClause(WithCtesAndXmlNamespaces With)
    {
        if (With == null || With.CommonTableExpressions.Count == 0) return "";
        var Sb = new StringBuilder("WITH RECURSIVE ");
        bool First = true;
        foreach (CommonTableExpression Cte in With.CommonTableExpressions)
        {
            string Name = Cte.ExpressionName.Value;
            // The anchor part gives the columns a recursive reference sees.
            QueryExpression Anchor = Cte.QueryExpression;
            while (Anchor is BinaryQueryExpression Bq) Anchor = Bq.FirstQueryExpression;
            var Saved = Cur;
            Query(Anchor, out var AnchorCols, out _);
            Cur = Saved;
            List<ColumnInfo> Cols = AnchorCols.Select((Col, I) => Types.Copy(Col ?? T(SqlType.Int),
                Cte.Columns.Count > I ? Cte.Columns[I].Value : Col?.Name)).ToList();
            Ctes[Name] = Cols;
            string Body = Query(Cte.QueryExpression, out _, out _);
            Cur = Saved;
            if (!First) Sb.Append(", ");
            First = false;
            // A CTE column with no name is given the name _c followed by its index, while SQL
            // Server rejects such a CTE because every column must be named.
            Sb.Append(Q(Name)).Append('(').Append(string.Join(",", Cols.Select((Col, I) => Q(string.IsNullOrEmpty(Col.Name) ? "_c" + I : Col.Name))))
                .Append(") AS (").Append(Body).Append(')');
        }
        return Sb.Append(' ').ToString();
    }

    // ===================== queries =====================

    /// <summary>A query expression; Names are the SQLite names of its output columns.</summary>
    string Query(QueryExpression Qe, out List<ColumnInfo> Cols, out List<string> Names)
    {
        switch (Qe)
        {
            case QuerySpecification Qs:
                return Spec(Qs, out Cols, out Names);
            case QueryParenthesisExpression Qp when Qp.OrderByClause == null && Qp.OffsetClause == null:
                return Query(Qp.QueryExpression, out Cols, out Names);
            case QueryParenthesisExpression Qp:
                {
                    string Inner = Query(Qp.QueryExpression, out Cols, out Names);
                    var Ns = Names;
                    return "SELECT * FROM (" + Inner + ")" + OrderAndLimit(Qp.OrderByClause, Qp.OffsetClause, null, Cols, Ns, true);
                }
            case BinaryQueryExpression Bq:
                {
                    string A = Query(Bq.FirstQueryExpression, out Cols, out Names);
                    string B = Query(Bq.SecondQueryExpression, out var Cols2, out _);
                    if (NeedsWrap(Bq.FirstQueryExpression)) A = "SELECT * FROM (" + A + ")";
                    if (NeedsWrap(Bq.SecondQueryExpression)) B = "SELECT * FROM (" + B + ")";
                    for (int I = 0; I < Cols.Count && I < Cols2.Count; I++)
                    {
                        bool Nullable = Cols[I]?.Nullable != false || Cols2[I]?.Nullable != false;
                        Cols[I] = Higher(Cols[I], Cols2[I]) is ColumnInfo H ? Types.Copy(H, Cols[I]?.Name ?? "") : null;
                        if (Cols[I] != null) Cols[I].Nullable = Nullable;
                    }
                    string Op = Bq.BinaryQueryExpressionType switch
                    {
                        BinaryQueryExpressionType.Union => Bq.All ? " UNION ALL " : " UNION ",
                        BinaryQueryExpressionType.Except => " EXCEPT ",
                        _ => " INTERSECT "
                    };
                    return A + Op + B + OrderAndLimit(Bq.OrderByClause, Bq.OffsetClause, null, Cols, Names, true);
                }
            default:
                throw SqlError.NotSupported(Qe.GetType().Name);
        }
    }

    static bool NeedsWrap(QueryExpression Q) =>
        Q.OrderByClause != null || Q.OffsetClause != null || Q is QueryParenthesisExpression || Q is QuerySpecification { TopRowFilter: not null };

    string Spec(QuerySpecification Qs, out List<ColumnInfo> Cols, out List<string> Names)
    {
        // FOR XML and FOR JSON raise a not-supported error here, while SQL Server formats the rows
        // as XML or JSON.
        if (Qs.ForClause != null && Qs.ForClause is not BrowseForClause) throw SqlError.NotSupported("FOR XML / FOR JSON");
        var Saved = Cur;
        Cur = new Scope { Parent = Saved };
        try
        {
            var Sb = new StringBuilder("SELECT ");
            if (Qs.UniqueRowFilter == UniqueRowFilter.Distinct) Sb.Append("DISTINCT ");
            string From = Qs.FromClause != null ? " FROM " + FromClause(Qs.FromClause) : "";
            Cols = new List<ColumnInfo>();
            Names = new List<string>();
            var Parts = new List<string>();
            foreach (SelectElement El in Qs.SelectElements)
            {
                switch (El)
                {
                    case SelectStarExpression Star:
                        {
                            IEnumerable<Source> Srcs = Cur.Sources;
                            string Prefix = "";
                            if (Star.Qualifier != null)
                            {
                                var Ids = Star.Qualifier.Identifiers.Select(I => I.Value).ToList();
                                Source Src = Cur.Sources.FirstOrDefault(X => X.Matches(Ids))
                                    ?? throw new SqlError(4104, "The multi-part identifier \"" + string.Join(".", Ids) + "\" could not be bound.");
                                Srcs = new[] { Src };
                                Prefix = Src.SqlAlias + ".";
                            }
                            if (!Cur.Sources.Any()) throw new SqlError(263, "Must specify table to select from.");
                            foreach (Source Src in Srcs)
                                foreach (ColumnInfo Col in Src.Columns)
                                {
                                    Cols.Add(Types.Copy(Col));
                                    Names.Add(Col.Name);
                                }
                            Parts.Add(Prefix + "*");
                            break;
                        }
                    case SelectScalarExpression Se:
                        {
                            X V = Expr(Se.Expression);
                            string Name = Se.ColumnName != null ? (Se.ColumnName.Identifier?.Value ?? Se.ColumnName.Value)
                                : Se.Expression is ColumnReferenceExpression Cr && Cr.ColumnType == ColumnType.Regular ? Cr.MultiPartIdentifier.Identifiers[^1].Value : "";
                            string SqlName = Name != "" ? Name : "_c" + Names.Count;
                            ColumnInfo Col = V.T != null ? Types.Copy(V.T, Name) : null;
                            if (Col != null && !(Se.Expression is ColumnReferenceExpression)) (Col.IsIdentity, Col.Nullable) = (false, true);
                            Cols.Add(Col ?? new ColumnInfo { Name = Name, Type = (SqlType)(-1) });
                            Names.Add(SqlName);
                            Parts.Add(V.S + " AS " + Q(SqlName));
                            break;
                        }
                    case SelectSetVariable Sv:
                        {
                            X V = Expr(Sv.Expression);
                            if (Sv.AssignmentKind != AssignmentKind.Equals)
                            {
                                Variable Var = S.Var(Sv.Variable.Name);
                                // Only +=, -=, *= and /= are handled; SQL Server also accepts %=,
                                // &=, |= and ^=, which give a not-supported error here.
                                V = Arith(new X(Param(Var.Value), Var.Type), V, Sv.AssignmentKind switch
                                {
                                    AssignmentKind.AddEquals => BinaryExpressionType.Add, AssignmentKind.SubtractEquals => BinaryExpressionType.Subtract,
                                    AssignmentKind.MultiplyEquals => BinaryExpressionType.Multiply, AssignmentKind.DivideEquals => BinaryExpressionType.Divide,
                                    _ => throw SqlError.NotSupported("this compound assignment")
                                });
                            }
                            Cols.Add(V.T);
                            Names.Add("_c" + Names.Count);
                            Parts.Add(V.S + " AS " + Q(Names[^1]));
                            break;
                        }
                    default: throw SqlError.NotSupported(El.GetType().Name);
                }
            }
            // Unknown types are marked with -1 until the rows show them (see Session).
            for (int I = 0; I < Cols.Count; I++) if (Cols[I] != null && (int)Cols[I].Type == -1) Cols[I] = new ColumnInfo { Name = Cols[I].Name, Type = (SqlType)(-1) };
            Sb.Append(string.Join(", ", Parts)).Append(From);
            if (Qs.WhereClause != null)
            {
                if (Qs.WhereClause.Cursor != null) throw SqlError.NotSupported("WHERE CURRENT OF");
                Sb.Append(" WHERE ").Append(Bool(Qs.WhereClause.SearchCondition));
            }
            if (Qs.GroupByClause != null)
            {
                var G = new List<string>();
                foreach (GroupingSpecification Gs in Qs.GroupByClause.GroupingSpecifications)
                    G.Add(Gs is ExpressionGroupingSpecification Eg ? Expr(Eg.Expression).S : throw SqlError.NotSupported("GROUP BY " + Gs.GetType().Name));
                Sb.Append(" GROUP BY ").Append(string.Join(", ", G));
            }
            if (Qs.HavingClause != null) Sb.Append(" HAVING ").Append(Bool(Qs.HavingClause.SearchCondition));
            var OutNames = Names;
            Cur.Output = Cols.Select((Col, I) => new ColumnInfo { Name = OutNames[I], Type = Col?.Type ?? SqlType.Int }).ToList();
            Sb.Append(OrderAndLimit(Qs.OrderByClause, Qs.OffsetClause, Qs.TopRowFilter, Cols, Names, false));
            return Sb.ToString();
        }
        finally { Cur = Saved; }
    }

    string OrderAndLimit(OrderByClause Order, OffsetClause Offset, TopRowFilter Top, List<ColumnInfo> Cols, List<string> Names, bool Compound)
    {
        var Sb = new StringBuilder();
        if (Order != null)
        {
            var Items = new List<string>();
            foreach (ExpressionWithSortOrder O in Order.OrderByElements)
            {
                string Item;
                int Index = O.Expression is ColumnReferenceExpression { ColumnType: ColumnType.Regular } Cr
                    ? Names.FindIndex(N => string.Equals(N, Cr.MultiPartIdentifier.Identifiers[^1].Value, StringComparison.OrdinalIgnoreCase)) : -1;
                if (O.Expression is ColumnReferenceExpression Cr1 && (Compound || Cr1.MultiPartIdentifier.Count == 1 && Index >= 0))
                    Item = Index >= 0 ? Q(Names[Index]) : Q(Cr1.MultiPartIdentifier.Identifiers[^1].Value);
                else if (O.Expression is IntegerLiteral) Item = O.Expression is IntegerLiteral Il ? Il.Value : "";
                else
                {
                    X V = Expr(O.Expression);
                    Item = V.T != null && Types.IsString(V.T.Type) && !(O.Expression is ColumnReferenceExpression) ? "(" + V.S + ") COLLATE NOCASE" : V.S;
                }
                Items.Add(Item + (O.SortOrder == SortOrder.Descending ? " DESC" : ""));
            }
            Sb.Append(" ORDER BY ").Append(string.Join(", ", Items));
        }
        if (Top != null)
        {
            // TOP with PERCENT or WITH TIES is rejected here, while SQL Server supports both.
            if (Top.Percent || Top.WithTies) throw SqlError.NotSupported("TOP ... PERCENT or WITH TIES");
            Sb.Append(" LIMIT ").Append(Expr(Top.Expression).S);
        }
        else if (Offset != null)
            Sb.Append(" LIMIT ").Append(Offset.FetchExpression != null ? Expr(Offset.FetchExpression).S : "-1")
              .Append(" OFFSET ").Append(Expr(Offset.OffsetExpression).S);
        return Sb.ToString();
    }

    // ===================== FROM =====================

    string FromClause(FromClause F) => string.Join(", ", F.TableReferences.Select(Table));

    string Table(TableReference R)
    {
        switch (R)
        {
            case NamedTableReference N:
                {
                    Source Src = Resolve(N.SchemaObject, N.Alias?.Value);
                    Cur.Sources.Add(Src);
                    return Src.Object?.Type == "CTE" ? Q(N.SchemaObject.BaseIdentifier.Value) + " AS " + Src.SqlAlias : Src.Object.SqlName + " AS " + Src.SqlAlias;
                }
            case VariableTableReference V:
                {
                    DbObject O = S.TableVariable(V.Variable.Name);
                    var Src = new Source { Alias = V.Alias?.Value ?? V.Variable.Name, Table = V.Variable.Name, Columns = O.Columns, Object = O };
                    Src.SqlAlias = Q(Src.Alias);
                    Cur.Sources.Add(Src);
                    return O.SqlName + " AS " + Src.SqlAlias;
                }
            case QueryDerivedTable D:
                {
                    var Saved = Cur;
                    Cur = new Scope { Parent = Saved.Parent };
                    string Inner = Query(D.QueryExpression, out var Cols, out var Names);
                    Cur = Saved;
                    if (D.Columns.Count > 0)
                    {
                        Inner = "SELECT " + string.Join(", ", Names.Select((N, I) => Q(N) + " AS " + Q(D.Columns[I].Value))) + " FROM (" + Inner + ")";
                        Cols = Cols.Select((Col, I) => Col == null ? null : Types.Copy(Col, D.Columns[I].Value)).ToList();
                    }
                    else Cols = Cols.Select((Col, I) => Col == null ? null : Types.Copy(Col, Names[I])).ToList();
                    var Src = new Source { Alias = D.Alias.Value, SqlAlias = Q(D.Alias.Value), Columns = Cols.Select(Col => Col ?? new ColumnInfo()).ToList() };
                    Cur.Sources.Add(Src);
                    return "(" + Inner + ") AS " + Src.SqlAlias;
                }
            case QualifiedJoin J:
                {
                    int First = Cur.Sources.Count;
                    string A = Table(J.FirstTableReference);
                    int Second = Cur.Sources.Count;
                    string B = Table(J.SecondTableReference);
                    // The outer side of an outer join gives NULLs: its columns are nullable there.
                    for (int I = First; I < Cur.Sources.Count; I++)
                        if (I < Second ? J.QualifiedJoinType is QualifiedJoinType.RightOuter or QualifiedJoinType.FullOuter : J.QualifiedJoinType is QualifiedJoinType.LeftOuter or QualifiedJoinType.FullOuter)
                            Cur.Sources[I].Columns = Cur.Sources[I].Columns.Select(Col => { var N = Types.Copy(Col); N.Nullable = true; return N; }).ToList();
                    string Kind = J.QualifiedJoinType switch
                    {
                        QualifiedJoinType.Inner => " JOIN ",
                        QualifiedJoinType.LeftOuter => " LEFT JOIN ",
                        QualifiedJoinType.RightOuter => " RIGHT JOIN ",
                        _ => " FULL JOIN "
                    };
                    return A + Kind + B + " ON " + Bool(J.SearchCondition);
                }
            case UnqualifiedJoin U:
                {
                    // CROSS APPLY and OUTER APPLY are rejected here, while SQL Server supports
                    // both.
                    if (U.UnqualifiedJoinType != UnqualifiedJoinType.CrossJoin) throw SqlError.NotSupported("CROSS/OUTER APPLY");
                    return Table(U.FirstTableReference) + " CROSS JOIN " + Table(U.SecondTableReference);
                }
            case JoinParenthesisTableReference P:
                return "(" + Table(P.Join) + ")";
            case SchemaObjectFunctionTableReference Fn when string.Equals(Fn.SchemaObject.BaseIdentifier.Value, "string_split", StringComparison.OrdinalIgnoreCase):
                return StringSplit(Fn.Parameters, Fn.Alias?.Value);
            case GlobalFunctionTableReference G when string.Equals(G.Name.Value, "string_split", StringComparison.OrdinalIgnoreCase):
                return StringSplit(G.Parameters, G.Alias?.Value);
            case InlineDerivedTable V:
                {
                    var Rows = new List<string>();
                    List<ColumnInfo> Cols = null;
                    foreach (RowValue Row in V.RowValues)
                    {
                        var Vals = Row.ColumnValues.Select(Expr).ToList();
                        Cols ??= Vals.Select((X, I) => Types.Copy(X.T ?? T(SqlType.Int), V.Columns[I].Value)).ToList();
                        Rows.Add("SELECT " + string.Join(", ", Vals.Select((X, I) => X.S + " AS " + Q(V.Columns[I].Value))));
                    }
                    var Src = new Source { Alias = V.Alias.Value, SqlAlias = Q(V.Alias.Value), Columns = Cols };
                    Cur.Sources.Add(Src);
                    return "(" + string.Join(" UNION ALL ", Rows) + ") AS " + Src.SqlAlias;
                }
            default:
                throw SqlError.NotSupported("the table source " + R.GetType().Name);
        }
    }

    /// <summary>STRING_SPLIT(text, separator) as a recursive CTE over the text.</summary>
    string StringSplit(IList<ScalarExpression> Args, string Alias)
    {
        // Any third argument is ignored, so STRING_SPLIT never has the ordinal column that SQL
        // Server 2022 adds when enable_ordinal is 1. The value column is always typed
        // nvarchar(max), while SQL Server types it from the input's type and length.
        X Text = Expr(Args[0]), Sep = Expr(Args[1]);
        string A = Alias ?? "STRING_SPLIT";
        string N = "_ss" + Counter++;
        var Src = new Source { Alias = A, SqlAlias = Q(A), Columns = new List<ColumnInfo> { Types.Copy(T(SqlType.NVarChar, -1), "value") } };
        Cur.Sources.Add(Src);
        return "(WITH RECURSIVE " + N + "(value, rest, sep) AS (SELECT NULL, (" + Text.S + ") || (" + Sep.S + "), " + Sep.S +
            " UNION ALL SELECT substr(rest, 1, instr(rest, sep) - 1), substr(rest, instr(rest, sep) + 1), sep FROM " + N +
            " WHERE rest <> '') SELECT value FROM " + N + " WHERE value IS NOT NULL) AS " + Src.SqlAlias;
    }

    /// <summary>A table or view name as a source: CTE, #temp, catalog view, another database, or the catalog.</summary>
    public Source Resolve(SchemaObjectName Name, string Alias)
    {
        string Db = Name.DatabaseIdentifier?.Value, Schema = Name.SchemaIdentifier?.Value, Base = Name.BaseIdentifier.Value;
        var Src = new Source { Alias = Alias ?? Base, Schema = Schema, Table = Base };
        Src.SqlAlias = Q(Src.Alias);
        if (Schema == null && Db == null && Ctes.TryGetValue(Base, out var CteCols))
        {
            Src.Columns = CteCols;
            Src.Object = new DbObject { Name = Base, Type = "CTE" };
            return Src;
        }
        Src.Object = S.ResolveObject(Db, Schema, Base, true);
        Src.Columns = Src.Object.Columns;
        Src.Schema ??= Src.Object.Schema;
        return Src;
    }

    // ===================== expressions =====================

    public X Expr(ScalarExpression E)
    {
        switch (E)
        {
            case ColumnReferenceExpression Cr: return Column(Cr);
            case IntegerLiteral I:
                {
                    long L = long.Parse(I.Value, Inv);
                    // A literal outside int range becomes bigint here, while SQL Server types such
                    // a constant as decimal. For example, 3000000000 is bigint here but
                    // numeric(10,0) in SQL Server.
                    return new X(I.Value, T(L is >= int.MinValue and <= int.MaxValue ? SqlType.Int : SqlType.BigInt));
                }
            case NumericLiteral N:
                {
                    string V = N.Value.StartsWith('.') ? "0" + N.Value : N.Value.EndsWith('.') ? N.Value + "0" : N.Value;
                    int Dot = N.Value.IndexOf('.');
                    byte Scale = (byte)(Dot < 0 ? 0 : N.Value.Length - Dot - 1);
                    return new X(V, T(SqlType.Numeric, 0, (byte)Math.Max(N.Value.Count(char.IsDigit), 1), Scale));
                }
            case RealLiteral R: return new X(R.Value, T(SqlType.Float));
            case MoneyLiteral M: return new X(M.Value.TrimStart('$'), T(SqlType.Money));
            case StringLiteral Sl:
                return new X(Str(Sl.Value), T(Sl.IsNational ? SqlType.NVarChar : SqlType.VarChar, Math.Max(Sl.Value.Length, 1)));
            case BinaryLiteral B:
                {
                    string Hex = B.Value.Substring(2);
                    if (Hex.Length % 2 == 1) Hex = "0" + Hex;
                    return new X("X'" + Hex + "'", T(SqlType.VarBinary, Math.Max(Hex.Length / 2, 1)));
                }
            case NullLiteral: return new X("NULL", null);
            case DefaultLiteral: throw new SqlError(102, "Incorrect syntax near the keyword 'DEFAULT'.");
            case VariableReference V:
                {
                    Variable Var = S.Var(V.Name);
                    if (Var.Table != null) throw new SqlError(137, "Must declare the scalar variable \"" + V.Name + "\".");
                    return new X(Param(Var.Value), Var.Type);
                }
            case GlobalVariableExpression G:
                {
                    var (Value, Type) = S.Global(G.Name);
                    return new X(Param(Value), Type);
                }
            case ParenthesisExpression P:
                {
                    X V = Expr(P.Expression);
                    return new X("(" + V.S + ")", V.T);
                }
            case UnaryExpression U:
                {
                    X V = Expr(U.Expression);
                    return U.UnaryExpressionType switch
                    {
                        UnaryExpressionType.Negative => new X("-(" + V.S + ")", V.T),
                        UnaryExpressionType.BitwiseNot => new X("~(" + V.S + ")", V.T),
                        _ => V
                    };
                }
            case BinaryExpression B: return Arith(Expr(B.FirstExpression), Expr(B.SecondExpression), B.BinaryExpressionType);
            case FunctionCall F: return Call(F);
            case CastCall Cc: return Cast(Expr(Cc.Parameter), Types.FromReference(Cc.DataType, 30), null, false);
            case ConvertCall Cv: return Cast(Expr(Cv.Parameter), Types.FromReference(Cv.DataType, 30), Cv.Style, false);
            case TryCastCall Tc: return Cast(Expr(Tc.Parameter), Types.FromReference(Tc.DataType, 30), null, true);
            case TryConvertCall Tv: return Cast(Expr(Tv.Parameter), Types.FromReference(Tv.DataType, 30), Tv.Style, true);
            case CoalesceExpression Co:
                {
                    var Vals = Co.Expressions.Select(Expr).ToList();
                    ColumnInfo Ty = Vals.Select(V => V.T).Aggregate((ColumnInfo)null, Higher);
                    return new X("coalesce(" + string.Join(", ", Vals.Select(V => Implicit(V, Ty))) + ")", Ty);
                }
            case NullIfExpression Ni:
                {
                    X A = Expr(Ni.FirstExpression), B = Expr(Ni.SecondExpression);
                    return new X("nullif(" + A.S + ", " + Implicit(B, A.T) + ")", A.T);
                }
            case IIfCall Ii:
                {
                    X A = Expr(Ii.ThenExpression), B = Expr(Ii.ElseExpression);
                    ColumnInfo Ty = Higher(A.T, B.T);
                    return new X("CASE WHEN " + Bool(Ii.Predicate) + " THEN " + Implicit(A, Ty) + " ELSE " + Implicit(B, Ty) + " END", Ty);
                }
            case SearchedCaseExpression Sc:
                {
                    var Whens = Sc.WhenClauses.Select(W => (Bool(W.WhenExpression), Expr(W.ThenExpression))).ToList();
                    X? Else = Sc.ElseExpression != null ? Expr(Sc.ElseExpression) : null;
                    ColumnInfo Ty = Whens.Select(W => W.Item2.T).Append(Else?.T).Aggregate((ColumnInfo)null, Higher);
                    return new X("CASE" + string.Concat(Whens.Select(W => " WHEN " + W.Item1 + " THEN " + Implicit(W.Item2, Ty)))
                        + (Else != null ? " ELSE " + Implicit(Else.Value, Ty) : "") + " END", Ty);
                }
            case SimpleCaseExpression Sc:
                {
                    X Input = Expr(Sc.InputExpression);
                    var Whens = Sc.WhenClauses.Select(W => (Expr(W.WhenExpression), Expr(W.ThenExpression))).ToList();
                    X? Else = Sc.ElseExpression != null ? Expr(Sc.ElseExpression) : null;
                    ColumnInfo Ty = Whens.Select(W => W.Item2.T).Append(Else?.T).Aggregate((ColumnInfo)null, Higher);
                    return new X("CASE" + string.Concat(Whens.Select(W => " WHEN " + Compare(Input, W.Item1, "=") + " THEN " + Implicit(W.Item2, Ty)))
                        + (Else != null ? " ELSE " + Implicit(Else.Value, Ty) : "") + " END", Ty);
                }
            case ScalarSubquery Sq:
                {
                    // When a scalar subquery returns more than one row, SQLite quietly uses the
                    // first row, while SQL Server raises error 512.
                    string Inner = Query(Sq.QueryExpression, out var Cols, out _);
                    return new X("(" + Inner + ")", Cols.Count > 0 ? Cols[0] : null);
                }
            case ParameterlessCall Pc:
                // Every parameterless call other than CURRENT_TIMESTAMP gives the session's user
                // name. In SQL Server, CURRENT_USER and USER give the database user (dbo for sa),
                // and SYSTEM_USER gives the login, so these can differ.
                return Pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp
                    ? new X("_getdate()", T(SqlType.DateTime)) : new X(Str(S.UserName), T(SqlType.NVarChar, 128));
            case LeftFunctionCall Lf:
                {
                    X A = Expr(Lf.Parameters[0]);
                    return new X("_left(" + A.S + ", " + Expr(Lf.Parameters[1]).S + ")", StringType(A.T));
                }
            case RightFunctionCall Rf:
                {
                    X A = Expr(Rf.Parameters[0]);
                    return new X("_right(" + A.S + ", " + Expr(Rf.Parameters[1]).S + ")", StringType(A.T));
                }
            default:
                throw SqlError.NotSupported("the expression " + E.GetType().Name);
        }
    }

    X Column(ColumnReferenceExpression Cr)
    {
        if (Cr.ColumnType == ColumnType.Wildcard) return new X("*", null);
        if (Cr.ColumnType is ColumnType.IdentityCol)
        {
            foreach (Source Src in Cur.Sources)
                if (Src.Columns.FirstOrDefault(Col => Col.IsIdentity) is ColumnInfo Id) return new X(Src.SqlAlias + "." + Q(Id.Name), Id);
            throw new SqlError(207, "Invalid column name '$IDENTITY'.");
        }
        if (Cr.MultiPartIdentifier == null) throw SqlError.NotSupported("the column " + Cr.ColumnType);
        var Ids = Cr.MultiPartIdentifier.Identifiers.Select(I => I.Value).ToList();
        string Name = Ids[^1];
        var Prefix = Ids.Take(Ids.Count - 1).ToList();
        for (Scope Sc = Cur; Sc != null; Sc = Sc.Parent)
        {
            foreach (Source Src in Sc.Sources)
            {
                if (Prefix.Count > 0 && !Src.Matches(Prefix)) continue;
                ColumnInfo Col = Src.Columns.FirstOrDefault(X => string.Equals(X.Name, Name, StringComparison.OrdinalIgnoreCase));
                if (Col != null) return new X(Src.Exprs?[Col.Name] ?? Src.SqlAlias + "." + Q(Col.Name), (int)Col.Type == -1 ? null : Col);
            }
            if (Prefix.Count == 0 && Sc.Output != null && Sc.Output.FirstOrDefault(O => string.Equals(O.Name, Name, StringComparison.OrdinalIgnoreCase)) is ColumnInfo Out)
                return new X(Q(Out.Name), (int)Out.Type == -1 ? null : Out);
        }
        if (Prefix.Count > 0)
        {
            bool Bound = false;
            for (Scope Sc = Cur; Sc != null && !Bound; Sc = Sc.Parent) Bound = Sc.Sources.Any(Src => Src.Matches(Prefix));
            if (!Bound) throw new SqlError(4104, "The multi-part identifier \"" + string.Join(".", Ids) + "\" could not be bound.");
        }
        throw new SqlError(207, "Invalid column name '" + Name + "'.");
    }

    /// <summary>The higher-precedence type of two (null when both are unknown).</summary>
    public static ColumnInfo Higher(ColumnInfo A, ColumnInfo B)
    {
        if (A == null || (int)A.Type == -1) return B == null || (int)B.Type == -1 ? null : B;
        if (B == null || (int)B.Type == -1) return A;
        if (Types.IsString(A.Type) && Types.IsString(B.Type))
        {
            bool N = Types.IsUnicode(A.Type) || Types.IsUnicode(B.Type);
            int Len = A.Length < 0 || B.Length < 0 ? -1 : Math.Max(A.Length, B.Length);
            return T(N ? SqlType.NVarChar : SqlType.VarChar, Len);
        }
        if (Types.IsExact(A.Type) && Types.IsExact(B.Type) && A.Type != SqlType.Money)
            return T(SqlType.Decimal, 0, (byte)Math.Min(38, Math.Max(A.Precision - A.Scale, B.Precision - B.Scale) + Math.Max(A.Scale, B.Scale)), Math.Max(A.Scale, B.Scale));
        return Types.Precedence(A.Type) >= Types.Precedence(B.Type) ? A : B;
    }

    static ColumnInfo StringType(ColumnInfo A) =>
        A != null && Types.IsString(A.Type) ? T(Types.IsUnicode(A.Type) ? SqlType.NVarChar : SqlType.VarChar, A.Length) : T(SqlType.NVarChar, -1);

    /// <summary>The value converted implicitly to type To where SQL Server would convert it.</summary>
    public string Implicit(X V, ColumnInfo To)
    {
        if (To == null || V.T == null || V.S == "NULL" || !NeedsConvert(V.T, To)) return V.S;
        return "_cv(" + V.S + ", " + Str(Types.Name(To)) + ", " + Str(Types.Name(V.T)) + ")";
    }

    static bool NeedsConvert(ColumnInfo From, ColumnInfo To)
    {
        SqlType F = From.Type, Tt = To.Type;
        if (F == Tt) return Types.IsDate(F) ? false : F is SqlType.Binary && From.Length != To.Length;
        if (Types.IsNumeric(F) && Types.IsNumeric(Tt)) return Tt == SqlType.Bit || Types.IsInteger(Tt) && !Types.IsInteger(F);
        if (Types.IsString(F) && Types.IsString(Tt)) return false;
        if (Types.IsBinary(F) && Types.IsBinary(Tt)) return Tt == SqlType.Binary;
        if (Types.IsString(Tt)) return Types.IsDate(F) || Types.IsBinary(F);
        return true;
    }

    X Arith(X A, X B, BinaryExpressionType Op)
    {
        if (Op == BinaryExpressionType.Add)
        {
            bool SA = A.T != null && Types.IsString(A.T.Type), SB = B.T != null && Types.IsString(B.T.Type);
            if (SA && (SB || B.T == null) || SB && A.T == null)
            {
                ColumnInfo R = Higher(A.T, B.T) ?? T(SqlType.NVarChar, -1);
                int Len = A.T == null || B.T == null || A.T.Length < 0 || B.T.Length < 0 ? -1 : Math.Min(A.T.Length + B.T.Length, 8000);
                return new X("(" + A.S + " || " + B.S + ")", T(R.Type, Len));
            }
            if (A.T == null || B.T == null) return new X("_add(" + A.S + ", " + B.S + ")", A.T ?? B.T);
            if (Types.IsDate(A.T.Type) && !Types.IsDate(B.T.Type)) return new X("_dateadd('day', " + B.S + ", " + A.S + ")", A.T);
        }
        if ((Op == BinaryExpressionType.Subtract) && A.T != null && Types.IsDate(A.T.Type) && B.T != null && Types.IsNumeric(B.T.Type))
            return new X("_dateadd('day', -(" + B.S + "), " + A.S + ")", A.T);
        ColumnInfo Ty = Higher(A.T, B.T);
        // Arithmetic whose higher type is a string or date is done as float. SQL Server instead
        // rejects arithmetic on two strings with error 8117, and gives datetime for datetime minus
        // datetime.
        if (Ty != null && (Types.IsString(Ty.Type) || Types.IsDate(Ty.Type))) Ty = T(SqlType.Float);
        string Sa = Ty != null ? Implicit(A, Ty) : A.S, Sb = Ty != null ? Implicit(B, Ty) : B.S;
        string Sym = Op switch
        {
            BinaryExpressionType.Add => "+", BinaryExpressionType.Subtract => "-", BinaryExpressionType.Multiply => "*",
            BinaryExpressionType.Divide => "/", BinaryExpressionType.Modulo => "%", BinaryExpressionType.BitwiseAnd => "&",
            BinaryExpressionType.BitwiseOr => "|", _ => null
        };
        if (Sym == null) return new X("_xor(" + Sa + ", " + Sb + ")", Ty);
        if (Op == BinaryExpressionType.Divide) return new X("_div(" + Sa + ", " + Sb + ")", Ty);
        if (Ty != null && Types.IsExact(Ty.Type) && Op == BinaryExpressionType.Multiply && A.T != null && B.T != null)
            Ty = T(SqlType.Decimal, 0, (byte)Math.Min(38, A.T.Precision + B.T.Precision + 1), (byte)Math.Min(38, A.T.Scale + B.T.Scale));
        return new X("(" + Sa + " " + Sym + " " + Sb + ")", Ty);
    }

    X Cast(X V, ColumnInfo To, ScalarExpression Style, bool Try)
    {
        string St = Style != null ? Expr(Style).S : "-1";
        return new X("_convert(" + V.S + ", " + Str(Types.Name(To)) + ", " + Str(V.T != null ? Types.Name(V.T) : "") + ", " + St + ", " + (Try ? 1 : 0) + ")", To);
    }

    // ===================== predicates =====================

    public string Bool(BooleanExpression B)
    {
        switch (B)
        {
            case BooleanComparisonExpression Bc:
                {
                    string Op = Bc.ComparisonType switch
                    {
                        BooleanComparisonType.Equals => "=", BooleanComparisonType.NotEqualToBrackets => "<>",
                        BooleanComparisonType.NotEqualToExclamation => "<>", BooleanComparisonType.GreaterThan => ">",
                        BooleanComparisonType.LessThan => "<", BooleanComparisonType.GreaterThanOrEqualTo => ">=",
                        BooleanComparisonType.LessThanOrEqualTo => "<=", BooleanComparisonType.NotLessThan => ">=",
                        BooleanComparisonType.NotGreaterThan => "<=", _ => throw SqlError.NotSupported("the comparison " + Bc.ComparisonType)
                    };
                    return Compare(Expr(Bc.FirstExpression), Expr(Bc.SecondExpression), Op);
                }
            case BooleanBinaryExpression Bb:
                return "(" + Bool(Bb.FirstExpression) + (Bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ") + Bool(Bb.SecondExpression) + ")";
            case BooleanNotExpression Bn: return "NOT (" + Bool(Bn.Expression) + ")";
            case BooleanParenthesisExpression Bp: return "(" + Bool(Bp.Expression) + ")";
            case BooleanIsNullExpression Bi: return "(" + Expr(Bi.Expression).S + (Bi.IsNot ? " IS NOT NULL)" : " IS NULL)");
            case LikePredicate L:
                {
                    X A = Expr(L.FirstExpression), P = Expr(L.SecondExpression);
                    bool Brackets = L.SecondExpression is StringLiteral Sl ? Sl.Value.Contains('[') : true;
                    string Esc = L.EscapeExpression != null ? Expr(L.EscapeExpression).S : null;
                    // A literal pattern with no [ uses SQLite's own LIKE. That LIKE ignores case
                    // only for ASCII letters, while SQL Server's case-insensitive collation also
                    // folds accented and other non-ASCII letters.
                    string Core = Brackets ? "_like(" + A.S + ", " + P.S + ", " + (Esc ?? "NULL") + ")"
                        : A.S + " LIKE " + P.S + (Esc != null ? " ESCAPE " + Esc : "");
                    return (L.NotDefined ? "NOT " : "") + "(" + Core + ")";
                }
            case InPredicate In:
                {
                    X A = Expr(In.Expression);
                    // Like the comparisons below, this relies on SQLite's NOCASE collation, which
                    // folds only ASCII letters. It also does not ignore trailing spaces the way
                    // SQL Server does, so 'a' IN ('a ') is false here but true in SQL Server.
                    string Left = A.T != null && Types.IsString(A.T.Type) ? "(" + A.S + ") COLLATE NOCASE" : A.S;
                    string List;
                    if (In.Subquery != null)
                    {
                        string Inner = Query(In.Subquery.QueryExpression, out var Cols, out var Names);
                        ColumnInfo Ct = Cols.Count > 0 ? Cols[0] : null;
                        if (Ct != null && A.T != null && NeedsConvert(Ct, A.T) && Types.Precedence(A.T.Type) > Types.Precedence(Ct.Type))
                            Inner = "SELECT " + Implicit(new X(Q(Names[0]), Ct), A.T) + " FROM (" + Inner + ")";
                        else if (Ct != null && A.T != null && NeedsConvert(A.T, Ct)) Left = Implicit(A, Ct);
                        List = Inner;
                    }
                    else
                        List = string.Join(", ", In.Values.Select(V =>
                        {
                            X Xv = Expr(V);
                            return A.T != null && Xv.T != null && Types.Precedence(A.T.Type) > Types.Precedence(Xv.T.Type) ? Implicit(Xv, A.T) : Xv.S;
                        }));
                    return "(" + Left + (In.NotDefined ? " NOT IN (" : " IN (") + List + "))";
                }
            case ExistsPredicate Ex: return "EXISTS (" + Query(Ex.Subquery.QueryExpression, out _, out _) + ")";
            case BooleanTernaryExpression Bt:
                {
                    X A = Expr(Bt.FirstExpression);
                    string Between = Compare(A, Expr(Bt.SecondExpression), ">=") + " AND " + Compare(A, Expr(Bt.ThirdExpression), "<=");
                    return (Bt.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "NOT " : "") + "(" + Between + ")";
                }
            default:
                throw SqlError.NotSupported("the condition " + B.GetType().Name);
        }
    }

    /// <summary>A comparison: the lower-precedence side converts to the other's type; strings compare without case.</summary>
    string Compare(X A, X B, string Op)
    {
        if (A.T != null && B.T != null)
        {
            // NOCASE folds only ASCII letters and compares trailing spaces. As a result, 'abc' =
            // 'abc ' is false here, while SQL Server pads the shorter string with spaces and
            // returns true.
            if (Types.IsString(A.T.Type) && Types.IsString(B.T.Type))
                return "(" + A.S + " " + Op + " (" + B.S + ") COLLATE NOCASE)";
            if (Types.Precedence(A.T.Type) >= Types.Precedence(B.T.Type))
                return "(" + A.S + " " + Op + " " + Implicit(B, A.T) + ")";
            return "(" + Implicit(A, B.T) + " " + Op + " " + B.S + ")";
        }
        if (A.T == null && B.T == null && A.S != "NULL" && B.S != "NULL") return "(" + A.S + " " + Op + " (" + B.S + ") COLLATE NOCASE)";
        return "(" + A.S + " " + Op + " " + B.S + ")";
    }
}
