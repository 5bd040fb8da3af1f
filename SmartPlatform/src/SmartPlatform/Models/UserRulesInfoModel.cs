/*
 * Defines the UserRulesInfo view as a model whose ModelScript holds the T-SQL that creates it. The
 * view pairs each user's rule setting, including its ProgramId and CanUse flag, with the rule's
 * name, title, note, value and default from ObjectRules.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace SmartPlatform.Models;

#region UserRulesInfo
	/// <summary>
	/// UserRulesInfo Model (View Model)
	/// </summary>
    public class UserRulesInfoModel : PlatformModel
    {
        public UserRulesInfoModel()
        {
            ModelType = DataModelType.View;
            ModelSchema = "dbo";
            ModelName = "UserRulesInfo";
            var sb=new StringBuilder();

            sb.AppendLine("CREATE VIEW [dbo].[UserRulesInfo]");
            sb.AppendLine("AS");
            sb.AppendLine("SELECT dbo.UserRules.UserRuleId, dbo.UserRules.UserId, dbo.UserRules.ProgramId, dbo.UserRules.ObjectRuleId, dbo.UserRules.CanUse, dbo.ObjectRules.RuleName, dbo.ObjectRules.RuleTitle, dbo.ObjectRules.RuleNote, ");
            sb.AppendLine("                  dbo.ObjectRules.RuleValue, dbo.ObjectRules.RuleDefault");
            sb.AppendLine("FROM     dbo.UserRules INNER JOIN");
            // The inner join leaves out any UserRules row whose ObjectRuleId has no ObjectRules
            // row.
            sb.AppendLine("                  dbo.ObjectRules ON dbo.UserRules.ObjectRuleId = dbo.ObjectRules.ObjectRuleId");

            this.ModelScript = sb.ToString();

        }
    }
#endregion
