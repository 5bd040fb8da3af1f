/// <summary>
/// Describes the dbo.ObjectOptionEvents table, which ties each event to an option through
/// ObjectOptionId and also carries ObjectOptionItemId. Its event columns match those of
/// ObjectItemEventModel. The constructor adds the columns, then indexes ObjectOptionItemId and
/// EventCode.
/// </summary>
internal class ObjectOptionEventModel : PlatformModel
{

    public ObjectOptionEventModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ObjectOptionEvents";

        Add("ObjectOptionEventId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ObjectOptionItemId", FieldType.Int, true);
        Add("ObjectOptionId", FieldType.Int, false);
        Add("EventCode", FieldType.Code, false);
        Add("EventType", FieldType.String, 20, true);
        Add("EventName", FieldType.String, 30, true);
        Add("EventValue", FieldType.String, -1, true);
        Add("EventRule", FieldType.Int, true);
        Add("EventDebug", FieldType.Boolean, true);
        Add("EventStructure", FieldType.Int, true);
        Add("EventLog", FieldType.Boolean, true);
        Add("EventSecure", FieldType.Boolean, true);
        Add("EventNote", FieldType.String, 100, true);
        Add("Version", FieldType.TimeStamp, true);
        Add("Deleted", FieldType.Boolean, true);

        // The owner column indexed here is ObjectOptionItemId, which the column list adds with the
        // true flag. Its index passes false, while the EventCode index below passes true.
        AddIndex("ObjectOptionItemId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectOptionEvents_ObjectOptionItemId";
        AddIndex("EventCode", FieldType.Code, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectOptionEvents_EventCode";
    }
}
