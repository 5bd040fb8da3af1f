/*
 * Defines the dbo.ProgramPermissions table model: an identity key, ProgramId and PermissionSetId
 * references, a Guid code, an active flag, name, title, order and note, three dates, and Version
 * and Deleted.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramPermissionModel : PlatformModel
    {
        public ProgramPermissionModel()
        {
            ModelName = "ProgramPermissions";
            ModelSchema = "dbo";
            ModelType = DataModelType.Table;
            Add("ProgramPermissionId", FieldType.Int, false).ItemIdentity = 1;
            Add("ProgramId", FieldType.Int, true);                    
            Add("PermissionSetId", FieldType.Int, true);
            Add("PermissionCode", FieldType.Guid, true);
            Add("PermissionActive", FieldType.Bool, true);
            Add("PermissionName", FieldType.String, 150, true);
            Add("PermissionTitle", FieldType.String, 150, true);
            Add("PermissionOrder", FieldType.Int, true);
            Add("PermissionNote", FieldType.String, 500, true);
            // StartDate, EndDate and SaveDate are all added as FieldType.Date through the overload
            // with no length argument.
            Add("StartDate", FieldType.Date, true);
            Add("EndDate", FieldType.Date, true);
            Add("SaveDate", FieldType.Date, true);
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Indexes the Guid PermissionCode column as non-clustered, with true as the last
            // argument.
            AddIndex("PermissionCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramPermissions_PermissionCode";
        }
    }
}
