/*
 * Describes the Works table: an identity WorkId, links to program, category, workflow item and
 * user, active, finished and visit flags, a title, an order, a save date, Deleted and business
 * columns.
 */
using System;
using System.Data.SqlClient;

public class WorkModel : DataModel
{
    public WorkModel()
    {
        ModelName = "Works";
        DataModelItem T = Add("WorkId", FieldType.Integer, false); T.ItemIdentity = (int)IdentityType.TableId;
        Add("ProgramId", FieldType.Integer, true);
        Add("WorkCategoryId", FieldType.Integer, true);
        Add("WorkFlowItemId", FieldType.Integer, true);
        Add("UserId", FieldType.Integer, true);
        Add("WorkActive", FieldType.Boolean, true);
        Add("WorkDate", FieldType.DateTime, true);
        Add("WorkTitle", FieldType.nvarchar, 100, true);
        // WorkFinished and WorkVisit each sit beside their own DateTime column, and both columns
        // in each pair are nullable, so either can hold a value while the other is null.
        Add("WorkFinished", FieldType.Boolean, true);
        Add("WorkFinishDate", FieldType.DateTime, true);
        Add("WorkVisit", FieldType.Boolean, true);
        Add("WorkVisitDate", FieldType.DateTime, true);
        Add("WorkOrder", FieldType.Integer, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Boolean, true);
        Add("BusinessId", FieldType.Integer, true);

    }
}
