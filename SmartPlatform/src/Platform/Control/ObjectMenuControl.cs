/*
 * Reads, saves and deletes rows of the ObjectMenus table that belong to one object. GetByCode
 * returns the id of a non-deleted menu with a given code under an object. SaveObjectMenus uses
 * that lookup in replace mode, so menus whose codes already exist are updated; otherwise each menu
 * is given id 0 and a new GUID code, so it is inserted. SaveObjectMenu writes a history entry
 * before an update, checks the code through GuidCode, then updates or inserts, and copies a new id
 * back to the menu. DeleteObjectMenus removes every row of an object, and DeleteObjectMenu removes
 * one row by id.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using static System.Collections.Specialized.BitVector32;

/******************************************************************
**    リリース管理情報
+-----------------------------------------------------------------+
| バージョン | 年月日   | 担　当  |                 変更内容        |
|------------|----------|---------|---------------------------------|
+-----------------------------------------------------------------+
|  1.00      | 20000000 | = = =   | = = = = = = = = = = = = = = = = |
+-----------------------------------------------------------------+
******************************************************************/
    /// <summary>
    /// Static helpers that look up, save and delete rows of the ObjectMenus table for one
    /// configurable object.
    /// </summary>
    public static class ObjectMenuControl
    {
        /// <summary>
        /// オブジェクト情報の取得
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="ObjectId"></param>
        /// <param name="MenuCode"></param>
        /// <param name="Message"></param>
        /// <returns></returns>
        public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, string MenuCode, out ActionMessage Message)
        {
            // Both a business context and a non-empty code are required; without them the method
            // returns 0 with an error message about the missing business, and no query runs.
            if (User.Business(RunOption) != null && !String.IsNullOrEmpty(MenuCode))
            {
                using (AdvSql sql = new AdvSql("ObjectMenus"))
                {
                    sql.Output = "ObjectMenuId";
                    sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                    sql.Append("MenuCode", MenuCode, FieldType.nvarchar);
                    // Only rows not marked deleted match, so a soft-deleted menu with the same
                    // code yields no id.
                    sql.Append("Deleted", false, FieldType.Boolean);
                    SqlResult result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectMenuId");
                    if (result.ResultType == ResultType.Success)
                    {
                        Message = new ActionMessage(ResultType.Success);
                        int id = 0;
                        // The scalar is read back as text; when it does not parse as an integer, 0
                        // is returned while the message still says Success, so callers read 0 as
                        // "no match".
                        if (int.TryParse(result.ToString(), out id))
                            return id;
                        return 0;
                    }
                    // A failed query passes on its type and messages but also returns 0, so the
                    // return value alone does not separate a failure from a miss.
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

        public static SqlResult SaveObjectMenu(AdvUser User, RunOption RunOption, AdvObjectMenu ObjectMenu)
        {
            SqlResult result = new SqlResult();
            // A history entry is written only for an existing row: the menu's current JSON is
            // stored under its id and name before anything else happens.
            if (ObjectMenu.ObjectMenuId != 0)//No History is creation
            {
                String jsonLastData = ObjectMenu.ToJson(User, RunOption);
                AdvObjectControl.SaveObjectHistory(User, RunOption, ObjectMenu.ObjectId, ObjectHistoryType.Menu, ObjectMenu.ObjectMenuId, ObjectMenu.MenuName, jsonLastData);
            }
            using (DetailList detail = new DetailList())
            {
                detail.Add("ObjectId", ObjectMenu.ObjectId, FieldType.Integer);
                detail.Add("MenuType", (int)ObjectMenu.MenuType, FieldType.Integer);
                detail.Add("MenuKind", (int)ObjectMenu.MenuKind, FieldType.Integer);
                // A blank code gets a fresh GUID, which is also written back to the menu object,
                // so the caller can see the code that was stored.
                if (String.IsNullOrEmpty(ObjectMenu.MenuCode))
                {
                    ObjectMenu.MenuCode = Code.GetGuid();
                }
                detail.Add("MenuCode", ObjectMenu.MenuCode);
                detail.Add("MenuName", ObjectMenu.MenuName);
                detail.Add("MenuTitle", ObjectMenu.MenuTitle);
                detail.Add("MenuImg", ObjectMenu.MenuIcon);
                detail.Add("MenuRule", ObjectMenu.MenuRule, FieldType.Integer);
                detail.Add("MenuValue", ObjectMenu.MenuValue);
                detail.Add("MenuOption", ObjectMenu.GetOption());
                detail.Add("MenuVisible", ObjectMenu.MenuVisible);
                detail.Add("MenuOrder", ObjectMenu.MenuOrder, FieldType.Integer);
                // Deleted is always written as false, so an update also clears a soft-delete on
                // that row.
                detail.Add("Deleted", "false", FieldType.Boolean);

                using (SqlOption sqlOption = new SqlOption())
                {
                    using (GuidCode code = new GuidCode("ObjectMenus", ObjectMenu.MenuCode))
                    {
                        // When CheckExist returns false, nothing is written; its message type and
                        // the user's localized text for its message become the result.
                        if (!code.CheckExist(User, RunOption, "ObjectMenuId", ObjectMenu.ObjectMenuId, "MenuCode", out ActionMessage message))
                        {
                            result.ResultType = message.ResultType;
                            result.ResultMessage = User.Message(message.Message);
                            return result;
                        }
                    }
                    if (ObjectMenu.ObjectMenuId != 0)
                    {
                        // The id is added as the key column only for an update; ProUpdate locates
                        // the row by "ObjectMenuId".
                        detail.Add("ObjectMenuId", ObjectMenu.ObjectMenuId, FieldType.AutoInc);
                        result = User.Business(RunOption).Query().ProUpdate(User, RunOption, sqlOption, "ObjectMenus", detail, "ObjectMenuId");
                    }
                    else
                    {
                        result = User.Business(RunOption).Query().ProInsert(User, RunOption, sqlOption, "ObjectMenus", detail, "ObjectMenuId");
                        if (result.ResultType == ResultType.Success)
                        {
                            // After a successful insert the new id is copied back, so saving the
                            // same object again updates instead of inserting a second row.
                            ObjectMenu.ObjectMenuId = (int)result.ResultId;
                        }
                    }
                }
            }
            return result;
        }

        public static SqlResult SaveObjectMenus(AdvUser User, RunOption RunOption, AdvObjectMenus ObjectMenus, int ObjectId, Boolean Replace)
        {
            SqlResult result = new SqlResult();
            // A null or empty list returns a fresh SqlResult without touching the database.
            if (ObjectMenus != null && ObjectMenus.Count > 0)
            {
                foreach (AdvObjectMenu menu in ObjectMenus)
                {
                    if (Replace)
                    {
                        // In replace mode the id comes from a non-deleted menu with the same code
                        // under the target object. When none is found, the id is 0 and the menu is
                        // inserted. The lookup message is discarded, so a failed lookup also leads
                        // to an insert.
                        menu.ObjectMenuId = GetByCode(User, RunOption, ObjectId, menu.MenuCode, out ActionMessage message);
                    }
                    else
                    {
                        // Without replace, every menu is treated as new, with its id cleared and a
                        // new GUID code, so each one is inserted under a code of its own.
                        menu.ObjectMenuId = 0;
                        menu.MenuCode = Code.GetGuid();
                    }
                    menu.ObjectId = ObjectId;
                    // A save that does not succeed is kept as the result; the other menus are
                    // still saved.
                    SqlResult saveResult = SaveObjectMenu(User, RunOption, menu);
                    // If several saves fail, the last failure is the one returned.
                    if (saveResult.ResultType != ResultType.Success)
                        result = saveResult;
                }
            }
            return result;
        }

        public static SqlResult DeleteObjectMenus(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (AdvSql db = new AdvSql("ObjectMenus"))
            {
                // No Deleted condition is added, so every row for the object is removed,
                // soft-deleted or not.
                db.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                return User.Business(RunOption).Query().RunSQL(User, RunOption, db.SqlOption, db.CreateDelete());
            }
        }

        public static SqlResult DeleteObjectMenu(AdvUser User, RunOption RunOption, int ObjectMenuId)
        {
            using (DetailList detail = new DetailList())
            {
                // The single row is addressed by its auto-increment id and removed through
                // ProDelete.
                detail.Add("ObjectMenuId", ObjectMenuId, FieldType.AutoInc);
                using (SqlOption sqlOption = new SqlOption())
                {
                    return User.Business(RunOption).Query().ProDelete(User, RunOption, sqlOption, "ObjectMenus", detail, "ObjectMenuId");
                }
            }
        }

    }
