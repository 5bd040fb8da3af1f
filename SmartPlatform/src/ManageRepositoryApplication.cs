/*
 * Serves the admin pages for the current business's application repository, and picks a path from
 * the action segment after the base URL. With no recognised action, it loads the application
 * record for the user's business code and builds a board. The board holds code, name and title
 * labels, an icon picture, a portlet of links to the release, database and objects sub-pages, and
 * a Back toolbar to the repository root. The database sub-page shows the repository's sync rows as
 * a grid. Each row's Check button leads to a compare action that loads the local model and checks
 * it against the repository model.
 */
using System;

// ReSharper disable UseObjectOrCollectionInitializer

// ReSharper disable once CheckNamespace
#pragma warning disable IDE1006

#pragma warning disable CS8618
#pragma warning disable CS0219
// ReSharper disable TooWideLocalVariableScope
// ReSharper disable RedundantExplicitArrayCreation
// ReSharper disable ArrangeObjectCreationWhenTypeEvident
// ReSharper disable MemberHidesStaticFromOuterClass
internal static class ManageRepositoryApplication
{
    /// <summary>
    /// Route prefix shared by action parsing in Draw and CheckDatabase and by the links these pages
    /// build, so changing it moves the sub-page URLs together.
    /// </summary>
    private static string BaseUrl = "/admin/repository/application/";

    /// <summary>
    /// ارائه مخزن برنامه
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Starts as an empty result and is replaced only in the default branch, by either an error
        // note or the finished page, then returned after the switch.
        var actionResult = new ActionResult();

        // The action is the path segment after BaseUrl; release, objects and database hand off the
        // whole request, and anything else, including no segment, falls to the application page.
        var action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (action)
        {
            // -----------------------------------
            case "release":
                // سخه برنامه و افزونه
                return CheckRelease(User, RunOption, BaseDetail);

            // -----------------------------------
            case "objects":
                // فایلهای جاوا و سی شارپ
                return CheckObjects(User, RunOption, BaseDetail);

            // -----------------------------------
            // بانک اطلاعاتی مخزن
            case "database":
                return CheckDatabase(User, RunOption, BaseDetail);

            // -----------------------------------
            // اطلاعات برنامه
            default:
                // Looks the record up by the business code of the user's current business; the
                // using block keeps the result alive until the page below has been compiled.
                using (var dataResult = RepositoryApplication.Get(User, RunOption, User.Business(RunOption).BusinessCode))
                {
                    // On failure the repository note is shown as an error, and break leaves the
                    // switch, so the page tree below is never built.
                    if (dataResult.ResultType != ResultType.Success)
                    {
                        actionResult = UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), dataResult.Note, "", "", "");
                        break;
                    }


                    // Root container that ElementCompiler turns into the page body at the end;
                    // every section, label and link below hangs off its Items.
                    using (var page = new AdvObjectItem("Page", ComponentType.Board))
                    {
                        // Each container gets a fresh AdvObjectItems before children are added to
                        // it, and the same step repeats for the section, body, divisions, board
                        // and buttons.
                        page.Items = new AdvObjectItems();

                        // ----------------------------------------
                        #region Section

                        // بخش - افزودن بخش که فقط بدنه نمایش داده شود
                        var section = page.Items.Add("Section", ComponentType.Section);
                        section.Items = new AdvObjectItems();
                        section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());

                        // ویژگیها
                        section.Data = new AdvData(User, RunOption, dataResult.Result, dataResult.Result.Count);


                        // بدنه بخش
                        var body = section.Items.Add("Body", ComponentType.Division);
                        body.Items = new AdvObjectItems();


                        // کد - نام - عنوان
                        var detailDiv = body.Items.AddByDivision("Body", ComponentType.Page, "sp-c-8");
                        // The sp-c-8 of this division and the sp-c-4 of the picture division add
                        // up to the sp-c-12 given to the board below.
                        detailDiv.Items = new AdvObjectItems();

                        var item = detailDiv.Items.Add("ApplicationCode", ComponentType.Label);
                        item.Title = new AdvObjectPart(User.Title(Titles.Code));
                        // Value holds a bracketed field token rather than literal text, to be
                        // filled from the data attached to the section when the page is compiled.
                        item.Value = new ActionResult("[ApplicationCode]");


