/*
 * Registers a data-transfer object type with two structures, Import and Export, and produces the
 * pages and downloads for each. Draw reads the structure from the object definition it places on
 * RunOption.Object. Import goes through ShowImport, which asks UltraObjectHandler.LoadAndAction
 * for an action and sends it to a sample-sheet builder, a file preview, a revision view or
 * SaveData. Any other structure goes to ShowExport, which runs the object's query and returns a
 * spreadsheet. File names are resolved against the user's directory by StartsWithDirectory and
 * screened by IsInsideDirectory before any read. ConvertData maps file columns onto object items
 * by position, and both the revision view and SaveData use it.
 */
using System;
using TaldeVio.Core;

namespace SmartPlatform.Object
{
    /// <summary>
    /// وظایف مربوط به انتقال داده در این کلاس کد نویسی شده است .
    /// </summary>
    public class UltraObjectTransfer : UltraObject
    {
        /// <summary>
        /// سازنده کلاس وظایف انتقال داده 
        /// </summary>
        public UltraObjectTransfer()
        {
            // The constructor registers this type with Application.Objects under
            // UltraObjectType.Transfer and passes Draw as the page callback. The string and
            // numeric arguments go through exactly as written, so changing them changes the
            // registration record itself.
            UltraObjectItem objectItem = Application.Objects.Add(UltraObjectType.Transfer, new BaseOnPage(Draw), "96CF8010-A060-409A-AFEC-4484F256512A", 6);
            // These two registered names are the structure values Draw compares against. Draw
            // lowercases the stored structure first, so "Import" here matches the "import" literal
            // there.
            objectItem.Add("Import", "");
            objectItem.Add("Export", "");
        }
        /// <summary>
        /// ترسیم تابع انتقال داده
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseDetail">جزئیات فراخوانی</param>
        /// <returns><see cref="ActionResult"/></returns>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The AdvObject built from the call parameters is assigned to RunOption.Object, which
            // is how every handler below reads the same definition. The using block disposes it
            // only after the chosen handler has returned its result.
            using (RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                // The comparison ignores case through ToLowerInvariant. Only the exact structure
                // "import" in any casing goes to ShowImport; Export, any other value and an empty
                // value all go to ShowExport.
                if (RunOption.Object.ObjectStructure.ToLowerInvariant() == "import")
                {
                    // ShowImport receives the same three arguments and builds its own AdvObject
                    // from BaseDetail, so it reads the parameters again rather than depending on
                    // the object Draw just assigned.
                    return ShowImport(User, RunOption, BaseDetail);
                }
                else
                {
                    return ShowExport(User, RunOption, BaseDetail);
                }
            }
        }
        /// <summary>
        /// تابع درونی نمایش واردات اطلاعات بر اساس پارامتر ها و شی اصلی
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseDetail">جزئیات فراخوانی</param>
        /// <returns><see cref="ActionResult"/></returns>

        private ActionResult ShowImport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // A new AdvObject is built from the same parameter list and replaces RunOption.Object
            // for the rest of the import flow. It is disposed when this method returns, before
            // Draw's outer using block ends.
            using (RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                /*
                 * Import actions handled by this object
                 */
                BaseActions.Add("sample", true);
                // Each import action name is registered on BaseActions with a boolean flag whose
                // meaning belongs to BaseActions and LoadAndAction. "filter" is registered but has
                // no case in the switch below, so a request for it falls through to the default
                // page.
                BaseActions.Add("open", true);
                BaseActions.Add("revise", true);
                BaseActions.Add("validate", true);
                BaseActions.Add("save", false);
                BaseActions.Add("filter", false);


                /// <see cref="UltraObjectHandler.LoadAndAction"/> این تابع برای لود کردن و پیش شرط گزینه های اصلی از طریق رول سیستم استفاده می شود  
                ActionResult _Result = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out string _UltraAction);
                // LoadAndAction either returns a finished result, which ends the request here
                // unchanged, or returns null and sets _UltraAction to the action to run. The
                // switch below is reached only in the null case.
                if (_Result != null) return _Result;
                /*
                 * Dispatch on the requested import action
                 */
                switch (_UltraAction)
                {
                    /// <summary>
                    /// نمونه فایل وارداتی
                    /// </summary>
                    case "sample":
                        // The sample action returns a spreadsheet whose only row holds the
                        // object's item titles, serving as a template for the file to upload.
                        return ShowSample(User, RunOption, BaseDetail);

                    /// <summary>
                    /// نمایش فایل در لیست
                    /// </summary>
                    case "open":
                        // The open action previews the named file as a grid of its raw columns
                        // with the object's titles, and saves nothing.
                        return ShowOpen(User, RunOption, BaseDetail);

                    /// <summary>
                    /// نمایش نتایچ صحت سنجی
                    /// </summary>
                    case "revise":
                        // The revise action reads the file again and shows the rows after
                        // ConvertData. It adds a tab that compares object items with file columns.
                        return ShowRevise(User, RunOption, BaseDetail);

                    /// <summary>
                    /// صحت سنجی داده های موجود در فایل
                    /// </summary>
                    case "validate":
                        // The validate action returns a plain success result and reads no file.
                        return ShowValidate(User, RunOption, BaseDetail);

                    /// <summary>
                    /// ثبت داده های موجود در فایل در پایگاه داده
                    /// </summary>
                    case "save":
                        // SaveData is the only branch that writes rows through the query layer or
                        // the OnSave event.
                        return SaveData(User, RunOption, BaseDetail);
                    /// <summary>
                    ///  نمایش صفحه پیشفرض
                    /// </summary> 
                    default:
                        // The default page starts with the standard page header, appends the
                        // compiled form to it, and hands the result to UltraPage.Show together
                        // with this object. Both using blocks release their objects after Show has
                        // returned.
                        using (ActionResult _ReturnResult = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
                        {
                            using (AdvObjectItem AdvObject = new AdvObjectItem("ObjectTransfer", OrganismType.ObjectTransfer))
                            {
                                // The form action is the object's own URL made absolute by
                                // User.CreateUrl, so submitting it requests this same transfer
                                // object again.
                                AdvObject.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption));
                                // The optional CSS class and container class from the run options
                                // are copied only when they are present. Otherwise the form keeps
                                // the defaults of its AdvObjectItem.
                                if (RunOption.CheckAttribute(ObjectAttribute.Class))
                                {
                                    AdvObject.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
                                }
                                if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                                {
                                    AdvObject.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));
                                }
                                /// <summary>
                                /// Generate ItemObject
                                /// </summary>
                                if (RunOption.Object.Parameters != null && RunOption.Object.Parameters.Count > 0)
                                {
                                    // Each object parameter becomes a hidden field so its value
                                    // travels with the form submission. A new Items collection is
                                    // created only when there is at least one parameter; with
                                    // none, the form has no item list.
                                    AdvObject.Items = new AdvObjectItems();
                                    foreach (AdvObjectParameter itemParameter in RunOption.Object.Parameters)
                                    {
                                        AdvObjectItem AdvObjectItem = new AdvObjectItem(itemParameter.ParameterName, ComponentType.Hidden);
                                        // Value priority is as follows. A non-empty ParameterValue
                                        // is compiled by UltraCompiler against the call
                                        // parameters. Otherwise the same-named value in BaseDetail
                                        // is used. With neither, the field has no value. For
                                        // example, a parameter "Group" with an empty
                                        // ParameterValue and BaseDetail["Group"] = 7 becomes a
                                        // hidden Group field holding "7".
                                        if (!string.IsNullOrEmpty(itemParameter.ParameterValue))
                                        {
                                            AdvObjectItem.Value = UltraCompiler.Compile(User, RunOption, itemParameter.ParameterValue, null, BaseDetail.GetList());
                                        }
                                        else if (BaseDetail[itemParameter.ParameterName] != null)
                                        {
                                            AdvObjectItem.Value = new ActionResult(BaseDetail[itemParameter.ParameterName].ToString());
                                        }
                                        // The title is the raw parameter name. The field is
                                        // hidden, so the title only labels it in the compiled
                                        // structure.
                                        AdvObjectItem.Title = new AdvObjectPart(itemParameter.ParameterName);
                                        AdvObject.Items.Add(AdvObjectItem);
                                    }

                                }

