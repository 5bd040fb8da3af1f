using System;
/// <summary>
/// Provides methods to create data tables for various user-related data lists, such as notes, clipboards, sessions, logs, and more.
/// </summary>
internal class DataListUser
{
    /// <summary>
    /// Initializes the data list.
    /// </summary>
    public static void Initial()
    {
        // Singular and plural names share one builder, so both spellings reach the same data.
        DataList.Add("note", NoteToDataList);
        DataList.Add("notes", NoteToDataList);
        // Keys differ in casing ("note" against "NoteTags"); they must match exactly what clients
        // send unless DataList compares names without case.
        DataList.Add("NoteTags", NoteTagToDataList);
        DataList.Add("clipboard", ClipboardToDataList);
        DataList.Add("clipboards", ClipboardToDataList);
        DataList.Add("message", MessageToDataList);
        DataList.Add("messages", MessageToDataList);
        DataList.Add("messageTag", MessageTagToDataList);
        DataList.Add("Menu", MenuToDataList);
        DataList.Add("Menus", MenuToDataList);
        DataList.Add("User", UserToDataList);
        DataList.Add("Users", UsersToDataList);
        DataList.Add("Sessions", SessionsToDataList);
        DataList.Add("Logs", LogsToDataList);
        DataList.Add("UserBusiness", UserBusinessList);
        DataList.Add("UserProgram", UserProgramList);
        DataList.Add("Notifications", UserNotificationsList);
        DataList.Add("Authorizations", UserAuthorizationList);
    }
    #region Note Members

