/*
 * Defines the dbo.ProgramModelItems table model. Each row links to a parent through ProgramModelId
 * and carries kind, primary and active flags, type, name, title, script, a Guid code, identity, a
 * null flag, length, scale, default, order and collation values.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    class ProgramModelItemModel : PlatformModel
    {
        public ProgramModelItemModel()
        {
            ModelName = "ProgramModelItems";
            ModelSchema = "dbo";
            ModelType = DataModelType.Table;
            Add("ProgramModelItemId", FieldType.Int, false).ItemIdentity = 1;           
            Add("ProgramModelId", FieldType.Int, true); 
            Add("ItemKind", FieldType.Int, true);
            Add("ItemPrimary", FieldType.Bool, true);
            Add("ItemActive",FieldType.Bool, true);
            Add("ItemType",FieldType.String, 50, true);
            Add("ItemName", FieldType.String,50,true);
            Add("ItemTitle", FieldType.String, 50, true);
            // ItemScript is the only column in this model given -1 as its length rather than a
            // positive size.
            Add("ItemScript", FieldType.String, -1, true);
            Add("ItemCode", FieldType.Guid, true);
            Add("ItemIdentity", FieldType.Int, true);
            Add("ItemIsNull", FieldType.Bool, true);
            // ItemLength, ItemScale and ItemOrder are declared as short strings, not integers, so
            // any numbers they hold are stored as text.
            Add("ItemLength", FieldType.String, 4, true);
            Add("ItemScale", FieldType.String, 4, true);
            Add("ItemDefault", FieldType.String, 50, true);
            Add("ItemOrder", FieldType.String, 50, true);            
            Add("ItemCollation",FieldType.String, 50, true);            
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
            // Indexes the Guid ItemCode column as non-clustered, with true as the last argument.
            AddIndex("ItemCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramModelItems_ItemCode";
        }
    }
}
