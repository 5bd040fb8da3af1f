using System.Text;

namespace SmartPlatform
{
  /// <summary>
  /// کد فرا کد
  /// </summary>
  public class UltraCode
  {
    /// <summary>
    /// نوع کد فرامتن
    /// </summary>
    public UltraType UltraType { get; set; }

    /// <summary>
    /// آغاز کد
    /// </summary>
    public string Starter { get; set; }

    /// <summary>
    /// پایان کد
    /// </summary>
    public string Ended { get; set; }

    /// <summary>
    /// تجزیه کننده کد
    /// </summary>
    BaseOnParser OnParser { get; set; }

    /// <summary>
    /// رویداد عملیاتی
    /// </summary>
    BaseOnUltra Action { get; set; }

    /// <summary>
    /// یادداشت های کد فرا متن
    /// </summary>
    public StringBuilder Notes { get; set; }

    /// <summary>
    /// سازنده پیش فرض کلاس
    /// </summary>
    /// <param name="UltraType">نوع فرا کد</param>
    /// <param name="Starter">شروع کد فرا متن</param>
    /// <param name="Ended">پایان کد فرا متن</param>
    /// <param name="OnParser">رویداد تجزیه کننده کد</param>
    /// <param name="Action">رویداد عملیاتی</param>
    public UltraCode(UltraType UltraType, string Starter, string Ended, BaseOnParser OnParser, BaseOnUltra Action)
    {
      // Starter and Ended mark where the code begins and ends in template text. OnParser and
      // Action are private and fixed at construction, and no member shown here invokes them.
      this.UltraType = UltraType;
      this.Starter = Starter;
      this.Ended = Ended;
      this.OnParser = OnParser;
      this.Action = Action;
    }
  }
}
