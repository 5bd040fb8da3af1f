/*
 * Persists the item tree of an object as rows of ObjectDetails and reads it back page by page.
 * Each row points to its parent through ParentId, and a ParentId of 0 marks the top level.
 * SaveObjectItems walks an item tree depth first. It resolves or resets each item's id and code,
 * then calls SaveObjectItem, which validates, writes history, stores the row and also saves the
 * items of the title and footer. A child can only be linked after its parent has been stored and
 * given an id. Loads returns one page of rows, filtered by parent and position, or found by a text
 * search. DeleteObjectDetail refuses to delete a row that still has live children.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

public partial class ObjectItemHandler {
    /// <summary>
    /// Looks up a live item by code, scoped to one object and one parent. The same code under
    /// another parent is therefore not found. Returns 0 when there is no match or the query fails,
    /// with Message telling the two apart.
    /// </summary>
    public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, int ParentId, string DetailCode, out ActionMessage Message) {
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(DetailCode))
        {
            using(AdvSql Sql = new AdvSql("ObjectDetails")) {
                Sql.Output = "ObjectDetailId";
                Sql.Append("ObjectId",ObjectId,FieldType.Integer,"=");
                Sql.Append("ParentId", ParentId, FieldType.Integer, "=");
                Sql.Append("DetailCode", DetailCode, FieldType.nvarchar);
                Sql.Append("Deleted",false,FieldType.Boolean);
                SqlResult SResult = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,Sql.SqlOption,Sql.Create(),"ObjectDetailId");
                if (SResult.ResultType == ResultType.Success) {
                    Message = new ActionMessage(ResultType.Success);
                    int Id = 0;
                    if (int.TryParse(SResult.ToString(),out Id)) {
                        return Id;
                    }
                    return 0;
                } else {
                    Message = new ActionMessage(SResult.ResultType, SResult.Message, SResult.ResultMessage);
                    return 0;
                }
            }
        } else {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "");
            return 0;
        }
    }

    /// <summary>
    /// Same lookup without the object and parent scope, returning the first live row that has this
    /// code anywhere in ObjectDetails.
    /// </summary>
    public static int GetByCode(AdvUser User, RunOption RunOption, string DetailCode, out ActionMessage Message) {
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(DetailCode))
        {
            using(AdvSql Sql = new AdvSql("ObjectDetails")) {
                Sql.Output = "ObjectDetailId";
                Sql.Append("DetailCode", DetailCode, FieldType.nvarchar);
                Sql.Append("Deleted",false,FieldType.Boolean);
                SqlResult SResult = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,Sql.SqlOption,Sql.Create(),"ObjectDetailId");
                if (SResult.ResultType == ResultType.Success) {
                    Message = new ActionMessage(ResultType.Success);
                    int Id = 0;
                    if (int.TryParse(SResult.ToString(),out Id)) {
                        return Id;
                    }
                    return 0;
                } else {
                    Message = new ActionMessage(SResult.ResultType, SResult.Message, SResult.ResultMessage);
                    return 0;
                }
            }
        } else {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "");
            return 0;
        }
    }

	/// <summary>
	/// Prefix is joined to field names to form column names. With Prefix "Detail", as
	/// SaveObjectItems passes, ItemName goes to "DetailName" and ItemCode goes to "DetailCode". The
	/// Table, FieldId and FieldObject parameters feed the code check and the duplicate name query.
	/// The final write always targets ObjectDetails.
	/// </summary>
	public static SqlResult SaveObjectItem(AdvUser User, RunOption RunOption, AdvObjectItem Item, string Prefix, string Table = "ObjectDetails", string FieldId = "ObjectDetailId", string FieldObject = "ObjectId")
	{
        SqlResult SResult = new SqlResult();
        if (string.IsNullOrEmpty(Item.ItemName)) {
            SResult.ResultType = ResultType.NotValid;
            SResult.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
            return SResult;
        }
        if (!Code.CheckName(Item.ItemName))
        {
            SResult.ResultType = ResultType.Error;
            SResult.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return SResult;
        }
        // The duplicate name condition compares lowercased names. It excludes the item's own row
        // when Id is non-zero, so saving an unchanged item does not collide with itself.
        StringBuilder Sb = new StringBuilder("and(lower(DetailName)=" + Code.Quote(Item.ItemName.ToLower()) + ")");
        if (Item.Id != 0) {
            Sb.Append("and(ObjectDetailId<>" + Item.Id.ToString() + ")");
        }
        using (SqlOption Opt = new SqlOption())
        {
            // The code is generated before the code check, so a new item is always checked and
            // stored under the same GUID.
            if (string.IsNullOrEmpty(Item.ItemCode)) Item.ItemCode = Code.GetGuid(0,"");
            using (GuidCode CodeCheck = new GuidCode(Table, Item.ItemCode))
            {
                ActionMessage Message;
                if (!CodeCheck.CheckExist(User, RunOption, "ObjectDetailId", Item.Id, Prefix+"Code", out Message)) {
                    SResult.ResultType = Message.ResultType;
                    SResult.ResultMessage = User.Message(Message.Message);
                    return SResult;
                }
            }
            // Name uniqueness is scoped to live rows with the same object and the same ParentId.
            // Two siblings cannot share "Title", but a child may reuse its parent's name.
            string Chk = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,Opt,"Select "+FieldId+" from  "+Table+
                    " where (Deleted=0)and("+FieldObject+"=" + Item.ObjectId.ToString() + ")and(ParentId=" + Item.ParentId.ToString() + ")" + Sb,FieldId).Result.ToString();
            if (!string.IsNullOrEmpty(Chk)) {
            SResult.ResultType = ResultType.Exist;
            SResult.ResultMessage = User.Message(Messages.ErrorExistData);
                return SResult;
            }
            // Only existing items get a history entry. It holds the item's JSON from ToJson,
            // recorded before the row is overwritten.
            if (Item.Id != 0)
            {
                ActionMessage Message;
                string Data = ToJson(User, RunOption, Item, ObjectItemType.Object, Prefix, out Message);
                AdvObjectControl.SaveObjectHistory(User, RunOption,Item.ObjectId, ObjectHistoryType.Item, Item.Id,Item.ItemName, Data);
            }
            
			// Every column is added on each save, so an update overwrites the whole row, apart
			// from the optional ones skipped below when their source is null.
			using (JsonList DetailInf = new JsonObject())
			{
				DetailInf.Add("ObjectId", Item.ObjectId, FieldType.Integer);
				DetailInf.Add("ParentId", Item.ParentId, FieldType.Integer);
				DetailInf.Add(Prefix + "Code", Item.ItemCode, FieldType.nvarchar);
				DetailInf.Add(Prefix + "Loading", (int)Item.ItemLoading, FieldType.Integer);
                DetailInf.Add(Prefix + "Location", (int)Item.ItemLocation, FieldType.Integer);
                DetailInf.Add(Prefix + "Name", Item.ItemName.Trim(), FieldType.nvarchar);
                DetailInf.Add(Prefix + "Type", Item.ElementId, FieldType.Integer);

				if (Item.Title != null) DetailInf.Add(Prefix + "Title", Item.Title.Value, FieldType.nvarchar);
				if (Item.Footer != null) DetailInf.Add(Prefix + "footer", Item.Footer.Value, FieldType.nvarchar);
				DetailInf.Add("FieldName", Item.FieldName.Trim(), FieldType.nvarchar);
				DetailInf.Add("FieldType", Item.FieldType.ToString(), FieldType.nvarchar);
				DetailInf.Add(Prefix + "IsRequired", Item.ItemIsRequired, FieldType.Boolean);
				DetailInf.Add(Prefix + "Alignment", (int)Item.ItemAlignment, FieldType.Integer);
				DetailInf.Add(Prefix + "MinLength", Item.ItemMinLength, FieldType.Integer);
				DetailInf.Add(Prefix + "MaxLength", Item.ItemMaxLength, FieldType.Integer);
				DetailInf.Add(Prefix + "MinValue", Item.ItemMinValue, FieldType.nvarchar);
				DetailInf.Add(Prefix + "MaxValue", Item.ItemMaxValue, FieldType.nvarchar);
				DetailInf.Add(Prefix + "Width", Item.ItemWidth, FieldType.Decimal);
				DetailInf.Add(Prefix + "Height", Item.ItemHeight, FieldType.Decimal);
				DetailInf.Add(Prefix + "Confirm", (int)Item.ItemConfirm, FieldType.Integer);
                DetailInf.Add(Prefix + "Matter", Item.ItemMatter, FieldType.Integer);
                DetailInf.Add(Prefix + "Format", Item.ItemFormat, FieldType.nvarchar);
				DetailInf.Add(Prefix + "Rule", Item.ItemRule, FieldType.Integer);
				DetailInf.Add(Prefix + "Default", Item.ItemDefault, FieldType.nvarchar);
				DetailInf.Add(Prefix + "IsHidden", Item.ItemIsHidden, FieldType.Boolean);
				DetailInf.Add(Prefix + "IsReadOnly", Item.ItemIsReadOnly, FieldType.Boolean);
				DetailInf.Add(Prefix + "IsCompiled", Item.ItemIsCompiled, FieldType.Boolean);

                if (Item.Value != null) DetailInf.Add(Prefix + "Value", Item.Value.ToString(), FieldType.nvarchar);
                if (Item.Action != null) DetailInf.Add(Prefix + "Action", Item.Action.ToString(), FieldType.nvarchar);
                // Hint and Properties are stored as JSON, or as an empty string when absent, so an
                // update clears a previously stored value.
                if (Item.Hint != null) DetailInf.Add(Prefix + "Hint", DictionaryCompiler.SaveToJson(Item.Hint, '\"'), FieldType.nvarchar);
                else DetailInf.Add(Prefix + "Hint", "", FieldType.nvarchar);
				if (Item.Note != null) DetailInf.Add(Prefix + "Note", Item.Note.Value, FieldType.nvarchar);

				DetailInf.Add(Prefix + "Order", Item.ItemOrder, FieldType.Integer);
				DetailInf.Add(Prefix + "TabIndex", Item.ItemTabIndex, FieldType.Integer);

				// Attributes are flattened into one "name:=value;" string. Two attributes A=1 and
				// B=x become "A:=1;B:=x;". No attributes store an empty string.
				if (Item.Attributes != null)
				{
					StringBuilder Sd = new StringBuilder();
					foreach (JsonItem Attribute in Item.Attributes)
					{
						Sd.Append(Attribute.Name + ":=" + Attribute.ToString() + ";");
					}
					DetailInf.Add(Prefix + "Option", Sd.ToString(), FieldType.nvarchar);
				}
				else DetailInf.Add(Prefix + "Option", "", FieldType.nvarchar);

                DetailInf.Add(Prefix + "Mode", (int)Item.ItemMode, FieldType.Integer);
				if (Item.Ultra != null) DetailInf.Add(Prefix + "Ultra", Item.Ultra.ToString(), FieldType.nvarchar);
				// The OnDraw event is stored in the column ending in "OnShow". Events that are not
				// set are not written at all.
				if (Item.CheckEvent(ObjectEvent.OnDraw)) DetailInf.Add(Prefix + "OnShow", Item.GetEvent(ObjectEvent.OnDraw).ToString(), FieldType.nvarchar);
                if (Item.CheckEvent(ObjectEvent.OnChange)) DetailInf.Add(Prefix + "OnChange", Item.GetEvent(ObjectEvent.OnChange).ToString(), FieldType.nvarchar);
				DetailInf.Add(Prefix + "PlaceHolder", Item.ItemPlaceHolder, FieldType.nvarchar);
				if (Item.Class != null) DetailInf.Add(Prefix + "Class", Item.Class.ToString(), FieldType.nvarchar);
				if (Item.Style != null) DetailInf.Add(Prefix + "Style", Item.Style.ToString(), FieldType.nvarchar);
				DetailInf.Add(Prefix + "Validate", Item.ItemValidate, FieldType.nvarchar);
				DetailInf.Add(Prefix + "Show", Item.ItemShow, FieldType.nvarchar);
				DetailInf.Add(Prefix + "ReadOnly", Item.ItemReadOnly, FieldType.nvarchar);
                DetailInf.Add(Prefix + "Visible", Item.ItemVisible, FieldType.nvarchar);
                DetailInf.Add(Prefix + "Exist", Item.ItemExist, FieldType.nvarchar);

				if (Item.Image != null) DetailInf.Add(Prefix + "Image", Item.Image.ToString(), FieldType.nvarchar);
				if (Item.Properties != null) DetailInf.Add(Prefix + "Properties", DictionaryCompiler.SaveToJson(Item.Properties, '\"'), FieldType.nvarchar);
                else DetailInf.Add(Prefix + "Properties", "", FieldType.nvarchar);
				DetailInf.Add("Deleted", false, FieldType.Boolean);
                // A non-zero Id updates the row keyed on ObjectDetailId. Otherwise the row is
                // inserted and its new id is copied back into Item.Id.
                if (Item.Id != 0)
				{
					DetailInf.Add("ObjectDetailId", Item.Id.ToString(), FieldType.AutoInc);
                    SResult = User.Business(RunOption).Query().ProUpdate(User,RunOption,Opt, "ObjectDetails", DetailInf, "ObjectDetailId");
				}
				else
				{
					SResult = User.Business(RunOption).Query().ProInsert(User,RunOption,Opt, "ObjectDetails", DetailInf, "ObjectDetailId");
					if (SResult.ResultType == ResultType.Success) Item.Id = Convert.ToInt32(SResult.ResultId);
                }
                // Title and footer items are saved only after the write above, so they can take
                // this item's Id as their ParentId. Their location is forced to Header or Footer.
                // Their own results are discarded, and the returned result is this item's.
                if (Item.Title != null && Item.Title.Items != null) {
                    foreach (AdvObjectItem T in Item.Title.Items) {
                        T.ParentId = Item.Id;
                        T.ItemLocation = DrawPosition.Header;
                        SaveObjectItem(User, RunOption, T, Prefix, Table, FieldId, FieldObject);
                    }
                }
                if (Item.Footer != null && Item.Footer.Items != null) {
                    foreach (AdvObjectItem T in Item.Footer.Items) {
                        T.ParentId = Item.Id;
                        T.ItemLocation = DrawPosition.Footer;
                        SaveObjectItem(User, RunOption, T, Prefix, Table, FieldId, FieldObject);
                    }
                }
			}
		}
		return SResult;
	}

	/// <summary>
	/// Deletes one item by the ObjectDetailId in BaseDetail. A missing id gives NotExist, and an
	/// item with live children gives ExistChild. In both cases nothing is deleted.
	/// </summary>
	public static SqlResult DeleteObjectDetail(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
        SqlResult SResult = new SqlResult();
        using (SqlOption Opt = new SqlOption()) {
            if (!BaseDetail.IsNullOrEmpty("ObjectDetailId")) {
                // Counts the live rows whose ParentId is this id. Any count other than "0" blocks
                // the delete, so a tree must be removed from the leaves up.
                string ChkChild = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,Opt, "Select Count(1)as ACount from ObjectDetails" +
                        " where (ParentId=" + Code.Quote(BaseDetail["ObjectDetailId"].ToString()) + ")and(Deleted=0)", "ACount").Result.ToString();
                if (ChkChild!="0") {
                    SResult.ResultType = ResultType.ExistChild;
                    return SResult;
                }
                using (JsonList DetailInf = new JsonObject()) {
                    DetailInf.Add("ObjectDetailId", BaseDetail["ObjectDetailId"].ToString(), FieldType.AutoInc);
                    SResult = User.Business(RunOption).Query().ProDelete(User,RunOption,Opt, "ObjectDetails", DetailInf, "ObjectDetailId");
                }
            }
            else SResult.ResultType = ResultType.NotExist;
		}
		return SResult;
	}

    /// <summary>
    /// Saves a list of items and their nested items, depth first. A null or empty list returns
    /// true. The result is false when any item at any depth failed.
    /// </summary>
    public static bool SaveObjectItems(AdvUser User, RunOption RunOption,AdvObjectItems Items, int ObjectId, int ParentId, bool Replace) {
        bool Saved = true;
        if (Items != null && Items.Count>0) {
            foreach (AdvObjectItem Item in Items) {
                SqlResult SResult;
                if (Replace) {
                    ActionMessage Message;
                    // With Replace, an item is matched to the existing row by code under the same
                    // object and parent, so re-importing a tree updates it in place. Unmatched
                    // items get id 0 and are inserted.
                    Item.Id = GetByCode(User, RunOption, ObjectId, ParentId, Item.ItemCode, out Message);
                } else {
                    // Without Replace, every item is inserted as a new row with a new GUID code.
                    Item.Id = 0;
                    Item.ItemCode = Code.GetGuid(0, "");
                }
                Item.ObjectId = ObjectId;
                Item.ParentId = ParentId;
                SResult = SaveObjectItem(User, RunOption, Item,"Detail");
                // On failure, the item's children are skipped, because the item has no usable id
                // to serve as their parent. The loop still carries on with the remaining siblings.
                if (SResult.ResultType != ResultType.Success) { Saved = false; continue; }
                // Children are saved with the parent's freshly assigned Id as their ParentId,
                // passing Replace down the whole tree.
                if (Item.Items!=null && Item.Items.Count>0 && !SaveObjectItems(User, RunOption, Item.Items, ObjectId, Item.Id, Replace)) Saved = false;
            }
        }
        return Saved;
	}

	/// <summary>
	/// Returns one page of live items of an object. The page number, sort order and search text
	/// come from BaseDetail, and the page size is Application.MaxRowCount. The query runs through
	/// Application.Query, not the user's business query.
	/// </summary>
	public static AdvData Loads(AdvUser User,RunOption RunOption,int ObjectId,int ParentId,DrawPosition Position,JsonList BaseDetail)
	{
		int nPage = 1;
		if (BaseDetail["Page"] != null)
		{
			// A missing Page keeps page 1. A non-numeric Page sets nPage to 0, since TryParse
			// writes 0 when it fails.
			int.TryParse(BaseDetail["Page"].ToString(), out nPage);
		}
		string scOrder = (BaseDetail["OrderBy"] == null) ? "DetailOrder" : BaseDetail["OrderBy"].ToString();
		// OrderBy is accepted only if it is made of word characters, whitespace, commas and dots.
		// "DetailName desc" passes, while anything with parentheses or quotes falls back to
		// DetailOrder.
		if (!Regex.IsMatch(scOrder, @"^[\w\s,\.]+$")) scOrder = "DetailOrder";
		string scParent = "";
		string scPosition = "";
        // The position filter applies only below the top level. Content selects locations 0, 3, 4,
        // 5, 6 or null, and any other position selects exactly its own location number.
        if (ParentId != 0)
        {
            scPosition = "and(DetailLocation in (0,3,4,5,6) or DetailLocation is null)";
            if (Position != DrawPosition.Content) {
                scPosition = "and(DetailLocation=" + ((int)Position).ToString() + ")";
            }
        }
        
		string scText = "";
		// Single quotes in the search text are doubled before being placed in the LIKE patterns,
		// so "O'Neil" becomes "O''Neil".
		string scWhere = (BaseDetail["Text"] == null) ? "" : BaseDetail["Text"].ToString();
		if (!string.IsNullOrEmpty(scWhere))
		{
			scWhere = scWhere.Replace("'", "''");
			scText = "and((DetailName like '%" + scWhere + "%')or(DetailTitle like '%" + scWhere + "%')or(FieldName Like '%" + scWhere + "%')or(DetailAction Like '%" + scWhere + "%')or(DetailValue Like '%" + scWhere + "%'))";
		}
        else
        {
            // The parent filter is used only when there is no search text. A search therefore
            // matches name, title, field, action and value across every level of the object, not
            // just one parent.
            scParent = "and(ParentId=" + ParentId.ToString() + ")";
            if (ParentId == 0)
            {
                scParent = "and(ParentId=0 or ParentId is null)";
            }
        }
		using (SqlOption Opt = new SqlOption())
		{
			// Each row also carries DetailCount from dbo.GetDetailCount, evaluated per row of the
			// page.
			using (SqlPaging Paging = new SqlPaging(nPage, Application.MaxRowCount))
			{
				return Application.Query.ExecSQL(User,RunOption,Opt, Paging, "Select *,dbo.GetDetailCount(ObjectDetailId) as DetailCount from ObjectDetails" +
						" where (ObjectId=" + ObjectId.ToString() + ")" + scParent + scPosition + scText + "and(Deleted=0)" +
						" Order By " + scOrder);
			}
		}
	}
    /// <summary>
    /// Removes all item rows of one object with the AdvSql delete statement, regardless of their
    /// parent.
    /// </summary>
    internal static SqlResult DeleteObjectItems(AdvUser User, RunOption RunOption, int ObjectId) {
        using (AdvSql Sql = new AdvSql("ObjectDetails"))
        {
            Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
            return User.Business(RunOption).Query().RunSQL(User,RunOption,Sql.SqlOption, Sql.CreateDelete());
        }
    }
    /// <summary>
    /// Returns the code of a live item by id. Both a failed query and a missing row give an empty
    /// string, through SqlResult.ToString on the scalar result.
    /// </summary>
    internal static string GetCode(AdvUser User, RunOption RunOption, int ObjectDetailId) {
        using (AdvSql Sql = new AdvSql("ObjectDetails"))
        {
            Sql.Output = "DetailCode";
            Sql.Append("ObjectDetailId", ObjectDetailId, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            SqlResult SResult = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "DetailCode");
            if (SResult.ResultType == ResultType.Success) return SResult.ToString();
            else return string.Empty;
        }
    }
}
