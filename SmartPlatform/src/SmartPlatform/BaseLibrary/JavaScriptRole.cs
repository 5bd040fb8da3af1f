namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// None is 0; the lowercase names keep their exact spelling, including choise and swicher.
    /// </summary>
    public enum JavaScriptRole
    {
        None,

        captcha,
        chart,
        /// <summary>
        /// The Persian comments here describe each role.
        /// </summary>
        clock, //ساعت 
        clockpicker, //ساعت 
        digital, //ساعت 
        datepicker,//تاریخ
        dateboard,//تاریخ
        dropdown, //لیست
        dropmulti, //چند قلوی
        filter, //فیلتر
        popup, //پاپ آپ
        popover, //پاپ آپ
        clipboard, //کلیپ بورد 
        tooltip, //اطلاع رسانی
        set,
        active,
        remove,
        clear,
        reset, //بازنشانی ورودی ها 
        focus,
        next, //ادامه 
        format, //کاما
        keyboard,
        numpad,
        list,
        choise,
        modify,
        number, //عدد 
        money, //عدد 
        scroll, //اسکرول
        preview, //پیش نمایش تصاویر
        carousel, //پیش نمایش تصاویر
        accordion, //پنل
        progress, //شمارش 
        picker, //تاریخ
        suggest,
        search,
        select,
        slider, //پیش نمایش
        sticky,
        swicher,
        tablist,
        tab,
        timepicker,//زمان 
        timeboard,//زمان
        toggle, //پنل
        menu,
        tree,
        tree_collection,
        tree_load,
        load,
        upload
    }
}
