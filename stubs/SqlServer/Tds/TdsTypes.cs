// Stand-in for Microsoft SQL Server (not the real server): the TDS data types. Reads the TYPE_INFO
// and value of each RPC parameter the client sends, writes a result column's TYPE_INFO in
// COLMETADATA, converts the engine's CLR values to the column's type and writes them in ROW tokens.
using System.Buffers.Binary;
using System.Globalization;
using System.Numerics;
using System.Text;
using SqlServerStandIn.Engine;

namespace SqlServerStandIn.Tds;

/// <summary>How a column or parameter travels: its TDS type token and length, precision, scale.</summary>
internal sealed class WireType
{
    public const byte Guid = 0x24, IntN = 0x26, DateN = 0x28, TimeN = 0x29, DateTime2N = 0x2A, DateTimeOffsetN = 0x2B,
        BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D, MoneyN = 0x6E, DateTimN = 0x6F,
        BigVarBinary = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF,
        Text = 0x23, Image = 0x22, NText = 0x63, Xml = 0xF1;

    /// <summary>SQL_Latin1_General_CP1_CI_AS, the collation the stand-in announces.</summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public byte Token;
    /// <summary>Bytes of a value (fixed kinds) or the largest value; -1 for max (PLP).</summary>
    public int Length;
    public byte Precision;
    public byte Scale;
    public int UserType;
    /// <summary>For character parameters: the code page of their collation.</summary>
    public Encoding TextEncoding = Encoding.Unicode;
    /// <summary>TEXT, NTEXT, IMAGE: a value is a 4-byte length and its bytes.</summary>
    public bool LongLength;
    /// <summary>A fixed-length type (INT4, FLT8...), of a parameter or a NOT NULL column: the value has no length prefix.</summary>
    public bool NoLength;

    public bool Plp => Length < 0;

    static WireType()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    // ---- results: ColumnInfo -> COLMETADATA ----

    /// <summary>A column's wire type; a NOT NULL column of a fixed-length kind goes as that kind's fixed type (INT4, BIT, FLT8...).</summary>
    public static WireType ForColumn(ColumnInfo Column, bool Nullable)
    {
        WireType T = ForColumn(Column);
        T.NoLength = !Nullable && T.Token is IntN or BitN or FltN or MoneyN or DateTimN;
        return T;
    }

