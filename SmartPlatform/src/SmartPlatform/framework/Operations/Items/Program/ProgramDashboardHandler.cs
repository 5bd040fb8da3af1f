/*
 * Reads and writes dashboard rows in the ProgramBoards table of the platform database through the
 * shared Application.Query helpers, and each method opens its own SqlOption for that source. The
 * Loads overloads skip rows flagged Deleted, Save inserts or updates depending on the board's id,
 * and Delete hands the id to ProDelete. SaveLayouts builds on
 * ProgramDashboardItemHandler.SaveItem: it first writes one layout container item and then writes
 * one child item per entry of a named layout, each child hung on the container's id.
 */
using System;
using System.Linq;

namespace SmartPlatform.framework.Operations.Items.Program
{
    public static class ProgramDashboardHandler
    {
        /// <summary>
        /// The filter holds only the board id, so ProDelete is keyed on ProgramBoardId alone. The
        /// default SqlResult created first is always replaced by ProDelete's result before it is
        /// returned.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, ProgramDashboard board)
        {
            SqlResult nResult = new SqlResult();
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                using (JsonList BaseFilter = new JsonArray())
                {
                    BaseFilter.Add("ProgramBoardId", board.ProgramBoardId, FieldType.Id);
                    nResult = Application.Query.ProDelete(User, RunOption, nSqlOption, "ProgramBoards", BaseFilter, "ProgramBoardId");
                }

            }

