/*
 * Manages per-user rows in UserPolicies, each linking a UserId to a ProgramPermissionId with a
 * CanUse flag, and answers permission questions from them. Save upserts by the pair (UserId,
 * ProgramPermissionId). Delete removes a row, Clear soft-deletes by program, and Loads, Load,
 * LoadByObject and UserPermission read rows back, mostly from UserPoliciesInfo. Check asks
 * SpSelectPolicy using the user's first role, while Checked looks up the user and then a group id
 * directly. LoadUserPolicy fills a caller-owned ProgramAccess from SpSelectUserPolicy in the same
 * way UserPolicyBaseHandler.LoadUserPolicy does from base policies.
 */
using System;
using System.Net.Sockets;
using Smart;

namespace SmartPlatform
{
    public static class UserPolicyHandler
    {
        public static SqlResult Save(AdvUser User, RunOption RunOption,UserPolicy Permission)
        {
            // Both ids must be positive. Otherwise nothing is queried and SaveFault with -1 and an
            // empty message is returned.
            if (Permission.UserId > 0 && Permission.ProgramPermissionId > 0)
            {
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    using (JsonList ADetail = new JsonArray())
                    {
                        ADetail.Add("UserId", Permission.UserId, FieldType.Number);
                        ADetail.Add("ProgramPermissionId", Permission.ProgramPermissionId, FieldType.Number);
                        ADetail.Add("CanUse", Permission.CanUse, FieldType.Boolean);
                        ADetail.Add("Deleted", 0, FieldType.Boolean);
                        // Looks up a live row for the same user and permission pair. An empty
                        // scalar means none exists and the pair is inserted. Otherwise that row's
                        // UserPolicyId is added as the key and the row is updated, so repeated
                        // saves of a pair reuse one live row.
                        using (AdvSql ASql = new AdvSql(SqlSource.Platform, "UserPolicies"))
                        {
                            ASql.Output = "UserPolicyId";
                            ASql.Append("UserId", Permission.UserId, FieldType.Number, "=");
                            ASql.Append("ProgramPermissionId", Permission.ProgramPermissionId, FieldType.Number, "=");
                            ASql.Append("Deleted", false, FieldType.Boolean);
                            SqlResult AResult = Application.Query.ExecSQLScaler(User,RunOption, ASql.SqlOption, ASql.Create(),"UserPolicyId");
                            if (AResult.Result.ToString() != "")
                            {
                                ADetail.Add("UserPolicyId", AResult.Result.ToString(), FieldType.Placeholder);
                                return Application.Query.ProUpdate(User, RunOption, SqlOption,"UserPolicies", ADetail, "UserPolicyId");
                            }
                            else
                                return Application.Query.ProInsert(User, RunOption, SqlOption, "UserPolicies", ADetail, "UserPolicyId");
                        }
                    }
                }
            }
            else return new SqlResult(ResultType.SaveFault, -1, "");
        }

