/*
 * Describes the WorkFlowItems table: an identity key, the integer links WorkFlowId and WorkTypeId,
 * three text columns of up to 100 characters, an order integer and a Deleted flag.
 */
using System;
using System.Data.SqlClient;

public class WorkFlowItemModel : DataModel
{
    public WorkFlowItemModel()
    {
        ModelName = "WorkFlowItems";
        // Every column except this key accepts null.
        DataModelItem T = Add("WorkFlowItemId", FieldType.Integer, false); T.ItemIdentity = (int)IdentityType.TableId;
        Add("WorkFlowId", FieldType.Integer, true);
        Add("WorkTypeId", FieldType.Integer, true);
        Add("WorkItemType", FieldType.nvarchar, 100, true);
        Add("WorkItemAction", FieldType.nvarchar, 100, true);
        Add("WorkItemTitle", FieldType.nvarchar, 100, true);
        Add("WorkItemOrder", FieldType.Integer, true);
        Add("Deleted", FieldType.Boolean, true);
    }
}
