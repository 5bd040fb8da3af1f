/*
 * Stores, loads and edits per-user menu entries in the UserMenus table. Menus takes the current
 * user's program, user, parent and platform and passes them to Load. Load calls LoadMenu, which
 * runs the SpSelectUserMenu procedure, and wraps each row as a UserMenuItem. SaveMenu always
 * inserts a row, while SaveMenuItem chooses between insert and update by id. Reset, DeleteMenu and
 * DeleteAll soft-delete rows by setting Deleted to 1. EnterMenu builds the add/edit form from
 * BaseDetail, with hidden key fields and editable menu fields, and compiles it with
 * ElementCompiler.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Odbc;

public static class UserMenuHandler
{
    /// <summary>
    /// Returns at most one undeleted row by id. LoadMenu uses it to attach the full row to each
    /// Main or Application menu entry.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int UserMenuId)
    {
        using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SQLO, "Select top 1 * from UserMenus where (UserMenuId=" + UserMenuId.ToString() + ")and(Deleted = 0)");
        }
    }

    /// <summary>
    /// Returns null when no undeleted row has this id.
    /// </summary>
    public static UserMenuItem Open(AdvUser User, RunOption RunOption, int UserMenuId)
    {
        using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SQLO, "Select top 1 * from UserMenus where (UserMenuId=" + UserMenuId.ToString() + ")and(Deleted = 0)"))
            {
                if (Data.Read())
                {
                    return new UserMenuItem(Data.RowToDetail() );
                }
                return null;
            }
        }
    }

    /// <summary>
    /// A null return means either that Load found no rows or that an exception was thrown.
    /// Exceptions are logged as Information with the ErrorConvertData message and the exception
    /// text rather than rethrown.
    /// </summary>
    public static BaseMenu Menus(AdvUser User, RunOption RunOption, MenuType MenuType)
    {
        try
        {
            ProgramBase Program =  User.Program(RunOption);
            // User.ParentId fills Load's GroupId parameter, and Load then passes it on as
            // LoadMenu's ParentId.
            return Load(User, RunOption, Program.ProgramId, User.UserId, User.ParentId, User.PlatformType, MenuType );
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.Run, ResultType.Information, "", Application.Message(Messages.ErrorConvertData), e.Message);
            return null;
        }
    }

    /// <summary>
    /// Soft-deletes all of one user's menus for a single program, menu type and platform. For
    /// example, UserId 5, ProgramId 2, MenuType 1 and Platform 3 give "where
    /// (UserId=5)and(ProgramId=2)and(MenuType=1)and(MenuPlatform=3)".
    /// </summary>
    public static SqlResult Reset(AdvUser User, RunOption RunOption, int ProgramId, int UserId, MenuType MenuType, PlatformType Platform)
    {
        using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
        {
            StringBuilder Where = new StringBuilder("and(ProgramId=" + ProgramId.ToString() + ")");
            Where.Append("and(MenuType=" + ((int)MenuType).ToString() + ")");
            Where.Append("and(MenuPlatform=" + ((int)Platform).ToString() + ")");
            return Application.Query.RunSQL(User, RunOption, SQLO, "Update UserMenus set Deleted=1 where (UserId=" + UserId.ToString() + ")" + Where);
        }
    }

    /// <summary>
    /// Always inserts a new row owned by the current user and current program. It never updates an
    /// existing one.
    /// </summary>
    public static SqlResult SaveMenu(AdvUser User, RunOption RunOption, MenuType MenuType, long ParentId, string MenuName, string MenuTitle,string MenuImg, string MenuUrl)
    {
        using (JsonObject NewDetail = new JsonObject())
        {
            NewDetail.Add("UserId", User.UserId.ToString());
            NewDetail.Add("ParentId", ParentId.ToString());
            NewDetail.Add("ProgramId", User.Program(RunOption).ProgramId.ToString());
            NewDetail.Add("MenuType", ((int)MenuType).ToString());
            // The platform that the menus are read under (Menus, SpSelectUserMenu).
            NewDetail.Add("MenuPlatform", ((int)User.PlatformType).ToString());
            // An empty MenuTitle falls back to MenuName.
            if (!string.IsNullOrEmpty(MenuTitle))
            {
                NewDetail.Add("MenuTitle", MenuTitle, FieldType.String);
            }
            else
            {
                NewDetail.Add("MenuTitle", MenuName, FieldType.String);
            }
            // MenuImg must be non-null here because StartsWith is called on it. A relative name
            // such as "home.png" becomes DefaultThemesBaseUrl + "/object/home.png", while a value
            // starting with '/' is kept as is.
            if (!MenuImg.StartsWith('/'))
            {
                MenuImg = Application.DefaultThemesBaseUrl + "/object/"+ MenuImg;
            }
            NewDetail.Add("MenuImg", MenuImg, FieldType.String);
            // The menu value defaults to DefaultPlatformUrl followed by MenuName, unless an
            // explicit MenuUrl is given.
            string Url = Application.DefaultPlatformUrl + MenuName;
            if (!string.IsNullOrEmpty(MenuUrl))
            {
                Url = MenuUrl;
            }

            NewDetail.Add("MenuValue", Url, FieldType.String);
            NewDetail.Add("Deleted", "false", FieldType.Bool);
            using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProInsert(User, RunOption, SQLO, "UserMenus", NewDetail, "UserMenuId");
            }
        }
    }


    /// <summary>
    /// Builds the menu add/edit form, filling each field from BaseDetail. GroupId, ProgramId,
    /// Platform, MenuPlatform and MenuType fall back to the parameters when BaseDetail has no
    /// value, while UserMenuId and ParentId have no fallback.
    /// </summary>
    public static ActionResult EnterMenu(AdvUser User, RunOption RunOption, string Url, PlatformType Platform, MenuType MenuType, int ProgramId, int GroupId, JsonList BaseDetail)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(Url);
            // The hid variable is reused for each hidden field in turn, and each call to Add
            // creates a new item.
            AdvObjectItem hid = Form.Items.Add("UserMenuId", ComponentType.Hidden);
            if (BaseDetail["UserMenuId"] != null)
            {
                hid.Value = new ActionResult(BaseDetail["UserMenuId"].ToString());
            }
            hid = Form.Items.Add("GroupId", ComponentType.Hidden);
            // GroupId and ProgramId use IsNullOrEmpty, so an empty string also falls back to the
            // parameter. The other hidden fields check only for null.
            if (BaseDetail.IsNullOrEmpty("GroupId") == false)
            {
                hid.Value = new ActionResult(BaseDetail["GroupId"].ToString());
            }else
            {
                hid.Value = new ActionResult(GroupId.ToString());
            }
            hid = Form.Items.Add("ProgramId", ComponentType.Hidden);
            if (BaseDetail.IsNullOrEmpty("ProgramId") == false)
            {
                hid.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
            }else
            {
                hid.Value = new ActionResult(ProgramId.ToString());
            }

            hid = Form.Items.Add("Platform", ComponentType.Hidden);
            if (BaseDetail["Platform"] != null)
            {
                hid.Value = new ActionResult(BaseDetail["Platform"].ToString());
            }
            else
            {
                hid.Value = new ActionResult(((int)Platform).ToString());
            }

            hid = Form.Items.Add("ParentId", ComponentType.Hidden);
            if (BaseDetail["ParentId"] != null)
            {
                hid.Value = new ActionResult(BaseDetail["ParentId"].ToString());
            }
            hid = Form.Items.Add("MenuPlatform", ComponentType.Hidden);
            if (BaseDetail["MenuPlatform"] != null)
            {
                hid.Value = new ActionResult(BaseDetail["MenuPlatform"].ToString());
            }
            else
            {
                hid.Value = new ActionResult(((int)Platform).ToString());
            }
            hid = Form.Items.Add("MenuType", ComponentType.Hidden);
            if (BaseDetail["MenuType"] != null)
            {
                hid.Value = new ActionResult(BaseDetail["MenuType"].ToString());
            }
            else
            {
                hid.Value = new ActionResult(((int)MenuType).ToString());
            }
            // MenuTitle and MenuValue are the two fields marked as required.
            AdvObjectItem i = Form.Items.Add("MenuTitle", ComponentType.TextBox);
            i.Title = new AdvObjectPart(User.Title(Titles.Title));
            if (BaseDetail["MenuTitle"] != null)
            {
                i.Value = new ActionResult(BaseDetail["MenuTitle"].ToString());
            }
            i.ItemIsCompiled = false;
            i.ItemIsRequired = true;
            i.AddAttribute(ItemAttribute.ColCount, 6);
            i = Form.Items.Add("MenuOrder", ComponentType.TextBox, HtmlTextType.Number);
            i.Title = new AdvObjectPart(User.Title(Titles.Order));
            if (BaseDetail["MenuOrder"] != null)
            {
                i.Value = new ActionResult(BaseDetail["MenuOrder"].ToString());
            }
            i.AddAttribute(ItemAttribute.ColCount, 6);
            i = Form.Items.Add("MenuCode", ComponentType.TextBox);
            i.Title = new AdvObjectPart(User.Title(Titles.Code));
            if (BaseDetail["MenuCode"] != null)
            {
                i.Value = new ActionResult(BaseDetail["MenuCode"].ToString());
            }
            i.AddAttribute(ItemAttribute.ColCount, 6);
            i = Form.Items.Add("MenuValue", ComponentType.TextArea);
            i.Title = new AdvObjectPart(User.Title(Titles.Value));
            if (BaseDetail["MenuValue"] != null)
            {
                i.Value = new ActionResult(BaseDetail["MenuValue"].ToString());
            }
            i.Class.Append("sp-html");
            i.ItemIsCompiled = false;
            i.ItemIsRequired = true;

            i = Form.Items.Add("MenuImg", ComponentType.Image);
            i.Title = new AdvObjectPart(User.Title(Titles.Image));
            if (BaseDetail["MenuImg"] != null)
            {
                i.Value = new ActionResult(BaseDetail["MenuImg"].ToString());
            }
            i.AddAttribute(ItemAttribute._SelectThemes, true.ToString());
            i.ItemIsCompiled = false;
            i = Form.Items.Add("MenuIcon", ComponentType.TextArea);
            i.Title = new AdvObjectPart(User.Title(Titles.Icon));
            if (BaseDetail["MenuIcon"] != null)
            {
                i.Value = new ActionResult(BaseDetail["MenuIcon"].ToString());
            }
            i.Class.Append("sp-html");
            i.ItemIsCompiled = false;
            i = Form.Items.Add("MenuOption", ComponentType.TextArea);
            i.Title = new AdvObjectPart(User.Title(Titles.Option));
            if (BaseDetail["MenuOption"] != null)
            {
                i.Value = new ActionResult(BaseDetail["MenuOption"].ToString());
            }
            i.Class.Append("sp-html");
            i.ItemIsCompiled = false;
            // The MenuOption field gets a note made of clickable labels. Each label's click script
            // sets MenuOption to a fixed bracketed option text such as [ultra-type:=page].
            i.Note = new AdvObjectPart();
            i.Note.Items = new AdvObjectItems();
            i.AddAttribute( ItemAttribute.ClassNote, "sp-ltr");
            ObjectItem lb = i.Note.Items.Add("Label", ComponentType.Label);
            lb.Value = new ActionResult("Page");
            lb.AddAttribute(ItemAttribute.Ultra, "click(set('MenuOption','[ultra-type:=page]'));");
            lb.AddAttribute(ItemAttribute.ColCount, 3);

            lb = i.Note.Items.Add("Label", ComponentType.Label);
            lb.Value = new ActionResult("Run");
            lb.AddAttribute(ItemAttribute.Ultra,  "click(set('MenuOption','[ultra-type:=run]'));");
            lb.AddAttribute(ItemAttribute.ColCount, 3);

            lb = i.Note.Items.Add("Label", ComponentType.Label);
            lb.Value = new ActionResult("_Blank");
            lb.AddAttribute(ItemAttribute.Ultra,  "click(set('MenuOption','[ultra-type:=_Blank]'));");
            lb.AddAttribute(ItemAttribute.ColCount, 3);


            lb = i.Note.Items.Add("Label", ComponentType.Label);
            lb.Value = new ActionResult("_self");
            lb.AddAttribute(ItemAttribute.Ultra,  "click(set('MenuOption','[ultra-type:=_self]'));");
            lb.AddAttribute(ItemAttribute.ColCount, 3);

            // The remaining labels attach their click script through the Ultra property instead of
            // the Ultra attribute used by the first four.
            lb = i.Note.Items.Add("Label", ComponentType.Label);
            lb.Value = new ActionResult("dialog");
            lb.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-type:=dialog]'));");
            lb.AddAttribute(ItemAttribute.ColCount, 3);

            lb = i.Note.Items.Add("Label", ComponentType.Label);
            lb.Value = new ActionResult("Width");
            lb.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-width:=0.7]'));");
            lb.AddAttribute(ItemAttribute.ColCount, 3);

            lb = i.Note.Items.Add("Label", ComponentType.Label);
            lb.Value = new ActionResult("Height");
            lb.Ultra = new HtmlUltra("click(set('MenuOption','[ultra-height:=0.6]'));");
            lb.AddAttribute(ItemAttribute.ColCount, 3);
            i = Form.Items.Add("MenuVisible", ComponentType.TextArea);
            i.Title = new AdvObjectPart(User.Title(Titles.Visible));
            if (BaseDetail["MenuVisible"] != null)
            {
                i.Value = new ActionResult(BaseDetail["MenuVisible"].ToString());
            }
            i.Class.Append("sp-html");
            i.ItemIsCompiled = false;
            // The submit button posts to /Save/ and names divMenuMessage, the division added just
            // after it, as its target.
            ObjectItem  b = Form.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
            b.Action = new ActionResult("/Save/");
            b.Title = new AdvObjectPart(User.Title(Titles.Submit));
            b.Class.Append("sp-btn-save");
            b.AddAttribute(ItemAttribute.Ultra_Type,  Ultra_Type.Run);
            b.AddAttribute(ItemAttribute.Ultra_Target, "divMenuMessage");
            Form.Items.Add("divMenuMessage", ComponentType.Division);

            // BaseDetail is changed in place, so the caller's list gains these MenuPlatform
            // entries: the Platform value when one is present, and "1" otherwise.
            BaseDetail.Add("MenuPlatform", "1");
            if (BaseDetail["Platform"] != null)
            {
                BaseDetail.Add("MenuPlatform", BaseDetail["Platform"].ToString());
            }
            else
            {
                BaseDetail.Add("MenuPlatform", "1");
            }
            return ElementCompiler.Compile(User, RunOption,Form , RunOption.DrawOption, BaseDetail);
        }

    }

    /// <summary>
    /// Returns all undeleted child rows of a parent, ordered by MenuOrder. A non-numeric ParentId
    /// becomes -1.
    /// </summary>
    private static AdvData Load2(AdvUser User, RunOption RunOption, string ParentId)
    {
        if (!long.TryParse(ParentId, out long Parent))
        {
            Parent = -1;
        }
        using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SQLO, "Select * From UserMenus where(ParentId=" + Parent.ToString() + ")and(Deleted=0) Order by MenuOrder");
        }

    }
    /// <summary>
    /// Returns null when LoadMenu yields no rows. Otherwise each row becomes one UserMenuItem, in
    /// the order the procedure returns them.
    /// </summary>
    public static UserMenu Load(AdvUser User, RunOption RunOption, int ProgramId,long UserId, long GroupId, PlatformType PlatformType, MenuType MenuType)
    {
        // GroupId is passed in LoadMenu's ParentId position, so the group or parent id reaches the
        // procedure as ParentId.
        using (AdvData Recordset = LoadMenu(User, RunOption, ProgramId, GroupId, UserId, PlatformType, MenuType))
        {
            if (Recordset.Empty() == false)
            {
                UserMenu Menus = new UserMenu();
                foreach (AdvDataRow Row in Recordset)
                {
                    Menus.Add(new UserMenuItem(Row.ToDetailList()));
                }
                return Menus;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs SpSelectUserMenu only when the user has a business context, and returns null when it
    /// does not. The returned AdvData is not disposed here, so the caller owns it.
    /// </summary>
    public static AdvData LoadMenu(AdvUser User, RunOption RunOption, int ProgramId, long ParentId, long UserId, PlatformType PlatformType, MenuType MenuType)
    {
        if (User.Business(RunOption) != null)
        {
            using (JsonObject Detail = new JsonObject())
            {
                Detail.Add("UserId", UserId.ToString());
                Detail.Add("ParentId", ParentId.ToString());
                Detail.Add("ProgramId", ProgramId.ToString());
                Detail.Add("MenuPlatform", ((int)PlatformType).ToString());
                Detail.Add("MenuType", ((int)MenuType).ToString());
                using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
                {
                    AdvData Data= Application.Query.ExecPro(User, RunOption, SQLO, "SpSelectUserMenu", Detail);
                    foreach (AdvDataRow Row in Data)
                    {
                        // MenuType is a parameter and does not change inside the loop, so either
                        // every row gets its full UserMenus row attached or none does.
                        if (MenuType == MenuType.Main || MenuType == MenuType.Application)
                        {
                            if (int.TryParse(Row["UserMenuId"].ToString(), out int UserMenuId))
                            {
                                AdvData tmp= Load(User, RunOption, UserMenuId);
                                if (tmp != null)
                                {
                                    // The row's Detail is replaced by the table of the single
                                    // undeleted row with the same UserMenuId.
                                    Row.Detail = tmp.Table;
                                }
                            }
                        }
                    }
                    return Data;
                }
            }

        }
        return null;
    }
    /// <summary>
    /// Updates the row when UserMenuId is greater than 0, and inserts a new row otherwise.
    /// </summary>
    public static SqlResult SaveMenuItem(AdvUser User, RunOption RunOption, UserMenuItem MenuItem)
    {
        using (JsonObject Detail = new JsonObject())
        {
            // A null or empty MenuCode is replaced with a new GUID and written back to MenuItem,
            // so the caller sees the generated code.
            if (string.IsNullOrEmpty(MenuItem.MenuCode))
            {
                MenuItem.MenuCode = Code.GetGuid(0);
            }
            Detail.Add("ProgramId", MenuItem.ProgramId, FieldType.Integer);
            Detail.Add("UserId", MenuItem.UserId, FieldType.Integer);
            Detail.Add("ParentId", MenuItem.ParentId, FieldType.Integer);
            Detail.Add("MenuCode", MenuItem.MenuCode, FieldType.String);
            Detail.Add("MenuPlatform", (int)MenuItem.MenuPlatform, FieldType.Integer);
            Detail.Add("MenuType", (int)MenuItem.MenuType, FieldType.Integer);
            Detail.Add("MenuTitle", MenuItem.MenuTitle, FieldType.String);
            Detail.Add("MenuIcon", MenuItem.MenuIcon, FieldType.String);
            Detail.Add("MenuImg", MenuItem.MenuImg, FieldType.String);
            Detail.Add("MenuValue", MenuItem.MenuValue, FieldType.String);
            Detail.Add("MenuOption", MenuItem.MenuOption, FieldType.String);
            Detail.Add("MenuVisible", MenuItem.MenuVisible, FieldType.String);
            Detail.Add("MenuOrder", MenuItem.MenuOrder, FieldType.Integer);
            Detail.Add("Deleted", "false", FieldType.Bool);
            using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
            {
                SqlResult Result;
                if (MenuItem.UserMenuId > 0)
                {
                    // The id is added only on the update path, where ProUpdate uses it as the key.
                    Detail.Add("UserMenuId", MenuItem.UserMenuId.ToString());
                    Result= Application.Query.ProUpdate(User, RunOption, SQLO, "UserMenus", Detail, "UserMenuId");
                }
                else
                {
                    Result= Application.Query.ProInsert(User, RunOption, SQLO, "UserMenus", Detail, "UserMenuId");
                }
                return Result;
            }
        }
    }

    /// <summary>
    /// Refuses to delete a menu that still has undeleted children, returning Warning with -1 and
    /// ErrorExistChild. For example, a count of "2" blocks the delete and "0" allows it.
    /// </summary>
    public static SqlResult DeleteMenu(AdvUser User, RunOption RunOption, UserMenuItem MenuItem)
    {
        using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
        {
            SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, SQLO, "Select count(1)as ACount From UserMenus where (ParentId=" + MenuItem.UserMenuId.ToString() + ")and(Deleted=0)", "ACount");
            // If the count query itself does not succeed, the check is skipped and the soft delete
            // still runs.
            if (Result.ResultType == ResultType.Success)
            {
                if (Result.ResultId.ToString() != "0")
                {
                    return new SqlResult(ResultType.Warning, -1, User.Message( Messages.ErrorExistChild));
                }
            }
            return Application.Query.RunSQL(User, RunOption, SQLO, "Update UserMenus Set Deleted = 1 where UserMenuId=" + MenuItem.UserMenuId.ToString() );
        }
    }

    /// <summary>
    /// Soft-deletes at most one row, and only when that menu belongs to UserId. Unlike the other
    /// overload, this one does not check for children.
    /// </summary>
    public static SqlResult DeleteMenu(AdvUser User, RunOption RunOption, int UserId, int UserMenuId)
    {
        using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
        {
            return User.Business(RunOption).Query().RunSQL(User, RunOption, SQLO, "Update top(1) UserMenus set Deleted = 1 where (userId=" + UserId.ToString() + ")and(UserMenuId=" + UserMenuId.ToString() + ")");
        }
    }

    /// <summary>
    /// Soft-deletes every menu the user has, across all programs, menu types and platforms.
    /// </summary>
    internal static SqlResult DeleteAll(AdvUser User, RunOption RunOption, long UserId)
    {
        using (SqlOption SQLO = new SqlOption(SqlSource.Platform))
        {
            return User.Business(RunOption).Query().RunSQL(User, RunOption, SQLO, "Update UserMenus set Deleted=1 where UserId=" + UserId.ToString());
        }
    }
}