    private static WireType ForColumn(ColumnInfo Column)
    {
        int Chars = Column.Length;
        switch (Column.Type)
        {
            case SqlType.Bit: return new WireType { Token = BitN, Length = 1 };
            case SqlType.TinyInt: return new WireType { Token = IntN, Length = 1 };
            case SqlType.SmallInt: return new WireType { Token = IntN, Length = 2 };
            case SqlType.Int: return new WireType { Token = IntN, Length = 4 };
            case SqlType.BigInt: return new WireType { Token = IntN, Length = 8 };
            case SqlType.Decimal:
            case SqlType.Numeric:
                byte Precision = Column.Precision == 0 ? (byte)18 : Math.Min(Column.Precision, (byte)38);
                return new WireType
                {
                    Token = Column.Type == SqlType.Numeric ? NumericN : DecimalN,
                    Precision = Precision,
                    Scale = Math.Min(Column.Scale, Precision),
                    Length = Precision <= 9 ? 5 : Precision <= 19 ? 9 : Precision <= 28 ? 13 : 17
                };
            case SqlType.Money: return new WireType { Token = MoneyN, Length = 8 };
            case SqlType.SmallMoney: return new WireType { Token = MoneyN, Length = 4 };
            case SqlType.Float: return new WireType { Token = FltN, Length = 8 };
            case SqlType.Real: return new WireType { Token = FltN, Length = 4 };
            case SqlType.DateTime: return new WireType { Token = DateTimN, Length = 8 };
            case SqlType.SmallDateTime: return new WireType { Token = DateTimN, Length = 4 };
            case SqlType.Date: return new WireType { Token = DateN, Length = 3 };
            // A scale of 0 is taken as not given: SQL Server's default scale is 7.
            case SqlType.Time: return new WireType { Token = TimeN, Scale = TimeScale(Column.Scale) };
            case SqlType.DateTime2: return new WireType { Token = DateTime2N, Scale = TimeScale(Column.Scale) };
            case SqlType.DateTimeOffset: return new WireType { Token = DateTimeOffsetN, Scale = TimeScale(Column.Scale) };
            case SqlType.UniqueIdentifier: return new WireType { Token = Guid, Length = 16 };
            case SqlType.Char:
            case SqlType.VarChar:
            case SqlType.NChar:
            case SqlType.NVarChar:
                // Char, varchar, nchar and nvarchar columns all go out as nvarchar here, so no
                // value is padded to a fixed length. SQL Server sends a varchar or char column as
                // a single-byte character type carrying its collation, and it pads char(n) and
                // nchar(n) values with blanks.
                return new WireType { Token = NVarChar, Length = Chars > 0 && Chars <= 4000 ? Chars * 2 : -1 };
            case SqlType.Binary:
                return Column.Length > 0 && Column.Length <= 8000
                    ? new WireType { Token = BigBinary, Length = Column.Length }
                    : new WireType { Token = BigVarBinary, Length = -1 };
            case SqlType.VarBinary:
                return new WireType { Token = BigVarBinary, Length = Column.Length > 0 && Column.Length <= 8000 ? Column.Length : -1 };
            // An image column goes out as varbinary(max) in this stub, where SQL Server describes
            // it with the IMAGE type token.
            case SqlType.Image: return new WireType { Token = BigVarBinary, Length = -1 };
            case SqlType.Timestamp: return new WireType { Token = BigBinary, Length = 8, UserType = 80 };
            // SQL Server announces text, ntext, xml and sql_variant columns with their own TDS
            // types. This stub sends them all as nvarchar(max) text.
            default: // Text, NText, Xml, SqlVariant: nvarchar(max)
                return new WireType { Token = NVarChar, Length = -1 };
        }
    }

    private static byte TimeScale(byte Scale) => Scale == 0 || Scale > 7 ? (byte)7 : Scale;

    private static int TimeLength(byte Scale) => Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;

    /// <summary>COLMETADATA's part for a column: UserType, Flags, TYPE_INFO (the name follows).</summary>
    public void WriteColumn(TdsResponse W, ColumnInfo Column, bool Nullable)
    {
        W.Int(UserType);
        int Flags = Nullable ? 0x01 : 0;
        if (Column.IsIdentity)
        {
            Flags |= 0x10;
        }
        if (UserType != 80)
        {
            Flags |= 0x08; // updateable: unknown
        }
        W.UShort(Flags);
        if (NoLength)
        {
            W.Byte(FixedToken());
            return;
        }
        W.Byte(Token);
        switch (Token)
        {
            case DecimalN:
            case NumericN:
                W.Byte(Length);
                W.Byte(Precision);
                W.Byte(Scale);
                break;
            case DateN:
                break;
            case TimeN:
            case DateTime2N:
            case DateTimeOffsetN:
                W.Byte(Scale);
                break;
            case NVarChar:
                W.UShort(Plp ? 0xFFFF : Length);
                W.Bytes(Collation);
                break;
            case BigVarBinary:
            case BigBinary:
                W.UShort(Plp ? 0xFFFF : Length);
                break;
            default:
                W.Byte(Length);
                break;
        }
    }

    private byte FixedToken() => Token switch
    {
        IntN => Length == 1 ? (byte)0x30 : Length == 2 ? (byte)0x34 : Length == 4 ? (byte)0x38 : (byte)0x7F,
        BitN => 0x32,
        FltN => Length == 4 ? (byte)0x3B : (byte)0x3E,
        MoneyN => Length == 4 ? (byte)0x7A : (byte)0x3C,
        _ => Length == 4 ? (byte)0x3A : (byte)0x3D
    };

