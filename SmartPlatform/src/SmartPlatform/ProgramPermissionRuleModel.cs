/*
 * Defines the dbo.ProgramPermissionRules table model: an identity key, PermissionItemId and
 * ObjectRuleId references, a Guid rule code, an active flag, and Version and Deleted.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramPermissionRuleModel : PlatformModel
    {
        public ProgramPermissionRuleModel()
        {
            ModelName = "ProgramPermissionRules";
            ModelSchema = "dbo";
            ModelType = DataModelType.Table;
            Add("ProgramPermissionRuleId", FieldType.Int, false).ItemIdentity = 1;
            Add("PermissionItemId", FieldType.Int, true);
            Add("ObjectRuleId", FieldType.Int, true);            
            Add("RuleCode", FieldType.Guid, true);            
            Add("RuleActive", FieldType.Bool, true);            
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Indexes the Guid RuleCode column as non-clustered, passing true as the last
            // argument.
            AddIndex("RuleCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "UQ_ProgramPermissionRules_RuleCode";
        }
    }
}
