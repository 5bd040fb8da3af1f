
/// <summary>
/// Dispatches item actions for one component and otherwise draws the item tree grid with per-row
/// actions.
/// </summary>
internal static class LowCodeComponentItems
{
    /// <summary>
    /// Every link in the grid and the top Insert button is built under this path, so the segments
    /// they end in ("insert", "edit", "delete", "transfer") are the ones the two switches below
    /// must match.
    /// </summary>
    private const string BaseUrl = "/admin/studio/lowcode/component/items/";

    /// <summary>
    /// Routing comes first and the grid is only the fallback. An unlisted segment ends in the grid.
    /// So does an item action whose ObjectElementItemId is missing or fails TryParse. For example,
    /// "/edit/?ObjectElementItemId=abc" draws the grid instead of the editor.
    /// </summary>
    internal static ActionResult Show(
        AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectElementId)
    {
        // The action type is read against the items BaseUrl, so segments are relative to
        // ".../component/items/".
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            // Insert and transfer run before the item id check because they need no existing item.
            case "insert":
                // A copy of the parameters is passed so Enter cannot change the caller's
                // BaseDetail.
                return ComponentItem.Enter(User, RunOption, StudioType, new Parameters(BaseDetail), ObjectElementId);
            // Transfer reads no parameters and returns a bare success with no page content.
            case "transfer":
                return new ActionResult(ResultType.Success);
        }

        // Declared before the if because TryParse assigns it through out. It is only read inside
        // the if, where parsing succeeded.
        int ObjectElementItemId;
        // Edit, delete, copy and event need a valid ObjectElementItemId; without one they fall
        // through and the grid is drawn instead.
        if (!BaseDetail.IsNullOrEmpty("ObjectElementItemId") && int.TryParse(BaseDetail["ObjectElementItemId"].ToString(), out ObjectElementItemId))
        {
            // Any segment not listed here, such as "" or "save", leaves this switch without
            // returning and reaches the grid code below.
            switch (ActionType)
            {
                case "edit":
                    return ComponentItem.Edit(User, RunOption, StudioType, BaseDetail, ObjectElementId, ObjectElementItemId);
                case "delete":
                    return ComponentItem.Delete(User, RunOption, StudioType, BaseDetail, ObjectElementId, ObjectElementItemId);
                case "copy":
                    return ComponentItem.Copy(User, RunOption, StudioType, BaseDetail, ObjectElementId, ObjectElementItemId);
                case "event":
                    // Unlike the ComponentItem calls, the event view receives no StudioType.
                    return ComponentEvents.Draw(User, RunOption, BaseDetail, ObjectElementId, ObjectElementItemId);
            }
        }

        // Body owns the header, the top Insert button and the grid. It is disposed when the using
        // block ends, so the compiled result must be returned from inside it.
        using (AdvObjectItem Body = new AdvObjectItem("Page", ComponentType.Division))
        {
            Body.Items = new AdvObjectItems();
            AdvObjectItem PageHeader = Body.Items.Add(
                "PageHeader", ComponentType.Division, HtmlDivisionType.Container);

            PageHeader.Items = new AdvObjectItems();
            PageHeader.Class.Append(PlatformClass.Controller);
            PageHeader.Class.Append(PlatformClass.Cell);

            // This Insert button passes no ParentId, unlike the per-row Insert. That makes it the
            // way to add a top-level item.
            AdvObjectItem Insert = Body.Items.Add("Insert", ComponentType.HtmlButton,
                HtmlButtonType.Client);
            Insert.Title = new AdvObjectPart(
                User.Title(Titles.Insert));
            // This URL is built with UltraUrl.Combine rather than User.CreateUrl, unlike the row
            // actions, and carries ProgramId and StudioType=LowCode.
            Insert.Action = new ActionResult(UltraUrl.Combine(
                BaseUrl, "/Insert/?ProgramId=" + ProgramId + "&ObjectElementId=" +
                ObjectElementId + "&StudioType=LowCode"));
            Insert.Class.Append(PlatformClass.Button);
            Insert.Class.Append("sp-btn-new");
            Insert.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Solid);
            // The top button is sized at 0.8 by 0.8. The row buttons use 0.9 by 0.7 and Delete
            // uses 0.6 by 0.6.
            Insert.AddAttribute(ItemAttribute.HtmlFlatButtonRatioWidth, 0.8);
            Insert.AddAttribute(ItemAttribute.HtmlFlatButtonRatioHeight, 0.8);

