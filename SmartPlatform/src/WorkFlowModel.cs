/*
 * Describes the WorkFlows table: an identity WorkFlowId, then program, name, title, note, XML,
 * order, save-date, user, Deleted and business columns, all nullable except the key.
 */
using System;
using System.Data.SqlClient;

public class WorkFlowModel : DataModel
{
    public WorkFlowModel()
    {
        ModelName = "WorkFlows";
        DataModelItem T = Add("WorkFlowId", FieldType.Integer, false); T.ItemIdentity = (int)IdentityType.TableId;
        Add("ProgramId", FieldType.Integer, true);
        Add("WorkFlowName", FieldType.nvarchar, 50, true);
        Add("WorkFlowTitle", FieldType.nvarchar, 50, true);
        Add("WorkFlowNote", FieldType.nvarchar, 500, true);
        // WorkXml gets a length of -1, while the other text columns get fixed maximums of 50 or
        // 500 characters.
        Add("WorkXml", FieldType.nvarchar, -1, true);
        Add("WorkFlowOrder", FieldType.Integer, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("UserId", FieldType.Integer, true);
        Add("Deleted", FieldType.Boolean, true);
        Add("BusinessId", FieldType.Integer, true);
    }
}
