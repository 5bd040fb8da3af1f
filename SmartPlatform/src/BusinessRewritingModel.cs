/// <summary>
/// Declares the dbo.BusinessRewritings table. For each business it holds an integer type, a
/// 50-character name, a URL and value of up to 250 characters each, and a GUID code. A migration
/// then renames the old RewritingId column to BusinessRewritingId through sp_rename, with the old
/// name first, as the script does.
/// </summary>
internal class BusinessRewritingModel : PlatformModel
    {
    public BusinessRewritingModel()
        {
        // Modello dati

        ModelName = "BusinessRewritings";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("BusinessRewritingId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("RewritingType", FieldType.Integer, true);
        Add("RewritingName", FieldType.Text, 50, true);
        // RewritingUrl and RewritingValue share the same 250-character limit.
        Add("RewritingUrl", FieldType.Text, 250, true);
        Add("RewritingValue", FieldType.Text, 250, true);
        Add("RewritingCode", FieldType.Guid, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        // Campi migrati

        AddMigration("RewritingId", "BusinessRewritingId").Script = "exec sp_rename 'dbo.BusinessRewritings.RewritingId','BusinessRewritingId'";

        }
    }
