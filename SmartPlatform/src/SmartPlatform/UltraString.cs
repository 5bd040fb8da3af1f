using System;

namespace SmartPlatform
{
  /// <summary>
  /// متن فرا کد
  /// </summary>
  public class UltraString : Disposable
  {
    /// <summary>
    /// مقدار رشته
    /// </summary>
    string Value { get; set; }

    /// <summary>
    /// آیتم فرا کد
    /// </summary>
    public UltraItem UltraItem { get; set; }

    /// <summary>
    /// سازنده پیش فرض کلاس
    /// </summary>
    /// <param name="Value">رشته کدهای فرامتنی</param>
    public UltraString(string Value)
    {
      // A null value is accepted here, but ToString, Replace and Contains will throw until a value
      // is set.
      this.Value = Value;
    }

    /// <summary>
    /// سازنده پیش فرض کلاس
    /// </summary>
    /// <param name="Value">رشته کدهای فرامتنی</param>
    public UltraString(ActionResult Value)
    {
      this.Value = Value.ToString();
    }

    /// <summary>
    /// سازنده پیش فرض کلاس
    /// </summary>
    /// <param name="Base">کلاس پایه</param>
    public UltraString(UltraString Base)
    {
      // A null base leaves both Value and UltraItem unset.
      if (Base != null)
      {
        // Strings are immutable, so the copy can later be replaced without affecting the base.
        // UltraItem, however, is shared by reference.
        this.Value = Base.Value;
        this.UltraItem = Base.UltraItem;
      }
    }

    /// <summary>
    /// بازنمایی متنی کلاس
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return Value.ToString();
    }

    /// <summary>
    /// جایگزینی مقادیر درون متن
    /// </summary>
    /// <param name="Old">مقدار جستجو</param>
    /// <param name="New">مقدار جایگزین</param>
    public void Replace(string Old, string New)
    {
      // Replace changes this instance in place, unlike string.Replace, which returns a new string.
      Value = Value.Replace(Old, New);
    }

    /// <summary>
    /// آیا متن حاوی رشته مورد نظر هست؟
    /// </summary>
    /// <param name="Item">رشته مطابقت</param>
    /// <returns></returns>
    public bool Contains(string Item)
    {
      return Value.Contains(Item);
    }

    /// <summary>
    /// آیا متن حاوی رشته مورد نظر هست؟
    /// </summary>
    /// <param name="Item">رشته مطابقت</param>
    /// <returns></returns>
    public bool Contains(char Item)
    {
      return Value.Contains(Item);
    }

    /// <summary>
    /// آیا متن خالی یا فقط فاصله است؟
    /// </summary>
    public bool IsNullOrWhiteSpace()
    {
      // This is the only member that tolerates a null Value.
      return string.IsNullOrWhiteSpace(Value);
    }

    /// <summary>
    /// بررسی شروع یک رشته با رشته مشخص شده
    /// </summary>
    /// <param name="v">رشته مورد بررسی</param>
    /// <returns></returns>
    public bool StartsWith(string v)
    {
      // This is a culture-sensitive comparison, because string.StartsWith(string) uses the current
      // culture.
      return Value.StartsWith(v);
    }
  }
}
