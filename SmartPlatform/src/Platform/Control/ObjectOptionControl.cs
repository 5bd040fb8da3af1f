/*
 * Reads and writes object options and their items in the ObjectOptions and ObjectOptionItems
 * tables, mostly through the business query of the user's run option. An option is saved only
 * after checks on its name, reserved names, code and duplicates. An item is saved under its
 * option's id and must have a name that is unique among its siblings. Neither an option nor an
 * item can be deleted while it still has non-deleted children. SaveObjectOptions drives an import:
 * each option gets an id, either matched by code or reset, is saved, and then has its items
 * imported. New rows get their ids from the insert result, and these ids are written back onto the
 * object that was passed in.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Web;

/******************************************************************
**    リリース管理情報
+-----------------------------------------------------------------+
| バージョン | 年月日   | 担　当  |                 変更内容        |
|------------|----------|---------|---------------------------------|
+-----------------------------------------------------------------+
|  1.00      | 20150101 | = = =   | = = = = = = = = = = = = = = = = |
+-----------------------------------------------------------------+
******************************************************************/

    /// <summary>
    /// オブジェクトオプションコントロールクラス
    /// </summary>
    public static class ObjectOptionControl
    {
        /// <summary>
        /// コードよりレコードの取得
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="ObjectId"></param>
        /// <param name="OptionCode"></param>
        /// <param name="Message"></param>
        /// <returns></returns>
        public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, String OptionCode, out ActionMessage Message)
        {
            // When the run option has no business, or the code is null or empty, the method
            // returns 0 with ErrorFindBusiness. This message is passed as is, not through
            // User.Message.
            if (User.Business(RunOption) != null && !String.IsNullOrEmpty(OptionCode))
            {
                using (AdvSql sql = new AdvSql("ObjectOptions"))
                {
                    // The query fetches ObjectOptionId for a non-deleted row with this ObjectId
                    // and OptionCode.
                    sql.Output = "ObjectOptionId";
                    sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                    sql.Append("OptionCode", OptionCode, FieldType.nvarchar);
                    sql.Append("Deleted", false, FieldType.Boolean);
                    SqlResult result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectOptionId");
                    if (result.ResultType == ResultType.Success)
                    {
                        Message = new ActionMessage(ResultType.Success);
                        int id = 0;
                        // A successful query whose text does not parse as an int, such as the
                        // empty result when no row matches, still returns 0 with a Success
                        // message. Callers treat 0 as "insert as new".
                        if (int.TryParse(result.ToString(), out id))
                            return id;
                        return 0;
                    }
                    // If the query fails, its result type and both messages are passed on, and 0
                    // is returned.
                    Message = new ActionMessage(result.ResultType, result.Message, result.ResultMessage);
                    return 0;
                }
            }
            else
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves each item under the option with the given id and returns the joined result
        /// messages, including any exception message, as one string.
        /// </summary>
        public static String ImportOptionItems(AdvUser User, RunOption RunOption, AdvObjectItems Items, int ObjectOptionId)
        {
            // Each item's result message is appended in turn. If an exception is thrown, the loop
            // stops, and the messages gathered so far plus the exception message are returned.
            ActionResult result = new ActionResult(ResultType.Success);
            try
            {
                if (Items != null && Items.Count > 0)
                {
                    foreach (AdvObjectItem item in Items)
                    {
                        // Id is cleared so each item is inserted, and ObjectId is set to the option
                        // id; SaveObjectOptionItem writes ObjectId into ObjectOptionId and treats a
                        // non-zero Id as an update.
                        item.Id = 0;
                        item.ObjectId = ObjectOptionId;
                        SqlResult importResult = SaveObjectOptionItem(User, RunOption, item);
                        result.Append(importResult.ResultMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Items saved before the exception are not undone.
                result.Append(ex.Message);
            }
            return result.ToString();
        }

        /// <summary>
        /// Same import rule as for menus: Replace matches by code, otherwise each option is copied
        /// with id 0 and a new GUID code.
        /// </summary>
        public static SqlResults SaveObjectOptions(AdvUser User, RunOption RunOption, AdvObjectOptions ObjectOptions, int ObjectId, Boolean Replace)
        {
            SqlResults results = new SqlResults();
            foreach (AdvObjectOption option in ObjectOptions)
            {
                if (Replace)
                {
                    // The message from GetByCode is ignored. A failed lookup or a code with no
                    // match gives id 0, so the option is inserted as new but keeps its incoming
                    // code.
                    option.ObjectOptionId = GetByCode(User, RunOption, ObjectId, option.OptionCode, out ActionMessage message);
                }
                else
                {
                    // A copied option gets a fresh GUID code, so it cannot collide with the code
                    // of the option it was copied from.
                    option.ObjectOptionId = 0;
                    option.OptionCode = Code.GetGuid();
                }
                option.ObjectId = ObjectId;
                SqlResult result = SaveObjectOption(User, RunOption, option);
                // Items are imported only for options of Item structure, and only after the option
                // is saved, so option.Id holds the id the items are saved under.
                if (option.OptionStructure == ObjectOptionStructure.Item)
                {
                    // If LoadItems returns false, the option is saved but none of its items are
                    // imported.
                    if (option.LoadItems(User, RunOption))
                    {
                        ObjectOptionHandler.ImportOptionItems(User, RunOption, option.Items, option.ObjectOptionId);
                    }
                }
                // Only the option's own save result is recorded under its name. The outcome of the
                // item import is not part of results.
                results.Add(option.OptionName, result);
            }
            return results;
        }

        /// <summary>
        /// オブジェクトオプション情報の保存
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="ObjectOption"></param>
        /// <returns></returns>
        public static SqlResult SaveObjectOption(AdvUser User, RunOption RunOption, AdvObjectOption ObjectOption)
        {
            SqlResult result = new SqlResult();
            // The checks run in this order: empty name, valid name, reserved name, unique code,
            // duplicate name. Each failure returns before anything is written.
            if (String.IsNullOrEmpty(ObjectOption.OptionName))
            {
                result.ResultType = ResultType.NotValid;
                result.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
                return result;
            }
            if (!Code.CheckName(ObjectOption.OptionName))
            {
                result.ResultType = ResultType.Error;
                result.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
                return result;
            }
            // Name comparison is case-insensitive; for an existing option its own row is excluded
            // so it can be saved again under the same name.
            StringBuilder sbWhere = new StringBuilder("and(lower(OptionName)=N" + Code.Quote(ObjectOption.OptionName.ToLower()) + ")");
            if (ObjectOption.ObjectOptionId != 0) sbWhere.Append("and(ObjectOptionId<>" + ObjectOption.ObjectOptionId.ToString() + ")");
            // "platform" and "setting", in any case, are reserved and always rejected.
            if (Array.IndexOf<String>(new String[] { "platform", "setting" }, ObjectOption.OptionName.ToLower()) != -1)
            {
                result.ResultType = ResultType.NotValid;
                result.ResultMessage = User.Message(Messages.ErrorOptionIsBase);
                return result;
            }
            using (SqlOption sqlOption = new SqlOption())
            {
                using (GuidCode code = new GuidCode("ObjectOptions", ObjectOption.OptionCode))
                {
                    // If the code check on OptionCode fails, the save ends with the check's result
                    // type and its message passed through User.Message. The current id is given so
                    // that the option's own row is not counted.
                    if (!code.CheckExist(User, RunOption, "ObjectOptionId", ObjectOption.ObjectOptionId, "OptionCode", out ActionMessage msg))
                    {
                        result.ResultType = msg.ResultType;
                        result.ResultMessage = User.Message(msg.Message);
                        return result;
                    }
                }
                // Any non-deleted option with the same object, detail id and lowercase name blocks
                // the save as already existing.
                String objectOptionId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sqlOption, "Select ObjectOptionId from ObjectOptions where (ObjectId=" + ObjectOption.ObjectId.ToString() + ")" +
                    "and(ObjectDetailId=" + ObjectOption.ObjectDetailId.ToString() + ")" +
                    "and(Deleted=0)" + sbWhere.ToString(), "ObjectOptionId").Result.ToString();
                if (!String.IsNullOrEmpty(objectOptionId))
                {
                    result.ResultType = ResultType.Exist;
                    result.ResultMessage = User.Message(Messages.ErrorExistData);
                    return result;
                }
            }

            // History is written before the empty-value check below, so an update rejected there
            // still leaves a history entry.
            if (ObjectOption.ObjectOptionId != 0)//No History is creation
            {
                // The history snapshot is built from the option object passed in, not from the
                // stored row. The message returned by ToJson is not checked.
                String jsonLastData = ObjectOption.ToJson(User, RunOption, ObjectItemType.Option, out ActionMessage msg);
                AdvObjectControl.SaveObjectHistory(User, RunOption, ObjectOption.ObjectId, ObjectHistoryType.Option, ObjectOption.ObjectOptionId, ObjectOption.OptionName, jsonLastData);
            }

            // Value options need a non-empty value, unless their name starts with an underscore.
            if(ObjectOption.OptionStructure == ObjectOptionStructure.Value
                && !ObjectOption.OptionName.StartsWith("_")
                && String.IsNullOrEmpty(ObjectOption.ToString()))
            {
                // An empty value is reported with ResultType.Exist, the same type used for a
                // duplicate name, but with the ErrorValueIsEmpty message.
                result.ResultType = ResultType.Exist;
                result.ResultMessage = User.Message(Messages.ErrorValueIsEmpty);
                return result;
            }

            using (DetailList detail = new DetailList())
            {
                // A missing code is given a GUID only at this point, after the code check above
                // has already run on the empty code.
                if (String.IsNullOrEmpty(ObjectOption.OptionCode))
                {
                    ObjectOption.OptionCode = Code.GetGuid();
                }
                detail.Add("ObjectId", ObjectOption.ObjectId, FieldType.Integer);
                detail.Add("ObjectDetailId", ObjectOption.ObjectDetailId, FieldType.Integer);
                detail.Add("OptionCode", ObjectOption.OptionCode, FieldType.nvarchar);
                detail.Add("OptionName", ObjectOption.OptionName, FieldType.nvarchar);
                detail.Add("OptionValue", ObjectOption.OptionValue, FieldType.nvarchar);
                detail.Add("OptionType", (int)ObjectOption.OptionType, FieldType.Integer);
                detail.Add("OptionStructure", (int)ObjectOption.OptionStructure, FieldType.Integer);
                detail.Add("OptionRule", ObjectOption.OptionRule, FieldType.Integer);
                detail.Add("OptionDebug", ObjectOption.OptionDebug, FieldType.Boolean);
                detail.Add("OptionLog", ObjectOption.OptionLog, FieldType.Boolean);
                detail.Add("OptionSecure", ObjectOption.OptionSecure, FieldType.Boolean);
                detail.Add("OptionNote", ObjectOption.OptionNote, FieldType.nvarchar);
                // Deleted is written as false on every insert and every update.
                detail.Add("Deleted", "false", FieldType.Boolean);

                using (SqlOption sqlOption = new SqlOption())
                {
                    if (ObjectOption.ObjectOptionId != 0)
                    {
                        // The id is added as the AutoInc key, and ProUpdate locates the row by the
                        // ObjectOptionId column.
                        detail.Add("ObjectOptionId", ObjectOption.ObjectOptionId, FieldType.AutoInc);
                        result = User.Business(RunOption).Query().ProUpdate(User, RunOption, sqlOption, "ObjectOptions", detail, "ObjectOptionId");
                    }
                    else
                    {
                        // Unlike the item and parameter inserts, the key column name passed here
                        // is empty.
                        result = User.Business(RunOption).Query().ProInsert(User, RunOption, sqlOption, "ObjectOptions", detail, "");
                        if (result.ResultType == ResultType.Success)
                        {
                            // The new id is written back onto the option. SaveObjectOptions then
                            // uses it as the ObjectOptionId for the option's items.
                            ObjectOption.ObjectOptionId = (int)result.ResultId;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// オブジェクトオプション項目情報の保存
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <returns></returns>
        public static SqlResult SaveObjectOptionItem(AdvUser User, RunOption RunOption, AdvObjectItem Item)
        {
            SqlResult result = new SqlResult();
            // Only an exactly empty name is rejected here; a null name would fail later at
            // ToLower.
            if (Item.ItemName == "")
            {
                result.ResultType = ResultType.NotValid;
                result.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
                return result;
            }
            // ObjectId holds the owning option id; 0 means the item has no option and is refused.
            if (Item.ObjectId == 0)
            {
                result.ResultType = ResultType.NotValid;
                result.ResultMessage = User.Message(Messages.ErrorNoValidate);
                return result;
            }
            // Item names must be unique, ignoring case, among non-deleted siblings with the same
            // option and ParentId.
            StringBuilder sbWhere = new StringBuilder("and(lower(ItemName)=" + Code.Quote(Item.ItemName.ToLower()) + ")");
            // On update, the item's own row is excluded, so it can keep its name. For item id 12
            // named "Size", only another live "size" sibling blocks the save.
            if (Item.Id != 0) sbWhere.Append("and(ObjectOptionItemId<>" + Item.Id.ToString() + ")");

            using (SqlOption sqlOption = new SqlOption())
            {
                String objItemId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sqlOption, "Select ObjectOptionItemId from ObjectOptionItems where (ObjectOptionId=" + Item.ObjectId.ToString() + ")" +
                    "and(ParentId=" + Item.ParentId.ToString() + ")" +
                    sbWhere.ToString() +
                    "and(Deleted=0)", "ObjectOptionItemId").Result.ToString();
                // A non-empty scalar result is another item's id, so the save is refused as
                // already existing.
                if (!String.IsNullOrEmpty(objItemId))
                {
                    result.ResultType = ResultType.Exist;
                    result.ResultMessage = User.Message(Messages.ErrorExistData);
                    return result;
                }
            }
            using (DetailList detail = new DetailList())
            {
                // The item's ObjectId is stored in the ObjectOptionId column, its ElementId in
                // ItemType, and its ItemTabIndex in ItemOrder.
                detail.Add("ObjectOptionId", Item.ObjectId, FieldType.Integer);
                detail.Add("ParentId", Item.ParentId, FieldType.Integer);
                detail.Add("ItemName", Item.ItemName.Trim(), FieldType.nvarchar);
                detail.Add("ItemType", Item.ElementId, FieldType.Integer);
                // Title, Value, Action, Hint, Note, Class, Style and Attributes are added only
                // when they are non-null. Otherwise the detail list simply has no such column.
                if (Item.Title != null) detail.Add("ItemTitle", Item.Title.Value, FieldType.nvarchar);
                // FieldName is trimmed with no null check, so a null FieldName throws here.
                detail.Add("FieldName", Item.FieldName.Trim());
                detail.Add("FieldType", Item.FieldType.ToString());
                detail.Add("ItemIsRequired", Item.ItemIsRequired, FieldType.Boolean);
                detail.Add("ItemAlignment", (int)Item.ItemAlignment, FieldType.Integer);
                detail.Add("ItemMaxLength", Item.ItemMaxLength, FieldType.Integer);
                detail.Add("ItemWidth", Item.ItemWidth, FieldType.Decimal);
                detail.Add("ItemHeight", Item.ItemHeight, FieldType.Decimal);
                detail.Add("ItemConfirm", (int)Item.ItemConfirm, FieldType.Integer);
                detail.Add("ItemMatter", Item.ItemMatter, FieldType.Integer);
                detail.Add("ItemFormat", Item.ItemFormat.ToString());
                detail.Add("ItemRule", Item.ItemRule, FieldType.Integer);
                detail.Add("ItemDefault", Item.ItemDefault);
                detail.Add("ItemIsHidden", Item.ItemIsHidden, FieldType.Boolean);
                if (Item.Value != null) detail.Add("ItemValue", Item.Value.ToString());
                if (Item.Action != null) detail.Add("ItemAction", Item.Action.ToString());
                // The hint dictionary is saved as JSON, with the double-quote character passed as
                // the quote to use.
                if (Item.Hint != null) detail.Add("ItemHint", DictionaryCompiler.SaveToJson(Item.Hint, '"'));
                if (Item.Note != null) detail.Add("ItemNote", Item.Note.Value, FieldType.nvarchar);
                detail.Add("ItemOrder", Item.ItemTabIndex, FieldType.Integer);
                if (Item.Attributes != null)
                {
                    ActionResult attrResult = new ActionResult(ResultType.Success);
                    // Attributes are stored as one string of "key:=value;" pairs, e.g. two
                    // attributes give "a:=1;b:=2;".
                    foreach (String attrKey in Item.Attributes.Keys)
                    {
                        attrResult.Append(attrKey + ":=" + Item.Attributes[attrKey].ToString() + ";");
                    }
                    detail.Add("ItemOption", attrResult.ToString());
                }
                //Event
                if (Item.CheckEvent(ObjectEvent.OnDraw))
                    detail.Add("ItemOnShow", Item.GetEvent(ObjectEvent.OnDraw).ToString());
                if (Item.CheckEvent(ObjectEvent.OnChange))
                    detail.Add("ItemOnChange", Item.GetEvent(ObjectEvent.OnChange).ToString());

                detail.Add("ItemPlaceHolder", Item.ItemPlaceHolder, FieldType.nvarchar);
                if (Item.Class != null) detail.Add("ItemClass", Item.Class.ToString(), FieldType.nvarchar);
                if (Item.Style != null) detail.Add("ItemStyle", Item.Style.ToString(), FieldType.nvarchar);
                detail.Add("ItemValidate", Item.ItemValidate, FieldType.nvarchar);
                detail.Add("ItemReadOnly", Item.ItemReadOnly, FieldType.nvarchar);
                detail.Add("ItemVisible", Item.ItemVisible, FieldType.nvarchar);
                detail.Add("ItemExist", Item.ItemExist, FieldType.nvarchar);
                detail.Add("Deleted", "false", FieldType.Boolean);

                using (SqlOption sqlOption = new SqlOption())
                {
                    if (Item.Id != 0)
                    {
                        // On update, the key is passed as the id's text. The delete method passes
                        // the same key as an int.
                        detail.Add("ObjectOptionItemId", Item.Id.ToString(), FieldType.AutoInc);
                        result = User.Business(RunOption).Query().ProUpdate(User, RunOption, sqlOption, "ObjectOptionItems", detail, "ObjectOptionItemId");
                    }
                    else
                    {
                        // On insert, the key column name is given, and on success the new id is
                        // written back to Item.Id.
                        result = User.Business(RunOption).Query().ProInsert(User, RunOption, sqlOption, "ObjectOptionItems", detail, "ObjectOptionItemId");
                        if (result.ResultType == ResultType.Success)
                        {
                            Item.Id = (int)result.ResultId;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// オブジェクトオプションアイテムの削除
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="Item"></param>
        /// <returns></returns>
        public static SqlResult DeleteObjectOptionItem(AdvUser User, RunOption RunOption, AdvObjectItem Item)
        {
            // Deleting an item with id 0 returns NotExist; an item that still has non-deleted
            // children returns ExistChild and nothing is deleted.
            SqlResult result = new SqlResult();
            if (Item.Id != 0)
            {
                using (SqlOption sqlOption = new SqlOption())
                {
                    //子情報取得
                    var childCount = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sqlOption, "Select Count(1)as ACount from ObjectOptionItems where (ParentId=" + Item.Id.ToString() + ")and(Deleted=0)", "ACount").Result.ToString();
                    // The count comes back as text, so any value other than "0" blocks the delete.
                    if (childCount != "0")
                    {
                        result.ResultType = ResultType.ExistChild;
                        return result;
                    }
                    using (DetailList detail = new DetailList())
                    {
                        detail.Add("ObjectOptionItemId", Item.Id, FieldType.AutoInc);
                        // The row is removed through ProDelete, keyed on ObjectOptionItemId.
                        result = User.Business(RunOption).Query().ProDelete(User, RunOption, sqlOption, "ObjectOptionItems", detail, "ObjectOptionItemId");
                    }
                }
            }
            else
            {
                result.ResultType = ResultType.NotExist;
            }
            return result;
        }

        /// <summary>
        /// オブジェクトオプションファンクションの保存
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        public static SqlResult SaveObjectOptionFunction(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return new SqlResult();
        }

        /// <summary>
        /// オブジェクトオプションの削除
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="ObjectOption"></param>
        /// <returns></returns>
        public static SqlResult DeleteObjectOption(AdvUser User, RunOption RunOption, AdvObjectOption ObjectOption)
        {
            // An option that still has non-deleted items is refused with ExistChild; an option
            // with id 0 returns an empty result.
            SqlResult result = new SqlResult();
            using (SqlOption sqlOption = new SqlOption())
            {
                if (ObjectOption.ObjectOptionId != 0)
                {
                    //子情報取得
                    var childCount = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sqlOption, "Select Count(1)as ACount from ObjectOptionItems where (ObjectOptionId=" + ObjectOption.ObjectOptionId.ToString() + ")and(Deleted=0)", "ACount").Result.ToString();
                    if (childCount != "0")
                    {
                        result.ResultType = ResultType.ExistChild;
                        return result;
                    }
                    using (DetailList detail = new DetailList())
                    {
                        detail.Add("ObjectOptionId", ObjectOption.ObjectOptionId, FieldType.AutoInc);
                        // The option is removed through ProDelete, keyed on ObjectOptionId. The
                        // update below runs only when the returned ResultId is positive.
                        result = User.Business(RunOption).Query().ProDelete(User, RunOption, sqlOption, "ObjectOptions", detail, "ObjectOptionId");
                        // Items are flagged deleted only when the delete reports a positive result
                        // id.
                        if (result.ResultId > 0)
                        {
                            //影響を受けたすべてのOption項目情報がClearする
                            User.Business(RunOption).Query().RunSQL(User, RunOption, sqlOption, "Update ObjectOptionItems set Deleted=1 where (ObjectOptionId=" + ObjectOption.ObjectOptionId.ToString() + ")And(Deleted=0)");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Removes every option row with the given ObjectId in a single statement built by
        /// CreateDelete and returns the RunSQL result. Unlike DeleteObjectOption, it makes no child
        /// count and leaves ObjectOptionItems untouched.
        /// </summary>
        public static SqlResult DeleteObjectOptions(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (AdvSql db = new AdvSql("ObjectOptions"))
            {
                db.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                return User.Business(RunOption).Query().RunSQL(User, RunOption, db.SqlOption, db.CreateDelete());
            }
        }

        /// <summary>
        /// Returns the owning option id of a non-deleted item as text, or the text of an empty
        /// result when none matches.
        /// </summary>
        public static String GetByItemId(AdvUser User, RunOption RunOption, String ObjectOptionItemId)
        {
            // The item id is passed as text but typed as Integer. Unlike the other queries in this
            // class, this one runs through Application.Query rather than the user's business
            // query.
            using (AdvSql sql = new AdvSql("ObjectOptionItems"))
            {
                sql.Output = "ObjectOptionId";
                sql.Append("ObjectOptionItemId", ObjectOptionItemId, FieldType.Integer);
                sql.Append("Deleted", false, FieldType.Boolean);
                return Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectOptionId").Result.ToString();
            }
        }
    }
