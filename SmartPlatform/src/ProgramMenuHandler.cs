/*
 * Reads and writes rows of the ProgramMenus table and turns them into ProgramMenu and
 * ProgramMenuItem objects, with every query run through Application.Query against the platform
 * database. Menus are built two levels deep: a stored procedure returns the top-level rows, child
 * rows are fetched by parent id and hung on each row's Detail, and Loads then converts both levels
 * into items. Saving chooses insert or update from the item's id. Removal is a soft delete that
 * sets Deleted to 1, and a single item is refused while it still has active children.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;
using System;
using System.Runtime.CompilerServices;
using System.Text;


public static class ProgramMenuHandler
  {
    /// <summary>
    /// Returns the raw result for the first non-deleted row with this id, without reading it, so
    /// the caller must advance it; no match yields an empty result.
    /// </summary>
    public static AdvData Load(
      AdvUser User,
      RunOption RunOption,
      int ProgramMenuId)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
        return Application.Query.ExecSQL(User, RunOption, sqlOption, "Select top 1 * from ProgramMenus where (ProgramMenuId=" + ProgramMenuId.ToString() + ")and(Deleted = 0)");
    }

    /// <summary>
    /// Turns a text id into a numeric SQL literal: "42" gives "42", while "" or "abc" gives "NULL",
    /// and since a comparison with NULL is never true in SQL, the query then matches no rows.
    /// </summary>
    private static string SqlId(string value)
    {
      return long.TryParse(value, out long id) ? id.ToString() : "NULL";
    }

    /// <summary>
    /// Returns null when no active row matches, including when the id text is not a number, because
    /// SqlId then gives NULL.
    /// </summary>
    public static ProgramMenu LoadById(AdvUser User, RunOption RunOption, string ProgramMenuId)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
      {
        AdvData advData = Application.Query.ExecSQL(User, RunOption, sqlOption, "Select top 1 * from ProgramMenus where (ProgramMenuId=" + SqlId(ProgramMenuId) + ")and(Deleted = 0)");
        return advData.Read() ? new ProgramMenu(advData.ToDetailByRead()) : null;
      }
    }

    /// <summary>
    /// No database work happens here: the menu is serialised, the result is tagged as Json, and the
    /// message is set to Success unconditionally.
    /// </summary>
    public static Json SaveToJson(
      AdvUser user,
      RunOption runOption,
      ProgramMenu programMenu,
      out ActionMessage message)
    {
      Json json = programMenu.ToJson();
      json.Type =  DataType.Json;
      message = new ActionMessage( ResultType.Success, Messages.Success);
      return json;
    }

    /// <summary>
    /// Lists the non-deleted direct children of one parent in MenuOrder; a parent id that is not
    /// numeric returns no rows.
    /// </summary>
    public static AdvData LoadByParent(AdvUser User, RunOption RunOption, string ParentId)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
        return Application.Query.ExecSQL(User, RunOption, sqlOption, "Select * From ProgramMenus where(ParentId=" + SqlId(ParentId) + ")and(Deleted=0) Order by MenuOrder");
    }

    /// <summary>
    /// Fetches one menu level through SpSelectProgramMenu. When the database cannot be opened, it
    /// returns an error result with id -1 instead.
    /// </summary>
    public static AdvData LoadMenu(
      AdvUser User,
      RunOption RunOption,
      int ProgramId,
      long ParentId,
      PlatformType MenuPlatform,
      MenuType MenuType)
    {
      if (Application.ReadyQuery(User, RunOption))
      {
        using (JsonList Parameters = new JsonArray())
        {
          // The values are sent as strings but typed as Int, so the procedure receives numbers;
          // enums are sent as their integer values.
          Parameters.Add("ParentId", ParentId.ToString(), FieldType.Int);
          Parameters.Add("ProgramId", ProgramId.ToString(), FieldType.Int);
          Parameters.Add("MenuPlatform", ((int) MenuPlatform).ToString(), FieldType.Int);
          Parameters.Add("MenuType", ((int) MenuType).ToString(), FieldType.Int);
          using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
          {
            AdvData advData = Application.Query.ExecPro(User, RunOption, sqlOption, "SpSelectProgramMenu", Parameters);
            foreach (AdvDataRow advDataRow in advData)
            {
              // Only Main and Application menus get a second level; each row's children are
              // loaded by parent id and attached as its Detail, which Loads turns into child items.
              if (MenuType == MenuType.Main || MenuType == MenuType.Application)
              {
                int result;
                // A row whose ProgramMenuId is not an int keeps a null Detail, so Loads gives it
                // no child items.
                if (int.TryParse(advDataRow[ "ProgramMenuId"].ToString(), out result))
                {
                  AdvData Children = ProgramMenuHandler.LoadByParent(User, RunOption, result.ToString());
                  if (Children != null)
                    advDataRow.Detail = Children.Table;
                }
              }
            }
            return advData;
          }
        }
      }
      else
        return new AdvData(ResultType.CannotOpenDatabase, -1L, "Cannot open Database");
    }

    /// <summary>
    /// Builds the menu from LoadMenu's rows. Each row becomes a top-level item, and a row with a
    /// Detail table gets an Items list holding one item per child row, so grandchildren are never
    /// loaded. The result is disposed once the objects have been built.
    /// </summary>
    public static ProgramMenu Loads(
      AdvUser User,
      RunOption RunOption,
      int ProgramId,
      long ParentId,
      PlatformType MenuPlatform,
      MenuType MenuType)
    {
      using (AdvData advData = ProgramMenuHandler.LoadMenu(User, RunOption, ProgramId, ParentId, MenuPlatform, MenuType))
      {
        ProgramMenu programMenu = new ProgramMenu();
        foreach (AdvDataRow advDataRow in advData)
        {
          ProgramMenuItem programMenuItem = programMenu.Add(new ProgramMenuItem(advDataRow.ToDetailList()));
          if (advDataRow.Detail != null)
          {
            programMenuItem.Items = new BaseMenuItems();
            foreach (AdvDataRow detailRow in advDataRow.Detail)
              programMenuItem.Items.Add(new ProgramMenuItem(detailRow.ToDetailList()));
          }
        }
        return programMenu;
      }
    }

    /// <summary>
    /// Gives the single active item with this id, or null when there is none.
    /// </summary>
    public static ProgramMenuItem LoadMenu(AdvUser User, RunOption RunOption, int ProgramMenuId)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
      {
        using (AdvData advData = Application.Query.ExecSQL(User, RunOption, sqlOption, "select top 1 * from ProgramMenus where (ProgramMenuId=" + ProgramMenuId.ToString() + ")and(deleted=0)"))
          return advData.Read() ? new ProgramMenuItem(advData.RowToDetail()) : null;
      }
    }

    /// <summary>
    /// Writes one item. An id above zero updates that row; zero or a negative id inserts a new row
    /// with ProgramMenuId as the key column.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramMenuItem MenuItem)
    {
      using (JsonList Parameters = new JsonArray())
      {
        // The generated code is written back onto the item, so the caller can see it; SaveMenu
        // relies on this because it keys its results by MenuCode after saving.
        if (string.IsNullOrEmpty(MenuItem.MenuCode))
          MenuItem.MenuCode = Code.GetGuid();
        Parameters.Add("ProgramId", MenuItem.ProgramId, FieldType.Int);
        Parameters.Add("ParentId", MenuItem.ParentId, FieldType.Int);
        Parameters.Add("MenuCode", MenuItem.MenuCode, FieldType.String);
        Parameters.Add("MenuPlatform", (int) MenuItem.MenuPlatform, FieldType.Int);
        Parameters.Add("MenuType", (int) MenuItem.MenuType, FieldType.Int);
        Parameters.Add("MenuTitle", MenuItem.MenuTitle, FieldType.String);
        Parameters.Add("MenuIcon", MenuItem.MenuIcon, FieldType.String);
        Parameters.Add("MenuImg", MenuItem.MenuImg, FieldType.String);
        Parameters.Add("MenuValue", MenuItem.MenuValue, FieldType.String);
        Parameters.Add("MenuOption", MenuItem.MenuOption, FieldType.String);
        Parameters.Add("MenuVisible", MenuItem.MenuVisible, FieldType.String);
        Parameters.Add("MenuOrder", MenuItem.MenuOrder, FieldType.Int);
        // Every save, insert or update, stores the row as not deleted, so saving a soft-deleted
        // item brings it back.
        Parameters.Add("Deleted", "false", FieldType.BoolForSQLite);
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
        {
          SqlResult sqlResult;
          if (MenuItem.ProgramMenuId > 0)
          {
            // The id is added only on the update path, where it names the row to change.
            Parameters.Add("ProgramMenuId", MenuItem.ProgramMenuId.ToString(), FieldType.Int);
            sqlResult = Application.Query.ProUpdate(User, RunOption, sqlOption, "ProgramMenus", Parameters, "ProgramMenuId");
          }
          else
            sqlResult = Application.Query.ProInsert(User, RunOption, sqlOption, "ProgramMenus", Parameters, "ProgramMenuId");
          return sqlResult;
        }
      }
    }

    /// <summary>
    /// Soft-deletes one item only if it has no active children. When the count succeeds and is not
    /// "0", it returns ErrorExistChild with id -1 and changes nothing. When the count does not
    /// succeed, the update still runs.
    /// </summary>
    public static SqlResult DeleteMenu(AdvUser User, RunOption RunOption, ProgramMenuItem MenuItem)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
      {
        SqlResult ChildCount = Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select count(1)as ACount From ProgramMenus where (ParentId=" +  MenuItem.ProgramMenuId.ToString() + ")and(Deleted=0)", "ACount");
        if ( ChildCount.ResultType == ResultType.Success && ChildCount.ResultId.ToString() != "0")
          return new SqlResult( ResultType.ErrorExistChild, -1, User.Message(Messages.ErrorExistChild));
        return Application.Query.RunSQL(User, RunOption, sqlOption, "Update ProgramMenus Set Deleted = 1 where ProgramMenuId=" + MenuItem.ProgramMenuId.ToString());
      }
    }

    /// <summary>
    /// Soft-deletes every row with UserId 0 for one program, menu type and platform. For example,
    /// program 5 with type value 1 and platform value 2 runs the filter
    /// "(UserId=0)and(ProgramId=5)and(MenuType=1)and(MenuPlatform=2)".
    /// </summary>
    public static SqlResult Reset(
      AdvUser User,
      RunOption RunOption,
      int ProgramId,
      MenuType MenuType,
      PlatformType Platform)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
      {
        StringBuilder stringBuilder = new StringBuilder("and(ProgramId=" + ProgramId.ToString() + ")");
        stringBuilder.Append("and(MenuType=" + ((int) MenuType).ToString() + ")");
        stringBuilder.Append("and(MenuPlatform=" + ((int) Platform).ToString() + ")");
        return Application.Query.RunSQL(User, RunOption, sqlOption, "Update ProgramMenus set Deleted=1 where (UserId=0)" + stringBuilder.ToString());
      }
    }

    /// <summary>
    /// Runs the same query as LoadByParent: active children of a parent in MenuOrder, with no rows
    /// when the id is not numeric.
    /// </summary>
    private static AdvData Load2(AdvUser User, RunOption RunOption, string ParentId)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
        return Application.Query.ExecSQL(User, RunOption, sqlOption, "Select * From ProgramMenus where(ParentId=" + SqlId(ParentId) + ")and(Deleted=0) Order by MenuOrder");
    }

    /// <summary>
    /// Applies the same child check and soft delete as the item overload, using the menu's own
    /// ProgramMenuId.
    /// </summary>
    public static SqlResult DeleteMenu(AdvUser User, RunOption RunOption, ProgramMenu MenuItem)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
      {
        SqlResult ChildCount = Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "Select count(1)as ACount From ProgramMenus where (ParentId=" + MenuItem.ProgramMenuId.ToString() + ")and(Deleted=0)", "ACount");
        if ( ChildCount.ResultType == ResultType.Success && ChildCount.ResultId.ToString() != "0")
          return new SqlResult( ResultType.ErrorExistChild, -1, User.Message(Messages.ErrorExistChild));
        return Application.Query.RunSQL(User, RunOption, sqlOption, "Update ProgramMenus Set Deleted = 1 where ProgramMenuId=" + MenuItem.ProgramMenuId.ToString());
      }
    }

    /// <summary>
    /// Saves each top-level item in turn and collects one result per item, keyed by its MenuCode.
    /// </summary>
    public static SqlResults SaveMenu(AdvUser User, RunOption RunOption, ProgramMenu Menu)
    {
      SqlResults sqlResults = new SqlResults();
      foreach (ProgramMenuItem menuItem in Menu)
      {
        // Each item is stamped with the menu's ProgramId before it is saved, so an item's own
        // ProgramId value is overwritten.
        menuItem.ProgramId = Menu.ProgramId;
        SqlResult sqlResult = ProgramMenuHandler.Save(User, RunOption, menuItem);
        sqlResults.Add(menuItem.MenuCode, sqlResult);
      }
      return sqlResults;
    }

    public static SqlResults Save(AdvUser User, RunOption RunOption, ProgramMenu Menu)
    {
      return ProgramMenuHandler.SaveMenu(User, RunOption, Menu);
    }

    /// <summary>
    /// Unlike the other loaders, this has no Deleted filter, so soft-deleted rows are included.
    /// </summary>
    internal static AdvData Loads(AdvUser User, RunOption RunOption, int programId)
    {
      using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
        return Application.Query.ExecSQL(User, RunOption, sqlOption, "select * from ProgramMenus where programId=" + programId.ToString());
    }

    /// <summary>
    /// Returns null when the user has no program for this run or the program's MenuClasses is null.
    /// Otherwise it returns the Menus entry for the user's platform and the requested menu type.
    /// </summary>
    public static BaseMenu Menu(AdvUser User, RunOption RunOption, MenuType MenuType)
    {
      ProgramBase programBase = User.Program(RunOption);
      return programBase != null && programBase.MenuClasses != null ? programBase.Menus[User.PlatformType, MenuType] : (BaseMenu) null;
    }
  }
