/*
 * Builds the admin page that exports one business's data and answers that page's two AJAX buttons.
 * Draw loads the selected business once, asks Code.GetActionType which action the request names
 * relative to BaseUrl, and passes that business to show, Business or All. show renders a form that
 * holds the business id and two buttons, and each button's reply is written into the form's
 * Message division. Business returns the business as JSON text. All writes the same kind of JSON
 * to a dated file under /Files/Backup/ and returns a link to that file.
 */
using System;

namespace SmartPortal.SYSTEM
{
    using Business = global::Business;
    public class ManageBusinessExport
    {
        /// <summary>
        /// BaseUrl is shared by the form action, the back link and the action detection in Draw, so
        /// the relative button actions /Business/ and /All/ resolve under it.
        /// </summary>
        static string BaseUrl = "/admin/business/export/";

        /// <summary>
        /// The page (its own address or "show") and its two buttons' actions are routed here; any
        /// other action returns the invalid-action message.
        /// </summary>
        internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            // The business is looked up before the action is known, so every branch performs this
            // lookup, including the invalid-action reply.
            var SelectBusiness = User.Business(RunOption, BusinessId);
            var Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (Action)
            {
                // An empty action means the request addressed BaseUrl itself.
                case "":
                case "show":
                    return show(User, RunOption, BaseDetail, SelectBusiness);
                // The page's two buttons post to /Business/ and /All/.
                case "business":
                    return Business(User, RunOption, BaseDetail, SelectBusiness);
                case "all":
                    return All(User, RunOption, BaseDetail, SelectBusiness);

                default:
                    return new ActionResult(User.Message(Messages.InvalidAction));
            }
        }

        internal static ActionResult show(AdvUser User, RunOption RunOption, Parameters BaseDetail, Business SelectBusiness)
        {
            using (var Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                // The form posts to BaseUrl, so the button actions come back through Draw's
                // switch.
                var UltraView = Page.Items.Add("Form", ComponentType.Form);
                UltraView.Items = new AdvObjectItems();
                UltraView.Action = User.CreateUrl(RunOption, BaseUrl);
                UltraView.Class.Append(PlatformClass.FormPanel);
                // Carries the selected business id with each button post.
                var div = UltraView.Items.Add("BusinessId", ComponentType.InputNumber);
                div.Value = new ActionResult(SelectBusiness.BusinessId.ToString());
                var Backup = UltraView.Items.Add("Business", ComponentType.Button, HtmlButtonType.Ajax);
                Backup.Title = new AdvObjectPart(User.Title(Titles.Business));
                Backup.Action = new ActionResult("/Business/");
                Backup.Class.Append(PlatformClass.Button);
                Backup.Class.Append(PlatformClass.Primary);
                // RunType Compile with RunCode "Message" points each button's reply at the
                // division named Message below, so the JSON or link appears inside the page.
                Backup.AddAttribute(ItemAttribute.RunType, Ultra_Type.Compile);
                Backup.AddAttribute(ItemAttribute.RunCode, "Message");

                var Backup1 = UltraView.Items.Add("All", ComponentType.Button, HtmlButtonType.Ajax);
                Backup1.Title = new AdvObjectPart(User.Title(Titles.ProgramAll));
                Backup1.Action = new ActionResult("/All/");
                Backup1.Class.Append(PlatformClass.Button);
                Backup1.Class.Append(PlatformClass.Primary);
                Backup1.AddAttribute(ItemAttribute.RunType, Ultra_Type.Compile);
                Backup1.AddAttribute(ItemAttribute.RunCode, "Message");

                // This name must stay "Message", because both buttons' RunCode refers to it.
                UltraView.Items.Add("Message", ComponentType.Division);

                // ShowPage is called inside this using block so that PageLinks is still undisposed
                // while the page is built.
                using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();
                    var _Link_Back = PageLinks.Items.Add("Back", ComponentType.Button);
                    _Link_Back.Action = User.CreateUrl(RunOption, BaseUrl);
                    _Link_Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _Link_Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The page title is the Backup title, a colon, then the business title for the
                    // selected id.
                    var Title = User.Title(Titles.Backup) + ":" + Code.GetBusinessTitle(SelectBusiness.BusinessId);

                    return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Backup", "", "", PageLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Produces {"Businesses":[{...fields of the business...}]}, a one-element array, and shows
        /// the text through PortalPage.ShowJson; nothing is written to disk.
        /// </summary>
        internal static ActionResult Business(AdvUser User, RunOption RunOption, Parameters BaseDetail, Business SelectBusiness)
        {
            using (var Json = new Json())
            {
                var Items = Json.Add("Businesses", "");
                Items.Type = DataType.Array;
                Items.Items = new JsonArray();

                // Array elements carry no key, so the name is empty.
                var _Items = Items.Items.Add("", "");
                _Items.Type = DataType.Object;
                _Items.Items = SelectBusiness.ToJson().ToArray();

                return PortalPage.ShowJson(User, RunOption, Json.ToString(), Titles.Business, BaseUrl, BaseUrl, BaseDetail);
            }
        }

        /// <summary>
        /// Builds the same one-element structure as Business, but under the key "Programs", saves
        /// it as a file and answers with a link to it.
        /// </summary>
        internal static ActionResult All(AdvUser User, RunOption RunOption, Parameters BaseDetail, Business SelectBusiness)
        {
            using (var Json = new Json())
            {
                var Items = Json.Add("Programs", "");
                Items.Type = DataType.Array;
                Items.Items = new JsonArray();

                var _Items = Items.Items.Add("", "");
                _Items.Type = DataType.Object;
                _Items.Items = SelectBusiness.ToJson().ToArray();

                // The business name is followed directly by the date in yyyy-MM-dd form, taken
                // from the CalendarType.Persia calendar, with no separator. Two exports of the
                // same business on one day therefore produce the same file name.
                var FileName = SelectBusiness.BusinessName + AdvDate.ToString(User, RunOption, CalendarType.Persia, DateTime.Now, "yyyy-MM-dd") + ".json";
                var FileLocation = "/Files/Backup/";

                var Saved = Application.Files.SaveFile(User, RunOption, new ActionResult(Json.ToString()), FileLocation + FileName, true);

                // The link uses the same location plus name that was passed to SaveFile.
                return PortalPage.ShowLink(User, RunOption, FileLocation + FileName, Titles.Business, BaseUrl, BaseUrl, BaseDetail);
            }
        }
    }
}
