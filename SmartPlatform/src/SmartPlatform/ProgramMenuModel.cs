/*
 * Defines the dbo.ProgramMenus table model column by column. SpSelectProgramMenu filters these
 * rows by program, menu type, platform and parent, keeps only rows whose Deleted is 0, and sorts
 * them by MenuOrder.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramMenuModel : PlatformModel
    {
        public ProgramMenuModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ProgramMenus";
            // The key is the only column added with false as the last argument, and it is marked
            // with ItemIdentity 1.
            Add("ProgramMenuId", FieldType.Int, false).ItemIdentity = 1;
            Add("ProgramId", FieldType.Int, true);
            Add("ParentId", FieldType.Int, true);
            Add("MenuPlatform", FieldType.Int, true);
            Add("MenuCode", FieldType.Guid, true);            
            Add("MenuType", FieldType.Int, true);
            Add("MenuTitle", FieldType.String, 150, true);
            Add("MenuValue", FieldType.String, 150, true);
            Add("MenuImg", FieldType.String, 250, true);
            Add("MenuIcon", FieldType.String, 2000, true);
            Add("MenuOption", FieldType.String, 250, true);            
            // MenuOrder is the sort key in both ORDER BY clauses of SpSelectProgramMenu, so it
            // decides the order in which menu rows are returned.
            Add("MenuOrder", FieldType.Int, true);
            Add("MenuVisible", FieldType.String, 500, true);            
            Add("SaveDate", FieldType.Date, true);
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Indexes the Guid MenuCode column as non-clustered, with true as the last argument.
            AddIndex("MenuCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramMenus_MenuCode";
        }
    }
}
