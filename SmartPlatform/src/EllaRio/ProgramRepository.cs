/*
 * Registers the repository admin action and serves its pages under "/admin/repository/". Initial
 * adds the action to Application with its route, flags, security level, theme and icon, binding
 * _Repository as the handler. _Repository sends each named sub-action to the matching
 * ManageRepository drawer and builds a menu page of link icons for the bare route. The menu
 * appears only when the current user's business loads and has a non-empty business code; otherwise
 * the failure is logged and an error page is returned.
 */
namespace EllaRio
{
    public static class ProgramRepository
    {
        /// <summary>
        /// Application.Add creates the entry and binds _Repository to "/admin/repository/".
        /// ActTitle can only be set on the returned item afterwards, so the two statements must
        /// stay in this order. The flags include Hidden and Protected, with SecurityType.Base.
        /// </summary>
        public static void Initial()
        {
            ActionItem Item = Application.Add("Platform.Repository", "Repository", _Repository, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Base, ThemesType.PlatformThemes, "/admin/repository/", "repository.png");
            Item.ActTitle = new AdvObjectPart("language.Repository");
        }

        /// <summary>
        /// The first path segment after "/admin/repository/" picks the drawer. The default label is
        /// written before the "" case, but case order in a C# switch does not affect matching, so
        /// an empty sub-action still reaches the menu branch.
        /// </summary>
        public static ActionResult _Repository(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/repository/");

            switch (ActionType)
            {
                case "tasks":
                    return ManageRepositoryTasks.Draw(User, RunOption, BaseDetail);

                case "history":
                    return ManageRepositoryHistory.Draw(User, RunOption, BaseDetail);

                case "summary":
                    return ManageRepositorySummary.Draw(User, RunOption, BaseDetail);

                case "program":
                    return ManageRepositoryProgram.Draw(User, RunOption, BaseDetail);

                case "business":
                    return ManageRepositoryBusiness.Draw(User, RunOption, BaseDetail);

                case "application":
                    return ManageRepositoryApplication.Draw(User, RunOption, BaseDetail);

                case "platform":
                    return ManageRepositoryPlatform.Draw(User, RunOption, BaseDetail);

                case "plugin":
                    return ManageRepositoryPlugin.Draw(User, RunOption, BaseDetail);

                // An unknown sub-action returns a plain result carrying the not-found message, not
                // a full page.
                default:
                    return new ActionResult(User.Message(Messages.ErrorNotFindAction));

                case "":
                    // The business is looked up by the user's own BusinessId; a null business and
                    // an empty BusinessCode both lead to the logged error branch below.
                    Business Buz = User.Business(RunOption, User.BusinessId);
                    if (Buz != null && !string.IsNullOrEmpty(Buz.BusinessCode))
                    {
                        // Page is a division holding three note layouts: tasks, analysis links and
                        // upgrade links. Each one carries a title label and a Buttons group of
                        // link icons.
                        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                        {
                            Page.Items = new AdvObjectItems();
                            AdvObjectItem PageItem;

                            #region Manage Tasks
                            // The braces after each Add only scope the local Title and Buttons
                            // variables, which lets the next region declare the same names again.
                            AdvObjectItem Tasks = Page.Items.Add("tasks", LayoutElementType.NoteLayout);
                            {
                                Tasks.Items = new AdvObjectItems();
                                AdvObjectItem Title = Tasks.Items.Add("Title", ComponentType.Label);
                                Title.Title = new AdvObjectPart(User.Language.GetString("tasks"));
                                // The heading comes from the user's language strings, while the
                                // description is a fixed English string.
                                Title.Value = new ActionResult("Tasks for Updates");

                                AdvObjectItem Buttons = Tasks.Items.Add("Buttons", ComponentType.Buttons);
                                Buttons.Items = new AdvObjectItems();

                                PageItem = Buttons.Items.Add("Check", SystemElementType.LinkIcon);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/repository/tasks/");
                                PageItem.Title = new AdvObjectPart(User.Title(Titles.Tasks));
                                // Every link icon on this page gets the same Ultra_Model attribute
                                // value, "ultra".
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                                PageItem = Buttons.Items.Add("history", SystemElementType.LinkIcon);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/repository/history/");
                                PageItem.Title = new AdvObjectPart(User.Title(Titles.History));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");
                            }
                            #endregion

                            #region Manage Programs
                            AdvObjectItem Programs = Page.Items.Add("Analyze", LayoutElementType.NoteLayout);
                            {
                                Programs.Items = new AdvObjectItems();
                                AdvObjectItem Title = Programs.Items.Add("Title", ComponentType.Label);
                                Title.Title = new AdvObjectPart(User.Language.GetString("Business"));
                                Title.Value = new ActionResult("Analyze Business, Application, Programs and Plugin");

                                AdvObjectItem Buttons = Programs.Items.Add("Buttons", ComponentType.Buttons);
                                Buttons.Items = new AdvObjectItems();

                                PageItem = Buttons.Items.Add("business", SystemElementType.LinkIcon);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/repository/summary/");
                                PageItem.Title = new AdvObjectPart(User.Title(Titles.Summary));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                                PageItem = Buttons.Items.Add("platform", SystemElementType.LinkIcon);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/repository/platform/");
                                PageItem.Title = new AdvObjectPart(User.Language.GetString("platform"));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                                PageItem = Buttons.Items.Add("Programs", SystemElementType.LinkIcon);
                                // These two URLs are mixed case while the switch cases are lower
                                // case; they reach the "application" and "program" cases only if
                                // GetActionType normalises case.
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/repository/Application/");
                                PageItem.Title = new AdvObjectPart(User.Language.GetString("Application"));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                                PageItem = Buttons.Items.Add("Programs", SystemElementType.LinkIcon);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/repository/Program/");
                                PageItem.Title = new AdvObjectPart(User.Language.GetString("Programs"));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                                PageItem = Buttons.Items.Add("plugin", SystemElementType.LinkIcon);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/repository/plugin/");
                                PageItem.Title = new AdvObjectPart(User.Title(Titles.Plugin));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                                PageItem = Buttons.Items.Add("business", SystemElementType.LinkIcon);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/repository/business/");
                                PageItem.Title = new AdvObjectPart(User.Title(Titles.Business));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");
                            }
                            #endregion

                            #region Update Business
                            AdvObjectItem Update = Page.Items.Add("Update", LayoutElementType.NoteLayout);
                            {
                                Update.Items = new AdvObjectItems();
                                AdvObjectItem Title = Update.Items.Add("Title", ComponentType.Label);
                                Title.Title = new AdvObjectPart(User.Language.GetString("Update"));
                                Title.Value = new ActionResult("Upgrade Platform Online or Offline");

                                AdvObjectItem Buttons = Update.Items.Add("Buttons", ComponentType.Buttons);
                                Buttons.Items = new AdvObjectItems();

                                PageItem = Buttons.Items.Add("online", SystemElementType.LinkIcon);
                                // The upgrade links point outside "/admin/repository/", so this
                                // switch does not handle them.
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/Upgrade/online/");
                                PageItem.Title = new AdvObjectPart(User.Language.GetString("Online"));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");

                                PageItem = Buttons.Items.Add("Offline", SystemElementType.LinkIcon);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/Upgrade/offline/");
                                PageItem.Title = new AdvObjectPart(User.Language.GetString("Offline"));
                                PageItem.AddAttribute(ItemAttribute.Ultra_Model, "ultra");
                            }
                            #endregion

                            using (AdvObjectItem LinkView = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                            {
                                LinkView.Items = new AdvObjectItems();
                                PageItem = LinkView.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                                PageItem.Action = User.CreateUrl(RunOption, "/admin/platform/");
                                PageItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                                PageItem.Image = new AdvObjectImage("Back.png");
                                // The compiled page becomes the ShowPage body and Back always
                                // leads to "/admin/platform/". Returning inside the using blocks
                                // disposes LinkView and Page only after ShowPage completes.
                                return UltraPage.ShowPage(User, RunOption, "/admin/repository/", User.Title(Titles.Repository),
                                    ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail), "", "Repository", "", LinkView, BaseDetail);
                            }
                        }
                    }
                    else
                    {
                        // The log entry records the BusinessId that failed to resolve; the user
                        // then sees an error page with the same message.
                        Application.Savelog(User, RunOption, LogType.Information, ResultType.Error, "", User.Message(Messages.ErrorFindBusiness), "BusinessId is " + User.BusinessId.ToString());
                        return UltraPage.ShowError(User, RunOption, Messages.Error, User.Message(Messages.ErrorFindBusiness));
                    }
            }
        }
    }
}
