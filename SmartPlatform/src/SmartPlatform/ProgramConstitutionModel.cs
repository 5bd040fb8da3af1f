/*
 * Defines the dbo.ProgramConstitutions table model: an identity key, ApplicationPermissionId and
 * ObjectId references, a Guid code, the four CanView, CanInsert, CanEdit and CanDelete flags, and
 * the closing Version and Deleted columns.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramConstitutionModel : PlatformModel
    {
        public ProgramConstitutionModel()
        {
            ModelName = "ProgramConstitutions";
            ModelSchema = "dbo";
            ModelType = DataModelType.Table;
            Add("ProgramConstitutionId", FieldType.Int, false).ItemIdentity = 1;
            Add("ApplicationPermissionId", FieldType.Int, true);
            Add("ObjectId", FieldType.Int, true);
            Add("ConstitutionCode", FieldType.Guid, true);
            Add("CanView", FieldType.Bool, true);
            Add("CanInsert", FieldType.Bool, true);
            Add("CanEdit", FieldType.Bool, true);
            Add("CanDelete", FieldType.Bool, true);
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // The index covers the Guid ConstitutionCode column. AddIndex returns an object, and
            // its IndexName is set on that object in the same statement.
            AddIndex("ConstitutionCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramConstitution_ConstitutionCode";
        }
    }
}