    /// <summary>An engine value in the CLR type this column is written from; throws when it can't be.</summary>
    public object Convert(object Value)
    {
        if (Value == null || Value is DBNull)
        {
            return null;
        }
        switch (Token)
        {
            case IntN:
                // A string such as '1.5' is parsed as a decimal and then truncated to 1 here. SQL
                // Server instead fails with a conversion error when it casts such a string to an
                // integer type.
                long Whole = ToLong(Value);
                long Max = Length == 1 ? byte.MaxValue : Length == 2 ? short.MaxValue : Length == 4 ? int.MaxValue : long.MaxValue;
                long Min = Length == 1 ? 0 : Length == 2 ? short.MinValue : Length == 4 ? int.MinValue : long.MinValue;
                if (Whole < Min || Whole > Max)
                {
                    throw new OverflowException("Arithmetic overflow error converting expression to data type "
                        + (Length == 1 ? "tinyint" : Length == 2 ? "smallint" : Length == 4 ? "int" : "bigint") + ".");
                }
                return Whole;
            case BitN: return ToBool(Value);
            case FltN: return ToDouble(Value);
            case DecimalN:
            case NumericN:
                decimal Number = Math.Round(ToDecimal(Value), Scale, MidpointRounding.AwayFromZero);
                // System.Decimal holds only about 28 to 29 significant digits, so numeric values
                // of up to 38 digits, which SQL Server carries, can't pass through this stub. When
                // a column allows more than 28 integer digits, no range check is made at all.
                if (Math.Abs(Number) >= (decimal)Math.Pow(10, Math.Min(28, Precision - Scale)) && Precision - Scale <= 28)
                {
                    throw new OverflowException("Arithmetic overflow error converting to data type numeric.");
                }
                return Number;
            // Money values get no range check here. A smallmoney value outside the int range is
            // cut down by the int cast when it is written, where SQL Server raises an arithmetic
            // overflow error.
            case MoneyN: return ToDecimal(Value);
            case DateTimN:
            case DateN:
            case DateTime2N:
                return ToDateTime(Value);
            case TimeN: return ToTime(Value);
            case DateTimeOffsetN:
                return Value is DateTimeOffset Offset ? Offset : new DateTimeOffset(DateTime.SpecifyKind(ToDateTime(Value), DateTimeKind.Utc));
            case Guid: return ToGuid(Value);
            case NVarChar: return ToText(Value);
            default: return ToBytes(Value);
        }
    }

