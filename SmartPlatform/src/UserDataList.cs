/*
 * Maps data-list names to handlers that load user-related data. Initial registers each name in
 * DataList, several with a singular and a plural alias for the same handler. Every handler has the
 * same signature, so they can all be called in the same way. Each one passes on only the arguments
 * its query needs to UserControl, UserMenuControl or the business layer.
 */
using System.Collections.Generic;
using System.Web;

internal class UserDataList
{
    /// <summary>
    /// در هنگام اجرای برنامه برای دسترسی به جدول پایه مورد نظر از طریق برنامه خارجی استفاده می‌شود
    /// برای جدول موردنظر بوسیله کاربران
    /// </summary>
    public static void Initial()
    {
        // The singular and plural keys point to the same method, so either name returns the same
        // data.
        DataList.Add("note", NoteToDataList);
        DataList.Add("notes", NoteToDataList);
        DataList.Add("NoteTags", NoteTagToDataList);

        DataList.Add("clipboard", ClipboardToDataList);
        DataList.Add("clipboards", ClipboardToDataList);

        DataList.Add("message", MessageToDataList);
        DataList.Add("messages", MessageToDataList);
        DataList.Add("messageTag", MessageTagToDataList);

        DataList.Add("menu", MenuToDataList);
        DataList.Add("menus", MenuToDataList);

        DataList.Add("user", UserToDataList);
        DataList.Add("users", UsersToDataList);

        DataList.Add("sessions", SessionsToDataList);

        DataList.Add("logs", LogsToDataList);
    }

    #region User List
    private static AdvData NoteToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Notes and clipboards share UserControl.Notes and differ only in the note type passed.
        return UserControl.Notes(User, RunOption, SqlPaging, UserNoteType.StickyNote,"");
    }

    private static AdvData NoteTagToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return UserControl.NoteTags(User, RunOption, SqlPaging);
    }

    private static AdvData ClipboardToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return UserControl.Notes(User, RunOption, SqlPaging, UserNoteType.ClipBoard, "");
    }

    private static AdvData MessageToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Messages are requested with UserMessageType.Unknown and the caller's paging.
        return UserControl.Messages(User, RunOption, SqlPaging, UserMessageType.Unknown);
    }

    private static AdvData MessageTagToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return UserControl.MessageTags(User, RunOption, SqlPaging);
    }

    private static AdvData MenuToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Paging is not passed on here; all menus of type Application are loaded and then
        // converted to an AdvData for the grid.
        return UserMenuControl.Menus(User, RunOption, UserMenuType.Application, BaseDetail).ToData(User, RunOption);
    }

    private static AdvData UserToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        long UserId;
        // UserId must be present and parse as a long: "42" loads user 42, while a missing value or
        // "abc" returns NotValid with -1 and the not-found message.
        if (BaseDetail["UserId"] != null && long.TryParse(BaseDetail["UserId"].ToString(), out UserId))
            return UserControl.GetData(User, RunOption, UserId);
        else
            return new AdvData(ResultType.NotValid, -1, User.Message(Messages.ErrorNotFindItem));
    }

    private static AdvData UsersToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Each filter takes the positional key Param1 first and the named key ParentId second:
        // with Param1 "5" and ParentId "7" the value is "5", and with neither it stays empty.
        var ParentId = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("Param1"))
            ParentId = BaseDetail["Param1"].ToString();
        else if (!BaseDetail.IsNullOrEmpty("ParentId"))
            ParentId = BaseDetail["ParentId"].ToString();
        var Text = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("Param2"))
            Text = BaseDetail["Param2"].ToString();
        else if (!BaseDetail.IsNullOrEmpty("Text"))
            Text = BaseDetail["Text"].ToString();
        var OrderBy = string.Empty;
        if (!BaseDetail.IsNullOrEmpty("Param3"))
            OrderBy = BaseDetail["Param3"].ToString();
        else if (!BaseDetail.IsNullOrEmpty("OrderBy"))
            OrderBy = BaseDetail["OrderBy"].ToString();

        // The three filters are passed on as strings together with the caller's paging.
        return User.Business(RunOption).Users(User, RunOption, SqlPaging, ParentId, Text, OrderBy);
    }

    private static AdvData SessionsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Sessions and logs need only the user and paging; the request details are not used.
        return UserControl.Session(User, RunOption, SqlPaging);
    }

    private static AdvData LogsToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return UserControl.Logs(User, RunOption, SqlPaging);
    }

    #endregion
}
