using System;

namespace SmartPlatform
{
    /// <summary>
    /// Describes the dbo.Objects table: one row per platform object, holding its menu placement
    /// flags, display settings, scripts and help text.
    /// </summary>
    class ObjectModel : PlatformModel
    {
        public ObjectModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "Objects";

            
            // Identity key of the table; the other Object* tables refer to it through their
            // ObjectId column.
            Add("ObjectId", FieldType.Integer,false).ItemIdentity = (int)IdentityType.TableId;
            /// <summary>
            /// شماره شناسایی برنامه
            /// عمومی
            /// </summary>
            Add("ProgramId", FieldType.Integer,true);
            /// <summary>
            /// مربوط به ساختار جدولی
            /// و
            /// فولدر شی
            /// </summary>
            Add("ObjectParent", FieldType.Integer,true);
            /// <summary>
            /// کد شی
            /// عمومی
            /// </summary>
            Add("ObjectCode", FieldType.Guid,true);
            /// <summary>
            /// نوع شی 
            /// </summary>
            Add("ObjectType", FieldType.Integer,true);
            /// <summary>
            /// الگوی اجتماعی
            /// ObjectNormal,ObjectSystem,ObjectBase,ObjectDevelop,ObjectAdmin,ObjectHidden
            /// </summary>
            Add("ObjectModel", FieldType.Integer,true);
            /// <summary>
            /// دسته بندی زبانه های محیطی
            /// ObjectTools,ObjectObject,ObjectNotification,ObjectSearch,ObjectSiteMap
            /// </summary>
            Add("ObjectCategory", FieldType.Integer,true);
            /// <summary>
            /// نام شی
            /// عمومی
            /// </summary>
            Add("ObjectName", FieldType.String,50,true);
            /// <summary>
            /// عنوان شی
            /// متن نشان داده شونده برای مدیریت
            /// </summary>
            Add("ObjectTitle", FieldType.String,100,true);
            /// <summary>
            /// پارامترهای شی
            /// ذخیره سازی مجموعه پارامتر مورد نیاز
            /// </summary>
            Add("ObjectParam", FieldType.String,50,true);
            /// <summary>
            /// کوئری تغییر
            /// عمومی
            /// </summary>
            Add("ObjectQuery", FieldType.String,1500,true);
            /// <summary>
            /// کانفیگ و مقدار و.....
            /// 
            /// </summary>
            Add("ObjectValue", FieldType.String,-1,true);
            /// <summary>
            /// آدرس تصویر
            /// </summary>
            Add("ObjectImg", FieldType.String,150,true);
            /// <summary>
            /// نوع محتوای زبانه
            /// </summary>
            Add("ObjectContent", FieldType.String,15,true);
            /// <summary>
            /// یادداشت
            /// 
            /// </summary>
            Add("ObjectNote", FieldType.String,1500,true);
            /// <summary>
            /// آدرس و لینک
            /// 
            /// </summary>
            Add("ObjectUrl", FieldType.String,250,true);
            /// <summary>
            /// قابل مشاهده در همه پنجره ها
            /// </summary>
            Add("ObjectNormal", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در پنجره سیستم
            /// 
            /// </summary>
            Add("ObjectSystem", FieldType.Boolean,true);
            // One of the window visibility flags listed under ObjectModel above; SpBaseObjects
            // returns only rows where this flag is 1.
            Add("ObjectBase", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در پنجره برنامه ساز
            /// 
            /// </summary>
            Add("ObjectDevelop", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در پنجره مدیر سایت
            /// 
            /// </summary>
            Add("ObjectAdmin", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در هیچ پنجره ای
            /// 
            /// </summary>
            Add("ObjectHidden", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در منوی ابزار در فرم ها
            /// 
            /// </summary>
            Add("ObjectTools", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در منوی اشیاء
            /// </summary>
            Add("ObjectObject", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در منوی اعلان
            /// 
            /// </summary>
            Add("ObjectNotification", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در منوی جستجو
            /// 
            /// </summary>
            Add("ObjectSearch", FieldType.Boolean,true);
            /// <summary>
            /// قابل مشاهده در منوی ساختاری
            /// 
            /// </summary>
            Add("ObjectSiteMap", FieldType.Boolean,true);
            /// <summary>
            ///  نوع زبانه خاص
            ///  نمایشگرهای جانبی آماری
            ///  ویجت 1
            ///  گزارش 2
            ///  تقویم 4 
            ///  تقویم شمسی 8
            /// </summary>
            Add("ObjectSpecial", FieldType.Integer,true);
            /// <summary>
            /// قابل نمایش در تمامی ویندوز و سیستم های جانبی
            /// </summary>
            Add("ShowThemes", FieldType.Boolean,true);
            /// <summary>
            /// نوع زبانه صفحه 
            /// </summary>
            Add("ShowPage", FieldType.Boolean,true);
            /// <summary>
            /// تاریخ بروز نسازی آیتم
            /// </summary>
            Add("UpdateDate", FieldType.DateTime,true);
            /// <summary>
            /// ترتیب نمایش
            /// </summary>
            Add("ObjectOrder", FieldType.Integer,true);
            /// <summary>
            /// تنظیمات سمت کاربر
            /// </summary>
            Add("ObjectThemes", FieldType.Integer,true);
            /// <summary>
            /// اسکریپت CSS
            /// </summary>
            Add("ObjectCss", FieldType.String,-1,true);
            /// <summary>
            /// اسکریپت جاوا
            /// </summary>
            Add("ObjectJava", FieldType.String,-1,true);
            /// <summary>
            /// قفل اشیاء
            /// </summary>
            Add("ObjectLock", FieldType.Boolean,true);
            /// <summary>
            /// زمان کش کردن صفحه
            /// نوع کش شی
            /// </summary>
            Add("ObjectCache", FieldType.Integer,true);
            /// <summary>
            /// تنظیم قالب سمت کاربر
            /// </summary>
            Add("ObjectTheme", FieldType.String,50,true);
            /// <summary>
            /// گزینه های بیشتر
            /// </summary>
            Add("ObjectOption", FieldType.Boolean,true);
            /// <summary>
            /// امکان ارائه ویژگی ویجت
            /// </summary>
            Add("ObjectWidget", FieldType.Boolean,true);
            /// <summary>
            /// سکوی شی
            /// پایه و پلتفرم مورد استفاده
            /// </summary>
            Add("ObjectPlatform", FieldType.Integer,true);
            /// <summary>
            /// نوع راهنما
            /// </summary>
            Add("ObjectHelpType", FieldType.Integer,true);
            /// <summary>
            /// متن راهنما
            /// </summary>
            Add("ObjectHelp", FieldType.String,500,true);
            /// <summary>
            /// نوع و مراتبه صفحه
            /// </summary>
            Add("ObjectBoardingType", FieldType.Integer,true);
            /// <summary>
            /// متن راهنمای صفحه
            /// </summary>
            Add("ObjectBoarding", FieldType.String,500,true);
            // Returned by SpBaseObjects together with the help and boarding columns.
            Add("ObjectDebug", FieldType.Boolean,true);
            /// <summary>
            /// سطح امنیتی
            /// </summary>
            Add("ObjectSecurity", FieldType.Integer,true);
            /// <summary>
            /// ساختار
            /// </summary>
            Add("ObjectStructure", FieldType.String,20,true);
            /// <summary>
            /// عمومی
            /// </summary>
            Add("ObjectGlobal", FieldType.Boolean,true);
            /// <summary>
            /// امن
            /// </summary>
            Add("ObjectSecure", FieldType.Boolean,true);
            /// <summary>
            /// وضعیت
            /// </summary>
            Add("ObjectStatus", FieldType.Integer,true);
            /// <summary>
            /// قابل اعتماد
            /// </summary>
            Add("ObjectTrust", FieldType.Boolean,true);

            // Stored as a plain integer; no index or link to ObjectTags is declared here.
            Add("ObjectTag", FieldType.Integer, true);
            Add("ObjectHash", FieldType.String, 64, true);

            // A Timestamp column is set by the server on each write, so it can detect a row that
            // changed between read and update.
            Add("Version", FieldType.Timestamp, true);
            // Rows are removed by setting this flag; SpBaseObjects skips rows where it is not 0.
            Add("Deleted", FieldType.Boolean,true);

            // The final flag is false for the ProgramId index and true for the ObjectCode index,
            // following the same pattern as the other tables: code columns get true, id columns
            // get false.
            AddIndex("ProgramId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_Objects_ProgramId";
            // ObjectCode is a Guid so that code can look up an object by a fixed value instead of
            // its identity number.
            AddIndex("ObjectCode", FieldType.Guid, DataModelIndex.NonClusteredIndex,true).IndexName = "IX_Objects_ObjectCode";
    }
        
    }
}
