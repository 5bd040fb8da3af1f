/*
 * Describes the dbo.ObjectElementEvents table: the constructor sets kind, schema and name, adds
 * the event columns, and indexes EventCode with the true flag. Rows point at an element through
 * ObjectElementId and also carry ObjectElementItemId. Of these two, only ObjectElementId is added
 * with the false flag that the identity and EventCode also use.
 */
using static System.Runtime.InteropServices.JavaScript.JSType;

internal class ObjectElementEventModel : PlatformModel
{
    public ObjectElementEventModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ObjectElementEvents";

        Add("ObjectElementEventId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ObjectElementItemId", FieldType.Int, true);
        Add("ObjectElementId", FieldType.Int, false);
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

        AddIndex("EventCode", FieldType.Code, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ObjectElementEvents_EventCode";
    }
}