                        item = detailDiv.Items.Add("ApplicationName", ComponentType.Label);
                        item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        item.Value = new ActionResult("[ApplicationName]");

                        item = detailDiv.Items.Add("ApplicationTitle", ComponentType.Label);
                        item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        // Unlike the code and name labels, the title token is passed through
                        // User.Language.GetString before it is wrapped.
                        item.Value = new ActionResult(User.Language.GetString("[ApplicationTitle]"));


                        // تصویر برنامه
                        var rightDiv = body.Items.AddByDivision("Right", ComponentType.Page, "sp-c-4");
                        rightDiv.Items = new AdvObjectItems();

                        item = rightDiv.Items.Add("ApplicationIcon", ComponentType.Picture);
                        item.Title = new AdvObjectPart(User.Title(Titles.BusinessLogo));
                        // The picture takes its token through Image rather than through Value.
                        item.Image = new AdvObjectImage("[ApplicationIcon]");

                        #endregion

                        // ----------------------------------------
                        // گزارش
                        #region Check

                        var board = section.Items.Add("Board", ComponentType.Portlet);
                        board.Items = new AdvObjectItems();
                        board.Title = new AdvObjectPart(User.Title(Titles.Check));
                        board.Class.Append("sp-c-12");


                        // دکمه ها
                        var buttons = board.Items.Add("Buttons", ComponentType.Division);

                        // For right-to-left languages only the button row gets the sp-rtl class;
                        // the rest of the board is unchanged.
                        if (User.Language.IsRightToLeft)
                            buttons.Class.Append("sp-rtl");

                        buttons.Items = new AdvObjectItems();

                        item = buttons.Items.Add("Release", SystemElementType.LinkIcon);
                        item.Title = new AdvObjectPart(User.Title(Titles.Release));
                        // The link carries Source=Detail and the ApplicationCode token, and is
                        // built under BaseUrl so the next request comes back through the switch in
                        // Draw.
                        item.Action = User.CreateUrl(RunOption, BaseUrl, "/Release/?Source=Detail&ApplicationCode=[ApplicationCode]");
                        item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Release.png"));

                        item = buttons.Items.Add("DataBase", SystemElementType.LinkIcon);
                        item.Title = new AdvObjectPart(User.Title(Titles.DataBase));
                        item.Action = User.CreateUrl(RunOption, BaseUrl, "/DataBase/?Source=Detail&ApplicationCode=[ApplicationCode]");
                        // The Release link resolves its icon through User.GetIcon, while this link
                        // and the Objects link pass a bare file name.
                        item.Image = new AdvObjectImage("DataBase.png");

                        item = buttons.Items.Add("Objects", SystemElementType.LinkIcon);
                        item.Title = new AdvObjectPart(User.Title(Titles.Objects));
                        item.Action = User.CreateUrl(RunOption, BaseUrl, "/Objects/?Source=Detail&ApplicationCode=[ApplicationCode]");
                        item.Image = new AdvObjectImage("Object.png");


                        #endregion


