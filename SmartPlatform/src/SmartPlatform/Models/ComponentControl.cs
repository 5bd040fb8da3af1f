/*
 * Saves and deletes components in ObjectElements and their items in ObjectElementItems through the
 * user's business query. Both save methods follow the same order. They reject an empty name with
 * NotValid and a name failing Code.CheckName with Error, then look for a non-deleted row with the
 * same lowercased name in the same scope. Next they build a DetailList, update or insert, and
 * write a new key back into the passed object. DeleteComponent deletes an element row and then
 * flags its items deleted. DeleteComponentItem refuses to delete an item that still has child
 * items.
 */
using System;

namespace SmartPlatform.Models
{
    public static class ComponentControl
    {

        /// <summary>
        /// Returns early at the first failed check; a successful pass returns the result of
        /// ProUpdate or ProInsert.
        /// </summary>
        public static SqlResult SaveComponent(AdvUser User, RunOption RunOption, AdvComponent Item)
        {
            SqlResult Result = new SqlResult();

            // The empty check comes first, so CheckName and ToLower are never reached with an
            // empty or null name.
            if (string.IsNullOrEmpty(Item.ElementName))
            {
                Result.ResultType = ResultType.NotValid;
                Result.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
                return Result;
            }
            if (Code.CheckName(Item.ElementName) == false)
            {
                Result.ResultType = ResultType.Error;
                Result.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
                return Result;
            }

            // Names are compared after lowering both sides. For example, a new "Header" in a
            // program that already has "header" returns Exist.
            System.Text.StringBuilder SqlCheck = new System.Text.StringBuilder("and(lower(ElementName)=" + Code.Quote(Item.ElementName.ToLower(),
                "'") + ")");

            // A saved component excludes its own row, so saving it under its current name is not a
            // clash.
            if (Item.ObjectElementId != 0)
            {
                SqlCheck.Append("and(ObjectElementId<>" + Item.ObjectElementId.ToString()
                    + ")");
            }
            using (SqlOption SqlOption = new SqlOption())
            {
                // The scalar result is turned into a string; an empty string means no other
                // element in this ProgramId uses the name.
                string ObjectElementId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "Select ObjectElementId from ObjectElements where (Deleted=0)and(ProgramId="
                                + Item.ProgramId.ToString() + ")" + SqlCheck,
                                "ObjectElementId").Result.ToString();
                if (string.IsNullOrEmpty(ObjectElementId) == false)
                {
                    Result.ResultType = ResultType.Exist;
                    Result.ResultMessage = User.Message(Messages.ErrorExistData);
                    return Result;
                }
            }

            using (DetailList Detail = new DetailList())
            {
                Detail.Add("ProgramId", Item.ProgramId, FieldType.Integer);
                Detail.Add("ElementName", Item.ElementName);
                // A missing ComponentCode is generated and kept on Item, then stored as
                // ElementCode.
                if (string.IsNullOrEmpty(Item.ComponentCode))
                {
                    Item.ComponentCode = Code.GetGuid(0, "");
                }
                Detail.Add("ElementCode", Item.ComponentCode);
                Detail.Add("ElementCategory", Item.CategoryId, FieldType.Integer);
                Detail.Add("ElementIcon", Item.ElementIcon, FieldType.nvarchar);
                Detail.Add("ElementOnDraw", Item.ElementOnDraw, FieldType.nvarchar);
                Detail.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption SqlOption = new SqlOption())
                {
                    // Both 0 and -1 mean a new component and take the insert path; any other id
                    // updates that row.
                    if ((Item.ObjectElementId != 0) && (Item.ObjectElementId != -1))
                    {
                        Detail.Add("ObjectElementId", Item.ObjectElementId.ToString(), FieldType.AutoInc);
                        Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "ObjectElements",
                            Detail, "ObjectElementId");
                    }
                    else
                    {
                        Result = User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "ObjectElements", Detail, "ObjectElementId");
                        if (Result.ResultType == ResultType.Success)
                        {
                            // The new key from ResultId is stored on Item so later saves update
                            // this row.
                            Item.ObjectElementId = (int)Result.ResultId;
                        }
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Validation and the duplicate check run before any column is collected, so a rejected
        /// item leaves Item unchanged.
        /// </summary>
        public static SqlResult SaveComponentItem(AdvUser User, RunOption RunOption, AdvObjectItem Item)
        {
            SqlResult Result = new SqlResult();

            if (string.IsNullOrEmpty(Item.ItemName))
            {
                Result.ResultType = ResultType.NotValid;
                Result.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
                return Result;
            }
            if (Code.CheckName(Item.ItemName) == false)
            {
                Result.ResultType = ResultType.Error;
                Result.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
                return Result;
            }

            // Items are unique by name only under the same ParentId. An item "Total" under parent
            // 12 clashes with "total" under 12 but not with one under 13.
            System.Text.StringBuilder SqlCheck = new System.Text.StringBuilder("and(lower(ItemName)=" + Code.Quote(Item.ItemName.ToLower(),
                "'") + ")");

            // Here only 0 counts as new. Unlike SaveComponent, -1 is treated as an existing id,
            // both in this exclusion and in the save below.
            if (Item.Id != 0)
            {
                SqlCheck.Append("and(ObjectElementItemId<>" + Item.Id.ToString()
                    + ")");
            }
            using (SqlOption SqlOption = new SqlOption())
            {
                string ObjectElementItemId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "Select ObjectElementItemId from ObjectElementItems where (Deleted=0)and(ParentId="
                                + Item.ParentId.ToString() + ")" + SqlCheck,
                                "ObjectElementItemId").Result.ToString();
                if (string.IsNullOrEmpty(ObjectElementItemId) == false)
                {
                    Result.ResultType = ResultType.Exist;
                    Result.ResultMessage = User.Message(Messages.ErrorExistData);
                    return Result;
                }
            }

            

