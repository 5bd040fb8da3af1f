/*
 * Manages rows of the Businesses table and the removal of a program. Save rejects a business whose
 * code or name is already taken, then inserts or updates it through the application-wide query.
 * SaveConnection rewrites only the encrypted connection columns of one business. Delete works
 * through the user's business query: it optionally deletes the program's objects, sets deleted=1
 * on the program's rows in a fixed list of related tables, and finally deletes the Programs row.
 */
using System;
using System.IO;

namespace SmartPlatform.Models
{
    public static class BusinessControl
    {
        #region public Save
        /// <summary>
        /// Returns at the first failed check, and otherwise returns the result of ProUpdate or
        /// ProInsert.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, BusinessBase Select)
        {
            SqlResult Result = new SqlResult();
            // This SqlOption is used by the final insert or update; the name check runs with the
            // option built by its own AdvSql.
            using (SqlOption SqlOption = new SqlOption())
            {
                using (GuidCode GuidCode = new GuidCode("Businesses", Select.BusinessCode))
                {
                    // GuidCode checks that BusinessCode is not used by another business. On
                    // failure its result type and message are returned and nothing is written.
                    if (GuidCode.CheckExist(User, RunOption, "BusinessId", Select.BusinessId, "BusinessCode", out ActionMessage Msg) == false)
                    {
                        Result.ResultType = Msg.ResultType;
                        Result.ResultMessage = User.Message(Msg.Message);
                        return Result;
                    }
                }
                // Second check: any non-deleted business with the same name blocks the save.
                using (AdvSql Query = new AdvSql("Businesses"))
                {
                    Query.Output = "BusinessId";
                    // The name is lowercased for this comparison, while the stored value is only
                    // trimmed and keeps its case.
                    Query.Append("BusinessName", Select.BusinessName.ToLower(), FieldType.nvarchar);
                    Query.Append("Deleted", false, FieldType.Boolean);
                    // Excludes the row being saved. For example, BusinessId 7 adds
                    // (BusinessId<>7), so business 7 may keep its own name. An id of -1 adds no
                    // exclusion.
                    if (Select.BusinessId != -1) Query.AppendQuery("(BusinessId<>" + Select.BusinessId.ToString() + ")", "and");
                    using (AdvData DB = Application.Query.ExecSQL(User, RunOption, Query.SqlOption, Query.Create()))
                    {
                        // Any returned row means a clash; the result carries ResultType.Exist and
                        // the ErrorExistBusiness message.
                        if (DB.Empty() == false) return new SqlResult(ResultType.Exist, null, User.Message(Messages.ErrorExistBusiness));
                    }
                }
                using (DetailList UpdateDetail = new DetailList())
                {
                    // The code is generated only after both checks, so for a new business GuidCode
                    // checked the empty code.
                    if (string.IsNullOrEmpty(Select.BusinessCode)) Select.BusinessCode = Code.GetGuid(0, "");
                    UpdateDetail.Add("LanguageId", Select.LanguageId, FieldType.Integer);
                    UpdateDetail.Add("ParentId", Select.ParentId, FieldType.Integer);
                    // Code, name, website and email go through Code.Trim; the other text columns
                    // are stored as given.
                    UpdateDetail.Add("BusinessCode", Code.Trim(Select.BusinessCode), FieldType.nvarchar);
                    UpdateDetail.Add("BusinessCentral", Select.BusinessCentral, FieldType.Boolean);
                    UpdateDetail.Add("BusinessName", Code.Trim(Select.BusinessName), FieldType.nvarchar);
                    UpdateDetail.Add("BusinessTitle", Select.BusinessTitle, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessLogo", Select.BusinessLogo, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessWebsite", Code.Trim(Select.BusinessWebsite), FieldType.nvarchar);
                    UpdateDetail.Add("BusinessEmail", Code.Trim(Select.BusinessEmail), FieldType.nvarchar);
                    UpdateDetail.Add("BusinessTaxId", Select.BusinessTaxId, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessTel", Select.BusinessTel, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessPost", Select.BusinessPost, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessAddress", Select.BusinessAddress, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessDataBase", Select.BusinessDataBase, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessDomain", Select.BusinessDomain, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessDirectory", Select.BusinessDirectory, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessConnection", Select.BusinessConnection, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessData", Select.BusinessData, FieldType.nvarchar);
                    UpdateDetail.Add("BusinessOrder", Select.BusinessOrder, FieldType.Integer);
                    // Every save writes Deleted as false.
                    UpdateDetail.Add("Deleted", "false", FieldType.Boolean);
                    // A positive id updates that row; 0 and -1 both take the insert path.
                    if (Select.BusinessId > 0)
                    {
                        UpdateDetail.Add("BusinessId", Select.BusinessId.ToString(), FieldType.AutoInc);
                        return Application.Query.ProUpdate(User, RunOption, SqlOption, "Businesses", UpdateDetail, "BusinessId");
                    }
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "Businesses", UpdateDetail, "BusinessId");
                }
            }
        }
        #endregion

