/*
 * Defines the dbo.ProgramModels table model: an identity key, ProgramId and ModelTypeId
 * references, a Guid code, schema, name and title strings, ModelTop and ModelLeft integers, a
 * script and a hash.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramModelModel : PlatformModel
    {
        public ProgramModelModel()
        {
            ModelSchema = "dbo";
            ModelName = "ProgramModels";
            ModelType = DataModelType.Table;
            Add("ProgramModelId", FieldType.Int, false).ItemIdentity = 1;
            Add("ProgramId", FieldType.Int, true);
            Add("ModelTypeId", FieldType.Int, true);
            Add("ModelCode", FieldType.Guid, true);
            Add("ModelSchema", FieldType.String, 15, true);
            Add("ModelName", FieldType.String, 50, true);
            Add("ModelTitle", FieldType.String, 50, true);
            Add("ModelTop", FieldType.Int, true);
            Add("ModelLeft", FieldType.Int, true);
            // ModelScript, like ItemScript in ProgramModelItemModel, is given -1 in place of a
            // positive length.
            Add("ModelScript", FieldType.String, -1, true);           
            Add("ModelHash", FieldType.String, 64, true);
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Indexes the Guid ModelCode column as non-clustered, passing true as the last
            // argument.
            AddIndex("ModelCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "UX_ProgramModel_ModelCode";
        }
    }
}
