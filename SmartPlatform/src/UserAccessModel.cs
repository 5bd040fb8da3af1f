/*
 * Defines dbo.UserAccesses, which holds one row of view, insert, edit, delete and print flags for
 * each user, program and object. UserAccessId is marked as the table's identity, and AccessCode
 * gives each row a uniqueidentifier.
 */
using System;

class UserAccessModel : PlatformModel
{
    public UserAccessModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserAccesses";

        Add("UserAccessId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("AccessCode", FieldType.UniqueIdentifier, true);
        Add("UserId", FieldType.Integer, true);
        Add("ProgramId", FieldType.Integer, true);
        Add("ObjectId", FieldType.Integer, false);
        Add("CanView", FieldType.Bool, true);
        Add("CanInsert", FieldType.Bool, true);
        Add("CanEdit", FieldType.Bool, true);
        Add("CanDelete", FieldType.Bool, true);
        Add("CanPrint", FieldType.Bool, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
