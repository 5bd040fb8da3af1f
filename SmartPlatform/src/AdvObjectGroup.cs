/*
 * Holds one object group's fields and converts them between a copied group, a DetailList row,
 * plain typed values and back out again. Reading a row uses TryParse, so bad text falls back to
 * defaults. GetDetailList writes every field as a string, while ToJson tags each field with a
 * FieldType and serializes a double-quoted JSON object. All three conversions share the same key
 * names, so a renamed key must change in each.
 */
using System;
public class AdvObjectGroup:AdvBase
{
    public int Id=0;
    public string Code="";
    public string Name = "";
    public string Title = "";
    public int ProgramId=0;
    public int ParentId=0;
    public DateTime UpdateDate; 
    public string Order = "";
    public int Status = 0;
    public bool Deleted;
    /// <summary>
    /// A null Base is accepted and leaves every field at its initializer value: 0, empty strings,
    /// false, and DateTime.MinValue for UpdateDate.
    /// </summary>
    public AdvObjectGroup(AdvObjectGroup Base)
    {
        if (Base != null)
        {
            Id = Base.Id;
            Code = Base.Code;
            Name = Base.Name;
            Title = Base.Title;
            UpdateDate = Base.UpdateDate;
            ParentId = Base.ParentId;
            Status = Base.Status;
            Order = Base.Order;
            ProgramId = Base.ProgramId;
            Deleted = Base.Deleted;
        }
    }
    /// <summary>
    /// Failed integer or boolean parses leave the field at zero or false rather than throwing.
    /// A missing or null GroupStatus leaves Status at 0.
    /// </summary>
    public AdvObjectGroup(DetailList DataObject)
    {
        // ObjectGroupId, GroupName, ParentId, ProgramId, GroupTitle, GroupOrder and Deleted are
        // read without an IsNull check, so if the indexer yields null for any of them, ToString
        // throws.
        int.TryParse(DataObject["ObjectGroupId"].ToString(), out Id);
        if (!DataObject.IsNull("UpdateDate"))
        {
            // A failed parse writes DateTime.MinValue, the same value left when UpdateDate is
            // null, so the two cases look alike afterwards.
            DateTime.TryParse(DataObject["UpdateDate"].ToString(), out UpdateDate);
        }
        if (!DataObject.IsNull("GroupCode"))
        {
            // Only a non-null GroupCode replaces the empty default, and it is read through Get
            // rather than the indexer.
            Code = DataObject.Get("GroupCode");
        }
        Name = DataObject["GroupName"].ToString();
        int.TryParse(DataObject["ParentId"].ToString(), out ParentId);
        int.TryParse(DataObject["ProgramId"].ToString(), out ProgramId);
        Title = DataObject["GroupTitle"].ToString();
        Order = DataObject["GroupOrder"].ToString();
        // bool.TryParse accepts only True or False in any letter case, so a stored "1" leaves
        // Deleted false.
        bool.TryParse(DataObject["Deleted"].ToString(), out Deleted);
        if (!DataObject.IsNull("GroupStatus"))
        {
            int.TryParse(DataObject["GroupStatus"].ToString(), out Status);
        }
    }
    /// <summary>
    /// Deleted has no parameter here and stays false.
    /// </summary>
    public AdvObjectGroup(int Id, string Name, int ProgramId, int ParentId, int Status, string Title, string Order, string Code,DateTime UpdateDate)
    {
        this.Id = Id;
        this.Name = Name;
        this.Title = Title;
        this.UpdateDate = UpdateDate;
        this.ParentId = ParentId;
        this.Status = Status;
        this.Order = Order;
        this.Code = Code;
        this.ProgramId = ProgramId;
    }
    /// <summary>
    /// An Id of 0 is written as an empty ObjectGroupId, so an unsaved group gives "" while Id 12
    /// gives "12". The group and its Code, Name, Title and Order must be non-null, since ToString
    /// is called on each.
    /// </summary>
    public static DetailList GetDetailList(AdvObjectGroup ObjectGroup)
    {
        DetailList LDetail = new DetailList();
        LDetail.Add("ObjectGroupId", ObjectGroup.Id == 0 ? "" : ObjectGroup.Id.ToString());
        LDetail.Add("ProgramId", ObjectGroup.ProgramId.ToString());
        LDetail.Add("GroupCode", ObjectGroup.Code.ToString());
        LDetail.Add("GroupName", ObjectGroup.Name.ToString());
        LDetail.Add("GroupStatus", ObjectGroup.Status.ToString());
        LDetail.Add("ParentId", ObjectGroup.ParentId.ToString());
        LDetail.Add("GroupTitle", ObjectGroup.Title.ToString());
        LDetail.Add("GroupOrder", ObjectGroup.Order.ToString());
        LDetail.Add("UpdateDate", ObjectGroup.UpdateDate.ToString());
        LDetail.Add("Deleted", ObjectGroup.Deleted.ToString());
        return LDetail;
    }
    /// <summary>
    /// Values keep their native types, with ObjectGroupId tagged AutoInc. The JSON string is
    /// produced before the using block disposes the list.
    /// </summary>
    internal string ToJson()
    {
        using (DetailList LDetail = new DetailList())
        {
            LDetail.Add("ObjectGroupId", this.Id, FieldType.AutoInc);
            LDetail.Add("ProgramId", this.ProgramId, FieldType.Integer);
            LDetail.Add("ParentId", this.ParentId, FieldType.Integer);
            LDetail.Add("GroupCode", this.Code, FieldType.nvarchar);
            LDetail.Add("GroupName", this.Name, FieldType.nvarchar);
            LDetail.Add("GroupTitle", this.Title, FieldType.nvarchar);
            LDetail.Add("GroupOrder", this.Order, FieldType.Integer);
            LDetail.Add("GroupStatus", this.Status, FieldType.Integer);
            LDetail.Add("UpdateDate", this.UpdateDate,FieldType.DateTime);
            LDetail.Add("Deleted", this.Deleted, FieldType.Boolean);
            return DetailCompiler.SaveToJson(LDetail, DetailType.Object, '"');
        }
    }
}
