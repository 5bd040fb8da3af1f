using System.Data;

namespace SmartPlatform
{
  /// <summary>
  /// کلاس فرا کد
  /// </summary>
  public class Ultra : Disposable
  {
    /// <summary>
    /// نام کد کاربردی
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// کد کاربردی مادر
    /// </summary>
    public AdvObjectItem BaseItem { get; set; }

    /// <summary>
    /// آیتم های فرا کد
    /// </summary>
    public UltraItems Items { get; set; }

    /// <summary>
    /// داده های فرا کد
    /// </summary>
    public AdvData Data { get; set; }

    /// <summary>
    /// مدیریت تنطیمات برگه سازی فرا کد
    /// </summary>
    public UltraPaging Paging { get; set; }

    /// <summary>
    /// کدهای فرا متنی
    /// </summary>
    public string _Html { get; set; }

    /// <summary>
    /// بخش اصلی نتیجه
    /// </summary>
    public UltraString Section { get; set; }

    /// <summary>
    /// بخش قبل از بدنه
    /// </summary>
    public UltraString BeforeRow { get; set; }

    /// <summary>
    /// بخش بعد از بدنه
    /// </summary>
    public UltraString AfterRow { get; set; }

    /// <summary>
    /// بدنه دوم نتیجه
    /// </summary>
    public UltraString TopRow { get; set; }

    // بدنه اول نتیجه
    public UltraString BottomRow { get; set; }

    /// <summary>
    /// بدنه دوم ستون
    /// </summary>
    public UltraString TopCol { get; set; }

    /// <summary>
    /// بدنه اول ستون
    /// </summary>
    public UltraString BottomCol { get; set; }

    /// <summary>
    /// متن زمانی که رکورد یافت نشود.
    /// </summary>
    public UltraString NoSection { get; set; }
    /// <summary>
    /// Both default to the user's own program. Only the items constructor changes ProgramId, and
    /// only when the object's QuerySource is greater than that default.
    /// </summary>
    public int QuerySource { get; set; } = Code.UserProgram;
    public int ProgramId { get; set; } = Code.UserProgram;
    public BaseOnDetail OnDetail { get; set; } = (BaseOnDetail)UltraCompiler.OnBaseDetail;

    /// <summary>
    /// حالت کوچک سازی نتیجه
    /// </summary>
    public bool ResultMinify { get; set; }

    /// <summary>
    /// تعداد ستون ها
    /// </summary>
    public int ColCount { get; set; }

    /// <summary>
    /// تعداد سطر ها
    /// </summary>
    public int RowCount { get; set; }

    /// <summary>
    /// رویداد قبل از کامپایل نتیجه
    /// </summary>
    public UltraEvent OnBeforeCompile { get; set; }

    /// <summary>
    /// رویداد پس از کامپایل نتیجه
    /// </summary>
    public UltraEvent OnAfterCompile { get; set; }

    /// <summary>
    /// رویداد زمانی که رکورد پیدا نمی شود
    /// </summary>
    public BaseOnSection OnNoSection { get; set; }

    /// <summary>
    /// رویداد ترسیم یک سطر
    /// </summary>
    public BaseOnData OnDrawRow { get; set; }

    /// <summary>
    /// رویداد قبل از ترسیم سطر
    /// </summary>
    public UltraEvent OnBeforeRow { get; set; }

    /// <summary>
    /// رویداد پس از ترسیم سطر
    /// </summary>
    public UltraEvent OnAfterRow { get; set; }

    /// <summary>
    /// سازنده پیش فرض کلاس
    /// </summary>
    /// <param name="Html">کدهای الگو</param>
    /// <param name="Object">جزئیات بخش</param>
    /// <param name="ColCount">تعداد ستون های قابل نمایش در یک سطر</param>
    /// <param name="RowCount">تعدادی سطر قابل نمایش</param>
    /// <param name="PagingCount">تعداد رکورد در هر صفحه</param>
    /// <param name="MaxDataCount">تعداد ماکزیمم رکورد</param>
    public Ultra(string Html, AdvObject Object = null, int ColCount = 1, int RowCount = 1, int PagingCount = 0, int MaxDataCount = 0)
    {
      if (Object != null)
      {
        // The object's paging instance is shared, not copied. A nonzero PagingCount turns paging
        // on in that shared instance, but the count itself is ignored.
        Paging = Object.Paging;
        if (PagingCount != 0)
          Paging.IsPaging = true;
      }
      else
      {
        bool IsPaging = false;
        if (PagingCount != 0)
          IsPaging = true;
        // Without an object, paging is on exactly when PagingCount is nonzero. For example, 20
        // gives pages of 20 records capped at MaxDataCount.
        Paging = new UltraPaging(IsPaging, PagingCount, "", "", "", MaxDataCount);
      }

      this._Html = Html;
      this.ColCount = ColCount;
      this.RowCount = RowCount;
    }

