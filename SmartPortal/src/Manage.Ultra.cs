/// <summary>
/// Serves the repository application admin pages. Draw reads the action segment after BaseUrl and
/// sends sync, release, object, database and update requests to their handlers; any other value
/// shows the current business's application card with links to those actions. Each handler builds a
/// temporary tree of AdvObjectItem elements (grids whose column names match fields of the bound
/// data, link buttons, a back link), compiles it with ElementCompiler inside the tree's using
/// block, and passes the compiled result to UltraPage.ShowPage. The object and database handlers
/// dispatch again on deeper URL segments to reach compare pages, and object compare dispatches once
/// more to the source and desc views of a single item.
/// </summary>
internal static class ManageRepositoryApplication
{
    /// <summary>
    /// Path prefix that every action is resolved against. Code.GetActionType receives it, or it
    /// combined with a deeper segment such as /object/, to pick a handler. User.CreateUrl receives
    /// the same value for the action links, so dispatch and links are built from one prefix.
    /// </summary>
    private static string BaseUrl = "/admin/repository/application/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The switch compares against lower-case labels. Anything unmatched, including an empty
        // action, takes the default branch, which shows the application summary.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "sync":
                return SyncWithServer(User, RunOption, BaseDetail);
            case "release":
                return CheckRelease(User, RunOption, BaseDetail);
            case "object":
                return CheckObjects(User, RunOption, BaseDetail);
            case "database":
                return CheckDatabase(User, RunOption, BaseDetail);
            case "update":
                return Update(User, RunOption, BaseDetail);
            default:
                // The application shown is the one looked up for the current user's business, not
                // one named in the request. When the lookup fails, GetApplication returns null and
                // the note text is taken from Message.
                string BusinessCode = User.Business(RunOption).BusinessCode;
                ActionMessage Message;

                ApplicationInfo Application = RepositoryBusiness.GetApplication(User, RunOption, BusinessCode, out Message);

