/*
 * Stores and reads which application role may view, insert, edit or delete an action object in a
 * program, along with per-role rule flags. The loaders send role, program and object ids to stored
 * procedures on the platform source. They copy the first returned row into a ProgramAccess that
 * the caller passes by ref, and report the outcome as an ActionMessage. The savers first look up
 * an existing row for the same role, program and object, then update it under the found key or
 * insert a new one. Load(ActionItem) caches built accesses on the action's Accesses collection,
 * while ShowMessage and SelectAccess turn a denied access into a logged error page or an access
 * summary page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;


/// <summary>
/// Holds no fields. Each member that queries the database opens its own SqlOption in a using block,
/// so the option is disposed when the member returns, including on the early returns inside those
/// blocks.
/// </summary>
public static class ProgramAccessHandler
{
    /// <summary>
    /// Returns every non-deleted ProgramAccessInfo row for one program. It reads from the program
    /// source, whereas most other members use the platform source. The AdvData is handed back
    /// outside any using block, so the caller must dispose it.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Program))
        {
            // ProgramId is an int, so its text holds only digits and an optional minus sign. For
            // 12 the condition reads (ProgramId=12)and(Deleted=0).
            string Query = "Select * from ProgramAccessInfo where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, Option, Query);
        }
    }

    /// <summary>
    /// Reads the four Can* columns of at most one non-deleted ProgramAccess row for an object, role
    /// and program, from the program source. The caller owns and disposes the returned AdvData.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ProgramId, int ApplicationRoleId, string ObjectId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Program))
        {
            // ObjectId arrives as text and goes through SqlNumber. "15" is written as 15, while
            // "x15" becomes NULL and the equality matches no row. The two int ids are written as
            // their plain digits.
            string Query = "Select top 1 CanView,CanInsert,CanEdit,CanDelete from ProgramAccess where (ObjectId=" + SqlNumber(ObjectId) + ")and(ApplicationRoleId=" + ApplicationRoleId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, Option, Query);
        }
    }

    /// <summary>
    /// Load Access
    /// </summary>
    public static ActionMessage LoadAccess(AdvUser User, RunOption RunOption, int ApplicationRoleId, ActionItem ActionItem, ref ProgramAccess Access)
    {
        // An ActionId of -1 means the id has not been resolved yet, so it is looked up first and
        // any failure is returned as is. After the lookup an id of 0 means no action matched,
        // which takes the final branch that clears Access.
        if (ActionItem.ActionId == -1)
        {
            // Filled by GetActionId. The branch below reads ActionItem.ActionId again after this
            // call, so which branch runs depends on the id the lookup leaves on the action, not on
            // this message.
            ActionMessage Result;
            ActionItem.GetActionId(User, RunOption, out Result);
            if (Result.ResultType != ResultType.Successfull)
            {
                // The lookup's own message is returned unchanged and Access is not touched, so it
                // keeps whatever IsRead state and flags it held on entry.
                return Result;
            }
        }
        // Any id other than 0 is sent to the procedure as the ObjectId.
        if (ActionItem.ActionId != 0)
        {
            // Access rows come from the platform source here, unlike Loads and Load, which use the
            // program source.
            using (SqlOption platformOption = new SqlOption(SqlSource.Platform))
            {
                //Check
                using (JsonList Detail = new JsonArray())
                {
                    // The role comes from the caller, while ProgramId and ObjectId come from the
                    // action itself rather than from the user's current program.
                    Detail.Add("ApplicationRoleId", ApplicationRoleId);
                    Detail.Add("ProgramId", ActionItem.ActProgram);
                    Detail.Add("ObjectId", ActionItem.ActionId);
                    // SpSelectAccess runs with these three values. The using block disposes Data
                    // on every return below.
                    using (AdvData Data = Application.Query.ExecPro(User, RunOption, platformOption, "SpSelectAccess", Detail))
                    {
                        // A failed procedure call is passed back as its SqlResult. Like the lookup
                        // failure above, it leaves Access neither cleared nor marked read.
                        if (Data.SqlResult.ResultType != ResultType.Successfull)
                        {
                            return new ActionMessage(Data.SqlResult);
                        }
                        //Read
                        if (Data.Read())
                        {
                            // Only the first row is read. Any further rows the procedure returns
                            // are ignored.
                            Access.IsRead = true;

                            //Can
                            if (!Data.IsNullOrEmpty("CanView"))
                            {
                                // A null or empty column skips the assignment, so the flag keeps
                                // the value Access already had instead of being reset to null. The
                                // same holds for the other three flags. The cast fits the nullable
                                // Can* properties, whose null state SaveAccess writes back as SQL
                                // null.
                                Access.CanView = (bool?)Code.CheckBoolean(Data["CanView"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanInsert"))
                            {
                                Access.CanInsert = (bool?)Code.CheckBoolean(Data["CanInsert"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanEdit"))
                            {
                                Access.CanEdit = (bool?)Code.CheckBoolean(Data["CanEdit"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanDelete"))
                            {
                                Access.CanDelete = (bool?)Code.CheckBoolean(Data["CanDelete"].ToString());
                            }
                        
                            //Data
                            Access.AccessLevel = AccessLevel.Access;
                            // SourceId is applied only when it parses as an int. Any other text
                            // keeps the previous Source value.
                            if (Data["SourceId"] != null)
                            {
                                int Pos;
                                if (int.TryParse(Data["SourceId"].ToString(), out Pos))
                                {
                                    // The cast does not check the range, so a number with no named
                                    // AccessSource member is still stored. ShowMessage's switch
                                    // then appends no source line for it.
                                    Access.Source = (AccessSource)Pos;
                                }
                            }

                            // SourceGroup is parsed here but never assigned to Access.
                            if (Data["SourceGroup"] != null)
                            {
                                int SourceGroup;
                                int.TryParse(Data["SourceGroup"].ToString(), out SourceGroup);
                            }

                            //Platform
                            if (Data["SourcePlatform"] != null)
                            {
                                // SourcePlatform is set only when its value is not null. Otherwise
                                // the value Access held before stays.
                                Access.SourcePlatform = Code.CheckBoolean(Data["SourcePlatform"].ToString());
                            }

                            if (Data["ProgramAccessId"] != null)
                            {
                                int ProgramAccessId;
                                // A non-numeric id leaves the previous ProgramAccessId in place.
                                // ShowMessage adds it to the log attributes only when it is above
                                // 0.
                                if (int.TryParse(Data["ProgramAccessId"].ToString(), out ProgramAccessId))
                                {
                                    Access.ProgramAccessId = ProgramAccessId;
                                }
                            }

                            // Success is returned only after a row was read, with IsRead already
                            // set to true.
                            return new ActionMessage(ResultType.Successfull,
                              Messages.Success);
                        }
                        else
                        {
                            // With no matching row Access is emptied and marked unread.
                            // ShowMessage reports that state as ErrorNotFindAccess rather than
                            // ErrorNotAccess.
                            Access.IsRead = false;
                            Access.Clear();
                            return new ActionMessage(ResultType.ErrorExist,
                               Messages.ErrorExist);
                        }
                    }
                }
            }
        }
        else
        {
            //Clear Access
            Access.IsRead = false;
            Access.Clear();
            // An ActionId of 0 empties Access just as a missing row does, but returns
            // ErrorNotFindAction. Callers can therefore tell an unknown action apart from an
            // action that has no access row.
            return new ActionMessage(ResultType.ErrorNotFindAction,
                                   Messages.ErrorNotFindAction);
        }
    }

    /// <summary>
    /// Builds an AdvRules list from SpSelectUserRules for one role and object, scoped to the user's
    /// current program.
    /// </summary>
    public static AdvRules LoadRules(AdvUser User, RunOption RunOption, int ApplicationRoleId, int ObjectId)
    {
        // The result is null both when the user is not logged in and when the procedure returns no
        // rows. Callers cannot tell the two apart, and they must handle null rather than an empty
        // list.
        if (User.CheckLogin(RunOption))
        {
            // Rules are read from the platform source.
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Detail = new JsonArray())
                {
                    Detail.Add("ApplicationRoleId", ApplicationRoleId.ToString());
                    // ProgramId always comes from the user's current program, so this method
                    // cannot fetch rules for any other program.
                    Detail.Add("ProgramId", User.Program(RunOption).ProgramId.ToString());
                    Detail.Add("ObjectId", ObjectId);
                    using (var Data = Application.Query.ExecPro(User, RunOption, option, "SpSelectUserRules", Detail))
                    {
                        // Rules is created only when the first row arrives, so zero rows leave it
                        // null.
                        AdvRules Rules = null;

                        // Fetch the data
                        while (Data.Read())
                        {
                            if (Rules == null)
                            {
                                Rules = new AdvRules();
                            }

                            int ObjectRuleId;
                            // Rows whose ObjectRuleId is not an int are skipped. A null
                            // ObjectRuleCode is stored as an empty string.
                            if (int.TryParse(Data["ObjectRuleId"].ToString(), out ObjectRuleId))
                            {
                                string objectRuleCode = "";
                                if (!Data.IsNullOrEmpty("ObjectRuleCode"))
                                {
                                    // The Add below stores the ApplicationRoleId parameter with
                                    // each rule, not a column from the row. For example, a row
                                    // with ObjectRuleId "8" and a null code adds rule 8 with code
                                    // "" for this role.
                                    objectRuleCode = Data["ObjectRuleCode"].ToString();
                                }

                                // Add the rule to the RuleList
                                Rules.Add(ObjectRuleId, objectRuleCode, ApplicationRoleId, Code.CheckBoolean(Data["CanUse"].ToString()));
                            }
                        }
                        // Returned from inside the using blocks, so Data, Detail and the option
                        // are all disposed before the caller receives the list.
                        return Rules;
                    }
                }
            }
        }

        return null; // No rules found or not logged in
    }



    /// <summary>
    /// Saves the CanUse setting of one rule for one role and returns the SqlResult of the insert or
    /// update.
    /// </summary>
    public static SqlResult SaveRules(AdvUser User, RunOption RunOption, int ApplicationRoleId, string ObjectRuleId, string CanUse, JsonList BaseDetail)
    {
        // The caller's current program is the default. The ProgramId from BaseDetail is used only
        // when the current program id is 0.
        string Program = User.Program(RunOption).ProgramId.ToString();
        // With current program 5, the value "5" is kept even if BaseDetail holds ProgramId 7. With
        // current program 0 and BaseDetail ProgramId 7 the result is "7". With 0 and no ProgramId
        // in BaseDetail it stays "0".
        if ((User.Program(RunOption).ProgramId == 0) && (BaseDetail["ProgramId"] != null))
        {
            Program = BaseDetail["ProgramId"].ToString();
        }

        // Detail is complete before the lookup, so the same list serves the insert or, once the
        // key is added, the update.
        using (JsonList Detail = new JsonArray())
        {
            //ID RULE
            Detail.Add("ObjectRuleId", ObjectRuleId);

            //USER ROLE
            Detail.Add("ApplicationRoleId", ApplicationRoleId.ToString());
                  
            //Current Program       
            Detail.Add("ProgramId", Program);

            //CanUse (Can, CantUse, Default)
            if (String.IsNullOrEmpty(CanUse))
            {
                // An empty or null CanUse is sent as the text null with Integer type, the same
                // form SaveAccess uses for an unset flag.
                Detail.Add("CanUse", "null", FieldType.Integer);
            }
            else
            {
                // Any other text is passed on as given, and nothing here checks that it is
                // numeric.
                Detail.Add("CanUse", CanUse, FieldType.Integer);
            }

            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // The lookup decides between insert and update so a role, program and rule keep a
                // single UserRules row. Program and ObjectRuleId arrive as strings and go through
                // SqlNumber, so a non-numeric value matches nothing and always leads to an insert.
                string DetailId = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select UserRuleId from UserRules where (ApplicationRoleId=" + ApplicationRoleId.ToString() + ")and(ProgramId=" + SqlNumber(Program) + ")and ObjectRuleId=" + SqlNumber(ObjectRuleId), "UserRuleId").Result.ToString();

                // Holds whichever of the two write results runs.
                SqlResult Result;
                // An empty scalar means no existing row, so a new one is inserted. Otherwise the
                // found id is added as the key and the existing row is updated.
                if (String.IsNullOrEmpty(DetailId))
                {
                    // The insert is told that UserRuleId is the key column of UserRules.
                    Result = Application.Query.ProInsert(User, RunOption, Option, "UserRules", Detail, "UserRuleId");
                }
                else
                {
                    // The found id is sent as a String field under the key column name that
                    // ProUpdate receives.
                    Detail.Add("UserRuleId", DetailId, FieldType.String);
                    Result = Application.Query.ProUpdate(User, RunOption, Option, "UserRules", Detail, "UserRuleId");
                }
                // The write result is returned as is, with no retry or further check.
                return Result;
            }
        }
    }

    /// <summary>
    /// Load Access
    /// </summary>
    public static ActionMessage LoadAccess(AdvUser User, RunOption RunOption, long ApplicationRoleId, long ParentId, ActionItem ActionItem, ref ProgramAccess Access)
    {
        // This overload scopes the lookup by ParentId as well. A failed action lookup is reported
        // as ErrorNotFindAction carrying the text of the underlying result type.
        if (ActionItem.ActionId == -1)
        {
            // Filled by GetActionId, exactly as in the int overload.
            ActionMessage Result;
            ActionItem.GetActionId(User, RunOption, out Result);
            if (Result.ResultType != ResultType.Successfull)
            {
                // Unlike the int overload, the lookup's message is replaced by ErrorNotFindAction
                // carrying Code.Message's text for the failed result type. The caller therefore
                // sees any lookup failure as a missing action.
                return new ActionMessage(ResultType.ErrorNotFindAction, Code.Message(Result.ResultType));
            }
        }


        // Zero again takes the final branch, which clears Access and reports ErrorNotFindAction.
        if (ActionItem.ActionId != 0)
        {
            using (SqlOption platformOption = new SqlOption(SqlSource.Platform))
            {
                //Check
                using (JsonList Detail = new JsonArray())
                {
                    Detail.Add("ApplicationRoleId", ApplicationRoleId);
                    // ParentId is the extra filter of this overload. Both ids arrive as long
                    // values.
                    Detail.Add("ParentId", ParentId);
                    Detail.Add("ProgramId", ActionItem.ActProgram);
                    Detail.Add("ObjectId", ActionItem.ActionId);
                    // SpSelectProgramAccess takes the place of SpSelectAccess but receives the
                    // same three ids plus ParentId.
                    using (AdvData Data = Application.Query.ExecPro(User, RunOption, platformOption, "SpSelectProgramAccess", Detail))
                    {
                        if (Data.SqlResult.ResultType != ResultType.Successfull)
                        {
                            // A failed call leaves Access untouched, as in the int overload.
                            return new ActionMessage(Data.SqlResult);
                        }
                        //Read
                        if (Data.Read())
                        {
                            // From here on the first row is copied into Access the same way as in
                            // the int overload: flags only when present, AccessLevel.Access, and
                            // parsed SourceId, SourcePlatform and ProgramAccessId.
                            Access.IsRead = true;

                            //Can
                            if (!Data.IsNullOrEmpty("CanView"))
                            {
                                Access.CanView = (bool?)Code.CheckBoolean(Data["CanView"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanInsert"))
                            {
                                Access.CanInsert = (bool?)Code.CheckBoolean(Data["CanInsert"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanEdit"))
                            {
                                Access.CanEdit = (bool?)Code.CheckBoolean(Data["CanEdit"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanDelete"))
                            {
                                Access.CanDelete = (bool?)Code.CheckBoolean(Data["CanDelete"].ToString());
                            }

                            //Data
                            Access.AccessLevel = AccessLevel.Access;
                            if (Data["SourceId"] != null)
                            {
                                int Pos;
                                if (int.TryParse(Data["SourceId"].ToString(), out Pos))
                                {
                                    // An out-of-range number is still stored, with the same effect
                                    // in ShowMessage as above.
                                    Access.Source = (AccessSource)Pos;
                                }
                            }

                            if (Data["SourceGroup"] != null)
                            {
                                int SourceGroup;
                                int.TryParse(Data["SourceGroup"].ToString(), out SourceGroup);
                            }

                            //Platform
                            if (Data["SourcePlatform"] != null)
                            {
                                Access.SourcePlatform = Code.CheckBoolean(Data["SourcePlatform"].ToString());
                            }

                            if (Data["ProgramAccessId"] != null)
                            {
                                int ProgramAccessId;
                                if (int.TryParse(Data["ProgramAccessId"].ToString(), out ProgramAccessId))
                                {
                                    // ProgramAccessId is kept only when it parses as an int.
                                    Access.ProgramAccessId = ProgramAccessId;
                                }
                            }

                            return new ActionMessage(ResultType.Successfull,
                              Messages.Success);
                        }
                        else
                        {
                            // No row gives the same cleared, unread Access and ErrorExist result
                            // as the int overload.
                            Access.IsRead = false;
                            Access.Clear();
                            return new ActionMessage(ResultType.ErrorExist,
                               Messages.ErrorExist);
                        }
                    }
                }
            }
        }
        else
        {
            //Clear Access
            Access.IsRead = false;
            Access.Clear();
            // An ActionId of 0 is reported as a missing action here as well.
            return new ActionMessage(ResultType.ErrorNotFindAction,
                                   Messages.ErrorNotFindAction);
        }
    }

    /// <summary>
    /// Load Access
    /// </summary>
    public static ActionMessage LoadPermission(AdvUser User, RunOption RunOption, long ApplicationRoleId, long ParentId, ActionItem ActionItem, ref ProgramAccess Access)
    {
        // Resolves an unset action id first, as the LoadAccess overloads do.
        if (ActionItem.ActionId == -1)
        {
            ActionMessage Result;
            ActionItem.GetActionId(User, RunOption, out Result);
            if (Result.ResultType != ResultType.Successfull)
            {
                // The failed lookup's Note is forwarded as text next to the Code.Message text, so
                // the caller sees why the action could not be resolved.
                return new ActionMessage(ResultType.ErrorNotFindAction, Code.Message(Result.ResultType), Result.Note.ToString(), null);
            }
        }

        // Zero clears Access and reports ErrorNotFindAction. Any other id is queried.
        if (ActionItem.ActionId != 0)
        {
            using (SqlOption platformOption = new SqlOption(SqlSource.Platform))
            {
                //Check
                using (JsonList Detail = new JsonArray())
                {
                    Detail.Add("ApplicationRoleId", ApplicationRoleId);
                    Detail.Add("ParentId", ParentId);
                    Detail.Add("ProgramId", ActionItem.ActProgram);
                    Detail.Add("ObjectId", ActionItem.ActionId);
                    // SpSelectUserPermission supplies policy and permission ids besides the Can*
                    // flags, scoped by role, parent, program and object.
                    using (AdvData Data = Application.Query.ExecPro(User, RunOption, platformOption, "SpSelectUserPermission", Detail))
                    {
                        if (Data.SqlResult.ResultType != ResultType.Successfull)
                        {
                            // A failed call returns its SqlResult and leaves Access unchanged.
                            return new ActionMessage(Data.SqlResult);
                        }
                        //Read
                        if (Data.Read())
                        {
                            Access.IsRead = true;

                            // The UserPolicyId column is stored as PolicyId. ShowMessage logs it
                            // when it is above 0, and SelectAccess always shows it.
                            if (Data["UserPolicyId"] != null)
                            {
                                int UserPolicyId;
                                if (int.TryParse(Data["UserPolicyId"].ToString(), out UserPolicyId))
                                {
                                    Access.PolicyId = UserPolicyId;
                                }
                            }

                            // Only this loader fills ProgramPermissionId. A non-numeric value
                            // keeps the previous one.
                            if (Data["ProgramPermissionId"] != null)
                            {
                                int ProgramPermissionId;
                                if (int.TryParse(Data["ProgramPermissionId"].ToString(), out ProgramPermissionId))
                                {
                                    Access.ProgramPermissionId = ProgramPermissionId;
                                }
                            }

                            //Can
                            if (!Data.IsNullOrEmpty("CanView"))
                            {
                                // Unlike the other loaders, these flags use Convert.ToBoolean,
                                // which accepts only the text True or False in any case and throws
                                // FormatException for any other text.
                                Access.CanView = (bool?)Convert.ToBoolean(Data["CanView"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanInsert"))
                            {
                                Access.CanInsert = (bool?)Convert.ToBoolean(Data["CanInsert"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanEdit"))
                            {
                                Access.CanEdit = (bool?)Convert.ToBoolean(Data["CanEdit"].ToString());
                            }
                            if (!Data.IsNullOrEmpty("CanDelete"))
                            {
                                Access.CanDelete = (bool?)Convert.ToBoolean(Data["CanDelete"].ToString());
                            }

                            //Data
                            Access.AccessLevel = AccessLevel.Policy;
                            // The level set just above is Policy, which ShowMessage reports with
                            // ErrorPolicyLevel instead of ErrorAccessLevel.
                            if (Data["SourceId"] != null)
                            {
                                int Pos;
                                if (int.TryParse(Data["SourceId"].ToString(), out Pos))
                                {
                                    Access.Source = (AccessSource)Pos;
                                }
                            }

                            if (Data["SourceGroup"] != null)
                            {
                                int SourceGroup;
                                int.TryParse(Data["SourceGroup"].ToString(), out SourceGroup);
                            }

                            //Platform
                            if (Data["SourcePlatform"] != null)
                            {
                                // SourcePlatform is parsed with Convert.ToBoolean too. This loader
                                // does not read ProgramAccessId, so Access keeps whatever id it
                                // held before.
                                Access.SourcePlatform = Convert.ToBoolean(Data["SourcePlatform"].ToString());
                            }

                            // Success is returned only when a row was read.
                            return new ActionMessage(ResultType.Successfull,
                               Messages.Success);
                        }
                        else
                        {
                            Access.IsRead = false;
                            Access.Clear();
                            // The result type is ErrorExist, as in the other loaders, but the
                            // message text is ErrorNoExist.
                            return new ActionMessage(ResultType.ErrorExist,
                                                 Messages.ErrorNoExist);
                        }
                    }
                }
            }
        }
        else
        {
            //Clear Access
            Access.IsRead = false;
            Access.Clear();
            // An ActionId of 0 clears Access and is reported as a missing action.
            return new ActionMessage(ResultType.ErrorNotFindAction,
                                   Messages.ErrorNotFindAction);
        }
    }

    /// <summary>
    /// Follows the same steps as LoadRules, against the same procedure, and returns null in the
    /// same two cases.
    /// </summary>
    public static AdvRules LoadRules2(AdvUser User, RunOption RunOption, int ApplicationRoleId, int ObjectId)
    {
        if (User.CheckLogin(RunOption))
        {
            using (SqlOption option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Detail = new JsonArray())
                {
                    Detail.Add("ApplicationRoleId", ApplicationRoleId.ToString());
                    Detail.Add("ProgramId", User.Program(RunOption).ProgramId.ToString());
                    Detail.Add("ObjectId", ObjectId);
                    // The same SpSelectUserRules call, with ProgramId taken from the user's
                    // current program.
                    using (var Data = Application.Query.ExecPro(User, RunOption, option, "SpSelectUserRules", Detail))
                    {
                        // Created on the first row only, so an empty result gives null.
                        AdvRules Rules = null;

                        // Fetch the data
                        while (Data.Read())
                        {
                            if (Rules == null)
                            {
                                Rules = new AdvRules();
                            }

                            int ObjectRuleId;
                            // Rows with a non-numeric ObjectRuleId are skipped, and a null code
                            // becomes "".
                            if (int.TryParse(Data["ObjectRuleId"].ToString(), out ObjectRuleId))
                            {
                                string objectRuleCode = "";
                                if (!Data.IsNullOrEmpty("ObjectRuleCode"))
                                {
                                    objectRuleCode = Data["ObjectRuleCode"].ToString();
                                }

                                // Add the rule to the RuleList
                                Rules.Add(ObjectRuleId, objectRuleCode, ApplicationRoleId, Code.CheckBoolean(Data["CanUse"].ToString()));
                            }
                        }
                        // The list is returned after the using blocks dispose the data and
                        // parameters.
                        return Rules;
                    }
                }
            }
        }

        return null; // No rules found or not logged in
    }

    /// <summary>
    /// Upserts one ProgramAccess row keyed by ObjectId, role and program. Null Can* values are
    /// written as SQL null so the "inherit" state survives, and Deleted is reset to 0 so saving
    /// over a soft-deleted row revives it.
    /// </summary>
    public static SqlResult SaveAccess(AdvUser User, RunOption RunOption, ProgramAccess Access)
    {
        // Every column is added before the existence check, so the update and the insert send the
        // same values.
        using (JsonList Detail = new JsonArray())
        {
            //ObjectId
            Detail.Add("ObjectId", Access.ObjectId);

            //USER ROLE
            Detail.Add("ApplicationRoleId", Access.ApplicationRoleId.ToString());

            //Current Program       
            Detail.Add("ProgramId", Access.ProgramId.ToString());

            //CanView
            if (Access.CanView == null)
            {
                // Each Can* flag goes out as an Integer field. A set flag passes its bool? value,
                // and an unset one passes the text null.
                Detail.Add("CanView", "null", FieldType.Integer);
            }
            else
            {
                Detail.Add("CanView", Access.CanView, FieldType.Integer);
            }

            //CanInsert
            if (Access.CanInsert == null)
            {
                Detail.Add("CanInsert", "null", FieldType.Integer);
            }
            else
            {
                Detail.Add("CanInsert", Access.CanInsert, FieldType.Integer);
            }

            //CanEdit
            if (Access.CanEdit == null)
            {
                Detail.Add("CanEdit", "null", FieldType.Integer);
            }
            else
            {
                Detail.Add("CanEdit", Access.CanEdit, FieldType.Integer);
            }

            //CanDelete
            if (Access.CanDelete == null)
            {
                Detail.Add("CanDelete", "null", FieldType.Integer);
            }
            else
            {
                Detail.Add("CanDelete", Access.CanDelete, FieldType.Integer);
            }

            //Deleted
            Detail.Add("Deleted", "0", FieldType.Integer);

            // The existence check writes the numeric ObjectId, role and program ids straight into
            // the query. The first matching row supplies the key for the update.
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                //Check
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * from ProgramAccess where (ObjectId=" + Access.ObjectId.ToString() + ")and(ApplicationRoleId=" + Access.ApplicationRoleId.ToString() + ")and(ProgramId=" + Access.ProgramId.ToString() + ")"))
                {
                    //Read
                    if (Data.Read())
                    {
                        // Only the insert path below adds an AccessCode, generated by
                        // Code.GetGuid, and the update sends none. Reset later matches stored rows
                        // by these codes to decide which to delete.
                        Detail.Add("ProgramAccessId", Data["ProgramAccessId"].ToString(), FieldType.String);

                        //Post Database
                        return Application.Query.ProUpdate(User, RunOption, Option, "ProgramAccess", Detail, "ProgramAccessId");
                    }
                    else
                    {
                        //ACCESS CODE
                        Detail.Add("AccessCode", Code.GetGuid(0, ""), FieldType.Char);

                        //Post Database
                        return Application.Query.ProInsert(User, RunOption, Option, "ProgramAccess", Detail, "ProgramAccessId");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Follows the same steps as SaveRules: the program default, a text null for an empty CanUse,
    /// then an update or insert decided by the UserRuleId lookup.
    /// </summary>
    public static SqlResult SaveRules2(AdvUser User, RunOption RunOption, int ApplicationRoleId, string ObjectRuleId, string CanUse, JsonList BaseDetail)
    {
        // The user's current program is used unless it is 0 and BaseDetail carries a ProgramId.
        string Program = User.Program(RunOption).ProgramId.ToString();
        if ((User.Program(RunOption).ProgramId == 0) && (BaseDetail["ProgramId"] != null))
        {
            Program = BaseDetail["ProgramId"].ToString();
        }

        using (JsonList Detail = new JsonArray())
        {
            //ID RULE
            Detail.Add("ObjectRuleId", ObjectRuleId);

            //USER ROLE
            Detail.Add("ApplicationRoleId", ApplicationRoleId.ToString());

            //Current Program       
            Detail.Add("ProgramId", Program);

            //CanUse (Can, CantUse, Default)
            if (String.IsNullOrEmpty(CanUse))
            {
                Detail.Add("CanUse", "null", FieldType.Integer);
            }
            else
            {
                Detail.Add("CanUse", CanUse, FieldType.Integer);
            }

            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // A non-numeric Program or ObjectRuleId becomes NULL through SqlNumber, so the
                // lookup finds nothing and the rule is inserted.
                string DetailId = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select UserRuleId from UserRules where (ApplicationRoleId=" + ApplicationRoleId.ToString() + ")and(ProgramId=" + SqlNumber(Program) + ")and ObjectRuleId=" + SqlNumber(ObjectRuleId), "UserRuleId").Result.ToString();

                SqlResult Result;
                if (String.IsNullOrEmpty(DetailId))
                {
                    // No existing id, so a new UserRules row is inserted keyed by UserRuleId.
                    Result = Application.Query.ProInsert(User, RunOption, Option, "UserRules", Detail, "UserRuleId");
                }
                else
                {
                    // An existing id is added as the key, so the found row is updated in place.
                    Detail.Add("UserRuleId", DetailId, FieldType.String);
                    Result = Application.Query.ProUpdate(User, RunOption, Option, "UserRules", Detail, "UserRuleId");
                }
                // The write result goes back to the caller unchanged.
                return Result;
            }
        }
    }

    /// <summary>
    /// Load Access
    /// </summary>
    public static ProgramAccess Load(AdvUser User, RunOption RunOption, ActionItem ActItem)
    {
        // Returns an access for the current user, using ActItem.Accesses as a cache.
        if (ActItem != null)
        {
            if (ActItem.Accesses != null)
            {
                // The cache is searched by the user, and a hit is returned only when the stored
                // entry is not null.
                if (ActItem.Accesses.Contains(User))
                {
                    ProgramAccess Access = ActItem.Accesses[User];
                    if (Access != null)
                    {
                        // A cached hit returns a new ProgramAccess built from the cached one
                        // rather than the cached instance itself.
                        return new ProgramAccess(Access);
                    }
                }
            }
            //Load Access
            ProgramAccess Result = new ProgramAccess(User, RunOption, ActItem);
            if (Result != null)
            {
                if (ActItem.Accesses == null)
                {
                    // The collection is created on the first load for this action.
                    ActItem.Accesses = new ProgramAccesses();
                }
                // Results with SourceGroup -1 are returned but never cached, so they are loaded
                // again on every call.
                if (Result.SourceGroup != -1)
                {
                    ActItem.Accesses.Add(Result.SourceGroup, Result);
                }
            }
            // A freshly loaded result is returned whether or not it was cached.
            return Result;
        }
        // A null action yields an empty ProgramAccess rather than null.
        return new ProgramAccess();
    }

    /// <summary>
    /// Builds the access-denied response. It chooses a message and result type, gathers diagnostic
    /// text and log attributes, writes an access log entry and renders an error page.
    /// </summary>
    public static ActionResult ShowMessage(AdvUser User, RunOption RunOption, ProgramAccess Access, ActionItem ActionItem)
    {
        using (Json Attrs = new Json())
        {
            // These defaults are overwritten by one of the three branches below.
            Messages Message = Messages.ErrorNotAccess;
            ResultType ResultType = ResultType.ErrorNotAccess;
            // A UserId of -1 is treated as not logged in. Otherwise an access that was read means
            // a denial, and an access that was not read means no access was found.
            if (User.UserId == -1)
            {
                Message = Messages.UserNotLogin;
                ResultType = ResultType.ErrorNotLogin;
            }
            else if ((Access != null) && Access.IsRead)
            {
                Message = Messages.ErrorNotAccess;
                ResultType = ResultType.ErrorNotAccess;
            }
            else
            {
                Message = Messages.ErrorNotFindAccess;
                ResultType = ResultType.ErrorNotFindAccess;
            }

            // Result starts with the user's localized text for the chosen message. The lines below
            // are appended to it and finally become the note of the error message.
            ActionResult Result = new ActionResult(User.Message(Message));


            // The action name, the action's program and the chosen result type are added to the
            // log attributes in every case.
            Attrs.Add("ActionName", ActionItem.ActName);
            Attrs.Add("ActionProgram", ActionItem.ActProgram.ToString());
            Attrs.Add("ResultType", ResultType.ToString());

            if (Access != null)
            {
                // Only Policy and Access add a line. Any other level adds nothing.
                switch (Access.AccessLevel)
                {
                    case AccessLevel.Policy:
                        Result.AppendLine(User.Message(Messages.ErrorPolicyLevel));
                        break;
                    case AccessLevel.Access:
                        Result.AppendLine(User.Message(Messages.ErrorAccessLevel));
                        break;
                }

                // Permission, Group and User each add a line. None and unnamed values add nothing.
                switch (Access.Source)
                {
                    case AccessSource.Permission:
                        Result.AppendLine(User.Message(Messages.ErrorPermissionAccess));
                        break;
                    case AccessSource.Group:
                        Result.AppendLine(User.Message(Messages.ErrorGroupAccess));
                        break;
                    case AccessSource.User:
                        Result.AppendLine(User.Message(Messages.ErrorUserAccess));
                        break;
                }
                // The access's own text is always appended last when an Access is given.
                Result.AppendLine(Access.ToString());

                // SourcePlatform is logged even when it is false.
                Attrs.Add("SourcePlatform", Access.SourcePlatform.ToString());

                // Source is logged only when it is not None.
                if (Access.Source != AccessSource.None)
                {
                    Attrs.Add("Source", Access.Source.ToString());
                }

                // Zero and negative ids are treated as unset and left out of the log attributes.
                if (Access.SourceGroup > 0)
                {
                    Attrs.Add("SourceGroup", Access.SourceGroup.ToString());
                }

                // PolicyId is filled only by LoadPermission, so after the LoadAccess overloads it
                // is logged only if the object already held a positive value.
                if (Access.PolicyId > 0)
                {
                    Attrs.Add("PolicyId", Access.PolicyId.ToString());
                }

                if (Access.ProgramPermissionId > 0)
                {
                    Attrs.Add("ProgramPermissionId", Access.ProgramPermissionId.ToString());
                }

                if (Access.ApplicationRoleId > 0)
                {
                    Attrs.Add("ApplicationRoleId", Access.ApplicationRoleId.ToString());
                }

                if (Access.ProgramAccessId > 0)
                {
                    Attrs.Add("ProgramAccessId", Access.ProgramAccessId.ToString());
                }

                // Message text and Note are logged separately, each only when present.
                if (Access.Message != null)
                {
                    if (Access.Message.Message != null)
                    {
                        Attrs.Add("Message", Access.Message.Message.ToString());
                    }
                    if (Access.Message.Note != null)
                    {
                        Attrs.Add("Note", Access.Message.Note.ToString());
                    }
                }
            }

            // User details are logged only when CheckLogin accepts the user, which is independent
            // of the UserId check above.
            if (User.CheckLogin(RunOption))
            {
                Attrs.Add("ProgramId", User.Program(RunOption).ProgramId.ToString());
                Attrs.Add("UserId", User.UserId.ToString());
                Attrs.Add("ParentId", User.ParentId.ToString());
                // ParentName is converted with ToString, like the other values.
                Attrs.Add("Parent", User.ParentName.ToString());


                if (User.UserClasses != null)
                {
                    // UserClasses is logged only when the user has any.
                    Attrs.Add("UserClasses", User.UserClasses.ToString().ToString());
                }
            }

            // Both branches write the same log entry. Admin-group users get the platform error
            // page, while everyone else gets the regular error page with its result type forced to
            // ErrorNotAccess.
            if (User.IsAdminGroup)
            {
                // The message carries the result type chosen above, while the saved log entry does
                // not.
                using (ActionMessage Result4 = new ActionMessage(ResultType))
                {
                    // The log is always written as ErrorNotAccess, even when the result type
                    // chosen above is ErrorNotLogin or ErrorNotFindAccess.
                    long LogId = Application.Savelog(User, RunOption, LogType.Access, ResultType.ErrorNotAccess, Titles.NotAccess, Messages.ErrorNotAccess, RunOption.SaveToJson(User));

                    //Action Uniqid
                    Result4.LogId = LogId;

                    //Message
                    Result4.Message = Message;
                    // The full text built in Result becomes the note shown on the error page.
                    Result4.Note = Result.ToString();

                    //Log
                    Result4.LogNote = Attrs;

                    //Sugesstion
                    Result4.Suggestions = new Enum[] { Suggestions.CheckAccess, Suggestions.PleaseControlData };

                    // Admin-group users see the platform error page in its HTML form.
                    return UltraPageError.ShowPlatform(User, RunOption, Result4, HtmlErrorPageType.ErrorHtml);
                }


            }
            else
            {
                using (ActionMessage Result4 = new ActionMessage(ResultType))
                {
                    // The same log entry as the admin branch, also fixed to ErrorNotAccess.
                    long LogId = Application.Savelog(User, RunOption, LogType.Access, ResultType.ErrorNotAccess, Titles.NotAccess, Messages.ErrorNotAccess, RunOption.SaveToJson(User));

                    //Action Uniqid
                    Result4.LogId = LogId;

                    //Message
                    Result4.Message = Message;
                    // The page note is the same diagnostic text as in the admin branch.
                    Result4.Note = Result.ToString();

                    //Log
                    Result4.LogNote = Attrs;

                    //Sugesstion
                    Result4.Suggestions = new Enum[] { Suggestions.CheckAccess, Suggestions.PleaseControlData };

                    // Whatever type ShowError produces, the returned result is changed to
                    // ErrorNotAccess.
                    return UltraPage.ShowError(User, RunOption, Result4).ChangeType(ResultType.ErrorNotAccess);
                }
            }
        }
    }

    //Show Page

    public static ActionResult SelectAccess(
            AdvUser User,
            RunOption RunOption,
            ProgramAccess Access,
            ActionItem ActionItem,
            Parameters BaseDetail)
    {
        // Builds a page with three portlets: the action being checked, the access that was found
        // and the follow-up actions. The page is compiled and shown at the end.
        using (var Main = new AdvObjectItem("Page", ComponentType.Division))
        {
            // Each item's child list must exist before Add is called on it, which is why every
            // container sets Items first.
            Main.Items = new AdvObjectItems();


            // The object portlet shows the action's id, name and program, or an error notice when
            // no action was given.
            AdvObjectItem AObjectItem = Main.Items.Add("ObjectItem", ComponentType.Portlet);
            AObjectItem.Items = new AdvObjectItems();
            AObjectItem.Title = new AdvObjectPart(User.Title(Titles.Object));

            //Program
            if (ActionItem != null)
            {
                AdvObjectItem ActionPage = AObjectItem.Items.Add("ActionPage", ComponentType.Page);
                ActionPage.Items = new AdvObjectItems();
                ActionPage.Class.Append(PlatformClass.sp_p_flat);

                AdvObjectItem ActionIdItem = ActionPage.Items.Add("ActionId", ComponentType.Label);
                // The id is shown as stored, so an unresolved -1 or a 0 appears as is.
                ActionIdItem.Value = new ActionResult(ActionItem.ActionId.ToString());
                ActionIdItem.Title = new AdvObjectPart(User.Title(Titles.Identity));
                ActionIdItem.AddAttribute(ItemAttribute.ColCount, 6);

                AdvObjectItem ActionNameItem = ActionPage.Items.Add("ActionName", ComponentType.Label);
                ActionNameItem.Value = new ActionResult(ActionItem.ActName);
                ActionNameItem.Title = new AdvObjectPart(User.Title(Titles.Name));
                ActionNameItem.AddAttribute(ItemAttribute.ColCount, 6);

                AdvObjectItem ActionProgramItem = ActionPage.Items.Add("ActionProgram", ComponentType.Label);
                ActionProgramItem.Value = new ActionResult(ActionItem.ActProgram.ToString());
                ActionProgramItem.Title = new AdvObjectPart(User.Title(Titles.Program));
                ActionProgramItem.AddAttribute(ItemAttribute.ColCount, 6);
            }
            else
            {
                // With no action, a notice replaces the three labels.
                AdvObjectItem ExceptionPage2 = AObjectItem.Items.Add("Notification", SystemElementType.Notification, HtmlNotificationType.Error);
                ExceptionPage2.Title = new AdvObjectPart(User.Title(Titles.Action));
                ExceptionPage2.Value = new ActionResult(User.Message(Messages.ErrorNotFindAction));
            }

            //User
            AdvObjectItem AccessItem = Main.Items.Add("AccessItem", ComponentType.Portlet);
            AccessItem.Title = new AdvObjectPart(User.Title(Titles.Access));
            AccessItem.Items = new AdvObjectItems();

            // The access labels are built only when an Access was passed.
            if (Access != null)
            {
                AdvObjectItem AccessPage = AccessItem.Items.Add("AccessPage", ComponentType.Page);
                AccessPage.Items = new AdvObjectItems();
                AccessPage.Class.Append(PlatformClass.sp_p_flat);

                AdvObjectItem SourceItem = AccessPage.Items.Add("Source", ComponentType.Label);
                SourceItem.Value = new ActionResult(Access.Source.ToString());
                SourceItem.Title = new AdvObjectPart(User.Title(Titles.Source));
                SourceItem.AddAttribute(ItemAttribute.ColCount, 6);

                AdvObjectItem LevelItem = AccessPage.Items.Add("AccessLevel", ComponentType.Label);
                LevelItem.Value = new ActionResult(Access.AccessLevel.ToString());
                LevelItem.Title = new AdvObjectPart(User.Title(Titles.Level));
                LevelItem.AddAttribute(ItemAttribute.ColCount, 6);

                AdvObjectItem PolicyItem = AccessPage.Items.Add("PolicyId", ComponentType.Label);
                // PolicyId is always shown, including 0 when no policy applies.
                PolicyItem.Value = new ActionResult(Access.PolicyId.ToString());
                PolicyItem.Title = new AdvObjectPart("PolicyId");
                PolicyItem.AddAttribute(ItemAttribute.ColCount, 6);

                AdvObjectItem RoleItem = AccessPage.Items.Add("ApplicationRoleId", ComponentType.Label);
                RoleItem.Value = new ActionResult(Access.ApplicationRoleId.ToString());
                RoleItem.Title = new AdvObjectPart(User.Title(Titles.Role));
                RoleItem.AddAttribute(ItemAttribute.ColCount, 6);

                AdvObjectItem MessageItem = AccessPage.Items.Add("Message", ComponentType.Label);
                // This label reads Access.Message directly, with no null check.
                MessageItem.Value = new ActionResult(Access.Message.ToString());
                MessageItem.Title = new AdvObjectPart(User.Title(Titles.Message));

            }
            else
            {
                // The missing-access notice goes into the object portlet, next to the action
                // details, while the access portlet itself gets no items.
                AdvObjectItem ExceptionPage2 = AObjectItem.Items.Add("Notification", SystemElementType.Notification, HtmlNotificationType.Error);
                ExceptionPage2.Title = new AdvObjectPart(User.Title(Titles.Access));
                ExceptionPage2.Value = new ActionResult(User.Message(Messages.ErrorNotFindAccess));
            }

            //Query
            AdvObjectItem ActionPortlet = Main.Items.Add("ActionItem", ComponentType.Portlet);
            // The last portlet holds the change link and the Ignore form.
            ActionPortlet.Items = new AdvObjectItems();
            ActionPortlet.Title = new AdvObjectPart(User.Title(Titles.Action));

            AdvObjectItem ActionButtons = ActionPortlet.Items.Add("ActionButtons", ComponentType.Buttons);
            ActionButtons.Items = new AdvObjectItems();
            // The change link appears only when the action has an Object.
            if ((ActionItem != null) && (ActionItem.Object != null))
            {
                AdvObjectItem Col = ActionButtons.Items.Add("Change", ComponentType.Label);
                // The link carries the object's ObjectId, not the action's ActionId.
                Col.Value = new ActionResult("/admin/access/?ObjectId=" + ActionItem.Object.ObjectId.ToString());
                Col.Title = new AdvObjectPart(User.Title(Titles.Change));
            }

            //Ignore
            AdvObjectItem IgnoreForm = ActionPortlet.Items.Add("IgnoreForm", ComponentType.Form);
            IgnoreForm.Items = new AdvObjectItems();
            // The form posts back to the current page path.
            IgnoreForm.Action = new ActionResult(RunOption.Page.Path(RunOption));
            IgnoreForm.Class.Append(PlatformClass.sp_f_flat);
            //Security Code
            AdvObjectItem SecurityItem = IgnoreForm.Items.Add("_SecurityCode", ComponentType.Hidden);
            // A fresh code from Code.GetGuid is put in a hidden field and registered for this page
            // path, so that a later post from this form can be matched to it.
            SecurityItem.Value = new ActionResult(Code.GetGuid(0, ""));
            Application.AddSecurityCode(SecurityItem.Value.ToString(), RunOption.Page.Path(RunOption));

            // Every incoming parameter is carried forward as a hidden field so that submitting the
            // form keeps the original request context.
            foreach (JsonItem Item in BaseDetail)
            {
                // Each field takes the parameter's name, and its value is the item's ToString
                // text.
                AdvObjectItem HiddenItem = IgnoreForm.Items.Add(Item.Name, ComponentType.Hidden);
                HiddenItem.Value = new ActionResult(Item.ToString());
            }
            AdvObjectItem ErrorButton = IgnoreForm.Items.Add("Ignore", ComponentType.Button, HtmlButtonType.Form);
            // The Ignore button's action points to the site root.
            ErrorButton.Action = new ActionResult("/");
            ErrorButton.Title = new AdvObjectPart(User.Title(Titles.Ignore));
            ErrorButton.Class.Append(PlatformClass.sp_btn);
            ErrorButton.Class.Append(PlatformClass.sp_btn_ignore);
            // The button targets the IgnoreMessage division added below, in the current page.
            ErrorButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Self);
            ErrorButton.AddAttribute(ItemAttribute.Ultra_Target, "IgnoreMessage");

            // The quick-access dialog is offered only to admin-group users and only for a resolved
            // action id above 0.
            if ((User.IsAdminGroup) && (ActionItem != null) && (ActionItem.ActionId > 0))
            {
                AdvObjectItem AccessButton = IgnoreForm.Items.Add("Access", ComponentType.Button, HtmlButtonType.Ultra);
                // The quick-access dialog receives the action id, its name and its program in the
                // query string.
                AccessButton.Action = new ActionResult("/admin/Program/Access/Quick/?ObjectId=" + ActionItem.ActionId.ToString() + "&ObjectName=" + ActionItem.ActName + "&ProgramId=" + ActionItem.ActProgram.ToString());
                AccessButton.Title = new AdvObjectPart(User.Title(Titles.Access));
                AccessButton.Class.Append(PlatformClass.sp_btn);
                AccessButton.Class.Append(PlatformClass.sp_btn_access);
                AccessButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                AccessButton.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                AccessButton.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
            }

            // The division that the Ignore button names as its target.
            IgnoreForm.Items.Add("IgnoreMessage", ComponentType.Division);

            // The toolbar passed to ShowPage is built empty.
            using (AdvObjectItem Menu = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Menu.Items = new AdvObjectItems();

                // Main is compiled with the page's draw options and the parameter list, then shown
                // under the ManageAction title together with the parameters.
                return UltraPage.ShowPage(User, RunOption, "", User.Title(Titles.ManageAction), ElementCompiler.Compile(User, RunOption, Main, RunOption.DrawOption, BaseDetail.GetList()), "Action", "", "", Menu, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Applies ObjectId to every access in the list before saving it. The result of each save is
    /// discarded.
    /// </summary>
    internal static void Saves(AdvUser User, RunOption RunOption, ProgramAccesses Accesses, int ObjectId, ImportOption Option)
    {
        // The list is walked in its own order, and each item is changed in place.
        foreach (ProgramAccess Access in Accesses)
        {
            // ObjectId on the caller's objects is overwritten, so after this call they all point
            // to the given object.
            Access.ObjectId = ObjectId;
            // Each access is saved by its own SaveAccess call, so each item makes one lookup
            // followed by one insert or update.
            SaveAccess(User, RunOption, Access);
        }
    }

    //Get ProgramAccess by Action
    public static SqlResult GetProgramAccessId(AdvUser User, RunOption RunOption, int ObjectId, int ApplicationRoleId, ProgramInfo SelectProgram)
    {
        using (SqlOption option = new SqlOption(SqlSource.Platform))
        {
            // Reads only ProgramAccessId, with no Deleted filter, through the user's business
            // query rather than Application.Query. The returned SqlResult holds the scalar.
            return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, option, "Select ProgramAccessId from ProgramAccess where (ObjectId=" + ObjectId.ToString() + ")and(ApplicationRoleId=" + ApplicationRoleId.ToString() + ")and(ProgramId=" + SelectProgram.ProgramId.ToString() + ")", "ProgramAccessId");
        }
    }

    //Delete
    public static SqlResult Delete(AdvUser User, RunOption RunOption, JsonList DeleteList)
    {
        using (SqlOption option = new SqlOption(SqlSource.Platform))
        {
            // Rows are removed through ProDelete keyed by ProgramAccessId, whereas the overload
            // below only sets Deleted.
            return User.Business(RunOption).Query().ProDelete(User, RunOption, option, "ProgramAccess", DeleteList, "ProgramAccessId");
        }
    }

    public static SqlResult Delete(AdvUser User, RunOption RunOption, string ObjectId)
    {
        using (SqlOption option = new SqlOption(SqlSource.Platform))
        {
            // This is a soft delete: rows are flagged Deleted=1 rather than removed. A non-numeric
            // ObjectId becomes NULL and updates nothing.
            return User.Business(RunOption).Query().RunSQL(User, RunOption, option, "update ProgramAccess set Deleted = 1 where (ObjectId=" + SqlNumber(ObjectId) + ")and(deleted=0)");
        }
    }

    public static AdvData LoadByObject(AdvUser User, RunOption RunOption, int objectId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Unlike Loads, this has no Deleted filter, so flagged rows are returned too. The
            // caller owns and disposes the AdvData.
            string Query = "Select * from ProgramAccessInfo Where ObjectId=" + objectId.ToString();
            return Application.Query.ExecSQL(User, RunOption, Option, Query);
        }
    }

    //Reset
    internal static void Reset(AdvUser User, RunOption RunOption, ProgramAccesses Accesses, int ObjectId)
    {
        // Loads the stored non-deleted rows for the object. The using block disposes that list
        // once the comparison is done.
        using (ProgramAccesses Opens = ProgramAccessHandler.Opens(User, RunOption, ObjectId))
        {
            // Codes to keep. A set makes duplicates harmless and lookups quick.
            HashSet<String> AccessCodes = new HashSet<string>();

            //Accesses
            if (Accesses != null)
            {
                // A null list adds no codes, so every stored row that has a code gets deleted
                // below.
                foreach (ProgramAccess Column in Accesses)
                {
                    // Accesses without a code cannot protect any stored row.
                    if (!String.IsNullOrEmpty(Column.AccessCode))
                    {
                        //Access Code
                        AccessCodes.Add(Column.AccessCode);
                    }
                }
            }

            //Check
            foreach (ProgramAccess Access in Opens)
            {
                // Stored rows without an AccessCode are never deleted here. For example, with
                // stored codes A, B and C and kept codes A and C, only B is deleted.
                if (!String.IsNullOrEmpty(Access.AccessCode))
                {
                    if (!AccessCodes.Contains(Access.AccessCode))
                    {
                        // Each deletion runs on its own and its result is not checked.
                        ProgramAccessHandler.DeleteByCode(User, RunOption, Access.AccessCode);
                    }
                }
            }
        }
    }

    //Delete By Code
    private static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string AccessCode)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // The AccessCode is sent as a Char field, the same type SaveAccess uses when it
            // inserts the code.
            using (JsonList Attrs = new JsonObject())
            {
                //AccessCode
                Attrs.Add("AccessCode", AccessCode, FieldType.Char);
                //Save to Database
                return Application.Query.ProDelete(User, RunOption, Option, "ProgramAccess", Attrs, "AccessCode");
            }
        }
    }

    //Opens
    private static ProgramAccesses Opens(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Only rows with Deleted=0 are read, so soft-deleted rows are never candidates for
            // deletion in Reset.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * from ProgramAccess where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"))
            {
                ProgramAccesses Result = new ProgramAccesses();
                while (Data.Read())
                {
                    // Each row is converted to a detail list and passed to the ProgramAccess
                    // constructor that takes one.
                    Result.Add(new ProgramAccess(User, RunOption, Data.RowToDetail()));
                }
                // Returned inside the using block, so Data is disposed and the list is the
                // caller's to dispose.
                return Result;
            }
        }
    }

    //Numeric value for a query, NULL when not a number
    private static string SqlNumber(string Value)
    {
        // long.TryParse uses the integer number style, which allows leading and trailing spaces
        // and a sign. " 42" gives 42, while "4.2", null and text beyond the long range all fail.
        long Number;
        // Round-tripping through long keeps the output to digits and an optional minus sign,
        // whatever the input text was.
        if (long.TryParse(Value, out Number))
        {
            // Only the parsed value's own digits reach the query text.
            return Number.ToString();
        }
        // On failure the bare text NULL is returned, so a comparison such as ObjectId=NULL matches
        // no row.
        return "NULL";
    }
}
