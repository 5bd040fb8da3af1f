/*
 * Saves and loads the items inside a component (ObjectElementItems) and assembles them with their
 * events. SaveComponentItem validates the name, rejects a duplicate under the same parent and
 * component, maps the AdvObjectItem onto a column list, then inserts or updates. LoadItems reads
 * every undeleted item of a component, builds each through Load, and attaches its events from
 * ComponentEventHandler.Loads. It then calls ToTree on the finished list. The Loads overloads
 * return raw readers: one takes a filter and sort order from the caller, the other returns only
 * id, title and parent.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Data.Odbc;
using System.Dynamic;
using System.Drawing;
using System.IdentityModel.Tokens.Jwt;
using System.IO.Compression;

public static class ComponentItemHandler
{
    /// <summary>
    /// Returns early on an empty or invalid name or a duplicate. Otherwise it returns the result of
    /// the insert or update.
    /// </summary>
    public static SqlResult SaveComponentItem(AdvUser User, RunOption RunOption, AdvObjectItem Item)
    {
        SqlResult _Resulting = new SqlResult();
        if(string.IsNullOrEmpty(Item.ItemName))
        {
            _Resulting.ResultType = ResultType.NotValid;
            _Resulting.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
            return _Resulting;
        }
        if (!Code.CheckName(Item.ItemName))
        {
            _Resulting.ResultType = ResultType.Error;
            _Resulting.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return _Resulting;
        }

        // The duplicate scope is the same ObjectElementId and the same ParentId. Names ignore
        // case, and the item's own row is excluded when Id is non-zero.
        StringBuilder _Parent = new StringBuilder("and(lower(ItemName)=" + Code.Quote(Item.ItemName.ToLower(), "'") + ")" + "and(ObjectElementId=" + Item.ObjectId.ToString() + ")");
        if (Item.Id != 0) _Parent.Append("and(ObjectElementItemId<>" + Item.Id.ToString() +")");
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            string _ExistId = Application.Query.ExecSQLScaler(User, RunOption, _Option, "Select ObjectElementItemId from ObjectElementItems where (Deleted=0)and(ParentId=" + Item.ParentId.ToString() + ")"+_Parent, "ObjectElementItemId").Result.ToString();
            if (!string.IsNullOrEmpty(_ExistId))
            {
                _Resulting.ResultType = ResultType.Exist;
                _Resulting.ResultMessage = User.Message(Messages.ErrorExistData);
                return _Resulting;
            }
        }

        using (DetailList Detail = new DetailList())
        {

            Detail.Add("ObjectElementId", Item.ObjectId, FieldType.Integer);
            // ParentId is passed as text but typed Integer, like the other id columns.
            Detail.Add("ParentId", Item.ParentId.ToString(), FieldType.Integer);
            Detail.Add("ItemCode", Item.ItemCode,FieldType.nvarchar);
            Detail.Add("ItemLoading", (int)Item.ItemLoading, FieldType.Integer);
            Detail.Add("ItemLocation", (int)Item.ItemLocation, FieldType.Integer);
            Detail.Add("ItemName", Item.ItemName.Trim(), FieldType.nvarchar);
            // The ItemType column is filled from Item.ElementId.
            Detail.Add("ItemType", Item.ElementId, FieldType.Integer);
            // Optional parts such as Title, Footer, Value, Action, Note, Ultra, Class, Style and
            // Image are added only when present. Hint, Attributes and Properties instead fall back
            // to an empty string.
            if (Item.Title != null)
            {
                Detail.Add("ItemTitle", Item.Title.Value, FieldType.nvarchar);
            }
            if (Item.Footer != null)
            {
                Detail.Add("ItemFooter", Item.Footer.Value, FieldType.nvarchar);
            }
            Detail.Add("FieldName", Item.FieldName.Trim(), FieldType.nvarchar);
            Detail.Add("FieldType", Item.FieldType.ToString(), FieldType.nvarchar);
            Detail.Add("ItemIsRequired", Item.ItemIsRequired, FieldType.Boolean);
            Detail.Add("ItemAlignment", (int)Item.ItemAlignment, FieldType.Integer);
            Detail.Add("ItemMinLength", Item.ItemMinLength, FieldType.Integer);
            Detail.Add("ItemMaxLength", Item.ItemMaxLength, FieldType.Integer);
            Detail.Add("ItemMinValue", Item.ItemMinValue, FieldType.nvarchar);
            Detail.Add("ItemMaxValue", Item.ItemMaxValue, FieldType.nvarchar);
            Detail.Add("ItemWidth", Item.ItemWidth, FieldType.Decimal);
            Detail.Add("ItemHeight", Item.ItemHeight, FieldType.Decimal);
            Detail.Add("ItemConfirm", (int)Item.ItemConfirm, FieldType.Integer);
            Detail.Add("ItemMatter", Item.ItemMatter, FieldType.Integer);
            Detail.Add("ItemFormat", Item.ItemFormat, FieldType.nvarchar);
            Detail.Add("ItemRule", Item.ItemRule, FieldType.Integer);
            Detail.Add("ItemDefault", Item.ItemDefault, FieldType.nvarchar);
            Detail.Add("ItemIsHidden", Item.ItemIsHidden, FieldType.Boolean);
            Detail.Add("ItemIsReadOnly", Item.ItemIsReadOnly, FieldType.Boolean);
            Detail.Add("ItemIsCompiled", Item.ItemIsCompiled, FieldType.Boolean);
            if (Item.Value != null)
            {
                Detail.Add("ItemValue", Item.Value.ToString(), FieldType.nvarchar);
            }
            if (Item.Action != null)
            {
                Detail.Add("ItemAction", Item.Action.ToString(), FieldType.nvarchar);
            }
            if (Item.Hint != null)
            {
                // Hint and Properties are stored as JSON through DictionaryCompiler, using '"' as
                // the quote character.
                Detail.Add("ItemHint", DictionaryCompiler.SaveToJson(Item.Hint, '"'), FieldType.nvarchar);
            }
            else Detail.Add("ItemHint", "", FieldType.nvarchar);
            if (Item.Note != null)
            {
                Detail.Add("ItemNote", Item.Note.Value, FieldType.nvarchar);
            }
            Detail.Add("ItemOrder", Item.ItemOrder, FieldType.Integer);
            Detail.Add("ItemTabIndex", Item.ItemTabIndex, FieldType.Integer);
            if (Item.Attributes != null)
            {
                StringBuilder _Attribute = new StringBuilder();
                foreach (string key in Item.Attributes.Keys)
                {
                    // Each attribute becomes "key:=value;". For example, width 10 and align left
                    // give "width:=10;align:=left;".
                    _Attribute.Append(key + ":=" + Item.Attributes[key].ToString() + ";");
                }
                Detail.Add("ItemOption", _Attribute.ToString(), FieldType.nvarchar);
            }
            else Detail.Add("ItemOption", "", FieldType.nvarchar);
            Detail.Add("ItemMode", (int)Item.ItemMode, FieldType.Integer);
            if (Item.Ultra != null)
            {
                Detail.Add("ItemUltra", Item.Ultra.ToString(), FieldType.nvarchar);
            }
            if (Item.CheckEvent(ObjectEvent.OnDraw))
            {
                // The OnDraw event is stored in the ItemOnShow column, and the OnChange event in
                // ItemOnChange. Each is written only when the item has that event.
                Detail.Add("ItemOnShow", Item.GetEvent(ObjectEvent.OnDraw).ToString(), FieldType.nvarchar);

            }
            if (Item.CheckEvent(ObjectEvent.OnChange))
            {
                Detail.Add("ItemOnChange", Item.GetEvent(ObjectEvent.OnChange).ToString(), FieldType.nvarchar);

            }
            Detail.Add("ItemPlaceHolder", Item.ItemPlaceHolder, FieldType.nvarchar);
            if (Item.Class != null)
            {

                Detail.Add("ItemClass", Item.Class.ToString(), FieldType.nvarchar);
            }
            if (Item.Style != null)
            {
                Detail.Add("ItemStyle", Item.Style.ToString(), FieldType.nvarchar);
            }
            Detail.Add("ItemValidate", Item.ItemValidate, FieldType.nvarchar);
            Detail.Add("ItemShow", Item.ItemShow, FieldType.nvarchar);
            Detail.Add("ItemReadOnly", Item.ItemReadOnly, FieldType.nvarchar);
            Detail.Add("ItemVisible", Item.ItemVisible, FieldType.nvarchar);
            Detail.Add("ItemExist", Item.ItemExist, FieldType.nvarchar);
            if (Item.Image != null)
            {
                Detail.Add("ItemImage", Item.Image.ToString(), FieldType.nvarchar);
            }
            if (Item.Properties != null)
            {
                Detail.Add("ItemProperties", DictionaryCompiler.SaveToJson(Item.Properties, '"'), FieldType.nvarchar);
            }
            else Detail.Add("ItemProperties", "", FieldType.nvarchar);
            Detail.Add("Deleted", false, FieldType.Boolean);
            using (SqlOption _Option = new SqlOption(SqlSource.Platform))
            {
                if (Item.Id != 0)
                {
                    Detail.Add("ObjectElementItemId", Item.Id.ToString(), FieldType.AutoInc);
                    _Resulting = Application.Query.ProUpdate(User, RunOption, _Option, "ObjectElementItems", Detail, "ObjectElementItemId");
                    
                }
                else
                {
                    _Resulting = Application.Query.ProInsert(User, RunOption, _Option, "ObjectElementItems", Detail, "ObjectElementItemId");
                    if (_Resulting.ResultType == ResultType.Success)
                    {
                        // On a successful insert the new id is written back, so the same object
                        // can be saved again as an update.
                        Item.Id = (int)_Resulting.ResultId;
                    }
                }

            }
        }
        return _Resulting;
    }
    /// <summary>
    /// Runs one event query per item row, so the cost grows with the number of items.
    /// </summary>
    public static AdvObjectItems LoadItems(AdvUser User, RunOption RunOption, int ObjectElementId)
    {
        AdvObjectItems _List = new AdvObjectItems();
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            using (AdvData _Table = Application.Query.ExecSQL(User, RunOption, _Option, "Select * From ObjectElementItems where (ObjectElementId=" + ObjectElementId.ToString() + ")and(Deleted=0)"))
            {
                while (_Table.Read())
                {
                    AdvObjectItem _Item = Load(User, RunOption, new DetailList(_Table.RowToDetail()));
                    using (AdvData _Events = ComponentEventHandler.Loads(User, RunOption, _Item.Id))
                    {
                        if (_Events.SqlResult.ResultType == ResultType.Success)
                        {
                            // The Events collection is created only when the item has at least one
                            // undeleted event. A failed event query leaves the item without events
                            // rather than stopping the load.
                            if (!(_Events.Empty()))
                            {
                                _Item.Events = new AdvObjectItemEvents();
                                foreach (AdvDataRow Row in _Events)
                                {
                                    _Item.Events.Add(new AdvObjectItemEvent(new AdvComponentEvent(User, RunOption, new DetailList(Row.ToDetailList()))));
                                }
                            }
                        }
                    }
                    _List.Add(_Item);
                }
            }
        }
        // ToTree is called only after every row and its events have been added, so it works over
        // the complete list.
        _List.ToTree();
        return _List;
    }

    /// <summary>
    /// Parent is inserted just before "and(Deleted=0)", so it must be empty or a condition in the
    /// "and(...)" form. OrderBy must be non-empty, since it follows "Order By". ItemCount comes
    /// from dbo.GetElementCount of the row's ObjectElementId, and the filter gives every row the
    /// same ObjectElementId.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectElementId, string Parent,string OrderBy)
    {
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
           return  Application.Query.ExecSQL(User, RunOption, _Option, "Select *,dbo.GetElementCount(ObjectElementId) as ItemCount from ObjectElementItems where (ObjectElementId=" + ObjectElementId.ToString() + ")" + Parent + "and(Deleted=0) Order By "+OrderBy);
        }
    }
    /// <summary>
    /// The "Item" prefix is passed to the AdvObjectItem constructor. Id and ObjectId are then set
    /// from the row's key columns only when these are present and parse as integers. Otherwise the
    /// constructor's values stay.
    /// </summary>
    public static AdvObjectItem Load(AdvUser User, RunOption RunOption, DetailList DataDetail)
    {
        AdvObjectItem _Item = new AdvObjectItem(User, RunOption, DataDetail, "Item");
        int _Int;
        if ((DataDetail["ObjectElementItemId"] != null) && int.TryParse(DataDetail["ObjectElementItemId"].ToString(), out _Int))
        {
            _Item.Id = _Int;
        }
        if ((DataDetail["ObjectElementId"] != null) && int.TryParse(DataDetail["ObjectElementId"].ToString(), out _Int))
        {
            _Item.ObjectId = _Int;
        }
        return _Item;
    }

    /// <summary>
    /// A reduced projection of id, title and parent, sorted by ItemOrder.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectElementId)
    {
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, _Option, "Select ObjectElementItemId,ItemTitle,ParentId from ObjectElementItems where (ObjectElementId=" + ObjectElementId.ToString() + ")and(Deleted=0) Order By ItemOrder");
        }
    }

}
