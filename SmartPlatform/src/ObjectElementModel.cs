/*
 * Describes the dbo.ObjectElements table: the constructor sets kind, schema and name, adds the
 * identity ObjectElementId and the element's descriptive columns, then indexes ProgramId and
 * ElementCode. ObjectElementId is the key that ObjectElementItemModel and ObjectElementEventModel
 * store in their own columns.
 */
using System;

internal class ObjectElementModel : PlatformModel
{
    public ObjectElementModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ObjectElements";

        Add("ObjectElementId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ProgramId", FieldType.Int, true);
        Add("ElementCode", FieldType.Code, false);
        Add("ElementCategory", FieldType.Int, true);
        Add("ElementName", FieldType.String, 50, true);
        Add("ElementIcon", FieldType.String, 150, true);
        Add("ElementOnDraw", FieldType.String, -1, true);
        Add("ElementClass", FieldType.String, 150, true);
        // SaveDate is the only DateTime column among the models here.
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.TimeStamp, true);
        Add("Deleted", FieldType.Boolean, true);

        AddIndex("ProgramId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectElements_ProgramId";
        AddIndex("ElementCode", FieldType.Code, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectElements_ElementCode";
    }
}