    /// <summary>
    /// سازنده پیش فرض کلاس
    /// </summary>
    /// <param name="Items">مدیریت جزئیات فرا کد</param>
    /// <param name="Object">جزئیات بخش</param>
    /// <param name="ColCount">تعداد ستون های قابل نمایش در یک سطر</param>
    /// <param name="RowCount">تعدادی سطر قابل نمایش</param>
    /// <param name="PagingCount">تعداد رکورد در هر صفحه</param>
    /// <param name="MaxDataCount">تعداد ماکزیمم رکورد</param>
    public Ultra(UltraItems Items, AdvObject Object, int ColCount, int RowCount, int PagingCount, int MaxDataCount)
    {
      if (Object != null)
      {
        // Here PagingCount and MaxDataCount are ignored whenever an object is given.
        Paging = Object.Paging;
        if (Object.QuerySource > Code.UserProgram)
          ProgramId = Object.QuerySource;
      }
      else
      {
        bool IsPaging = false;
        if (PagingCount != 0)
          IsPaging = true;
        Paging = new UltraPaging(IsPaging, PagingCount, "", "", "", MaxDataCount);
      }

      if (Items != null)
      {
        this.Items = Items;
        // The template comes from the items. When Items is null, _Html stays null.
        _Html = Items.UltraCode;
      }

      // When an object is given, its column and row counts override the arguments.
      this.ColCount = (Object != null) ? Object.ColCount : ColCount;
      this.RowCount = (Object != null) ? Object.RowCount : RowCount;
    }

    /// <summary>
    /// سازنده پیش فرض کلاس
    /// </summary>
    /// <param name="Base">کلاس پایه</param>
    public Ultra(Ultra Base)
    {
      if (Base != null)
      {
        // Items, the handlers and BaseItem are shared with the base, while paging and every
        // template part are copied. Edits to the copy's templates therefore leave the base
        // untouched.
        if (Base.Items != null)
          Items = Base.Items;
        _Html = Base._Html;
        ColCount = Base.ColCount;
        RowCount = Base.RowCount;
        // This copy is made so that paging state changed during one render does not leak into the
        // base.
        Paging = new UltraPaging(Base.Paging);
        BaseItem = Base.BaseItem;
        // ProgramId is copied along with QuerySource.
        ProgramId = Base.ProgramId;
        QuerySource = Base.QuerySource;
        OnDetail = Base.OnDetail;
        OnNoSection = Base.OnNoSection;
        if (Base.OnBeforeCompile != null)
          OnBeforeCompile = Base.OnBeforeCompile;
        if (Base.OnAfterCompile != null)
          OnAfterCompile = Base.OnAfterCompile;
        if (Base.OnBeforeRow != null)
          OnBeforeRow = Base.OnBeforeRow;
        if (Base.OnAfterRow != null)
          OnAfterRow = Base.OnAfterRow;
        if (Base.Section != null)
          Section = new UltraString(Base.Section);
        if (Base.BeforeRow != null)
          BeforeRow = new UltraString(Base.BeforeRow);
        if (Base.AfterRow != null)
          AfterRow = new UltraString(Base.AfterRow);
        if (Base.TopRow != null)
          TopRow = new UltraString(Base.TopRow);
        if (Base.BottomRow != null)
          BottomRow = new UltraString(Base.BottomRow);
        if (Base.BottomCol != null)
          BottomCol = new UltraString(Base.BottomCol);
        if (Base.TopCol != null)
          TopCol = new UltraString(Base.TopCol);
        if (Base.NoSection != null)
          NoSection = new UltraString(Base.NoSection);
      }
    }

    /// <summary>
    /// دریافت متن کامپایل شده
    /// </summary>
    /// <param name="User">کاربر جاری</param>
    /// <param name="RunOption">تنظیمات اجرایی جاری</param>
    /// <param name="Data">دادهای فرا کد</param>
    /// <param name="DataRow">داده پایگاه داده جاری</param>
    /// <param name="BaseDetail">جزئیات مادر کد</param>
    /// <returns></returns>
    public ActionResult Compile(AdvUser User, RunOption RunOption, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail)
    {
      return new ActionResult(UltraCompiler.CompileUltra(User, RunOption, this, Data, DataRow, BaseDetail));
    }

    /// <summary>
    /// معدوم سازی کلاس
    /// </summary>
    /// <param name="disposing">انتقال دستی؟</param>
    protected override void Dispose(bool disposing)
    {
      // The guard makes repeated Dispose calls harmless.
      if (!disposed)
      {
        if (disposing)
        {
          if (Section != null)
            Section.Dispose();
          // Each part is set to null after disposal, so a later access shows as a null part rather
          // than a disposed one.
          Section = null;

          if (BeforeRow != null)
            BeforeRow.Dispose();
          BeforeRow = null;

          if (AfterRow != null)
            AfterRow.Dispose();
          AfterRow = null;

          if (TopRow != null)
            TopRow.Dispose();
          TopRow = null;

          if (BottomRow != null)
            BottomRow.Dispose();
          BottomRow = null;

          if (BottomCol != null)
            BottomCol.Dispose();
          BottomCol = null;

          if (TopCol != null)
            TopCol.Dispose();
          TopCol = null;

          if (NoSection != null)
            NoSection.Dispose();
          NoSection = null;
        }
        disposed = true;
      }
      // The base class is always called with true, even on the finalizer path.
      base.Dispose(true);
    }
  }
}
