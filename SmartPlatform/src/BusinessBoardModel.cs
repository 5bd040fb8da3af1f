/// <summary>
/// Declares the dbo.BusinessBoards table per business and application class. It holds a GUID code,
/// a title, integer type and model, default and show-page switches, and a 15-character theme.
/// Instead of a single save date, it keeps created and modified user ids and dates.
/// </summary>
internal class BusinessBoardModel : PlatformModel
    {
    public BusinessBoardModel()
        {
        // Località dei Pannelli di menu

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessBoards";

        Add("BusinessBoardId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("ApplicationClassId", FieldType.Integer, true);
        Add("BoardCode", FieldType.Guid, true);
        Add("BoardTitle", FieldType.Text, 50, true);
        Add("BoardType", FieldType.Integer, true);
        Add("BoardModel", FieldType.Integer, true);
        // BoardDefault is a plain Switch per row; nothing in this model limits it to one row per
        // business.
        Add("BoardDefault", FieldType.Switch, true);
        Add("BoardThemes", FieldType.Text, 15, true);
        Add("BoardShowPage", FieldType.Switch, true);
        // CreatedBy and ModifiedBy are Integer fields, like the other id fields here.
        Add("CreatedBy", FieldType.Integer, true);
        Add("CreatedDate", FieldType.DateTime, true);
        Add("ModifiedBy", FieldType.Integer, true);
        Add("ModifiedDate", FieldType.DateTime, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
