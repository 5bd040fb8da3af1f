/// <summary>
/// Runs business-record actions described by a tag script, choosing the handler from the
/// [ACTIONTYPE] tag without regard to case. Each handler pulls further tags out of UltraCode,
/// resolves them with ShortCodes.Compile against DataRow and BaseDetail, and then saves through
/// BusinessHandler. The target business is the user's current one unless [BUSINESSID] compiles to
/// an integer. Every failure path sets RunOption.RunStatus to Warning before it returns. A success
/// gives "OK" when DebugMode is above zero and a plain Success result otherwise.
/// </summary>
internal static class UltraBusiness
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]"); ;
        // The action type is lower-cased first, so "Update" and "UPDATE" both reach
        // UpdateBusiness. Any other value, including an empty tag, returns the parameter error.
        switch (ActionType.ToLower())
        {
            case "insert":
                return InsertBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "update":
                return UpdateBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete":
                return DeleteBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "savetoken":
                return SaveToken(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "token":
                return TokenBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                {
                    return new ActionResult(User.Message(Messages.ErrorInParameter));
                }
        }
    }
    /// <summary>
    /// Returns success without reading the script or touching any stored data.
    /// </summary>
    public static ActionResult InsertBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Loads the stored business into a fresh BusinessInfo and lets each tag in the script
    /// overwrite one field. The edited copy then goes to BusinessHandler.Save. A tag that is absent
    /// leaves the copied value as it was.
    /// </summary>
    public static ActionResult UpdateBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        using (BusinessInfo Item = new BusinessInfo())
        {
            // The id starts as the user's current business. A [BUSINESSID] value that int.TryParse
            // rejects, such as "abc" or an empty result, is ignored and the current id stays.
            int businessid = User.Business(RunOption).BusinessId;
            if (UltraCode.Contains("[BUSINESSID]"))
                if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]"), DataRow, BaseDetail), out int result)) { businessid = result; }

            // Only Item is used after this block, because the looked-up source is disposed when
            // the block ends.
            using (Business BusinessSource = User.Businesses(RunOption)[businessid])
            {
                // A null lookup means the user has no business with this id, and nothing is saved.
                if (BusinessSource != null)
                {
                    Item.Copy(BusinessSource);
                }
                else
                {
                    RunOption.RunStatus = RunStatus.Warning;
                    return new ActionResult(ResultType.NotValid, User.Message(Messages.ErrorFindBusiness));
                }
            }
            if (UltraCode.Contains("[CENTRAL]"))
            {
                // Code.CheckBoolean turns the compiled text into the central flag.
                Item.BusinessCentral = Code.CheckBoolean(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CENTRAL]", "[/CENTRAL]"), DataRow, BaseDetail));
            }
            if (UltraCode.Contains("[CODE]"))
            {
                Item.BusinessCode = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CODE]", "[/CODE]"), DataRow, BaseDetail);
            }
            if (UltraCode.Contains("[NAME]"))
            {
                string name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NAME]", "[/NAME]"), DataRow, BaseDetail);
                // An empty compiled name returns NotValid at once. Because the save only runs
                // later, a blank [NAME] stops the whole update.
                if (!string.IsNullOrEmpty(name))
                {
                    Item.BusinessName = name;
                }
                else
                {
                    RunOption.RunStatus = RunStatus.Warning;
                    return new ActionResult(ResultType.NotValid, User.Message(Messages.ErrorNameIsNotValid));
                }
            }
            if (UltraCode.Contains("[TITLE]"))
            {
                string title = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TITLE]", "[/TITLE]"), DataRow, BaseDetail);
                // An empty title is refused in the same way as an empty name and returns the same
                // name error message.
                if (!string.IsNullOrEmpty(title))
                {
                    Item.BusinessTitle = title;
                }
                else
                {
                    RunOption.RunStatus = RunStatus.Warning;
                    return new ActionResult(ResultType.NotValid, User.Message(Messages.ErrorNameIsNotValid));
                }
            }
            if (UltraCode.Contains("[LOGO]"))
            {
                Item.BusinessLogo = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[LOGO]", "[/LOGO]"), DataRow, BaseDetail);
            }
            if (UltraCode.Contains("[WEBSITE]"))
            {
                Item.BusinessWebsite = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[WEBSITE]", "[/WEBSITE]"), DataRow, BaseDetail);
            }
            if (UltraCode.Contains("[EMAIL]"))
            {
                Item.BusinessEmail = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[EMAIL]", "[/EMAIL]"), DataRow, BaseDetail);
            }
            if (UltraCode.Contains("[TAXID]"))
            {
                Item.BusinessTaxId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TAXID]", "[/TAXID]"), DataRow, BaseDetail);
            }
            if (UltraCode.Contains("[POST]"))
            {
                Item.BusinessPost = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[POST]", "[/POST]"), DataRow, BaseDetail);
            }
            if (UltraCode.Contains("[ADDRESS]"))
            {
                Item.BusinessAddress = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[ADDRESS]", "[/ADDRESS]"), DataRow, BaseDetail);
            }
            if (UltraCode.Contains("[ORDER]"))
            {
                string order = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[ORDER]", "[/ORDER]"), DataRow, BaseDetail);
                // An empty or non-integer order is skipped without any error. For example, "12"
                // sets the order to 12, while "twelve" keeps the copied order.
                if (!string.IsNullOrEmpty(order) && int.TryParse(order, out int result))
                {
                    Item.BusinessOrder = result;
                }
            }
            // The save runs only after every field has been applied. Any NotValid return above
            // means nothing reached storage.
            SqlResult Result = BusinessHandler.Save(User, RunOption, Item);
            if (Result.ResultType == ResultType.Success)
            {
                // When DebugMode is above zero the method returns "OK" here, so the
                // Application.Businesses update below is not reached.
                if (RunOption.DebugMode > 0) return new ActionResult("OK");
                // After a successful save the shared Application.Businesses collection is updated.
                // A positive id copies Item's values into the cached entry if one exists. An id
                // that is not positive adds Item as a new detail entry. A positive id with no
                // cached entry changes nothing.
                if (Item.BusinessId > 0)
                {
                    Business BusinessSource = Application.Businesses[Item.BusinessId];
                    if (BusinessSource != null) BusinessSource.Copy(Item);
                }
                else
                {
                    Application.Businesses.Add(User, RunOption, Item.ToDetail());
                }
                return new ActionResult(ResultType.Success);
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                // This failure result carries the fixed text "ERROR-RESULT" and not a message
                // taken from Result.
                return new ActionResult(ResultType.Error, "ERROR-RESULT");
            }
        }
    }
    public static ActionResult DeleteBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Saves a token for the chosen business. After a successful save it calls InitialToken on that
    /// business, and this happens in debug mode as well.
    /// </summary>
    public static ActionResult SaveToken(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        int businessid = User.Business(RunOption).BusinessId;
        if (UltraCode.Contains("[BUSINESSID]"))
            if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]"), DataRow, BaseDetail), out int result)) { businessid = result; }

        // The token starts empty, so a script without [TOKEN] still calls SaveToken with an empty
        // string.
        string token = "";
        if (UltraCode.Contains("[TOKEN]"))
        {
            token = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TOKEN]", "[/TOKEN]"), DataRow, BaseDetail);
        }
        SqlResult Result = BusinessHandler.SaveToken(User, RunOption, businessid, token);
        if (Result.ResultType == ResultType.Success)
        {
            InitialResult initialResult = User.Business(RunOption, businessid).InitialToken(User, RunOption);
            if (RunOption.DebugMode > 0) return new ActionResult("OK");
            return new ActionResult(ResultType.Success);
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            // The failure text is Result.Message translated through User.Message.
            return new ActionResult(ResultType.Error, User.Message(Result.Message));
        }
    }

    /// <summary>
    /// Works like SaveToken, except that an empty token is refused with "TOKENISEMPTY" before any
    /// storage call. No InitialToken call follows the save.
    /// </summary>
    public static ActionResult TokenBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        using (BusinessInfo Item = new BusinessInfo())
        {
            int businessid = User.Business(RunOption).BusinessId;
            if (UltraCode.Contains("[BUSINESSID]"))
                if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]"), DataRow, BaseDetail), out int result)) { businessid = result; }

            string token = "";
            if (UltraCode.Contains("[TOKEN]"))
            {
                token = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TOKEN]", "[/TOKEN]"), DataRow, BaseDetail);
            }
            if (string.IsNullOrEmpty(token))
            {
                RunOption.RunStatus = RunStatus.Warning;
                return new ActionResult(ResultType.Error, "TOKENISEMPTY");
            }
            // This point is reached only with a non-empty token and a business id, either the
            // default one or one parsed from [BUSINESSID].
            SqlResult Result = BusinessHandler.SaveToken(User, RunOption, businessid, token);
            if (Result.ResultType == ResultType.Success)
            {
                if (RunOption.DebugMode > 0) return new ActionResult("OK");
                return new ActionResult(ResultType.Success);
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return new ActionResult(ResultType.Error, User.Message(Result.Message));
            }
        }
    }


}
