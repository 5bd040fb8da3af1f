/// <summary>
/// Serves the design screens for a business object's printable layout. Draw reads the requested
/// action and routes it to one handler, which either builds a tree of AdvObjectItem components and
/// renders it through ElementCompiler, or saves a record and answers with a redirect or notice
/// script. Actions that need no id (submit, list) are routed first; object-level actions need a
/// numeric BusinessObjectId, and item-level actions also need a numeric BusinessObjectItemId. Every
/// successful item save redirects back to the design action for the same BusinessObjectId, so the
/// design page is the hub that inserts, edits and drags return to. Stored items whose ItemName has
/// no match in RunOption.Object.Items are skipped when listing and printing.
/// </summary>
internal static class UltraObjectDesignReport
{
    /// <summary>
    /// Routes one request in three tiers, each tried only when the one before did not match.
    /// Example: action "edititem" with BusinessObjectId=5 and BusinessObjectItemId=9 reaches
    /// EditItem(…, 5, 9). With only BusinessObjectId=5 it returns "Error". With no BusinessObjectId
    /// at all, any unmatched action, including an empty one, falls through to Insert.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject BaseObject, Parameters BaseDetail)
    {
        // A non-null ActionResult from LoadAndAction ends the request at once, before any action
        // is read; only when it gives none is the Action it produced used for routing.
        if (UltraObjectHandler.LoadAndAction(User, RunOption, BaseObject, BaseDetail.GetList(), out string Action) is ActionResult RestResult)
        {
            return RestResult;
        }
        switch (Action)
        {
            // These two are matched before the id is parsed, so they work without a
            // BusinessObjectId; submit builds the object entirely from the posted values.
            case "submit": return Submit(User, RunOption, BaseDetail);
            case "list": return List(User, RunOption, BaseObject, BaseDetail);
        }
        // The id must be present and must parse as an int. A value such as "abc" fails TryParse
        // and, like a missing id, drops through to Insert at the end rather than producing an
        // error.
        if (!BaseDetail.IsNull("BusinessObjectId") && int.TryParse(BaseDetail["BusinessObjectId"]!.ToString(), out int BusinessObjectId))
        {
            switch (Action)
            {
                case "design": return Design(User, RunOption, BaseObject, BaseDetail, BusinessObjectId);
                case "preview": return Preview(User, RunOption, BaseObject, BaseDetail, BusinessObjectId);
                case "print": return Print(User, RunOption, BaseObject, BaseDetail, BusinessObjectId);
                case "edit": return Edit(User, RunOption, BaseObject, BaseDetail, BusinessObjectId);
                case "insert": return InsertItem(User, RunOption, BaseDetail , BusinessObjectId);
                case "save": return SaveItem(User, RunOption, BaseDetail, BusinessObjectId);
            }
            // Reached only when the action was none of the object-level ones above. A missing or
            // non-numeric BusinessObjectItemId, or an unknown action with a valid item id, both
            // end in the plain "Error" result.
            if (!BaseDetail.IsNull("BusinessObjectItemId") && int.TryParse(BaseDetail["BusinessObjectItemId"]!.ToString(), out int BusinessObjectItemId))
            {
                switch (Action)
                {
                    case "edititem": return EditItem(User, RunOption, BaseDetail, BusinessObjectId, BusinessObjectItemId);
                    case "deleteitem": return DeleteItem(User, RunOption, BaseDetail, BusinessObjectId, BusinessObjectItemId);
                    case "update": return UpdateItem(User, RunOption, BaseDetail, BusinessObjectId, BusinessObjectItemId);
                    case "change": return ChangeItem(User, RunOption, BaseDetail, BusinessObjectId, BusinessObjectItemId);
                    default: return new ActionResult("Error");
                }
            }
            else
            {
                return new ActionResult("Error");
            }
        }
        // Fallback for every request without a usable BusinessObjectId: show the create form.
        return Insert(User, RunOption, BaseObject, BaseDetail);
    }
    /// <summary>
    /// Builds the create form, with name and description boxes whose form posts to the object's
    /// URL. The Submit button's response is directed into the Message division. A List link is also
    /// placed in RunOption.Links. The compiled form gets the page footer appended and is shown
    /// through ShowPage, not through Show like the other pages.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, UltraObject BaseObject, Parameters BaseDetail)
    {
        using AdvObjectItem Page = new("Page", ComponentType.Division, HtmlDivisionType.NoTag);
        Page.Items = new AdvObjectItems();
        {
            AdvObjectItem Fomr = Page.Items.Add("Fomr", ComponentType.Form);
            Fomr.Items = new AdvObjectItems();
            Fomr.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl);
            Fomr.Class.Append(PlatformClass.sp_f_flat);
            Fomr.Items.Add("ObjectName", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Name));
            Fomr.Items.Add("ObjectDescription", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Description));

            AdvObjectItem Submit = Fomr.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
            Submit.Title = new AdvObjectPart(User.Title(Titles.Submit));
            Submit.Action = new ActionResult("/Submit/");
            // The target value matches the name of the Message division added on the next line,
            // which is where the button's response is shown.
            Submit.AddAttribute(ItemAttribute.Ultra_Target, "Message");
            Fomr.Items.Add("Message", ComponentType.Division);
        }
        using AdvObjectItem PageLink = RunOption.Links = new AdvObjectItem("PageLink", ComponentType.Tooltip);
        RunOption.Links.Items = new AdvObjectItems();
        AdvObjectItem List = RunOption.Links.Items.Add("List", ComponentType.Button, HtmlButtonType.Ultra);
        // The /list/ suffix routes back through Draw to List without needing any id.
        List.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/list/");
        List.Title = new AdvObjectPart(User.Title(Titles.List));
        List.Image = User.CreateIcon(RunOption, "/object/list.png");

        // The request parameters from BaseDetail are passed to the compiler so the components can
        // draw with them.
        ActionResult Result = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());

        // PageFooter is applied to the compiled form first, and ShowPage then wraps body and
        // footer together.
        return UltraPage.ShowPage(User, RunOption, UltraPage.PageFooter(User, RunOption, Result), BaseDetail);
    }
