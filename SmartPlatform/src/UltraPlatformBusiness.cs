/*
 * Carries out business record actions described by an UltraCode string of bracket tags. Draw reads
 * the ACTIONTYPE tag and hands the same User, RunOption, UltraCode, DataRow and BaseDetail to one
 * handler. Each handler pulls its own tags, runs their text through ShortCodes.Compile against the
 * row and detail, and calls BusinessHandler to save, delete or store a token. Insert and update
 * then copy the saved values into the shared Application.Businesses cache, but only outside debug
 * mode. Every failure path in the insert, update and both token handlers sets RunOption.RunStatus
 * to Warning, which the caller sees on the RunOption it passed in.
 */
using System;
using System.Net.Mail;
using System.Data;
using System.DirectoryServices;

internal static class UltraPlatformBusiness
{
    #region Draw
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // ACTIONTYPE is lower-cased before matching, so "Insert" and "INSERT" both reach
        // InsertBusiness; any value that matches no case returns ErrorInParameter without touching
        // RunOption.RunStatus.
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]", 0).ToLower())
        {
            case "insert":
                return InsertBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "update":
                return UpdateBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete":
                return DeleteBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);
            // savetoken and token both store a token through BusinessHandler.SaveToken: savetoken
            // accepts an empty token and then calls InitialToken, while token rejects an empty one
            // and calls nothing afterwards.
            case "savetoken":
                return SaveToken(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "token":
                return TokenBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                return new FunctionResult(User.Message(Messages.ErrorInParameter));

        }
    }
    #endregion
    #region InsertBusiness
    /// <summary>
    /// Builds a fresh BusinessInfo from whichever tags are present, so a missing tag leaves that
    /// field at BusinessInfo's default. Tags are read in a fixed order and the method returns at
    /// the first empty NAME or TITLE, so the later tags are never compiled and nothing is saved.
    /// </summary>
    public static FunctionResult InsertBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (BusinessInfo Info = new BusinessInfo())
        {
            // The compiled text is turned into a bool by Code.CheckBoolean; without the tag
            // BusinessCentral keeps its default.
            if (UltraCode.Contains("[CENTRAL]"))
            {
                // بررسی آیا این کسب و کار مرکزی است یا شعبه ای است
                Info.BusinessCentral = Code.CheckBoolean(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CENTRAL]", "[/CENTRAL]", 0), DataRow, BaseDetail));
            }

            // Unlike NAME and TITLE, the CODE, LOGO, WEBSITE, EMAIL, TAXID, POST and ADDRESS
            // values are stored exactly as compiled with no check, so a present but empty tag sets
            // that field to empty.
            if (UltraCode.Contains("[CODE]"))
            {
                Info.BusinessCode = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CODE]", "[/CODE]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[NAME]"))
            {
                string BusinessName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NAME]", "[/NAME]", 0), DataRow, BaseDetail);
                // A NAME tag that compiles to null or empty stops the insert with a warning before
                // Save is reached.
                if (!string.IsNullOrEmpty(BusinessName))
                {
                    Info.BusinessName = BusinessName;
                }
                else
                {
                    RunOption.RunStatus = RunStatus.Warning;
                    return new FunctionResult(ResultType.Warning, User.Message(Messages.ErrorNameIsNotValid));
                }
            }

            if (UltraCode.Contains("[TITLE]"))
            {
                // TITLE is checked the same way as NAME and reports the same ErrorNameIsNotValid
                // message, so the caller cannot tell which of the two was empty.
                string BusinessName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TITLE]", "[/TITLE]", 0), DataRow, BaseDetail);
                if (!string.IsNullOrEmpty(BusinessName))
                {
                    Info.BusinessTitle = BusinessName;
                }
                else
                {
                    RunOption.RunStatus = RunStatus.Warning;
                    return new FunctionResult(ResultType.Warning, User.Message(Messages.ErrorNameIsNotValid));
                }
            }

            if (UltraCode.Contains("[LOGO]"))
            {
                Info.BusinessLogo = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[LOGO]", "[/LOGO]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[WEBSITE]"))
            {
                // وب سایت کسب و کار
                Info.BusinessWebsite = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[WEBSITE]", "[/WEBSITE]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[EMAIL]"))
            {
                //ایمیل کسب و کار
                Info.BusinessEmail = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[EMAIL]", "[/EMAIL]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[TAXID]"))
            {
                //شماره ملی کسب و کار
                Info.BusinessTaxId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TAXID]", "[/TAXID]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[POST]"))
            {
                // کد پستی واحد
                Info.BusinessPost = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[POST]", "[/POST]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[ADDRESS]"))
            {
                // آدرس
                Info.BusinessAddress = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[ADDRESS]", "[/ADDRESS]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[ORDER]"))
            {
                // ترتیب نمایش
                string BusinessOrder = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[ORDER]", "[/ORDER]", 0), DataRow, BaseDetail);
                // Order changes only when the compiled text parses as an int: "7" sets 7, while ""
                // or "7a" leave the default in place without any warning.
                if (!string.IsNullOrEmpty(BusinessOrder) && int.TryParse(BusinessOrder, out int Order))
                {
                    Info.BusinessOrder = Order;
                }
            }

            // Save runs only after every present tag has been read and validated; a failed save
            // skips the cache update below.
            SqlResult SaveResult = BusinessHandler.Save(User, RunOption, Info);
            if (SaveResult.ResultType == ResultType.Success)
            {
                // In any debug mode the handler returns the text OK and skips the
                // Application.Businesses update, so a debug run leaves the shared cache unchanged
                // even though the save has already happened.
                if (RunOption.DebugMode != DebugMode.NoDebug)
                    return new FunctionResult("OK");
                else
                {
                    // ذخیره بروزرسانی در شی واحد
                    if (Info.BusinessId > 0)
                    {
                        // بروزرسانی کسب و کاري که کاربر به آن دسترسی دارد
                        Business Businessd = Application.Businesses[Info.BusinessId];
                        // A positive BusinessId copies the saved values onto the cached Business,
                        // and a null lookup skips the copy without error. A BusinessId of 0 or
                        // less instead adds a new cache entry built from Info.ToDetail().
                        if (Businessd != null)
                            Businessd.Copy(Info);
                    }
                    else
                    {
                        // اضافه کردن کسب و کار به لیست کسب و کاري که کاربر به آن دسترسی دارد
                        Application.Businesses.Add(User, RunOption, Info.ToDetail());
                    }
                    return new FunctionResult(ResultType.Success);
                }
            }
            else
            {
                // A failed save sets the warning status and passes the SqlResult to
                // FunctionBase.ToResult to build the caller's result.
                RunOption.RunStatus = RunStatus.Warning;
                return FunctionBase.ToResult(User, RunOption, SaveResult);
            }
        }
    }
    #endregion
    #region UpdateBusiness
    /// <summary>
    /// Starts from a copy of an existing business and overwrites only the fields whose tags are
    /// present, so a tag left out keeps the stored value rather than resetting it. After that, the
    /// validation, save and cache steps match InsertBusiness.
    /// </summary>
    public static FunctionResult UpdateBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (BusinessInfo Info = new BusinessInfo())
        {
            // The target defaults to the business that is current for this user and RunOption. A
            // BUSINESSID tag whose compiled text parses as an int replaces it: "15" targets 15,
            // while "abc" or a missing tag keeps the current id.
            int BusinessId = User.Business(RunOption).BusinessId;
            if (UltraCode.Contains("[BUSINESSID]"))
            {
                if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]", 0), DataRow, BaseDetail), out int NewBusinessId))
                {
                    BusinessId = NewBusinessId;
                }
            }

            // The lookup goes through the user's own Businesses collection. An id that it does not
            // return stops the method with ErrorFindBusiness before any field tag is compiled.
            using (Business BusinessInfo = User.Businesses(RunOption)[BusinessId])
            {
                if (BusinessInfo == null)
                {
                    RunOption.RunStatus = RunStatus.Warning;
                    return new FunctionResult(ResultType.Warning, User.Message(Messages.ErrorFindBusiness));
                }

                // Copy runs inside the using block, so Info takes the stored values before that
                // Business object is disposed at the end of the block. The tags below then
                // overwrite single fields.
                Info.Copy(BusinessInfo);
            }


            if (UltraCode.Contains("[CENTRAL]"))
            {
                // بررسی آیا این کسب و کار مرکزی است یا شعبه ای است
                Info.BusinessCentral = Code.CheckBoolean(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CENTRAL]", "[/CENTRAL]", 0), DataRow, BaseDetail));
            }

            if (UltraCode.Contains("[CODE]"))
            {
                Info.BusinessCode = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CODE]", "[/CODE]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[NAME]"))
            {
                string BusinessName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NAME]", "[/NAME]", 0), DataRow, BaseDetail);
                // As in InsertBusiness, an empty NAME stops with a warning, and the stored record
                // stays as it was because Save is never reached.
                if (!string.IsNullOrEmpty(BusinessName))
                {
                    Info.BusinessName = BusinessName;
                }
                else
                {
                    RunOption.RunStatus = RunStatus.Warning;
                    return new FunctionResult(ResultType.Warning, User.Message(Messages.ErrorNameIsNotValid));
                }
            }

            if (UltraCode.Contains("[TITLE]"))
            {
                string BusinessName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TITLE]", "[/TITLE]", 0), DataRow, BaseDetail);
                if (!string.IsNullOrEmpty(BusinessName))
                {
                    Info.BusinessTitle = BusinessName;
                }
                else
                {
                    RunOption.RunStatus = RunStatus.Warning;
                    return new FunctionResult(ResultType.Warning, User.Message(Messages.ErrorNameIsNotValid));
                }
            }

            if (UltraCode.Contains("[LOGO]"))
            {
                Info.BusinessLogo = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[LOGO]", "[/LOGO]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[WEBSITE]"))
            {
                // وب سایت کسب و کار
                Info.BusinessWebsite = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[WEBSITE]", "[/WEBSITE]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[EMAIL]"))
            {
                //ایمیل کسب و کار
                Info.BusinessEmail = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[EMAIL]", "[/EMAIL]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[TAXID]"))
            {
                //شماره ملی کسب و کار
                Info.BusinessTaxId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TAXID]", "[/TAXID]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[POST]"))
            {
                // کد پستی واحد
                Info.BusinessPost = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[POST]", "[/POST]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[ADDRESS]"))
            {
                // آدرس
                Info.BusinessAddress = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[ADDRESS]", "[/ADDRESS]", 0), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[ORDER]"))
            {
                // ترتیب نمایش
                string BusinessOrder = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[ORDER]", "[/ORDER]", 0), DataRow, BaseDetail);
                // A non-numeric ORDER keeps the order copied from the stored business: with a
                // stored 3, the text "x" saves 3 again.
                if (!string.IsNullOrEmpty(BusinessOrder) && int.TryParse(BusinessOrder, out int Order))
                {
                    Info.BusinessOrder = Order;
                }
            }

            // The whole copied and updated record is saved, not only the fields whose tags were
            // present.
            SqlResult SaveResult = BusinessHandler.Save(User, RunOption, Info);
            if (SaveResult.ResultType == ResultType.Success)
            {
                if (RunOption.DebugMode != DebugMode.NoDebug)
                    return new FunctionResult("OK");
                else
                {
                    // ذخیره بروزرسانی در شی واحد
                    if (Info.BusinessId > 0)
                    {
                        // بروزرسانی کسب و کاري که کاربر به آن دسترسی دارد
                        Business Businessd = Application.Businesses[Info.BusinessId];
                        if (Businessd != null)
                            Businessd.Copy(Info);
                    }
                    else
                    {
                        // اضافه کردن کسب و کار به لیست کسب و کاري که کاربر به آن دسترسی دارد
                        Application.Businesses.Add(User, RunOption, Info.ToDetail());
                    }
                    return new FunctionResult(ResultType.Success);
                }
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return FunctionBase.ToResult(User, RunOption, SaveResult);
            }
        }
    }
    #endregion
    #region DeleteBusiness
    /// <summary>
    /// Deletes the business named by BUSINESSID, but never the one current for this user and
    /// RunOption. A missing tag, text that does not parse as an int, and the current business id
    /// all return the same UnknownError with the text Can not find Id. Application.Businesses is
    /// not touched here.
    /// </summary>
    public static FunctionResult DeleteBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (UltraCode.Contains("[BUSINESSID]"))
        {
            if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]", 0), DataRow, BaseDetail), out int BusinessId))
            {
                // Example: with current business 4, BUSINESSID 4 is refused, while 9 goes to
                // BusinessHandler.Delete, whose result is returned through ToResult whether it
                // succeeded or not.
                if (BusinessId != User.Business(RunOption).BusinessId)
                {
                    SqlResult SqlResult = BusinessHandler.Delete(User, RunOption, BusinessId);
                    return FunctionBase.ToResult(User, RunOption, SqlResult);
                }
                else
                    return FunctionBase.Result(User, RunOption, ResultType.UnknownError, "Can not find Id");
            }
            else
                return FunctionBase.Result(User, RunOption, ResultType.UnknownError, "Can not find Id");
        }
        else
            return FunctionBase.Result(User, RunOption, ResultType.UnknownError, "Can not find Id");
    }
    #endregion
    #region SaveToken
    /// <summary>
    /// Stores a token for the chosen business, then calls InitialToken on User.Business(RunOption,
    /// BusinessId) once the save succeeds. An absent TOKEN tag sends an empty string, which is
    /// accepted here, unlike in TokenBusiness.
    /// </summary>
    public static FunctionResult SaveToken(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The target id follows the same rule as UpdateBusiness, but no lookup checks that the
        // business exists before the save.
        int BusinessId = User.Business(RunOption).BusinessId;
        if (UltraCode.Contains("[BUSINESSID]"))
        {
            if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]", 0), DataRow, BaseDetail), out int NewBusinessId))
            {
                BusinessId = NewBusinessId;
            }
        }

        string Token = "";
        if (UltraCode.Contains("[TOKEN]"))
        {
            Token = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TOKEN]", "[/TOKEN]", 0), DataRow, BaseDetail);
        }

        SqlResult SaveResult = BusinessHandler.SaveToken(User, RunOption, BusinessId, Token);
        if (SaveResult.ResultType == ResultType.Success)
        {
            // InitialToken runs only after a successful save and before the debug check, so it
            // also runs in debug mode.
            User.Business(RunOption, BusinessId).InitialToken(User, RunOption);
            if (RunOption.DebugMode != DebugMode.NoDebug)
                return new FunctionResult("OK");
            else
                return new FunctionResult(ResultType.Success);
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, SaveResult);
        }
    }

    #endregion
    #region TokenBusiness
    /// <summary>
    /// Saves a token the way SaveToken does, but refuses an empty one and does not call
    /// InitialToken afterwards.
    /// </summary>
    public static FunctionResult TokenBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (BusinessInfo Info = new BusinessInfo())
        {
            int BusinessId = User.Business(RunOption).BusinessId;
            if (UltraCode.Contains("[BUSINESSID]"))
            {
                if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]", 0), DataRow, BaseDetail), out int NewBusinessId))
                {
                    BusinessId = NewBusinessId;
                }
            }

            string Token = "";
            if (UltraCode.Contains("[TOKEN]"))
            {
                Token = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TOKEN]", "[/TOKEN]", 0), DataRow, BaseDetail);
            }

            // A missing TOKEN tag, or one that compiles to null or empty, returns UnknownError
            // with the text TOKENISEMPTY and a warning status before anything is saved.
            if (string.IsNullOrEmpty(Token))
            {
                RunOption.RunStatus = RunStatus.Warning;
                return new FunctionResult(ResultType.UnknownError, "TOKENISEMPTY");
            }

            SqlResult SaveResult = BusinessHandler.SaveToken(User, RunOption, BusinessId, Token);
            if (SaveResult.ResultType == ResultType.Success)
            {
                if (RunOption.DebugMode != DebugMode.NoDebug)
                    return new FunctionResult("OK");
                else
                    return new FunctionResult(ResultType.Success);
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return FunctionBase.ToResult(User, RunOption, SaveResult);
            }
        }
    }
    #endregion

}
