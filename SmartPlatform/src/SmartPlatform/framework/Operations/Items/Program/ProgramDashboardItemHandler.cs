/*
 * Stores dashboard items in the ProgramBoardItems table of the platform database. Load and Loads
 * skip rows flagged Deleted, while Delete and DeleteByParentId only set Deleted=1 and leave the
 * rows in place. SaveItem inserts when the item id is 0 and updates otherwise. After a successful
 * write it copies the new id back into the item and reloads the owning dashboard so that object
 * reflects the stored rows. GetItemOrder and UpdateItemOrder read and write a single item's
 * ItemOrder.
 */
using System;
using System.Linq;

namespace SmartPlatform.framework.Operations.Items.Program
{
    public static class ProgramDashboardItemHandler
    {
        public static AdvData Load(AdvUser User, RunOption RunOption, int ProgramBoardItemId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                // Returns at most one live row for the id; a deleted or unknown id yields an empty
                // result.
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select  top 1 * from ProgramBoardItems where (ProgramBoardItemId=" + ProgramBoardItemId + ")and (deleted=0)");
            }
        }
        /// <summary>
        /// Item is changed in place: it may receive a generated ItemCode and, after an insert, its
        /// new ProgramBoardItemId.
        /// </summary>
        public static SqlResult SaveItem(AdvUser User, RunOption RunOption, ProgramDashboard Dashboard, ProgramDashboardItem Item)
        {
            using (JsonList BaseFilter = new JsonArray())
            {
                if (string.IsNullOrEmpty(Item.ItemCode) == true)
                {
                    Item.ItemCode = Code.GetGuid(0, "");
                }
                BaseFilter.Add("ProgramBoardId", Item.ProgramBoardId, FieldType.Integer);
                BaseFilter.Add("ParentId", Item.ParentId, FieldType.Integer);
                BaseFilter.Add("ItemCode", Item.ItemCode, FieldType.String);

                BaseFilter.Add("ItemEvent", (int)Item.ItemEvent, FieldType.Integer);
                // ItemValue and ItemClass are stored through ToString, so both must be non-null
                // when SaveItem runs.
                BaseFilter.Add("ItemValue", Item.ItemValue.ToString());
                BaseFilter.Add("ItemTitle", Item.ItemTitle);

                BaseFilter.Add("ItemType", Item.ItemType, FieldType.Integer);
                BaseFilter.Add("ItemLoading", (int)Item.ItemLoading, FieldType.Integer);
                BaseFilter.Add("ItemFooter", Item.ItemFooter);

                BaseFilter.Add("ItemStyle", Item.ItemStyle);
                BaseFilter.Add("ItemClass", Item.ItemClass.ToString());
                BaseFilter.Add("ItemOrder", Item.ItemOrder, FieldType.Integer);
                BaseFilter.Add("Deleted", "false", FieldType.Boolean);
                SqlResult nResult = new SqlResult();
                using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
                {
                    // Exactly 0 means insert; any other value, including a negative one, is
                    // treated as an existing row and updated.
                    if (Item.ProgramBoardItemId == 0)
                    {
                        nResult = Application.Query.ProInsert(User, RunOption, nSqlOption, "ProgramBoardItems", BaseFilter, "ProgramBoardItemId");
                    }
                    else
                    {
                        BaseFilter.Add("ProgramBoardItemId", Item.ProgramBoardItemId, FieldType.Id);
                        nResult = Application.Query.ProUpdate(User, RunOption, nSqlOption, "ProgramBoardItems", BaseFilter, "ProgramBoardItemId");
                    }
                }
                if (nResult.ResultType == ResultType.Successfull)
                {
                    // Writing the new id back means a second SaveItem on the same object updates
                    // the row instead of inserting a duplicate.
                    if (Item.ProgramBoardItemId == 0)
                    {
                        //After Inserted
                        Item.ProgramBoardItemId = Convert.ToInt32(nResult.ResultId);
                    }
                    if (Dashboard != null)
                    {
                        // The item is already stored at this point. A failed dashboard reload only
                        // changes the result to ConnectionFail with the ErrorInLoad message, so
                        // that failure does not mean the write was undone.
                        if (Dashboard.Load(User, RunOption) == true)
                        {
                            nResult.ResultType = ResultType.Successfull;
                        }
                        else
                        {
                            nResult.Note = User.Message(Messages.ErrorInLoad);
                            nResult.ResultType = ResultType.ConnectionFail;
                        }
                    }

                    return nResult;
                }
                // On a failed write the result is returned unchanged and the item's id is left as
                // it was.
                return nResult;
            }

        }
        /// <summary>
        /// Lists the live items of one board in ItemOrder sequence.
        /// </summary>
        internal static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramBoardId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * from ProgramBoardItems where (Deleted=0)and(ProgramBoardId=" + ProgramBoardId + ") Order by ItemOrder");
            }
        }
        /// <summary>
        /// Soft delete through the user's business query rather than Application.Query. Only this
        /// row is flagged; its children stay live unless DeleteByParentId is also called.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int ProgramBoardItemId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption, nSqlOption, "Update ProgramBoardItems Set Deleted = 1  where ProgramBoardItemId=" + ProgramBoardItemId);
            }
        }
        /// <summary>
        /// Flags only the direct children of the given parent; items nested deeper under those
        /// children are not touched.
        /// </summary>
        public static SqlResult DeleteByParentId(AdvUser User, RunOption RunOption, int parentId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption, nSqlOption, "Update ProgramBoardItems Set Deleted = 1  where ParentId=" + parentId);
            }
        }
        /// <summary>
        /// A non-numeric id becomes 0. The query does not filter on Deleted, so a soft-deleted
        /// item's order is still returned.
        /// </summary>
        public static SqlResult GetItemOrder(AdvUser user, RunOption runOption, string programBoardItemId)
        {
            int.TryParse(programBoardItemId, out int nProgramBoardItemId);
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return user.Business(runOption).Query().ExecSQLScaler(user, runOption, nSqlOption, "Select top 1 ItemOrder from ProgramBoardItems where ProgramBoardItemId=" + nProgramBoardItemId, "ItemOrder");
            }
        }
        /// <summary>
        /// Changes one item's ItemOrder only, so swapping two items takes two calls, one per id.
        /// </summary>
        public static SqlResult UpdateItemOrder(AdvUser user, RunOption runOption, int itemOrder, string programBoardItemId)
        {
            int.TryParse(programBoardItemId, out int nProgramBoardItemId);
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return user.Business(runOption).Query().RunSQL(user, runOption, nSqlOption, "Update ProgramBoardItems set ItemOrder=" + itemOrder + " where ProgramBoardItemId=" + nProgramBoardItemId);
            }

        }
    }
}
