/// <summary>
/// Defines dbo.UserRules, which holds a CanUse flag for each user, program and ObjectRuleId.
/// SpSelectUserRules returns these rows for a user, that user's parent and the user's groups.
/// </summary>
class UserRuleModel : PlatformModel
{
    public UserRuleModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserRules";

        Add("UserRuleId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("ProgramId", FieldType.Integer, true);
        Add("ObjectRuleId", FieldType.Integer, true);
        Add("CanUse", FieldType.Bool, true);
        Add("RuleCode", FieldType.UniqueIdentifier, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