            AdvObjectItem Grid = Body.Items.Add("Grid", ComponentType.Grid,
                HtmlGridType.TreeHeight);
            Grid.Items = new AdvObjectItems();
            // Items are nested by ParentId into a tree keyed on ObjectElementItemId, matching the
            // TreeHeight grid type.
            Grid.Data = DataHandler.ToTree(
                ObjectElementItemHandler.Loads(User, RunOption, ObjectElementId),
                "ObjectElementItemId", "ParentId");

            // Row is reused for every column. Each Add returns a new item, so reassigning the
            // variable leaves the earlier columns as they were.
            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.ClientData);
            // "[inc(_index)]" is a client template, so the row number is filled per row when
            // drawn.
            Row.Value = new ActionResult("[inc(_index)]");
            Row.ItemWidth = 35;
            Row.Class.Append("sp-center");

            // ItemName and ItemTitle each carry the edit link, so clicking either cell opens the
            // same editor as the Edit button.
            Row = Grid.Items.Add("ItemName", ComponentType.ClientData);
            Row.ItemWidth = 150;
            // Bracketed names such as [ObjectElementItemId] are filled per row from the grid data,
            // not by this server code.
            Row.Action = User.CreateUrl(RunOption, BaseUrl,
                "/edit/?ObjectElementId=[ObjectElementId]" +
                "&ObjectElementItemId=[ObjectElementItemId]" +
                "&ParentId=[ParentId]&StudioType=LowCode");
            // ItemName, ItemTitle and transfer take their titles from the language word list by
            // key, so those keys must exist there to be translated. The other columns use the
            // Titles enum.
            Row.Title = new AdvObjectPart(User.Language.GetString("ItemName"));
            Row.Value = new ActionResult("[ItemName]");
            Row.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Solid);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioWidth, 0.8);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioHeight, 0.7);

            Row = Grid.Items.Add("ItemTitle", ComponentType.ClientData);
            Row.ItemWidth = 150;
            Row.Action = User.CreateUrl(RunOption, BaseUrl,
                "/edit/?ObjectElementId=[ObjectElementId]" +
                "&ObjectElementItemId=[ObjectElementItemId]" +
                "&ParentId=[ParentId]&StudioType=LowCode");
            Row.Title = new AdvObjectPart(User.Language.GetString("ItemTitle"));
            Row.Value = new ActionResult("[ItemTitle]");
            Row.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Solid);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioWidth, 0.8);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioHeight, 0.7);

            Row = Grid.Items.Add("FieldName", ComponentType.ClientData);
            Row.Title = new AdvObjectPart(User.Title(Titles.FieldName));
            Row.ItemWidth = 150;
            Row.Class.Append("sp-left");

            // The select stores the item's type against the Id column of the list and shows its
            // Name column.
            Row = Grid.Items.Add("ItemType", ComponentType.HtmlSelect);
            Row.Title = new AdvObjectPart(User.Title(Titles.ItemType));
            // An empty category array is passed, so the select lists the component types
            // Elements.ToData returns for no category filter.
            Row.Data = Elements.ToData(User, RunOption, new ComponentCategory[0]);
            Row.AddAttribute(ItemAttribute.OptionValueMember, "Id");
            Row.AddAttribute(ItemAttribute.OptionDisplayMember, "Name");
            Row.ItemWidth = 50;

            Row = Grid.Items.Add("FieldType", ComponentType.ClientData);
            Row.Title = new AdvObjectPart(User.Title(Titles.FieldType));
            Row.ItemWidth = 50;

            Row = Grid.Items.Add("EditorType", ComponentType.ClientData);
            Row.Title = new AdvObjectPart(User.Title(Titles.EditorType));
            Row.ItemWidth = 50;

            Row = Grid.Items.Add("ItemMatter", ComponentType.HtmlSelect);
            Row.Title = new AdvObjectPart(User.Title(Titles.ItemMatter));
            // The InputMatter and DrawPosition enums are turned into Id/Name lists by Code.ToData,
            // so the two selects show their named values.
            Row.Data = Code.ToData(User, RunOption, typeof(InputMatter));
            Row.AddAttribute(ItemAttribute.OptionValueMember, "Id");
            Row.AddAttribute(ItemAttribute.OptionDisplayMember, "Name");
            Row.ItemWidth = 50;

            Row = Grid.Items.Add("ItemLocation", ComponentType.HtmlSelect);
            Row.Title = new AdvObjectPart(User.Title(Titles.ItemLocation));
            Row.Data = Code.ToData(User, RunOption, typeof(DrawPosition));
            Row.AddAttribute(ItemAttribute.OptionValueMember, "Id");
            Row.AddAttribute(ItemAttribute.OptionDisplayMember, "Name");
            Row.ItemWidth = 50;

            Row = Grid.Items.Add("ItemWidth", ComponentType.ClientData);
            Row.Title = new AdvObjectPart(User.Title(Titles.ItemWidth));
            Row.ItemWidth = 35;

            Row = Grid.Items.Add("ItemOrder", ComponentType.ClientData);
            Row.Title = new AdvObjectPart(User.Title(Titles.ItemOrder));
            Row.ItemWidth = 35;

            // This link carries ObjectElementId and ParentId but not StudioType=LowCode, which the
            // edit and delete links include. It is routed to ComponentItem.Enter by the first
            // switch, without an item id check.
            Row = Grid.Items.Add("Insert", ComponentType.HtmlButton,
                HtmlButtonType.Client);
            Row.ItemWidth = 35;
            // The row insert passes the row's own id as ParentId, so the new item becomes its
            // child.
            Row.Action = User.CreateUrl(RunOption, BaseUrl,
                "/insert/?ObjectElementId=[ObjectElementId]" +
                "&ParentId=[ObjectElementItemId]");
            Row.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Row.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Solid);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioWidth, 0.9);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioHeight, 0.7);

            // The column is named "transfer" in lower case, and its link hits the "transfer" case
            // in Show, which returns a bare success.
            Row = Grid.Items.Add("transfer", ComponentType.HtmlButton,
                HtmlButtonType.Client);
            Row.ItemWidth = 35;
            // Transfer embeds ObjectElementId as a literal value, while the other row links use
            // the [ObjectElementId] template.
            Row.Action = User.CreateUrl(RunOption, BaseUrl,
                "/transfer/?ObjectElementId=" + ObjectElementId.ToString() +
                "&ObjectElementItemId=[ObjectElementItemId]" +
                "&ParentId=[ParentId]");
            Row.Title = new AdvObjectPart(User.Language.GetString("transfer"));
            // The icon path is resolved through User.GetIcon and wrapped in an AdvObjectImage, so
            // this button shows an image besides its title.
            Row.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/transfer.png"));
            Row.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Solid);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioWidth, 0.9);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioHeight, 0.7);

            Row = Grid.Items.Add("Edit", ComponentType.HtmlButton,
                HtmlButtonType.Client);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl,
                "/edit/?ObjectElementId=[ObjectElementId]" +
                "&ObjectElementItemId=[ObjectElementItemId]" +
                "&ParentId=[ParentId]&StudioType=LowCode");
            Row.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Row.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Solid);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioWidth, 0.9);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioHeight, 0.7);

            // The delete link carries the same parameters as the edit link. Show dispatches it to
            // ComponentItem.Delete only when ObjectElementItemId parses as an int, and otherwise
            // redraws this grid.
            Row = Grid.Items.Add("Delete", ComponentType.HtmlButton,
                HtmlButtonType.Client);
            Row.ItemWidth = 35;
            Row.Action = User.CreateUrl(RunOption, BaseUrl,
                "/delete/?ObjectElementId=[ObjectElementId]" +
                "&ObjectElementItemId=[ObjectElementItemId]" +
                "&ParentId=[ParentId]&StudioType=LowCode");
            Row.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Row.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Solid);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioWidth, 0.6);
            Row.AddAttribute(ItemAttribute.HtmlFlatButtonRatioHeight, 0.6);

            // The request parameter list is passed to Compile, so templates in the grid can read
            // request values when drawn.
            return ElementCompiler.Compile(
                User, RunOption, Body, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
