/*
 * Reads, writes and deletes rows of ObjectOptionItems, the items that hang under an option and
 * under each other through ParentId. Save is the write path. It validates the item, writes one row
 * from its properties and stores the new id on insert. It then recursively saves title, footer and
 * body children with ParentId set to that id, and finally the item's events through
 * ObjectOptionEventHandler. Lookups by id or code return 0 or an empty string when nothing usable
 * comes back. Delete refuses to remove an item that still has live children, so a tree has to be
 * removed from its leaves upward.
 */
using System;
using System.Drawing;
using System.Text;
using TwoFactorAuthNet;

public static class ObjectOptionItemHandler
{
    /// <summary>
    /// Returns the live items of one option in ItemOrder. No ParentId filter is applied, so every
    /// level comes back in one flat list, and ParentId on each row is what rebuilds the tree.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectOptionId)
    {
        using (AdvSql SqlOption = new AdvSql(SqlSource.Platform, "ObjectOptionItems"))
        {
            SqlOption.Output = "*";
            SqlOption.Append("ObjectOptionId", ObjectOptionId, FieldType.Int, "=");
            SqlOption.Append("Deleted", false, FieldType.Bool);
            SqlOption.OrderBy = "ItemOrder";

            return Application.Query.ExecSQL(User, RunOption, SqlOption.SqlOption, SqlOption.Create());
        }
    }
    /// <summary>
    /// Returns the ItemCode of a live item, or an empty string when the query does not succeed.
    /// </summary>
    public static string GetCode(AdvUser User, RunOption RunOption, int ObjectOptionItemId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectOptionItems"))
        {
            Sql.Output = "top 1 ItemCode";
            Sql.Append("ObjectOptionItemId", ObjectOptionItemId, FieldType.Int, "=");
            Sql.Append("Deleted", false, FieldType.Bool);

            SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ItemCode");
            if (Result.ResultType == ResultType.Success)
            {
                return Result.ToString();
            }

            return string.Empty;
        }
    }
    /// <summary>
    /// Finds an item's id by its code across all options, since no option filter is applied. It
    /// returns 0 on a failed query and also on a successful one whose result is not an integer, so
    /// Message, not the return value, tells these apart. A business must exist and the code must be
    /// non-empty, or ErrorFindBusiness is reported without a query.
    /// </summary>
    public static int GetByCode(AdvUser User, RunOption RunOption, string DetailCode, out ActionMessage Message)
    {
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(DetailCode))
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectOptionItems"))
            {
                Sql.Output = "ObjectOptionItemId";
                Sql.Append("ItemCode", DetailCode, FieldType.NVarChar, "=");
                Sql.Append("Deleted", false, FieldType.Bool);

                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectOptionItemId");
                if (Result.ResultType == ResultType.Success)
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    if (int.TryParse(Result.ToString(), out int OptionId))
                    {
                        return OptionId;
                    }
                    return 0;
                }

