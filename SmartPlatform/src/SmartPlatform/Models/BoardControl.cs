/*
 * Writes one dashboard to the Boards table through the current user's business query. Save first
 * gives the board a generated BoardCode if it has none. It then collects the column values in a
 * DetailList, updates the row when BoardId is positive and inserts it otherwise.
 */
namespace SmartPlatform.Models
{
    public static class BoardControl
    {
        #region public Save
        public static SqlResult Save(AdvUser User,RunOption RunOption, Dashboard Base)
        {
            using (DetailList Update = new DetailList())
            {
                // The code is written back into Base before saving, so the caller's object keeps
                // the value that was stored.
                if (string.IsNullOrEmpty(Base.BoardCode))
                {
                    Base.BoardCode = Code.GetGuid(0, "");
                }

                Update.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Integer);
                // A nonzero GroupId is stored in the UserId column in place of the current user's
                // id.
                if (Base.GroupId != 0)
                {
                    Update.Add("UserId", Base.GroupId, FieldType.Integer);
                }
                else
                {
                    Update.Add("UserId", User.UserId.ToString(), FieldType.Integer);
                }
                Update.Add("BoardCode", Base.BoardCode, FieldType.nvarchar);
                Update.Add("BoardTitle", Base.BoardTitle, FieldType.nvarchar);
                Update.Add("BoardType", Base.BoardType, FieldType.Integer);
                Update.Add("BoardThemes", Base.BoardThemes, FieldType.nvarchar);
                Update.Add("BoardShowPage", Base.BoardShowPage, FieldType.Boolean);
                Update.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption SqlOption = new SqlOption())
                {
                    // Zero or a negative BoardId means a new board; the BoardId key is added to
                    // the list only for updates.
                    if (Base.BoardId > 0)
                    {
                        Update.Add("BoardId", Base.BoardId.ToString(), FieldType.AutoInc);
                        return User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "Boards", Update, "BoardId");
                    }
                    else return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "Boards", Update, "BoardId");
                }
            }
        }
        #endregion

    }
}