    /// <summary>A value of a ROW token (Value already from Convert).</summary>
    public void WriteValue(TdsResponse W, object Value)
    {
        if (Value == null)
        {
            if (Token == NVarChar || Token == BigVarBinary || Token == BigBinary)
            {
                if (Plp)
                {
                    W.Long(-1);
                }
                else
                {
                    W.UShort(0xFFFF);
                }
            }
            else
            {
                W.Byte(0);
            }
            return;
        }
        Span<byte> B = stackalloc byte[17];
        switch (Token)
        {
            case IntN:
                BinaryPrimitives.WriteInt64LittleEndian(B, (long)Value);
                LengthByte(W, Length);
                W.Bytes(B.Slice(0, Length));
                break;
            case BitN:
                LengthByte(W, 1);
                W.Byte((bool)Value ? 1 : 0);
                break;
            case FltN:
                LengthByte(W, Length);
                if (Length == 4)
                {
                    BinaryPrimitives.WriteSingleLittleEndian(B, (float)(double)Value);
                }
                else
                {
                    BinaryPrimitives.WriteDoubleLittleEndian(B, (double)Value);
                }
                W.Bytes(B.Slice(0, Length));
                break;
            case DecimalN:
            case NumericN:
                decimal Number = (decimal)Value;
                W.Byte(Length);
                W.Byte(Number < 0 ? 0 : 1);
                BigInteger Units = Unscaled(Math.Abs(Number), Scale);
                B.Clear();
                Units.TryWriteBytes(B, out _, isUnsigned: true);
                W.Bytes(B.Slice(0, Length - 1));
                break;
            case MoneyN:
                long Cents = (long)Math.Round((decimal)Value * 10000m, MidpointRounding.AwayFromZero);
                LengthByte(W, Length);
                if (Length == 4)
                {
                    W.Int((int)Cents);
                }
                else
                {
                    W.Int((int)(Cents >> 32));
                    W.Int((int)Cents);
                }
                break;
            case DateTimN:
                WriteDateTime(W, (DateTime)Value);
                break;
            case DateN:
                W.Byte(3);
                WriteDate(W, (DateTime)Value);
                break;
            case TimeN:
                W.Byte(TimeLength(Scale));
                WriteTime(W, (TimeSpan)Value);
                break;
            case DateTime2N:
                DateTime Moment = (DateTime)Value;
                W.Byte(TimeLength(Scale) + 3);
                WriteTime(W, Moment.TimeOfDay);
                WriteDate(W, Moment);
                break;
            case DateTimeOffsetN:
                DateTimeOffset Offset = (DateTimeOffset)Value;
                W.Byte(TimeLength(Scale) + 5);
                WriteTime(W, Offset.UtcDateTime.TimeOfDay);
                WriteDate(W, Offset.UtcDateTime);
                W.UShort((short)Offset.Offset.TotalMinutes);
                break;
            case Guid:
                W.Byte(16);
                W.Bytes(((System.Guid)Value).ToByteArray());
                break;
            default:
                // A binary(n) column's value is written at its own length. SQL Server pads
                // binary(n) values with zero bytes up to n.
                byte[] Data = Value is string Text ? Encoding.Unicode.GetBytes(Text) : (byte[])Value;
                if (Plp)
                {
                    W.Long(Data.Length);
                    if (Data.Length > 0)
                    {
                        W.Int(Data.Length);
                        W.Bytes(Data);
                    }
                    W.Int(0);
                }
                else
                {
                    W.UShort(Data.Length);
                    W.Bytes(Data);
                }
                break;
        }
    }

    /// <summary>The integer that is Value times 10^Scale (Value already rounded to Scale).</summary>
    private static BigInteger Unscaled(decimal Value, int Scale)
    {
        int[] Bits = decimal.GetBits(Value);
        var Mantissa = new BigInteger((uint)Bits[0]) | new BigInteger((uint)Bits[1]) << 32 | new BigInteger((uint)Bits[2]) << 64;
        int Has = (Bits[3] >> 16) & 0xFF;
        return Has <= Scale ? Mantissa * BigInteger.Pow(10, Scale - Has) : Mantissa / BigInteger.Pow(10, Has - Scale);
    }

    private static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

    /// <summary>The length byte of a value of a nullable type; a fixed type's value has none.</summary>
    private void LengthByte(TdsResponse W, int Count)
    {
        if (!NoLength)
        {
            W.Byte(Count);
        }
    }

    private void WriteDateTime(TdsResponse W, DateTime Value)
    {
        LengthByte(W, Length);
        if (Length == 4)
        {
            int Minutes = (int)Math.Round(Value.TimeOfDay.TotalMinutes);
            int SmallDays = (int)(Value.Date - Base1900).TotalDays;
            if (Minutes == 1440)
            {
                SmallDays++;
                Minutes = 0;
            }
            W.UShort(SmallDays);
            W.UShort(Minutes);
            return;
        }
        var Sql = new System.Data.SqlTypes.SqlDateTime(Value); // days since 1900 and 1/300 s, rounded as SQL Server does
        W.Int(Sql.DayTicks);
        W.Int(Sql.TimeTicks);
    }

    private static void WriteDate(TdsResponse W, DateTime Value)
    {
        int Days = (int)(Value.Date.Ticks / TimeSpan.TicksPerDay);
        W.Byte(Days);
        W.Byte(Days >> 8);
        W.Byte(Days >> 16);
    }

