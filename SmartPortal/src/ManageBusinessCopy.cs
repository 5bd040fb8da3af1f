/*
 * Creates a new business from a name, title and domain form, then copies the programs of an
 * existing business into it. Draw with no action shows the ShowBusiness form, whose Back link
 * returns to the advanced page of the source business. The form posts to BaseUrl, and the "save"
 * action runs SaveAccess. SaveAccess saves a new BusinessInfo, then walks the source business's
 * program rows. It saves each known program under the new business id and attaches the connection
 * fields from the same post.
 */
using System;
using System.Linq;
using SmartPlatform;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using System.Web;

internal static class ManageBusinessCopy
{
    /// <summary>
    /// This base path is fixed and, unlike ManageBusinessConnection, does not depend on
    /// Application.DefaultAdminUrl.
    /// </summary>
    static string BaseUrl = "/admin/business/copy/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            // The page URL adds businessId to BaseUrl, so the page keeps track of which business
            // is the source.
            case "": using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.CollectionList))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Back= PageLinks.Items.Add("Back", ComponentType.ControlButton,HtmlButtonType.Default);
                    Back.Action = User.CreateUrl(RunOption, "/admin/business/advance/?businessId=" + BusinessId.ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    string Title = User.Title(Titles.DataCell) + ":" + Code.GetBusinessTitle(BusinessId);
                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl,"/?businessId="+ BusinessId.ToString()), Title, ShowBusiness(User, RunOption, BaseDetail, BusinessId), "", "", "", PageLinks, BaseDetail);
                }
            case "delete": return DeleteAccess(User, RunOption, BaseDetail, BusinessId);
            case "save": return SaveAccess(User, RunOption, BaseDetail, BusinessId);
            default: return new ActionResult(User.Message(Messages.IllegalOperation));
        }
    }
    /// <summary>
    /// The form fields start empty. The posted values are later read back by SaveAccess.
    /// </summary>
    public static ActionResult ShowBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (AdvObjectItem ResultItem = new AdvObjectItem("Form", ComponentType.Form))
        {
            ResultItem.Items = new AdvObjectItems();
            ResultItem.Action = User.CreateUrl(RunOption, BaseUrl);
            ResultItem.Class.Append(PlatformClass.CommandPanel);
            // The hidden field sends the source business id back in the post.
            AdvObjectItem BusinessIdValue = ResultItem.Items.Add("BusinessId", ComponentType.InputHidden);
            BusinessIdValue.Value = new ActionResult(BusinessId.ToString());
            AdvObjectItem BusinessName = ResultItem.Items.Add("BusinessName", ComponentType.Text);
            BusinessName.Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem BusinessTitle = ResultItem.Items.Add("BusinessTitle", ComponentType.Text);
            BusinessTitle.Title = new AdvObjectPart(User.Title(Titles.Title));

            AdvObjectItem BusinessDomain = ResultItem.Items.Add("BusinessDomain", ComponentType.Text);
            BusinessDomain.Title = new AdvObjectPart(User.Title(Titles.Site));

            AdvObjectItem Save = ResultItem.Items.Add("Save", ComponentType.ControlButton, HtmlButtonType.Submit);
            Save.Action = new ActionResult("/save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.Submit));
            Save.Class.Append(PlatformClass.SaveButton);
            Save.Class.Append(PlatformClass.ProcessButton);
            Save.AddAttribute(ItemAttribute.Type, Ultra_Type.Save);
            Save.AddAttribute(ItemAttribute.Message, "divMessage");

            AdvObjectItem Message = ResultItem.Items.Add("divMessage", ComponentType.Division);
            Message.AddAttribute(ItemAttribute.DivisionType, HtmlDivisionType.Message.ToString());

            // Unlike the connection Form, this form is compiled with the request parameters.
            return ElementCompiler.Compile(User, RunOption, ResultItem, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    public static ActionResult DeleteAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        return new ActionResult(ResultType.Success);
    }

    public static ActionResult SaveAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // Either the Create or the Edit right is enough. Only a user with neither is refused.
        if (!RunOption.CheckAccess(User, AccessRole.Create) && !RunOption.CheckAccess(User, AccessRole.Edit))
        { return UltraPage.ShowNote(User, RunOption, ResultType.Permission, User.Title(Titles.NoEnough), User.Message(Messages.NoEnough)); }

        ActionMessage ActionResult;
        // BusinessName and BusinessTitle must both be present. Otherwise a notice is returned that
        // adds ActionResult.Note to the text, and nothing is saved.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "BusinessName", "BusinessTitle" }, out ActionResult))
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Password), "Empty Business Name or Title" + ActionResult.Note.ToString(), "");
        }
        else
        {
            BusinessInfo Info = new BusinessInfo(BaseDetail.GetList());
            // The posted list still holds the source BusinessId from the hidden field. Setting it
            // to -1 stops the save from targeting the source's id, and Result.ResultId is then
            // used as the new business id.
            Info.BusinessId = -1;
            SqlResult Result = BusinessHandler.Save(User, RunOption, Info);
            if (Result.ResultType == ResultType.Success)
            {
                // The rows come from the source business, identified by BusinessId.
                using (AdvData ProgramData = BusinessProgramHandler.Loads(User, RunOption, BusinessId))
                {
                    while (ProgramData.Read())
                    {
                        // A row whose ProgramId does not parse, or is not found in
                        // Application.Programs, is skipped, and the loop moves on.
                        if (Int32.TryParse(ProgramData["ProgramId"].ToString(), out int ProgramId))
                        {
                            ProgramInfo PInfo = Application.Programs[ProgramId];
                            if (PInfo != null)
                            {
                                // Each program is saved under the new business id, taken from
                                // Result.ResultId.
                                SqlResult ItemResult = BusinessProgramHandler.Save(User, RunOption, (int)Result.ResultId, PInfo);
                                if (ItemResult.ResultType == ResultType.Success)
                                {
                                    // The connection is saved only after the program save
                                    // succeeds. Every program gets the same ProgramDataType,
                                    // ProgramDataVersion and ProgramConnection values from the
                                    // post.
                                    BusinessProgramHandler.SaveConnection(User, RunOption, (int)ItemResult.ResultId, BaseDetail.Get("ProgramDataType"), BaseDetail.Get("ProgramDataVersion"), BaseDetail.Get("ProgramConnection"));
                                }
                            }
                        }
                    }
                }

                // The success notice is shown once, after the loop, whatever happened to each
                // program. The script then navigates to BaseUrl.
                return JavaScript.ShowNotice(User, LogType.Save, Titles.DataInformation, Messages.SuccessSave).Append(JavaScript.ShowPage(BaseUrl));
            }
            else return JavaScript.ShowNotice(User, RunOption, LogType.Fail, Titles.Save, Result);
        }
    }
}
