/*
 * Saves a dashboard item to BoardItems and then refreshes the program's cached dashboard so it
 * includes the change. SaveItem inserts when the item's Id is 0 and updates otherwise, and writes
 * a new key back into the item. It then drops the board from the program's Dashboards and reloads
 * it. A failed reload turns a successful write into an Error result.
 */
using System;

namespace SmartPlatform.Models
{
    public static class BoardItemControl
    {
        #region public SaveItem
        public static SqlResult SaveItem(AdvUser User, RunOption RunOption, DashboardItem Item)
        {
            using (DetailList Update = new DetailList())
            {
                if (string.IsNullOrEmpty(Item.ItemCode)) Item.ItemCode = Code.GetGuid(0, "");
                Update.Add("BoardId", Item.BoardId, FieldType.Integer);
                Update.Add("ParentId", Item.ParentId, FieldType.Integer);
                Update.Add("ItemCode", Item.ItemCode, FieldType.nvarchar);
                Update.Add("ItemEvent", (int)Item.Event, FieldType.Integer);
                Update.Add("ItemValue", Item.ItemValue.ToString());
                Update.Add("ItemTitle", Item.ItemTitle);
                Update.Add("ItemType", Item.ItemType, FieldType.Integer);
                Update.Add("ItemLoading", (int)Item.Loading, FieldType.Integer);
                Update.Add("ItemFooter", Item.ItemFooter);
                Update.Add("ItemStyle", Item.ItemStyle);
                Update.Add("ItemClass", Item.ItemClass.ToString());
                Update.Add("ItemOrder", Item.ItemOrder, FieldType.Integer);
                Update.Add("Deleted", "false", FieldType.Boolean);
                SqlResult Result = new SqlResult();
                using (SqlOption SqlOption = new SqlOption())
                {
                    // Only an Id of exactly 0 inserts; any other value, negative ones included, is
                    // sent as the key of an update.
                    if (Item.Id == 0)
                    {
                        Result = User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "BoardItems", Update, "BoardItemId");
                    }
                    else
                    {
                        Update.Add("BoardItemId", Item.Id, FieldType.AutoInc);
                        Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "BoardItems", Update, "BoardItemId");
                    }

                    if (Result.ResultType == ResultType.Success)
                    {
                        // After an insert the new key from ResultId is copied into Item.Id, so
                        // saving the same object again updates instead of inserting.
                        if (Item.Id == 0) Item.Id = System.Convert.ToInt32(Result.ResultId);

                        // The cached board is removed and loaded again by BoardId. If Load returns
                        // null the row is still written, but the caller gets Error with the
                        // ErrorInLoad message.
                        User.Program(RunOption).Dashboards.Remove(User.Program(RunOption).Dashboards.GetById(Item.BoardId));
                        Dashboard Board = User.Program(RunOption).Dashboards.Load(User, RunOption, Item.BoardId);
                        if (Board != null)
                        {
                            Result.ResultType = ResultType.Success;
                        }
                        else
                        {
                            Result.ResultMessage = User.Message(Messages.ErrorInLoad);
                            Result.ResultType = ResultType.Error;
                        }
                        return Result;
                    }
                    else return Result;
                }
            }
        }
        #endregion
    }
}
