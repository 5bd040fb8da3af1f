/// <summary>
/// Carries the command base path and the page for one run.
/// </summary>
public class BaseOption: Disposable
{

    /// <summary>
    /// Path ที่ใช้อ้างอิงถึง Command
    /// </summary>
    public string BasePath { get; set; }

    /// <summary>
    /// หน้าที่กำลังประมวลผล
    /// </summary>
    public AdvPage Page { get; set; }

}