                        // ***********************************************
                        // دکمه های پایین لیست
                        using (var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            pageLinks.Items = new AdvObjectItems();

                            item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            // Back leads to the repository root, not to BaseUrl.
                            item.Action = User.CreateUrl(RunOption, "/admin/repository/");
                            item.Title = new AdvObjectPart(User.Title(Titles.Back));
                            item.Image = new AdvObjectImage("Back.png");


                            // The board is compiled with the request's DrawOption and BaseDetail,
                            // then wrapped with the Repository title and the toolbar; this happens
                            // inside the using blocks, so page, pageLinks and dataResult are still
                            // alive.
                            actionResult = UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, null, BaseDetail), "", "Repository", "", pageLinks, BaseDetail);
                        }
                    }
                }

                break;
        }

        return actionResult;
    }

    /// <summary>
    /// بررسی نسخه برنامه و افزونه ها
    /// </summary>
    private static ActionResult CheckRelease(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// بررسی فایل های جاوا و سی شارپ
    /// </summary>
    private static ActionResult CheckObjects(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// بررسی بانک اطلاعات برنامه
    /// </summary>
    private static ActionResult CheckDatabase(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        //  بررسی عملیات اصلی
        var action = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(BaseUrl, "/database/"));
        // Only compare branches off; any other segment after /database/, or none, shows the sync
        // list.
        switch (action)
        {
            // مقایسه ساختار
            case "compare":
                return CompareDataBase(User, RunOption, BaseDetail);
        }


        // The sync output is converted to grid data, and the using block disposes it when the
        // method returns from inside.
        using (var data = RepositoryApplication.SyncDataBase(User, RunOption).ToData(User, RunOption))
        {
            // A failed query shows the generic process error rather than any SQL detail.
            if (data.SqlResult.ResultType != ResultType.Success)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInProcess), "", "", "");
            }


            using (var grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                grid.Items = new AdvObjectItems();
                grid.Data = data;

                var item = grid.Items.Add("Row", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Row));
                // Row gets an inc(_Index) expression token instead of a field name, and its width
                // of 35 is the only fixed width in the grid.
                item.Value = new ActionResult("[inc(_Index)]");
                item.Width = 35;


                // The remaining columns set only a name and title, with no explicit Value.
                item = grid.Items.Add("ModelType", ComponentType.Label);
                item.Title = new AdvObjectPart("Type");

                item = grid.Items.Add("ModelSchema", ComponentType.Label);
                item.Title = new AdvObjectPart("ModelSchema");

                item = grid.Items.Add("ModelName", ComponentType.Label);
                item.Title = new AdvObjectPart("Name");

                item = grid.Items.Add("SyncType", ComponentType.Label);
                item.Title = new AdvObjectPart("Status");

                item = grid.Items.Add("Check", ComponentType.Button);
                item.Title = new AdvObjectPart("Check");
                // Each row's Check button puts that row's ModelSchema and ModelName into the query
                // string that CompareDataBase reads back through BaseDetail.Get.
                item.Action = User.CreateUrl(RunOption, BaseUrl, "/database/compare/?ModelSchema=[ModelSchema]&ModelName=[ModelName]");


                // -----------------------------------
                // دکمه های پایین لیست
                using (var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    pageLinks.Items = new AdvObjectItems();

                    item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    item.Action = User.CreateUrl(RunOption, "/admin/repository/");
                    item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    item.Image = new AdvObjectImage("Back.png");

                    // This page is shown under /admin/repository/database/ rather than BaseUrl,
                    // and the grid is compiled without the extra null argument used in Draw.
                    return UltraPage.ShowPage(User, RunOption, "/admin/repository/database/", User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail), "", "Repository", "", pageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// مقایسه ساختار بانک اطلاعاتی
    /// </summary>
    private static ActionResult CompareDataBase(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Both values come from the Check button's query string; if either is empty or missing,
        // control skips to the error note at the end.
        var modelSchema = BaseDetail.Get("ModelSchema");
        var modelName = BaseDetail.Get("ModelName");

        if (!string.IsNullOrEmpty(modelSchema) && !string.IsNullOrEmpty(modelName))
        {
            // Fetches the repository's copy of the model for the current business; a null result
            // falls through to the error note after this block.
            var dataModel = RepositoryApplication.GetDataModel(User, RunOption, User.Business(RunOption), modelSchema, modelName);
            if (dataModel != null)
            {
                // The local model is loaded by the type and name of the repository model, not by
                // the raw query values, and is disposed after the comparison.
                using (var localModel = DataModelControl.LoadDataBase(User, RunOption, Application.ApplicationProgram, dataModel.ModelType, dataModel.ModelName))
                {
                    var dataModelSync = DataModelChecker.Check(User, RunOption, localModel, dataModel);
                    // Only a non-null result with an Unchanged status counts as matching and shows
                    // the success note; a null result or any other status shows the process error.
                    if (dataModelSync != null && dataModelSync.SyncStatus == DataRowStatus.Unchanged)
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.Success, User.Title(Titles.SuccessRow), User.Message(Messages.SuccessSave), "", "", "");
                    }

                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInProcess), "", "", "");
                }
            }

            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInProcess), "", "", "");
        }

        // Reached when either query value is empty.
        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInProcess), "", "", "");
    }
}
