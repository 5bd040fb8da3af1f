/*
 * Links programs to businesses in BusinessPrograms. Save inserts a new link, SaveConnection
 * updates the data settings of one link by its BusinessProgramId, and Load returns a business's
 * non-deleted links ordered by ProgramOrder.
 */
namespace SmartPlatform.Models
{
    public static class BusinessProgramControl
    {
        #region public Save
        public static SqlResult Save(AdvUser User, RunOption RunOption,int BusinessId,int ProgramId)
        {
            using (DetailList UpdateDetail = new DetailList())
            {
                UpdateDetail.Add("BusinessId", BusinessId, FieldType.Integer);
                UpdateDetail.Add("ProgramId", ProgramId, FieldType.Integer);
                // Every new link starts with ProgramOrder 0, so links saved this way share the
                // same sort value in Load.
                UpdateDetail.Add("ProgramOrder", "0", FieldType.Integer);
                UpdateDetail.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption SqlOption = new SqlOption())
                {
                    // No existing link is looked up first; each call asks ProInsert for a new row.
                    return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "BusinessPrograms", UpdateDetail, "BusinessProgramId");
                }                
            }
        }
        #endregion

        #region public SaveConnection
        public static SqlResult SaveConnection(AdvUser User, RunOption RunOption, int BusinessProgramId, string ProgramDataType, string ProgramDataVersion,string ProgramConnection)
        {
            using (DetailList UpdateDetail = new DetailList())
            {
                UpdateDetail.Add("BusinessProgramId", BusinessProgramId, FieldType.AutoInc);
                UpdateDetail.Add("ProgramDataType", ProgramDataType, FieldType.nvarchar);
                UpdateDetail.Add("ProgramDataVersion", ProgramDataVersion, FieldType.nvarchar);
                // The connection is passed through Application.GetEncryptConnection
                // unconditionally before storing.
                UpdateDetail.Add("ProgramConnection",Application.GetEncryptConnection(ProgramConnection),FieldType.nvarchar);
                using (SqlOption SqlOption = new SqlOption())
                {
                    return User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "BusinessPrograms", UpdateDetail, "BusinessProgramId");
                }                
            }
        }
        #endregion

        #region internal Load
        internal static AdvData Load(AdvUser User, RunOption RunOption,int BusinessId)
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                // Returns the open AdvData without disposing it, so the caller owns it. Only
                // BusinessProgramId, ProgramId and ProgramOrder are selected.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select BusinessProgramId,ProgramId,ProgramOrder from BusinessPrograms where (BusinessId=" + BusinessId.ToString() + ")and(deleted=0) order by ProgramOrder");                
            }
        }
        #endregion

    }

}