            using (DetailList Detail = new DetailList())
            {
                // Item.ObjectId fills ObjectElementId, and Item.ElementId fills ItemType.
                Detail.Add("ObjectElementId", Item.ObjectId.ToString(), FieldType.Integer);
                Detail.Add("ParentId", Item.ParentId.ToString(), FieldType.Integer);
                // The stored name is trimmed, while the duplicate check compared the untrimmed
                // lowercased name.
                Detail.Add("ItemName", Item.ItemName.Trim());
                Detail.Add("ItemType", Item.ElementId, FieldType.Integer);
                Detail.Add("ItemTitle", Item.Title.Value);
                Detail.Add("FieldName", Item.FieldName.ToString().Trim());
                Detail.Add("FieldType", Item.FieldType.ToString());
                Detail.Add("ItemIsRequired", Item.ItemIsRequired,FieldType.Boolean);
                Detail.Add("ItemAlignment", (int)Item.ItemAlignment,FieldType.Integer);
                Detail.Add("ItemMaxLength", Item.ItemMaxLength,FieldType.Integer);
                Detail.Add("ItemWidth", Item.ItemWidth,FieldType.Decimal);
                Detail.Add("ItemHeight", Item.ItemHeight,FieldType.Decimal);
                Detail.Add("ItemConfirm", (int)Item.ItemConfirm, FieldType.Integer);
                Detail.Add("ItemMatter", Item.ItemMatter, FieldType.Integer);
                Detail.Add("ItemFormat", Item.ItemFormat.ToString());
                Detail.Add("ItemRule", Item.ItemRule, FieldType.Integer);
                Detail.Add("ItemDefault", Item.ItemDefault);
                Detail.Add("ItemIsHidden", Item.ItemIsHidden,FieldType.Boolean);

                // Value, Action, Hint and Note are added only when present; a null one is left out
                // of the column list entirely. Hint is saved as JSON through SaveToJson with a
                // double-quote character.
                if (Item.Value != null)
                {
                    Detail.Add("ItemValue", Item.Value.ToString());                                            
                }
                if (Item.Action != null)
                {
                    Detail.Add("ItemAction", Item.Action.ToString());
                }
                if (Item.Hint != null)
                {
                    Detail.Add("ItemHint", Item.Hint.SaveToJson('"'));
                }
                if (Item.Note != null)
                {
                    Detail.Add("ItemNote", Item.Note.Value);
                }
                // The tab index is stored as the item's ItemOrder.
                Detail.Add("ItemOrder", Item.ItemTabIndex, FieldType.Integer);

                // Each attribute is appended as name:=value;, so an attribute rows with value 3
                // adds rows:=3; to ItemOption. With no attributes, ItemOption is set to an empty
                // string.
                if (Item.Attributes != null)
                {
                    ActionResult ActionResult = new ActionResult(ResultType.Success);
                    foreach (string Expression in Item.Attributes)
                    {
                        ActionResult.Append(Expression + ":=" + Item.Attributes[Expression].ToString() + ";");                        
                    }
                    Detail.Add("ItemOption", ActionResult.ToString());
                }
                else
                {
                    Detail.Add("ItemOption", "");
                }

                // The OnDraw handler is stored in the ItemOnShow column and OnChange in
                // ItemOnChange; an event that is not set leaves its column out.
                if (Item.CheckEvent(ObjectEvent.OnDraw))
                {
                    Detail.Add("ItemOnShow", Item.GetEvent(ObjectEvent.OnDraw).ToString());
                }
                if (Item.CheckEvent(ObjectEvent.OnChange))
                {
                    Detail.Add("ItemOnChange",Item.GetEvent(ObjectEvent.OnChange).ToString() );
                }
                Detail.Add("ItemPlaceHolder", Item.ItemPlaceHolder);
                Detail.Add("ItemClass", Item.Class.ToString());
                Detail.Add("ItemStyle", Item.Style.ToString());
                Detail.Add("ItemValidate", Item.ItemValidate);
                Detail.Add("ItemReadOnly", Item.ItemReadOnly);
                Detail.Add("ItemVisible", Item.ItemVisible);
                Detail.Add("ItemExist", Item.ItemExist);
                Detail.Add("Deleted", "false", FieldType.Boolean);

                using (SqlOption SqlOption = new SqlOption())
                {
                    if (Item.Id != 0)
                    {
                        Detail.Add("ObjectElementItemId", Item.Id.ToString(), FieldType.AutoInc);
                        Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "ObjectElementItems",
                            Detail, "ObjectElementItemId");
                    }
                    else
                    {
                        Result = User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "ObjectElementItems", Detail, "ObjectElementItemId");
                        // On insert the new key is copied into Item.Id.
                        if (Result.ResultType == ResultType.Success) Item.Id = (int)Result.ResultId;
                    }
                }
            }


            return Result;            
        }

        #region Delete
        public static SqlResult DeleteComponent(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            SqlResult Result = new SqlResult();
            // Without an ObjectElementId the method does nothing and returns a new, unfilled
            // SqlResult.
            if (BaseDetail.IsNullOrEmpty("ObjectElementId") == false)
            {
                using (SqlOption SqlOption = new SqlOption())
                {
                    using (DetailList Detail = new DetailList())
                    {
                        Detail.Add("ObjectElementId", BaseDetail["ObjectElementId"].ToString(), FieldType.AutoInc);
                        Result = User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "ObjectElements",
                            Detail, "ObjectElementId");
                        // Child items are flagged only after the element row was deleted with a
                        // positive ResultId. The id is parsed to a long first, so only a numeric
                        // value enters the SQL text. For element 5, every non-deleted item with
                        // ObjectElementId=5 gets Deleted=1.
                        if (Result.ResultId > 0 && long.TryParse(BaseDetail["ObjectElementId"].ToString(), out long ElementId))
                        {
                            User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "Update ObjectElementItems set Deleted=1  where (ObjectElementId=" + ElementId.ToString() + ")And(Deleted=0)");
                        }
                    }

                }
            }
            return Result;
        }
        #endregion

        #region DeleteComponentItem
        /// <summary>
        /// Deletes one item by ObjectElementItemId only when no non-deleted item names it as
        /// ParentId.
        /// </summary>
        public static SqlResult DeleteComponentItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            SqlResult Result = new SqlResult();
            using (SqlOption SqlOption = new SqlOption())
            {
                if (BaseDetail.IsNullOrEmpty("ObjectElementItemId") == false)
                {
                    // A non-numeric id returns the new, unfilled SqlResult without touching the
                    // database.
                    if (long.TryParse(BaseDetail["ObjectElementItemId"].ToString(), out long ItemId) == false)
                    {
                        return Result;
                    }
                    // Counts non-deleted rows whose ParentId is this item; the count is compared
                    // as text.
                    string  ChildCount = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption,SqlOption,
                        "Select Count(1)as ACount from ObjectElementItems where (ParentId=" + ItemId.ToString() + ")and(Deleted=0)", "ACount").Result.ToString();
                    // Any count other than "0" returns ExistChild and skips the delete. For
                    // example, item 40 with two live children yields "2".
                    if (ChildCount != "0")
                    {
                        Result.ResultType = ResultType.ExistChild;
                        return Result;
                    }                    
                    using (DetailList Detail = new DetailList())
                    {
                        // The original string from BaseDetail, not the parsed number, is passed as
                        // the key to ProDelete.
                        Detail.Add("ObjectElementItemId", BaseDetail["ObjectElementItemId"].ToString(), FieldType.AutoInc);
                        Result = User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "ObjectElementItems",
                            Detail, "ObjectElementItemId");
                    }
                }                
            }
            return Result;
        }
        #endregion
    }
}
