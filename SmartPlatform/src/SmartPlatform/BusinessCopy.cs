/*
 * Creates a new business from a posted name, title and domain, and links the programs of the
 * business BusinessId to it. Draw reads the action under BaseUrl. An empty action wraps
 * ShowAccess's form in a page, "save" runs SaveAccess, and "delete" returns a bare success result.
 * SaveAccess relies on BusinessId still naming the source business; the new record's id comes only
 * from the save result.
 */
using System;
using System.Linq;
namespace SmartPlatform
{
    class BusinessCopy
    {
        static string BaseUrl = "/admin/business/setting/copy/";
        public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
            switch (ActionType)
            {
                case "delete":
                    return DeleteAccess(User, RunOption, BaseDetail, BusinessId);
                case "save":
                    return SaveAccess(User, RunOption, BaseDetail, BusinessId);
                default:
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));
                case "":
                    using (AdvObjectItem pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();
                        AdvObjectItem button = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // The id travels as a query string. For example, BusinessId 12 gives
                        // "/admin/business/setting/advance/?businessId=12", which is passed to
                        // CreateUrl with the run option.
                        button.Action = User.CreateUrl(RunOption, "/admin/business/setting/advance/?businessId=" + BusinessId.ToString());
                        button.Title = new AdvObjectPart(User.Title(Titles.Back));
                        button.Image = new AdvObjectImage("Back.png");
                        return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/?businessId=" + BusinessId.ToString()), User.Title(Titles.ManageContent), ShowAccess(User, RunOption, BaseDetail, BusinessId), "", "", "", pageLinks, BaseDetail);
                    }
            }
        }
        public static ActionResult ShowAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
        {


            using (AdvObjectItem contents = new AdvObjectItem("Form", ComponentType.Form))
            {
                contents.Items = new AdvObjectItems();
                contents.Action = new ActionResult(BaseUrl);
                // The source id goes into a hidden field so that it is posted back along with the
                // text boxes.
                AdvObjectItem item = contents.Items.Add("BusinessId", ComponentType.Hidden);
                item.Value = new ActionResult(BusinessId.ToString());
                item = contents.Items.Add("BusinessName", ComponentType.TextBox);
                item.Title = new AdvObjectPart(User.Title(Titles.Name));
                item = contents.Items.Add("BusinessTitle", ComponentType.TextBox);
                item.Title = new AdvObjectPart(User.Title(Titles.Title));
                item = contents.Items.Add("BusinessDomain", ComponentType.TextBox);
                item.Title = new AdvObjectPart(User.Title(Titles.Domain));
                // Save posts the form with the Ultra Run type and names divMessage as its target.
                // The NoContainer division added next carries that name, so the two names must
                // stay equal.
                item = contents.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                item.Action = new ActionResult("/save/");
                item.Title = new AdvObjectPart(User.Title(Titles.Save));
                item.Class.Append("sp-btn-save");
                item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                item.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");
                item = contents.Items.Add("divMessage", ComponentType.Division);
                item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                return ElementCompiler.Compile(User, RunOption, contents, RunOption.DrawOption, BaseDetail);
            }
        }
        public static ActionResult DeleteAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
        {
            return new ActionResult(ResultType.Success);
        }
        public static ActionResult SaveAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId)
        {
            // Either insert or edit permission is enough. Any flag value other than true counts as
            // no permission, and the refusal is a note page rather than a script notice.
            if (RunOption.Access.CanInsert != true && RunOption.Access.CanEdit != true)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.InsertBusiness), User.Message(Messages.ErrorNotInsertAccess), "", "", "");
            }
            ActionMessage actionMessage;
            // CheckParam checks the two posted fields; on failure its note is appended to the
            // fixed warning text.
            if (!Application.CheckParam(BaseDetail, new string[]
            {
        "BusinessName",
        "BusinessTitle"
            }, out actionMessage))
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "Empty Business Name or Title" + actionMessage.Note, "");
            }
            BusinessBase Business = new BusinessBase(BaseDetail);
            // The id is forced to -1 whatever was posted, and the new business's id is then read
            // from Result.ResultId.
            Business.BusinessId = -1;
            SqlResult Result = BusinessControl.Save(User, RunOption, Business);
            if (Result.ResultType == ResultType.Success)
            {
                using (SqlOption option = new SqlOption())
                {
                    // BusinessId is still the source business here, so this query reads the
                    // source's non-deleted program links.
                    using (AdvData dt = Application.Query.ExecSQL(User, RunOption, option, "Select * from BusinessPrograms where (BusinessId=" + BusinessId.ToString() + ")and(Deleted=0)"))
                    {
                        while (dt.Read())
                        {
                            int ProgramId;
                            // Rows whose ProgramId does not parse as an int are skipped. Each link
                            // is saved under the new id. For example, three rows give three saves;
                            // if the second fails, only its connection save is skipped. Every
                            // program gets the same three posted connection values, and no failure
                            // inside this loop changes the final message.
                            if (int.TryParse(dt["ProgramId"].ToString(), out ProgramId))
                            {
                                SqlResult resultProgram = BusinessProgramControl.Save(User, RunOption, (int)Result.ResultId, ProgramId);
                                if (resultProgram.ResultType == ResultType.Success)
                                {
                                    BusinessProgramControl.SaveConnection(User, RunOption, (int)resultProgram.ResultId, BaseDetail["ProgramDataType"].ToString(), BaseDetail["ProgramDataVersion"].ToString(), BaseDetail["ProgramConnection"].ToString());
                                }
                            }
                        }
                    }
                }
                // On success the notice is followed by a script that shows BaseUrl.
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage(BaseUrl, ""));
            }
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
        }
    }
}
