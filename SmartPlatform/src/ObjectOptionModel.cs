/// <summary>
/// Describes the dbo.ObjectOptions table: each option row belongs to an object through ObjectId and
/// is identified by OptionCode. Both columns are indexed, and only the code index gets the true
/// flag. ObjectOptionId is the key that ObjectOptionEventModel stores and that the
/// logs.ObjectLogsInfo view joins on to read OptionName.
/// </summary>
internal class ObjectOptionModel : PlatformModel
{
    public ObjectOptionModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ObjectOptions";

        Add("ObjectOptionId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ObjectId", FieldType.Int, false);
        Add("OptionCode", FieldType.Code, false);
        Add("OptionType", FieldType.String, 20, true);
        Add("OptionName", FieldType.String, 30, true);
        Add("OptionValue", FieldType.String, -1, true);
        Add("OptionRule", FieldType.Int, true);
        Add("OptionDebug", FieldType.Boolean, true);
        Add("OptionStructure", FieldType.Int, true);
        // ObjectDetailId has the same name as the identity column of ObjectDetailModel.
        Add("ObjectDetailId", FieldType.Int, true);
        Add("OptionNote", FieldType.String, 100, true);
        Add("OptionLog", FieldType.Boolean, true);
        Add("OptionSecure", FieldType.Boolean, true);
        Add("Version", FieldType.TimeStamp, true);
        Add("Deleted", FieldType.Boolean, true);

        AddIndex("ObjectId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectOptions_ObjectId";
        AddIndex("OptionCode", FieldType.Code, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectOptions_OptionCode";
    }
}