            return nResult;
        }
        /// <summary>
        /// Returns every non-deleted board of every program. Unlike the ProgramId overload, it does
        /// not check ReadyQuery first.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * From ProgramBoards where (Deleted=0)");
            }
        }
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
        {
            // When ReadyQuery is not true, no query runs and an AdvData carrying ConnectionFail,
            // -1 and a fixed text is returned instead. Callers should therefore check the result
            // type rather than assume rows came back.
            if (Application.ReadyQuery(User, RunOption) == true)
            {
                using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
                {
                    return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * From ProgramBoards where (ProgramId=" + ProgramId + ")and(Deleted=0)");
                }
            }
            return new AdvData(ResultType.ConnectionFail, -1, "Cannot open Database");
        }
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId, string ApplicationClassId)
        {
            // TryParse leaves the value at 0 on null or non-numeric input, so "abc" queries
            // ApplicationClassId=0 instead of raising an error.
            int.TryParse(ApplicationClassId, out int nApplicationClassId);
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * From ProgramBoards where (ProgramId=" + ProgramId + ")and(ApplicationClassId=" + nApplicationClassId + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Upsert: all columns are gathered into BaseFilter. A positive ProgramBoardId updates that
        /// row; zero or a negative value inserts a new one, with ProgramBoardId named as the key
        /// column.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramDashboard Base)
        {
            using (JsonList BaseFilter = new JsonArray())
            {
                // A null or empty BoardCode gets a generated code. Because the assignment goes to
                // the passed object, the caller sees the new code afterwards.
                if (string.IsNullOrEmpty(Base.BoardCode) == true)
                {
                    Base.BoardCode = Code.GetGuid(0, "");
                }
                BaseFilter.Add("ProgramId", Base.ProgramId, FieldType.Integer);
                // When ApplicationClass is null, the ApplicationClassId column is left out of the
                // write entirely rather than written as 0.
                if (Base.ApplicationClass != null)
                {
                    BaseFilter.Add("ApplicationClassId", Base.ApplicationClass.ApplicationClassId, FieldType.Integer);
                }
                BaseFilter.Add("BoardCode", Base.BoardCode, FieldType.String);
                BaseFilter.Add("BoardTitle", Base.BoardTitle, FieldType.String);
                BaseFilter.Add("BoardType", (int)Base.BoardType, FieldType.Integer);
                BaseFilter.Add("BoardThemes", Base.BoardThemes, FieldType.String);
                BaseFilter.Add("BoardShowPage", Base.BoardShowPage, FieldType.Boolean);
                BaseFilter.Add("BoardDefault", Base.BoardDefault, FieldType.Boolean);

                // Every save writes Deleted as false, so saving a soft-deleted board by its id
                // brings it back.
                BaseFilter.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
                {
                    if (Base.ProgramBoardId > 0)
                    {
                        // The id joins the filter only on the update path, because on insert the
                        // key is produced by the database.
                        BaseFilter.Add("ProgramBoardId", Base.ProgramBoardId.ToString(), FieldType.Id);
                        return Application.Query.ProUpdate(User, RunOption, nSqlOption, "ProgramBoards", BaseFilter, "ProgramBoardId");
                    }
                    else
                    {
                        return Application.Query.ProInsert(User, RunOption, nSqlOption, "ProgramBoards", BaseFilter, "ProgramBoardId");
                    }
                }
            }
        }
        /// <summary>
        /// Partial update of five columns that always goes through ProUpdate. The board must
        /// therefore already exist, and Board.ApplicationClass must be non-null because it is read
        /// without a check.
        /// </summary>
        public static SqlResult SaveOption(AdvUser User, RunOption RunOption, ProgramDashboard Board)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                using (JsonList BaseFilter = new JsonArray())
                {
                    BaseFilter.Add("ProgramBoardId", Board.ProgramBoardId, FieldType.Id);
                    BaseFilter.Add("ApplicationClassId", Board.ApplicationClass.ApplicationClassId, FieldType.Integer);
                    BaseFilter.Add("BoardTitle", Board.BoardTitle, FieldType.String);

                    BaseFilter.Add("BoardThemes", Board.BoardThemes, FieldType.String);
                    BaseFilter.Add("BoardShowPage", Board.BoardShowPage, FieldType.Boolean);
                    return Application.Query.ProUpdate(User, RunOption, nSqlOption, "ProgramBoards", BaseFilter, "ProgramBoardId");
                }
            }
        }
        /// <summary>
        /// When Layouts.GetByName finds no layout, nothing is written and a RecordNotFind result
        /// with -1 and the requested name is returned.
        /// </summary>
        public static SqlResult SaveLayouts(AdvUser User, RunOption RunOption, ProgramDashboard Board, string Name, JsonArray BaseDetail)
        {
            Layout nLayout = Layouts.GetByName(Name);
            if (nLayout != null)
            {
                // The container item is full width (class sp-c-12) and stores "layout" as its
                // value.
                ProgramDashboardItem nProgramDashboardItem = new ProgramDashboardItem(Board.BoardId, DashboardEvent.Layout, "Layout");
                nProgramDashboardItem.ItemClass.Append("sp-c-12");
                nProgramDashboardItem.ItemValue = new ActionResult("layout");
                // ParentId is taken from BaseDetail only when the key is present and parses as an
                // integer; otherwise the item keeps the ParentId its constructor set.
                if (BaseDetail["ParentId"] != null)
                {
                    if (int.TryParse(BaseDetail["ParentId"].ToString(), out int ParentId) == true)
                    {
                        nProgramDashboardItem.ParentId = ParentId;
                    }
                }
                SqlResult nResult = ProgramDashboardItemHandler.SaveItem(User, RunOption, Board, nProgramDashboardItem);
                // Child items are written only after the container saved successfully. Their own
                // SaveItem results are not checked, so the returned result describes the container
                // alone.
                if (nResult.ResultType == ResultType.Successfull)
                {
                    foreach (string nItemCode in nLayout.Action.Keys)
                    {
                        nProgramDashboardItem = new ProgramDashboardItem(Board.BoardId, DashboardEvent.Layout, nItemCode);
                        // The container's ResultId becomes every child's parent. For example, if
                        // the container is stored as 57, each layout key yields an item with
                        // ParentId 57 and, as its class, that key's Action value.
                        nProgramDashboardItem.ParentId = Convert.ToInt32(nResult.ResultId);
                        nProgramDashboardItem.ItemClass.Append(nLayout.Action[nItemCode]);
                        ProgramDashboardItemHandler.SaveItem(User, RunOption, Board, nProgramDashboardItem);
                    }
                }

                return nResult;
            }
            return new SqlResult(ResultType.RecordNotFind, -1, Name);
        }
    }
}
