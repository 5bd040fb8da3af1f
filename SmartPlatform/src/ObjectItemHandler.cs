using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// The rest of ObjectItemHandler (its database part stands in ObjectItemControl.cs): items of an
/// object as JSON, flattening, resetting ids and codes for a copy, and saving or pruning a whole
/// item tree.
/// </summary>
public partial class ObjectItemHandler
{
    /// <summary>
    /// Id column and owner column of each kind of item.
    /// </summary>
    private static void Fields(ObjectItemType ItemType, out string FieldId, out string FieldObject)
    {
        switch (ItemType)
        {
            case ObjectItemType.Option:
                FieldId = "ObjectOptionItemId";
                FieldObject = "ObjectOptionId";
                break;
            case ObjectItemType.Element:
                FieldId = "ObjectElementItemId";
                FieldObject = "ObjectElementId";
                break;
            default:
                FieldId = "ObjectDetailId";
                FieldObject = "ObjectId";
                break;
        }
    }

    public static Json ToJson(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItemType ItemType, string Prefix, out ActionMessage Message)
    {
        Fields(ItemType, out string FieldId, out string FieldObject);
        if (Item == null)
        {
            Message = new ActionMessage(ResultType.NotExist);
            return new Json();
        }
        Message = new ActionMessage(ResultType.Success);
        return ToJson(User, RunOption, Item, ItemType, Prefix, FieldId, FieldObject);
    }

    /// <summary>
    /// One object per item, named like the columns of its table: FieldId holds the item's id,
    /// FieldObject its owner's id, and each "Item..." property is written as Prefix + the rest of
    /// its name (ItemName under Prefix "Detail" gives DetailName); the title, footer and note are
    /// their text under Prefix + their name (DetailTitle), as the item reads them back. Child items
    /// go, the same way, into an "Items" array. Other properties marked JsonIgnore or LoadIgnore
    /// are left out.
    /// </summary>
    public static Json ToJson(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItemType ItemType, string Prefix, string FieldId, string FieldObject)
    {
        Json Result = new Json(DataType.Object);
        if (Item == null)
            return Result;

        Result.Add(FieldId, Item.Id, FieldType.Integer);
        if (Item is AdvObjectItem ObjectItem)
            Result.Add(FieldObject, ObjectItem.ObjectId, FieldType.Integer);
        Result.Add("ParentId", Item.ParentId, FieldType.Integer);

        foreach (PropertyInfo Property in Item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!Property.CanRead || Property.GetIndexParameters().Length > 0)
                continue;
            if (Property.Name == "Id" || Property.Name == "ParentId" || Property.Name == "ObjectId" || Property.Name == "Parent" || Property.Name == "Items" || Property.Name == "Data")
                continue;
            if (Property.PropertyType == typeof(AdvObjectPart))
            {
                JsonItem Part = new JsonItem(Prefix + Property.Name, null);
                Json.SetValue(Part, ((AdvObjectPart)Property.GetValue(Item))?.Value);
                Result.Add(Part);
                continue;
            }
            if (Property.GetCustomAttributes(true).Any(x => x.GetType().Name == "JsonIgnoreAttribute" || x.GetType().Name == "LoadIgnoreAttribute"))
                continue;
            if (typeof(ObjectItem).IsAssignableFrom(Property.PropertyType) || typeof(ObjectItems).IsAssignableFrom(Property.PropertyType))
                continue;

            string Name = Property.Name;
            if (!string.IsNullOrEmpty(Prefix) && Name.StartsWith("Item") && Name.Length > 4)
                Name = Prefix + Name.Substring(4);
            if (Result.ContainsKey(Name))
                continue;

            object Value;
            try
            {
                Value = Property.GetValue(Item);
            }
            catch (Exception)
            {
                continue;
            }
            JsonItem Field = new JsonItem(Name, null);
            Json.SetValue(Field, Value);
            Result.Add(Field);
        }

