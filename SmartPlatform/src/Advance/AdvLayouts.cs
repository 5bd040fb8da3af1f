/*
 * Keeps a static, case-insensitive registry of named page layouts. Each layout pairs an icon path
 * with named sections, and each section maps to a column class. Layouts.Initial fills the registry
 * with the standard set by calling Layouts.Add and then Layout.Add on each layout it gets back.
 * Both Add methods return or skip names that already exist, so running Initial again changes
 * nothing. Layouts.ToData lists every layout with its name prefixed by an underscore, and
 * Layouts.GetByName strips underscores to find that layout again.
 */
using System.Collections.Generic;

namespace Advance
{
    /// <summary>
    /// کلاس ایجاد قوالب صفحه
    /// </summary>
    public class Layout : Disposable
    {

        #region " کامپوننت هاي داخلی "

        /// <summary>
        /// نام قالب
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// نام آیکون
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// لیست اکشن ها
        /// </summary>
        public Dictionary<string, string> Action = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        #endregion

        #region " متدها "

        /// <summary>
        /// نمونه گیری از شی قالب
        /// </summary>
        /// <param name="Name">نام قالب</param>
        /// <param name="Icon"> آیکون قالب</param> 
        public Layout(string Name, string Icon)
        {
            // Name and Icon are stored as given and are not checked; a new layout starts with no
            // sections.
            this.Name = Name;
            this.Icon = Icon;
        }

        /// <summary>
        /// اضافه کردن یک بخش به قالب
        /// </summary>
        /// <param name="Name">نام بخش</param>
        /// <param name="Class">کلاس ستون</param> 
        public void Add(string Name, string Class)
        {
            // Section names are compared ignoring case, so after Add("Left", ...) a later
            // Add("left", ...) is skipped and the first class stays; the first call for a name
            // always wins.
            if (!Action.ContainsKey(Name))
                Action.Add(Name, Class);
        }

        /// <summary>
        /// برگرداندن نام قالب
        /// </summary>
        /// <returns>نام قالب</returns>
        public override string ToString()
        {
            // ToString gives only the name, not the icon or the sections.
            return Name;
        }

        #endregion

        #region " تخریب کننـــــده ها "

        /// <summary>
        /// تابع تخریب
        /// </summary>
        /// <param name="disposing">وضعیت تخریب</param>
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes a second Dispose call skip the cleanup.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (Action != null && Action.Count > 0)
                    {
                        Action.Clear();
                    }
                    // From here on Action is null, so calling Add or reading Action on this
                    // instance throws a NullReferenceException.
                    Action = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        #endregion
    }

    /// <summary>
    /// کلاس مدیریت قوالب صفحه
    /// </summary>
    public static class Layouts
    {
        #region " کامپوننت هاي داخلی "

        /// <summary>
        /// لیست قوالب صفحه
        /// </summary>
        private static Dictionary<string, Layout> Items = new Dictionary<string, Layout>(System.StringComparer.OrdinalIgnoreCase);

        #endregion

        #region " متدها "

