/*
 * Maps dates, hours, months, years and numeric indexes to colours from fixed palettes, and derives
 * lighter or darker shades from them. Five private palettes are built from hex strings through
 * FromHtml when the class is first used, and Initial registers them under names in List. The date
 * and index getters choose a palette entry, and Change shifts its brightness by a percentage.
 * FromHtml and ToHtml convert between colours and HTML colour strings, returning empty values
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

public static class Colors {

    /// <summary>
    /// Palette registry keyed by name with case-insensitive comparison, so "week" and "Week" are
    /// the same key.
    /// </summary>
    public static readonly Dictionary<string, Color[]> List = new Dictionary<string, Color[]>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Registers each built-in palette. The static array initializers run before this body, so the
    /// arrays are already filled. Because Add skips existing keys, calling this more than once does
    /// not throw.
    /// </summary>
    public static void Initial() {
        Add("Week", WeekColor);
        Add("Year", YearColor);
        Add("Hour", HourColor);
        Add("Month", MonthColor);
        Add("Index", IndexColor);
    }
    /// <summary>
    /// The first registration for a name wins. A later Add with the same name, in any letter case,
    /// is silently ignored and does not replace it.
    /// </summary>
    public static void Add(string Name, Color[] ListColor) {
        if (!List.ContainsKey(Name)) {
            List.Add(Name, ListColor);
        }
    }
    #region Operators

    /// <summary>
    /// Present is a percentage. Negative values darken by scaling each channel by (1 +
    /// Present/100): R=100 at -30 gives 70. Positive values move each channel toward 255 by that
    /// fraction: R=100 at 50 gives 155*0.5+100 = 177.5, which truncates to 177. Alpha is kept
    /// unchanged.
    /// </summary>
    public static Color Change(Color color, float Present) {
        Present = Present / 100;
        float a = color.R;
        float b = color.G;
        float c = color.B;
        // Below -100 the factor turns negative, and the clamps below floor each channel at 0,
        // giving black.
        if (Present < 0) {
            Present = 1 + Present;
            a *= Present;
            if (a < 0) {
                a = 0;
            }
            b *= Present;
            if (b < 0) {
                b = 0;
            }
            c *= Present;

            if (c < 0) {
                c = 0;
            }
        } else {
            // Above 100 the blend overshoots 255, and the clamps cap it, giving white.
            a = ((255 - a) * Present) + a;
            if (a > 255) {
                a = 255;
            }
            b = ((255 - b) * Present) + b;
            if (b > 255) {
                b = 255;
            }
            c = ((255 - c) * Present) + c;
            if (c > 255) {
                c = 255;
            }
        }
        // The int casts truncate toward zero rather than rounding.
        return Color.FromArgb(color.A, (int)a, (int)b, (int)c);
    }
    #endregion
    #region  Html
    public static string ToHtml(Color Base) {
        // Only the Empty value itself maps to an empty string. A colour built with all channels
        // zero is a different value and still gets converted.
        if (Base != Color.Empty) {
            return ColorTranslator.ToHtml(Base);
        }

        return string.Empty;
    }

    /// <summary>
    /// Null or empty input, and any string ColorTranslator cannot parse, both yield Color.Empty, so
    /// callers must check for Empty instead of catching an exception.
    /// </summary>
    public static Color FromHtml(string Base) {
        try {
            if (!string.IsNullOrEmpty(Base)) {
                return ColorTranslator.FromHtml(Base);
            }

            return Color.Empty;
        } catch (Exception) {
            return Color.Empty;
        }
    }
    #endregion

    #region Color Forcast
    /// <summary>
    /// The palette slot comes from Index % 10, rounded by Convert.ToInt32, which rounds half to
    /// even. The shade percentage works out to 90 - Index. For example, Index 23 gives
    /// IndexColor[3] lightened by 67%, and Index 95 gives IndexColor[5] darkened by 5%. A remainder
    /// such as 9.6 rounds to 10, and the outer % 10 folds it back to slot 0.
    /// </summary>
    public static Color GetPersent(decimal Index) {
        return Change(IndexColor[Convert.ToInt32(Index % 10) % 10], (Convert.ToInt32(new decimal(90) - (Index / new decimal(10)) * new decimal(10))));
    }

    /// <summary>
    /// The index wraps every 24, so 25 picks the same colour as 1.
    /// </summary>
    public static Color GetIndex(int Index) {
        return HourColor[Index % 24];
    }

    /// <summary>
    /// Month is always 1 to 12, so no range check is needed here, unlike the int overload.
    /// </summary>
    public static Color GetMonth(DateTime Base) {
        return MonthColor[Base.Month - 1];
    }

    public static Color GetMonth(int Base) {
        if (Base >= 1 && Base <= 12) {
            return MonthColor[Base - 1];
        } else {
            // Out-of-range months, like the other int getters, fall back to one fixed colour
            // instead of throwing.
            return FromHtml("#103556");
        }
    }

    /// <summary>
    /// Only years 2000 through 2020 map to the palette, using indexes 0 to 20. Entries past index
    /// 20 are not reached by this method.
    /// </summary>
    public static Color GetYear(DateTime Base) {
        if (Base.Year >= 2000 && Base.Year <= 2020) {
            return YearColor[Base.Year - 2000];
        } else {
            return FromHtml("#103556");
        }
    }

    public static Color GetYear(int Base) {
        if (Base >= 2000 && Base <= 2020) {
            return YearColor[Base - 2000];
        } else {
            return FromHtml("#103556");
        }
    }

    public static Color GetDay(DateTime Base) {
        // The day-of-month picks WeekColor[Day % 7], and the lightening drops 15 points per
        // completed week by integer division. Day 1 gives slot 1 at 70%, day 14 gives slot 0 at
        // 40%, and day 31 gives slot 3 at 10%. The result is therefore always a lightened shade.
        return Change(WeekColor[Base.Day % 7], 70 - ((Base.Day / 7) * 15));
    }

    public static Color GetWeek(DateTime Base) {
        // DayOfWeek numbers Sunday as 0, so Sunday takes the first entry.
        return WeekColor[(int)Base.DayOfWeek];
    }

    /// <summary>
    /// This overload is one-based, so Base 1 selects the same entry that GetWeek(DateTime) returns
    /// for Sunday.
    /// </summary>
    public static Color GetWeek(int Base) {
        if (Base >= 1 && Base <= 7) {
            return WeekColor[Base - 1];
        } else {
            return FromHtml("#103556");
        }
    }

    public static Color GetHour(DateTime Base) {
        // Hour is always 0 to 23, matching the 24 HourColor entries.
        return HourColor[Base.Hour];
    }

    #endregion
    #region Public Variable

    /// <summary>
    /// Returns the HourColor array as the default palette.
    /// </summary>
    internal static Color[] Defualt() {
        return HourColor;
    }

    /// <summary>
    /// Seven entries, one per DayOfWeek value.
    /// </summary>
    private static readonly Color[] WeekColor = new Color[] { FromHtml("#f41738"),
                                                                    FromHtml("#f6822d"),
                                                                    FromHtml("#9f3bb7"),
                                                                    FromHtml("#a1ab31"),
                                                                    FromHtml("#147c1d"),
                                                                    FromHtml("#3578c9"),
                                                                    FromHtml("#6b0534")};

    /// <summary>
    /// Twenty-four entries, indexed by year minus 2000.
    /// </summary>
    private static readonly Color[] YearColor = new Color[] { FromHtml("#9bb7d4"),
                                                                FromHtml("#c74375"),
                                                                FromHtml("#bf1932"),
                                                                FromHtml("#7Bc4c4"),
                                                                FromHtml("#e2583e"),
                                                                FromHtml("#53b0ae"),
                                                                FromHtml("#decdbe"),
                                                                FromHtml("#9b1b30"),
                                                                FromHtml("#5b5b9f"),
                                                                FromHtml("#f0c05a"),
                                                                FromHtml("#45b5aa"),
                                                                FromHtml("#d94f70"),
                                                                FromHtml("#dd4124"),
                                                                FromHtml("#009473"),
                                                                FromHtml("#b163a3"),
                                                                FromHtml("#955251"),
                                                                FromHtml("#92a8d1"),
                                                                FromHtml("#88b04b"),
                                                                FromHtml("#5f4b8b"),
                                                                FromHtml("#ff6f61"),
                                                                FromHtml("#0f4c81"),
                                                                FromHtml("#930b16"),
                                                                FromHtml("#103556"),
                                                                FromHtml("#70060f")};

    /// <summary>
    /// Twenty-four entries, one per hour of the day.
    /// </summary>
    private static readonly Color[] HourColor = new Color[] { FromHtml("#ea4e1b"),
                                                                FromHtml("#f29200"),
                                                                FromHtml("#f9b234"),
                                                                FromHtml("#fdea11"),
                                                                FromHtml("#dfdc01"),
                                                                FromHtml("#94c11e"),
                                                                FromHtml("#3baa34"),
                                                                FromHtml("#018d36"),
                                                                FromHtml("#006634"),
                                                                FromHtml("#2fad66"),
                                                                FromHtml("#00a19b"),
                                                                FromHtml("#36a9e0"),
                                                                FromHtml("#1d71b9"),
                                                                FromHtml("#2d2d83"),
                                                                FromHtml("#28235d"),
                                                                FromHtml("#672483"),
                                                                FromHtml("#951b80"),
                                                                FromHtml("#a4195c"),
                                                                FromHtml("#d70b52"),
                                                                FromHtml("#e71d73"),
                                                                FromHtml("#ed205b"),
                                                                FromHtml("#e40613"),
                                                                FromHtml("#be1623"),
                                                                FromHtml("#e6342a")};

    /// <summary>
    /// Twelve entries, indexed by month minus one.
    /// </summary>
    private static readonly Color[] MonthColor = new Color[] { FromHtml("#f37857"),
                                                                FromHtml("#bf7fb3"),
                                                                FromHtml("#74a7c6"),
                                                                FromHtml("#6bc391"),
                                                                FromHtml("#d6d6d8"),
                                                                FromHtml("#ee3f78"),
                                                                FromHtml("#76b143"),
                                                                FromHtml("#488ccb"),
                                                                FromHtml("#2ea8b7"),
                                                                FromHtml("#2cbfc7"),
                                                                FromHtml("#f47757"),
                                                                FromHtml("#bc7cb0")};

    /// <summary>
    /// Ten entries, one per remainder of Index % 10 in GetPersent.
    /// </summary>
    private static readonly Color[] IndexColor = new Color[] { FromHtml("#9a0000"),
                                                                FromHtml("#994d01"),
                                                                FromHtml("#4e9900"),
                                                                FromHtml("#00984d"),
                                                                FromHtml("#017f7e"),
                                                                FromHtml("#004e99"),
                                                                FromHtml("#010066"),
                                                                FromHtml("#410080"),
                                                                FromHtml("#660066"),
                                                                FromHtml("#660032")};

    #endregion
}
