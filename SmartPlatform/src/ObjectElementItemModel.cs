/*
 * Describes the dbo.ObjectElementItems table. The constructor sets kind, schema and name,
 * registers each column through Add, and finishes with two indexes, one on ObjectElementId and one
 * on ItemCode. The columns largely follow the Detail* columns of ObjectDetailModel under an Item
 * prefix, with ItemIsDisabled and ItemDataIndex added. ObjectElementId ties each item to a row of
 * the table described by ObjectElementModel.
 */
using System;

internal class ObjectElementItemModel : PlatformModel
{
    public ObjectElementItemModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ObjectElementItems";

        // Only this identity column is added with the false flag. Unlike ObjectDetailModel, the
        // owning key ObjectElementId and the code column ItemCode are added with true.
        Add("ObjectElementItemId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ObjectElementId", FieldType.Int, true);
        Add("ParentId", FieldType.Int, true);
        Add("ItemCode", FieldType.Code, true);
        Add("ItemName", FieldType.String, 25, true);
        Add("ItemTitle", FieldType.String, 50, true);
        Add("ItemType", FieldType.Int, true);
        Add("FieldName", FieldType.String, 50, true);
        Add("FieldType", FieldType.String, 50, true);
        Add("ItemIsRequired", FieldType.Boolean, true);
        Add("ItemIsHidden", FieldType.Boolean, true);
        Add("ItemIsReadOnly", FieldType.Boolean, true);
        Add("ItemWidth", FieldType.Float, true);
        Add("ItemHeight", FieldType.Float, true);
        Add("ItemMatter", FieldType.Int, true);
        Add("ItemAlignment", FieldType.Int, true);
        Add("ItemMaxLength", FieldType.Int, true);
        Add("ItemFormat", FieldType.String, 250, true);
        Add("ItemDefault", FieldType.String, 50, true);
        Add("ItemConfirm", FieldType.Int, true);
        Add("ItemMandatory", FieldType.Boolean, true);
        // ItemValue and ItemOnShow pass -1 as their length. Every string column from ItemShow down
        // to ItemMode passes 1000.
        Add("ItemValue", FieldType.String, -1, true);
        Add("ItemNote", FieldType.String, 500, true);
        Add("ItemHint", FieldType.String, 250, true);
        Add("ItemOption", FieldType.String, 250, true);
        Add("ItemOrder", FieldType.Int, true);
        Add("ItemRule", FieldType.Int, true);
        Add("ItemOnShow", FieldType.String, -1, true);
        Add("ItemPlaceHolder", FieldType.String, 150, true);
        Add("ItemOnChange", FieldType.String, 150, true);
        Add("ItemValidate", FieldType.String, 1000, true);
        Add("ItemVisible", FieldType.String, 1000, true);
        Add("ItemReadOnly", FieldType.String, 1000, true);
        Add("ItemExist", FieldType.String, 1000, true);
        Add("ItemClass", FieldType.String, 150, true);
        Add("ItemStyle", FieldType.String, 1000, true);
        Add("ItemAction", FieldType.String, 1000, true);
        // ItemIsDisabled has no matching Detail column in ObjectDetailModel.
        Add("ItemIsDisabled", FieldType.Boolean, true);
        Add("ItemImage", FieldType.String, 150, true);
        Add("ItemMinLength", FieldType.Int, true);
        Add("ItemMinValue", FieldType.Int, true);
        Add("ItemMaxValue", FieldType.Int, true);
        Add("ItemShow", FieldType.String, 1000, true);
        Add("ItemUltra", FieldType.String, 1000, true);
        Add("ItemIsCompiled", FieldType.String, 1000, true);
        Add("ItemTabIndex", FieldType.String, 1000, true);
        Add("ItemDataIndex", FieldType.String, 1000, true);
        Add("ItemProperties", FieldType.String, 1000, true);
        Add("ItemLocation", FieldType.String, 1000, true);
        Add("ItemFooter", FieldType.String, 1000, true);
        Add("ItemLoading", FieldType.String, 1000, true);
        Add("ItemMode", FieldType.String, 1000, true);
        Add("Version", FieldType.TimeStamp, true);
        Add("Deleted", FieldType.Boolean, true);

        // Non-unique index on the element key column ObjectElementId.
        AddIndex("ObjectElementId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectElementItems_ObjectId";
        // The ItemCode index passes true as its trailing flag while the ObjectElementId index
        // passes false. This matches the other models, where each code column's index gets true.
        AddIndex("ItemCode", FieldType.Code, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectElementItems_ItemCode";
    }
}