        /// <summary>
        /// ایجاد قالب استاندارد
        /// </summary>
        public static void Initial()
        {
            // In every layout below, the sp-c- numbers of one row add up to 12. For example,
            // layout03 gives left 7 and right 5, and layout06 gives 4 + 4 + 4. A Top or Bottom
            // section always takes sp-c-12 on its own.
            Layout L1 = Layouts.Add("layout01", "/themes/Base/Pages/Dashboard/Layout/layout01.png");
            // Each call adds a section to the layout just returned, with the section name as the
            // key and the class as the value.
            L1.Add("Page", "sp-c-12");
            Layout L2 = Layouts.Add("layout02", "/themes/Base/Pages/Dashboard/Layout/layout02.png");
            // layout02 capitalises Left and Right while later layouts use lower case; each layout
            // has its own case-insensitive dictionary, so this makes no difference to lookups.
            L2.Add("Left", "sp-c-6");
            L2.Add("Right", "sp-c-6");
            Layout L3 = Layouts.Add("layout03", "/themes/Base/Pages/Dashboard/Layout/layout03.png");
            L3.Add("left", "sp-c-7");
            L3.Add("right", "sp-c-5");
            Layout L4 = Layouts.Add("layout04", "/themes/Base/Pages/Dashboard/Layout/layout04.png");
            L4.Add("left", "sp-c-3");
            L4.Add("right", "sp-c-9");
            Layout L5 = Layouts.Add("layout05", "/themes/Base/Pages/Dashboard/Layout/layout05.png");
            L5.Add("left", "sp-c-9");
            L5.Add("right", "sp-c-3");
            Layout L6 = Layouts.Add("layout06", "/themes/Base/Pages/Dashboard/Layout/layout06.png");
            L6.Add("left", "sp-c-4");
            L6.Add("middle", "sp-c-4");
            L6.Add("right", "sp-c-4");
            Layout L7 = Layouts.Add("layout07", "/themes/Base/Pages/Dashboard/Layout/layout07.png");
            L7.Add("left", "sp-c-6");
            L7.Add("middle", "sp-c-3");
            L7.Add("right", "sp-c-3");
            Layout L8 = Layouts.Add("layout08", "/themes/Base/Pages/Dashboard/Layout/layout08.png");
            // In the layouts that have them, Top is added before the row sections and Bottom after
            // them.
            L8.Add("Top", "sp-c-12");
            L8.Add("left", "sp-c-6");
            L8.Add("middle", "sp-c-3");
            L8.Add("right", "sp-c-3");
            Layout L9 = Layouts.Add("layout09", "/themes/Base/Pages/Dashboard/Layout/layout09.png");
            L9.Add("Top", "sp-c-12");
            L9.Add("left", "sp-c-6");
            L9.Add("right", "sp-c-6");
            Layout L10 = Layouts.Add("layout10", "/themes/Base/Pages/Dashboard/Layout/layout10.png");
            L10.Add("Top", "sp-c-12");
            L10.Add("left", "sp-c-9");
            L10.Add("right", "sp-c-3");
            Layout L11 = Layouts.Add("layout11", "/themes/Base/Pages/Dashboard/Layout/layout11.png");
            L11.Add("Top", "sp-c-12");
            L11.Add("left", "sp-c-3");
            L11.Add("right", "sp-c-9");
            Layout L12 = Layouts.Add("layout12", "/themes/Base/Pages/Dashboard/Layout/layout12.png");
            L12.Add("Top", "sp-c-12");
            L12.Add("left", "sp-c-2");
            L12.Add("right", "sp-c-10");
            Layout L13 = Layouts.Add("layout13", "/themes/Base/Pages/Dashboard/Layout/layout13.png");
            L13.Add("Top", "sp-c-12");
            L13.Add("left", "sp-c-4");
            L13.Add("middle", "sp-c-4");
            L13.Add("right", "sp-c-4");
            Layout L14 = Layouts.Add("layout14", "/themes/Base/Pages/Dashboard/Layout/layout14.png");
            L14.Add("Top", "sp-c-12");
            L14.Add("left", "sp-c-3");
            L14.Add("middle", "sp-c-3");
            L14.Add("right", "sp-c-6");
            Layout L15 = Layouts.Add("layout15", "/themes/Base/Pages/Dashboard/Layout/layout15.png");
            L15.Add("left", "sp-c-3");
            L15.Add("middle", "sp-c-3");
            L15.Add("right", "sp-c-6");
            L15.Add("Bottom", "sp-c-12");
            Layout L16 = Layouts.Add("layout16", "/themes/Base/Pages/Dashboard/Layout/layout16.png");
            L16.Add("left", "sp-c-6");
            L16.Add("right", "sp-c-6");
            L16.Add("Bottom", "sp-c-12");
            Layout L17 = Layouts.Add("layout17", "/themes/Base/Pages/Dashboard/Layout/layout17.png");
            L17.Add("left", "sp-c-3");
            L17.Add("right", "sp-c-9");
            L17.Add("Bottom", "sp-c-12");
            Layout L18 = Layouts.Add("layout18", "/themes/Base/Pages/Dashboard/Layout/layout18.png");
            L18.Add("left", "sp-c-9");
            L18.Add("right", "sp-c-3");
            L18.Add("Bottom", "sp-c-12");
            Layout L19 = Layouts.Add("layout19", "/themes/Base/Pages/Dashboard/Layout/layout19.png");
            L19.Add("left", "sp-c-3");
            L19.Add("right", "sp-c-9");
            L19.Add("Bottom", "sp-c-12");
            Layout L20 = Layouts.Add("layout20", "/themes/Base/Pages/Dashboard/Layout/layout20.png");
            L20.Add("left", "sp-c-4");
            L20.Add("middle", "sp-c-4");
            L20.Add("right", "sp-c-4");
            L20.Add("Bottom", "sp-c-12");
            Layout L21 = Layouts.Add("layout21", "/themes/Base/Pages/Dashboard/Layout/layout21.png");
            L21.Add("left", "sp-c-4");
            L21.Add("middle", "sp-c-4");
            L21.Add("right", "sp-c-4");
            L21.Add("Bottom", "sp-c-12");
            Layout L22 = Layouts.Add("layout22", "/themes/Base/Pages/Dashboard/Layout/layout22.png");
            L22.Add("left", "sp-c-3");
            L22.Add("middle", "sp-c-3");
            L22.Add("right", "sp-c-6");
            Layout L23 = Layouts.Add("layout23", "/themes/Base/Pages/Dashboard/Layout/layout23.png");
            L23.Add("Top", "sp-c-12");
            L23.Add("left", "sp-c-6");
            L23.Add("right", "sp-c-6");
            L23.Add("Bottom", "sp-c-12");
            Layout L24 = Layouts.Add("layout24", "/themes/Base/Pages/Dashboard/Layout/layout24.png");
            L24.Add("Top", "sp-c-12");
            L24.Add("left", "sp-c-7");
            L24.Add("right", "sp-c-5");
            L24.Add("Bottom", "sp-c-12");
            Layout L25 = Layouts.Add("layout25", "/themes/Base/Pages/Dashboard/Layout/layout25.png");
            L25.Add("Top", "sp-c-12");
            L25.Add("left", "sp-c-4");
            L25.Add("right", "sp-c-8");
            L25.Add("Bottom", "sp-c-12");
            Layout L26 = Layouts.Add("layout26", "/themes/Base/Pages/Dashboard/Layout/layout26.png");
            L26.Add("Top", "sp-c-12");
            L26.Add("left", "sp-c-5");
            L26.Add("right", "sp-c-7");
            L26.Add("Bottom", "sp-c-12");
            Layout L27 = Layouts.Add("layout27", "/themes/Base/Pages/Dashboard/Layout/layout27.png");
            L27.Add("Top", "sp-c-12");
            L27.Add("left", "sp-c-4");
            L27.Add("middle", "sp-c-4");
            L27.Add("right", "sp-c-4");
            L27.Add("Bottom", "sp-c-12");
            Layout L28 = Layouts.Add("layout28", "/themes/Base/Pages/Dashboard/Layout/layout28.png");
            L28.Add("Top", "sp-c-12");
            L28.Add("left", "sp-c-6");
            L28.Add("middle", "sp-c-3");
            L28.Add("right", "sp-c-3");
            L28.Add("Bottom", "sp-c-12");
        }

