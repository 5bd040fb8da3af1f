/*
 * Builds the data-model wizard pages under the studio admin route. Show takes the action segment
 * that follows BaseUrl and sends the request to one of five places: a table listing, a view
 * listing, a procedure listing, a save handler, or a start page with three buttons. Each listing
 * step asks the current program's query object for its tables, views or procedures, turns them
 * into grid data and lays a Matrix of columns over it. Every row of a listing gets a Save button
 * that links to the save step with that row's name and schema in the query string. The save step
 * builds a ProgramModel from the request parameters, passes it to ProgramModelHandler.SaveModel
 * and answers with a JavaScript notice. The other pages are built as AdvObjectItem trees, compiled
 * by ElementCompiler and wrapped by UltraPage.ShowPage together with a back link.
 */
using System;


using Smart;
using System.Security.Principal;
using System.Net.Http.Headers;

internal static class DataWizard
{

    /// <summary>
    /// Shared by the routing in Show and by the table button's URL, so changing it moves both
    /// together; the view, script and Save URLs write the same prefix out in full and would not
    /// follow a change here.
    /// </summary>
    private static string BaseUrl = "/admin/studio/datamodel/wizard/";

    /// <summary>
    /// Entry point for every wizard request; the result is either a rendered page or, for the save
    /// step, a script notice. The switch compares the exact string that GetActionType returns, so
    /// how that helper treats case and trailing slashes decides which step a URL reaches.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action segment after BaseUrl picks the step; anything unrecognised, including no
        // segment, falls through to the start page with the three wizard buttons.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "table":
                // Each case returns straight away, so no case falls through to the start page once
                // a step has matched.
                return TableWizard(User, RunOption, BaseDetail);

            case "view":
                return ViewWizard(User, RunOption, BaseDetail);

            case "script":
                return ScriptWizard(User, RunOption, BaseDetail);

            case "save":
                return SaveWizard(User, RunOption, BaseDetail);

            default:

                #region  default

