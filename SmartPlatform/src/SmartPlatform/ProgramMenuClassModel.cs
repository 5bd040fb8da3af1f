/*
 * Defines the dbo.ProgramMenuClasses table model: the same menu columns as ProgramMenuModel, plus
 * an ApplicationClassId after ProgramId. SpSelectProgramMenuClass reads these rows and matches all
 * five of its parameters against ProgramId, MenuType, ParentId, MenuPlatform and
 * ApplicationClassId.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramMenuClassModel : PlatformModel
    {
        public ProgramMenuClassModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ProgramMenuClasses";
            Add("ProgramMenuClassId", FieldType.Int, false).ItemIdentity = 1;
            Add("ProgramId", FieldType.Int, true);
            Add("ApplicationClassId", FieldType.Int, true);
            Add("ParentId", FieldType.Int, true);
            Add("MenuPlatform", FieldType.Int, true);
            Add("MenuCode", FieldType.Guid, true);            
            Add("MenuType", FieldType.Int, true);
            Add("MenuTitle", FieldType.String, 150, true);
            Add("MenuValue", FieldType.String, 150, true);
            Add("MenuImg", FieldType.String, 250, true);
            // MenuIcon gets 2000 characters, the widest fixed length in this model, and the
            // procedure's result table declares MenuIcon with the same size.
            Add("MenuIcon", FieldType.String, 2000, true);
            Add("MenuOption", FieldType.String, 250, true);            
            Add("MenuOrder", FieldType.Int, true);
            Add("MenuVisible", FieldType.String, 500, true);            
            Add("SaveDate", FieldType.Date, true);
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Indexes the Guid MenuCode column as non-clustered, passing true as the last
            // argument.
            AddIndex("MenuCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "UX_ProgramMenuClasses_MenuCode";
        }
    }
}
