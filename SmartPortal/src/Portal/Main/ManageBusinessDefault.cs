/*
 * Serves the admin pages that list, create, edit, delete and export a business's default-settings
 * records, all under the one BaseUrl. Draw reads the action from the request and routes it. The
 * bare address gives the full page from Show, which wraps the grid built by Search. Insert and
 * edit both render the same Form, which posts back to the save or delete action, while export
 * needs a parsable BusinessDefaultId. After a successful save or delete through
 * BusinessDefaultHandler, InitialDefault runs on the user's business object for BusinessId before
 * the notice is returned.
 */
using System;

namespace Portal.Main {
    public static class ManageBusinessDefault {
        /// <summary>
        /// Entry point for every request under BaseUrl. The action string comes from
        /// Code.GetActionType over the request parameters. The "", show, insert, save and import
        /// actions run without any BusinessDefaultId, while export, edit and delete fall to the
        /// default branch and need one. BusinessId is passed on from the caller as it is and is not
        /// checked here.
        /// </summary>
        internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            Int32 BusinessDefaultId;
            string vAction = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (vAction) {
                // The business's detail page links the bare address: the full page built by Show.
                case "":
                    return Show(User, RunOption, BaseDetail, BusinessId);
                // The show action returns only the compiled grid from Search, without the page
                // frame, links and title that Show adds around it.
                case "show":
                    return Search(User, RunOption, BaseDetail, BusinessId);
                // Insert and save are routed on BusinessId alone; for save, any record id travels
                // inside the posted parameters that SaveDefault hands to the new BusinessDefault.
                case "insert":
                    return EnterDefault(User, RunOption, BaseDetail, BusinessId);
                case "save":
                    return SaveDefault(User, RunOption, BaseDetail, BusinessId);
                case "import":
                    return Import(User, RunOption, BaseDetail);
                default:
                    // Example: action "edit" with BusinessDefaultId "12" parses and reaches
                    // EditDefault with 12. With "abc" or no BusinessDefaultId, TryParse fails or
                    // IsNull is true, and the not-found note below is returned whatever the action
                    // was.
                    if (!BaseDetail.IsNull("BusinessDefaultId") && Int32.TryParse(BaseDetail["BusinessDefaultId"].ToString(), out BusinessDefaultId)) {
                        // The action is read again from the same parameter list; any action other
                        // than the three below, even with a valid id, ends in the invalid-request
                        // message.
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
                            case "export":
                                return Export(User, RunOption, BaseDetail, BusinessDefaultId);
                            case "edit":
                                return EditDefault(User, RunOption, BaseDetail, BusinessId, BusinessDefaultId);
                            case "delete":
                                return DeleteDefault(User, RunOption, BaseDetail, BusinessId, BusinessDefaultId);
                        }
                        return new ActionResult(User.Message(Messages.InvalidRequest));
                    }
                    // Reached when BusinessDefaultId is missing or not a whole number; the note
                    // suggests checking the entry.
                    return UltraPage.ShowNote(User, RunOption, ResultType.Failed, Titles.Attention, Messages.NotFound, new Enum[] { Suggestions.CheckEntry }, "", "");
            }
        }
        /// <summary>
        /// Builds the full list page: a link bar with Back and Insert, a title naming the business,
        /// and the grid from Search as the body. All of these go to UltraPage.ShowPage with the
        /// "Start" layout name and BaseDetail.
        /// </summary>
        internal static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            using (AdvObjectItem oLinks = new AdvObjectItem("PageLinks", ComponentType.Links)) {
                oLinks.Items = new AdvObjectItems();
                AdvObjectItem oLink = oLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Link);
                // The Back target depends on where the user came from. A _Source of "detail" in
                // any letter case returns to the business's detail page under the parent of
                // BaseUrl; Form's Back link sends "Detail", which matches. Any other or missing
                // _Source returns to the parent address itself, and both forms carry BusinessId in
                // the query string.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                    oLink.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "/detail/?BusinessId=" + BusinessId.ToString());
                else
                    oLink.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "?BusinessId=" + BusinessId.ToString());
                oLink.Title = new AdvObjectPart(User.Language.GetString("Back"));
                oLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Insert opens the empty form for this business; SetAccess below ties the link to
                // the Add role for this user.
                oLink = oLinks.Items.Add("Insert", ComponentType.Link, HtmlButtonType.Link);
                oLink.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?BusinessId=" + BusinessId.ToString());
                oLink.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                oLink.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                oLink.AddAttribute(ItemAttribute.Tag, Ultra_Type.Delete.ToString());
                oLink.AddAttribute(ItemAttribute.TagMinVal, "0.8");
                oLink.AddAttribute(ItemAttribute.TagMaxVal, "0.6");
                oLink.SetAccess(User, RunOption, AccessRole.Add);
                // Example: for business 7 the title is the localised Business title, a colon, then
                // whatever Code.GetBusinessTitle returns for 7.
                String vTitle = User.Title(Titles.Business) + ":" + Code.GetBusinessTitle(BusinessId);
                return UltraPage.ShowPage(User, RunOption, BaseUrl, vTitle, Search(User, RunOption, BaseDetail, BusinessId), "Start", "", "", oLinks, BaseDetail);
            }
        }
        /// <summary>
        /// Builds a table of the BusinessDefault records that BusinessDefaultHandler.Loads returns
        /// for the business and compiles it with the request parameters; both the show action and
        /// Show use this output. Columns appear in the order they are added: row number, the data
        /// fields, the Edit link and, for users allowed to delete, the Delete link.
        /// </summary>
        internal static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            using (AdvObjectItem oGrid = new AdvObjectItem("Grid", ComponentType.Table)) {
                oGrid.Items = new AdvObjectItems();
                oGrid.Data = BusinessDefaultHandler.Loads(User, RunOption, BusinessId);

                // The first column is not a data field: its value is the template expression
                // [inc(_index)] under the NO title, centred in a 35-wide column.
                AdvObjectItem oItem = oGrid.Items.Add("Row", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.NO));
                oItem.Value = new ActionResult("[inc(_index)]");
                oItem.Class.Append("sp-center");
                oItem.ItemWidth = 35;

                // *** Table Fields ***
                oItem = oGrid.Items.Add("BusinessId", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.BusinessId));

                oItem = oGrid.Items.Add("LanguageId", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.Language));

                oItem = oGrid.Items.Add("DefaultDirectory", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
                oItem.ItemMinWidth = 75;
                oItem.ItemWidth = 100;
                oItem.ItemIsCompiled = false;

                oItem = oGrid.Items.Add("DefaultPage", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
                oItem.ItemMinWidth = 75;
                oItem.ItemWidth = 100;
                oItem.ItemIsCompiled = false;

                oItem = oGrid.Items.Add("DefaultObject", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
                oItem.ItemMinWidth = 100;
                oItem.ItemWidth = 100;
                oItem.ItemIsCompiled = false;

                oItem = oGrid.Items.Add("DefaultComplete", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.DefaultComplete));
                oItem.ItemMinWidth = 100;
                oItem.ItemWidth = 100;
                oItem.ItemIsCompiled = false;

                oItem = oGrid.Items.Add("DefaultService", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.DefaultService));
                oItem.ItemMinWidth = 100;
                oItem.ItemWidth = 100;
                oItem.ItemIsCompiled = false;

                oItem = oGrid.Items.Add("DefaultSecurity", ComponentType.Col);
                oItem.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurity));
                oItem.ItemMinWidth = 100;
                oItem.ItemWidth = 100;
                oItem.ItemIsCompiled = false;

                // Each row's Edit link points at the edit action with this BusinessId and the
                // token [BusinessDefaultId] in its query string, written in the same bracket form
                // as the row-number expression. Draw's default branch needs that id to be a whole
                // number. The link is titled View and requires the View role.
                oItem = oGrid.Items.Add("Edit", ComponentType.Link, HtmlButtonType.Link);
                oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?BusinessId=" + BusinessId.ToString() + "&BusinessDefaultId=[BusinessDefaultId]");
                oItem.Title = new AdvObjectPart(User.Title(Titles.View));
                oItem.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                oItem.ItemWidth = 35;
                oItem.SetAccess(User, RunOption, AccessRole.View);
                oItem.AddAttribute(ItemAttribute.Tag, Ultra_Type.Edit);

                // The Delete column is added only when the user may delete (administrators have no
                // Access rows). SetAccess below then applies the Delete role to the link as well.
                if (RunOption.CheckAccess(User, AccessRole.CanDelete)) {
                    oItem = oGrid.Items.Add("Delete", ComponentType.Link, HtmlButtonType.Link);
                    // This link reaches DeleteDefault without Confirm, so following it shows the
                    // confirmation form first rather than deleting.
                    oItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" + BusinessId.ToString() + "&BusinessDefaultId=[BusinessDefaultId]");
                    oItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    oItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                    oItem.ItemWidth = 35;
                    oItem.SetAccess(User, RunOption, AccessRole.Delete);
                    oItem.AddAttribute(ItemAttribute.Tag, Ultra_Type.Delete);
                    oItem.AddAttribute(ItemAttribute.TagMinVal, 0.5);
                    oItem.AddAttribute(ItemAttribute.TagMaxVal, 0.5);
                }
                // Compiles the grid with the request's draw option and parameter list; oGrid is
                // disposed when the using block ends.
                return ElementCompiler.Compile(User, RunOption, oGrid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
        /// <summary>
        /// Two-step delete driven by the Confirm parameter. Without Confirm it returns a small form
        /// that repeats BusinessId and BusinessDefaultId as hidden fields, with Confirm set to
        /// true. The second request to the delete action therefore carries everything Draw needs to
        /// route back here.
        /// </summary>
        private static ActionResult DeleteDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessDefaultId) {
            if (BaseDetail["Confirm"] is null)
                using (AdvObjectItem oPage = new AdvObjectItem("Page", ComponentType.Div)) {
                    oPage.Items = new AdvObjectItems();
                    AdvObjectItem oForm = oPage.Items.Add("Form", ComponentType.Form);
                    oForm.Items = new AdvObjectItems();
                    // The form posts to BaseUrl itself; the button below supplies the /delete/
                    // action for the submit.
                    oForm.Action = User.CreateUrl(RunOption, BaseUrl);

                    AdvObjectItem oField = oForm.Items.Add("Confirm", ComponentType.Input_Hidden);
                    oField.Value = new ActionResult("true");

                    oField = oForm.Items.Add("BusinessId", ComponentType.Input_Hidden);
                    oField.Value = new ActionResult(BusinessId.ToString());

                    oField = oForm.Items.Add("BusinessDefaultId", ComponentType.Input_Hidden);
                    oField.Value = new ActionResult(BusinessDefaultId.ToString());

                    AdvObjectItem oButton = oForm.Items.Add("Delete", ComponentType.Link, HtmlButtonType.Button);
                    oButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    oButton.Action = new ActionResult("/delete/");
                    oButton.AddAttribute(ItemAttribute.Tag, Ultra_Type.Submit);
                    // The Note value "Message" is the name of the empty div added after the form.
                    oButton.AddAttribute(ItemAttribute.Note, "Message");

                    AdvObjectItem oMessage = oPage.Items.Add("Message", ComponentType.Div);
                    return ElementCompiler.Compile(User, RunOption, oPage, RunOption.DrawOption, BaseDetail.GetList());
                }

            // Only a Confirm value that Code.CheckBoolean accepts as true runs the delete;
            // any other present value answers with an information notice and leaves the record as
            // it is.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString())) {
                // On success, InitialDefault runs on the user's business object for BusinessId.
                // The notice is then joined with a JavaScript.ShowPage call that opens the
                // business's list address.
                var vResult = BusinessDefaultHandler.Delete(User, RunOption, BusinessDefaultId);
                if (vResult.ResultType == ResultType.Successful) {
                    User.Business(RunOption, BusinessId).InitialDefault(User, RunOption);
                    // Example: for business 7 the page opened after the notice is UltraUrl.Combine
                    // of BaseUrl and "/?BusinessId=7", which Draw sends to Show.
                    return JavaScript.ShowNotice(LogType.Delete, User.Title(Titles.Successful), User.Message(Messages.Deleted), "").Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?BusinessId=" + BusinessId.ToString()), ""));
                }

                // A failed delete returns the handler's result as an error notice, and
                // InitialDefault is not run.
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, vResult);
            } else
                return JavaScript.ShowNotice(LogType.Information, User.Message(Messages.UnSuccessOperation), User.Message(Messages.ConfirmInformation), "");
        }
        /// <summary>
        /// Saves a record posted from Form. Every name in the list must pass
        /// Application.CheckParam; a failure is logged as a warning and answered with an error
        /// notice that appends vActionMessage.Note, and nothing is saved. Fields the form sends
        /// outside that list, such as DefaultNotification or the App tab fields, are not checked
        /// here.
        /// </summary>
        private static ActionResult SaveDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            ActionMessage vActionMessage;
            if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "ApplicationClassId", "DefaultThemes", "DefaultDirectory", "DefaultPage", "DefaultObject", "DefaultBrowse", "DefaultComplete", "DefaultLogin", "DefaultAlert" }, out vActionMessage)) {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.InvalidRequest, Titles.Attention, Messages.NotCompleted, "");
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.NotCompleted) + vActionMessage.Note.ToString(), "");
            }
            // An ApplicationClassId that is null or not a whole number leaves the index at 0, so
            // the lookup below uses entry 0 of Application.ApplicationInfo.Classes. Example: "3"
            // gives Classes[3], "x" gives Classes[0].
            var vApplicationClassId = 0;
            if (!BaseDetail.IsNull("ApplicationClassId") && Int32.TryParse(BaseDetail["ApplicationClassId"].ToString(), out Int32 applicationClassIdResult))
                vApplicationClassId = applicationClassIdResult;

            // The BusinessDefault is built from the whole posted list and disposed when the using
            // block ends, after the handler's Save has returned.
            using (BusinessDefault vDefault = new BusinessDefault(BaseDetail.GetList())) {
                // BusinessId comes from the routed argument and overwrites any BusinessId that the
                // posted list put into the new BusinessDefault; the class is the posted one.
                vDefault.BusinessId = BusinessId;
                vDefault.ApplicationClass = Application.ApplicationInfo.Classes[vApplicationClassId];

                // On success, InitialDefault runs on the user's business object for BusinessId,
                // and the notice joins the Saved and Reconnect messages with a newline. On failure
                // the handler's result becomes an error notice and InitialDefault is skipped.
                var vResult = BusinessDefaultHandler.Save(User, RunOption, vDefault);
                if (vResult.ResultType == ResultType.Successful) {
                    User.Business(RunOption, BusinessId).InitialDefault(User, RunOption);
                    return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Successful), User.Message(Messages.Saved) + "\n" + User.Message(Messages.Reconnect), "");
                }

                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, vResult);
            }
        }
        private static ActionResult EnterDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId) {
            // Insert renders Form around a new empty BusinessDefault, so every field and the
            // hidden BusinessDefaultId start from that object's own values; the object is disposed
            // once Form has built the page.
            using (BusinessDefault vDefault = new BusinessDefault()) {
                return Form(User, RunOption, vDefault, BusinessId, BaseDetail);
            }
        }
        /// <summary>
        /// When BusinessDefaultHandler.Load returns null for the id, a new empty BusinessDefault is
        /// used, so an unknown id shows the same blank form as insert instead of an error.
        /// </summary>
        private static ActionResult EditDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessDefaultId) {
            BusinessDefault vDefault;
            if ((vDefault = BusinessDefaultHandler.Load(User, RunOption, BusinessDefaultId)) == null)
                vDefault = new BusinessDefault();

            return Form(User, RunOption, vDefault, BusinessId, BaseDetail);
        }
        /// <summary>
        /// Builds the page shared by insert and edit, filled from Default. The form posts to
        /// BaseUrl, and its Save and Delete buttons add the /save/ and /delete/ actions. The hidden
        /// BusinessDefaultId and BusinessId fields carry the record and business into SaveDefault
        /// or DeleteDefault. Fields are split over three tabs, Global, Web and App, and every
        /// visible field shares tab index 6.
        /// </summary>
        private static ActionResult Form(AdvUser User, RunOption RunOption, BusinessDefault Default, int BusinessId, Parameters BaseDetail) {
            using (AdvObjectItem oForm = new AdvObjectItem("Form", ComponentType.Form)) {
                oForm.Items = new AdvObjectItems();
                oForm.Action = User.CreateUrl(RunOption, BaseUrl);
                oForm.Class.Append(PlatformClass.formAdvance);

                AdvObjectItem oField = oForm.Items.Add("BusinessDefaultId", ComponentType.Input_Hidden);
                oField.Value = new ActionResult(Default.BusinessDefaultId.ToString());

                oField = oForm.Items.Add("BusinessId", ComponentType.Input_Hidden);
                oField.Value = new ActionResult(BusinessId.ToString());
                oField.ItemIsRequired = true;

                // The class list comes from Application.ApplicationInfo.Classes, showing ClassName
                // and posting ApplicationClassId. A record with no ApplicationClass leaves the
                // required combo without a selected value.
                oField = oForm.Items.Add("ApplicationClassId", ComponentType.ComboBox);
                oField.Title = new AdvObjectPart(User.Title(Titles.ApplicationClass));
                if (Default.ApplicationClass != null)
                    oField.Value = new ActionResult(Default.ApplicationClass.ApplicationClassId.ToString());
                oField.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
                oField.AddAttribute(ItemAttribute.DataText, "ClassName");
                oField.AddAttribute(ItemAttribute.DataValue, "ApplicationClassId");
                oField.ItemIsRequired = true;

                AdvObjectItem oTabCtrl = oForm.Items.Add("TabList", ComponentType.TabCtrl);
                oTabCtrl.Items = new AdvObjectItems();

                AdvObjectItem oTabPage = oTabCtrl.Items.Add("TabGlobal", ComponentType.TabPage);
                oTabPage.Title = new AdvObjectPart(User.Title(Titles.Global));
                oTabPage.Items = new AdvObjectItems();

                AdvObjectItem oFrame = oTabPage.Items.Add("TabFrame", ComponentType.Frame);
                oFrame.Items = new AdvObjectItems();

                // The Global tab holds the directory, notification and security fields and the two
                // select-action fields; each text field gets the sp-ltr class.
                oField = oFrame.Items.Add("DefaultDirectory", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
                oField.Value = new ActionResult(Default.DefaultDirectory);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Default Directory");
                oField.ItemIsCompiled = false;

                oField = oFrame.Items.Add("DefaultNotification", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultNotification));
                oField.Value = new ActionResult(Default.DefaultNotification);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.ItemIsCompiled = false;

                oField = oFrame.Items.Add("DefaultSecurity", ComponentType.ComboBox);
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurity));
                // The security level is held as its enum number, so the combo is given that
                // integer as text; Code.ToData builds the options from the UserSecurity type.
                oField.Value = new ActionResult(((int)Default.DefaultSecurity).ToString());
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Data = Code.ToData(User, RunOption, typeof(UserSecurity));
                oField.ItemIsCompiled = false;

                oField = oFrame.Items.Add("DefaultSelectProgram", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.CommunityProgram));
                oField.Value = new ActionResult(Default.DefaultSelectProgram);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Default Action for Select Program");
                oField.ItemIsCompiled = false;

                oField = oFrame.Items.Add("DefaultSelectBusiness", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.SelectCommunity));
                oField.Value = new ActionResult(Default.DefaultSelectBusiness);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Default Action for Select business");
                oField.ItemIsCompiled = false;

                oTabPage = oTabCtrl.Items.Add("TabWeb", ComponentType.TabPage);
                oTabPage.Title = new AdvObjectPart(User.Title(Titles.Web));
                oTabPage.Items = new AdvObjectItems();

                AdvObjectItem oComboFrame = oTabPage.Items.Add("WebFrame", ComponentType.Frame);
                oComboFrame.Items = new AdvObjectItems();

                // Both theme combos take their options from ThemesCompiler.ToData and use the
                // theme Name for display and for the posted value, so DefaultThemes is posted as a
                // theme name. This one is required here and is also in SaveDefault's checked list.
                oField = oComboFrame.Items.Add("DefaultThemes", ComponentType.ComboBox);
                oField.Title = new AdvObjectPart(User.Title(Titles.WebThemes));
                oField.Value = new ActionResult(Default.DefaultThemes);
                oField.Data = ThemesCompiler.ToData(User, RunOption, true);
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.AddAttribute(ItemAttribute.DataText, "Name");
                oField.AddAttribute(ItemAttribute.DataValue, "Name");
                oField.Note = new AdvObjectPart("Default Web Themes(for login user)");
                oField.ItemIsRequired = true;
                oField.ItemIsCompiled = false;

                oField = oComboFrame.Items.Add("DefaultPage", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
                oField.Value = new ActionResult(Default.DefaultPage);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("First page login web");
                oField.ItemIsCompiled = false;

                oField = oComboFrame.Items.Add("DefaultObject", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
                oField.Value = new ActionResult(Default.DefaultObject);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.ItemIsCompiled = false;

                oField = oComboFrame.Items.Add("DefaultBrowse", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.Browse));
                oField.Value = new ActionResult(Default.DefaultBrowse);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Start of Compile Page");
                oField.ItemIsCompiled = false;

                oField = oComboFrame.Items.Add("DefaultComplete", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultComplete));
                oField.Value = new ActionResult(Default.DefaultComplete);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("End of Compile Page");
                oField.ItemIsCompiled = false;

                oField = oComboFrame.Items.Add("DefaultLogin", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
                oField.Value = new ActionResult(Default.DefaultLogin);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.ItemIsCompiled = false;

                oField = oComboFrame.Items.Add("DefaultAlert", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.AlertAction));
                oField.Value = new ActionResult(Default.DefaultAlert);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Default Alert Action(Run top of page)");
                oField.ItemIsCompiled = false;

                oField = oComboFrame.Items.Add("DefaultBegin", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultBegin));
                oField.Value = new ActionResult(Default.DefaultBegin);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.ItemIsCompiled = false;

                oTabPage = oTabCtrl.Items.Add("TabApp", ComponentType.TabPage);
                oTabPage.Title = new AdvObjectPart(User.Title(Titles.App));
                oTabPage.Items = new AdvObjectItems();

                AdvObjectItem oAppFrame = oTabPage.Items.Add("AppFrame", ComponentType.Frame);
                oAppFrame.Items = new AdvObjectItems();

                // The App themes combo has the same options as DefaultThemes and is marked
                // required here, but it is not in SaveDefault's checked list.
                oField = oAppFrame.Items.Add("DefaultAppThemes", ComponentType.ComboBox);
                oField.Title = new AdvObjectPart(User.Title(Titles.AppThemes));
                oField.Value = new ActionResult(Default.DefaultAppThemes);
                oField.Data = ThemesCompiler.ToData(User, RunOption, true);
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.AddAttribute(ItemAttribute.DataText, "Name");
                oField.AddAttribute(ItemAttribute.DataValue, "Name");
                oField.Note = new AdvObjectPart("Default Web App Themes(for login user)");
                oField.ItemIsRequired = true;
                oField.ItemIsCompiled = false;

                oField = oAppFrame.Items.Add("DefaultWebApp", ComponentType.Input_Text);
                // DefaultWebApp reuses the DefaultLogin title; its note marks it as the first page
                // of the web app.
                oField.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
                oField.Value = new ActionResult(Default.DefaultWebApp);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("First page login web App");
                oField.ItemIsCompiled = false;

                oField = oAppFrame.Items.Add("DefaultQuickMenu", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.QuickAccess));
                oField.Value = new ActionResult(Default.DefaultQuickMenu);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Default Quick Menu Action(Replace platform Action)");
                oField.ItemIsCompiled = false;

                oField = oAppFrame.Items.Add("DefaultMainMenu", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.MainMenu));
                oField.Value = new ActionResult(Default.DefaultMainMenu);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Default MainMenu Menu Action(Replace platform Action)");
                oField.ItemIsCompiled = false;

                oField = oAppFrame.Items.Add("DefaultProfileMenu", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.ProfileMenu));
                oField.Value = new ActionResult(Default.DefaultProfileMenu);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Default Profile Menu Action(Replace platform Action)");
                oField.ItemIsCompiled = false;

                oField = oAppFrame.Items.Add("DefaultApplicationMenu", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.ApplicationMenu));
                oField.Value = new ActionResult(Default.DefaultApplicationMenu);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.Note = new AdvObjectPart("Default Application Menu Action(Replace platform Action)");
                oField.ItemIsCompiled = false;

                // DefaultKeyActive is the only number input on the form; DefaultKeyTime beside it
                // is plain text.
                oField = oAppFrame.Items.Add("DefaultKeyActive", ComponentType.Input_Number);
                oField.Title = new AdvObjectPart(User.Title(Titles.KeyActive));
                oField.Value = new ActionResult(Default.DefaultKeyActive);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.ItemIsCompiled = false;

                oField = oAppFrame.Items.Add("DefaultKeyTime", ComponentType.Input_Text);
                oField.Title = new AdvObjectPart(User.Title(Titles.KeyTime));
                oField.Value = new ActionResult(Default.DefaultKeyTime);
                oField.Class.Append("sp-ltr");
                oField.AddAttribute(ItemAttribute.TabIndex, 6);
                oField.ItemIsCompiled = false;

                AdvObjectItem oButtonList = oForm.Items.Add("Buttons", ComponentType.Buttons);
                oButtonList.Items = new AdvObjectItems();
                // Save submits the form to the save action; its Note names divFormGlobal, the
                // empty div added after the buttons.
                AdvObjectItem oButton = oButtonList.Items.Add("Save", ComponentType.Link, HtmlButtonType.Button);
                oButton.Title = new AdvObjectPart(User.Title(Titles.Save));
                oButton.Action = new ActionResult("/save/");
                oButton.Class.Append(PlatformClass.cPositive);
                oButton.Class.Append(PlatformClass.cSubmit);
                oButton.AddAttribute(ItemAttribute.Tag, Ultra_Type.Submit);
                oButton.AddAttribute(ItemAttribute.Note, "divFormGlobal");

                // The form's Delete posts to the delete action without a Confirm field, so
                // DeleteDefault answers with its confirmation form rather than deleting at once.
                oButton = oButtonList.Items.Add("Delete", ComponentType.Link, HtmlButtonType.Button);
                oButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
                oButton.Action = new ActionResult("/delete/");
                oButton.Class.Append(PlatformClass.cPositive);
                oButton.Class.Append(PlatformClass.cCancel);
                oButton.AddAttribute(ItemAttribute.Note, "divFormGlobal");
                oButton.AddAttribute(ItemAttribute.Tag, Ultra_Type.Submit);

                AdvObjectItem oMessage = oForm.Items.Add("divFormGlobal", ComponentType.Div);

                // *** Links ***
                using (AdvObjectItem oLinks = new AdvObjectItem("PageLinks", ComponentType.Links)) {
                    oLinks.Items = new AdvObjectItems();

                    AdvObjectItem oLink = oLinks.Items.Add("Back", ComponentType.Link, HtmlButtonType.Link);
                    // Back returns to this module's list with _Source=Detail, which makes Show's
                    // own Back link point to the business detail page.
                    oLink.Action = User.CreateUrl(RunOption, BaseUrl, "/?_Source=Detail&BusinessId=" + BusinessId.ToString());
                    oLink.Title = new AdvObjectPart(User.Title(Titles.GoToMainPage));
                    oLink.Image = User.CreateIcon(RunOption, "/object/back.png");

                    oLink = oLinks.Items.Add("Initial", ComponentType.Link, HtmlButtonType.Link);
                    // Initial leads to the program initial page, an address outside BaseUrl.
                    oLink.Action = User.CreateUrl(RunOption, "/admin/program/initial/");
                    oLink.Title = new AdvObjectPart(User.Title(Titles.CleanInitial));
                    oLink.Image = User.CreateIcon(RunOption, "/object/initial.png");

                    // *** Page ***
                    var vTitle = User.Title(Titles.Default);
                    // The compiled form becomes the body of a page laid out as "Default", with the
                    // link bar. oLinks and then oForm are disposed as their using blocks end after
                    // ShowPage returns.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, vTitle, ElementCompiler.Compile(User, RunOption, oForm, RunOption.DrawOption, null, BaseDetail.GetList()), "Default", "", "", "", oLinks, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Exports one record as JSON. The record is loaded by id and turned into Json by
        /// BusinessDefaultHandler.SaveToJson. Its items are copied into the single object of a
        /// BusinessDefaults array, which PortalPage.ShowJson shows with BaseUrl as both addresses.
        /// </summary>
        private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessDefaultId) {
            using (BusinessDefault vDefault = BusinessDefaultHandler.Load(User, RunOption, BusinessDefaultId)) {
                Json vData = BusinessDefaultHandler.SaveToJson(User, RunOption, vDefault, out ActionMessage vActionMessage);
                try {
                    Json vJson = new Json();
                    JsonItem vItem = vJson.Add("BusinessDefaults", "");
                    vItem.Type = DataType.Array;
                    vItem.Items = new JsonArray();
                    JsonItem oItem = vItem.Items.Add("", "");
                    oItem.Type = DataType.Object;
                    oItem.Items = vData.ToArray();

                    return PortalPage.ShowJson(User, RunOption, vJson.ToString(), Titles.BusinessId, BaseUrl, BaseUrl, BaseDetail);
                } finally {
                    // The finally disposes the Json from SaveToJson once ShowJson has its text,
                    // even if building the wrapper throws; the loaded record is disposed by the
                    // outer using.
                    vData?.Dispose();
                }
            }
        }
        private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            return new ActionResult(User.Message(Messages.UnderConstruction));
        }
        /// <summary>
        /// Root address of every route in this class. Draw parses actions against it, and all
        /// links, form actions and redirects are built from it, as is the parent address that
        /// Show's Back link uses.
        /// </summary>
        private static String BaseUrl = "/admin/business/default/";
    }
}