                // Page
                using (AdvObjectItem RunPage = new AdvObjectItem("Page", ComponentType.Page))
                {
                    // Each container in this tree gets a fresh AdvObjectItems before Add is called
                    // on it; adding to a container whose Items was never assigned would
                    // dereference null.
                    RunPage.Items = new AdvObjectItems();

                    AdvObjectItem header = RunPage.Items.Add("Header", ComponentType.Page);
                    header.Class.Append("sp-header");
                    // The header text is the localised DataModel title for this user, not a fixed
                    // string, so it changes with the user's language.
                    header.Value = new ActionResult(User.Title(Titles.DataModel));

                    // The section is keyed "Synchronize"; its children render in the order they
                    // are added, so the title comes before the button set.
                    AdvObjectItem DetailSet = RunPage.Items.Add("Synchronize", LayoutElementType.Sequence);
                    DetailSet.Items = new AdvObjectItems();

                    AdvObjectItem title = DetailSet.Items.Add("Title", ComponentType.Page);
                    title.Title = new AdvObjectPart("Synchronize");
                    title.Value = new ActionResult("Check DataBase and Synchronize Data Model");

                    // Buttons
                    AdvObjectItem buttons = DetailSet.Items.Add("Buttons", ComponentType.ButtonSet);
                    buttons.Items = new AdvObjectItems();

                    // All three buttons are assigned to the one variable Table in turn; each Add
                    // returns a new item, so reassigning the variable leaves the earlier buttons
                    // in place.
                    AdvObjectItem Table = buttons.Items.Add("table", ComponentType.HtmlButton, HtmlButtonType.Button);
                    Table.Title = new AdvObjectPart("table");
                    // This button passes BaseUrl and a relative segment, while the next two pass a
                    // full path; both forms must resolve to the same wizard prefix.
                    Table.Action = User.CreateUrl(RunOption, BaseUrl, @"/table/");
                    // The type attribute is the enum name as a string, so it renders whatever
                    // HtmlButtonType.Button.ToString() yields.
                    Table.AddAttribute(ItemAttribute.Type, HtmlButtonType.Button.ToString());

                    Table = buttons.Items.Add("view", ComponentType.HtmlButton, HtmlButtonType.Button);
                    Table.Title = new AdvObjectPart("view");
                    Table.Action = User.CreateUrl(RunOption, @"/admin/studio/datamodel/wizard/view/");
                    Table.AddAttribute(ItemAttribute.Type, HtmlButtonType.Button.ToString());

                    Table = buttons.Items.Add("script", ComponentType.HtmlButton, HtmlButtonType.Button);
                    Table.Title = new AdvObjectPart("script");
                    Table.Action = User.CreateUrl(RunOption, @"/admin/studio/datamodel/wizard/script/");
                    Table.AddAttribute(ItemAttribute.Type, HtmlButtonType.Button.ToString());

                    // PageLinks
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.LinkList))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        // With no BackUrl the back link returns to the studio home; otherwise it
                        // follows the caller's BackUrl as given.
                        if (BaseDetail["BackUrl"] == null)
                        {
                            // This branch adds the back link under an empty key, while the BackUrl
                            // branch keys it "Back"; code that looks the link up by name finds
                            // different keys depending on the request.
                            AdvObjectItem Back = PageLinks.Items.Add("", ComponentType.HtmlButton, HtmlButtonType.Button);
                            Back.Action = User.CreateUrl(RunOption, @"/admin/studio/");
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, @"/object/back.png");
                        }
                        else
                        {
                            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                            // Unlike the studio-home link, the BackUrl value is wrapped directly
                            // in an ActionResult and skips CreateUrl, so no icon or URL processing
                            // from RunOption is applied to it.
                            Back.Action = new ActionResult(BaseDetail["BackUrl"].ToString());
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, @"/object/back.png");
                        }

                        // ShowPage is called inside both using blocks so RunPage and PageLinks are
                        // still alive while the page is compiled and rendered.
                        return UltraPage.ShowPage(User, RunOption,
                            "/admin/studio/datamodel/",
                            "DataModel",
                            ElementCompiler.Compile(User, RunOption, RunPage, RunOption.DrawOption, BaseDetail.GetList()),
                            "Report.png",
                            "",
                            "",
                            PageLinks,
                            BaseDetail);
                    }
                }

                #endregion
        }
    }

    /// <summary>
    /// Lists the database tables of the current program and puts on each table the id of the model
    /// already stored for it under the same name, so the grid's Id column can tell stored tables
    /// from new ones.
    /// </summary>
    private static ActionResult TableWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // SqlOption, the table list and the lookup dictionary all live until the page is compiled,
        // because the grid data is built from Models inside this scope.
        using (var SqlOption = new SqlOption(SqlSource.Default))
        using (var Models = User.Program(RunOption).Query(User, RunOption).Tables(User, RunOption, SqlOption, "", ""))
        using (Parameters programModels = new Parameters())
        {
            // GetTables yields rows with ModelName and ProgramModelId for this program; they are
            // copied into programModels and the reader is disposed before the grid is built, so
            // only the dictionary carries its data forward.
            using (AdvData TablesModels = ProgramModelHandler.GetTables(User, RunOption, User.Program(RunOption).ProgramId))
            {
                // When the program has no registered models the loop is skipped and every listed
                // table shows as unregistered.
                if (!TablesModels.Empty())
                {
                    // Each read overwrites nothing explicitly; a duplicate ModelName depends on
                    // how Parameters.Add treats an existing key.
                    while (TablesModels.Read())
                        programModels.Add(TablesModels["ModelName"].ToString(),
                            TablesModels["ProgramModelId"].ToString());

                    // Matching is by model name alone. For example, a stored row with ModelName
                    // "Orders" and ProgramModelId "12" gives the listed table Orders a ModelId of
                    // 12, and a table named Orders in a different schema would receive the same
                    // 12.
                    foreach (BaseModel model in Models)
                    {
                        // Keys are the stored models' names; a table with no stored model keeps its
                        // default id.
                        JsonItem checkExist = programModels[model.ModelName];
                        // A missing key or a stored id that does not parse as an int leaves
                        // ModelId untouched rather than failing the page.
                        if (checkExist != null && int.TryParse(checkExist.ToString(), out int modelId))
                            model.ModelId = modelId;
                    }
                }
            }

            // Page
            using (AdvObjectItem RunPage = new AdvObjectItem("Grid", ComponentType.Matrix))
            {
                // Models stays open through this whole block because ToData and the compile step
                // below both come before the outer using blocks end.
                RunPage.Items = new AdvObjectItems();
                // Grid data is taken after the id matching above, so the Id column reflects the
                // registered ids.
                RunPage.Data = Models.ToData(User, RunOption);

                #region Grid

                // Row
                AdvObjectItem Column = RunPage.Items.Add("Row", ComponentType.Sequence);
                Column.Title = new AdvObjectPart(User.Title(Titles.CurrentPage));
                Column.Value = new ActionResult("[inc(_Index)]");
                Column.ItemWidth = 35;
                Column.Class.Append(PlatformClass.TableSequence);

                // Schema
                Column = RunPage.Items.Add("ModelSchema", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Schema));

                // Name
                Column = RunPage.Items.Add("ModelName", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Name));

                // Table Id
                Column = RunPage.Items.Add("ModelId", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Id));

                // DateTime
                Column = RunPage.Items.Add("DateTime", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.DateTime));

                // Save
                Column = RunPage.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Button);
                // The width is set before the action, but none of these setters depend on each
                // other; the order only groups the properties of one column.
                Column.ItemWidth = 30;
                // The [ModelName] and [ModelSchema] placeholders are filled per row from the grid
                // data, so each Save button posts the one table of its row.
                Column.Action = User.CreateUrl(RunOption, @"/admin/studio/datamodel/wizard/Save/?ProgramId=" + User.Program(RunOption).ProgramId + "&ModelName=[ModelName]&ModelSchema=[ModelSchema]");
                Column.Title = new AdvObjectPart(User.Title(Titles.Save));
                Column.Image = User.CreateIcon(RunOption, @"/object/Save.png");
                #endregion

                // PageLinks
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.LinkList))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                    Back.Action = User.CreateUrl(RunOption, @"/admin/studio/datamodel/");
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, @"/object/back.png");

                    // The page is registered under the table step's path and the "Wizard" name
                    // with the Wizard icon, and its back link returns to the data-model page
                    // rather than to the wizard start page.
                    return UltraPage.ShowPage(User, RunOption, "/admin/studio/datamodel/Wizard/table/", "Wizard",
                        ElementCompiler.Compile(User, RunOption, RunPage, RunOption.DrawOption, BaseDetail.GetList()),
                        "Wizard.png", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Builds the same five-column grid as TableWizard over the program's views, but skips the
    /// stored-model lookup, so ModelId shows whatever ToData produces for each view.
    /// </summary>
    private static ActionResult ViewWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var SqlOption = new SqlOption(SqlSource.Default))
        using (var Models = User.Program(RunOption).Query(User, RunOption).Views(User, RunOption, SqlOption, "", ""))
        {
            // Page
            using (AdvObjectItem RunPage = new AdvObjectItem("Grid", ComponentType.Matrix))
            {
                RunPage.Items = new AdvObjectItems();
                // The grid is filled from the view list as it comes from the query, with no ids
                // matched in first.
                RunPage.Data = Models.ToData(User, RunOption);

                #region Grid

                // Row
                AdvObjectItem Column = RunPage.Items.Add("Row", ComponentType.Sequence);
                Column.Title = new AdvObjectPart(User.Title(Titles.CurrentPage));
                Column.Value = new ActionResult("[inc(_Index)]");
                Column.ItemWidth = 35;
                Column.Class.Append(PlatformClass.TableSequence);

                // Schema
                Column = RunPage.Items.Add("ModelSchema", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Schema));

                // Name
                Column = RunPage.Items.Add("ModelName", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Name));

                // Exist
                Column = RunPage.Items.Add("ModelId", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Id));

                // DateTime
                Column = RunPage.Items.Add("DateTime", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.DateTime));

                // Save
                Column = RunPage.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Button);
                Column.ItemWidth = 30;
                // TableType=2 is the only difference from the table Save link, marking the saved
                // model as a view.
                Column.Action = User.CreateUrl(RunOption, @"/admin/studio/datamodel/wizard/Save/?ProgramId=" + User.Program(RunOption).ProgramId + "&ModelName=[ModelName]&ModelSchema=[ModelSchema]&TableType=2");
                Column.Title = new AdvObjectPart(User.Title(Titles.Save));
                Column.Image = User.CreateIcon(RunOption, @"/object/Save.png");
                #endregion

                // PageLinks
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.LinkList))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                    Back.Action = User.CreateUrl(RunOption, @"/admin/studio/datamodel/");
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, @"/object/back.png");

                    // ShowPage receives the table step's path here as well, as it does in
                    // TableWizard and ScriptWizard.
                    return UltraPage.ShowPage(User, RunOption, "/admin/studio/datamodel/Wizard/table/", "Wizard",
                        ElementCompiler.Compile(User, RunOption, RunPage, RunOption.DrawOption, BaseDetail.GetList()),
                        "Wizard.png", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Builds the same grid over the program's stored procedures; there is no stored-model lookup,
    /// and its Save link carries no TableType, so the save step gets the same parameter names it
    /// gets for a table row.
    /// </summary>
    private static ActionResult ScriptWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var SqlOption = new SqlOption(SqlSource.Default))
        using (var Models = User.Program(RunOption).Query(User, RunOption).Procedures(User, RunOption, SqlOption, "", ""))
        {
            // Page
            using (AdvObjectItem RunPage = new AdvObjectItem("Grid", ComponentType.Matrix))
            {
                RunPage.Items = new AdvObjectItems();
                // As in ViewWizard, ModelId comes straight from ToData over the procedure list.
                RunPage.Data = Models.ToData(User, RunOption);

                #region Grid

                // Row
                AdvObjectItem Column = RunPage.Items.Add("Row", ComponentType.Sequence);
                Column.Title = new AdvObjectPart(User.Title(Titles.CurrentPage));
                Column.Value = new ActionResult("[inc(_Index)]");
                Column.ItemWidth = 35;
                Column.Class.Append(PlatformClass.TableSequence);

                // Schema
                Column = RunPage.Items.Add("ModelSchema", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Schema));

                // Name
                Column = RunPage.Items.Add("ModelName", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Name));

                // Exist
                Column = RunPage.Items.Add("ModelId", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.Id));

                // DateTime
                Column = RunPage.Items.Add("DateTime", ComponentType.Sequence);
                Column.ItemWidth = 150;
                Column.Title = new AdvObjectPart(User.Title(Titles.DateTime));

                // Save
                Column = RunPage.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Button);
                Column.ItemWidth = 30;
                // Like the table and view rows, each Save button posts its row's procedure to the
                // save route.
                Column.Action = User.CreateUrl(RunOption, @"/admin/studio/datamodel/wizard/Save/?ProgramId=" + User.Program(RunOption).ProgramId + "&ModelName=[ModelName]&ModelSchema=[ModelSchema]");
                Column.Title = new AdvObjectPart(User.Title(Titles.Save));
                Column.Image = User.CreateIcon(RunOption, @"/object/Save.png");
                #endregion

                // PageLinks
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.LinkList))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                    Back.Action = User.CreateUrl(RunOption, @"/admin/studio/datamodel/");
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, @"/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, "/admin/studio/datamodel/Wizard/table/", "Wizard",
                        ElementCompiler.Compile(User, RunOption, RunPage, RunOption.DrawOption, BaseDetail.GetList()),
                        "Wizard.png", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Saves one model built from the request parameters and answers with a script notice rather
    /// than a page.
    /// </summary>
    private static ActionResult SaveWizard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ProgramModel is built straight from the request parameter list, so it receives the
        // ProgramId, ModelName, ModelSchema and any TableType that the row's Save URL carried.
        // Both the model and the save result are disposed once the notice has been built.
        using (var PageModel = new ProgramModel(BaseDetail.GetList()))
        using (var Result = ProgramModelHandler.SaveModel(User, RunOption, PageModel))
        {
            // 200 is the only result treated as success; every other result type is reported as a
            // warning with its message and note.
            if (Result.ResultType == ResultType.Success)
                return JavaScript.ShowNotice(LogType.Note,
                    User.Title(Titles.AddModel),
                    User.Message(Messages.AddModelSuccessfully), "");

            // On failure the message text comes from mapping the result type through Code.Message,
            // Result.Note supplies the detail, and the trailing empty argument matches the success
            // branch.
            return JavaScript.ShowNotice(LogType.Warning, User.Message(Code.Message(Result.ResultType)), Result.Note, "");
        }
    }
}
