/*
 * Edits per-business rule switches for every program the business uses. Draw checks edit access,
 * routes a "save" action to SaveRule, and otherwise wraps ShowRule's board in a page. ShowRule
 * builds one card per program with a checkbox form of that program's rules. Each checkbox is
 * prefilled from BusinessRules with one scalar query per rule. SaveRule updates or inserts a
 * BusinessRules row for each posted rule and reports success only if every write succeeded.
 */
using System;
using Microsoft.AspNetCore.Http;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Security.Cryptography;

public static class BusinessRuleManage
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        if (RunOption.Access.CanEdit == false)
        {
            using (var LinkList = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                LinkList.Items = new AdvObjectItems();
                var Link = LinkList.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Link.Action = User.CreateUrl(RunOption, "/admin/business/");
                Link.Title = new AdvObjectPart(User.Title(Titles.Back));
                Link.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.EditBusiness, Messages.ErrorNotEditAccess, Suggestions.CheckAccess, "", "", LinkList, BaseDetail);
            }
        }

        // The action is the segment after the rule settings base path, and only "save" is handled
        // specially.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/business/setting/rule/");

        if (ActionType == "save") return SaveRule(User, RunOption, BaseDetail, BusinessId);

        using (var LinkList = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            LinkList.Items = new AdvObjectItems();
            var Link = LinkList.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Link.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
            Link.Title = new AdvObjectPart(User.Title(Titles.Back));
            Link.Image = new AdvObjectImage("Back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/business/setting/Rule/", User.Title(Titles.Rule), ShowRule(User, RunOption, BaseDetail, BusinessId), "Rule", "", "", LinkList, BaseDetail);
        }
    }

    /// <summary>
    /// Programs without rules still get a titled card, but no form or Save button.
    /// </summary>
    public static ActionResult ShowRule(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        using (var BoardList = new AdvObjectItem("Board", ComponentType.Board))
        {
            BoardList.Items = new AdvObjectItems();

            foreach (var Program in User.Business(RunOption, BusinessId).Programs)
            {
                var BoardItemList = BoardList.Items.Add(Program.ProgramName, ComponentType.Card, HtmlCardType.Card);
                BoardItemList.Items = new AdvObjectItems();
                BoardItemList.Title = new AdvObjectPart(User.Language.GetString(Program.ProgramTitle));

                AdvObjectRules ObjectRules = Program.Rules(User, RunOption);
                if (ObjectRules != null && ObjectRules.Count > 0)
                {
                    var Form = BoardItemList.Items.Add("Form" + Program.ProgramName, ComponentType.Form);
                    Form.Items = new AdvObjectItems();

                    Form.Action = User.CreateUrl(RunOption, "/admin/business/setting/rule/");


                    foreach (AdvObjectRule objr in ObjectRules)
                    {
                        var Add = Form.Items.Add(objr.RuleName, ComponentType.CheckBox);
                        Add.Title = new AdvObjectPart(objr.Title);

                        using (SqlOption sqloption = new SqlOption())
                        {
                            // Reads CanUse only from a non-deleted row for this business and rule.
                            // When the query does not succeed, the checkbox keeps no value.
                            SqlResult val = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sqloption, "Select CanUse from BusinessRules where (BusinessId=" + BusinessId.ToString() + ")and(ObjectRuleId=" + objr.ObjectRuleId.ToString() + ")and(Deleted=0)", "CanUse");
                            if (val.ResultType == ResultType.Success)
                            {
                                Add.Value = new ActionResult(val.Result.ToString());
                            }
                        }
                    }
                    var Result2 = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                    // The Save button carries BusinessId and ProgramId, so SaveRule can find which
                    // program's rules were posted.
                    Result2.Action = new ActionResult("/save/?BusinessId=" + BusinessId.ToString() + "&ProgramId=" + Program.ProgramId + "");
                    Result2.Title = new AdvObjectPart(User.Title(Titles.Save));
                    Result2.Class.Append("sp-btn-save");
                    Result2.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                    Result2.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
                    Result2 = Form.Items.Add("divMessage", ComponentType.Division);
                    Result2.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                }


            }
            return ElementCompiler.Compile(User, RunOption, BoardList, RunOption.DrawOption, BaseDetail);
        }
    }
    /// <summary>
    /// ProgramId is looked up among the business's programs. Only rules whose RuleName appears in
    /// BaseDetail are written, and rules absent from the post keep their stored rows. An existing
    /// row with a non-zero BusinessRuleId is updated by that key; otherwise a new row is inserted.
    /// Each written row has Deleted set to 0.
    /// </summary>
    public static ActionResult SaveRule(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
    {
        using (SqlOption sqloption = new SqlOption())
        {
            int ProgramId;
            if (int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId))
            {
                ProgramBase Program = User.Business(RunOption, BusinessId).Programs[ProgramId];

                AdvObjectRules ObjectRules = Program.Rules(User, RunOption);

                if (ObjectRules != null && ObjectRules.Count > 0)
                {

                    SqlResult result = new SqlResult();
                    bool failed = false;

                    foreach (AdvObjectRule objr in ObjectRules)
                    {
                        if (BaseDetail[objr.RuleName] != null)
                        {
                            using (var BusinessRule = new DetailList())
                            {
                                BusinessRule.Add("BusinessId", BusinessId, FieldType.Integer);
                                BusinessRule.Add("ObjectRuleId", objr.ObjectRuleId, FieldType.Integer);
                                BusinessRule.Add("CanUse", BaseDetail[objr.RuleName].ToString(), FieldType.Boolean);
                                BusinessRule.Add("Deleted", 0, FieldType.Boolean);

                                var Rul = BusinessRuleControl.Load(User, RunOption, BusinessId, objr.ObjectRuleId);

                                if (Rul != null && Rul.BusinessRuleId != 0)
                                {
                                    BusinessRule.Add("BusinessRuleId", Rul.BusinessRuleId.ToString(), FieldType.AutoInc);
                                    result = User.Business(RunOption).Query().ProUpdate(User, RunOption, sqloption, "BusinessRules", BusinessRule, "BusinessRuleId");
                                }
                                else
                                {
                                    result = User.Business(RunOption).Query().ProInsert(User, RunOption, sqloption, "BusinessRules", BusinessRule, "BusinessRuleId");
                                }
                                // Records any failed write, since result alone only holds the
                                // outcome of the last rule.
                                if (result.ResultType != ResultType.Success) failed = true;
                            }
                        }
                    }

                    // Success needs both no recorded failure and a successful last result. After
                    // success the client loads the business settings page.
                    if (!failed && result.ResultType == ResultType.Success)
                    {
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave)).Append(JavaScript.ShowPage("/admin/business/setting/"));
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                    }
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                }
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
            }


        }

    }
}
