using System.Text;

/// <summary>
/// View model that joins each permission item's rule to the object rule it names, as
/// ProgramPermissionRuleHandler and the studio's permission pages read it.
/// </summary>
public class PermissionRulesInfoModel : PlatformModel
{
    public PermissionRulesInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "PermissionRulesInfo";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[PermissionRulesInfo]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        dbo.ProgramPermissionRules.*, dbo.ObjectRules.ObjectId, dbo.ObjectRules.RuleType, dbo.ObjectRules.RuleName, dbo.ObjectRules.RuleTitle, dbo.ObjectRules.RuleNote");
        builder.AppendLine("FROM            dbo.ProgramPermissionRules LEFT OUTER JOIN");
        builder.AppendLine("                         dbo.ObjectRules ON dbo.ProgramPermissionRules.ObjectRuleId = dbo.ObjectRules.ObjectRuleId");

        ModelScript = builder.ToString();
    }
}