        /// <summary>
        /// سازنده شی قالب
        /// </summary>
        /// <param name="Name">نام قالب</param>
        /// <param name="Icon"> آیکون قالب</param> 
        public static Layout Add(string Name, string Icon)
        {
            // The name check ignores case, so Add("Layout01", ...) returns the registered layout01
            // and its icon argument is ignored rather than replacing the stored icon.
            if (!Items.ContainsKey(Name))
            {
                Layout Item = new Layout(Name, Icon);
                Items.Add(Name, Item);
                return Item;
            }
            else
            {
                // Returning the existing layout lets Initial run twice: the second run reaches the
                // same objects, and Layout.Add skips every section already present.
                return Items[Name];
            }
        }

        /// <summary>
        /// پیدا کردن آبجکت قالب
        /// </summary>
        /// <param name="Name">نام قالب</param>
        /// <returns>قالبها</returns>
        public static Layout GetByName(string Name)
        {
            // Every underscore is removed before the lookup, so "_layout01" from ToData finds
            // layout01 and so does "lay_out01"; a null Name throws a NullReferenceException at
            // Replace.
            if (Items.ContainsKey(Name.Replace("_", string.Empty)))
            {
                return Items[Name.Replace("_", string.Empty)];
            }
            // A null result, not an exception, tells the caller that no such layout is registered.
            return null;
        }

        /// <summary>
        /// تبدیل کلاس به دیتا
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">بهینه سازی اجرا</param>
        /// <returns>خروجی دیتا</returns>
        public static AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Result = new AdvData();
            try
            {
                // Layouts are listed in the registry dictionary's enumeration order, one row per
                // layout.
                foreach (Layout Item in Items.Values)
                {
                    AdvDataRow Temp = new AdvDataRow();
                    // The leading underscore is what GetByName strips off again, so this value can
                    // be passed back unchanged.
                    Temp.Add("LayoutName", "_" + Item.Name);
                    // The layout name doubles as the language key for its title; for example,
                    // layout05 is looked up as the text key layout05.
                    Temp.Add("LayoutTitle", User.Language.GetString(Item.Name));
                    Temp.Add("LayoutIcon", Item.Icon);
                    Result.Table.Add(Temp);
                }
                // Success is set only after a row has been added for every layout.
                Result.SqlResult.ResultType = ResultType.Successfull;
            }
            catch (System.Exception ex)
            {
                // After an exception, the rows added before it stay in Result, and only the result
                // type shows the failure.
                Application.Savelog(User, RunOption, LogType.System, ResultType.Failed, Titles.Layout, Messages.ErrorConvertData, ex.Message);
                Result.SqlResult.ResultType = ResultType.Error;
            }
            return Result;
        }

        #endregion

    }
}
