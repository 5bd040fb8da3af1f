namespace Smart;
/// <summary>
/// Values are implicit from 0 (_FilterTitle = 0, _Filter = 1), so attribute numbers depend on
/// position. Add new attributes at the end. The leading underscore is part of each name; renaming
/// one breaks any lookup by name.
/// </summary>
public enum ObjectAttribute
{
    _FilterTitle,                    // عنوان فیلتر
    _Filter,                         // فیلتر
    _ReportThemes,                   // قالب گزارش
    _ReportHeader,                   // تگ سربرگ گزارش
    _ReportPageHeader,               // عنوان ردیف سربرگ گزارش
    _ReportFooter,                   // تگ پانوشت گزارش
    _ReportPageFooter,               // عنوان ردیف پانوشت گزارش
    _TagType,                        // نوع برچسب شی
    _ObjectSearch,                   // جستجوی شی
    _SearchType,                     // نوع جستجو
    _SaveFilter,                     // ذخیره فیلتر جستجو
    _IsFilterTitle,                  // نمایش عنوان فیلتر جستجو
    _IsPrint,                        // چاپ پیش نمایش گزارش نمایشی
    _IsSearch,                       // فیلتر جستجو

    _IsExport,                       // خروجی
    _ListType,                       // نوع لیست داده ها
    _IsMultiLine,                    // نمایش چند خطی
    _ResponsiveType,                 // رسپانسیو
    _IsShowNote,                     // نمایش شرح فرم
    _PageType,                       // نوع بخش صفحه
    _FormValidation,                 // اعتبار سنجی خودکار در ارسال

    Description,                     // توضیحات
    Keywords,                        // کلمات کلیدی
    Image,                           // تصویر
    Title,                           // عنوان صفحه
    HeaderTag,                       // تگ های سربرگ
    Robot,                           // ربات‌های موتور جستجو
    MetaTag,                         // تگ متا
    GooglePlus,                      // گوگل بازی
    Twitter,                         // توئیتر
    Url,                             // آدرس وب
    PageOnline,                      // نمایش صفحه در وضعیت آنلاین
    PageClose,                       // نمایش صفحه در وضعیت آفلاین

    QuerySource,                     // نام نمایه داده
    ColCount,                        // تعداد ستون
    RowCount,                        // تعداد سطر

    ImageType,                       // نمایش داده در وضعیت عکس
    RowStyle,                        // فرمت سطر
    RowOption,                       // گزینه ردیف
    ChartType,                       // نوع نمودار
    ChartAction,                     // اکشن نمودار

    _LoginType,                      // نوع ورود / خروج
    _LoginField,                     // فیلدهای ورود / خروج
    _LoginGroup,                     // گروه های ورود
    _LoginActive,                    // فعال سازی ورود

    _EmptyCount,                     // تعداد پر کردن به صورت خودکار
    _IsEmptyRow,                     // ردیف خالی داشته باشد
    _MinimumRow,                     // حداقل ردیف ورودی

    _IsPreview,                      // نمایش پیش نمایش گزارش بشود
    _IsGroupData,                    // گروه بندی شود
    _IsFavorites,                    // انها در علاقه مندی لحاظ شود
    _IsGroupBy,                      // گروه بندی شود

    UltraSelect,
    ClassContainer,

    IsPaging,            //  وضعیت صفحه بندی
    IsShowHeader,        //  وضعیت نمایش سرعنوان
    IsShowFooter,        //  وضعیت نمایش انتها
    IsSelectColumn,      //  وضعیت سلکت ردیف
    ClassHeader,         //  کلاس سرعنوان
    ClassFilter,         //  کلاس فیلتر
    ClassGroup,          //  کلاس گروه
    ClassBody,           //  کلاس بدنه
    ClassGrid,           //  کلاس شکل
    PagingCount,         //  تعداد در صفحه
    PagingTarget,        //  هدف صفحه بندی


    /// <summary>
    /// Class is the CSS class placed inside a tagged element. It is separate from the Class*
    /// members that style the header, filter, group, body, grid and search parts.
    /// </summary>
    Class,               //    کلاس داخل یک ولمان تاگ دار

    /// <summary>
    /// These four report page attributes pair with PageOrientation and PageColor, which define
    /// their own numeric values.
    /// </summary>
    _ReportPageSize,     //  اندازه صفحه گزارش
    _ReportPageOrientation,//  جهت صفحه گزارش    
    _ReportPageScale,    //  مقیاس صفحه گزارش
    _ReportPageColor,    //  رنگ گزارش

    /// <summary>
    /// _MaxDataCount has the same base name as SettingBase.AppMaxDataCount, but it is a different
    /// enum with a different numeric position.
    /// </summary>
    _MaxDataCount,
    _PreviewTheme,       //  تم شی پیش نمایش
    _PreviewObject,      //  شی پیش نمایش
    ClassSearch,

    QueryConnection
}
