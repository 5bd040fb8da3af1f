// Stand-in for Microsoft SQL Server (not the real server): the T-SQL built-in functions that
// SQLite lacks. The translator maps each call to SQLite SQL with its SQL Server result type; the
// functions themselves are C# code registered on every SQLite connection (getdate, dateadd,
// datediff, convert, hashbytes, parsename, object_id, ...), and dbo.Fn(...) calls a user function
// that the interpreter runs from its stored text.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn.Engine;

public sealed partial class Translator
{
    static readonly HashSet<string> Native = new HashSet<string>
    {
        "abs", "count", "sum", "min", "max", "avg", "row_number", "rank", "dense_rank", "ntile", "lag", "lead", "first_value",
        "last_value", "percent_rank", "cume_dist", "ltrim", "rtrim", "trim"
    };

    X Call(FunctionCall F)
    {
        string Name = F.FunctionName.Value.ToLowerInvariant();
        if (F.CallTarget is MultiPartIdentifierCallTarget Mp)
        {
            string Schema = Mp.MultiPartIdentifier.Identifiers[^1].Value;
            DbObject Fn = S.Db.Find(Schema, F.FunctionName.Value, O => O.Type == "FN")
                ?? throw new SqlError(4121, "Cannot find either column \"" + Schema + "\" or the user-defined function or aggregate \"" + Schema + "." + F.FunctionName.Value + "\", or the name is ambiguous.");
            var Args = F.Parameters.Select(Expr).ToList();
            return new X("_udf(" + Str(Fn.Schema + "." + Fn.Name) + string.Concat(Args.Select(A => ", " + A.S)) + ")", S.FunctionReturnType(Fn));
        }
        if (F.CallTarget != null) throw SqlError.NotSupported("the method call " + Name);
        var P = F.Parameters;
        string Part() => P[0] is ColumnReferenceExpression Cr ? Str(Cr.MultiPartIdentifier.Identifiers[^1].Value.ToLowerInvariant())
            : P[0] is IdentifierLiteral Il ? Str(Il.Value.ToLowerInvariant()) : Expr(P[0]).S;
        List<X> A() => P.Select(Expr).ToList();
        X Fn1(string Sql, ColumnInfo Ty) => new X(Sql + "(" + string.Join(", ", A().Select(V => V.S)) + ")", Ty);
        string Over = F.OverClause != null ? " " + OverClause(F.OverClause) : "";
        string Distinct = F.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
        switch (Name)
        {
            case "getdate": case "current_timestamp": return new X("_getdate()", T(SqlType.DateTime));
            case "getutcdate": return new X("_getutcdate()", T(SqlType.DateTime));
            case "sysdatetime": return new X("_sysdatetime()", T(SqlType.DateTime2));
            case "sysutcdatetime": return new X("_sysutcdatetime()", T(SqlType.DateTime2));
            case "dateadd":
                {
                    X N = Expr(P[1]), D = Expr(P[2]);
                    ColumnInfo Ty = D.T != null && Types.IsDate(D.T.Type) ? D.T : T(SqlType.DateTime);
                    return new X("_dateadd(" + Part() + ", " + N.S + ", " + D.S + ")", Ty);
                }
            case "datediff": case "datediff_big":
                return new X("_datediff(" + Part() + ", " + Expr(P[1]).S + ", " + Expr(P[2]).S + ")", T(Name == "datediff" ? SqlType.Int : SqlType.BigInt));
            case "datepart": return new X("_datepart(" + Part() + ", " + Expr(P[1]).S + ")", T(SqlType.Int));
            case "datename": return new X("_datename(" + Part() + ", " + Expr(P[1]).S + ")", T(SqlType.NVarChar, 30));
            case "year": case "month": case "day": return new X("_datepart('" + Name + "', " + Expr(P[0]).S + ")", T(SqlType.Int));
            case "eomonth": return Fn1("_eomonth", T(SqlType.Date));
            case "datefromparts": return Fn1("_datefromparts", T(SqlType.Date));
            case "isdate": return Fn1("_isdate", T(SqlType.Int));
            case "isnull":
                {
                    X V = Expr(P[0]), D = Expr(P[1]);
                    ColumnInfo Ty = V.T ?? D.T;
                    return new X("ifnull(" + V.S + ", " + Implicit(D, V.T) + ")", Ty);
                }
            case "len": case "charindex": case "patindex": case "datalength": case "ascii": case "unicode": case "isnumeric":
                return Fn1("_" + Name, T(SqlType.Int));
            case "substring": case "replace": case "reverse": case "upper": case "lower": case "stuff": case "replicate":
                return Fn1("_" + Name, StringType(Expr(P[0]).T));
            case "ltrim": case "rtrim": case "trim":
                return Fn1(Name, StringType(Expr(P[0]).T));
            case "space": case "char": case "quotename": case "str": return Fn1("_" + Name, T(SqlType.VarChar, -1));
            case "nchar": return Fn1("_char", T(SqlType.NVarChar, 1));
            case "format": case "concat": case "concat_ws": return Fn1("_" + Name, T(SqlType.NVarChar, -1));
            case "parsename": return Fn1("_parsename", T(SqlType.NVarChar, 128));
            case "newid": case "newsequentialid": return new X("_newid()", T(SqlType.UniqueIdentifier));
            case "hashbytes":
                {
                    X V = Expr(P[1]);
                    bool Unicode = V.T == null || Types.IsUnicode(V.T.Type);
                    return new X("_hashbytes(" + Expr(P[0]).S + ", " + V.S + ", " + (Unicode ? 1 : 0) + ")", T(SqlType.VarBinary, 8000));
                }
            case "floor": case "ceiling": case "round": case "sign":
                {
                    ColumnInfo Ty = Expr(P[0]).T;
                    return Fn1("_" + Name, Ty != null && Types.IsExact(Ty.Type) && Name != "round" ? T(Ty.Type, 0, Ty.Precision, 0) : Ty ?? T(SqlType.Float));
                }
            case "power": return Fn1("_power", Expr(P[0]).T ?? T(SqlType.Float));
            case "sqrt": case "exp": case "log": case "log10": case "pi": case "rand": case "square": return Fn1("_" + Name, T(SqlType.Float));
            case "count": case "count_big":
                {
                    string Arg = P.Count == 0 || P[0] is ColumnReferenceExpression { ColumnType: ColumnType.Wildcard } ? "*" : Expr(P[0]).S;
                    return new X("count(" + Distinct + Arg + ")" + Over, T(Name == "count" ? SqlType.Int : SqlType.BigInt));
                }
            case "sum": case "avg": case "min": case "max":
                {
                    X V = Expr(P[0]);
                    ColumnInfo Ty = V.T;
                    if (Name is "sum" or "avg" && Ty != null && Types.IsExact(Ty.Type) && Ty.Type is SqlType.Decimal or SqlType.Numeric) Ty = T(SqlType.Decimal, 0, 38, Ty.Scale);
                    if (Name is "sum" or "avg" && Ty != null && Ty.Type is SqlType.Bit) throw new SqlError(8117, "Operand data type bit is invalid for " + Name + " operator.");
                    if (Name is "sum" or "avg" && Ty != null && Ty.Type is SqlType.TinyInt or SqlType.SmallInt) Ty = T(SqlType.Int);
                    string Sql = Name + "(" + Distinct + V.S + ")" + Over;
                    if (Name == "avg" && Ty != null && Types.IsInteger(Ty.Type)) Sql = "CAST(" + Sql + " AS INTEGER)";
                    return new X(Sql, Ty);
                }
            // STDEV, STDEVP, VAR and VARP fail here as not supported, whereas SQL Server computes
            // these statistical aggregates.
            case "stdev": case "stdevp": case "var": case "varp": throw SqlError.NotSupported(Name.ToUpperInvariant());
            case "string_agg":
                {
                    X V = Expr(P[0]);
                    string Order = F.WithinGroupClause != null ? " ORDER BY " + string.Join(", ", F.WithinGroupClause.OrderByClause.OrderByElements.Select(O => Expr(O.Expression).S + (O.SortOrder == SortOrder.Descending ? " DESC" : ""))) : "";
                    return new X("group_concat(" + V.S + ", " + Expr(P[1]).S + Order + ")", StringType(V.T));
                }
            case "row_number": case "rank": case "dense_rank": case "ntile":
                return new X(Name + "(" + string.Join(", ", A().Select(V => V.S)) + ")" + Over, T(SqlType.BigInt));
            case "lag": case "lead": case "first_value": case "last_value":
                {
                    var Args = A();
                    return new X(Name + "(" + string.Join(", ", Args.Select(V => V.S)) + ")" + Over, Args[0].T);
                }
            case "abs": return Fn1("abs", Expr(P[0]).T);
            case "choose":
                {
                    var Args = A();
                    ColumnInfo Ty = Args.Skip(1).Select(V => V.T).Aggregate((ColumnInfo)null, Higher);
                    return new X("CASE " + Args[0].S + string.Concat(Args.Skip(1).Select((V, I) => " WHEN " + (I + 1) + " THEN " + V.S)) + " END", Ty);
                }
            case "object_id": case "schema_id": case "type_id": case "db_id": return Fn1("_" + Name, T(SqlType.Int));
            case "object_name": case "object_schema_name": case "schema_name": case "type_name": case "db_name": case "col_name":
            case "user_name": case "suser_sname": case "suser_name": case "host_name": case "app_name": case "error_procedure":
            case "serverproperty": case "databasepropertyex": case "original_login": case "system_user":
                return Fn1("_" + Name, T(SqlType.NVarChar, 128));
            case "object_definition": return Fn1("_object_definition", T(SqlType.NVarChar, -1));
            case "col_length": return Fn1("_col_length", T(SqlType.SmallInt));
            case "ident_current": case "scope_identity": return Fn1("_" + Name, T(SqlType.Numeric, 0, 38, 0));
            case "error_message": return Fn1("_error_message", T(SqlType.NVarChar, 4000));
            case "error_number": case "error_line": case "error_severity": case "error_state": case "objectproperty":
                return Fn1("_" + Name, T(SqlType.Int));
            default:
                // Any other name fails here with error 195, including built-ins that SQL Server
                // does have, such as SYSDATETIMEOFFSET or CHECKSUM.
                throw new SqlError(195, "'" + F.FunctionName.Value + "' is not a recognized built-in function name.");
        }
    }

