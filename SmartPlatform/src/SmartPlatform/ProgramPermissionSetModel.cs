/*
 * Defines the dbo.ProgramPermissionSets table model: an identity key, ProgramId and ParentId
 * references, a Guid set code, name, title, an active flag, an order, and Version and Deleted.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramPermissionSetModel : PlatformModel
    {
        public ProgramPermissionSetModel()
        {
            ModelName = "ProgramPermissionSets";
            ModelSchema = "dbo";
            ModelType = DataModelType.Table;
            Add("ProgramPermissionSetId", FieldType.Int, false).ItemIdentity = 1;
            Add("ProgramId", FieldType.Int, true);
            Add("ParentId", FieldType.Int, true);
            Add("SetCode", FieldType.Guid, true);
            Add("SetName", FieldType.String, 50, true);
            Add("SetTitle", FieldType.String, 50, true);
            Add("SetActive", FieldType.Bool, true);
            Add("SetOrder", FieldType.Int, true);            
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Indexes the Guid SetCode column as non-clustered, with true as the last argument.
            AddIndex("SetCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "UQ_ProgramPermissionSets_SetCode";
        }
    }
}
