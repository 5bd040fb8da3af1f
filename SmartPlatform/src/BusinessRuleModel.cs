/// <summary>
/// Declares the dbo.BusinessRules table, which pairs a BusinessId with an ObjectRuleId and a CanUse
/// switch, with a GUID code and version and deleted fields.
/// </summary>
internal class BusinessRuleModel : PlatformModel
    {
    public BusinessRuleModel()
        {
        // Politiche utente

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessRules";

        Add("BusinessRuleId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("ObjectRuleId", FieldType.Integer, true);
        // CanUse matches the switch of the same name on ApplicationPolicies; this model declares
        // no index.
        Add("CanUse", FieldType.Switch, true);
        Add("RuleCode", FieldType.Guid, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
