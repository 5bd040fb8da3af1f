/*
 * Serves the admin pages under /admin/platform/model/ that check the platform's stored data models
 * against the live database and act on the differences. Draw reads the requested action and hands
 * off to one handler. Each of the four check methods builds an AdvData table of rows (ModelSchema,
 * ModelName, ModelType, ModelState and notes) and passes it to View. View renders a grid whose row
 * buttons lead back into Compare, Fixed, Export and ExportCode. Fixed renders a generated script
 * in a form field named Text, which Execute reads and runs, and Export's form posts schema, name
 * and script to SaveExport. Every handler that reads stored models calls
 * PlatformDataModels.Initial first, and every method that queries the database opens its own
 * SqlOption on the platform source inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class ManagePlatformModel
{
    /// <summary>
    /// Route prefix shared by every handler here. Menu and grid buttons append sub-paths to it,
    /// GetActionType matches request paths against it, and back links return to it, except Draw's
    /// back link, which goes to its parent.
    /// </summary>
    private static string BaseUrl = "/admin/platform/model/";

    #region God

    /// <summary>
    /// Entry point for the route. It asks Code.GetActionType which sub-action the request names
    /// under BaseUrl and forwards to the matching handler. Any other value, including no action at
    /// all, falls through the switch and renders the menu page with its four check buttons.
    /// </summary>
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The request parameters and BaseUrl both go to GetActionType, so the returned key is
        // relative to this route's prefix.
        String ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            // Each key corresponds to a sub-path built elsewhere in this class: "code" to the
            // /Code/ grid button, "productes" to the /Productes/ menu button, "fixed" to the
            // grid's /fixed/ button and "execute" to the form action set in Fixed.
            case "compare":
                return Compare(User, RunOption, BaseDetail);
            case "fixed":
                return Fixed(User, RunOption, BaseDetail);
            case "execute":
                return Execute(User, RunOption, BaseDetail);
            case "export":
                return Export(User, RunOption, BaseDetail);
            case "code":
                return ExportCode(User, RunOption, BaseDetail);
            case "tables":
                return CheckTables(User, RunOption, BaseDetail);
            case "views":
                return CheckViews(User, RunOption, BaseDetail);
            case "productes":
                return CheckProductes(User, RunOption, BaseDetail);
            case "functions":
                return CheckFunctions(User, RunOption, BaseDetail);
        }

        // Menu page: a NavigateList holding a title label and one list button per check, each
        // pointing to a sub-path that the switch above routes to the matching Check method.
        using (var V_Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            V_Page.Items = new AdvObjectItems();
            {
                var V_ActionLayout =
                    V_Page.Items.Add("ActionLayout", LayoutElementType.NavigateList);
                {
                    V_ActionLayout.Items = new AdvObjectItems();
                    var V_Title =
                        V_ActionLayout.Items.Add("Title", ComponentType.Label);
                    {
                        V_Title.Title = new AdvObjectPart(User.Title(Titles.Platform_Control));
                        V_Title.Value = new ActionResult("Platform Control");
                    }
                    var V_Buttons =
                        V_ActionLayout.Items.Add("Buttons", ComponentType.Element);
                    {
                        V_Buttons.Items = new AdvObjectItems();

                        var V_Table =
                            V_Buttons.Items.Add("Table", SystemElementType.ListButton);
                        {
                            V_Table.Action = User.CreateUrl(RunOption, BaseUrl, "/Tables/");
                            V_Table.Title = new AdvObjectPart(User.Title(Titles.Table_Check));
                            V_Table.Image = User.CreateIcon(RunOption, "/object/Table.png");
                        }

                        var V_Views =
                            V_Buttons.Items.Add("Views", SystemElementType.ListButton);
                        {
                            V_Views.Action = User.CreateUrl(RunOption, BaseUrl, "/Views/");
                            V_Views.Title = new AdvObjectPart(User.Title(Titles.Views_Check));
                            V_Views.Image = User.CreateIcon(RunOption, "/object/Views.png");
                        }

                        var V_Productes =
                            V_Buttons.Items.Add("Productes", SystemElementType.ListButton);
                        {
                            V_Productes.Action = User.CreateUrl(RunOption, BaseUrl, "/Productes/");
                            V_Productes.Title = new AdvObjectPart(User.Title(Titles.Procedures_Check));
                            V_Productes.Image = User.CreateIcon(RunOption, "/object/Productes.png");
                        }

                        var V_Functions =
                            V_Buttons.Items.Add("Functions", SystemElementType.ListButton);
                        {
                            V_Functions.Action = User.CreateUrl(RunOption, BaseUrl, "/Functions/");
                            V_Functions.Title = new AdvObjectPart(User.Title(Titles.Functions_Check));
                            V_Functions.Image = User.CreateIcon(RunOption, "/object/Functions.png");
                        }
                    }
                }
            }

            // Footer with a single back button. Here it targets the parent of BaseUrl, one level
            // above this route, while the other pages in this class link back to BaseUrl itself.
            using (var L_PageLinks =
                   new AdvObjectItem("PageLinks", ComponentType.PageFooter))
            {
                L_PageLinks.Items = new AdvObjectItems();

                var V_BackAction =
                    L_PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                {
                    V_BackAction.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    V_BackAction.Title = new AdvObjectPart(User.Title(Titles.Back));
                    V_BackAction.Image = User.CreateIcon(RunOption, "/object/back.png");
                }

                // The page tree is compiled with the request parameters before ShowPage wraps it
                // with the title and footer. Every page-building method in this class ends with
                // this same call shape.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Data_Model),
                    ElementCompiler.Compile(User, RunOption, V_Page, RunOption.DrawOption, BaseDetail.GetList()),
                    "Program", "", "",
                    L_PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Shared renderer for the four check methods. It binds the AdvData rows they built to a grid
    /// and adds one column per field those rows can carry, followed by per-row action buttons.
    /// </summary>
    internal static ActionResult View(AdvUser User, RunOption RunOption, AdvData Data, Parameters BaseDetail)
    {
        using (var V_Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            V_Page.Items = new AdvObjectItems();

            #region Find Grid

            // The grid takes its rows from Data as given; View adds, filters and sorts nothing
            // itself.
            var V_Grid = V_Page.Items.Add("Grid", ComponentType.Grid);
            {
                V_Grid.Data = Data;
                V_Grid.Items = new AdvObjectItems();

                // Row styling depends on the ModelState value each row carries; the expression is
                // built by OnDrawRowColor.
                V_Grid.AddEvent(ItemEvent.DRAW_ROW_COLOR, OnDrawRowColor().ToString());


                var V_ModelName = V_Grid.Items.Add("ModelName", ComponentType.Label);
                {
                    V_ModelName.Title = new AdvObjectPart(User.Title(Titles.Name));
                }
                var V_ModelSchema = V_Grid.Items.Add("ModelSchema", ComponentType.Label);
                {
                    V_ModelSchema.Title = new AdvObjectPart(User.Title(Titles.Schema));
                }

                var V_ModelState = V_Grid.Items.Add("ModelState", ComponentType.Label);
                {
                    V_ModelState.Title = new AdvObjectPart(User.Title(Titles.State));
                }


                var V_ModelNote = V_Grid.Items.Add("ModelNote", ComponentType.Label);
                {
                    V_ModelNote.Title = new AdvObjectPart(User.Title(Titles.Note));
                }

                var V_ModelHash = V_Grid.Items.Add("ModelHash", ComponentType.Label);
                {
                    V_ModelHash.Title = new AdvObjectPart(User.Title(Titles.Hash));
                }

                // The check methods store a boolean under ModelScript, true when the stored model
                // has a non-empty script, so this column does not hold the script text itself.
                var V_ModelScript = V_Grid.Items.Add("ModelScript", ComponentType.Script);
                {
                    V_ModelScript.Title = new AdvObjectPart(User.Title(Titles.Model_Script));
                }


                // The bracketed names in these URLs are the row fields ModelName, ModelSchema and
                // ModelType that the check methods put in their rows, so each row's buttons
                // address that row's object. Compare, Fixed and Export read these same three keys
                // from BaseDetail.
                var V_Compare = V_Grid.Items.Add("Compare", ComponentType.Button, HtmlButtonType.Back);
                {
                    V_Compare.Title = new AdvObjectPart(User.Title(Titles.Comparison));
                    V_Compare.Action =
                        User.CreateUrl(RunOption, BaseUrl,
                            "/Compare/?ModelName=[ModelName]&ModelSchema=[ModelSchema]&ModelType=[ModelType]");
                }

                var V_Fixed = V_Grid.Items.Add("Fixed", ComponentType.Button, HtmlButtonType.Back);
                {
                    V_Fixed.Title = new AdvObjectPart(User.Title(Titles.Fixed));
                    V_Fixed.Action =
                        User.CreateUrl(RunOption, BaseUrl,
                            "/fixed/?ModelName=[ModelName]&ModelSchema=[ModelSchema]&ModelType=[ModelType]");
                }

                var V_Export = V_Grid.Items.Add("Export", ComponentType.Button, HtmlButtonType.Back);
                {
                    V_Export.Title = new AdvObjectPart(User.Title(Titles.Export));
                    V_Export.Action =
                        User.CreateUrl(RunOption, BaseUrl,
                            "/Export/?ModelName=[ModelName]&ModelSchema=[ModelSchema]&ModelType=[ModelType]");
                }

                // The code-export button is added only for administrators.
                if (User.IsAdministrator)
                {
                    var V_Code = V_Grid.Items.Add("Code", ComponentType.Button, HtmlButtonType.Back);
                    {
                        V_Code.Title = new AdvObjectPart(User.Title(Titles.Code));
                        V_Code.Action =
                            User.CreateUrl(RunOption, BaseUrl,
                                "/Code/?ModelName=[ModelName]&ModelSchema=[ModelSchema]&ModelType=[ModelType]");
                    }
                }
            }

            #endregion

            #region Create PageLinks

            using (var L_PageLinks =
                   new AdvObjectItem("PageLinks", ComponentType.PageFooter))
            {
                L_PageLinks.Items = new AdvObjectItems();

                var V_BackAction =
                    L_PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                {
                    // Back from a result grid returns to the menu at BaseUrl.
                    V_BackAction.Action = User.CreateUrl(RunOption, BaseUrl);
                    V_BackAction.Title = new AdvObjectPart(User.Title(Titles.Back));
                    V_BackAction.Image = User.CreateIcon(RunOption, "/object/back.png");
                }


                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Platform),
                    ElementCompiler.Compile(User, RunOption, V_Page, RunOption.DrawOption, BaseDetail.GetList()),
                    "Program", "", "",
                    L_PageLinks, BaseDetail);
            }

            #endregion
        }
    }

    #region Draw Row Color

    /// <summary>
    /// Builds the row-colour rule as a template expression: a [CASE] on the row's [ModelState] with
    /// one [WHEN] branch per state, each yielding a _Style detail with a bottom border and
    /// background taken from CSS variables. Error rows get the danger colours, Warning rows the
    /// error colours and Ok rows the information colours. View registers the result as the grid's
    /// DRAW_ROW_COLOR event.
    /// </summary>
    private static ActionResult OnDrawRowColor()
    {
        var V_ActionResult = new ActionResult("[CASE][ModelState]");
        V_ActionResult.Append(
            "[WHEN]Error[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--danger);background:var(--danger-lighten)[/DATA][/DETAIL]");
        V_ActionResult.Append(
            "[WHEN]Warning[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--error);background:var(--error-lighten)[/DATA][/DETAIL]");
        // Any new branch must be appended before this one, because this text also carries the
        // closing [/CASE] of the expression opened in the constructor.
        V_ActionResult.Append(
            "[WHEN]Ok[THEN][DETAIL]_Style[DATA]border-bottom:2px solid var(--information);background:var(--info-lighten)[/DATA][/DETAIL][/CASE]");
        return V_ActionResult;
    }

    #endregion

    #region Check Tables

    /// <summary>
    /// Compares each stored Table model's column names with the live table's fields, then lists
    /// live tables that have no stored model. Names found only in the database are noted with "|-",
    /// and names found only in the model with "|+". Example: model columns Id and Name against live
    /// columns Id and Age give the note "|-Age|+Name" and state Error; identical name sets give
    /// state OK.
    /// </summary>
    internal static ActionResult CheckTables(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Loads the stored models before GetItems and GetByName are used below. The other methods
        // here that read models make the same call first.
        PlatformDataModels.Initial();

        var V_AdvData = new AdvData();


        using (var V_SqlOption = new SqlOption(SqlSource.Platform))
        {
            foreach (PlatformModel V_Model in PlatformDataModels.GetItems())
                try
                {
                    // Models of any other type pass through this method without adding rows.
                    if (V_Model.ModelType == DataModelType.Table)
                    {
                        // Stored column list of the model, matched by name against the live fields
                        // below.
                        var V_Columns = V_Model.GetItems();
                        bool V_Match = true;
                        // Live columns of schema.name read through the shared platform SqlOption;
                        // the using block disposes them after this model is done.
                        using (var V_Fields = Application.Query.Fields(User, RunOption, V_SqlOption,
                                   V_Model.ModelSchema, V_Model.ModelName))
                        {
                            var V_ErrorMessage = "";
                            // A null or empty field list means the table was not found. That
                            // branch adds a Warning row with the note "Cannot find Table" and
                            // clears V_Match.
                            if (V_Fields != null && V_Fields.Count > 0)
                            {
                                foreach (var V_Items in V_Fields)
                                {
                                    // Both loops treat a null result from the name indexer as a
                                    // missing column, and each miss is appended to the note with
                                    // its direction marker.
                                    if (V_Columns[V_Items.ItemName] == null)
                                    {
                                        V_ErrorMessage = V_ErrorMessage + "|-" + V_Items.ItemName;
                                        V_Match = false;
                                    }
                                }

                                // Second direction: model columns that are absent from the live
                                // table.
                                foreach (var V_Items in V_Columns)
                                {
                                    if (V_Fields[V_Items.ItemName] == null)
                                    {
                                        V_ErrorMessage = V_ErrorMessage + "|+" + V_Items.ItemName;
                                        V_Match = false;
                                    }
                                }
                            }
                            else
                            {
                                var V_AdvDataRow = new AdvDataRow();
                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.Table);
                                V_AdvDataRow.Add("ModelState", "Warning");
                                V_AdvDataRow.Add("ModelNote", "Cannot find Table");

                                V_AdvData.Table.Add(V_AdvDataRow);
                                V_Match = false;
                            }

                            // A match requires every live field to appear in the model and every
                            // model column to appear in the live table. Only names are compared,
                            // not column order or types.
                            if (V_Match)
                            {
                                var V_AdvDataRow = new AdvDataRow();

                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.Table);
                                V_AdvDataRow.Add("ModelState", "OK");

                                V_AdvData.Table.Add(V_AdvDataRow);
                            }
                            else
                            {
                                // Mismatch row; ModelNote carries the accumulated markers, for
                                // example "|-Age|+Name".
                                var V_AdvDataRow = new AdvDataRow();

                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.Table);
                                V_AdvDataRow.Add("ModelState", "Error");
                                V_AdvDataRow.Add("ModelNote", V_ErrorMessage);
                                V_AdvData.Table.Add(V_AdvDataRow);
                            }
                        }
                    }

                    // Runs inside the loop for each model that finishes without an exception. Row
                    // states, not this result, carry each model's outcome.
                    V_AdvData.SqlResult = new SqlResult(ResultType.Ok, "");
                }
                catch (Exception r)
                {
                    // Exception row: same identifying fields as the other rows, with the exception
                    // message as the note so the grid shows why this model could not be checked.
                    var V_AdvDataRow = new AdvDataRow();
                    V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                    V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                    V_AdvDataRow.Add("ModelScript",
                        !string.IsNullOrEmpty(V_Model.ModelScript));
                    V_AdvDataRow.Add("ModelType", DataModelType.Table);
                    V_AdvDataRow.Add("ModelState", "Error");
                    V_AdvDataRow.Add("ModelNote", r.Message);
                    V_AdvData.Table.Add(V_AdvDataRow);
                }

            // Reverse pass. Each live table is looked up by name alone among the stored models, so
            // a table counts as modelled if any stored model of any schema or type has that name.
            // Unmatched tables get a Warning row with the note "Error find Model" and no
            // ModelScript field.
            using (var V_Tables = Application.Query.Tables(User, RunOption, V_SqlOption, "", ""))
            {
                if (V_Tables != null && V_Tables.Count > 0)
                    foreach (BaseModel V_Items in V_Tables)
                        if (PlatformDataModels.GetByName(V_Items.ModelName) == null)
                        {
                            var V_AdvDataRow = new AdvDataRow();

                            V_AdvDataRow.Add("ModelSchema", V_Items.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Items.ModelName);
                            V_AdvDataRow.Add("ModelType", DataModelType.Table);
                            V_AdvDataRow.Add("ModelState", "Warning");
                            V_AdvDataRow.Add("ModelNote", "Error find Model");

                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
            }
        }

        // The collected rows go to View, which draws the shared result grid.
        return View(User, RunOption, V_AdvData, BaseDetail);
    }

    #endregion

    #region Check Views

    /// <summary>
    /// Checks stored View models by script rather than by columns. Query.ScriptHelper supplies the
    /// live definition of schema.name. A missing definition gives a Warning row, and an empty
    /// stored script gives an Error row with ModelHash "EmptyScript". Otherwise both trimmed
    /// scripts are hashed with Code.CreateMD5: equal hashes give OK and different ones give Error,
    /// both with the live hash in ModelHash. Live views without a stored model of that name are
    /// then added as Warning rows.
    /// </summary>
    internal static ActionResult CheckViews(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        PlatformDataModels.Initial();

        var V_AdvData = new AdvData();

        using (var V_SqlOption = new SqlOption(SqlSource.Platform))
        {
            foreach (PlatformModel V_Model in PlatformDataModels.GetItems())
                try
                {
                    // Only View models are checked here; other types add no rows.
                    if (V_Model.ModelType == DataModelType.View)
                    {
                        // The object is addressed as schema.name; for example, schema "sales" and
                        // name "Orders" give "sales.Orders".
                        var V_Script = Application.Query.ScriptHelper(User, RunOption, V_SqlOption,
                            V_Model.ModelSchema + "." + V_Model.ModelName);

                        // An empty live script is read as the view not existing, which is a
                        // Warning rather than an Error.
                        if (string.IsNullOrEmpty(V_Script))
                        {
                            var V_AdvDataRow = new AdvDataRow();
                            V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                            V_AdvDataRow.Add("ModelScript",
                                !string.IsNullOrEmpty(V_Model.ModelScript));
                            V_AdvDataRow.Add("ModelType", DataModelType.View);
                            V_AdvDataRow.Add("ModelState", "Warning");
                            V_AdvDataRow.Add("ModelNote", "Cannot find View");
                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
                        else if (string.IsNullOrEmpty(V_Model.ModelScript))
                        {
                            // The live view exists, but the stored model has no script to compare
                            // with. EmptyScript in the hash column marks this case apart from a
                            // hash mismatch.
                            var V_AdvDataRow = new AdvDataRow();

                            V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                            V_AdvDataRow.Add("ModelScript",
                                !string.IsNullOrEmpty(V_Model.ModelScript));
                            V_AdvDataRow.Add("ModelType", DataModelType.View);
                            V_AdvDataRow.Add("ModelHash", "EmptyScript");
                            V_AdvDataRow.Add("ModelState", "Error");

                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
                        else
                        {
                            // Trim removes only leading and trailing whitespace before hashing, so
                            // a trailing newline in either script does not cause a mismatch, while
                            // any change inside the text does. The hash strings are compared
                            // ignoring case.
                            var V_Hash = Code.CreateMD5(V_Script.Trim());
                            if (string.Compare(Code.CreateMD5(V_Model.ModelScript.Trim()), V_Hash,
                                    StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // Matching hashes: the row records the live hash so it can be
                                // compared with the one Export shows for the same object.
                                var V_AdvDataRow = new AdvDataRow();

                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.View);
                                V_AdvDataRow.Add("ModelHash", V_Hash);
                                V_AdvDataRow.Add("ModelState", "OK");

                                V_AdvData.Table.Add(V_AdvDataRow);
                            }
                            else
                            {
                                // Differing hashes: the row still carries the live hash, and the
                                // Compare button on this row shows both scripts side by side.
                                var V_AdvDataRow = new AdvDataRow();

                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.View);
                                V_AdvDataRow.Add("ModelHash", V_Hash);
                                V_AdvDataRow.Add("ModelState", "Error");
                                V_AdvData.Table.Add(V_AdvDataRow);
                            }
                        }
                    }
                }
                catch (Exception r)
                {
                    // An exception while reading one view's script becomes an Error row with the
                    // exception message; the remaining models are still checked.
                    var V_AdvDataRow = new AdvDataRow();
                    V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                    V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                    V_AdvDataRow.Add("ModelScript",
                        !string.IsNullOrEmpty(V_Model.ModelScript));
                    V_AdvDataRow.Add("ModelType", DataModelType.View);
                    V_AdvDataRow.Add("ModelState", "Error");
                    V_AdvDataRow.Add("ModelNote", r.Message);
                    V_AdvData.Table.Add(V_AdvDataRow);
                }

            // Reverse pass over all live views, matched by name only as in CheckTables; unmatched
            // views get a Warning row with ModelType View.
            using (var V_ViewModels = Application.Query.Views(User, RunOption, V_SqlOption, "", ""))
            {
                if (V_ViewModels != null && V_ViewModels.Count > 0)
                    foreach (BaseModel V_Items in V_ViewModels)
                        if (PlatformDataModels.GetByName(V_Items.ModelName) == null)
                        {
                            var V_AdvDataRow = new AdvDataRow();

                            V_AdvDataRow.Add("ModelSchema", V_Items.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Items.ModelName);
                            V_AdvDataRow.Add("ModelType", DataModelType.View);
                            V_AdvDataRow.Add("ModelState", "Warning");
                            V_AdvDataRow.Add("ModelNote", "Error find Model");

                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
            }

            // Set once after both passes, so the data reports Ok whenever the method returns
            // normally; problems show only in the row states.
            V_AdvData.SqlResult = new SqlResult(ResultType.Ok, "");
        }

        return View(User, RunOption, V_AdvData, BaseDetail);
    }

    #endregion

    #region Check Productes

    /// <summary>
    /// Applies the CheckViews check to Procedure models: script lookup through Query.ScriptHelper
    /// and the same Warning, EmptyScript, OK and Error outcomes from trimmed MD5 hashes. A reverse
    /// pass over Query.Procedures then flags procedures that have no stored model of that name.
    /// </summary>
    internal static ActionResult CheckProductes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        PlatformDataModels.Initial();

        var V_AdvData = new AdvData();

        using (var V_SqlOption = new SqlOption(SqlSource.Platform))
        {
            foreach (PlatformModel V_Model in PlatformDataModels.GetItems())
                try
                {
                    if (V_Model.ModelType == DataModelType.Procedure)
                    {
                        // Procedures are addressed as schema.name, exactly like views.
                        var V_Script = Application.Query.ScriptHelper(User, RunOption, V_SqlOption,
                            V_Model.ModelSchema + "." + V_Model.ModelName);

                        // An empty live script means no procedure was found under schema.name.
                        if (string.IsNullOrEmpty(V_Script))
                        {
                            var V_AdvDataRow = new AdvDataRow();
                            V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                            V_AdvDataRow.Add("ModelScript",
                                !string.IsNullOrEmpty(V_Model.ModelScript));
                            V_AdvDataRow.Add("ModelType", DataModelType.Procedure);
                            V_AdvDataRow.Add("ModelState", "Warning");
                            V_AdvDataRow.Add("ModelNote", "Cannot find Procedure");
                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
                        else if (string.IsNullOrEmpty(V_Model.ModelScript))
                        {
                            // The live procedure exists, but the stored model has no script; the
                            // EmptyScript marker replaces the hash.
                            var V_AdvDataRow = new AdvDataRow();

                            V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                            V_AdvDataRow.Add("ModelScript",
                                !string.IsNullOrEmpty(V_Model.ModelScript));
                            V_AdvDataRow.Add("ModelType", DataModelType.Procedure);
                            V_AdvDataRow.Add("ModelHash", "EmptyScript");
                            V_AdvDataRow.Add("ModelState", "Error");

                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
                        else
                        {
                            // Example: a live script "SELECT 1\r\n" and a stored script "SELECT 1"
                            // trim to the same text, hash the same and give OK; a stored "SELECT
                            // 2" would give Error with the live hash shown.
                            var V_Hash = Code.CreateMD5(V_Script.Trim());
                            if (string.Compare(Code.CreateMD5(V_Model.ModelScript.Trim()), V_Hash,
                                    StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                var V_AdvDataRow = new AdvDataRow();

                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.Procedure);
                                V_AdvDataRow.Add("ModelHash", V_Hash);
                                V_AdvDataRow.Add("ModelState", "OK");

                                V_AdvData.Table.Add(V_AdvDataRow);
                            }
                            else
                            {
                                var V_AdvDataRow = new AdvDataRow();

                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.Procedure);
                                V_AdvDataRow.Add("ModelHash", V_Hash);
                                V_AdvDataRow.Add("ModelState", "Error");
                                V_AdvData.Table.Add(V_AdvDataRow);
                            }
                        }
                    }
                }
                catch (Exception r)
                {
                    // A failing lookup for one procedure adds an Error row with the exception
                    // message and does not stop the loop.
                    var V_AdvDataRow = new AdvDataRow();
                    V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                    V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                    V_AdvDataRow.Add("ModelScript",
                        !string.IsNullOrEmpty(V_Model.ModelScript));
                    V_AdvDataRow.Add("ModelType", DataModelType.Procedure);
                    V_AdvDataRow.Add("ModelState", "Error");
                    V_AdvDataRow.Add("ModelNote", r.Message);
                    V_AdvData.Table.Add(V_AdvDataRow);
                }

            // Reverse pass. Any live procedure whose name matches no stored model of any type gets
            // a Warning row.
            using (var V_Procedures = Application.Query.Procedures(User, RunOption, V_SqlOption, "", ""))
            {
                if (V_Procedures != null && V_Procedures.Count > 0)
                    foreach (BaseModel V_Items in V_Procedures)
                        if (PlatformDataModels.GetByName(V_Items.ModelName) == null)
                        {
                            var V_AdvDataRow = new AdvDataRow();

                            V_AdvDataRow.Add("ModelSchema", V_Items.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Items.ModelName);
                            V_AdvDataRow.Add("ModelType", DataModelType.Procedure);
                            V_AdvDataRow.Add("ModelState", "Warning");
                            V_AdvDataRow.Add("ModelNote", "Error find Model");

                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
            }

            // The overall result is Ok once both passes finish; the row states carry every
            // per-object outcome.
            V_AdvData.SqlResult = new SqlResult(ResultType.Ok, "");
        }

        return View(User, RunOption, V_AdvData, BaseDetail);
    }

    #endregion

    #region Check Functions

    /// <summary>
    /// Applies the same script-hash check to Function models; the reverse pass lists whatever
    /// Query.Functions returns that has no stored model of that name.
    /// </summary>
    internal static ActionResult CheckFunctions(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        PlatformDataModels.Initial();

        var V_AdvData = new AdvData();

        using (var V_SqlOption = new SqlOption(SqlSource.Platform))
        {
            foreach (PlatformModel V_Model in PlatformDataModels.GetItems())
                try
                {
                    // Only Function models are checked; other types add no rows.
                    if (V_Model.ModelType == DataModelType.Function)
                    {
                        var V_Script = Application.Query.ScriptHelper(User, RunOption, V_SqlOption,
                            V_Model.ModelSchema + "." + V_Model.ModelName);

                        // Warning, not Error: the stored model names a function for which
                        // ScriptHelper returned no script.
                        if (string.IsNullOrEmpty(V_Script))
                        {
                            var V_AdvDataRow = new AdvDataRow();
                            V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                            V_AdvDataRow.Add("ModelScript",
                                !string.IsNullOrEmpty(V_Model.ModelScript));
                            V_AdvDataRow.Add("ModelType", DataModelType.Function);
                            V_AdvDataRow.Add("ModelState", "Warning");
                            V_AdvDataRow.Add("ModelNote", "Cannot find Function");
                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
                        else if (string.IsNullOrEmpty(V_Model.ModelScript))
                        {
                            // There is no stored script to hash, so the hash column gets the
                            // EmptyScript marker instead.
                            var V_AdvDataRow = new AdvDataRow();

                            V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                            V_AdvDataRow.Add("ModelScript",
                                !string.IsNullOrEmpty(V_Model.ModelScript));
                            V_AdvDataRow.Add("ModelType", DataModelType.Function);
                            V_AdvDataRow.Add("ModelHash", "EmptyScript");
                            V_AdvDataRow.Add("ModelState", "Error");

                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
                        else
                        {
                            // The live script is hashed first and the same value is written to
                            // ModelHash on both the OK and the Error row.
                            var V_Hash = Code.CreateMD5(V_Script.Trim());
                            if (string.Compare(Code.CreateMD5(V_Model.ModelScript.Trim()), V_Hash,
                                    StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                var V_AdvDataRow = new AdvDataRow();

                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.Function);
                                V_AdvDataRow.Add("ModelHash", V_Hash);
                                V_AdvDataRow.Add("ModelState", "OK");

                                V_AdvData.Table.Add(V_AdvDataRow);
                            }
                            else
                            {
                                var V_AdvDataRow = new AdvDataRow();

                                V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                                V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                                V_AdvDataRow.Add("ModelScript",
                                    !string.IsNullOrEmpty(V_Model.ModelScript));
                                V_AdvDataRow.Add("ModelType", DataModelType.Function);
                                V_AdvDataRow.Add("ModelHash", V_Hash);
                                V_AdvDataRow.Add("ModelState", "Error");
                                V_AdvData.Table.Add(V_AdvDataRow);
                            }
                        }
                    }
                }
                catch (Exception r)
                {
                    // An exception while checking one function becomes an Error row with the
                    // message, and the remaining models are still checked.
                    var V_AdvDataRow = new AdvDataRow();
                    V_AdvDataRow.Add("ModelSchema", V_Model.ModelSchema);
                    V_AdvDataRow.Add("ModelName", V_Model.ModelName);
                    V_AdvDataRow.Add("ModelScript",
                        !string.IsNullOrEmpty(V_Model.ModelScript));
                    V_AdvDataRow.Add("ModelType", DataModelType.Function);
                    V_AdvDataRow.Add("ModelState", "Error");
                    V_AdvDataRow.Add("ModelNote", r.Message);
                    V_AdvData.Table.Add(V_AdvDataRow);
                }

            // Reverse pass; unmatched functions get a Warning row with ModelType Function and no
            // ModelScript field.
            using (var V_ScalarFunctions = Application.Query.Functions(User, RunOption, V_SqlOption, "", ""))
            {
                if (V_ScalarFunctions != null && V_ScalarFunctions.Count > 0)
                    foreach (BaseModel V_Items in V_ScalarFunctions)
                        if (PlatformDataModels.GetByName(V_Items.ModelName) == null)
                        {
                            var V_AdvDataRow = new AdvDataRow();
                            V_AdvDataRow.Add("ModelSchema", V_Items.ModelSchema);
                            V_AdvDataRow.Add("ModelName", V_Items.ModelName);
                            V_AdvDataRow.Add("ModelType", DataModelType.Function);
                            V_AdvDataRow.Add("ModelState", "Warning");
                            V_AdvDataRow.Add("ModelNote", "Error find Model");
                            V_AdvData.Table.Add(V_AdvDataRow);
                        }
            }

            // Set after both passes, as in the view and procedure checks.
            V_AdvData.SqlResult = new SqlResult(ResultType.Ok, "");
        }

        return View(User, RunOption, V_AdvData, BaseDetail);
    }

    #endregion

    #endregion

    #region Compare Script

    /// <summary>
    /// Shows a stored model's script next to the live one for side-by-side reading. The stored
    /// model is found by ModelName alone, and the live script is fetched with that model's own
    /// schema and name. An unknown name returns an error note page instead of the form.
    /// </summary>
    private static ActionResult Compare(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var V_ModelType = DataModelType.Table;

        if (BaseDetail.IsNullOrEmpty("ModelType") == false)
            V_ModelType = Code.ToEnum<DataModelType>(BaseDetail["ModelType"].ToString(), DataModelType.Table);

        var V_ModelSchema = "";
        if (BaseDetail.IsNullOrEmpty("ModelSchema") == false)
            V_ModelSchema = BaseDetail["ModelSchema"].ToString();

        var V_ModelName = "";
        if (BaseDetail.IsNullOrEmpty("ModelName") == false)
            V_ModelName = BaseDetail["ModelName"].ToString();


        // Loads the stored models so GetByName can find the requested one.
        PlatformDataModels.Initial();


        var V_Model = PlatformDataModels.GetByName(V_ModelName);

        // No stored model has that name, so the method returns an error note with a try-again
        // suggestion instead of the form.
        if (V_Model == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Table, Messages.Can_not_database,
                new Enum[] { Suggestions.Try_Again }, "", "");

        using (var V_Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            V_Page.Items = new AdvObjectItems();

            var V_FormView = V_Page.Items.Add("Form", ComponentType.FormView);
            {
                V_FormView.Items = new AdvObjectItems();
                // Both text areas share the item name "TextArea". The form targets /compare/ under
                // BaseUrl, which Draw routes back to this method.
                V_FormView.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/compare/"));
                V_FormView.Class.Append(PlatformClass.FormColumn);

                var V_Script = V_FormView.Items.Add("TextArea", ComponentType.TextArea);
                {
                    V_Script.Title = new AdvObjectPart(User.Title(Titles.Script));
                    // First box: the script held in the stored model, shown in six text rows.
                    V_Script.Value = new ActionResult(V_Model.ModelScript);
                    V_Script.ItemIsCompiled = false;
                    V_Script.Class.Append("sp-html");
                    V_Script.Class.Append("sp-hn-10");
                    V_Script.AddAttribute(ItemAttribute.TextRows, 6);
                }


                // Second box: the live definition from ScriptHelper. V_Script is reassigned to a
                // new item; the first box is already configured and stays in the form.
                V_Script = V_FormView.Items.Add("TextArea", ComponentType.TextArea);
                {
                    V_Script.Title = new AdvObjectPart(User.Title(Titles.Script));
                    using (var V_SqlOption = new SqlOption(SqlSource.Platform))
                    {
                        V_Script.Value = new ActionResult(Application.Query.ScriptHelper(User, RunOption, V_SqlOption,
                            V_Model.ModelSchema + "." + V_Model.ModelName));
                    }

                    V_Script.ItemIsCompiled = false;
                    V_Script.Class.Append("sp-html");
                    V_Script.Class.Append("sp-hn-10");
                    V_Script.AddAttribute(ItemAttribute.TextRows, 6);
                }
            }

            using (var L_PageLinks =
                   new AdvObjectItem("PageLinks", ComponentType.PageFooter))
            {
                L_PageLinks.Items = new AdvObjectItems();

                var V_BackAction =
                    L_PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                {
                    V_BackAction.Action = User.CreateUrl(RunOption, BaseUrl);
                    V_BackAction.Title = new AdvObjectPart(User.Title(Titles.Back));
                    V_BackAction.Image = User.CreateIcon(RunOption, "/object/back.png");
                }

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Platform),
                    ElementCompiler.Compile(User, RunOption, V_Page, RunOption.DrawOption, BaseDetail.GetList()),
                    "Program", "", "",
                    L_PageLinks, BaseDetail);
            }
        }
    }

    #endregion

    #region Execute

    /// <summary>
    /// Shows a generated script in an editable form. DataModelFixer.Fix receives the stored model
    /// (found by name) and a snapshot of the live object built from the request's schema and name
    /// with the live fields from Query.Fields, and its result fills the Text area. Administrators
    /// in Develop mode also get an Execute button that posts the form to Execute.
    /// </summary>
    private static ActionResult Fixed(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var V_ModelType = DataModelType.Table;

        if (BaseDetail.IsNullOrEmpty("ModelType") == false)
            V_ModelType = Code.ToEnum<DataModelType>(BaseDetail["ModelType"].ToString(), DataModelType.Table);

        var V_ModelSchema = "";
        if (BaseDetail.IsNullOrEmpty("ModelSchema") == false)
            V_ModelSchema = BaseDetail["ModelSchema"].ToString();

        var V_ModelName = "";
        if (BaseDetail.IsNullOrEmpty("ModelName") == false)
            V_ModelName = BaseDetail["ModelName"].ToString();


        // Loads the stored models before GetByName looks up the requested one.
        PlatformDataModels.Initial();

        ActionResult V_Script;
        var V_Model = PlatformDataModels.GetByName(V_ModelName);
        using (var V_SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The live side is wrapped in a PlatformModel so Fix receives two objects of the same
            // type; its Items come from the current database fields.
            var V_PlatformModel = new PlatformModel
            {
                ModelSchema = V_ModelSchema,
                ModelName = V_ModelName,
                Items = new PlatformModelItems(
                    Application.Query.Fields(User, RunOption, V_SqlOption, V_ModelSchema, V_ModelName))
            };

            // The returned ActionResult becomes the value of the Text area below.
            V_Script = DataModelFixer.Fix(User, RunOption, V_Model, V_PlatformModel);
        }

        using (var V_Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            V_Page.Items = new AdvObjectItems();

            #region Create Form

            var V_FormView = V_Page.Items.Add("Form", ComponentType.FormView);
            {
                V_FormView.Items = new AdvObjectItems();
                V_FormView.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/execute/"));

                // The item is named "Text" because Execute reads the submitted script with
                // BaseDetail.Get("Text"), so renaming one requires renaming the other.
                var V_Script1 = V_FormView.Items.Add("Text", ComponentType.TextArea);
                {
                    V_Script1.Title = new AdvObjectPart(User.Title(Titles.Script));
                    V_Script1.Value = V_Script;
                    V_Script1.ItemIsCompiled = false;
                    V_Script1.Class.Append("sp-html");
                    V_Script1.Class.Append("sp-hn-10");
                }


                // Execute checks the same two conditions again, so the button is offered only
                // where the post would be accepted.
                if (User.IsAdministrator && Application.ApplicationMode == ApplicationMode.Develop)
                {
                    var V_Execute = V_FormView.Items.Add("Execute", ComponentType.Button,
                        HtmlButtonType.Submit);
                    {
                        V_Execute.Title = new AdvObjectPart(User.Title(Titles.Execute));
                        // The button posts to /execute/, and ActionTarget points at the
                        // divExecuteMessage item added below.
                        V_Execute.Action = new ActionResult("/execute/");
                        V_Execute.AddAttribute(ItemAttribute.AdvType, Ultra_Type.FormSubmit);
                        V_Execute.AddAttribute(ItemAttribute.ActionTarget, "divExecuteMessage");
                        V_Execute.Class.Append(PlatformClass.FormButton1);
                        V_Execute.Class.Append("sp-btn-execute");
                    }

                    // Empty container whose name matches the ActionTarget above; no items are
                    // added to it here.
                    var V_ExecuteMessage = V_FormView.Items.Add("divExecuteMessage", ComponentType.Page);
                }

                using (var L_PageLinks =
                       new AdvObjectItem("PageLinks", ComponentType.PageFooter))
                {
                    L_PageLinks.Items = new AdvObjectItems();

                    var V_BackAction =
                        L_PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                    {
                        V_BackAction.Action = User.CreateUrl(RunOption, BaseUrl);
                        V_BackAction.Title = new AdvObjectPart(User.Title(Titles.Back));
                        V_BackAction.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }

                    // Unlike the other pages, this one is shown under the Execute title and the
                    // "Execute" page key.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Execute),
                        ElementCompiler.Compile(User, RunOption, V_Page, RunOption.DrawOption, BaseDetail.GetList()),
                        "Execute", "", "",
                        L_PageLinks, BaseDetail);
                }
            }

            #endregion
        }
    }

    #endregion

    #region Execute

    /// <summary>
    /// Runs a submitted script against the platform database, but only for an administrator while
    /// the application is in Develop mode; everyone else gets the Access_denied message.
    /// ScriptSplitter splits the Text field into separate statements, RunSQLs receives them all in
    /// one call, and the reply lists one "ResultType:Note" entry per result. An empty script
    /// returns the Write_Script message without touching the database.
    /// </summary>
    private static ActionResult Execute(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (User.IsAdministrator && Application.ApplicationMode == ApplicationMode.Develop)
        {
            // "Text" is the name of the script area in the form built by Fixed.
            var V_Script = BaseDetail.Get("Text");

            if (!string.IsNullOrEmpty(V_Script))
                using (var V_SqlOption = new SqlOption(SqlSource.Platform))
                {
                    // ScriptSplitter is enumerated into strings and the array is sent whole, so
                    // RunSQLs receives the statements in the order the splitter yields them.
                    IEnumerable<string> V_Scripts = new ScriptSplitter(V_Script);
                    SqlResults V_SqlResults =
                        Application.Query.RunSQLs(User, RunOption, V_SqlOption, V_Scripts.ToArray());

                    // The reply starts as Ok whatever the individual statements return; each
                    // statement's own result type appears in the appended text.
                    var V_ActionResult = new ActionResult(ResultType.Ok);
                    foreach (var V_SqlResult in V_SqlResults)
                    {
                        // Example: two results, Ok with an empty note and Error with a message,
                        // append "Ok:" and then "Error:" followed by that message.
                        V_ActionResult.Append(V_SqlResult.ResultType + ":" + V_SqlResult.Note);
                    }

                    return V_ActionResult;
                }

            return new ActionResult(User.Message(Messages.Write_Script));
        }

        return new ActionResult(User.Message(Messages.Access_denied));
    }

    #endregion

    #region Export

    /// <summary>
    /// Shows the live script of schema.name with its MD5 hash and a form to save it as a file. A
    /// request whose action under /export/ is "save" goes straight to SaveExport; otherwise the
    /// page is built from ScriptHelper's result. The hash is computed from the trimmed script, as
    /// in the check methods, so it can be compared with the grid's ModelHash column.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var V_Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(),
            UltraUrl.Combine(BaseUrl, "/export/"));

        // The save sub-path is the form's own action, so the first visit renders the form and the
        // submit comes back through this method to SaveExport.
        if (V_Action == "save")
            return SaveExport(User, RunOption, BaseDetail);

        var V_ModelType = DataModelType.Table;

        if (BaseDetail.IsNullOrEmpty("ModelType") == false)
            V_ModelType = Code.ToEnum<DataModelType>(BaseDetail["ModelType"].ToString(), DataModelType.Table);

        var V_ModelSchema = "";
        if (BaseDetail.IsNullOrEmpty("ModelSchema") == false)
            V_ModelSchema = BaseDetail["ModelSchema"].ToString();

        var V_ModelName = "";
        if (BaseDetail.IsNullOrEmpty("ModelName") == false)
            V_ModelName = BaseDetail["ModelName"].ToString();

        using (var V_SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The live script is read by schema.name from the request, not from a stored model, so
            // Export does not call PlatformDataModels.Initial.
            var V_Script = Application.Query.ScriptHelper(User, RunOption, V_SqlOption,
                V_ModelSchema + "." + V_ModelName);

            using (var V_Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                V_Page.Items = new AdvObjectItems();

                var V_FormView = V_Page.Items.Add("Form", ComponentType.FormView);
                {
                    V_FormView.Items = new AdvObjectItems();
                    V_FormView.Action = User.CreateUrl(RunOption, BaseUrl, "/export/save/");
                    V_FormView.Class.Append(PlatformClass.FormColumn);

                    // Hidden fields send schema and name back on submit under the keys ModelSchema
                    // and ModelName, which SaveExport reads; the labels below only display them.
                    var V_SchemaText = V_FormView.Items.Add("ModelSchema", ComponentType.Hidden);
                    {
                        V_SchemaText.Value = new ActionResult(V_ModelSchema);
                    }


                    var V_NameText = V_FormView.Items.Add("ModelName", ComponentType.Hidden);
                    {
                        V_NameText.Value = new ActionResult(V_ModelName);
                    }


                    var V_SchemaTextView = V_FormView.Items.Add("SchemaText", ComponentType.Label);
                    {
                        V_SchemaTextView.Title = new AdvObjectPart(User.Title(Titles.Schema));
                        V_SchemaTextView.Value = new ActionResult(V_ModelSchema);
                    }


                    var V_NameTextView = V_FormView.Items.Add("NameText", ComponentType.Label);
                    {
                        V_NameTextView.Title = new AdvObjectPart(User.Title(Titles.Name));
                        V_NameTextView.Value = new ActionResult(V_ModelName);
                    }


                    // Same hash as the check grids compute: MD5 of the trimmed live script.
                    var V_TablePath = V_FormView.Items.Add("ModelHash", ComponentType.Text);
                    {
                        V_TablePath.Title = new AdvObjectPart(User.Title(Titles.Hash));
                        V_TablePath.Value = new ActionResult(Code.CreateMD5(V_Script.Trim()));
                        V_TablePath.Class.Append("sp-html");
                    }


                    // Named Script so its edited text reaches SaveExport under the Script key.
                    // What gets saved is the content of this box, not a fresh read from the
                    // database.
                    var V_TableScript = V_FormView.Items.Add("Script", ComponentType.TextArea);
                    {
                        V_TableScript.Title = new AdvObjectPart(User.Title(Titles.Execute));
                        V_TableScript.Value = new ActionResult(V_Script);
                        V_TableScript.ItemIsCompiled = false;
                        V_TableScript.Class.Append("sp-html");
                        V_TableScript.Class.Append("sp-hn-10");
                    }

                    // Submit button that posts the form to the same save sub-path as the form
                    // action.
                    var V_Save = V_FormView.Items.Add("Save", ComponentType.Button,
                        HtmlButtonType.Submit);
                    {
                        V_Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                        V_Save.Action = User.CreateUrl(RunOption, BaseUrl, "/export/save/");
                        V_Save.AddAttribute(ItemAttribute.AdvType, Ultra_Type.FormSubmit);
                        V_Save.Class.Append(PlatformClass.FormButton1);
                    }

                    using (var L_PageLinks =
                           new AdvObjectItem("PageLinks", ComponentType.PageFooter))
                    {
                        L_PageLinks.Items = new AdvObjectItems();

                        var V_BackAction =
                            L_PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                        {
                            V_BackAction.Action = User.CreateUrl(RunOption, BaseUrl);
                            V_BackAction.Title = new AdvObjectPart(User.Title(Titles.Back));
                            V_BackAction.Image = User.CreateIcon(RunOption, "/object/back.png");
                        }

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Platform),
                            ElementCompiler.Compile(User, RunOption, V_Page, RunOption.DrawOption, BaseDetail.GetList()),
                            "Program", "", "",
                            L_PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves the submitted script text through PlatformFiles.SaveFile as schema.name.sql under
    /// /platform/datamodel/ and replies with a JavaScript notice. A missing parameter becomes an
    /// empty string before the file name is built.
    /// </summary>
    private static ActionResult SaveExport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var V_ModelSchema = "";
        if (BaseDetail.IsNullOrEmpty("ModelSchema") == false)
            V_ModelSchema = BaseDetail["ModelSchema"].ToString();

        var V_ModelName = "";
        if (BaseDetail.IsNullOrEmpty("ModelName") == false)
            V_ModelName = BaseDetail["ModelName"].ToString();

        // The script to save is whatever the Script box held on submit, possibly edited by the
        // user.
        var V_Script = "";
        if (BaseDetail.IsNullOrEmpty("Script") == false)
            V_Script = BaseDetail["Script"].ToString();

        // Example: schema "sales" and name "Orders" give "sales.Orders.sql", stored at
        // "/platform/datamodel/sales.Orders.sql".
        var V_FileName = V_ModelSchema + "." + V_ModelName + ".sql";
        // A name containing a slash, a backslash or any character reported by
        // Path.GetInvalidFileNameChars is refused with the Can_not_save_item notice before
        // anything is written, so the file lands directly in /platform/datamodel/.
        if (V_FileName.IndexOfAny(new[] { '/', '\\' }) >= 0 ||
            V_FileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            return JavaScript.ShowNotice(User, LogType.Error, Titles.Table, Messages.Can_not_save_item, "", "");

        var V_Result = Platform.PlatformFiles.SaveFile(User, RunOption, new ActionResult(V_Script),
            "/platform/datamodel/" + V_FileName, false, false, true, false);

        // The success and failure notices differ only in log type, title and message; SaveFile's
        // result type alone decides which one is sent.
        if (V_Result.ResultType == ResultType.Ok)
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Save, Messages.The_item_was_saved, "", "");
        else
            return JavaScript.ShowNotice(User, LogType.Error, Titles.Table, Messages.Can_not_save_item, "", "");
    }

    #endregion

    #region Export Model

    /// <summary>
    /// Turns the live script of schema.name into C# source lines that rebuild it with a
    /// StringBuilder and assign it to ModelScript, shown in a text area for copying. Example: the
    /// script "CREATE VIEW v AS\r\nSELECT 1" becomes a StringBuilder declaration, then
    /// Script.AppendLine("CREATE VIEW v AS"); and Script.AppendLine("SELECT 1");, then ModelScript
    /// = Script.ToString();.
    /// </summary>
    private static ActionResult ExportCode(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var V_ModelSchema = "";
        if (BaseDetail.IsNullOrEmpty("ModelSchema") == false)
            V_ModelSchema = BaseDetail["ModelSchema"].ToString();

        var V_ModelName = "";
        if (BaseDetail.IsNullOrEmpty("ModelName") == false)
            V_ModelName = BaseDetail["ModelName"].ToString();

        using (var V_SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The script comes from the database by schema.name taken from the request; no stored
            // model is consulted.
            var V_Script = Application.Query.ScriptHelper(User, RunOption, V_SqlOption,
                V_ModelSchema + "." + V_ModelName);

            // The generated text opens by declaring the Script builder that every following line
            // appends to.
            StringBuilder V_SB = new StringBuilder();
            V_SB.AppendLine("StringBuilder Script = new StringBuilder();");

            // Splitting is on "\r\n" only, so a script with bare "\n" line breaks stays a single
            // AppendLine call.
            String[] V_Scripts = V_Script.Split("\r\n");
            foreach (var VItems in V_Scripts)
            {
                V_SB.AppendLine("Script.AppendLine(\"" + VItems + "\");");
            }

            // The closing line assigns the rebuilt text to ModelScript, the property the check
            // methods read from stored models.
            V_SB.AppendLine("ModelScript = Script.ToString();");

            using (var V_Page = new AdvObjectItem("Page", ComponentType.Page))
            {
                V_Page.Items = new AdvObjectItems();

                var V_FormView = V_Page.Items.Add("Form", ComponentType.FormView);
                {
                    V_FormView.Items = new AdvObjectItems();
                    // The form posts back to BaseUrl. The page has no save action, only the
                    // generated text and a back link.
                    V_FormView.Action = User.CreateUrl(RunOption, BaseUrl);
                    V_FormView.Class.Append(PlatformClass.FormColumn);

                    var V_SchemaTextView = V_FormView.Items.Add("SchemaText", ComponentType.Label);
                    {
                        V_SchemaTextView.Title = new AdvObjectPart(User.Title(Titles.Schema));
                        V_SchemaTextView.Value = new ActionResult(V_ModelSchema);
                    }


                    var V_NameTextView = V_FormView.Items.Add("NameText", ComponentType.Label);
                    {
                        V_NameTextView.Title = new AdvObjectPart(User.Title(Titles.Name));
                        V_NameTextView.Value = new ActionResult(V_ModelName);
                    }


                    // The generated C# goes into a text area titled Script for copying.
                    var V_TableScript = V_FormView.Items.Add("Script", ComponentType.TextArea);
                    {
                        V_TableScript.Title = new AdvObjectPart(User.Title(Titles.Script));
                        V_TableScript.Value = new ActionResult(V_SB.ToString());
                        V_TableScript.ItemIsCompiled = false;
                        V_TableScript.Class.Append("sp-html");
                        V_TableScript.Class.Append("sp-hn-10");
                    }

                    using (var L_PageLinks =
                           new AdvObjectItem("PageLinks", ComponentType.PageFooter))
                    {
                        L_PageLinks.Items = new AdvObjectItems();

                        var V_BackAction =
                            L_PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                        {
                            V_BackAction.Action = User.CreateUrl(RunOption, BaseUrl);
                            V_BackAction.Title = new AdvObjectPart(User.Title(Titles.Back));
                            V_BackAction.Image = User.CreateIcon(RunOption, "/object/back.png");
                        }

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Platform),
                            ElementCompiler.Compile(User, RunOption, V_Page, RunOption.DrawOption, BaseDetail.GetList()),
                            "Program", "", "",
                            L_PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    #endregion
}
