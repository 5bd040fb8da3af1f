/*
 * Defines the dbo.ProgramModelTypes table model, which holds only an integer identity key, a
 * 50-character TypeName, and Version and Deleted columns.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramModelTypeModel : PlatformModel
    {
        public ProgramModelTypeModel()
        {
            ModelName = "ProgramModelTypes";
            ModelSchema = "dbo";
            ModelType = DataModelType.Table;
            Add("ProgramModelTypeId", FieldType.Int, false).ItemIdentity = 1;
            Add("TypeName", FieldType.String, 50,true);
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
        }
    }
}