    private void WriteTime(TdsResponse W, TimeSpan Value)
    {
        long Units = (Value.Ticks % TimeSpan.TicksPerDay) / (long)Math.Pow(10, 7 - Scale);
        Span<byte> B = stackalloc byte[8];
        BinaryPrimitives.WriteInt64LittleEndian(B, Units);
        W.Bytes(B.Slice(0, TimeLength(Scale)));
    }

    // ---- conversions of engine values ----

    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    private static long ToLong(object Value) => Value switch
    {
        bool Flag => Flag ? 1 : 0,
        string Text when long.TryParse(Text.Trim(), NumberStyles.Integer, Invariant, out long Parsed) => Parsed,
        string Text => (long)decimal.Parse(Text.Trim(), NumberStyles.Float, Invariant),
        double Real => checked((long)Math.Truncate(Real)),
        float Real => checked((long)Math.Truncate(Real)),
        decimal Exact => (long)Math.Truncate(Exact),
        byte[] Data => Data.Aggregate(0L, (Sum, Byte) => (Sum << 8) | Byte),
        _ => System.Convert.ToInt64(Value, Invariant)
    };

    private static bool ToBool(object Value) => Value switch
    {
        bool Flag => Flag,
        string Text when bool.TryParse(Text.Trim(), out bool Parsed) => Parsed,
        string Text => decimal.Parse(Text.Trim(), NumberStyles.Float, Invariant) != 0,
        _ => System.Convert.ToDecimal(Value, Invariant) != 0
    };

    private static double ToDouble(object Value) => Value switch
    {
        bool Flag => Flag ? 1 : 0,
        string Text => double.Parse(Text.Trim(), NumberStyles.Float, Invariant),
        _ => System.Convert.ToDouble(Value, Invariant)
    };

    private static decimal ToDecimal(object Value) => Value switch
    {
        bool Flag => Flag ? 1 : 0,
        string Text => decimal.Parse(Text.Trim(), NumberStyles.Float, Invariant),
        double Real => (decimal)Real,
        _ => System.Convert.ToDecimal(Value, Invariant)
    };

    private static DateTime ToDateTime(object Value) => Value switch
    {
        DateTime Moment => Moment,
        DateTimeOffset Offset => Offset.DateTime,
        TimeSpan Time => Base1900 + Time,
        string Text => DateTime.Parse(Text.Trim(), Invariant, DateTimeStyles.AllowWhiteSpaces),
        double Real => Base1900.AddDays(Real),
        _ => Base1900.AddDays(System.Convert.ToDouble(Value, Invariant))
    };

    private static TimeSpan ToTime(object Value) => Value switch
    {
        TimeSpan Time => Time,
        string Text when TimeSpan.TryParse(Text.Trim(), Invariant, out TimeSpan Parsed) => Parsed,
        _ => ToDateTime(Value).TimeOfDay
    };

    private static System.Guid ToGuid(object Value) => Value switch
    {
        System.Guid Id => Id,
        byte[] Data => new System.Guid(Data),
        _ => System.Guid.Parse(System.Convert.ToString(Value, Invariant).Trim())
    };

