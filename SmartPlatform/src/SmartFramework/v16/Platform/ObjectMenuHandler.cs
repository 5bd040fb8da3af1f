/*
 * Reads and writes the menus of an object in the ObjectMenus table on the platform database. Every
 * menu has an ObjectId and a MenuCode, and Saves matches imported menus to stored rows by code
 * through GetByCode. SaveObjectMenu records a history snapshot of an existing menu, checks the
 * code through GuidCode, then inserts or updates. DeleteExtraMenus removes stored menus whose
 * codes are absent from an incoming set, and GetOrder gives the next MenuOrder for a new menu.
 * Reads skip rows with Deleted set and are ordered by MenuOrder.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;

namespace SmartFramework.v16.Platform
{
    public static class ObjectMenuHandler
    {
        /// <summary>
        /// Works like the help lookup: it returns the ObjectMenuId for this object and code, or 0.
        /// A 0 with a Success Message means the scalar did not parse as an int; a 0 with a failure
        /// Message means no business, an empty code or a failed query.
        /// </summary>
        public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, string MenuCode, out ActionMessage Message)
        {
            if (User.Business(RunOption) != null && !string.IsNullOrEmpty(MenuCode))
            {

                using (AdvSql Sql = new AdvSql( SqlSource.Platform, "ObjectMenus"))
                {
                    Sql.Output = "ObjectMenuId" ;
                    Sql.Append("ObjectId", ObjectId, FieldType.Numeric, "=");
                    Sql.Append("MenuCode", MenuCode, FieldType.Text, "=");
                    Sql.Append("Deleted", false, FieldType.Bool);
                    SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(),"ObjectMenuId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        Message = new ActionMessage(ResultType.Success, Messages.Success);
                        if (int.TryParse(Result.ToString(), out int Id))
                        {
                            return Id;
                        }
                        else { return 0; }
                    }
                    else
                    {
                        Message = new ActionMessage(Result);
                        return 0;
                    }
                }
            }
            else
            {
                Message = new ActionMessage(ResultType.ErrorNotConnectProgram, Messages.ErrorFindBusiness);
                return 0;
            }

        }

        /// <summary>
        /// Any nonzero ObjectMenuId is treated as an existing row to update, while 0 inserts, and
        /// on success the new id is written back to ObjectMenu.
        /// </summary>
        public static SqlResult SaveObjectMenu(AdvUser User, RunOption RunOption, AdvObjectMenu ObjectMenu)
        {
            SqlResult Result = new SqlResult();

            // For an existing menu, its current in-memory state is serialized and stored as a Menu
            // history entry before anything else. This happens before the code check, so the entry
            // is written even when the save returns early.
            if (ObjectMenu.ObjectMenuId != 0)
            {
                var json = ObjectMenu.ToJson(User, RunOption);
                ObjectHandler.SaveObjectHistory(User, RunOption, ObjectMenu.ObjectId, ObjectHistoryType.Menu, ObjectMenu.ObjectMenuId, ObjectMenu.MenuName, json);
            }

            using (JsonList List = new JsonArray())
            {
                List.Add("ObjectId", ObjectMenu.ObjectId, FieldType.Numeric);
                List.Add("MenuType", (int)(ObjectMenu.MenuType), FieldType.Numeric);
                List.Add("MenuKind", (int)(ObjectMenu.MenuKind), FieldType.Numeric);
                // An empty code gets a new GUID, kept on the object, before the row and the code
                // check use it.
                if (string.IsNullOrEmpty(ObjectMenu.MenuCode))
                {
                    ObjectMenu.MenuCode = Code.GetGuid(0, "");
                }
                List.Add("MenuCode", ObjectMenu.MenuCode);
                List.Add("MenuName", ObjectMenu.MenuName);
                List.Add("MenuTitle", ObjectMenu.MenuTitle);
                List.Add("MenuImg", ObjectMenu.MenuImg);
                List.Add("MenuRule", ObjectMenu.MenuRule, FieldType.Numeric);
                List.Add("MenuValue", ObjectMenu.MenuValue);
                if (ObjectMenu != null )
                {
                    List.Add("MenuOption", ObjectMenu.GetOption());
                }
                List.Add("MenuVisible", ObjectMenu.MenuVisible);
                List.Add("MenuOrder", ObjectMenu.MenuOrder, FieldType.Numeric);
                List.Add("Deleted", "false", FieldType.Bool);
                using (SqlOption Sql = new SqlOption(SqlSource.Platform))
                {
                    using (GuidCode Code = new GuidCode("ObjectMenus", ObjectMenu.MenuCode))
                    {

                        // When CheckExist returns false for this code and id, its result type and
                        // a message passed through User.Message are returned and nothing is
                        // written.
                        if (!Code.CheckExist(User, RunOption, "ObjectMenuId", ObjectMenu.ObjectMenuId, "MenuCode", out ActionMessage Message))
                        {
                            Result.ResultType = Message.ResultType;
                            Result.Note = User.Message(Message.Message);
                            return Result;
                        }
                    }

                    if (ObjectMenu.ObjectMenuId != 0)
                    {
                        List.Add("ObjectMenuId", ObjectMenu.ObjectMenuId);
                        Result = Application.Query.ProUpdate(User, RunOption, Sql, "ObjectMenus", List, "ObjectMenuId");
                    }
                    else
                    {
                        Result = Application.Query.ProInsert(User, RunOption, Sql, "ObjectMenus", List, "ObjectMenuId");
                        if (Result.ResultType == ResultType.Success)
                        {
                            ObjectMenu.ObjectMenuId = (int)Result.ResultId;
                        }
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Imports Menus under ObjectId. With Replace other than No, each item takes the id stored
        /// under its code, so known codes update and unknown ones insert; with No, each gets id 0
        /// and a new GUID code and is inserted. Result holds the last failed save. When every save
        /// succeeds, or Menus is null or empty, the freshly constructed SqlResult is returned.
        /// </summary>
        public static SqlResult Saves(AdvUser User, RunOption RunOption, AdvObjectMenus Menus, int ObjectId, ImportOption Option)
        {
            ResetObject(Menus, ObjectId);
            SqlResult Result = new SqlResult();
            if (Menus != null && Menus.Count > 0)
            {
                foreach (AdvObjectMenu item in Menus)
                {
                    if (Option.Replace != ReplaceType.No)
                    {
                        item.ObjectMenuId = ObjectMenuHandler.GetByCode(User, RunOption, ObjectId, item.MenuCode, out ActionMessage Message);
                    }
                    else
                    {
                        item.ObjectMenuId = 0;
                        item.MenuCode = Code.GetGuid(0, "");
                    }
                    item.ObjectId = ObjectId;
                    SqlResult SaveResult = ObjectMenuHandler.SaveObjectMenu(User, RunOption, item);
                    if (SaveResult.ResultType != ResultType.Success)
                    {
                        Result = SaveResult;
                    }
                }
            }
            return Result;
        }


        /// <summary>
        /// Deletes one menu by ObjectMenuId through ProDelete.
        /// </summary>
        public static SqlResult DeleteObjectMenu(AdvUser User, RunOption RunOption, int ObjectMenuId)
        {
            using (JsonList List = new JsonArray())
            {
                List.Add("ObjectMenuId", ObjectMenuId);
                using (SqlOption Sql = new SqlOption(SqlSource.Platform))
                {
                    return Application.Query.ProDelete(User, RunOption, Sql, "ObjectMenus", List, "ObjectMenuId");
                }
            }
        }

        /// <summary>
        /// Deletes through ProDelete with MenuCode as the match column.
        /// </summary>
        public static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string MenuCode)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (JsonList List = new JsonArray())
                {
                    List.Add("MenuCode", MenuCode, FieldType.Text);
                    return Application.Query.ProDelete(User, RunOption, Sql, "ObjectMenus", List, "MenuCode");
                }
            }
        }
        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectMenuId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "Select top 1 * from ObjectMenus where (ObjectMenuId=" + ObjectMenuId.ToString() + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Runs the same query as Opens but returns raw rows rather than AdvObjectMenu objects.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "Select * from ObjectMenus  where (ObjectId=" + ObjectId.ToString() + ")and(Deleted = 0) order by MenuOrder");
            }
        }
        /// <summary>
        /// Builds AdvObjectMenu objects in MenuOrder, and the caller owns and disposes the returned
        /// collection.
        /// </summary>
        public static AdvObjectMenus Opens(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (AdvData Result = Application.Query.ExecSQL(User, RunOption, Sql, "Select * from ObjectMenus  where (ObjectId=" + ObjectId.ToString() + ")and(Deleted = 0) order by MenuOrder"))
                {
                    AdvObjectMenus menus = new AdvObjectMenus();
                    while (Result.Read())
                    {
                        menus.Add(new AdvObjectMenu(User, RunOption, Result.RowToDetail()));
                    }
                    return menus;
                }
            }
        }

        /// <summary>
        /// Deletes stored menus of objectId whose MenuCode is not in menus, so stored A, B, C with
        /// incoming B, D deletes A and C. Null menus removes every stored menu with a code, and
        /// empty codes are ignored on both sides.
        /// </summary>
        internal static void DeleteExtraMenus(AdvUser user, RunOption runOption, AdvObjectMenus menus, int objectId)
        {
            using (AdvObjectMenus exists = ObjectMenuHandler.Opens(user, runOption, objectId))
            {

                HashSet<string> newKeys = new();
                if (menus != null)
                {
                    foreach (AdvObjectMenu item in menus)
                    {
                        if (!string.IsNullOrEmpty(item.MenuCode))
                            newKeys.Add(item.MenuCode);
                    }
                }
                foreach (var old in exists)
                {
                    if (!string.IsNullOrEmpty(old.MenuCode) && !newKeys.Contains(old.MenuCode))
                    {
                        ObjectMenuHandler.DeleteByCode(user, runOption, old.MenuCode);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one more than the highest MenuOrder of the object's non-deleted menus, so orders
        /// 0, 3, 5 give 6. An empty or non-numeric scalar gives 0, and a failed query gives -1.
        /// </summary>
        public static int GetOrder(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql, "Select max(MenuOrder) as MenuOrder from ObjectMenus where (Deleted=0)and(ObjectId=" + ObjectId.ToString() + ")", "MenuOrder");
                if (Result.ResultType == ResultType.Success)
                {
                    if (!string.IsNullOrEmpty(Result.Result.ToString()) && int.TryParse(Result.Result.ToString(), out int Order))
                    {
                        return Order + 1;
                    }
                    else { return 0; }
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gives each menu a new GUID code but keeps ObjectMenuId, so a later SaveObjectMenu on a
        /// menu with an id takes the update branch under the new code. Null or empty input does
        /// nothing.
        /// </summary>
        internal static void ResetCode(AdvObjectMenus Items)
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectMenu Menu in Items)
                {
                    Menu.MenuCode = Code.GetGuid(0, "");
                }
            }
        }

        /// <summary>
        /// Sets ObjectId on every menu in memory only; nothing is saved.
        /// </summary>
        internal static void ResetObject(AdvObjectMenus Items, int ObjectId)
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectMenu Menu in Items)
                {
                    Menu.ObjectId = ObjectId;
                }
            }
        }
    }

}
