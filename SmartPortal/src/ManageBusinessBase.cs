/*
 * Builds the admin page for viewing and editing a business's two connection settings, and handles
 * the form's save post. Draw looks up the business by id, asks Code.GetActionType which action the
 * request carries, and then either wraps the form from ShowConnection in a page with a Back link
 * or hands off to SaveConnection. ShowConnection renders a form whose Save button posts back under
 * BaseUrl. SaveConnection checks the user's role and the required fields, persists through
 * BusinessHandler, then copies the submitted values onto the business and refreshes the cached
 * entry.
 */
using System;
using SmartPlatform;
using SmartFramework;
internal static class ManageBusinessBase {
    /// <summary>
    /// One route serves as the page address, the form action and the reload target after a save;
    /// its parent route is used for the Back link.
    /// </summary>
    private static string BaseUrl = "/admin/business/base/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {

        Business SelectBusiness = Application.Businesses[BusinessId];

        // An unknown id returns a plain "error" result before any action is resolved.
        if (SelectBusiness == null) {
            return new ActionResult("error");
        }
        ActionResult R;
        // An empty action type means plain display and "save" goes to SaveConnection; any other
        // action returns ActionNotValid.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
            case "":
                using (AdvObjectItem BaseItem = new AdvObjectItem("PageLinks", ComponentType.PageTable)) {
                    BaseItem.Items = new AdvObjectItems();

                    AdvObjectItem AddButton = BaseItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Action);
                    AddButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                    // A _Source of "detail", in any letter case, sends Back to the parent's Detail
                    // page; any other value sends it to the parent list. Both keep the business id
                    // in the query.
                    if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase)) {
                        AddButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/?BusinessId=" + BusinessId);
                    } else {
                        AddButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/?businessId=" + BusinessId);
                    }
                    AddButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // The compiled connection form is the page body and BaseItem supplies the link
                    // bar; the call sits inside the using block so BaseItem is still alive while
                    // the page is built.
                    R = UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/?businessId=" + BusinessId), User.Title(Titles.Connection), ShowConnection(User, RunOption, BaseDetail, SelectBusiness), "", "", "", BaseItem, BaseDetail);
                }
                break;
            case "save": return SaveConnection(User, RunOption, BaseDetail, SelectBusiness); 

            default: return new ActionResult(User.Message(Messages.ActionNotValid));
        }
        return R;
    }

    public static ActionResult ShowConnection(AdvUser User, RunOption RunOption, Parameters BaseDetail, Business SelectBusiness) {
        using (AdvObjectItem Base = new AdvObjectItem("Page", ComponentType.Section)) {
            Base.Items = new AdvObjectItems();

            AdvObjectItem Form = Base.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.TextRight);

            // The hidden BusinessId field carries the id back on post, which is how Draw finds the
            // business again for a save.
            AdvObjectItem BusinessId = Form.Items.Add("BusinessId", ComponentType.Hidden);
            BusinessId.Value = new ActionResult(SelectBusiness.BusinessId.ToString());

            AdvObjectItem txtBusinessConnection = Form.Items.Add("BusinessConnection", ComponentType.TextBox);
            txtBusinessConnection.Title = new AdvObjectPart(User.Title(Titles.Connection));
            // Both stored values pass through Application.GetDecryptConnection before they are put
            // into the text boxes.
            txtBusinessConnection.Value = new ActionResult(Application.GetDecryptConnection(SelectBusiness.BusinessConnection));
            txtBusinessConnection.Class.Append("sp-html");
            txtBusinessConnection.Note = new AdvObjectPart("Application connection(Business and user data)");
            AdvObjectItem txtBusinessData = Form.Items.Add("BusinessData", ComponentType.TextBox);
            txtBusinessData.Title = new AdvObjectPart(User.Title(Titles.Data));
            txtBusinessData.Value = new ActionResult(Application.GetDecryptConnection(SelectBusiness.BusinessData));
            txtBusinessData.Class.Append("sp-html");
            txtBusinessData.Note = new AdvObjectPart("Database connection(for all programs)");
            AdvObjectItem btnSave = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            btnSave.Action = new ActionResult("/save/");
            btnSave.Title = new AdvObjectPart(User.Title(Titles.Save));
            btnSave.Class.Append(PlatformClass.Left);
            btnSave.Class.Append(PlatformClass.Padding);
            // ResultId names the divMessage section added just below, which the Save reply is tied
            // to.
            btnSave.AddAttribute(ItemAttribute.PostType, Ultra_Type.TextHtml);
            btnSave.AddAttribute(ItemAttribute.ResultId, "divMessage");

            AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Section);
            divMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Message.ToString());
            // Compile runs inside the using block so Base and its items are not disposed before
            // rendering.
            return ElementCompiler.Compile(User, RunOption, Base, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    public static ActionResult SaveConnection(AdvUser User, RunOption RunOption, Parameters BaseDetail, Business SelectBusiness) {

        // Either the Developer or the Administrator role is enough; all other users get an
        // Unauthorised note.
        if (!RunOption.CheckAccess(User, AccessRole.Developer) && !RunOption.CheckAccess(User, AccessRole.Administrator)) {
            return UltraPage.ShowNote(User, RunOption, ResultType.Unauthorised, User.Title(Titles.Information), User.Message(Messages.AccessDenied), "", "", "");
        }
        ActionMessage OutMessage;
        // Both fields are required; the note from OutMessage is appended to the error text.
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "BusinessConnection", "BusinessData" }, out OutMessage)) {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Empty Business Connection or Data" + OutMessage.Note.ToString(), "");
        }
        SqlResult OutResult = BusinessHandler.SaveConnection(User, RunOption, SelectBusiness, BaseDetail.GetList());
        if (OutResult.ResultType == ResultType.Success) {
            // The in-memory business changes only after a successful save, and each field is
            // copied only when non-empty, so a blank field keeps its earlier value.
            if (!BaseDetail.IsNullOrEmpty("BusinessConnection")) {
                SelectBusiness.BusinessConnection = BaseDetail["BusinessConnection"].ToString();
            }
            if (!BaseDetail.IsNullOrEmpty("BusinessData")) {
                SelectBusiness.BusinessData = BaseDetail["BusinessData"].ToString();
            }
            // The entry in Application.Businesses is fetched again by id and updated from
            // SelectBusiness; if it is no longer there, the update is skipped.
            Business myBusiness = Application.Businesses[SelectBusiness.BusinessId];
            if (myBusiness != null) myBusiness.Update(User, RunOption, SelectBusiness);
            // The success notice is followed by a script that reloads this page for the same
            // business id.
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Success, Messages.ActionComplete, "", "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "?BusinessId=" + SelectBusiness.BusinessId), ""));
        } else {
            // On failure the whole SqlResult goes into the notice and the in-memory business is
            // left unchanged.
            return JavaScript.ShowNotice(User, RunOption, LogType.Error_Record, Titles.Error_Record, OutResult);
        }
    }
}
