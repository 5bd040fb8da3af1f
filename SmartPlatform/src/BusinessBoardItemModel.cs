/// <summary>
/// Declares the dbo.BusinessBoardItems table. It holds a board id and a parent id, a GUID code,
/// integer type, order, loading and event fields, an active switch, and display texts. An unsized
/// value and version, save date and deleted fields follow.
/// </summary>
internal class BusinessBoardItemModel : PlatformModel
    {
    public BusinessBoardItemModel()
        {

        // Modello dati

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessBoardItems";

        // Struttura Campi

        Add("BusinessBoardItemId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        // BusinessBoardId carries the name of the identity key of BusinessBoards.
        Add("BusinessBoardId", FieldType.Integer, true);
        Add("ParentId", FieldType.Integer, true);
        Add("ItemCode", FieldType.Guid, true);
        Add("ItemType", FieldType.Integer, true);
        Add("ItemActive", FieldType.Switch, true);
        Add("ItemTitle", FieldType.Text, 150, true);
        Add("ItemImg", FieldType.Text, 250, true);
        Add("ItemName", FieldType.Text, 50, true);
        // ItemWidth and ItemHeight are text capped at 5 characters, so a value such as 12345 fits
        // and 123456 does not.
        Add("ItemWidth", FieldType.Text, 5, true);
        Add("ItemHeight", FieldType.Text, 5, true);
        Add("ItemStyle", FieldType.Text, 250, true);
        // ItemValue passes -1 as its length, where the other text fields give a size.
        Add("ItemValue", FieldType.Text, -1, true);
        Add("ItemOrder", FieldType.Integer, true);
        Add("ItemClass", FieldType.Text, 100, true);
        Add("ItemFooter", FieldType.Text, 150, true);
        Add("ItemLoading", FieldType.Integer, true);
        Add("ItemEvent", FieldType.Integer, true);
        Add("Version", FieldType.Version, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
