/// <summary>
/// Serves the studio's wizard dialogs: Show reads the action segment under its base path and either
/// builds one of two local pickers or hands off to the option and language drawers. Both local
/// pickers build a tree of tabs and menus whose items are the member names of several enums, then
/// compile that tree into the returned result. A request field named Result links a picker to the
/// page that opened it: when it is present, each item is wired to write its name into that field;
/// when it is absent, the menus only list names. Each tree lives inside a using block and is
/// compiled before that block ends.
/// </summary>
internal static class DesignWizard
{
    /// <summary>
    /// GetActionType reads the segment after this prefix, so "/admin/studio/design/wizard/name/"
    /// yields "name"; the prefix extends the "wizard" route that StudioDesign dispatches here.
    /// </summary>
    private static string BaseUrl = "/admin/studio/design/wizard/";

    /// <summary>
    /// Dispatches the wizard dialogs by the action segment after "/admin/studio/design/wizard/"; an
    /// unknown segment returns a plain Show result with no content.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "name": return FormWizardName(User, RunOption, BaseDetail);
            case "platform": return FormWizardPlatform(User, RunOption, BaseDetail);
            case "option": return FormObjectOptionWizard.Draw(User, RunOption, BaseDetail);
            case "language": return DesignLanguage.Draw(User, RunOption, BaseDetail);
            default: return new ActionResult(ResultType.Show);
        }
    }
    /// <summary>
    /// Builds a four-tab picker of ObjectEvent, ItemEvent, ObjectAttribute and ItemAttribute names;
    /// each tab repeats the same fill pattern, so a change to one loop usually belongs in all four.
    /// </summary>
    public static ActionResult FormWizardName(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Holds the name of the target field on the calling page; a null or empty value turns off
        // item wiring in all four loops below.
        string Result = BaseDetail.Get("Result");

        using (AdvObjectItem Execute = new AdvObjectItem("Page", ComponentType.Html))
        {
            // Each container gets its own Items collection before any child is added to it; every
            // tab and menu below follows the same order.
            Execute.Items = new AdvObjectItems();
            //------------------------------------------------------------
            AdvObjectItem TabList = Execute.Items.Add("TabList", ComponentType.Tabs);
            TabList.Items = new AdvObjectItems();

            // Tabs appear in the order they are added, and these tab titles are literal enum type
            // names rather than localized titles.
            AdvObjectItem ObjectEventMenu = TabList.Items.Add("ObjectEvent", ComponentType.Menu);
            ObjectEventMenu.Items = new AdvObjectItems();
            ObjectEventMenu.Title = new AdvObjectPart("ObjectEvent");

            // Item names and titles come from Enum.GetValues, so adding, removing or renaming an
            // enum member changes this list with no edit here.
            foreach (var Item in System.Enum.GetValues(typeof(ObjectEvent)))
            {
                // Key and title are both the enum name; if two members share a value,
                // Enum.GetValues yields that value twice and ToString gives one name for both, so
                // the menu gets two items with the same key.
                var SubItem = ObjectEventMenu.Items.Add(Item.ToString(), SystemElementType.Item);
                SubItem.Title = new AdvObjectPart(Item.ToString());

                // Without a Result field the items are only listed; with one, picking an item sets
                // that field to the enum name and then closes the dialog.
                if (!string.IsNullOrEmpty(Result))
                {
                    SubItem.Ultra = ElementUltra.CreateSet(Result, Item.ToString(), "");
                    SubItem.AddAttribute(ItemAttribute.OnSuccess, ElementUltra.CloseDialog("-1").ToString());
                }
            }

            AdvObjectItem ItemEventMenu = TabList.Items.Add("ItemEvent", ComponentType.Menu);
            ItemEventMenu.Items = new AdvObjectItems();
            ItemEventMenu.Title = new AdvObjectPart("ItemEvent");

            foreach (var Item in System.Enum.GetValues(typeof(ItemEvent)))
            {
                var SubItem = ItemEventMenu.Items.Add(Item.ToString(), SystemElementType.Item);
                SubItem.Title = new AdvObjectPart(Item.ToString());

                if (!string.IsNullOrEmpty(Result))
                {
                    SubItem.Ultra = ElementUltra.CreateSet(Result, Item.ToString(), "");
                    SubItem.AddAttribute(ItemAttribute.OnSuccess, ElementUltra.CloseDialog("-1").ToString());
                }
            }

            AdvObjectItem ObjectAttributeMenu = TabList.Items.Add("ObjectAttribute", ComponentType.Menu);
            ObjectAttributeMenu.Items = new AdvObjectItems();
            ObjectAttributeMenu.Title = new AdvObjectPart("ObjectAttribute");

            // Lists ObjectAttribute members, which are picked the same way as the event names in
            // the two tabs above.
            foreach (var Item in System.Enum.GetValues(typeof(ObjectAttribute)))
            {

                var SubItem = ObjectAttributeMenu.Items.Add(Item.ToString(), SystemElementType.Item);
                SubItem.Title = new AdvObjectPart(Item.ToString());

                if (!string.IsNullOrEmpty(Result))
                {
                    SubItem.Ultra = ElementUltra.CreateSet(Result, Item.ToString(), "");
                    SubItem.AddAttribute(ItemAttribute.OnSuccess, ElementUltra.CloseDialog("-1").ToString());
                }
            }

            AdvObjectItem ItemAttributeMenu = TabList.Items.Add("ItemAttribute", ComponentType.Menu);
            ItemAttributeMenu.Items = new AdvObjectItems();
            ItemAttributeMenu.Title = new AdvObjectPart("ItemAttribute");

            // ItemAttribute is also the key type used for OnSuccess, so this tab lists the same
            // attribute keys the loops attach, OnSuccess among them.
            foreach (var Item in System.Enum.GetValues(typeof(ItemAttribute)))
            {

                var SubItem = ItemAttributeMenu.Items.Add(Item.ToString(), SystemElementType.Item);
                SubItem.Title = new AdvObjectPart(Item.ToString());

                if (!string.IsNullOrEmpty(Result))
                {
                    SubItem.Ultra = ElementUltra.CreateSet(Result, Item.ToString(), "");
                    SubItem.AddAttribute(ItemAttribute.OnSuccess, ElementUltra.CloseDialog("-1").ToString());
                }
            }


            // Compiling inside the using block means Execute is rendered before it is disposed;
            // BaseDetail's list is passed through so the compiler sees the request values.
            return ElementCompiler.Compile(User, RunOption, Execute, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds a three-tab picker of platform, service and app object names; each Result is the name
    /// of the field a pick writes into.
    /// </summary>
    public static ActionResult FormWizardPlatform(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Carries the same meaning as in the name wizard: the field that a pick sets, or nothing
        // when empty.
        string Result = BaseDetail.Get("Result");

        using (AdvObjectItem Execute = new AdvObjectItem("Page", ComponentType.Html))
        {
            Execute.Items = new AdvObjectItems();
            //------------------------------------------------------------
            AdvObjectItem TabList = Execute.Items.Add("TabList", ComponentType.Tabs);
            TabList.Items = new AdvObjectItems();

            AdvObjectItem Web = TabList.Items.Add("Web", ComponentType.Menu);
            Web.Items = new AdvObjectItems();
            // Tab titles here come from User.Title, so they follow the user's language, unlike the
            // fixed names in the name wizard.
            Web.Title = new AdvObjectPart(User.Title(Titles.CnWebSite));

            // The Web tab's entries track the PlatformObject enum directly, so its members decide
            // what can be picked.
            foreach (var Item in System.Enum.GetValues(typeof(PlatformObject)))
            {
                var SubItem = Web.Items.Add(Item.ToString(), SystemElementType.Item);
                SubItem.Title = new AdvObjectPart(Item.ToString());
                // Unlike the name wizard, no OnSuccess close is attached here, so the dialog stays
                // open after a pick.
                if (!string.IsNullOrEmpty(Result)) SubItem.Ultra = ElementUltra.CreateSet(Result, Item.ToString(), "");
            }


            AdvObjectItem Service = TabList.Items.Add("Service", ComponentType.Menu);
            Service.Items = new AdvObjectItems();
            Service.Title = new AdvObjectPart(User.Title(Titles.EnService));

            // Service entries come from PlatformServiceObject and are wired with the same
            // CreateSet call as the Web tab.
            foreach (var Item in System.Enum.GetValues(typeof(PlatformServiceObject)))
            {
                var SubItem = Service.Items.Add(Item.ToString(), SystemElementType.Item);
                SubItem.Title = new AdvObjectPart(Item.ToString());
                if (!string.IsNullOrEmpty(Result)) SubItem.Ultra = ElementUltra.CreateSet(Result, Item.ToString(), "");
            }

            AdvObjectItem App = TabList.Items.Add("App", ComponentType.Menu);
            App.Items = new AdvObjectItems();
            App.Title = new AdvObjectPart(User.Title(Titles.CnApp));

            // App entries come from PlatformAppObject; like the other two tabs, a pick does not
            // close the dialog.
            foreach (var Item in System.Enum.GetValues(typeof(PlatformAppObject)))
            {
                var SubItem = App.Items.Add(Item.ToString(), SystemElementType.Item);
                SubItem.Title = new AdvObjectPart(Item.ToString());
                if (!string.IsNullOrEmpty(Result)) SubItem.Ultra = ElementUltra.CreateSet(Result, Item.ToString(), "");
            }

            // As in the name wizard, the tree is compiled before the using block disposes it.
            return ElementCompiler.Compile(User, RunOption, Execute, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
