/// <summary>
/// جهت تجمیع پارامترهای paging کلاس ایجاد گردید.
/// </summary>
public class UltraPaging : Disposable
{
    /// <summary>
    /// آیا صفحه بندی فعال باشد.
    /// </summary>
    public bool IsPaging { get; set; }

    /// <summary>
    /// تعداد سطر در هر صفحه
    /// </summary>	
    public int PagingCount { get; set; }

    /// <summary>
    /// لینک هایی که از فرمان ارائه شده است
    /// #Paging#
    /// #PageIndex#
    /// #Order#
    /// </summary>
    public string PagingUrl { get; set; } = "";

    /// <summary>
    /// ارتباط ایجاد صفحه بندی بین این پارامتر و مرجع
    /// زمانی که صفحه بندی وجود دارد برای مرتب سازی باید پارامتر ایجاد گردد که مشخص می کند لینک بندی سشن بین مرجع ایجاد گردد
    /// </summary>
    public string OrderUrl { get; set; } = "";

    /// <summary>
    /// تعداد حداکثر سطر هایی که باید نمایش داده شود.
    /// </summary>
    public int MaxDataCount { get; set; }

    /// <summary>
    /// DivName
    /// </summary>
    public string PagingDivName { get; set; } = "divName";

    /// <summary>
    /// شماره صفحه جاری
    /// </summary>
    public int PageIndex { get; set; }

    /// <summary>
    /// رویداد صفحه بندی
    /// </summary>
    public BaseOnString OnPaging { get; set; }

    /// <summary>
    /// A MaxDataCount of 0 means the application-wide default is used. Other values, including
    /// negative ones, are kept as given.
    /// </summary>
    public UltraPaging(bool IsPaging, int PagingCount, string PagingUrl,
        string OrderUrl, string PagingDivName, int MaxDataCount)
    {
        this.IsPaging = IsPaging;
        this.PagingCount = PagingCount;
        this.PagingUrl = PagingUrl;
        this.OrderUrl = OrderUrl;
        this.PagingDivName = PagingDivName;

        if (MaxDataCount == 0)
        {
            this.MaxDataCount = Application.MaxDataCount;
        }
        else
        {
            this.MaxDataCount = MaxDataCount;
        }

    }

    /// <summary>
    /// Copies the settings of Base but not PageIndex, so the copy starts at the default page index.
    /// A null Base leaves every property at its default.
    /// </summary>
    public UltraPaging(UltraPaging Base)
    {
        if (Base != null)
        {
            IsPaging = Base.IsPaging;
            PagingCount = Base.PagingCount;
            PagingUrl = Base.PagingUrl;
            OrderUrl = Base.OrderUrl;
            PagingDivName = Base.PagingDivName;

            MaxDataCount = Base.MaxDataCount;

            OnPaging = Base.OnPaging;

        }
    }

    /// <summary>
    /// Only sets the disposed flag and then defers to the base class, which always receives true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // Note disposing has been done.
            disposed = true;
        }

        base.Dispose(true);
    }
}