        ObjectItems Children = Item.GetItems();
        if (Children != null && Children.Count > 0)
        {
            JsonItem ChildItems = Result.Add("Items", string.Empty);
            ChildItems.Type = DataType.Array;
            ChildItems.Items = new JsonArray();
            foreach (ObjectItem Child in Children)
            {
                using (Json ChildJson = ToJson(User, RunOption, Child, ItemType, Prefix, FieldId, FieldObject))
                {
                    JsonItem Node = ChildItems.Items.Append(Child.Id.ToString(), string.Empty);
                    Node.Type = DataType.Object;
                    Node.Items = new JsonObject(ChildJson.Items);
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Every item of the tree in one list, each parent before its children.
    /// </summary>
    public static AdvObjectItems ToFlat(ObjectItems Items)
    {
        AdvObjectItems Result = new AdvObjectItems();
        Flat(Items, Result);
        return Result;
    }

    private static void Flat(ObjectItems Items, AdvObjectItems Result)
    {
        if (Items == null || Items.Count == 0)
            return;

        foreach (ObjectItem Item in Items)
        {
            if (Item == null)
                continue;
            Result.Add(Item);
            Flat(Item.GetItems(), Result);
        }
    }

    /// <summary>
    /// Makes the whole tree new: ids 0 and new codes, so saving it inserts copies.
    /// </summary>
    internal static void ResetCode(ObjectItems Items)
    {
        if (Items == null || Items.Count == 0)
            return;

        foreach (ObjectItem Item in Items)
        {
            if (Item == null)
                continue;
            Item.Id = 0;
            Item.ItemCode = Code.GetGuid();
            ResetCode(Item.GetItems());
        }
    }

    /// <summary>
    /// Points every item of the tree at the object ObjectId.
    /// </summary>
    internal static void ResetObject(ObjectItems Items, int ObjectId)
    {
        if (Items == null || Items.Count == 0)
            return;

        foreach (ObjectItem Item in Items)
        {
            if (Item is AdvObjectItem ObjectItem)
                ObjectItem.ObjectId = ObjectId;
            if (Item != null)
                ResetObject(Item.GetItems(), ObjectId);
        }
    }

    /// <summary>
    /// Saves an imported item tree under ObjectId: items whose code is already saved are updated
    /// unless the option says Insert, which saves new copies.
    /// </summary>
    public static bool Saves(AdvUser User, RunOption RunOption, AdvObjectItems Items, int ObjectId, int ParentId, ImportOption Option)
    {
        ResetObject(Items, ObjectId);
        return SaveObjectItems(User, RunOption, Items, ObjectId, ParentId, Option == null || Option.Replace != ReplaceType.Insert);
    }

    /// <summary>
    /// Deletes the saved items of ObjectId whose codes are not in the new tree Items.
    /// </summary>
    public static SqlResult DeleteExtraItems(AdvUser User, RunOption RunOption, AdvObjectItems Items, int ObjectId)
    {
        HashSet<string> KeepSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        using (AdvObjectItems Flat = ToFlat(Items))
        {
            foreach (ObjectItem Item in Flat)
                if (!string.IsNullOrEmpty(Item.ItemCode))
                    KeepSet.Add(Item.ItemCode);
        }

        List<string> OldCodes = new List<string>();
        using (AdvSql Sql = new AdvSql("ObjectDetails"))
        {
            Sql.Output = "DetailCode";
            Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data != null)
                    foreach (AdvDataRow Row in Data)
                        if (Row["DetailCode"] != null)
                            OldCodes.Add(Row["DetailCode"].ToString());
            }
        }

        foreach (string OldCode in OldCodes)
        {
            if (string.IsNullOrEmpty(OldCode) || KeepSet.Contains(OldCode))
                continue;
            using (AdvSql Sql = new AdvSql("ObjectDetails"))
            {
                Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                Sql.Append("DetailCode", OldCode, FieldType.nvarchar);
                User.Business(RunOption).Query().RunSQL(User, RunOption, Sql.SqlOption, Sql.CreateDelete());
            }
        }
        return new SqlResult(ResultType.Success, -1, string.Empty);
    }

    /// <summary>
    /// The saved row of one item (empty data when the id is not a number).
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, string ObjectDetailId)
    {
        if (!int.TryParse(ObjectDetailId, out int Id))
            return new AdvData(ResultType.NotValid, -1, string.Empty);

        using (AdvSql Sql = new AdvSql("ObjectDetails"))
        {
            Sql.Append("ObjectDetailId", Id, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }
    }

    /// <summary>
    /// Every saved item of an object, parents' ids first and then in their order.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (AdvSql Sql = new AdvSql("ObjectDetails"))
        {
            Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            Sql.OrderBy = "ParentId,DetailOrder,ObjectDetailId";
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption, string ObjectId)
    {
        if (!int.TryParse(ObjectId, out int Id))
            return new AdvData(ResultType.NotValid, -1, string.Empty);

        return Loads(User, RunOption, Id);
    }

    /// <summary>
    /// The saved item as an object item, or null when there is none.
    /// </summary>
    public static AdvObjectItem Open(AdvUser User, RunOption RunOption, string ObjectDetailId)
    {
        using (AdvData Data = Load(User, RunOption, ObjectDetailId))
        {
            if (Data == null || Data.Table == null || Data.Table.Row == null)
                return null;

            return new AdvObjectItem(User, RunOption, Data.Table.Row, "Detail");
        }
    }

    /// <summary>
    /// The saved items of an object as a tree of object items.
    /// </summary>
    public static AdvObjectItems LoadItems(AdvUser User, RunOption RunOption, int ObjectId)
    {
        AdvObjectItems Result = new AdvObjectItems();
        List<AdvObjectItem> All = new List<AdvObjectItem>();
        using (AdvData Data = Loads(User, RunOption, ObjectId))
        {
            if (Data != null && Data.Table != null)
                foreach (AdvDataRow Row in Data.Table)
                    All.Add(new AdvObjectItem(User, RunOption, Row, "Detail"));
        }

        Dictionary<int, AdvObjectItem> ById = new Dictionary<int, AdvObjectItem>();
        foreach (AdvObjectItem Item in All)
            ById[Item.Id] = Item;

        // Adding an item copies it with its children, so the deepest items are attached first.
        int Depth(AdvObjectItem Item)
        {
            int Level = 0;
            for (AdvObjectItem Current = Item; Current.ParentId != 0 && ById.TryGetValue(Current.ParentId, out AdvObjectItem Parent) && Level <= All.Count; Current = Parent)
                Level++;
            return Level;
        }
        foreach (AdvObjectItem Item in All.OrderByDescending(Depth))
        {
            if (Item.ParentId != 0 && Item.ParentId != Item.Id && ById.TryGetValue(Item.ParentId, out AdvObjectItem Parent))
            {
                if (Parent.Items == null)
                    Parent.Items = new AdvObjectItems();
                Parent.Items.Add(Item);
            }
        }
        foreach (AdvObjectItem Item in All)
            if (Item.ParentId == 0 || Item.ParentId == Item.Id || !ById.ContainsKey(Item.ParentId))
                Result.Add(Item);
        return Result;
    }

    public static int GetObjectId(AdvUser User, RunOption RunOption, int ObjectDetailId)
    {
        using (AdvSql Sql = new AdvSql("ObjectDetails"))
        {
            Sql.Output = "ObjectId";
            Sql.Append("ObjectDetailId", ObjectDetailId, FieldType.Integer, "=");
            SqlResult Result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectId");
            if (Result.ResultType == ResultType.Success && int.TryParse(Result.ToString(), out int ObjectId))
                return ObjectId;
            return 0;
        }
    }

    /// <summary>
    /// The action (for a data item, its table) of a saved item; empty when there is none.
    /// </summary>
    public static string GetAction(AdvUser User, RunOption RunOption, string ObjectDetailId)
    {
        if (!int.TryParse(ObjectDetailId, out int Id))
            return string.Empty;

        using (AdvSql Sql = new AdvSql("ObjectDetails"))
        {
            Sql.Output = "DetailAction";
            Sql.Append("ObjectDetailId", Id, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            SqlResult Result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "DetailAction");
            return Result.ResultType == ResultType.Success ? Result.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// Id of the item after this one among its siblings (by order), or empty for the last.
    /// </summary>
    public static string NextId(AdvUser User, RunOption RunOption, string ObjectDetailId)
    {
        using (AdvData Data = Load(User, RunOption, ObjectDetailId))
        {
            if (Data == null || Data.Table == null || Data.Table.Row == null)
                return string.Empty;

            AdvDataRow Row = Data.Table.Row;
            int.TryParse(Row["ObjectId"]?.ToString(), out int ObjectId);
            int.TryParse(Row["ParentId"]?.ToString(), out int ParentId);
            int.TryParse(Row["DetailOrder"]?.ToString(), out int Order);
            using (AdvSql Sql = new AdvSql("ObjectDetails"))
            {
                Sql.Output = "top 1 ObjectDetailId";
                Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                Sql.Append("ParentId", ParentId, FieldType.Integer, "=");
                Sql.Append("DetailOrder", Order, FieldType.Integer, ">");
                Sql.Append("Deleted", false, FieldType.Boolean);
                Sql.OrderBy = "DetailOrder,ObjectDetailId";
                SqlResult Result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectDetailId");
                return Result.ResultType == ResultType.Success ? Result.ToString() : string.Empty;
            }
        }
    }

    public static SqlResult DeleteObjectDetail(AdvUser User, RunOption RunOption, int ObjectDetailId)
    {
        using (DetailList BaseDetail = new DetailList())
        {
            BaseDetail.Add("ObjectDetailId", ObjectDetailId.ToString());
            return DeleteObjectDetail(User, RunOption, BaseDetail);
        }
    }
}
