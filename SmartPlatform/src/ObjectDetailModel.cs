/*
 * Describes the dbo.ObjectDetails table as a PlatformModel. The constructor sets the model kind,
 * schema and name, registers each column through Add and then two indexes through AddIndex. The
 * whole shape is fixed in code, so a new instance already holds its complete column and index
 * lists.
 */
using System;

internal class ObjectDetailModel : PlatformModel
{
    public ObjectDetailModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ObjectDetails";

        // Only this first column gets an ItemIdentity, set from IdentityType.TableId on the value
        // Add returns. The final flag is false here, on ObjectId and on DetailCode, and true on
        // every other column.
        Add("ObjectDetailId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ObjectId", FieldType.Int, false);
        Add("ParentId", FieldType.Int, true);
        // String columns pass a length between the type and the flag, e.g. 50 for FieldName. Int,
        // Boolean, Float, Code and TimeStamp columns use the overload without a length.
        Add("FieldName", FieldType.String, 50, true);
        Add("FieldType", FieldType.String, 50, true);
        Add("DetailCode", FieldType.Code, false);
        Add("DetailName", FieldType.String, 25, true);
        Add("DetailTitle", FieldType.String, 50, true);
        Add("DetailType", FieldType.Int, true);
        Add("DetailIsRequired", FieldType.Boolean, true);
        Add("DetailIsHidden", FieldType.Boolean, true);
        Add("DetailIsReadOnly", FieldType.Boolean, true);
        Add("DetailWidth", FieldType.Float, true);
        Add("DetailHeight", FieldType.Float, true);
        Add("DetailMatter", FieldType.Int, true);
        Add("DetailAlignment", FieldType.Int, true);
        Add("DetailMaxLength", FieldType.Int, true);
        Add("DetailFormat", FieldType.String, 250, true);
        Add("DetailDefault", FieldType.String, 50, true);
        Add("DetailConfirm", FieldType.Int, true);
        Add("DetailMandatory", FieldType.Boolean, true);
        // DetailValue, DetailOnShow, DetailUltra, DetailShow and DetailProperties pass -1 as their
        // length, where the other string columns give a fixed size.
        Add("DetailValue", FieldType.String, -1, true);
        Add("DetailNote", FieldType.String, 500, true);
        Add("DetailHint", FieldType.String, 250, true);
        Add("DetailOption", FieldType.String, 250, true);
        Add("DetailOrder", FieldType.Int, true);
        Add("DetailRule", FieldType.Int, true);
        Add("DetailOnShow", FieldType.String, -1, true);
        Add("DetailPlaceHolder", FieldType.String, 150, true);
        Add("DetailOnChange", FieldType.String, 150, true);
        Add("DetailValidate", FieldType.String, 1000, true);
        Add("DetailVisible", FieldType.String, 1000, true);
        Add("DetailReadOnly", FieldType.String, 1000, true);
        Add("DetailClass", FieldType.String, 150, true);
        Add("DetailStyle", FieldType.String, 1000, true);
        Add("DetailAction", FieldType.String, 1000, true);
        Add("DetailExist", FieldType.String, 1000, true);
        Add("DetailImage", FieldType.String, 150, true);
        Add("DetailUltra", FieldType.String, -1, true);
        Add("DetailTabIndex", FieldType.Int, true);
        Add("DetailMinLength", FieldType.Int, true);
        // DetailMinValue and DetailMaxValue are 25-character strings, while DetailMinLength and
        // DetailMaxLength are Int.
        Add("DetailMinValue", FieldType.String, 25, true);
        Add("DetailMaxValue", FieldType.String, 25, true);
        Add("DetailShow", FieldType.String, -1, true);
        Add("DetailProperties", FieldType.String, -1, true);
        Add("DetailLocation", FieldType.Int, true);
        Add("DetailFooter", FieldType.String, 150, true);
        Add("DetailLoading", FieldType.Int, true);
        Add("DetailMode", FieldType.Int, true);
        Add("DetailIsCompiled", FieldType.Boolean, true);
        Add("Version", FieldType.TimeStamp, true);
        Add("Deleted", FieldType.Boolean, true);

        // The ObjectId index passes false as its trailing flag and takes an IX_ name. The
        // DetailCode index on the next line passes true and takes a UQ_ name.
        AddIndex("ObjectId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectDetails_ObjectId";
        AddIndex("DetailCode", FieldType.Code, DataModelIndex.NonClusteredIndex, true).IndexName = "UQ_ObjectDetails_DetailCode";
    }
}