#nullable disable
    /// <summary>
    /// Loads the object and pre-fills an edit form with its image, name, description, background
    /// and background flag. The form posts to /submit/ with the id in its query string. If the load
    /// returns null, an error result is returned before any component is built. Nullable warnings
    /// are switched off around this method only.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, UltraObject BaseObject, Parameters BaseDetail, int BusinessObjectId)
    {
        using BusinessObject BusinessObject = BusinessObjectHandler.Load(User, RunOption, BusinessObjectId);
        if (BusinessObject == null)
        {
            return new ActionResult("Error: BusinessObject not found.");
        }
        using AdvObjectItem Page = new("Page", ComponentType.Division, HtmlDivisionType.NoTag);
        Page.Items = new AdvObjectItems();
        {
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            // The id is carried in the query string of the form's action rather than in a form
            // field.
            Form.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/submit/?BusinessObjectId=" + BusinessObjectId.ToString());
            Form.Class.Append(PlatformClass.sp_f_flat);

            AdvObjectItem ObjectImage = Form.Items.Add("ObjectImage", ComponentType.Image, HtmlImageType.Upload);
            ObjectImage.Title = new AdvObjectPart(User.Title(Titles.Image));
            // Each Value is wrapped in an ActionResult holding the stored text, so the control
            // opens with the saved content.
            ObjectImage.Value = new ActionResult(BusinessObject.ObjectImage);

            AdvObjectItem ObjectName = Form.Items.Add("ObjectName", ComponentType.TextBox);
            ObjectName.Title = new AdvObjectPart(User.Title(Titles.Name));
            ObjectName.Value = new ActionResult(BusinessObject.ObjectName);

            AdvObjectItem ObjectDescription = Form.Items.Add("ObjectDescription", ComponentType.TextBox);
            ObjectDescription.Title = new AdvObjectPart(User.Title(Titles.Description));
            ObjectDescription.Value = new ActionResult(BusinessObject.ObjectDescription);

            AdvObjectItem ObjectBackground = Form.Items.Add("ObjectBackground", ComponentType.Image, HtmlImageType.Upload);
            ObjectBackground.Title = new AdvObjectPart(User.Title(Titles.Background));
            ObjectBackground.Value = new ActionResult(BusinessObject.ObjectBackground);

            AdvObjectItem ObjectHasBackground = Form.Items.Add("ObjectHasBackground", ComponentType.CheckBox, HtmlCheckBoxType.Normal);
            ObjectHasBackground.Title = new AdvObjectPart(User.Title(Titles.HasBackground));
            ObjectHasBackground.Value = new ActionResult(BusinessObject.ObjectHasBackground.ToString());

            AdvObjectItem Submit = Form.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
            Submit.Title = new AdvObjectPart(User.Title(Titles.Submit));
            Submit.Action = new ActionResult("/submit/");
            Submit.AddAttribute(ItemAttribute.Ultra_Target, "Message");
            Form.Items.Add("Message", ComponentType.Division);
        }
        // Unlike Insert, the compiled form goes through UltraPage.Show together with BaseObject.
        return UltraPage.Show(User, RunOption, BaseObject, ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail);
    }
