/// <summary>
/// Builds the management pages for one low-code object: a two-pane shell of tab links, a design
/// preview, an empty item page and a searchable item table. Show opens the object and lays out a
/// horizontal toggle. Its left pane holds Detail and Actions tabs, and its right pane holds tabs
/// for the object's text and its collections. Show then wraps the compiled body, or a not-found
/// note, in a page with a Back toolbar. Design, Items and ItemTree take an already opened AdvObject
/// and build and compile item trees from it, and every tab link points at a path under the shared
/// BaseUrl with the ObjectId in the query string.
/// </summary>
internal static class FormLowCodeObject
{
    private static string BaseUrl = "/admin/studio/lowcode/object/";
    public static ActionResult Show(AdvUser User, RunOption RunOption, int ObjectId, int ProgramId)
    {
        using (AdvObject ObjectInfo = ObjectHandler.Open(User, RunOption, ObjectId, false, false))
        {
            // body holds either the not-found note or the compiled toggle page, so both outcomes
            // end up inside the same page frame with a Back link, unlike the detail form, which
            // returns the note on its own.
            ActionResult body;
            if (ObjectInfo == null) body = UltraPage.ShowNote(User, RunOption, ResultType.Nothing, Titles.Object, Messages.ObjectNotFound, new Enum[] { Suggestions.ModifySearch }, "", "");
            else
            {
                using (AdvObjectItem Output = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Default))
                {
                    Output.Items = new AdvObjectItems();
                    Output.Class.Append("sp-page");

                    // The toggle's two Page children, ToggleLeft and ToggleRight, each hold one
                    // tab list of link items.
                    AdvObjectItem PageToggle = Output.Items.Add("Toggle", SystemElementType.ToggleHorizontal, HtmlToggleType.Left);
                    PageToggle.Items = new AdvObjectItems();
                    AdvObjectItem ToggleLeft = PageToggle.Items.Add("ToggleLeft", ComponentType.Page);
                    ToggleLeft.Items = new AdvObjectItems();
                    AdvObjectItem TabList1 = ToggleLeft.Items.Add("LeftTabList", ComponentType.Tab);
                    TabList1.Items = new AdvObjectItems();
                    TabList1.Class.Append("sp-tab-simple");
                    AdvObjectItem ObjectDetail = TabList1.Items.Add("LeftTabDetail", ComponentType.Link);
                    ObjectDetail.Title = new AdvObjectPart("Detail");
                    // Tab links differ only in the path segment before the query and all carry the
                    // same id; for ObjectId 42 this one gets the suffix "/detail/?ObjectId=42".
                    ObjectDetail.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ObjectId=" + ObjectId.ToString());
                    AdvObjectItem ObjectActions = TabList1.Items.Add("LeftTabActions", ComponentType.Link);
                    ObjectActions.Title = new AdvObjectPart("Actions");
                    ObjectActions.Action = User.CreateUrl(RunOption, BaseUrl, "/Actions/?ObjectId=" + ObjectId.ToString());

                    AdvObjectItem ToggleRight = PageToggle.Items.Add("ToggleRight", ComponentType.Page);
                    ToggleRight.Items = new AdvObjectItems();
                    AdvObjectItem TabList = ToggleRight.Items.Add("RightTabList", ComponentType.Tab);
                    TabList.Items = new AdvObjectItems();
                    TabList.Class.Append("sp-tab-simple");
                    AdvObjectItem TextTab = TabList.Items.Add("RightTabText", ComponentType.Link);
                    TextTab.Title = new AdvObjectPart("Text");
                    TextTab.Action = User.CreateUrl(RunOption, BaseUrl, "/Text/?ObjectId=" + ObjectId.ToString());
                    AdvObjectItem ItemsTab = TabList.Items.Add("RightTabItems", ComponentType.Link);
                    // A collection tab shows a count only when the collection exists and is
                    // non-empty: three items give "Items(3)", while a null or empty collection
                    // gives plain "Items". Options, Menus, Filters, Rules, Parameters and Settings
                    // repeat the same pattern.
                    if (ObjectInfo.Items != null && ObjectInfo.Items.Count > 0) ItemsTab.Title = new AdvObjectPart("Items(" + ObjectInfo.Items.Count.ToString() + ")"); else ItemsTab.Title = new AdvObjectPart("Items");
                    ItemsTab.Action = User.CreateUrl(RunOption, BaseUrl, "/Items/?ObjectId=" + ObjectId.ToString());
                    AdvObjectItem OptionsTab = TabList.Items.Add("RightTabOptions", ComponentType.Link);
                    if (ObjectInfo.Options != null && ObjectInfo.Options.Count > 0) OptionsTab.Title = new AdvObjectPart("Options(" + ObjectInfo.Options.Count.ToString() + ")"); else OptionsTab.Title = new AdvObjectPart("Options");
                    OptionsTab.Action = User.CreateUrl(RunOption, BaseUrl, "/Options/?ObjectId=" + ObjectId.ToString());
                    AdvObjectItem MenusTab = TabList.Items.Add("RightTabMenus", ComponentType.Link);
                    if (ObjectInfo.Menus != null && ObjectInfo.Menus.Count > 0) MenusTab.Title = new AdvObjectPart("Menus(" + ObjectInfo.Menus.Count.ToString() + ")"); else MenusTab.Title = new AdvObjectPart("Menus");
                    MenusTab.Action = User.CreateUrl(RunOption, BaseUrl, "/Menus/?ObjectId=" + ObjectId.ToString());
                    AdvObjectItem FiltersTab = TabList.Items.Add("RightTabFilters", ComponentType.Link);
                    if (ObjectInfo.Filters != null && ObjectInfo.Filters.Count > 0) FiltersTab.Title = new AdvObjectPart("Filters(" + ObjectInfo.Filters.Count.ToString() + ")"); else FiltersTab.Title = new AdvObjectPart("Filters");
                    FiltersTab.Action = User.CreateUrl(RunOption, BaseUrl, "/Filters/?ObjectId=" + ObjectId.ToString());
                    AdvObjectItem RulesTab = TabList.Items.Add("RightTabRules", ComponentType.Link);
                    RulesTab.Title = new AdvObjectPart("");
                    if (ObjectInfo.Rules != null && ObjectInfo.Rules.Count > 0) RulesTab.Title = new AdvObjectPart("Rules(" + ObjectInfo.Rules.Count.ToString() + ")"); else RulesTab.Title = new AdvObjectPart("Rules");
                    RulesTab.Action = User.CreateUrl(RunOption, BaseUrl, "/Rules/?ObjectId=" + ObjectId.ToString());
                    AdvObjectItem ParametersTab = TabList.Items.Add("RightTabParameters", ComponentType.Link);
                    if (ObjectInfo.Parameters != null && ObjectInfo.Parameters.Count > 0) ParametersTab.Title = new AdvObjectPart("Parameters(" + ObjectInfo.Parameters.Count.ToString() + ")"); else ParametersTab.Title = new AdvObjectPart("Parameters");
                    ParametersTab.Action = User.CreateUrl(RunOption, BaseUrl, "/Parameters/?ObjectId=" + ObjectId.ToString());
                    AdvObjectItem SettingsTab = TabList.Items.Add("RightTabSettings", ComponentType.Link);
                    if (ObjectInfo.Settings != null && ObjectInfo.Settings.Count > 0) SettingsTab.Title = new AdvObjectPart("Settings(" + ObjectInfo.Settings.Count.ToString() + ")"); else SettingsTab.Title = new AdvObjectPart("Settings");
                    SettingsTab.Action = User.CreateUrl(RunOption, BaseUrl, "/settings/?ObjectId=" + ObjectId.ToString());

                    // Compiling here, inside the using block, produces body before Output is
                    // disposed.
                    body = ElementCompiler.Compile(User, RunOption, Output, RunOption.DrawOption, new JsonArray());
                }
            }

            // The toolbar is built once body is settled, and it is disposed only after ShowPage
            // returns, because the return sits inside its using block.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                // Back targets the parent of BaseUrl as computed by UltraUrl.ParentUrl, passed
                // through User.CreateUrl like the tab links.
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // A new, empty Parameters instance is handed to ShowPage, whereas
                // StudioNoCode.Draw passes its incoming BaseDetail.
                return UltraPage.ShowPage(User, RunOption, "ManageObject", "", body, "", "", "", PageLinks, new Parameters());
            }
        }
    }

    /// <summary>
    /// Compiles the object's items twice: first with DesignType.Design, to produce the design
    /// rendering stored as the box's Value, then with the run's own DrawOption to produce the
    /// returned result. Object must already be open and non-null, since Object.Items is read
    /// without a check.
    /// </summary>
    public static ActionResult Design(AdvUser User, RunOption RunOption, AdvObject Object, int ProgramId)
    {
        using (AdvObjectItem Design = new AdvObjectItem("Design", SystemElementType.Box))
        {
            Design.Items = Object.Items;
            // The design flag is set on a DrawOption created from RunOption.DrawOption, while the
            // second compile below passes RunOption.DrawOption itself; this design option is
            // disposed right after the first compile.
            using (DrawOption DrawOption = new DrawOption(RunOption.DrawOption))
            {
                DrawOption.DesignType = DesignType.Design;
                Design.Value = ElementCompiler.Compile(User, RunOption, Design, DrawOption, new JsonArray());
            }
            return ElementCompiler.Compile(User, RunOption, Design, RunOption.DrawOption, new JsonArray());
        }
    }

    /// <summary>
    /// Returns the compilation of a bare Page item with no children added; Object and ProgramId are
    /// not read here.
    /// </summary>
    public static ActionResult Items(AdvUser User, RunOption RunOption, AdvObject Object, int ProgramId)
    {
        using (AdvObjectItem Items = new AdvObjectItem("Page", ComponentType.Page))
        {
            return ElementCompiler.Compile(User, RunOption, Items, RunOption.DrawOption, new JsonArray());
        }
    }

    /// <summary>
    /// Builds a page with a search form above a table of the object's items.
    /// </summary>
    public static ActionResult ItemTree(AdvUser User, RunOption RunOption, AdvObject Object, int ProgramId)
    {
        using (AdvObjectItem Output = new AdvObjectItem("Page", ComponentType.Page))
        {
            // Items are added to Output.Items here after it is assigned.
            Output.Items = new AdvObjectItems();
            AdvObjectItem Search = Output.Items.Add("search", ComponentType.Form);
            Search.Items = new AdvObjectItems();
            // The search form's action is BaseUrl combined with "search" by UltraUrl.Combine, not
            // passed through User.CreateUrl as the tab links are.
            Search.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "search"));
            AdvObjectItem SearchText = Search.Items.Add("Text", ComponentType.Text);
            SearchText.Title = new AdvObjectPart(User.Title(Titles.Search));
            SearchText.AddAttribute(ItemAttribute.Role, Ultra_Role.Text);
            AdvObjectItem Items = Output.Items.Add("Tree", ComponentType.Table);
            // The table's data comes from ObjectItemHandler.Loads, keyed by the object's ObjectId,
            // with 0 and DrawPosition.Undefined as the remaining arguments.
            Items.Data = ObjectItemHandler.Loads(User, RunOption, Object.ObjectId, 0, DrawPosition.Undefined, new JsonArray());
            return ElementCompiler.Compile(User, RunOption, Output, RunOption.DrawOption, new JsonArray());
        }
    }
}
