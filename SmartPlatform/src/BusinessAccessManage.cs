/*
 * Routes requests for one business's access settings, using the action string that
 * Code.GetActionType derives against BaseUrl. An empty action renders the landing page, whose
 * toolbar links back to the business's advanced settings and to the update and insert actions,
 * each carrying businessId in the query. The named actions delegate to the handler methods below,
 * and any other action returns the not-found message. Each handler, including ShowAccess, which
 * supplies the landing page body, returns a plain success result.
 */
using System;

using System.Web;



class BusinessAccessManage {
    private static string BaseUrl = "/admin/business/setting/access/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {

        string Action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        // default is written before case "", but C# matches cases by value, not by position. Only
        // strings other than the five listed reach the not-found message.
        switch (Action) {
            case "delete": return DeleteAccess(User, RunOption, BaseDetail, BusinessId);
            case "save": return SaveAccess(User, RunOption, BaseDetail, BusinessId);
            case "insert": return InsertAccess(User, RunOption, BaseDetail, BusinessId);
            case "update": return UpdateAccess(User, RunOption, BaseDetail, BusinessId);
            default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            case "":
                using(AdvObjectItem ToolbarObject = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
                    ToolbarObject.Items = new AdvObjectItems();

                    AdvObjectItem Back = ToolbarObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    // The business id is appended to every link so that the handlers reached from
                    // this toolbar receive the same business. For BusinessId 7 this link becomes
                    // /admin/business/setting/advance/?businessId=7.
                    Back.Action = User.CreateUrl(RunOption, "/admin/business/setting/advance/?businessId=" + BusinessId.ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = new AdvObjectImage("Back.png");

                    Back = ToolbarObject.Items.Add("Update", ComponentType.Button, HtmlButtonType.Ultra);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/update/?businessId=" + BusinessId.ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.Update));
                    Back.Image = new AdvObjectImage("update.png");
                    // Update is marked Ultra_Type.Run. Enter, below, is marked Ultra_Type.Dialog,
                    // passed in its string form.
                    Back.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                    Back = ToolbarObject.Items.Add("Enter", ComponentType.Button, HtmlButtonType.Ultra);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?businessId=" + BusinessId.ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Back.Image = new AdvObjectImage("insert.png");
                    Back.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());

                    // The page URL is built with the same businessId query, and the page body
                    // comes from ShowAccess.
                    return UltraPage.ShowPage(User, RunOption,
                                            UltraUrl.Combine(BaseUrl, "/?businessId=" + BusinessId.ToString()),
                                            User.Title(Titles.ManageContent), ShowAccess(User, RunOption, BaseDetail, BusinessId),
                                                                                    "", "", "", ToolbarObject, BaseDetail);
                } // end of Toolbar using
        } // end of switch
    } // end of Draw




    /// <summary>
    /// Returns a success result without reading its arguments; Draw places it as the page body.
    /// </summary>
    public static ActionResult ShowAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {

        return new ActionResult(ResultType.Success);

    } // end of ShowAccess
    public static ActionResult InsertAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {

        return new ActionResult(ResultType.Success);

    } // end of InsertAccess
    public static ActionResult UpdateAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {

        return new ActionResult(ResultType.Success);

    } // end of UpdateAccess
    public static ActionResult DeleteAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {

        return new ActionResult(ResultType.Success);

    } // end of DeleteAccess
    public static ActionResult SaveAccess(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
        return new ActionResult(ResultType.Success);
    } // end of SaveAccess

}