                Message = new ActionMessage(Result);
                return 0;
            }
        }
        else
        {
            Message = new ActionMessage(ResultType.gError, Messages.ErrorFindBusiness);
            return 0;
        }
    }
    
    /// <summary>
    /// Works like the first Loads but adds an ItemCount column computed per item by the database
    /// function dbo.GetItemCount. Query is appended verbatim after the option filter and must be
    /// empty or start with a connective such as and(...). OrderBy is required, because the
    /// statement always ends with Order By followed by it.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectOptionId, string Query, string OrderBy)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select *,dbo.GetItemCount(ObjectOptionItemId) as ItemCount from ObjectOptionItems where (ObjectOptionId=" + ObjectOptionId.ToString() + ")" + Query + "and(Deleted=0) Order By " + OrderBy);
        }
    }
    /// <summary>
    /// Validates and writes one item, then its children and events. It returns the first check
    /// failure, the item's own database result, or the result of a child save that failed. A name
    /// and a nonzero ObjectOptionId are both required before any query runs.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectOptionItem Item)
    {
        SqlResult Result = new SqlResult();
        if (string.IsNullOrEmpty(Item.ItemName))
        {
            Result.ResultType = ResultType.Warning;
            Result.Note = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }

        if (Item.ObjectOptionId == 0)
        {
            Result.ResultType = ResultType.Warning;
            Result.Note = User.Message(Messages.ErrorNoValidate);
            return Result;
        }

        // Names must be unique, ignoring case, among live siblings, meaning the same option and
        // the same ParentId. When Id is nonzero that row is excluded, so an item can be saved
        // under its own name. For example, two top-level items (ParentId 0) named "Total" and
        // "total" in one option clash, but the same name under different parents does not.
        StringBuilder Options = new StringBuilder($"and(lower(ItemName)={Code.Quote(Item.ItemName.ToLower(), "'")})");
        if (Item.Id != 0)
        {
            Options.Append($"and(ObjectOptionItemId<>{Item.Id.ToString()})");
        }
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select ObjectOptionItemId from ObjectOptionItems where (ObjectOptionId=" + Item.ObjectOptionId.ToString() + ")and(ParentId=" + Item.ParentId.ToString() + ")" + Options + "and(Deleted=0)", "ObjectOptionItemId").Result.ToString()))
            {
                Result.ResultType = ResultType.Invalid;
                Result.Note = User.Message(Messages.ErrorExistData);
                return Result;
            }
        }

        using (JsonList Json = new JsonArray())
        {
            // Only a new item without a code gets a GUID. An existing item keeps whatever code it
            // has, even an empty one.
            if (Item.ObjectOptionItemId == 0 && string.IsNullOrEmpty(Item.ItemCode))
            {
                Item.ItemCode = Code.GetGuid(0, "");
            }
            Json.Add("ObjectOptionId", Item.ObjectOptionId, FieldType.Int);
            Json.Add("ParentId", Item.ParentId, FieldType.Int);

            Json.Add("ItemCode", Code.Trim(Item.ItemCode), FieldType.NVarChar);
            Json.Add("ItemLocation", (int)Item.ItemLocation, FieldType.Int);
            Json.Add("ItemLoading", (int)Item.ItemLoading, FieldType.Int);
            Json.Add("ItemName", Code.Trim(Item.ItemName), FieldType.NVarChar);
            // The ItemType column stores the item's ElementId.
            Json.Add("ItemType", Item.ElementId, FieldType.Int);

            // Title, footer, value, action, hint, note, attributes, ultra, the two events, class,
            // style and image are added only when present. When one is null, no column for it is
            // written.
            if (Item.Title != null && Item.Title.Value != null)
            {
                Json.Add("ItemTitle", Item.Title.Value, FieldType.NVarChar);
            }
            if (Item.Footer != null && Item.Footer.Value != null)
            {
                Json.Add("ItemFooter", Item.Footer.Value, FieldType.NVarChar);
            }

            Json.Add("FieldName", Code.Trim(Item.FieldName));
            Json.Add("FieldType", Item.FieldType.ToString());

            Json.Add("ItemIsRequired", Item.ItemIsRequired, FieldType.Bool);
            Json.Add("ItemAlignment", (int)Item.ItemAlignment, FieldType.Int);
            Json.Add("ItemMinLength", Item.ItemMinLength, FieldType.Int);
            Json.Add("ItemMaxLength", Item.ItemMaxLength, FieldType.Int);
            Json.Add("ItemMinValue", Item.ItemMinValue, FieldType.NVarChar);
            Json.Add("ItemMaxValue", Item.ItemMaxValue, FieldType.NVarChar);
            Json.Add("ItemWidth", Item.ItemWidth, FieldType.Decimal);
            Json.Add("ItemHeight", Item.ItemHeight, FieldType.Decimal);
            Json.Add("ItemConfirm", (int)Item.ItemConfirm, FieldType.Int);
            Json.Add("ItemMatter", Item.ItemMatter, FieldType.Int);
            Json.Add("ItemFormat", Item.ItemFormat, FieldType.NVarChar);
            Json.Add("ItemRule", Item.ItemRule, FieldType.Int);
            Json.Add("ItemDefault", Item.ItemDefault);
            Json.Add("ItemIsHidden", Item.ItemIsHidden, FieldType.Bool);
            Json.Add("ItemIsReadOnly", Item.ItemIsReadOnly, FieldType.Bool);
            Json.Add("ItemIsCompiled", Item.ItemIsCompiled, FieldType.Bool);   
            
            if(Item.Value != null)
            {
                Json.Add("ItemValue", Item.Value.ToString());
            }
            if(Item.Action != null)
            {
                Json.Add("ItemAction", Item.Action.ToString());
            }

            if (Item.Hint != null)
            {
                Json.Add("ItemHint",DictionaryCompiler.SaveToJson(Item.Hint, '\"'));
            }
            
            if (Item.Note != null)
            {
                Json.Add("ItemNote", Item.Note.Value, FieldType.NVarChar);
            }            
            Json.Add("ItemOrder", Item.ItemOrder, FieldType.Int);
            Json.Add("ItemTabIndex", Item.ItemTabIndex, FieldType.Int);
            Json.Add("ItemDataIndex", Item.ItemDataIndex, FieldType.Int);

            if (Item.Attributes != null)
            {
                Json.Add("ItemOption", Code.CompileAttribute(Item.Attributes));
            }
            
            Json.Add("ItemMode", (int)Item.ItemMode, FieldType.Int);

            if (Item.Ultra != null)
            {
                Json.Add("ItemUltra", Item.Ultra.ToString(), FieldType.NVarChar);
            }
            // The OnDraw event is stored in the ItemOnShow column. Each event is written only when
            // CheckEvent reports it set.
            if (Item.CheckEvent(ObjectEvent.OnDraw))
            {
                Json.Add("ItemOnShow", Item.GetEvent(ItemEvent.OnDraw).ToString());
            }
            if (Item.CheckEvent(ObjectEvent.OnChange))
            {
                Json.Add("ItemOnChange", Item.GetEvent(ItemEvent.OnChange).ToString());
            }
            Json.Add("ItemPlaceHolder", Item.ItemPlaceHolder, FieldType.NVarChar);
            if(Item.Class != null)
            {
                Json.Add("ItemClass", Item.Class.ToString(), FieldType.NVarChar);
            }
            if(Item.Style != null)
            {
                Json.Add("ItemStyle", Item.Style.ToString(), FieldType.NVarChar);
            }
            Json.Add("ItemValidate", Item.ItemValidate, FieldType.NVarChar);
            Json.Add("ItemReadOnly", Item.ItemReadOnly, FieldType.NVarChar);
            Json.Add("ItemVisible", Item.ItemVisible, FieldType.NVarChar);
            Json.Add("ItemExist", Item.ItemExist, FieldType.NVarChar);
            if (Item.Image != null)
            {
                Json.Add("ItemImage", Item.Image.ToString(), FieldType.NVarChar);
            }

            // Unlike the optional fields above, ItemProperties is always written, as an empty
            // string when there are no properties.
            if (Item.Properties != null)
            {
                Json.Add("ItemProperties", DictionaryCompiler.SaveToJson(Item.Properties,'\"'), FieldType.NVarChar);
            }
            else
            {
                Json.Add("ItemProperties", "", FieldType.NVarChar);
            }
            // Deleted is always written as false.
            Json.Add("Deleted", "false", FieldType.Bool);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // ObjectOptionItemId, not Id, decides between update and insert. On insert the new
                // id is written back so children can point their ParentId at it.
                if (Item.ObjectOptionItemId != 0)
                {
                    Json.Add("ObjectOptionItemId", Item.ObjectOptionItemId.ToString(), FieldType.Primary);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectOptionItems", Json, "ObjectOptionItemId");
                }
                else
                {
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ObjectOptionItems", Json, "ObjectOptionItemId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        Item.ObjectOptionItemId = (int)Result.ResultId;
                    }
                }
            }

            // Children are saved only when the item itself saved. Title children are placed in the
            // header and footer children in the footer, overriding whatever ItemLocation they had,
            // while body items keep theirs. Each child save recurses through its own children. A
            // failing child replaces Result, so when several fail the last failure is returned,
            // and the other children are still saved.
            if (Result.ResultType == ResultType.Success)
            {
                if (Item.Title != null && Item.Title.Items != null)
                {
                    foreach (AdvObjectOptionItem Item1 in Item.Title.Items)
                    {
                        Item1.ParentId = Item.ObjectOptionItemId;
                        Item1.ItemLocation = DrawPosition.Header;
                        SqlResult ChildResult = ObjectOptionItemHandler.Save(User, RunOption, Item1);
                        if (ChildResult.ResultType != ResultType.Success)
                        {
                            Result = ChildResult;
                        }
                    }
                }

                if (Item.Footer != null && Item.Footer.Items != null)
                {
                    foreach (AdvObjectOptionItem Item1 in Item.Footer.Items)
                    {
                        Item1.ParentId = Item.ObjectOptionItemId;
                        Item1.ItemLocation = DrawPosition.Footer;
                        SqlResult ChildResult = ObjectOptionItemHandler.Save(User, RunOption, Item1);
                        if (ChildResult.ResultType != ResultType.Success)
                        {
                            Result = ChildResult;
                        }
                    }
                }
                if (Item.Items != null)
                {
                    foreach (AdvObjectOptionItem Item1 in Item.Items)
                    {
                        Item1.ParentId = Item.ObjectOptionItemId;
                        SqlResult ChildResult = ObjectOptionItemHandler.Save(User, RunOption, Item1);
                        if (ChildResult.ResultType != ResultType.Success)
                        {
                            Result = ChildResult;
                        }
                    }
                }
                // Events are tied to the item by its id. Their save results are not checked and do
                // not affect Result.
                if (Item.Events != null)
                {
                    foreach (AdvObjectOptionEvent Event in Item.Events)
                    {
                        Event.ObjectOptionItemId = Item.ObjectOptionItemId;
                        ObjectOptionEventHandler.Save(User, RunOption, Event);
                    }
                }
            }

            return Result;
        }  
    }
    /// <summary>
    /// Removes one item. Id 0 returns NotFound without a query, and an item with any live child
    /// returns Error with no note. Otherwise ProDelete's result is returned.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectOptionItemId)
    {
        SqlResult Result = new SqlResult();
        if (ObjectOptionItemId != 0)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                if (Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select Count(1)as ACount from ObjectOptionItems where (ParentId=" + ObjectOptionItemId.ToString() + ")and(Deleted=0)", "ACount").Result.ToString() != "0")
                {
                    Result.ResultType = ResultType.Error;
                    return Result;
                }

                using (JsonList Json = new JsonArray())
                {
                    Json.Add("ObjectOptionItemId", ObjectOptionItemId, FieldType.Primary);
                    return Application.Query.ProDelete(User, RunOption, SqlOption, "ObjectOptionItems", Json, "ObjectOptionItemId");
                }
            }
        }            
        else
        {
            Result.ResultType = ResultType.NotFound;
            return Result;
        }
    }    
}
