using SmartPlatform.Services;

    /// <summary>
    /// Entry point for publishing screens; only the "object" action does anything, and every other
    /// action gets an empty page.
    /// </summary>
    static class StudioPublish
    {
        public static void Initial()
        {
            Application.Add("studio.ManagePublish", "ManagePublish", ManagePublish, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Publish.png");
        }
        private static string BaseUrl = "/admin/studio/publish/";

        public static ActionResult ManagePublish(AdvUser User,
                                                 RunOption RunOption,
                                                 Parameters BaseDetail)
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                // The empty and "setting" actions fall through to the empty page below.
                case ""       : break;
                case "setting": break;
                case "object" : return PublishObject.Show(User, RunOption, BaseDetail);
            }

            // pages
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                Page.Items = new AdvObjectItems();

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
