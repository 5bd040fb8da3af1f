/// <summary>
/// Declares the dbo.BusinessRestricts table of IP addresses per business, with a GUID code and
/// version and deleted fields. A migration then renames the old RestrictId column to
/// BusinessRestrictId through sp_rename. The old name comes first and the new second, the same pair
/// and order as in the script, so both must change together.
/// </summary>
internal class BusinessRestrictModel : PlatformModel
    {
    public BusinessRestrictModel()
        {
        // Modello dati

        ModelName = "BusinessRestricts";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("BusinessRestrictId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        // 40 characters hold any IPv4 address (at most 15) and a full-form IPv6 address: 8 groups
        // of 4 hex digits plus 7 colons make 39.
        Add("RestrictIPAddress", FieldType.Text, 40, true);
        Add("RestrictCode", FieldType.Guid, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        // Campi migrati

        AddMigration("RestrictId", "BusinessRestrictId").Script = "exec sp_rename 'dbo.BusinessRestricts.RestrictId','BusinessRestrictId'";

        }
    }
