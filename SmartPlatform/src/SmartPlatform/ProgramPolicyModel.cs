/*
 * Defines the dbo.ProgramPolicies table model, which pairs a ProgramPermissionId with an
 * ApplicationRoleId and a CanUse flag, plus Version and Deleted.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramPolicyModel : PlatformModel
    {
        public ProgramPolicyModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "ProgramPolicies";
            Add("ProgramPolicyId", FieldType.Int, false).ItemIdentity = 1;
            Add("ProgramPermissionId", FieldType.Int, true);            
            Add("ApplicationRoleId", FieldType.Int, true);            
            Add("CanUse", FieldType.Bool, true);            
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Unlike the other indexes in these models, this one is on an Int column and passes
            // false as the last AddIndex argument.
            AddIndex("ProgramPermissionId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ProgramPolicies_ProgramPermissionId";
        }
    }
}