    private static string ToText(object Value) => Value switch
    {
        string Text => Text,
        bool Flag => Flag ? "1" : "0",
        DateTime Moment => Moment.ToString(Moment.TimeOfDay.Ticks % TimeSpan.TicksPerSecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", Invariant),
        System.Guid Id => Id.ToString().ToUpperInvariant(),
        byte[] Data => Encoding.Unicode.GetString(Data),
        _ => System.Convert.ToString(Value, Invariant)
    };

    private static byte[] ToBytes(object Value) => Value switch
    {
        byte[] Data => Data,
        string Text => Encoding.Unicode.GetBytes(Text),
        System.Guid Id => Id.ToByteArray(),
        bool Flag => new[] { (byte)(Flag ? 1 : 0) },
        _ => BigEndian(ToLong(Value))
    };

    /// <summary>
    /// Every number becomes 8 big-endian bytes here, whatever its type. SQL Server gives an int
    /// cast to varbinary as 4 bytes and a smallint as 2.
    /// </summary>
    private static byte[] BigEndian(long Value)
    {
        var Data = new byte[8];
        BinaryPrimitives.WriteInt64BigEndian(Data, Value);
        return Data;
    }

    // ---- RPC parameters: TYPE_INFO and value -> Parameter ----

    /// <summary>Reads a parameter's TYPE_INFO; gives the contract's description of its type.</summary>
    public static WireType ReadTypeInfo(TdsReader R, ColumnInfo Info)
    {
        var T = new WireType { Token = R.Byte() };
        switch (T.Token)
        {
            // fixed-length types: no length byte, the value has no length either
            case 0x30: T.Length = 1; Info.Type = SqlType.TinyInt; T.Token = IntN; return Fixed(T);
            case 0x32: T.Length = 1; Info.Type = SqlType.Bit; T.Token = BitN; return Fixed(T);
            case 0x34: T.Length = 2; Info.Type = SqlType.SmallInt; T.Token = IntN; return Fixed(T);
            case 0x38: T.Length = 4; Info.Type = SqlType.Int; T.Token = IntN; return Fixed(T);
            case 0x7F: T.Length = 8; Info.Type = SqlType.BigInt; T.Token = IntN; return Fixed(T);
            case 0x3B: T.Length = 4; Info.Type = SqlType.Real; T.Token = FltN; return Fixed(T);
            case 0x3E: T.Length = 8; Info.Type = SqlType.Float; T.Token = FltN; return Fixed(T);
            case 0x7A: T.Length = 4; Info.Type = SqlType.SmallMoney; T.Token = MoneyN; return Fixed(T);
            case 0x3C: T.Length = 8; Info.Type = SqlType.Money; T.Token = MoneyN; return Fixed(T);
            case 0x3A: T.Length = 4; Info.Type = SqlType.SmallDateTime; T.Token = DateTimN; return Fixed(T);
            case 0x3D: T.Length = 8; Info.Type = SqlType.DateTime; T.Token = DateTimN; return Fixed(T);
            case 0x1F: T.Length = 0; Info.Type = SqlType.NVarChar; return Fixed(T);
            case IntN:
                T.Length = R.Byte();
                Info.Type = T.Length == 1 ? SqlType.TinyInt : T.Length == 2 ? SqlType.SmallInt : T.Length == 4 ? SqlType.Int : SqlType.BigInt;
                break;
            case BitN: T.Length = R.Byte(); Info.Type = SqlType.Bit; break;
            case FltN: T.Length = R.Byte(); Info.Type = T.Length == 4 ? SqlType.Real : SqlType.Float; break;
            case MoneyN: T.Length = R.Byte(); Info.Type = T.Length == 4 ? SqlType.SmallMoney : SqlType.Money; break;
            case DateTimN: T.Length = R.Byte(); Info.Type = T.Length == 4 ? SqlType.SmallDateTime : SqlType.DateTime; break;
            case Guid: T.Length = R.Byte(); Info.Type = SqlType.UniqueIdentifier; break;
            case DecimalN:
            case NumericN:
            case 0x37:
            case 0x3F:
                T.Length = R.Byte();
                T.Precision = R.Byte();
                T.Scale = R.Byte();
                Info.Type = T.Token == NumericN || T.Token == 0x3F ? SqlType.Numeric : SqlType.Decimal;
                T.Token = DecimalN;
                break;
            case DateN: Info.Type = SqlType.Date; break;
            case TimeN: T.Scale = R.Byte(); Info.Type = SqlType.Time; break;
            case DateTime2N: T.Scale = R.Byte(); Info.Type = SqlType.DateTime2; break;
            case DateTimeOffsetN: T.Scale = R.Byte(); Info.Type = SqlType.DateTimeOffset; break;
            case BigVarBinary:
            case BigBinary:
                int Size = R.UShort();
                T.Length = Size == 0xFFFF ? -1 : Size;
                Info.Type = T.Token == BigBinary ? SqlType.Binary : SqlType.VarBinary;
                break;
            case BigVarChar:
            case BigChar:
            case NVarChar:
            case NChar:
                int Max = R.UShort();
                T.Length = Max == 0xFFFF ? -1 : Max;
                bool Wide = T.Token == NVarChar || T.Token == NChar;
                T.TextEncoding = Wide ? Encoding.Unicode : ReadCollation(R);
                if (Wide)
                {
                    ReadCollation(R);
                }
                Info.Type = T.Token switch { BigVarChar => SqlType.VarChar, BigChar => SqlType.Char, NChar => SqlType.NChar, _ => SqlType.NVarChar };
                Info.Length = T.Plp ? -1 : Wide ? Max / 2 : Max;
                break;
            case Text:
            case NText:
            case Image:
                T.Length = R.Int();
                T.LongLength = true;
                T.TextEncoding = T.Token == Text ? ReadCollation(R) : Encoding.Unicode;
                if (T.Token == NText)
                {
                    ReadCollation(R);
                }
                Info.Type = T.Token == Text ? SqlType.Text : T.Token == NText ? SqlType.NText : SqlType.Image;
                break;
            case Xml:
                // A typed xml parameter's schema names are read and dropped. SQL Server validates
                // such a value against its schema collection; this stub does not.
                if (R.Byte() != 0)
                {
                    R.BVarChar();
                    R.BVarChar();
                    R.UsVarChar();
                }
                T.Length = -1;
                Info.Type = SqlType.Xml;
                break;
            default:
                // SQL Server accepts more parameter types than this stub, such as sql_variant and
                // table-valued parameters. Here any type token not listed above throws.
                throw new NotSupportedException("The stand-in does not take parameters of TDS type 0x" + T.Token.ToString("X2") + ".");
        }
        if (Info.Type == SqlType.VarBinary || Info.Type == SqlType.Binary)
        {
            Info.Length = T.Length;
        }
        Info.Precision = T.Precision;
        Info.Scale = T.Scale;
        return T;
    }

    private static WireType Fixed(WireType T)
    {
        T.NoLength = true;
        return T;
    }

    private static Encoding ReadCollation(TdsReader R)
    {
        uint Info = R.UInt();
        R.Byte();
        if ((Info & 0x04000000) != 0)
        {
            return Encoding.UTF8;
        }
        // Apart from the UTF-8 flag bit tested above, every collation is read as code page 1252.
        // SQL Server derives the code page from the collation itself.
        return Encoding.GetEncoding(1252);
    }

    /// <summary>Reads a parameter's value in this type as a CLR value (null for NULL).</summary>
    public object ReadValue(TdsReader R)
    {
        if (Token == 0x1F)
        {
            return null;
        }
        int Count;
        if (NoLength)
        {
            Count = Length;
        }
        else if (Plp)
        {
            return ReadPlp(R);
        }
        else if (LongLength)
        {
            Count = R.Int();
            if (Count < 0)
            {
                return null;
            }
            return Decode(R.Bytes(Count));
        }
        else if (Token == BigVarBinary || Token == BigBinary || Token == BigVarChar || Token == BigChar || Token == NVarChar || Token == NChar)
        {
            Count = R.UShort();
            if (Count == 0xFFFF)
            {
                return null;
            }
            return Decode(R.Bytes(Count));
        }
        else
        {
            Count = R.Byte();
            if (Count == 0)
            {
                return null;
            }
        }
        return Decode(R.Bytes(Count));
    }

    private object ReadPlp(TdsReader R)
    {
        ulong Total = R.ULong();
        if (Total == ulong.MaxValue)
        {
            return null;
        }
        var Data = new MemoryStream();
        while (true)
        {
            int Chunk = R.Int();
            if (Chunk == 0)
            {
                break;
            }
            Data.Write(R.Bytes(Chunk));
        }
        return Decode(Data.ToArray());
    }

    private object Decode(ReadOnlySpan<byte> Data)
    {
        switch (Token)
        {
            case IntN:
                return Data.Length switch
                {
                    1 => (object)Data[0],
                    2 => BinaryPrimitives.ReadInt16LittleEndian(Data),
                    4 => BinaryPrimitives.ReadInt32LittleEndian(Data),
                    _ => BinaryPrimitives.ReadInt64LittleEndian(Data)
                };
            case BitN: return Data[0] != 0;
            case FltN: return Data.Length == 4 ? (object)BinaryPrimitives.ReadSingleLittleEndian(Data) : BinaryPrimitives.ReadDoubleLittleEndian(Data);
            case MoneyN:
                long Cents = Data.Length == 4 ? BinaryPrimitives.ReadInt32LittleEndian(Data)
                    : ((long)BinaryPrimitives.ReadInt32LittleEndian(Data) << 32) | BinaryPrimitives.ReadUInt32LittleEndian(Data.Slice(4));
                return Cents / 10000m;
            case DecimalN:
                var Units = new BigInteger(Data.Slice(1), isUnsigned: true);
                if (Units.GetByteCount(true) <= 12 && Scale <= 28)
                {
                    Span<byte> Bits = stackalloc byte[12];
                    Bits.Clear();
                    Units.TryWriteBytes(Bits, out _, isUnsigned: true);
                    return new decimal(BinaryPrimitives.ReadInt32LittleEndian(Bits), BinaryPrimitives.ReadInt32LittleEndian(Bits.Slice(4)),
                        BinaryPrimitives.ReadInt32LittleEndian(Bits.Slice(8)), Data[0] == 0, Scale);
                }
                decimal Large = (decimal)(Units / BigInteger.Pow(10, Scale));
                return Data[0] == 0 ? -Large : Large;
            case DateTimN:
                if (Data.Length == 4)
                {
                    return Base1900.AddDays(BinaryPrimitives.ReadUInt16LittleEndian(Data)).AddMinutes(BinaryPrimitives.ReadUInt16LittleEndian(Data.Slice(2)));
                }
                return new System.Data.SqlTypes.SqlDateTime(BinaryPrimitives.ReadInt32LittleEndian(Data),
                    BinaryPrimitives.ReadInt32LittleEndian(Data.Slice(4))).Value;
            case DateN: return ReadDate(Data);
            case TimeN: return ReadTime(Data);
            case DateTime2N: return ReadDate(Data.Slice(Data.Length - 3)) + ReadTime(Data.Slice(0, Data.Length - 3));
            case DateTimeOffsetN:
                short Minutes = BinaryPrimitives.ReadInt16LittleEndian(Data.Slice(Data.Length - 2));
                DateTime Utc = ReadDate(Data.Slice(Data.Length - 5, 3)) + ReadTime(Data.Slice(0, Data.Length - 5));
                return new DateTimeOffset(Utc.AddMinutes(Minutes), TimeSpan.FromMinutes(Minutes));
            case Guid: return new System.Guid(Data);
            case BigVarBinary:
            case BigBinary:
            case Image:
                return Data.ToArray();
            default:
                string Text = TextEncoding.GetString(Data);
                return Text.Length > 0 && Text[0] == '\uFEFF' ? Text.Substring(1) : Text;
        }
    }

    private static DateTime ReadDate(ReadOnlySpan<byte> Data) =>
        new DateTime((Data[0] | Data[1] << 8 | Data[2] << 16) * TimeSpan.TicksPerDay);

    private TimeSpan ReadTime(ReadOnlySpan<byte> Data)
    {
        long Units = 0;
        for (int I = Data.Length - 1; I >= 0; I--)
        {
            Units = (Units << 8) | Data[I];
        }
        return new TimeSpan(Units * (long)Math.Pow(10, 7 - Scale));
    }
}
