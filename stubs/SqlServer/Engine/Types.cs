// Stand-in for Microsoft SQL Server (not the real server): SQL Server's data types on SQLite. How
// each type is stored (integers and bit as INTEGER, decimal and float as REAL, dates and times as
// sortable ISO text, uniqueidentifier as upper-case text, binary as BLOB), how values convert
// between types as SQL Server converts them (with its errors), and how stored values come back
// as the CLR values a result set carries.
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn.Engine;

/// <summary>A SQL Server error raised by the engine; the session turns it into a Message.</summary>
public sealed class SqlError : Exception
{
    public readonly int Number;
    public readonly byte Class;
    public int Line;
    public string Procedure = "";

    public SqlError(int Number, string Text, byte Class = 16) : base(Text)
    {
        this.Number = Number;
        this.Class = Class;
    }

    public static SqlError NotSupported(string What) =>
        new SqlError(40517, "The stand-in SQL Server does not run " + What + ".", 16);
}

public static class Types
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
    public const string DateTime2Format = "yyyy-MM-dd HH:mm:ss.fffffff";

    public static bool IsString(SqlType T) => T is SqlType.Char or SqlType.VarChar or SqlType.Text or SqlType.NChar
        or SqlType.NVarChar or SqlType.NText or SqlType.Xml or SqlType.SqlVariant;
    public static bool IsUnicode(SqlType T) => T is SqlType.NChar or SqlType.NVarChar or SqlType.NText or SqlType.Xml;
    public static bool IsInteger(SqlType T) => T is SqlType.Bit or SqlType.TinyInt or SqlType.SmallInt or SqlType.Int or SqlType.BigInt;
    public static bool IsExact(SqlType T) => T is SqlType.Decimal or SqlType.Numeric or SqlType.Money or SqlType.SmallMoney;
    public static bool IsNumeric(SqlType T) => IsInteger(T) || IsExact(T) || T is SqlType.Float or SqlType.Real;
    public static bool IsDate(SqlType T) => T is SqlType.DateTime or SqlType.SmallDateTime or SqlType.Date or SqlType.Time
        or SqlType.DateTime2 or SqlType.DateTimeOffset;
    public static bool IsBinary(SqlType T) => T is SqlType.Binary or SqlType.VarBinary or SqlType.Image or SqlType.Timestamp;

    /// <summary>SQL Server's data type precedence: the lower converts to the higher.</summary>
    public static int Precedence(SqlType T) => T switch
    {
        SqlType.SqlVariant => 27, SqlType.Xml => 26, SqlType.DateTimeOffset => 25, SqlType.DateTime2 => 24,
        SqlType.DateTime => 23, SqlType.SmallDateTime => 22, SqlType.Date => 21, SqlType.Time => 20,
        SqlType.Float => 19, SqlType.Real => 18, SqlType.Decimal => 17, SqlType.Numeric => 17, SqlType.Money => 16,
        SqlType.SmallMoney => 15, SqlType.BigInt => 14, SqlType.Int => 13, SqlType.SmallInt => 12, SqlType.TinyInt => 11,
        SqlType.Bit => 10, SqlType.NText => 9, SqlType.Text => 8, SqlType.Image => 7, SqlType.Timestamp => 6,
        SqlType.UniqueIdentifier => 5, SqlType.NVarChar => 4, SqlType.NChar => 4, SqlType.VarChar => 3,
        SqlType.Char => 3, SqlType.VarBinary => 2, _ => 1
    };

    public static ColumnInfo Make(SqlType T, int Length = 0, byte Precision = 0, byte Scale = 0)
    {
        ColumnInfo C = new ColumnInfo { Type = T, Length = Length, Precision = Precision, Scale = Scale };
        switch (T)
        {
            case SqlType.Bit: case SqlType.TinyInt: C.Length = 1; C.Precision = T == SqlType.Bit ? (byte)1 : (byte)3; break;
            case SqlType.SmallInt: C.Length = 2; C.Precision = 5; break;
            case SqlType.Int: C.Length = 4; C.Precision = 10; break;
            case SqlType.BigInt: C.Length = 8; C.Precision = 19; break;
            case SqlType.Money: C.Length = 8; C.Precision = 19; C.Scale = 4; break;
            case SqlType.SmallMoney: C.Length = 4; C.Precision = 10; C.Scale = 4; break;
            case SqlType.Float: C.Length = 8; C.Precision = 53; break;
            case SqlType.Real: C.Length = 4; C.Precision = 24; break;
            case SqlType.Decimal: case SqlType.Numeric:
                if (C.Precision == 0) C.Precision = 18;
                C.Length = C.Precision <= 9 ? 5 : C.Precision <= 19 ? 9 : C.Precision <= 28 ? 13 : 17; break;
            case SqlType.DateTime: C.Length = 8; C.Precision = 23; C.Scale = 3; break;
            case SqlType.SmallDateTime: C.Length = 4; C.Precision = 16; break;
            case SqlType.Date: C.Length = 3; C.Precision = 10; break;
            case SqlType.Time: C.Length = 5; C.Precision = 16; C.Scale = 7; break;
            case SqlType.DateTime2: C.Length = 8; C.Precision = 27; C.Scale = 7; break;
            case SqlType.DateTimeOffset: C.Length = 10; C.Precision = 34; C.Scale = 7; break;
            case SqlType.UniqueIdentifier: C.Length = 16; break;
            case SqlType.Timestamp: C.Length = 8; break;
            case SqlType.Text: case SqlType.NText: case SqlType.Image: case SqlType.Xml: case SqlType.SqlVariant: C.Length = -1; break;
            default: if (Length == 0) C.Length = 1; break;
        }
        return C;
    }

    public static ColumnInfo Copy(ColumnInfo C, string Name = null) => new ColumnInfo
    {
        Name = Name ?? C.Name, Type = C.Type, Length = C.Length, Precision = C.Precision, Scale = C.Scale,
        Nullable = C.Nullable, IsIdentity = C.IsIdentity
    };

    /// <summary>A type by its T-SQL name and arguments (MAX as -1); null when SQL Server has no such type.</summary>
    public static ColumnInfo FromName(string Name, IList<int> Args, int DefaultLength = 1)
    {
        int A0 = Args.Count > 0 ? Args[0] : 0, A1 = Args.Count > 1 ? Args[1] : 0;
        int Len(int Default) => Args.Count > 0 ? A0 : Default;
        switch (Name.ToLowerInvariant())
        {
            case "bit": return Make(SqlType.Bit);
            case "tinyint": return Make(SqlType.TinyInt);
            case "smallint": return Make(SqlType.SmallInt);
            case "int": return Make(SqlType.Int);
            case "bigint": return Make(SqlType.BigInt);
            case "decimal": return Make(SqlType.Decimal, 0, (byte)(Args.Count > 0 ? A0 : 18), (byte)A1);
            case "numeric": return Make(SqlType.Numeric, 0, (byte)(Args.Count > 0 ? A0 : 18), (byte)A1);
            case "money": return Make(SqlType.Money);
            case "smallmoney": return Make(SqlType.SmallMoney);
            case "float": return Make(Args.Count > 0 && A0 <= 24 ? SqlType.Real : SqlType.Float);
            case "real": return Make(SqlType.Real);
            case "datetime": return Make(SqlType.DateTime);
            case "smalldatetime": return Make(SqlType.SmallDateTime);
            case "date": return Make(SqlType.Date);
            // time, datetime2 and datetimeoffset ignore any argument here and always get scale 7,
            // unlike SQL Server, where time(3) or datetime2(0) keeps the scale it is given.
            case "time": return Make(SqlType.Time);
            case "datetime2": return Make(SqlType.DateTime2);
            case "datetimeoffset": return Make(SqlType.DateTimeOffset);
            case "uniqueidentifier": return Make(SqlType.UniqueIdentifier);
            case "char": return Make(SqlType.Char, Len(DefaultLength));
            case "varchar": return Make(SqlType.VarChar, Len(DefaultLength));
            case "text": return Make(SqlType.Text);
            case "nchar": return Make(SqlType.NChar, Len(DefaultLength));
            case "nvarchar": return Make(SqlType.NVarChar, Len(DefaultLength));
            case "sysname": var S = Make(SqlType.NVarChar, 128); S.Nullable = false; return S;
            case "ntext": return Make(SqlType.NText);
            case "binary": return Make(SqlType.Binary, Len(DefaultLength));
            case "varbinary": return Make(SqlType.VarBinary, Len(DefaultLength));
            case "image": return Make(SqlType.Image);
            case "timestamp": case "rowversion": return Make(SqlType.Timestamp);
            case "xml": return Make(SqlType.Xml);
            case "sql_variant": return Make(SqlType.SqlVariant);
            default: return null;
        }
    }

    /// <summary>A declared type from the parser; error 2715 when the name is no SQL Server type.</summary>
    public static ColumnInfo FromReference(DataTypeReference Ref, int DefaultLength = 1)
    {
        if (Ref == null) return Make(SqlType.SqlVariant);
        string Name = Ref.Name.BaseIdentifier.Value;
        List<int> Args = new List<int>();
        if (Ref is ParameterizedDataTypeReference P)
            foreach (Literal L in P.Parameters)
                Args.Add(L is MaxLiteral || string.Equals(L.Value, "max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(L.Value, Inv));
        ColumnInfo C = FromName(Name, Args, DefaultLength);
        // The message always names #1, where SQL Server numbers the column, parameter or variable
        // by its position in the declaration.
        if (C == null) throw new SqlError(2715, "Column, parameter, or variable #1: Cannot find data type " + Name + ".");
        return C;
    }

    public static string BaseName(SqlType T) => T switch
    {
        SqlType.Timestamp => "timestamp",
        SqlType.SqlVariant => "sql_variant",
        _ => T.ToString().ToLowerInvariant()
    };

    /// <summary>The type as T-SQL writes it: nvarchar(50), decimal(18,2), varbinary(max), int.</summary>
    public static string Name(ColumnInfo C)
    {
        string N = BaseName(C.Type);
        if (C.Type is SqlType.Char or SqlType.VarChar or SqlType.NChar or SqlType.NVarChar or SqlType.Binary or SqlType.VarBinary)
            return N + "(" + (C.Length < 0 ? "max" : C.Length.ToString(Inv)) + ")";
        if (C.Type is SqlType.Decimal or SqlType.Numeric) return N + "(" + C.Precision + "," + C.Scale + ")";
        return N;
    }

    public static int TypeId(SqlType T) => T switch
    {
        SqlType.Image => 34, SqlType.Text => 35, SqlType.UniqueIdentifier => 36, SqlType.Date => 40, SqlType.Time => 41,
        SqlType.DateTime2 => 42, SqlType.DateTimeOffset => 43, SqlType.TinyInt => 48, SqlType.SmallInt => 52,
        SqlType.Int => 56, SqlType.SmallDateTime => 58, SqlType.Real => 59, SqlType.Money => 60, SqlType.DateTime => 61,
        SqlType.Float => 62, SqlType.SqlVariant => 98, SqlType.NText => 99, SqlType.Bit => 104, SqlType.Decimal => 106,
        SqlType.Numeric => 108, SqlType.SmallMoney => 122, SqlType.BigInt => 127, SqlType.VarBinary => 165,
        SqlType.VarChar => 167, SqlType.Binary => 173, SqlType.Char => 175, SqlType.Timestamp => 189,
        SqlType.NVarChar => 231, SqlType.NChar => 239, SqlType.Xml => 241, _ => 0
    };

    public static string TypeNameOfId(long Id)
    {
        foreach (SqlType T in Enum.GetValues<SqlType>())
            if (TypeId(T) == Id) return BaseName(T);
        return Id == 256 ? "sysname" : null;
    }

    /// <summary>max_length as sys.columns gives it: bytes, -1 for max.</summary>
    public static int MaxLength(ColumnInfo C)
    {
        if (C.Length < 0) return -1;
        if (C.Type is SqlType.NChar or SqlType.NVarChar) return C.Length * 2;
        if (C.Type is SqlType.Text or SqlType.NText or SqlType.Image) return 16;
        return C.Length;
    }

    /// <summary>The SQLite column type: its affinity stores each SQL Server type as described above.</summary>
    public static string SqliteType(ColumnInfo C)
    {
        if (IsInteger(C.Type)) return "INTEGER";
        if (IsNumeric(C.Type)) return "REAL";
        if (IsBinary(C.Type)) return "BLOB";
        return "TEXT COLLATE NOCASE";
    }

    /// <summary>A CLR value (a parameter's) in the engine's storage form.</summary>
    public static object ToStorage(object V) => V switch
    {
        null or DBNull => null,
        bool B => B ? 1L : 0L,
        byte or sbyte or short or ushort or int or uint or long => System.Convert.ToInt64(V, Inv),
        ulong U => (long)U,
        decimal D => (double)D,
        float F => (double)F,
        double => V,
        DateTime D => D.ToString(DateTimeFormat, Inv),
        DateTimeOffset O => O.ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz", Inv),
        TimeSpan T => T.ToString(@"hh\:mm\:ss\.fffffff", Inv),
        Guid G => G.ToString("D").ToUpperInvariant(),
        byte[] => V,
        char C => C.ToString(),
        _ => V.ToString()
    };

    /// <summary>The storage type a value has when nothing declares its type.</summary>
    public static ColumnInfo OfValue(object V) => V switch
    {
        long L => Make(L is >= int.MinValue and <= int.MaxValue ? SqlType.Int : SqlType.BigInt),
        double => Make(SqlType.Float),
        byte[] => Make(SqlType.VarBinary, -1),
        string => Make(SqlType.NVarChar, -1),
        _ => Make(SqlType.Int)
    };

    static SqlError Failed(object V, ColumnInfo To, ColumnInfo From)
    {
        string FromName = From != null ? BaseName(From.Type) : V is string ? "nvarchar" : V is double ? "float" : "int";
        if (IsDate(To.Type))
            return new SqlError(241, "Conversion failed when converting date and/or time from character string.");
        if (To.Type == SqlType.UniqueIdentifier)
            return new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
        if (IsExact(To.Type) || To.Type is SqlType.Float or SqlType.Real)
            return new SqlError(8114, "Error converting data type " + FromName + " to " + BaseName(To.Type) + ".");
        return new SqlError(245, "Conversion failed when converting the " + FromName + " value '" + V + "' to data type " + BaseName(To.Type) + ".");
    }

    static SqlError Overflow(ColumnInfo To) =>
        new SqlError(8115, "Arithmetic overflow error converting expression to data type " + BaseName(To.Type) + ".");

    /// <summary>
    /// Converts a stored value to the storage form of type To, as SQL Server converts (From is the
    /// value's declared type when known). Implicit conversions that SQL Server refuses raise its errors.
    /// </summary>
    public static object Convert(object V, ColumnInfo To, ColumnInfo From = null, bool Explicit = false, int Style = -1)
    {
        if (V == null) return null;
        SqlType T = To.Type;
        if (IsInteger(T))
        {
            long L;
            switch (V)
            {
                case long X: L = X; break;
                case double D: L = (long)Math.Truncate(D); break;
                case byte[] B: L = 0; foreach (byte X in B.Length > 8 ? B[^8..] : B) L = (L << 8) | X; break;
                default:
                    string S = V.ToString().Trim();
                    if (T == SqlType.Bit && bool.TryParse(S, out bool BV)) return BV ? 1L : 0L;
                    if (From != null && IsDate(From.Type)) throw Failed(V, To, From);
                    if (S.Length == 0) return 0L;
                    if (!long.TryParse(S, NumberStyles.AllowLeadingSign, Inv, out L))
                    {
                        if (From == null || !IsString(From.Type)) { if (double.TryParse(S, NumberStyles.Float, Inv, out double DD)) { L = (long)DD; break; } }
                        throw Failed(V, To, From);
                    }
                    break;
            }
            if (T == SqlType.Bit) return L != 0 ? 1L : 0L;
            if (T == SqlType.TinyInt && (L < 0 || L > 255) || T == SqlType.SmallInt && (L < short.MinValue || L > short.MaxValue)
                || T == SqlType.Int && (L < int.MinValue || L > int.MaxValue)) throw Overflow(To);
            return L;
        }
        if (IsNumeric(T))
        {
            // Decimal, numeric and money values are held as double here, so digits beyond about
            // fifteen significant ones are lost, unlike SQL Server, whose decimal keeps up to 38
            // exact digits.
            double D;
            switch (V)
            {
                case long X: D = X; break;
                case double X: D = X; break;
                case byte[]: throw Failed(V, To, From);
                default:
                    string S = V.ToString().Trim();
                    if (From != null && IsDate(From.Type)) throw Failed(V, To, From);
                    if (S.Length == 0 && T is SqlType.Float or SqlType.Real) D = 0;
                    else if (!double.TryParse(S, NumberStyles.Float, Inv, out D)) throw Failed(V, To, From);
                    break;
            }
            if (IsExact(T)) D = Math.Round(D, To.Scale, MidpointRounding.AwayFromZero);
            // Only decimal and numeric are range-checked here; a money or smallmoney value beyond
            // its range is kept as it is, where SQL Server raises error 8115.
            if (T is SqlType.Decimal or SqlType.Numeric && Math.Abs(D) >= Math.Pow(10, To.Precision - To.Scale)) throw Overflow(To);
            return D;
        }
        if (IsDate(T))
        {
            DateTime DT;
            TimeSpan Offset = TimeSpan.Zero;
            if (V is long or double)
            {
                // With Explicit set, an int or float becomes a date, time, datetime2 or
                // datetimeoffset here by counting days from 1900-01-01. SQL Server refuses these
                // conversions even in CAST or CONVERT, with error 529.
                if (T is SqlType.Date or SqlType.Time or SqlType.DateTime2 or SqlType.DateTimeOffset && !Explicit)
                    throw new SqlError(206, "Operand type clash: " + (V is long ? "int" : "float") + " is incompatible with " + BaseName(T));
                DT = new DateTime(1900, 1, 1).AddDays(System.Convert.ToDouble(V, Inv));
            }
            else if (V is byte[]) throw Failed(V, To, From);
            else if (V.ToString().Trim().Length == 0) DT = new DateTime(1900, 1, 1);
            else if (!ParseDate(V.ToString(), out DT, out Offset)) throw Failed(V, To, From);
            // The smalldatetime check compares years only, so any value in 2079 passes here,
            // though SQL Server's smalldatetime range ends partway through that year and rejects
            // the later values.
            if (T == SqlType.DateTime && DT.Year < 1753 || T == SqlType.SmallDateTime && (DT.Year < 1900 || DT.Year > 2079))
                throw new SqlError(242, "The conversion of a " + (From != null ? BaseName(From.Type) : "nvarchar") + " data type to a " + BaseName(T) + " data type resulted in an out-of-range value.");
            // A datetime keeps the milliseconds it was given (the fff format drops any further
            // digits). SQL Server instead rounds datetime to .000, .003 or .007 seconds.
            return T switch
            {
                SqlType.Date => DT.ToString("yyyy-MM-dd", Inv),
                SqlType.Time => DT.ToString("HH:mm:ss.fffffff", Inv),
                SqlType.DateTime2 => DT.ToString(DateTime2Format, Inv),
                SqlType.SmallDateTime => DT.AddSeconds(DT.Second >= 30 ? 60 - DT.Second : -DT.Second).AddTicks(-(DT.Ticks % TimeSpan.TicksPerSecond)).ToString(DateTimeFormat, Inv),
                SqlType.DateTimeOffset => DT.ToString(DateTime2Format, Inv) + " " + (Offset < TimeSpan.Zero ? "-" : "+") + Offset.ToString(@"hh\:mm", Inv),
                _ => DT.ToString(DateTimeFormat, Inv)
            };
        }
        if (T == SqlType.UniqueIdentifier)
        {
            if (V is byte[] B) return B.Length == 16 ? new Guid(B).ToString("D").ToUpperInvariant() : throw Failed(V, To, From);
            if (V is long or double) throw new SqlError(206, "Operand type clash: int is incompatible with uniqueidentifier");
            string S = V.ToString().Trim();
            if (S.Length > 36 && S.StartsWith('{')) S = S.Trim('{', '}');
            if (!Guid.TryParse(S.Length > 36 ? S[..36] : S, out Guid G)) throw Failed(V, To, From);
            return G.ToString("D").ToUpperInvariant();
        }
        if (IsBinary(T))
        {
            byte[] B;
            switch (V)
            {
                case byte[] X: B = X; break;
                case long L:
                    if (!Explicit && T != SqlType.Timestamp) throw new SqlError(257, "Implicit conversion from data type int to " + BaseName(T) + " is not allowed. Use the CONVERT function to run this query.");
                    B = BitConverter.GetBytes(L); Array.Reverse(B);
                    if (From == null || From.Type != SqlType.BigInt) B = B[4..];
                    break;
                case double: throw Failed(V, To, From);
                default:
                    string S = V.ToString();
                    bool Unicode = From == null || IsUnicode(From.Type);
                    if (!Explicit)
                        throw new SqlError(257, "Implicit conversion from data type " + (Unicode ? "nvarchar" : "varchar") + " to " + BaseName(T) + " is not allowed. Use the CONVERT function to run this query.");
                    if (Style is 1 or 2)
                    {
                        string Hex = Style == 1 && S.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? S[2..] : S;
                        try { B = System.Convert.FromHexString(Hex); } catch (FormatException) { throw Failed(V, To, From); }
                    }
                    else B = Unicode ? Encoding.Unicode.GetBytes(S) : Encoding.Latin1.GetBytes(S);
                    break;
            }
            if (To.Length > 0 && B.Length > To.Length) B = B[..To.Length];
            if (T == SqlType.Binary && To.Length > 0 && B.Length < To.Length) Array.Resize(ref B, To.Length);
            return B;
        }
        // Character types.
        string R;
        switch (V)
        {
            case long L: R = From != null && From.Type == SqlType.Bit ? L.ToString(Inv) : L.ToString(Inv); break;
            case double D:
                // money and smallmoney become text with four decimals here, where SQL Server's
                // default style writes money with two. A float is written with up to 15
                // significant digits (G15), where SQL Server's default style writes at most six.
                R = From != null && IsExact(From.Type) ? D.ToString("F" + From.Scale, Inv)
                    : From != null && IsInteger(From.Type) ? ((long)D).ToString(Inv) : D.ToString("G15", Inv);
                break;
            case byte[] B:
                R = Style is 1 ? "0x" + System.Convert.ToHexString(B) : Style is 2 ? System.Convert.ToHexString(B)
                    : IsUnicode(T) ? Encoding.Unicode.GetString(B) : Encoding.Latin1.GetString(B);
                break;
            default:
                R = V.ToString();
                if (From != null && IsDate(From.Type)) R = FormatDate(R, From.Type, Style);
                break;
        }
        if (To.Length > 0 && R.Length > To.Length && (T is SqlType.Char or SqlType.VarChar or SqlType.NChar or SqlType.NVarChar))
            R = R[..To.Length];
        return R;
    }

    static readonly string[] DateFormats =
    {
        "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss.fffffff", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm",
        "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.FFF",
        "yyyy/MM/dd", "yyyy/M/d", "yyyy/MM/dd HH:mm:ss", "yyyy/M/d H:m:s", "yyyy/MM/dd HH:mm:ss.FFF", "yyyy/M/d H:m",
        "HH:mm:ss.FFFFFFF", "HH:mm:ss", "HH:mm", "H:m:s", "H:m"
    };

    /// <summary>A date or time text in the forms SQL Server reads with its default (us_english) language.</summary>
    public static bool ParseDate(string S, out DateTime Value, out TimeSpan Offset)
    {
        S = S.Trim();
        Offset = TimeSpan.Zero;
        if (DateTime.TryParseExact(S, DateFormats, Inv, DateTimeStyles.NoCurrentDateDefault | DateTimeStyles.AllowWhiteSpaces, out Value))
        {
            if (Value.Year == 1 && Value.Month == 1 && Value.Day == 1) Value = new DateTime(1900, 1, 1) + Value.TimeOfDay;
            return true;
        }
        if (DateTimeOffset.TryParseExact(S, new[] { "yyyy-MM-dd HH:mm:ss.fffffff zzz", "yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz", "yyyy-MM-ddTHH:mm:ss.FFFFFFFZ" }, Inv, DateTimeStyles.None, out DateTimeOffset O))
        {
            Value = O.DateTime;
            Offset = O.Offset;
            return true;
        }
        if (S.Length >= 6 && S.Any(char.IsDigit) && DateTime.TryParse(S, Inv, DateTimeStyles.NoCurrentDateDefault | DateTimeStyles.AllowWhiteSpaces, out Value))
        {
            if (Value.Year == 1) Value = new DateTime(1900, 1, 1) + Value.TimeOfDay;
            return true;
        }
        return false;
    }

    /// <summary>CONVERT of a date to text with the styles the program uses; style 0 (the default) as SQL Server writes it.</summary>
    public static string FormatDate(string Stored, SqlType From, int Style)
    {
        if (!ParseDate(Stored, out DateTime D, out _)) return Stored;
        string Time12 = D.ToString("%h", Inv).PadLeft(2) + D.ToString(":mm", Inv) + D.ToString("tt", Inv);
        string Mon = D.ToString("MMM", Inv) + " " + D.Day.ToString(Inv).PadLeft(2) + " " + D.ToString("yyyy", Inv);
        // A style missing from this list falls back to the default form instead of raising SQL
        // Server's error 281. A datetimeoffset also takes the 'mon dd yyyy hh:miAM' default here,
        // where SQL Server writes it in ISO form with its offset.
        return Style switch
        {
            1 => D.ToString("MM/dd/yy", Inv), 101 => D.ToString("MM/dd/yyyy", Inv),
            3 => D.ToString("dd/MM/yy", Inv), 103 => D.ToString("dd/MM/yyyy", Inv),
            4 => D.ToString("dd.MM.yy", Inv), 104 => D.ToString("dd.MM.yyyy", Inv),
            5 => D.ToString("dd-MM-yy", Inv), 105 => D.ToString("dd-MM-yyyy", Inv),
            8 or 108 => D.ToString("HH:mm:ss", Inv), 10 => D.ToString("MM-dd-yy", Inv), 110 => D.ToString("MM-dd-yyyy", Inv),
            11 => D.ToString("yy/MM/dd", Inv), 111 => D.ToString("yyyy/MM/dd", Inv), 12 => D.ToString("yyMMdd", Inv),
            112 => D.ToString("yyyyMMdd", Inv), 20 or 120 => D.ToString("yyyy-MM-dd HH:mm:ss", Inv),
            21 or 121 => D.ToString(From == SqlType.Date ? "yyyy-MM-dd" : DateTimeFormat, Inv), 23 => D.ToString("yyyy-MM-dd", Inv),
            126 or 127 => D.ToString(From == SqlType.Date ? "yyyy-MM-dd" : "yyyy-MM-ddTHH:mm:ss.fff", Inv),
            _ => From switch
            {
                SqlType.Date => D.ToString("yyyy-MM-dd", Inv),
                SqlType.Time => D.ToString("HH:mm:ss.fffffff", Inv),
                SqlType.DateTime2 => D.ToString(DateTime2Format, Inv),
                _ => Mon + " " + Time12
            }
        };
    }

    /// <summary>A stored value as the CLR value of its column type in a result set.</summary>
    public static object ToClr(object V, ColumnInfo C)
    {
        if (V == null) return null;
        SqlType T = C.Type;
        if (IsInteger(T) || IsNumeric(T) || IsDate(T) || T == SqlType.UniqueIdentifier || IsBinary(T))
            V = Convert(V, C, null, true);
        switch (T)
        {
            case SqlType.Bit: return (long)V != 0;
            case SqlType.TinyInt: return (byte)(long)V;
            case SqlType.SmallInt: return (short)(long)V;
            case SqlType.Int: return (int)(long)V;
            case SqlType.BigInt: return (long)V;
            case SqlType.Float: return (double)V;
            case SqlType.Real: return (float)(double)V;
            case SqlType.Decimal: case SqlType.Numeric: case SqlType.Money: case SqlType.SmallMoney:
                return Math.Round((decimal)(double)V, C.Scale, MidpointRounding.AwayFromZero);
            case SqlType.Time: return DateTime.ParseExact((string)V, "HH:mm:ss.fffffff", Inv).TimeOfDay;
            case SqlType.DateTimeOffset: return DateTimeOffset.ParseExact((string)V, "yyyy-MM-dd HH:mm:ss.fffffff zzz", Inv);
            case SqlType.DateTime: case SqlType.SmallDateTime: case SqlType.Date: case SqlType.DateTime2:
                ParseDate((string)V, out DateTime D, out _);
                return D;
            case SqlType.UniqueIdentifier: return Guid.Parse((string)V);
            case SqlType.Binary: case SqlType.VarBinary: case SqlType.Image: case SqlType.Timestamp: return V;
            default: return V is string ? V : Convert(V, C);
        }
    }
}
