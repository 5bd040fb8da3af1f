/*
 * Reads and writes object elements in the ObjectElements table and their items in
 * ObjectElementItems, and always filters out rows whose Deleted flag is set. Open and Opens build
 * AdvObjectElement objects from element rows and, when asked, fill Items through
 * ObjectElementItemHandler.LoadItems. LoadItems reads every live item of an element, attaches each
 * item's events from ObjectElementEventHandler.Loads, and then arranges the list with ToTree. The
 * two save methods follow the same pattern: check the name, look for a case-insensitive clash in
 * the right scope, build a JsonArray of columns, then ProUpdate when an id is set or ProInsert
 * otherwise, writing the new id back to the object. Deleting an element also marks its items
 * deleted, while deleting an item is refused if it still has child items.
 */
using System;
using System.Data;
using System.Reflection;
using System.IO;
using System.Text;
namespace SmartPlatform
{
    /// <summary>
    /// Object Element Handler
    /// </summary>
    public static class ObjectElementHandler
    {
        /// <summary>
        /// Load Object Element
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectElementId)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // Same query as Open, but returns the raw AdvData so the caller reads the row
                // itself.
                return Application.Query.ExecSQL(User, RunOption, O, "Select top 1 * from ObjectElements where (ObjectElementId=" + ObjectElementId.ToString() + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Open Element
        /// </summary>
        public static AdvObjectElement Open(AdvUser User, RunOption RunOption, int ObjectElementId, bool LoadItems)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                using (AdvData D = Application.Query.ExecSQL(User, RunOption, O, "Select top 1 * from ObjectElements where (ObjectElementId=" + ObjectElementId.ToString() + ")and(Deleted=0)"))
                {
                    // The element is built from the first row; the items query only runs when
                    // LoadItems is true, because it costs one query for the items plus one events
                    // query per item.
                    AdvObjectElement E = new AdvObjectElement(D.ToDetailByRead());
                    if (LoadItems)
                    {
                        E.Items = ObjectElementItemHandler.LoadItems(User, RunOption, ObjectElementId);
                    }
                    return E;
                }
            }
        }
        /// <summary>
        /// Opens all tables and items in module
        /// </summary>
        public static ObjectElements Opens(AdvUser User, RunOption RunOption, int ProgramId, bool LoadItems)
        {
            using (SqlOption S = new SqlOption(SqlSource.Platform))
            {
                // Returns every live element of the program, with no ordering and no paging.
                using (AdvData D = Application.Query.ExecSQL(User, RunOption, S, "Select * from ObjectElements where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)"))
                {
                    ObjectElements Tables = new();
                    while (D.Read())
                    {
                        // Each row becomes an element; with LoadItems on, each element issues its
                        // own item and event queries while D is still being read.
                        AdvObjectElement Table = new(D.RowToDetail());
                        if (LoadItems)
                        {
                            Table.Items = ObjectElementItemHandler.LoadItems(User, RunOption, Table.ObjectElementId);
                        }
                        Tables.Add(Table);
                    }
                    return Tables;
                }
            }
        }
        /// <summary>
        /// Load Object Element Structure
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId, int PageIndex)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // The page size is Application.MaxRowCount, and PageIndex picks which page of the
                // name-ordered list is returned.
                using (SqlPaging P = new SqlPaging(PageIndex, Application.MaxRowCount))
                {
                    using (AdvSql S = new AdvSql(SqlSource.Platform, "ObjectElements"))
                    {
                        S.Append("ProgramId", ProgramId, FieldType.Integer);
                        S.Append("Deleted", false, FieldType.Boolean);
                        S.OrderBy = "ElementName";
                        // Unlike the other queries here, this one uses the SqlOption built by
                        // AdvSql and not a separate new SqlOption.
                        return Application.Query.ExecSQL(User, RunOption, S.SqlOption, P, S.Create());
                    }
                }
            }
        }
        /// <summary>
        /// Element List
        /// </summary>
        /// <param name="User">Advance User</param>
        /// <param name="RunOption">RunTime Options</param>
        /// <param name="ProgramId">Module Id</param>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
        {
            AdvData D;
            // Runs the query only when Application.ReadyQuery succeeds for this user and option.
            if (Application.ReadyQuery(User, RunOption))
            {
                using (AdvSql S = new AdvSql(SqlSource.Platform, "ObjectElements"))
                {
                    S.Append("ProgramId", ProgramId, FieldType.Integer);
                    S.Append("Deleted", false, FieldType.Boolean);
                    S.OrderBy = "ElementName";
                    D = Application.Query.ExecSQL(User, RunOption, S.SqlOption, S.Create());
                }
            }
            else
            {
                // Returns an error result instead of null, so callers always get an AdvData to
                // inspect.
                return new AdvData(ResultType.ErrorFieldValue, -1, "Cannot open Database");
            }
            return D;
        }
        /// <summary>
        /// Load Component class by Id
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="ElementCode">Component Id</param>
        /// <returns>Advance Component</returns>
        public static AdvObjectElement CheckByCode(AdvUser User, RunOption RunOption, string ElementCode)
        {
            using (AdvSql S = new AdvSql(SqlSource.Platform, "ObjectElements"))
            {
                // Matches the code exactly as given, with no change of case, and only among live
                // rows.
                S.Append("ElementCode", ElementCode, FieldType.String);
                S.Append("Deleted", false, FieldType.Boolean);
                using (AdvData D = Application.Query.ExecSQL(User, RunOption, S.SqlOption, S.Create()))
                {
                    // Only the first matching row is used; null means no live element has this
                    // code.
                    if (D.Read())
                    {
                        return new AdvObjectElement(D.RowToDetail());
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Save Component Header
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">RunTime Option</param>
        /// <param name="Item">Component Structure</param>
        public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectElement Item)
        {
            SqlResult R = new SqlResult();
            #region Input checking
            if (string.IsNullOrEmpty(Item.ElementName))
            {
                // An empty name fails before any database work.
                return new SqlResult(ResultType.ErrorEmptyField, User.Message(Messages.ErrorNameIsEmpty));
            }
            if (!Code.CheckName(Item.ElementName))
            {
                R.ResultType = ResultType.ErrorFieldValue;
                R.Note = User.Message(Messages.ErrorNameIsNotValid);
                return R;
            }
            // The name is lowered on both sides, so "Grid" and "grid" clash; for an existing
            // element its own id is excluded so re-saving does not flag itself.
            StringBuilder Where = new("and(lower(ElementName)=" + Code.Quote(Item.ElementName.ToLower()) + ")");
            if (Item.ObjectElementId != 0)
            {
                Where.Append("and(ObjectElementId<>" + Item.ObjectElementId.ToString() + ")");
            }
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // The clash scope is one ProgramId: different programs may reuse an element name.
                if (!String.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, O, "Select ObjectElementId from ObjectElements where (Deleted=0)and(ProgramId=" + Item.ProgramId.ToString() + ")" + Where.ToString(), "ObjectElementId").Result.ToString()))
                {
                    R.ResultType = ResultType.DuplicateValue;
                    R.Note = User.Message(Messages.ErrorExistData);
                    return R;
                }
            }
            #endregion
            #region Sql Section
            using (JsonList J = new JsonArray())
            {
                J.Add("ProgramId", Item.ProgramId, FieldType.Integer);
                J.Add("ElementName", Item.ElementName);
                if (String.IsNullOrEmpty(Item.ElementCode))
                {
                    // A missing ElementCode gets a fresh GUID, which is also written back to Item
                    // so the caller keeps it.
                    Item.ElementCode = Code.GetGuid();
                }
                J.Add("ElementCode", Item.ElementCode);
                J.Add("ElementCategory", Item.ElementCategory, FieldType.Integer);
                J.Add("ElementIcon", Item.ElementIcon, FieldType.String);
                J.Add("ElementOnDraw", Item.ElementOnDraw, FieldType.String);
                J.Add("ElementClass", Item.ElementClass, FieldType.String);
                J.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption O = new SqlOption(SqlSource.Platform))
                {
                    // Both 0 and -1 are treated as "not yet stored" and lead to an insert; any
                    // other id updates that row.
                    if (Item.ObjectElementId != 0 && Item.ObjectElementId != -1)
                    {
                        J.Add("ObjectElementId", Item.ObjectElementId.ToString(), FieldType.Numeric);
                        R = Application.Query.ProUpdate(User, RunOption, O, "ObjectElements", J, "ObjectElementId");
                    }
                    else
                    {
                        R = Application.Query.ProInsert(User, RunOption, O, "ObjectElements", J, "ObjectElementId");
                        if (R.ResultType == ResultType.Successful)
                        {
                            // The new id is copied back only on success, so a failed insert leaves
                            // ObjectElementId at 0 or -1.
                            Item.ObjectElementId = (int)R.ResultId;
                        }
                    }
                }
            }
            #endregion
            return R;
        }
        /// <summary>
        /// Delete Component
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">RunTime Option</param>
        /// <param name="ObjectElementId">Component Id</param>
        /// <returns>SqlResult</returns>
        public static SqlResult DeleteComponent(AdvUser User, RunOption RunOption, int ObjectElementId)
        {
            SqlResult R = new SqlResult();
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                using (JsonList J = new JsonArray())
                {
                    J.Add("ObjectElementId", ObjectElementId, FieldType.Numeric);
                    R = Application.Query.ProDelete(User, RunOption, O, "ObjectElements", J, "ObjectElementId");
                    // Items are soft-deleted only when ProDelete reports a positive ResultId; a
                    // result of 0 or less leaves the items untouched.
                    if (R.ResultId > 0)
                    {
                        // Sets Deleted=1 on every live item of the element in one statement.
                        Application.Query.RunSQL(User, RunOption, O, "Update ObjectElementItems set Deleted=1 where (ObjectElementId=" + ObjectElementId.ToString() + ")And(Deleted=0)");
                    }
                }
            }
            return R;
        }
        /// <summary>
        /// Delete Component Item
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">RunTime Option</param>
        /// <param name="ObjectElementItemId">Component Item Id</param>
        /// <returns>SqlResult</returns>
        public static SqlResult DeleteComponentItem(AdvUser User, RunOption RunOption, int ObjectElementItemId)
        {
            SqlResult R = new SqlResult();
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // Counts live items whose ParentId is this item; any count other than "0" blocks
                // the delete, so a parent must lose its children first.
                if (Application.Query.ExecSQLScaler(User, RunOption, O, "Select Count(1)as ACount from ObjectElementItems where (ParentId=" + ObjectElementItemId.ToString() + ")and(Deleted=0)", "ACount").Result.ToString() != "0")
                {
                    // Returns without a Note, so the caller gets only the relation-error result
                    // type.
                    R.ResultType = ResultType.ErorrRelationData;
                    return R;
                }
                using (JsonList J = new JsonArray())
                {
                    J.Add("ObjectElementItemId", ObjectElementItemId, FieldType.Numeric);
                    R = Application.Query.ProDelete(User, RunOption, O, "ObjectElementItems", J, "ObjectElementItemId");
                }
            }
            return R;
        }
        /// <summary>
        /// Save Component to Json
        /// </summary>
        /// <param name="user">Member</param>
        /// <param name="runOption">Runtime Options</param>
        /// <param name="Component">Component</param>
        /// <param name="message">Action Message</param>
        /// <returns>Json Section</returns>
        public static Json SaveToJson(AdvUser user, RunOption runOption, AdvObjectElement Component, out ActionMessage message)
        {
            // The message from Component.ToJson is thrown away; this method always reports
            // success.
            Json R = Component.ToJson(user, runOption, out _);
            // Marking the result as a Section lets it be nested as a named part of a larger JSON
            // document.
            R.Type = DataType.Section;
            message = new ActionMessage(ResultType.Successful, Messages.Success);
            return R;
        }
        /// <summary>
        /// Load From Json, Object Component /w Component Item
        /// </summary>
        internal static AdvObjectElement LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
        {
            if (Json != null)
            {
                AdvObjectElement Component = new(Json);
                // Items are built only when the "Items" key is present and not null; otherwise
                // Items keeps whatever the AdvObjectElement constructor set.
                if (!Json.IsNull("Items"))
                {
                    Component.Items = new ObjectElementItems(User, RunOption, Json["Items"].Items);
                }
                Message = new ActionMessage(ResultType.Successful, Messages.Success);
                return Component;
            }
            // A null input returns null together with an ErrorEmptyData message, so callers must
            // check Message or the return value.
            Message = new ActionMessage(ResultType.ErrorFieldValue, Messages.ErrorEmptyData, "input is null");
            return null;
        }       
    }
    /// <summary>
    /// Component Items Manager
    /// </summary>
    public static class ObjectElementItemHandler
    {
        /// <summary>
        /// Save Component Item
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">RunTime Option</param>
        /// <param name="Item">Component Item</param>
        /// <returns>SqlResult</returns>
        public static SqlResult SaveComponentItem(AdvUser User, RunOption RunOption, ObjectElementItem Item)
        {
            // Checks name and duplicates first, then writes a full column set for the item; the
            // returned SqlResult carries any error type and localized note.
            SqlResult R = new SqlResult();
            #region Input checking
            if (string.IsNullOrEmpty(Item.ItemName))
            {
                R.ResultType = ResultType.ErrorEmptyField;
                R.Note = User.Message(Messages.ErrorNameIsEmpty);
                return R;
            }
            if (!Code.CheckName(Item.ItemName))
            {
                R.ResultType = ResultType.ErrorFieldValue;
                R.Note = User.Message(Messages.ErrorNameIsNotValid);
                return R;
            }
            // The clash filter lowers both names and ties the check to the same ObjectElementId;
            // two items under different elements may share a name.
            StringBuilder Filter = new("and(lower(ItemName)=" + Code.Quote(Item.ItemName.ToLower()) + ")and(ObjectElementId=" + Item.ObjectElementId.ToString() + ")");
            // A non-zero Item.Id leaves the item's own row out of the clash check.
            if (Item.Id != 0)
            {
                Filter.Append("and(ObjectElementItemId<>" + Item.Id.ToString() + ")");
            }
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // Names only have to be unique among siblings: the query also requires the same
                // ParentId, so the same name can appear under different parents.
                if (!String.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, O, "Select ObjectElementItemId from ObjectElementItems where (Deleted=0)and(ParentId=" + Item.ParentId.ToString() + ")" + Filter.ToString(), "ObjectElementItemId").Result.ToString()))
                {
                    R.ResultType = ResultType.DuplicateValue;
                    R.Note = User.Message(Messages.ErrorExistData);
                    return R;
                }
            }
            #endregion
            #region Sql Section
            using (JsonList J = new JsonArray())
            {
                J.Add("ObjectElementId", Item.ObjectElementId, FieldType.Integer);
                // ParentId is passed as its string form while being tagged as an Integer column.
                J.Add("ParentId", Item.ParentId.ToString(), FieldType.Integer);
                J.Add("ItemCode", Item.ItemCode, FieldType.String);
                J.Add("ItemLoading", (int)Item.ItemLoading, FieldType.Integer);
                J.Add("ItemLocation", (int)Item.ItemLocation, FieldType.Integer);
                J.Add("ItemName", Code.Trim(Item.ItemName), FieldType.String);
                // The ItemType column is filled from Item.ElementId.
                J.Add("ItemType", Item.ElementId, FieldType.Integer);
                // Title, Footer, Value, Action, Note, Ultra, Class, Style and Image are only added
                // when non-null, so a null one leaves its column out of the write.
                if (Item.Title != null)
                    J.Add("ItemTitle", Item.Title.Value, FieldType.String);
                if (Item.Footer != null)
                    J.Add("ItemFooter", Item.Footer.Value, FieldType.String);
                J.Add("FieldName", Code.Trim(Item.FieldName), FieldType.String);
                J.Add("FieldType", Item.FieldType.ToString(), FieldType.String);
                J.Add("ItemIsRequired", Item.ItemIsRequired, FieldType.Boolean);
                J.Add("ItemAlignment", (int)Item.ItemAlignment, FieldType.Integer);
                J.Add("ItemMinLength", Item.ItemMinLength, FieldType.Integer);
                J.Add("ItemMaxLength", Item.ItemMaxLength, FieldType.Integer);
                J.Add("ItemMinValue", Item.ItemMinValue, FieldType.String);
                J.Add("ItemMaxValue", Item.ItemMaxValue, FieldType.String);
                J.Add("ItemWidth", Item.ItemWidth, FieldType.Decimal);
                J.Add("ItemHeight", Item.ItemHeight, FieldType.Decimal);
                J.Add("ItemConfirm", (int)Item.ItemConfirm, FieldType.Integer);
                J.Add("ItemMatter", Item.ItemMatter, FieldType.Integer);
                J.Add("ItemFormat", Item.ItemFormat, FieldType.String);
                J.Add("ItemRule", Item.ItemRule, FieldType.Integer);
                J.Add("ItemDefault", Item.ItemDefault, FieldType.String);
                J.Add("ItemIsHidden", Item.ItemIsHidden, FieldType.Boolean);
                J.Add("ItemIsReadOnly", Item.ItemIsReadOnly, FieldType.Boolean);
                J.Add("ItemIsCompiled", Item.ItemIsCompiled, FieldType.Boolean);
                if (Item.Value != null)
                    J.Add("ItemValue", Item.Value.ToString(), FieldType.String);
                if (Item.Action != null)
                    J.Add("ItemAction", Item.Action.ToString(), FieldType.String);
                // Hint always sets its column: the serialized dictionary when present, or an empty
                // string when null.
                if (Item.Hint != null)
                    J.Add("ItemHint", DictionaryCompiler.SaveToJson(Item.Hint, '"'), FieldType.String);
                else J.Add("ItemHint", "", FieldType.String);
                if (Item.Note != null)
                    J.Add("ItemNote", Item.Note.Value, FieldType.String);
                J.Add("ItemOrder", Item.ItemOrder, FieldType.Integer);
                J.Add("ItemTabIndex", Item.ItemTabIndex, FieldType.Integer);
                if (Item.Attributes != null)
                {
                    StringBuilder Attributes = new StringBuilder();
                    foreach(JsonItem JI in Item.Attributes)
                    {
                        // Each attribute becomes "Name:=value;", so attributes A and B whose
                        // ToString gives "1" and "x" are stored as "A:=1;B:=x;".
                        Attributes.Append(JI.Name + ":=" + JI.ToString() + ";");
                    }
                    J.Add("ItemOption", Attributes.ToString(), FieldType.String);
                }
                else J.Add("ItemOption","", FieldType.String);
                J.Add("ItemMode", (int)Item.ItemMode, FieldType.Integer);
                if (Item.Ultra != null)
                    J.Add("ItemUltra", Item.Ultra.ToString(), FieldType.String);
                // Event code is stored only for events the item actually has; the OnDraw event
                // goes into the ItemOnShow column.
                if (Item.CheckEvent(ObjectEvent.OnDraw))
                    J.Add("ItemOnShow", Item.GetEvent(ItemEvent.OnDraw).ToString(), FieldType.String);
                if (Item.CheckEvent(ObjectEvent.OnChange))
                    J.Add("ItemOnChange", Item.GetEvent(ItemEvent.OnChange).ToString(), FieldType.String);
                J.Add("ItemPlaceHolder", Item.ItemPlaceHolder, FieldType.String);
                if (Item.Class != null)
                    J.Add("ItemClass", Item.Class.ToString(), FieldType.String);
                if (Item.Style != null)
                    J.Add("ItemStyle", Item.Style.ToString(), FieldType.String);
                J.Add("ItemValidate", Item.ItemValidate, FieldType.String);
                J.Add("ItemShow", Item.ItemShow, FieldType.String);
                J.Add("ItemReadOnly", Item.ItemReadOnly, FieldType.String);
                J.Add("ItemVisible", Item.ItemVisible, FieldType.String);
                J.Add("ItemExist", Item.ItemExist, FieldType.String);
                if (Item.Image != null)
                    J.Add("ItemImage", Item.Image.ToString(), FieldType.String);
                // Properties follow the same rule as Hint: the serialized dictionary, or an empty
                // string when null.
                if (Item.Properties != null)
                    J.Add("ItemProperties", DictionaryCompiler.SaveToJson(Item.Properties, '"'), FieldType.String);
                else J.Add("ItemProperties", "", FieldType.String);

                J.Add("Deleted", false, FieldType.Boolean);
                using (SqlOption O = new SqlOption(SqlSource.Platform))
                {
                    // The update/insert choice uses ObjectElementItemId, and the id is added to
                    // the columns only for an update, where it serves as the key.
                    if (Item.ObjectElementItemId != 0)
                    {
                        J.Add("ObjectElementItemId", Item.ObjectElementItemId.ToString(), FieldType.Numeric);
                        R = Application.Query.ProUpdate(User, RunOption, O, "ObjectElementItems", J, "ObjectElementItemId");
                    }
                    else
                    {
                        R = Application.Query.ProInsert(User, RunOption, O, "ObjectElementItems", J, "ObjectElementItemId");
                        if (R.ResultType == ResultType.Successful)
                        {
                            // On a successful insert the new row id is stored in Item.Id.
                            Item.Id = (int)R.ResultId;
                        }
                    }
                }
            }
            #endregion
            return R;
        }
        /// <summary>
        /// Load Component Items
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">RunTime Option</param>
        /// <param name="ObjectElementId">Component Id</param>
        /// <returns>Component Items</returns>
        public static ObjectElementItems LoadItems(AdvUser User, RunOption RunOption, int ObjectElementId)
        {
            // Items are collected as a flat list first; parent links are resolved only after every
            // row is read.
            ObjectElementItems Items = new();
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                using (AdvData D = Application.Query.ExecSQL(User, RunOption, O, "Select * From ObjectElementItems where (ObjectElementId=" + ObjectElementId.ToString() + ")and(Deleted=0)"))
                {
                    while (D.Read())
                    {
                        // Each row becomes an item, and its id is used right away to fetch its
                        // events.
                        ObjectElementItem Item = new(User, RunOption, D.RowToDetail());
                        using (AdvData L = ObjectElementEventHandler.Loads(User, RunOption, Item.Id))
                        {
                            // Events is replaced only when the events query succeeds and returns
                            // rows; items with no events keep the Events value their constructor
                            // set.
                            if (L.SqlResult.ResultType == ResultType.Successful && !L.Empty())
                            {
                                Item.Events = new();
                                foreach (AdvDataRow I in L)
                                {
                                    // Events are added in the EventName order given by
                                    // ObjectElementEventHandler.Loads.
                                    Item.Events.Add(new ObjectElementEvent(User, RunOption, I.ToDetailList()));
                                }
                            }
                        }
                        Items.Add(Item);
                    }
                }
            }
            // ToTree runs once, after the read loop, so every item is already in the list when the
            // structure is built.
            Items.ToTree();
            return Items;
        }
        /// <summary>
        /// Load Items
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Option</param>
        /// <param name="ObjectElementId">Component Id</param>
        /// <param name="Parent">Parent Id</param>
        /// <param name="OrderBy">Order By</param>
        /// <returns>AdvData</returns>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectElementId, string Parent, string OrderBy)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // Parent and OrderBy are raw SQL fragments inserted as given: Parent must be empty
                // or start with a connective such as "and(ParentId=3)", and OrderBy must not be
                // empty because "Order By " is always appended.
                return Application.Query.ExecSQL(User, RunOption, O, "Select *,dbo.GetElementCount(ObjectElementId) as ItemCount from ObjectElementItems where (ObjectElementId=" + ObjectElementId.ToString() + ")" + Parent + "and(Deleted=0) Order By " + OrderBy);
            }
        }
        /// <summary>
        /// Loads
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Option</param>
        /// <param name="ObjectElementId">Component Id</param>
        /// <returns>AdvData</returns>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectElementId)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // Returns the element's live items as raw rows, sorted by ItemOrder, without
                // building a tree or loading events.
                return Application.Query.ExecSQL(User, RunOption, O, "Select * from ObjectElementItems where (ObjectElementId=" + ObjectElementId.ToString() + ")and(Deleted=0) Order By ItemOrder");
            }
        }
        /// <summary>
        /// Get Item Code
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Option</param>
        /// <param name="ObjectElementId">Component Id</param>
        /// <returns>Item code if success otherwise return empty string</returns>
        public static string GetCode(AdvUser User, RunOption RunOption, int ObjectElementId)
        {
            using(AdvSql S = new AdvSql(SqlSource.Platform, "ObjectElementItems"))
            {
                // The query has no ordering, so when several items match, which ItemCode comes
                // back is not fixed by the query.
                S.Output = "top 1 ItemCode";
                S.Append("ObjectElementId", ObjectElementId, FieldType.Integer);
                S.Append("Deleted", false, FieldType.Boolean);
                SqlResult R = Application.Query.ExecSQLScaler(User, RunOption, S.SqlOption, S.Create(), "ItemCode");
                if (R.ResultType == ResultType.Successful)
                {
                    // A failed query gives an empty string, which callers can treat as "no code".
                    return R.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Get Object Element Item by Item Code
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Option</param>
        /// <param name="ItemCode">ItemCode</param>
        /// <param name="Message">Action Message</param>
        /// <returns>Component Item Id</returns>
        public static int GetByCode(AdvUser User, RunOption RunOption, string ItemCode, out ActionMessage Message)
        {
            // The lookup runs only when the user has a business for this RunOption and a code is
            // given; otherwise it returns 0 with ErrorFindBusiness.
            if (User.Business(RunOption) != null && !String.IsNullOrEmpty(ItemCode))
            {
                using (AdvSql S = new AdvSql(SqlSource.Platform, "ObjectElementItems"))
                {
                    S.Output = "ObjectElementItemId";
                    S.Append("ItemCode", ItemCode, FieldType.String);
                    S.Append("Deleted", false, FieldType.Boolean);
                    SqlResult R = Application.Query.ExecSQLScaler(User, RunOption, S.SqlOption, S.Create(), "ObjectElementItemId");
                    if (R.ResultType == ResultType.Successful)
                    {
                        Message = new ActionMessage(ResultType.Successful, Messages.Success);
                        // A successful query whose result does not parse as an int, such as an
                        // empty result when no row matches, still reports Success but returns 0.
                        if (Int32.TryParse(R.ToString(), out int Id) == true)
                        {
                            return Id;
                        }
                        return 0;
                    }
                    else
                    {
                        // A failed query passes its SqlResult into the message and returns 0, so 0
                        // always means no id was found.
                        Message = new ActionMessage(R);
                        return 0;
                    }
                }
            }
            else
            {
                Message = new(ResultType.ErrorFieldValue, Messages.ErrorFindBusiness, "");
                return 0;
            }
        }
        /// <summary>
        /// Get ObjectElementId from Object Element Item Id
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Option</param>
        /// <param name="ObjectElementItemId">Object Element Item Id</param>
        /// <returns>Object Element Id</returns>
        public static int GetElementId(AdvUser User, RunOption RunOption, string ObjectElementItemId)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // A string that does not parse leaves ItemId at 0, so "abc" queries id 0 and the
                // method returns 0.
                Int32.TryParse(ObjectElementItemId, out int ItemId);
                string E = Application.Query.ExecSQLScaler(User, RunOption, O, "Select ObjectElementId from ObjectElementItems  where (ObjectElementItemId=" + ItemId.ToString() + ")and(Deleted=0)", "ObjectElementId").Result.ToString();
                // Returns 0 when no live row matches or the stored value is not an int, so callers
                // use 0 as "not found".
                if (!String.IsNullOrEmpty(E) && Int32.TryParse(E, out int EId))
                {
                    return EId;
                }
                return 0;
            }
        }
        /// <summary>
        /// Load Element Item
        /// </summary>
        /// <param name="User">Member</param>
        /// <param name="RunOption">Runtime Options</param>
        /// <param name="ObjectElementItemId">Object Element Item Id</param>
        /// <returns>AdvData</returns>
        public static AdvData Load(AdvUser User, RunOption RunOption, string ObjectElementItemId)
        {
            using (SqlOption O = new SqlOption(SqlSource.Platform))
            {
                // A string that does not parse becomes 0, so the query then looks for item id 0
                // instead of failing.
                Int32.TryParse(ObjectElementItemId, out int ItemId);
                return Application.Query.ExecSQL(User, RunOption, O, "Select top 1 * from ObjectElementItems where (ObjectElementItemId=" + ItemId.ToString() + ")and(Deleted=0)");
            }
        }
    }
}
