/*
 * Works out what one user may do with one action and keeps the answer as four rights flags plus
 * where the grant came from. The main constructor checks the running application and the login,
 * then calls LoadAccess, LoadPermission or both, in an order set by Application.AccessType. Each
 * loader resolves an unknown action id, runs one stored procedure and fills the shared fields from
 * its first row, or resets them through Clear when no row comes back. ShowMessage turns the
 * outcome into a warning result, and ToDataRow exports the flags. AdvAccesses holds one AdvAccess
 * per user id and falls back to the parent id on lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AdvAccess : AdvBase
{
    public ActionItem ActionItem { get; set; }

    public AdvRules Rules { get; set; }

    public ActionMessage Message { get; set; }

    /// <summary>
    /// A loader sets this true when it finds a row and false when it finds none. The
    /// PermissionAccess fallback and ShowMessage both use it to tell a missing grant from a refused
    /// one.
    /// </summary>
    public bool IsRead;

    /// <summary>
    /// Records which loader supplied the current values: Access after LoadAccess reads a row,
    /// Permission after LoadPermission does.
    /// </summary>
    public AccessType AccessType { get; set; }

    public AccessSource Source;

    public int SourceGroup = -1;

    public bool SourcePlatform = false;
    /// <summary>
    /// Row ids from the matched record. They stay 0 until a row carrying them is read, and Clear
    /// does not reset them.
    /// </summary>
    public int UserAccessId { get; set; } = 0;
    public int UserPermissionId { get; set; } = 0;

    public int PermissionId { get; set; } = 0;

    /// <summary>
    /// The rights start false, so an object that was never loaded, or whose load found no row,
    /// grants nothing.
    /// </summary>
    public bool CanInsert = false;
    public bool CanEdit = false;
    /// <summary>
    /// Derived, not stored: true when either insert or edit is allowed. For example,
    /// CanInsert=false and CanEdit=true gives true.
    /// </summary>
    public bool CanSave { get { return CanInsert || CanEdit; } }
    public bool CanDelete = false;
    public bool CanView = false;

    #region New
    public AdvAccess()
    {
    }
    /// <summary>
    /// Copies the action, the read flag and the four rights from Base. Source, the ids and Message
    /// keep their defaults, and Rules is passed to the AdvRules copy constructor rather than
    /// assigned. A null Base yields an object with every right false.
    /// </summary>
    public AdvAccess(AdvAccess Base)
    {
        if(Base != null)
        {
            ActionItem = Base.ActionItem;

            IsRead = Base.IsRead;

            CanInsert = Base.CanInsert;
            CanEdit = Base.CanEdit;
            CanDelete = Base.CanDelete;
            CanView = Base.CanView;
            if(Base.Rules != null)
            {
                Rules = new AdvRules(Base.Rules);
            }
        }
    }
    /// <summary>
    /// A lookup runs only under ApplicationSource.SmartPlatform and only for a logged-in user.
    /// Otherwise Message is set to NotLogin or to an application-server error, and the rights stay
    /// false apart from the system-user case below.
    /// </summary>
    public AdvAccess(AdvUser User, RunOption RunOption, ActionItem ActionItem)
    {
        if (Application.ApplicationSource == ApplicationSource.SmartPlatform)
        {
            this.ActionItem = ActionItem;
            if (User.CheckLogin(RunOption))
            {
                // With Access or AccessPermission, the access row is tried first. Only
                // AccessPermission goes on to LoadPermission, and only when LoadAccess reports
                // NotExist; an error result from LoadAccess ends the chain.
                if(Application.AccessType == AccessType.AccessPermission || Application.AccessType == AccessType.Access) 
                {                    
                    Message = LoadAccess(User, RunOption, User.UserId, User.ParentId, ActionItem);
                    if (Message.ResultType == ResultType.NotExist && Application.AccessType == AccessType.AccessPermission)
                    {
                        Message = LoadPermission(User, RunOption, User.UserId, User.ParentId, ActionItem);
                    }
                }
                else
                {
                    // Every other mode starts with permissions, and of these only PermissionAccess
                    // may fall back to LoadAccess. A failed query result is kept as the final
                    // Message.
                    Message = LoadPermission(User, RunOption, User.UserId, User.ParentId, ActionItem);
                    // LoadPermission returns Success even when no row is found, never NotExist, so
                    // IsRead tells that case apart for the fallback to LoadAccess.
                    if ((Message.ResultType == ResultType.NotExist || (Message.ResultType == ResultType.Success && !IsRead)) && Application.AccessType == AccessType.PermissionAccess)
                    {
                        Message = LoadAccess(User, RunOption, User.UserId, User.ParentId, ActionItem);
                    }
                }
            }
            else
            {
                Message = new ActionMessage(ResultType.NotLogin, Messages.UserNotLogin, string.Empty);
            }
        }
        else
        {
            // کاربر فعلی  برابر با 
            //    0: System
            if (User.UserId == 0)
            {
                // The system user gets CanView from whether it has the UserKey setting, while
                // Message still reports the server error.
                CanView = User.HasSettings("UserKey");
            }

            Message = new ActionMessage(ResultType.Error, Messages.ErrorApplicationServer, string.Empty);
        }
    }
    #endregion

    #region LoadData
    /// <summary>
    /// Fills the rights from the first row of SpSelectAccess for this user, parent, program and
    /// action. It returns Success; NotExist when no row comes back; NotFindAction when the action
    /// cannot be resolved or has id 0; or the query's own failure.
    /// </summary>
    private ActionMessage LoadAccess(AdvUser User, RunOption RunOption, long UserId, long ParentId, ActionItem ActionItem)
    {
        // An ActionId of -1 means the id is not yet resolved. GetActionId is asked to fill it, and
        // any non-Success outcome becomes NotFindAction.
        if (ActionItem.ActionId == -1)
        {
            ActionMessage Message;
            ActionItem.GetActionId(User, RunOption, out Message);
            if (Message.ResultType != ResultType.Success)
            {
                return new ActionMessage(ResultType.NotFindAction);
            }
        }


        // An id of 0, after resolution, is treated as an action with no code, so no query is run.
        if (ActionItem.ActionId != 0)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                using (DetailList DetailList = new DetailList())
                {
                    DetailList.Add("UserId", UserId, FieldType.Integer);
                    DetailList.Add("ParentId", ParentId, FieldType.Integer);
                    DetailList.Add("ProgramId", ActionItem.ActProgram, FieldType.Integer);
                    DetailList.Add("ObjectId", ActionItem.ActionId, FieldType.Integer);

                    // The using block disposes the data reader on every return path, including the
                    // returns inside it.
                    using (AdvData SqlData = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectAccess", DetailList))
                    {
                        if (SqlData.SqlResult.ResultType == ResultType.Success)
                        {
                            // Only the first row is read; any further rows are ignored.
                            if (SqlData.Read())
                            {
                                IsRead = true;

                                // A null or empty column leaves the flag at its current value
                                // instead of setting it false.
                                if (!SqlData.IsNullOrEmpty("CanView")) CanView = Code.CheckBoolean(SqlData["CanView"].ToString());

                                if (!SqlData.IsNullOrEmpty("CanInsert")) CanInsert = Code.CheckBoolean(SqlData["CanInsert"].ToString());

                                if (!SqlData.IsNullOrEmpty("CanEdit")) CanEdit = Code.CheckBoolean(SqlData["CanEdit"].ToString());

                                if (!SqlData.IsNullOrEmpty("CanDelete")) CanDelete = Code.CheckBoolean(SqlData["CanDelete"].ToString());

                                int Value;
                                // A SourceId that does not parse keeps the current Source. A
                                // parsed value is cast to AccessSource without a range check, so a
                                // number with no enum name is stored as it is.
                                if (SqlData["SourceId"] != null)
                                {
                                    if (int.TryParse(SqlData["SourceId"].ToString(), out Value))
                                    {
                                        Source = (AccessSource)Value;
                                    }
                                }
                                if (SqlData["SourceGroup"] != null)
                                {
                                    if (int.TryParse(SqlData["SourceGroup"].ToString(), out Value))
                                    {

                                    }
                                }

                                if (SqlData["SourcePlatform"] != null)
                                {
                                    SourcePlatform = Code.CheckBoolean(SqlData["SourcePlatform"].ToString());
                                }

                                if (SqlData["UserAccessId"] != null)
                                {
                                    if (int.TryParse(SqlData["UserAccessId"].ToString(), out Value))
                                    {
                                        UserAccessId = Value;
                                    }
                                }

                                // Marks the current values as coming from the access lookup.
                                AccessType = AccessType.Access;

                                return new ActionMessage(ResultType.Success);
                            }
                            else
                            {
                                // هیچ رکوردی یافت نشد
                                IsRead = false;
                                // Reset first, so no rights from an earlier row remain when
                                // NotExist is reported.
                                Clear();

                                return new ActionMessage(ResultType.NotExist);
                            }
                        }
                        else
                        {
                            // Query failures are passed on with their own result type and
                            // messages, and the flags and IsRead are left untouched.
                            return new ActionMessage(SqlData.SqlResult.ResultType, SqlData.SqlResult.Message, SqlData.SqlResult.ResultMessage);
                        }
                    }
                }
            }
        }
        else
        {
            // اقدام تعریف نشده و یا فاقد کد می باشد
            IsRead = false;
            Clear();

            return new ActionMessage(ResultType.NotFindAction);
        }
    }
    /// <summary>
    /// Follows the same flow as LoadAccess but against SpSelectPermission, and it also reads the
    /// two permission ids. It runs the query for any resolved id, including 0.
    /// </summary>
    private ActionMessage LoadPermission(AdvUser User, RunOption RunOption, long UserId, long ParentId, ActionItem ActionItem)
    {
        if (ActionItem.ActionId == -1)
        {
            ActionMessage Message;
            ActionItem.GetActionId(User, RunOption, out Message);
            if (Message.ResultType != ResultType.Success)
            {
                return new ActionMessage(ResultType.NotFindAction);
            }
        }
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (DetailList DetailList = new DetailList())
            {
                DetailList.Add("UserId", UserId, FieldType.Integer);
                DetailList.Add("ParentId", ParentId, FieldType.Integer);
                DetailList.Add("ProgramId", ActionItem.ActProgram, FieldType.Integer);
                DetailList.Add("ObjectId", ActionItem.ActionId, FieldType.Integer);

                using (AdvData SqlData = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectPermission", DetailList))
                {
                    if (SqlData.SqlResult.ResultType == ResultType.Success)
                    {
                        if (SqlData.Read())
                        {
                            IsRead = true;

                            if (SqlData["UserPermissionId"] != null)
                            {
                                if (int.TryParse(SqlData["UserPermissionId"].ToString(), out int Value))
                                {
                                    UserPermissionId = Value;
                                }
                            }
                            if (SqlData["PermissionId"] != null)
                            {
                                if (int.TryParse(SqlData["PermissionId"].ToString(), out int Value))
                                {
                                    PermissionId = Value;
                                }
                            }

                            // The four flags and SourcePlatform here use Convert.ToBoolean. It
                            // accepts only true or false text in any case, with surrounding
                            // spaces, and throws FormatException for other text such as "1".
                            if (!SqlData.IsNullOrEmpty("CanView")) CanView = Convert.ToBoolean(SqlData["CanView"].ToString());

                            if (!SqlData.IsNullOrEmpty("CanInsert")) CanInsert = Convert.ToBoolean(SqlData["CanInsert"].ToString());

                            if (!SqlData.IsNullOrEmpty("CanEdit")) CanEdit = Convert.ToBoolean(SqlData["CanEdit"].ToString());

                            if (!SqlData.IsNullOrEmpty("CanDelete")) CanDelete = Convert.ToBoolean(SqlData["CanDelete"].ToString());

                            if (SqlData["SourceId"] != null)
                            {
                                if (int.TryParse(SqlData["SourceId"].ToString(), out int Value))
                                {
                                    Source = (AccessSource)Value;
                                }
                            }
                            if (SqlData["SourceGroup"] != null)
                            {
                                if (int.TryParse(SqlData["SourceGroup"].ToString(), out int Value))
                                {

                                }
                            }

                            if (SqlData["SourcePlatform"] != null)
                            {
                                SourcePlatform = Convert.ToBoolean(SqlData["SourcePlatform"].ToString());
                            }

                            // Marks the current values as coming from the permission lookup.
                            AccessType = AccessType.Permission;

                            return new ActionMessage(ResultType.Success);
                        }
                        else
                        {
                            // هیچ رکوردی یافت نشد
                            IsRead = false;
                            Clear();

                            return new ActionMessage(ResultType.Success);
                        }
                    }
                    else
                    {
                        return new ActionMessage(SqlData.SqlResult.ResultType, SqlData.SqlResult.Message, SqlData.SqlResult.ResultMessage);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resets the four rights, Source and SourcePlatform, and clears any loaded rules. IsRead,
    /// AccessType, SourceGroup and the three ids keep their values.
    /// </summary>
    public void Clear()
    {
        CanView = false;
        Source = AccessSource.None;
        SourcePlatform = false;

        CanInsert = false;
        CanEdit = false;
        CanDelete = false;

        if (Rules != null) Rules.Clear();
    }
    #endregion

    #region LoadRules
    /// <summary>
    /// Appends the rows of SpSelectUserRules for the logged-in user, the user's current program and
    /// ObjectId. Rules is created on the first row, so it stays null when there are none. Nothing
    /// happens for a user who is not logged in, and rules already held are not removed first.
    /// </summary>
    public void LoadRules(AdvUser User, RunOption RunOption, int ObjectId)
    {
        if (User.CheckLogin(RunOption))
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                using (DetailList DetailList = new DetailList())
                {
                    DetailList.Add("UserId", User.UserId.ToString(), FieldType.Integer);
                    DetailList.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Integer);
                    DetailList.Add("ObjectId", ObjectId, FieldType.Integer);
                    // This reader is not in a using block, so the finally below disposes it even
                    // when reading a row throws.
                    AdvData SqlData = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectUserRules", DetailList);
                    try
                    {
                        while (SqlData.Read())
                        {
                            if (Rules == null) Rules = new AdvRules();

                            // A row whose ObjectRuleId or UserId does not parse as an integer is
                            // skipped. ObjectRuleCode becomes an empty string when its column is
                            // null or empty.
                            if (int.TryParse(SqlData["ObjectRuleId"].ToString(), out int ObjectRuleId) && int.TryParse(SqlData["UserId"].ToString(), out int LTUserId))
                            {
                                string ObjectRuleCode = "";
                                if (!SqlData.IsNullOrEmpty("ObjectRuleCode"))
                                {
                                    ObjectRuleCode = SqlData["ObjectRuleCode"].ToString();
                                }

                                Rules.Add(ObjectRuleId, ObjectRuleCode, LTUserId, Code.CheckBoolean(SqlData["CanUse"].ToString()));
                            }
                        }
                    }
                    finally
                    {
                        if (SqlData != null) SqlData.Dispose();
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Builds the denial result. A JSON object holding the action, the chosen result type, the user
    /// context when logged in and the last load message goes through Application.ShowProlog as a
    /// warning, and the returned result is switched to that result type.
    /// </summary>
    public ActionResult ShowMessage(AdvUser User, RunOption RunOption, ActionItem ActionItem)
    {
        using (DetailList DetailList = new DetailList())
        {
            string Name = ActionItem.ActName;

            // When an object is attached, its name replaces the action name passed to ShowProlog.
            if (ActionItem.Object != null)
            {
                Name = ActionItem.Object.ObjectName;
            }

            DetailList.Add("ActionName", ActionItem.ActName);
            DetailList.Add("ActionProgram", ActionItem.ActProgram.ToString());

            ResultType ResultType = ResultType.NotAccess;
            // UserId -1 gives NotLogin. Otherwise IsRead true (a row was found) gives NotAccess,
            // and IsRead false gives NotFindAccess.
            if (User.UserId == -1)
            {
                ResultType = ResultType.NotLogin;
            }
            else if (IsRead == true)
            {
                ResultType = ResultType.NotAccess;
            }
            else
            {
                ResultType = ResultType.NotFindAccess;
            }

            DetailList.Add("ResultType", ResultType.ToString());

            if (User.CheckLogin(RunOption))
            {
                DetailList.Add("UserId", User.UserId.ToString());
                DetailList.Add("ParentId", User.ParentId.ToString());
                DetailList.Add("Parent", User.ParentName.ToString());
                DetailList.Add("ProgramId", User.Program(RunOption).ProgramId.ToString());
            }

            // Message is null when this object came from the parameterless or copy constructor, so
            // the load message is added only when one exists.
            if (Message != null)
            {
                DetailList.Add("Message", Message.Message.ToString());

                if (Message.Note != null)
                {
                    DetailList.Add("Note", Message.Note.ToString());
                }
            }

            ActionResult Return = Application.ShowProlog(User, RunOption, LogType.Warning, ResultType, Name, ResultType.ToString(), DetailCompiler.SaveToJson(DetailList, DetailType.Object));

            // An anonymous user also gets a warning notice with the {close:false} option. Any
            // other user has the admin theme set on RunOption.
            if (User.UserId == -1)
            {
                Return.Append(JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorInLogin), "{close:false}"));
            }
            else
            {
                RunOption.ThemesType = ThemesType.AdminThemes;
            }

            return Return.ChangeType(ResultType);
        }
    }

    /// <summary>
    /// Exports the rights and source fields as one row, plus the action id, name and title when an
    /// ActionItem is set. ObjectName is taken from ActAction.
    /// </summary>
    public AdvDataRow ToDataRow()
    {
        AdvDataRow DataRow = new AdvDataRow();
        if (ActionItem != null)
        {
            DataRow.Add("ObjectId", ActionItem.ActionId);
            DataRow.Add("ObjectName", ActionItem.ActAction);
            DataRow.Add("ObjectTitle", ActionItem.ActTitle);
        }
        DataRow.Add("CanView", CanView);
        DataRow.Add("CanInsert", CanInsert);
        DataRow.Add("CanEdit", CanEdit);
        DataRow.Add("CanDelete", CanDelete);
        DataRow.Add("Source", Source);
        DataRow.Add("SourcePlatform", SourcePlatform);

        return DataRow;
    }

    #region Dispose
    private bool disposed = false;
    /// <summary>
    /// The disposed flag makes sure Rules is disposed at most once, and only on an explicit
    /// Dispose, not from the finalizer. base.Dispose still runs on every call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Rules != null) Rules.Dispose();
            }
            this.disposed = true;
        }
        base.Dispose(disposing);
    }
    #endregion
}


/// <summary>
/// Keeps at most one AdvAccess per user id, in ascending id order.
/// </summary>
public class AdvAccesses : AdvBase
{
    private SortedDictionary<long, AdvAccess> Items;

    #region New
    public AdvAccesses()
    {

    }
    #endregion

    /// <summary>
    /// Creates the dictionary on first use. When UserId is already present, the new object is not
    /// stored but is still returned, so the return value does not show whether it was kept.
    /// </summary>
    public AdvAccess Add(long UserId, AdvAccess Access)
    {
        if (Items == null) Items = new SortedDictionary<long, AdvAccess>();

        if (!Items.ContainsKey(UserId))
        {
            Items.Add(UserId, Access);
        }
        return Access;
    }

    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }


    /// <summary>
    /// Yields the stored objects in ascending user-id order, or nothing before the first Add.
    /// </summary>
    public IEnumerator<AdvAccess> GetEnumerator()
    {
        if (Items != null && Items.Values != null)
        {
            return Items.Values.GetEnumerator();
        }
        return Enumerable.Empty<AdvAccess>().GetEnumerator();
    }
    /// <summary>
    /// Tries the user's own id first and the parent id only when that is missing. For example, with
    /// an entry only for 5, a user with id 7 and parent 5 gets the entry for 5. Returns null when
    /// neither key is present.
    /// </summary>
    public AdvAccess this[AdvUser User]
    {
        get
        {
            if (Items != null)
            {
                if (Items.ContainsKey(User.UserId))
                {
                    return Items[User.UserId];
                }
                else if (Items.ContainsKey(User.ParentId))
                {
                    return Items[User.ParentId];
                }
                return null;
            }
            return null;
        }
    }
    /// <summary>
    /// Checks the same two keys, in the same order, as the indexer.
    /// </summary>
    public bool Contains(AdvUser User)
    {
        if (Items != null)
        {
            if (Items.ContainsKey(User.UserId))
            {
                return true;
            }
            else if (Items.ContainsKey(User.ParentId))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public void Clear()
    {
        if (Items != null) Items.Clear();
    }

    #region Dispose
    private bool disposed = false;
    /// <summary>
    /// Drops the references without disposing the stored AdvAccess objects.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Clear();
                    Items = null;
                }
            }
            this.disposed = true;
        }
        base.Dispose(disposing);
    }
    #endregion
}
