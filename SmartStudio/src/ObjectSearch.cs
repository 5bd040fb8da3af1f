/*
 * Runs the admin search over program objects and renders the matches. SearchObjects builds a SQL
 * WHERE chain from request parameters, adding each condition with a trailing "and" so the fixed
 * "(Deleted=0)" tail closes it, and runs one paged query on ObjectsInfo. On rows it either jumps
 * to the edit page of a single match or hands the data to ShowGrid, which tags each row and picks
 * SearchWeb or SearchMobile by browser. On no rows it logs a failed query, retries with a trimmed
 * path or another program's id, or shows a not-found note. TotalObject and SqlNumber supply pieces
 * of the WHERE chain, and SearchDetail lists, for one object, which of its own columns and child
 * rows match an advanced text.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

static internal class ObjectSearch
{
    /// <summary>
    /// Returns a redirect, a grid, an error page or a note, and may call itself again with other
    /// parameters or another ProgramId when nothing is found. ProgramId 0 and the platform's id
    /// both search every object of that id with no type or base filter; any other id also requires
    /// ObjectType&gt;0 and ObjectBase=0.
    /// </summary>
    public static ActionResult SearchObjects(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 ProgramId)
    {
        // Result is used only as a text buffer for the WHERE clause. Example: ProgramId 5 and
        // ObjectName "ab" give "(ProgramId=5)and(ObjectType>0)and(ObjectBase=0)and(ObjectName like
        // N'%ab%')and", and the query then appends "(Deleted=0)".
        ActionResult Result = new ActionResult(ResultType.Complete);
        if (ProgramId == 0 || ProgramId == Platform.PlatformId) Result.Append("(ProgramId=" + ProgramId.ToString() + ")and");
        else Result.Append("(ProgramId=" + ProgramId.ToString() + ")and(ObjectType>0)and(ObjectBase=0)and");
        // Name, title and url filters are substring matches. Single quotes are doubled so the
        // value stays within one N'' literal, while % and _ typed by the user are left as they are
        // and still act as LIKE wildcards here.
        if (!BaseDetail.IsNullOrEmpty(nameof(ObjectInfo.ObjectName))) Result.Append("(ObjectName like N'%" + BaseDetail[nameof(ObjectInfo.ObjectName)].ToString().Replace("'", "''") + "%')and");
        if (!BaseDetail.IsNullOrEmpty(nameof(ObjectInfo.ObjectTitle))) Result.Append("(ObjectTitle like N'%" + BaseDetail[nameof(ObjectInfo.ObjectTitle)].ToString().Replace("'", "''") + "%')and");
        if (!BaseDetail.IsNullOrEmpty(nameof(ObjectInfo.ObjectUrl))) Result.Append("(ObjectUrl like N'%" + BaseDetail[nameof(ObjectInfo.ObjectUrl)].ToString().Replace("'", "''") + "%')and");
        // Category, parent and type go through SqlNumber, so only an integer is written. Text that
        // does not parse becomes 0, so "abc" filters on ObjectCategory = 0 rather than being
        // dropped.
        if (!BaseDetail.IsNullOrEmpty(nameof(ObjectInfo.ObjectCategory))) Result.Append("(ObjectCategory = " + SqlNumber(BaseDetail[nameof(ObjectInfo.ObjectCategory)].ToString()) + ")and");
        if (!BaseDetail.IsNullOrEmpty(nameof(ObjectInfo.ObjectParent))) Result.Append("(ObjectParent = " + SqlNumber(BaseDetail[nameof(ObjectInfo.ObjectParent)].ToString()) + ")and");
        if (!BaseDetail.IsNullOrEmpty(nameof(ObjectInfo.ObjectType))) Result.Append("(ObjectType = " + SqlNumber(BaseDetail[nameof(ObjectInfo.ObjectType)].ToString()) + ")and");
        // Adds the free-text clause built from Text or ObjectText, or an empty string when both
        // are empty.
        Result.Append(TotalObject(BaseDetail.GetList()));
        // AdvancedText is split on '+'. Every term must match, because terms are joined with
        // "and". Within one term, any enabled source may match, because sources are joined with
        // "or". Example: "foo+bar" with IsObject and IsObjectMenu set gives ((object columns like
        // foo)or(menu subquery foo))and((object columns like bar)or(menu subquery bar)).
        if (!BaseDetail.IsNullOrEmpty("AdvancedText"))
        {
            string AdvQuery = "";
            string[] QueryInput = BaseDetail["AdvancedText"].ToString().Split('+');
            for (int i = 0; i < QueryInput.Length; i++)
            {
                // '[' is bracketed first so the brackets added for '%' and '_' are not escaped
                // again. If '%' were done first, "[%]" would become "[[]%]". An empty term from
                // "a++b" becomes N'%%', which matches any non-null value.
                string SearchText = "N'%" + QueryInput[i].Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]").Replace("'", "''") + "%'";
                ActionResult Query = new ActionResult(ResultType.Complete);
                // The flag must read "true", ignoring case; any other value or a missing key
                // leaves the object's own columns out of the term.
                if (!BaseDetail.IsNullOrEmpty("IsObject") && BaseDetail["IsObject"].ToString().ToLower() == "true")
                    Query.Append("((ObjectName like " + SearchText + ")or(ObjectCode like " + SearchText + ")or(ObjectValue like " + SearchText + ")or(ObjectUrl like " + SearchText + ")or(ObjectQuery like " + SearchText + "))");

                // Each child-table flag adds an "objectId in" subquery over that table's
                // non-deleted rows. "or" is prepended only when Query already holds a condition,
                // so the first condition never starts with a bare "or".
                if (BaseDetail["IsObjectDetail"] != null && BaseDetail["IsObjectDetail"].ToString().ToLower() == "true")
                {
                    if (Query.ToString() != "") Query.Append("or");
                    Query.Append("(objectId in(Select ObjectId from ObjectDetails where ((DetailValue like " + SearchText + ")or(DetailAction like " + SearchText + ")or(DetailUltra like " + SearchText + ")or(DetailOption like " + SearchText + ")or(DetailName like " + SearchText + " )or(DetailTitle like " + SearchText + " ))and(deleted=0)))");
                }

                if (BaseDetail["IsObjectOption"] != null && BaseDetail["IsObjectOption"].ToString().ToLower() == "true")
                {
                    if (Query.ToString() != "") Query.Append("or");
                    Query.Append("(objectId in(Select ObjectId from ObjectOptions where ((OptionValue like " + SearchText + ")or(OptionName like " + SearchText + ")or(OptionNote like " + SearchText + "))and(deleted=0)))");
                }

                if (BaseDetail["IsObjectMenu"] != null && BaseDetail["IsObjectMenu"].ToString().ToLower() == "true")
                {
                    if (Query.ToString() != "") Query.Append("or");
                    Query.Append("(objectId in(Select ObjectId from ObjectMenus where ((MenuValue like " + SearchText + ")or(MenuName like " + SearchText + ")or(MenuTitle like " + SearchText + ")or(MenuOption like " + SearchText + "))and(deleted=0)))");
                }

                if (BaseDetail["IsObjectRule"] != null && BaseDetail["IsObjectRule"].ToString().ToLower() == "true")
                {
                    if (Query.ToString() != "") Query.Append("or");
                    Query.Append("(objectId in(Select ObjectId from ObjectRules where ((RuleValue like " + SearchText + ")or(RuleName like " + SearchText + " )or(RuleTitle like " + SearchText + " ))and(deleted=0)))");
                }

                if (BaseDetail["IsObjectHistory"] != null && BaseDetail["IsObjectHistory"].ToString().ToLower() == "true")
                {
                    if (Query.ToString() != "") Query.Append("or");
                    Query.Append("(objectId in(Select ObjectId from ObjectHistories where (HistoryValue like " + SearchText + ")and(deleted=0)))");
                }

                // With no flag set, Query stays empty and the term adds nothing. If every term is
                // empty, AdvQuery stays empty and no clause is appended.
                if (!Query.IsNullOrEmpty())
                {
                    if (AdvQuery != "") AdvQuery += "and" + Query;
                    else AdvQuery = Query.ToString();
                }
            }

            // The outer parentheses keep the "or" inside each term from mixing with the "and" that
            // links the other WHERE conditions.
            if (AdvQuery != "") Result.Append("(" + AdvQuery + ")and");
        }

        // Page stays 0 when the key is missing, and TryParse also leaves it 0 when the text is not
        // a number.
        Int32 Page = 0; if (BaseDetail["Page"] != null) Int32.TryParse(BaseDetail["Page"].ToString(), out Page);
        string OrderBy = BaseDetail["OrderBy"] == null ? "ObjectOrder,ObjectId desc" : BaseDetail["OrderBy"].ToString();
        // A caller-supplied OrderBy is kept only if it has nothing but word characters,
        // whitespace, commas and dots; anything else, such as a parenthesis or quote, falls back
        // to the default order.
        if (!Regex.IsMatch(OrderBy, @"^[\w\s,\.]*$")) OrderBy = "ObjectOrder,ObjectId desc";

        // Paging uses Application.MaxRowCount, the same value both grid layouts set as ItemMaxRow.
        using (SqlOption Option = new SqlOption())
        using (SqlPaging Paging = new SqlPaging(Page, Application.MaxRowCount))
        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option, Paging,
            "Select ObjectId,ObjectAdmin,ObjectLock,ObjectName,CategoryTitle,ObjectTitle,ObjectUrl,ObjectTypeName,ObjectStructure,UpdateDate,ObjectOrder,ProgramId from ObjectsInfo where " + Result +
                                                           "(Deleted=0) Order By " + OrderBy))
        {
            if (Data.Count > 0)
            {
                // A direct jump happens only for an ObjectText lookup that finds exactly one
                // object. Without ObjectText, a single row still goes to the grid.
                if (!BaseDetail.IsNullOrEmpty("ObjectText") && Data.Count == 1)
                {
                    // If Read fails although Count was 1, the user sees the same not-found note as
                    // for an empty result.
                    if (Data.Read()) return JavaScript.ShowPage("/admin/object/edit/?ObjectId=" + Data["ObjectId"].ToString() + "&ProgramId=" + ProgramId.ToString());
                    else return UltraPage.ShowNote(User, RunOption, ResultType.FindNotFound, "Object", User.Message(Messages.NoResult));
                }
                //ساخت لینک در صورت فوروارد از جست و جوهای قبیلی
                string ObjectUrl = Code.GetAppendUrl("ObjectName,ObjectTitle,ObjectUrl,ObjectText,ObjectCategory,ObjectParent", "?", BaseDetail.GetList());

                // The filter parameters are carried in the grid's DataChanged URL, so paging or
                // reloading the grid repeats the same search.
                return ShowGrid(User, RunOption, Data, "/admin/object/show/" + ObjectUrl, BaseDetail.GetList());
            }
            //Error in SQL
            else if (Data.SqlResult.ResultType != ResultType.Complete)
            {
                // A failed query is logged with the request parameters saved as JSON, and the
                // returned LogId is passed to the error page.
                var LogId = Application.Savelog(User, RunOption, LogType.PageLoad, ResultType.FindNotFound, Titles.ObjectDetail, Messages.NoObject, RunOption.SaveToJson(User, BaseDetail.GetList()));
                return UltraPage.ShowError(User, RunOption, LogId, Titles.ObjectDetail, Messages.NoObject, Suggestions.NewEntry);
            }
            else
            {
                // An empty but successful result ends here. ObjectText wins over Text when both
                // are given.
                string ObjectText = "";
                if (!BaseDetail.IsNullOrEmpty("Text")) ObjectText = BaseDetail.Get("Text");
                if (!BaseDetail.IsNullOrEmpty("ObjectText")) ObjectText = BaseDetail.Get("ObjectText");
                // Only text that looks like a path, starting with "/", gets another try; other
                // text goes straight to the not-found note.
                if (!string.IsNullOrEmpty(ObjectText) && ObjectText.StartsWith("/"))
                {
                    // A query string is cut off and the search runs again with only the path as
                    // Text in fresh parameters, so every other filter is dropped. Example:
                    // "/shop/list?id=3" is searched again as "/shop/list". The new text has no
                    // "?", so this step cannot repeat.
                    if(ObjectText.Contains("?"))
                        using (Parameters BaseDetail2 = new Parameters())
                        {
                            BaseDetail2.Add("Text", ObjectText.Substring(0, ObjectText.IndexOf("?")));
                            return SearchObjects(User, RunOption,BaseDetail2, ProgramId);
                        }
                    // IndexOf('/', 1) finds a second slash. The text up to and including it, for
                    // example "/shop/" from "/shop/list", is looked up as a program URL.
                    if (ObjectText.Length > 0 && ObjectText.IndexOf('/', 1) > 0)
                    {
                        ObjectText = ObjectText.Substring(0, ObjectText.IndexOf('/', 1) + 1);
                        ProgramInfo Program = Application.Programs.GetByUrl(ObjectText);
                        // The search repeats with the original parameters under the program that
                        // owns that URL. In that call the lookup returns the program now in use,
                        // so the inequality stops any further repeat.
                        if (Program != null && Program.ProgramId != ProgramId) return SearchObjects(User, RunOption, BaseDetail, Program.ProgramId);
                    }
                }
                // Reached when nothing matched and no retry applied.
                return UltraPage.ShowNote(User, RunOption, ResultType.FindNotFound, "Object", User.Message(Messages.NoResult));
            }
        }
    }

    /// <summary>
    /// Parses the text as Int64 and writes it back as plain digits. Empty, non-numeric or
    /// out-of-range text gives "0", and "1.5" also gives "0". Surrounding whitespace is accepted,
    /// so " 12 " gives "12".
    /// </summary>
    static string SqlNumber(string Text)
    {
        Int64 Value;
        Int64.TryParse(Text, out Value);
        // On failure TryParse has already set Value to 0, so the method never returns anything but
        // a decimal integer.
        return Value.ToString();
    }

    //نمایش نتشیجه در حالت گرید
    static public ActionResult ShowGrid(AdvUser User, RunOption RunOption, AdvData Data, string ObjectUrl, JsonList BaseDetail)
    {
        // Every row gets LowCode and Nocode columns holding URL templates with [ObjectId] and
        // [ProgramId] in the same bracket form the cells use for row fields. The web and mobile
        // Name cells act on [LowCode], so they depend on this step.
        foreach (AdvDataRow Row in Data)
        {
            string LowCodeId = "/admin/studio/lowcode/object/?ObjectId=[ObjectId]&ProgramId=[ProgramId]";
            Row.Add("LowCode", LowCodeId);

            string NoCodeId = "/admin/studio/Nocode/object/?ObjectId=[ObjectId]&ProgramId=[ProgramId]";
            Row.Add("Nocode", NoCodeId);
        }

        // Both layouts get the same data, URL and parameters; only the set and sizing of columns
        // differ.
        if (!RunOption.Page.Browser.IsMobile())
        {
            //در کامپیوتر
            return SearchWeb(User, RunOption, Data, ObjectUrl, BaseDetail);
        }
        else
        {
            return SearchMobile(User, RunOption, Data, ObjectUrl, BaseDetail);
        }
    }

    //نمایش نتشیجه در حالت گرید وب
    static ActionResult SearchWeb(AdvUser User, RunOption RunOption, AdvData Data, string ObjectUrl, JsonList BaseDetail)
    {
        // Columns appear in the order they are added to Grid.Items. AutoRun, the DataChanged URL,
        // ItemMaxRow and the "divSearchObject" target are set the same way as in SearchMobile.
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.AddGrid, HtmlGridType.lightblueGrid))
        {
            Grid.AddAttribute(ItemAttribute.AutoRun, true);
            Grid.AddEvent(ItemEvent.DataChanged, ObjectUrl);
            Grid.AddAttribute(ItemAttribute.ItemMaxRow, Application.MaxRowCount);
            Grid.AddAttribute(ItemAttribute.DivObject, "divSearchObject");
            Grid.ItemName = "Data";
            Grid.Items = new AdvObjectItems();
            Grid.Data = Data;

            //Row
            AdvObjectItem Cell = Grid.Items.Add("Row", ComponentType.HtmlCell);
            Cell.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
            // The row-number column shows a counter expression on _Index instead of a data field.
            Cell.Value = new ActionResult("[inc(_Index)]");
            Cell.ItemWidth = 30;
            Cell.Class.Append(PlatformClass.center);

            //LowCode
            Cell = Grid.Items.Add("LowCode", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.ItemWidth = 30;
            Cell.Action = new ActionResult("[LowCode]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("LowCode"));
            Cell.Image = User.CreateIcon(RunOption, "/object/LowCode.png");
            // Buttons carry a Security attribute with an Ultra_Type: LowCode, NoCode and View use
            // Moderator, Lock uses admin, Advance and Search use Developer, while Edit, Detail,
            // Option and Menu set none.
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Moderator);

            //Nocode
            Cell = Grid.Items.Add("NoCode", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.ItemWidth = 30;
            Cell.Action = new ActionResult("[NoCode]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("NoCode"));
            Cell.Image = User.CreateIcon(RunOption, "/object/NoCode.png");
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Moderator);

            //View
            Cell = Grid.Items.Add("View", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.ItemWidth = 30;
            // View acts on the row's ObjectUrl value directly, without CreateUrl, unlike Edit.
            Cell.Action = new ActionResult("[ObjectUrl]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("View"));
            Cell.Image = User.CreateIcon(RunOption, "/object/View.png");
            Cell.Class.Append("sp-center");
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Moderator);

            //Edit
            Cell = Grid.Items.Add("Edit", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.ItemWidth = 30;
            Cell.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Cell.Image = User.CreateIcon(RunOption, "/object/Edit.png");

            //ObjectAdmin
            Cell = Grid.Items.Add("ObjectAdmin", ComponentType.HtmlCellCheck);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Protected"));
            Cell.ItemWidth = 30;


            //Lock
            Cell = Grid.Items.Add("Lock", ComponentType.HtmlCellIcon, HtmlIconType.StaticIcon);
            Cell.ItemWidth = 30;
            Cell.Action = User.CreateUrl(RunOption, "/admin/object/Lock/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("Lock"));
            // The icon file name contains [ObjectLock], so each row's lock icon is picked by that
            // row's ObjectLock value.
            Cell.Image = User.CreateIcon(RunOption, "/object/lock[ObjectLock].png");
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.admin);

            Cell = Grid.Items.Add("CategoryTitle", ComponentType.HtmlCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Group"));
            Cell.ItemWidth = 60;
            // Group, Name, Title, Url, Type, Structure and Update carry the OrderBy attribute; the
            // row number and button columns do not.
            Cell.AddAttribute(ItemAttribute.OrderBy, "orderby");

            //ObjectName
            Cell = Grid.Items.Add("Name", ComponentType.HtmlCell, HtmlLabelType.HtmlLabel);
            Cell.ItemWidth = 170;
            // Clicking the name opens the row's LowCode template added in ShowGrid.
            Cell.Action = User.CreateUrl(RunOption, "[LowCode]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("name"));
            Cell.Value = new ActionResult("[ObjectName]");
            Cell.Class.Append("sp-left");
            Cell.AddAttribute(ItemAttribute.OrderBy, "orderby");
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Moderator.ToString());

            //Child
            Cell.Items = new AdvObjectItems();
            // The child icon's SelectData is the row's ObjectName, so the copy icon works on the
            // name shown beside it.
            AdvObjectItem CellChild = Cell.Items.Add("CopyName", ComponentType.HtmlCellIcon);
            CellChild.Title = new AdvObjectPart(User.Title(Titles.ClickCopy));
            CellChild.Image = User.CreateIcon(RunOption, "/object/copy.png");
            CellChild.AddAttribute(ItemAttribute.SelectRows, Ultra_Role.Select);
            CellChild.AddAttribute(ItemAttribute.SelectData, "[ObjectName]");

            //Title
            Cell = Grid.Items.Add("Title", ComponentType.HtmlCell);
            Cell.ItemWidth = 170;
            Cell.AddAttribute(ItemAttribute.OrderBy, "orderby");
            Cell.Action = User.CreateUrl(RunOption, "[ObjectStudio]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("Title"));
            Cell.Value = new ActionResult("[ObjectTitle]");
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Moderator.ToString());

            //ObjectUrl
            Cell = Grid.Items.Add("Url", ComponentType.HtmlCell);
            Cell.ItemWidth = 170;
            Cell.AddAttribute(ItemAttribute.OrderBy, "orderby");
            Cell.Action = User.CreateUrl(RunOption, "[ObjectStudio]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("Url"));
            Cell.Value = new ActionResult("[ObjectUrl]");
            Cell.Class.Append("sp-left");
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Moderator.ToString());

            //Child
            Cell.Items = new AdvObjectItems();
            CellChild = Cell.Items.Add("CopyName", ComponentType.HtmlCellIcon);
            CellChild.Title = new AdvObjectPart(User.Title(Titles.ClickCopy));
            CellChild.Image = User.CreateIcon(RunOption, "/object/copy.png");
            CellChild.AddAttribute(ItemAttribute.SelectRows, Ultra_Role.Select);
            // Same copy icon as under Name, but bound to the row's ObjectUrl.
            CellChild.AddAttribute(ItemAttribute.SelectData, "[ObjectUrl]");

            //ObjectTypeName
            Cell = Grid.Items.Add("ObjectTypeName", ComponentType.HtmlCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Type"));
            Cell.ItemWidth = 60;
            Cell.AddAttribute(ItemAttribute.OrderBy, "orderby");

            //Structure
            Cell = Grid.Items.Add("ObjectStructure", ComponentType.HtmlCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Structure"));
            Cell.ItemWidth = 60;
            Cell.AddAttribute(ItemAttribute.OrderBy, "orderby");

            //UpdateDate
            Cell = Grid.Items.Add("UpdateDate", ComponentType.HtmlCellDate);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Update"));
            Cell.ItemWidth = 60;
            Cell.AddAttribute(ItemAttribute.OrderBy, "orderby");
            // The UpdateDate field type pairs with the date cell component for the UpdateDate
            // column from the query.
            Cell.FieldType = FieldType.UpdateDate;

            //Detail
            Cell = Grid.Items.Add("Detail", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.ItemWidth = 30;
            Cell.Action = User.CreateUrl(RunOption, "/admin/object/detail/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("detail"));
            Cell.Image = User.CreateIcon(RunOption, "/object/detail.png");

            //Option
            Cell = Grid.Items.Add("Option", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Option"));
            Cell.ItemWidth = 30;
            Cell.Action = User.CreateUrl(RunOption, "/admin/object/option/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            Cell.Image = User.CreateIcon(RunOption, "/object/Option.png");

            //Menu
            Cell = Grid.Items.Add("menu", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.ItemWidth = 30;
            Cell.Action = User.CreateUrl(RunOption, "/admin/object/menu/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("menu"));
            Cell.Image = User.CreateIcon(RunOption, "/object/menu.png");

            //Advance
            Cell = Grid.Items.Add("Advance", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.ItemWidth = 30;
            Cell.Action = User.CreateUrl(RunOption, "/admin/object/advance/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("Advance"));
            Cell.Image = User.CreateIcon(RunOption, "/object/Advance.png");
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Developer);
            Cell.AddAttribute(ItemAttribute.ItemAmount, 0.9);
            Cell.AddAttribute(ItemAttribute.MinAmount, 0.7);

            //Search
            if (!BaseDetail.IsNullOrEmpty("AdvancedText"))
            {
                Cell = Grid.Items.Add("Search", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
                Cell.ItemWidth = 30;
                Cell.Action = User.CreateUrl(RunOption, "/admin/object/redetail/?ObjectId=[ObjectId]&ProgramId=[ProgramId]&AdvancedText=" + BaseDetail["AdvancedText"].ToString());
                Cell.Title = new AdvObjectPart(User.Title(Titles.AdvancedSearch));
                Cell.Image = User.CreateIcon(RunOption, "/object/Search.png");
                Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Developer);
                Cell.AddAttribute(ItemAttribute.ItemAmount, 0.9);
                Cell.AddAttribute(ItemAttribute.MinAmount, 0.7);
            }
            // نمایش پارت
            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Mobile version of the result grid. It shows fewer columns and sizes them with CellCount: 12
    /// for name, title, url and the button group, 6 for type and structure.
    /// </summary>
    static public ActionResult SearchMobile(AdvUser User, RunOption RunOption, AdvData Data, string ObjectUrl, JsonList BaseDetail)
    {
        using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.AddGrid, HtmlGridType.mobile_2))
        {
            Grid.AddAttribute(ItemAttribute.AutoRun, true);
            Grid.AddEvent(ItemEvent.DataChanged, ObjectUrl);
            Grid.AddAttribute(ItemAttribute.ItemMaxRow, Application.MaxRowCount);
            Grid.AddAttribute(ItemAttribute.DivObject, "divSearchObject");
            Grid.ItemName = "Data";
            Grid.Items = new AdvObjectItems();
            Grid.Data = Data;

            //ObjectName
            AdvObjectItem Cell = Grid.Items.Add("Name", ComponentType.HtmlCell, HtmlLabelType.HtmlLabel);
            // As on the web grid, the name opens the row's LowCode template from ShowGrid.
            Cell.Action = User.CreateUrl(RunOption, "[LowCode]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("name"));
            Cell.Value = new ActionResult("[ObjectName]");
            Cell.Class.Append("sp-left");
            Cell.AddAttribute(ItemAttribute.CellCount, 12);

            //Child
            Cell.Items = new AdvObjectItems();
            AdvObjectItem CellChild = Cell.Items.Add("CopyName", ComponentType.HtmlCellIcon);
            CellChild.Title = new AdvObjectPart(User.Title(Titles.ClickCopy));
            CellChild.Image = User.CreateIcon(RunOption, "/object/copy.png");
            CellChild.AddAttribute(ItemAttribute.SelectRows, Ultra_Role.Select);
            CellChild.AddAttribute(ItemAttribute.SelectData, "[ObjectName]");

            //Title
            Cell = Grid.Items.Add("Title", ComponentType.HtmlCell);
            Cell.Action = User.CreateUrl(RunOption, "[ObjectStudio]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("Title"));
            Cell.Value = new ActionResult("[ObjectTitle]");
            Cell.AddAttribute(ItemAttribute.CellCount,12);

            //ObjectUrl
            Cell = Grid.Items.Add("Url", ComponentType.HtmlCell);
            Cell.ItemWidth = 170;
            Cell.AddAttribute(ItemAttribute.OrderBy, "orderby");
            Cell.Action = User.CreateUrl(RunOption, "[ObjectStudio]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("Url"));
            Cell.Value = new ActionResult("[ObjectUrl]");
            Cell.Class.Append("sp-left");
            Cell.AddAttribute(ItemAttribute.CellCount, 12);
            //Child
            Cell.Items = new AdvObjectItems();
            CellChild = Cell.Items.Add("CopyName", ComponentType.HtmlCellIcon);
            CellChild.Title = new AdvObjectPart(User.Title(Titles.ClickCopy));
            CellChild.Image = User.CreateIcon(RunOption, "/object/copy.png");
            CellChild.AddAttribute(ItemAttribute.SelectRows, Ultra_Role.Select);
            CellChild.AddAttribute(ItemAttribute.SelectData, "[ObjectUrl]");

            //ObjectTypeName
            Cell = Grid.Items.Add("ObjectTypeName", ComponentType.HtmlCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Type"));
            Cell.AddAttribute(ItemAttribute.CellCount, 6);

            //Structure
            Cell = Grid.Items.Add("ObjectStructure", ComponentType.HtmlCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Structure"));
            Cell.AddAttribute(ItemAttribute.CellCount,6);

            // Buttons go into one group cell as nested items; only Advance is added, with the same
            // Developer security as on the web grid.
            AdvObjectItem CellGroup = Grid.Items.Add("Buttons", ComponentType.HtmlCellGroup);
            CellGroup.Items = new AdvObjectItems();
            CellGroup.AddAttribute(ItemAttribute.CellCount,12);

            //Advance
            Cell = CellGroup.Items.Add("Advance", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
            Cell.ItemWidth = 30;
            Cell.Action = User.CreateUrl(RunOption, "/admin/object/advance/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            Cell.Title = new AdvObjectPart(User.Language.GetString("Advance"));
            Cell.Image = User.CreateIcon(RunOption, "/object/Advance.png");
            Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Developer);
            Cell.AddAttribute(ItemAttribute.ItemAmount, 0.9);
            Cell.AddAttribute(ItemAttribute.MinAmount, 0.7);

            // نمایش پارت
            return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
        }
    }


    //ساخت جملات مربوط به فیلد پر شده برای آبجکت هایی که در هر فیت دارند
    static string TotalObject(JsonList BaseDetail)
    {
        // Text wins over ObjectText here, the opposite of the fallback in SearchObjects, which
        // prefers ObjectText when both are set.
        string ObjectText = BaseDetail.Get("Text");
        if (string.IsNullOrEmpty(ObjectText))
            ObjectText = BaseDetail.Get("ObjectText");
        if (!string.IsNullOrEmpty(ObjectText))
        {
            ActionResult Query = new ActionResult(ResultType.Complete);
            // Spaces count as '+', so "ab cd" and "ab+cd" give the same two terms. Only quotes are
            // doubled here, so % and _ stay wildcards, and repeated spaces give empty terms that
            // become N'%%'.
            string[] QueryInput = ObjectText.ToString().Replace(" ", "+").Split('+');
            for (int i = 0; i < QueryInput.Length; i++)
            {
                string SearchText = "N'%" + QueryInput[i].Replace("'", "''") + "%'";
                // "and" is written only between terms. Example: "ab cd" gives ((ObjectName like
                // N'%ab%')or(ObjectTitle …)or(ObjectUrl …)or(ObjectCode like N'%ab%'))and((…
                // N'%cd%' …)).
                if (Query.Length != 0) Query.Append("and");
                Query.Append("((ObjectName like " + SearchText + ")or(ObjectTitle like " + SearchText + ")or(ObjectUrl like " + SearchText + ")or(ObjectCode like " + SearchText + "))");
            }
            // Returns the clause in parentheses with a trailing "and", following the chain rule in
            // SearchObjects; empty input returns an empty string so nothing is added.
            return "(" + Query + ")and";
        }
        else return string.Empty;
    }

    /// <summary>
    /// Shows one object's matches for an advanced text, grouped into fieldsets for the object,
    /// details, options, menus and rules. The text is read from BaseDetail["AdvancedText"], which
    /// must be present because ToString is called on it. It is not split on '+', so the whole text
    /// is one pattern.
    /// </summary>
    public static ActionResult SearchDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, Int32 ObjectId, string AdvancedText)
    {
        string eObject = "(ObjectId=" + ObjectId.ToString() + ")";
        string SearchText = BaseDetail["AdvancedText"].ToString();
        // Same bracket escaping as in SearchObjects, then wrapped in parentheses, so every LIKE
        // compares against one literal such as (N'%abc%').
        SearchText = "(N'%" + SearchText.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]").Replace("'", "''") + "%')";
        // One SqlOption serves all five queries, and Page owns every fieldset and grid until it is
        // compiled at the end.
        using (SqlOption Option = new SqlOption())
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.HtmlRow))
        {
            Page.Items = new AdvObjectItems();
            // هدف 
            AdvObjectItem FormRule = Page.Items.Add("Object", ComponentType.HtmlFieldSet);
            FormRule.Items = new AdvObjectItems();
            FormRule.Title = new AdvObjectPart(User.Title(Titles.Object));

            // The Edit button appears only when the object's own name, value, url or query
            // matches. Its link takes ProgramId from RunOption, not from the request.
            using (AdvData Datao = Application.Query.ExecSQL(User, RunOption,Option,
                "select top 1 * from Objects where" + eObject + "and((ObjectName like " + SearchText + ")or(ObjectValue like " + SearchText + ")or(ObjectUrl like " + SearchText + ")or(ObjectQuery like " + SearchText + "))"))
                if (Datao.Read())
                {
                    AdvObjectItem Cel = FormRule.Items.Add("Edit", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
                    Cel.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Cel.Action = User.CreateUrl(RunOption, "/admin/object/edit/?ObjectId=" + ObjectId.ToString() + "&ProgramId=" + RunOption.ProgramId.ToString());
                }

            // Each fieldset is added before its query runs, so it still shows, with an empty body,
            // when no child row matches.
            AdvObjectItem FormDetail = Page.Items.Add("Detail", ComponentType.HtmlFieldSet);
            FormDetail.Items = new AdvObjectItems();
            FormDetail.Title = new AdvObjectPart(User.Title(Titles.ObjectDetail));
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option,
                "Select * from ObjectDetails where " + eObject + "and((DetailValue like " + SearchText + ")or(DetailAction like " + SearchText + ")or(DetailUltra like " + SearchText + ")or(DetailOption like " + SearchText + ")or(DetailName like " + SearchText + " )or(DetailTitle like " + SearchText + " ))and(deleted=0)"))
                if (!Data.Empty())
                {
                    // نمایش جزئیات
                    AdvObjectItem Grid = FormDetail.Items.Add("DetailGrid", ComponentType.AddGrid);
                    Grid.Items = new AdvObjectItems();
                    // The grid gets its own AdvData built from Data, because this using block
                    // disposes Data before the page is compiled.
                    Grid.Data = new AdvData(Data);

                    //Row
                    AdvObjectItem Cell = Grid.Items.Add("Row", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                    Cell.Value = new ActionResult("[inc(_Index)]");
                    Cell.ItemWidth = 35;
                    Cell.Class.Append(PlatformClass.center);

                    //DetailName
                    Cell = Grid.Items.Add("DetailName", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Name));

                    //DetailTitle
                    Cell = Grid.Items.Add("DetailTitle", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Title));

                    //Edit
                    Cell = Grid.Items.Add("Edit", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    // Each row's edit link fills [ObjectDetailId] from the result and keeps the
                    // fixed ObjectId of this call.
                    Cell.Action = User.CreateUrl(RunOption, "/admin/object/detail/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]");
                    Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Developer);
                }

            // Options follow the same pattern: match value, name or note, list rows by name, and
            // link edits by [ObjectOptionId].
            AdvObjectItem FormOption = Page.Items.Add("Option", ComponentType.HtmlFieldSet);
            FormOption.Items = new AdvObjectItems();
            FormOption.Title = new AdvObjectPart(User.Title(Titles.Options));
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option,
                "Select * from ObjectOptions where" + eObject + "and((OptionValue like " + SearchText + ")or(OptionName like " + SearchText + ")or(OptionNote like " + SearchText + "))and(deleted=0)"))
                if (!Data.Empty())
                {
                    // نمایش جزئیات
                    AdvObjectItem Grid = FormOption.Items.Add("DetailGrid", ComponentType.AddGrid);
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = new AdvData(Data);

                    //Row
                    AdvObjectItem Cell = Grid.Items.Add("Row", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                    Cell.Value = new ActionResult("[inc(_Index)]");
                    Cell.ItemWidth = 35;
                    Cell.Class.Append(PlatformClass.center);

                    //OptionName
                    Cell = Grid.Items.Add("OptionName", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Name));

                    //Edit
                    Cell = Grid.Items.Add("Edit", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Cell.Action = User.CreateUrl(RunOption, "/admin/object/option/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectOptionId=[ObjectOptionId]");
                    Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Developer);
                }

            // Menus match on value, name, title or option and show both name and title, with edits
            // linked by [ObjectMenuId].
            AdvObjectItem FormMenu = Page.Items.Add("Menu", ComponentType.HtmlFieldSet);
            FormMenu.Items = new AdvObjectItems();
            FormMenu.Title = new AdvObjectPart(User.Title(Titles.Menu));
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option,
                "Select * from ObjectMenus where" + eObject + "and((MenuValue like " + SearchText + ")or(MenuName like " + SearchText + ")or(MenuTitle like " + SearchText + ")or(MenuOption like " + SearchText + "))and(deleted=0)"))
                if (!Data.Empty())
                {
                    // نمایش جزئیات
                    AdvObjectItem Grid = FormMenu.Items.Add("DetailGrid", ComponentType.AddGrid);
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = new AdvData(Data);

                    //Row
                    AdvObjectItem Cell = Grid.Items.Add("Row", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                    Cell.Value = new ActionResult("[inc(_Index)]");
                    Cell.ItemWidth = 35;
                    Cell.Class.Append(PlatformClass.center);

                    //MenuName
                    Cell = Grid.Items.Add("MenuName", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Name));

                    //MenuTitle
                    Cell = Grid.Items.Add("MenuTitle", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Title));

                    //Edit
                    Cell = Grid.Items.Add("Edit", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Cell.Action = User.CreateUrl(RunOption, "/admin/object/menu/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectMenuId=[ObjectMenuId]");
                    Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Developer);
                }

            // Rules match on value, name or title, and edits are linked by [ObjectRuleId];
            // FormRule2 is separate from the object fieldset above, which also uses the Rule name.
            AdvObjectItem FormRule2 = Page.Items.Add("Rule", ComponentType.HtmlFieldSet);
            FormRule2.Items = new AdvObjectItems();
            FormRule2.Title = new AdvObjectPart(User.Title(Titles.Rule));
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Option,
                "Select * from ObjectRules where" + eObject + "and ((RuleValue like " + SearchText + ")or(RuleName like " + SearchText + " )or(RuleTitle like " + SearchText + " ))and(deleted=0)"))
                if (!Data.Empty())
                {
                    AdvObjectItem Grid = FormRule2.Items.Add("DetailGrid", ComponentType.AddGrid);
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = new AdvData(Data);

                    //Row
                    AdvObjectItem Cell = Grid.Items.Add("Row", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
                    Cell.Value = new ActionResult("[inc(_Index)]");
                    Cell.ItemWidth = 35;
                    Cell.Class.Append(PlatformClass.center);

                    //RuleName
                    Cell = Grid.Items.Add("RuleName", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Name));

                    //RuleTitle
                    Cell = Grid.Items.Add("RuleTitle", ComponentType.HtmlCell);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Title));

                    //Edit
                    Cell = Grid.Items.Add("Edit", ComponentType.HtmlCellButton, HtmlButtonType.AddCellButton);
                    Cell.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Cell.Action = User.CreateUrl(RunOption, "/admin/object/rule/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectRuleId=[ObjectRuleId]");
                    Cell.AddAttribute(ItemAttribute.Security, Ultra_Type.Developer);
                }

            // نمایش پارت
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