        /// <summary>
        ///          
        ///     This UserPolicy.Check() function determines whether a specific user has permission 
        ///     to perform a certain action within the system by evaluating their role 
        ///     and checking the program's permissions.
        ///     Role Identification:
        ///     متد Check ابتدا نقش (Role) کاربر را شناسایی می‌کند. این فرآیند به دو مرحله تقسیم می‌شود:    
        ///     در نقش کاربر (User Roles): اگر کاربر خودش نقش مشخصی در لیست UserRoles داشته باشد، 
        ///     سیستم اولین نقش موجود را انتخاب می‌کند.
        ///     در نقش گروهی (Group Roles)یعنی شامل نقش‌های گروهی که کاربر عضو  آن است: اگر کاربر نقش مستقیمی نداشته باشد، 
        ///     متد وارد گروهی (Group) که کاربر در آن عضو است می‌شود و سپس به سراغ نقش‌های (GroupRoles) تعریف شده برای آن 
        ///     گروهی می‌رود تا نقش مورد نظر را انتخاب کند.
        ///     Database Verification:
        ///     روند کار به این صورت است که متد نقش کاربر (UserId)، واحد سازمانی (ParentId)، نقش شناسایی شده 
        ///     (ApplicationRoleId) و شناسه مجوز برنامه (ProgramPermissionId) را جمع‌آوری کرده و به پایگاه داده ارسال می‌کند.
        ///     Database Procedure (SelectPolicy):
        ///     رویه ذخیره شده  (Stored Procedure) در پایگاه داده با استفاده از این پارامترها جستجو می‌کند تا ببیند
        ///     آیا برای این ترکیب کاربر/نقش/برنامه، سطح دسترسی مشخصی تعریف شده است یا خیر.
        ///     Decision:
        ///     در نهایت، با توجه به نتیجه‌ای که از پایگاه داده دریافت می‌شود، متد boolean‌ صادر می‌کند. اگر رکوردی یافت شود و مقدار CanUse برابر با از نوع True باشد، عملیات مجاز تشخیص داده می‌شود.
        ///      
        /// </summary>
        public static bool Check(AdvUser User, RunOption RunOption, ProgramPermission Permission)
        {
            ApplicationRole ARole=null;//شناسایی نقش برای کاربر
            // Only the first entry of UserRoles is used, and any further direct roles are ignored
            // by this check.
            if (User.UserRoles != null && User.UserRoles.Count > 0)
            {
                ARole=User.UserRoles.GetIndex(0);
            }
            // The group's first role is consulted only when the user has no direct role. With
            // neither role, ApplicationRoleId is sent as 0.
            if (ARole==null)
            {
                UserGroup AGroup = User.GetGroup(RunOption);
                if (AGroup != null)
                {
                    if (AGroup.GroupRoles != null && AGroup.GroupRoles.Count > 0)
                    {
                        ARole = User.GetGroup(RunOption).GroupRoles.GetIndex(0);
                    }
                }
            }
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            using (JsonList ADetail = new JsonArray())
            {
                // The procedure receives the user, its ParentId, the chosen role and the
                // permission, and decides which policy applies.
                ADetail.Add("UserId", User.UserId, FieldType.Number);
                ADetail.Add("ParentId", User.ParentId, FieldType.Number);
                if (ARole != null)
                {
                    ADetail.Add("ApplicationRoleId", ARole.ApplicationRoleId, FieldType.Number);
                }
                else
                {
                    ADetail.Add("ApplicationRoleId", 0, FieldType.Number);
                }
                ADetail.Add("ProgramPermissionId", Permission.ProgramPermissionId, FieldType.Number);
                using (AdvData Data = Application.Query.ExecPro(User, RunOption, SqlOption, "SpSelectPolicy", ADetail))
                {
                    // Only the first returned row counts. No row is a denial rather than an error.
                    // Code.CheckBoolean interprets the CanUse text.
                    if (Data.Read()) 
                    { 
                        return Code.CheckBoolean(Data["CanUse"].ToString()); 
                    }
                    else 
                    { 
                        return false; 
                    }
                }
            }
        }

        /// <summary>
        /// Returns the user's own CanUse when a live row exists for UserId. Otherwise it returns
        /// the CanUse of a row whose UserId column holds GroupId, and null when neither exists.
        /// Passing -1 as UserId skips the user lookup. For example, Checked(…, 7, 3, 42) first
        /// tries ProgramPermissionId=7 with UserId=42, then ProgramPermissionId=7 with UserId=3.
        /// </summary>
        public static bool? Checked(AdvUser User, RunOption RunOption,int ProgramPermissionId, int GroupId, int UserId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            { 
                if (UserId != -1)
                {
                    using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top(1) CanUse from UserPolicies where (Deleted=0)and(ProgramPermissionId=" + ProgramPermissionId.ToString() + ")and(UserId=" + UserId.ToString() + ")"))
                    {
                        if (Data.Read()) return Code.CheckBoolean(Data["CanUse"].ToString());
                    }
                }
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top(1) CanUse from UserPolicies where (Deleted=0)and(ProgramPermissionId=" + ProgramPermissionId.ToString() + ")and(UserId=" + GroupId.ToString() + ")"))
                {
                    if (Data.Read()) return Code.CheckBoolean(Data["CanUse"].ToString());
                    else return null;
                }
            }       
        }