#nullable enable
    /// <summary>
    /// Creates a BusinessObject from all posted values and overwrites its BusinessId with the
    /// current user's, whatever was posted. On success, ResultId is cast to int and the client is
    /// redirected to the design page for that id. On failure, a warning notice carrying the
    /// SqlResult is returned instead.
    /// </summary>
    public static ActionResult Submit(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using BusinessObject BusinessObject = new(BaseDetail.GetList());
        BusinessObject.BusinessId = User.BusinessId;

        SqlResult SqlResult = BusinessObjectHandler.Save(User, RunOption, BusinessObject);
        if (SqlResult.ResultType == ResultType.Success)
        {
            // Example: a ResultId of 42 gives a redirect to the object URL with
            // /design/?BusinessObjectId=42, so the user lands straight in the designer for the new
            // object.
            int BusinessObjectId = (int)SqlResult.ResultId;
            return JavaScript.ShowRedirect(User, RunOption, User.GetUrl(RunOption, RunOption.Object.ObjectUrl, "/design/?BusinessObjectId=" + BusinessObjectId.ToString()));
        }
        else
        {
            return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Warning, SqlResult);
        }
    }
    /// <summary>
    /// Shows a grid of the objects loaded for the BusinessId of User.Business(RunOption). Each row
    /// has a running number, the object name, a design button and a preview button.
    /// </summary>
    public static ActionResult List(AdvUser User, RunOption RunOption, UltraObject BaseObject, Parameters BaseDetail)
    {
        using AdvObjectItem Page = new("Page", ComponentType.Division, HtmlDivisionType.NoTag);
        Page.Items = new AdvObjectItems();
        {
            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
            Grid.Items = new AdvObjectItems();
            Grid.Data = BusinessObjectHandler.Loads(User, RunOption, User.Business(RunOption).BusinessId);
            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
            // The bracketed template is not data. Like [BusinessObjectId] in the button URLs
            // below, it is left for the grid rendering to fill from each row of Grid.Data.
            Row.Value = new ActionResult("[inc(_Index)]");
            Row.Title = new AdvObjectPart("#");
            // The number column is given a width of 35 and centred through sp_center.
            Row.ItemWidth=new decimal(35);
            Row.Class.Append(PlatformClass.sp_center);
            Grid.Items.Add("ObjectName", ComponentType.Label).Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem design = Grid.Items.Add("design", ComponentType.Button);
            // [BusinessObjectId] is filled per row, so each button leads to the design or preview
            // action in Draw for its own object.
            design.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/design/?BusinessObjectId=[BusinessObjectId]");
            design.Title = new AdvObjectPart(User.Title(Titles.Design));
            AdvObjectItem Show = Grid.Items.Add("Show", ComponentType.Button);
            Show.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/preview/?BusinessObjectId=[BusinessObjectId]");
            Show.Title = new AdvObjectPart(User.Title(Titles.Preview));
            // Only the preview button carries Ultra_Type._Blank; design has no type attribute.
            Show.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank);
        }

        return UltraPage.Show(User, RunOption, BaseObject, ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail);
    }

    /// <summary>
    /// Builds the design page as a toggle with two sides. The left side holds the object's placed
    /// items, compiled by Items, plus an Insert button that opens InsertItem. The right side holds
    /// the alignment tool icons and the live layout from DesignPreview. Both embedded parts are
    /// compiled on their own before this page is compiled.
    /// </summary>
    public static ActionResult Design(AdvUser User, RunOption RunOption, UltraObject BaseObject, Parameters BaseDetail, int BusinessObjectId)
    {
        using AdvObjectItem Page = new("Page", ComponentType.Division, HtmlDivisionType.NoTag);
        Page.Items = new AdvObjectItems();
        {
            AdvObjectItem Toggle = Page.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.NoContainer);
            Toggle.Items = new AdvObjectItems();
            {
                AdvObjectItem ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.Division);
                ToggleLeft.Items = new AdvObjectItems();
                {
                    AdvObjectItem ItemsCard = ToggleLeft.Items.Add("ItemsCard", SystemElementType.Panel, HtmlPanelType.NoContainer);
                    ItemsCard.Items = new AdvObjectItems();
                    ItemsCard.Title = new AdvObjectPart(User.Title(Titles.Items));
                    ItemsCard.Items.Add("ItemPanel", ComponentType.Division).Items = new AdvObjectItems();
                    {
                        AdvObjectItem ItemPanel = ItemsCard.Items.Add("ItemPanel", ComponentType.Division);
                        ItemPanel.Items = new AdvObjectItems();
                        // Items returns an already compiled fragment, which becomes the value of
                        // this horizontal scroll area.
                        ItemPanel.Items.Add("ItemScroll", ComponentType.Scroll, HtmlScrollType.ScrollHorizontal).Value = Items(User, RunOption, BusinessObjectId);
                        AdvObjectItem ItemInsert = ItemPanel.Items.Add("ItemInsert", ComponentType.Button);
                        ItemInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        // The insert URL carries the BusinessObjectId, so Draw routes it to
                        // InsertItem.
                        ItemInsert.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/insert/?BusinessObjectId=" + BusinessObjectId.ToString());
                        ItemInsert.Class.Append(PlatformClass.sp_btn);
                        ItemInsert.Class.Append("sp-btn-insert");
                        // Ultra_Type.Dialog, with width and height attributes of 0.8, presents the
                        // item picker as a dialog over the design page.
                        ItemInsert.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                        ItemInsert.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                        ItemInsert.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
                    }
                }
                AdvObjectItem ToggleRight = Toggle.Items.Add("ToggleRight", ComponentType.Division);
                ToggleRight.Items = new AdvObjectItems();
                {
                    AdvObjectItem PreviewPanel = ToggleRight.Items.Add("PreviewPanel", SystemElementType.Panel, HtmlPanelType.NoContainer);
                    PreviewPanel.Items = new AdvObjectItems();
                    PreviewPanel.Title = new AdvObjectPart(User.Title(Titles.Preview));
                    {
                        AdvObjectItem DesingTools = PreviewPanel.Items.Add("DesingTools", ComponentType.Division);
                        DesingTools.Items = new AdvObjectItems();
                        {
                            // Each tool icon carries no URL; it is marked with an Ultra_Type and
                            // an Ultra_Role naming the alignment it stands for.
                            AdvObjectItem Buttons = DesingTools.Items.Add("", ComponentType.Buttons);
                            Buttons.Items = new AdvObjectItems();
                            {
                                AdvObjectItem AlignLeft = Buttons.Items.Add("AlignLeft", ComponentType.Icon);
                                AlignLeft.Image = User.CreateIcon(RunOption, "/Object/AlignLeft.png");
                                AlignLeft.Title = new AdvObjectPart(User.Title(Titles.AlignLeft));
                                AlignLeft.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                AlignLeft.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.alignLeft);

                                AdvObjectItem AlignCenter = Buttons.Items.Add("AlignCenter", ComponentType.Icon);
                                AlignCenter.Image = User.CreateIcon(RunOption, "/Object/AlignCenter.png");
                                AlignCenter.Title = new AdvObjectPart(User.Title(Titles.AlignCenter));
                                AlignCenter.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                AlignCenter.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.alignCenter);

                                AdvObjectItem AlignRight = Buttons.Items.Add("AlignRight", ComponentType.Icon);
                                AlignRight.Image = User.CreateIcon(RunOption, "/Object/AlignRight.png");
                                AlignRight.Title = new AdvObjectPart(User.Title(Titles.AlignRight));
                                AlignRight.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                AlignRight.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.alignright);

                                AdvObjectItem AlignTop = Buttons.Items.Add("AlignTop", ComponentType.Icon);
                                AlignTop.Image = User.CreateIcon(RunOption, "/Object/AlignTop.png");
                                AlignTop.Title = new AdvObjectPart(User.Title(Titles.AlignLeft));
                                AlignTop.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                AlignTop.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.alignLeft);

                                AdvObjectItem AlignMiddle = Buttons.Items.Add("AlignMiddle", ComponentType.Icon);
                                AlignMiddle.Image = User.CreateIcon(RunOption, "/Object/AlignMiddle.png");
                                AlignMiddle.Title = new AdvObjectPart(User.Title(Titles.AlignMiddel));
                                AlignMiddle.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                AlignMiddle.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.alignMiddle);

                                AdvObjectItem AlignBottom = Buttons.Items.Add("AlignBottom", ComponentType.Icon);
                                AlignBottom.Image = User.CreateIcon(RunOption, "/Object/AlignBottom.png");
                                AlignBottom.Title = new AdvObjectPart(User.Title(Titles.AlignBottom));
                                AlignBottom.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                AlignBottom.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.alignbottom);


                                AdvObjectItem AlignHorizontal = Buttons.Items.Add("AlignHorizontal", ComponentType.Icon);
                                AlignHorizontal.Image = User.CreateIcon(RunOption, "/Object/AlignHorizontal.png");
                                AlignHorizontal.Title = new AdvObjectPart(User.Title(Titles.AlignHorizontal));
                                AlignHorizontal.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                                AlignHorizontal.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.alignhorizontal);

                                AdvObjectItem AlignVertical = Buttons.Items.Add("AlignVertical", ComponentType.Icon);
                                AlignVertical.Image = User.CreateIcon(RunOption, "/Object/AlignVertical.png");
                                AlignVertical.Title = new AdvObjectPart(User.Title(Titles.AlignVertical));
                                AlignVertical.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.alignvertical);
                            }

                        }
                        // DesignPreview is compiled with the same BaseDetail and inserted as this
                        // division's value, so the layout appears beside the tools.
                        PreviewPanel.Items.Add("PreviewBody", ComponentType.Division, HtmlDivisionType.NoContainer).Value = DesignPreview(User, RunOption, BaseObject, BaseDetail,BusinessObjectId);
                    }
                }
            }
        }
        return UltraPage.Show(User, RunOption, BaseObject, ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), BaseDetail);
    }
    /// <summary>
    /// Builds the item list for the design page. For each stored item whose ItemName matches a
    /// definition on RunOption.Object, it adds a row with a check box, the definition's title as a
    /// link to edititem, and edit, delete and view icons. If the load returns null, the list is
    /// compiled empty. It is compiled with an empty JsonObject rather than the request parameters.
    /// </summary>
    public static ActionResult Items(AdvUser User, RunOption RunOption, int BusinessObjectId)
    {
        using AdvObjectItem Page = new("Page", ComponentType.ListView, HtmlListViewType.Image_Text);
        Page.Items = new AdvObjectItems();

        using BusinessObjectItems BusinessObjectItems = BusinessObjectItemHandler.Loads(User, RunOption, BusinessObjectId);
        if (BusinessObjectItems != null)
        {
            foreach (BusinessObjectItem BusinessObjectItem in BusinessObjectItems)
            {
                // ItemName is the key that joins a stored row to the object's item definition; the
                // definition supplies the title shown in the row.
                ObjectItem? ObjectItem = RunOption.Object.Items[BusinessObjectItem.ItemName];
                if (ObjectItem != null)
                {
                    AdvObjectItem ItemList = Page.Items.Add("ItemList", ComponentType.Division, HtmlDivisionType.NoTag);
                    ItemList.Items = new AdvObjectItems();
                    {
                        AdvObjectItem ItemChoise = ItemList.Items.Add("", ComponentType.Division, HtmlDivisionType.NoContainer);
                        ItemChoise.Items = new AdvObjectItems();
                        ItemChoise.Class.Append("sp-list-choise");
                        {
                            ItemChoise.Items.Add("ItemChoise", ComponentType.CheckBox);
                        }
                        AdvObjectItem ItemName = ItemList.Items.Add("", ComponentType.Division, HtmlDivisionType.NoContainer);
                        ItemName.Items = new AdvObjectItems();
                        ItemName.Class.Append("sp-list-label");
                        {
                            AdvObjectItem ItemInsert = ItemName.Items.Add("ItemInsert", ComponentType.Label);
                            // The title is used both as the visible text and as the title part, so
                            // the two always agree.
                            ItemInsert.Value = new ActionResult(ObjectItem.Title!.ToString()!);
                            ItemInsert.Title = new AdvObjectPart(ObjectItem.Title!.ToString());
                            // Every action link carries both ids, so Draw reaches its item-level
                            // switch. Each of the four actions uses Ultra_Type.Quick with a width
                            // of 0.3.
                            ItemInsert.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/edititem/?BusinessObjectId=" + BusinessObjectId.ToString() + "&BusinessObjectItemId=" + BusinessObjectItem.BusinessObjectItemId.ToString());
                            ItemInsert.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Quick);
                            ItemInsert.AddAttribute(ItemAttribute.Ultra_Width, 0.3);
                        }

                        AdvObjectItem ItemTools = ItemList.Items.Add("", ComponentType.Division, HtmlDivisionType.NoContainer);
                        ItemTools.Items = new AdvObjectItems();
                        ItemTools.Class.Append("sp-list-buttons");
                        {
                            AdvObjectItem ItemEdit = ItemTools.Items.Add("ItemEdit", ComponentType.Icon);
                            ItemEdit.Image = User.CreateIcon(RunOption, "/object/edit.png");
                            ItemEdit.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/edititem/?BusinessObjectId=" + BusinessObjectId.ToString() + "&BusinessObjectItemId=" + BusinessObjectItem.BusinessObjectItemId.ToString());
                            ItemEdit.Class.Append("sp-list-button");
                            ItemEdit.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Quick);
                            ItemEdit.AddAttribute(ItemAttribute.Ultra_Width, 0.3);

                             AdvObjectItem ItemDelete = ItemTools.Items.Add("ItemDelete", ComponentType.Icon);
                            ItemDelete.Image = User.CreateIcon(RunOption, "/object/delete.png");
                            ItemDelete.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/deleteitem/?BusinessObjectId=" + BusinessObjectId.ToString() + "&BusinessObjectItemId=" + BusinessObjectItem.BusinessObjectItemId.ToString());
                            ItemDelete.Class.Append("sp-list-button");
                            ItemDelete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Quick);
                            ItemDelete.AddAttribute(ItemAttribute.Ultra_Width, 0.3);

                             AdvObjectItem ItemView = ItemTools.Items.Add("ItemView", ComponentType.Icon);
                            ItemView.Image = User.CreateIcon(RunOption, "/object/view.png");
                            ItemView.Action = User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/viewitem/?BusinessObjectId=" + BusinessObjectId.ToString() + "&BusinessObjectItemId=" + BusinessObjectItem.BusinessObjectItemId.ToString());
                            ItemView.Class.Append("sp-list-button");
                            ItemView.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Quick);
                            ItemView.AddAttribute(ItemAttribute.Ultra_Width, 0.3);
                        }
                    }
                }
            }
        }
       return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
    }
    /// <summary>
    /// Wraps the layout produced by BusinessObjectCompiler.Design in a scroll area inside a
    /// division marked sp-ltr. If the object cannot be loaded, the scroll is left without a value
    /// and the page still compiles.
    /// </summary>
    public static ActionResult DesignPreview(AdvUser User, RunOption RunOption, UltraObject BaseObject, Parameters BaseDetail,int BusinessObjectId)
    {
        using AdvObjectItem Page = new("Page", ComponentType.Division, HtmlDivisionType.NoTag);
        Page.Items = new AdvObjectItems();
        {
            AdvObjectItem Preview = Page.Items.Add("Preview", ComponentType.Division, HtmlDivisionType.NoContainer);
            Preview.Items = new AdvObjectItems();
            AdvObjectItem PreviewScroll = Preview.Items.Add("PreviewScroll", ComponentType.Scroll);
            Preview.Class.Append("sp-ltr");
            using BusinessObject? BusinessObject = BusinessObjectHandler.Load(User, RunOption, BusinessObjectId);
            if (BusinessObject != null)
            {
                // The compiler receives the object's item definitions through RunOption.Object and
                // the stored placements through BusinessObject.
                PreviewScroll.Value= BusinessObjectCompiler.Design(User, RunOption, RunOption.Object, BusinessObject, BaseDetail);
            }
        }
        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
    }
    /// <summary>
    /// Renders the page header and then UltraPage.PreviewPage for Object, appended in that order
    /// into one result. When the current action item has a cache mode other than None, the result
    /// is passed through SetPageCache; otherwise it is returned as built.
    /// </summary>
    public static ActionResult Preview(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail, int BusinessObjectId)
    {
        ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());

        // Example: ObjectValue null gives true, ObjectValue empty gives true, and ObjectValue with
        // content gives false.
        bool IsPreview = true;
        if(RunOption.Object.ObjectValue != null)
        {
            IsPreview=RunOption.Object.ObjectValue.IsNullOrEmpty();
        }
        
        Result.Append(UltraPage.PreviewPage(User, RunOption, Object, BaseDetail, IsPreview));

        // The null check on ActionItem comes first, so a request without an action item is never
        // cached.
        if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
        {
            return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
        }
        else
        {
            return Result;
        }
    }
    /// <summary>
    /// Produces bare HTML for printing. Page display is switched off and themes are emptied on
    /// RunOption. Each stored item with a known definition then becomes a div positioned by its
    /// saved ItemLeft and ItemTop in px, inside a 230mm by 270mm canvas. Label items print
    /// ItemDefault as inner HTML, image items print an img whose src is the trimmed ItemDefault,
    /// and any other element type prints "NotSupport".
    /// </summary>
    public static ActionResult Print(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail, int BusinessObjectId)
    {
        // Both settings live on the shared RunOption, so they stay in effect for anything else
        // that reads it during this request.
        RunOption.ShowPage = false;
        RunOption.ThemesType = ThemesType.EmptyThemes;
        using BusinessObject BusinessObject=BusinessObjectHandler.Load(User, RunOption, BusinessObjectId);
        using HtmlTag HtmlTag = new("", "div", "");
        {
            HtmlTag.Class.Append("sp-canvas");
            HtmlTag.Style.Append("Width:230mm;Height:270mm;align-items: center;justify-content: center;margin: auto;");

            foreach (BusinessObjectItem BusinessObjectItem in BusinessObject.Items)
            {
                ObjectItem? ObjectItem = RunOption.Object.Items[BusinessObjectItem.ItemName];

                if (ObjectItem != null)
                {
                    // Example: ItemLeft 12 and ItemTop 40 give "left:12px;top:40px;display:
                    // flex;width: 100px;". The width is fixed at 100px whatever ItemWidth holds.
                    string Style = "left:" + BusinessObjectItem.ItemLeft.ToString() + "px;top:" + BusinessObjectItem.ItemTop.ToString() + "px;";
                    Style += "display: flex;width: 100px;";
                    HtmlTag DivTag = HtmlTag.Add(ObjectItem.Id.ToString(), "div");
                    {
                        DivTag.Class.Append("sp-relative sp-flex");
                        DivTag.Class.Append(ObjectItem.Class!.ToString()!);
                        // Assigning a new HtmlStyle replaces the div's style outright rather than
                        // appending to it.
                        DivTag.Style = new HtmlStyle(Style);
                        if (ObjectItem != null)
                        {
                            // ElementId is stored as an int, so it is compared against the
                            // ComponentType values cast to int to choose the body.
                            if (ObjectItem.ElementId == (int)ComponentType.Label)
                            {
                                HtmlTag BodyTag = DivTag.Add("body", "print-body");
                                BodyTag.Class.Append("sp-print-body");
                                BodyTag.InnerHtml.Append(ObjectItem.ItemDefault);
                            }
                            else if (ObjectItem.ElementId == (int)ComponentType.Image)
                            {
                                HtmlTag BodyTag = DivTag.Add("img", "img");
                                BodyTag.Class.Append("sp-print-body");
                                BodyTag.AddAttribute("src", Code.Trim(ObjectItem.ItemDefault));
                            }
                            else
                            {
                                DivTag.Add("body", "div").InnerHtml.Append("NotSupport");
                            }
                        }
                    }
                }
            }
            // The canvas is drawn straight to an ActionResult, with no ElementCompiler pass and no
            // page wrapping.
            return new ActionResult(HtmlTag.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
        }
    }
    /// <summary>
    /// Shows a picker of every item defined on RunOption.Object. ObjectCompiler.ToData turns the
    /// definitions into the section's data, and the tile uses the placeholders [ItemName],
    /// [ItemImage] and [ItemTitle], which are filled from that data. Choosing a tile calls the save
    /// action with the chosen ItemName, which SaveItem stores as a new item of this object.
    /// </summary>
    public static ActionResult InsertItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessObjectId)
    {
        using AdvObjectItem Page = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
        Page.Items = new AdvObjectItems();
        Page.Class.Append("sp-overflowx-auto sp-h");
        {
            AdvObjectItem Section = Page.Items.Add("Section", ComponentType.Section, HtmlSectionType.Section);
            Section.Items = new AdvObjectItems();
            Section.Data = ObjectCompiler.ToData(User,RunOption,RunOption.Object.Items);
            Section.Class.Append("sp-r");
            {
                AdvObjectItem ItemName = Section.Items.Add("[ItemName]", ComponentType.Division, HtmlDivisionType.NoContainer);
                ItemName.Items = new AdvObjectItems();
                ItemName.Class.Append("sp-b sp-hn-2 sp-wn-2 sp-center");
                // The save URL carries both the BusinessObjectId and the ItemName placeholder.
                // Draw therefore routes it to SaveItem, and the ItemName reaches the new item
                // through BaseDetail.
                ItemName.AddAttribute(ItemAttribute.Ultra_Action, User.CreateUrl(RunOption, RunOption.Object.ObjectUrl, "/Save/?BusinessObjectId=" + BusinessObjectId.ToString() + "&ItemName=[ItemName]"));
                ItemName.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                ItemName.Items.Add("", ComponentType.Icon, HtmlIconType.Picture).Image = new AdvObjectImage("[ItemImage]");
                ItemName.Items.Add("", ComponentType.Division, HtmlDivisionType.NoContainer).Value = new ActionResult("[ItemTitle]");
            }
        }
        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
    }
    /// <summary>
    /// Loads one item and shows a form for its group, preview, prefix, postfix, width, left, top,
    /// style and font. Only width, left, top, style and font are pre-filled from the stored item;
    /// group, preview, prefix and postfix start empty. If the item is not found, an empty page is
    /// compiled.
    /// </summary>
    public static ActionResult EditItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessObjectId, int BusinessObjectItemId)
    {
        using AdvObjectItem Page = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
        Page.Items = new AdvObjectItems();
        using BusinessObjectItem BusinessObjectItem = BusinessObjectItemHandler.Load(User, RunOption, BusinessObjectItemId);
        if (BusinessObjectItem != null)
        {
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            // The form posts to the plain object URL; the two hidden ids below supply the routing
            // data.
            Form.Action = new ActionResult(RunOption.Object.ObjectUrl);
            Form.Class.Append("sp-f-flat");
            // Both ids travel as hidden fields, so Draw can parse them and route the post to
            // UpdateItem.
            Form.Items.Add("BusinessObjectItemId", ComponentType.Hidden).Value = new ActionResult(BusinessObjectItem.BusinessObjectItemId.ToString());
            Form.Items.Add("BusinessObjectId", ComponentType.Hidden).Value = new ActionResult(BusinessObjectItem.BusinessObjectId.ToString());
            Form.Items.Add("ItemGroup", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Group));
            Form.Items.Add("ItemPreview", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Preview));
            Form.Items.Add("ItemPrefix", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Prefix));
            Form.Items.Add("ItemPostfix", ComponentType.TextBox).Title = new AdvObjectPart(User.Title(Titles.Postfix));

            AdvObjectItem ItemWidth = Form.Items.Add("ItemWidth", ComponentType.TextBox);
            ItemWidth.Title = new AdvObjectPart(User.Title(Titles.Width));
            ItemWidth.Value = new ActionResult(BusinessObjectItem.ItemWidth.ToString());

            AdvObjectItem ItemLeft = Form.Items.Add("ItemLeft", ComponentType.TextBox);
            ItemLeft.Title = new AdvObjectPart(User.Title(Titles.Left));
            ItemLeft.Value = new ActionResult(BusinessObjectItem.ItemLeft.ToString());

            AdvObjectItem ItemTop = Form.Items.Add("ItemTop", ComponentType.TextBox);
            ItemTop.Title = new AdvObjectPart(User.Title(Titles.Top));
            ItemTop.Value = new ActionResult(BusinessObjectItem.ItemTop.ToString());

            AdvObjectItem ItemStyle = Form.Items.Add("ItemStyle", ComponentType.TextBox);
            ItemStyle.Title = new AdvObjectPart(User.Title(Titles.Style));
            ItemStyle.Value = new ActionResult(BusinessObjectItem.ItemStyle);

            AdvObjectItem ItemFont = Form.Items.Add("ItemFont", ComponentType.TextBox);
            ItemFont.Title = new AdvObjectPart(User.Title(Titles.Font));
            ItemFont.Value = new ActionResult(BusinessObjectItem.ItemFont);

            AdvObjectItem Submit = Form.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
            Submit.Title = new AdvObjectPart(User.Title(Titles.Submit));
            // The /update/ action sends the post to UpdateItem, and its response goes into the
            // Message division.
            Submit.Action = new ActionResult("/update/");
            Submit.AddAttribute(ItemAttribute.Ultra_Target, "Message");
            Form.Items.Add("Message", ComponentType.Division);
        }
        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
    }
    public static ActionResult DeleteItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessObjectId, int BusinessObjectItemId)
    {
        return new ActionResult(ResultType.Success);
    }
    /// <summary>
    /// Builds a new item from the posted values, such as the ItemName sent by a picker tile. It
    /// then sets BusinessObjectId from the route, replacing any posted value. On success it
    /// redirects to the design page, where the new item appears in the list; otherwise it returns a
    /// warning notice with the SqlResult.
    /// </summary>
    public static ActionResult SaveItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessObjectId)
    {
        using BusinessObjectItem BusinessObjectItem = new(BaseDetail.GetList());
        BusinessObjectItem.BusinessObjectId = BusinessObjectId;
        SqlResult SqlResult = BusinessObjectItemHandler.Save(User, RunOption, BusinessObjectItem);
        if(SqlResult.ResultType==ResultType.Success)
        {
            return JavaScript.ShowRedirect(User, RunOption, User.GetUrl(RunOption, RunOption.Object.ObjectUrl, "/design/?BusinessObjectId=" + BusinessObjectId.ToString()));
        }
        else
        {
            return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Warning, SqlResult);
        }
    }
    /// <summary>
    /// Loads the stored item and builds a second item from the posted form. It calls Copy on the
    /// loaded item with the posted one, then saves the loaded item. The outcome is reported like
    /// SaveItem's: a redirect to the design page on success, or a warning notice.
    /// </summary>
    public static ActionResult UpdateItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessObjectId, int BusinessObjectItemId)
    {
        using BusinessObjectItem CurrentItem=BusinessObjectItemHandler.Load(User, RunOption, BusinessObjectItemId);
        BusinessObjectItem NewItem = new(BaseDetail.GetList());
        CurrentItem.Copy(NewItem);
        SqlResult SqlResult = BusinessObjectItemHandler.Save(User, RunOption, CurrentItem);

        if (SqlResult.ResultType == ResultType.Success)
        {
            return JavaScript.ShowRedirect(User, RunOption, User.GetUrl(RunOption, RunOption.Object.ObjectUrl, "/design/?BusinessObjectId=" + BusinessObjectId.ToString()));
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Warning, SqlResult);
    }
    /// <summary>
    /// Updates only position and size, from posted values with the keys exactly as written here:
    /// Left, Top, width and Height. Each value is taken only when it is present, not empty and
    /// parseable as a float after removing "px" in any letter case. Absent or unparseable values
    /// leave the stored field unchanged. Example: Left="120PX" sets ItemLeft to 120, while
    /// Top="abc" leaves ItemTop as it was.
    /// </summary>
    public static ActionResult ChangeItem(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessObjectId, int BusinessObjectItemId)
    {
        using BusinessObjectItem CurrentItem = BusinessObjectItemHandler.Load(User, RunOption, BusinessObjectItemId);
        float v1;
        // float.TryParse reads with the current culture's number rules, so that culture decides
        // how a decimal value such as "12.5px" is read.
        if (!BaseDetail.IsNullOrEmpty("Left") && float.TryParse(BaseDetail["Left"]!.ToString()!.Replace("px", "", StringComparison.OrdinalIgnoreCase), out v1))
        {
            CurrentItem.ItemLeft = v1;
        }
        float v2;
        if (!BaseDetail.IsNullOrEmpty("Top") && float.TryParse(BaseDetail["Top"]!.ToString()!.Replace("px", "", StringComparison.OrdinalIgnoreCase), out v2))
        {
            CurrentItem.ItemTop = v2;
        }
        float v3;
        if (!BaseDetail.IsNullOrEmpty("width") && float.TryParse(BaseDetail["width"]!.ToString()!.Replace("px", "", StringComparison.OrdinalIgnoreCase), out v3))
        {
            CurrentItem.ItemWidth = v3;
        }
        float v4;
        if (!BaseDetail.IsNullOrEmpty("Height") && float.TryParse(BaseDetail["Height"]!.ToString()!.Replace("px", "", StringComparison.OrdinalIgnoreCase), out v4))
        {
            CurrentItem.ItemHeight = v4;
        }

        // The item is saved even when none of the four values was taken. Like the other item
        // saves, success redirects to the design page.
        SqlResult SqlResult = BusinessObjectItemHandler.Save(User, RunOption, CurrentItem);
        if (SqlResult.ResultType == ResultType.Success)
        {
            return JavaScript.ShowRedirect(User, RunOption, User.GetUrl(RunOption, RunOption.Object.ObjectUrl, "/design/?BusinessObjectId=" + BusinessObjectId.ToString()));
        }
        return JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Warning, SqlResult);
    }

}
