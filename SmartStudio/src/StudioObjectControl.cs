/// <summary>
/// Serves the admin pages under /admin/object/control/ that list the options, filters, menus, rules
/// and settings attached to the current program's objects. Initial registers ManageObjectControl
/// with Application. That handler asks Code.GetActionType for a sub-action name and hands the
/// request to ManageControlObject, ManageControlItem, ObjectControlHistory or one of this class's
/// list builders; any other name falls through to a small settings board. The filter, menu, rule
/// and setting lists share one sequence: build a WHERE clause scoped to the program, run a paged
/// query, compile a grid, insert a search form above it, then wrap the result with
/// UltraPage.ShowPage and a Back link. ShowOptions instead loads its rows through
/// ObjectOptionHandler.Loads and compiles its search box and grid as one page item.
/// </summary>
internal static class StudioObjectControl
{
    /// <summary>
    /// Hands the delegate ManageObjectControl to Application under the key "studio.ObjectControl",
    /// with the five action flags, Normal security, the admin theme, BaseUrl as route prefix and
    /// "Setting.png" as icon.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.ObjectControl", "ObjectControl", ManageObjectControl, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Setting.png");
    }
    /// <summary>
    /// Route prefix that Initial registers and that ManageObjectControl passes to both
    /// GetActionType and ShowPage. It is declared after Initial, but static field initializers run
    /// before the first access to any static member, so Initial already reads the assigned string.
    /// </summary>
    private static string BaseUrl = "/admin/object/control/";
    /// <summary>
    /// Entry point for every request under BaseUrl. Sub-actions named in the switch return their
    /// own page. Any other name renders a board with one "Items" button and a Back link to
    /// /admin/object/.
    /// </summary>
    private static ActionResult ManageObjectControl(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Fixed to Classic. Only the "history" branch reads it.
        StudioType StudioType = StudioType.Classic;
        // GetActionType works out the action name from the user, run option, request parameter
        // list and BaseUrl. C# string switch is case-sensitive, so a case matches only if
        // GetActionType returns that exact lowercase word. A name such as "rules" returns at once
        // from ShowRules, while an unmatched or null name drops past the switch to the board
        // below.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "objects":
                return ManageControlObject.ShowObjects(User, RunOption, BaseDetail);
            case "details":
                return ManageControlItem.ShowDetails(User, RunOption, BaseDetail);
            case "options":
                return ShowOptions(User, RunOption, BaseDetail);
            case "filters":
                return ShowFilters(User, RunOption, BaseDetail);
            case "menus":
                return ShowMenus(User, RunOption, BaseDetail);
            case "rules":
                return ShowRules(User, RunOption, BaseDetail);
            case "settings":
                return ShowSettings(User, RunOption, BaseDetail);
            case "history":
                return ObjectControlHistory.Draw(User, RunOption, StudioType, BaseDetail);
        }
        // Collects the compiled board HTML. ShowPage receives it as the page body.
        ActionResult ActionResult = new ActionResult(ResultType.OK);

        // The board and its children are disposed when this block ends, so Compile has to run
        // inside it.
        using(AdvObjectItem ObjectItem = new AdvObjectItem("Board", ComponentType.Board))
        {
            ObjectItem.Title = new AdvObjectPart(User.Language.GetString("Settings"));

            ObjectItem.Items = new AdvObjectItems();

            // The button board gets the "sp-rtl" class only when the user's language is right to
            // left. Otherwise its class list is left as created.
            AdvObjectItem ButtonBoardItem = ObjectItem.Items.Add("Buttons", ComponentType.ButtonBoard);
            if (User.Language.IsRightToLeft)
                ButtonBoardItem.Class.Append("sp-rtl");
            ButtonBoardItem.Items = new AdvObjectItems();

            // Single button on the board. Its ElementId is the integer value of the same
            // SystemElementType member passed to Add, so the two stay in step if that enum value
            // changes.
            AdvObjectItem PageLinkItem = ButtonBoardItem.Items.Add("Items", SystemElementType.Items);
            PageLinkItem.Action = User.CreateUrl(RunOption, $"/admin/object/control/items/");
            PageLinkItem.Title = new AdvObjectPart(User.Language.GetString("Items"));
            PageLinkItem.Image = User.CreateIcon(RunOption, "/object/Items.png");
            PageLinkItem.ElementId = (int)SystemElementType.Items;

            // Turns the board tree into output using the run option's DrawOption and the request
            // parameters, then appends it to ActionResult before the using block disposes the
            // tree.
            ActionResult.Append(ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
        }

        // Second tree, holding only the page links. It is passed to ShowPage as an item rather
        // than compiled here.
        using(AdvObjectItem ObjectItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            ObjectItem.Items = new AdvObjectItems();

            AdvObjectItem PageLinkItem = ObjectItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            PageLinkItem.Action = User.CreateUrl(RunOption, $"/admin/object/");
            PageLinkItem.Title = new AdvObjectPart(User.Title(Titles.BackToItems));
            PageLinkItem.Image = User.CreateIcon(RunOption, "/object/back.png");

            // Returns from inside the using, so the PageLinks item is still undisposed while
            // ShowPage uses it. Arguments give the page name "ObjectControl", the route BaseUrl,
            // the board HTML as body and "Object" as the following text value.
            return UltraPage.ShowPage(User, RunOption, "ObjectControl", BaseUrl, ActionResult, "Object", "", "", ObjectItem, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the options list page. A "Page" item holds the search box and the grid together, and
    /// the grid's rows come from ObjectOptionHandler.Loads given a freshly created
    /// AdvObjectConditions. The whole tree is compiled in a single call inside the ShowPage call.
    /// </summary>
    private static ActionResult ShowOptions(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        AdvObjectConditions Conditions = new AdvObjectConditions();
        var Condition = new System.Text.StringBuilder(@" where (ObjectId in(select ObjectId from Objects where ProgramId=" + User.Program(RunOption).ProgramId.ToString() + "))");

        if (BaseDetail["Text"] != null && BaseDetail["Text"].ToString() != "")
        {
            var Keywords = BaseDetail["Text"].ToString().Split('+');
            for (int i = 0; i < Keywords.Length; i++)
            {
                string Text = "N'%" + Keywords[i] + "%'";
                Condition.Append("and((OptionValue like " + Text + ")or(OptionName like " + Text + "))");
            }
        }

        if (BaseDetail["Deleted"] != null && BaseDetail["Deleted"].ToString() != "")
        {
            string Deleted = "";
            if (BaseDetail["Deleted"].ToString().ToLower() == "true")
                Deleted = "1";
            else
                Deleted = "0";
            Condition.Append("and(Deleted=" + Deleted + ")");
        }

        ActionResult ActionResult = new ActionResult(ResultType.OK);

        // Root of the options page. Search and Grid are both its children, so the one Compile call
        // at the end renders them together.
        using (AdvObjectItem ObjectItem = new AdvObjectItem("Page", ComponentType.Page))
        {
            ObjectItem.Items = new AdvObjectItems();

            // Search box that posts back to the options route with the detail submit type and
            // spans the full twelve-column width.
            AdvObjectItem SearchItem = ObjectItem.Items.Add("Search", ComponentType.Search);
            SearchItem.Items = new AdvObjectItems();
            SearchItem.Action = User.CreateUrl(RunOption, "/admin/object/control/options/");
            SearchItem.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            SearchItem.Class.Append(PlatformClass.Col12);

            // Text field and Deleted checkbox both carry Order "6". Every search form in this
            // class gives its two fields the same value.
            AdvObjectItem TextItem = SearchItem.Items.Add("Text", ComponentType.TextBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Text"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            TextItem = SearchItem.Items.Add("Deleted", ComponentType.CheckBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Deleted"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            // Search button with the "/search/" action and the detail submit type. Its output goes
            // to the "divMain" target, and it is styled with the platform button class plus
            // "sp-btn-search".
            TextItem = SearchItem.Items.Add("Search", ComponentType.Button);
            TextItem.Title = new AdvObjectPart(User.Title(Titles.Search));
            TextItem.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            TextItem.AddAttribute(ItemAttribute.Target, "divMain");
            TextItem.Action = new ActionResult("/search/");
            TextItem.Class.Append(PlatformClass.Btn);
            TextItem.Class.Append("sp-btn-search");


            // Grid with a header row. Double-clicking a row goes back to the options route, and at
            // most Application.MaxRowCount rows are shown. ItemName "DetailObject" is the same
            // name every grid in this class uses.
            AdvObjectItem GridItem = ObjectItem.Items.Add("Grid", ComponentType.Grid);
            GridItem.Items = new AdvObjectItems();

            // Rows come from ObjectOptionHandler.Loads rather than from a query in this method, so
            // the grid's columns must match the fields that handler returns.
            GridItem.Data = ObjectOptionHandler.Loads(User,RunOption, Conditions);
            GridItem.AddAttribute(ItemAttribute.IsHeader, true);
            GridItem.AddEvent(ItemEvent.OnDoubleClick, "/admin/object/control/options/");
            GridItem.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
            GridItem.ItemName = "DetailObject";

            // Row-number column. Its value is the template expression "[inc(_Index)]" instead of a
            // data field, and it is 35 wide with the platform Row class.
            AdvObjectItem Item = GridItem.Items.Add("Row", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemWidth = 35;
            Item.Class.Append(PlatformClass.Row);

            // Shows each row's ObjectId under a fixed, untranslated header.
            Item = GridItem.Items.Add("ObjectId", ComponentType.Text);
            Item.Title = new AdvObjectPart("ObjectId");
            Item.ItemWidth = 50;

            // Delete button opening a dialog. The [ObjectId] and [ObjectOptionId] tokens in its
            // URL carry the row's keys. Min and Max are both 0.6, the same pair every delete
            // button in this class uses.
            Item = GridItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/object/option/delete/?ObjectId=[ObjectId]&ObjectOptionId=[ObjectOptionId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.dialog);
            Item.AddAttribute(ItemAttribute.Min, 0.6);
            Item.AddAttribute(ItemAttribute.Max, 0.6);

            // Edit button with the same two key tokens, opened as a normal button instead of a
            // dialog.
            Item = GridItem.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemWidth = 35;
            Item.Action = User.CreateUrl(RunOption, "/admin/object/option/edit/?ObjectId=[ObjectId]&ObjectOptionId=[ObjectOptionId]");
            Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

            // Checkbox column bound to OptionDebug, labelled with the localized "Default".
            Item = GridItem.Items.Add("OptionDebug", ComponentType.CheckBox);
            Item.Title = new AdvObjectPart(User.Language.GetString("Default"));
            Item.ItemWidth = 35;

            Item = GridItem.Items.Add("OptionName", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Value"));
            Item.ItemWidth = 300;

            // Type column, 100 wide, the narrowest of the text columns after ObjectId.
            Item = GridItem.Items.Add("OptionType", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Type"));
            Item.ItemWidth = 100;

            int Page = 0;
            if (BaseDetail["Page"] != null)
                int.TryParse(BaseDetail["Page"].ToString(), out Page);

            string OrderBy = BaseDetail["OrderBy"]==null ? "OptionName" : BaseDetail["OrderBy"].ToString(); 
            // Back link to /admin/studio/setting/. Each list page in this class uses the same
            // target.
            using (AdvObjectItem PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinkItem.Items = new AdvObjectItems();

                Item = PageLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Item.Action = User.CreateUrl(RunOption, $"/admin/studio/setting/");
                Item.Title = new AdvObjectPart(User.Title(Titles.BackToItems));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");

                // Compiles the page tree while both using blocks are still open and passes the
                // result straight to ShowPage as the body. The route is
                // "/admin/object/control/options/" and the title "Options".
                return UltraPage.ShowPage(User, RunOption, "/admin/object/control/options/", "Options", ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinkItem, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Builds the filters list. Steps in order: build the WHERE clause from the program, Text and
    /// Deleted inputs; define the columns; run a paged, ordered query on ObjectFilters; compile the
    /// grid; insert a search form at the front; return the page with a Back link.
    /// </summary>
    private static ActionResult ShowFilters(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Limits rows to objects whose ProgramId equals the current program's. ProgramId is turned
        // into text with ToString and inserted unquoted. For ProgramId 12 the clause reads " where
        // (ObjectId in(select ObjectId from Objects where ProgramId=12))".
        var Condition = new System.Text.StringBuilder(@" where (ObjectId in(select ObjectId from Objects where ProgramId=" + User.Program(RunOption).ProgramId.ToString() + "))");
        if (BaseDetail["Text"] != null && BaseDetail["Text"].ToString() != "")
        {
            // Text is split on '+', and each piece adds its own AND group, so a row must match
            // every keyword in at least one of the three columns. "grid+main" adds two groups.
            // "a++b" yields an empty middle piece whose pattern N'%%' matches any non-null value.
            var Keywords = BaseDetail["Text"].ToString().Split('+');
            for (int i = 0; i < Keywords.Length; i++)
            {
                // Doubling single quotes keeps the keyword inside its N'...' Unicode literal.
                // O'Neil becomes N'%O''Neil%'.
                string Text = "N'%" + Keywords[i].Replace("'", "''") + "%'";
                Condition.Append("and((FilterTitle like " + Text + ")or(FilterName like " + Text + ")or(FilterValue like " + Text + "))");
            }
        }

        // An absent or empty Deleted adds no condition. "true" in any letter case adds Deleted=1,
        // and any other text, such as "on" or "false", adds Deleted=0.
        if (BaseDetail["Deleted"] != null && BaseDetail["Deleted"].ToString() != "")
        {
            string Deleted = "";
            if (BaseDetail["Deleted"].ToString().ToLower() == "true")
                Deleted = "1";
            else
                Deleted = "0";
            Condition.Append("and(Deleted=" + Deleted + ")");
        }

        ActionResult ActionResult = new ActionResult(ResultType.OK);

        // Column definitions are built before the grid exists and attached to it later. This using
        // disposes the collection only after the grid that holds it has been compiled and
        // disposed.
        using (AdvObjectItems AdvObjectItems = new AdvObjectItems())
        {
            // Row-number column fed by the "[inc(_Index)]" expression, styled like the row columns
            // on the other pages.
            AdvObjectItem Item = AdvObjectItems.Add("Row", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Title(Titles.Row));
            Item.Value = new ActionResult("[inc(_Index)]");
            Item.ItemWidth = 35;
            Item.Class.Append(PlatformClass.Row);

            Item = AdvObjectItems.Add("ObjectId", ComponentType.Text);
            Item.Title = new AdvObjectPart("ObjectId");
            Item.ItemWidth = 50;

            // Type, Kind, Name, Title and Value columns map straight to ObjectFilters fields.
            // Their widths grow from 100 up to 300 for the value text.
            Item = AdvObjectItems.Add("FilterType", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Type"));
            Item.ItemWidth = 100;

            Item = AdvObjectItems.Add("FilterKind", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Kind"));
            Item.ItemWidth = 100;

            Item = AdvObjectItems.Add("FilterName", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
            Item.ItemWidth = 150;

            Item = AdvObjectItems.Add("FilterTitle", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Title"));
            Item.ItemWidth = 150;

            Item = AdvObjectItems.Add("FilterValue", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Value"));
            Item.ItemWidth = 300;

            // Default column, shown as text and only 35 wide.
            Item = AdvObjectItems.Add("FilterDefault", ComponentType.Text);
            Item.Title = new AdvObjectPart(User.Language.GetString("Default"));
            Item.ItemWidth = 35;
            Item.ElementId = 3;

            Item = AdvObjectItems.Add("Image", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemHeight = 35;
            Item.ItemMinWidth = 25;
            Item.ElementId = 68;
            Item.Action = User.CreateUrl(RunOption, "/admin/object/Filter/edit/?ObjectId=[ObjectId]&ObjectFilterId=[ObjectFilterId]");
            Item.Title = new AdvObjectPart(User.Language.GetString("Image"));
            Item.Image = User.CreateIcon(RunOption, @"/object/[image(Filterimage]");
            Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

            // Edit and Delete both pass the row's ObjectId and ObjectFilterId. Delete opens as a
            // dialog with the shared 0.6 Min and Max, while Edit opens normally.
            Item = AdvObjectItems.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemWidth = 35;
            Item.ElementId = 7;
            Item.Action = User.CreateUrl(RunOption, "/admin/object/Filter/edit/?ObjectId=[ObjectId]&ObjectFilterId=[ObjectFilterId]");
            Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

            Item = AdvObjectItems.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemWidth = 35;
            Item.ElementId = 7;
            Item.Action = User.CreateUrl(RunOption, "/admin/object/Filter/delete/?ObjectId=[ObjectId]&ObjectFilterId=[ObjectFilterId]");
            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.dialog);
            Item.AddAttribute(ItemAttribute.Min, 0.6);
            Item.AddAttribute(ItemAttribute.Max, 0.6);

            // Up and down buttons call the Filter up and down routes with the same two keys, one
            // button for each direction.
            Item = AdvObjectItems.Add("up", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemWidth = 35;
            Item.ElementId = 7;
            Item.Action = User.CreateUrl(RunOption, "/admin/object/Filter/up/?ObjectId=[ObjectId]&ObjectFilterId=[ObjectFilterId]");
            Item.Title = new AdvObjectPart(User.Language.GetString("up"));
            Item.Image = User.CreateIcon(RunOption, "/object/upOrder.png");
            Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

            Item = AdvObjectItems.Add("down", ComponentType.Button, HtmlButtonType.Button);
            Item.ItemWidth = 35;
            Item.ElementId = 7;
            Item.Action = User.CreateUrl(RunOption, "/admin/object/Filter/down/?ObjectId=[ObjectId]&ObjectFilterId=[ObjectFilterId]");
            Item.Title = new AdvObjectPart(User.Language.GetString("down"));
            Item.Image = User.CreateIcon(RunOption, "/object/downOrder.png");
            Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);


            // Page stays 0 when the parameter is missing, and also when it does not parse, because
            // int.TryParse sets its out value to 0 on failure. "3" gives 3 and "abc" gives 0.
            int Page = 0;
            if (BaseDetail["Page"] != null)
                int.TryParse(BaseDetail["Page"].ToString(), out Page);

            // OrderBy is added to the SQL text as it stands, so it must pass the pattern: one word
            // of letters, digits or underscores, optionally followed by whitespace and asc or desc
            // in any case. "FilterTitle DESC" is kept, while "FilterTitle, ObjectId" or "x;y"
            // falls back to FilterName.
            string OrderBy = BaseDetail["OrderBy"] == null ? "FilterName" : BaseDetail["OrderBy"].ToString();
            if (OrderBy == null || !System.Text.RegularExpressions.Regex.IsMatch(OrderBy, @"^\w+(\s+(asc|desc))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                OrderBy = "FilterName";
            // SqlOption selects the Content source and SqlPaging carries the page number and
            // Application.MaxRowCount as page size. The nested using blocks dispose data, paging
            // and option in reverse order after the grid has been compiled.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Content))
            {
                using (SqlPaging SqlPaging = new SqlPaging(Page, Application.MaxRowCount))
                {
                    // Query text is "Select * from ObjectFilters", then the built WHERE clause,
                    // then " order by " and the checked column. With no inputs it ends "...
                    // ProgramId=12)) order by FilterName".
                    using (var Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, "Select * from ObjectFilters " + Condition + " order by " + OrderBy))
                    {
                        // Grid set up like the options grid: header row, double-click back to the
                        // filters route, MaxRowCount rows, name "DetailObject".
                        using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
                        {
                            AdvObjectItem.AddAttribute(ItemAttribute.IsHeader, true);
                            AdvObjectItem.AddEvent(ItemEvent.OnDoubleClick, "/admin/object/control/filters/");
                            AdvObjectItem.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                            AdvObjectItem.ItemName = "DetailObject";

                            AdvObjectItem.Items = AdvObjectItems;
                            AdvObjectItem.Data = Data;

                            // Must compile here while Data is still open, because the outer using
                            // closes it right after.
                            ActionResult.Append(ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                    }
                }
            }
        }

        // Search form built after the grid has been appended.
        using (AdvObjectItem SearchForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            SearchForm.Action = User.CreateUrl(RunOption, "/admin/object/control/filters/");
            SearchForm.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            SearchForm.Items = new AdvObjectItems();
            SearchForm.Class.Append(PlatformClass.Col12);

            AdvObjectItem TextItem = SearchForm.Items.Add("Text", ComponentType.TextBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Text"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            TextItem = SearchForm.Items.Add("Deleted", ComponentType.TextBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Deleted"));
            TextItem.ElementId = 3;
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            TextItem = SearchForm.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            TextItem.Title = new AdvObjectPart(User.Title(Titles.Search));
            TextItem.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            TextItem.AddAttribute(ItemAttribute.Target, "divMain");
            TextItem.ElementId = 7;
            TextItem.Action = new ActionResult("/search/");
            TextItem.Class.Append(PlatformClass.Btn);
            TextItem.Class.Append("sp-btn-search");

            // Inserting the compiled form at position 0 puts it in front of the grid HTML already
            // in ActionResult, so the search box renders above the list.
            ActionResult.Insert(0, ElementCompiler.Compile(User, RunOption, SearchForm, RunOption.DrawOption, BaseDetail.GetList()).ToString());
        }

        // Back link tree, passed to ShowPage undisposed, the same as on the other list pages.
        using (AdvObjectItem PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            PageLinkItem.Items = new AdvObjectItems();

            AdvObjectItem Item = PageLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Item.Action = User.CreateUrl(RunOption, $"/admin/studio/setting/");
            Item.Title = new AdvObjectPart(User.Title(Titles.BackToItems));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");

            // Route "/admin/object/control/filters/", title "Filters", with ActionResult holding
            // the search form followed by the grid.
            return UltraPage.ShowPage(User, RunOption, "/admin/object/control/filters/", "Filters", ActionResult, "", "", "", PageLinkItem, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the menus list from ObjectMenus. It follows the same sequence as ShowFilters, except
    /// that the grid's columns are defined inside the grid and the image column is a raw HTML
    /// template.
    /// </summary>
    private static ActionResult ShowMenus(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Same program scope as the other list pages. Only objects of the current program's
        // ProgramId are listed.
        var Condition = new System.Text.StringBuilder(@" where (ObjectId in(select ObjectId from Objects where ProgramId=" + User.Program(RunOption).ProgramId.ToString() + "))");
        if (BaseDetail["Text"] != null && BaseDetail["Text"].ToString() != "")
        {
            var Keywords = BaseDetail["Text"].ToString().Split('+');
            for (int i = 0; i < Keywords.Length; i++)
            {
                string Text = "N'%" + Keywords[i].Replace("'", "''") + "%'";
                // Each keyword must match MenuValue, MenuName or MenuTitle, and the groups are
                // joined with AND, as on the filters page.
                Condition.Append("and((MenuValue like " + Text + ")or(MenuName like " + Text + ")or(MenuTitle like " + Text + "))");
            }
        }

        // Appends the Deleted condition directly instead of through a local string. An absent or
        // empty value adds nothing, "true" in any case adds Deleted=1, and anything else adds
        // Deleted=0.
        if (BaseDetail["Deleted"] != null && BaseDetail["Deleted"].ToString() != "")
        {
            if (BaseDetail["Deleted"].ToString().ToLower() == "true")
                Condition.Append("and(Deleted=1)");
            else
                Condition.Append("and(Deleted=0)");
        }

        var ActionResult = new ActionResult(ResultType.OK);

        // A missing or non-numeric Page leaves 0.
        int Page = 0;
        if (BaseDetail["Page"] != null)
            int.TryParse(BaseDetail["Page"].ToString(), out Page);

        // The default and fallback sort is MenuName. A value that fails the word plus optional
        // asc/desc pattern is replaced before it reaches the SQL.
        string OrderBy = BaseDetail["OrderBy"] == null ? "MenuName" : BaseDetail["OrderBy"].ToString();
        if (OrderBy == null || !System.Text.RegularExpressions.Regex.IsMatch(OrderBy, @"^\w+(\s+(asc|desc))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            OrderBy = "MenuName";
        using (SqlOption SqlOption = new SqlOption(SqlSource.Content))
        {
            using (SqlPaging SqlPaging = new SqlPaging(Page, Application.MaxRowCount))
            {
                // Paged query over ObjectMenus using the built clause and the checked sort column.
                using (var Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, "Select * from ObjectMenus " + Condition + " order by " + OrderBy))
                {
                    using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        AdvObjectItem.AddAttribute(ItemAttribute.IsHeader, true);
                        // Double-click goes to "/admin/object/control/Menus/" with a capital M.
                        // Whether that reaches the "menus" case depends on the name GetActionType
                        // returns.
                        AdvObjectItem.AddEvent(ItemEvent.OnDoubleClick, "/admin/object/control/Menus/");
                        AdvObjectItem.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                        AdvObjectItem.ItemName = "DetailObject";

                        // Columns are added to a new collection owned by this grid, so they are
                        // disposed along with it.
                        AdvObjectItem.Items = new AdvObjectItems();
                        AdvObjectItem.Data = Data;

                        AdvObjectItem Item = AdvObjectItem.Items.Add("Row", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Item.Value = new ActionResult("[inc(_Index)]");
                        Item.ItemWidth = 35;
                        Item.Class.Append(PlatformClass.Row);

                        Item = AdvObjectItem.Items.Add("ObjectId", ComponentType.Text);
                        Item.Title = new AdvObjectPart("ObjectId");
                        Item.ItemWidth = 50;

                        // Type, Kind, Name, Title and Value columns bound to the matching Menu
                        // fields.
                        Item = AdvObjectItem.Items.Add("MenuType", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Type"));
                        Item.ItemWidth = 100;

                        Item = AdvObjectItem.Items.Add("MenuKind", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Kind"));
                        Item.ItemWidth = 100;

                        Item = AdvObjectItem.Items.Add("MenuName", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                        Item.ItemWidth = 150;

                        Item = AdvObjectItem.Items.Add("MenuTitle", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Title"));
                        Item.ItemWidth = 150;

                        Item = AdvObjectItem.Items.Add("MenuValue", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Value"));
                        Item.ItemWidth = 300;

                        // This column is created with a markup template as its first argument, an
                        // empty string and the localized "Image" title. Its cell is an img tag
                        // whose src holds a bracketed image expression. It has a height of 35 and
                        // a minimum width of 25, with no fixed width.
                        Item = AdvObjectItem.Items.Add(@"<img src='[image(Menuimage]' width='22' height='17' style='padding-top:6px;width:25px;height:15px'/>"     , "", User.Language.GetString("Image"));
                        Item.ItemHeight = 35;
                        Item.ItemMinWidth = 25;

                        // Edit and Delete carry the row's ObjectId and ObjectMenuId. Delete opens
                        // as a dialog with the shared 0.6 Min and Max.
                        Item = AdvObjectItem.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        Item.ElementId = 7;
                        Item.Action = User.CreateUrl(RunOption, "/admin/object/menu/edit/?ObjectId=[ObjectId]&ObjectMenuId=[ObjectMenuId]");
                        Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                        Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

                        Item = AdvObjectItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        Item.ElementId = 7;
                        Item.Action = User.CreateUrl(RunOption, "/admin/object/menu/delete/?ObjectId=[ObjectId]&ObjectMenuId=[ObjectMenuId]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.dialog);
                        Item.AddAttribute(ItemAttribute.Min, 0.6);
                        Item.AddAttribute(ItemAttribute.Max, 0.6);

                        // Up and down buttons point to the menu up and down routes, one for each
                        // direction.
                        Item = AdvObjectItem.Items.Add("up", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        Item.ElementId = 7;
                        Item.Action = User.CreateUrl(RunOption, "/admin/object/menu/up/?ObjectMenuId=[ObjectMenuId]");
                        Item.Title = new AdvObjectPart(User.Language.GetString("up"));
                        Item.Image = User.CreateIcon(RunOption, "/object/upOrder.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

                        Item = AdvObjectItem.Items.Add("down", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        Item.ElementId = 7;
                        Item.Action = User.CreateUrl(RunOption, "/admin/object/menu/down/?ObjectId=[ObjectId]&ObjectMenuId=[ObjectMenuId]");
                        Item.Title = new AdvObjectPart(User.Language.GetString("down"));
                        Item.Image = User.CreateIcon(RunOption, "/object/downOrder.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

                        // Compiled inside the using blocks before the data and grid are disposed.
                        ActionResult.Append(ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
            }
        }

        // Search item posting back to the menus route, inserted in front of the grid so it renders
        // above it.
        using (AdvObjectItem SearchItem = new AdvObjectItem("Search", ComponentType.Search))
        {
            SearchItem.Action = User.CreateUrl(RunOption, "/admin/object/control/Menus/");
            SearchItem.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            SearchItem.Items = new AdvObjectItems();
            SearchItem.Class.Append(PlatformClass.Col12);

            AdvObjectItem TextItem = SearchItem.Items.Add("Text", ComponentType.TextBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Text"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            // The Deleted field is a checkbox here, and its value goes through the same "true"
            // test as above.
            TextItem = SearchItem.Items.Add("Deleted", ComponentType.CheckBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Deleted"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            TextItem = SearchItem.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            TextItem.Title = new AdvObjectPart(User.Title(Titles.Search));
            TextItem.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            TextItem.AddAttribute(ItemAttribute.Target, "divMain");
            TextItem.Action = new ActionResult("/search/");
            TextItem.Class.Append(PlatformClass.Btn);
            TextItem.Class.Append("sp-btn-search");

            // Position 0 places the compiled search HTML before the grid already in ActionResult.
            ActionResult.Insert(0, ElementCompiler.Compile(User, RunOption, SearchItem, RunOption.DrawOption, BaseDetail.GetList()).ToString());
        }

        using (AdvObjectItem PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            PageLinkItem.Items = new AdvObjectItems();

            AdvObjectItem Item = PageLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Item.Action = User.CreateUrl(RunOption, $"/admin/studio/setting/");
            Item.Title = new AdvObjectPart(User.Title(Titles.BackToItems));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");

            // Route "/admin/object/control/Menus/", title "Menu".
            return UltraPage.ShowPage(User, RunOption, "/admin/object/control/Menus/", "Menu", ActionResult, "", "", "", PageLinkItem, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the rules list from ObjectRules, in the same sequence as the menu page. The grid
    /// holds name, title and note columns plus Edit and Delete buttons.
    /// </summary>
    private static ActionResult ShowRules(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult ActionResult = new ActionResult(ResultType.OK);
        // Same program scope. Every rule shown belongs to an object whose ProgramId is the current
        // program's.
        var Condition = new System.Text.StringBuilder(@" where (ObjectId in(select ObjectId from Objects where ProgramId=" + User.Program(RunOption).ProgramId.ToString() + "))");
        if (BaseDetail["Text"] != null && BaseDetail["Text"].ToString() != "")
        {
            var Keywords = BaseDetail["Text"].ToString().Split('+');
            for (int i = 0; i < Keywords.Length; i++)
            {
                // Quotes are doubled so each keyword stays inside its literal. Every keyword must
                // match RuleValue, RuleName or RuleTitle.
                string Text = "N'%" + Keywords[i].Replace("'", "''") + "%'";
                Condition.Append("and((RuleValue like " + Text + ")or(RuleName like " + Text + " )or(RuleTitle like " + Text + " ))");
            }
        }

        // An absent or empty Deleted adds nothing. "true" in any case maps to 1 and any other text
        // to 0.
        if (BaseDetail["Deleted"] != null && BaseDetail["Deleted"].ToString() != "")
        {
            string Deleted = "";
            if (BaseDetail["Deleted"].ToString().ToLower() == "true")
                Deleted = "1";
            else
                Deleted = "0";
            Condition.Append("and(Deleted=" + Deleted + ")");
        }

        // Page falls back to 0 when missing or unparseable.
        int Page = 0;
        if (BaseDetail["Page"] != null)
            int.TryParse(BaseDetail["Page"].ToString(), out Page);
        // Default and fallback sort is RuleTitle. "RuleName asc" passes the pattern, while an
        // expression with commas or brackets is replaced.
        string OrderBy = BaseDetail["OrderBy"] == null ? "RuleTitle" : BaseDetail["OrderBy"].ToString();
        if (OrderBy == null || !System.Text.RegularExpressions.Regex.IsMatch(OrderBy, @"^\w+(\s+(asc|desc))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            OrderBy = "RuleTitle";

        using (SqlOption SqlOption = new SqlOption(SqlSource.Content))
        {
            using (SqlPaging SqlPaging = new SqlPaging(Page, Application.MaxRowCount))
            {
                // Query text is "Select * from ObjectRules" plus the WHERE clause and " Order by "
                // with the checked column, read one page at a time.
                using (var Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, "Select * from ObjectRules " + Condition + " Order by " + OrderBy))
                {
                    using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        AdvObjectItem.AddAttribute(ItemAttribute.IsHeader, true);
                        AdvObjectItem.AddEvent(ItemEvent.OnDoubleClick, "/admin/object/control/Rules/");
                        AdvObjectItem.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                        AdvObjectItem.ItemName = "DetailObject";

                        AdvObjectItem.Items = new AdvObjectItems();
                        AdvObjectItem.Data = Data;

                        // This row-number column takes the "[inc(_Index)]" expression but no Row
                        // class.
                        AdvObjectItem Item = AdvObjectItem.Items.Add("Row", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Item.Value = new ActionResult("[inc(_Index)]");
                        Item.ItemWidth = 35;

                        Item = AdvObjectItem.Items.Add("ObjectId", ComponentType.Text);
                        Item.Title = new AdvObjectPart("ObjectId");
                        Item.ItemWidth = 50;

                        // Name and Title columns are 120 wide each, and Note is 240. The Title
                        // header uses the lowercase "title" key, which is a different lookup from
                        // "Title".
                        Item = AdvObjectItem.Items.Add("RuleName", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                        Item.ItemWidth = 120;

                        Item = AdvObjectItem.Items.Add("RuleTitle", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("title"));
                        Item.ItemWidth = 120;

                        Item = AdvObjectItem.Items.Add("RuleNote", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Note"));
                        Item.ItemWidth = 240;

                        // Edit and Delete both pass ObjectId and ObjectRuleId. Delete opens as a
                        // dialog with the shared 0.6 Min and Max.
                        Item = AdvObjectItem.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        Item.ElementId = 7;
                        Item.Action = User.CreateUrl(RunOption, "/admin/object/Rule/edit/?ObjectId=[ObjectId]&ObjectRuleId=[ObjectRuleId]");
                        Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                        Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

                        Item = AdvObjectItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        Item.ElementId = 7;
                        Item.Action = User.CreateUrl(RunOption, "/admin/object/Rule/delete/?ObjectId=[ObjectId]&ObjectRuleId=[ObjectRuleId]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.dialog);
                        Item.AddAttribute(ItemAttribute.Min, 0.6);
                        Item.AddAttribute(ItemAttribute.Max, 0.6);

                        // Appended first, so that the search item inserted below ends up in front
                        // of it.
                        ActionResult.Append(ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
            }
        }

        // Search item for the rules route. Unlike the menus search, it gets no Col12 class.
        using (AdvObjectItem SearchItem = new AdvObjectItem("Search", ComponentType.Search))
        {
            SearchItem.Action = User.CreateUrl(RunOption, "/admin/object/control/Rules/");
            SearchItem.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            SearchItem.Items = new AdvObjectItems();

            AdvObjectItem TextItem = SearchItem.Items.Add("Text", ComponentType.TextBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Text"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            TextItem = SearchItem.Items.Add("Deleted", ComponentType.CheckBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Deleted"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            TextItem = SearchItem.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            TextItem.Title = new AdvObjectPart(User.Title(Titles.Search));
            TextItem.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            TextItem.AddAttribute(ItemAttribute.Target, "divMain");
            TextItem.Action = new ActionResult("/search/");
            TextItem.Class.Append(PlatformClass.Btn);
            TextItem.Class.Append("sp-btn-search");

            // Inserted at position 0, above the compiled grid.
            ActionResult.Insert(0, ElementCompiler.Compile(User, RunOption, SearchItem, RunOption.DrawOption, BaseDetail.GetList()).ToString());
        }

        using (AdvObjectItem PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            PageLinkItem.Items = new AdvObjectItems();

            AdvObjectItem Item = PageLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Item.Action = User.CreateUrl(RunOption, $"/admin/studio/setting/");
            Item.Title = new AdvObjectPart(User.Title(Titles.BackToItems));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");

            // Route "/admin/object/control/Rules/", title "Rules".
            return UltraPage.ShowPage(User, RunOption, "/admin/object/control/Rules/", "Rules", ActionResult, "", "", "", PageLinkItem, BaseDetail);
        }
    }
    /// <summary>
    /// Builds the settings list from ObjectSettings, in the same sequence as the rules page. It
    /// uses a Form for search, and its Edit and Delete buttons carry no ElementId.
    /// </summary>
    private static ActionResult ShowSettings(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult ActionResult = new ActionResult(ResultType.OK);
        // Scopes rows to objects of the current program, the same as every other list page here.
        var Condition = new System.Text.StringBuilder(@" where (ObjectId in(select ObjectId from Objects where ProgramId=" + User.Program(RunOption).ProgramId.ToString() + "))");
        if (BaseDetail["Text"] != null && BaseDetail["Text"].ToString() != "")
        {
            var Keywords = BaseDetail["Text"].ToString().Split('+');
            for (int i = 0; i < Keywords.Length; i++)
            {
                string Text = "N'%" + Keywords[i].Replace("'", "''") + "%'";
                // Each keyword adds an AND group over SettingValue, SettingName and SettingTitle.
                // "mail+port" requires both words to appear, each in any of the three columns.
                Condition.Append("and((SettingValue like " + Text + ")or(SettingName like " + Text + " )or(SettingTitle like " + Text + " ))");
            }
        }

        // An absent or empty Deleted leaves deleted and live rows mixed. "TRUE" or "true" gives
        // Deleted=1 and any other value gives Deleted=0.
        if (BaseDetail["Deleted"] != null && BaseDetail["Deleted"].ToString() != "")
        {
            string Deleted = "";
            if (BaseDetail["Deleted"].ToString().ToLower() == "true")
                Deleted = "1";
            else
                Deleted = "0";
            Condition.Append("and(Deleted=" + Deleted + ")");
        }

        // A missing or invalid Page keeps page 0.
        int Page = 0;
        if (BaseDetail["Page"] != null)
            int.TryParse(BaseDetail["Page"].ToString(), out Page);
        // Default and fallback sort is SettingTitle, checked against the same word plus optional
        // direction pattern.
        string OrderBy = BaseDetail["OrderBy"] == null ? "SettingTitle" : BaseDetail["OrderBy"].ToString();
        if (OrderBy == null || !System.Text.RegularExpressions.Regex.IsMatch(OrderBy, @"^\w+(\s+(asc|desc))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            OrderBy = "SettingTitle";

        using (SqlOption SqlOption = new SqlOption(SqlSource.Content))
        {
            using (SqlPaging SqlPaging = new SqlPaging(Page, Application.MaxRowCount))
            {
                // Paged query on ObjectSettings with the built WHERE clause and the validated
                // ORDER BY.
                using (var Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, "Select * from ObjectSettings " + Condition + " Order by " + OrderBy))
                {
                    using (AdvObjectItem AdvObjectItem = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        AdvObjectItem.AddAttribute(ItemAttribute.IsHeader, true);
                        AdvObjectItem.AddEvent(ItemEvent.OnDoubleClick, "/admin/object/control/Settings/");
                        AdvObjectItem.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                        AdvObjectItem.ItemName = "DetailObject";

                        AdvObjectItem.Items = new AdvObjectItems();
                        AdvObjectItem.Data = Data;

                        // Row-number column with the platform Row class, matching the filters and
                        // menus grids.
                        AdvObjectItem Item = AdvObjectItem.Items.Add("Row", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Item.Value = new ActionResult("[inc(_Index)]");
                        Item.ItemWidth = 35;
                        Item.Class.Append(PlatformClass.Row);

                        Item = AdvObjectItem.Items.Add("ObjectId", ComponentType.Text);
                        Item.Title = new AdvObjectPart("ObjectId");
                        Item.ItemWidth = 50;

                        // Name, Title and Note columns have the same widths and header keys as the
                        // rules grid.
                        Item = AdvObjectItem.Items.Add("SettingName", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                        Item.ItemWidth = 120;

                        Item = AdvObjectItem.Items.Add("SettingTitle", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("title"));
                        Item.ItemWidth = 120;

                        Item = AdvObjectItem.Items.Add("SettingNote", ComponentType.Text);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Note"));
                        Item.ItemWidth = 240;

                        // Edit and Delete pass ObjectId and ObjectSettingId. Delete opens as a
                        // dialog with the shared 0.6 Min and Max.
                        Item = AdvObjectItem.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        Item.Action = User.CreateUrl(RunOption, "/admin/object/Setting/edit/?ObjectId=[ObjectId]&ObjectSettingId=[ObjectSettingId]");
                        Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                        Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.normal);

                        Item = AdvObjectItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        Item.Action = User.CreateUrl(RunOption, "/admin/object/Setting/delete/?ObjectId=[ObjectId]&ObjectSettingId=[ObjectSettingId]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                        Item.AddAttribute(ItemAttribute.ButtonType, Ultra_Type.dialog);
                        Item.AddAttribute(ItemAttribute.Min, 0.6);
                        Item.AddAttribute(ItemAttribute.Max, 0.6);

                        // Compiled before the data, paging and option objects are disposed.
                        ActionResult.Append(ElementCompiler.Compile(User, RunOption, AdvObjectItem, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
            }
        }

        // A Form component is used for search here, as on the filters page. It posts to the
        // settings route with the detail submit type.
        using (AdvObjectItem SearchForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            SearchForm.Action = User.CreateUrl(RunOption, "/admin/object/control/Settings/");
            SearchForm.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            SearchForm.Items = new AdvObjectItems();

            AdvObjectItem TextItem = SearchForm.Items.Add("Text", ComponentType.TextBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Text"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            // Checkbox feeding the same Deleted test used above.
            TextItem = SearchForm.Items.Add("Deleted", ComponentType.CheckBox);
            TextItem.Title = new AdvObjectPart(User.Language.GetString("Deleted"));
            TextItem.AddAttribute(ItemAttribute.Order, "6");

            TextItem = SearchForm.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
            TextItem.Title = new AdvObjectPart(User.Title(Titles.Search));
            TextItem.AddAttribute(ItemAttribute.SubmitType, Ultra_Type.detail);
            TextItem.AddAttribute(ItemAttribute.Target, "divMain");
            TextItem.Action = new ActionResult("/search/");
            TextItem.Class.Append(PlatformClass.Btn);
            TextItem.Class.Append("sp-btn-search");

            // Inserted at position 0 so the form renders above the settings grid.
            ActionResult.Insert(0, ElementCompiler.Compile(User, RunOption, SearchForm, RunOption.DrawOption, BaseDetail.GetList()).ToString());
        }

        using (AdvObjectItem PageLinkItem = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
        {
            PageLinkItem.Items = new AdvObjectItems();

            AdvObjectItem Item = PageLinkItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Item.Action = User.CreateUrl(RunOption, $"/admin/studio/setting/");
            Item.Title = new AdvObjectPart(User.Title(Titles.BackToItems));
            Item.Image = User.CreateIcon(RunOption, "/object/back.png");

            // Route "/admin/object/control/Settings/", title "Settings", with the Back link to
            // /admin/studio/setting/.
            return UltraPage.ShowPage(User, RunOption, "/admin/object/control/Settings/", "Settings", ActionResult, "", "", "", PageLinkItem, BaseDetail);
        }
    }
}
