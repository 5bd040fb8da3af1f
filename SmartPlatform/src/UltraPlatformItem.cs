/*
 * Sets the class, style and attributes of the root element held in RunOption.ItemRoot from the
 * CLASS, STYLE and OPTION tags. The tag text is used raw, not run through ShortCodes, and a tag
 * that is absent or empty leaves that setting as it was. Without an ItemRoot nothing changes and
 * an UnknownError with ErrorInSave is returned.
 */
using System;
using System.Linq;
using System.Data;
using System.Text.Json;
using System.Web;
using System.Net.Http;
public static class UltraPlatformItem
{
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]", 0);

        // تنظیم ویژگی های ظاهری المان واحد
        if (RunOption.ItemRoot != null)
        {
            // تنظیمات کلاس
            if (UltraCode.Contains("[CLASS]"))
            {
                // CLASS and STYLE each replace the whole class or style object, so earlier classes
                // or styles are not kept.
                string ClassCode = Code.GetTagBetween(UltraCode, "[CLASS]", "[/CLASS]", 0);
                if (!string.IsNullOrEmpty(ClassCode))
                    RunOption.ItemRoot.Class = new HtmlClass(ClassCode);
            }

            // تنظیمات سبک
            if (UltraCode.Contains("[STYLE]"))
            {
                string StyleCode = Code.GetTagBetween(UltraCode, "[STYLE]", "[/STYLE]", 0);
                if (!string.IsNullOrEmpty(StyleCode))
                    RunOption.ItemRoot.Style = new HtmlStyle(StyleCode);
            }

            // تنظیمات ویژگی ها
            if (UltraCode.Contains("[OPTION]"))
            {
                string OptionCode = Code.GetTagBetween(UltraCode, "[OPTION]", "[/OPTION]", 0);
                if (!string.IsNullOrEmpty(OptionCode))
                {
                    // Code.ParserAttribute parses the OPTION text into attribute items, and each
                    // one is added or replaced on its own, so attributes not named here stay on
                    // the element.
                    using (JsonObject jsonAttributes = Code.ParserAttribute(OptionCode))
                    {
                        foreach (JsonItem item in jsonAttributes)
                        {
                            RunOption.ItemRoot.Attributes.AddReplace(item);
                        }
                    }
                }
            }

            // در مد دیباگ مقدار بازگشت حتما باید انتساب داده شود تا موفقیت آمیز بودن عملیات مشخص باشد
            if (RunOption.DebugMode != DebugMode.NoDebug)
                return new FunctionResult("OK");
            else
                return new FunctionResult(ResultType.Success);
        }
        else
        {
            return FunctionBase.Result(User, RunOption, ResultType.UnknownError, User.Message(Messages.ErrorInSave));
        }
    }
}
