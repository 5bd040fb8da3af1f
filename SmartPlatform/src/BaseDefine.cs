using System;


/// <summary>
/// داده های نحوه نمایش صفحه را تامین می کند
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="SqlPaging">صفحه بندی سمت پایگاه داده</param>
/// <param name="DataRow">سطر داده ارسال شدی کنترل ساز</param>
/// <param name="BaseDetail">داده های خام فایل</param>
public delegate AdvData BaseDataList(
   AdvUser User,
   RunOption RunOption,
    SqlPaging SqlPaging,
   AdvDataRow DataRow,
    DetailList BaseDetail
);

/// <summary>
/// در پروسه کنترل ساخت به ازای هر آیتم فراخوانی می گردد
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="Detail">داده های خام آیتم جاری</param>
/// <param name="DataRow">سطر داده ارسال شدی کنترل ساز</param>
/// <param name="BaseDetail">داده های خام فایل</param>
public delegate FunctionResult BaseFunc(
   AdvUser User,
   RunOption RunOption,
   DetailList Detail,
   AdvDataRow DataRow,
    DetailList BaseDetail
);



/// <summary>
/// داده های شبه کد
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="Html">کد صفحه قبل از اجرا</param>
public delegate ActionResult BaseFunction(
    AdvUser User,
    RunOption RunOption,
    string Html);

/// <summary>
/// داده های درخواست مورد نظر را تامین می کند
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="Path">آدرس درخواست</param>
/// <param name="BaseDetail">داده های خام فایل</param>
public delegate ActionResult BaseRequest(
    AdvUser User,
    RunOption RunOption,
    string Path,
    DetailList BaseDetail);

/// <summary>
/// در پروسه کنترل ساخت یکبار فراخوانی می گردد در ابتدا هر پروسه جاری فراخوانی می گردد
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="BaseDetail">داده های خام فایل</param>
public delegate ActionResult BaseRun(AdvUser User, RunOption RunOption, DetailList BaseDetail);

/// <summary>
/// داده های امنیتی جاری مورد نظر را تامین می کند
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
public delegate SecurityResult BaseSecurity(
    AdvUser User,
    RunOption RunOption);



/// <summary>
/// داده های تصویر بند آنگشتی مورد نظر را تامین می کند
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="Path">مسیر فایل جاری</param>
/// <param name="BaseDetail">داده های خام فایل</param>
public delegate ActionResult BaseThumbnail(
    AdvUser User,
    RunOption RunOption,
    string Path,
    DetailList BaseDetail);


/// <summary>
/// داده های اعتبار سنجی مورد نظر را تامین می کند
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="Path">آدرس فایل جاری</param>
/// <param name="Bytes">فایل های دریافتی</param>
public delegate ActionMessage BaseValidate(
          AdvUser User,
          RunOption RunOption,
          string Path,
          byte[] Bytes);

/// <summary>
/// داده های نحوه نمایش تکرار ها را تامین می کند
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="Detail">داده های خام آیتم جاری</param>
/// <param name="Data">داده های ورودی از کنترل قبلی</param>
/// <param name="DataRow">سطر داده ارسال شده کنترل ساز</param>
/// <param name="BaseDetail">داده های خام فایل</param>
public delegate AdvData BaseWhile(
    AdvUser User,
    RunOption RunOption,
    DetailList Detail,
    AdvData Data,
    AdvDataRow DataRow,
    DetailList BaseDetail
    );


/// <summary>
/// نوع نوار پیشرفت
/// </summary>
public enum HtmlProgressType
{
    /// <summary>
    /// نرمال
    /// </summary>
    Normal = 0,
    /// <summary>
    /// عمودی
    /// </summary>
    Vertical = 1,
    /// <summary>
    /// بازه
    /// </summary>
    Range = 2
}


/// <summary>
/// نوع انطباق با هم بسته بندی
/// </summary>
public enum ObjectSyncStatus
{
    /// <summary>
    /// یکی است
    /// </summary>
    Equal = 0,
    /// <summary>
    /// یکی نیست
    /// </summary>
    NotEqual = 1,
}

/// <summary>
/// نحوه همسان سازی بسته بندی برای عملیات کنترل ساز
/// </summary>
public enum ObjectSyncType
{
    /// <summary>
    /// مساوی
    /// </summary>
    Equal = 0,
    /// <summary>
    /// کسر
    /// </summary>
    Lack = 1,
    /// <summary>
    /// اضافی
    /// </summary>
    Addition = 2,
    /// <summary>
    /// تغییر
    /// </summary>
    Change = 3,
    /// <summary>
    /// ترتیب
    /// </summary>
    Order = 4,
    /// <summary>
    /// خطا
    /// </summary>
    Error = 5,
}


/// <summary>
/// داده های اجرایی برای فرمان را تامین می کند
/// </summary>
/// <param name="User">کاربر جاری فعال</param>
/// <param name="RunOption">اپشن های اجرایی</param>
/// <param name="Objects">آبجکت مورد نظر</param>
/// <param name="ActionName">نام فرمان</param>
/// <param name="BaseDetail">داده های خام فایل</param>
public delegate ActionResult RunObjectAction(
          AdvUser User,
          RunOption RunOption,
          AdvObject Objects,
          string ActionName,
          DetailList BaseDetail);


/// <summary>
/// منواعی های منوی های کاربر
/// </summary>
public enum UserMenuType
{
    /// <summary>
    /// منوی مورد علاقه
    /// </summary>
    Favorite = 0,
    /// <summary>
    /// گزینه های سریع منوی کاربری
    /// </summary>
    Quick = 1,
    /// <summary>
    /// منوی کاربری اصلی
    /// </summary>
    Main = 2,
    /// <summary>
    /// منوهای مربوط به پروفایل
    /// </summary>
    Profile = 3,
    /// <summary>
    /// منوی مربوط به برنامه های کاربر
    /// </summary>
    Application = 4,
}
