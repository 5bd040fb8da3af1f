/*
 * Manages menu entries in the ProgramMenuClasses table of the platform database, which form a tree
 * through ParentId. DeleteMenu refuses to flag an entry while it still has live children. The
 * loaders fetch entries by id, by parent or by program, and LoadMenu runs a stored procedure and
 * then, for Main and Application menus, attaches each entry's direct children as Detail. The
 * internal Loads turns that two-level result into a ProgramMenuClass with nested Items, and
 * ClassMenu reads from the menus already held by the user's program instead of querying. Reset
 * works on the separate ProgramMenus table.
 */
using System;
using System.Linq;
using System.Text;
using SmartPlatform.framework.Operations.Items.Program;

namespace SmartPlatform.framework.Operations.Items.Program
{
    public static class ProgramMenuCLassHandler
    {
        #region "Populative"
        /// <summary>
        /// Counts live children first. A nonzero count returns Forbidden with ErrorExistChild and
        /// changes nothing; if the count query itself fails, the check is skipped and the soft
        /// delete still runs.
        /// </summary>
        public static SqlResult DeleteMenu(AdvUser User, RunOption RunOption, ProgramMenuClassItem MenuItem)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                SqlResult nResult = Application.Query.ExecSQLScaler(User, RunOption, nSqlOption, "Select count(1)as ACount From ProgramMenuClasses where (ParentId=" + MenuItem.ProgramMenuClassId + ")and(Deleted=0)", "ACount");
                if (nResult.ResultType == ResultType.Successfull)
                {
                    // Compares the count's string form with "0": a count of 3 gives "3", so the
                    // delete is refused.
                    if (nResult.ResultId.ToString() != "0")
                    {
                        return new SqlResult(ResultType.Forbidden, -1, User.Message(Messages.ErrorExistChild));
                    }
                }
                return Application.Query.RunSQL(User, RunOption, nSqlOption, "Update ProgramMenuClasses Set Deleted = 1 where ProgramMenuClassId=" + MenuItem.ProgramMenuClassId);
            }
        }
        public static AdvData Load(AdvUser User, RunOption RunOption, int ProgramMenuClassId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select top 1 * from ProgramMenuClasses where (ProgramMenuClassId=" + ProgramMenuClassId + ")and(Deleted = 0)");
            }
        }
        /// <summary>
        /// A non-numeric id becomes 0. The method returns null when no live row matches; otherwise
        /// it builds the object from the row just read.
        /// </summary>
        public static ProgramMenuClass LoadById(AdvUser User, RunOption RunOption, string ProgramMenuClassId)
        {
            int.TryParse(ProgramMenuClassId, out int nProgramMenuClassId);
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                AdvData nAdvData = Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select top 1 * from ProgramMenuClasses where (ProgramMenuClassId=" + nProgramMenuClassId + ")and(Deleted = 0)");
                if (nAdvData.Read())
                {
                    return new ProgramMenuClass(nAdvData.ToDetailByRead());
                }
                return null;
            }
        }
        /// <summary>
        /// A non-numeric parent becomes 0, which lists the live entries whose ParentId is 0,
        /// ordered by MenuOrder.
        /// </summary>
        public static AdvData LoadByParent(AdvUser User, RunOption RunOption, string ParentId)
        {
            int.TryParse(ParentId, out int nParentId);
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * From ProgramMenuClasses where(ParentId=" + nParentId + ")and(Deleted=0) Order by MenuOrder");
            }
        }
        /// <summary>
        /// Returns every live entry of the program at every level, with no filter on platform or
        /// menu type.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * From ProgramMenuClasses where(ProgramId=" + ProgramId + ")and(Deleted=0) Order by MenuOrder");
            }
        }
        /// <summary>
        /// Runs the SpSelectProgramMenuClass procedure for one program, platform, menu type, class
        /// and parent; for Main and Application menus each row also gets its child records attached as
        /// Detail.
        /// </summary>
        public static AdvData LoadMenu(AdvUser User, RunOption RunOption, int ProgramId, PlatformType MenuPlatform, MenuType MenuType, int ApplicationClassId, int ParentId)
        {
            // When ReadyQuery is not true, no procedure runs and a ConnectionFail AdvData with -1
            // is returned.
            if (Application.ReadyQuery(User, RunOption) == true)
            {
                using (JsonList BaseFilter = new JsonArray())
                {
                    // Each parameter is passed as its string form and tagged Integer.
                    BaseFilter.Add("ProgramId", ProgramId.ToString(), FieldType.Integer);
                    BaseFilter.Add("MenuPlatform", ((int)MenuPlatform).ToString(), FieldType.Integer);
                    BaseFilter.Add("MenuType", ((int)MenuType).ToString(), FieldType.Integer);
                    BaseFilter.Add("ApplicationClassId", ApplicationClassId.ToString(), FieldType.Integer);
                    BaseFilter.Add("ParentId", ParentId.ToString(), FieldType.Integer);
                    using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
                    {
                        AdvData nMenuItems = Application.Query.ExecPro(User, RunOption, nSqlOption, "SpSelectProgramMenuClass", BaseFilter);
                        foreach (AdvDataRow nRow in nMenuItems)
                        {
                            // For other menu types the rows come back without Detail, so the
                            // internal Loads builds them without child Items.
                            if (MenuType == MenuType.Main || MenuType == MenuType.Application)
                            {
                                // Rows whose ProgramMenuClassId does not parse get no Detail.
                                // Children are loaded one level deep only, and grandchildren are
                                // not fetched.
                                if (int.TryParse(nRow["ProgramMenuClassId"].ToString(), out int nMenuId) == true)
                                {
                                    // LoadByParent returns the live children of this menu entry,
                                    // so Detail holds its sub-items.
                                    AdvData nMenuClassItems = LoadByParent(User, RunOption, nMenuId.ToString());
                                    if (nMenuClassItems != null)
                                    {
                                        nRow.Detail = nMenuClassItems.Table;
                                    }
                                }
                            }
                            
                        }
                        return nMenuItems;
                    }
                }
            }
            return new AdvData(ResultType.ConnectionFail, -1, "Cannot open Database");
        }
        /// <summary>
        /// Returns the live entry with this id as a ProgramMenuClassItem, or null when none exists.
        /// </summary>
        public static ProgramMenuClassItem LoadMenu(AdvUser User, RunOption RunOption, int ProgramMenuClassId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                using (AdvData nMenuItems = Application.Query.ExecSQL(User, RunOption, nSqlOption, "select top 1 * from ProgramMenuClasses where (ProgramMenuClassId=" + ProgramMenuClassId + ")and(deleted=0)"))
                {
                    if (nMenuItems.Read())
                    {
                        return new ProgramMenuClassItem(nMenuItems.RowToDetail());
                    }
                    return null;
                }
            }
        }
        /// <summary>
        /// Flags rows in ProgramMenus, not ProgramMenuClasses, and only those with UserId=0. For
        /// example, ProgramId 5 produces "where
        /// (UserId=0)and(ProgramId=5)and(MenuType=…)and(MenuPlatform=…)".
        /// </summary>
        public static SqlResult Reset(AdvUser User, RunOption RunOption, int ProgramId, MenuType MenuType,PlatformType Platform)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                StringBuilder nWhereSql = new StringBuilder("and(ProgramId=" + ProgramId + ")");
                nWhereSql.Append("and(MenuType=" + (int)MenuType + ")");
                nWhereSql.Append("and(MenuPlatform=" + (int)Platform + ")");
                return Application.Query.RunSQL(User, RunOption, nSqlOption, "Update ProgramMenus set Deleted=1 where (UserId=0)" + nWhereSql.ToString());
            }
        }
        public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramMenuClassItem MenuItem)
        {
            // This check runs before anything else, so a missing ApplicationClass also leaves
            // MenuCode unchanged.
            if (MenuItem.ApplicationClass == null)
            {
                return new SqlResult(ResultType.ErrorNullObject, "ApplicationClass");
            }
            using (JsonList BaseFilter = new JsonArray())
            {
                if (string.IsNullOrEmpty(MenuItem.MenuCode) == true)
                {
                    // The generated code is written into the passed item, so the caller sees it
                    // after the call.
                    MenuItem.MenuCode = Code.GetGuid(0, "");
                }
                BaseFilter.Add("ProgramId", MenuItem.ProgramId, FieldType.Integer);
                BaseFilter.Add("ApplicationClassId", MenuItem.ApplicationClass.ApplicationClassId, FieldType.Integer);
                BaseFilter.Add("MenuPlatform", (int)MenuItem.MenuPlatform, FieldType.Integer);
                BaseFilter.Add("MenuType", (int)MenuItem.MenuType, FieldType.Integer);
                BaseFilter.Add("ParentId", MenuItem.ParentId, FieldType.Integer);
                BaseFilter.Add("MenuCode", MenuItem.MenuCode, FieldType.String);
                BaseFilter.Add("MenuTitle", MenuItem.MenuTitle, FieldType.String);
                BaseFilter.Add("MenuIcon", MenuItem.MenuIcon, FieldType.String);
                BaseFilter.Add("MenuImg", MenuItem.MenuImg, FieldType.String);
                BaseFilter.Add("MenuValue", MenuItem.MenuValue, FieldType.String);
                BaseFilter.Add("MenuOption", MenuItem.MenuOption, FieldType.String);
                BaseFilter.Add("MenuVisible", MenuItem.MenuVisible, FieldType.String);
                BaseFilter.Add("MenuOrder", MenuItem.MenuOrder, FieldType.Integer);
                // Every save writes Deleted as false, so saving a flagged entry by its id makes it
                // live again.
                BaseFilter.Add("Deleted", false, FieldType.Boolean);
                using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
                {
                    // A positive id updates that row; zero or a negative value inserts, with
                    // ProgramMenuClassId named as the key column.
                    if (MenuItem.ProgramMenuClassId > 0)
                    {
                        BaseFilter.Add("ProgramMenuClassId", MenuItem.ProgramMenuClassId.ToString(), FieldType.Integer);
                        return Application.Query.ProUpdate(User, RunOption, nSqlOption, "ProgramMenuClasses", BaseFilter, "ProgramMenuClassId");
                    }
                    return Application.Query.ProInsert(User, RunOption, nSqlOption, "ProgramMenuClasses", BaseFilter, "ProgramMenuClassId");
                }
            }

        }
        /// <summary>
        /// Nothing is written here: the menu is converted to Json, typed as Data, and the message
        /// is always Success.
        /// </summary>
        public static Json SaveToJson(AdvUser User, RunOption RunOption, ProgramMenuClass programMenu, out ActionMessage message)
        {
            Json nJson = programMenu.ToJson();
            nJson.Type = DataType.Data;
            message = new ActionMessage(ResultType.Successfull, Messages.Success);
            return nJson;
        }
        #endregion

        /// <summary>
        /// Each procedure row becomes a top-level item. An Items collection is created only when
        /// the row carries Detail, and it is filled with one item per child row.
        /// </summary>
        internal static ProgramMenuClass Loads(AdvUser User, RunOption RunOption, int ProgramId, PlatformType MenuPlatform, MenuType MenuType, int ApplicationClassId, int ParentId)
        {
            // The procedure result is disposed once the object tree has been built, so the
            // returned menu does not depend on it.
            using (AdvData nBaseMenu = LoadMenu(User, RunOption, ProgramId, MenuPlatform, MenuType, ApplicationClassId, ParentId))
            {
                ProgramMenuClass nMenu = new ProgramMenuClass();
                foreach (AdvDataRow nRow in nBaseMenu)
                {
                    ProgramMenuClassItem nMenuItem = nMenu.Add(new ProgramMenuClassItem(nRow.ToDetailList()));
                    if (nRow.Detail != null)
                    {
                        nMenuItem.Items = new BaseMenuItems();
                        foreach (AdvDataRow nDetailRow in nRow.Detail)
                        {
                            nMenuItem.Items.Add(new ProgramMenuClassItem(nDetailRow.ToDetailList()));
                        }
                    }
                }
                return nMenu;
            }
        }

        /// <summary>
        /// Returns null when the user has no program or the program has no menu classes. Otherwise
        /// it looks up the menu by the user's platform, the menu type and the class id, which
        /// requires ApplicationClass to be non-null.
        /// </summary>
        public static BaseMenu ClassMenu(AdvUser User, RunOption RunOption, MenuType MenuType, ApplicationClass ApplicationClass)
        {
            ProgramBase nProgram = User.Program(RunOption);
            if (nProgram != null)
            {
                if (nProgram.MenuClasses != null)
                {
                    return nProgram.MenuClasses[User.PlatformType,MenuType, ApplicationClass.ApplicationClassId];
                }
            }
            return null;
        }
    }
}