    /// <summary>
    /// Creates a datatable for sticky notes.
    /// </summary>
    private static AdvData NoteToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Sticky notes and clipboards read the same note source and differ only by UserNoteType;
        // the empty string is passed through unchanged.
        return UserHandler.Notes(User, RunOption, SqlPaging, UserNoteType.StickyNote, "");
    }
    /// <summary>
    /// Creates a datatable for note tags.
    /// </summary>

    private static AdvData NoteTagToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return UserHandler.NoteTags(User, RunOption, SqlPaging);
    }
    #endregion

    #region ClipBoard Members

    /// <summary>
    /// Creates a datatable for clipboards.
    /// </summary>
    private static AdvData ClipboardToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return UserHandler.Notes(User, RunOption, SqlPaging, UserNoteType.ClipBoard, "");
    }
    #endregion

    #region Message Members

    /// <summary>
    /// Creates a datatable for messages.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="SqlPaging">The SQL paging options.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail.</param>
    /// <returns>The created message data table.</returns>
    private static AdvData MessageToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Unknown is passed as the message type for every message list request.
        return UserHandler.Messages(User, RunOption, SqlPaging, UserMessageType.Unknown);
    }
    /// <summary>
    /// Creates a datatable for message tags.
    /// </summary>

    private static AdvData MessageTagToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return UserHandler.MessageTags(User, RunOption, SqlPaging);
    }
    #endregion

    #region Menu Members

    /// <summary>
    /// Creates a datatable for menu items.
    /// </summary>

    private static AdvData MenuToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Menus ignore paging and always use the Application menu type.
        return UserMenuHandler.Menus(User, RunOption, MenuType.Application).ToData(User, RunOption);
    }
    #endregion

    #region User Members

    /// <summary>
    /// Creates a datatable for a single user.
    /// </summary>
    /// <param name="User">The user object.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="SqlPaging">The SQL paging options.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail; contains the user id.</param>
    /// <returns>The created user description.</returns>
    private static AdvData UserToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        Int64 lResult;
        // A missing or non-numeric UserId returns ParametersNoFound with -1 instead of querying.
        if (BaseDetail["UserId"] != null && Int64.TryParse(BaseDetail["UserId"].ToString(), out lResult))
        {
            return UserHandler.GetData(User, RunOption, lResult);
        }
        return new AdvData(ResultType.ParametersNoFound, -1, User.Message(Messages.ErrorNotFindItem));
    }

    /// <summary>
    /// Creates a datatable for a list of users.
    /// </summary>
    private static AdvData UsersToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Get possible ParentId
        String sParentId = String.Empty;
        // Positional Param1..Param3 take priority over the named ParentId, Text and OrderBy keys;
        // each falls back to an empty string.
        if (!BaseDetail.IsNullOrEmpty("Param1"))
        {
            sParentId = BaseDetail["Param1"].ToString();
        }
        else
        if (!BaseDetail.IsNullOrEmpty("ParentId"))
        {
            sParentId = BaseDetail["ParentId"].ToString();
        }
        // Get possible query Text
        String sQuery = String.Empty;
        if (!BaseDetail.IsNullOrEmpty("Param2"))
        {
            sQuery = BaseDetail["Param2"].ToString();
        }
        else
        if (!BaseDetail.IsNullOrEmpty("Text"))
        {
            sQuery = BaseDetail["Text"].ToString();
        }
        // Get possible Order by text
        String sOrderBy = String.Empty;
        if (!BaseDetail.IsNullOrEmpty("Param3"))
        {
            sOrderBy = BaseDetail["Param3"].ToString();
        }
        else
        if (!BaseDetail.IsNullOrEmpty("OrderBy"))
        {
            sOrderBy = BaseDetail["OrderBy"].ToString();
        }
        // Which Business serves the query depends on the RunOption.
        return User.Business(RunOption).Users(User, RunOption, SqlPaging, sParentId, sQuery, sOrderBy);
    }
    /// <summary>
    /// Creates a sessions list.
    /// </summary>
    /// <param name="User">The user object.</param>
    /// <param name="RunOption">The run option object.</param>
    /// <param name="SqlPaging">The SQL paging object.</param>
    /// <param name="DataRow">The data row object.</param>
    /// <param name="BaseDetail">The base detail object.</param>
    /// <returns>The sessions list.</returns>
    private static AdvData SessionsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Sessions and logs are always for the calling user; DataRow and BaseDetail are not used.
        return UserHandler.Session(User, RunOption, SqlPaging);
    }
    private static AdvData LogsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return UserHandler.Logs(User, RunOption, SqlPaging);
    }

    /// <summary>
    /// Creates a user business list.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="SqlPaging">The SQL paging.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail. contains the user id</param>
    /// <returns>The user business list.</returns>
    private static AdvData UserBusinessList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // -1 is the default, but TryParse writes 0 on a failed parse, so a non-numeric UserId
        // sends 0, not -1.
        Int32 iUserId = -1;
        if (BaseDetail["UserId"] != null)
        {
            Int32.TryParse(BaseDetail["UserId"].ToString(), out iUserId);
        }

        return UserBusinessHandler.Loads(User, RunOption, iUserId);
    }
    /// <summary>
    /// Creates a user program list.
    /// </summary>
    /// <param name="User">The user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="SqlPaging">The SQL paging.</param>
    /// <param name="DataRow">The data row.</param>
    /// <param name="BaseDetail">The base detail. contains the user id</param>
    private static AdvData UserProgramList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        Int32 iUserId = -1;
        if (BaseDetail["UserId"] != null)
        {
            Int32.TryParse(BaseDetail["UserId"].ToString(), out iUserId);
        }
        // Same parsing rule as UserBusinessList: missing gives -1, unparsable gives 0.
        return UserProgramHandler.Loads(User, RunOption, iUserId);
    }
    /// <summary>
    /// Retrieves the user notifications list.
    /// </summary>
    /// <param name="User">The advanced user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="SqlPaging">The SQL paging.</param>
    /// <param name="DataRow">The advanced data row.</param>
    /// <param name="BaseDetail">The base detail list.</param>
    private static AdvData UserNotificationsList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Always the caller's own notifications; UserId is narrowed to Int32 by the cast.
        return UserNotificationHandler.Loads(User, RunOption, (Int32)User.UserId);
    }

    /// <summary>
    /// Retrieves the user authorization list.
    /// </summary>
    /// <param name="User">The advanced user.</param>
    /// <param name="RunOption">The run option.</param>
    /// <param name="SqlPaging">The SQL paging.</param>
    /// <param name="DataRow">The advanced data row.</param>
    /// <param name="BaseDetail">The base detail list.</param>
    private static AdvData UserAuthorizationList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Returns null instead of an empty AdvData when either Business or its authorizations are
        // missing, so callers must check for null.
        Business Business = User.Business(RunOption);
        if (Business != null)
        {
            if (Business.Authorazations != null)
            {
                return Business.Authorazations.ToData(User, RunOption);
            }
            return null;
        }
        else
        {
            return null;
        }
    }
    #endregion

}
