/// <summary>
/// Class สำหรับอธิบายคุณสมบัติของ Application เช่นรูปแบบตัวเลข การแสดงผล
/// </summary>
public static class ApplicationBase
{

    /// <summary>
    /// Default number format for the whole process, shared by every caller because the class is
    /// static.
    /// </summary>
    public static NumberFormat NumberFormat { get; set; } = new NumberFormat("Default", "", ".", ",");

    /// <summary>
    /// The page size defaults to 20 rows. The setter stores any value, with no range check.
    /// </summary>
    private static int _MaxRowCount = 20;

    /// <summary>
    /// กำหนดจำนวนรายการของข้อมูลที่แสดงผลต่อ 1 หน้า (Page Size)
    /// </summary>
    public static int MaxRowCount
    {
        get
        {
            return _MaxRowCount;
        }
        set
        {
            _MaxRowCount = value;
        }
    }

    /// <summary>
    /// The limit on rows shown defaults to 1000.
    /// </summary>
    private static int _MaxDataCount = 1000;

    /// <summary>
    /// ขนาดสูงสุดของข้อมูลที่แสดงผล
    /// </summary>
    public static int MaxDataCount
    {
        get
        {
            return _MaxDataCount;
        }
        set
        {
            _MaxDataCount = value;
        }
    }

    public static string AppHost { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to the root path "/".
    /// </summary>
    public static string AppVirtualHost { get; set; } = "/";

}
