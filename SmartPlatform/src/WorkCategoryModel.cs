/*
 * Describes the WorkCategories table: an identity key, a name and a title of up to 50 characters
 * each, an ordering integer and a Deleted flag, all nullable except the key.
 */
using System;
using System.Data.SqlClient;

public class WorkCategoryModel : DataModel
{
    public WorkCategoryModel()
    {
        ModelName = "WorkCategories";
        DataModelItem T = Add("WorkCategoryId", FieldType.Integer, false); T.ItemIdentity = (int)IdentityType.TableId;
        Add("CategoryName", FieldType.nvarchar, 50, true);
        Add("CategoryTitle", FieldType.nvarchar, 50, true);
        Add("CategoryOrder", FieldType.Integer, true);
        Add("Deleted", FieldType.Boolean, true);
    }
}
