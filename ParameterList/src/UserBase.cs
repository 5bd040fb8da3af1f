using System.Text.Json.Serialization;
/// <summary>
/// Ids start at -1. Language, Zone, Country, Currency and Calendar are marked LoadIgnore and
/// JsonIgnore, so Load, Copy and JSON output skip them and code must set them.
/// </summary>
public class UserBase : Disposable
{

    /// <summary>
    /// รหัส ข้อมูล ผู้ใช้งาน
    /// </summary>
    public long UserId { get; set; } = -1;

    /// <summary>
    /// ชื่อ ผู้ใช้งาน
    /// </summary>
    public string? UserName { get; set; }

    /// <summary>
    /// รหัส ข้อมูล ผู้ใช้งาน แม่ข่าย
    /// </summary>
    public long ParentId { get; set; } = -1;

    /// <summary>
    /// ชื่อ ผู้ใช้งาน แม่ข่าย
    /// </summary>
    public string? ParentName { get; set; }

    /// <summary>
    /// ภาษาของ ผู้ใช้งาน
    /// </summary>
    [JsonIgnore]
    [LoadIgnore]
    public Language? Language { get; set; }

    /// <summary>
    /// เขตของ ผู้ใช้งาน
    /// </summary>
    [JsonIgnore]
    [LoadIgnore]
    public Zone? Zone { get; set; }

    /// <summary>
    /// ประเทศ ของ ผู้ใช้งาน
    /// </summary>
    [JsonIgnore]
    [LoadIgnore]
    public Country? Country { get; set; }

    /// <summary>
    /// สกุลเงิน ของ ผู้ใช้งาน
    /// </summary>
    [JsonIgnore]
    [LoadIgnore]
    public Currency? Currency { get; set; }

    /// <summary>
    /// ระบบปฏิทิน ของ ประเทศ
    /// </summary>
    [JsonIgnore]
    [LoadIgnore]
    public CalendarType Calendar { get; set; }

    /// <summary>
    /// ระบบปฏิทิน ของ ผู้ใช้งาน
    /// </summary>
    public int? UserCalendar { get; set; } = null;

    /// <summary>
    /// Business
    /// </summary>
    protected int _BusinessId = Framework.UserBusiness;

    /// <summary>
    /// Its default is read from Framework.UserBusiness when the object is created, not on each
    /// read.
    /// </summary>
    public virtual int BusinessId
    {
        get
        {
            return _BusinessId;
        }
        set
        {
            _BusinessId = value;
        }
    }

    /// <summary>
    /// Returns a new format on every call and ignores RunOption. Subclasses override this to choose
    /// one per option.
    /// </summary>
    public virtual NumberFormat NumberFormat(BaseOption RunOption)
    {
        return new NumberFormat("Default", "", ".", ",");
    }

}