        #region internal Delete(system)
        /// <summary>
        /// When Force is true, every object loaded for the program is deleted with
        /// AdvObjectControl.DeleteObject before any related row is flagged.
        /// </summary>
        internal static SqlResult Delete(AdvUser User, RunOption RunOption, Program SelectProgram,bool Force)
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                using (DetailList Detail = new DetailList())
                {
                    if (Force == true)
                    {
                        using (AdvObjects Objects = ObjectControl.Load(User, RunOption, SelectProgram.ProgramId))
                        {
                            foreach (AdvObject Object in Objects) AdvObjectControl.DeleteObject(User, RunOption, Object);
                        }
                    }
                    // Each statement below marks the program's rows in one related table as
                    // deleted rather than removing them. They run one after another on the same
                    // SqlOption, and their returned values are not inspected.
                    Business Business = User.Business(RunOption);
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update ProgramDefaults set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update BusinessPrograms set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update ProgramInitials set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update Boards set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update Documents set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update Tasks set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update Permissions set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update SettingPages set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update Tables set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update ProgramLogs set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update ServiceLogs set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update UserMenus set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update UserLogins set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update UserPrograms set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update UserAccess set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update UserLogs set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update UserRules set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update UserRestricts set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    Business.Query().ExecSQL(User, RunOption, SqlOption, "Update UserSettings set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
                    // Only the Programs row itself goes through ProDelete, and its result is the
                    // one returned to the caller.
                    Detail.Add("ProgramId", SelectProgram.ProgramId, FieldType.Integer);
                    return Business.Query().ProDelete(User, RunOption, SqlOption, "Programs", Detail, "ProgramId");
                }
            }
        }
        #endregion

        #region public SaveConnection
        public static SqlResult SaveConnection(AdvUser User, RunOption RunOption, global::Business SelectBusiness, DetailList BaseDetail)
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                using (DetailList UpdateDetail = new DetailList())
                {
                    // The business key goes in as the AutoInc field that ProUpdate is told to
                    // match on.
                    UpdateDetail.Add("BusinessId", SelectBusiness.BusinessId.ToString(), FieldType.AutoInc);
                    // Each value is passed through Application.GetEncryptConnection before
                    // storing. A missing or empty entry in BaseDetail is left out of the update
                    // list, so with both entries empty only the key is sent.
                    if (!BaseDetail.IsNullOrEmpty("BusinessConnection"))
                        UpdateDetail.Add("BusinessConnection", Application.GetEncryptConnection(BaseDetail["BusinessConnection"].ToString()), FieldType.nvarchar);
                    if (!BaseDetail.IsNullOrEmpty("BusinessData"))
                        UpdateDetail.Add("BusinessData", Application.GetEncryptConnection(BaseDetail["BusinessData"].ToString()), FieldType.nvarchar);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "Businesses", UpdateDetail, "BusinessId");
                }
            }
        }
        #endregion        
    }
}
