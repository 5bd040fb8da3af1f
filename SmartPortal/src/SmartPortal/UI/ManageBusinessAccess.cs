/*
 * Serves the business access admin route. Draw asks Code.GetActionType which action the request
 * under BaseUrl names, then hands the call to the matching Access method; every call gets the same
 * user, run option, request parameters and business id. When no action is named, Draw builds a
 * PageLinks bar of Back, Update and Enter buttons and renders the page through UltraPage.ShowPage,
 * with ShowAccess supplying the body. Any other action string returns a page-not-found message
 * instead of a page.
 */
using SmartPortal.Model;
using System;

namespace SmartPortal.UI {
    internal static class ManageBusinessAccess {
        /// <summary>
        /// Route prefix used both for action detection in Draw and for every URL this class builds,
        /// so changing it moves the matching and the generated links together.
        /// </summary>
        private static string BaseUrl= "/admin/business/access/";

        /*
         * نمایش صفحه
         */
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            // The returned action string is matched with C# switch rules, so a branch is chosen
            // only on exact, case-sensitive equality with a label; the empty string means no
            // action was named.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
                //حذف آیتم
                case "delete":
                    return DeleteAccess(User, RunOption, BaseDetail, BusinessId);

                //ذخیره آیتم
                case "save":
                    return SaveAccess(User, RunOption, BaseDetail, BusinessId);

                //ثبت آیتم جدید
                case "insert":
                    return InsertAccess(User, RunOption, BaseDetail, BusinessId);

                //بروز رسانی آیتم
                case "update":
                    return UpdateAccess(User, RunOption, BaseDetail, BusinessId);
                //نمایش صفحه
                case "":
                    // The button bar is created in a using block, so it is disposed only after the
                    // ShowPage call at the end of this block has returned; ShowPage must be done
                    // with it by then.
                    using (var Page = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem Back = Page.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                        // When _Source equals detail in any letter case, Back leads to the Detail
                        // page under the parent of BaseUrl; for BusinessId 7 the suffix is
                        // /Detail/?BusinessId=7. A missing or different _Source sends it to
                        // /admin/business/advance/?businessId=7 instead.
                        Back.Action = string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase) ? User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/?BusinessId=" + BusinessId) : User.CreateUrl(RunOption, "/admin/business/advance/?businessId=" + BusinessId);
                        Back.Title = new AdvObjectPart(User.Title(Titles._Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                        AdvObjectItem Update = Page.Items.Add("Update", ComponentType.Button, HtmlButtonType.Normal);
                        // Update and Enter both point back into this same route, with an update or
                        // insert segment and the business id in the query string.
                        Update.Action = User.CreateUrl(RunOption, BaseUrl, "/update/?businessId="+BusinessId);
                        Update.Title = new AdvObjectPart(User.Title(Titles._Update));
                        Update.Image = User.CreateIcon(RunOption, "/object/update.png");
                        // Update is flagged active here; Enter below gets the Off value for the
                        // same attribute.
                        Update.AddAttribute(ItemAttribute.Active, Ultra_Type.On);

                        AdvObjectItem Insert = Page.Items.Add("Enter", ComponentType.Button, HtmlButtonType.Normal);
                        Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?businessId=" + BusinessId);
                        Insert.Title = new AdvObjectPart(User.Title(Titles._Insert));
                        Insert.Image = User.CreateIcon(RunOption, "/object/insert.png");
                        Insert.AddAttribute(ItemAttribute.Active, Ultra_Type.Off.ToString());

                        // ShowAccess is evaluated as an argument, so its result becomes the page
                        // body. The page URL is BaseUrl joined with ?businessId=N through
                        // UltraUrl.Combine, and the title comes from Titles._Access.
                        return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/?businessId=" + BusinessId), User.Title(Titles._Access), ShowAccess(User, RunOption, BaseDetail, BusinessId), "", "", "", Page, BaseDetail);
                    }
                //بازگشت صفحه
                default:
                    // Any action string other than the five labels above ends here, returning the
                    // user's PageNotFound message rather than throwing.
                    return new ActionResult(User.Message(Messages.PageNotFound));
            }
        }

        /// <summary>
        /// لیست دسترسی ها
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="BusinessId"></param>
        /// <returns></returns>
        public static ActionResult ShowAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            return new ActionResult(ResultType.Ok);
        }

        /// <summary>
        /// افزودن دسترسی جدید
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="BusinessId"></param>
        /// <returns></returns>
        public static ActionResult InsertAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            return new ActionResult(ResultType.Ok);
        }

        public static ActionResult UpdateAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            return new ActionResult(ResultType.Ok);
        }

        /// <summary>
        /// حذف دسترسی
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="BusinessId"></param>
        /// <returns></returns>
        public static ActionResult DeleteAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            return new ActionResult(ResultType.Ok);
        }

        /// <summary>
        /// ذخیره دسترسی
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="BusinessId"></param>
        /// <returns></returns>
        public static ActionResult SaveAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            return new ActionResult(ResultType.Ok);
        }

    }

}
