/// <summary>
/// Describes the dbo.ObjectItemEvents table. Its event columns match those of
/// ObjectElementEventModel and ObjectOptionEventModel, but each row hangs off a single owner key,
/// ObjectItemId. The constructor indexes that key with the false flag and EventCode with the true
/// flag, as the other event models do for their code column.
/// </summary>
internal class ObjectItemEventModel : PlatformModel
{

    public ObjectItemEventModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ObjectItemEvents";

        Add("ObjectItemEventId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ObjectItemId", FieldType.Int, false);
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

        AddIndex("ObjectItemId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ObjectItemEvents_ObjectItemId";
        AddIndex("EventCode", FieldType.Code, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectItemEvents_EventCode";
    }
}
