/*
 * Builds a quick access-management page for one program object, showing every role's view, insert,
 * edit and delete flags and rule checkboxes in one grid. ShowQuick reads the object record,
 * enriches each role row with a flat access row from ObjectAccess, and renders the roles through
 * ManageProgramAccess.AccessGrid with a Back link. ObjectAccess reads the stored flags for one
 * role and embeds the checkbox markup that ShowRules renders for that role. When the object record
 * cannot be read, the attempt is logged and a not-found note is shown instead.
 */
using System;
using System.Data;
using System.Text;
namespace SmartPortal.Business
{

    public static class ManageProgramAccessQuick
    {
        /// <summary>
        /// AppData.Read() must succeed before AppData.Table.Row and AppData["ObjectTitle"] are
        /// used, which is why both the grid and the failure branch hang on it.
        /// </summary>
        public static ActionResult ShowQuick(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
        {
            using (AdvData AppData = ObjectHandler.GetData(User, RunOption, BaseDetail, SelectProgram.ProgramId))
            {
                if (AppData.Read())
                {
                    // The role rows are modified in place, so that the grid later binds one row
                    // per role that already carries that role's access columns.
                    using (AdvData dataGroup = Application.ApplicationInfo.Roles.ToData(User, RunOption))
                    {
                        if (dataGroup != null && dataGroup.Count > 0)
                        {
                            foreach (AdvDataRow group in dataGroup)
                            {
                                int groupId;
                                // A role whose ApplicationRoleId does not parse as an integer gets
                                // no access columns but is still passed to the grid.
                                if (int.TryParse(group["ApplicationRoleId"].ToString(), out groupId))
                                {
                                    // The same object row is passed for every role; only groupId
                                    // changes between calls.
                                    AdvDataRow accesses = ObjectAccess(User, RunOption, AppData.Table.Row, groupId, SelectProgram.ProgramId, BaseDetail);
                                    // ObjectAccess returns an empty row when the object has no
                                    // ObjectId, and this check then skips the merge.
                                    if (accesses != null && accesses.Columns != null && accesses.Columns.Count > 0)
                                    {
                                        foreach (string column in accesses.Columns)
                                        {
                                            // Copies every access column onto the role row, for
                                            // example CanView, CheckView, Rules and IsRules.
                                            group.Add(column, accesses[column]);
                                        }
                                    }
                                }
                            }
                        }
                        using (AdvObjectItem Computer = new AdvObjectItem("Access", ComponentType.None))
                        {
                            Computer.Items = new AdvObjectItems();
                            // AccessGrid needs a paging object, which is disposed as soon as the
                            // grid item has been built.
                            using (UltraPaging Paging = new UltraPaging(false, 0, "", "", "", 0))
                            {
                                Computer.Items.Add(ManageProgramAccess.AccessGrid(User, RunOption, SelectProgram, Paging, dataGroup, false));
                            }
                            ActionResult ResultPage = new ActionResult(ResultType.OK);
                            // The compiled grid markup goes into ResultPage before the page shell
                            // is built around it by ShowPage.
                            ResultPage.Append(ElementCompiler.Compile(User, RunOption, Computer, RunOption.DrawOption, BaseDetail.GetList()));
                            RunOption.Page.Header.SetTitle(AppData["ObjectTitle"].ToString());
                            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Division))
                            {
                                Links.Items = new AdvObjectItems();
                                AdvObjectItem Button = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                                // Back target order: ObjectUrl first, then an act query on
                                // ObjectName, then BaseUrl. For example, an empty ObjectUrl with
                                // ObjectName "Orders" gives "/?act=Orders".
                                if (!AppData.IsNullOrEmpty("ObjectUrl"))
                                {
                                    Button.Action = User.CreateUrl(RunOption, AppData["ObjectUrl"].ToString());
                                }
                                else if (!AppData.IsNullOrEmpty("ObjectName"))
                                {
                                    Button.Action = User.CreateUrl(RunOption, $"/?act={AppData["ObjectName"].ToString()}");
                                }
                                else
                                {
                                    Button.Action = User.CreateUrl(RunOption, BaseUrl);
                                }
                                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                                Button.Image = User.CreateIcon(RunOption, "/object/back.png");
                                // Returning inside the using blocks disposes Links, Computer,
                                // dataGroup and AppData only after ShowPage has produced its
                                // result.
                                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), ResultPage, "Access", "", "", Links, BaseDetail);
                            }
                        }
                    }
                }
                else
                {
                    // The request parameters are serialized to JSON so that the logged
                    // ReferenceError entry records what was asked for.
                    Application.Savelog(User, RunOption, LogType.Activity, ResultType.ReferenceError, Titles.Access, Messages.DataIncorrect, RunOption.SaveToJson(User, BaseDetail.GetList()));
                    using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Division))
                    {
                        Links.Items = new AdvObjectItems();
                        AdvObjectItem Button = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        // Without a readable object there is no ObjectUrl or ObjectName, so Back
                        // always goes to BaseUrl here.
                        Button.Action = User.CreateUrl(RunOption, BaseUrl);
                        Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Button.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), UltraPage.ShowNote(User, RunOption, ResultType.DataNotFound, Titles.Access, Messages.DataIncorrect, new System.Enum[] { Suggestions.SelectDataBeforeAction }), "Access", "", "", Links, BaseDetail);
                    }
                }
            }
        }
        /// <summary>
        /// Returns one flat row for a role and object. The four flags are tri-state strings: "1"
        /// when CheckBoolean accepts the stored value, "0" only for the literal text "false", and
        /// "" otherwise.
        /// </summary>
        public static AdvDataRow ObjectAccess(AdvUser User, RunOption RunOption, AdvDataRow Object, int GroupId, int ProgramId, Parameters BaseDetail)
        {
            string canView = "";
            string canInsert = "";
            string canEdit = "";
            string canDelete = "";
            // The null test comes first so that ToString is never called on a missing ObjectId.
            if (Object["ObjectId"] == null || (string.IsNullOrEmpty(Object["ObjectId"].ToString()) == true))
            {
                return new AdvDataRow();
            }
            else
            {
                using (AdvData ObjectAccess = ProgramAccessHandler.Load(User, RunOption, ProgramId, GroupId, Object["ObjectId"].ToString()))
                {
                    // When no access record exists for this program, group and object, all four
                    // flags stay "".
                    if (ObjectAccess.Read())
                    {
                        // The "false" comparison ignores case, so "FALSE" gives "0", while a value
                        // that is neither accepted by CheckBoolean nor "false" leaves the flag
                        // empty.
                        if (Code.CheckBoolean(ObjectAccess["CanView"].ToString()))
                        {
                            canView = "1";
                        }
                        else if (string.Equals(ObjectAccess["CanView"].ToString(), "false", StringComparison.OrdinalIgnoreCase))
                        {
                            canView = "0";
                        }
                        if (Code.CheckBoolean(ObjectAccess["CanInsert"].ToString()))
                        {
                            canInsert = "1";
                        }
                        else if (string.Equals(ObjectAccess["CanInsert"].ToString(), "false", StringComparison.OrdinalIgnoreCase))
                        {
                            canInsert = "0";
                        }
                        if (Code.CheckBoolean(ObjectAccess["CanEdit"].ToString()))
                        {
                            canEdit = "1";
                        }
                        else if (string.Equals(ObjectAccess["CanEdit"].ToString(), "false", StringComparison.OrdinalIgnoreCase))
                        {
                            canEdit = "0";
                        }
                        if (Code.CheckBoolean(ObjectAccess["CanDelete"].ToString()))
                        {
                            canDelete = "1";
                        }
                        else if (string.Equals(ObjectAccess["CanDelete"].ToString(), "false", StringComparison.OrdinalIgnoreCase))
                        {
                            canDelete = "0";
                        }
                    }
                }
                string ImgSrc = "";
                // An absent or empty ObjectImg leaves ImgSrc as "", and DefaultIcon then receives
                // that together with ObjectName.
                if (Object["ObjectImg"] != null && Object["ObjectImg"].ToString() != "")
                {
                    ImgSrc = Object["ObjectImg"].ToString();
                }
                // The result of DefaultIcon replaces ImgSrc, so the row always carries whatever
                // icon path it returns.
                ImgSrc = Application.DefaultIcon(User, RunOption, ImgSrc, Object["ObjectName"].ToString(), "");
                AdvDataRow Access = new AdvDataRow();
                Access.Add("ObjectId", Object["ObjectId"].ToString());
                Access.Add("ObjectName", Object["ObjectName"].ToString());
                // The stored title is passed through the user's language before display.
                Access.Add("ObjectTitle", User.Language.GetString(Object["ObjectTitle"].ToString()));
                Access.Add("ImgSrc", ImgSrc);
                // Rules are rendered again for each role, because each role's checkbox state
                // differs.
                string RulesContent = ShowRules(User, RunOption, BaseDetail, ProgramId, Object["ObjectId"].ToString(), GroupId).ToString();
                Access.Add("Rules", RulesContent);
                // IsRules is true only when the rendered rules text is not empty.
                Access.Add("IsRules", string.IsNullOrEmpty(RulesContent) == false);
                // Each Can and Check pair gets the same value, so the grid receives both columns
                // from one stored flag.
                Access.Add("CanView", canView);
                Access.Add("CheckView", canView);
                Access.Add("CanInsert", canInsert);
                Access.Add("CheckInsert", canInsert);
                Access.Add("CanEdit", canEdit);
                Access.Add("CheckEdit", canEdit);
                Access.Add("CanDelete", canDelete);
                Access.Add("CheckDelete", canDelete);
                return Access;
            }
        }
        /// <summary>
        /// Renders one checkbox for each rule of the object, starting from the page header. When
        /// the object has no rules, only that header is returned.
        /// </summary>
        public static ActionResult ShowRules(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, string ObjectId, int GroupId)
        {
            // One query-only option is reused for every rule lookup and disposed at the end.
            using (SqlOption dataOption = new SqlOption(SqlSource.QueryOnly))
            {
                using (AdvData objectRules = ObjectRuleHandler.Loads(User, RunOption, ObjectId))
                {
                    ActionResult Content = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
                    if (objectRules.Count > 0)
                    {
                        foreach (AdvDataRow rule in objectRules)
                        {
                            string ObjectRuleId = rule["ObjectRuleId"].ToString();
                            // The statement is built by joining ObjectRuleId, GroupId and
                            // ProgramId into the text, and the scalar is read from the CanUse
                            // column.
                            SqlResult sqlRuleData = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, dataOption, "Select CanUse From ProgramRules where (ObjectRuleId=" + ObjectRuleId + ")and(GroupId=" + GroupId + ")and(ProgramId=" + ProgramId + ")", "CanUse");
                            string Checked = "";
                            // Checked becomes "1" for a value CheckBoolean accepts and "0" for the
                            // text "false" in any case. It stays "" when no row exists (DataEmpty)
                            // or for any other value, and becomes "Error" for any other failed
                            // result.
                            if (sqlRuleData.ResultType == ResultType.OK)
                            {
                                if (Code.CheckBoolean(sqlRuleData.ToString()))
                                {
                                    Checked = "1";
                                }
                                else if (sqlRuleData.ToString().ToLower() == "false")
                                {
                                    Checked = "0";
                                }
                            }
                            else if (sqlRuleData.ResultType != ResultType.DataEmpty)
                            {
                                Checked = "Error";
                            }
                            // The checkbox below binds to this CanUse column through its
                            // FieldName.
                            rule.Add("CanUse", Checked);
                            using (AdvObjectItem Rule = new AdvObjectItem("Rule", ComponentType.Block))
                            {
                                Rule.Items = new AdvObjectItems();
                                Rule.Data = objectRules;
                                // The element name joins group and rule ids, so group 3 with rule
                                // 12 gives "Rule_3_12" and keeps checkboxes distinct across roles
                                // on one page.
                                AdvObjectItem objInput = Rule.Items.AddByDivision($"Rule_{GroupId.ToString()}_{ObjectRuleId}", ComponentType.CheckBox, "sp-c-2");
                                objInput.AddAttribute(ItemAttribute.innerType, HtmlCheckBoxType.checkbox.ToString());
                                objInput.Class.Append("sp-c-2 sp-center sp-p-2 sp-border sp-m-2 sp-bg-white");
                                // FixData mode draws the checkbox from the bound CanUse value.
                                objInput.ItemMode = InputMode.FixData;
                                objInput.FieldName = $"CanUse";
                                Content.Append(ElementCompiler.Compile(User, RunOption, Rule, RunOption.DrawOption, BaseDetail.GetList()));
                            }
                        }
                    }
                    return Content;
                }
            }
        }
        /// <summary>
        /// Serves as the page base URL and as the Back target when nothing better is known.
        /// </summary>
        private static string BaseUrl = "/admin/program/access/quick/";
    }
}
