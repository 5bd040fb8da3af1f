/*
 * Reads and writes base policy rows in UserPolicyBases, and fills a ProgramAccess from the base
 * policy that applies to an action. LoadUserPolicy first resolves the ActionItem's id if it is
 * still -1. It then calls SpSelectUserPolicyBase with the ApplicationPermissionId and action id,
 * and copies the returned row's policy, permission, role, CanX flags and source fields onto
 * Access. Access belongs to the caller and is changed in place. A found row sets IsRead and
 * AccessLevel.Policy, while a missing row or action clears it, so callers should check the
 * returned ActionMessage first.
 */
using System;
using System.Net.Sockets;
using Smart;

namespace SmartPlatform
{
    internal static class UserPolicyBaseHandler
    {

        /// <summary>
        ///  ذخیره‌سازی مجوز پایه کاربر  .
        ///  بررسی می‌کند که آیا مجوزی با شناسه داده‌شده وجود دارد.  
        ///در صورت وجود :   .
        ///رکورد موجود را بر اساس اطلاعات جدید به‌روزرسانی می‌کند 
        ///در صورت عدم وجود :.
        ///یک رکورد جدید در جدول UserPolicyBases ایجاد می‌کند            
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, UserPolicyBase policyBase)
        {
            // Only the id and Deleted=false are written, so no other field of policyBase reaches
            // the table. A positive id updates that row, and zero or less inserts a new one.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                using (JsonList ADetail = new JsonObject())
                {
                    ADetail.Add("UserPolicyBaseId", policyBase.UserPolicyBaseId, FieldType.Number);
                    ADetail.Add("Deleted", false, FieldType.Boolean);
                    if (policyBase.UserPolicyBaseId > 0)
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "UserPolicyBases", ADetail, "UserPolicyBaseId");
                    else
                        return Application.Query.ProInsert(User, RunOption, SqlOption, "UserPolicyBases", ADetail, "UserPolicyBaseId");
                }
            }
        }
        //  این متد به‌عنوان یک متد سازنده (Factory) عمل می‌کند که با استفاده  
        //  از اطلاعات خوانده‌شده از دیتابیس، یک شیء محلی و کاربردی از نوع  
        //  UserPolicyBase تولید می‌کند. این شیء می‌تواند در لایه‌های مختلف  
        // برنامه برای ارزیابی دسترسی‌های کاربر، اجرای منطق‌های کسب‌وکار و  
        //  یا نمایش اطلاعات استفاده شود.  
        public static UserPolicyBase Get(AdvUser User, RunOption RunOption,int UserPolicyBaseId)
        {
            // Rows flagged Deleted are skipped. null means no live row has this id.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                "SELECT * FROM dbo.UserPolicyBases WHERE UserPolicyBaseId = " + UserPolicyBaseId.ToString() + " AND Deleted = 0"))
            {
                if (Data.Read())
                {
                    return new UserPolicyBase(Data.RowToDetail());
                }
                return null;
            }
        }

        /// <summary>
        /// Returns Successful when a policy row was found and copied onto Access. It returns
        /// NoExist when the procedure finds no row, and NotFindAction when the action id is 0 or
        /// cannot be resolved. A failing procedure result is passed back as it is.
        /// </summary>
        public static ActionMessage LoadUserPolicy(AdvUser User, RunOption RunOption, ProgramAccess Access, int ApplicationPermissionId, ActionItem ActionItem)
        {
            // An ActionId of -1 means the id is not resolved yet, and GetActionId fills it in. If
            // that lookup fails, NotFindAction is returned with its message and note, and Access
            // is left untouched.
            if (ActionItem.ActionId == -1)
            {
                ActionMessage AAction;
                ActionItem.GetActionId(User, RunOption, out AAction);
                if (AAction.ResultType != ResultType.Successful) return new ActionMessage(ResultType.NotFindAction, AAction.Message, AAction.Note);
            }
            
            //این بخش از کد بررسی می‌کند که آیا داده‌های اقدام پیدا شده‌اند یا خیر. اگر اطلاعات اقدام (مثل متن خواندن فرم) موجود باشد، سیستم به سراغ مجوزهای اختصاصی کاربر می‌رود تا مشخص کند که آیا او اجازه استفاده از این فرم یا خروجی را هم دارد یا خیر.
            if (ActionItem.ActionId != 0)
            {
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                using (JsonList ADetail = new JsonArray())
                {
                    ADetail.Add("ApplicationPermissionId", ApplicationPermissionId, FieldType.Number);
                    ADetail.Add("ObjectId", ActionItem.ActionId, FieldType.Number);
                    using (AdvData Data = User.Business(RunOption).Query().ExecPro(User, RunOption, SqlOption, "SpSelectUserPolicyBase", ADetail))
                    {

                        // A failed procedure call returns here before anything on Access changes,
                        // so Access keeps whatever values it had.
                        if (Data.SqlResult.ResultType != ResultType.Successful) return new ActionMessage(Data.SqlResult);
                        if (Data.Read())
                        {
                            // Only the first row is used. Each numeric column is copied only when
                            // it is non-null and parses as int. A missing or non-numeric value
                            // leaves the matching Access field as it was.
                            Access.IsRead = true;
                            int UserProgramPolicyId;
                            if (Data["ProgramPolicyId"] != null)
                            {
                                if (int.TryParse(Data["ProgramPolicyId"].ToString(), out UserProgramPolicyId))
                                {
                                    Access.PolicyId = UserProgramPolicyId;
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
                            int UserApplicationRoleId;
                            if (Data["ApplicationRoleId"] != null)
                            {
                                if (int.TryParse(Data["ApplicationRoleId"].ToString(), out UserApplicationRoleId))
                                {
                                    Access.ApplicationRoleId = UserApplicationRoleId;
                                }
                            }

                            // A missing or empty CanUse counts as true. If CanUse is false, every
                            // CanX flag is forced off whatever the row says. Otherwise each flag
                            // changes only when its column has a value. Convert.ToBoolean accepts
                            // True/False text in any case and throws FormatException on other text
                            // such as "1".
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
                            // The level is set for every found row, including one whose CanUse was
                            // false.
                            Access.AccessLevel = AccessLevel.Policy;
                            int UserSource;

                            if (Data["SourceId"] != null)
                            {
                                if (int.TryParse(Data["SourceId"].ToString(), out UserSource))
                                {
                                    // SourceId is cast straight to AccessSource, so any integer is
                                    // accepted, even one with no named member.
                                    Access.Source = (AccessSource)UserSource;
                                }
                            }
                            int UserSourceGroup;
                            if (Data["SourceGroup"] != null)
                            {
                                if (int.TryParse(Data["SourceGroup"].ToString(), out UserSourceGroup))
                                {
                                    Access.SourceGroup = UserSourceGroup;
                                }
                            }
                            // Unlike the CanX columns, SourcePlatform is checked only for null,
                            // not for emptiness, before Convert.ToBoolean.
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
                // An ActionId of 0 leaves nothing to look up, so Access is reset the same way and
                // NotFindAction is returned.
                Access.IsRead = false;
                Access.Clear();
                return new ActionMessage(ResultType.NotFindAction, Messages.ErrorNotFindAction);
            }
        }
    }
}