                                // The form is drawn with RunOption.DrawOption, the page's normal
                                // draw mode. The spreadsheet builders instead use a fresh HtmlText
                                // DrawOption.
                                _ReturnResult.Append(ElementCompiler.Compile(User, RunOption, AdvObject, RunOption.DrawOption, BaseDetail.GetList()));
                                return UltraPage.Show(User, RunOption, this, _ReturnResult, BaseDetail);


                            }
                        }
                }
            }

        }
        /// <summary>
        /// تابع درونی نمایش نمونه فایل بر اساس پارامتر ها و شی اصلی
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseDetail">جزئیات فراخوانی</param>
        /// <returns><see cref="ActionResult"/></returns>

        private ActionResult ShowSample(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            /// <summary>
            /// Generate Table
            /// </summary>
            using (AdvObjectItem Table = new AdvObjectItem("Table", ComponentType.Table, HtmlTableType.DataBase))
            {
                // The table takes the object's items as its columns and gets fresh data holding
                // one row that maps each FieldName to that item's Title. For example, items Name
                // and Price titled "Name" and "Price" yield a single row containing those two
                // titles.
                Table.Items = RunOption.Object.Items;
                Table.Data = new AdvData();
                AdvDataRow _DataRow = new AdvDataRow();
                // When Items is null or empty, the row stays empty but is still added, so the
                // download has no header values.
                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                {
                    foreach (AdvObjectItem itemDetail in RunOption.Object.Items)
                    {
                        _DataRow.Add(itemDetail.FieldName, itemDetail.Title);
                    }

                }
                // Exactly one row is added, so the sample never contains data rows, only the
                // header line built above.
                Table.Data.Table.Add(_DataRow);
                // An HtmlText draw option makes ElementCompiler produce markup as text. That text
                // is added to AdvExcel under the object's name, and Create returns the download
                // with the fixed name "Import.xls".
                using (DrawOption drawOption = new DrawOption(DrawType.HtmlText))
                {
                    using (AdvExcel _AdvExcel = new AdvExcel())
                    {
                        _AdvExcel.Add(RunOption.Object.ObjectName, ElementCompiler.Compile(User, RunOption, Table, drawOption, BaseDetail.GetList()).ToString());
                        return _AdvExcel.Create(User, RunOption, "Import.xls");
                    }
                }
            }
        }
        /// <summary>
        /// تابع درونی نمایش لیست فایل وارداتی بر اساس پارامتر ها و شی اصلی
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseDetail">جزئیات فراخوانی</param>
        /// <returns><see cref="ActionResult"/></returns>
        private ActionResult ShowOpen(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            /// <summary>
            /// ورژن نسخه قبلی برنامه به علت پایداری بهینه سازی نشده است
            /// </summary>

            JsonItem _FileName = RunOption.SelectDetail("FileName", null, BaseDetail.GetList());
            // FileName is looked up through SelectDetail using the call parameters. When it is
            // absent, a warning prolog with the not-enough-parameters message is returned and no
            // file access happens.
            if (_FileName == null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ErrorEnoughParam, User.Title(Titles.Revise), User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam));
            }
            ActionResult _BaseResult = new ActionResult(ResultType.Success);


            string _FullPath = "/" + _FileName;
            // StartsWithDirectory receives the raw name, not _FullPath, because _FullPath already
            // carries the leading slash and would never start with the directory.
            if (!StartsWithDirectory(_FileName.ToString(), User.Directory(RunOption)))
                _FullPath = (User.Directory(RunOption) + _FullPath).Replace("/", "\\");

            /// <summary>
            /// 1 :  Start Check Exist File
            /// </summary>
            if (!IsInsideDirectory(_FullPath) || !User.Program(RunOption).Files.Exists(User, RunOption, _FullPath))
            {
                // The same warning with a back button appears for two cases: a path containing a
                // ".." segment, and a file the program's file store does not report as existing.
                // IsInsideDirectory runs first, and because || short-circuits, the existence check
                // never sees a path containing "..".
                using (AdvObjectItem Table = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Table.Items = new AdvObjectItems();
                    AdvObjectItem _ItemButton = Table.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    // The back button points to a fixed admin business URL, built through
                    // CreateUrl like every other link here.
                    _ItemButton.Action = User.CreateUrl(RunOption, "/admin/business/");
                    _ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _ItemButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // The empty strings passed here leave ShowWarning's link and image arguments
                    // blank, and the toolbar is passed as the page links.
                    return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Revise, Messages.ErrorFindFile, new Enum[] { Suggestions.SetCurrentData }, "", "", Table, BaseDetail);
                }

            }
            /// <summary>
            /// 2 :  End Check Exist File
            /// 3 :  Start Open File and Parse 
            /// </summary>
            else
            {
                _BaseResult = new ActionResult(ResultType.Success);
                // The container is created with the object's MaxDataCount, but both branches below
                // replace it with the parser's own result.
                AdvData _DataBase = new AdvData(RunOption.Object.MaxDataCount);
                /// <summary>
                /// Start Try
                /// </summary>
                try
                {
                    // The extension is compared without regard to case. ".csv" goes to AdvCsv;
                    // every other extension, including none, is opened as an Excel workbook.
                    if (string.Equals(Code.GetExtension(_FullPath), ".csv", StringComparison.OrdinalIgnoreCase))
                    {
                        AdvCsv _AdvCsv = new AdvCsv();
                        _DataBase = _AdvCsv.ParseFile(User, RunOption, _FullPath);
                    }
                    else
                    {
                        /// <summary>
                        /// :3.1 Start Read File
                        /// </summary>
                        using (AdvExcel _Excel = new AdvExcel())
                        {
                            // The preview sets MaxDataCount to 20 on the Excel reader before
                            // opening, to limit how much is loaded. The CSV branch sets no limit.
                            _Excel.MaxDataCount = 20;
                            _DataBase = _Excel.Open(User, RunOption, _FullPath);
                        }
                    }

                }
                /// <summary>
                /// :3.1 End Read File
                /// </summary>
                /// <summary>
                /// End Try default Start Catch 
                /// </summary>
                catch (Exception ex)
                {
                    // Any exception from parsing ends the preview with an error page. The page
                    // uses the file-not-found message and the exception text as its note, and no
                    // grid is built.
                    using (ActionMessage _ResultMessage = new ActionMessage(ResultType.ErrorInCode))
                    {
                        _ResultMessage.Title = Titles.Revise;
                        _ResultMessage.Message = Messages.ErrorFindFile;
                        _ResultMessage.Suggestions = new Enum[] { Suggestions.PleaseControlData };
                        _ResultMessage.Note = ex.Message;
                        return UltraPage.ShowError(User, RunOption, _ResultMessage);
                    }
                }
                /// <summary>
                /// End Catch
                /// </summary>
                /// <summary>
                /// Draw Page 
                /// </summary>
                using (AdvObjectItem PageGrid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    // The grid first gets a narrow, centred "Row" label whose value is the
                    // template "[inc(_Index)]", evaluated by ElementCompiler for each row. After
                    // that comes one label for each file column.
                    PageGrid.Items = new AdvObjectItems();
                    PageGrid.Data = _DataBase;

                    AdvObjectItem _AdvObjectItem = PageGrid.Items.Add("Row", ComponentType.Label);
                    _AdvObjectItem.Value = new ActionResult("[inc(_Index)]");
                    _AdvObjectItem.ItemWidth = 35;
                    _AdvObjectItem.Class.Append(PlatformClass.sp_center);

                    /// <summary>
                    /// Start Generate Table :Colum
                    /// </summary>
                    int _Count = 0;
                    // Columns are matched by position: the nth file column takes the nth object
                    // item's title, and keeps its own name when Items is null. For example, file
                    // columns "c1" and "c2" with items titled "Code" and "Price" show the headers
                    // Code and Price.
                    foreach (string _ItemName in _DataBase.Columns)
                    {
                        AdvObjectItem AdvObjectItem = PageGrid.Items.Add(_ItemName, ComponentType.Label);
                        // Each cell value is the template "[clean(column)]" built from the column
                        // name, so the column name must match what the grid data exposes for that
                        // column.
                        AdvObjectItem.Value = new ActionResult($"[clean({_ItemName})]");
                        string _Title = _ItemName;
                        if (RunOption.Object.Items != null && RunOption.Object.Items[_Count] != null)
                        {
                            _Title = RunOption.Object.Items[_Count].Title.ToString();
                        }
                        AdvObjectItem.Title = new AdvObjectPart(_Title);
                        // _Count moves forward once for each file column, which keeps the item
                        // index in step with the column index. The grid is then compiled and
                        // returned without UltraPage.Show, so only grid markup comes back.
                        _Count += 1;
                    }
                    /// <summary>
                    ///End Generate Table Column
                    /// </summary>
                    return ElementCompiler.Compile(User, RunOption, PageGrid, RunOption.DrawOption, BaseDetail.GetList());
                }

            }
        }
        /// <summary>
        /// تابع درونی نمایش نتایج صحت سنجی داده های موجود در فایل 
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseDetail">جزئیات فراخوانی</param>
        /// <returns><see cref="ActionResult"/></returns>
        private ActionResult ShowRevise(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            /// <summary>
            /// ورژن نسخه قبلی برنامه به علت پایداری بهینه سازی نشده است
            /// </summary>

            JsonItem _FileName = RunOption.SelectDetail("FileName", null, BaseDetail.GetList());
            // Missing FileName gives the same warning prolog as the preview, before any path is
            // built.
            if (_FileName == null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ErrorEnoughParam, User.Title(Titles.Revise), User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam));
            }
            // _BaseResult collects the notes shown on the Result tab. Only the CSV branch adds a
            // line, holding the resolved path and the parsed row count.
            ActionResult _BaseResult = new ActionResult(ResultType.Success);
            /// <summary>
            /// Make File Path
            /// </summary>
            string _FullPath = $"/{_FileName}";
            // The path is resolved exactly as in ShowOpen: directory prefix and backslashes only
            // when the name is not already under the user directory.
            if (!StartsWithDirectory(_FileName.ToString(), User.Directory(RunOption)))
                _FullPath = (User.Directory(RunOption) + _FullPath).Replace("/", "\\");

            /// <summary>
            /// 1 :  Start Check Exist File
            /// </summary>
            if (!IsInsideDirectory(_FullPath) || !User.Program(RunOption).Files.Exists(User, RunOption, _FullPath))
            {
                // This rejection matches the preview's: a ".." segment or a missing file gives the
                // back-button warning.
                using (AdvObjectItem Table = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Table.Items = new AdvObjectItems();
                    AdvObjectItem _ItemButton = Table.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    _ItemButton.Action = User.CreateUrl(RunOption, "/admin/business/");
                    _ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _ItemButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Revise, Messages.ErrorFindFile, new Enum[] { Suggestions.SetCurrentData }, "", "", Table, BaseDetail);
                }
            }
            /// <summary>
            /// 1 :  End Check Exist File
            /// 2 :  Start Open File and Parse 
            /// </summary>
            else
            {
                // _TotalRow is included in the error log text written by the catch below.
                int _TotalRow = 0;
                // _FileFields collects the Fields tab: three HTML rows that place object items,
                // their item names and the file's column names side by side.
                ActionResult _FileFields = new ActionResult(ResultType.Success);
                // This container is replaced by whichever parser runs in the try block.
                AdvData _DataBase = new AdvData(RunOption.Object.MaxDataCount);
                /// <summary>
                /// Start Try
                /// </summary>
                try
                {
                    if (string.Equals(Code.GetExtension(_FullPath), ".csv", StringComparison.OrdinalIgnoreCase))
                    {
                        AdvCsv _AdvCsv = new AdvCsv();
                        _DataBase = _AdvCsv.ParseFile(User, RunOption, _FullPath);
                        // Only CSV input gets this summary line, so for Excel files the Result tab
                        // shows only what _BaseResult started with.
                        _BaseResult.Append($"<div style=\"width:100%;text-align:left\">Table/Page Name ->{_FullPath} Row Count ->{_DataBase.Count}</div>");
                    }
                    else
                    {
                        // Unlike the preview, the Excel reader here gets no MaxDataCount limit, so
                        // the full sheet goes on to ConvertData.
                        using (AdvExcel _AdvExcel = new AdvExcel())
                        {
                            _DataBase = _AdvExcel.Open(User, RunOption, _FullPath);
                        }
                    }
                    /// <summary>
                    /// Start Generate Fields
                    /// </summary>
                    _FileFields.Append("<table style=\"width:100%\"><tr><td>Count:</td>");
                    // The first row writes each item through its ToString, and the second writes
                    // each ItemName. Both loop over the same Items collection, so the cells line
                    // up by position.
                    foreach (AdvObjectItem _ItemDetail in RunOption.Object.Items)
                    {
                        _FileFields.Append($"<td>{_ItemDetail}</td>");
                    }
                    _FileFields.Append($"</tr><tr><td class=\"sp-center\">Object:</td>");
                    foreach (AdvObjectItem _ItemDetail in RunOption.Object.Items)
                    {
                        _FileFields.Append($"<td>{_ItemDetail.ItemName}</td>");
                    }
                    _FileFields.Append($"</tr><tr><td>DataBase:</td>");
                    // File columns are written only when Columns is not null. The table is still
                    // closed on the next step, so the Fields tab stays well formed.
                    if (_DataBase.Columns != null)
                    {
                        for (int j = 0; j < _DataBase.Columns.Count; j++)
                        {
                            _FileFields.Append($"<td>{_DataBase.Columns[j]}</td>");
                        }
                    }
                    // The Fields table is closed whether or not any database columns were written,
                    // because the column-count check that may return early comes after it.
                    _FileFields.Append("</tr></table>");
                    /// <summary>
                    /// End Generate Fields
                    /// </summary>
                    if (_DataBase.Columns == null || _DataBase.Columns.Count < RunOption.Object.Items.Count)
                    {
                        // A file with fewer columns than object items is rejected before
                        // conversion, because ConvertData reads cells by item index. Extra file
                        // columns are allowed and ignored. For example, 3 columns against 5 items
                        // returns ErrorEnoughColumn with the note "Column:3 Object Detail:5".
                        using (AdvObjectItem Table = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            Table.Items = new AdvObjectItems();
                            AdvObjectItem _ItemButton = Table.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            _ItemButton.Action = User.CreateUrl(RunOption, "/admin/business/");
                            _ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                            _ItemButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // A null Columns collection is tested first, so the count comparison
                            // after it never runs on a null collection.
                            if (_DataBase.Columns == null)
                                return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Revise, Messages.ErrorEmptyColumn, new Enum[] { Suggestions.SetObjectItem }, "", "", Table, BaseDetail);
                            if (_DataBase.Columns.Count < RunOption.Object.Items.Count)
                                return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Revise, Messages.ErrorEnoughColumn, new Enum[] { Suggestions.SetObjectItem }, $"Column:{_DataBase.Columns.Count} Object Detail:{RunOption.Object.Items.Count}", "", Table, BaseDetail);
                        }
                    }
                    /// <summary>
                    /// Start Generate Data
                    /// </summary>
                    using (AdvData _ConvertData = ConvertData(User, RunOption, _DataBase))
                    {
                        // ConvertData returns converted rows keyed by item FieldName. Its using
                        // block keeps them alive until the tab list has been compiled.
                        ActionResult _GridView = new ActionResult(ResultType.Success);
                        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                        {
                            AdvObjectItems _Items = Grid.Items = new AdvObjectItems();

                            // This grid labels its row counter with the localized Row title, which
                            // the preview grid leaves untitled.
                            AdvObjectItem _AdvObjectItem = Grid.Items.Add("Row", ComponentType.Label);
                            _AdvObjectItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                            _AdvObjectItem.Value = new ActionResult("[inc(_Index)]");
                            _AdvObjectItem.ItemWidth = 35;
                            _AdvObjectItem.Class.Append(PlatformClass.sp_center);

                            foreach (AdvObjectItem _ItemDetail in RunOption.Object.Items)
                            {
                                // Hidden items get no grid column, although ConvertData still
                                // includes their values in each row.
                                if (!_ItemDetail.ItemIsHidden)
                                {
                                    Grid.Items.Add(_ItemDetail.FieldName, ComponentType.Label).Title = new AdvObjectPart(_ItemDetail.Title.ToString(User, RunOption, RunOption.DrawOption, null, null));
                                }
                            }
                            // The grid pages its rows 20 at a time through the PagingCount
                            // attribute.
                            Grid.AddAttribute(ItemAttribute.PagingCount, 20);
                            Grid.Data = _ConvertData;
                            _GridView.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                        // The tab list holds three tabs: Data holds the compiled grid, Fields the
                        // column comparison, and Result the notes from _BaseResult. All three are
                        // compiled together and returned.
                        using (AdvObjectItem TabList = new AdvObjectItem("TabList", ComponentType.TabList))
                        {
                            TabList.Items = new AdvObjectItems();
                            AdvObjectItem _TabData = TabList.Items.Add("Data", ComponentType.Tab);
                            _TabData.Title = new AdvObjectPart(User.Title(Titles.Data));
                            _TabData.Value = _GridView;
                            AdvObjectItem _TabColumns = TabList.Items.Add("Fields", ComponentType.Tab);
                            _TabColumns.Title = new AdvObjectPart(User.Title(Titles.Fields));
                            _TabColumns.Value = _FileFields;
                            AdvObjectItem _TabResult = TabList.Items.Add("Result", ComponentType.Tab);
                            _TabResult.Title = new AdvObjectPart(User.Title(Titles.Result));
                            _TabResult.Value = _BaseResult;
                            return ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                }
                /// <summary>
                /// Start Catch
                /// </summary>
                catch (Exception ex)
                {
                    // On any failure the back button points to the application admin URL rather
                    // than the business URL used by the other warnings.
                    using (AdvObjectItem Table = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {

                        Table.Items = new AdvObjectItems();
                        AdvObjectItem _ItemButton = Table.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        _ItemButton.Action = User.CreateUrl(RunOption, "/admin/Application/");
                        _ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                        _ItemButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // The log text combines the resolved path, the row count and the exception
                        // message.
                        ActionResult _Result = new ActionResult($"Path{_FullPath} Row :{_TotalRow} Error:{ex.Message}");
                        // Savelog returns the id of the stored entry, and the error message
                        // carries that id so the shown error can be matched to the log.
                        long _SaveLog = Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorInUpdate, RunOption.Object.ObjectName, User.Title(Titles.Revise), _Result.ToString());
                        using (ActionMessage _ResultMessage = new ActionMessage(ResultType.ErrorInCode))
                        {
                            _ResultMessage.LogId = _SaveLog;
                            _ResultMessage.Title = Titles.Revise;
                            _ResultMessage.Message = Messages.ErrorUnKnown;
                            // The suggestion list contains the CallWithSupport value twice, and
                            // the toolbar is attached as the page link.
                            _ResultMessage.Suggestions = new Enum[] { Suggestions.CallWithSupport, Suggestions.CallWithSupport };
                            _ResultMessage.Note = ex.Message;
                            _ResultMessage.Page_Link = Table;
                            return UltraPage.ShowError(User, RunOption, _ResultMessage);
                        }
                    }
                }
                /// <summary>
                /// End Catch
                /// </summary>
            }
            /// <summary>
            /// 3 :  End Open File and Parse
            /// </summary>
            /// <summary>
            /// End Ultra Object Result
            /// </summary>
        }
        /// <summary>
        /// تابع درونی صحت سنجی داده های موجود در فایل 
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseDetail">جزئیات فراخوانی</param>
        /// <returns><see cref="ActionResult"/></returns>
        private ActionResult ShowValidate(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The method returns a success result without reading the file or looking at any
            // parameter.
            return new ActionResult(ResultType.Success);
        }

        /// <summary>
        /// تابع درونی ذخیره داده های موجود در فایل در پایگاه داده
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseDetail">جزئیات فراخوانی</param>
        /// <returns><see cref="ActionResult"/></returns>

        private ActionResult SaveData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            /// <summary>
            /// Start Get Paraemtr And Path 
            /// </summary>
            JsonItem _FileName = RunOption.SelectDetail("FileName", null, BaseDetail.GetList());
            // Missing FileName returns a warning prolog titled with the literal text "Save"
            // instead of a localized title.
            if (_FileName == null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.ErrorEnoughParam, "Save", User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam));
            }
            // The path is resolved as in the preview: directory prefix and backslash conversion
            // only when the name is not already under the user directory.
            string _FullPath = "/" + _FileName;
            if (!StartsWithDirectory(_FileName.ToString(), User.Directory(RunOption)))
                _FullPath = (User.Directory(RunOption) + _FullPath).Replace("/", "\\");

            /// <summary>
            /// 1 :  Start Check Exist File
            /// </summary>
            if (!IsInsideDirectory(_FullPath) || !User.Program(RunOption).Files.Exists(User, RunOption, _FullPath))
            {
                // A rejected path returns a warning that, unlike the other handlers, also passes
                // the back URL and "Back.png" directly to ShowWarning.
                using (AdvObjectItem Table = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {

                    Table.Items = new AdvObjectItems();
                    AdvObjectItem _ItemButton = Table.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    _ItemButton.Action = User.CreateUrl(RunOption, "/admin/business/");
                    _ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                    _ItemButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.Transfer, Messages.ErrorFindFile, new Enum[] { Suggestions.SetCurrentData }, "", "", Table, BaseDetail);
                }
            }
            /// <summary>
            /// 1 :  End  Check Exist File
            /// 2 :  Start Open File and Convert Data 
            /// </summary>
            else
            {
                /// <summary>
                ///  SpT :  Start Variable Declaration And Object Result
                /// </summary>
                string _SqlQuery = RunOption.Object.ObjectQuery;
                // _ActionOutPut records the last stage reached (getting data, loading, saving,
                // finished). Every error summary prints it, which shows how far a failed run got.
                string _ActionOutPut = User.Title(Titles.GetData);
                // _TotalRow counts rows that reached a save attempt or failed validation.
                // _ErrorRow counts rows that failed validation or whose save reported failure.
                // Rows skipped as already existing are counted in neither.
                int _TotalRow = 0, _ErrorRow = 0;
                /// <summary>
                /// 4 :  Start Try
                /// </summary>
                try
                {
                    // The container made here is replaced by the parser's result in the inner try.
                    AdvData _BaseData = new AdvData(RunOption.Object.MaxDataCount);
                    // The stage is set again here because the inner try can fail at once, and its
                    // summary must show the data-loading stage.
                    _ActionOutPut = User.Title(Titles.GetData);
                    /// <summary>
                    /// 5 :  Start Check type file And open Reader
                    /// </summary>
                    try
                    {
                        if (string.Equals(Code.GetExtension(_FullPath), ".csv", StringComparison.OrdinalIgnoreCase))
                        {
                            // The CSV reader is disposed here by a using block, which the preview
                            // and revise paths do not use.
                            using (AdvCsv _CsvFiles = new AdvCsv())
                            {
                                _BaseData = _CsvFiles.ParseFile(User, RunOption, _FullPath);
                            }
                        }
                        else
                        {
                            /// <summary>
                            /// 5.1 Start try :
                            /// </summary>
                            using (AdvExcel _eDatabase = new AdvExcel())
                            {
                                // As in revise, the Excel reader has no row limit set, so every
                                // row in the sheet is read.
                                _BaseData = _eDatabase.Open(User, RunOption, _FullPath);
                            }
                            /// <summary>
                            /// 5.1 End try default Start Catch :
                            /// </summary>
                        }
                        /// <summary>
                        /// 5.1 End Catch :
                        /// </summary>
                        /// <summary>
                        /// 6 :  Start Generate  Object : Spt :01-11-2023/Spend Time : 5 
                        /// </summary>
                        _ActionOutPut = User.Title(Titles.LoadStatus);

                        // This is the same column-count guard as revise: a file with fewer columns
                        // than object items returns a warning with both counts before any row is
                        // converted or saved.
                        if (_BaseData.Columns.Count < RunOption.Object.Items.Count)
                        {
                            using (AdvObjectItem Table = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                            {
                                Table.Items = new AdvObjectItems();
                                AdvObjectItem _ItemButton = Table.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                                _ItemButton.Action = User.CreateUrl(RunOption, "/admin/business/");
                                _ItemButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                                _ItemButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                                return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.Transfer, Messages.ErrorEnoughColumn, new Enum[] { Suggestions.SetObjectItem }, $"Column:{_BaseData.Columns.Count} Object Detail:{RunOption.Object.Items.Count}", "", Table, BaseDetail);
                            }

                        }
                        /// <summary>
                        /// :7 Start ConvertData : Spt :01-05-2020/Spend Time : 10
                        /// </summary>
                        using (AdvData Database = ConvertData(User, RunOption, _BaseData))
                        {
                            // ConvertData reports failure through SqlResult instead of throwing.
                            // Any non-success status stops the save before a single row is written
                            // and shows its note.
                            if (Database.SqlResult.ResultType != ResultType.Success)
                            {
                                return UltraPage.ShowError(User, RunOption, Messages.Error, Database.SqlResult.Note, Suggestions.PleaseControlData);
                            }
                            // Each converted row gets a new Validate collector that builds the
                            // field values for that row's insert.
                            foreach (AdvDataRow _AdvDataRow in Database)
                            {
                                using (Validate _BaseValidate = new Validate())
                                {
                                    /// <summary>
                                    /// SPt Start Config Match field
                                    /// </summary>
                                    string _MatchField = RunOption.Object.Items[0].ItemName;
                                    // The duplicate check pairs the first object item's ItemName
                                    // with the row's first cell, matching ConvertData's positional
                                    // mapping. A null first cell leaves the match value empty.
                                    string _MatchValue = "";
                                    /// <summary>
                                    /// :SPt End Config Match field
                                    /// </summary>
                                    if (_AdvDataRow[0] != null)
                                    {
                                        _MatchValue = _AdvDataRow[0].ToString();
                                    }
                                    /// <summary>
                                    /// 8 : Start : Generate Validate field
                                    /// </summary>
                                    User.ActionCount = 0;
                                    // Date and time cells are rewritten in place before
                                    // validation. Text is parsed using the user's calendar type.
                                    // On success it is rewritten through AdvDate.ToString for the
                                    // user's zone, with the last argument true only for Time
                                    // fields. A failed parse stores the literal string "null".
                                    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                                    {
                                        foreach (AdvObjectItem _ItemDetail in RunOption.Object.Items)
                                        {
                                            if (Code.IsDateTime(_ItemDetail.FieldType) && _AdvDataRow[_ItemDetail.FieldName] != null)
                                            {
                                                var _Pdate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), _AdvDataRow[_ItemDetail.FieldName].ToString(), out ActionMessage _ReturnMessage);
                                                if (_ReturnMessage.ResultType == ResultType.Success)
                                                {
                                                    _AdvDataRow[_ItemDetail.FieldName] = AdvDate.ToString(User.Zone, CalendarType.Now, _Pdate, _ItemDetail.FieldType == FieldType.Time);
                                                }
                                                else
                                                {
                                                    _AdvDataRow[_ItemDetail.FieldName] = "null";
                                                }
                                            }
                                        }
                                        // Validation values come from the flattened item list. An
                                        // item with a Value expression has it compiled against the
                                        // current row. Otherwise, if the row has that field,
                                        // ElementCompiler.Validate checks the row's own value.
                                        // Items with neither add nothing.
                                        foreach (AdvObjectItem _ItemObject in ObjectItemHandler.ToFlat(RunOption.Object.Items))
                                        {
                                            if (_ItemObject.Value != null && !_ItemObject.Value.IsNullOrEmpty())
                                            {
                                                _BaseValidate.Add(new ValidateItem(_ItemObject.FieldName, UltraCompiler.Compile(User, RunOption, _ItemObject.Value.ToString(), _AdvDataRow, BaseDetail.GetList()).ToString(), _ItemObject.FieldType));
                                            }
                                            else
                                            {
                                                if (_AdvDataRow[_ItemObject.FieldName] != null)
                                                {
                                                    _BaseValidate.Add(ElementCompiler.Validate(User, RunOption, _ItemObject, RunOption.DrawOption, _AdvDataRow, _AdvDataRow.ToDetailList()));
                                                }
                                            }
                                        }
                                    }
                                    /// <summary>
                                    /// 8 : Start :  Generate parameters Data
                                    /// </summary>
                                    if (RunOption.Object.Parameters != null && RunOption.Object.Parameters.Count > 0)
                                    {
                                        // Parameters follow the same priority as the hidden form
                                        // fields: a non-empty ParameterValue, compiled here
                                        // against the current row, comes first, then the
                                        // same-named BaseDetail value. A parameter with neither is
                                        // left out.
                                        foreach (AdvObjectParameter itemParameter in RunOption.Object.Parameters)
                                        {
                                            if (!string.IsNullOrEmpty(itemParameter.ParameterValue))
                                            {
                                                _BaseValidate.Add(new ValidateItem(itemParameter.ParameterName, UltraCompiler.Compile(User, RunOption, itemParameter.ParameterValue, _AdvDataRow, BaseDetail.GetList()).ToString(), itemParameter.ParameterType));
                                            }
                                            else if (BaseDetail[itemParameter.ParameterName] != null)
                                            {
                                                _BaseValidate.Add(new ValidateItem(itemParameter.ParameterName, BaseDetail[itemParameter.ParameterName].ToString(), itemParameter.ParameterType));
                                            }
                                        }

                                    }
                                    /// <summary>
                                    /// 8 : End Validate Query
                                    /// </summary>
                                    if (_BaseValidate.IsValidate)
                                    {
                                        // Every row that passes validation gets Deleted = false as
                                        // a bit field before being written, so inserted rows
                                        // always carry that column.
                                        _BaseValidate.Add(new ValidateItem("Deleted", "false", FieldType.BitLogic));
                                        // One SqlOption for the program source serves both the
                                        // existence check and the insert for this row, and is
                                        // disposed after it.
                                        using (SqlOption _SqlExecuter = new SqlOption(SqlSource.Program))
                                        {
                                            // When an OnSave event is configured, it handles every
                                            // valid row and no existence check runs. A result of
                                            // "-1" counts as an error. Without OnSave, ProInsert
                                            // runs only when ExistRecord finds no record matching
                                            // the field and value.
                                            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnSave))
                                            {
                                                /// <summary>
                                                ///  Start Insert Query
                                                /// </summary>
                                                _ActionOutPut = User.Title(Titles.SaveStatus);
                                                if (ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnSave, null, _BaseValidate.ToDetail()).ToString() == "-1")
                                                {
                                                    _ErrorRow += 1;
                                                }
                                                /// <summary>
                                                ///  Start Insert Query
                                                /// </summary>
                                                _TotalRow += 1;

                                            }
                                            else if (!User.Query(RunOption).ExistRecord(User, RunOption, _SqlExecuter, _SqlQuery, _MatchField, _MatchValue))
                                            {
                                                /// <summary>
                                                ///  Start Insert Query
                                                /// </summary>
                                                _ActionOutPut = User.Title(Titles.SaveStatus);
                                                // A non-success insert counts as an error. For
                                                // example, 10 rows with 2 invalid, 3 already
                                                // existing and 1 failed insert give _TotalRow 7 and
                                                // _ErrorRow 3.
                                                if (User.Query(RunOption).ProInsert(User, RunOption, _SqlExecuter, _SqlQuery, _BaseValidate.ToDetail(), "").ResultType != ResultType.Success)
                                                {
                                                    _ErrorRow += 1;
                                                }
                                                /// <summary>
                                                ///  Start Insert Query
                                                /// </summary>
                                                _TotalRow += 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A row that fails validation is not written but counts
                                        // toward both totals.
                                        _ErrorRow += 1;
                                        _TotalRow += 1;
                                    }
                                }
                            }
                        }
                        // The stage becomes Finished only after every row has been processed
                        // without an exception.
                        _ActionOutPut = User.Title(Titles.Finished);
                        // A configured OnExit event replaces the summary notice entirely, and
                        // receives the original call parameters rather than any row data.
                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
                        {
                            return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList());
                        }
                        else
                        {
                            // The summary lists the last stage followed by the success and error
                            // counts. It is appended to a success notice.
                            ActionResult _Result = new ActionResult(ResultType.Success);
                            _Result.Append(_ActionOutPut);
                            _Result.Append(User.Title(Titles.SuccessRow) + ":" + _TotalRow.ToString());
                            _Result.Append(User.Title(Titles.ErrorRow) + ":" + _ErrorRow.ToString());
                            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(_Result);
                        }
                    }
                    /// <summary>
                    /// Start Catch
                    /// </summary>
                    catch (Exception ex)
                    {
                        // The inner catch reports the stage and counters as they stood when the
                        // exception was raised. It logs them under the object's name, then runs
                        // OnError if configured or shows an error notice.
                        ActionResult _Result = new ActionResult(ResultType.Success);
                        _Result.Append(_ActionOutPut);
                        _Result.Append(User.Title(Titles.SuccessRow) + ":" + _TotalRow.ToString());
                        _Result.Append(User.Title(Titles.ErrorRow) + ":" + _ErrorRow.ToString());
                        _Result.Append(User.Title(Titles.Error) + ":" + ex.Message);
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorInUpdate, RunOption.Object.ObjectName, "Save", _Result.ToString());
                        // An OnError event, when configured, replaces the error notice but runs
                        // only after the log entry has been saved.
                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError))
                        {
                            return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList());
                        }
                        else
                        {
                            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "").Append(_Result);
                        }
                    }
                }
                /// <summary>
                /// Start Catch
                /// </summary>
                catch (Exception ex)
                {
                    // The outer catch handles exceptions raised outside the inner try's handling,
                    // such as building the first AdvData or a failure inside the inner catch. Its
                    // output matches the inner catch except that the summary is appended as a
                    // string.
                    ActionResult _Result = new ActionResult(ResultType.Success);
                    _Result.Append(_ActionOutPut);
                    _Result.Append(User.Title(Titles.SuccessRow) + ":" + _TotalRow.ToString());
                    _Result.Append(User.Title(Titles.ErrorRow) + ":" + _ErrorRow.ToString());
                    _Result.Append(User.Title(Titles.Error) + ":" + ex.Message);
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorInUpdate, RunOption.Object.ObjectName, "Save", _Result.ToString());
                    if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError))
                    {
                        return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList());
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "").Append(_Result.ToString());
                    }
                }
                /// <summary>
                /// :4 End Try
                /// </summary>
            }
            /// <summary>
            /// :2 End Open File And Read 
            /// </summary>
        }

        /// <summary>
        /// تلاش برای اعتبار سنجی، بررسی و تصحیح داده های ورودی و سپس ذخیره آنها در پایگاه داده
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseData">داده مرحله قبل</param>
        /// <returns><see cref="AdvData"/></returns>
        public AdvData ConvertData(AdvUser User, RunOption RunOption, AdvData BaseData)
        {
            // The result container is sized from the object's MaxDataCount and returned in both
            // the success and the failure path.
            AdvData BaseResults = new AdvData(RunOption.Object.MaxDataCount);
            try
            {
                // The user's NumberFormat is read once and used to clear separators from every
                // numeric cell.
                NumberFormat _Format = User.NumberFormat(RunOption);
                // When an OnValidation event exists, each source row is passed to it as details
                // and kept only if the returned text contains "ok" in any case, such as "OK".
                // Other rows are dropped silently and never reach the save counters.
                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnValidation))
                {
                    while (BaseData.Read())
                    {
                        // The user's count is reset before each row's event run, so a count from
                        // one row does not carry into the next.
                        User.ResetCount(RunOption);
                        string _ReturnResult = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnValidation, null, BaseData.RowToDetail()).ToString();
                        if (_ReturnResult.Contains("ok", StringComparison.OrdinalIgnoreCase))
                        {
                            AdvDataRow _lDetail = new AdvDataRow();
                            // Item i takes source column i and is stored under that item's
                            // FieldName. Numeric fields pass through ClearSeparator, and null
                            // cells become empty strings. For example, items Code and Qty with the
                            // row ["A1", null] give Code = "A1" and Qty = "".
                            for (int i = 0; i < RunOption.Object.Items.Count; i++)
                            {
                                if (BaseData[i] != null)
                                {
                                    if (Code.IsNumber(RunOption.Object.Items[i].FieldType))
                                    {
                                        _lDetail.Add(RunOption.Object.Items[i].FieldName, _Format.ClearSeparator(BaseData[i].ToString()));
                                    }
                                    else
                                    {
                                        _lDetail.Add(RunOption.Object.Items[i].FieldName, BaseData[i]);
                                    }
                                }
                                else
                                {
                                    _lDetail.Add(RunOption.Object.Items[i].FieldName, string.Empty);
                                }
                            }
                            BaseResults.Table.Add(_lDetail);
                        }
                    }
                }
                else
                {
                    // Without an OnValidation event, every source row is converted with the same
                    // positional mapping and none is filtered out.
                    while (BaseData.Read())
                    {
                        AdvDataRow _lDetail = new AdvDataRow();
                        for (int i = 0; i < RunOption.Object.Items.Count; i++)
                        {
                            if (BaseData[i] != null)
                            {
                                if (Code.IsNumber(RunOption.Object.Items[i].FieldType))
                                {
                                    _lDetail.Add(RunOption.Object.Items[i].FieldName, _Format.ClearSeparator(BaseData[i].ToString()));
                                }
                                else
                                {
                                    _lDetail.Add(RunOption.Object.Items[i].FieldName, BaseData[i]);
                                }
                            }
                            else
                            {
                                _lDetail.Add(RunOption.Object.Items[i].FieldName, string.Empty);
                            }
                        }
                        BaseResults.Table.Add(_lDetail);
                    }
                }
                // Success is set only after every row has been read. Callers such as SaveData test
                // this status before using the rows.
                BaseResults.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception ex)
            {
                // Any exception is logged as a warning and recorded in SqlResult as ErrorInCode
                // with -1 and the message. Rows already converted stay in BaseResults.
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.ErrorInCode, Titles.GetData, Messages.ErrorConvertData, ex.Message);
                BaseResults.SqlResult = new SqlResult(ResultType.ErrorInCode, -1, ex.Message);
            }
            return BaseResults;
        }


        /// <summary>
        /// تابع درونی نمایش صادرات اطلاعات بر اساس پارامتر ها و شی اصلی
        /// </summary>
        /// <param name="User">شی اصلی کاربر</param>
        /// <param name="RunOption">گزینه اجرا</param>
        /// <param name="BaseDetail">جزئیات فراخوانی</param>
        /// <returns><see cref="ActionResult"/></returns>
        private ActionResult ShowExport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Export builds its own AdvObject from the call parameters and assigns it to
            // RunOption.Object, disposing it when the method returns.
            using (RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                /*
                 * Load the requested export action, then build the export data
                 */
                ActionResult _Result = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out string _UltraAction);
                // As on the import side, a non-null result from LoadAndAction ends the request
                // unchanged.
                if (_Result != null) return _Result;
                // The object's query is compiled by ShortCodes against the call parameters before
                // any filter is added.
                string _SqlQuery = ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, BaseDetail.GetList());
                AdvObjectItems _Items = new AdvObjectItems();
                /// <summary>
                /// Check Items and Paging
                /// </summary>
                if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                {
                    // Only items placed at the Paging location are kept to build the filter
                    // conditions. The two true flags are passed as GetByLocation defines them.
                    _Items = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Paging }, true, true);
                }
                /// <summary>
                /// مرتب سازی و فیلتر شرطی
                /// </summary>
                using (RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, _Items, RunOption.DrawOption, null, BaseDetail.GetList()))
                {
                    // The conditions object builds a filter from those items and the call
                    // parameters. A non-empty FilterQuery is merged into the query by
                    // ObjectControl.AddFilter, and the conditions are disposed afterwards.
                    if (!string.IsNullOrEmpty(RunOption.Object.Condition.FilterQuery))
                    {
                        _SqlQuery = ObjectControl.AddFilter(_SqlQuery, RunOption.Object.Condition.FilterQuery);
                    }
                }
                /// <summary>
                  /// Generate Xls 
                  /// </summary>
                _Result = new ActionResult(ResultType.Success);
                // Without an ObjectValue template, a database table is built from the items with
                // the filtered query as its action and drawn as HTML text. With a template, the
                // query is run and the template is compiled over the rows.
                if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                {
                    using (AdvObjectItem Table = new AdvObjectItem("Table", ComponentType.Table, HtmlTableType.DataBase))
                    {
                        Table.Items = RunOption.Object.Items;
                        Table.Action = new ActionResult(_SqlQuery);
                        using (DrawOption drawOption = new DrawOption(DrawType.HtmlText))
                        {
                            _Result.Append(ElementCompiler.Compile(User, RunOption, Table, drawOption, BaseDetail.GetList()));
                        }
                    }
                }
                else
                {
                    using (SqlOption _SqlExecuter = new SqlOption(SqlSource.Program))
                    {
                        // Paging asks for page 1 with Application.MaxRowCount rows, which bounds
                        // how many rows the template export can include.
                        using (SqlPaging _Paging = new SqlPaging(1, Application.MaxRowCount))
                        {
                            using (AdvData database = UltraData.Compile(User, RunOption, _SqlExecuter, _Paging, _SqlQuery, null, BaseDetail.GetList()))
                            {
                                // The Ultra template is built from ObjectValue text and the
                                // current object, with its numeric arguments passed as written,
                                // and is compiled over the queried data.
                                using (Ultra _UltraObject = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object, 1, 100000, 0, 0))
                                {
                                    using (ActionResult _BaseResult = _UltraObject.Compile(User, RunOption, database, null, BaseDetail.GetList()))
                                    {
                                        _Result.Append(_BaseResult);
                                    }
                                }
                            }
                        }
                    }
                }
                // The combined markup is added under the object's name, and the download is
                // created using that same name.
                using (AdvExcel _AdvExcel = new AdvExcel())
                {
                    _AdvExcel.Add(RunOption.Object.ObjectName, _Result.ToString());
                    return _AdvExcel.Create(User, RunOption, RunOption.Object.ObjectName);
                }
            }
        }

        private static bool StartsWithDirectory(string _Path, string _Directory)
        {
            if (_Path.IndexOf(_Directory) != 0) return false;
            // A directory ending in a separator, or a path exactly equal to the directory, needs
            // no further boundary test. This also keeps the indexing below from running past the
            // path's end.
            if (_Directory.EndsWith("/") || _Directory.EndsWith("\\") || _Path.Length == _Directory.Length) return true;
            // This reads the first character after the directory prefix. Only "/" or "\" counts as
            // a boundary, so a directory name that merely shares a prefix with a longer folder
            // name is rejected.
            char _Next = _Path[_Directory.Length];
            return _Next == '/' || _Next == '\\';
        }

        /// <summary>
        /// Checks that a file path has no parent-folder segment, so it stays inside the user directory.
        /// </summary>
        /// <param name="_Path">File path</param>
        /// <returns><see cref="bool"/></returns>
        private static bool IsInsideDirectory(string _Path)
        {
            foreach (string _Part in _Path.Split('/', '\\'))
            {
                if (_Part.Trim() == "..") return false;
            }
            return true;
        }

        /// <summary>
        /// تابع جایگزین برای پاک کردن و تخلیه داده های شی 
        /// </summary>
        /// <param name="disposing">رفتار</param>
        protected override void Dispose(bool disposing)
        {
            // The disposed flag is set at most once, but base.Dispose is called with true on every
            // call, whatever value of disposing was passed.
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
        public override ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Setting returns an ActionResult holding the user's localized Error title text,
            // whatever parameters are passed.
            return new ActionResult(User.Title(Titles.Error));
        }

    }
}