    string OverClause(OverClause O)
    {
        // A ROWS or RANGE frame in OVER is refused here, while SQL Server accepts window frames.
        if (O.WindowFrameClause != null) throw SqlError.NotSupported("a window frame (ROWS/RANGE)");
        var Parts = new List<string>();
        if (O.Partitions.Count > 0) Parts.Add("PARTITION BY " + string.Join(", ", O.Partitions.Select(P => Expr(P).S)));
        if (O.OrderByClause != null)
            Parts.Add("ORDER BY " + string.Join(", ", O.OrderByClause.OrderByElements.Select(E =>
            {
                X V = Expr(E.Expression);
                return (V.T != null && Types.IsString(V.T.Type) ? V.S + " COLLATE NOCASE" : V.S) + (E.SortOrder == SortOrder.Descending ? " DESC" : "");
            })));
        return "OVER (" + string.Join(" ", Parts) + ")";
    }
}

/// <summary>The C# functions registered on each SQLite connection of a session.</summary>
public static class Functions
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Dictionary<string, ColumnInfo> TypeCache = new Dictionary<string, ColumnInfo>();

    static ColumnInfo TypeOf(string Name)
    {
        if (string.IsNullOrEmpty(Name)) return null;
        lock (TypeCache)
        {
            if (TypeCache.TryGetValue(Name, out ColumnInfo C)) return C;
            int P = Name.IndexOf('(');
            var Args = P < 0 ? new List<int>() : Name[(P + 1)..^1].Split(',').Select(A => A == "max" ? -1 : int.Parse(A, Inv)).ToList();
            return TypeCache[Name] = Types.FromName(P < 0 ? Name : Name[..P], Args);
        }
    }

    static object N(object V) => V is DBNull ? null : V;

    static DateTime ToDate(object V)
    {
        if (V is long or double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(V, Inv));
        if (V is string S && Types.ParseDate(S, out DateTime D, out _)) return D;
        throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
    }

    /// <summary>A date result in the form of its input (date, time, datetime or datetime2).</summary>
    static string SameForm(object Input, DateTime D)
    {
        string S = Input as string ?? "";
        if (S.Length == 10 && S[4] == '-') return D.ToString("yyyy-MM-dd", Inv);
        if (S.Length > 0 && S.Length <= 16 && S.IndexOf('-') < 0 && S.IndexOf(':') > 0) return D.ToString("HH:mm:ss.fffffff", Inv);
        if (S.Length >= 27) return D.ToString(Types.DateTime2Format, Inv);
        return D.ToString(Types.DateTimeFormat, Inv);
    }

    static string PartName(string P) => P.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "dy" or "y" or "dayofyear" => "dayofyear", "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week",
        "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
        "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", "mcs" or "microsecond" => "microsecond",
        "ns" or "nanosecond" => "nanosecond", "isowk" or "isoww" or "iso_week" => "iso_week",
        _ => throw new SqlError(155, "'" + P + "' is not a recognized datepart option.")
    };

    static DateTime DateAdd(string Part, long N, DateTime D) => PartName(Part) switch
    {
        "year" => D.AddYears((int)N), "quarter" => D.AddMonths((int)N * 3), "month" => D.AddMonths((int)N),
        "dayofyear" or "day" or "weekday" => D.AddDays(N), "week" => D.AddDays(7 * N), "hour" => D.AddHours(N),
        "minute" => D.AddMinutes(N), "second" => D.AddSeconds(N), "millisecond" => D.AddMilliseconds(N),
        "microsecond" => D.AddTicks(N * 10), "nanosecond" => D.AddTicks(N / 100), _ => throw new SqlError(9810, "The datepart " + Part + " is not supported by date function dateadd.")
    };

    static long DateDiff(string Part, DateTime A, DateTime B)
    {
        static long Floor(DateTime D, long Unit) => D.Ticks / Unit;
        return PartName(Part) switch
        {
            "year" => B.Year - A.Year,
            "quarter" => (B.Year - A.Year) * 4 + (B.Month - 1) / 3 - (A.Month - 1) / 3,
            "month" => (B.Year - A.Year) * 12 + B.Month - A.Month,
            "dayofyear" or "day" or "weekday" => (long)(B.Date - A.Date).TotalDays,
            "week" => (long)((B.Date.AddDays(-(int)B.DayOfWeek) - A.Date.AddDays(-(int)A.DayOfWeek)).TotalDays / 7),
            "hour" => Floor(B, TimeSpan.TicksPerHour) - Floor(A, TimeSpan.TicksPerHour),
            "minute" => Floor(B, TimeSpan.TicksPerMinute) - Floor(A, TimeSpan.TicksPerMinute),
            "second" => Floor(B, TimeSpan.TicksPerSecond) - Floor(A, TimeSpan.TicksPerSecond),
            "millisecond" => Floor(B, TimeSpan.TicksPerMillisecond) - Floor(A, TimeSpan.TicksPerMillisecond),
            "microsecond" => Floor(B, 10) - Floor(A, 10),
            _ => (B.Ticks - A.Ticks) * 100
        };
    }

    /// <summary>
    /// Week and weekday always count from Sunday, as SQL Server does with its default DATEFIRST of
    /// 7; no SET DATEFIRST value is read here. Example: a Monday gives weekday 1 + 1 = 2.
    /// </summary>
    static long DatePart(string Part, DateTime D) => PartName(Part) switch
    {
        "year" => D.Year, "quarter" => (D.Month - 1) / 3 + 1, "month" => D.Month, "dayofyear" => D.DayOfYear, "day" => D.Day,
        "week" => (D.DayOfYear + (int)new DateTime(D.Year, 1, 1).DayOfWeek - 1) / 7 + 1, "weekday" => (int)D.DayOfWeek + 1,
        "hour" => D.Hour, "minute" => D.Minute, "second" => D.Second, "millisecond" => D.Millisecond,
        "microsecond" => D.Ticks % TimeSpan.TicksPerSecond / 10, "nanosecond" => D.Ticks % TimeSpan.TicksPerSecond * 100,
        _ => ISOWeek.GetWeekOfYear(D)
    };

    static string Str(object V) => V switch { null => null, string S => S, double D => D.ToString("G15", Inv), byte[] B => Encoding.Unicode.GetString(B), _ => Convert.ToString(V, Inv) };
    static long Long(object V) => V is long L ? L : V is double D ? (long)D : (long)Types.Convert(V, Types.Make(SqlType.BigInt));

    static object Numeric(object V) => V is string S ? (long.TryParse(S.Trim(), NumberStyles.AllowLeadingSign, Inv, out long L) ? L : Types.Convert(S, Types.Make(SqlType.Float))) : V;

    /// <summary>T-SQL SUBSTRING: positions before 1 shorten the length.</summary>
    static object Substring(object V, long Start, long Length)
    {
        if (Length < 0) throw new SqlError(537, "Invalid length parameter passed to the LEFT or SUBSTRING function.");
        long From = Math.Max(Start, 1), To = Start + Length;
        if (V is byte[] B)
        {
            if (From > B.Length || To <= From) return Array.Empty<byte>();
            return B[(int)(From - 1)..(int)Math.Min(To - 1, B.Length)];
        }
        string S = Str(V);
        if (From > S.Length || To <= From) return "";
        return S.Substring((int)From - 1, (int)(Math.Min(To - 1, S.Length) - From + 1));
    }

    static readonly Dictionary<string, Regex> LikeCache = new Dictionary<string, Regex>();

    /// <summary>T-SQL LIKE with its [ranges], case-insensitive.</summary>
    static Regex Like(string Pattern, string Escape)
    {
        string Key = Pattern + "\0" + Escape;
        lock (LikeCache)
        {
            if (LikeCache.TryGetValue(Key, out Regex R)) return R;
            var Sb = new StringBuilder("^");
            for (int I = 0; I < Pattern.Length; I++)
            {
                char C = Pattern[I];
                if (Escape != null && Escape.Length == 1 && C == Escape[0] && I + 1 < Pattern.Length) Sb.Append(Regex.Escape(Pattern[++I].ToString()));
                else if (C == '%') Sb.Append(".*");
                else if (C == '_') Sb.Append('.');
                else if (C == '[')
                {
                    int End = Pattern.IndexOf(']', I + 1);
                    if (End < 0) { Sb.Append("\\["); continue; }
                    string Set = Pattern[(I + 1)..End];
                    Sb.Append('[').Append(Set.StartsWith('^') ? "^" + Set[1..].Replace("\\", "\\\\") : Set.Replace("\\", "\\\\")).Append(']');
                    I = End;
                }
                else Sb.Append(Regex.Escape(C.ToString()));
            }
            // The pattern always matches case-insensitively, whatever the collation of the column,
            // whereas SQL Server's LIKE follows the collation.
            return LikeCache[Key] = new Regex(Sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }
    }

    static object Hash(string Algorithm, object V, bool Unicode)
    {
        if (V == null) return null;
        // Non-Unicode text is encoded as Latin-1, so a character such as € is hashed as '?' here,
        // while SQL Server's default code page 1252 gives it its own byte. MD2 and MD4, which SQL
        // Server's HASHBYTES accepts, raise error 8116 here.
        byte[] Input = V is byte[] B ? B : V is string S ? (Unicode ? Encoding.Unicode.GetBytes(S) : Encoding.Latin1.GetBytes(S)) : (byte[])Types.Convert(V, Types.Make(SqlType.VarBinary, -1), null, true);
        return Algorithm.ToUpperInvariant() switch
        {
            "MD5" => MD5.HashData(Input), "SHA" or "SHA1" => SHA1.HashData(Input), "SHA2_256" => SHA256.HashData(Input),
            "SHA2_512" => SHA512.HashData(Input), _ => throw new SqlError(8116, "Argument data type is invalid for argument 1 of hashbytes function.")
        };
    }

    static object ParseName(string S, long Part)
    {
        if (S == null) return null;
        var Parts = new List<string>();
        var Sb = new StringBuilder();
        bool InBracket = false;
        foreach (char C in S)
        {
            if (C == '[' && !InBracket) InBracket = true;
            else if (C == ']' && InBracket) InBracket = false;
            else if (C == '.' && !InBracket) { Parts.Add(Sb.ToString()); Sb.Clear(); }
            else Sb.Append(C);
        }
        Parts.Add(Sb.ToString());
        if (Parts.Count > 4 || Part < 1 || Part > Parts.Count) return null;
        string R = Parts[Parts.Count - (int)Part];
        return R.Length == 0 ? null : R;
    }

    static long IsNumeric(object V)
    {
        if (V is long or double) return 1;
        if (V is not string S) return 0;
        S = S.Trim();
        if (S.StartsWith('$')) S = S[1..];
        return S.Length > 0 && decimal.TryParse(S, NumberStyles.Float | NumberStyles.AllowThousands, Inv, out _)
            || double.TryParse(S, NumberStyles.Float, Inv, out _) && S.Length > 0 ? 1 : 0;
    }

    static object Format(object V, string Fmt, string Culture)
    {
        if (V == null || Fmt == null) return null;
        var Ci = CultureInfo.GetCultureInfo(string.IsNullOrEmpty(Culture) ? "en-US" : Culture);
        switch (V)
        {
            case long L: return L.ToString(Fmt, Ci);
            case double D: return D.ToString(Fmt, Ci);
            case string S when Types.ParseDate(S, out DateTime Dt, out _): return Dt.ToString(Fmt, Ci);
            default: return Str(V);
        }
    }

    public static void Register(SqliteConnection Conn, Session S)
    {
        void F(string Name, Func<object[], object> Body, bool Deterministic = true) =>
            Conn.CreateFunction<object>(Name, Args =>
            {
                for (int I = 0; I < Args.Length; I++) Args[I] = N(Args[I]);
                try { return Body(Args); }
                catch (SqlError E) { S.PendingError = E; throw; }
            }, Deterministic);
        object Null1(object[] A, Func<object, object> Body) => A[0] == null ? null : Body(A[0]);

        F("_cv", A => Types.Convert(A[0], TypeOf((string)A[1]), TypeOf((string)A[2])));
        F("_convert", A =>
        {
            try { return Types.Convert(A[0], TypeOf((string)A[1]), TypeOf((string)A[2]), true, (int)Long(A[3] ?? -1L)); }
            catch (SqlError) when (Long(A[4]) == 1) { return null; }
        });
        F("_add", A => A[0] == null || A[1] == null ? null
            : A[0] is string && A[1] is string ? (string)A[0] + (string)A[1]
            : Numeric(A[0]) is long X && Numeric(A[1]) is long Y ? X + Y : Convert.ToDouble(Numeric(A[0]), Inv) + Convert.ToDouble(Numeric(A[1]), Inv));
        F("_div", A =>
        {
            if (A[0] == null || A[1] == null) return null;
            if (A[1] is long L0 && L0 == 0 || A[1] is double D0 && D0 == 0) throw new SqlError(8134, "Divide by zero error encountered.");
            return A[0] is long X && A[1] is long Y ? X / Y : Convert.ToDouble(Numeric(A[0]), Inv) / Convert.ToDouble(Numeric(A[1]), Inv);
        });
        F("_xor", A => A[0] == null || A[1] == null ? null : Long(A[0]) ^ Long(A[1]));
        F("_getdate", A => DateTime.Now.ToString(Types.DateTimeFormat, Inv), false);
        F("_getutcdate", A => DateTime.UtcNow.ToString(Types.DateTimeFormat, Inv), false);
        F("_sysdatetime", A => DateTime.Now.ToString(Types.DateTime2Format, Inv), false);
        F("_sysutcdatetime", A => DateTime.UtcNow.ToString(Types.DateTime2Format, Inv), false);
        F("_dateadd", A => A[1] == null || A[2] == null ? null : SameForm(A[2], DateAdd((string)A[0], Long(A[1]), ToDate(A[2]))));
        F("_datediff", A => A[1] == null || A[2] == null ? null : DateDiff((string)A[0], ToDate(A[1]), ToDate(A[2])));
        F("_datepart", A => A[1] == null ? null : DatePart((string)A[0], ToDate(A[1])));
        F("_datename", A => A[1] == null ? null : PartName((string)A[0]) switch
        {
            "month" => ToDate(A[1]).ToString("MMMM", Inv), "weekday" => ToDate(A[1]).ToString("dddd", Inv),
            _ => DatePart((string)A[0], ToDate(A[1])).ToString(Inv)
        });
        F("_eomonth", A => Null1(A, V => { var D = ToDate(V); return new DateTime(D.Year, D.Month, DateTime.DaysInMonth(D.Year, D.Month)).ToString("yyyy-MM-dd", Inv); }));
        F("_datefromparts", A => A.Any(V => V == null) ? null : new DateTime((int)Long(A[0]), (int)Long(A[1]), (int)Long(A[2])).ToString("yyyy-MM-dd", Inv));
        F("_isdate", A => A[0] is string Sd && Types.ParseDate(Sd, out _, out _) ? 1L : 0L);
        F("_len", A => Null1(A, V => V is byte[] B ? (long)B.Length : (long)Str(V).TrimEnd(' ').Length));
        // SQLite holds integers and floats as 64-bit values, so both count 8 bytes; an int column
        // gives 8 here where SQL Server gives 4. Text always counts 2 bytes per character, as
        // nvarchar does, even where SQL Server's varchar counts 1.
        F("_datalength", A => Null1(A, V => V is byte[] B ? (long)B.Length : V is long ? 8L : V is double ? 8L : (long)Str(V).Length * 2));
        F("_charindex", A =>
        {
            if (A[0] == null || A[1] == null) return null;
            long Start = A.Length > 2 && A[2] != null ? Math.Max(Long(A[2]), 1) : 1;
            string In = Str(A[1]), Find = Str(A[0]);
            if (Start > In.Length || Find.Length == 0) return 0L;
            // The search is always ordinal and case-insensitive, not by the collation as in SQL
            // Server.
            return (long)In.IndexOf(Find, (int)Start - 1, StringComparison.OrdinalIgnoreCase) + 1;
        });
        // The position is where the pattern, stripped of its leading and trailing %, first occurs
        // as plain text, or 1 when it does not occur. SQL Server's PATINDEX gives the start of the
        // first wildcard match instead: PATINDEX('%[0-9]%', 'ab1') matches, but the text "[0-9]"
        // is not found in 'ab1', so it gives 1 here and 3 in SQL Server.
        F("_patindex", A => A[0] == null || A[1] == null ? null : (object)(long)(Like((string)A[0], null).IsMatch(Str(A[1])) ? 1 + Math.Max(0, Str(A[1]).IndexOf(((string)A[0]).Trim('%'), StringComparison.OrdinalIgnoreCase)) : 0));
        F("_substring", A => A[0] == null || A[1] == null || A[2] == null ? null : Substring(A[0], Long(A[1]), Long(A[2])));
        F("_left", A => A[0] == null || A[1] == null ? null : Substring(A[0], 1, Long(A[1])));
        F("_right", A =>
        {
            if (A[0] == null || A[1] == null) return null;
            string S0 = Str(A[0]);
            long L = Long(A[1]);
            if (L < 0) throw new SqlError(536, "Invalid length parameter passed to the right function.");
            return L >= S0.Length ? S0 : S0[^(int)L..];
        });
        // Replacement is always case-insensitive here, where SQL Server's REPLACE follows the
        // collation of its input.
        F("_replace", A => A.Any(V => V == null) ? null : Str(A[1]).Length == 0 ? Str(A[0]) : Str(A[0]).Replace(Str(A[1]), Str(A[2]), StringComparison.OrdinalIgnoreCase));
        F("_upper", A => Null1(A, V => Str(V).ToUpperInvariant()));
        F("_lower", A => Null1(A, V => Str(V).ToLowerInvariant()));
        F("_reverse", A => Null1(A, V => new string(Str(V).Reverse().ToArray())));
        F("_replicate", A => A[0] == null || A[1] == null ? null : string.Concat(Enumerable.Repeat(Str(A[0]), (int)Math.Max(0, Long(A[1])))));
        F("_space", A => Null1(A, V => new string(' ', (int)Math.Max(0, Long(V)))));
        F("_stuff", A =>
        {
            if (A[0] == null || A[1] == null || A[2] == null) return null;
            string S0 = Str(A[0]);
            int Start = (int)Long(A[1]), Len = (int)Long(A[2]);
            if (Start < 1 || Start > S0.Length || Len < 0) return null;
            return S0[..(Start - 1)] + (Str(A[3]) ?? "") + S0[Math.Min(S0.Length, Start - 1 + Len)..];
        });
        F("_concat", A => string.Concat(A.Select(V => Str(V) ?? "")));
        F("_concat_ws", A => A[0] == null ? null : string.Join(Str(A[0]), A.Skip(1).Where(V => V != null).Select(Str)));
        // Any code becomes that UTF-16 character, so CHAR(256) gives the character U+0100 here
        // instead of the NULL that SQL Server's CHAR gives outside 0 to 255.
        F("_char", A => Null1(A, V => ((char)Long(V)).ToString()));
        // The UTF-16 code of the first character is returned, so ASCII('€') gives 8364 here and
        // 128 under SQL Server's default code page 1252.
        F("_ascii", A => Null1(A, V => Str(V).Length == 0 ? null : (object)(long)Str(V)[0]));
        F("_unicode", A => Null1(A, V => Str(V).Length == 0 ? null : (object)(long)Str(V)[0]));
        F("_quotename", A => Null1(A, V => (A.Length > 1 && Str(A[1]) == "'" ? "'" + Str(V).Replace("'", "''") + "'" : "[" + Str(V).Replace("]", "]]") + "]")));
        // The text is padded to the length but never cut, whereas SQL Server's STR fills the
        // length with asterisks when the number does not fit. STR(12345, 3) rounds to "12345" and
        // PadLeft(3) leaves it as is, so it gives '12345' here and '***' in SQL Server.
        F("_str", A => Null1(A, V => Math.Round(Convert.ToDouble(Numeric(V), Inv), A.Length > 2 ? (int)Long(A[2]) : 0).ToString("F" + (A.Length > 2 ? Long(A[2]) : 0), Inv).PadLeft(A.Length > 1 ? (int)Long(A[1]) : 10)));
        F("_format", A => Format(A[0], Str(A[1]), A.Length > 2 ? Str(A[2]) : null));
        F("_parsename", A => ParseName(Str(A[0]), A[1] == null ? 0 : Long(A[1])));
        F("_isnumeric", A => IsNumeric(A[0]));
        F("_newid", A => Guid.NewGuid().ToString("D").ToUpperInvariant(), false);
        F("_hashbytes", A => Hash(Str(A[0]), A[1], Long(A[2]) == 1));
        F("_floor", A => Null1(A, V => Numeric(V) is long L ? L : Math.Floor(Convert.ToDouble(Numeric(V), Inv))));
        F("_ceiling", A => Null1(A, V => Numeric(V) is long L ? L : Math.Ceiling(Convert.ToDouble(Numeric(V), Inv))));
        F("_sign", A => Null1(A, V => Numeric(V) is long L ? Math.Sign(L) : (object)(double)Math.Sign(Convert.ToDouble(Numeric(V), Inv))));
        F("_round", A =>
        {
            if (A[0] == null || A[1] == null) return null;
            int Digits = (int)Long(A[1]);
            bool Truncate = A.Length > 2 && A[2] != null && Long(A[2]) != 0;
            double Scale = Math.Pow(10, Digits), D = Convert.ToDouble(Numeric(A[0]), Inv) * Scale;
            double R = (Truncate ? Math.Truncate(D) : Math.Round(D, MidpointRounding.AwayFromZero)) / Scale;
            return Numeric(A[0]) is long ? (long)R : R;
        });
        F("_power", A => A[0] == null || A[1] == null ? null : Numeric(A[0]) is long B && Numeric(A[1]) is long E && E >= 0 ? (long)Math.Pow(B, E) : Math.Pow(Convert.ToDouble(Numeric(A[0]), Inv), Convert.ToDouble(Numeric(A[1]), Inv)));
        F("_sqrt", A => Null1(A, V => Math.Sqrt(Convert.ToDouble(Numeric(V), Inv))));
        F("_square", A => Null1(A, V => Math.Pow(Convert.ToDouble(Numeric(V), Inv), 2)));
        F("_exp", A => Null1(A, V => Math.Exp(Convert.ToDouble(Numeric(V), Inv))));
        F("_log", A => Null1(A, V => A.Length > 1 ? Math.Log(Convert.ToDouble(Numeric(V), Inv), Convert.ToDouble(Numeric(A[1]), Inv)) : Math.Log(Convert.ToDouble(Numeric(V), Inv))));
        F("_log10", A => Null1(A, V => Math.Log10(Convert.ToDouble(Numeric(V), Inv))));
        F("_pi", A => Math.PI);
        F("_rand", A => A.Length > 0 && A[0] != null ? new Random((int)Long(A[0])).NextDouble() : Random.Shared.NextDouble(), false);
        F("_like", A => A[0] == null || A[1] == null ? null : Like(Str(A[1]), Str(A[2])).IsMatch(Str(A[0])) ? 1L : 0L);
        F("_udf", A => S.CallFunction((string)A[0], A.Skip(1).ToArray()), false);

        // The catalog and the session.
        F("_object_id", A => Null1(A, V => S.FindObjectByText(Str(V), A.Length > 1 ? Str(A[1]) : null)?.Id), false);
        F("_object_name", A => Null1(A, V => S.Db.ById_(Long(V))?.Name), false);
        F("_object_schema_name", A => Null1(A, V => S.Db.ById_(Long(V))?.Schema), false);
        F("_object_definition", A => Null1(A, V => S.Db.ById_(Long(V))?.Definition), false);
        F("_schema_id", A => A.Length == 0 || A[0] == null ? 1L : (object)(long?)S.Db.SchemaId(Str(A[0])), false);
        F("_schema_name", A => A.Length == 0 || A[0] == null ? "dbo" : S.Db.SchemaName(Long(A[0])), false);
        F("_type_name", A => Null1(A, V => Types.TypeNameOfId(Long(V))));
        F("_type_id", A => Null1(A, V => Types.FromName(Str(V), new List<int>()) is ColumnInfo C ? (long)Types.TypeId(C.Type) : null));
        F("db_name", A => A.Length == 0 || A[0] == null ? S.Db.Name : S.Engine.DatabaseName(Long(A[0])), false);
        F("_db_name", A => A.Length == 0 || A[0] == null ? S.Db.Name : S.Engine.DatabaseName(Long(A[0])), false);
        F("_db_id", A => S.Engine.DatabaseId(A.Length == 0 || A[0] == null ? S.Db.Name : Str(A[0])), false);
        F("_col_length", A => S.FindObjectByText(Str(A[0]), null)?.Column(Str(A[1])) is ColumnInfo C ? (long)Types.MaxLength(C) : null, false);
        F("_col_name", A => S.Db.ById_(Long(A[0]))?.Columns.ElementAtOrDefault((int)Long(A[1]) - 1)?.Name, false);
        F("_ident_current", A => S.IdentCurrent(Str(A[0])), false);
        F("_scope_identity", A => (object)S.LastIdentity, false);
        // USER_NAME is always dbo here, whatever the log-in, where SQL Server names the caller's
        // database user.
        F("_user_name", A => "dbo", false);
        F("_suser_sname", A => S.UserName, false);
        F("_suser_name", A => S.UserName, false);
        F("_original_login", A => S.UserName, false);
        F("_system_user", A => S.UserName, false);
        F("_host_name", A => Environment.MachineName, false);
        // APP_NAME is always empty here, where SQL Server returns the application name the client
        // sent at log-in.
        F("_app_name", A => "", false);
        F("_serverproperty", A => S.Engine.ServerProperty(Str(A[0])), false);
        // These are fixed answers, the same for every database and not read from it; any other
        // property gives NULL.
        F("_databasepropertyex", A => Str(A[1]).ToLowerInvariant() switch
        {
            "collation" => "SQL_Latin1_General_CP1_CI_AS", "status" => "ONLINE", "recovery" => "SIMPLE", "updateability" => "READ_WRITE",
            "useraccess" => "MULTI_USER", "version" => "957", _ => null
        }, false);
        // Only these five properties are known here, and any other gives NULL, where SQL Server
        // answers many more.
        F("_objectproperty", A => S.Db.ById_(Long(A[0])) is DbObject O ? Str(A[1]).ToLowerInvariant() switch
        {
            "isusertable" => O.Type == "U" ? 1L : 0L, "isview" => O.Type == "V" ? 1L : 0L, "isprocedure" => O.Type == "P" ? 1L : 0L,
            "isscalarfunction" => O.Type == "FN" ? 1L : 0L, "istable" => O.Type == "U" ? 1L : 0L, _ => null
        } : null, false);
        F("_error_message", A => S.CaughtError?.Message, false);
        F("_error_number", A => (long?)S.CaughtError?.Number, false);
        F("_error_severity", A => (long?)S.CaughtError?.Class, false);
        // ERROR_STATE is 1 for any caught error here, where SQL Server gives the state the error
        // was raised with.
        F("_error_state", A => S.CaughtError != null ? 1L : null, false);
        F("_error_line", A => (long?)S.CaughtError?.Line, false);
        F("_error_procedure", A => S.CaughtError?.Procedure, false);
    }
}