                // The try/finally disposes the looked-up application whether the page is built,
                // the null note is shown, or ShowPage throws. The ?. covers the null case.
                try
                {
                    // Result starts as an empty Normal result and is then replaced by either the
                    // note or the compiled page. Because of this, the back link and page frame
                    // below are produced in both cases.
                    ActionResult Result = new ActionResult(ResultType.Normal);
                    if (Application == null)
                    {
                        Result = UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), Message.Note.ToString());
                    }
                    else
                    {
                        // Page is needed only until ElementCompiler.Compile returns at the end of
                        // this block. The compiled Result is what outlives it.
                        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                        {
                            Page.Items = new AdvObjectItems();

                            AdvObjectItem Body = Page.Items.Add("Body", ComponentType.Div);
                            Body.Items = new AdvObjectItems();

                            // The body is split into two divisions: the labels go into one with
                            // class sp-c-8 and the icon into one with sp-c-4.
                            AdvObjectItem Body1 = Body.Items.AddByDivision("Body", ComponentType.Div, "sp-c-8");
                            Body1.Items = new AdvObjectItems();
                            // Each PlainLabel pairs a localized title from User.Title with a value
                            // read directly from the looked-up application.
                            AdvObjectItem Body1_ApplicationCode = Body1.Items.Add("ApplicationCode", ComponentType.PlainLabel);
                            Body1_ApplicationCode.Title = new AdvObjectPart(User.Title(Titles.Code));
                            Body1_ApplicationCode.Value = new ActionResult(Application.ApplicationCode);
                            AdvObjectItem Body1_ApplicationName = Body1.Items.Add("ApplicationName", ComponentType.PlainLabel);
                            Body1_ApplicationName.Title = new AdvObjectPart(User.Title(Titles.Name));
                            Body1_ApplicationName.Value = new ActionResult(Application.ApplicationName);
                            AdvObjectItem Body1_ApplicationTitle = Body1.Items.Add("ApplicationTitle", ComponentType.PlainLabel);
                            Body1_ApplicationTitle.Title = new AdvObjectPart(User.Title(Titles.ApplicationTitle));
                            Body1_ApplicationTitle.Value = new ActionResult(Application.ApplicationTitle);
                            AdvObjectItem Body1_ApplicationVersion = Body1.Items.Add("ApplicationVersion", ComponentType.PlainLabel);
                            Body1_ApplicationVersion.Title = new AdvObjectPart(User.Title(Titles.Version));
                            Body1_ApplicationVersion.Value = new ActionResult(Application.ApplicationVersion);

                            AdvObjectItem Body2 = Body.Items.AddByDivision("Right", ComponentType.Div, "sp-c-4");
                            Body2.Items = new AdvObjectItems();
                            AdvObjectItem BodyImage_ApplicationIcon = Body2.Items.Add("ApplicationIcon", ComponentType.Image);
                            BodyImage_ApplicationIcon.Title = new AdvObjectPart(User.Title(Titles.Image));
                            // The icon source is the bracketed field reference [ApplicationIcon],
                            // not a value read here.
                            BodyImage_ApplicationIcon.Image = new AdvObjectImage("[ApplicationIcon]");

                            // Despite its name, Button1 is the Board that holds the action links.
                            // It is titled with the localized Content title and given the sp-c-12
                            // class.
                            AdvObjectItem Button1 = Page.Items.Add("Board", ComponentType.Board);
                            Button1.Items = new AdvObjectItems();
                            Button1.Title = new AdvObjectPart(User.Title(Titles.Content));
                            Button1.Class.Append("sp-c-12");

                            AdvObjectItem Buttons = Button1.Items.Add("Buttons", ComponentType.Div);
                            // For right-to-left languages, the button row gets the extra sp-rtl
                            // class.
                            if (User.Language.IsRightToLeft) { Buttons.Class.Append("sp-rtl"); }
                            Buttons.Items = new AdvObjectItems();

                            AdvObjectItem btnSyncWithServer = Buttons.Items.Add("SyncWithServer", SystemElementType.PageLink);
                            btnSyncWithServer.Title = new AdvObjectPart(User.Title(Titles.SyncWithServer));
                            // Sync is the only link that concatenates the actual application code.
                            // The other three carry the literal [ApplicationCode] text in their
                            // query strings. All four pass _Source=Detail, which SyncWithServer
                            // treats as a plain listing request rather than a sync.
                            btnSyncWithServer.Action = User.CreateUrl(RunOption, BaseUrl, "/Sync/?_Source=Detail&ApplicationCode=" + Application.ApplicationCode);
                            btnSyncWithServer.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Release.png"));

                            AdvObjectItem btnRelease = Buttons.Items.Add("Release", SystemElementType.PageLink);
                            btnRelease.Title = new AdvObjectPart(User.Title(Titles.Release));
                            btnRelease.Action = User.CreateUrl(RunOption, BaseUrl, @"/Release/?_Source=Detail&ApplicationCode=[ApplicationCode]");
                            btnRelease.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Release.png"));

                            AdvObjectItem btnRepositoryDB = Buttons.Items.Add("DataBase", SystemElementType.PageLink);
                            btnRepositoryDB.Title = new AdvObjectPart(User.Title(Titles.DataBase));
                            btnRepositoryDB.Action = User.CreateUrl(RunOption, BaseUrl, @"/DataBase/?_Source=Detail&ApplicationCode=[ApplicationCode]");
                            // The Database and Objects links use bare image names instead of paths
                            // from User.GetIcon.
                            btnRepositoryDB.Image = new AdvObjectImage(@"DataBase.png");

                            AdvObjectItem btnRepositoryObject = Buttons.Items.Add("Objects", SystemElementType.PageLink);
                            btnRepositoryObject.Title = new AdvObjectPart(User.Title(Titles.Objects));
                            btnRepositoryObject.Action = User.CreateUrl(RunOption, BaseUrl, @"/Object/?_Source=Detail&ApplicationCode=[ApplicationCode]");
                            btnRepositoryObject.Image = new AdvObjectImage(@"Object.png");

                            Result = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
                        }
                    }
                    // This block is built after either branch, so the back link to the parent of
                    // BaseUrl also appears on the note page. ShowPage runs before the finally
                    // block disposes the application.
                    using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
                    {
                        Links.Items = new AdvObjectItems();
                        AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
                        btnBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Applications), Result, "", "Repository", "", Links, BaseDetail);
                    }
                }
                finally
                {
                    Application?.Dispose();
                }
        }
    }
    /// <summary>
    /// Lists the differences from RepositoryApplication.SyncData as one grid row per entry. When
    /// _Source names something other than Detail, it first calls SyncClientObject with the request
    /// parameters. If that succeeds, _Source is rewritten to Detail and the grid is returned with a
    /// back link to the parent of BaseUrl. If the sync returns false, or no sync was asked for, the
    /// grid is compiled once and returned with a back link to /admin/repository/.
    /// </summary>
    private static ActionResult SyncWithServer(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Normal);
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            // ToDifferenceData turns the sync result into grid data. The column name FiledName
            // added below is the same name used as the [FiledName] placeholder in each row's check
            // link.
            Grid.Data = RepositoryApplication.SyncData(User, RunOption).ToDifferenceData(User, RunOption);
            // The row-colour handler comes from ComparePage; every grid in this class registers
            // the same one.
            Grid.AddEvent(ItemEvent.OnGridDrawRowColor, ComparePage.OnDrawRowColor().ToString());

            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.PlainLabel);
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The Row column holds the expression text [inc(_index)] rather than a data field, in
            // a centered cell 35 wide.
            Row.Value = new ActionResult(@"[inc(_index)]");
            Row.Class.Append("sp-center");
            Row.ItemWidth = 35;

            AdvObjectItem FiledName = Grid.Items.Add("FiledName", ComponentType.PlainLabel);
            FiledName.Title = new AdvObjectPart(User.Title(Titles.Objects));

            AdvObjectItem BaseValue = Grid.Items.Add("BaseValue", ComponentType.PlainLabel);
            BaseValue.Title = new AdvObjectPart(User.Title(Titles.Value));

            AdvObjectItem Operation = Grid.Items.Add("Operation", ComponentType.PlainLabel);
            // This column's title is a fixed literal rather than a User.Title lookup, so it does
            // not change with the user's language.
            Operation.Title = new AdvObjectPart("بروز رسانی");

            AdvObjectItem EditButtons = Grid.Items.Add("Buttons", ComponentType.DivArray);
            EditButtons.Items = new AdvObjectItems();

            AdvObjectItem btnCheck = EditButtons.Items.Add("Check", SystemElementType.PageLink);
            // Each row's Check link targets the update action with _Source set to that row's
            // [FiledName], and it carries the PopUpControl attribute set to ultra. Draw sends the
            // update action to Update, which runs the sync for that source.
            btnCheck.Action = new ActionResult($@"{User.CreateUrl(RunOption, BaseUrl, "/update/?_Source=[FiledName]")}");
            btnCheck.Title = new AdvObjectPart(User.Title(Titles.Check));
            btnCheck.AddAttribute(ItemAttribute.PopUpControl, $@"ultra");
            btnCheck.Class.Append("sp-center");
            btnCheck.ItemHeight = 35;

            // A sync runs only when _Source is present, non-empty and not Detail. A missing value,
            // an empty one, or Detail (as sent by Draw's link) only shows the list. For a value
            // such as Invoice, SyncClientObject runs with the whole parameter set.
            if (BaseDetail["_Source"] != null && !string.IsNullOrEmpty(BaseDetail["_Source"].ToString()) && BaseDetail["_Source"].ToString() != "Detail")
            {
                bool flag = RepositoryApplication.SyncClientObject(User, RunOption, BaseDetail);
                if (flag)
                {
                    // _Source is overwritten with Detail before the grid is compiled with
                    // BaseDetail's list. The compiled page therefore carries Detail instead of the
                    // synced name.
                    BaseDetail.AddReplace(@"_Source", @"Detail");
                    // Grid.Data was filled before the sync ran, so the rows shown are the
                    // differences as read at the start of this call.
                    Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));

                    using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
                    {
                        Links.Items = new AdvObjectItems();
                        AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
                        btnBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Sync/?_Source=Detail&ApplicationCode=" + Application.ApplicationCode, User.Title(Titles.Applications), Result, "", "Repository", "", Links, BaseDetail);
                    }
                }
            }
            // Reached when no sync was requested or SyncClientObject returned false. Both cases
            // show the same grid with no message about the outcome.
            Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
        }

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
            btnBack.Action = User.CreateUrl(RunOption, @"/admin/repository/");
            btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

            // The page URL passed here is the fixed database path, not BaseUrl plus /Sync/.
            return UltraPage.ShowPage(User, RunOption, "/admin/repository/Application/database/", User.Title(Titles.Applications), Result, "", "Repository", "", Links, BaseDetail);
        }
    }
    /// <summary>
    /// Handles the Check links from the sync grid. It builds the same difference grid and then
    /// calls SyncClientObject with the request parameters, whatever _Source holds. On success,
    /// _Source becomes Detail and the grid is returned in a page with a back link. On failure, the
    /// result is only the text Error, with no page frame.
    /// </summary>
    private static ActionResult Update(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            // As in SyncWithServer, the data is read before the sync call below, so the grid shows
            // the state before this update.
            Grid.Data = RepositoryApplication.SyncData(User, RunOption).ToDifferenceData(User, RunOption);
            Grid.AddEvent(ItemEvent.OnGridDrawRowColor, ComparePage.OnDrawRowColor().ToString());

            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.PlainLabel);
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));
            Row.Value = new ActionResult(@"[inc(_index)]");
            Row.Class.Append("sp-center");
            Row.ItemWidth = 35;

            AdvObjectItem FiledName = Grid.Items.Add("FiledName", ComponentType.PlainLabel);
            FiledName.Title = new AdvObjectPart(User.Title(Titles.Objects));

            AdvObjectItem BaseValue = Grid.Items.Add("BaseValue", ComponentType.PlainLabel);
            BaseValue.Title = new AdvObjectPart(User.Title(Titles.Value));

            AdvObjectItem Operation = Grid.Items.Add("Operation", ComponentType.PlainLabel);
            // Unlike SyncWithServer, the Operation column here uses the localized Check title.
            Operation.Title = new AdvObjectPart(User.Title(Titles.Check));

            AdvObjectItem EditButtons = Grid.Items.Add("Buttons", ComponentType.DivArray);
            EditButtons.Items = new AdvObjectItems();

            AdvObjectItem btnCheck = EditButtons.Items.Add("Check", SystemElementType.PageLink);
            btnCheck.Action = new ActionResult($@"{User.CreateUrl(RunOption, BaseUrl, "/update/?_Source=[FiledName]")}");
            btnCheck.Title = new AdvObjectPart(User.Title(Titles.Check));
            btnCheck.AddAttribute(ItemAttribute.PopUpControl, $@"ultra");
            btnCheck.Class.Append("sp-center");
            btnCheck.ItemHeight = 35;

            bool flag = RepositoryApplication.SyncClientObject(User, RunOption, BaseDetail);
            if (flag)
            {
                BaseDetail.AddReplace(@"_Source", @"Detail");
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
                {
                    Links.Items = new AdvObjectItems();
                    AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
                    btnBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

                    // The grid is compiled as an argument to ShowPage, so compilation finishes
                    // before the using blocks dispose Links and Grid.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Sync/?_Source=Detail&ApplicationCode=" + Application.ApplicationCode, User.Title(Titles.Applications), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "Repository", "", Links, BaseDetail);
                }
            }
            // When the sync returns false, the method returns a bare ActionResult holding the text
            // Error instead of a ShowPage result.
            return new ActionResult(@"Error");
        }
    }
    /// <summary>
    /// Shows the release list from RepositoryApplication.SyncRelease as a grid of code, name,
    /// status and type. It adds a Check column that is a Link with no Action set. No sub-actions
    /// are dispatched below /release/.
    /// </summary>
    private static ActionResult CheckRelease(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Normal);
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            Grid.Data = RepositoryApplication.SyncRelease(User, RunOption).ToData(User, RunOption);
            Grid.AddEvent(ItemEvent.OnGridDrawRowColor, ComparePage.OnDrawRowColor().ToString());

            AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.PlainLabel);
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));
            Row.Value = new ActionResult(@"[inc(_index)]");
            Row.Class.Append("sp-center");
            Row.ItemWidth = 35;

            AdvObjectItem ObjectCode = Grid.Items.Add("ObjectCode", ComponentType.PlainLabel);
            ObjectCode.Title = new AdvObjectPart(User.Title(Titles.Code));

            AdvObjectItem ObjectName = Grid.Items.Add("ObjectName", ComponentType.PlainLabel);
            ObjectName.Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem BaseValue = Grid.Items.Add("SyncStatus", ComponentType.PlainLabel);
            // The Status title here, like the other Status titles in this class, is fixed English
            // text rather than a User.Title lookup.
            BaseValue.Title = new AdvObjectPart(@"Status");

            AdvObjectItem Operation = Grid.Items.Add("SyncType", ComponentType.PlainLabel);
            Operation.Title = new AdvObjectPart(User.Title(Titles.Type));

            AdvObjectItem EditButtons = Grid.Items.Add("Check", ComponentType.Link);
            EditButtons.Title = new AdvObjectPart(@"Check");

            Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
        }

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
        {
            Links.Items = new AdvObjectItems();

            AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
            btnBack.Action = User.CreateUrl(RunOption, @"/admin/repository/");
            btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/repository/Application/database/", User.Title(Titles.Applications), Result, "", "Repository", "", Links, BaseDetail);
        }
    }
    /// <summary>
    /// Dispatches under BaseUrl plus /object/. The compare action goes to CompareObject; every
    /// other action, including none, draws the object grid from SyncObjects. Each grid row gets
    /// Compare and Receive links that carry the row's [ObjectCode] and open as windows with Width
    /// and Height attributes of 0.9.
    /// </summary>
    private static ActionResult CheckObjects(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/object/"));
        if (ActionType == "compare")
        {
            return CompareObject(User, RunOption, BaseDetail);
        }

        ActionResult Result = new ActionResult(ResultType.Normal);
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            // ToData turns the SyncObjects result into the grid's rows. The column names added
            // below (ObjectCode, ObjectHash, ObjectName, SyncStatus, SyncType) are the fields each
            // row shows.
            Grid.Data = RepositoryApplication.SyncObjects(User, RunOption).ToData(User, RunOption);
            Grid.AddEvent(ItemEvent.OnGridDrawRowColor, ComparePage.OnDrawRowColor().ToString());
            
            AdvObjectItem Row = Grid.Items.Add(@"Row", ComponentType.PlainLabel);
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));
            Row.Value = new ActionResult(@"[inc(_Index)]");
            Row.ItemWidth = 35;

            AdvObjectItem ObjectCode = Grid.Items.Add(@"ObjectCode", ComponentType.PlainLabel);
            ObjectCode.Title = new AdvObjectPart(User.Title(Titles.Code));

            AdvObjectItem ObjectHash = Grid.Items.Add(@"ObjectHash", ComponentType.PlainLabel);
            ObjectHash.Title = new AdvObjectPart(User.Title(Titles.Hash));

            AdvObjectItem ObjectName = Grid.Items.Add(@"ObjectName", ComponentType.PlainLabel);
            ObjectName.Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem SyncStatus = Grid.Items.Add(@"SyncStatus", ComponentType.PlainLabel);
            SyncStatus.Title = new AdvObjectPart(@"Status");

            AdvObjectItem SyncType = Grid.Items.Add(@"SyncType", ComponentType.PlainLabel);
            SyncType.Title = new AdvObjectPart(User.Title(Titles.Type));

            AdvObjectItem Compare = Grid.Items.Add(@"Compare", ComponentType.Link);
            Compare.Title = new AdvObjectPart(User.Title(Titles.Compare));
            // The compare URL sits under /object/compare/, which the dispatch at the top of this
            // method sends to CompareObject with ObjectCode in the query.
            Compare.Action = User.CreateUrl(RunOption, BaseUrl, @"/object/compare/?ObjectCode=[ObjectCode]");
            Compare.ItemWidth = 35;
            Compare.AddAttribute(ItemAttribute.PopUpControl, Ultra_Type.Window);
            Compare.AddAttribute(ItemAttribute.Width, 0.9);
            Compare.AddAttribute(ItemAttribute.Height, 0.9);

            AdvObjectItem Receive = Grid.Items.Add(@"Receive", ComponentType.Link);
            Receive.Title = new AdvObjectPart(User.Title(Titles.Receive));
            // Only compare is handled separately above, so any other segment under /object/, this
            // one included, is answered with this grid.
            Receive.Action = User.CreateUrl(RunOption, BaseUrl, @"/object/Receive/?ObjectCode=[ObjectCode]");
            Receive.ItemWidth = 35;
            Receive.AddAttribute(ItemAttribute.PopUpControl, Ultra_Type.Window);
            Receive.AddAttribute(ItemAttribute.Width, 0.9);
            Receive.AddAttribute(ItemAttribute.Height, 0.9);

            Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
        }

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
            btnBack.Action = User.CreateUrl(RunOption, @"/admin/repository/");
            btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/repository/Application/database/", User.Title(Titles.Applications), Result, "", "Repository", "", Links, BaseDetail);
        }
    }
    /// <summary>
    /// Under /object/compare/, the source and desc segments each show a single item from one side.
    /// Otherwise, the server copy named by ObjectCode is fetched from the repository by business,
    /// application code and version, and ComparePage draws it beside the object opened locally by
    /// ObjectHandler.Open. A missing ObjectCode or a failed fetch shows an invalid-data note inside
    /// the same Compare page, whose back link goes to BaseUrl.
    /// </summary>
    private static ActionResult CompareObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/object/compare/"));
        switch (ActionType)
        {
            case "source":
                return SourceObject(User, RunOption, BaseDetail);
            case "desc":
                return DescObject(User, RunOption, BaseDetail);
        }

        ActionResult Result = new ActionResult(ResultType.Normal);
        string ObjectCode = BaseDetail.Get("ObjectCode");
        if (!string.IsNullOrEmpty(ObjectCode))
        {
            AdvObject ModelDataObject = RepositoryApplication.GetObject(User, RunOption, User.Business(RunOption).BusinessCode, Application.ApplicationCode, Application.ApplicationVersion, ObjectCode, out ActionMessage Message);
            if (ModelDataObject == null)
            {
                // The note text is Message.Note, as filled by GetObject.
                Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), Message.Note.ToString()));
            }
            else
            using (ModelDataObject)
            {
                // The server object is serialized to JSON, and its ObjectHash is set to Code.Md5
                // of that text before the comparison. The hash ComparePage sees is therefore
                // derived from the object's current content. Message is overwritten by this call.
                Json m1 = ObjectHandler.SaveToJson(User, RunOption, ModelDataObject, out Message);
                ModelDataObject.ObjectHash = Code.Md5(m1.ToString());
                using (AdvObject DBObject = ObjectHandler.Open(User, RunOption, ObjectCode, false, false, false))
                {
                    // The compare URL is passed to ComparePage as a string. The locally opened
                    // object is disposed as soon as ComparePage returns.
                    Result.Append(ComparePage.Draw(User, RunOption, ModelDataObject, DBObject, User.CreateUrl(RunOption, BaseUrl, "/object/compare/").ToString(), ""));
                }
            }
        }
        else
        {
            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), User.Message(Messages.InvalidData)));
        }

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
            btnBack.Action = User.CreateUrl(RunOption, BaseUrl);
            btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

            string PageTitle = @"Compare";

            // The page is registered under the current page URL with the literal title Compare. It
            // passes empty strings where the listing pages pass Repository.
            return UltraPage.ShowPage(User, RunOption, RunOption.Page.PageUrl, PageTitle, Result, "", "", "", Links, BaseDetail);
        }
    }
    /// <summary>
    /// Shows one item of the server-side object. It fetches the object named by ObjectCode; then,
    /// only for the items action under /object/compare/source/, it looks up ItemCode and draws the
    /// item with HtmlObjectItem. A null object, an unknown ItemCode or any other action all give
    /// the same invalid-data note. The result is returned bare, not wrapped by ShowPage.
    /// </summary>
    private static ActionResult SourceObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ObjectCode = BaseDetail.Get("ObjectCode");
        AdvObject ModelDataObject = RepositoryApplication.GetObject(User, RunOption, User.Business(RunOption).BusinessCode, Application.ApplicationCode, Application.ApplicationVersion, ObjectCode, out ActionMessage Message);
        if (ModelDataObject == null)
        {
            // Unlike CompareObject, this note uses the generic InvalidData message rather than
            // Message.Note.
            return UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), User.Message(Messages.InvalidData));
        }
        // The object is disposed when the method returns, after HtmlObjectItem.Draw or ShowNote
        // has produced its result.
        using (ModelDataObject)
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/object/compare/source/"));
            switch (ActionType)
            {
                case "items":
                    AdvObjectItem Item = ModelDataObject.Items.lookupCode(BaseDetail.Get("ItemCode"));
                    if (Item != null)
                    {
                        return new HtmlObjectItem().Draw(User, RunOption, Item);
                    }
                    else
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), User.Message(Messages.InvalidData));
                    }
            }
            return UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), User.Message(Messages.InvalidData));
        }

    }
    /// <summary>
    /// Local-side counterpart of SourceObject. The object comes from ObjectHandler.Open with three
    /// false flags instead of from the repository. The items lookup, the drawing and the
    /// invalid-data fallbacks match SourceObject.
    /// </summary>
    private static ActionResult DescObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ObjectCode = BaseDetail.Get("ObjectCode");
        using (AdvObject DBObject = ObjectHandler.Open(User, RunOption, ObjectCode, false, false, false))
        {
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/object/compare/desc/"));
            switch (ActionType)
            {
                case "items":
                    AdvObjectItem Item = DBObject.Items.lookupCode(BaseDetail.Get("ItemCode"));
                    if (Item != null)
                    {
                       return new HtmlObjectItem().Draw(User, RunOption, Item);
                    }
                    else
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), User.Message(Messages.InvalidData));
                    }
            }
            return UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), User.Message(Messages.InvalidData));
        }
    }
    /// <summary>
    /// Under /database/, compare goes to CompareDataBase. Otherwise, the differences from
    /// SyncDataBase become the grid's data. If that data's SqlResult is not Normal, an invalid-data
    /// note is returned without a page frame. Otherwise, each row gets Compare and Receive links
    /// keyed by [ModelSchema] and [ModelName].
    /// </summary>
    private static ActionResult CheckDatabase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/database/"));
        if (ActionType == "compare")
        {
            return CompareDataBase(User, RunOption, BaseDetail);
        }

        // Data is owned by this using block and is disposed after the page is returned, even
        // though Grid.Data is assigned the same object below.
        using (AdvData Data = RepositoryApplication.SyncDataBase(User, RunOption).ToData(User, RunOption))
        {
            if (Data.SqlResult.ResultType != ResultType.Normal)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), User.Message(Messages.InvalidData));
            }
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                Grid.Items = new AdvObjectItems();
                Grid.Data = Data;
                Grid.AddEvent(ItemEvent.OnGridDrawRowColor, ComparePage.OnDrawRowColor().ToString());

                AdvObjectItem Row = Grid.Items.Add(@"Row", ComponentType.PlainLabel);
                Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                Row.Value = new ActionResult(@"[inc(_Index)]");
                Row.ItemWidth = 35;

                AdvObjectItem ModelType = Grid.Items.Add(@"ModelType", ComponentType.PlainLabel);
                ModelType.Title = new AdvObjectPart(@"Type");

                AdvObjectItem ModelSchema = Grid.Items.Add(@"ModelSchema", ComponentType.PlainLabel);
                ModelSchema.Title = new AdvObjectPart(@"ModelSchema");

                AdvObjectItem ModelName = Grid.Items.Add(@"ModelName", ComponentType.PlainLabel);
                ModelName.Title = new AdvObjectPart(@"Name");

                AdvObjectItem SyncType = Grid.Items.Add(@"SyncType", ComponentType.PlainLabel);
                SyncType.Title = new AdvObjectPart(@"Status");

                AdvObjectItem Compare = Grid.Items.Add(@"Compare", ComponentType.Link);
                Compare.Title = new AdvObjectPart(User.Title(Titles.Compare));
                // The compare link carries both schema and name because CompareDataBase needs both
                // to be non-empty before it loads anything.
                Compare.Action = User.CreateUrl(RunOption, BaseUrl, @"/database/compare/?ModelSchema=[ModelSchema]&ModelName=[ModelName]");
                Compare.ItemWidth = 35;
                Compare.AddAttribute(ItemAttribute.PopUpControl, Ultra_Type.Window);
                Compare.AddAttribute(ItemAttribute.Width, 0.9);
                Compare.AddAttribute(ItemAttribute.Height, 0.9);

                AdvObjectItem Receive = Grid.Items.Add(@"Receive", ComponentType.Link);
                Receive.Title = new AdvObjectPart(User.Title(Titles.Receive));
                Receive.Action = User.CreateUrl(RunOption, BaseUrl, @"/database/Receive/?ModelSchema=[ModelSchema]&ModelName=[ModelName]");
                Receive.ItemWidth = 35;
                Receive.AddAttribute(ItemAttribute.PopUpControl, Ultra_Type.Window);
                Receive.AddAttribute(ItemAttribute.Width, 0.9);
                Receive.AddAttribute(ItemAttribute.Height, 0.9);

                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
                {
                    Links.Items = new AdvObjectItems();
                    AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
                    btnBack.Action = User.CreateUrl(RunOption, @"/admin/repository/");
                    btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                    btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

                    // Compile runs as an argument evaluated before ShowPage, while Grid and Data
                    // are both still inside their using blocks.
                    return UltraPage.ShowPage(User, RunOption, "/admin/repository/database/", User.Title(Titles.Applications), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "Repository", "", Links, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Needs both ModelSchema and ModelName; if either is empty, only the invalid-data note is
    /// shown. Otherwise, ComparePage draws the repository model beside the one loaded from the
    /// local database. Both models are disposed before the page is framed with a back link to
    /// BaseUrl.
    /// </summary>
    private static ActionResult CompareDataBase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = new ActionResult(ResultType.Normal);

        string ModelSchema = BaseDetail.Get("ModelSchema");
        string ModelName = BaseDetail.Get("ModelName");
        if (!string.IsNullOrEmpty(ModelSchema) && !string.IsNullOrEmpty(ModelName))
        {
            // The server model is fetched by the application code and version held in
            // Application. The local model is loaded through that
            // application's ApplicationProgram.
            using (ProgramModel ServerModel = RepositoryApplication.GetDataModel(User, RunOption, User.Business(RunOption).BusinessCode, Application.ApplicationCode, Application.ApplicationVersion, ModelSchema, ModelName))
            using (ProgramModel DBModel = ProgramModelHandler.LoadDataBase(User, RunOption, Application.ApplicationProgram, ModelSchema, ModelName))
            {
                // ServerModel is passed first and DBModel second, the same server-then-local order
                // that CompareObject uses.
                Result.Append(ComparePage.Draw(User, RunOption, ServerModel, DBModel));
            }
        }
        else
        {
            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.InvalidData, User.Title(Titles.DataObject), User.Message(Messages.InvalidData)));
        }

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Div))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem btnBack = Links.Items.Add("Back", ComponentType.Link);
            btnBack.Action = User.CreateUrl(RunOption, BaseUrl);
            btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
            btnBack.Image = User.CreateIcon(RunOption, @"/object/back.png");

            string PageTitle = @"Compare";

            // Framed like CompareObject's page: current page URL, the literal title Compare, and
            // empty strings where the listing pages pass Repository.
            return UltraPage.ShowPage(User, RunOption, RunOption.Page.PageUrl, PageTitle, Result, "", "", "", Links, BaseDetail);
        }
    }

}
