/*
 * Defines the dbo.ProgramPermissionItems table model: an identity key, ProgramPermissionId and
 * ObjectId references, a Guid item code, the CanView, CanInsert, CanEdit and CanDelete flags, and
 * Version and Deleted.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramPermissionItemModel : PlatformModel
    {
        public ProgramPermissionItemModel()
        {
            ModelName = "ProgramPermissionItems";
            ModelSchema = "dbo";
            ModelType = DataModelType.Table;
            Add("ProgramPermissionItemId", FieldType.Int, false).ItemIdentity = 1;
            Add("ProgramPermissionId", FieldType.Int, true);
            Add("ObjectId", FieldType.Int, true);
            Add("ItemCode", FieldType.Guid, true);
            Add("CanView", FieldType.Bool, true);
            Add("CanInsert", FieldType.Bool, true);
            Add("CanEdit",FieldType.Bool, true);
            Add("CanDelete",FieldType.Bool, true);            
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Indexes the Guid ItemCode column as non-clustered, with true as the last argument.
            AddIndex("ItemCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramPermissionItems_ItemCode";
        }
    }
}