        /// <summary>
        /// A non-numeric id becomes 0. Every live UserPoliciesInfo row for the permission is
        /// returned, for all users and groups.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption,string ProgramPermissionId)
        {
            long AProgramPermissionId;
            long.TryParse(ProgramPermissionId, out AProgramPermissionId);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) 
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from UserPoliciesInfo where (Deleted=0)and(ProgramPermissionId=" + AProgramPermissionId.ToString() + ")");
        }

        /// <summary>
        /// Builds a map from group name to CanUse for one permission. Each live row whose UserId
        /// parses as int and matches a group in the user's business adds that GroupName with its
        /// flag. Rows whose UserId is not a group are skipped, so direct user policies never appear
        /// in the result.
        /// </summary>
        public static AdvDataRow UserPermission(AdvUser User,RunOption RunOption, string ProgramPermissionId)
        {
            long AProgramPermissionId;
            long.TryParse(ProgramPermissionId, out AProgramPermissionId);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from UserPolicies where (ProgramPermissionId=" + AProgramPermissionId.ToString() + ")and(Deleted=0)"))
            {
                AdvDataRow APermissions = new AdvDataRow();
                foreach (AdvDataRow ARow in Data)
                {
                    int AUserId = 0;
                    if (int.TryParse(ARow["UserId"].ToString(), out AUserId))
                    {
                        UserGroup AGroup = User.Business(RunOption).Groups[AUserId];
                        if (AGroup != null)
                        {
                            ((JsonList)APermissions).Add(AGroup.GroupName, Code.CheckBoolean(ARow["CanUse"].ToString()));
                        }
                    }
                }
                return APermissions;
            }
        }


        ///  <summary>
        ///  This function determines the effective access rights for a user concerning a specific action. 
        ///  It retrieves the user's specific role policy from the database, providing detailed permissions like 
        ///  viewing, editing, or deleting.
        /// </summary>
        public static ActionMessage LoadUserPolicy(AdvUser User, RunOption RunOption, ProgramAccess Access, long UserId, long ParentId, ActionItem ActionItem)
        {
            // The -1 resolution works as in the base-policy version. If it fails, NotFindAction is
            // returned and Access is untouched.
            if (ActionItem.ActionId == -1)
            {
                ActionMessage AAction;
                ActionItem.GetActionId(User, RunOption, out AAction);
                if (AAction.ResultType != ResultType.Successful) return new ActionMessage(ResultType.NotFindAction, AAction.Message, AAction.Note);
            }

            if (ActionItem.ActionId != 0)
            {
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                using (JsonList ADetail = new JsonArray())
                {
                    // UserId and ParentId come from the caller rather than from User, so this can
                    // evaluate access for a user other than the one making the call.
                    ADetail.Add("UserId", UserId, FieldType.Number);
                    ADetail.Add("ParentId", ParentId, FieldType.Number);
                    ADetail.Add("ObjectId", ActionItem.ActionId, FieldType.Number);
                    using (AdvData Data = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectUserPolicy", ADetail))
                    {
                        // A failed procedure call returns here before anything on Access changes.
                        if (Data.SqlResult.ResultType != ResultType.Successful) return new ActionMessage(Data.SqlResult);
                        if (Data.Read())
                        {
                            Access.IsRead = true;
                            int UserPolacyId;
                            // This version stores UserPolicyId as Access.PolicyId and does not
                            // read ApplicationRoleId. The base version stores ProgramPolicyId and
                            // also reads the role.
                            if (Data["UserPolicyId"] != null)
                            {
                                if (int.TryParse(Data["UserPolicyId"].ToString(), out UserPolacyId))
                                {
                                    Access.PolicyId = UserPolacyId;
                                }
                            }
                            int UserApplicationPermissionId;
                            if (Data["ProgramPermissionId"] != null)
                            {
                                if (int.TryParse(Data["ProgramPermissionId"].ToString(), out UserApplicationPermissionId))
                                {
                                    Access.ProgramPermissionId = UserApplicationPermissionId;
                                }
                            }
                            // CanUse works as in the base version. Missing or empty means true,
                            // and false forces every CanX flag off. When it is true, each flag
                            // that has a value overrides Access. Text other than True/False makes
                            // Convert.ToBoolean throw FormatException.
                            bool ACanUse = true;
                            if (!Data.IsNullOrEmpty("CanUse"))
                            {
                                ACanUse = Convert.ToBoolean(Data["CanUse"].ToString());
                            }
                            if (ACanUse)
                            {
                                if (!Data.IsNullOrEmpty("CanView"))
                                {
                                    Access.CanView = Convert.ToBoolean(Data["CanView"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanInsert"))
                                {
                                    Access.CanInsert = Convert.ToBoolean(Data["CanInsert"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanEdit"))
                                {
                                    Access.CanEdit = Convert.ToBoolean(Data["CanEdit"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanDelete"))
                                {
                                    Access.CanDelete = Convert.ToBoolean(Data["CanDelete"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanPrint"))
                                {
                                    Access.CanPrint = Convert.ToBoolean(Data["CanPrint"].ToString());
                                }
                                if (!Data.IsNullOrEmpty("CanExport"))
                                {
                                    Access.CanExport = Convert.ToBoolean(Data["CanExport"].ToString());
                                }
                            }
                            else
                            {
                                Access.CanView = false;
                                Access.CanInsert = false;
                                Access.CanEdit = false;
                                Access.CanDelete = false;
                                Access.CanPrint = false;
                                Access.CanExport = false;
                            }
                            // The level is set for every found row, even when CanUse was false.
                            Access.AccessLevel = AccessLevel.Policy;
                            int UserSpUserxyId;
                            // SourceId is cast to AccessSource without a range check.
                            // SourcePlatform below is checked only for null.
                            if (Data["SourceId"] != null)
                            {
                                if (int.TryParse(Data["SourceId"].ToString(), out UserSpUserxyId))
                                {
                                    Access.Source = (AccessSource)UserSpUserxyId;
                                }
                            }
                            int UserSpUserxyGId;
                            if (Data["SourceGroup"] != null)
                            {
                                if (int.TryParse(Data["SourceGroup"].ToString(), out UserSpUserxyGId))
                                {
                                    Access.SourceGroup = UserSpUserxyGId;
                                }
                            }
                            if (Data["SourcePlatform"] != null)
                            {
                                Access.SourcePlatform = Convert.ToBoolean(Data["SourcePlatform"].ToString());
                            }
                            return new ActionMessage(ResultType.Successful, Messages.Success);
                        }
                        else
                        {
                            // No policy row came back, so Access is reset with Clear, marked
                            // unread and NoExist is returned.
                            Access.IsRead = false;
                            Access.Clear();
                            return new ActionMessage(ResultType.NoExist, Messages.ErrorNoExist);
                        }
                    }
                }
            }
            else
            {
                // An ActionId of 0 leaves nothing to look up, so Access is reset and NotFindAction
                // is returned.
                Access.IsRead = false;
                Access.Clear();
                return new ActionMessage(ResultType.NotFindAction, Messages.ErrorNotFindAction);
            }
        }

        /// <summary>
        /// Returns the live rows for one user and permission. A non-numeric ProgramPermissionId
        /// becomes 0.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, int UserId,string ProgramPermissionId)
        {
            long AProgramPermissionId;
            long.TryParse(ProgramPermissionId, out AProgramPermissionId);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from UserPoliciesInfo where (Deleted=0)and(ProgramPermissionId=" + AProgramPermissionId.ToString() + ")and(UserId=" + UserId.ToString() + ")");
        }

        /// <summary>
        /// Finds a live row for the pair first and deletes it through ProDelete by its
        /// UserPolicyId. Only the first matching row is removed. When none exists, DeleteFault
        /// naming UserPolicyId is returned.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int UserId, int ProgramPermissionId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            using (AdvData Data= Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from UserPoliciesInfo where (Deleted=0)and(ProgramPermissionId=" + ProgramPermissionId.ToString() + ")and(UserId=" + UserId.ToString() + ")"))
            { 
                if (Data.Read())
                { 
                    using (JsonList ADetail= new JsonArray())  
                    {
                        ADetail.Add("UserPolicyId", Data["UserPolicyId"].ToString(), FieldType.Placeholder);
                        return Application.Query.ProDelete(User, RunOption, SqlOption, "UserPolicies", ADetail, "UserPolicyId");
                    }   
                }
                else return new SqlResult(ResultType.DeleteFault, "UserPolicyId");
            }
        }

        /// <summary>
        /// Soft-deletes every live row of the user under ProgramId, across all of its permissions,
        /// by updating UserPoliciesInfo directly.
        /// </summary>
        public static SqlResult Clear(AdvUser User, RunOption RunOption, int ProgramId, int UserId)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            return Application.Query.RunSQL(User, RunOption, SqlOption, "Update UserPoliciesInfo set Deleted = 1 where (Deleted=0)and(ProgramId=" + ProgramId.ToString() + ")and(UserId=" + UserId.ToString() + ")");
        }

        /// <summary>
        /// Collects every live UserPoliciesInfo row for an ObjectId into a UserPolicies list, one
        /// UserPolicy per row. With no rows the list is empty, never null.
        /// </summary>
        internal static UserPolicies LoadByObject(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (AdvSql ASql = new AdvSql(SqlSource.Platform, "UserPoliciesInfo"))
            {
                ASql.Append("ObjectId", ObjectId, FieldType.Number, "=");
                ASql.Append("Deleted", false, FieldType.Boolean);
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, ASql.SqlOption, ASql.Create()))
                {
                    UserPolicies APolicies = new UserPolicies();
                    while (Data.Read())
                    {
                        APolicies.Add(new UserPolicy(Data.RowToDetail()));
                    }
                    return APolicies;
                }
            }
        }


    }
}
