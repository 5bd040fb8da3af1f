/*
 * Defines dbo.UserMenus, a user's menu entries for each business, program and platform. ParentId
 * links an entry to another UserMenus row to build nested menus, MenuOrder sorts entries, and
 * MenuCode gives each entry a uniqueidentifier.
 */
using System;

class UserMenuModel : PlatformModel
{
    public UserMenuModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserMenus";

        Add("UserMenuId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("BusinessId", FieldType.Integer, true);
        Add("ProgramId", FieldType.Integer, true);
        Add("ParentId", FieldType.Integer, true);
        Add("MenuPlatform", FieldType.Integer, true);
        // MenuType is the only Short column among these user models; the other numeric columns use
        // Integer or BigInt.
        Add("MenuType", FieldType.Short, true);
        Add("MenuTitle", FieldType.String, 50, true);
        Add("MenuValue", FieldType.String, 150, true);
        Add("MenuImg", FieldType.String, 250, true);
        Add("MenuIcon", FieldType.String, 500, true);
        Add("MenuOption", FieldType.String, 250, true);
        Add("MenuOrder", FieldType.Integer, true);
        Add("MenuCode", FieldType.UniqueIdentifier, true);
        Add("MenuVisible", FieldType.String, 1000, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
