#pragma warning disable
/// <summary>
/// نوع نتیجه
/// </summary>
public enum ResultType
{
    /// <summary>
    /// هیچ نتیجه ای دریافت نشده
    /// </summary>
    None = 0,
    /// <summary>
    /// درخواست با موفقیت و همراه با پیامی تحت عنوان متن (متن مشخص و حجم معین و یک نیروگاه) پردازش شد 
    /// </summary>
    Success = 200,
    /// <summary>
    /// درخواست با موفقیت انجام شده و یک منبع جدید ایجاد شده است
    /// </summary>
    Created = 201,
    /// <summary>
    /// درخواست پذیرفته شده، اما فرایند کامل پردازش نشده است
    /// </summary>
    Accepted = 202,
    /// <summary>
    /// درخواست موفق، اما هیچ محتوایی اختصاصی آن در دسترس نیست
    /// </summary>
    EmptyData = 204,
    /// <summary>
    /// درخواست نامعتبر است و به دلیل نقص نحوی نمی‌تواند پردازش شود
    /// </summary>
    BadRequest = 4000,
    /// <summary>
    /// درخواست معتبر نمی باشد
    /// </summary>
    NotValid = 4001,
    /// <summary>
    /// درخواست نیازمند احراز هویت است
    /// </summary>
    PaymentRequired = 4020,
    /// <summary>
    /// کلید و کلمۀ عبور به درستی وارد نشده اند 
    /// </summary>
    Forbidden = 4030,

    /// <summary>
    /// Error codes are an HTTP status times ten plus a sub-number. For example, 4033 is 403 * 10 +
    /// 3, a narrower kind of 403. Success codes 200 to 204 are not scaled. So the HTTP status of an
    /// error value is value / 10, while a success value is already the status.
    /// </summary>
    ExistChild = 4031,
    Exist = 4032,
    NotAccess = 4033,
    NotFindAccess = 4034,
    NotAuthority = 4035,
    NotSecure = 4036,
    NotLogin = 4037,
    /// <summary>
    /// منبع موجود نیست
    /// </summary>
    NotExist = 4041,
    /// <summary>
    /// 4042 to 4045 refine 404, the missing resource case, just as NotExist = 4041 does.
    /// </summary>
    NotFindAction = 4042,
    NotFindPage = 4043,
    NotFindField = 4044,
    NotFindFile = 4045,
    /// <summary>
    /// متد درخواست پشتیبانی نمی‌شود
    /// </summary>
    MethodNotAllowed = 4051,
    /// <summary>
    /// 4052 refines 405, next to MethodNotAllowed = 4051.
    /// </summary>
    NotProgramMatch = 4052,
    /// <summary>
    /// مشخصه های مشخص شده قابل قبول سرور نمی باشند
    /// </summary>
    NotAcceptable = 4061,
    /// <summary>
    /// درخواست نیازمند احراز هویت پراکسی است
    /// </summary>
    ProxyAuthentication = 4070,
    /// <summary>
    /// اتمام مهلت پردازش که منجر به لغو درخواست توسط سرور شده است
    /// </summary>
    RequestTimeout = 4080,
    /// <summary>
    /// پشتیبانی نمی شود
    /// </summary>
    UnsupportedMediaType = 4150,
    /// <summary>
    /// صفحه منقضی شده
    /// </summary>    
    PageExpired = 4190,
    /// <summary>
    /// خطای داخلی سرور
    /// </summary>
    Internal_Server_Error = 5000,
    /// <summary>
    /// خطا
    /// </summary>
    Error = 5001,
    /// <summary>
    /// نوع خطا مشخص نیست
    /// </summary>
    UnKnown = 5010,
    /// <summary>
    /// سرور فعالیت مناسبی ندارد
    /// </summary>
    Service_Unavailable = 5030,
    /// <summary>
    /// حلقه شناسایی شده
    /// </summary>
    Loop_Detected = 5080
}
